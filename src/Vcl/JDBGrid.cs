/*
 * Holds the shared support code for a data-aware grid: cell-text drawing, grid error raising,
 * removal of queued messages, and a test of whether a field can be edited. It also registers the
 * grid, its columns editor, its column property editors and its property categories with the
 * designer, and declares a few small enums and structs. WriteText draws straight onto the target
 * canvas when the device can show the brush colour exactly; otherwise it renders through one
 * shared off-screen bitmap. That bitmap is counted by UsesBitmap and ReleaseBitmap, which must be
 * called in pairs, and UsesBitmap must have run before WriteText takes the bitmap path.
 */
using System;
using Borland.Vcl;
using Borland.Vcl.Design;
using Borland.Vcl.Design.Units;
using Borland.Delphi.Units;
using System.Runtime.InteropServices;
using System.ComponentModel;
using Borland.Vcl.Units;
using Borland.Delphi;

namespace TorveLix.Vcl
{
/// <summary>
/// Vertical placement of cell text for WriteText: tavTop adds no flag, tavBottom adds its own flag,
/// and tavCenter falls to the default branch in both switches.
/// </summary>
public enum TAlignmentV : byte
{ 
   tavTop, 
   tavCenter, 
   tavBottom 
} ;
/// <summary>
/// How a column joins a neighbouring cell: not at all (btNone), the cell above (btUp) or the
/// cell to its left (btLeft).
/// </summary>
public enum TBindType : byte
{ 
   btNone, 
   btUp, 
   btLeft 
} ;

/// <summary>
/// Each member is a single distinct bit, so any set of field types fits in one 64-bit mask; members
/// from ftVariant upward exceed 32 bits, which is why the base type is ulong.
/// </summary>
[System.FlagsAttribute]
internal enum FieldTypeFlags : ulong
{
    ftUnknown = 1,
    ftString = 2,
    ftSmallint = 4,
    ftInteger = 8,
    ftWord = 0x10,
    ftBoolean = 0x20,
    ftFloat = 0x40,
    ftCurrency = 0x80,
    ftBCD = 0x100,
    ftDate = 0x200,
    ftTime = 0x400,
    ftDateTime = 0x800,
    ftBytes = 0x1000,
    ftVarBytes = 0x2000,
    ftAutoInc = 0x4000,
    ftBlob = 0x8000,
    ftMemo = 0x10000,
    ftGraphic = 0x20000,
    ftFmtMemo = 0x40000,
    ftParadoxOle = 0x80000,
    ftDBaseOle = 0x100000,
    ftTypedBinary = 0x200000,
    ftCursor = 0x400000,
    ftFixedChar = 0x800000,
    ftWideString = 0x1000000,
    ftLargeint = 0x2000000,
    ftADT = 0x4000000,
    ftArray = 0x8000000,
    ftReference = 0x10000000,
    ftDataSet = 0x20000000,
    ftOraBlob = 0x40000000,
    ftOraClob = 0x80000000,
    ftVariant = 0x100000000,
    ftInterface = 0x200000000,
    ftIDispatch = 0x400000000,
    ftGuid = 0x800000000,
    ftTimeStamp = 0x1000000000,
    ftFMTBcd = 0x2000000000,
    ftFixedWideChar = 0x4000000000,
    ftWideMemo = 0x8000000000,
    ftOraTimeStamp = 0x10000000000,
    ftOraInterval = 0x20000000000,
}

}

namespace TorveLix.Vcl.Units
{

    /// <summary>
    /// Static helpers shared by the grid code: the drawing bitmap and its use count, text output,
    /// error raising and field checks.
    /// </summary>
    public sealed class JDBGrid 
    {
      /// <summary>
      /// The subset of TJColumnValues that belongs to the column title, so title values can be
      /// tested or cleared as one mask.
      /// </summary>
      public const TJColumnValues ColumnTitleValues = 
    (((TJColumnValues.cvTitleColor | TJColumnValues.cvTitleCaption) | TJColumnValues.cvTitleAlignment) 
    | TJColumnValues.cvTitleFont);
    public const ushort CM_DEFERLAYOUT = 1124;
    public const byte IndicatorWidth = 11;
    
     /// <summary>
     /// Shared off-screen bitmap used only by the fallback branch of WriteText; it is created by
     /// the first UsesBitmap and freed by the ReleaseBitmap that brings UserCount back to zero.
     /// </summary>
     internal static TBitmap DrawBitmap;
    
      /// <summary>
      /// Number of UsesBitmap calls not yet matched by ReleaseBitmap.
      /// </summary>
      internal static int UserCount;
    
      /// <summary>
      /// Indexed by (int)Alignment in WriteText's bitmap branch, so the order of entries must
      /// follow the order of TAlignment's members.
      /// </summary>
      internal static readonly int[] AlignFlags = new int[]{2128, 2130, 
    2129};
    
      /// <summary>
      /// Indexed 0 or 1 by ARightToLeft and OR'ed into the DrawText flags of the bitmap branch;
      /// entry 0 adds nothing.
      /// </summary>
      internal static readonly int[] RTL = new int[]{0, 131072};
    
        /// <summary>
        /// Adds the grid's factory to the "Data Controls" palette page.
        /// </summary>
        public static void Register()
        {
             Classes.RegisterComponents("Data Controls", new ClassRef[] {
                 TJDBGrid.TJDBGridFactory.Instance});
        }
        /// <summary>
        /// Passes id through unchanged as the exception message, so a call never returns normally.
        /// </summary>
        internal static void InvalidOp(
             [In] string id)
        {
            RaiseGridError(id);
        }
        
        internal static void RaiseGridError(
         [In] string S)
        {
            // Throws on every call; callers rely on control not continuing past it.
            throw new EInvalidGridOperation(S);
        }
        
        
         /// <summary>
         /// Removes one pending message of type Msg from Wnd's queue. If the removed message is
         /// WM_QUIT, it is posted again so the application's quit request
         /// is not lost.
         /// </summary>
         internal static void KillMessage([HWND] uint Wnd, int Msg)
        {
             tagMSG RemovedMsg = default(tagMSG);
            RemovedMsg.message = 0;
            // Using Msg as both filter bounds limits the peek to that one message type, and
            // PM_REMOVE takes at most the first match off the queue; if nothing matches, the &&
            // stops before the WM_QUIT test.
            if (((Windows.PeekMessage(out RemovedMsg, Wnd, (uint)(Msg), 
            (uint)(Msg), Windows.PM_REMOVE) != (LongBool)0) && 
            (RemovedMsg.message == Messages.WM_QUIT)))
            {
                // Reposts the quit request with the exit code carried in wParam.
                Windows.PostQuitMessage(RemovedMsg.wParam);
            }
            
        }
        /// <summary>
        /// The first caller creates the bitmap; every caller raises the count, including the first.
        /// </summary>
        internal static void UsesBitmap()
        {
            if ((UserCount == 0))
            {
                DrawBitmap = new TBitmap();
            }
            UserCount = (UserCount + 1);
        }
        /// <summary>
        /// Each call must match an earlier UsesBitmap; only the call that returns the count to zero
        /// frees the bitmap.
        /// </summary>
        internal static void ReleaseBitmap()
        {
            UserCount = (UserCount - 1);
            if ((UserCount == 0))
            {
                DrawBitmap.Free();
            }
        }
        /// <summary>
        /// Fills ARect with the canvas brush, then draws Text inside it, inset by DX and DY, with
        /// the requested horizontal and vertical alignment. Word wrap and vertical alignment apply
        /// only in the direct branch.
        /// </summary>
        internal static void WriteText(
    TCanvas ACanvas,
             TRect ARect,
         int DX,
         int DY,
             [In] string Text,
         TAlignment Alignment,
         TAlignmentV AlignmentV,
          [In] bool AWordrap,
         bool ARightToLeft)
        {
             TCanvas MemCanvas = default(TCanvas);
             TRect TextRect = default(TRect);
             TRect CalcRect = default(TRect);
             int X = default(int);
             uint Color = default(uint);
            
            // ColorToRGB turns system colour values into plain RGB so the comparison with
            // GetNearestColor is meaningful.
            Color = (uint)(Graphics.ColorToRGB(ACanvas.Brush.Color));
            // When the device's nearest colour equals the brush colour, the text is drawn
            // directly; otherwise it goes through the shared bitmap.
            if ((Windows.GetNearestColor(ACanvas.Handle, 
                    Color) == Color))
            {
                // On a right-to-left canvas with left-to-right text, the horizontal alignment is
                // mirrored.
                if ((ACanvas.CanvasOrientation == 
                    TCanvasOrientation.coRightToLeft) && !ARightToLeft)
                {
                    Controls.ChangeBiDiModeAlignment(ref Alignment);
                }
                // The whole cell is filled before it is shrunk, so the margins are painted too; a
                // 0,0,100,20 cell with DX=2 and DY=2 becomes 2,2,98,18 for the text.
                ACanvas.FillRect(ARect);
                Windows.InflateRect(ref ARect, -DX, 
                    -DY);
                uint Flags = 0;
                 uint TextStyle = 2112;
                // Wrapped text may span several lines; otherwise it is kept to one line.
                if (AWordrap)
                {
                    TextStyle = TextStyle | Windows.DT_WORDBREAK;
                }
                else
                {
                    TextStyle = TextStyle | Windows.DT_SINGLELINE;
                }
                switch (Alignment)
                {
                    case TAlignment.taLeftJustify:
                        {
                            TextStyle = TextStyle | 0;
                            break;
                        }
                    case TAlignment.taRightJustify:
                        {
                            TextStyle = TextStyle | 2;
                            break;
                        }
                    default:
                        {
                            TextStyle = TextStyle | 1;
                            break;
                        }
                }
                switch (AlignmentV)
                {
                    case TAlignmentV.tavTop:
                        {
                            TextStyle = TextStyle | 0;
                            break;
                        }
                    case TAlignmentV.tavBottom:
                        {
                            TextStyle = TextStyle | 8;
                            break;
                        }
                    default:
                        {
                            TextStyle = TextStyle | 4;
                            break;
                        }
                }
                // DT_VCENTER and DT_BOTTOM act only on single-line text, so for wrapped text the
                // first DrawText uses DT_CALCRECT to measure without drawing, and Top is then
                // moved by hand.
                if (AWordrap)
                {
                    Flags = TextStyle | Windows.DT_CALCRECT;
                    CalcRect = ARect;
                    Windows.DrawText(ACanvas.Handle, 
                        Text, ((Text == null) ? 0 : Text.Length), 
                        ref CalcRect, Flags);
                    switch (Alignment)
                    {
                        case TAlignment.taRightJustify:
                            {
                                // DT_CALCRECT widens CalcRect only when a word is wider than the
                                // cell; with Right=98 and a measured Right of 110, Left moves 12
                                // pixels left so the right edges line up.
                                ARect.Left = ARect.Left - (CalcRect.Right - ARect.Right);
                                break;
                            }
                        case TAlignment.taLeftJustify:
                            {
                                break;
                            }
                        default:
                            {
                                // DT_CENTER in the style centres each line in the cell.
                                break;
                            }
                    }
                    switch (AlignmentV)
                    {
                        case TAlignmentV.tavTop:
                            {
                                break;
                            }
                        case TAlignmentV.tavBottom:
                            {
                                // CalcRect starts at the same Top as ARect, so the shift is the
                                // gap below the text; with Top=2, Bottom=18 and text 10 high, the
                                // measured Bottom is 12 and Top becomes 2-(12-18)=8.
                                ARect.Top = ARect.Top - (CalcRect.Bottom - 
                                    ARect.Bottom);
                                break;
                            }
                        default:
                            {
                                // Centres the measured block in the cell; with a cell 16 high and
                                // text 10 high, Top=2 becomes 2-(5-8)=5, and text taller than the
                                // cell gives a Top above the cell.
                                ARect.Top = ARect.Top - ((CalcRect.Bottom - 
                                    CalcRect.Top) / 
                                    2 - (ARect.Bottom - ARect.Top) / 
                                    2);
                                break;
                            }
                    }
                }
                // The final draw uses TextStyle without DT_CALCRECT, so the adjusted rectangle is
                // actually painted.
                Windows.DrawText(ACanvas.Handle, Text, ((Text == null) ? 
                    0 : Text.Length), ref ARect, TextStyle);
                // Undoes the inset applied before drawing.
                Windows.InflateRect(ref ARect, DX, 
                    DY);
            }
            else
            {
                // The bitmap canvas is shared by all callers, so it is locked for this whole
                // branch and unlocked in the finally block.
                DrawBitmap.Canvas.Lock();
                try
                {
                    // The bitmap only ever grows, so one bitmap serves cells of every size drawn
                    // so far.
                    DrawBitmap.Width = Borland.Vcl.Units.Math.Max(DrawBitmap.Width, 
                        ARect.Right - ARect.Left);
                    DrawBitmap.Height = Borland.Vcl.Units.Math.Max(DrawBitmap.Height, 
                        ARect.Bottom - ARect.Top);
                    // For a 100x20 cell with DX=2 and DY=2, the text area is 2,2,99,19 inside a
                    // bitmap region of 0,0,100,20.
                    TextRect = Types.Rect(DX,
                        DY, ((ARect.Right - ARect.Left) - 
                        1), ((ARect.Bottom - 
                        ARect.Top) - 1));
                    CalcRect = Types.Rect(0, 0,
                        ARect.Right - ARect.Left, 
                        ARect.Bottom - ARect.Top);
                    MemCanvas = DrawBitmap.Canvas;
                    // The font, font colour and brush are copied from the target canvas so the
                    // rendered cell matches it.
                    MemCanvas.Font = ACanvas.Font;
                    MemCanvas.Font.Color = ACanvas.Font.Color;
                    MemCanvas.Brush = ACanvas.Brush;
                    MemCanvas.Brush.Style = TBrushStyle.bsSolid;
                    MemCanvas.FillRect(CalcRect);
                    Windows.SetBkMode(MemCanvas.Handle, 1);
                    if ((ACanvas.CanvasOrientation == 
                        TCanvasOrientation.coRightToLeft))
                    {
                        // In this branch the alignment is mirrored on any right-to-left canvas,
                        // whatever ARightToLeft says.
                        Controls.ChangeBiDiModeAlignment(ref Alignment);
                    }
                    // Only horizontal alignment and reading order reach DrawText here; AlignmentV
                    // and AWordrap are not used in this branch.
                    Windows.DrawText(MemCanvas.Handle, Text, ((Text == null) ? 
                        0 : Text.Length), ref TextRect, (uint)(AlignFlags[((int)(Alignment))] 
                        | RTL[ARightToLeft ? 1 : 0]));
                    if ((ACanvas.CanvasOrientation == 
                        TCanvasOrientation.coRightToLeft))
                    {
                        // Swapping Left and Right gives CopyRect a negative destination width; a
                        // cell with Left=10 and Right=110 becomes Left=110 and Right=10.
                        X = ARect.Left;
                        ARect.Left = ARect.Right;
                        ARect.Right = X;
                    }
                    ACanvas.CopyRect(ARect, 
                               DrawBitmap.Canvas, CalcRect);
                }
                finally
                {
                    DrawBitmap.Canvas.Unlock();
                }
            }
        }
        
        /// <summary>
        /// A field counts as read-only if it is marked so. A lookup field not marked read-only
        /// counts as read-only unless its DataSet is set and FindField on its KeyFields finds a
        /// field, in which case that field's ReadOnly decides.
        /// </summary>
        internal static bool ReadOnlyField(
         TField Field)
        {
            bool Result = false;
            Result = Field.ReadOnly;
            if ((!Result && (Field.FieldKind == 
                TFieldKind.fkLookup)))
            {
                Result = true;
                if ((Field.DataSet != null))
                {
                     TField RefField = Field.DataSet.FindField(Field.KeyFields);
                    if ((RefField != null))
                    {
                        Result = RefField.ReadOnly;
                    }
                }
            }
            return Result;
        }

    }
}
namespace TorveLix.Vcl.Design.Units
{
    /// <summary>
    /// Design-time registration and helpers for the grid and its columns.
    /// </summary>
    public sealed class JDBGridReg 
    {
        /// <summary>
        /// Builds a selection holding only AComponent and walks its properties, with
        /// PropertyNameEditor.EditProp called back for each one. The editor object is freed in
        /// finally, even if the walk throws, and a trace string is sent to the debugger first.
        /// </summary>
        public static void EditProperty(
             IDesigner ADesigner,
             Component AComponent,
             string PropName)
        {
             IDesignerSelections Components = new TDesignerSelections();
             PropertyNameEditor PropEd = default(PropertyNameEditor);
            Components.Add(AComponent);
            PropEd = new PropertyNameEditor(PropName);
            try
            {
                TTypeKinds Filter = (TTypeKinds)262143;
                Windows.OutputDebugString("EditProperty");
                DesignEditors.GetComponentProperties(Components, 
                    Filter, ADesigner, new TGetPropProc(PropEd.EditProp), null);
            }
            finally
            {
                PropEd.Free();
            }
        }
        
        /// <summary>
        /// FieldName and KeyField share the field-name editor, ListField uses the list-source
        /// editor and EditMask the mask editor; the grid gets its component editor, and the calls
        /// after that only place properties in designer categories. FixedCols and RowsPerRecord are
        /// each placed in two categories.
        /// </summary>
        public static void Register()
        {
            DesignIntf.RegisterPropertyEditor(typeof(string), TJColumn.ColumnClass.Instance, "FieldName", DBGridFieldNameProperty.FieldNamePropertyFactory.Instance);
            DesignIntf.RegisterPropertyEditor(typeof(string), TJColumn.ColumnClass.Instance, "KeyField", DBGridFieldNameProperty.FieldNamePropertyFactory.Instance);
            DesignIntf.RegisterPropertyEditor(typeof(string), TJColumn.ColumnClass.Instance, "ListField", ColumnListSourceProperty.ListSourcePropertyFactory.Instance);
            DesignIntf.RegisterPropertyEditor(typeof(string), TJColumn.ColumnClass.Instance, "EditMask", 
                                Borland.Vcl.Design.TMaskProperty.__nd61b2cc429f35048cdd39bb4.__nb235c1e93c71e7796b98d39c);
            DesignIntf.RegisterComponentEditor(TJDBGrid.TJDBGridFactory.Instance, TJDBGridCompEditor.TJDBGridCompEditorFactory.Instance);
            DesignIntf.RegisterPropertyInCategory("表示", TJCustomDBGrid.GridFactory.Instance, "AlternatingRecordColor");
            DesignIntf.RegisterPropertyInCategory("表示", TJCustomDBGrid.GridFactory.Instance, "AlternatingRecordColorChange");
            DesignIntf.RegisterPropertyInCategory("データベース", TJCustomDBGrid.GridFactory.Instance, "Columns");
            DesignIntf.RegisterPropertyInCategory("レイアウト", TJCustomDBGrid.GridFactory.Instance, "FixedCols");
            DesignIntf.RegisterPropertyInCategory("表示", TJCustomDBGrid.GridFactory.Instance, "FixedCols");
            DesignIntf.RegisterPropertyInCategory("レイアウト", TJCustomDBGrid.GridFactory.Instance, "RowsPerRecord");
            DesignIntf.RegisterPropertyInCategory("表示", TJCustomDBGrid.GridFactory.Instance, "FocusedRecordColor");
            DesignIntf.RegisterPropertyInCategory("表示", TJCustomDBGrid.GridFactory.Instance, "FocusedRecordColorChange");
            DesignIntf.RegisterPropertyInCategory("表示", TJCustomDBGrid.GridFactory.Instance, "RowsPerRecord");
            DesignIntf.RegisterPropertyInCategory("旧式", TJCustomDBGrid.GridFactory.Instance, "BiLineColor");
            DesignIntf.RegisterPropertyInCategory("旧式", TJCustomDBGrid.GridFactory.Instance, "FocusRecordColor");
            DesignIntf.RegisterPropertyInCategory("旧式", TJCustomDBGrid.GridFactory.Instance, "FocusRecordColorChange");
            DesignIntf.RegisterPropertyInCategory("データベース", TJColumn.ColumnClass.Instance, "FieldName");
            DesignIntf.RegisterPropertyInCategory("データベース", TJColumn.ColumnClass.Instance, "KeyField");
            DesignIntf.RegisterPropertyInCategory("データベース", TJColumn.ColumnClass.Instance, "ListField");
            DesignIntf.RegisterPropertyInCategory("データベース", TJColumn.ColumnClass.Instance, "OrderState");
            DesignIntf.RegisterPropertyInCategory("レイアウト", TJColumn.ColumnClass.Instance, "BindColumn");
            DesignIntf.RegisterPropertyInCategory("ローカライズ対象", TJColumn.ColumnClass.Instance, "PickList");
            DesignIntf.RegisterPropertyInCategory("ローカライズ対象", TJColumn.ColumnClass.Instance, "Title");
            DesignIntf.RegisterPropertyInCategory("表示", TJColumn.ColumnClass.Instance, "AlignmentV");
            DesignIntf.RegisterPropertyInCategory("表示", TJColumn.ColumnClass.Instance, "Margin");
            DesignIntf.RegisterPropertyInCategory("表示", TJColumn.ColumnClass.Instance, "Layout");
            DesignIntf.RegisterPropertyInCategory("表示", TJColumn.ColumnClass.Instance, "NumGlyphs");
            DesignIntf.RegisterPropertyInCategory("表示", TJColumn.ColumnClass.Instance, "ShowImages");
            DesignIntf.RegisterPropertyInCategory("表示", TJColumn.ColumnClass.Instance, "ShowMemo");
            DesignIntf.RegisterPropertyInCategory("旧式", TJColumn.ColumnClass.Instance, "ShowMemoText");
        }
        
    }
}
namespace TorveLix.Vcl.Units
{
    /// <summary>
    /// Registers the columns property editor and holds the shared reference to the columns editor.
    /// </summary>
    public sealed class JDBColnEd 
    {
        /// <summary>
        /// Shared columns-editor reference; Finalization sets it back to null.
        /// </summary>
        public static TJDBGridColumnsEditor JDBGridColumnsEditor = null;
        
        public static void Register()
        {
             // An empty property name makes the editor apply to every property of type
             // TJDBGridColumns on the grid class.
             DesignIntf.RegisterPropertyEditor(typeof(TJDBGridColumns),
              TJDBGrid.TJDBGridFactory.Instance, "", 
                    TJDBGridColumnsProperty.ColumnsPropertyFactory.Instance);
        }
        public static void Finalization()
        {
            JDBGridColumnsEditor = null;
        }
        
    }
}
namespace TorveLix.Vcl
{


    /// <summary>
    /// Holds a TShiftState as a struct field; ShiftStateHolder below has the same layout.
    /// </summary>
    internal struct ShiftStateBox
   {
    public TShiftState Shift;
    }

    
    /// <summary>
    /// Pairs a rectangle with a one-byte frame offset.
    /// </summary>
    internal struct FrameRectOffset
   {
    public TRect ARect;
    public byte FrameOffs;
    }

    
    /// <summary>
    /// Pairs a rectangle with the column it belongs to.
    /// </summary>
    internal struct ColumnRectInfo
   {
    public TRect ARect;
    public TJColumn Column;
    }

    
    internal struct ShiftStateHolder
   {
    public TShiftState Shift;
    }

}
