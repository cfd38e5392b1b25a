// Stand-in for VCL.NET's Graphics, ImgList, Clipbrd, Themes, CommCtrl, ExtDlgs units and the Windows GDI calls: a recorder, not a renderer. Canvases log the text, fills, frames and images drawn on them; text is measured by one fixed rule (7 px a character and 13 px a line at 8 pt, scaled by Size/8).
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using Borland.Delphi;
using Borland.Vcl.Units;

namespace Borland.Vcl
{
	public partial struct tagTEXTMETRIC
	{
		public int tmOverhang;
	}

	public enum TBitmapHandleType : int { bmDIB, bmDDB }
	public enum TBrushStyle : int { bsSolid, bsClear }
	public enum TPenStyle : int { psSolid, psDash, psDot, psClear }
	public enum TButtonLayout : int { blGlyphLeft, blGlyphRight, blGlyphTop, blGlyphBottom }
	public enum TButtonState : int { bsUp, bsDisabled, bsDown, bsExclusive }
	public enum TCanvasOrientation : int { coLeftToRight, coRightToLeft }
	public enum TColor : int { }
	[Flags] public enum TFontStyles : byte { fsBold = 1, fsItalic = 2, fsUnderline = 4, fsStrikeOut = 8 }
	public enum TNumGlyphs : byte { }
	public enum TTransparentMode : int { tmAuto, tmFixed }
	public enum TThemedButton : int { tbButtonDontCare, tbButtonRoot, tbPushButtonNormal, tbPushButtonHot, tbPushButtonPressed, tbPushButtonDisabled, tbPushButtonDefaulted }
	public partial struct TThemedElementDetails
	{
	}

	// ---- graphics objects ----

	public partial class TGraphicsObject : System.MarshalByRefObject
	{
		public TGraphicsObject() { }
		public TNotifyEvent OnChange { get; set; }
		protected internal virtual void Changed() { OnChange?.Invoke(this); }
		public virtual void Assign(MarshalByRefObject Source) => TPersistentHelper.Assign(this, Source);
	}

	// Name, Size, Style and Color; Handle stands for the font resource (equal for equal
	// Name/Size/Style, new when they change).
	public partial class TFont : TGraphicsObject
	{
		static readonly Dictionary<(string, int, TFontStyles), uint> FHandles = new Dictionary<(string, int, TFontStyles), uint>();
		string FName = "Tahoma";
		int FSize = 8;
		TFontStyles FStyle;
		TColor FColor = Graphics.clWindowText;

		public TFont() { }

		public string Name { get => FName; set { if (FName != value) { FName = value ?? ""; Changed(); } } }
		public int Size { get => FSize; set { if (FSize != value) { FSize = value; Changed(); } } }
		public TFontStyles Style { get => FStyle; set { if (FStyle != value) { FStyle = value; Changed(); } } }
		public TColor Color { get => FColor; set { if (FColor != value) { FColor = value; Changed(); } } }
		// Height in pixels at 96 dpi (negative: character height, as VCL).
		public int Height { get => -(FSize * 96 + 36) / 72; set => Size = -(value * 72 - 48) / 96; }

		public uint Handle
		{
			get
			{
				lock (FHandles)
				{
					var key = (FName, FSize, FStyle);
					if (!FHandles.TryGetValue(key, out uint h))
						FHandles[key] = h = 0x30000u + (uint)FHandles.Count;
					return h;
				}
			}
		}

		public override void Assign(MarshalByRefObject Source)
		{
			if (Source is TFont f)
			{
				FName = f.FName;
				FSize = f.FSize;
				FStyle = f.FStyle;
				FColor = f.FColor;
				Changed();
			}
			else
				base.Assign(Source);
		}

		// The rule every measurement uses: 7 px a character, 13 px a line at 8 pt.
		internal int CharWidth => System.Math.Max(1, (7 * FSize + 4) / 8);
		internal int LineHeight => System.Math.Max(1, (13 * FSize + 4) / 8);
	}

	public partial class TBrush : TGraphicsObject
	{
		TColor FColor = (TColor)0xFFFFFF;
		TBrushStyle FStyle;
		public TBrush() { }
		public TColor Color { get => FColor; set { FColor = value; if (value != Graphics.clNone) FStyle = TBrushStyle.bsSolid; Changed(); } }
		public TBrushStyle Style { get => FStyle; set { FStyle = value; Changed(); } }
		public override void Assign(MarshalByRefObject Source)
		{
			if (Source is TBrush b) { FColor = b.FColor; FStyle = b.FStyle; Changed(); }
			else base.Assign(Source);
		}
	}

	public partial class TPen : TGraphicsObject
	{
		TColor FColor = 0;
		public TPen() { }
		public TColor Color { get => FColor; set { FColor = value; Changed(); } }
		public int Width { get; set; } = 1;
		public TPenStyle Style { get; set; }
		public override void Assign(MarshalByRefObject Source)
		{
			if (Source is TPen p) { FColor = p.FColor; Width = p.Width; Style = p.Style; Changed(); }
			else base.Assign(Source);
		}
	}

	// ---- canvas: the GDI recorder ----

	public partial class TCanvas : System.MarshalByRefObject
	{
		internal uint FHandle;
		// The DC this canvas made for itself (reused whenever its Handle is read while unset).
		internal uint FOwnDC;
		TFont FFont = new TFont();
		TBrush FBrush = new TBrush();
		TPen FPen = new TPen();

		public TCanvas() { }

		// What was drawn, in order (tests read and clear these).
		public readonly List<(string Text, TRect Rect)> TextLog = new List<(string Text, TRect Rect)>();
		public readonly List<(TRect Rect, int Index, object Image)> ImageLog = new List<(TRect Rect, int Index, object Image)>();
		public readonly List<(TRect Rect, TColor Color)> FillLog = new List<(TRect Rect, TColor Color)>();
		public readonly List<(TRect Rect, uint Type, uint State)> FrameLog = new List<(TRect Rect, uint Type, uint State)>();
		public readonly List<(TRect Rect, uint Edge, uint Flags)> EdgeLog = new List<(TRect Rect, uint Edge, uint Flags)>();
		public readonly List<TRect> FocusRectLog = new List<TRect>();

		public void ClearLogs()
		{
			TextLog.Clear();
			ImageLog.Clear();
			FillLog.Clear();
			FrameLog.Clear();
			EdgeLog.Clear();
			FocusRectLog.Clear();
		}

		// A DC registered so the Windows calls on it find this canvas. Assigning a DC (e.g. a
		// borrowed screen DC) makes this canvas its owner until released.
		public uint Handle
		{
			get
			{
				if (FHandle == 0)
				{
					if (FOwnDC == 0 || Windows.CanvasOfDC(FOwnDC) == null)
						FOwnDC = Windows.AllocDC(this);
					else
						Windows.BindDC(FOwnDC, this);
					FHandle = FOwnDC;
				}
				return FHandle;
			}
			set
			{
				if (value != 0)
					Windows.BindDC(value, this);
				FHandle = value;
			}
		}

		public TFont Font { get => FFont; set => FFont.Assign(value); }
		public TBrush Brush { get => FBrush; set => FBrush.Assign(value); }
		public TPen Pen { get => FPen; set => FPen.Assign(value); }
		public TCanvasOrientation CanvasOrientation { get; set; }

		public void Lock() { }
		public void Unlock() { }

		public int TextWidth(string Text) => (Text ?? "").Length * FFont.CharWidth;
		public int TextHeight(string Text) => FFont.LineHeight;

		// A clear brush paints nothing; otherwise the fill's colour is recorded.
		public void FillRect(TRect Rect)
		{
			if (FBrush.Style != TBrushStyle.bsClear)
				FillLog.Add((Rect, FBrush.Color));
		}

		// The source's text and images land at the same place relative to Dest.
		public void CopyRect(TRect Dest, TCanvas Canvas, TRect Source)
		{
			if (Canvas == null || Canvas == this)
				return;
			int dx = Dest.Left - Source.Left, dy = Dest.Top - Source.Top;
			foreach (var t in Canvas.TextLog.ToArray())
				if (Inside(t.Rect, Source))
					TextLog.Add((t.Text, Offset(t.Rect, dx, dy)));
			foreach (var i in Canvas.ImageLog.ToArray())
				if (Inside(i.Rect, Source))
					ImageLog.Add((Offset(i.Rect, dx, dy), i.Index, i.Image));
		}

		public void StretchDraw(TRect Rect, TGraphic Graphic)
		{
			if (Graphic != null)
				ImageLog.Add((Rect, -1, Graphic));
		}

		static bool Inside(TRect r, TRect area) => r.Left >= area.Left && r.Top >= area.Top && r.Left < area.Right && r.Top < area.Bottom;
		static TRect Offset(TRect r, int dx, int dy) => Types.Rect(r.Left + dx, r.Top + dy, r.Right + dx, r.Bottom + dy);
	}

	// ---- pictures ----

	public partial class TGraphic : System.MarshalByRefObject
	{
		protected int FWidth, FHeight;
		public TGraphic() { }
		public virtual int Width { get => FWidth; set { if (FWidth != value) { FWidth = value; Changed(); } } }
		public virtual int Height { get => FHeight; set { if (FHeight != value) { FHeight = value; Changed(); } } }
		public virtual bool Empty => FWidth == 0 || FHeight == 0;
		public TNotifyEvent OnChange { get; set; }
		public bool Modified { get; set; }
		protected internal virtual void Changed()
		{
			Modified = true;
			OnChange?.Invoke(this);
		}
		public virtual void Assign(MarshalByRefObject Source) => TPersistentHelper.Assign(this, Source);
		public virtual void LoadFromStream(TStream Stream) { }
		public virtual void SaveToStream(TStream Stream) { }
	}

	// A bitmap is its size plus opaque pixel bytes. Stream format: "BM", width and height
	// (int32 each), the byte count and the bytes.
	public partial class TBitmap : TGraphic
	{
		TCanvas FCanvas;
		internal byte[] FPixels = new byte[0];
		TColor FTransparentColor = Graphics.clDefault;

		public TBitmap() { }

		public TCanvas Canvas => FCanvas ?? (FCanvas = new TCanvas());
		// The image bytes a test can set or compare (round-trip through streams and fields).
		public byte[] Pixels { get => FPixels; set { FPixels = value ?? new byte[0]; Changed(); } }

		public bool Monochrome { get; set; }
		public TBitmapHandleType HandleType { get; set; }
		public uint Palette { get; set; }
		public TTransparentMode TransparentMode { get; set; }
		// tmAuto takes the bottom-left pixel, which the stand-in does not keep: clDefault.
		public TColor TransparentColor
		{
			get => TransparentMode == TTransparentMode.tmFixed ? FTransparentColor : Graphics.clDefault;
			set { FTransparentColor = value; TransparentMode = TTransparentMode.tmFixed; }
		}
		// Frees the GDI handle while keeping the image: nothing to do here; counted.
		public int DormantCount { get; private set; }
		public void Dormant() { DormantCount++; }

		public override void Assign(MarshalByRefObject Source)
		{
			switch (Source)
			{
				case null:
					SetData(0, 0, new byte[0]);
					break;
				case TBitmap b:
					Monochrome = b.Monochrome;
					TransparentMode = b.TransparentMode;
					FTransparentColor = b.FTransparentColor;
					Palette = b.Palette;
					SetData(b.FWidth, b.FHeight, (byte[])b.FPixels.Clone());
					break;
				case TPicture p:
					Assign(p.Graphic);
					break;
				case TClipboard c:
					if (!(c.Graphic is TBitmap))
						throw new InvalidOperationException("Clipboard does not contain a bitmap");
					Assign(c.Graphic);
					break;
				default:
					base.Assign(Source);
					break;
			}
		}

		void SetData(int AWidth, int AHeight, byte[] APixels)
		{
			FWidth = AWidth;
			FHeight = AHeight;
			FPixels = APixels;
			Changed();
		}

		public override void SaveToStream(TStream Stream)
		{
			byte[] data = ToBytes();
			Stream.Write(data, data.Length);
		}

		public override void LoadFromStream(TStream Stream)
		{
			long size = Stream.Size - Stream.Position;
			byte[] data = new byte[size];
			if (size > 0)
				Stream.Read(data, (int)size);
			FromBytes(data);
		}

		internal byte[] ToBytes()
		{
			MemoryStream m = new MemoryStream();
			BinaryWriter w = new BinaryWriter(m);
			w.Write((byte)'B'); w.Write((byte)'M');
			w.Write(FWidth); w.Write(FHeight); w.Write(FPixels.Length); w.Write(FPixels);
			return m.ToArray();
		}

		// An empty stream is an empty bitmap; anything else must be our "BM" format.
		internal void FromBytes(byte[] Data)
		{
			if (Data.Length == 0)
			{
				SetData(0, 0, new byte[0]);
				return;
			}
			if (Data.Length < 14 || Data[0] != 'B' || Data[1] != 'M')
				throw new InvalidOperationException("Bitmap image is not valid");
			BinaryReader r = new BinaryReader(new MemoryStream(Data, 2, Data.Length - 2));
			int w = r.ReadInt32(), h = r.ReadInt32(), n = r.ReadInt32();
			SetData(w, h, r.ReadBytes(n));
		}
	}

	// Holds one graphic (a bitmap for everything src uses).
	public partial class TPicture : System.MarshalByRefObject
	{
		TGraphic FGraphic;

		public TPicture() { }

		public TGraphic Graphic
		{
			get => FGraphic;
			set
			{
				if (value == null) { FGraphic = null; }
				else
				{
					TGraphic copy = (TGraphic)Activator.CreateInstance(value.GetType());
					copy.Assign(value);
					FGraphic = copy;
				}
				OnChange?.Invoke(this);
			}
		}
		// Replaces a non-bitmap graphic by an empty bitmap, as VCL.
		public TBitmap Bitmap
		{
			get
			{
				if (!(FGraphic is TBitmap))
					FGraphic = new TBitmap();
				return (TBitmap)FGraphic;
			}
		}
		public int Width => FGraphic?.Width ?? 0;
		public int Height => FGraphic?.Height ?? 0;
		public TNotifyEvent OnChange { get; set; }

		// A blob field (VCL: TBlobField.AssignTo) gives its bytes to the bitmap.
		public virtual void Assign(MarshalByRefObject Source)
		{
			switch (Source)
			{
				case null:
					Graphic = null;
					break;
				case TPicture p:
					Graphic = p.Graphic;
					break;
				case TGraphic g:
					Graphic = g;
					break;
				case TClipboard c:
					Graphic = c.Graphic;
					break;
				case TBlobField f:
					TMemoryStream s = new TMemoryStream();
					try
					{
						f.SaveToStream(s);
						s.Position = 0;
						Bitmap.LoadFromStream(s);
					}
					finally
					{
						s.Free();
					}
					break;
				default:
					TPersistentHelper.Assign(this, Source);
					break;
			}
		}
	}

	// ---- image lists ----

	public partial class TCustomImageList : TComponent
	{
		internal readonly List<(TBitmap Image, TBitmap Mask)> FImages = new List<(TBitmap Image, TBitmap Mask)>();
		internal uint FHandle;
		int FWidth = 16, FHeight = 16;
		protected internal bool Disposed_;

		public enum __nd949bbf04837c28ed2eea5b7 : int { }

		public TCustomImageList() : this(null) { }
		public TCustomImageList(Component AOwner) : base(AOwner) { }
		public TCustomImageList(int AWidth, int AHeight, __nd949bbf04837c28ed2eea5b7 Marker) : base(null)
		{
			FWidth = AWidth;
			FHeight = AHeight;
		}

		public int Width { get => FWidth; set { if (FWidth != value) { FWidth = value; FImages.Clear(); } } }
		public int Height { get => FHeight; set { if (FHeight != value) { FHeight = value; FImages.Clear(); } } }
		public TColor BkColor { get; set; } = Graphics.clNone;
		// The HIMAGELIST: maps back to this list for ImageList_DrawEx.
		public uint Handle => FHandle != 0 ? FHandle : (FHandle = Windows.AllocImageList(this));

		static TBitmap Copy(TBitmap Source)
		{
			if (Source == null)
				return null;
			TBitmap b = new TBitmap();
			b.Assign(Source);
			return b;
		}

		public int Add(TBitmap Image, TBitmap Mask)
		{
			FImages.Add((Copy(Image), Copy(Mask)));
			return FImages.Count - 1;
		}
		public void ReplaceMasked(int Index, TBitmap NewImage, TColor MaskColor)
		{
			CheckIndex(Index);
			FImages[Index] = (Copy(NewImage), null);
		}
		void CheckIndex(int Index)
		{
			if (Index < 0 || Index >= FImages.Count)
				throw new ArgumentOutOfRangeException(nameof(Index), "Invalid ImageList Index");
		}

		// Records (index, rectangle, this list) on the canvas.
		public void Draw(TCanvas Canvas, int X, int Y, int Index, bool Enabled)
		{
			if (Canvas == null || Index < 0 || Index >= FImages.Count)
				return;
			Canvas.ImageLog.Add((Types.Rect(X, Y, X + FWidth, Y + FHeight), Index, this));
		}

		public override void Destroy()
		{
			base.Destroy();
			FImages.Clear();
			if (FHandle != 0)
				Windows.FreeImageList(FHandle);
			FHandle = 0;
		}
	}

	public partial class TDragImageList : TCustomImageList
	{
		public TDragImageList() : this(null) { }
		public TDragImageList(Component AOwner) : base(AOwner) { }
		public TDragImageList(int AWidth, int AHeight, __nd949bbf04837c28ed2eea5b7 Marker) : base(AWidth, AHeight, Marker) { }
	}

	public partial class TImageList : TDragImageList
	{
		public TImageList() : this(null) { }
		public TImageList(Component AOwner) : base(AOwner) { }
		public TImageList(int AWidth, int AHeight, TCustomImageList.__nd949bbf04837c28ed2eea5b7 Marker) : base(AWidth, AHeight, Marker) { }
	}

	// ---- clipboard, themes, picture dialogs ----

	// In memory: holds a copy of the last graphic assigned.
	public partial class TClipboard : System.MarshalByRefObject
	{
		public TClipboard() { }
		public TGraphic Graphic { get; private set; }

		public virtual void Assign(MarshalByRefObject Source)
		{
			TGraphic g = Source is TPicture p ? p.Graphic : Source as TGraphic;
			if (g == null)
			{
				Graphic = null;
				return;
			}
			TGraphic copy = (TGraphic)Activator.CreateInstance(g.GetType());
			copy.Assign(g);
			Graphic = copy;
		}
		public bool HasFormat(ushort Format) => Format == Windows.CF_BITMAP && Graphic is TBitmap;
		public void Clear() { Graphic = null; }
	}

	// Themes are off: src takes the classic ImageList_DrawEx path.
	public partial class TThemeServices
	{
		public TThemeServices() { }
		public bool ThemesEnabled { get; set; }
		public TThemedElementDetails GetElementDetails(TThemedButton Detail) => new TThemedElementDetails();
		public void DrawIcon(uint DC, TThemedElementDetails Details, TRect R, uint himl, int Index)
		{
			Windows.CanvasOfDC(DC)?.ImageLog.Add((R, Index, Windows.ImageListOf(himl)));
		}
	}

	// Execute answers with NextFileName (set by a test, consumed once); without it the user
	// "cancelled".
	public partial class TOpenPictureDialog : TComponent
	{
		public static string NextFileName;
		public TOpenPictureDialog() : this(null) { }
		public TOpenPictureDialog(Component AOwner) : base(AOwner) { }
		public string FileName { get; set; } = "";
		public virtual bool Execute()
		{
			string name = NextFileName;
			NextFileName = null;
			if (name == null)
				return false;
			FileName = name;
			return true;
		}
	}

	public partial class TSavePictureDialog : TOpenPictureDialog
	{
		public TSavePictureDialog() : this(null) { }
		public TSavePictureDialog(Component AOwner) : base(AOwner) { }
	}
}

namespace Borland.Vcl.Units
{
	public static partial class Graphics
	{
		public const TColor clWindow = (TColor)(-16777211);
		public const TColor clWindowText = (TColor)(-16777208);
		public const TColor clHighlight = (TColor)(-16777203);
		public const TColor clHighlightText = (TColor)(-16777202);
		public const TColor clBtnFace = (TColor)(-16777201);
		public const TColor clBtnShadow = (TColor)(-16777200);
		public const TColor clGrayText = (TColor)(-16777199);
		public const TColor clNone = (TColor)0x1FFFFFFF;
		public const TColor clDefault = (TColor)0x20000000;

		// System colours (negative: $80000000 | index) resolve to the classic Windows palette.
		public static int ColorToRGB(TColor Color)
		{
			int c = (int)Color;
			if (c >= 0)
				return c;
			switch (c & 0xFF)
			{
				case 5: return 0xFFFFFF;      // window
				case 8: return 0x000000;      // window text
				case 13: return 0x6A240A;     // highlight
				case 14: return 0xFFFFFF;     // highlight text
				case 15: return 0xC8D0D4;     // button face
				case 16: return 0x808080;     // button shadow
				case 17: return 0x808080;     // gray text
				case 18: return 0x000000;     // button text
				case 20: return 0xFFFFFF;     // button highlight
				default: return 0;
			}
		}
		public static uint CopyPalette(uint Palette) => Palette;
	}

	public static partial class Clipbrd
	{
		static TClipboard FClipboard;
		public static TClipboard Clipboard() => FClipboard ?? (FClipboard = new TClipboard());
	}

	public static partial class Themes
	{
		static readonly TThemeServices FThemeServices = new TThemeServices();
		public static TThemeServices ThemeServices() => FThemeServices;
	}

	public static partial class CommCtrl
	{
		// Records (index, rectangle, list) on the canvas owning the DC.
		public static bool ImageList_DrawEx(uint himl, int i, uint hdcDst, int x, int y, int dx, int dy, uint rgbBk, uint rgbFg, uint fStyle)
		{
			TCustomImageList list = Windows.ImageListOf(himl);
			TCanvas canvas = Windows.CanvasOfDC(hdcDst);
			if (list == null || canvas == null)
				return false;
			int w = dx != 0 ? dx : list.Width, h = dy != 0 ? dy : list.Height;
			canvas.ImageLog.Add((Types.Rect(x, y, x + w, y + h), i, list));
			return true;
		}
	}

	// The GDI half of the Windows unit: DCs map to the canvas that owns them.
	public static partial class Windows
	{
		public const int BDR_RAISEDINNER = 4;
		public const int BF_TOPLEFT = 3;
		public const int BF_BOTTOMRIGHT = 12;
		public const int DFC_SCROLL = 3;
		public const int DFC_BUTTON = 4;
		public const int DFCS_BUTTON3STATE = 8;
		public const int DFCS_BUTTONPUSH = 16;
		public const int DFCS_INACTIVE = 256;
		public const int DFCS_PUSHED = 512;
		public const int DFCS_CHECKED = 1024;
		public const int DFCS_ADJUSTRECT = 8192;
		public const int DFCS_FLAT = 16384;
		public const int DT_WORDBREAK = 16, DT_SINGLELINE = 32;
		public const int DT_CALCRECT = 1024, DT_NOPREFIX = 2048;

		static uint FNextDC = 0x20000;
		static uint FNextImageList = 0x40000;
		static readonly Dictionary<uint, TCanvas> FDCs = new Dictionary<uint, TCanvas>();
		static readonly Dictionary<uint, TCanvas> FWindowCanvases = new Dictionary<uint, TCanvas>();
		static readonly Dictionary<uint, TCustomImageList> FImageLists = new Dictionary<uint, TCustomImageList>();
		static readonly Dictionary<uint, int> FSavedDCs = new Dictionary<uint, int>();
		// Where GetDC(0) draws: the screen.
		public static readonly TCanvas ScreenCanvas = new TCanvas();

		internal static uint AllocDC(TCanvas Canvas)
		{
			uint dc = FNextDC;
			FNextDC += 4;
			FDCs[dc] = Canvas;
			return dc;
		}
		internal static void BindDC(uint DC, TCanvas Canvas) { FDCs[DC] = Canvas; }
		// The canvas that owns a DC (null when unknown or released).
		public static TCanvas CanvasOfDC(uint DC) => FDCs.TryGetValue(DC, out TCanvas c) ? c : null;

		internal static uint AllocImageList(TCustomImageList List)
		{
			uint h = FNextImageList;
			FNextImageList += 4;
			FImageLists[h] = List;
			return h;
		}
		internal static void FreeImageList(uint Handle) { FImageLists.Remove(Handle); }
		internal static TCustomImageList ImageListOf(uint Handle) => FImageLists.TryGetValue(Handle, out TCustomImageList l) ? l : null;

		// A custom control's DC is its canvas's; other windows get a canvas of their own;
		// window 0 is the screen.
		public static uint GetDC(uint hWnd)
		{
			if (hWnd == 0)
				return AllocDC(ScreenCanvas);
			TWinControl control = FindControl(hWnd);
			if (control is TCustomControl cc)
				return cc.Canvas.Handle;
			if (!FWindowCanvases.TryGetValue(hWnd, out TCanvas canvas))
				FWindowCanvases[hWnd] = canvas = new TCanvas();
			return canvas.Handle;
		}
		public static int ReleaseDC(uint hWnd, uint hDC)
		{
			if (hWnd == 0)
				FDCs.Remove(hDC);
			return 1;
		}

		public static int SaveDC(uint DC)
		{
			FSavedDCs.TryGetValue(DC, out int n);
			FSavedDCs[DC] = ++n;
			return n;
		}
		public static LongBool RestoreDC(uint DC, int SavedDC)
		{
			FSavedDCs[DC] = SavedDC - 1;
			return (LongBool)1;
		}
		public static int IntersectClipRect(uint DC, int X1, int Y1, int X2, int Y2) => 2;
		public static int ExcludeClipRect(uint DC, int LeftRect, int TopRect, int RightRect, int BottomRect) => 2;

		static TFont FontOf(uint DC) => CanvasOfDC(DC)?.Font ?? new TFont();

		// DT_CALCRECT measures by the fixed rule and draws nothing; otherwise the text and its
		// rectangle are recorded, one record a line when DT_WORDBREAK wraps it.
		public static int DrawText(uint hDC, string lpString, int nCount, ref TRect lpRect, uint uFormat)
		{
			string text = lpString ?? "";
			if (nCount >= 0 && nCount < text.Length)
				text = text.Substring(0, nCount);
			TFont font = FontOf(hDC);
			List<string> lines = TextLines(text, uFormat, lpRect.Right - lpRect.Left, font.CharWidth);
			if ((uFormat & DT_CALCRECT) != 0)
			{
				int widest = 0;
				foreach (string l in lines)
					widest = Math.Max(widest, l.Length * font.CharWidth);
				lpRect.Right = lpRect.Left + widest;
				lpRect.Bottom = lpRect.Top + lines.Count * font.LineHeight;
				return lines.Count * font.LineHeight;
			}
			TCanvas canvas = CanvasOfDC(hDC);
			if (lines.Count <= 1 || canvas == null)
				canvas?.TextLog.Add((text, lpRect));
			else
				for (int i = 0; i < lines.Count; i++)
					canvas.TextLog.Add((lines[i], Types.Rect(lpRect.Left, lpRect.Top + i * font.LineHeight, lpRect.Right, lpRect.Top + (i + 1) * font.LineHeight)));
			return Math.Max(1, lines.Count) * font.LineHeight;
		}

		// The lines DrawText lays the text out on: one a paragraph, and with DT_WORDBREAK words
		// wrap at the width (a word longer than a line stays whole on its own line).
		static List<string> TextLines(string Text, uint Format, int Width, int CharWidth)
		{
			List<string> lines = new List<string>();
			if (Text.Length == 0)
				return lines;
			if ((Format & DT_SINGLELINE) != 0)
			{
				lines.Add(Text.Replace("\r", "").Replace("\n", ""));
				return lines;
			}
			int perLine = Math.Max(1, Width / CharWidth);
			foreach (string p in Text.Replace("\r\n", "\n").Replace('\r', '\n').Split('\n'))
			{
				if ((Format & DT_WORDBREAK) == 0 || Width <= 0 || p.Length <= perLine)
				{
					lines.Add(p);
					continue;
				}
				string line = "";
				foreach (string word in p.Split(' '))
				{
					if (line.Length > 0 && line.Length + 1 + word.Length > perLine)
					{
						lines.Add(line);
						line = word;
					}
					else
						line = line.Length == 0 ? word : line + " " + word;
				}
				lines.Add(line);
			}
			return lines;
		}

		public static LongBool DrawEdge(uint hdc, ref TRect qrc, uint edge, uint grfFlags)
		{
			CanvasOfDC(hdc)?.EdgeLog.Add((qrc, edge, grfFlags));
			return (LongBool)1;
		}
		public static LongBool DrawFrameControl(uint DC, ref TRect Rect, uint uType, uint uState)
		{
			CanvasOfDC(DC)?.FrameLog.Add((Rect, uType, uState));
			if ((uState & DFCS_ADJUSTRECT) != 0)
				InflateRect(ref Rect, -2, -2);
			return (LongBool)1;
		}
		public static LongBool DrawFocusRect(uint hDC, ref TRect lprc)
		{
			CanvasOfDC(hDC)?.FocusRectLog.Add(lprc);
			return (LongBool)1;
		}
		// Copies the source canvas's records as CopyRect does.
		public static LongBool BitBlt(uint DestDC, int X, int Y, int Width, int Height, uint SrcDC, int XSrc, int YSrc, uint Rop)
		{
			TCanvas dest = CanvasOfDC(DestDC), src = CanvasOfDC(SrcDC);
			if (dest != null && src != null)
				dest.CopyRect(Types.Rect(X, Y, X + Width, Y + Height), src, Types.Rect(XSrc, YSrc, XSrc + Width, YSrc + Height));
			return (LongBool)1;
		}

		public static LongBool InflateRect(ref TRect lprc, int dx, int dy)
		{
			lprc.Left -= dx;
			lprc.Top -= dy;
			lprc.Right += dx;
			lprc.Bottom += dy;
			return (LongBool)1;
		}

		public static LongBool GetTextMetrics(uint DC, out tagTEXTMETRIC TM)
		{
			TM = new tagTEXTMETRIC { tmOverhang = 0 };
			return (LongBool)1;
		}

		// Every colour is a device colour; the modes and colours are not kept.
		public static uint GetNearestColor(uint DC, uint p2) => p2;
		public static int SetBkMode(uint DC, int BkMode) => 2;
		public static uint SetTextColor(uint DC, uint Color) => 0;
		public static uint SetBkColor(uint DC, uint Color) => 0xFFFFFF;
	}
}
