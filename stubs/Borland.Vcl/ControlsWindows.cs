// Stand-in for the Win32 window calls VCL.NET's Windows unit wraps: window handles, focus, capture, an in-memory message queue, scroll bars and the constants src uses.
using System;
using System.Collections.Generic;
using Borland.Delphi;
using Borland.Vcl;

namespace Borland.Vcl
{
	public partial struct tagMSG
	{
		public uint message;
		public int wParam;
	}
	public partial struct tagSCROLLINFO
	{
		public uint cbSize;
		public uint fMask;
		public int nMin;
		public int nMax;
		public uint nPage;
		public int nPos;
		public int nTrackPos;
	}
}

namespace Borland.Vcl.Units
{
	public static partial class Windows
	{
		public const int VK_TAB = 9, VK_RETURN = 13, VK_ESCAPE = 27;
		public const int VK_PRIOR = 33, VK_NEXT = 34, VK_END = 35, VK_HOME = 36, VK_LEFT = 37, VK_UP = 38, VK_RIGHT = 39, VK_DOWN = 40;
		public const int VK_INSERT = 45, VK_DELETE = 46, VK_F2 = 113;
		public const int SB_HORZ = 0, SB_VERT = 1;
		public const int SB_LINEUP = 0, SB_LINEDOWN = 1, SB_PAGEUP = 2, SB_PAGEDOWN = 3, SB_THUMBPOSITION = 4, SB_TOP = 6, SB_BOTTOM = 7;
		public const int SIF_RANGE = 1, SIF_PAGE = 2, SIF_POS = 4, SIF_TRACKPOS = 16, SIF_ALL = 23;
		public const int SW_INVALIDATE = 2;
		public const int SM_CXVSCROLL = 2, SM_CYHSCROLL = 3, SM_CXHSCROLL = 21;
		public const int SWP_NOSIZE = 1, SWP_NOMOVE = 2, SWP_NOZORDER = 4, SWP_NOACTIVATE = 16, SWP_SHOWWINDOW = 64, SWP_HIDEWINDOW = 128;
		public const int CF_BITMAP = 2;
		public const int KLF_ACTIVATE = 1;
		public const int IDC_ARROW = 32512;
		public const int PM_REMOVE = 1;

		// ---- windows ----

		static uint FNextHandle = 0x10000;
		static readonly Dictionary<uint, TWinControl> FWindows = new Dictionary<uint, TWinControl>();
		// The control with the keyboard focus (GetFocus) and the one capturing the mouse.
		internal static TWinControl FFocusedControl;
		internal static TControl FCaptureControl;

		internal static uint AllocWindow(TWinControl Control)
		{
			uint handle = FNextHandle;
			FNextHandle += 4;
			FWindows[handle] = Control;
			return handle;
		}
		internal static void FreeWindow(uint Wnd)
		{
			FWindows.Remove(Wnd);
			FScrollBars.Remove((Wnd, SB_HORZ));
			FScrollBars.Remove((Wnd, SB_VERT));
			FWindowCanvases.Remove(Wnd);
		}
		// The control owning a window handle (null for an unknown or destroyed one).
		public static TWinControl FindControl(uint Wnd) => FWindows.TryGetValue(Wnd, out TWinControl c) ? c : null;

		// ---- message queue ----

		internal struct QueuedMessage
		{
			public uint Wnd;
			public uint Message;
			public int WParam;
			public int LParam;
		}
		static readonly List<QueuedMessage> FQueue = new List<QueuedMessage>();
		// The posted messages not yet delivered (for tests).
		public static int PendingMessageCount => FQueue.Count;

		internal static bool TakeMessage(uint Wnd, uint FilterMin, uint FilterMax, bool Remove, out QueuedMessage Message)
		{
			for (int i = 0; i < FQueue.Count; i++)
			{
				QueuedMessage m = FQueue[i];
				if (Wnd != 0 && m.Wnd != Wnd)
					continue;
				if ((FilterMin != 0 || FilterMax != 0) && (m.Message < FilterMin || m.Message > FilterMax))
					continue;
				if (Remove)
					FQueue.RemoveAt(i);
				Message = m;
				return true;
			}
			Message = default(QueuedMessage);
			return false;
		}

		/// <summary>
		/// Always reports success, even for a handle no window owns, unlike Win32, which fails on
		/// an invalid window handle.
		/// </summary>
		public static LongBool PostMessage(uint hWnd, uint Msg, int wParam, int lParam)
		{
			FQueue.Add(new QueuedMessage { Wnd = hWnd, Message = Msg, WParam = wParam, LParam = lParam });
			return (LongBool)1;
		}

		public static LongBool PeekMessage(out tagMSG lpMsg, uint hWnd, uint wMsgFilterMin, uint wMsgFilterMax, uint wRemoveMsg)
		{
			lpMsg = default(tagMSG);
			if (!TakeMessage(hWnd, wMsgFilterMin, wMsgFilterMax, (wRemoveMsg & PM_REMOVE) != 0, out QueuedMessage m))
				return (LongBool)0;
			lpMsg.message = m.Message;
			lpMsg.wParam = m.WParam;
			return (LongBool)1;
		}

		public static void PostQuitMessage(int nExitCode)
		{
			PostMessage(0, Messages.WM_QUIT, nExitCode, 0);
		}

		public static int SendMessage(uint hWnd, uint Msg, int wParam, int lParam)
		{
			TWinControl control = FindControl(hWnd);
			return control == null ? 0 : control.Perform((int)Msg, wParam, lParam);
		}

		// ---- capture, cursor, caret, keyboard ----

		public static uint GetCapture() => FCaptureControl is TWinControl w && w.HandleAllocated() ? w.FHandle : 0;
		public static LongBool ReleaseCapture()
		{
			FCaptureControl = null;
			return (LongBool)1;
		}

		// Test hooks: the last cursor set and keyboard layout activated.
		public static uint LastCursor;
		public static uint LastKeyboardLayout;
		public static readonly List<string> DebugLog = new List<string>();

		/// <summary>
		/// Returns the cursor id itself as the handle and ignores hInstance, unlike Win32, which
		/// returns a handle to a loaded cursor.
		/// </summary>
		public static uint LoadCursor(uint hInstance, int lpCursorName) => (uint)lpCursorName;
		public static uint SetCursor(uint hCursor)
		{
			uint old = LastCursor;
			LastCursor = hCursor;
			return old;
		}
		/// <summary>
		/// Always succeeds, unlike Win32, which fails when the window has no caret.
		/// </summary>
		public static LongBool HideCaret(uint hWnd) => (LongBool)1;
		public static uint ActivateKeyboardLayout(uint hkl, uint Flags)
		{
			uint old = LastKeyboardLayout;
			LastKeyboardLayout = hkl;
			return old;
		}
		public static void OutputDebugString(string lpOutputString)
		{
			DebugLog.Add(lpOutputString);
		}

		/// <summary>
		/// Gives a fixed 17 for the scroll bar sizes and 0 for any other index, unlike Win32, which
		/// reports the system's current metrics.
		/// </summary>
		public static int GetSystemMetrics(int nIndex)
		{
			switch (nIndex)
			{
				case SM_CXVSCROLL:
				case SM_CYHSCROLL:
				case SM_CXHSCROLL:
					return 17;
				default:
					return 0;
			}
		}

		// ---- window position and update region ----

		public static LongBool SetWindowPos(uint hWnd, uint hWndInsertAfter, int X, int Y, int cx, int cy, uint uFlags)
		{
			TWinControl control = FindControl(hWnd);
			if (control == null)
				return (LongBool)0;
			int left = (uFlags & SWP_NOMOVE) != 0 ? control.Left : X;
			int top = (uFlags & SWP_NOMOVE) != 0 ? control.Top : Y;
			int width = (uFlags & SWP_NOSIZE) != 0 ? control.Width : cx;
			int height = (uFlags & SWP_NOSIZE) != 0 ? control.Height : cy;
			control.SetBounds(left, top, width, height);
			if ((uFlags & SWP_HIDEWINDOW) != 0)
				control.Visible = false;
			if ((uFlags & SWP_SHOWWINDOW) != 0)
				control.Visible = true;
			return (LongBool)1;
		}

		/// <summary>
		/// The rectangle and bErase are ignored and the whole control is invalidated, unlike Win32,
		/// which adds only that rectangle.
		/// </summary>
		public static LongBool InvalidateRect(uint hWnd, ref TRect lpRect, bool bErase)
		{
			FindControl(hWnd)?.Invalidate();
			return (LongBool)1;
		}
		public static LongBool ValidateRect(uint hWnd, IntPtr lpRect)
		{
			TWinControl control = FindControl(hWnd);
			if (control != null)
				control.FInvalid = false;
			return (LongBool)1;
		}
		/// <summary>
		/// Validates nothing, unlike Win32, which removes the rectangle from the update region.
		/// </summary>
		public static LongBool ValidateRect(uint hWnd, ref TRect lpRect) => (LongBool)1;
		/// <summary>
		/// No pixels are scrolled; with SW_INVALIDATE the whole control is invalidated, unlike
		/// Win32, which invalidates only the uncovered area.
		/// </summary>
		public static int ScrollWindowEx(uint hWnd, int dx, int dy, ref TRect prcScroll, ref TRect prcClip, uint hrgnUpdate, IntPtr prcUpdate, uint flags)
		{
			if ((flags & SW_INVALIDATE) != 0)
				FindControl(hWnd)?.Invalidate();
			return 1;
		}

		// ---- scroll bars: one record per window and bar ----

		static readonly Dictionary<(uint, int), tagSCROLLINFO> FScrollBars = new Dictionary<(uint, int), tagSCROLLINFO>();

		public static int SetScrollInfo(uint hWnd, int BarFlag, ref tagSCROLLINFO ScrollInfo, bool Redraw)
		{
			FScrollBars.TryGetValue((hWnd, BarFlag), out tagSCROLLINFO bar);
			uint mask = ScrollInfo.fMask;
			if ((mask & SIF_RANGE) != 0) { bar.nMin = ScrollInfo.nMin; bar.nMax = ScrollInfo.nMax; }
			if ((mask & SIF_PAGE) != 0) bar.nPage = ScrollInfo.nPage;
			if ((mask & SIF_POS) != 0) bar.nPos = ScrollInfo.nPos;
			// Not Win32: lets a test play the thumb being dragged.
			if ((mask & SIF_TRACKPOS) != 0) bar.nTrackPos = ScrollInfo.nTrackPos;
			int maxPos = bar.nMax - Math.Max((int)bar.nPage - 1, 0);
			if (bar.nPos > maxPos) bar.nPos = maxPos;
			if (bar.nPos < bar.nMin) bar.nPos = bar.nMin;
			FScrollBars[(hWnd, BarFlag)] = bar;
			return bar.nPos;
		}
		public static LongBool GetScrollInfo(uint hWnd, int BarFlag, ref tagSCROLLINFO ScrollInfo)
		{
			FScrollBars.TryGetValue((hWnd, BarFlag), out tagSCROLLINFO bar);
			uint mask = ScrollInfo.fMask;
			if ((mask & SIF_RANGE) != 0) { ScrollInfo.nMin = bar.nMin; ScrollInfo.nMax = bar.nMax; }
			if ((mask & SIF_PAGE) != 0) ScrollInfo.nPage = bar.nPage;
			if ((mask & SIF_POS) != 0) ScrollInfo.nPos = bar.nPos;
			if ((mask & SIF_TRACKPOS) != 0) ScrollInfo.nTrackPos = bar.nTrackPos;
			return (LongBool)1;
		}
		public static int GetScrollPos(uint hWnd, int nBar)
		{
			FScrollBars.TryGetValue((hWnd, nBar), out tagSCROLLINFO bar);
			return bar.nPos;
		}

		// ---- points ----

		public static TPoint SmallPointToPoint(TSmallPoint P) => Types.Point(P.x, P.y);
		internal static TSmallPoint MakeSmallPoint(short X, short Y) => new TSmallPoint { x = X, y = Y };
	}
}
