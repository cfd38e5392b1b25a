/*
 * Holds the per-column settings of a data-bound grid and resolves each one either to an explicitly
 * assigned value or to a default taken from the owning grid or the bound field. The
 * FAssignedValues bit set decides this: setters mark a bit, getters check it, and the IsXxxStored
 * predicates persist a value only when its bit is set and it differs from the current default. The
 * bound field is looked up lazily from FieldName through the grid's data link and cached. Fields
 * of nested types (ADT or array) form a parent/child chain of columns, which drives visibility,
 * showing state, depth and index moves.
 */
namespace TorveLix.Vcl {
    using Borland.Delphi;
    using Borland.Vcl;
    using Borland.Vcl.Units;
    using System;
    using System.ComponentModel;
    using System.Reflection;
    using System.Runtime;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    
    
    [Borland.Delphi.TUnitNameAttribute("TorveLix.Vcl.JDBGrid")]
    public partial class TJColumn : Borland.Vcl.TCollectionItem {
        
        internal Borland.Vcl.TAlignment FAlignment;

        internal TAlignmentV FAlignmentV;

        /// <summary>
        /// Bit set of TJColumnValues flags; a set bit means the matching property was explicitly
        /// assigned and its F-field is authoritative, a clear bit means the getter falls back to a
        /// default.
        /// </summary>
        internal TJColumnValues FAssignedValues;

        internal TBindType FBindColumn;

        internal string FButtonCaption;

        internal TJButtonState FButtonState;

        internal TJColumnButtonStyle FButtonStyle;

        internal Borland.Vcl.TColor FColor;

        internal uint FDropDownRows;

        internal uint FDropDownWidth;

        internal string FEditMask;

        internal bool FExpanded;

        /// <summary>
        /// Cached bound field, resolved on demand by GetField from FFieldName and kept registered
        /// for free notification with the grid while set.
        /// </summary>
        internal Borland.Vcl.TField FField;

        internal string FFieldName;

        internal Borland.Vcl.TFont FFont;

        /// <summary>
        /// Held as object but always used through a TButtonGlyph cast; the Glyph and NumGlyphs
        /// accessors read and write through it.
        /// </summary>
        internal object FGlyph;

        internal Borland.Vcl.TImeMode FImeMode;

        internal string FImeName;

        /// <summary>
        /// Optional handler that Invalidated calls before raising Changed.
        /// </summary>
        internal Borland.Vcl.TNotifyEvent FInvalidate;

        internal string FKeyField;

        internal Borland.Vcl.TButtonLayout FLayout;

        internal string FListField;

        internal Borland.Vcl.TDataSource FListSource;

        internal int FMargin;

        internal TOrderState FOrderState;

        internal Borland.Vcl.TStrings FPickList;

        internal Borland.Vcl.TPopupMenu FPopupMenu;

        internal bool FReadonly;

        internal bool FShowImages;

        internal bool FShowMemoText;

        internal int FSpacing;

        /// <summary>
        /// Read through IsStored; when it is false, SetField resets defaults on each field change
        /// and SetIndex reorders dataset fields instead of moving child columns.
        /// </summary>
        internal bool FStored;

        internal bool FTabStop;

        internal bool FTransparent;

        internal bool FVisible;

        internal int FWidth;

        internal bool FWordrap;

        internal Borland.Vcl.TNotifyEvent FOnClick;

        internal TJColumn FDrawColumn;

        internal TJColumn FDrawEndColumn;

        protected internal Borland.Vcl.TButtonState FState;

        /// <summary>
        /// Font change handler: any edit to FFont marks the font as explicitly assigned. The title
        /// then refreshes its own default font and the collection is told this item changed.
        /// GetFont and RefreshDefaultFont detach this handler while copying the default font, so
        /// that sync does not count as an assignment.
        /// </summary>
        internal void FontChanged(object Sender) {
            this.FAssignedValues = this.FAssignedValues | TJColumnValues.cvFont;
            this.Title.RefreshDefaultFont();
            this.Changed(false);
        }

        /// <summary>
        /// Explicit alignment if cvAlignment is set, otherwise DefaultAlignment, which follows the
        /// bound field's alignment or falls back to left-justified.
        /// </summary>
        internal Borland.Vcl.TAlignment GetAlignment() {
            Borland.Vcl.TAlignment Result;
            if (((this.FAssignedValues & TJColumnValues.cvAlignment) 
                        != 0)) {
                Result = this.FAlignment;
            }
            else {
                Result = this.DefaultAlignment();
            }
            return Result;
        }

        /// <summary>
        /// Unlike most properties, the vertical alignment default is the constant tavCenter rather
        /// than a value taken from the grid or field.
        /// </summary>
        internal TAlignmentV GetAlignmentV() {
            TAlignmentV Result;
            if (((this.FAssignedValues & TJColumnValues.cvAlignmentV) 
                        != 0)) {
                Result = this.FAlignmentV;
            }
            else {
                Result = TAlignmentV.tavCenter;
            }
            return Result;
        }

        /// <summary>
        /// Returns btNone unless a bind type was explicitly assigned.
        /// </summary>
        internal TBindType GetBindColumn() {
            TBindType Result;
            if (((this.FAssignedValues & TJColumnValues.cvBindColumn) 
                        != 0)) {
                Result = this.FBindColumn;
            }
            else {
                Result = TBindType.btNone;
            }
            return Result;
        }

        /// <summary>
        /// Unassigned colour tracks the grid's colour through DefaultColor, so changing the grid
        /// colour recolours every column that never set its own.
        /// </summary>
        internal Borland.Vcl.TColor GetColor() {
            Borland.Vcl.TColor Result;
            if (((this.FAssignedValues & TJColumnValues.cvColor) 
                        != 0)) {
                Result = this.FColor;
            }
            else {
                Result = this.DefaultColor();
            }
            return Result;
        }

        /// <summary>
        /// A column can expand only when its field is an ADT or array field, because only those
        /// have child fields shown as nested columns.
        /// </summary>
        internal bool GetExpandable() {
            Borland.Vcl.TField Fld;
            bool Result;
            Fld = this.Field;
            if (((Fld != null) 
                        && ((Fld.DataType == TFieldType.ftADT) 
                            || (Fld.DataType == TFieldType.ftArray)))) {
                Result = true;
            }
            else {
                Result = false;
            }
            return Result;
        }

        /// <summary>
        /// The stored FExpanded flag is ignored when the field is not expandable, so a column bound
        /// to a plain field always reads as not expanded.
        /// </summary>
        internal bool GetExpanded() {
            bool Result;
            if ((!(this.FExpanded 
                        && this.Expandable))) {
                Result = false;
            }
            else {
                Result = true;
            }
            return Result;
        }

        /// <summary>
        /// Lazy lookup: when nothing is cached and a name exists, the field is found by name once
        /// the grid's dataset is active, or earlier if the dataset has persistent fields
        /// (DefaultFields false). Going through SetField also registers free notification and may
        /// reset defaults. If FindField finds nothing, the result stays null and the lookup is
        /// retried on the next access.
        /// </summary>
        internal Borland.Vcl.TField GetField() {
            TJCustomDBGrid CustomDBGrid;
            Borland.Vcl.TDataSet DataSet;
            Borland.Vcl.TField Result;
            if ((this.FField == null)) {
                CustomDBGrid = this.GetGrid();
                if (((!string.IsNullOrEmpty(this.FFieldName)) 
                            && ((CustomDBGrid != null) 
                            && ((CustomDBGrid.DataLink.DataSet != null) 
                            && (CustomDBGrid.DataLink.DataSet.Active 
                            || (CustomDBGrid.DataLink.DataSet.DefaultFields == false)))))) {
                    DataSet = CustomDBGrid.DataLink.DataSet;
                    this.SetField(DataSet.FindField(this.FieldName));
                }
            }
            Result = this.FField;
            return Result;
        }

        /// <summary>
        /// For an unassigned font with a handle different from the default font's, copies the
        /// default in, with OnChange detached so FontChanged does not set cvFont. Without the
        /// detach, merely reading Font would turn the column's font into an explicit value.
        /// </summary>
        internal Borland.Vcl.TFont GetFont() {
            Borland.Vcl.TNotifyEvent FontChange;
            if ((((this.FAssignedValues & TJColumnValues.cvFont) 
                        == 0) 
                        && (this.FFont.Handle != this.DefaultFont().Handle))) {
                FontChange = this.FFont.OnChange;
                this.FFont.OnChange = null;
                this.FFont.Assign(this.DefaultFont());
                this.FFont.OnChange = FontChange;
            }
            return this.FFont;
        }

        internal Borland.Vcl.TBitmap GetGlyph() {
            Borland.Vcl.TBitmap Result;
            // Glyph data lives in the TButtonGlyph held by FGlyph.
            Result = (this.FGlyph as TButtonGlyph).Glyph;
            return Result;
        }

        /// <summary>
        /// Explicit IME mode or the grid's mode through DefaultImeMode.
        /// </summary>
        internal Borland.Vcl.TImeMode GetImeMode() {
            Borland.Vcl.TImeMode Result;
            if (((this.FAssignedValues & TJColumnValues.cvImeMode) 
                        != 0)) {
                Result = this.FImeMode;
            }
            else {
                Result = this.DefaultImeMode();
            }
            return Result;
        }

        [return: Borland.Vcl.TImeName()]
        internal string GetImeName() {
            string Result;
            if (((this.FAssignedValues & TJColumnValues.cvImeName) 
                        != 0)) {
                Result = this.FImeName;
            }
            else {
                Result = this.DefaultImeName();
            }
            return Result;
        }

        internal Borland.Vcl.TNumGlyphs GetNumGlyphs() {
            Borland.Vcl.TNumGlyphs Result;
            Result = (this.FGlyph as TButtonGlyph).NumGlyphs;
            return Result;
        }

        /// <summary>
        /// Searches backwards from the column just before this one to index 0 for a column whose
        /// Field is this field's ParentField. For example, a child at index 5 checks 4, 3, 2 and so
        /// on and stops at the first match. The result is null when the field has no parent, the
        /// item has no collection, or no earlier column matches. Child columns are therefore
        /// expected to come after their parent.
        /// </summary>
        internal TorveLix.Vcl.TJColumn GetParentColumn() {
            int CurrentIndex;
            TJColumn Column;
            Borland.Vcl.TField Fld;
            TJColumn Result = null;
            Fld = this.Field;
            if (((Fld != null) 
                        && ((Fld.ParentField != null) 
                        && (base.Collection != null)))) {
                CurrentIndex = (this.Index - 1);
                if ((CurrentIndex >= 0)) {
                    do {
                        Column = (base.Collection[CurrentIndex] as TJColumn);
                        if (object.Equals(Fld.ParentField, Column.Field)) {
                            Result = Column;
                            break;
                        }
                        CurrentIndex = (CurrentIndex - 1);
                    }
                    while ((CurrentIndex != -1));
                }
            }
            return Result;
        }

        /// <summary>
        /// The pick list is created on first read, so callers always get a list; RestoreDefaults
        /// and SetPickList(null) drop it again.
        /// </summary>
        internal Borland.Vcl.TStrings GetPickList() {
            if ((this.FPickList == null)) {
                this.FPickList = new Borland.Vcl.TStringList();
            }
            return this.FPickList;
        }

        /// <summary>
        /// Explicit read-only flag, or read-only when either the grid or the bound field is
        /// read-only.
        /// </summary>
        internal bool GetReadOnly() {
            bool Result;
            if (((this.FAssignedValues & TJColumnValues.cvReadOnly) 
                        != 0)) {
                Result = this.FReadonly;
            }
            else {
                Result = this.DefaultReadOnly();
            }
            return Result;
        }

        /// <summary>
        /// A visible column that is itself not expanded is showing only if every ancestor up the
        /// parent chain is expanded. The loop climbs while ancestors are expanded and ends with
        /// null only when it passed them all. Example: child C of an expanded parent P whose parent
        /// G is collapsed stops at G, so C is not showing. Expanded columns never show, because
        /// their child columns take their place.
        /// </summary>
        internal bool GetShowing() {
            bool Result;
            TJColumn col;
            if ((!(this.Expanded 
                        || !this.Visible))) {
                col = this;
                do {
                    col = col.ParentColumn;
                }
                while (((col != null) 
                            && col.Expanded));
                Result = (col == null);
            }
            else {
                Result = false;
            }
            return Result;
        }

        internal bool GetTabStop() {
            bool Result;
            if (((this.FAssignedValues & TJColumnValues.cvTabStop) 
                        != 0)) {
                Result = this.FTabStop;
            }
            else {
                Result = true;
            }
            return Result;
        }

        /// <summary>
        /// Visibility is inherited: a column is visible only if its own flag is set and its parent
        /// column is visible, checked recursively up the chain.
        /// </summary>
        internal bool GetVisible() {
            bool Result;
            Result = this.FVisible;
            if (Result) {
                Result = ((this.ParentColumn == null) 
                            || this.ParentColumn.Visible);
            }
            return Result;
        }

        /// <summary>
        /// Returns -1 for a column that is not showing, whatever width was assigned. Otherwise it
        /// returns the explicit width or the computed default.
        /// </summary>
        internal int GetWidth() {
            int Result;
            if ((this.Showing == false)) {
                Result = -1;
            }
            else {
                if (((this.FAssignedValues & TJColumnValues.cvWidth) 
                            != 0)) {
                    Result = this.FWidth;
                }
                else {
                    Result = this.DefaultWidth();
                }
            }
            return Result;
        }

        /// <summary>
        /// Used by the drawing-related setters: calls the optional invalidate handler, then
        /// notifies the collection that this item changed.
        /// </summary>
        internal void Invalidated(object Sender) {
            if ((this.FInvalidate != null)) {
                this.FInvalidate(Sender);
            }
            this.Changed(false);
        }

        /// <summary>
        /// Alignment is persisted only when it was explicitly assigned and differs from the current
        /// default, so a value equal to the field's own alignment is not written.
        /// </summary>
        internal bool IsAlignmentStored() {
            bool Result;
            if ((!(((this.FAssignedValues & TJColumnValues.cvAlignment) 
                        != 0) 
                        && (this.FAlignment != this.DefaultAlignment())))) {
                Result = false;
            }
            else {
                Result = true;
            }
            return Result;
        }

        /// <summary>
        /// Vertical alignment is persisted only when assigned and not tavCenter, matching the
        /// constant default in GetAlignmentV.
        /// </summary>
        internal bool IsAlignmentVStored() {
            bool Result;
            if ((!(((this.FAssignedValues & TJColumnValues.cvAlignmentV) 
                        != 0) 
                        && (this.FAlignmentV != TAlignmentV.tavCenter)))) {
                Result = false;
            }
            else {
                Result = true;
            }
            return Result;
        }

        /// <summary>
        /// Bind type is persisted only when assigned and not btNone.
        /// </summary>
        internal bool IsBindColumnStored() {
            bool Result;
            if ((!(((this.FAssignedValues & TJColumnValues.cvBindColumn) 
                        != 0) 
                        && (this.FBindColumn != TBindType.btNone)))) {
                Result = false;
            }
            else {
                Result = true;
            }
            return Result;
        }

        /// <summary>
        /// Colour is persisted only when assigned and different from the grid's colour.
        /// </summary>
        internal bool IsColorStored() {
            bool Result;
            if ((!(((this.FAssignedValues & TJColumnValues.cvColor) 
                        != 0) 
                        && (this.FColor != this.DefaultColor())))) {
                Result = false;
            }
            else {
                Result = true;
            }
            return Result;
        }

        /// <summary>
        /// Font is persisted whenever it was assigned, without comparing it to the grid font.
        /// </summary>
        internal bool IsFontStored() {
            bool Result;
            Result = ((this.FAssignedValues & TJColumnValues.cvFont) 
                        != 0);
            return Result;
        }

        internal bool IsImeModeStored() {
            bool Result;
            if ((!(((this.FAssignedValues & TJColumnValues.cvImeMode) 
                        != 0) 
                        && (this.FImeMode != this.DefaultImeMode())))) {
                Result = false;
            }
            else {
                Result = true;
            }
            return Result;
        }

        /// <summary>
        /// Both names are compared ordinally with null treated as empty, so a null and an empty
        /// name count as equal.
        /// </summary>
        internal bool IsImeNameStored() {
            bool Result;
            if ((!(((this.FAssignedValues & TJColumnValues.cvImeName) 
                        != 0) 
                        && (string.CompareOrdinal((this.FImeName ?? ""), (this.DefaultImeName() ?? "")) != 0)))) {
                Result = false;
            }
            else {
                Result = true;
            }
            return Result;
        }

        internal bool IsReadOnlyStored() {
            bool Result;
            if ((!(((this.FAssignedValues & TJColumnValues.cvReadOnly) 
                        != 0) 
                        && (this.FReadonly != this.DefaultReadOnly())))) {
                Result = false;
            }
            else {
                Result = true;
            }
            return Result;
        }

        /// <summary>
        /// The local true mirrors the fallback in GetTabStop.
        /// </summary>
        internal bool IsTabStopStored() {
            bool DefaultTabStop = true;
            bool Result;
            if ((!(((this.FAssignedValues & TJColumnValues.cvTabStop) 
                        != 0) 
                        && (this.FTabStop != DefaultTabStop)))) {
                Result = false;
            }
            else {
                Result = true;
            }
            return Result;
        }

        /// <summary>
        /// Width is persisted only when assigned and different from DefaultWidth, which for a bound
        /// field depends on the current fonts and field display width.
        /// </summary>
        internal bool IsWidthStored() {
            bool Result;
            if ((!(((this.FAssignedValues & TJColumnValues.cvWidth) 
                        != 0) 
                        && (this.FWidth != this.DefaultWidth())))) {
                Result = false;
            }
            else {
                Result = true;
            }
            return Result;
        }

        /// <summary>
        /// Changed(true) tells the collection that every item may need updating, not only this one.
        /// </summary>
        internal void SetButtonState([In()] TJButtonState Value) {
            if ((this.FButtonState != Value)) {
                this.FButtonState = Value;
                this.Changed(true);
            }
        }

        internal void SetButtonStyle(TJColumnButtonStyle Value) {
            if ((Value != this.FButtonStyle)) {
                this.FButtonStyle = Value;
                this.Changed(false);
            }
        }

        /// <summary>
        /// Records whether the grid's selected column was showing, then applies the new state and
        /// notifies all items. If the selected column stopped showing (for example, it was a child
        /// of the column just collapsed), the grid cursor is moved. The direction comes from
        /// DirectionTable indexed by the new flag, 0 for false and 1 for true.
        /// </summary>
        internal void SetExpanded(bool Value) {
            TJCustomDBGrid CustomDBGrid;
            bool WasShowing;
            if ((Value != this.FExpanded)) {
                CustomDBGrid = this.GetGrid();
                WasShowing = ((CustomDBGrid != null) 
                            && CustomDBGrid.GetColumns(CustomDBGrid.SelectedIndex).Showing);
                this.FExpanded = Value;
                this.Changed(true);
                if (((CustomDBGrid != null) 
                            && (WasShowing 
                            && (CustomDBGrid.GetColumns(CustomDBGrid.SelectedIndex).Showing == false)))) {
                    CustomDBGrid.MoveCol(CustomDBGrid.Col, DirectionTable.Direction[Convert.ToInt32(this.FExpanded)]);
                }
            }
        }

        /// <summary>
        /// Changes the bound field while keeping free notification with the grid in step. The old
        /// field is unregistered first. A field already being destroyed is treated as null so no
        /// dangling reference is kept. A non-null field rewrites FFieldName with its full name,
        /// which includes parent names for nested fields. When IsStored is false, defaults are
        /// restored on every field change and a null field also clears the name.
        /// </summary>
        internal virtual void SetField(Borland.Vcl.TField Value) {
            if ((this.FField != Value)) {
                if (((this.FField != null) 
                            && (this.GetGrid() != null))) {
                    this.FField.RemoveFreeNotification(this.GetGrid());
                }
                if (((Value != null) 
                            && ((Borland.Vcl.TComponentHelper.get_ComponentState(Value) & TComponentState.csDestroying) 
                            != 0))) {
                    Value = null;
                }
                this.FField = Value;
                if ((Value != null)) {
                    if ((this.GetGrid() != null)) {
                        this.FField.FreeNotification(this.GetGrid());
                    }
                    this.FFieldName = Value.FullName;
                }
                if ((!this.IsStored)) {
                    if ((Value == null)) {
                        this.FFieldName = "";
                    }
                    this.RestoreDefaults();
                }
                this.Changed(false);
            }
        }

        /// <summary>
        /// The field is looked up only when the grid has a dataset and is not loading. During
        /// streaming the name is just stored and GetField resolves it later. An empty name or a
        /// failed lookup leaves Field null, and SetField(null) can then clear FFieldName again for
        /// a column whose IsStored is false.
        /// </summary>
        internal void SetFieldName([In()] string Value) {
            TJCustomDBGrid CustomDBGrid;
            Borland.Vcl.TField Field;
            Field = null;
            CustomDBGrid = this.GetGrid();
            if (((CustomDBGrid != null) 
                        && ((CustomDBGrid.DataLink.DataSet != null) 
                        && ((Borland.Vcl.TComponentHelper.get_ComponentState(CustomDBGrid) & TComponentState.csLoading) 
                        == 0)))) {
                if ((!string.IsNullOrEmpty(Value))) {
                    Field = CustomDBGrid.DataLink.DataSet.FindField(Value);
                }
            }
            this.FFieldName = Value;
            this.SetField(Field);
            this.Changed(false);
        }

        /// <summary>
        /// Copies the font's attributes rather than keeping the reference; the assign also fires
        /// FontChanged through OnChange.
        /// </summary>
        internal void SetFont(Borland.Vcl.TFont Value) {
            this.FFont.Assign(Value);
            this.FAssignedValues = this.FAssignedValues | TJColumnValues.cvFont;
            this.Changed(false);
        }

        /// <summary>
        /// Assigning through TButtonGlyph replaces the image. The column is redrawn and the
        /// collection then gets a second change notification.
        /// </summary>
        internal void SetGlyph(Borland.Vcl.TBitmap Value) {
            (this.FGlyph as TButtonGlyph).Glyph = Value;
            this.Invalidated(this);
            this.Changed(false);
        }

        internal void SetLayout(Borland.Vcl.TButtonLayout Value) {
            if ((this.FLayout != Value)) {
                this.FLayout = Value;
                this.Changed(false);
                this.Invalidated(this);
            }
        }

        /// <summary>
        /// Margin accepts -1 or any larger value; values below -1 are ignored silently and the
        /// current margin stays.
        /// </summary>
        internal void SetMargin(int Value) {
            if (((this.FMargin != Value) 
                        && (Value >= -1))) {
                this.FMargin = Value;
                this.Changed(false);
                this.Invalidated(this);
            }
        }

        /// <summary>
        /// Clamps the glyph count: a negative value becomes 1 and anything above 4 becomes 4, while
        /// 0 to 4 pass through unchanged. Example: 7 is stored as 4. The column is redrawn only
        /// when the count actually changes, but the collection is notified on every call.
        /// </summary>
        internal void SetNumGlyphs(Borland.Vcl.TNumGlyphs Value) {
            if (((int)Value < 0)) {
                Value = (Borland.Vcl.TNumGlyphs)1;
            }
            else {
                if (((int)Value > 4)) {
                    Value = (Borland.Vcl.TNumGlyphs)4;
                }
            }
            if ((Value != (this.FGlyph as TButtonGlyph).NumGlyphs)) {
                (this.FGlyph as TButtonGlyph).NumGlyphs = Value;
                this.Invalidated(this);
            }
            this.Changed(false);
        }

        /// <summary>
        /// Sort-order changes only redraw the column; no Changed call is made.
        /// </summary>
        internal void SetOrderState([In()] TOrderState Value) {
            if ((this.FOrderState != Value)) {
                this.FOrderState = Value;
                this.Invalidated(this);
            }
        }

        /// <summary>
        /// Null discards the pick list; otherwise the items are copied into this column's own list
        /// through the lazily creating PickList getter, so the caller keeps ownership of its list.
        /// </summary>
        internal void SetPickList(Borland.Vcl.TStrings Value) {
            if ((Value == null)) {
                this.FPickList.Free();
                this.FPickList = null;
            }
            else {
                this.PickList.Assign(Value);
            }
        }

        /// <summary>
        /// Registers the grid, not the column, for free notification of the menu.
        /// </summary>
        internal void SetPopupMenu(Borland.Vcl.TPopupMenu Value) {
            this.FPopupMenu = Value;
            if ((Value != null)) {
                Value.FreeNotification(this.GetGrid());
            }
        }

        internal void SetShowImages([In()] bool AValue) {
            if ((AValue != this.FShowImages)) {
                this.FShowImages = AValue;
                this.Changed(false);
                this.Invalidated(this);
            }
        }

        internal void SetShowMemoText([In()] bool AValue) {
            if ((this.FShowMemoText != AValue)) {
                this.FShowMemoText = AValue;
                this.Changed(false);
                this.Invalidated(this);
            }
        }

        internal void SetSpacing(int Value) {
            if ((this.FSpacing != Value)) {
                this.FSpacing = Value;
                this.Changed(false);
                this.Invalidated(this);
            }
        }

        /// <summary>
        /// Copies the source title's settings into the owned FTitle instead of replacing the
        /// reference.
        /// </summary>
        internal void SetTitle(TJColumnTitle Value) {
            this.FTitle.Assign(Value);
        }

        /// <summary>
        /// Notifies all items because hiding a column can change child columns too, whose Visible
        /// is derived from their parent's.
        /// </summary>
        internal void SetVisible(bool Value) {
            if ((Value != this.FVisible)) {
                this.FVisible = Value;
                this.Changed(true);
            }
        }

        /// <summary>
        /// Word wrap only redraws the column and does not raise Changed.
        /// </summary>
        internal void SetWordrap([In()] bool Value) {
            if ((this.FWordrap != Value)) {
                this.FWordrap = Value;
                this.Invalidated(this);
            }
        }

        protected internal void Changed(bool AllItems) {
            base.Changed(AllItems);
        }

        protected internal virtual TJColumnTitle CreateTitle() {
            TJColumnTitle Result;
            Result = new TJColumnTitle(this);
            return Result;
        }

        /// <summary>
        /// Returns the owning grid only when the item sits in a TJDBGridColumns collection.
        /// Otherwise, including a detached column, the result is null, and the default getters fall
        /// back to fixed or own values.
        /// </summary>
        protected internal TJCustomDBGrid GetGrid() {
            TJCustomDBGrid Result;
            if (((base.Collection != null) 
                        && (base.Collection is TJDBGridColumns))) {
                Result = (base.Collection as TJDBGridColumns).Grid;
            }
            else {
                Result = null;
            }
            return Result;
        }

        /// <summary>
        /// The design-time name is the bound field name, or the collection item's default name when
        /// no field name is set.
        /// </summary>
        protected internal override string GetDisplayName() {
            string Result;
            Result = this.FFieldName;
            if (string.IsNullOrEmpty(Result)) {
                Result = base.GetDisplayName();
            }
            return Result;
        }

        /// <summary>
        /// Resyncs an unassigned font with the grid's font. OnChange is detached so the copy does
        /// not mark cvFont, and the try/finally restores the handler even if Assign raises.
        /// </summary>
        protected internal void RefreshDefaultFont() {
            Borland.Vcl.TNotifyEvent FontChange;
            if (((this.FAssignedValues & TJColumnValues.cvFont) 
                        == 0)) {
                FontChange = this.FFont.OnChange;
                this.FFont.OnChange = null;
                try {
                    this.FFont.Assign(this.DefaultFont());
                }
                finally {
                    this.FFont.OnChange = FontChange;
                }
            }
        }

        /// <summary>
        /// Moves this column to index Value. When IsStored is true, the column carries its trailing
        /// child columns along: J is first advanced past every following column whose ParentColumn
        /// is this one. Moving up, each child is moved to Value one by one and then the parent.
        /// Example: [a,b,P,c1,c2] moved to 0 gives [c2,a,b,P,c1], then [c1,c2,a,b,P], then
        /// [P,c1,c2,a,b]. Moving down, the parent goes first and each child slides in right after
        /// it. BeginLayout/EndLayout bracket the moves.
        /// </summary>
        protected internal override void SetIndex(int Value) {
            int J;
            int idx;
            TJColumn topNestedcol;
            TJCustomDBGrid grid;
            idx = this.Index;
            grid = this.GetGrid();
            if (this.IsStored) {
                grid.BeginLayout();
                try {
                    J = (idx + 1);
                    for (; ((J < base.Collection.Count) 
                                && object.Equals((base.Collection[J] as TJColumn).ParentColumn, this)); J = (J + 1)) {
                    }
                    J = (J - 1);
                    if ((idx > Value)) {
                        if ((J > idx)) {
                            do {
                                base.Collection[J].Index = Value;
                                idx = (idx + 1);
                            }
                            while ((J > idx));
                        }
                        base.SetIndex(Value);
                    }
                    else {
                        base.SetIndex(Value);
                        if ((J > idx)) {
                            do {
                                base.Collection[idx].Index = Value;
                                J = (J - 1);
                            }
                            while ((J > idx));
                        }
                    }
                }
                finally {
                    grid.EndLayout();
                }
            }
            else {
                // For a column whose IsStored is false, the dataset field order is changed
                // instead. This field takes the index of the field shown at the same nesting depth
                // at the target position, and then the item itself is moved. That happens only
                // while the data link is active and the layout lock can be acquired.
                if (((grid != null) 
                            && (grid.DataLink.Active 
                            && grid.AcquireLayoutLock()))) {
                    try {
                        topNestedcol = grid.ColumnAtDepth(grid.Columns[Value], this.Depth());
                        if ((topNestedcol != null)) {
                            Borland.Vcl.TField Fld;
                            Fld = topNestedcol.Field;
                            if ((Fld != null)) {
                                this.Field.Index = Fld.Index;
                            }
                        }
                    }
                    finally {
                        grid.EndLayout();
                    }
                }
                base.SetIndex(Value);
            }
        }

        protected internal bool IsStored {
            get {
                bool Result;
                Result = this.FStored;
                return Result;
            }
            set {
                this.FStored = value;
            }
        }

        /// <summary>
        /// The Disposed_ guard makes repeated calls harmless. The title, font and pick list are
        /// released through FreeAndNil with object locals, and the glyph holder is freed only after
        /// the base destructor has run.
        /// </summary>
        public override void Destroy() {
            if ((this.Disposed_ == false)) {
                object TitleRef;
                TitleRef = this.FTitle;
                Borland.Vcl.Units.SysUtils.FreeAndNil(ref TitleRef);
                this.FTitle = (TitleRef as TorveLix.Vcl.TJColumnTitle);
                object FontRef;
                FontRef = this.FFont;
                Borland.Vcl.Units.SysUtils.FreeAndNil(ref FontRef);
                this.FFont = (FontRef as Borland.Vcl.TFont);
                object PickListRef;
                PickListRef = this.FPickList;
                Borland.Vcl.Units.SysUtils.FreeAndNil(ref PickListRef);
                this.FPickList = (PickListRef as Borland.Vcl.TStrings);
                base.Destroy();
                (this.FGlyph as TButtonGlyph).Free();
                this.Disposed_ = true;
            }
        }

        /// <summary>
        /// Copying from another column starts from restored defaults. Only the properties the
        /// source explicitly assigned are then copied, so unassigned ones keep tracking this
        /// column's own grid and field. The remaining settings are copied unconditionally. Visible
        /// and Expanded are written straight to their fields, skipping the setters' change handling
        /// and cursor moves. BeginUpdate/EndUpdate on the collection, released in finally, group
        /// the many per-property notifications into one update.
        /// </summary>
        public override void Assign(System.MarshalByRefObject Source) {
            if ((Source is TJColumn)) {
                if ((base.Collection != null)) {
                    base.Collection.BeginUpdate();
                }
                try {
                    this.RestoreDefaults();
                    this.FieldName = (Source as TJColumn).FieldName;
                    if ((((Source as TJColumn).AssignedValues & TJColumnValues.cvColor) 
                                != 0)) {
                        this.Color = (Source as TJColumn).Color;
                    }
                    if ((((Source as TJColumn).AssignedValues & TJColumnValues.cvWidth) 
                                != 0)) {
                        this.Width = (Source as TJColumn).Width;
                    }
                    if ((((Source as TJColumn).AssignedValues & TJColumnValues.cvFont) 
                                != 0)) {
                        this.Font = (Source as TJColumn).Font;
                    }
                    if ((((Source as TJColumn).AssignedValues & TJColumnValues.cvImeMode) 
                                != 0)) {
                        this.ImeMode = (Source as TJColumn).ImeMode;
                    }
                    if ((((Source as TJColumn).AssignedValues & TJColumnValues.cvImeName) 
                                != 0)) {
                        this.ImeName = (Source as TJColumn).ImeName;
                    }
                    if ((((Source as TJColumn).AssignedValues & TJColumnValues.cvAlignment) 
                                != 0)) {
                        this.Alignment = (Source as TJColumn).Alignment;
                    }
                    if ((((Source as TJColumn).AssignedValues & TJColumnValues.cvAlignmentV) 
                                != 0)) {
                        this.AlignmentV = (Source as TJColumn).AlignmentV;
                    }
                    if ((((Source as TJColumn).AssignedValues & TJColumnValues.cvReadOnly) 
                                != 0)) {
                        this.ReadOnly = (Source as TJColumn).ReadOnly;
                    }
                    if ((((Source as TJColumn).AssignedValues & TJColumnValues.cvBindColumn) 
                                != 0)) {
                        this.BindColumn = (Source as TJColumn).BindColumn;
                    }
                    if ((((Source as TJColumn).AssignedValues & TJColumnValues.cvTabStop) 
                                != 0)) {
                        this.TabStop = (Source as TJColumn).TabStop;
                    }
                    this.Title = (Source as TJColumn).Title;
                    this.DropDownRows = (Source as TJColumn).DropDownRows;
                    this.ButtonStyle = (Source as TJColumn).ButtonStyle;
                    this.ButtonState = (Source as TJColumn).ButtonState;
                    this.ButtonCaption = (Source as TJColumn).ButtonCaption;
                    this.EditMask = (Source as TJColumn).EditMask;
                    this.PickList = (Source as TJColumn).PickList;
                    this.PopupMenu = (Source as TJColumn).PopupMenu;
                    this.Wordrap = (Source as TJColumn).Wordrap;
                    this.ShowImages = (Source as TJColumn).ShowImages;
                    this.ShowMemoText = (Source as TJColumn).ShowMemoText;
                    this.DropDownWidth = (Source as TJColumn).DropDownWidth;
                    this.Layout = (Source as TJColumn).Layout;
                    this.Margin = (Source as TJColumn).Margin;
                    this.Spacing = (Source as TJColumn).Spacing;
                    this.KeyField = (Source as TJColumn).KeyField;
                    this.ListField = (Source as TJColumn).ListField;
                    this.ListSource = (Source as TJColumn).ListSource;
                    this.FVisible = (Source as TJColumn).FVisible;
                    this.FExpanded = (Source as TJColumn).FExpanded;
                }
                finally {
                    if ((base.Collection != null)) {
                        base.Collection.EndUpdate();
                    }
                }
            }
            else {
                // Non-column sources go to the collection item's own Assign.
                base.Assign(Source);
            }
        }

        /// <summary>
        /// Reading Field here may trigger the lazy lookup in GetField and cache the field before
        /// FField is read.
        /// </summary>
        public Borland.Vcl.TAlignment DefaultAlignment() {
            Borland.Vcl.TAlignment Result;
            if ((this.Field != null)) {
                Result = this.FField.Alignment;
            }
            else {
                Result = Borland.Vcl.TAlignment.taLeftJustify;
            }
            return Result;
        }

        public Borland.Vcl.TColor DefaultColor() {
            TJCustomDBGrid grid;
            Borland.Vcl.TColor Result;
            grid = this.GetGrid();
            if ((grid != null)) {
                Result = grid.Color;
            }
            else {
                Result = Borland.Vcl.Units.Graphics.clWindow;
            }
            return Result;
        }

        /// <summary>
        /// Without a grid this returns the column's own font. GetFont then sees equal handles and
        /// leaves the font as it is.
        /// </summary>
        public Borland.Vcl.TFont DefaultFont() {
            TJCustomDBGrid grid;
            Borland.Vcl.TFont Result;
            grid = this.GetGrid();
            if ((grid != null)) {
                Result = grid.Font;
            }
            else {
                Result = this.FFont;
            }
            return Result;
        }

        /// <summary>
        /// Without a grid the column's current IME mode is its own default, so IsImeModeStored then
        /// returns false.
        /// </summary>
        public Borland.Vcl.TImeMode DefaultImeMode() {
            TJCustomDBGrid grid;
            Borland.Vcl.TImeMode Result;
            grid = this.GetGrid();
            if ((grid != null)) {
                Result = grid.ImeMode;
            }
            else {
                Result = this.FImeMode;
            }
            return Result;
        }

        [return: Borland.Vcl.TImeName()]
        public string DefaultImeName() {
            TJCustomDBGrid grid;
            string Result;
            grid = this.GetGrid();
            if ((grid != null)) {
                Result = grid.ImeName;
            }
            else {
                Result = this.FImeName;
            }
            return Result;
        }

        /// <summary>
        /// Read-only by default when either the grid or the bound field is read-only; with neither
        /// a grid nor a field the result is false.
        /// </summary>
        public bool DefaultReadOnly() {
            TJCustomDBGrid grid;
            bool Result;
            grid = this.GetGrid();
            if ((!(((grid != null) 
                        && (grid.ReadOnly != false)) 
                        || ((this.Field != null) 
                        && (this.FField.ReadOnly != false))))) {
                Result = false;
            }
            else {
                Result = true;
            }
            return Result;
        }

        /// <summary>
        /// Without a grid the width is 64, and without a field it is the grid's DefaultColWidth.
        /// Otherwise the width is DisplayWidth times the net width of "0" plus the overhang and 4
        /// pixels of padding. Example: DisplayWidth 10, digit width 7, overhang 0 gives 10*7+4 =
        /// 74. When titles are shown and the title caption plus 4 is wider, that wins.
        /// </summary>
        public int DefaultWidth() {
            TJCustomDBGrid grid;
            bool BorrowedDC;
            int TitleWidth;
            uint DC;
            int Result;
            if ((this.GetGrid() == null)) {
                Result = 64;
            }
            else {
                grid = this.GetGrid();
                if ((this.Field != null)) {
                    // If the grid has no window handle yet, the screen DC from GetDC(0) is
                    // borrowed so text can still be measured. The finally block detaches it from
                    // the canvas and releases it.
                    BorrowedDC = (!grid.HandleAllocated());
                    if (BorrowedDC) {
                        grid.Canvas.Handle = Borland.Vcl.Units.Windows.GetDC(0);
                    }
                    try {
                        grid.Canvas.Font = this.Font;
                        Borland.Vcl.tagTEXTMETRIC Metrics;
                        Borland.Vcl.Units.Windows.GetTextMetrics(grid.Canvas.Handle, out Metrics);
                        Result = ((this.Field.DisplayWidth 
                                    * (grid.Canvas.TextWidth("0") - Metrics.tmOverhang)) 
                                    + (Metrics.tmOverhang + 4));
                        if (((grid.Options & TJDBGridOptions.jdgTitles) 
                                    != 0)) {
                            grid.Canvas.Font = this.Title.Font;
                            TitleWidth = (grid.Canvas.TextWidth(this.Title.Caption) + 4);
                            if ((Result < TitleWidth)) {
                                Result = TitleWidth;
                            }
                        }
                    }
                    finally {
                        if (BorrowedDC) {
                            DC = grid.Canvas.Handle;
                            grid.Canvas.Handle = 0;
                            Borland.Vcl.Units.Windows.ReleaseDC(0, DC);
                        }
                    }
                }
                else {
                    Result = grid.DefaultColWidth;
                }
            }
            return Result;
        }

        /// <summary>
        /// Counts parent columns recursively: 0 for a top-level column, 1 for a child, 2 for a
        /// grandchild, and so on.
        /// </summary>
        public int Depth() {
            TJColumn ParentColumn;
            int Result;
            Result = 0;
            ParentColumn = this.ParentColumn;
            if ((ParentColumn != null)) {
                Result = (ParentColumn.Depth() + 1);
            }
            return Result;
        }

        /// <summary>
        /// Resets the column to its defaults. HadFont is captured before the assigned bits are
        /// cleared, so a column that had its own font notifies all items and others notify only
        /// themselves. Clearing FAssignedValues sends every defaulting property back to grid or
        /// field values even though the old F-fields remain. The title is reset first and the
        /// default font is resynced afterwards.
        /// </summary>
        public virtual void RestoreDefaults() {
            bool HadFont;
            HadFont = ((this.FAssignedValues & TJColumnValues.cvFont) 
                        != 0);
            this.FTitle.RestoreDefaults();
            this.FAssignedValues = 0;
            this.RefreshDefaultFont();
            this.FPickList.Free();
            this.FPickList = null;
            this.ButtonStyle = TJColumnButtonStyle.cbsAuto;
            this.FAlignmentV = TAlignmentV.tavCenter;
            this.FButtonCaption = "";
            this.FButtonState = TJButtonState.bs3State;
            this.FEditMask = "";
            (this.FGlyph as TButtonGlyph).Glyph = null;
            // Goes through the setter, so the value is clamped and may invalidate the column.
            this.NumGlyphs = (Borland.Vcl.TNumGlyphs)1;
            this.FKeyField = "";
            this.FListField = "";
            this.FListSource = null;
            this.FOrderState = TOrderState.osDisable;
            this.Changed(HadFont);
        }

        [System.ComponentModel.BrowsableAttribute(false)]
        public TJCustomDBGrid Grid {
            get {
                TJCustomDBGrid result;
                result = this.GetGrid();
                return result;
            }
        }
        
        [System.ComponentModel.BrowsableAttribute(false)]
        public TJColumnValues AssignedValues {
            get {
                TJColumnValues result;
                result = this.FAssignedValues;
                return result;
            }
        }
        
        [System.ComponentModel.BrowsableAttribute(false)]
        public bool Expandable {
            get {
                bool result;
                result = this.GetExpandable();
                return result;
            }
        }
        
        [System.ComponentModel.BrowsableAttribute(false)]
        public Borland.Vcl.TField Field {
            get {
                Borland.Vcl.TField result;
                result = this.GetField();
                return result;
            }
            set {
                this.SetField(value);
            }
        }
        
        [System.ComponentModel.BrowsableAttribute(false)]
        public TJColumn ParentColumn {
            get {
                TJColumn result;
                result = this.GetParentColumn();
                return result;
            }
        }
        
        [System.ComponentModel.BrowsableAttribute(false)]
        public bool Showing {
            get {
                bool result;
                result = this.GetShowing();
                return result;
            }
        }
        
        [System.Runtime.CompilerServices.SpecialNameAttribute()]
        public Borland.Vcl.TAlignment Alignment { get {
            Borland.Vcl.TAlignment result;
            result = this.GetAlignment();
            return result;
        }

        [System.Runtime.CompilerServices.SpecialNameAttribute()]
        set {
            this.SetAlignment(value);
        }}

        /// <summary>
        /// Persistence predicate for Alignment; true only when the value is assigned and not
        /// default.
        /// </summary>
        public bool stored_Alignment() {
            bool result;
            result = this.IsAlignmentStored();
            return result;
        }

        [System.Runtime.CompilerServices.SpecialNameAttribute()]
        public TAlignmentV AlignmentV { get {
            TAlignmentV result;
            result = this.GetAlignmentV();
            return result;
        }

        [System.Runtime.CompilerServices.SpecialNameAttribute()]
        set {
            this.SetAlignmentV(value);
        }}

        /// <summary>
        /// Persistence predicate for AlignmentV, delegating to IsAlignmentVStored.
        /// </summary>
        public bool stored_AlignmentV() {
            bool result;
            result = this.IsAlignmentVStored();
            return result;
        }

        [System.Runtime.CompilerServices.SpecialNameAttribute()]
        public TBindType BindColumn { get {
            TBindType result;
            result = this.GetBindColumn();
            return result;
        }

        [System.Runtime.CompilerServices.SpecialNameAttribute()]
        set {
            this.SetBindColumn(value);
        }}

        /// <summary>
        /// Persistence predicate for BindColumn, delegating to IsBindColumnStored.
        /// </summary>
        public bool stored_BindColumn() {
            bool result;
            result = this.IsBindColumnStored();
            return result;
        }
        
        [System.ComponentModel.BrowsableAttribute(true)]
        [Borland.Vcl.TCaption()]
        public string ButtonCaption {
            [return: Borland.Vcl.TCaption()]
            get {
                string result;
                result = this.FButtonCaption;
                return result;
            }
            [param: Borland.Vcl.TCaption()]
            set {
                this.FButtonCaption = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute(((short)(0)))]
        [System.ComponentModel.BrowsableAttribute(true)]
        public TJButtonState ButtonState {
            get {
                TJButtonState result;
                result = this.FButtonState;
                return result;
            }
            [param: In()]
            set {
                this.SetButtonState(value);
            }
        }
        
        [System.ComponentModel.BrowsableAttribute(true)]
        [System.ComponentModel.DefaultValueAttribute(((short)(0)))]
        public TJColumnButtonStyle ButtonStyle {
            get {
                TJColumnButtonStyle result;
                result = this.FButtonStyle;
                return result;
            }
            set {
                this.SetButtonStyle(value);
            }
        }
        
        [System.Runtime.CompilerServices.SpecialNameAttribute()]
        public Borland.Vcl.TColor Color { get {
            Borland.Vcl.TColor result;
            result = this.GetColor();
            return result;
        }

        [System.Runtime.CompilerServices.SpecialNameAttribute()]
        set {
            this.SetColor(value);
        }}

        /// <summary>
        /// Persistence predicate for Color, delegating to IsColorStored.
        /// </summary>
        public bool stored_Color() {
            bool result;
            result = this.IsColorStored();
            return result;
        }
        
        [System.ComponentModel.DefaultValueAttribute(7)]
        [System.ComponentModel.BrowsableAttribute(true)]
        public uint DropDownRows {
            get {
                uint result;
                result = this.FDropDownRows;
                return result;
            }
            set {
                this.FDropDownRows = value;
            }
        }
        
        [System.ComponentModel.BrowsableAttribute(true)]
        public uint DropDownWidth {
            get {
                uint result;
                result = this.FDropDownWidth;
                return result;
            }
            set {
                this.FDropDownWidth = value;
            }
        }
        
        [System.ComponentModel.BrowsableAttribute(true)]
        public string EditMask {
            get {
                string result;
                result = this.FEditMask;
                return result;
            }
            [param: In()]
            set {
                this.SetEditMask(value);
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute(((short)(-1)))]
        [System.ComponentModel.BrowsableAttribute(true)]
        public bool Expanded {
            get {
                bool result;
                result = this.GetExpanded();
                return result;
            }
            set {
                this.SetExpanded(value);
            }
        }
        
        [System.ComponentModel.BrowsableAttribute(true)]
        public string FieldName {
            get {
                string result;
                result = this.FFieldName;
                return result;
            }
            [param: In()]
            set {
                this.SetFieldName(value);
            }
        }
        
        [System.Runtime.CompilerServices.SpecialNameAttribute()]
        public Borland.Vcl.TFont Font { get {
            Borland.Vcl.TFont result;
            result = this.GetFont();
            return result;
        }

        [System.Runtime.CompilerServices.SpecialNameAttribute()]
        set {
            this.SetFont(value);
        }}

        /// <summary>
        /// Persistence predicate for Font; true whenever a font was assigned.
        /// </summary>
        public bool stored_Font() {
            bool result;
            result = this.IsFontStored();
            return result;
        }
        
        [System.ComponentModel.BrowsableAttribute(true)]
        public Borland.Vcl.TBitmap Glyph {
            get {
                Borland.Vcl.TBitmap result;
                result = this.GetGlyph();
                return result;
            }
            set {
                this.SetGlyph(value);
            }
        }
        
        [System.Runtime.CompilerServices.SpecialNameAttribute()]
        public Borland.Vcl.TImeMode ImeMode { get {
            Borland.Vcl.TImeMode result;
            result = this.GetImeMode();
            return result;
        }

        [System.Runtime.CompilerServices.SpecialNameAttribute()]
        set {
            this.SetImeMode(value);
        }}

        /// <summary>
        /// Persistence predicate for ImeMode, delegating to IsImeModeStored.
        /// </summary>
        public bool stored_ImeMode() {
            bool result;
            result = this.IsImeModeStored();
            return result;
        }

        [System.Runtime.CompilerServices.SpecialNameAttribute()]
        [return: Borland.Vcl.TImeName()]
        public string ImeName { get {
            string result;
            result = this.GetImeName();
            return result;
        }

        [System.Runtime.CompilerServices.SpecialNameAttribute()]
        set {
            this.SetImeName(value);
        }}

        /// <summary>
        /// Persistence predicate for ImeName, delegating to IsImeNameStored.
        /// </summary>
        public bool stored_ImeName() {
            bool result;
            result = this.IsImeNameStored();
            return result;
        }
        
        [System.ComponentModel.BrowsableAttribute(true)]
        public string KeyField {
            get {
                string result;
                result = this.FKeyField;
                return result;
            }
            set {
                this.FKeyField = value;
            }
        }
        
        [System.ComponentModel.BrowsableAttribute(true)]
        [System.ComponentModel.DefaultValueAttribute(((short)(0)))]
        public Borland.Vcl.TButtonLayout Layout {
            get {
                Borland.Vcl.TButtonLayout result;
                result = this.FLayout;
                return result;
            }
            set {
                this.SetLayout(value);
            }
        }
        
        [System.ComponentModel.BrowsableAttribute(true)]
        public string ListField {
            get {
                string result;
                result = this.FListField;
                return result;
            }
            set {
                this.FListField = value;
            }
        }
        
        [System.ComponentModel.BrowsableAttribute(true)]
        public Borland.Vcl.TDataSource ListSource {
            get {
                Borland.Vcl.TDataSource result;
                result = this.FListSource;
                return result;
            }
            set {
                this.FListSource = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute(-1)]
        [System.ComponentModel.BrowsableAttribute(true)]
        public int Margin {
            get {
                int result;
                result = this.FMargin;
                return result;
            }
            set {
                this.SetMargin(value);
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute(((short)(1)))]
        [System.ComponentModel.BrowsableAttribute(true)]
        public Borland.Vcl.TNumGlyphs NumGlyphs {
            get {
                Borland.Vcl.TNumGlyphs result;
                result = this.GetNumGlyphs();
                return result;
            }
            set {
                this.SetNumGlyphs(value);
            }
        }
        
        [System.ComponentModel.BrowsableAttribute(true)]
        [System.ComponentModel.DefaultValueAttribute(((short)(3)))]
        public TOrderState OrderState {
            get {
                TOrderState result;
                result = this.FOrderState;
                return result;
            }
            [param: In()]
            set {
                this.SetOrderState(value);
            }
        }
        
        /// <summary>
        /// Reading never returns null because GetPickList creates the list on demand.
        /// </summary>
        [System.ComponentModel.BrowsableAttribute(true)]
        public Borland.Vcl.TStrings PickList {
            get {
                Borland.Vcl.TStrings result;
                result = this.GetPickList();
                return result;
            }
            set {
                this.SetPickList(value);
            }
        }
        
        [System.ComponentModel.BrowsableAttribute(true)]
        public Borland.Vcl.TPopupMenu PopupMenu {
            get {
                Borland.Vcl.TPopupMenu result;
                result = this.FPopupMenu;
                return result;
            }
            set {
                this.SetPopupMenu(value);
            }
        }
        
        [System.Runtime.CompilerServices.SpecialNameAttribute()]
        public bool ReadOnly { get {
            bool result;
            result = this.GetReadOnly();
            return result;
        }

        [System.Runtime.CompilerServices.SpecialNameAttribute()]
        set {
            this.SetReadOnly(value);
        }}

        /// <summary>
        /// Persistence predicate for ReadOnly, delegating to IsReadOnlyStored.
        /// </summary>
        public bool stored_ReadOnly() {
            bool result;
            result = this.IsReadOnlyStored();
            return result;
        }
        
        [System.ComponentModel.DefaultValueAttribute(((short)(-1)))]
        [System.ComponentModel.BrowsableAttribute(true)]
        public bool ShowMemoText {
            get {
                bool result;
                result = this.FShowMemoText;
                return result;
            }
            [param: In()]
            set {
                this.SetShowMemoText(value);
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute(((short)(-1)))]
        [System.ComponentModel.BrowsableAttribute(true)]
        public bool ShowImages {
            get {
                bool result;
                result = this.FShowImages;
                return result;
            }
            [param: In()]
            set {
                this.SetShowImages(value);
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute(4)]
        [System.ComponentModel.BrowsableAttribute(true)]
        public int Spacing {
            get {
                int result;
                result = this.FSpacing;
                return result;
            }
            set {
                this.SetSpacing(value);
            }
        }
        
        [System.Runtime.CompilerServices.SpecialNameAttribute()]
        public bool TabStop { get {
            bool result;
            result = this.GetTabStop();
            return result;
        }

        [System.Runtime.CompilerServices.SpecialNameAttribute()]
        set {
            this.SetTabStop(value);
        }}

        /// <summary>
        /// Persistence predicate for TabStop, delegating to IsTabStopStored.
        /// </summary>
        public bool stored_TabStop() {
            bool result;
            result = this.IsTabStopStored();
            return result;
        }
        
        [System.ComponentModel.BrowsableAttribute(true)]
        public TJColumnTitle Title {
            get {
                TJColumnTitle result;
                result = this.FTitle;
                return result;
            }
            set {
                this.SetTitle(value);
            }
        }
        
        [System.ComponentModel.BrowsableAttribute(true)]
        public bool Visible {
            get {
                bool result;
                result = this.GetVisible();
                return result;
            }
            set {
                this.SetVisible(value);
            }
        }
        
        /// <summary>
        /// The getter returns -1 for columns that are not showing, so read values are not always
        /// what was assigned.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialNameAttribute()]
        public int Width { get {
            int result;
            result = this.GetWidth();
            return result;
        }

        [System.Runtime.CompilerServices.SpecialNameAttribute()]
        set {
            this.SetWidth(value);
        }}

        /// <summary>
        /// Persistence predicate for Width, delegating to IsWidthStored.
        /// </summary>
        public bool stored_Width() {
            bool result;
            result = this.IsWidthStored();
            return result;
        }
        
        [System.ComponentModel.BrowsableAttribute(true)]
        [System.ComponentModel.DefaultValueAttribute(((short)(0)))]
        public bool Wordrap {
            get {
                bool result;
                result = this.FWordrap;
                return result;
            }
            [param: In()]
            set {
                this.SetWordrap(value);
            }
        }

        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        public Borland.Vcl.TNotifyEvent get_OnClick() {
            Borland.Vcl.TNotifyEvent result;
            result = this.FOnClick;
            return result;
        }
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        public void set_OnClick(Borland.Vcl.TNotifyEvent Value) {
            this.FOnClick = Value;
        }
        
        /// <summary>
        /// Holds a single handler in FOnClick: adding replaces any earlier handler instead of
        /// combining them. Removing clears it only when the same delegate instance is passed.
        /// </summary>
        public event Borland.Vcl.TNotifyEvent OnClick {

             [MethodImpl(MethodImplOptions.Synchronized)]
             add {
                 set_OnClick(value);
             }
             
             [MethodImpl(MethodImplOptions.Synchronized)]
             remove {
                 if (object.ReferenceEquals(get_OnClick(), value)) {
                     set_OnClick(null);
                 }
             }
         }
        
        /// <summary>
        /// Runs the JDBGrid unit's class constructor before this type is first used, so unit-level
        /// initialisation such as DirectionTable is in place.
        /// </summary>
        static TJColumn() {
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TorveLix.Vcl.Units.JDBGrid).TypeHandle);
        }
    }
}
