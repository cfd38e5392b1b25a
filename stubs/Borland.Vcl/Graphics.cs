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
	public partial struct tagTEXTMETRIC
	{
		public int tmOverhang;
	}
	public partial class TBitmap : TGraphic
	{
		public TBitmap() { }
		public TCanvas Canvas { get; set; }
		public void Dormant() { throw new NotImplementedException(); }
		public TBitmapHandleType HandleType { get; set; }
		public bool Monochrome { get; set; }
		public uint Palette { get; set; }
		public TColor TransparentColor { get; set; }
		public TTransparentMode TransparentMode { get; set; }
	}
	public enum TBitmapHandleType : int { bmDIB, bmDDB }
	public partial class TBrush : TGraphicsObject
	{
		public TBrush() { }
		public TColor Color { get; set; }
		public TBrushStyle Style { get; set; }
	}
	public enum TBrushStyle : int { bsSolid, bsClear }
	public enum TButtonLayout : int { blGlyphLeft, blGlyphRight, blGlyphTop, blGlyphBottom }
	public enum TButtonState : int { bsUp, bsDisabled, bsDown, bsExclusive }
	public partial class TCanvas : System.MarshalByRefObject
	{
		public TCanvas() { }
		public TBrush Brush { get; set; }
		public TCanvasOrientation CanvasOrientation { get; set; }
		public void CopyRect(TRect Dest, TCanvas Canvas, TRect Source) { throw new NotImplementedException(); }
		public void FillRect(TRect Rect) { throw new NotImplementedException(); }
		public TFont Font { get; set; }
		public uint Handle { get; set; }
		public void Lock() { throw new NotImplementedException(); }
		public TPen Pen { get; set; }
		public void StretchDraw(TRect Rect, TGraphic Graphic) { throw new NotImplementedException(); }
		public int TextHeight(string Text) { throw new NotImplementedException(); }
		public int TextWidth(string Text) { throw new NotImplementedException(); }
		public void Unlock() { throw new NotImplementedException(); }
	}
	public enum TCanvasOrientation : int { coLeftToRight, coRightToLeft }
	public partial class TClipboard : System.MarshalByRefObject
	{
		public TClipboard() { }
		public virtual void Assign(MarshalByRefObject Source) { throw new NotImplementedException(); }
		public bool HasFormat(ushort Format) { throw new NotImplementedException(); }
	}
	public enum TColor : int {  }
	public partial class TCustomImageList : TComponent
	{
		public TCustomImageList() { }
		public int Add(TBitmap Image, TBitmap Mask) { throw new NotImplementedException(); }
		public TColor BkColor { get; set; }
		public virtual void Destroy() { throw new NotImplementedException(); }
		protected internal bool Disposed_;
		public void Draw(TCanvas Canvas, int X, int Y, int Index, bool Enabled) { throw new NotImplementedException(); }
		public uint Handle { get; set; }
		public int Height { get; set; }
		public void ReplaceMasked(int Index, TBitmap NewImage, TColor MaskColor) { throw new NotImplementedException(); }
		public int Width { get; set; }
		public enum __nd949bbf04837c28ed2eea5b7 : int {  }
	}
	public partial class TDragImageList : TCustomImageList
	{
		public TDragImageList() { }
	}
	public partial class TFont : TGraphicsObject
	{
		public TFont() { }
		public virtual void Assign(MarshalByRefObject Source) { throw new NotImplementedException(); }
		public TColor Color { get; set; }
		public uint Handle { get; set; }
	}
	public partial class TGraphic : System.MarshalByRefObject
	{
		public TGraphic() { }
		public virtual void Assign(MarshalByRefObject Source) { throw new NotImplementedException(); }
		public bool Empty { get; set; }
		public int Height { get; set; }
		public TNotifyEvent OnChange { get; set; }
		public int Width { get; set; }
	}
	public partial class TGraphicsObject : System.MarshalByRefObject
	{
		public TGraphicsObject() { }
		public TNotifyEvent OnChange { get; set; }
	}
	public partial class TImageList : TDragImageList
	{
		public TImageList() { }
		public TImageList(Component AOwner) { }
		public TImageList(int AWidth, int AHeight, TCustomImageList.__nd949bbf04837c28ed2eea5b7 Marker) { }
	}
	public enum TNumGlyphs : byte {  }
	public partial class TOpenPictureDialog : TComponent
	{
		public TOpenPictureDialog() { }
		public TOpenPictureDialog(Component AOwner) { }
		public virtual bool Execute() { throw new NotImplementedException(); }
		public string FileName { get; set; }
	}
	public partial class TPen : TGraphicsObject
	{
		public TPen() { }
		public TColor Color { get; set; }
	}
	public partial class TPicture : System.MarshalByRefObject
	{
		public TPicture() { }
		public virtual void Assign(MarshalByRefObject Source) { throw new NotImplementedException(); }
		public TBitmap Bitmap { get; set; }
		public TGraphic Graphic { get; set; }
		public int Height { get; set; }
		public int Width { get; set; }
	}
	public partial class TSavePictureDialog : TOpenPictureDialog
	{
		public TSavePictureDialog() { }
		public TSavePictureDialog(Component AOwner) { }
	}
	public enum TThemedButton : int { tbButtonDontCare, tbButtonRoot, tbPushButtonNormal, tbPushButtonHot, tbPushButtonPressed, tbPushButtonDisabled, tbPushButtonDefaulted }
	public partial struct TThemedElementDetails
	{
	}
	public partial class TThemeServices
	{
		public TThemeServices() { }
		public void DrawIcon(uint DC, TThemedElementDetails Details, TRect R, uint himl, int Index) { throw new NotImplementedException(); }
		public TThemedElementDetails GetElementDetails(TThemedButton Detail) { throw new NotImplementedException(); }
		public bool ThemesEnabled { get; set; }
	}
	public enum TTransparentMode : int { tmAuto, tmFixed }
}

namespace Borland.Vcl.Units
{
	public static partial class Clipbrd
	{
		public static TClipboard Clipboard() { throw new NotImplementedException(); }
	}
	public static partial class CommCtrl
	{
		public static bool ImageList_DrawEx(uint himl, int i, uint hdcDst, int x, int y, int dx, int dy, uint rgbBk, uint rgbFg, uint fStyle) { throw new NotImplementedException(); }
	}
	public static partial class Graphics
	{
		public const TColor clBtnFace = (TColor)(-16777201);
		public const TColor clBtnShadow = (TColor)(-16777200);
		public const TColor clGrayText = (TColor)(-16777199);
		public const TColor clHighlight = (TColor)(-16777203);
		public const TColor clHighlightText = (TColor)(-16777202);
		public const TColor clWindow = (TColor)(-16777211);
		public static int ColorToRGB(TColor Color) { throw new NotImplementedException(); }
		public static uint CopyPalette(uint Palette) { throw new NotImplementedException(); }
	}
	public static partial class Themes
	{
		public static TThemeServices ThemeServices() { throw new NotImplementedException(); }
	}
}

