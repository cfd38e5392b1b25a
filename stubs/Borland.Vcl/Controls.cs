// Stand-in for VCL.NET's Controls, Forms and Messages units: TControl/TWinControl/TCustomControl with message dispatch, focus, parenting, fonts and colours; TCustomForm/TForm, TApplication, TScreen; the message records.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Runtime.ExceptionServices;
using Borland.Delphi;
using Borland.Delphi.Units;
using Borland.Vcl;
using Borland.Vcl.Units;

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
	public partial class TCaptionAttribute : System.Attribute
	{
		public TCaptionAttribute() { }
	}
	public partial class TImeNameAttribute : System.Attribute
	{
		public TImeNameAttribute() { }
	}
	public partial interface IControl
	{
		TPopupMenu GetPopupMenu();
	}

	public enum TAlign : int { alNone, alTop, alBottom, alLeft, alRight, alClient }
	public enum TAlignment : int { taLeftJustify, taRightJustify, taCenter }
	public enum TBiDiMode : int { bdLeftToRight, bdRightToLeft, bdRightToLeftNoAlign, bdRightToLeftReadingOnly }
	public enum TCursor : short { crDefault = 0 }
	public enum TDragKind : int { dkDrag, dkDock }
	public enum TDragState : int { dsDragEnter, dsDragLeave, dsDragMove }
	public enum TImeMode : int { imDisable, imClose, imOpen, imDontCare, imSAlpha, imAlpha, imHira, imSKata, imKata, imChinese, imSHanguel, imHanguel }
	public enum TModalResult : int { mrNone, mrOk, mrCancel, mrAbort, mrRetry, mrIgnore, mrYes, mrNo, mrAll, mrNoToAll, mrYesToAll }
	public enum TMouseButton : int { mbLeft, mbRight, mbMiddle }
	[Flags] public enum TMsgDlgButtons : ushort { mbYes = 1, mbNo = 2, mbOK = 4, mbCancel = 8, mbAbort = 16, mbRetry = 32, mbIgnore = 64, mbAll = 128, mbNoToAll = 256, mbYesToAll = 512, mbHelp = 1024 }
	public enum TMsgDlgType : int { mtWarning, mtError, mtInformation, mtConfirmation, mtCustom }
	[Flags] public enum TShiftState : ushort { ssShift = 1, ssAlt = 2, ssCtrl = 4, ssLeft = 8, ssRight = 16, ssMiddle = 32, ssDouble = 64 }
	[Flags] public enum TTypeKinds : uint { }
	public delegate void TKeyEvent(object Sender, ref ushort Key, TShiftState Shift);
	public delegate void TKeyPressEvent(object Sender, ref char Key);
	public delegate void TMouseEvent(object Sender, TMouseButton Button, TShiftState Shift, int X, int Y);
	public delegate void TMouseMoveEvent(object Sender, TShiftState Shift, int X, int Y);
	public delegate void TDragDropEvent(object Sender, object Source, int X, int Y);
	public delegate void TDragOverEvent(object Sender, object Source, int X, int Y, TDragState State, ref bool Accept);

	// ---- Message records: classes viewing Msg/WParam/LParam (Decode fills the view's own fields). ----

	public partial class TMessage
	{
		public int Msg;
		public int WParam;
		public int LParam;
		public int Result;
		public TMessage() { }
		public TMessage(int Msg, int WParam, int LParam) { this.Msg = Msg; this.WParam = WParam; this.LParam = LParam; }
		// Takes the raw message and fills the record's named fields from it.
		internal void CopyFrom(TMessage m)
		{
			Msg = m.Msg; WParam = m.WParam; LParam = m.LParam; Result = m.Result;
			Decode();
		}
		protected internal virtual void Decode() { }
	}
	public partial class TWMNoParams : TMessage
	{
		public TWMNoParams() { }
	}
	public partial class TWMPosition : TWMNoParams
	{
		public TSmallPoint Pos;
		public short XPos;
		public short YPos;
		public TWMPosition() { }
		protected internal override void Decode()
		{
			XPos = (short)(LParam & 0xFFFF);
			YPos = (short)((LParam >> 16) & 0xFFFF);
			Pos = Windows.MakeSmallPoint(XPos, YPos);
		}
	}
	public partial class TWMMouse : TWMPosition
	{
		public int Keys;
		public TWMMouse() { }
		public TWMMouse(TMessage AMessage) { if (AMessage != null) CopyFrom(AMessage); }
		protected internal override void Decode() { base.Decode(); Keys = WParam; }
	}
	public partial class TWMMouseWheel : TMessage
	{
		public short Keys;
		public short WheelDelta;
		public short XPos;
		public short YPos;
		public TWMMouseWheel() { }
		protected internal override void Decode()
		{
			Keys = (short)(WParam & 0xFFFF);
			WheelDelta = (short)((WParam >> 16) & 0xFFFF);
			XPos = (short)(LParam & 0xFFFF);
			YPos = (short)((LParam >> 16) & 0xFFFF);
		}
	}
	public partial class TWMKey : TMessage
	{
		public ushort CharCode;
		public int KeyData;
		public TWMKey() { }
		protected internal override void Decode() { CharCode = (ushort)WParam; KeyData = LParam; }
	}
	public partial class TWMKillFocus : TMessage
	{
		public uint FocusedWnd;
		public TWMKillFocus() { }
		protected internal override void Decode() { FocusedWnd = (uint)WParam; }
	}
	public partial class TWMSetFocus : TMessage
	{
		public uint FocusedWnd;
		public TWMSetFocus() { }
		protected internal override void Decode() { FocusedWnd = (uint)WParam; }
	}
	public partial class TWMScroll : TMessage
	{
		public int ScrollCode;
		public int Pos;
		public TWMScroll() { }
		protected internal override void Decode()
		{
			ScrollCode = (short)(WParam & 0xFFFF);
			Pos = (short)((WParam >> 16) & 0xFFFF);
		}
	}
	public partial class TWMSetCursor : TMessage
	{
		/// <summary>
		/// Unlike VCL's TWMSetCursor, this record has no CursorWnd, HitTest or MouseMsg fields and
		/// no Decode, so a handler gets only the raw WParam and LParam.
		/// </summary>
		public TWMSetCursor() { }
	}
	public partial class TWMSize : TMessage
	{
		/// <summary>
		/// Unlike VCL's TWMSize, this record has no SizeType, Width or Height fields and no Decode;
		/// a handler must split LParam itself (SetBounds packs the client height in the high word
		/// and the width in the low word).
		/// </summary>
		public TWMSize() { }
	}
	public partial class TWMPaint : TMessage
	{
		public uint DC;
		public TWMPaint() { }
		protected internal override void Decode() { DC = (uint)WParam; }
	}
	public partial class TCMParentFontChanged : TMessage
	{
		public TCMParentFontChanged() { }
	}

	// ---- TControl ----

	public partial class TControl : TComponent, IControl
	{
		internal TWinControl FParent;
		internal int FLeft, FTop, FWidth, FHeight;
		internal bool FVisible = true;
		internal bool FEnabled = true;
		internal TFont FFont;
		internal TColor FColor = Graphics.clWindow;
		internal bool FParentFont = true;
		internal bool FParentColor;
		internal TBiDiMode FBiDiMode;
		internal TAlign FAlign;
		internal string FText = "";
		internal TPopupMenu FPopupMenu;
		// Set by Invalidate, cleared by a paint: whether the control waits for a repaint.
		internal bool FInvalid;

		public TControl() : this(null) { }
		public TControl(Component AOwner) : base(AOwner)
		{
			FFont = new TFont();
			FFont.OnChange = new TNotifyEvent(FontChanged);
		}

		TPopupMenu IControl.GetPopupMenu() => PopupMenu;

		// Instance form of TObject.ClassType: the metaclass of the runtime type.
		public ClassRef ClassType() => TObjectHelper.ClassType(this);

		public override void Destroy()
		{
			base.Destroy();
			if (FParent != null)
				Parent = null;
			if (Windows.FCaptureControl == this)
				Windows.FCaptureControl = null;
		}

		// A freed popup menu is let go.
		protected internal override void Notification(Component AComponent, TOperation Operation)
		{
			base.Notification(AComponent, Operation);
			if (Operation == TOperation.opRemove && AComponent == FPopupMenu)
				FPopupMenu = null;
		}

		// ---- messages ----

		public int Perform(int Msg, int WParam, int LParam)
		{
			TMessage message = new TMessage(Msg, WParam, LParam);
			WndProc(ref message);
			return message.Result;
		}

		protected internal virtual void WndProc(ref TMessage Message)
		{
			DispatchMessage(Message);
		}

		// Calls the most-derived method marked [MessageMethod(Msg)], giving it the record type it
		// declares (built from the message); else DefaultHandler. The handler's Result comes back.
		internal void DispatchMessage(TMessage Message)
		{
			MethodInfo handler = MessageDispatch.Find(GetType(), Message.Msg);
			if (handler == null)
			{
				object msg = Message;
				DefaultHandler(ref msg);
				return;
			}
			Type recordType = handler.GetParameters()[0].ParameterType;
			if (recordType.IsByRef)
				recordType = recordType.GetElementType();
			object arg = Message;
			if (!recordType.IsInstanceOfType(Message))
			{
				TMessage record = (TMessage)Activator.CreateInstance(recordType);
				record.CopyFrom(Message);
				arg = record;
			}
			object[] args = { arg };
			try
			{
				handler.Invoke(this, args);
			}
			catch (TargetInvocationException e) when (e.InnerException != null)
			{
				ExceptionDispatchInfo.Capture(e.InnerException).Throw();
			}
			if (args[0] is TMessage result && !ReferenceEquals(result, Message))
				Message.Result = result.Result;
		}

		// What Windows' default window procedure does for the stand-in: a right button release
		// pops up the context menu (this control's or the nearest parent's) unless handled.
		public virtual void DefaultHandler(ref object Message)
		{
			TMessage message = Messages.UnwrapMessage(Message);
			if (message != null && message.Msg == Messages.WM_RBUTTONUP && message.Result == 0)
			{
				TControl control = this;
				while (control != null && ((IControl)control).GetPopupMenu() == null)
					control = control.Parent;
				TPopupMenu menu = control == null ? null : ((IControl)control).GetPopupMenu();
				if (menu != null && menu.AutoPopup)
				{
					SendCancelMode(null);
					menu.PopupComponent = control;
					TPoint p = ClientToScreen(Types.Point((short)(message.LParam & 0xFFFF), (short)((message.LParam >> 16) & 0xFFFF)));
					menu.Popup(p.X, p.Y);
					message.Result = 1;
				}
			}
		}

		[MessageMethod(Messages.WM_LBUTTONDOWN)]
		public virtual void WMLButtonDown(ref TWMMouse Message)
		{
			SendCancelMode(this);
			object m = Message;
			DefaultHandler(ref m);
			if (this is TWinControl w)
				Windows.FCaptureControl = w;
			MouseDown(TMouseButton.mbLeft, Forms.KeysToShiftState((ushort)Message.Keys), Message.XPos, Message.YPos);
		}

		[MessageMethod(Messages.WM_LBUTTONDBLCLK)]
		public virtual void WMLButtonDblClk(ref TWMMouse Message)
		{
			SendCancelMode(this);
			object m = Message;
			DefaultHandler(ref m);
			if (this is TWinControl w)
				Windows.FCaptureControl = w;
			DblClick();
			MouseDown(TMouseButton.mbLeft, Forms.KeysToShiftState((ushort)Message.Keys) | TShiftState.ssDouble, Message.XPos, Message.YPos);
		}

		[MessageMethod(Messages.WM_LBUTTONUP)]
		public virtual void WMLButtonUp(ref TWMMouse Message)
		{
			object m = Message;
			DefaultHandler(ref m);
			if (Windows.FCaptureControl == this)
				Windows.FCaptureControl = null;
			MouseUp(TMouseButton.mbLeft, Forms.KeysToShiftState((ushort)Message.Keys), Message.XPos, Message.YPos);
		}

		[MessageMethod(Messages.WM_RBUTTONDOWN)]
		public virtual void WMRButtonDown(ref TWMMouse Message)
		{
			object m = Message;
			DefaultHandler(ref m);
			MouseDown(TMouseButton.mbRight, Forms.KeysToShiftState((ushort)Message.Keys), Message.XPos, Message.YPos);
		}

		[MessageMethod(Messages.WM_RBUTTONUP)]
		public virtual void WMRButtonUp(ref TWMMouse Message)
		{
			object m = Message;
			DefaultHandler(ref m);
			MouseUp(TMouseButton.mbRight, Forms.KeysToShiftState((ushort)Message.Keys), Message.XPos, Message.YPos);
		}

		[MessageMethod(Messages.WM_MOUSEMOVE)]
		public virtual void WMMouseMove(ref TWMMouse Message)
		{
			object m = Message;
			DefaultHandler(ref m);
			MouseMove(Forms.KeysToShiftState((ushort)Message.Keys), Message.XPos, Message.YPos);
		}

		[MessageMethod(Messages.WM_CANCELMODE)]
		public virtual void WMCancelMode(ref TWMNoParams Message)
		{
			if (Windows.FCaptureControl == this)
				Windows.FCaptureControl = null;
		}

		[MessageMethod(Messages.WM_PAINT)]
		public virtual void WMPaint(ref TWMPaint Message)
		{
			FInvalid = false;
			if (this is TWinControl w)
				w.PaintWindow(Message.DC != 0 ? Message.DC : Windows.GetDC(w.Handle));
			else
				Paint();
		}

		[MessageMethod(Controls.CM_BIDIMODECHANGED)]
		public virtual void CMBiDiModeChanged(ref TMessage Message)
		{
			Invalidate();
		}

		[MessageMethod(Controls.CM_ENABLEDCHANGED)]
		public virtual void CMEnabledChanged(ref TMessage Message)
		{
			Invalidate();
		}

		[MessageMethod(Controls.CM_COLORCHANGED)]
		public virtual void CMColorChanged(ref TMessage Message)
		{
			Invalidate();
			if (this is TWinControl w)
				w.NotifyControls(Controls.CM_PARENTCOLORCHANGED);
		}

		[MessageMethod(Controls.CM_FONTCHANGED)]
		public virtual void CMFontChanged(ref TMessage Message)
		{
			Invalidate();
			if (this is TWinControl w)
				w.NotifyControls(Controls.CM_PARENTFONTCHANGED);
		}

		[MessageMethod(Controls.CM_PARENTCOLORCHANGED)]
		public virtual void CMParentColorChanged(ref TMessage Message)
		{
			if (FParentColor && FParent != null)
			{
				SetColor(FParent.Color);
				FParentColor = true;
			}
		}

		[MessageMethod(Controls.CM_PARENTFONTCHANGED)]
		public virtual void CMParentFontChanged(ref TCMParentFontChanged Message)
		{
			if (FParentFont && FParent != null)
			{
				FFont.Assign(FParent.Font);
				FParentFont = true;
			}
		}

		// ---- input ----

		protected internal virtual void MouseDown(TMouseButton Button, TShiftState Shift, int X, int Y)
		{
			OnMouseDown?.Invoke(this, Button, Shift, X, Y);
		}
		protected internal virtual void MouseUp(TMouseButton Button, TShiftState Shift, int X, int Y)
		{
			OnMouseUp?.Invoke(this, Button, Shift, X, Y);
		}
		protected internal virtual void MouseMove(TShiftState Shift, int X, int Y)
		{
			OnMouseMove?.Invoke(this, Shift, X, Y);
		}
		public virtual void DblClick()
		{
			OnDblClick?.Invoke(this);
		}
		public virtual void Click()
		{
			OnClick?.Invoke(this);
		}
		/// <summary>
		/// Both wheel methods return false and run no handler here, whereas VCL's versions fire
		/// OnMouseWheelDown or OnMouseWheelUp and return that event's Handled flag.
		/// </summary>
		protected internal virtual bool DoMouseWheelDown(TShiftState Shift, TPoint MousePos) => false;
		protected internal virtual bool DoMouseWheelUp(TShiftState Shift, TPoint MousePos) => false;

		public TMouseEvent OnMouseDown { get; set; }
		public TMouseEvent OnMouseUp { get; set; }
		public TMouseMoveEvent OnMouseMove { get; set; }
		public TNotifyEvent OnClick { get; set; }
		public TNotifyEvent OnDblClick { get; set; }

		// Sends CM_CANCELMODE to the active control of the parent form, unless it is Sender.
		public void SendCancelMode(TControl Sender)
		{
			TCustomForm form = Forms.GetParentForm(this);
			TWinControl active = form?.ActiveControl;
			if (active != null && active != Sender)
				active.Perform(Controls.CM_CANCELMODE, 0, 0);
		}

		/// <summary>
		/// The body is empty, unlike VCL, where BeginDrag starts a drag or dock operation, either
		/// at once or after the mouse moves Threshold pixels.
		/// </summary>
		public void BeginDrag(bool Immediate, int Threshold) { }
		public TDragDropEvent OnDragDrop { get; set; }
		public TDragOverEvent OnDragOver { get; set; }

		// Floats the control in a new dock site of FloatingDockSiteClass placed at ScreenPos.
		public void ManualFloat(TRect ScreenPos)
		{
			Type siteType = FloatingDockSiteClass != null ? Type.GetTypeFromHandle(FloatingDockSiteClass.FInstanceTypeHandle) : typeof(TCustomDockForm);
			TWinControl site = (TWinControl)Activator.CreateInstance(siteType, new object[] { Forms.Application });
			site.SetBounds(ScreenPos.Left, ScreenPos.Top, ScreenPos.Right - ScreenPos.Left, ScreenPos.Bottom - ScreenPos.Top);
			Parent = site;
		}
		public TWinControl.__n5ba6374a88a2a02f3be7817a FloatingDockSiteClass { get; set; }

		// ---- painting ----

		protected internal virtual void Paint() { }
		/// <summary>
		/// Only the FInvalid flag is set here. Unlike VCL, no window area is invalidated, so no
		/// WM_PAINT follows by itself; painting happens only through Update or a WM_PAINT that is
		/// performed.
		/// </summary>
		public virtual void Invalidate() { FInvalid = true; }
		// Paints now when a repaint is pending (as Windows' UpdateWindow).
		public virtual void Update()
		{
			if (FInvalid && this is TWinControl w && w.HandleAllocated())
				Perform(Messages.WM_PAINT, 0, 0);
		}
		// Whether Invalidate was called since the last paint.
		public bool PaintPending => FInvalid;

		// ---- geometry ----

		public int Left { get => FLeft; set => SetBounds(value, FTop, FWidth, FHeight); }
		public int Top { get => FTop; set => SetBounds(FLeft, value, FWidth, FHeight); }
		public int Width { get => FWidth; set => SetBounds(FLeft, FTop, value, FHeight); }
		public int Height { get => FHeight; set => SetBounds(FLeft, FTop, FWidth, value); }
		public TRect BoundsRect
		{
			get => Types.Rect(FLeft, FTop, FLeft + FWidth, FTop + FHeight);
			set => SetBounds(value.Left, value.Top, value.Right - value.Left, value.Bottom - value.Top);
		}
		/// <summary>
		/// Here the client size is always the control's full Width and Height. In VCL, a windowed
		/// control's client area leaves out its borders and caption, so a form's ClientWidth is
		/// less than its Width.
		/// </summary>
		public int ClientWidth { get => FWidth; set => SetBounds(FLeft, FTop, value, FHeight); }
		public int ClientHeight { get => FHeight; set => SetBounds(FLeft, FTop, FWidth, value); }
		public TRect ClientRect => Types.Rect(0, 0, ClientWidth, ClientHeight);

		// A new size reaches a windowed control as WM_SIZE; alClient children follow.
		public virtual void SetBounds(int ALeft, int ATop, int AWidth, int AHeight)
		{
			if (ALeft == FLeft && ATop == FTop && AWidth == FWidth && AHeight == FHeight)
				return;
			bool resized = AWidth != FWidth || AHeight != FHeight;
			FLeft = ALeft; FTop = ATop; FWidth = AWidth; FHeight = AHeight;
			Invalidate();
			if (resized && this is TWinControl w)
			{
				w.AlignControls();
				if (w.HandleAllocated())
					Perform(Messages.WM_SIZE, 0, (ClientHeight << 16) | (ClientWidth & 0xFFFF));
			}
		}

		public TAlign Align
		{
			get => FAlign;
			set { FAlign = value; FParent?.AlignControls(); }
		}

		/// <summary>
		/// This adds each control's Left and Top up the parent chain, ignoring any borders or
		/// caption. VCL's ClientToScreen instead asks Windows for the window's real screen
		/// position.
		/// </summary>
		public TPoint ClientToScreen(TPoint Point)
		{
			TPoint result = Point;
			for (TControl c = this; c != null; c = c.FParent)
			{
				result.X += c.FLeft;
				result.Y += c.FTop;
			}
			return result;
		}

		// ---- state ----

		public TWinControl Parent
		{
			get => FParent;
			set
			{
				if (FParent == value)
					return;
				// This throws System.InvalidOperationException, whereas VCL raises
				// EInvalidOperation when a control is made its own parent.
				if (value == this)
					throw new InvalidOperationException("A control cannot be its own parent");
				if (FParent != null)
					FParent.RemoveControl(this);
				if (value != null)
					value.InsertControl(this);
			}
		}

		public bool Visible
		{
			get => FVisible;
			set
			{
				if (FVisible == value)
					return;
				FVisible = value;
				if (!value && this is TWinControl w)
					w.RemoveFocus();
				Invalidate();
				FParent?.Invalidate();
				// Showing or hiding an aligned control re-aligns its parent.
				if (Align != TAlign.alNone)
					FParent?.AlignControls();
			}
		}
		public void Show() { Visible = true; }

		public bool Enabled
		{
			get => FEnabled;
			set
			{
				if (FEnabled == value)
					return;
				FEnabled = value;
				Perform(Controls.CM_ENABLEDCHANGED, 0, 0);
			}
		}

		/// <summary>
		/// Both setters only store the text. VCL's text setter also sends WM_SETTEXT and
		/// CM_TEXTCHANGED, so a control here is not notified and does not repaint when its caption
		/// changes.
		/// </summary>
		public string Caption { get => FText; set => FText = value ?? ""; }
		public string Text { get => FText; set => FText = value ?? ""; }

		public TFont Font
		{
			get => FFont;
			set => FFont.Assign(value);
		}
		// The font's OnChange: the control no longer follows its parent's font.
		void FontChanged(object Sender)
		{
			FParentFont = false;
			Perform(Controls.CM_FONTCHANGED, 0, 0);
		}
		public bool ParentFont
		{
			get => FParentFont;
			set
			{
				if (FParentFont == value)
					return;
				FParentFont = value;
				if (FParent != null && value)
					Perform(Controls.CM_PARENTFONTCHANGED, 0, 0);
			}
		}
		public bool stored_Font() => !FParentFont;

		public TColor Color
		{
			get => FColor;
			set
			{
				if (FColor == value)
					return;
				SetColor(value);
				FParentColor = false;
			}
		}
		void SetColor(TColor Value)
		{
			if (FColor == Value)
				return;
			FColor = Value;
			Perform(Controls.CM_COLORCHANGED, 0, 0);
		}
		public bool ParentColor
		{
			get => FParentColor;
			set
			{
				if (FParentColor == value)
					return;
				FParentColor = value;
				if (FParent != null && value)
					Perform(Controls.CM_PARENTCOLORCHANGED, 0, 0);
			}
		}
		public bool stored_Color() => !FParentColor;

		public TBiDiMode BiDiMode
		{
			get => FBiDiMode;
			set
			{
				if (FBiDiMode == value)
					return;
				FBiDiMode = value;
				Perform(Controls.CM_BIDIMODECHANGED, 0, 0);
			}
		}
		// Right-to-left only takes effect on Middle East systems (SysLocale.MiddleEast), which
		// the stand-in is not.
		public bool IsRightToLeft() => false;
		/// <summary>
		/// This always returns false, and DrawTextBiDiModeFlags returns Flags unchanged. In VCL,
		/// both depend on the BiDiMode on Middle East systems, and the flags method adds
		/// right-to-left reading flags there.
		/// </summary>
		public virtual bool UseRightToLeftAlignment() => false;
		public int DrawTextBiDiModeFlags(int Flags) => Flags;

		public TPopupMenu PopupMenu
		{
			get => FPopupMenu;
			set
			{
				FPopupMenu = value;
				value?.FreeNotification(this);
			}
		}
		public TCursor Cursor { get; set; }
		public TDragKind DragKind { get; set; }
		public int HelpContext { get; set; }
	}

	// Finds [MessageMethod(id)] handlers, most-derived type first (cached per type and id).
	internal static class MessageDispatch
	{
		static readonly Dictionary<(Type, int), MethodInfo> FCache = new Dictionary<(Type, int), MethodInfo>();

		internal static MethodInfo Find(Type type, int id)
		{
			lock (FCache)
			{
				if (FCache.TryGetValue((type, id), out MethodInfo found))
					return found;
				for (Type t = type; t != null && found == null; t = t.BaseType)
				{
					foreach (MethodInfo m in t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
					{
						if (m.GetParameters().Length != 1)
							continue;
						foreach (CustomAttributeData a in m.GetCustomAttributesData())
						{
							if (a.AttributeType == typeof(MessageMethodAttribute) && a.ConstructorArguments.Count == 1
								&& Convert.ToInt32(a.ConstructorArguments[0].Value) == id)
							{
								found = m;
								break;
							}
						}
						if (found != null)
							break;
					}
				}
				FCache[(type, id)] = found;
				return found;
			}
		}
	}

	// ---- TWinControl ----

	public partial class TWinControl : TControl
	{
		internal uint FHandle;
		internal readonly List<TControl> FControls = new List<TControl>();
		internal TImeMode FImeMode = TImeMode.imDontCare;
		internal string FImeName = "";

		public TWinControl() : this(null) { }
		public TWinControl(Component AOwner) : base(AOwner) { }

		public override void Destroy()
		{
			RemoveFocus();
			base.Destroy();
			for (int i = FControls.Count - 1; i >= 0; i--)
				if (i < FControls.Count)
					FControls[i].Parent = null;
			DestroyHandle();
		}

		// ---- children ----


		internal void InsertControl(TControl AControl)
		{
			FControls.Add(AControl);
			AControl.FParent = this;
			AControl.Perform(Controls.CM_PARENTCOLORCHANGED, 0, 0);
			AControl.Perform(Controls.CM_PARENTFONTCHANGED, 0, 0);
			AlignControls();
			if (HandleAllocated() && AControl is TWinControl w)
				w.HandleNeeded();
			Invalidate();
		}

		internal void RemoveControl(TControl AControl)
		{
			if (AControl is TWinControl w)
			{
				w.RemoveFocus();
				w.DestroyHandle();
			}
			FControls.Remove(AControl);
			AControl.FParent = null;
			Invalidate();
		}

		public bool ContainsControl(TControl Control)
		{
			for (TControl c = Control; c != null; c = c.FParent)
				if (c == this)
					return true;
			return false;
		}

		internal void NotifyControls(int Msg)
		{
			foreach (TControl c in FControls.ToArray())
				c.Perform(Msg, 0, 0);
		}

		// Aligned children take strips from the client area's edges in child order; alClient
		// ones fill what is left.
		internal void AlignControls()
		{
			int left = 0, top = 0, right = ClientWidth, bottom = ClientHeight;
			foreach (TAlign align in new[] { TAlign.alTop, TAlign.alBottom, TAlign.alLeft, TAlign.alRight, TAlign.alClient })
				foreach (TControl c in FControls.ToArray())
				{
					if (c.Align != align || !c.Visible)
						continue;
					switch (align)
					{
						case TAlign.alTop: c.SetBounds(left, top, right - left, c.Height); top += c.Height; break;
						case TAlign.alBottom: c.SetBounds(left, bottom - c.Height, right - left, c.Height); bottom -= c.Height; break;
						case TAlign.alLeft: c.SetBounds(left, top, c.Width, bottom - top); left += c.Width; break;
						case TAlign.alRight: c.SetBounds(right - c.Width, top, c.Width, bottom - top); right -= c.Width; break;
						default: c.SetBounds(left, top, System.Math.Max(right - left, 0), System.Math.Max(bottom - top, 0)); break;
					}
				}
		}

		// ---- window handle ----

		public uint Handle
		{
			get
			{
				HandleNeeded();
				return FHandle;
			}
		}
		public bool HandleAllocated() => FHandle != 0;
		public void HandleNeeded()
		{
			if (FHandle != 0)
				return;
			CreateWnd();
			foreach (TControl c in FControls.ToArray())
				if (c is TWinControl w)
					w.HandleNeeded();
		}
		// Allocates the window: a unique handle that Windows.FindControl maps back to this control.
		protected internal virtual void CreateWnd()
		{
			if (FHandle == 0)
				FHandle = Windows.AllocWindow(this);
		}
		protected internal virtual void DestroyWnd()
		{
			Windows.FreeWindow(FHandle);
			FHandle = 0;
		}
		internal void DestroyHandle()
		{
			if (FHandle == 0)
				return;
			foreach (TControl c in FControls.ToArray())
				if (c is TWinControl w)
					w.DestroyHandle();
			DestroyWnd();
		}
		public void RecreateWnd()
		{
			if (FHandle == 0)
				return;
			DestroyHandle();
			HandleNeeded();
		}

		protected internal virtual void PaintWindow(uint DC)
		{
			Paint();
		}

		public override void Invalidate()
		{
			base.Invalidate();
		}

		// ---- focus (Windows' focus is one control; each form remembers its ActiveControl) ----

		public virtual bool Focused() => FHandle != 0 && Windows.FFocusedControl == this;

		public virtual bool CanFocus()
		{
			TCustomForm form = Forms.GetParentForm(this);
			for (TControl c = this; c != null && c != form; c = c.FParent)
				if (!c.Visible || !c.Enabled)
					return false;
			return true;
		}

		public virtual void SetFocus()
		{
			HandleNeeded();
			TWinControl old = Windows.FFocusedControl;
			if (old != this)
			{
				Windows.FFocusedControl = this;
				if (old != null && old.HandleAllocated())
					old.Perform(Messages.WM_KILLFOCUS, (int)FHandle, 0);
				if (Windows.FFocusedControl != this)
					return;
				Perform(Messages.WM_SETFOCUS, old != null ? (int)old.FHandle : 0, 0);
				// As VCL's TWinControl: on Far-East locales the focused control's IME is applied,
				// after the control's own focus handling has set it.
				if (SysUtils.SysLocale.FarEast)
				{
					Controls.SetImeName(ImeName);
					Controls.SetImeMode(FHandle, ImeMode);
				}
			}
			Forms.GetParentForm(this)?.SetFocusedControl(this);
		}

		// Focus leaves a control that goes away (hidden, freed or taken off its parent).
		internal void RemoveFocus()
		{
			TWinControl focused = Windows.FFocusedControl;
			if (focused != null && ContainsControl(focused))
				Windows.FFocusedControl = null;
			TCustomForm form = Forms.GetParentForm(this);
			if (form != null && form != this && form.FActiveControl != null && ContainsControl(form.FActiveControl))
				form.FActiveControl = null;
		}

		[MessageMethod(Controls.CM_EXIT)]
		public virtual void CMExit(ref TWMNoParams Message)
		{
			OnExit?.Invoke(this);
		}

		[MessageMethod(Controls.CM_ENTER)]
		public virtual void CMEnter(ref TWMNoParams Message)
		{
			OnEnter?.Invoke(this);
		}

		public TNotifyEvent OnEnter { get; set; }
		public TNotifyEvent OnExit { get; set; }

		// ---- keys ----

		[MessageMethod(Messages.WM_KEYDOWN)]
		public virtual void WMKeyDown(ref TWMKey Message)
		{
			ushort key = Message.CharCode;
			KeyDown(ref key, Forms.KeyDataToShiftState(Message.KeyData));
			if (key != 0)
			{
				Message.WParam = key;
				Message.CharCode = key;
				object m = Message;
				DefaultHandler(ref m);
			}
		}

		[MessageMethod(Messages.WM_CHAR)]
		public virtual void WMChar(ref TWMKey Message)
		{
			char key = (char)Message.CharCode;
			KeyPress(ref key);
			if (key != '\0')
			{
				Message.WParam = key;
				Message.CharCode = key;
				object m = Message;
				DefaultHandler(ref m);
			}
		}

		// Wheel delta (WParam high word) below zero scrolls down.
		[MessageMethod(Messages.WM_MOUSEWHEEL)]
		public virtual void WMMouseWheel(ref TWMMouseWheel Message)
		{
			TShiftState shift = Forms.KeysToShiftState((ushort)Message.Keys);
			TPoint pos = Types.Point(Message.XPos, Message.YPos);
			bool handled = Message.WheelDelta < 0 ? DoMouseWheelDown(shift, pos) : DoMouseWheelUp(shift, pos);
			Message.Result = handled ? 1 : 0;
		}

		protected internal virtual void KeyDown(ref ushort Key, TShiftState Shift)
		{
			OnKeyDown?.Invoke(this, ref Key, Shift);
		}
		protected internal virtual void KeyPress(ref char Key)
		{
			OnKeyPress?.Invoke(this, ref Key);
		}
		public TKeyEvent OnKeyDown { get; set; }
		public TKeyPressEvent OnKeyPress { get; set; }

		// ---- IME and look ----

		public TImeMode ImeMode { get => FImeMode; set => FImeMode = value; }
		public string ImeName { get => FImeName; set => FImeName = value ?? ""; }
		public bool Ctl3D { get; set; } = true;
		public bool DoubleBuffered { get; set; }
		public bool TabStop { get; set; }
		/// <summary>
		/// TabStop and TabOrder are plain stored values here. In VCL, setting TabOrder reorders the
		/// parent's tab list and renumbers the siblings.
		/// </summary>
		public int TabOrder { get; set; }

		public partial class __n5ba6374a88a2a02f3be7817a : ClassRef
		{
			public static TWinControl.__n5ba6374a88a2a02f3be7817a __nb235c1e93c71e7796b98d39c { get; } = new TWinControl.__n5ba6374a88a2a02f3be7817a();
			public __n5ba6374a88a2a02f3be7817a()
			{
				FInstanceTypeHandle = typeof(TWinControl).TypeHandle;
			}
		}
	}

	// A windowed control that paints itself on a canvas bound to its DC.
	public partial class TCustomControl : TWinControl
	{
		internal TControlCanvas FCanvas;

		public TCustomControl() : this(null) { }
		public TCustomControl(Component AOwner) : base(AOwner)
		{
			FCanvas = new TControlCanvas(this);
		}

		public TCanvas Canvas => FCanvas;

		protected internal override void PaintWindow(uint DC)
		{
			FCanvas.Lock();
			try
			{
				Paint();
			}
			finally
			{
				FCanvas.Unlock();
			}
		}
	}

	// A control's canvas: its DC is allocated on first use and stays the control's.
	public partial class TControlCanvas : TCanvas
	{
		public TControl Control { get; }
		public TControlCanvas(TControl AControl) { Control = AControl; }
	}

	public partial class TScrollingWinControl : TWinControl
	{
		public TScrollingWinControl() : this(null) { }
		public TScrollingWinControl(Component AOwner) : base(AOwner) { }
	}

	// ---- forms ----

	public partial class TCustomForm : TScrollingWinControl
	{
		internal TWinControl FActiveControl;

		public enum __n42ae3995bb5a27f8201ec102 : int { }

		public TCustomForm() : this(null) { }
		// A form has its window from the start and is hidden until shown.
		public TCustomForm(Component AOwner) : base(AOwner)
		{
			FVisible = false;
			FColor = Graphics.clBtnFace;
			HandleNeeded();
		}
		public TCustomForm(Component AOwner, int Dummy, __n42ae3995bb5a27f8201ec102 Marker) : this(AOwner) { }

		public TWinControl ActiveControl
		{
			get => FActiveControl;
			set
			{
				if (value != null && value.CanFocus())
					value.SetFocus();
				else
					FActiveControl = value;
			}
		}

		// Focus moved to Control: the old active control and those of its parents that do not
		// hold Control get CM_EXIT (after the switch, so a handler may take focus back).
		internal void SetFocusedControl(TWinControl Control)
		{
			TWinControl old = FActiveControl;
			if (old == Control)
				return;
			List<TWinControl> exits = new List<TWinControl>();
			for (TWinControl c = old; c != null && c != this && !c.ContainsControl(Control); c = c.FParent)
				exits.Add(c);
			FActiveControl = Control;
			foreach (TWinControl c in exits)
				c.Perform(Controls.CM_EXIT, 0, 0);
			if (FActiveControl == Control)
				Control.Perform(Controls.CM_ENTER, 0, 0);
		}

		public new void Show() { Visible = true; }
		/// <summary>
		/// This only counts the call and hides the form. VCL's Close first runs CloseQuery and
		/// OnClose, and then hides, frees or minimizes the form according to the close action, or
		/// leaves it open.
		/// </summary>
		public void Close()
		{
			CloseCount++;
			Visible = false;
		}
		// How many times Close ran (the columns editor closes when its grid is freed).
		public int CloseCount { get; private set; }
	}

	public partial class TForm : TCustomForm
	{
		public TForm() : this(null) { }
		public TForm(Component AOwner) : base(AOwner) { }
		public TForm(Component AOwner, int Dummy, TCustomForm.__n42ae3995bb5a27f8201ec102 Marker) : base(AOwner, Dummy, Marker) { }
	}

	public partial class TCustomDockForm : TCustomForm
	{
		public TCustomDockForm() : this(null) { }
		public TCustomDockForm(Component AOwner) : base(AOwner) { }

		public partial class __ndbace885b3d44000446a4aac : TWinControl.__n5ba6374a88a2a02f3be7817a
		{
			public static TCustomDockForm.__ndbace885b3d44000446a4aac __nb235c1e93c71e7796b98d39c { get; } = new TCustomDockForm.__ndbace885b3d44000446a4aac();
			public __ndbace885b3d44000446a4aac()
			{
				FInstanceTypeHandle = typeof(TCustomDockForm).TypeHandle;
				FClassParent = TWinControl.__n5ba6374a88a2a02f3be7817a.__nb235c1e93c71e7796b98d39c;
			}
		}
	}

	// The host application: delivers posted messages and answers message boxes.
	public partial class TApplication : TComponent
	{
		public TApplication() : this(null) { }
		public TApplication(Component AOwner) : base(AOwner) { }

		// The answer the next MessageBox returns (consumed once); else IDOK (1).
		public int? NextAnswer { get; set; }
		public string LastMessage { get; set; }
		public bool Terminated { get; set; }

		/// <summary>
		/// No dialog appears: the text goes to the console, and the result is the queued NextAnswer
		/// or 1. VCL's MessageBox shows a Windows message box and returns the button the user
		/// chose.
		/// </summary>
		public int MessageBox(string Text, string Caption, int Flags)
		{
			Console.WriteLine("[MessageBox] " + Caption + ": " + Text);
			LastMessage = Text;
			int result = NextAnswer ?? 1;
			NextAnswer = null;
			return result;
		}

		// Delivers the queued messages (also those posted meanwhile, up to a bound so a message
		// that keeps re-posting itself cannot hang the caller).
		public void ProcessMessages()
		{
			for (int i = 0; i < 10000; i++)
			{
				if (!Windows.TakeMessage(0, 0, 0, true, out Windows.QueuedMessage m))
					return;
				if (m.Message == Messages.WM_QUIT)
				{
					Terminated = true;
					continue;
				}
				Windows.FindControl(m.Wnd)?.Perform((int)m.Message, m.WParam, m.LParam);
			}
		}
	}

	public partial class TScreen : TComponent
	{
		public TScreen() : this(null) { }
		public TScreen(Component AOwner) : base(AOwner) { }
		/// <summary>
		/// These sizes are fixed, settable values. In VCL, Screen.Width and Height are read-only
		/// and come from the system's screen metrics.
		/// </summary>
		public int Width { get; set; } = 1024;
		public int Height { get; set; } = 768;
		public string DefaultIme { get; set; } = "";
		/// <summary>
		/// This is a fixed starting value, whereas VCL's TScreen reads the keyboard layout that is
		/// active when the program starts.
		/// </summary>
		public uint DefaultKbLayout { get; set; } = 0x04110411;
	}
}

namespace Borland.Vcl.Units
{
	public static partial class Controls
	{
		public const int CM_BASE = 0xB000;
		public const int CM_CANCELMODE = CM_BASE + 4;
		public const int CM_PARENTCOLORCHANGED = CM_BASE + 9;
		public const int CM_COLORCHANGED = CM_BASE + 11;
		public const int CM_ENABLEDCHANGED = CM_BASE + 12;
		public const int CM_FONTCHANGED = CM_BASE + 14;
		public const int CM_ENTER = CM_BASE + 26;
		public const int CM_EXIT = CM_BASE + 27;
		public const int CM_DESIGNHITTEST = CM_BASE + 28;
		public const int CM_BIDIMODECHANGED = CM_BASE + 60;
		public const int CM_PARENTFONTCHANGED = 45320;
		public const int mrNone = 0;
		public const int mrOk = 1;
		public const int mrCancel = 2;
		public const int mrYes = 6;
		public const int mrNo = 7;

		// The last IME settings applied, for tests.
		public static string LastImeName;
		public static TImeMode LastImeMode = TImeMode.imDontCare;

		// Swaps left and right alignment (centre stays).
		public static void ChangeBiDiModeAlignment(ref TAlignment Alignment)
		{
			if (Alignment == TAlignment.taLeftJustify)
				Alignment = TAlignment.taRightJustify;
			else if (Alignment == TAlignment.taRightJustify)
				Alignment = TAlignment.taLeftJustify;
		}
		/// <summary>
		/// This only records the mode; the hWnd is ignored. VCL's SetImeMode applies the mode to
		/// the window's input method context.
		/// </summary>
		public static void SetImeMode(uint hWnd, TImeMode Mode)
		{
			LastImeMode = Mode;
		}
		/// <summary>
		/// This only records the name, whereas VCL's SetImeName activates the keyboard layout of
		/// the named IME.
		/// </summary>
		public static void SetImeName(string Name)
		{
			LastImeName = Name;
		}
	}

	public static partial class Dialogs
	{
		// Test hooks: the answer the next MessageDlg returns (consumed once; else the default
		// button's result) and the text of the last one shown.
		public static int? NextAnswer;
		public static string LastMessage;

		/// <summary>
		/// No dialog appears: the message goes to the console and HelpCtx is ignored. VCL's
		/// MessageDlg shows a modal dialog and returns the button the user pressed.
		/// </summary>
		public static int MessageDlg(string Msg, TMsgDlgType DlgType, TMsgDlgButtons Buttons, int HelpCtx)
		{
			Console.WriteLine("[MessageDlg " + DlgType + "] " + Msg);
			LastMessage = Msg;
			int? answer = NextAnswer;
			NextAnswer = null;
			return answer ?? DefaultResult(Buttons);
		}

		// As VCL picks the default button: OK, else Yes, else the first button.
		static int DefaultResult(TMsgDlgButtons Buttons)
		{
			if ((Buttons & TMsgDlgButtons.mbOK) != 0) return Controls.mrOk;
			if ((Buttons & TMsgDlgButtons.mbYes) != 0) return Controls.mrYes;
			if ((Buttons & TMsgDlgButtons.mbNo) != 0) return Controls.mrNo;
			if ((Buttons & TMsgDlgButtons.mbCancel) != 0) return Controls.mrCancel;
			if ((Buttons & TMsgDlgButtons.mbAbort) != 0) return (int)TModalResult.mrAbort;
			if ((Buttons & TMsgDlgButtons.mbRetry) != 0) return (int)TModalResult.mrRetry;
			if ((Buttons & TMsgDlgButtons.mbIgnore) != 0) return (int)TModalResult.mrIgnore;
			return Controls.mrNone;
		}
	}

	public static partial class Forms
	{
		public static TApplication Application { get; set; } = new TApplication(null);
		public static TScreen Screen { get; set; } = new TScreen(null);

		// Test hook: the keyboard state (Shift/Ctrl/Alt) the keys and mouse messages see.
		public static TShiftState KeyboardShift;

		// Mouse key flags (MK_*) plus the keyboard's Shift/Ctrl/Alt.
		public static TShiftState KeysToShiftState(ushort Keys)
		{
			TShiftState result = KeyboardShift & (TShiftState.ssShift | TShiftState.ssCtrl | TShiftState.ssAlt);
			if ((Keys & 4) != 0) result |= TShiftState.ssShift;
			if ((Keys & 8) != 0) result |= TShiftState.ssCtrl;
			if ((Keys & 1) != 0) result |= TShiftState.ssLeft;
			if ((Keys & 2) != 0) result |= TShiftState.ssRight;
			if ((Keys & 16) != 0) result |= TShiftState.ssMiddle;
			return result;
		}

		// Key messages: the keyboard state, Alt also from KeyData bit 29.
		public static TShiftState KeyDataToShiftState(int KeyData)
		{
			TShiftState result = KeyboardShift & (TShiftState.ssShift | TShiftState.ssCtrl | TShiftState.ssAlt);
			if ((KeyData & 0x20000000) != 0) result |= TShiftState.ssAlt;
			return result;
		}

		public static TCustomForm GetParentForm(TControl Control)
		{
			TControl c = Control;
			while (c != null && !(c is TCustomForm))
				c = c.Parent;
			return c as TCustomForm;
		}

		public static TCustomForm ValidParentForm(TControl Control, bool AllowRaise)
		{
			TCustomForm result = GetParentForm(Control);
			// This throws System.InvalidOperationException, whereas VCL's ValidParentForm raises
			// EInvalidOperation when no parent form is found.
			if (result == null && AllowRaise)
				throw new InvalidOperationException("Control '" + (Control as TComponent)?.Name + "' has no parent window");
			return result;
		}
	}

	public static partial class Messages
	{
		public const int WM_SIZE = 5;
		public const int WM_SETFOCUS = 7;
		public const int WM_KILLFOCUS = 8;
		public const int WM_PAINT = 15;
		public const int WM_QUIT = 18;
		public const int WM_SETCURSOR = 32;
		public const int WM_CANCELMODE = 31;
		public const int WM_KEYDOWN = 256;
		public const int WM_CHAR = 258;
		public const int WM_IME_STARTCOMPOSITION = 269;
		public const int WM_HSCROLL = 276;
		public const int WM_VSCROLL = 277;
		public const int WM_MOUSEMOVE = 512;
		public const int WM_LBUTTONDOWN = 513;
		public const int WM_LBUTTONUP = 514;
		public const int WM_LBUTTONDBLCLK = 515;
		public const int WM_RBUTTONDOWN = 516;
		public const int WM_RBUTTONUP = 517;
		public const int WM_MOUSEWHEEL = 522;

		// The TMessage a handler's message object is (or wraps).
		public static TMessage UnwrapMessage(object Msg) => Msg as TMessage;
	}
}
