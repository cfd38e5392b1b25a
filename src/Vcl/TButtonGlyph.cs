/*
 * Renders a button's glyph and caption onto a canvas from one bitmap strip of up to four
 * side-by-side frames, one per button state. Draw first runs CalcButtonLayout to place the glyph
 * and text inside the client rectangle, then DrawButtonGlyph, then DrawButtonText. The glyph is
 * drawn from an image list taken from the shared BtnGlyph.GlyphCache. CreateButtonGlyph fills that
 * list lazily, one entry per state, and records the entry's index in FIndexs. Any change to the
 * bitmap or the frame count calls Invalidate, which deletes the cached entries and hands the list
 * back to the cache; the next draw then rebuilds them.
 */
using Borland.Delphi;
using TorveLix.Vcl.Units;
using Borland.Vcl;
using Borland.Vcl.Units;
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
namespace TorveLix.Vcl
{
[TUnitName("TorveLix.Vcl.BtnGlyph")]
public partial class TButtonGlyph : System.IDisposable
{
    /// <summary>
    /// Starts with no cached images: all four FIndexs slots are -1. FOriginal's OnChange is wired
    /// to GlyphChanged, and the shared GlyphCache is created if no other instance has created it
    /// yet.
    /// </summary>
    public TButtonGlyph() : base ()
    {
        this.FIndexs = new int[4];
        this.FOriginal = new TBitmap();
        this.FOriginal.OnChange = this.GlyphChanged;
        // This only sets a starting value; GlyphChanged and SetGlyph overwrite it with the
        // bitmap's own TransparentColor.
        this.FTransparentColor = ((Borland.Vcl.TColor)(32896 /* TColor.clOlive */));
        this.FNumGlyphs = ((Borland.Vcl.TNumGlyphs)(1));
        for (Borland.Vcl.TButtonState I = Borland.Vcl.TButtonState.bsUp; I <= Borland.Vcl.TButtonState.bsExclusive; I++)
        {
            this.FIndexs[((int)(I))] = (-1);
        }
        if (BtnGlyph.GlyphCache == null)
        {
            BtnGlyph.GlyphCache = new TGlyphCache();
        }
    }
    
    /// <summary>
    /// Only changes that come from FOriginal count. They pick up the bitmap's transparent colour,
    /// drop every cached state image and then raise OnChange, so owners repaint with images rebuilt
    /// from the new bitmap.
    /// </summary>
    internal void GlyphChanged(object Sender)
    {
        if (System.Object.Equals(Sender, this.FOriginal))
        {
            this.FTransparentColor = this.FOriginal.TransparentColor;
            this.Invalidate();
            if (this.FOnChange != null)
            {
                this.FOnChange(this);
            }
        }
    }
    
    /// <summary>
    /// Invalidates before the assignment so no cached image built from the old bitmap survives. If
    /// the width is an exact multiple of the height, the frame count is inferred as width / height.
    /// Example: a 64x16 strip gives 4 frames. An 80x16 strip gives 5, which is above the limit, so
    /// it is treated as one 80-pixel frame. A strip whose width is not a multiple of its height
    /// keeps the current NumGlyphs.
    /// </summary>
    internal void SetGlyph(Borland.Vcl.TBitmap Value)
    {
        this.Invalidate();
        this.FOriginal.Assign(Value);
        if ((Value != null) && (Value.Height > 0))
        {
            this.FTransparentColor = Value.TransparentColor;
            if (Value.Width % Value.Height == 0)
            {
                int C = Value.Width / Value.Height;
                if (C > 4)
                {
                    C = 1;
                }
                // A zero-width bitmap gives C = 0 here, and SetNumGlyphs ignores that because it
                // only accepts values above zero.
                this.SetNumGlyphs(((Borland.Vcl.TNumGlyphs)(unchecked((byte)(C)))));
            }
        }
    }
    
    /// <summary>
    /// Setting the same count again, or a count of zero, does nothing. Otherwise the frame width
    /// changes, so the cached images are dropped and change handling runs as if the bitmap itself
    /// had changed.
    /// </summary>
    internal void SetNumGlyphs(Borland.Vcl.TNumGlyphs Value)
    {
        if ((Value != this.FNumGlyphs) && (((int)(Value)) > 0))
        {
            this.Invalidate();
            this.FNumGlyphs = Value;
            this.GlyphChanged(this.Glyph);
        }
    }
    
    /// <summary>
    /// Releases every per-state image. Each slot that holds a list index has that entry deleted,
    /// and all four slots are reset to -1. The list is then returned to the shared cache and this
    /// instance forgets it, so the next CreateButtonGlyph has to fetch a list again.
    /// </summary>
    internal void Invalidate()
    {
        for (Borland.Vcl.TButtonState I = Borland.Vcl.TButtonState.bsUp; I <= Borland.Vcl.TButtonState.bsExclusive; I++)
        {
            if (this.FIndexs[((int)(I))] != (-1))
            {
                this.FGlyphList.Delete(this.FIndexs[((int)(I))]);
            }
            this.FIndexs[((int)(I))] = (-1);
        }
        TorveLix.Vcl.Units.BtnGlyph.GlyphCache?.ReturnList(this.FGlyphList);
        this.FGlyphList = null;
    }
    
    /// <summary>
    /// Returns the image-list index for a state and builds the image on first use. It returns the
    /// cached index at once when one exists. It returns -1 when nothing is cached and the bitmap
    /// has neither width nor height.
    /// </summary>
    internal int CreateButtonGlyph(Borland.Vcl.TButtonState State)
    {
        int Result = default(int);
        // With fewer than three frames there is no separate pressed frame, so the down state
        // reuses, and caches under, the up slot.
        if (State == Borland.Vcl.TButtonState.bsDown && ((int)(this.NumGlyphs)) < 3)
        {
            State = Borland.Vcl.TButtonState.bsUp;
        }
        Result = this.FIndexs[((int)(State))];
        if ((Result == (-1)) && ((this.FOriginal.Width != 0) || (this.FOriginal.Height != 0)))
        {
            // Each frame is one slice of the strip. Example: a 64x16 strip with 4 frames gives w =
            // 16 and h = 16. The list is fetched by that size, so frames of different sizes use
            // different lists.
            int w = this.FOriginal.Width / ((int)(this.FNumGlyphs));
            int h = this.FOriginal.Height;
            if (this.FGlyphList == null)
            {
                // The cache can be null here if Dispose freed it after the last list was returned,
                // so it is recreated on demand.
                if (TorveLix.Vcl.Units.BtnGlyph.GlyphCache == null)
                {
                    TorveLix.Vcl.Units.BtnGlyph.GlyphCache = new TGlyphCache();
                }
                this.FGlyphList = TorveLix.Vcl.Units.BtnGlyph.GlyphCache.GetList(w, h);
            }
            TBitmap Glyph = new TBitmap();
            try
            {
                Glyph.Width = w;
                Glyph.Height = h;
                TRect R = Borland.Vcl.Units.Types.Rect(0, 0, w, h);
                Glyph.Canvas.Brush.Color = Borland.Vcl.Units.Graphics.clBtnFace;
                Glyph.Palette = Borland.Vcl.Units.Graphics.CopyPalette(this.FOriginal.Palette);
                Borland.Vcl.TButtonState RealState = State;
                // A state whose ordinal has no frame in the strip falls back to frame 0. Example:
                // with 2 frames, states with ordinal 2 or 3 copy frame 0.
                if (((int)(RealState)) >= ((int)(this.NumGlyphs)))
                {
                    RealState = Borland.Vcl.TButtonState.bsUp;
                }
                // The source slice for frame i spans x from i*w to (i+1)*w. Example: frame 1 of a
                // 16-pixel-wide strip is x 16..32.
                TRect SrcRect = Borland.Vcl.Units.Types.Rect(((int)(RealState)) * w, 0, (((int)(RealState)) + 1) * w, h);
                TBitmap tmpImage;
                TBitmap tmpMask;
                switch (State)
                {
                    case Borland.Vcl.TButtonState.bsUp:
                    case Borland.Vcl.TButtonState.bsDown:
                    case Borland.Vcl.TButtonState.bsExclusive:
                        {
                            Glyph.Canvas.CopyRect(R, this.FOriginal.Canvas, SrcRect);
                            // In fixed transparency mode the stored FTransparentColor is the mask
                            // key; otherwise clDefault is passed, letting the list decide the mask
                            // colour.
                            if (this.FOriginal.TransparentMode == Borland.Vcl.TTransparentMode.tmFixed)
                            {
                                this.FIndexs[((int)(State))] = this.FGlyphList.AddMasked(Glyph, this.FTransparentColor);
                            }
                            else
                            {
                                this.FIndexs[((int)(State))] = this.FGlyphList.AddMasked(Glyph, Borland.Vcl.Units.Graphics.clDefault);
                            }
                        }
                    break;
                    
                    // The disabled image is built through a monochrome mask and never copied
                    // directly. tmpImage is a device-dependent copy of the whole strip, and it is
                    // the source for the mask.
                    case Borland.Vcl.TButtonState.bsDisabled:
                        {
                            tmpMask = null;
                            tmpImage = null;
                            try
                            {
                                tmpMask = new TBitmap();
                                tmpImage = new TBitmap();
                                tmpImage.Assign(this.FOriginal);
                                tmpImage.HandleType = Borland.Vcl.TBitmapHandleType.bmDDB;
                                // With a dedicated disabled frame, that frame is copied first.
                                // Three passes then follow, each keyed on a different source
                                // colour. Each pass sets tmpImage's brush, copies the frame into
                                // the monochrome mask, and blits the mask onto the glyph with the
                                // glyph brush set to highlight, then shadow, then button face. The
                                // text and background colours are set again before each BitBlt
                                // because each pass repeats the same mask operation.
                                if (((int)(this.NumGlyphs)) > 1)
                                {
                                    uint DC;
                                    TCanvas C = Glyph.Canvas;
                                    C.CopyRect(R, tmpImage.Canvas, SrcRect);
                                    tmpMask.Monochrome = true;
                                    tmpMask.Width = w;
                                    tmpMask.Height = h;
                                    tmpImage.Canvas.Brush.Color = ((Borland.Vcl.TColor)(16777215));
                                    tmpMask.Canvas.CopyRect(R, tmpImage.Canvas, SrcRect);
                                    C.Brush.Color = unchecked((Borland.Vcl.TColor)(-16777196 /* TColor.clBtnHighlight */));
                                    DC = C.Handle;
                                    Borland.Vcl.Units.Windows.SetTextColor(DC, 0u);
                                    Borland.Vcl.Units.Windows.SetBkColor(DC, 16777215u);
                                    Borland.Vcl.Units.Windows.BitBlt(DC, 0, 0, w, h, tmpMask.Canvas.Handle, 0, 0, 14812998u);
                                    tmpImage.Canvas.Brush.Color = ((Borland.Vcl.TColor)(8421504));
                                    tmpMask.Canvas.CopyRect(R, tmpImage.Canvas, SrcRect);
                                    C.Brush.Color = Borland.Vcl.Units.Graphics.clBtnShadow;
                                    DC = C.Handle;
                                    Borland.Vcl.Units.Windows.SetTextColor(DC, 0u);
                                    Borland.Vcl.Units.Windows.SetBkColor(DC, 16777215u);
                                    Borland.Vcl.Units.Windows.BitBlt(DC, 0, 0, w, h, tmpMask.Canvas.Handle, 0, 0, 14812998u);
                                    // The last pass keys on the transparent colour, converted to
                                    // RGB, and uses the button-face brush. Areas of that colour
                                    // therefore end up as plain face colour in the disabled image.
                                    tmpImage.Canvas.Brush.Color = ((Borland.Vcl.TColor)(Borland.Vcl.Units.Graphics.ColorToRGB(this.FTransparentColor)));
                                    tmpMask.Canvas.CopyRect(R, tmpImage.Canvas, SrcRect);
                                    C.Brush.Color = Borland.Vcl.Units.Graphics.clBtnFace;
                                    DC = C.Handle;
                                    Borland.Vcl.Units.Windows.SetTextColor(DC, 0u);
                                    Borland.Vcl.Units.Windows.SetBkColor(DC, 16777215u);
                                    Borland.Vcl.Units.Windows.BitBlt(DC, 0, 0, w, h, tmpMask.Canvas.Handle, 0, 0, 14812998u);
                                }
                                else
                                {
                                    // With a single frame, a mask is made from the whole strip and
                                    // cut to w. An already monochrome bitmap is first switched to
                                    // colour with white font and brush, and then converted back.
                                    tmpMask.Assign(this.FOriginal);
                                    tmpMask.HandleType = Borland.Vcl.TBitmapHandleType.bmDDB;
                                    tmpMask.Canvas.Brush.Color = 0;
                                    tmpMask.Width = w;
                                    if (tmpMask.Monochrome)
                                    {
                                        tmpMask.Canvas.Font.Color = ((Borland.Vcl.TColor)(16777215));
                                        tmpMask.Monochrome = false;
                                        tmpMask.Canvas.Brush.Color = ((Borland.Vcl.TColor)(16777215));
                                    }
                                    tmpMask.Monochrome = true;
                                    TCanvas C = Glyph.Canvas;
                                    C.Brush.Color = Borland.Vcl.Units.Graphics.clBtnFace;
                                    // The glyph is cleared to face colour. The mask is then drawn
                                    // twice: in highlight offset by one pixel right and down, then
                                    // in shadow at the origin, giving an embossed look.
                                    C.FillRect(R);
                                    C.Brush.Color = unchecked((Borland.Vcl.TColor)(-16777196 /* TColor.clBtnHighlight */));
                                    Borland.Vcl.Units.Windows.SetTextColor(C.Handle, 0u);
                                    Borland.Vcl.Units.Windows.SetBkColor(C.Handle, 16777215u);
                                    Borland.Vcl.Units.Windows.BitBlt(C.Handle, 1, 1, w, h, tmpMask.Canvas.Handle, 0, 0, 14812998u);
                                    C.Brush.Color = Borland.Vcl.Units.Graphics.clBtnShadow;
                                    Borland.Vcl.Units.Windows.SetTextColor(C.Handle, 0u);
                                    Borland.Vcl.Units.Windows.SetBkColor(C.Handle, 16777215u);
                                    Borland.Vcl.Units.Windows.BitBlt(C.Handle, 0, 0, w, h, tmpMask.Canvas.Handle, 0, 0, 14812998u);
                                }
                            }
                            finally
                            {
                                // Both temporaries are released whether or not the drawing above
                                // throws. They are set to null before the try so the finally never
                                // sees an unassigned variable.
                                tmpImage.Free();
                                tmpMask.Free();
                            }
                            // The disabled image always uses clDefault as its mask key, because
                            // its pixels were already recoloured above.
                            this.FIndexs[((int)(State))] = this.FGlyphList.AddMasked(Glyph, Borland.Vcl.Units.Graphics.clDefault);
                        }
                    break;
                }
            }
            finally
            {
                Glyph.Free();
            }
            Result = this.FIndexs[((int)(State))];
            // Once the state image sits in the list, the source bitmap is made dormant.
            this.FOriginal.Dormant();
        }
        return Result;
    }
    
    /// <summary>
    /// Draws nothing unless the bitmap has both width and height. Calling CreateButtonGlyph first
    /// ensures the state's image exists, and that FGlyphList is set, before its handle is used.
    /// </summary>
    internal void DrawButtonGlyph(TCanvas Canvas, Borland.Vcl.TPoint GlyphPos, Borland.Vcl.TButtonState State, bool Transparent)
    {
        if ((this.FOriginal != null) && ((this.FOriginal.Width != 0) && (this.FOriginal.Height != 0)))
        {
            int Index = this.CreateButtonGlyph(State);
            // With themes on, drawing goes through the theme services into a one-frame rectangle
            // at GlyphPos. Disabled maps to the disabled push-button part, down and exclusive map
            // to pressed, and the rest map to normal.
            if (Borland.Vcl.Units.Themes.ThemeServices().ThemesEnabled)
            {
                Borland.Vcl.TRect R = default(TRect);
                R.Left = GlyphPos.X;
                R.Top = GlyphPos.Y;
                R.Right = R.Left + (this.FOriginal.Width / ((int)(this.FNumGlyphs)));
                R.Bottom = R.Top + this.FOriginal.Height;
                Borland.Vcl.TThemedButton ThemedButton;
                switch (State)
                {
                    case Borland.Vcl.TButtonState.bsDisabled:
                        {
                            ThemedButton = Borland.Vcl.TThemedButton.tbPushButtonDisabled;
                        }
                    break;
                    
                    case Borland.Vcl.TButtonState.bsDown:
                    case Borland.Vcl.TButtonState.bsExclusive:
                        {
                            ThemedButton = Borland.Vcl.TThemedButton.tbPushButtonPressed;
                        }
                    break;
                    
                    default:
                        {
                            ThemedButton = Borland.Vcl.TThemedButton.tbPushButtonNormal;
                        }
                    break;
                }
                TThemedElementDetails ElementDetails = Borland.Vcl.Units.Themes.ThemeServices().GetElementDetails(ThemedButton);
                Borland.Vcl.Units.Themes.ThemeServices().DrawIcon(Canvas.Handle, ElementDetails, R, this.FGlyphList.Handle, Index);
            }
            else
            if (Transparent || (State == Borland.Vcl.TButtonState.bsExclusive))
            {
                Borland.Vcl.Units.CommCtrl.ImageList_DrawEx(this.FGlyphList.Handle, Index, Canvas.Handle, GlyphPos.X, GlyphPos.Y, 0, 0, (uint)Borland.Vcl.Units.Graphics.clNone, (uint)Borland.Vcl.Units.Graphics.clNone, 1);
            }
            else
            {
                Borland.Vcl.Units.CommCtrl.ImageList_DrawEx(this.FGlyphList.Handle, Index, Canvas.Handle, GlyphPos.X, GlyphPos.Y, 0, 0, ((uint)(Borland.Vcl.Units.Graphics.ColorToRGB(Borland.Vcl.Units.Graphics.clBtnFace))), (uint)Borland.Vcl.Units.Graphics.clNone, 0);
            }
        }
    }
    
    /// <summary>
    /// The caption is drawn with a clear brush so the button background shows through. A disabled
    /// caption is drawn twice, in highlight shifted one pixel right and down and then in shadow at
    /// the original place, giving an embossed look. A null caption is passed with length 0.
    /// </summary>
    internal void DrawButtonText(TCanvas Canvas, string Caption, Borland.Vcl.TRect TextBounds, Borland.Vcl.TButtonState State, int BiDiFlags)
    {
        Canvas.Brush.Style = Borland.Vcl.TBrushStyle.bsClear;
        if (State == Borland.Vcl.TButtonState.bsDisabled)
        {
            Borland.Vcl.Units.Types.OffsetRect(ref TextBounds, 1, 1);
            Canvas.Font.Color = unchecked((Borland.Vcl.TColor)(-16777196 /* TColor.clBtnHighlight */));
            Borland.Vcl.Units.Windows.DrawText(Canvas.Handle, Caption, (Caption != null) ? Caption.Length : 0, ref TextBounds, (uint)(5 | BiDiFlags));
            Borland.Vcl.Units.Types.OffsetRect(ref TextBounds, -1, -1);
            Canvas.Font.Color = Borland.Vcl.Units.Graphics.clBtnShadow;
            Borland.Vcl.Units.Windows.DrawText(Canvas.Handle, Caption, (Caption != null) ? Caption.Length : 0, ref TextBounds, (uint)(5 | BiDiFlags));
        }
        else
        {
            Borland.Vcl.Units.Windows.DrawText(Canvas.Handle, Caption, (Caption != null) ? Caption.Length : 0, ref TextBounds, (uint)(5 | BiDiFlags));
        }
    }
    
    /// <summary>
    /// Computes where the glyph and caption go. GlyphPos is returned as a point and TextBounds as
    /// the caption rectangle, both in canvas coordinates. Margin is the gap from the edge on the
    /// glyph side, and -1 means centre the group. Spacing is the gap between glyph and text, and a
    /// negative value means derive it.
    /// </summary>
    internal void CalcButtonLayout(TCanvas Canvas, Borland.Vcl.TRect Client, Borland.Vcl.TPoint Offset, string Caption, Borland.Vcl.TButtonLayout Layout, int Margin, int Spacing, ref Borland.Vcl.TPoint GlyphPos, ref Borland.Vcl.TRect TextBounds, int BiDiFlags)
    {
        // With the right-to-left flag set, the left and right layouts are swapped so the glyph
        // mirrors with the text. Top and bottom layouts are unchanged.
        if ((BiDiFlags & 2 /* bidi */) == 2)
        {
            if (Layout == Borland.Vcl.TButtonLayout.blGlyphLeft)
            {
                Layout = Borland.Vcl.TButtonLayout.blGlyphRight;
            }
            else
            if (Layout == Borland.Vcl.TButtonLayout.blGlyphRight)
            {
                Layout = Borland.Vcl.TButtonLayout.blGlyphLeft;
            }
        }
        TPoint TextPos = default(TPoint);
        TPoint ClientSize = Borland.Vcl.Units.Types.Point(Client.Right - Client.Left, Client.Bottom - Client.Top);
        TPoint GlyphSize;
        if (this.FOriginal != null)
        {
            // The glyph size is one frame of the strip, not the whole bitmap.
            GlyphSize = Borland.Vcl.Units.Types.Point(this.FOriginal.Width / ((int)(this.FNumGlyphs)), this.FOriginal.Height);
        }
        else
        {
            GlyphSize = Borland.Vcl.Units.Types.Point(0, 0);
        }
        TPoint TextSize;
        if (!string.IsNullOrEmpty(Caption))
        {
            // The caption is measured with DT_CALCRECT in a rectangle as wide as the client and
            // zero high. That call returns the wrapped extent in TextBounds without drawing.
            TextBounds = Borland.Vcl.Units.Types.Rect(0, 0, Client.Right - Client.Left, 0);
            Borland.Vcl.Units.Windows.DrawText(Canvas.Handle, Caption, (Caption != null) ? Caption.Length : 0, ref TextBounds, (uint)(Borland.Vcl.Units.Windows.DT_CALCRECT | BiDiFlags));
            TextSize = Borland.Vcl.Units.Types.Point(TextBounds.Right - TextBounds.Left, TextBounds.Bottom - TextBounds.Top);
        }
        else
        {
            TextBounds = Borland.Vcl.Units.Types.EmptyRect;
            TextSize = Borland.Vcl.Units.Types.Point(0, 0);
        }
        // The axis across the layout is centred, rounding up. Example: client height 25 and glyph
        // height 16 give GlyphPos.Y = (25 - 16 + 1) / 2 = 5.
        switch (Layout)
        {
            case Borland.Vcl.TButtonLayout.blGlyphLeft:
            case Borland.Vcl.TButtonLayout.blGlyphRight:
                {
                    GlyphPos.Y = (ClientSize.Y - GlyphSize.Y + 1) / 2;
                    TextPos.Y = (ClientSize.Y - TextSize.Y + 1) / 2;
                }
            break;
            
            default:
                {
                    GlyphPos.X = (ClientSize.X - GlyphSize.X + 1) / 2;
                    TextPos.X = (ClientSize.X - TextSize.X + 1) / 2;
                }
            break;
        }
        // A gap is only meaningful between two items, so spacing is dropped when either the glyph
        // or the text has zero width.
        if (TextSize.X == 0 || GlyphSize.X == 0)
        {
            Spacing = 0;
        }
        TPoint TotalSize;
        if (Margin == (-1))
        {
            // Automatic margin and automatic spacing split the free space into three equal parts.
            // Example: client width 100, glyph 16 and text 44 give a total of 60, so margin and
            // spacing are both (100 - 60) / 3 = 13.
            if (Spacing < 0)
            {
                TotalSize = Borland.Vcl.Units.Types.Point(GlyphSize.X + TextSize.X, GlyphSize.Y + TextSize.Y);
                switch (Layout)
                {
                    case Borland.Vcl.TButtonLayout.blGlyphLeft:
                    case Borland.Vcl.TButtonLayout.blGlyphRight:
                        {
                            Margin = (ClientSize.X - TotalSize.X) / 3;
                        }
                    break;
                    
                    default:
                        {
                            Margin = (ClientSize.Y - TotalSize.Y) / 3;
                        }
                    break;
                }
                Spacing = Margin;
            }
            else
            {
                // Automatic margin with fixed spacing centres the whole group. Example: width 100,
                // glyph 16, spacing 4 and text 44 give a total of 64, so Margin = (100 - 64 + 1) /
                // 2 = 18.
                TotalSize = Borland.Vcl.Units.Types.Point(GlyphSize.X + Spacing + TextSize.X, GlyphSize.Y + Spacing + TextSize.Y);
                switch (Layout)
                {
                    case Borland.Vcl.TButtonLayout.blGlyphLeft:
                    case Borland.Vcl.TButtonLayout.blGlyphRight:
                        {
                            Margin = (ClientSize.X - TotalSize.X + 1) / 2;
                        }
                    break;
                    
                    default:
                        {
                            Margin = (ClientSize.Y - TotalSize.Y + 1) / 2;
                        }
                    break;
                }
            }
        }
        else
        if (Spacing < 0)
        {
            // Fixed margin with automatic spacing centres the text in the room left after the
            // margin and glyph. Example: width 100, margin 4, glyph 16 and text 44 give 80
            // remaining, so Spacing = (80 - 44) / 2 = 18.
            TotalSize = Borland.Vcl.Units.Types.Point(ClientSize.X - (Margin + GlyphSize.X), ClientSize.Y - (Margin + GlyphSize.Y));
            switch (Layout)
            {
                case Borland.Vcl.TButtonLayout.blGlyphLeft:
                case Borland.Vcl.TButtonLayout.blGlyphRight:
                    {
                        Spacing = (TotalSize.X - TextSize.X) / 2;
                    }
                break;
                
                default:
                    {
                        Spacing = (TotalSize.Y - TextSize.Y) / 2;
                    }
                break;
            }
        }
        // Positions along the layout axis are measured from the glyph's edge. Right and bottom
        // layouts measure from the far side, and the text is placed before the glyph.
        switch (Layout)
        {
            case Borland.Vcl.TButtonLayout.blGlyphLeft:
                {
                    GlyphPos.X = Margin;
                    TextPos.X = GlyphPos.X + GlyphSize.X + Spacing;
                }
            break;
            
            case Borland.Vcl.TButtonLayout.blGlyphRight:
                {
                    GlyphPos.X = ClientSize.X - Margin - GlyphSize.X;
                    TextPos.X = GlyphPos.X - Spacing - TextSize.X;
                }
            break;
            
            case Borland.Vcl.TButtonLayout.blGlyphTop:
                {
                    GlyphPos.Y = Margin;
                    TextPos.Y = GlyphPos.Y + GlyphSize.Y + Spacing;
                }
            break;
            
            case Borland.Vcl.TButtonLayout.blGlyphBottom:
                {
                    GlyphPos.Y = ClientSize.Y - Margin - GlyphSize.Y;
                    TextPos.Y = GlyphPos.Y - Spacing - TextSize.Y;
                }
            break;
        }
        // The results so far are relative to the client rectangle. They are now moved to canvas
        // coordinates, and the glyph also gets Offset, for example a pressed-state shift.
        GlyphPos.X = GlyphPos.X + (Client.Left + Offset.X);
        GlyphPos.Y = GlyphPos.Y + (Client.Top + Offset.Y);
        // With themes on, the text rectangle gets no Offset, so only the glyph is shifted. Without
        // themes, the text moves with the glyph.
        if (Borland.Vcl.Units.Themes.ThemeServices().ThemesEnabled)
        {
            Borland.Vcl.Units.Types.OffsetRect(ref TextBounds, TextPos.X + Client.Left, TextPos.Y + Client.Top);
        }
        else
        {
            Borland.Vcl.Units.Types.OffsetRect(ref TextBounds, TextPos.X + Client.Left + Offset.X, TextPos.Y + Client.Top + Offset.Y);
        }
    }
    
    /// <summary>
    /// Runs its body once; Disposed_ blocks repeat calls. It releases the bitmap and returns this
    /// instance's list to the cache. If the cache is then empty, the shared cache is freed and
    /// cleared, and the constructor or CreateButtonGlyph will create a new one when needed.
    /// </summary>
    public virtual void Dispose()
    {
        if (!this.Disposed_)
        {
            this.FOriginal.Free();
            this.Invalidate();
            if ((BtnGlyph.GlyphCache != null) && BtnGlyph.GlyphCache.Empty())
            {
                BtnGlyph.GlyphCache.Free();
                BtnGlyph.GlyphCache = null;
            }
            this.Disposed_ = true;
        }
    }
    
    /// <summary>
    /// Returns the final caption rectangle, which callers can use to place focus marks. Layout must
    /// run first because both drawing steps use its GlyphPos and text rectangle.
    /// </summary>
    public Borland.Vcl.TRect Draw(TCanvas Canvas, Borland.Vcl.TRect Client, Borland.Vcl.TPoint Offset, string Caption, Borland.Vcl.TButtonLayout Layout, int Margin, int Spacing, Borland.Vcl.TButtonState State, bool Transparent, int BiDiFlags)
    {
        Borland.Vcl.TRect Result = default(Borland.Vcl.TRect);
        TPoint GlyphPos = default(TPoint);
        this.CalcButtonLayout(Canvas, Client, Offset, Caption, Layout, Margin, Spacing, ref GlyphPos, ref Result, BiDiFlags);
        this.DrawButtonGlyph(Canvas, GlyphPos, State, Transparent);
        this.DrawButtonText(Canvas, Caption, Result, State, BiDiFlags);
        return Result;
    }
    
    void IDisposable.Dispose()
    {
        this.Dispose();
    }
    /// <summary>
    /// Setting Glyph copies the bitmap into FOriginal through SetGlyph, so later changes to the
    /// caller's bitmap do not reach this instance. Reading it returns the internal bitmap itself.
    /// </summary>
    [Browsable(false)] public Borland.Vcl.TBitmap Glyph
    {
        get
        {
            TBitmap Result = default(TBitmap);
            Result = this.FOriginal;
            return Result;
        }
        set
        {
            this.SetGlyph(value);
        }
    }
    
    /// <summary>
    /// Setting NumGlyphs goes through SetNumGlyphs, so values of zero or equal to the current count
    /// are ignored.
    /// </summary>
    [Browsable(false)] public Borland.Vcl.TNumGlyphs NumGlyphs
    {
        get
        {
            Borland.Vcl.TNumGlyphs Result = default(Borland.Vcl.TNumGlyphs);
            Result = this.FNumGlyphs;
            return Result;
        }
        set
        {
            this.SetNumGlyphs(value);
        }
    }
    
    /// <summary>
    /// The handler accessors are synchronized on this instance. OnChange holds a single handler and
    /// no list.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public Borland.Vcl.TNotifyEvent get_OnChange()
    {
        Borland.Vcl.TNotifyEvent Result = default(Borland.Vcl.TNotifyEvent);
        Result = this.FOnChange;
        return Result;
    }
    
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void set_OnChange(Borland.Vcl.TNotifyEvent Value)
    {
        this.FOnChange = Value;
    }
    
    [Browsable(false)]
    public event Borland.Vcl.TNotifyEvent OnChange
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        add
        {
            this.set_OnChange(value);
        }
        [MethodImpl(MethodImplOptions.Synchronized)]
        remove
        {
            if (((object)this.get_OnChange()) == ((object)value))
            {
                this.set_OnChange(null);
            }
        }
    }
    /// <summary>
    /// The object-model members below all forward to TObjectHelper with this instance or its class
    /// reference.
    /// </summary>
    public void Free()
    {
        TObjectHelper.Free(this);
    }
    
    [return: TAliasType(typeof(ClassRef))]
    public ClassRef ClassType()
    {
        return TObjectHelper.ClassType(this);
    }
    
    [TMethod(4u)]
    public static string ClassName(TButtonGlyph.ButtonGlyphClass Self)
    {
        return TObjectHelper.ClassName(Self);
    }
    
    [TMethod(4u)]
    public static bool ClassNameIs(TButtonGlyph.ButtonGlyphClass Self, string Name)
    {
        return TObjectHelper.ClassNameIs(Self, Name);
    }
    
    [TMethod(4u)]
    [return: TAliasType(typeof(ClassRef))]
    public static ClassRef ClassParent(TButtonGlyph.ButtonGlyphClass Self)
    {
        return TObjectHelper.ClassParent(Self);
    }
    
    [TMethod(4u)]
    public static System.Type ClassInfo(TButtonGlyph.ButtonGlyphClass Self)
    {
        return TObjectHelper.ClassInfo(Self);
    }
    
    [TMethod(4u)]
    public static bool InheritsFrom(TButtonGlyph.ButtonGlyphClass Self, ClassRef AClass)
    {
        return TObjectHelper.InheritsFrom(Self, AClass);
    }
    
    [TMethod(4u)]
    public static System.Reflection.MemberInfo MethodAddress(TButtonGlyph.ButtonGlyphClass Self, string AName)
    {
        return TObjectHelper.MethodAddress(Self, AName);
    }
    
    [TMethod(4u)]
    public static string MethodName(TButtonGlyph.ButtonGlyphClass Self, System.Reflection.MemberInfo ACode)
    {
        return TObjectHelper.MethodName(Self, ACode);
    }
    
    public object FieldAddress(string AName)
    {
        return TObjectHelper.FieldAddress(this, AName);
    }
    
    public void Dispatch(ref object Message)
    {
        TObjectHelper.Dispatch(this, ref Message);
    }
    
    /// <summary>
    /// Forces the BtnGlyph class initializer to run before this type is used, so its static
    /// members, including GlyphCache, are initialized before any constructor reads them.
    /// </summary>
    static TButtonGlyph()
    {
        System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(BtnGlyph).TypeHandle);
    }
    
    /// <summary>
    /// Holds the source strip of NumGlyphs equal-width frames laid side by side.
    /// </summary>
    internal TBitmap FOriginal;
    
    /// <summary>
    /// Image list borrowed from the shared cache for the current frame size. It is null until the
    /// first image is built and after each Invalidate.
    /// </summary>
    internal TGlyphList FGlyphList;
    
    /// <summary>
    /// One slot per button state, indexed by the state's ordinal, each holding an index into
    /// FGlyphList or -1 when that state's image is not built.
    /// </summary>
    internal int[] FIndexs;
    
    /// <summary>
    /// The mask key used in fixed transparency mode and for the face-colour pass of the disabled
    /// image.
    /// </summary>
    internal Borland.Vcl.TColor FTransparentColor;
    
    /// <summary>
    /// The number of frames in FOriginal; it divides the bitmap width to give the frame width.
    /// </summary>
    internal Borland.Vcl.TNumGlyphs FNumGlyphs;
    
    internal Borland.Vcl.TNotifyEvent FOnChange;
    
    protected internal bool Disposed_;
}
}
