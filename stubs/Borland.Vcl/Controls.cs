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
	public partial class HDCAttribute : System.Attribute
	{
		public HDCAttribute() { }
	}
	public partial class HWNDAttribute : System.Attribute
	{
		public HWNDAttribute() { }
	}
	public partial interface IControl
	{
		TPopupMenu GetPopupMenu();
	}
	public partial class TAction : TBasicAction
	{
		public TAction() { }
		public bool Enabled { get; set; }
		public bool Visible { get; set; }
	}
	public partial class TActionList : TComponent
	{
		public TActionList() { }
	}
	public partial struct tagMSG
	{
		public uint message;
		public int wParam;
	}
	public partial struct tagSCROLLINFO
	{
		public uint cbSize;
		public uint fMask;
		public int nMax;
		public int nMin;
		public uint nPage;
		public int nPos;
		public int nTrackPos;
	}
	public enum TAlign : int { alNone, alTop, alBottom, alLeft, alRight, alClient }
	public enum TAlignment : int { taLeftJustify, taRightJustify, taCenter }
	public partial class TApplication : TComponent
	{
		public TApplication() { }
		public int MessageBox(string Text, string Caption, int Flags) { throw new NotImplementedException(); }
		public void ProcessMessages() { throw new NotImplementedException(); }
	}
	public partial class TBasicAction : TComponent
	{
		public TBasicAction() { }
	}
	public enum TBiDiMode : int { bdLeftToRight, bdRightToLeft, bdRightToLeftNoAlign, bdRightToLeftReadingOnly }
	public partial class TCaptionAttribute : System.Attribute
	{
		public TCaptionAttribute() { }
	}
	public partial class TCMParentFontChanged : TMessage
	{
		public TCMParentFontChanged() { }
	}
	public partial class TControl : TComponent, IControl
	{
		public TControl() { }
		public TAlign Align { get; set; }
		public void BeginDrag(bool Immediate, int Threshold) { throw new NotImplementedException(); }
		public TBiDiMode BiDiMode { get; set; }
		public TRect BoundsRect { get; set; }
		public string Caption { get; set; }
		public ClassRef ClassType() { throw new NotImplementedException(); }
		public TRect ClientRect { get; set; }
		public TPoint ClientToScreen(TPoint Point) { throw new NotImplementedException(); }
		public int ClientWidth { get; set; }
		public virtual void CMBiDiModeChanged(ref TMessage Message) { throw new NotImplementedException(); }
		public virtual void CMEnabledChanged(ref TMessage Message) { throw new NotImplementedException(); }
		public virtual void CMFontChanged(ref TMessage Message) { throw new NotImplementedException(); }
		public virtual void CMParentColorChanged(ref TMessage Message) { throw new NotImplementedException(); }
		public virtual void CMParentFontChanged(ref TCMParentFontChanged Message) { throw new NotImplementedException(); }
		public TColor Color { get; set; }
		public TCursor Cursor { get; set; }
		public virtual void DblClick() { throw new NotImplementedException(); }
		public virtual void DefaultHandler(ref object Message) { throw new NotImplementedException(); }
		protected internal virtual void DefineProperties(TFiler Filer) { throw new NotImplementedException(); }
		public virtual void Destroy() { throw new NotImplementedException(); }
		protected internal bool Disposed_;
		protected internal virtual bool DoMouseWheelDown(TShiftState Shift, TPoint MousePos) { throw new NotImplementedException(); }
		protected internal virtual bool DoMouseWheelUp(TShiftState Shift, TPoint MousePos) { throw new NotImplementedException(); }
		public TDragKind DragKind { get; set; }
		public int DrawTextBiDiModeFlags(int Flags) { throw new NotImplementedException(); }
		public bool Enabled { get; set; }
		public virtual bool ExecuteAction(TBasicAction Action) { throw new NotImplementedException(); }
		public TWinControl.__n5ba6374a88a2a02f3be7817a FloatingDockSiteClass { get; set; }
		public TFont Font { get; set; }
		public int Height { get; set; }
		public int HelpContext { get; set; }
		public virtual void Invalidate() { throw new NotImplementedException(); }
		public bool IsRightToLeft() { throw new NotImplementedException(); }
		protected internal virtual void Loaded() { throw new NotImplementedException(); }
		public void ManualFloat(TRect ScreenPos) { throw new NotImplementedException(); }
		protected internal virtual void MouseDown(TMouseButton Button, TShiftState Shift, int X, int Y) { throw new NotImplementedException(); }
		protected internal virtual void MouseUp(TMouseButton Button, TShiftState Shift, int X, int Y) { throw new NotImplementedException(); }
		protected internal virtual void Notification(Component AComponent, TOperation Operation) { throw new NotImplementedException(); }
		public TMouseEvent OnMouseUp { get; set; }
		public TWinControl Parent { get; set; }
		public bool ParentColor { get; set; }
		public bool ParentFont { get; set; }
		public TPopupMenu PopupMenu { get; set; }
		public void SendCancelMode(TControl Sender) { throw new NotImplementedException(); }
		public virtual void SetBounds(int ALeft, int ATop, int AWidth, int AHeight) { throw new NotImplementedException(); }
		public void Show() { throw new NotImplementedException(); }
		public bool stored_Color() { throw new NotImplementedException(); }
		public bool stored_Font() { throw new NotImplementedException(); }
		public string Text { get; set; }
		public virtual void Update() { throw new NotImplementedException(); }
		public virtual bool UpdateAction(TBasicAction Action) { throw new NotImplementedException(); }
		public virtual bool UseRightToLeftAlignment() { throw new NotImplementedException(); }
		public bool Visible { get; set; }
		public int Width { get; set; }
		protected internal virtual void WndProc(ref TMessage Message) { throw new NotImplementedException(); }
	}
	public enum TCursor : short {  }
	public partial class TCustomControl : TWinControl
	{
		public TCustomControl() { }
		public TCanvas Canvas { get; set; }
	}
	public partial class TCustomDockForm : TCustomForm
	{
		public TCustomDockForm() { }
		public partial class __ndbace885b3d44000446a4aac : TWinControl.__n5ba6374a88a2a02f3be7817a
		{
			public __ndbace885b3d44000446a4aac() { }
			public static TCustomDockForm.__ndbace885b3d44000446a4aac __nb235c1e93c71e7796b98d39c { get; set; }
		}
	}
	public partial class TCustomForm : TScrollingWinControl
	{
		public TCustomForm() { }
		public TWinControl ActiveControl { get; set; }
		public void Close() { throw new NotImplementedException(); }
		public void Show() { throw new NotImplementedException(); }
		public enum __n42ae3995bb5a27f8201ec102 : int {  }
	}
	public partial class TCustomListView : TCustomListControl
	{
		public TCustomListView() { }
		public TListItem GetItemAt(int X, int Y) { throw new NotImplementedException(); }
		public TListItems Items { get; set; }
	}
	public enum TDragKind : int { dkDrag, dkDock }
	public enum TDragState : int {  }
	public partial class TForm : TCustomForm
	{
		public TForm() { }
		public TForm(Component AOwner) { }
		public TForm(Component AOwner, int Dummy, TCustomForm.__n42ae3995bb5a27f8201ec102 Marker) { }
	}
	public enum TImeMode : int { imDisable, imClose, imOpen, imDontCare, imSAlpha, imAlpha, imHira, imSKata, imKata, imChinese, imSHanguel, imHanguel }
	public partial class TImeNameAttribute : System.Attribute
	{
		public TImeNameAttribute() { }
	}
	public delegate void TKeyEvent(object Sender, ref ushort Key, TShiftState Shift);
	public partial class TListItem : System.MarshalByRefObject
	{
		public TListItem() { }
		public string Caption { get; set; }
		public int Index { get; set; }
	}
	public partial class TListItems : System.MarshalByRefObject
	{
		public TListItems() { }
		public TListItem Add() { throw new NotImplementedException(); }
		public void Clear() { throw new NotImplementedException(); }
		public int Count { get; set; }
	}
	public partial class TListView : TCustomListView
	{
		public TListView() { }
	}
	public partial class TMenuItem : TComponent
	{
		public TMenuItem() { }
	}
	public partial class TMessage
	{
		public TMessage() { }
		public int Msg;
		public int Result;
		public int WParam;
	}
	public enum TModalResult : int { mrNone, mrOk, mrCancel, mrAbort, mrRetry, mrIgnore, mrYes, mrNo }
	public enum TMouseButton : int { mbLeft, mbRight, mbMiddle }
	public delegate void TMouseEvent(object Sender, TMouseButton Button, TShiftState Shift, int X, int Y);
	[Flags] public enum TMsgDlgButtons : ushort { mbYes = 1, mbNo = 2, mbOK = 4, mbCancel = 8, mbAbort = 16, mbRetry = 32, mbIgnore = 64, mbAll = 128, mbNoToAll = 256, mbYesToAll = 512, mbHelp = 1024 }
	public enum TMsgDlgType : int { mtWarning, mtError, mtInformation, mtConfirmation, mtCustom }
	public partial class TPanel : TWinControl
	{
		public TPanel() { }
	}
	public partial class TPopupMenu : TComponent
	{
		public TPopupMenu() { }
		public bool AutoPopup { get; set; }
		public virtual void Popup(int X, int Y) { throw new NotImplementedException(); }
		public Component PopupComponent { get; set; }
	}
	public partial class TScreen : TComponent
	{
		public TScreen() { }
		public string DefaultIme { get; set; }
		public uint DefaultKbLayout { get; set; }
		public int Height { get; set; }
		public int Width { get; set; }
	}
	public partial class TScrollingWinControl : TWinControl
	{
		public TScrollingWinControl() { }
	}
	[Flags] public enum TShiftState : ushort { ssShift = 1, ssAlt = 2, ssCtrl = 4, ssLeft = 8, ssRight = 16, ssMiddle = 32, ssDouble = 64 }
	public partial class TSplitter : TControl
	{
		public TSplitter() { }
	}
	public partial class TToolBar : TWinControl
	{
		public TToolBar() { }
	}
	public partial class TToolButton : TControl
	{
		public TToolButton() { }
	}
	[Flags] public enum TTypeKinds : uint {  }
	public partial class TWinControl : TControl
	{
		public TWinControl() { }
		public virtual bool CanFocus() { throw new NotImplementedException(); }
		public virtual void CMExit(ref TWMNoParams Message) { throw new NotImplementedException(); }
		protected internal virtual void CreateWnd() { throw new NotImplementedException(); }
		public bool Ctl3D { get; set; }
		public bool DoubleBuffered { get; set; }
		public virtual bool Focused() { throw new NotImplementedException(); }
		public uint Handle { get; set; }
		public bool HandleAllocated() { throw new NotImplementedException(); }
		public TImeMode ImeMode { get; set; }
		public string ImeName { get; set; }
		protected internal virtual void KeyDown(ref ushort Key, TShiftState Shift) { throw new NotImplementedException(); }
		protected internal virtual void KeyPress(ref char Key) { throw new NotImplementedException(); }
		public TKeyEvent OnKeyDown { get; set; }
		protected internal virtual void PaintWindow(uint DC) { throw new NotImplementedException(); }
		public void RecreateWnd() { throw new NotImplementedException(); }
		public virtual void SetFocus() { throw new NotImplementedException(); }
		public partial class __n5ba6374a88a2a02f3be7817a : ClassRef
		{
			public __n5ba6374a88a2a02f3be7817a() { }
		}
	}
	public partial class TWMKey : TMessage
	{
		public TWMKey() { }
	}
	public partial class TWMKillFocus : TMessage
	{
		public TWMKillFocus() { }
		public uint FocusedWnd;
	}
	public partial class TWMMouse : TWMPosition
	{
		public TWMMouse() { }
		public TWMMouse(TMessage AMessage) { }
	}
	public partial class TWMMouseWheel : TMessage
	{
		public TWMMouseWheel() { }
		public short Keys;
	}
	public partial class TWMNoParams : TMessage
	{
		public TWMNoParams() { }
	}
	public partial class TWMPosition : TWMNoParams
	{
		public TWMPosition() { }
		public TSmallPoint Pos;
		public short XPos;
		public short YPos;
	}
	public partial class TWMScroll : TMessage
	{
		public TWMScroll() { }
		public int Pos;
		public int ScrollCode;
	}
	public partial class TWMSetCursor : TMessage
	{
		public TWMSetCursor() { }
	}
	public partial class TWMSetFocus : TMessage
	{
		public TWMSetFocus() { }
		public uint FocusedWnd;
	}
	public partial class TWMSize : TMessage
	{
		public TWMSize() { }
	}
}

namespace Borland.Vcl.Units
{
	public static partial class Controls
	{
		public const int CM_BIDIMODECHANGED = 45116;
		public const int CM_DESIGNHITTEST = 45084;
		public const int CM_ENABLEDCHANGED = 45068;
		public const int CM_EXIT = 45083;
		public const int CM_FONTCHANGED = 45070;
		public const int CM_PARENTCOLORCHANGED = 45065;
		public const int mrCancel = 2;
		public const int mrYes = 6;
		public static void ChangeBiDiModeAlignment(ref TAlignment Alignment) { throw new NotImplementedException(); }
		public static void SetImeMode(uint hWnd, TImeMode Mode) { throw new NotImplementedException(); }
		public static void SetImeName(string Name) { throw new NotImplementedException(); }
	}
	public static partial class Dialogs
	{
		public static int MessageDlg(string Msg, TMsgDlgType DlgType, TMsgDlgButtons Buttons, int HelpCtx) { throw new NotImplementedException(); }
	}
	public static partial class Forms
	{
		public static TApplication Application { get; set; }
		public static TShiftState KeysToShiftState(ushort Keys) { throw new NotImplementedException(); }
		public static TScreen Screen { get; set; }
		public static TCustomForm ValidParentForm(TControl Control, bool AllowRaise) { throw new NotImplementedException(); }
	}
	public static partial class Messages
	{
		public const int WM_CHAR = 258;
		public const int WM_HSCROLL = 276;
		public const int WM_IME_STARTCOMPOSITION = 269;
		public const int WM_KILLFOCUS = 8;
		public const int WM_MOUSEWHEEL = 522;
		public const int WM_RBUTTONUP = 517;
		public const int WM_SETCURSOR = 32;
		public const int WM_SETFOCUS = 7;
		public const int WM_SIZE = 5;
		public const int WM_VSCROLL = 277;
		public static TMessage UnwrapMessage(object Msg) { throw new NotImplementedException(); }
	}
	public static partial class Windows
	{
		public const int BDR_RAISEDINNER = 4;
		public const int BF_BOTTOMRIGHT = 12;
		public const int BF_TOPLEFT = 3;
		public const int CF_BITMAP = 2;
		public const int DFCS_ADJUSTRECT = 8192;
		public const int DFCS_BUTTON3STATE = 8;
		public const int DFCS_BUTTONPUSH = 16;
		public const int DFCS_CHECKED = 1024;
		public const int DFCS_FLAT = 16384;
		public const int DFCS_INACTIVE = 256;
		public const int DFCS_PUSHED = 512;
		public const int DFC_BUTTON = 4;
		public const int DFC_SCROLL = 3;
		public const int DT_NOPREFIX = 2048;
		public const int DT_WORDBREAK = 16;
		public const int IDC_ARROW = 32512;
		public const int KLF_ACTIVATE = 1;
		public const int SB_BOTTOM = 7;
		public const int SB_LINEDOWN = 1;
		public const int SB_LINEUP = 0;
		public const int SB_PAGEDOWN = 3;
		public const int SB_PAGEUP = 2;
		public const int SB_THUMBPOSITION = 4;
		public const int SB_TOP = 6;
		public const int SB_VERT = 1;
		public const int SIF_ALL = 23;
		public const int SM_CXHSCROLL = 21;
		public const int SM_CXVSCROLL = 2;
		public const int SM_CYHSCROLL = 3;
		public const int SWP_HIDEWINDOW = 128;
		public const int SWP_NOACTIVATE = 16;
		public const int SWP_NOMOVE = 2;
		public const int SWP_NOSIZE = 1;
		public const int SWP_NOZORDER = 4;
		public const int SW_INVALIDATE = 2;
		public const int VK_DELETE = 46;
		public const int VK_DOWN = 40;
		public const int VK_END = 35;
		public const int VK_ESCAPE = 27;
		public const int VK_F2 = 113;
		public const int VK_HOME = 36;
		public const int VK_INSERT = 45;
		public const int VK_LEFT = 37;
		public const int VK_NEXT = 34;
		public const int VK_PRIOR = 33;
		public const int VK_RETURN = 13;
		public const int VK_RIGHT = 39;
		public const int VK_TAB = 9;
		public const int VK_UP = 38;
		public static uint ActivateKeyboardLayout(uint hkl, uint Flags) { throw new NotImplementedException(); }
		public static LongBool BitBlt(uint DestDC, int X, int Y, int Width, int Height, uint SrcDC, int XSrc, int YSrc, uint Rop) { throw new NotImplementedException(); }
		public static LongBool DrawEdge(uint hdc, ref TRect qrc, uint edge, uint grfFlags) { throw new NotImplementedException(); }
		public static LongBool DrawFocusRect(uint hDC, ref TRect lprc) { throw new NotImplementedException(); }
		public static LongBool DrawFrameControl(uint DC, ref TRect Rect, uint uType, uint uState) { throw new NotImplementedException(); }
		public static int DrawText(uint hDC, string lpString, int nCount, ref TRect lpRect, uint uFormat) { throw new NotImplementedException(); }
		public static int ExcludeClipRect(uint DC, int LeftRect, int TopRect, int RightRect, int BottomRect) { throw new NotImplementedException(); }
		public static uint GetCapture() { throw new NotImplementedException(); }
		public static uint GetDC(uint hWnd) { throw new NotImplementedException(); }
		public static uint GetNearestColor(uint DC, uint p2) { throw new NotImplementedException(); }
		public static LongBool GetScrollInfo(uint hWnd, int BarFlag, ref tagSCROLLINFO ScrollInfo) { throw new NotImplementedException(); }
		public static int GetScrollPos(uint hWnd, int nBar) { throw new NotImplementedException(); }
		public static int GetSystemMetrics(int nIndex) { throw new NotImplementedException(); }
		public static LongBool GetTextMetrics(uint DC, out tagTEXTMETRIC TM) { throw new NotImplementedException(); }
		public static LongBool HideCaret(uint hWnd) { throw new NotImplementedException(); }
		public static LongBool InflateRect(ref TRect lprc, int dx, int dy) { throw new NotImplementedException(); }
		public static int IntersectClipRect(uint DC, int X1, int Y1, int X2, int Y2) { throw new NotImplementedException(); }
		public static LongBool InvalidateRect(uint hWnd, ref TRect lpRect, bool bErase) { throw new NotImplementedException(); }
		public static uint LoadCursor(uint hInstance, int lpCursorName) { throw new NotImplementedException(); }
		public static void OutputDebugString(string lpOutputString) { throw new NotImplementedException(); }
		public static LongBool PeekMessage(out tagMSG lpMsg, uint hWnd, uint wMsgFilterMin, uint wMsgFilterMax, uint wRemoveMsg) { throw new NotImplementedException(); }
		public static LongBool PostMessage(uint hWnd, uint Msg, int wParam, int lParam) { throw new NotImplementedException(); }
		public static void PostQuitMessage(int nExitCode) { throw new NotImplementedException(); }
		public static LongBool ReleaseCapture() { throw new NotImplementedException(); }
		public static int ReleaseDC(uint hWnd, uint hDC) { throw new NotImplementedException(); }
		public static LongBool RestoreDC(uint DC, int SavedDC) { throw new NotImplementedException(); }
		public static int SaveDC(uint DC) { throw new NotImplementedException(); }
		public static int ScrollWindowEx(uint hWnd, int dx, int dy, ref TRect prcScroll, ref TRect prcClip, uint hrgnUpdate, IntPtr prcUpdate, uint flags) { throw new NotImplementedException(); }
		public static int SendMessage(uint hWnd, uint Msg, int wParam, int lParam) { throw new NotImplementedException(); }
		public static uint SetBkColor(uint DC, uint Color) { throw new NotImplementedException(); }
		public static int SetBkMode(uint DC, int BkMode) { throw new NotImplementedException(); }
		public static uint SetCursor(uint hCursor) { throw new NotImplementedException(); }
		public static int SetScrollInfo(uint hWnd, int BarFlag, ref tagSCROLLINFO ScrollInfo, bool Redraw) { throw new NotImplementedException(); }
		public static uint SetTextColor(uint DC, uint Color) { throw new NotImplementedException(); }
		public static LongBool SetWindowPos(uint hWnd, uint hWndInsertAfter, int X, int Y, int cx, int cy, uint uFlags) { throw new NotImplementedException(); }
		public static TPoint SmallPointToPoint(TSmallPoint P) { throw new NotImplementedException(); }
		public static LongBool ValidateRect(uint hWnd, IntPtr lpRect) { throw new NotImplementedException(); }
		public static LongBool ValidateRect(uint hWnd, ref TRect lpRect) { throw new NotImplementedException(); }
	}
}

