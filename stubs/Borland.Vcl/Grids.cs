// Stand-in for VCL.NET's Grids unit (TCustomGrid engine, in-place editors) plus StdCtrls/Mask edit and list-box bases.
using System;
using System.ComponentModel;
using System.Reflection;
using System.Runtime.InteropServices;
using Borland.Delphi;
using Borland.Delphi.Units;
using Borland.Vcl;
using Borland.Vcl.Units;
using Borland.Vcl.Design;

namespace Borland.Vcl
{
	public partial class EInvalidGridOperation : System.Exception
	{
		public EInvalidGridOperation() { }
		public EInvalidGridOperation(string Msg) : base(Msg) { }
	}

	public delegate void TDrawDataCellEvent(object Sender, TRect Rect, TField Field, TGridDrawState State);
	public delegate void TMovedEvent(object Sender, int FromIndex, int ToIndex);
	public enum TEditStyle : int { esSimple, esEllipsis, esPickList }
	[Flags] public enum TGridDrawState : byte { gdSelected = 1, gdFocused = 2, gdFixed = 4 }
	[Flags] public enum TGridOptions : ushort { goFixedVertLine = 1, goFixedHorzLine = 2, goVertLine = 4, goHorzLine = 8, goRangeSelect = 16, goDrawFocusSelected = 32, goRowSizing = 64, goColSizing = 128, goRowMoving = 256, goColMoving = 512, goEditing = 1024, goTabs = 2048, goRowSelect = 4096, goAlwaysShowEditor = 8192, goThumbTracking = 16384 }
	[Flags] public enum TGridScrollDirection : byte { sdLeft = 1, sdRight = 2, sdUp = 4, sdDown = 8 }
	public enum TGridState : int { gsNormal, gsSelecting, gsRowSizing, gsColSizing, gsRowMoving, gsColMoving }

	public partial struct TGridCoord
	{
		public int X;
		public int Y;
		public TGridCoord(int AX, int AY) { X = AX; Y = AY; }
	}

	public partial struct TGridRect
	{
		public int Left, Top, Right, Bottom;
	}

	// One axis of the grid as VCL's CalcDrawInfo sees it (pixels along the axis, cell indexes).
	public partial struct TGridAxisDrawInfo
	{
		public int EffectiveLineWidth;
		public int FixedBoundary;
		public int GridBoundary;
		public int GridExtent;
		public int LastFullVisibleCell;
		public int FullVisBoundary;
		public int FixedCellCount;
		public int FirstGridCell;
		public int GridCellCount;
		public Func<int, int> GetExtent;
	}

	public partial struct TGridDrawInfo
	{
		public TGridAxisDrawInfo Horz;
		public TGridAxisDrawInfo Vert;
	}

	/// <summary>
	/// Headless VCL grid: cell geometry, current cell/anchor, scrolling, sizing and column moving by
	/// mouse, keyboard navigation and the in-place editor protocol, as Grids.pas does them.
	/// </summary>
	public abstract partial class TCustomGrid : TCustomControl
	{
		const string SFixedRowTooBig = "Fixed row count must be less than row count";
		const int SizingRange = 7;	// VCL's minimum hot zone around a cell border

		int FColCount = 5, FRowCount = 5, FFixedCols = 1, FFixedRows = 1;
		int FDefaultColWidth = 64, FDefaultRowHeight = 24, FGridLineWidth = 1;
		int[] FColWidths, FRowHeights;
		bool[] FTabStops;
		TGridOptions FOptions = TGridOptions.goFixedVertLine | TGridOptions.goFixedHorzLine | TGridOptions.goVertLine
			| TGridOptions.goHorzLine | TGridOptions.goRangeSelect;
		TGridCoord FCurrent, FAnchor, FTopLeft;
		TInplaceEdit FInplaceEdit;
		int FInplaceCol = -1, FInplaceRow = -1;
		bool FEditorMode, FCanEditModify;
		public TGridState FGridState;
		int FSizingIndex, FSizingPos, FSizingOfs, FMoveIndex, FMovePos;
		TColor FFixedColor = Graphics.clBtnFace;

		public TCustomGrid(Component AOwner) : base(AOwner)
		{
			FColWidths = Fill(new int[FColCount], FDefaultColWidth);
			FRowHeights = Fill(new int[FRowCount], FDefaultRowHeight);
			FTabStops = new bool[FColCount];
			Array.Fill(FTabStops, true);
			Color = Graphics.clWindow;
			Initialize();
		}

		static int[] Fill(int[] A, int Value) { Array.Fill(A, Value); return A; }

		static void InvalidOp(string Msg) => throw new EInvalidGridOperation(Msg);

		bool Designing => (ComponentState & TComponentState.csDesigning) != 0;

		// FixedCols/FixedRows changes put current, anchor and top-left back to the first scrollable cell.
		void Initialize()
		{
			FTopLeft = new TGridCoord(FFixedCols, FFixedRows);
			FCurrent = FTopLeft;
			FAnchor = FCurrent;
			if ((FOptions & TGridOptions.goRowSelect) != 0)
				FAnchor.X = FColCount - 1;
		}

		// ---- counts and extents ----

		public int ColCount
		{
			get => FColCount;
			set
			{
				if (FColCount == value) return;
				if (value < 1) value = 1;
				if (value <= FFixedCols) FixedCols = value - 1;
				ChangeSize(value, FRowCount);
				if ((FOptions & TGridOptions.goRowSelect) != 0)
				{
					FAnchor.X = FColCount - 1;
					Invalidate();
				}
			}
		}

		public int RowCount
		{
			get => FRowCount;
			set
			{
				if (FRowCount == value) return;
				if (value < 1) value = 1;
				if (value <= FFixedRows) FixedRows = value - 1;
				ChangeSize(FColCount, value);
			}
		}

		// Resizes the extent arrays (new cells get the defaults) and keeps current/top-left inside the grid.
		void ChangeSize(int NewColCount, int NewRowCount)
		{
			int OldCols = FColCount, OldRows = FRowCount;
			Array.Resize(ref FColWidths, NewColCount);
			Array.Resize(ref FTabStops, NewColCount);
			for (int i = OldCols; i < NewColCount; i++) { FColWidths[i] = FDefaultColWidth; FTabStops[i] = true; }
			Array.Resize(ref FRowHeights, NewRowCount);
			for (int i = OldRows; i < NewRowCount; i++) FRowHeights[i] = FDefaultRowHeight;
			FColCount = NewColCount;
			FRowCount = NewRowCount;
			if (FFixedCols > NewColCount) FFixedCols = NewColCount - 1;
			if (FFixedRows > NewRowCount) FFixedRows = NewRowCount - 1;
			TGridCoord Coord = FCurrent;
			if (Coord.X >= FColCount) Coord.X = FColCount - 1;
			if (Coord.Y >= FRowCount) Coord.Y = FRowCount - 1;
			if (Coord.X != FCurrent.X || Coord.Y != FCurrent.Y)
				MoveCurrent(Coord.X, Coord.Y, true, true);
			if (FAnchor.X >= FColCount) FAnchor.X = FColCount - 1;
			if (FAnchor.Y >= FRowCount) FAnchor.Y = FRowCount - 1;
			UpdateScrollRange();
			Invalidate();
		}

		public int FixedCols
		{
			get => FFixedCols;
			set
			{
				if (FFixedCols == value) return;
				if (value < 0) InvalidOp(Consts.SIndexOutOfRange ?? "Grid index out of range");
				if (value >= FColCount) InvalidOp(Consts.SFixedColTooBig ?? "Fixed column count must be less than column count");
				FFixedCols = value;
				Initialize();
				Invalidate();
			}
		}

		public int FixedRows
		{
			get => FFixedRows;
			set
			{
				if (FFixedRows == value) return;
				if (value < 0) InvalidOp(Consts.SIndexOutOfRange ?? "Grid index out of range");
				if (value >= FRowCount) InvalidOp(SFixedRowTooBig);
				FFixedRows = value;
				Initialize();
				Invalidate();
			}
		}

		public TColor FixedColor
		{
			get => FFixedColor;
			set { if (FFixedColor != value) { FFixedColor = value; Invalidate(); } }
		}

		// As VCL: a new default resets every column width (row height) to it.
		public int DefaultColWidth
		{
			get => FDefaultColWidth;
			set
			{
				FDefaultColWidth = value;
				Array.Fill(FColWidths, value);
				ColWidthsChanged();
				Invalidate();
			}
		}

		public int DefaultRowHeight
		{
			get => FDefaultRowHeight;
			set
			{
				FDefaultRowHeight = value;
				Array.Fill(FRowHeights, value);
				RowHeightsChanged();
				Invalidate();
			}
		}

		public int GridLineWidth
		{
			get => FGridLineWidth;
			set { if (FGridLineWidth != value) { FGridLineWidth = value; ColWidthsChanged(); RowHeightsChanged(); Invalidate(); } }
		}

		public int get_ColWidths(int Index) => Index >= 0 && Index < FColCount ? FColWidths[Index] : FDefaultColWidth;
		public int get_RowHeights(int Index) => Index >= 0 && Index < FRowCount ? FRowHeights[Index] : FDefaultRowHeight;
		public bool get_TabStops(int Index) => Index < 0 || Index >= FColCount || FTabStops[Index];

		public void set_ColWidths(int Index, int Value)
		{
			if (Index < 0 || Index >= FColCount) InvalidOp(Consts.SIndexOutOfRange ?? "Grid index out of range");
			if (FColWidths[Index] == Value) return;
			FColWidths[Index] = Value;
			InvalidateCol(Index);
			ColWidthsChanged();
		}

		public void set_RowHeights(int Index, int Value)
		{
			if (Index < 0 || Index >= FRowCount) InvalidOp(Consts.SIndexOutOfRange ?? "Grid index out of range");
			if (FRowHeights[Index] == Value) return;
			FRowHeights[Index] = Value;
			InvalidateRow(Index);
			RowHeightsChanged();
		}

		public void set_TabStops(int Index, bool Value)
		{
			if (Index < 0 || Index >= FColCount) InvalidOp(Consts.SIndexOutOfRange ?? "Grid index out of range");
			FTabStops[Index] = Value;
		}

		protected internal virtual void ColWidthsChanged() { UpdateScrollRange(); UpdateEdit(); }
		protected internal virtual void RowHeightsChanged() { UpdateScrollRange(); UpdateEdit(); }

		public TGridOptions Options
		{
			get => FOptions;
			set
			{
				if (FOptions == value) return;
				if ((value & TGridOptions.goRowSelect) != 0) value &= ~TGridOptions.goAlwaysShowEditor;
				FOptions = value;
				if (!FEditorMode)
				{
					if ((value & TGridOptions.goAlwaysShowEditor) != 0) ShowEditor();
					else HideEditor();
				}
				if ((value & TGridOptions.goRowSelect) != 0) MoveCurrent(Col, Row, true, false);
				Invalidate();
			}
		}

		// ---- current cell, selection, scrolling ----

		public int Col
		{
			get => FCurrent.X;
			set { if (FCurrent.X != value) FocusCell(value, FCurrent.Y, true); }
		}

		public int Row
		{
			get => FCurrent.Y;
			set { if (FCurrent.Y != value) FocusCell(FCurrent.X, value, true); }
		}

		public TGridRect Selection
		{
			get
			{
				return new TGridRect
				{
					Left = System.Math.Min(FCurrent.X, FAnchor.X), Right = System.Math.Max(FCurrent.X, FAnchor.X),
					Top = System.Math.Min(FCurrent.Y, FAnchor.Y), Bottom = System.Math.Max(FCurrent.Y, FAnchor.Y)
				};
			}
		}

		public int LeftCol
		{
			get => FTopLeft.X;
			set { if (FTopLeft.X != value) MoveTopLeft(value, FTopLeft.Y); }
		}

		public int TopRow
		{
			get => FTopLeft.Y;
			set { if (FTopLeft.Y != value) MoveTopLeft(FTopLeft.X, value); }
		}

		public int VisibleColCount
		{
			get { TGridDrawInfo D = CalcDrawInfo(); return D.Horz.LastFullVisibleCell - LeftCol + 1; }
		}

		public int VisibleRowCount
		{
			get { TGridDrawInfo D = CalcDrawInfo(); return D.Vert.LastFullVisibleCell - TopRow + 1; }
		}

		// VCL's SelectCell: the descendant may refuse a cell; the stand-in's grid accepts every one.
		protected internal virtual bool SelectCell(int ACol, int ARow) => true;

		protected internal void FocusCell(int ACol, int ARow, bool MoveAnchor)
		{
			MoveCurrent(ACol, ARow, MoveAnchor, true);
			UpdateEdit();
		}

		public void MoveColRow(int ACol, int ARow, bool MoveAnchor, bool Show) => MoveCurrent(ACol, ARow, MoveAnchor, Show);

		void MoveCurrent(int ACol, int ARow, bool MoveAnchor, bool Show)
		{
			if (ACol < 0 || ARow < 0 || ACol >= FColCount || ARow >= FRowCount)
				InvalidOp(Consts.SIndexOutOfRange ?? "Grid index out of range");
			if (!SelectCell(ACol, ARow)) return;
			TGridCoord OldCurrent = FCurrent;
			FCurrent = new TGridCoord(ACol, ARow);
			if ((FOptions & TGridOptions.goAlwaysShowEditor) == 0) HideEditor();
			if (MoveAnchor || (FOptions & TGridOptions.goRangeSelect) == 0)
			{
				FAnchor = FCurrent;
				if ((FOptions & TGridOptions.goRowSelect) != 0) FAnchor.X = FColCount - 1;
			}
			if ((FOptions & TGridOptions.goRowSelect) != 0) FCurrent.X = FFixedCols;
			if (Show) ClampInView(FCurrent);
			InvalidateCell(OldCurrent.X, OldCurrent.Y);
			InvalidateCell(FCurrent.X, FCurrent.Y);
			Invalidate();
		}

		void MoveAnchor(TGridCoord NewAnchor)
		{
			if ((FOptions & (TGridOptions.goRangeSelect | TGridOptions.goEditing)) == TGridOptions.goRangeSelect)
			{
				FAnchor = NewAnchor;
				if ((FOptions & TGridOptions.goRowSelect) != 0) FAnchor.X = FColCount - 1;
				ClampInView(NewAnchor);
				Invalidate();
			}
			else
				MoveCurrent(NewAnchor.X, NewAnchor.Y, true, true);
		}

		// Scrolls so that Coord is fully visible (VCL's ClampInView).
		void ClampInView(TGridCoord Coord)
		{
			TGridDrawInfo D = CalcDrawInfo();
			if (Coord.X > D.Horz.LastFullVisibleCell || Coord.Y > D.Vert.LastFullVisibleCell || Coord.X < LeftCol || Coord.Y < TopRow)
			{
				TGridCoord OldTopLeft = FTopLeft;
				TGridCoord Max = CalcMaxTopLeft(Coord, D);
				if (Coord.X < LeftCol) { if (Coord.X >= FFixedCols) FTopLeft.X = Coord.X; }
				else if (Coord.X > D.Horz.LastFullVisibleCell) FTopLeft.X = Max.X;
				if (Coord.Y < TopRow) { if (Coord.Y >= FFixedRows) FTopLeft.Y = Coord.Y; }
				else if (Coord.Y > D.Vert.LastFullVisibleCell) FTopLeft.Y = Max.Y;
				TopLeftMoved(OldTopLeft);
			}
		}

		// The smallest top-left cell that still shows Coord fully.
		TGridCoord CalcMaxTopLeft(TGridCoord Coord, TGridDrawInfo D)
		{
			int CalcMaxCell(TGridAxisDrawInfo Axis, int Start)
			{
				int Result = Start;
				int Line = Axis.GridExtent + Axis.EffectiveLineWidth;
				for (int I = Start; I >= Axis.FixedCellCount; I--)
				{
					int Extent = Axis.GetExtent(I);
					if (Extent > 0)
					{
						Line -= Extent + Axis.EffectiveLineWidth;
						if (Line < Axis.FixedBoundary)
						{
							if (Result == Start && Axis.GetExtent(Start) <= 0) Result = I;
							break;
						}
						Result = I;
					}
				}
				return Result;
			}
			return new TGridCoord(CalcMaxCell(D.Horz, Coord.X), CalcMaxCell(D.Vert, Coord.Y));
		}

		void MoveTopLeft(int ALeft, int ATop)
		{
			ALeft = System.Math.Max(FFixedCols, System.Math.Min(ALeft, FColCount - 1));
			ATop = System.Math.Max(FFixedRows, System.Math.Min(ATop, FRowCount - 1));
			if (ALeft == FTopLeft.X && ATop == FTopLeft.Y) return;
			TGridCoord OldTopLeft = FTopLeft;
			FTopLeft = new TGridCoord(ALeft, ATop);
			TopLeftMoved(OldTopLeft);
		}

		void TopLeftMoved(TGridCoord OldTopLeft)
		{
			if (OldTopLeft.X == FTopLeft.X && OldTopLeft.Y == FTopLeft.Y) return;
			Invalidate();
			TopLeftChanged();
		}

		// Keeps the top-left cell no further than needed to show the last row/column (after resizes).
		void UpdateScrollRange()
		{
			if (FColWidths == null || FRowHeights == null) return;
			TGridDrawInfo D = CalcDrawInfo();
			TGridCoord Max = CalcMaxTopLeft(new TGridCoord(FColCount - 1, FRowCount - 1), D);
			TGridCoord OldTopLeft = FTopLeft;
			if (FTopLeft.X > Max.X) FTopLeft.X = System.Math.Max(Max.X, FFixedCols);
			if (FTopLeft.Y > Max.Y) FTopLeft.Y = System.Math.Max(Max.Y, FFixedRows);
			TopLeftMoved(OldTopLeft);
		}

		protected internal virtual void TopLeftChanged()
		{
			if (FEditorMode && FInplaceEdit != null)
				FInplaceEdit.MoveEdit(CellRect(Col, Row));
		}

		// Auto-scroll while dragging outside the cells: moves the anchor one cell.
		protected internal virtual void TimedScroll(TGridScrollDirection Direction)
		{
			// VCL calls TimedScroll from a WM_TIMER that it starts during a selection drag.
			// Nothing here sets a timer, so the anchor moves only when this method is called
			// directly.
			TGridCoord NewAnchor = FAnchor;
			if ((Direction & TGridScrollDirection.sdLeft) != 0 && FAnchor.X > FFixedCols) NewAnchor.X--;
			if ((Direction & TGridScrollDirection.sdRight) != 0 && FAnchor.X < FColCount - 1) NewAnchor.X++;
			if ((Direction & TGridScrollDirection.sdUp) != 0 && FAnchor.Y > FFixedRows) NewAnchor.Y--;
			if ((Direction & TGridScrollDirection.sdDown) != 0 && FAnchor.Y < FRowCount - 1) NewAnchor.Y++;
			if (NewAnchor.X != FAnchor.X || NewAnchor.Y != FAnchor.Y)
				MoveAnchor(NewAnchor);
		}

		// ---- geometry ----

		public void CalcFixedInfo(ref TGridDrawInfo DrawInfo)
		{
			CalcFixedAxis(ref DrawInfo.Horz, TGridOptions.goFixedVertLine | TGridOptions.goVertLine, FFixedCols, LeftCol, FColCount, get_ColWidths);
			CalcFixedAxis(ref DrawInfo.Vert, TGridOptions.goFixedHorzLine | TGridOptions.goHorzLine, FFixedRows, TopRow, FRowCount, get_RowHeights);
		}

		void CalcFixedAxis(ref TGridAxisDrawInfo Axis, TGridOptions LineOptions, int FixedCount, int FirstCell, int CellCount, Func<int, int> GetExtent)
		{
			Axis.EffectiveLineWidth = (FOptions & LineOptions) == 0 ? 0 : FGridLineWidth;
			Axis.FixedBoundary = 0;
			for (int I = 0; I < FixedCount; I++)
				Axis.FixedBoundary += GetExtent(I) + Axis.EffectiveLineWidth;
			Axis.FixedCellCount = FixedCount;
			Axis.FirstGridCell = FirstCell;
			Axis.GridCellCount = CellCount;
			Axis.GetExtent = GetExtent;
		}

		public TGridDrawInfo CalcDrawInfo()
		{
			TGridDrawInfo D = default;
			CalcFixedInfo(ref D);
			CalcAxis(ref D.Horz, ClientWidth);
			CalcAxis(ref D.Vert, ClientHeight);
			return D;
		}

		static void CalcAxis(ref TGridAxisDrawInfo A, int UseExtent)
		{
			A.GridExtent = UseExtent;
			A.GridBoundary = A.FixedBoundary;
			A.FullVisBoundary = A.FixedBoundary;
			A.LastFullVisibleCell = A.FirstGridCell;
			for (int I = A.FirstGridCell; I < A.GridCellCount; I++)
			{
				A.GridBoundary += A.GetExtent(I) + A.EffectiveLineWidth;
				if (A.GridBoundary > A.GridExtent + A.EffectiveLineWidth)
				{
					A.GridBoundary = A.GridExtent;
					break;
				}
				A.LastFullVisibleCell = I;
				A.FullVisBoundary = A.GridBoundary;
			}
		}

		public TRect CellRect(int ACol, int ARow) => BoxRect(ACol, ARow, ACol, ARow);

		// Client rectangle of the cell range; empty when the range is scrolled out of view.
		public TRect BoxRect(int ALeft, int ATop, int ARight, int ABottom) => GridRectToScreenRect(ALeft, ATop, ARight, ABottom, false);

		TRect GridRectToScreenRect(int ALeft, int ATop, int ARight, int ABottom, bool IncludeLine)
		{
			TRect R = default;
			if (ALeft > ARight || ATop > ABottom) return R;
			TGridDrawInfo D = CalcDrawInfo();
			if (ALeft > D.Horz.LastFullVisibleCell + 1 || ATop > D.Vert.LastFullVisibleCell + 1) return R;
			if (!CalcScreenAxis(D.Horz, ALeft, ARight, IncludeLine, out R.Left, out R.Right)) return default;
			if (!CalcScreenAxis(D.Vert, ATop, ABottom, IncludeLine, out R.Top, out R.Bottom)) return default;
			return R;
		}

		static int LinePos(TGridAxisDrawInfo A, int Line)
		{
			int Result = 0, Start;
			if (Line < A.FixedCellCount) Start = 0;
			else
			{
				if (Line >= A.FirstGridCell) Result = A.FixedBoundary;
				Start = A.FirstGridCell;
			}
			for (int I = Start; I < Line; I++)
			{
				Result += A.GetExtent(I) + A.EffectiveLineWidth;
				if (Result > A.GridExtent) return 0;
			}
			return Result;
		}

		static bool CalcScreenAxis(TGridAxisDrawInfo A, int Min, int Max, bool IncludeLine, out int ScreenMin, out int ScreenMax)
		{
			ScreenMin = ScreenMax = 0;
			if (Min >= A.FixedCellCount && Min < A.FirstGridCell)
			{
				if (Max < A.FirstGridCell) return false;
				Min = A.FirstGridCell;
			}
			if (Max > A.LastFullVisibleCell)
			{
				Max = A.LastFullVisibleCell;
				if (Max < A.GridCellCount - 1) Max++;
				if (LinePos(A, Max) == 0) Max--;
			}
			ScreenMin = LinePos(A, Min);
			ScreenMax = LinePos(A, Max);
			if (ScreenMax == 0) ScreenMax = ScreenMin + A.GetExtent(Min);
			else ScreenMax += A.GetExtent(Max);
			if (ScreenMax > A.GridExtent) ScreenMax = A.GridExtent;
			if (IncludeLine) ScreenMax += A.EffectiveLineWidth;
			return true;
		}

		static int CoordOnAxis(TGridAxisDrawInfo A, int N)
		{
			int Start, Stop, Line;
			if (N < A.FixedBoundary) { Start = 0; Stop = A.FixedCellCount - 1; Line = 0; }
			else { Start = A.FirstGridCell; Stop = A.GridCellCount - 1; Line = A.FixedBoundary; }
			for (int I = Start; I <= Stop; I++)
			{
				Line += A.GetExtent(I) + A.EffectiveLineWidth;
				if (N < Line) return I;
			}
			return -1;
		}

		TGridCoord CalcCoordFromPoint(int X, int Y, TGridDrawInfo D) => new TGridCoord(CoordOnAxis(D.Horz, X), CoordOnAxis(D.Vert, Y));

		// Cell under a client point; (-1,-1) outside the cells.
		public TGridCoord MouseCoord(int X, int Y)
		{
			if (X < 0 || Y < 0) return new TGridCoord(-1, -1);
			TGridCoord Result = CalcCoordFromPoint(X, Y, CalcDrawInfo());
			if (Result.X < 0) Result.Y = -1;
			else if (Result.Y < 0) Result.X = -1;
			return Result;
		}

		// ---- invalidation and paint ----

		void InvalidateGridRect(int ALeft, int ATop, int ARight, int ABottom)
		{
			if (!HandleAllocated()) return;
			TRect R = GridRectToScreenRect(ALeft, ATop, ARight, ABottom, true);
			Windows.InvalidateRect(Handle, ref R, false);
		}

		public void InvalidateCell(int ACol, int ARow) => InvalidateGridRect(ACol, ARow, ACol, ARow);
		public void InvalidateCol(int ACol) => InvalidateGridRect(ACol, 0, ACol, TopRow + VisibleRowCount + 1);
		public void InvalidateRow(int ARow) => InvalidateGridRect(0, ARow, LeftCol + VisibleColCount + 1, ARow);

		// VCL's IsActiveControl: the grid (or its editor) has the focus, or is its form's active control.
		bool IsActiveControl()
		{
			if (Focused() || (FInplaceEdit != null && FInplaceEdit.Focused())) return true;
			for (TWinControl P = Parent; P != null; P = P.Parent)
				if (P is TCustomForm F) return F.ActiveControl == this;
			return false;
		}

		/// <summary>
		/// Calls DrawCell for each visible cell: fixed ones with gdFixed, the selection with gdSelected, the
		/// current cell also with gdFocused when the grid is active (or always shows the editor / focus).
		/// </summary>
		protected internal override void Paint()
		{
			// This Paint only reports cells through DrawCell. VCL's Paint also draws the grid
			// lines and the focus rectangle. Here the line widths count only toward cell
			// positions.
			TGridDrawInfo D = CalcDrawInfo();
			TGridRect Sel = Selection;
			bool FocusShown = IsActiveControl()
				|| (FOptions & (TGridOptions.goAlwaysShowEditor | TGridOptions.goDrawFocusSelected)) != 0;
			int Y = 0;
			for (int R = 0; R < FRowCount && Y < D.Vert.GridExtent; R++)
			{
				if (R == FFixedRows) { R = System.Math.Max(R, TopRow); Y = D.Vert.FixedBoundary; if (R >= FRowCount) break; }
				int H = get_RowHeights(R);
				int X = 0;
				for (int C = 0; C < FColCount && X < D.Horz.GridExtent; C++)
				{
					if (C == FFixedCols) { C = System.Math.Max(C, LeftCol); X = D.Horz.FixedBoundary; if (C >= FColCount) break; }
					int W = get_ColWidths(C);
					if (W > 0 && H > 0)
					{
						TRect Where = new TRect { Left = X, Top = Y, Right = X + W, Bottom = Y + H };
						TGridDrawState State = 0;
						if (C < FFixedCols || R < FFixedRows)
							State = TGridDrawState.gdFixed;
						else
						{
							if (C >= Sel.Left && C <= Sel.Right && R >= Sel.Top && R <= Sel.Bottom)
								State |= TGridDrawState.gdSelected;
							bool Current = (FOptions & TGridOptions.goRowSelect) != 0 ? R == FCurrent.Y : C == FCurrent.X && R == FCurrent.Y;
							if (Current && FocusShown && C == FCurrent.X)
								State |= TGridDrawState.gdFocused | TGridDrawState.gdSelected;
						}
						DrawCell(C, R, Where, State);
					}
					X += W + D.Horz.EffectiveLineWidth;
				}
				Y += H + D.Vert.EffectiveLineWidth;
			}
		}

		/// <summary>
		/// VCL declares DrawCell abstract on TCustomGrid. Here it is an empty virtual, so a grid
		/// that does not override it paints nothing at all.
		/// </summary>
		protected internal virtual void DrawCell(int ACol, int ARow, TRect ARect, TGridDrawState AState) { }

		// ---- editor protocol ----

		public TInplaceEdit InplaceEditor => FInplaceEdit;

		public bool EditorMode
		{
			get => FEditorMode;
			set
			{
				if (!value) HideEditor();
				else
				{
					ShowEditor();
					FInplaceEdit?.Deselect();
				}
			}
		}

		protected internal virtual TInplaceEdit CreateEditor() => new TInplaceEdit(this);

		protected internal virtual bool CanEditShow()
		{
			return (FOptions & (TGridOptions.goRowSelect | TGridOptions.goEditing)) == TGridOptions.goEditing
				&& FEditorMode && !Designing && HandleAllocated()
				&& ((FOptions & TGridOptions.goAlwaysShowEditor) != 0 || IsActiveControl());
		}

		protected internal virtual bool CanEditModify() => FCanEditModify;
		protected internal virtual bool CanEditAcceptKey(char Key) => true;
		protected internal virtual bool CanGridAcceptKey(ushort Key, TShiftState Shift) => true;
		protected internal virtual string GetEditText(int ACol, int ARow) => "";
		protected internal virtual void SetEditText(int ACol, int ARow, string Value) { }
		protected internal virtual string GetEditMask(int ACol, int ARow) => "";
		protected internal virtual int GetEditLimit() => 0;
		protected internal virtual TEditStyle GetEditStyle(int ACol, int ARow) => TEditStyle.esSimple;

		public void ShowEditor()
		{
			FEditorMode = true;
			UpdateEdit();
		}

		public void HideEditor()
		{
			FEditorMode = false;
			HideEdit();
		}

		// Reloads the editor from the current cell (its contents are stale).
		public void InvalidateEditor()
		{
			FInplaceCol = -1;
			FInplaceRow = -1;
			UpdateEdit();
		}


		void UpdateEdit()
		{
			if (!CanEditShow()) return;
			if (FInplaceEdit == null)
			{
				FInplaceEdit = CreateEditor();
				FInplaceEdit.SetGrid(this);
				LoadEditor();
			}
			else if (Col != FInplaceCol || Row != FInplaceRow)
			{
				HideEdit();
				LoadEditor();
			}
			if (CanEditShow())
				FInplaceEdit.MoveEdit(CellRect(Col, Row));
		}

		void LoadEditor()
		{
			FInplaceCol = Col;
			FInplaceRow = Row;
			FInplaceEdit.UpdateContents();
			FCanEditModify = FInplaceEdit.MaxLength != -1;
			FInplaceEdit.SelectAll();
		}

		void HideEdit()
		{
			if (FInplaceEdit == null) return;
			try
			{
				UpdateText();
			}
			finally
			{
				FInplaceCol = -1;
				FInplaceRow = -1;
				FInplaceEdit.HideEdit();
			}
		}

		// The editor's text goes to the cell it was loaded from (VCL does this on EN_CHANGE and on hide).
		internal void UpdateText()
		{
			if (FInplaceCol != -1 && FInplaceRow != -1)
				SetEditText(FInplaceCol, FInplaceRow, FInplaceEdit.Text);
		}

		// ---- keyboard ----

		protected internal override void KeyDown(ref ushort Key, TShiftState Shift)
		{
			base.KeyDown(ref Key, Shift);
			if (!CanGridAcceptKey(Key, Shift)) Key = 0;
			TGridCoord NewCurrent = FCurrent, NewTopLeft = FTopLeft;
			TGridDrawInfo D = CalcDrawInfo();
			int PageWidth = System.Math.Max(1, D.Horz.LastFullVisibleCell - LeftCol);
			int PageHeight = System.Math.Max(1, D.Vert.LastFullVisibleCell - TopRow);
			bool RowSelect = (FOptions & TGridOptions.goRowSelect) != 0;
			bool MoveAnchor = (Shift & TShiftState.ssShift) == 0;
			if ((Shift & TShiftState.ssCtrl) != 0)
			{
				switch (Key)
				{
					case Windows.VK_UP: NewTopLeft.Y--; break;
					case Windows.VK_DOWN: NewTopLeft.Y++; break;
					case Windows.VK_LEFT: if (!RowSelect) { NewCurrent.X -= PageWidth; NewTopLeft.X -= PageWidth; } break;
					case Windows.VK_RIGHT: if (!RowSelect) { NewCurrent.X += PageWidth; NewTopLeft.X += PageWidth; } break;
					case Windows.VK_PRIOR: NewCurrent.Y = TopRow; break;
					case Windows.VK_NEXT: NewCurrent.Y = D.Vert.LastFullVisibleCell; break;
					case Windows.VK_HOME: NewCurrent = new TGridCoord(FFixedCols, FFixedRows); break;
					case Windows.VK_END: NewCurrent = new TGridCoord(FColCount - 1, FRowCount - 1); break;
				}
			}
			else
			{
				switch (Key)
				{
					case Windows.VK_UP: NewCurrent.Y--; break;
					case Windows.VK_DOWN: NewCurrent.Y++; break;
					case Windows.VK_LEFT: if (RowSelect) NewTopLeft.X--; else NewCurrent.X--; break;
					case Windows.VK_RIGHT: if (RowSelect) NewTopLeft.X++; else NewCurrent.X++; break;
					case Windows.VK_NEXT: NewCurrent.Y += PageHeight; NewTopLeft.Y += PageHeight; break;
					case Windows.VK_PRIOR: NewCurrent.Y -= PageHeight; NewTopLeft.Y -= PageHeight; break;
					case Windows.VK_HOME: if (RowSelect) NewCurrent.Y = FFixedRows; else NewCurrent.X = FFixedCols; break;
					case Windows.VK_END: if (RowSelect) NewCurrent.Y = FRowCount - 1; else NewCurrent.X = FColCount - 1; break;
					case Windows.VK_TAB:
						// Without goTabs the form would take Tab for focus navigation.
						if ((FOptions & TGridOptions.goTabs) != 0 && (Shift & TShiftState.ssAlt) == 0)
						{
							bool Back = (Shift & TShiftState.ssShift) != 0;
							MoveAnchor = true;
							do
							{
								if (Back)
								{
									if (--NewCurrent.X < FFixedCols)
									{
										NewCurrent.X = FColCount - 1;
										if (--NewCurrent.Y < FFixedRows) NewCurrent.Y = FRowCount - 1;
									}
								}
								else if (++NewCurrent.X >= FColCount)
								{
									NewCurrent.X = FFixedCols;
									if (++NewCurrent.Y >= FRowCount) NewCurrent.Y = FFixedRows;
								}
							}
							while (!get_TabStops(NewCurrent.X) && NewCurrent.X != FCurrent.X);
						}
						break;
					case Windows.VK_F2: EditorMode = true; break;
				}
			}
			TGridCoord Max = CalcMaxTopLeft(new TGridCoord(FColCount - 1, FRowCount - 1), D);
			NewTopLeft.X = System.Math.Max(FFixedCols, System.Math.Min(NewTopLeft.X, Max.X));
			NewTopLeft.Y = System.Math.Max(FFixedRows, System.Math.Min(NewTopLeft.Y, Max.Y));
			if (NewTopLeft.X != LeftCol || NewTopLeft.Y != TopRow)
				MoveTopLeft(NewTopLeft.X, NewTopLeft.Y);
			NewCurrent.X = System.Math.Max(FFixedCols, System.Math.Min(NewCurrent.X, FColCount - 1));
			NewCurrent.Y = System.Math.Max(FFixedRows, System.Math.Min(NewCurrent.Y, FRowCount - 1));
			if (NewCurrent.X != Col || NewCurrent.Y != Row)
				FocusCell(NewCurrent.X, NewCurrent.Y, MoveAnchor);
		}

		// Enter toggles the editor unless it is always shown.
		protected internal override void KeyPress(ref char Key)
		{
			base.KeyPress(ref Key);
			if ((FOptions & TGridOptions.goAlwaysShowEditor) == 0 && Key == '\r')
			{
				if (FEditorMode) HideEditor();
				else ShowEditor();
				Key = '\0';
			}
		}

		// A typed character opens the editor and is passed on to it (VCL posts it; the stand-in sends it).
		[MessageMethod(Messages.WM_CHAR)]
		public virtual void WMChar(ref TWMKey Msg)
		{
			char Ch = (char)(Msg.WParam & 0xFFFF);
			if ((FOptions & TGridOptions.goEditing) != 0 && (Ch == '\b' || Ch >= ' '))
			{
				ShowEditor();
				if (FInplaceEdit != null)
					FInplaceEdit.Perform(Messages.WM_CHAR, Ch, 0);
			}
			else
				KeyPress(ref Ch);
		}

		// ---- mouse ----

		protected internal virtual void CalcSizingState(int X, int Y, ref TGridState State, ref int Index, ref int SizingPos, ref int SizingOfs, ref TGridDrawInfo FixedInfo)
		{
			State = TGridState.gsNormal;
			Index = -1;
			TGridOptions Effective = FOptions;
			if (Designing) Effective |= TGridOptions.goColSizing | TGridOptions.goRowSizing;
			if ((Effective & (TGridOptions.goColSizing | TGridOptions.goRowSizing)) == 0) return;
			FixedInfo.Vert.GridExtent = ClientHeight;
			FixedInfo.Horz.GridExtent = ClientWidth;
			if (X > FixedInfo.Horz.FixedBoundary && (Effective & TGridOptions.goColSizing) != 0)
			{
				if (Y >= FixedInfo.Vert.FixedBoundary) return;
				CalcAxisState(FixedInfo.Horz, X, TGridState.gsColSizing, ref State, ref Index, ref SizingPos, ref SizingOfs);
			}
			else if (Y > FixedInfo.Vert.FixedBoundary && (Effective & TGridOptions.goRowSizing) != 0)
			{
				if (X >= FixedInfo.Horz.FixedBoundary) return;
				CalcAxisState(FixedInfo.Vert, Y, TGridState.gsRowSizing, ref State, ref Index, ref SizingPos, ref SizingOfs);
			}
		}

		static void CalcAxisState(TGridAxisDrawInfo A, int Pos, TGridState NewState, ref TGridState State, ref int Index, ref int SizingPos, ref int SizingOfs)
		{
			int Line = A.FixedBoundary, Range = A.EffectiveLineWidth, Back = 0;
			if (Range < SizingRange)
			{
				Range = SizingRange;
				Back = (Range - A.EffectiveLineWidth) >> 1;
			}
			for (int I = A.FirstGridCell; I < A.GridCellCount; I++)
			{
				Line += A.GetExtent(I);
				if (Line > A.GridBoundary) break;
				if (Pos >= Line - Back && Pos <= Line - Back + Range)
				{
					State = NewState;
					SizingPos = Line;
					SizingOfs = Line - Pos;
					Index = I;
					return;
				}
				Line += A.EffectiveLineWidth;
			}
			if (A.GridBoundary == A.GridExtent && Pos >= A.GridExtent - Back && Pos <= A.GridExtent)
			{
				State = NewState;
				SizingPos = A.GridExtent;
				SizingOfs = A.GridExtent - Pos;
				Index = A.LastFullVisibleCell + 1;
			}
		}

		// True when (X,Y) is on a sizing border (or a sizing drag is under way).
		public bool Sizing(int X, int Y)
		{
			TGridState State = FGridState;
			if (State == TGridState.gsNormal)
			{
				TGridDrawInfo D = CalcDrawInfo();
				int Index = 0, Pos = 0, Ofs = 0;
				CalcSizingState(X, Y, ref State, ref Index, ref Pos, ref Ofs, ref D);
			}
			return State != TGridState.gsNormal;
		}

		protected internal virtual bool BeginColumnDrag(ref int Origin, ref int Destination, TPoint MousePt) => true;
		protected internal virtual bool CheckColumnDrag(ref int Origin, ref int Destination, TPoint MousePt) => true;
		protected internal virtual bool EndColumnDrag(ref int Origin, ref int Destination, TPoint MousePt) => true;
		protected internal virtual void ColumnMoved(int FromIndex, int ToIndex) { }
		protected internal virtual void RowMoved(int FromIndex, int ToIndex) { }

		static void MoveAdjust(ref int CellPos, int FromIndex, int ToIndex)
		{
			if (CellPos == FromIndex) CellPos = ToIndex;
			else
			{
				int Min = System.Math.Min(FromIndex, ToIndex), Max = System.Math.Max(FromIndex, ToIndex);
				if (CellPos >= Min && CellPos <= Max)
					CellPos += FromIndex > ToIndex ? 1 : -1;
			}
		}

		static void MoveExtent<T>(T[] A, int FromIndex, int ToIndex)
		{
			T Item = A[FromIndex];
			if (FromIndex < ToIndex) Array.Copy(A, FromIndex + 1, A, FromIndex, ToIndex - FromIndex);
			else Array.Copy(A, ToIndex, A, ToIndex + 1, FromIndex - ToIndex);
			A[ToIndex] = Item;
		}

		public void MoveColumn(int FromIndex, int ToIndex)
		{
			if (FromIndex == ToIndex) return;
			MoveExtent(FColWidths, FromIndex, ToIndex);
			MoveExtent(FTabStops, FromIndex, ToIndex);
			MoveAdjust(ref FCurrent.X, FromIndex, ToIndex);
			MoveAdjust(ref FAnchor.X, FromIndex, ToIndex);
			MoveAdjust(ref FInplaceCol, FromIndex, ToIndex);
			Invalidate();
			ColumnMoved(FromIndex, ToIndex);
			ColWidthsChanged();
			UpdateEdit();
		}

		public void MoveRow(int FromIndex, int ToIndex)
		{
			if (FromIndex == ToIndex) return;
			MoveExtent(FRowHeights, FromIndex, ToIndex);
			MoveAdjust(ref FCurrent.Y, FromIndex, ToIndex);
			MoveAdjust(ref FAnchor.Y, FromIndex, ToIndex);
			MoveAdjust(ref FInplaceRow, FromIndex, ToIndex);
			Invalidate();
			RowMoved(FromIndex, ToIndex);
			RowHeightsChanged();
			UpdateEdit();
		}

		protected internal override void MouseDown(TMouseButton Button, TShiftState Shift, int X, int Y)
		{
			HideEdit();
			if (!Designing && CanFocus() && !Focused())
				SetFocus();
			if (Button == TMouseButton.mbLeft && (Shift & TShiftState.ssDouble) != 0)
				DblClick();
			else if (Button == TMouseButton.mbLeft)
			{
				TGridDrawInfo D = CalcDrawInfo();
				CalcSizingState(X, Y, ref FGridState, ref FSizingIndex, ref FSizingPos, ref FSizingOfs, ref D);
				if (FGridState != TGridState.gsNormal)
					return;
				TGridCoord CellHit = CalcCoordFromPoint(X, Y, D);
				TPoint MousePt = new TPoint { X = X, Y = Y };
				if (CellHit.X >= FFixedCols && CellHit.Y >= FFixedRows)
				{
					if ((FOptions & TGridOptions.goEditing) != 0)
					{
						if (CellHit.X == FCurrent.X && CellHit.Y == FCurrent.Y)
							ShowEditor();
						else
						{
							MoveCurrent(CellHit.X, CellHit.Y, true, true);
							UpdateEdit();
						}
					}
					else
					{
						FGridState = TGridState.gsSelecting;
						if ((Shift & TShiftState.ssShift) != 0) MoveAnchor(CellHit);
						else MoveCurrent(CellHit.X, CellHit.Y, true, true);
					}
				}
				else if ((FOptions & TGridOptions.goRowMoving) != 0 && CellHit.X >= 0 && CellHit.X < FFixedCols && CellHit.Y >= FFixedRows)
				{
					FMoveIndex = CellHit.Y;
					FMovePos = FMoveIndex;
					FGridState = TGridState.gsRowMoving;
				}
				else if ((FOptions & TGridOptions.goColMoving) != 0 && CellHit.Y >= 0 && CellHit.Y < FFixedRows && CellHit.X >= FFixedCols)
				{
					FMoveIndex = CellHit.X;
					FMovePos = FMoveIndex;
					if (BeginColumnDrag(ref FMoveIndex, ref FMovePos, MousePt))
						FGridState = TGridState.gsColMoving;
				}
			}
			base.MouseDown(Button, Shift, X, Y);
		}

		protected internal override void MouseMove(TShiftState Shift, int X, int Y)
		{
			TGridDrawInfo D = CalcDrawInfo();
			switch (FGridState)
			{
				case TGridState.gsSelecting:
					TGridCoord CellHit = CalcCoordFromPoint(X, Y, D);
					if (CellHit.X >= FFixedCols && CellHit.Y >= FFixedRows
						&& CellHit.X <= D.Horz.LastFullVisibleCell + 1 && CellHit.Y <= D.Vert.LastFullVisibleCell + 1
						&& (CellHit.X != FAnchor.X || CellHit.Y != FAnchor.Y))
						MoveAnchor(CellHit);
					break;
				// The drag runs along the fixed title row/column, so only the moving axis is looked at.
				case TGridState.gsColMoving:
					// VCL also paints a marker at the drop position while a column or row is
					// dragged. Here nothing is drawn; only FMovePos follows the mouse until
					// MouseUp moves the column or row.
					MoveAndScroll(X, CalcCoordFromPoint(X, Y, D).X, D.Horz, new TPoint { X = X, Y = Y }, true);
					break;
				case TGridState.gsRowMoving:
					MoveAndScroll(Y, CalcCoordFromPoint(X, Y, D).Y, D.Vert, new TPoint { X = X, Y = Y }, false);
					break;
				case TGridState.gsRowSizing:
					// VCL redraws a sizing line at the new border on each move. Here only
					// FSizingPos changes, and the new width or height is set from it on mouse up.
					FSizingPos = Y + FSizingOfs;
					break;
				case TGridState.gsColSizing:
					FSizingPos = X + FSizingOfs;
					break;
			}
			base.MouseMove(Shift, X, Y);
		}

		// Drag target follows the mouse; at the edges the grid scrolls one cell.
		void MoveAndScroll(int Mouse, int CellHit, TGridAxisDrawInfo Axis, TPoint MousePt, bool Horz)
		{
			if (CellHit == FMovePos
				|| (FMovePos == Axis.FixedCellCount && Mouse < Axis.FixedBoundary)
				|| (FMovePos == Axis.GridCellCount - 1 && Mouse > Axis.GridBoundary))
				return;
			if (Mouse < Axis.FixedBoundary)
			{
				if (FMovePos > Axis.FixedCellCount)
				{
					if (Horz) LeftCol = LeftCol - 1; else TopRow = TopRow - 1;
					Axis = Horz ? CalcDrawInfo().Horz : CalcDrawInfo().Vert;
				}
				CellHit = Axis.FirstGridCell;
			}
			else if (Mouse >= Axis.FullVisBoundary)
			{
				if (FMovePos == Axis.LastFullVisibleCell && FMovePos < Axis.GridCellCount - 1)
				{
					if (Horz) LeftCol = LeftCol + 1; else TopRow = TopRow + 1;
					Axis = Horz ? CalcDrawInfo().Horz : CalcDrawInfo().Vert;
				}
				CellHit = Axis.LastFullVisibleCell;
			}
			else if (CellHit < 0)
				CellHit = FMovePos;
			if (!Horz || CheckColumnDrag(ref FMoveIndex, ref CellHit, MousePt))
				FMovePos = CellHit;
		}

		protected internal override void MouseUp(TMouseButton Button, TShiftState Shift, int X, int Y)
		{
			try
			{
				TGridDrawInfo D;
				switch (FGridState)
				{
					case TGridState.gsSelecting:
						MouseMove(Shift, X, Y);
						UpdateEdit();
						break;
					case TGridState.gsColSizing:
					case TGridState.gsRowSizing:
						D = CalcDrawInfo();
						bool IsCol = FGridState == TGridState.gsColSizing;
						TGridAxisDrawInfo A = IsCol ? D.Horz : D.Vert;
						int Start = A.FixedBoundary;
						for (int I = A.FirstGridCell; I < FSizingIndex; I++)
							Start += A.GetExtent(I) + A.EffectiveLineWidth;
						int NewSize = FSizingPos - Start;
						if (NewSize > 1)
						{
							if (IsCol) set_ColWidths(FSizingIndex, NewSize);
							else set_RowHeights(FSizingIndex, NewSize);
							UpdateDesigner();
						}
						break;
					case TGridState.gsColMoving:
						if (EndColumnDrag(ref FMoveIndex, ref FMovePos, new TPoint { X = X, Y = Y }) && FMoveIndex != FMovePos)
						{
							MoveColumn(FMoveIndex, FMovePos);
							UpdateDesigner();
						}
						UpdateEdit();
						break;
					case TGridState.gsRowMoving:
						if (FMoveIndex != FMovePos)
						{
							MoveRow(FMoveIndex, FMovePos);
							UpdateDesigner();
						}
						UpdateEdit();
						break;
					default:
						UpdateEdit();
						break;
				}
				base.MouseUp(Button, Shift, X, Y);
			}
			finally
			{
				FGridState = TGridState.gsNormal;
			}
		}

		// At design time a layout change by mouse marks the form modified in the designer.
		public void UpdateDesigner()
		{
			if (!Designing || !HandleAllocated()) return;
			TWinControl P = Parent;
			while (P != null && !(P is TCustomForm)) P = P.Parent;
			object Designer = P?.GetType().GetProperty("Designer")?.GetValue(P);
			Designer?.GetType().GetMethod("Modified", Type.EmptyTypes)?.Invoke(Designer, null);
		}

		// ---- messages ----

		[MessageMethod(Messages.WM_HSCROLL)]
		public virtual void WMHScroll(ref TWMScroll Msg)
		{
			int Code = Msg.WParam & 0xFFFF, Pos = (short)((Msg.WParam >> 16) & 0xFFFF);
			int Page = System.Math.Max(1, VisibleColCount - 1);
			switch (Code)
			{
				case Windows.SB_LINEUP: LeftCol = LeftCol - 1; break;
				case Windows.SB_LINEDOWN: LeftCol = LeftCol + 1; break;
				case Windows.SB_PAGEUP: LeftCol = LeftCol - Page; break;
				case Windows.SB_PAGEDOWN: LeftCol = LeftCol + Page; break;
				case Windows.SB_THUMBPOSITION:
				// SB_THUMBTRACK moves LeftCol here whether or not goThumbTracking is in Options;
				// VCL follows the thumb while it is dragged only with that option.
				case 5: /* SB_THUMBTRACK */ LeftCol = FFixedCols + Pos; break;
				case Windows.SB_TOP: LeftCol = FFixedCols; break;
				case Windows.SB_BOTTOM: LeftCol = CalcMaxTopLeft(new TGridCoord(FColCount - 1, FRowCount - 1), CalcDrawInfo()).X; break;
			}
		}

		[MessageMethod(Messages.WM_IME_STARTCOMPOSITION)]
		public virtual void WMIMEStartComp(ref TMessage Message)
		{
			ShowEditor();
		}

		[MessageMethod(Messages.WM_KILLFOCUS)]
		public virtual void WMKillFocus(ref TWMKillFocus Msg)
		{
			Invalidate();
			if (FInplaceEdit != null && Msg.FocusedWnd != FInplaceEdit.Handle)
				HideEdit();
		}

		[MessageMethod(Messages.WM_SETFOCUS)]
		public virtual void WMSetFocus(ref TWMSetFocus Msg)
		{
			if (FInplaceEdit == null || Msg.FocusedWnd != FInplaceEdit.Handle)
			{
				Invalidate();
				UpdateEdit();
			}
		}

		// The stand-in has no cursors: the sizing cursor is only reported through Sizing/CMDesignHitTest.
		[MessageMethod(Messages.WM_SETCURSOR)]
		public virtual void WMSetCursor(ref TWMSetCursor Msg) { }

		[MessageMethod(Messages.WM_SIZE)]
		public virtual void WMSize(ref TWMSize Msg)
		{
			UpdateScrollRange();
			if (FEditorMode && FInplaceEdit != null && FInplaceCol != -1)
				FInplaceEdit.MoveEdit(CellRect(Col, Row));
		}

		// The designer passes the mouse to the grid where it is on a sizing border.
		[MessageMethod(Controls.CM_DESIGNHITTEST)]
		public virtual void CMDesignHitTest(ref TWMMouse Msg)
		{
			Msg.Result = Sizing(Msg.XPos, Msg.YPos) ? 1 : 0;
		}
	}

	// ==== edits ====

	/// <summary>
	/// Headless single-line edit: Text with a caret/selection (SelStart, SelLength), ReadOnly and
	/// MaxLength; typed characters (KeyPress) and editing keys (KeyDown) change it as a Windows edit would.
	/// </summary>
	public partial class TCustomEdit : TWinControl
	{
		string FText = "";
		int FSelStart, FSelLength;

		public TCustomEdit(Component AOwner) : base(AOwner) { }

		public bool ReadOnly { get; set; }
		public int MaxLength { get; set; }
		public bool Modified { get; set; }
		public TNotifyEvent OnChange { get; set; }

		public new string Text
		{
			get => FText;
			set
			{
				value ??= "";
				if (value == FText) return;
				FText = value;
				base.Text = value;
				FSelStart = System.Math.Min(FSelStart, FText.Length);
				FSelLength = System.Math.Min(FSelLength, FText.Length - FSelStart);
				Change();
			}
		}

		public int SelStart
		{
			get => FSelStart;
			set { FSelStart = System.Math.Max(0, System.Math.Min(value, FText.Length)); FSelLength = 0; }
		}

		public int SelLength
		{
			get => FSelLength;
			set { FSelLength = System.Math.Max(0, System.Math.Min(value, FText.Length - FSelStart)); }
		}


		public void SelectAll() { FSelStart = 0; FSelLength = FText.Length; }

		protected internal virtual void Change() => OnChange?.Invoke(this);

		// A character may go in at Pos; the mask edit narrows this.
		protected internal virtual bool ValidChar(int Pos, ref char Ch) => true;

		void ReplaceSelection(string S)
		{
			int Start = FSelStart;
			string NewText = FText.Substring(0, Start) + S + FText.Substring(Start + FSelLength);
			FSelLength = 0;
			FSelStart = Start;
			Modified = true;
			Text = NewText;
			FSelStart = System.Math.Min(Start + S.Length, FText.Length);
			FSelLength = 0;
		}

		protected internal override void KeyPress(ref char Key)
		{
			base.KeyPress(ref Key);
			if (Key == '\0' || ReadOnly) return;
			// Only backspace and printable characters change the text here. A Windows edit also
			// acts on control characters such as Ctrl+C, Ctrl+V, Ctrl+X and Ctrl+Z (copy, paste,
			// cut, undo), which this method ignores.
			char Ch = Key;
			if (Ch == '\b')
			{
				if (FSelLength == 0 && FSelStart > 0) { FSelStart--; FSelLength = 1; }
				if (FSelLength > 0) ReplaceSelection("");
			}
			else if (Ch >= ' ')
			{
				if (!ValidChar(FSelStart, ref Ch)) return;
				if (MaxLength > 0 && FText.Length - FSelLength + 1 > MaxLength) return;
				ReplaceSelection(Ch.ToString());
			}
		}

		protected internal override void KeyDown(ref ushort Key, TShiftState Shift)
		{
			base.KeyDown(ref Key, Shift);
			bool Extend = (Shift & TShiftState.ssShift) != 0;
			int Caret = FSelStart + FSelLength;
			void MoveTo(int P)
			{
				P = System.Math.Max(0, System.Math.Min(P, FText.Length));
				if (Extend) { int A = FSelStart; FSelStart = System.Math.Min(A, P); FSelLength = System.Math.Abs(P - A); }
				else { FSelStart = P; FSelLength = 0; }
			}
			// Ctrl is not looked at, so Ctrl+Left and Ctrl+Right move one character here, where a
			// Windows edit moves a whole word.
			switch (Key)
			{
				case Windows.VK_LEFT: MoveTo(FSelLength > 0 && !Extend ? FSelStart : FSelStart - 1); break;
				case Windows.VK_RIGHT: MoveTo(FSelLength > 0 && !Extend ? Caret : Caret + 1); break;
				case Windows.VK_HOME: MoveTo(0); break;
				case Windows.VK_END: MoveTo(FText.Length); break;
				case Windows.VK_DELETE:
					if (!ReadOnly)
					{
						if (FSelLength == 0 && FSelStart < FText.Length) FSelLength = 1;
						if (FSelLength > 0) ReplaceSelection("");
					}
					break;
			}
		}
	}

	/// <summary>
	/// Mask edit reduced to what the grid needs: the mask (before the first ';') says per position
	/// which characters are allowed: 0/9/# digits, L/l letters, A/a letters or digits, C/c anything,
	/// other characters are literals; '>' and '<' switch to upper/lower case.
	/// </summary>
	public partial class TCustomMaskEdit : TCustomEdit
	{
		public TCustomMaskEdit(Component AOwner) : base(AOwner) { }

		public string EditMask { get; set; } = "";

		public bool IsMasked => !string.IsNullOrEmpty(EditMask);

		public virtual bool EditCanModify() => true;

		protected internal override bool ValidChar(int Pos, ref char Ch)
		{
			// VCL's mask edit fills in the mask's literals and overwrites character positions.
			// Here a typed character is only accepted or refused for its position, and text
			// assigned to Text is never checked. Only the part before the first ';' is read, so
			// the other mask fields have no effect.
			if (!IsMasked) return true;
			string Mask = EditMask.Split(';')[0];
			int Case = 0, P = 0;
			for (int i = 0; i < Mask.Length; i++)
			{
				char M = Mask[i];
				if (M == '>') { Case = 1; continue; }
				if (M == '<') { Case = i + 1 < Mask.Length && Mask[i + 1] == '>' ? 0 : -1; if (Case == 0) i++; continue; }
				if (M == '!') continue;
				bool Literal = false;
				if (M == '\\' && i + 1 < Mask.Length) { M = Mask[++i]; Literal = true; }
				if (P++ != Pos) continue;
				char C = Case > 0 ? char.ToUpper(Ch) : Case < 0 ? char.ToLower(Ch) : Ch;
				bool Ok;
				switch (Literal ? '\0' : M)
				{
					case '0': Ok = char.IsDigit(C); break;
					case '9': Ok = char.IsDigit(C) || C == ' '; break;
					case '#': Ok = char.IsDigit(C) || C == ' ' || C == '+' || C == '-'; break;
					case 'L': case 'l': Ok = char.IsLetter(C); break;
					case 'A': case 'a': Ok = char.IsLetterOrDigit(C); break;
					case 'C': case 'c': Ok = true; break;
					default: Ok = C == M; break;
				}
				if (Ok) Ch = C;
				return Ok;
			}
			return false;	// past the end of the mask
		}
	}

	/// <summary>
	/// The grid's in-place editor: loaded from the grid (GetEditText/GetEditMask/GetEditLimit), every
	/// text change goes back through SetEditText, and navigation keys are handed to the grid as VCL does.
	/// </summary>
	public partial class TInplaceEdit : TCustomMaskEdit
	{
		TCustomGrid FGrid;

		public TInplaceEdit(Component Owner) : base(Owner)
		{
			((TControl)this).Visible = false;
		}

		public TCustomGrid Grid => FGrid;

		internal void SetGrid(TCustomGrid Value)
		{
			FGrid = Value;
			Parent = Value;
		}

		protected internal virtual void UpdateContents()
		{
			Text = "";
			EditMask = FGrid.GetEditMask(FGrid.Col, FGrid.Row);
			Text = FGrid.GetEditText(FGrid.Col, FGrid.Row);
			MaxLength = FGrid.GetEditLimit();
		}

		// Caret to the end, nothing selected.
		public void Deselect() { SelStart = Text.Length; SelLength = 0; }

		public new bool Visible() => ((TControl)this).Visible;

		public override bool EditCanModify() => FGrid.CanEditModify();

		protected internal override void Change()
		{
			base.Change();
			FGrid?.UpdateText();
		}

		// Shows the editor over Loc (hides it when Loc is empty) and takes the focus from the grid.
		internal void MoveEdit(TRect Loc)
		{
			if (Loc.Right <= Loc.Left || Loc.Bottom <= Loc.Top)
			{
				HideEdit();
				return;
			}
			SetBounds(Loc.Left, Loc.Top, Loc.Right - Loc.Left, Loc.Bottom - Loc.Top);
			((TControl)this).Visible = true;
			Invalidate();
			if (FGrid.Focused() && CanFocus())
				SetFocus();
		}

		internal void HideEdit()
		{
			if (!Visible()) return;
			Invalidate();
			bool HadFocus = Focused();
			((TControl)this).Visible = false;
			if (HadFocus && FGrid.CanFocus())
				FGrid.SetFocus();
		}

		protected internal override void KeyDown(ref ushort Key, TShiftState Shift)
		{
			bool Ctrl = (Shift & TShiftState.ssCtrl) != 0;
			bool ForwardMovement = (FGrid.Options & TGridOptions.goAlwaysShowEditor) != 0;
			bool SendToParent = false;
			switch (Key)
			{
				case Windows.VK_UP: case Windows.VK_DOWN: case Windows.VK_PRIOR: case Windows.VK_NEXT:
				case Windows.VK_ESCAPE: case Windows.VK_RETURN:
					SendToParent = true;
					break;
				case Windows.VK_INSERT:
					if (Shift == 0) SendToParent = true;
					else if (Shift == TShiftState.ssShift && !FGrid.CanEditModify()) Key = 0;
					break;
				case Windows.VK_LEFT: case Windows.VK_HOME:
					SendToParent = Ctrl || (ForwardMovement && SelStart == 0 && (SelLength == 0 || SelLength == Text.Length));
					break;
				case Windows.VK_RIGHT: case Windows.VK_END:
					SendToParent = Ctrl || (ForwardMovement && SelStart + SelLength == Text.Length && (SelLength == 0 || SelStart == 0));
					break;
				case Windows.VK_F2:
					FGrid.OnKeyDown?.Invoke(FGrid, ref Key, Shift);
					if (Key == Windows.VK_F2) { Deselect(); return; }
					break;
				case Windows.VK_TAB:
					SendToParent = (Shift & TShiftState.ssAlt) == 0;
					break;
				case Windows.VK_DELETE:
					if (Ctrl) SendToParent = true;
					else if (!FGrid.CanEditModify()) Key = 0;
					break;
			}
			if (SendToParent)
			{
				FGrid.KeyDown(ref Key, Shift);
				Key = 0;
			}
			if (Key != 0)
			{
				FGrid.OnKeyDown?.Invoke(FGrid, ref Key, Shift);
				base.KeyDown(ref Key, Shift);
			}
		}

		protected internal override void KeyPress(ref char Key)
		{
			FGrid.KeyPress(ref Key);
			if (Key >= ' ' && !FGrid.CanEditAcceptKey(Key))
				Key = '\0';
			switch (Key)
			{
				case '\t': case '\u001b': Key = '\0'; break;
				case '\r':
					if (SelStart == 0 && SelLength == Text.Length) Deselect();
					else SelectAll();
					Key = '\0';
					break;
				default:
					if ((Key == '\b' || Key == '\u0016' || Key == '\u0018' || Key >= ' ') && !EditCanModify())
						Key = '\0';
					break;
			}
			if (Key != '\0')
				base.KeyPress(ref Key);
		}

		[MessageMethod(Messages.WM_SETFOCUS)]
		public virtual void WMSetFocus(ref TWMSetFocus Message) { }
	}

	/// <summary>
	/// In-place editor with an edit button: esEllipsis calls DoEditButtonClick, esPickList drops down
	/// ActiveList (the PickList, or a data list a descendant puts there) and CloseUp(true) takes its choice.
	/// </summary>
	public partial class TInplaceEditList : TInplaceEdit
	{
		/// <summary>
		/// The button width is fixed here; VCL takes it from the system's vertical scroll-bar
		/// width.
		/// </summary>
		const int ButtonWidth = 16;
		TCustomListBox FPickList;
		TEditStyle FEditStyle;

		public TInplaceEditList(Component Owner) : base(Owner)
		{
			DropDownRows = 7;
		}

		public TWinControl ActiveList { get; set; }
		public bool ListVisible { get; set; }
		public int DropDownRows { get; set; }

		public TCustomListBox PickList
		{
			get
			{
				if (FPickList == null)
				{
					FPickList = new TCustomListBox(this);
					FPickList.Visible = false;
					FPickList.Parent = this;
					FPickList.OnMouseUp = ListMouseUp;
				}
				return FPickList;
			}
		}

		public TRect ButtonRect() => new TRect { Left = Width - ButtonWidth, Top = 0, Right = Width, Bottom = Height };

		protected internal override void UpdateContents()
		{
			ActiveList = null;
			FEditStyle = Grid.GetEditStyle(Grid.Col, Grid.Row);
			if (FEditStyle == TEditStyle.esPickList)
				ActiveList = PickList;
			base.UpdateContents();
		}

		protected internal virtual void DropDown()
		{
			if (ListVisible || ActiveList == null) return;
			ActiveList.Width = Width;
			if (ActiveList == FPickList)
			{
				int Count = FPickList.Items.Count;
				FPickList.Height = System.Math.Min(Count, DropDownRows > 0 ? DropDownRows : Count) * FPickList.ItemHeight + 4;
				FPickList.ItemIndex = -1;
				for (int i = 0; i < Count; i++)
					if (FPickList.Items[i] == Text) { FPickList.ItemIndex = i; break; }
			}
			ActiveList.SetBounds(Left, Top + Height, ActiveList.Width, ActiveList.Height);
			ActiveList.Visible = true;
			ListVisible = true;
			Invalidate();
		}

		protected internal virtual void CloseUp(bool Accept)
		{
			if (!ListVisible || ActiveList == null) return;
			string ListValue = null;
			if (ActiveList == FPickList && FPickList.ItemIndex != -1)
				ListValue = FPickList.Items[FPickList.ItemIndex];
			ActiveList.Visible = false;
			ListVisible = false;
			Invalidate();
			if (Accept && ListValue != null && ListValue != Text && EditCanModify())
			{
				Text = ListValue;	// the change reaches the grid's SetEditText
				Modified = true;
			}
		}

		protected internal virtual void DoEditButtonClick() { }

		public void ListMouseUp(object Sender, TMouseButton Button, TShiftState Shift, int X, int Y)
		{
			if (Button == TMouseButton.mbLeft)
				CloseUp(X >= 0 && Y >= 0 && X < ActiveList.ClientWidth && Y < ActiveList.ClientHeight);
		}

		/// <summary>Test hook: a click on the edit button (ellipsis → DoEditButtonClick, list → drop down / close up).</summary>
		public void ClickButton()
		{
			if (ListVisible) CloseUp(false);
			else if (ActiveList != null) DropDown();
			else if (FEditStyle == TEditStyle.esEllipsis) DoEditButtonClick();
		}

		bool OverButton(int X, int Y)
		{
			TRect R = ButtonRect();
			return FEditStyle != TEditStyle.esSimple && X >= R.Left && X < R.Right && Y >= R.Top && Y < R.Bottom;
		}

		protected internal override void MouseDown(TMouseButton Button, TShiftState Shift, int X, int Y)
		{
			if (Button == TMouseButton.mbLeft && OverButton(X, Y))
			{
				if (ListVisible) CloseUp(false);
				else if (ActiveList != null) DropDown();
			}
			base.MouseDown(Button, Shift, X, Y);
		}

		protected internal override void MouseUp(TMouseButton Button, TShiftState Shift, int X, int Y)
		{
			if (Button == TMouseButton.mbLeft && FEditStyle == TEditStyle.esEllipsis && OverButton(X, Y))
				DoEditButtonClick();
			base.MouseUp(Button, Shift, X, Y);
		}

		// Alt+Up/Down toggle the list, Enter/Esc close it, other navigation keys move in the open list.
		protected internal override void KeyDown(ref ushort Key, TShiftState Shift)
		{
			bool Alt = (Shift & TShiftState.ssAlt) != 0;
			if (FEditStyle == TEditStyle.esEllipsis && Key == Windows.VK_RETURN && Shift == TShiftState.ssCtrl)
			{
				DoEditButtonClick();
				Key = 0;
				return;
			}
			if (ActiveList != null)
			{
				switch (Key)
				{
					case Windows.VK_UP: case Windows.VK_DOWN:
						if (Alt)
						{
							if (ListVisible) CloseUp(true); else DropDown();
							Key = 0;
						}
						break;
					case Windows.VK_RETURN: case Windows.VK_ESCAPE:
						if (ListVisible && !Alt)
						{
							CloseUp(Key == Windows.VK_RETURN);
							Key = 0;
						}
						break;
				}
				if (ListVisible && (Key == Windows.VK_UP || Key == Windows.VK_DOWN || Key == Windows.VK_PRIOR || Key == Windows.VK_NEXT))
				{
					if (ActiveList == FPickList)
					{
						int Step = Key == Windows.VK_UP ? -1 : Key == Windows.VK_DOWN ? 1 : Key == Windows.VK_PRIOR ? -DropDownRows : DropDownRows;
						int Max = FPickList.Items.Count - 1;
						FPickList.ItemIndex = System.Math.Max(0, System.Math.Min(Max, FPickList.ItemIndex + Step));
					}
					else
						ActiveList.Perform(0x100 /* WM_KEYDOWN */, Key, 0);
					Key = 0;
				}
			}
			if (Key != 0)
				base.KeyDown(ref Key, Shift);
		}

		[MessageMethod(Messages.WM_KILLFOCUS)]
		public virtual void WMKillFocus(ref TWMKillFocus Message)
		{
			CloseUp(false);
		}
	}

	// ==== list controls ====

	public partial class TCustomListControl : TWinControl
	{
		public TCustomListControl(Component AOwner) : base(AOwner) { }
		public virtual int ItemIndex { get; set; } = -1;
	}

	// A list box over a TStrings; ItemIndex stays within the items (-1 = none).
	public partial class TCustomListBox : TCustomListControl
	{
		int FItemIndex = -1;

		public TCustomListBox(Component AOwner) : base(AOwner)
		{
			Items = new TStringList();
		}

		public TStrings Items { get; set; }
		/// <summary>
		/// VCL asks Windows for the item height of a standard list box, which depends on the font.
		/// Here it stays 13 until it is set, and DropDown sizes the pick list from it.
		/// </summary>
		public int ItemHeight { get; set; } = 13;

		public override int ItemIndex
		{
			get => FItemIndex < (Items?.Count ?? 0) ? FItemIndex : -1;
			set => FItemIndex = value < 0 || value >= (Items?.Count ?? 0) ? -1 : value;
		}
	}
}
