using Borland.Vcl;
using System.ComponentModel;

namespace TorveLix.Vcl
{
	// The owning grid of a column collection, and the hand-on of column changes to it.
	public partial class TJDBGridColumns
	{
		internal TJCustomDBGrid FGrid;

		protected internal override void Update(TCollectionItem Item)
		{
			if (FGrid == null || (TComponentHelper.get_ComponentState(FGrid) & TComponentState.csLoading) != 0)
				return;
			if (Item == null)
			{
				FGrid.LayoutChanged();
			}
			else
			{
				FGrid.SetColumnAttributes();
				FGrid.InvalidateCol(FGrid.DataToRawColumn(Item.Index));
			}
		}

		public partial class ColumnsClass
		{
			public static ColumnsClass Prototype;
		}
	}

	// Gives TStream.WriteComponent and ReadComponent a component whose published Columns is the
	// collection being saved or loaded.
	[Borland.Delphi.TUnitName("TorveLix.Vcl.JDBGrid")]
	public class ColumnsHolder : TComponent
	{
		internal TJDBGridColumns FColumns;

		public ColumnsHolder(Component AOwner) : base(AOwner)
		{
		}

		public TJDBGridColumns Columns
		{
			get { return FColumns; }
			set { FColumns = value; }
		}
	}
}
