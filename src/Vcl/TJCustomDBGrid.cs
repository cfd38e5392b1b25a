using Borland.Delphi;
using Borland.Vcl;
using Borland.Vcl.Units;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using TorveLix.Vcl.Units;

namespace TorveLix.Vcl
{
	// TJCustomDBGrid's constructor, column binding, column attributes and cell moves.
	public partial class TJCustomDBGrid
	{
		internal TJDBGridColumns FColumns;

		public TJCustomDBGrid(Component AOwner) : base(AOwner)
		{
			FDataLink = CreateDataLink();
			FColumns = CreateColumns();
			FBookmarks = new TJBookmarkList(this);
			FVisibleColumns = new TList();
			FTitleFont = new TFont();
			FTitleFont.Assign(Font);
			FTitleFont.OnChange = new TNotifyEvent(TitleFontChanged);
			FIndicators = CreatePlaceholderImages(5);
			FOrderArrow = CreatePlaceholderImages(2);
			FStream = new TMemoryStream();
			JDBGrid.UsesBitmap();
			// RowsPerRecord is a divisor throughout the layout, so it starts at one line.
			FRowsPerRecord = 1;
			FDefaultDrawing = true;
			FAcquireFocus = true;
			FMouseDownPos = Types.Point(-1, -1);
			FAlternatingRecordColor = Color;
			FFocusedRecordColor = Color;
			FBlobPopupMenu = new TPopupMenu(this);
			AddBlobMenuItem("ファイルから読み込み(&L)...", new TNotifyEvent(miLoadFromFileClick));
			AddBlobMenuItem("ファイルへ保存(&S)...", new TNotifyEvent(miSaveToFileClick));
			AddBlobMenuItem("ストリームへ保存(&T)", new TNotifyEvent(miSaveToStreamClick));
			AddBlobMenuItem("ストリームから読み込み(&R)", new TNotifyEvent(miLoadFromStreamClick));
			// The blob menu is the grid's own menu until the program sets another.
			base.PopupMenu = FBlobPopupMenu;
			SetOptions(TJDBGridOptions.jdgEditing | TJDBGridOptions.jdgTitles | TJDBGridOptions.jdgIndicator
				| TJDBGridOptions.jdgColumnResize | TJDBGridOptions.jdgColLines | TJDBGridOptions.jdgRowLines
				| TJDBGridOptions.jdgTabs | TJDBGridOptions.jdgConfirmDelete | TJDBGridOptions.jdgCancelOnExit);
		}

		/// <summary>
		/// The indicator and order-arrow art is not part of the sources, so each index the drawing
		/// code uses gets a blank image of the size the layout expects.
		/// </summary>
		private TImageList CreatePlaceholderImages(int Count)
		{
			TImageList result = new TImageList(this);
			// Two pixels short of the indicator column, so the image stays inside it after the
			// cell's frame offset, and inside a title row.
			result.Width = JDBGrid.IndicatorWidth - 2;
			result.Height = JDBGrid.IndicatorWidth - 2;
			TBitmap bitmap = new TBitmap();
			bitmap.Width = result.Width;
			bitmap.Height = result.Height;
			for (int i = 0; i < Count; i++)
				result.Add(bitmap, null);
			bitmap.Free();
			return result;
		}

		/// <summary>
		/// Each blob menu item runs through an action, so GraphicsMenuUpdate (which takes the
		/// action) decides whether it is shown.
		/// </summary>
		private void AddBlobMenuItem(string Caption, TNotifyEvent OnExecute)
		{
			TAction action = new TAction(this);
			action.Caption = Caption;
			action.OnExecute = OnExecute;
			action.OnUpdate = new TNotifyEvent(GraphicsMenuUpdate);
			TMenuItem item = new TMenuItem(FBlobPopupMenu);
			item.Action = action;
			FBlobPopupMenu.Items.Add(item);
		}

		/// <summary>
		/// Default columns follow the field map: one per mapped field, in map order, and columns
		/// whose field left the map are dropped. Customized columns look their fields up again.
		/// Each column starts out drawing itself; LinkDrawColumnCells then joins the bound ones.
		/// </summary>
		private static void ApplyBindings(TJCustomDBGrid grid)
		{
			TJGridDataLink dataLink = grid.FDataLink;
			TJDBGridColumns columns = grid.FColumns;
			int i;
			if (columns.State == TJDBGridColumnsState.csDefault)
			{
				if (dataLink.Active)
				{
					// Columns whose field is still mapped keep their state and handlers and take
					// the map's order; the rest are freed. The lock keeps these moves from moving
					// the fields again.
					grid.BeginLayout();
					try
					{
						for (i = 0; i < dataLink.FieldCount; i++)
						{
							TField field = dataLink.GetFields(i);
							TJColumn column = null;
							for (int j = i; j < columns.Count; j++)
								if (columns[j].Field != null && columns[j].Field == field)
									column = columns[j];
							if (column == null)
							{
								column = columns.InternalAdd();
								column.Field = field;
							}
							column.Index = i;
						}
						while (columns.Count > dataLink.FieldCount)
							columns[columns.Count - 1].Free();
					}
					finally
					{
						grid.CancelLayout();
					}
				}
				else
				{
					columns.Clear();
				}
				// DrawCell reads the first column even when there is nothing to show.
				if (columns.Count == 0)
					columns.InternalAdd();
			}
			else
			{
				for (i = 0; i < columns.Count; i++)
				{
					TField field = null;
					if (dataLink.Active && !string.IsNullOrEmpty(columns[i].FieldName))
						field = dataLink.DataSet.FindField(columns[i].FieldName);
					columns[i].Field = field;
				}
			}
			for (i = 0; i < columns.Count; i++)
			{
				columns[i].FDrawColumn = columns[i];
				columns[i].FDrawEndColumn = columns[i];
			}
		}

		/// <summary>
		/// Copies each column's width and tab stop to the raw column that draws it. A column is a
		/// tab stop only when it can be edited.
		/// </summary>
		protected internal virtual void SetColumnAttributes()
		{
			int i;
			if ((Options & TJDBGridOptions.jdgIndicator) != 0)
				base.set_ColWidths(0, JDBGrid.IndicatorWidth);
			for (i = 0; i < FColumns.Count && i < FColsPerRow; i++)
			{
				TJColumn column = FColumns[i];
				int raw = DataToRawColumn(i);
				base.set_ColWidths(raw, System.Math.Max(column.Width, 0));
				base.set_TabStops(raw, column.Showing && !column.ReadOnly && DataLink.Active
					&& column.Field != null && column.Field.FieldKind != TFieldKind.fkCalculated
					&& !JDBGrid.ReadOnlyField(column.Field));
			}
		}

		/// <summary>
		/// Widths sized with the mouse are handed back to the columns, so the next layout and a
		/// saved layout keep them. The layout lock keeps the layout's own width changes out.
		/// </summary>
		protected internal override void ColWidthsChanged()
		{
			base.ColWidthsChanged();
			if (AcquireLayoutLock())
			{
				try
				{
					for (int i = 0; i < FColumns.Count && i < FColsPerRow; i++)
					{
						int width = base.get_ColWidths(DataToRawColumn(i));
						if (FColumns[i].Showing && FColumns[i].Width != width)
							FColumns[i].Width = width;
					}
				}
				finally
				{
					EndLayout();
				}
			}
		}

		internal void MoveCol(int RawCol, int Direction)
		{
			MoveCol(RawCol, Direction, Row, 0, 0);
		}

		/// <summary>
		/// The only way the cursor changes cell: the edit is posted first, the target is kept on
		/// the data columns and the lines of the current record, and zero-width columns are
		/// skipped in Direction. ColExit runs before the move and ColEnter after it.
		/// </summary>
		internal void MoveCol(int RawCol, int Direction, int RawRow, int RowDirection, TShiftState Shift)
		{
			int oldCol, oldRow, firstRow;
			FDataLink.UpdateData();
			if (RawCol >= ColCount)
				RawCol = ColCount - 1;
			if (RawCol < FIndicatorOffset)
				RawCol = FIndicatorOffset;
			if (Direction != 0)
			{
				while (RawCol < ColCount && RawCol >= FIndicatorOffset && base.get_ColWidths(RawCol) <= 0)
					RawCol += Direction;
				if (RawCol >= ColCount || RawCol < FIndicatorOffset)
					return;
			}
			if (Row >= FTitleOffset)
			{
				firstRow = Row - GetOffset(Row);
				if (RawRow < firstRow)
					RawRow = firstRow;
				if (RawRow > firstRow + FRowsPerRecord - 1)
					RawRow = firstRow + FRowsPerRecord - 1;
			}
			else
			{
				RawRow = Row;
			}
			oldCol = Col;
			oldRow = Row;
			if (RawCol == oldCol && RawRow == oldRow)
				return;
			if (!FInColExit)
			{
				FInColExit = true;
				try
				{
					ColExit();
				}
				finally
				{
					FInColExit = false;
				}
				// An OnColExit handler that moved the cursor itself wins.
				if (Col != oldCol || Row != oldRow)
					return;
			}
			if ((Options & TJDBGridOptions.jdgAlwaysShowEditor) == 0)
				base.HideEditor();
			base.MoveColRow(RawCol, RawRow, ((int)Shift & ShiftKey) == 0, true);
			SetOffset(Row);
			base.InvalidateEditor();
			ColEnter();
		}

		internal TField GetFields(int FieldIndex)
		{
			TField result = FDataLink.GetFields(FieldIndex);
			return result;
		}

		[System.Runtime.InteropServices.ComVisibleAttribute(false)]
		[System.CLSCompliantAttribute(false)]
		public class GridFactory : ClassRef
		{
			public static GridFactory Instance;

			public GridFactory() : base()
			{
				FInstanceTypeHandle = typeof(TJCustomDBGrid).TypeHandle;
			}
			static GridFactory()
			{
				Instance = new GridFactory();
				RuntimeHelpers.RunClassConstructor(typeof(TJCustomDBGrid).TypeHandle);
			}
			public virtual object Create(Component AOwner)
			{
				return new TJCustomDBGrid(AOwner);
			}
		}
	}

	/// <summary>
	/// The arrow of an object column's expand button, by [right-to-left, expanded]: the
	/// DrawFrameControl scroll-arrow states (DFCS_SCROLLLEFT 2, DFCS_SCROLLRIGHT 3). A collapsed
	/// column points to where its children open, an expanded one back.
	/// </summary>
	internal static class ScrollArrowTable
	{
		internal static readonly int[,] ScrollArrows = new int[,] { { 3, 2 }, { 2, 3 } };
	}
}
