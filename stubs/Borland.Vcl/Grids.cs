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
		public EInvalidGridOperation(string Msg) { }
	}
	public partial class TCustomEdit : TWinControl
	{
		public TCustomEdit() { }
		public bool ReadOnly { get; set; }
		public int SelLength { get; set; }
		public int SelStart { get; set; }
	}
	public abstract partial class TCustomGrid : TCustomControl
	{
		public TCustomGrid() { }
		protected internal virtual bool BeginColumnDrag(ref int Origin, ref int Destination, TPoint MousePt) { throw new NotImplementedException(); }
		public TRect BoxRect(int ALeft, int ATop, int ARight, int ABottom) { throw new NotImplementedException(); }
		public void CalcFixedInfo(ref TGridDrawInfo DrawInfo) { throw new NotImplementedException(); }
		protected internal virtual void CalcSizingState(int X, int Y, ref TGridState State, ref int Index, ref int SizingPos, ref int SizingOfs, ref TGridDrawInfo FixedInfo) { throw new NotImplementedException(); }
		protected internal virtual bool CanEditAcceptKey(char Key) { throw new NotImplementedException(); }
		protected internal virtual bool CanEditModify() { throw new NotImplementedException(); }
		protected internal virtual bool CanEditShow() { throw new NotImplementedException(); }
		public TRect CellRect(int ACol, int ARow) { throw new NotImplementedException(); }
		protected internal virtual bool CheckColumnDrag(ref int Origin, ref int Destination, TPoint MousePt) { throw new NotImplementedException(); }
		public virtual void CMDesignHitTest(ref TWMMouse Msg) { throw new NotImplementedException(); }
		public int Col { get; set; }
		public int ColCount { get; set; }
		protected internal virtual void ColumnMoved(int FromIndex, int ToIndex) { throw new NotImplementedException(); }
		protected internal virtual TInplaceEdit CreateEditor() { throw new NotImplementedException(); }
		public int DefaultColWidth { get; set; }
		public int DefaultRowHeight { get; set; }
		protected internal virtual void DrawCell(int ACol, int ARow, TRect ARect, TGridDrawState AState) { throw new NotImplementedException(); }
		public bool EditorMode { get; set; }
		protected internal virtual bool EndColumnDrag(ref int Origin, ref int Destination, TPoint MousePt) { throw new NotImplementedException(); }
		public TGridState FGridState;
		public TColor FixedColor { get; set; }
		public int FixedCols { get; set; }
		public int FixedRows { get; set; }
		public int get_ColWidths(int Index) { throw new NotImplementedException(); }
		public int get_RowHeights(int Index) { throw new NotImplementedException(); }
		protected internal virtual int GetEditLimit() { throw new NotImplementedException(); }
		protected internal virtual string GetEditMask(int ACol, int ARow) { throw new NotImplementedException(); }
		protected internal virtual TEditStyle GetEditStyle(int ACol, int ARow) { throw new NotImplementedException(); }
		protected internal virtual string GetEditText(int ACol, int ARow) { throw new NotImplementedException(); }
		public int GridLineWidth { get; set; }
		public void HideEditor() { throw new NotImplementedException(); }
		public TInplaceEdit InplaceEditor { get; set; }
		public void InvalidateCell(int ACol, int ARow) { throw new NotImplementedException(); }
		public void InvalidateCol(int ACol) { throw new NotImplementedException(); }
		public void InvalidateEditor() { throw new NotImplementedException(); }
		public void InvalidateRow(int ARow) { throw new NotImplementedException(); }
		public int LeftCol { get; set; }
		public TGridCoord MouseCoord(int X, int Y) { throw new NotImplementedException(); }
		public void MoveColRow(int ACol, int ARow, bool MoveAnchor, bool Show) { throw new NotImplementedException(); }
		public TGridOptions Options { get; set; }
		public int Row { get; set; }
		public int RowCount { get; set; }
		protected internal virtual void RowHeightsChanged() { throw new NotImplementedException(); }
		public void set_ColWidths(int Index, int Value) { throw new NotImplementedException(); }
		public void set_RowHeights(int Index, int Value) { throw new NotImplementedException(); }
		protected internal virtual void SetEditText(int ACol, int ARow, string Value) { throw new NotImplementedException(); }
		public void ShowEditor() { throw new NotImplementedException(); }
		public bool Sizing(int X, int Y) { throw new NotImplementedException(); }
		protected internal virtual void TimedScroll(TGridScrollDirection Direction) { throw new NotImplementedException(); }
		protected internal virtual void TopLeftChanged() { throw new NotImplementedException(); }
		public int TopRow { get; set; }
		public void UpdateDesigner() { throw new NotImplementedException(); }
		public int VisibleRowCount { get; set; }
		public virtual void WMChar(ref TWMKey Msg) { throw new NotImplementedException(); }
		public virtual void WMHScroll(ref TWMScroll Msg) { throw new NotImplementedException(); }
		public virtual void WMIMEStartComp(ref TMessage Message) { throw new NotImplementedException(); }
		public virtual void WMKillFocus(ref TWMKillFocus Msg) { throw new NotImplementedException(); }
		public virtual void WMSetCursor(ref TWMSetCursor Msg) { throw new NotImplementedException(); }
		public virtual void WMSetFocus(ref TWMSetFocus Msg) { throw new NotImplementedException(); }
		public virtual void WMSize(ref TWMSize Msg) { throw new NotImplementedException(); }
	}
	public partial class TCustomListBox : TCustomListControl
	{
		public TCustomListBox() { }
		public TStrings Items { get; set; }
	}
	public partial class TCustomListControl : TWinControl
	{
		public TCustomListControl() { }
		public int ItemIndex { get; set; }
	}
	public partial class TCustomMaskEdit : TCustomEdit
	{
		public TCustomMaskEdit() { }
		public virtual bool EditCanModify() { throw new NotImplementedException(); }
		public string EditMask { get; set; }
	}
	public delegate void TDrawDataCellEvent(object Sender, TRect Rect, TField Field, TGridDrawState State);
	public enum TEditStyle : int { esSimple, esEllipsis, esPickList }
	public partial struct TGridAxisDrawInfo
	{
		public int EffectiveLineWidth;
		public int FixedBoundary;
	}
	public partial struct TGridCoord
	{
		public int X;
		public int Y;
	}
	public partial struct TGridDrawInfo
	{
		public TGridAxisDrawInfo Vert;
	}
	[Flags] public enum TGridDrawState : byte { gdSelected = 1, gdFocused = 2, gdFixed = 4 }
	[Flags] public enum TGridOptions : ushort { goFixedVertLine = 1, goFixedHorzLine = 2, goVertLine = 4, goHorzLine = 8, goRangeSelect = 16, goDrawFocusSelected = 32, goRowSizing = 64, goColSizing = 128, goRowMoving = 256, goColMoving = 512, goEditing = 1024, goTabs = 2048, goRowSelect = 4096, goAlwaysShowEditor = 8192, goThumbTracking = 16384 }
	[Flags] public enum TGridScrollDirection : byte { sdLeft = 1, sdRight = 2, sdUp = 4, sdDown = 8 }
	public enum TGridState : int { gsNormal, gsSelecting, gsRowSizing, gsColSizing, gsRowMoving, gsColMoving }
	public partial class TInplaceEdit : TCustomMaskEdit
	{
		public TInplaceEdit() { }
		public void Deselect() { throw new NotImplementedException(); }
		public TCustomGrid Grid { get; set; }
		protected internal virtual void UpdateContents() { throw new NotImplementedException(); }
		public bool Visible() { throw new NotImplementedException(); }
		public virtual void WMSetFocus(ref TWMSetFocus Message) { throw new NotImplementedException(); }
	}
	public partial class TInplaceEditList : TInplaceEdit
	{
		public TInplaceEditList() { }
		public TInplaceEditList(Component Owner) { }
		public TWinControl ActiveList { get; set; }
		public TRect ButtonRect() { throw new NotImplementedException(); }
		protected internal virtual void CloseUp(bool Accept) { throw new NotImplementedException(); }
		protected internal virtual void DoEditButtonClick() { throw new NotImplementedException(); }
		protected internal virtual void DropDown() { throw new NotImplementedException(); }
		public int DropDownRows { get; set; }
		public void ListMouseUp(object Sender, TMouseButton Button, TShiftState Shift, int X, int Y) { throw new NotImplementedException(); }
		public bool ListVisible { get; set; }
		public TCustomListBox PickList { get; set; }
	}
	public delegate void TMovedEvent(object Sender, int FromIndex, int ToIndex);
}

