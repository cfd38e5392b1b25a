using Borland.Vcl;

namespace TorveLix.Vcl
{
	// The Columns editor form's view: the controls its code uses, created and joined to its
	// handlers.
	public partial class TJDBGridColumnsEditor
	{
		internal TJDBGridColumns FColumns;
	}
}
