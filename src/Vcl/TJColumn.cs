/*
 * Sets up a grid column and its title and records which attributes were set explicitly. The
 * constructor fills the defaults inside the owning grid's layout bracket. Each setter records its
 * flag in FAssignedValues and calls Changed, which the column collection passes on to the grid:
 * Changed(false) refreshes one column's attributes and cells, and Changed(true) lays out the whole
 * grid again. Title setters keep their flags on the owning column and report through it.
 */
using Borland.Delphi;
using Borland.Vcl;
using System.Runtime.CompilerServices;

namespace TorveLix.Vcl
{
	// TJColumn's constructor, title field, attribute setters and metaclass.
	public partial class TJColumn
	{
		internal TJColumnTitle FTitle;

		public TJColumn(TCollection Collection) : base(Collection)
		{
			// The grid is found only when the column joins a TJDBGridColumns; any other
			// collection, or none, skips the layout bracket.
			TJCustomDBGrid Grid = null;
			if (Collection is TJDBGridColumns)
				Grid = (Collection as TJDBGridColumns).Grid;
			// Creating a column changes the grid's layout; the pair keeps it to one relayout.
			if (Grid != null)
				Grid.BeginLayout();
			// The finally ends the layout even when setting a default throws, so the grid is not
			// left locked.
			try
			{
				FDropDownRows = 7;
				FButtonStyle = TJColumnButtonStyle.cbsAuto;
				FFont = new TFont();
				FFont.Assign(DefaultFont());
				// The change handler is hooked after Assign, so FontChanged is not called for the
				// copy of the default font.
				FFont.OnChange = new TNotifyEvent(FontChanged);
				FStored = true;
				FVisible = true;
				FExpanded = true;
				FTabStop = true;
				FShowImages = true;
				FShowMemoText = true;
				FMargin = -1;
				FSpacing = 4;
				FOrderState = TOrderState.osDisable;
				FGlyph = new TButtonGlyph();
				FTitle = CreateTitle();
				// A column draws itself until the layout links it into a merged cell (a column
				// read from a form stream is asked for its grid's selected column before any layout).
				FDrawColumn = this;
				FDrawEndColumn = this;
			}
			finally
			{
				if (Grid != null)
					Grid.EndLayout();
			}
		}

		internal void SetAlignment(TAlignment Value)
		{
			// The early return needs both a set flag and an equal value. The first call stores the
			// value and marks it set even when it equals the current one: SetAlignment with the
			// value already in FAlignment still sets cvAlignment and redraws the column. A second
			// identical call does nothing.
			if ((FAssignedValues & TJColumnValues.cvAlignment) != 0 && Value == FAlignment)
				return;
			FAlignment = Value;
			FAssignedValues = FAssignedValues | TJColumnValues.cvAlignment;
			// Changed(false) reaches the collection's Update with this column, which copies widths
			// and tab stops and repaints only this column's raw cells; nothing is reported while
			// the collection is in an update.
			Changed(false);
		}

		internal void SetAlignmentV(TAlignmentV Value)
		{
			if ((FAssignedValues & TJColumnValues.cvAlignmentV) != 0 && Value == FAlignmentV)
				return;
			FAlignmentV = Value;
			FAssignedValues = FAssignedValues | TJColumnValues.cvAlignmentV;
			Changed(false);
		}

		internal void SetBindColumn(TBindType Value)
		{
			if ((FAssignedValues & TJColumnValues.cvBindColumn) != 0 && Value == FBindColumn)
				return;
			FBindColumn = Value;
			FAssignedValues = FAssignedValues | TJColumnValues.cvBindColumn;
			// Merging changes which cells the columns span, so the whole grid is laid out again.
			Changed(true);
		}

		internal void SetColor(TColor Value)
		{
			if ((FAssignedValues & TJColumnValues.cvColor) != 0 && Value == FColor)
				return;
			FColor = Value;
			FAssignedValues = FAssignedValues | TJColumnValues.cvColor;
			Changed(false);
		}

		internal void SetEditMask(string Value)
		{
			if ((FAssignedValues & TJColumnValues.cvEditMask) != 0 && Value == FEditMask)
				return;
			FEditMask = Value;
			FAssignedValues = FAssignedValues | TJColumnValues.cvEditMask;
			Changed(false);
		}

		internal void SetImeMode(TImeMode Value)
		{
			if ((FAssignedValues & TJColumnValues.cvImeMode) != 0 && Value == FImeMode)
				return;
			FImeMode = Value;
			FAssignedValues = FAssignedValues | TJColumnValues.cvImeMode;
			Changed(false);
		}

		internal void SetImeName(string Value)
		{
			if ((FAssignedValues & TJColumnValues.cvImeName) != 0 && Value == FImeName)
				return;
			FImeName = Value;
			FAssignedValues = FAssignedValues | TJColumnValues.cvImeName;
			Changed(false);
		}

		internal void SetReadOnly(bool Value)
		{
			if ((FAssignedValues & TJColumnValues.cvReadOnly) != 0 && Value == FReadonly)
				return;
			FReadonly = Value;
			FAssignedValues = FAssignedValues | TJColumnValues.cvReadOnly;
			// Read-only decides the tab stops, which the grid sets in its layout.
			Changed(true);
		}

		internal void SetTabStop(bool AValue)
		{
			if ((FAssignedValues & TJColumnValues.cvTabStop) != 0 && AValue == FTabStop)
				return;
			FTabStop = AValue;
			FAssignedValues = FAssignedValues | TJColumnValues.cvTabStop;
			// Tab stops are set in the grid's layout, so this change lays out the whole grid, as
			// SetReadOnly does.
			Changed(true);
		}

		internal void SetWidth(int Value)
		{
			if ((FAssignedValues & TJColumnValues.cvWidth) != 0 && Value == FWidth)
				return;
			FWidth = Value;
			FAssignedValues = FAssignedValues | TJColumnValues.cvWidth;
			// A new width needs only the column's attributes and a repaint, not a relayout.
			Changed(false);
		}

		[System.Runtime.InteropServices.ComVisibleAttribute(false)]
		[System.CLSCompliantAttribute(false)]
		public partial class ColumnClass : ClassRef
		{
			public static ColumnClass Instance;

			public ColumnClass() : base()
			{
				FInstanceTypeHandle = typeof(TJColumn).TypeHandle;
			}
			static ColumnClass()
			{
				Instance = new ColumnClass();
				// Running TJColumn's class constructor here makes its static state ready before
				// the reference creates any column.
				RuntimeHelpers.RunClassConstructor(typeof(TJColumn).TypeHandle);
			}
			public virtual object CreateInstance(TCollection Collection)
			{
				return new TJColumn(Collection);
			}
		}
	}

	// TJColumnTitle's fields and the setters its properties call.
	public partial class TJColumnTitle
	{
		/// <summary>
		/// The title keeps no flags of its own: its setters read and write the owning column's
		/// FAssignedValues, so FColumn must be set before any of them runs.
		/// </summary>
		internal TJColumn FColumn;
		internal TFont FFont;
		internal TAlignment FAlignment;
		internal TAlignmentV FAlignmentV;
		internal string FCaption;
		internal TColor FColor;
		protected internal bool Disposed_;

		internal void SetAlignment(TAlignment Value)
		{
			if ((FColumn.FAssignedValues & TJColumnValues.cvTitleAlignment) != 0 && Value == FAlignment)
				return;
			FAlignment = Value;
			FColumn.FAssignedValues = FColumn.FAssignedValues | TJColumnValues.cvTitleAlignment;
			// A title change repaints only the owning column, through the same Update path as a
			// column attribute.
			FColumn.Changed(false);
		}

		internal void SetAlignmentV(TAlignmentV Value)
		{
			if ((FColumn.FAssignedValues & TJColumnValues.cvTitleAlignmentV) != 0 && Value == FAlignmentV)
				return;
			FAlignmentV = Value;
			FColumn.FAssignedValues = FColumn.FAssignedValues | TJColumnValues.cvTitleAlignmentV;
			FColumn.Changed(false);
		}

		internal void SetCaption(string Value)
		{
			if ((FColumn.FAssignedValues & TJColumnValues.cvTitleCaption) != 0 && Value == FCaption)
				return;
			FCaption = Value;
			FColumn.FAssignedValues = FColumn.FAssignedValues | TJColumnValues.cvTitleCaption;
			FColumn.Changed(false);
		}

		internal void SetColor(TColor Value)
		{
			if ((FColumn.FAssignedValues & TJColumnValues.cvTitleColor) != 0 && Value == FColor)
				return;
			FColor = Value;
			FColumn.FAssignedValues = FColumn.FAssignedValues | TJColumnValues.cvTitleColor;
			FColumn.Changed(false);
		}

		public partial class ColumnTitleClass
		{
			public static ColumnTitleClass Prototype;
		}
	}
}
