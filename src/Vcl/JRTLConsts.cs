/*
 * Message strings held in writable static fields, which code can replace at run time.
 */
namespace TorveLix.Vcl.Units
{
	// The unit's resource strings.
	[Borland.Delphi.TUnitName("TorveLix.Vcl.JRTLConsts")]
	public sealed class JRTLConsts
	{
		public static string SRowsPerRecordTooBig = "RowsPerRecord はカラム数より大きくできません";
		public static string SConfirmOverwrite = "ファイルは既に存在します。上書きしますか?";
		public static string SConfirmDeleteItem = "既存のカラムを削除しますか?";
	}
}
