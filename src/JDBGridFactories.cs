/*
 * Declares class references that the Register methods hand to the IDE. One is nested in each of
 * the component editor, the two property editors and the Columns property editor. Each is a
 * ClassRef whose constructor records its outer type's handle in FInstanceTypeHandle, and a static
 * Instance field holds one ready-made reference.
 */
using Borland.Delphi;
using System.Runtime.CompilerServices;

namespace TorveLix.Vcl.Design
{
	// The metaclasses that the Register methods pass to the IDE; the IDE creates the editor of
	// the class named by FInstanceTypeHandle with the editor's own constructor.
	public partial class TJDBGridCompEditor
	{
		public class TJDBGridCompEditorFactory : ClassRef
		{
			/// <summary>
			/// Instance is built by the field initializer, so it exists before any Register call
			/// reads it.
			/// </summary>
			public static TJDBGridCompEditorFactory Instance = new TJDBGridCompEditorFactory();

			public TJDBGridCompEditorFactory() : base()
			{
				FInstanceTypeHandle = typeof(TJDBGridCompEditor).TypeHandle;
			}
		}
	}

	internal partial class DBGridFieldNameProperty
	{
		public class FieldNamePropertyFactory : ClassRef
		{
			public static FieldNamePropertyFactory Instance = new FieldNamePropertyFactory();

			public FieldNamePropertyFactory() : base()
			{
				FInstanceTypeHandle = typeof(DBGridFieldNameProperty).TypeHandle;
			}
		}
	}

	internal partial class ColumnListSourceProperty
	{
		public class ListSourcePropertyFactory : ClassRef
		{
			public static ListSourcePropertyFactory Instance = new ListSourcePropertyFactory();

			public ListSourcePropertyFactory() : base()
			{
				FInstanceTypeHandle = typeof(ColumnListSourceProperty).TypeHandle;
			}
		}
	}
}

namespace TorveLix.Vcl
{
	public partial class TJDBGridColumnsProperty
	{
		public class ColumnsPropertyFactory : ClassRef
		{
			public static ColumnsPropertyFactory Instance = new ColumnsPropertyFactory();

			public ColumnsPropertyFactory() : base()
			{
				FInstanceTypeHandle = typeof(TJDBGridColumnsProperty).TypeHandle;
			}
		}
	}
}
