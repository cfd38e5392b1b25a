/*
 * Shows dataset records in a grid, where each record can span several grid lines, and keeps the
 * base grid's raw rows and columns in step with a data link's buffered records and a column
 * collection. Raw coordinates become data columns through FIndicatorOffset, FTitleOffset,
 * FColsPerRow, FRowsPerRecord and FOffset, which InternalLayout recomputes. Layout work is batched
 * with nested update and layout counters; only the outermost EndLayout lays out, and DeferLayout
 * posts a message to try again later. Input handlers move the data link, and UpdateActive,
 * UpdateRowCount and UpdateScrollBar then bring the grid back in line.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Borland.Delphi;
using Borland.Vcl;
using Borland.Vcl.Units;
using TorveLix.Vcl.Units;


namespace TorveLix.Vcl
{
    [TUnitNameAttribute("TorveLix.Vcl.JDBGrid")]
    public partial class TJCustomDBGrid : TCustomGrid
    {
        /// <summary>
        /// Background for every second record; DrawCell only uses it while
        /// FAlternatingRecordColorChange is true.
        /// </summary>
        internal TColor FAlternatingRecordColor;
        /// <summary>
        /// Enables the alternating record color; SetAlternatingRecordColor turns it on whenever a
        /// color is set outside stream reading.
        /// </summary>
        internal bool FAlternatingRecordColorChange;
        internal TPopupMenu FBlobPopupMenu;
        /// <summary>
        /// Bookmarks of records picked in multi-select mode; cleared when the data source changes
        /// or multi-select is switched off.
        /// </summary>
        internal TJBookmarkList FBookmarks;
        /// <summary>
        /// Data columns on one grid line, computed in InternalLayout as the column count divided by
        /// FRowsPerRecord, never less than 1.
        /// </summary>
        internal int FColsPerRow;
        internal bool FCRtoNextCol;
        /// <summary>
        /// Link to the dataset; its ActiveRecord and BufferCount place the rows, and DrawCell moves
        /// ActiveRecord for a moment to read each painted row's values.
        /// </summary>
        internal TJGridDataLink FDataLink;
        /// <summary>
        /// Height of data rows; 0 lets UpdateTitleRowHeights derive the height from the grid font.
        /// </summary>
        internal int FDataRowHeight;
        internal bool FDefaultDrawing;
        internal bool FDefaultMenuShow;
        /// <summary>
        /// Column at the clicked title depth while an object-view column is dragged; set in
        /// BeginColumnDrag and cleared in EndColumnDrag.
        /// </summary>
        internal TJColumn FDragCol;
        /// <summary>
        /// Editor text as last read by GetEditText or typed through SetEditText; compared with the
        /// field text to decide when the editor needs a refresh, and written back by UpdateData.
        /// </summary>
        internal string FEditText;
        /// <summary>
        /// Number of user-fixed data columns, not counting the indicator column.
        /// </summary>
        internal int FFixedCols;
        internal int FFixedRows;
        internal TColor FFocusedRecordColor;
        internal bool FFocusedRecordColorChange;
        internal bool FInColExit;
        internal TImageList FIndicators;
        /// <summary>
        /// Set when Escape is pressed under primary language ID 18, so that RecordChanged refreshes
        /// the editor; KeyPress clears it again.
        /// </summary>
        internal bool FIsESCKey;
        internal bool FLayoutFromDataset;
        /// <summary>
        /// Nesting depth of BeginLayout; only the outermost EndLayout lays the grid out.
        /// </summary>
        internal byte FLayoutLock;
        /// <summary>
        /// Data-relative cell (raw column minus indicator, raw row minus titles) where a button
        /// column was pressed; MouseUp resets it to -1, -1. DrawCellSpecial uses it to draw the
        /// pushed look.
        /// </summary>
        internal TPoint FMouseDownPos;
        /// <summary>
        /// Line inside the current record, 0 to FRowsPerRecord - 1, that the cursor is on;
        /// RawToDataColumn adds FColsPerRow times this value.
        /// </summary>
        internal int FOffset;
        /// <summary>
        /// Last vertical scroll position seen by WndProc.
        /// </summary>
        internal int FOldPos;
        internal TJDBGridClickEvent FOnCellClick;
        internal TNotifyEvent FOnColEnter;
        internal TNotifyEvent FOnColExit;
        internal TMovedEvent FOnColumnMoved;
        internal TJDrawColumnCellEvent FOnDrawColumnCell;
        internal TDrawDataCellEvent FOnDrawDataCell;
        internal TNotifyEvent FOnEditButtonClick;
        internal TJDBGridClickEvent FOnTitleClick;
        internal TJDBGridOptions FOptions;
        internal TImageList FOrderArrow;
        internal TImeMode FOriginalImeMode;
        internal string FOriginalImeName;
        internal bool FReadOnly;
        /// <summary>
        /// Zero-based dataset record number of the current record, as of the last SetRecordIndex.
        /// </summary>
        internal int FRecordIndex;
        /// <summary>
        /// Number of grid lines that each record spans; never below 1.
        /// </summary>
        internal int FRowsPerRecord;
        /// <summary>
        /// True while a Shift selection is being extended from FSelectionAnchor.
        /// </summary>
        internal bool FSelecting;
        /// <summary>
        /// Bookmark of the record where a Shift selection started.
        /// </summary>
        internal string FSelectionAnchor;
        /// <summary>
        /// Set while CMParentFontChanged copies the font into the title font, so that
        /// TitleFontChanged does not clear ParentFont.
        /// </summary>
        internal bool FSelfChangingTitleFont;
        /// <summary>
        /// Raw row where the indicator of the active record was last drawn; EditingChanged and
        /// Scroll repaint that row.
        /// </summary>
        internal int FSelRow;
        /// <summary>
        /// Buffer used by the picture stream menu handlers to carry a graphic from one record to
        /// another.
        /// </summary>
        internal TStream FStream;
        internal TFont FTitleFont;
        /// <summary>
        /// Number of title rows at the top of the grid; 0 when titles are off.
        /// </summary>
        internal byte FTitleOffset;
        /// <summary>
        /// 1 when the indicator column is shown, else 0; it is subtracted from raw column indexes.
        /// </summary>
        internal byte FIndicatorOffset;
        /// <summary>
        /// Nesting depth of BeginUpdate; while it is non-zero, LayoutChanged skips the layout and
        /// WMSize does not recount rows.
        /// </summary>
        internal byte FUpdateLock;
        internal bool FUserChange;
        /// <summary>
        /// Columns whose Showing is true, rebuilt by InternalLayout.
        /// </summary>
        internal TList FVisibleColumns;
        /// <summary>
        /// Rectangle of the last cell that DrawCell painted as selected.
        /// </summary>
        internal TRect FSelectedRect;
        protected internal bool FUpdateFields;
        /// <summary>
        /// When true, mouse and scroll handlers first pull focus to the grid and give up if it does
        /// not arrive.
        /// </summary>
        protected internal bool FAcquireFocus;

        /// <summary>
        /// Integer copies of enum flag values, so the bit tests below can mask casted state, draw
        /// and shift values.
        /// </summary>
        private const int StateLoading = (int)TComponentState.csLoading;
        private const int StateReading = (int)TComponentState.csReading;
        private const int StateDestroying = (int)TComponentState.csDestroying;
        private const int StateDesigning = (int)TComponentState.csDesigning;
        private const int DrawSelected = (int)TGridDrawState.gdSelected;
        private const int DrawFixed = (int)TGridDrawState.gdFixed;
        private const int ShiftKey = (int)TShiftState.ssShift;
        private const int AltKey = (int)TShiftState.ssAlt;
        private const int CtrlKey = (int)TShiftState.ssCtrl;
        private const int DoubleClick = (int)TShiftState.ssDouble;
        private const int ScrollUp = (int)TGridScrollDirection.sdUp;
        private const int ScrollDown = (int)TGridScrollDirection.sdDown;
        /// <summary>
        /// Message id that DeferLayout posts and InternalLayout removes from the queue.
        /// </summary>
        private const int DeferLayoutMessage = JDBGrid.CM_DEFERLAYOUT;


        /// <summary>
        /// Returns false only when FAcquireFocus is set, the grid can focus, it is not in design
        /// mode, and after SetFocus neither the grid nor its in-place editor has focus. MouseDown
        /// and WMVScroll do nothing in that case.
        /// </summary>
        internal bool AcquireFocus()
        {
            bool result = true;
            if (FAcquireFocus && CanFocus() && ((int)TComponentHelper.get_ComponentState(this) & StateDesigning) == 0)
            {
                SetFocus();
                result = Focused() || ((InplaceEditor != null) && InplaceEditor.Focused());
            }
            return result;
        }


        /// <summary>
        /// Re-syncs after the dataset content changes: row count, scroll bar, current row and
        /// editor. ValidateRect drops any pending update region, and the final Invalidate repaints
        /// the whole grid. Does nothing before a window handle exists.
        /// </summary>
        internal void DataChanged()
        {
            if (base.HandleAllocated())
            {
                UpdateRowCount();
                UpdateScrollBar();
                UpdateActive();
                base.InvalidateEditor();
                Windows.ValidateRect(base.Handle, IntPtr.Zero);
                SetRecordIndex();
                Invalidate();
            }
        }


        /// <summary>
        /// Repaints the indicator cell of the active row, so its icon can switch between browse,
        /// edit and insert.
        /// </summary>
        internal void EditingChanged()
        {
            if ((Options & TJDBGridOptions.jdgIndicator) != 0)
            {
                base.InvalidateCell(0, FSelRow);
            }
        }


        internal bool GetDataLinkEnabled()
        {
            bool result = DataLink != null;
            return result;
        }


        internal TDataSource GetDataSource()
        {
            TDataSource result = FDataLink.DataSource;
            return result;
        }


        internal int GetFieldCount()
        {
            int result = FDataLink.FieldCount;
            return result;
        }


        /// <summary>
        /// Line of a raw row inside its record. With FTitleOffset 1 and FRowsPerRecord 3, raw row 5
        /// gives (5 - 1) % 3 = 1, the record's second line.
        /// </summary>
        internal int GetOffset([In] int ARow)
        {
            int result = (ARow - FTitleOffset) % FRowsPerRecord;
            return result;
        }


        /// <summary>
        /// Goes through SelectedIndex, which already names the drawing column, so a cell covered by
        /// a bound column reports that column's field; null when there are no columns.
        /// </summary>
        internal TField GetSelectedField()
        {
            int i = SelectedIndex;
            TField result;
            if (i != -1)
            {
                result = FColumns[i].FDrawColumn.Field;
            }
            else
            {
                result = null;
            }
            return result;
        }


        /// <summary>
        /// Turns the cursor's raw column into a data column through FOffset, then reports the index
        /// of the column that draws that cell, so bound cells map to their owning column. Returns
        /// -1 when there are no columns.
        /// </summary>
        internal int GetSelectedIndex()
        {
            int result;
            if (FColumns.Count > 0)
            {
                result = RawToDataColumn(Col);
                result = FColumns[result].FDrawColumn.Index;
            }
            else
            {
                result = -1;
            }
            return result;
        }


        /// <summary>
        /// Rebuilds the whole grid geometry from the columns and the data link; skipped while
        /// loading or destroying. Any queued deferred-layout message is removed first, because the
        /// layout happens now.
        /// </summary>
        internal void InternalLayout()
        {
            if (((int)TComponentHelper.get_ComponentState(this) & (StateLoading | StateDestroying)) == 0)
            {
                if (base.HandleAllocated()) JDBGrid.KillMessage(base.Handle, DeferLayoutMessage);
                
                // Unstored columns are dropped before the field map is rebuilt, so stale columns
                // do not survive into the new layout.
                RemoveUnstoredColumns(this);
                FIndicatorOffset = 0;
                if ((Options & TJDBGridOptions.jdgIndicator) != 0)
                {
                    FIndicatorOffset++;
                }
                // The field map is rebuilt from scratch; DefineFieldMap only runs while the link
                // is active.
                FDataLink.ClearMapping();
                if (FDataLink.Active)
                {
                    DefineFieldMap();
                }
                // Double buffering is turned on only for object-view datasets.
                base.DoubleBuffered = (DataLink.DataSet != null && DataLink.DataSet.ObjectView);
                ApplyBindings(this);
                FVisibleColumns.Clear();

                int i;

                for (i = 0; i < FColumns.Count; i++)
                {
                    if (FColumns[i].Showing)
                    {
                        FVisibleColumns.Add(FColumns[i]);
                    }
                }

                // For example, 7 columns and 2 lines per record give 3 columns per line; fewer
                // columns than lines still give 1.
                FColsPerRow = System.Math.Max(FColumns.Count / FRowsPerRecord, 1);
                // The indicator, when shown, is the first base fixed column.
                base.ColCount = FColsPerRow + FIndicatorOffset;
                base.FixedCols = FIndicatorOffset;
                // Puts the user fixed-column count back on top of the indicator.
                SetFixedCols_(FFixedCols);
                FTitleOffset = 0;
                if ((Options & TJDBGridOptions.jdgTitles) != 0)
                {
                    // Titles take one row per record line, but never more rows than there are
                    // columns. Object-view datasets then add rows so each nested depth gets its
                    // own title row; a visible column at depth 2 forces at least 3 title rows.
                    FTitleOffset = (byte)System.Math.Min(FColumns.Count, FRowsPerRecord);
                    if (FDataLink != null && FDataLink.DataSet != null && FDataLink.DataSet.ObjectView)
                    {
                        for (i = 0; i < FColumns.Count; i++)
                        {
                            if (FColumns[i].Showing)
                            {
                                int j = FColumns[i].Depth();
                                if (j >= FTitleOffset) FTitleOffset = (byte)(j + 1);
                            }
                        }
                    }
                }
                // The order matters: the row count depends on the new FTitleOffset, the title
                // heights on the row count, and the bound-column links on FColsPerRow.
                UpdateRowCount();
                UpdateTitleRowHeights(this);
                SetColumnAttributes();
                LinkDrawColumnCells(this);
                UpdateActive();
                Invalidate();
            }
        }


        /// <summary>
        /// Tells whether X,Y lies on the expand button of a title cell, and returns in MasterCol
        /// the column that owns that title at the clicked depth (null outside titles). The button
        /// is a strip as wide as a horizontal scroll-bar arrow, at the right end of the title or at
        /// the left end under right-to-left alignment.
        /// </summary>
        internal bool PtInExpandButton(int X, int Y, ref TJColumn MasterCol)
        {
            TGridCoord mousePos;
            TRect rc;

            MasterCol = null;
            bool result = false;
            mousePos = base.MouseCoord(X, Y);
            if (mousePos.Y < FTitleOffset && FDataLink.Active && mousePos.X >= FIndicatorOffset && RawToDataColumn(mousePos.X, mousePos.Y) < FColumns.Count)
            {
                rc = CalcTitleRect(GetColumns(RawToDataColumn(mousePos.X, mousePos.Y)), mousePos.Y, ref MasterCol);
                if (!UseRightToLeftAlignment())
                {
                    rc.Left = rc.Right - Windows.GetSystemMetrics(Windows.SM_CXHSCROLL);
                }
                else
                {
                    rc.Right = rc.Left + Windows.GetSystemMetrics(Windows.SM_CXHSCROLL);
                }
                result = (MasterCol.Expandable && Types.PtInRect(rc, Types.Point(X, Y)));
            }
            return result;
        }


        /// <summary>
        /// Reader for the Columns property registered in DefineProperties; existing columns are
        /// discarded before the collection is read.
        /// </summary>
        internal void ReadColumns(TReader Reader)
        {
            FColumns.Clear();
            Reader.ReadValue();
            Reader.ReadCollection(Columns);
        }


        /// <summary>
        /// Repaints after a record or field change: a null Field repaints everything, otherwise
        /// every raw column holding a column bound to Field. The editor is refreshed only when the
        /// selected field's text differs from FEditText, and under primary language ID 18 only
        /// after Escape.
        /// </summary>
        internal void RecordChanged(TField Field)
        {
            TField selectedField;
            int i;

            if (base.HandleAllocated())
            {
                if (Field == null)
                {
                    Invalidate();
                }
                else
                {
                    for (i = 0; i < FColumns.Count; i++)
                    {
                        if (Equals(GetColumns(i).Field, Field))
                        {
                            InvalidateCol(DataToRawColumn(i));
                        }
                    }
                }
                selectedField = SelectedField;
                if (Field == null || Equals(selectedField, Field))
                {
                    if (selectedField != null && (selectedField.Text != FEditText))
                    {
                        if (SysUtils.SysLocale.PriLangID != 18 || FIsESCKey)
                        {
                            base.InvalidateEditor();
                            if (InplaceEditor != null)
                            {
                                InplaceEditor.Deselect();
                            }
                        }
                    }
                }
            }
        }


        /// <summary>
        /// A color set outside stream reading also switches its use on. ParentColor is cleared so
        /// that a parent color change does not overwrite the color.
        /// </summary>
        internal void SetAlternatingRecordColor([In] TColor AValue)
        {
            if (FAlternatingRecordColor != AValue)
            {
                FAlternatingRecordColor = AValue;
                if (((int)TComponentHelper.get_ComponentState(this) & StateReading) == 0)
                {
                    FAlternatingRecordColorChange = true;
                }
                ParentColor = false;
                Invalidate();
            }
        }


        /// <summary>
        /// Switches DrawCell's use of the alternating color on or off and repaints on change.
        /// </summary>
        internal void SetAlternatingRecordColorChange([In] bool AValue)
        {
            if (FAlternatingRecordColorChange != AValue)
            {
                FAlternatingRecordColorChange = AValue;
                Invalidate();
            }
        }


        /// <summary>
        /// Copies the given collection into the grid's own columns; FColumns stays owned by the
        /// grid.
        /// </summary>
        internal void SetColumns(TJDBGridColumns Value)
        {
            FColumns.Assign(Value);
        }


        /// <summary>
        /// Changes the data row height while keeping the title rows as they were; their heights are
        /// saved before the base default row height changes and restored after it. Negative values
        /// and the current value are ignored. A value of 0 makes the layout derive the height from
        /// the font.
        /// </summary>
        internal void SetDataRowHeight([In] int AValue)
        {
            int i;
            int[] titleHeights;

            if (FDataRowHeight != AValue && AValue >= 0)
            {
                titleHeights = new int[FTitleOffset];
                try
                {
                    for (i = 0; i < FTitleOffset; i++)
                    {
                        titleHeights[i] = base.get_RowHeights(i);
                    }
                    FDataRowHeight = AValue;
                    if (AValue != 0)
                    {
                        base.DefaultRowHeight = AValue;
                    }
                    else
                    {
                        LayoutChanged();
                        Invalidate();
                    }
                    for (i = 0; i < FTitleOffset; i++)
                    {
                        base.set_RowHeights(i, titleHeights[i]);
                    }
                }
                finally
                {
                    Invalidate();
                }
            }
        }


        /// <summary>
        /// Rejects unidirectional datasets with a database error before anything changes. Bookmarks
        /// are cleared because they belong to the old dataset. FreeNotification makes Notification
        /// clear DataSource if the source is destroyed.
        /// </summary>
        internal void SetDataSource(TDataSource Value)
        {
            if (!object.Equals(Value, FDataLink.DataSource))
            {
                if ((Value != null && Value.DataSet != null) && Value.DataSet.IsUniDirectional)
                {
                    Db.DatabaseError(DBConsts.SDataSetUnidirectional, null);
                }
                FBookmarks.Clear();
                FDataLink.DataSource = Value;
                Value?.FreeNotification(this);
            }
        }


        /// <summary>
        /// Negative values raise an error. Values not below FColsPerRow also raise an error, except
        /// while loading; then the value is only stored, and Loaded applies it again once the
        /// columns exist.
        /// </summary>
        internal void SetFixedCols([In] int AValue)
        {
            if (FFixedCols != AValue)
            {
                if (AValue < 0)
                {
                    JDBGrid.InvalidOp(Consts.SIndexOutOfRange);
                }
                if (AValue >= FColsPerRow)
                {
                    if (((int)TComponentHelper.get_ComponentState(this) & StateLoading) == 0)
                    {
                        JDBGrid.InvalidOp(Consts.SFixedColTooBig);
                    }
                    else
                    {
                        FFixedCols = AValue;
                    }
                }
                else
                {
                    SetFixedCols_(AValue);
                    Invalidate();
                }
            }
        }


        /// <summary>
        /// Applies a fixed-column count under an update lock. LinkActive reconnects the link, which
        /// sets the base fixed columns from FFixedCols, and the selected column is restored. If
        /// this throws, the old count is put back and the exception is swallowed.
        /// </summary>
        internal void SetFixedCols_([In] int AValue)
        {
            BeginUpdate();
            try
            {
                int oldFixedCols = FFixedCols;
                int selectedIndex = SelectedIndex;
                FFixedCols = AValue;
                try
                {
                    LinkActive(DataLink.Active);
                    SelectedIndex = selectedIndex;
                }
                catch
                {
                    FFixedCols = oldFixedCols;
                }
            }
            finally
            {
                EndUpdate();
                Invalidate();
            }
        }


        /// <summary>
        /// Same rules as SetAlternatingRecordColor, for the color of the record that holds the
        /// cursor.
        /// </summary>
        internal void SetFocusedRecordColor([In] TColor AValue)
        {
            if (FFocusedRecordColor != AValue)
            {
                FFocusedRecordColor = AValue;
                if (((int)TComponentHelper.get_ComponentState(this) & StateReading) == 0)
                {
                    FFocusedRecordColorChange = true;
                }
                ParentColor = false;
                Invalidate();
            }
        }


        internal void SetFocusedRecordColorChange([In] bool AValue)
        {
            if (FFocusedRecordColorChange != AValue)
            {
                FFocusedRecordColorChange = AValue;
                Invalidate();
            }
        }


        /// <summary>
        /// In Far East locales, starts from the IME settings captured in CreateWnd. The selected
        /// column overrides the name and the mode when it stores its own, and the result is copied
        /// to the in-place editor.
        /// </summary>
        internal void SetIme()
        {
            if (SysUtils.SysLocale.FarEast && FColumns.Count != 0)
            {
                ImeName = FOriginalImeName;
                ImeMode = FOriginalImeMode;
                TJColumn column = GetColumns(SelectedIndex);
                if (column.IsImeNameStored())
                {
                    ImeName = column.ImeName;
                }
                if (column.IsImeModeStored())
                {
                    ImeMode = column.ImeMode;
                }
                if (InplaceEditor != null)
                {
                    ((InplaceEditor as GridLookupEditList).ImeName) = ImeName;
                    ((InplaceEditor as GridLookupEditList).ImeMode) = ImeMode;
                }
            }
        }


        /// <summary>
        /// Records which line of its record the given raw row is on, for later raw-to-data column
        /// conversions.
        /// </summary>
        internal void SetOffset([In] int ARow)
        {
            FOffset = GetOffset(ARow);
        }


        /// <summary>
        /// Translates grid options into base grid options and applies their side effects. Row
        /// select forces editing and always-show-editor off. Turning multi-select off drops the
        /// selected bookmarks, and turning the indicator on or off shifts the base fixed columns by
        /// one. A change to any of the listed layout flags triggers a relayout and relink.
        /// </summary>
        internal void SetOptions(TJDBGridOptions Value)
        {
            if (FOptions != Value)
            {
                TGridOptions opt = 0;
                if ((Value & TJDBGridOptions.jdgColLines) != 0)
                {
                    opt |= TGridOptions.goFixedVertLine | TGridOptions.goVertLine;
                }
                if ((Value & TJDBGridOptions.jdgRowLines) != 0)
                {
                    opt |= TGridOptions.goFixedHorzLine | TGridOptions.goHorzLine;
                }
                if ((Value & TJDBGridOptions.jdgColumnResize) != 0)
                {
                    opt |= TGridOptions.goColSizing | TGridOptions.goColMoving;
                }
                if ((Value & TJDBGridOptions.jdgRowResize) != 0)
                {
                    opt |= TGridOptions.goRowSizing | TGridOptions.goRowMoving;
                }
                if ((Value & TJDBGridOptions.jdgTabs) != 0)
                {
                    opt |= TGridOptions.goTabs;
                }
                if ((Value & TJDBGridOptions.jdgRowSelect) != 0)
                {
                    opt |= TGridOptions.goRowSelect;
                    Value = Value & ~TJDBGridOptions.jdgAlwaysShowEditor;
                    Value = Value & ~TJDBGridOptions.jdgEditing;
                }
                if ((Value & TJDBGridOptions.jdgEditing) != 0)
                {
                    opt |= TGridOptions.goEditing;
                }
                if ((Value & TJDBGridOptions.jdgAlwaysShowEditor) != 0)
                {
                    opt |= TGridOptions.goAlwaysShowEditor;
                }
                base.Options = opt;
                if ((FOptions & ~Value & TJDBGridOptions.jdgMultiSelect) != 0)
                {
                    FBookmarks.Clear();
                }
                // Flags set in exactly one of the old and new options; old Titles|Tabs and new
                // Tabs|Editing give Titles|Editing.
                TJDBGridOptions changedOptions = (FOptions | Value) & ~(FOptions & Value);

                if ((FOptions & TJDBGridOptions.jdgIndicator) != 0 && (Value & TJDBGridOptions.jdgIndicator) == 0)
                {
                    base.FixedCols -= 1;
                }
                else if ((FOptions & TJDBGridOptions.jdgIndicator) == 0 && (Value & TJDBGridOptions.jdgIndicator) != 0)
                {
                    base.FixedCols += 1;
                }
                FOptions = Value;
                if ((changedOptions & (TJDBGridOptions.jdgEditing | TJDBGridOptions.jdgAlwaysShowEditor | TJDBGridOptions.jdgTitles | TJDBGridOptions.jdgIndicator | TJDBGridOptions.jdgColLines | TJDBGridOptions.jdgRowLines | TJDBGridOptions.jdgRowSelect | TJDBGridOptions.jdgAlwaysShowSelection)) != 0)
                {
                    LayoutChanged();
                    LinkActive(DataLink.Active);
                }
            }
        }


        /// <summary>
        /// Zero-based position of the current dataset record; RecNo 1 gives 0.
        /// </summary>
        internal void SetRecordIndex()
        {
            FRecordIndex = FDataLink.DataSet.RecNo - 1;
        }


        /// <summary>
        /// Values below 1 and the current value are ignored; outside loading, more lines than there
        /// are columns is an error. The cursor goes back to the first line, and the fixed rows grow
        /// to cover the new title rows.
        /// </summary>
        internal void SetRowsPerRecord([In] int AValue)
        {
            if (FRowsPerRecord != AValue && AValue >= 1)
            {
                if ((((int)TComponentHelper.get_ComponentState(this) & StateLoading) == 0 && (AValue > FColumns.Count)))
                {
                    JDBGrid.InvalidOp(JRTLConsts.SRowsPerRecordTooBig);
                }
                FRowsPerRecord = AValue;
                FOffset = 0;
                LayoutChanged();
                base.FixedRows = System.Math.Max(FFixedRows, FTitleOffset);
            }
        }


        /// <summary>
        /// Selects the first column bound to the field; null or an unbound field leaves the
        /// selection unchanged.
        /// </summary>
        internal void SetSelectedField(TField Value)
        {
            int i;

            if (Value != null)
            {
                for (i = 0; i < FColumns.Count; i++)
                {
                    if (Equals(FColumns[i].Field, Value))
                    {
                        SetSelectedIndex(i);
                        break;
                    }
                }
            }
        }


        /// <summary>
        /// Moves the cursor to data column Value on the current record. The raw column is Value
        /// modulo FColsPerRow plus the indicator, and the row shifts by the difference in lines.
        /// With FColsPerRow 3, FOffset 0, Row 7 and Value 4, the target is raw column 1 plus the
        /// indicator, on row 8.
        /// </summary>
        internal void SetSelectedIndex(int Value)
        {
            int x = DataToRawColumn(Value);
            int y = Row + Value / FColsPerRow - FOffset;
            MoveCol(x, 0, y, 0, 0);
            UpdateActive();
        }


        /// <summary>
        /// Lays out again only when titles are shown, since title row heights depend on the title
        /// font.
        /// </summary>
        internal void SetTitleFont(TFont Value)
        {
            FTitleFont.Assign(Value);
            if ((Options & TJDBGridOptions.jdgTitles) != 0)
            {
                LayoutChanged();
            }
        }


        /// <summary>
        /// Change handler of the title font: a change made outside loading, and not by
        /// CMParentFontChanged, stops the grid from following the parent font.
        /// </summary>
        internal void TitleFontChanged(object Sender)
        {
            if (!FSelfChangingTitleFont && ((int)TComponentHelper.get_ComponentState(this) & StateLoading) == 0)
            {
                base.ParentFont = false;
            }
            if ((Options & TJDBGridOptions.jdgTitles) != 0)
            {
                LayoutChanged();
            }
        }


        /// <summary>
        /// Writes FEditText back to the selected field. With an edit mask, the trimmed text goes
        /// through Text; otherwise it is stored through AsString.
        /// </summary>
        internal void UpdateData()
        {
            TField field = SelectedField;
            if (field != null)
            {
                if (GetColumns(SelectedIndex).EditMask != "")
                {
                    field.Text = SysUtils.Trim(FEditText);
                }
                else
                {
                    field.AsString = FEditText;
                }
            }
        }


        /// <summary>
        /// Puts the grid cursor on the raw row of the link's active record; ActiveRecord 2,
        /// FRowsPerRecord 2, FOffset 1 and FTitleOffset 2 give row 2*2+1+2 = 7. On a row change the
        /// editor hides unless it must always show. It is refreshed when the field text no longer
        /// matches FEditText.
        /// </summary>
        internal void UpdateActive()
        {
            TField field;
            int row;

            if (FDataLink.Active && base.HandleAllocated() && ((int)TComponentHelper.get_ComponentState(this) & StateLoading) == 0)
            {
                row = FDataLink.ActiveRecord * FRowsPerRecord + FOffset + FTitleOffset;
                if (Row != row)
                {
                    if ((Options & TJDBGridOptions.jdgAlwaysShowEditor) == 0)
                    {
                        base.HideEditor();
                    }
                    base.MoveColRow(Col, row, false, false);
                    base.InvalidateEditor();
                }
                field = SelectedField;
                if (field != null && (field.Text != FEditText))
                {
                    base.InvalidateEditor();
                }
            }
        }


        /// <summary>
        /// Applies the grid's IME settings to the input system in Far East locales; ColEnter calls
        /// this on each column change.
        /// </summary>
        internal void UpdateIme()
        {
            if (SysUtils.SysLocale.FarEast)
            {
                SetIme();
                Controls.SetImeName(ImeName);
                Controls.SetImeMode(base.Handle, ImeMode);
            }
        }


        /// <summary>
        /// Sizes the base rows to the records the link buffers. The row count is first raised to
        /// 1000 so the visible-row count is not capped by the old count. The buffer is then sized
        /// to min(record count, visible rows / FRowsPerRecord). With 12 visible rows, 2 lines per
        /// record, 2 title rows and 100 records, the buffer is 6 and RowCount is 14. Without data
        /// or a handle there is one empty data row.
        /// </summary>
        internal void UpdateRowCount()
        {
            TJGridDataLink dataLink;
            int oldRowCount = base.RowCount;

            // Fixed rows must stay fewer than all rows, so room for one row below the titles is
            // made first.
            if (base.RowCount <= FTitleOffset)
            {
                base.RowCount = FTitleOffset + 1;
            }
            if (FFixedRows < base.RowCount)
            {
                base.FixedRows = System.Math.Max(FFixedRows, FTitleOffset);
            }
            else
            {
                base.FixedRows = FTitleOffset;
            }
            dataLink = FDataLink;
            if (!dataLink.Active || dataLink.RecordCount == 0 || !base.HandleAllocated())
            {
                base.RowCount = 1 + FTitleOffset;
            }
            else
            {
                base.RowCount = 1000;
                dataLink.BufferCount = base.VisibleRowCount;
                dataLink.BufferCount = System.Math.Min(dataLink.RecordCount, base.VisibleRowCount / FRowsPerRecord);
                base.RowCount = (dataLink.BufferCount * FRowsPerRecord) + FTitleOffset;
                if ((Options & TJDBGridOptions.jdgRowSelect) != 0)
                {
                    base.TopRow = base.FixedRows;
                }
                UpdateActive();
            }
            if (oldRowCount != base.RowCount)
            {
                Invalidate();
            }
        }


        /// <summary>
        /// Writes the columns only when they are customized; default columns are written as an
        /// empty collection because they are rebuilt from the dataset.
        /// </summary>
        internal void WriteColumns(TWriter Writer)
        {
            if (FColumns.State == TJDBGridColumnsState.csCustomized)
            {
                Writer.WriteCollection(Columns);
            }
            else
            {
                Writer.WriteCollection(null);
            }
        }

        /// <summary>
        /// Callback that Loaded hands to every column, so a column change repaints the grid.
        /// </summary>
        public void Invalidated(object Sender)
        {
            Invalidate();
        }
        
        /// <summary>
        /// Passes a bidirectional mode change on to the parents of grids that this grid owns, such
        /// as floating nested-dataset grids.
        /// </summary>
        [MessageMethodAttribute(Controls.CM_BIDIMODECHANGED)]
        public virtual void CMBiDiModeChanged(ref TMessage Message)
        {
            base.CMBiDiModeChanged(ref Message);
            for (var i = 0; i <= TComponentHelper.get_ComponentCount(this) - 1; i++)
            {
                if (TComponentHelper.get_Components(this, i) is TJCustomDBGrid)
                {
                    TJCustomDBGrid grid = (TJCustomDBGrid)TComponentHelper.get_Components(this, i);
                    if (grid.Parent != null)
                    {
                        grid.Parent.BiDiMode = base.BiDiMode;
                    }
                }
            }
        }


        /// <summary>
        /// Handles the message posted by DeferLayout: lays out now if no lock is held, otherwise
        /// goes through DeferLayout again.
        /// </summary>
        [MessageMethodAttribute(DeferLayoutMessage)]
        public virtual void CMDeferLayout(ref object Message)
        {
            if (AcquireLayoutLock())
            {
                EndLayout();
            }
            else
            {
                DeferLayout();
            }
        }


        /// <summary>
        /// At design time, a result of 1 routes the mouse to the grid. Clicks are declined while
        /// the columns are default and the link is inactive or uses default fields. They are
        /// accepted on the expand buttons of customized columns so those can be toggled in the
        /// designer.
        /// </summary>
        [MessageMethodAttribute(Controls.CM_DESIGNHITTEST)]
        public virtual void CMDesignHitTest(ref TWMMouse Msg)
        {
            TJColumn column = default(TJColumn);
            base.CMDesignHitTest(ref Msg);

            if (Msg.Result == 1)
            {
                if (FDataLink == null || (FColumns.State == TJDBGridColumnsState.csDefault && (FDataLink.DefaultFields || !FDataLink.Active)))
                {
                    Msg.Result = 0;
                    return;
                }
            }
            if (Msg.Result == 0 && FDataLink != null && FDataLink.Active && FColumns.State == TJDBGridColumnsState.csCustomized && PtInExpandButton(Msg.XPos, Msg.YPos, ref column))
            {
                Msg.Result = 1;
            }
        }


        /// <summary>
        /// Repaints so the cells switch to or from the gray text used while disabled.
        /// </summary>
        [MessageMethodAttribute(Controls.CM_ENABLEDCHANGED)]
        public virtual void CMEnabledChanged(ref TMessage Message)
        {
            base.CMEnabledChanged(ref Message);
            Invalidate();
        }


        /// <summary>
        /// On leaving the grid, an inserted record that nobody changed is cancelled when
        /// jdgCancelOnExit is set; otherwise pending edits are posted. If that throws, focus
        /// returns to the grid before the exception passes on, so the user stays at the value that
        /// failed.
        /// </summary>
        [MessageMethodAttribute(Controls.CM_EXIT)]
        public virtual void CMExit(ref TWMNoParams Message)
        {
            TDataSet dataSet;
            try
            {
                if (FDataLink.Active)
                {
                    dataSet = FDataLink.DataSet;
                    if ((Options & TJDBGridOptions.jdgCancelOnExit) != 0 && (dataSet.State == TDataSetState.dsInsert) && !dataSet.Modified && !FDataLink.FModified)
                    {
                        dataSet.Cancel();
                    }
                    else
                    {
                        FDataLink.UpdateData();
                    }
                }
            }
            catch
            {
                SetFocus();
                throw;
            }
            base.CMExit(ref Message);
        }


        /// <summary>
        /// Columns refresh their default fonts inside one layout batch, so the grid is laid out
        /// once after all of them change.
        /// </summary>
        [MessageMethodAttribute(Controls.CM_FONTCHANGED)]
        public virtual void CMFontChanged(ref TMessage Message)
        {
            base.CMFontChanged(ref Message);
            BeginLayout();
            try
            {
                int i;

                for (i = 0; i < FColumns.Count; i++)
                {
                    FColumns[i].RefreshDefaultFont();
                }
            }
            finally
            {
                EndLayout();
            }
        }


        /// <summary>
        /// While the grid follows its parent's color, both record colors follow the grid color too,
        /// which replaces custom values.
        /// </summary>
        [MessageMethodAttribute(Controls.CM_PARENTCOLORCHANGED)]
        public virtual void CMParentColorChanged(ref TMessage Message)
        {
            base.CMParentColorChanged(ref Message);
            if (ParentColor && FAlternatingRecordColor != Color)
            {
                FAlternatingRecordColor = Color;
                Invalidate();
            }
            if (ParentColor && FFocusedRecordColor != Color)
            {
                FFocusedRecordColor = Color;
                Invalidate();
            }
        }


        /// <summary>
        /// Following the parent font also copies the font into the title font; the flag keeps
        /// TitleFontChanged from clearing ParentFont during that copy.
        /// </summary>
        [MessageMethodAttribute(Controls.CM_PARENTFONTCHANGED)]
        public virtual void CMParentFontChanged(ref TCMParentFontChanged Message)
        {
            base.CMParentFontChanged(ref Message);
            if (ParentFont)
            {
                FSelfChangingTitleFont = true;
                try
                {
                    TitleFont = Font;
                }
                finally
                {
                    FSelfChangingTitleFont = false;
                }
                LayoutChanged();
            }
        }


        /// <summary>
        /// Button and check-box columns swallow typed characters; KeyDown handles the space bar for
        /// them.
        /// </summary>
        [MessageMethodAttribute(Messages.WM_CHAR)]
        public virtual void WMChar(ref TWMKey Msg)
        {
            TJColumnButtonStyle buttonStyle = GetColumns(SelectedIndex).ButtonStyle;

            if (buttonStyle != TJColumnButtonStyle.cbsButton && buttonStyle != TJColumnButtonStyle.cbsCheck)
            {
                base.WMChar(ref Msg);
            }
        }


        /// <summary>
        /// An IME composition opens the cell editor so that the composed text goes into it.
        /// </summary>
        [MessageMethodAttribute(Messages.WM_IME_STARTCOMPOSITION)]
        public virtual void WMIMEStartComp(ref TMessage Message)
        {
            base.WMIMEStartComp(ref Message);
            ShowEditor();
        }
        
        /// <summary>
        /// In Far East locales, resets the IME settings and restores the default keyboard layout,
        /// unless focus is moving into the in-place editor. Row-select grids with several lines per
        /// record repaint so the selection look changes.
        /// </summary>
        [MessageMethodAttribute(Messages.WM_KILLFOCUS)]
        public virtual void WMKillFocus(ref TWMKillFocus Message)
        {
            if (!SysUtils.SysLocale.FarEast)
            {
                base.WMKillFocus(ref Message);
            }
            else
            {
                ImeName = Forms.Screen.DefaultIme;
                ImeMode = TImeMode.imDontCare;
                base.WMKillFocus(ref Message);
                if (InplaceEditor == null || Message.FocusedWnd != InplaceEditor.Handle)
                {
                    Windows.ActivateKeyboardLayout(Forms.Screen.DefaultKbLayout, Windows.KLF_ACTIVATE);
                }
            }
            if ((Options & TJDBGridOptions.jdgRowSelect) != 0 && FRowsPerRecord > 1)
            {
                Invalidate();
            }
        }


        /// <summary>
        /// Turns the wheel into an Up or Down key press with the current shift state, so wheel
        /// scrolling makes the same record moves as the keyboard. A positive WParam is treated as
        /// up.
        /// </summary>
        [MessageMethodAttribute(Messages.WM_MOUSEWHEEL)]
        public virtual void WMMouseWheel(ref TWMMouseWheel Message)
        {
            TShiftState Shift;

            var message = Messages.UnwrapMessage(Message);
            ushort Key;
            if (message.WParam > 0)
            {
                Key = Windows.VK_UP;
            }
            else
            {
                Key = Windows.VK_DOWN;
            }
            Shift = Forms.KeysToShiftState((ushort)Message.Keys);
            KeyDown(ref Key, Shift);
        }


        /// <summary>
        /// At design time with default columns, the arrow cursor is shown instead of the grid's own
        /// cursors.
        /// </summary>
        [MessageMethodAttribute(Messages.WM_SETCURSOR)]
        public virtual void WMSetCursor(ref TWMSetCursor Msg)
        {
            if (((int)TComponentHelper.get_ComponentState(this) & StateDesigning) != 0)
            {
                if (FDataLink == null || (FColumns.State == TJDBGridColumnsState.csDefault && (FDataLink.DefaultFields || !FDataLink.Active)))
                {
                    Windows.SetCursor(Windows.LoadCursor(0, Windows.IDC_ARROW));
                    return;
                }
            }
            base.WMSetCursor(ref Msg);
        }

        /// <summary>
        /// IME settings are applied again unless focus came back from the in-place editor.
        /// Row-select grids with several lines per record relink to redraw their selection.
        /// </summary>
        [MessageMethodAttribute(Messages.WM_SETFOCUS)]
        public virtual void WMSetFocus(ref TWMSetFocus Message)
        {
            if (InplaceEditor == null || Message.FocusedWnd != InplaceEditor.Handle)
            {
                SetIme();
            }
            base.WMSetFocus(ref Message);
            if ((Options & TJDBGridOptions.jdgRowSelect) != 0 && FRowsPerRecord > 1)
            {
                LinkActive(FDataLink.Active);
            }
        }

        /// <summary>
        /// The row count follows the new size unless an update lock is held, as it is during
        /// CreateWnd.
        /// </summary>
        [MessageMethodAttribute(Messages.WM_SIZE)]
        public virtual void WMSize(ref TWMSize Message)
        {
            base.WMSize(ref Message);
            if (UpdateLock == 0) UpdateRowCount();
            InvalidateTitles();
        }

        [MessageMethodAttribute(Messages.WM_HSCROLL)]
        public virtual void WMHScroll(ref TWMScroll Message)
        {
            base.WMHScroll(ref Message);
            Invalidate();
        }

        /// <summary>
        /// Scroll-bar input moves the data link, not the grid rows; UpdateScrollBar later places
        /// the thumb.
        /// </summary>
        [MessageMethodAttribute(Messages.WM_VSCROLL)]
        public virtual unsafe void WMVScroll(ref TWMScroll Message)
        {
            TDataSet dataSet;
            tagSCROLLINFO scrollInfo = default(tagSCROLLINFO);
            if (AcquireFocus() && FDataLink.Active)
            {
                dataSet = FDataLink.DataSet;
                switch (Message.ScrollCode)
                {
                    case Windows.SB_LINEUP:
                        // Moves to the record just above the first buffered one; with ActiveRecord
                        // 3 this is MoveBy(-4).
                        FDataLink.MoveBy((-FDataLink.ActiveRecord) - 1);
                        break;
                    case Windows.SB_LINEDOWN:
                        // Moves to the record just past the last buffered one; with 5 buffered
                        // records and ActiveRecord 1 this is MoveBy(4).
                        FDataLink.MoveBy(FDataLink.RecordCount - FDataLink.ActiveRecord);
                        break;
                    case Windows.SB_PAGEUP:
                        FDataLink.MoveBy(-base.VisibleRowCount);
                        break;
                    case Windows.SB_PAGEDOWN:
                        FDataLink.MoveBy(base.VisibleRowCount);
                        break;
                    case Windows.SB_THUMBPOSITION:
                        // Sequenced datasets map the thumb track position straight to a record
                        // number, clamped to the first and last records.
                        if (dataSet.IsSequenced())
                        {
                            scrollInfo.cbSize = (uint)sizeof(tagSCROLLINFO);
                            scrollInfo.fMask = Windows.SIF_ALL;
                            Windows.GetScrollInfo(base.Handle, Windows.SB_VERT, ref scrollInfo);
                            if (scrollInfo.nTrackPos <= 1)
                            {
                                dataSet.First();
                            }
                            else if (scrollInfo.nTrackPos >= dataSet.RecordCount)
                            {
                                dataSet.Last();
                            }
                            else
                            {
                                dataSet.RecNo = scrollInfo.nTrackPos;
                            }
                        }
                        else
                        {
                            // Other datasets use the five-position scale set by UpdateScrollBar: 0
                            // goes to the first record, 1 a page up, 3 a page down, 4 to the last
                            // record. Position 2 does nothing.
                            switch (Message.Pos)
                            {
                                case 0:
                                    dataSet.First();
                                    break;
                                case 1:
                                    FDataLink.MoveBy(-base.VisibleRowCount);
                                    break;
                                case 3:
                                    FDataLink.MoveBy(base.VisibleRowCount);
                                    break;
                                case 4:
                                    dataSet.Last();
                                    break;
                            }
                        }
                        break;
                    case Windows.SB_BOTTOM:
                        dataSet.Last();
                        break;
                    case Windows.SB_TOP:
                        dataSet.First();
                        break;
                }
            }
        }


        /// <summary>
        /// Takes a layout level only when neither an update nor a layout lock is held. A caller
        /// that gets true is expected to finish with EndLayout or DeferLayout.
        /// </summary>
        protected internal bool AcquireLayoutLock()
        {
            bool result = (FUpdateLock == 0 && FLayoutLock == 0);
            if (result)
            {
                BeginLayout();
            }
            return result;
        }


        /// <summary>
        /// For object-view datasets, the drag takes the column at the clicked title depth and
        /// starts from that column's first raw column.
        /// </summary>
        protected internal override bool BeginColumnDrag(ref int Origin, ref int Destination, [In] TPoint MousePt)
        {
            int i;

            bool result = base.BeginColumnDrag(ref Origin, ref Destination, MousePt);

            if (result && DataLink.DataSet != null && DataLink.DataSet.ObjectView)
            {
                int y;

                y = base.MouseCoord(MousePt.X, MousePt.Y).Y;
                FDragCol = ColumnAtDepth(FColumns[RawToDataColumn(Origin)], y);
                if (FDragCol != null)
                {
                    i = DataToRawColumn(FDragCol.Index);
                    if (Origin != i)
                    {
                        Origin = i;
                    }
                    Destination = Origin;
                }
            }
            return result;
        }


        /// <summary>
        /// Also takes an update lock; the column collection's update starts only at the outermost
        /// level.
        /// </summary>
        protected internal void BeginLayout()
        {
            BeginUpdate();
            if (FLayoutLock == 0)
            {
                FColumns.BeginUpdate();
            }
            FLayoutLock++;
        }


        /// <summary>
        /// Each call needs a matching EndUpdate.
        /// </summary>
        protected internal void BeginUpdate()
        {
            FUpdateLock++;
        }

        /// <summary>
        /// Handles a click or a space press on a button or check-box column. When the grid, the
        /// column or the dataset cannot be modified, or there is no field, only the click events
        /// fire. For a Boolean check-box field, the dataset is put into edit (errors ignored) and
        /// the value changes according to the column's ButtonState before the click events fire.
        /// With a non-zero ButtonState the value goes from null to true, true to false, and false
        /// to null.
        /// </summary>
        protected internal virtual void ButtonCheckBoxClick(TJColumn Column)
        {
            TField field;

            TJColumnButtonStyle buttonStyle;
            if (ReadOnly || Column.Field == null || Column.ReadOnly || !FDataLink.DataSet.CanModify)
            {
                CellClick(Column);
            }
            else
            {
                buttonStyle = Column.ButtonStyle;
                if (buttonStyle == TJColumnButtonStyle.cbsCheck)
                {
                    field = Column.Field;
                    if (field.DataType == TFieldType.ftBoolean && DataSource.State != TDataSetState.dsInactive)
                    {
                        try
                        {
                            if (DataSource.State == TDataSetState.dsBrowse)
                            {
                                DataSource.DataSet.Edit();
                            }
                        }
                        catch { }
                        if (Column.ButtonState == 0)
                        {
                            if (field.IsNull)
                            {
                                field.AsBoolean = true;
                            }
                            if (field.AsBoolean)
                            {
                                field.AsBoolean = false;
                            }
                            else
                            {
                                field.AsBoolean = true;
                            }
                        }
                        else if (field.IsNull)
                        {
                            field.AsBoolean = true;
                        }
                        else if (field.AsBoolean)
                        {
                            field.AsBoolean = false;
                        }
                        else
                        {
                            field.Clear();
                        }
                    }
                }
                CellClick(Column);
            }
        }


        /// <summary>
        /// In object-view datasets, column sizing is refused on title rows above a column's depth,
        /// where the cell belongs to a parent column that spans several children.
        /// </summary>
        protected internal override void CalcSizingState(int X, int Y, ref TGridState State, ref int Index, ref int SizingPos, ref int SizingOfs, ref TGridDrawInfo FixedInfo)
        {
            base.CalcSizingState(X, Y, ref State, ref Index, ref SizingPos, ref SizingOfs, ref FixedInfo);
            if (State == TGridState.gsColSizing && FDataLink != null && FDataLink.DataSet != null && FDataLink.DataSet.ObjectView)
            {
                TGridCoord coord = base.MouseCoord(X, Y);
                coord.X = RawToDataColumn(coord.X);
                if (coord.X >= 0 && coord.X < FColumns.Count && FColumns[coord.X].Depth() > coord.Y)
                {
                    State = TGridState.gsNormal;
                }
            }
        }


        /// <summary>
        /// Rectangle covered by a column on the record line of ARawRow. It spans from the cell of
        /// the column's drawing column to the cell of that column's end column, so a bound group
        /// draws as one box.
        /// </summary>
        protected internal TRect CalcRect(TJColumn Col, int ARawRow)
        {
            var result = base.CellRect(DataToRawColumn(Col.Index), ARawRow);
            TPoint startCell = GetRelativeCell(this, Col.FDrawColumn.Index, ARawRow);
            TPoint endCell = GetRelativeCell(this, Col.FDrawColumn.FDrawEndColumn.Index, ARawRow);
            return base.BoxRect(startCell.X, startCell.Y, endCell.X, endCell.Y);
        }


        /// <summary>
        /// Rectangle of the title of the column that owns Col at depth ARow, with that owner
        /// returned in MasterCol. The left edge starts at the owner's raw column, or at the
        /// leftmost scrolled column when the owner is off screen. The right edge grows over each
        /// following column with the same owner and stops at cells that are off screen; under
        /// right-to-left canvas order the left edge moves instead. A title whose column ends above
        /// the last fixed row is stretched to the bottom of the fixed area.
        /// </summary>
        protected internal TRect CalcTitleRect(TJColumn Col, int ARow, ref TJColumn MasterCol)
        {
            int i, Index;
            bool BidiRowOrder;
            var Result = default(TRect);
            var fixedInfo = default(TGridDrawInfo);
            MasterCol = ColumnAtDepth(Col, ARow);
            if (MasterCol != null)
            {
                Index = DataToRawColumn(MasterCol.Index);
                if (Index >= base.LeftCol)
                {
                    i = MasterCol.Depth();
                }
                else
                {
                    Index = base.LeftCol;
                    if (Col.Depth() > ARow)
                    {
                        i = ARow;
                    }
                    else
                    {
                        i = Col.Depth();
                    }
                }
                Result = base.CellRect(Index, i);
                BidiRowOrder = (this.UseRightToLeftAlignment() && base.Canvas.CanvasOrientation == TCanvasOrientation.coLeftToRight);

                for (i = Col.Index; i < FColumns.Count; i++)
                {
                    if (!Equals(ColumnAtDepth(GetColumns(i), ARow), MasterCol))
                    {
                        break;
                    }
                    else if (!BidiRowOrder)
                    {
                        Index = base.CellRect(DataToRawColumn(i), ARow).Right;
                        if (Index == 0)
                        {
                            break;
                        }
                        Result.Right = System.Math.Max(Result.Right, Index);
                    }
                    else
                    {
                        Index = base.CellRect(DataToRawColumn(i), ARow).Left;
                        if (Index >= base.ClientWidth)
                        {
                            break;
                        }
                        Result.Left = Index;
                    }
                }
                Index = Col.Depth();
                if ((Index <= ARow) && (Index < base.FixedRows - 1))
                {
                    base.CalcFixedInfo(ref fixedInfo);
                    Result.Bottom = (fixedInfo.Vert.FixedBoundary - fixedInfo.Vert.EffectiveLineWidth);
                }
            }
            return Result;
        }


        /// <summary>
        /// Undoes one BeginLayout without laying out; the column update ends only when the
        /// outermost level is released.
        /// </summary>
        protected internal void CancelLayout()
        {
            if (FLayoutLock > 0)
            {
                if (FLayoutLock == 1)
                {
                    FColumns.EndUpdate();
                }
                FLayoutLock--;
                EndUpdate();
            }
        }


        /// <summary>
        /// A key is accepted only while the link is active and the selected column's field accepts
        /// the character.
        /// </summary>
        protected internal override bool CanEditAcceptKey(char Key)
        {
            TJColumn column = GetColumns(SelectedIndex);
            bool result;
            if (FDataLink.Active == false || column.Field == null || column.Field.IsValidChar(Key) == false)
            {
                result = false;
            }
            else
            {
                result = true;
            }
            return result;
        }


        /// <summary>
        /// Decides whether the selected cell can be edited; when it can, it puts the link into edit
        /// and marks it modified. Blob-like field types are excluded, unless memos are shown as
        /// text or the field has an OnSetText handler.
        /// </summary>
        protected internal override bool CanEditModify()
        {
            TJColumn column;
            bool result = false;
            if (!ReadOnly && FDataLink.Active && !FDataLink.ReadOnly)
            {
                column = GetColumns(SelectedIndex);

                FieldTypeFlags noBlobs = 
                    FieldTypeFlags.ftBytes | FieldTypeFlags.ftVarBytes | FieldTypeFlags.ftBlob | FieldTypeFlags.ftMemo | FieldTypeFlags.ftGraphic | FieldTypeFlags.ftFmtMemo | 
                    FieldTypeFlags.ftParadoxOle | FieldTypeFlags.ftDBaseOle | FieldTypeFlags.ftTypedBinary | FieldTypeFlags.ftCursor | FieldTypeFlags.ftADT | FieldTypeFlags.ftArray | 
                    FieldTypeFlags.ftReference | FieldTypeFlags.ftDataSet;
                if (column.ShowMemoText)
                {
                    noBlobs = noBlobs & ~(FieldTypeFlags.ftMemo | FieldTypeFlags.ftFmtMemo);
                }
                if (!column.ReadOnly && column.Field != null && column.Field.CanModify)
                {
                    TFieldType fieldType = column.Field.DataType;
                    // Each TFieldType ordinal is used as a bit position in the mask; ordinals of
                    // 64 or more cannot be masked and count as editable.
                    if ((int)fieldType >= 64 || ((ulong)noBlobs & (1UL << (int)fieldType)) == 0 || column.Field.OnSetText != null)
                    {
                        FDataLink.Edit();
                        result = FDataLink.Editing;
                        if (result)
                        {
                            FDataLink.Modified();
                        }
                    }
                }
            }
            return result;
        }


        /// <summary>
        /// The editor is not shown while a layout lock is held. When the component state is empty,
        /// it is also not shown for button or check-box columns, which are drawn and clicked
        /// instead.
        /// </summary>
        protected internal override bool CanEditShow()
        {
            bool result;
            if (LayoutLock != 0 || base.CanEditShow() == false)
            {
                result = false;
            }
            else
            {
                result = true;
            }
            if (TComponentHelper.get_ComponentState(this) == 0)
            {
                TJColumnButtonStyle buttonStyle = GetColumns(SelectedIndex).ButtonStyle;
                if (buttonStyle == TJColumnButtonStyle.cbsButton || buttonStyle == TJColumnButtonStyle.cbsCheck)
                {
                    result = false;
                }
            }
            return result;
        }


        /// <summary>
        /// Fires the column's own click handler first, then the grid's.
        /// </summary>
        protected internal virtual void CellClick(TJColumn Column)
        {
            if (Column.FOnClick != null)
            {
                Column.FOnClick(Column);
            }
            if (FOnCellClick != null)
            {
                FOnCellClick(Column);
            }
        }


        /// <summary>
        /// For object-view datasets, keeps the drop target among the columns that share the dragged
        /// column's parent. A target under another parent is pulled back to the first sibling when
        /// dragging left, or to the nearest earlier sibling when dragging right. A drop to the
        /// right of the dragged column lands after the last column that belongs to the target at
        /// the drag depth. Relies on FDragCol from BeginColumnDrag.
        /// </summary>
        protected internal override bool CheckColumnDrag(ref int Origin, ref int Destination, [In] TPoint MousePt)
        {
            bool result = base.CheckColumnDrag(ref Origin, ref Destination, MousePt);
            if (result && DataLink.DataSet != null && DataLink.DataSet.ObjectView)
            {
                int i;
                if (FDragCol == null)
                {
                    SysUtils.Assert("アサートの", "TorveLix.Vcl.JDBGrid.pas", 6248);
                }
                int depth = FDragCol.Depth();
                if (Destination != Origin)
                {
                    TJColumn column = ColumnAtDepth(FColumns[RawToDataColumn(Destination)], depth);
                    if (!Equals(column.ParentColumn, FDragCol.ParentColumn))
                    {
                        if (Destination < Origin)
                        {
                            column = FColumns[FDragCol.ParentColumn.Index + 1];
                        }
                        else
                        {
                            i = column.Index;

                            while (!Equals(column.ParentColumn, FDragCol.ParentColumn))
                            {
                                i--;
                                column = FColumns[i];
                            }
                        }
                    }
                    if (column.Index > FDragCol.Index)
                    {
                        i = column.Index + 1;

                        while ((i < FColumns.Count) && Equals(ColumnAtDepth(FColumns[i], depth), column))
                        {
                            i++;
                        }
                        column = FColumns[i - 1];
                    }
                    Destination = DataToRawColumn(column.Index);
                }
            }
            return result;
        }


        /// <summary>
        /// The IME settings follow the new column before the event fires.
        /// </summary>
        protected internal virtual void ColEnter()
        {
            UpdateIme();
            if (FOnColEnter != null)
            {
                FOnColEnter(this);
            }
        }


        protected internal virtual void ColExit()
        {
            if (FOnColExit != null)
            {
                FOnColExit(this);
            }
        }


        /// <summary>
        /// Walks up parent columns until the depth is at most ADepth; a depth-2 column asked for
        /// depth 0 gives its top-level ancestor. A null input gives null.
        /// </summary>
        protected internal TJColumn ColumnAtDepth(TJColumn Col, int ADepth)
        {
            TJColumn result = Col;
            while (result?.Depth() > ADepth)
            {
                result = result.ParentColumn;
            }
            return result;
        }


        /// <summary>
        /// The base grid reports raw columns. They are turned into data indexes with the current
        /// line offset before the column moves, and the event receives the data indexes.
        /// </summary>
        protected internal override void ColumnMoved(int FromIndex, int ToIndex)
        {
            FromIndex = RawToDataColumn(FromIndex);
            ToIndex = RawToDataColumn(ToIndex);
            FColumns[FromIndex].Index = ToIndex;
            InternalLayout();
            if (FOnColumnMoved != null)
            {
                FOnColumnMoved(this, FromIndex, ToIndex);
            }
        }


        //剪贴板
        protected internal void CopyToClipBoardBitmap()
        {
            // Copies a blob-like selected field to the clipboard through a temporary picture;
            // other field types are ignored.
            TPicture pic;
            if (SelectedField != null)
            {
                switch (SelectedField.DataType)
                {
                    case TFieldType.ftGraphic:
                    case TFieldType.ftParadoxOle:
                    case TFieldType.ftBlob:
                    case TFieldType.ftDBaseOle:
                    case TFieldType.ftTypedBinary:
                        pic = new TPicture();
                        try
                        {
                            pic.Assign(SelectedField);
                            Clipbrd.Clipboard().Assign(pic.Graphic);
                        }
                        finally
                        {
                            pic.Free();
                        }
                        break;
                }
            }
        }


        /// <summary>
        /// Override point for the column collection class the grid builds.
        /// </summary>
        protected internal virtual TJDBGridColumns CreateColumns()
        {
            TJDBGridColumns result = new TJDBGridColumns(this, TJColumn.ColumnClass.Instance);
            return result;
        }


        /// <summary>
        /// Override point for the data link class the grid builds.
        /// </summary>
        protected internal virtual TJGridDataLink CreateDataLink()
        {
            TJGridDataLink result = new TJGridDataLink(this);
            return result;
        }


        /// <summary>
        /// The in-place editor is a GridLookupEditList; GetJEditStyle and SetIme cast the editor to
        /// that type.
        /// </summary>
        protected internal override TInplaceEdit CreateEditor()
        {
            TInplaceEdit result = new GridLookupEditList(this);
            return result;
        }


        /// <summary>
        /// The window is created under an update lock, so WMSize does not recount rows before the
        /// grid is ready; the counts, active row and scroll bar are then set once. The IME settings
        /// current at this point become the defaults that SetIme returns to.
        /// </summary>
        protected internal override void CreateWnd()
        {
            BeginUpdate();
            try
            {
                base.CreateWnd();
            }
            finally
            {
                EndUpdate();
            }
            UpdateRowCount();
            UpdateActive();
            UpdateScrollBar();
            FOriginalImeName = ImeName;
            FOriginalImeMode = ImeMode;
        }


        /// <summary>
        /// Cutting needs the link in edit: the picture is copied first, then the field is cleared.
        /// </summary>
        protected internal void CutToClipBoardBitmap()
        {
            TFieldType fieldType;
            if (SelectedField != null)
            {
                fieldType = SelectedField.DataType;
                switch (fieldType)
                {
                    case TFieldType.ftGraphic:
                    case TFieldType.ftParadoxOle:
                    case TFieldType.ftBlob:
                    case TFieldType.ftDBaseOle:
                    case TFieldType.ftTypedBinary:
                        if (FDataLink.Edit())
                        {
                            CopyToClipBoardBitmap();
                            SelectedField.Clear();
                        }
                        break;
                }
            }
        }


        /// <summary>
        /// Raw column of a data column on its own line. With FColsPerRow 3 and the indicator shown,
        /// data column 4 maps to 4 % 3 + 1 = 2.
        /// </summary>
        protected internal int DataToRawColumn(int ACol)
        {
            int result = (ACol % FColsPerRow) + FIndicatorOffset;
            return result;
        }


        /// <summary>
        /// Like the one-argument form, but also returns the line: columns on the first line keep
        /// the current FOffset, others get ACol / FColsPerRow.
        /// </summary>
        protected internal void DataToRawColumn(ref int ACol, ref int Offset)
        {
            if (ACol < FColsPerRow)
            {
                Offset = FOffset;
                ACol = ACol + FIndicatorOffset;
            }
            else
            {
                Offset = ACol / FColsPerRow;
                ACol = (ACol % FColsPerRow) + FIndicatorOffset;
            }
        }


        /// <summary>
        /// Posts the deferred-layout message unless one is already queued, then releases one layout
        /// level without laying out.
        /// </summary>
        protected internal void DeferLayout()
        {
            tagMSG msg;

            if (base.HandleAllocated() && (Windows.PeekMessage(out msg, base.Handle, DeferLayoutMessage, DeferLayoutMessage, 0u) == false))
            {
                Windows.PostMessage(base.Handle, DeferLayoutMessage, 0, 0);
            }
            CancelLayout();
        }


        /// <summary>
        /// Customized columns map their field names with a sparse map, so a column whose field is
        /// missing keeps its place. Default columns map each visible dataset field by its full
        /// name.
        /// </summary>
        protected internal virtual void DefineFieldMap()
        {
            int I;
            TField field;

            if (FColumns.State == TJDBGridColumnsState.csCustomized)
            {
                DataLink.SparseMap = true;
                for (I = 0; I < FColumns.Count; I++)
                {
                    FDataLink.AddMapping((FColumns[I]).FieldName);
                }
            }
            else
            {
                DataLink.SparseMap = false;
                TDataSet dataSet = DataLink.DataSet;
                for (I = 0; I < dataSet.FieldList.Count; I++)
                {
                    field = dataSet.FieldList.get_Fields(I);
                    if (field.Visible)
                    {
                        DataLink.AddMapping(field.FullName);
                    }
                }
            }
        }


        /// <summary>
        /// Columns are streamed only when they differ from what would be rebuilt: customized with
        /// no ancestor, in a different state from the ancestor, or customized with contents unequal
        /// to the ancestor's.
        /// </summary>
        protected internal override void DefineProperties(TFiler Filer)
        {
            bool hasData;

            TJDBGridColumnsState state = Columns.State;
            if (Filer.Ancestor == null)
            {
                hasData = (state == TJDBGridColumnsState.csCustomized);
            }
            else if (state != ((TJCustomDBGrid)Filer.Ancestor).Columns.State)
            {
                hasData = true;
            }
            else
            {
                hasData = (state == TJDBGridColumnsState.csCustomized) && !Classes.CollectionsEqual(FColumns, ((TJCustomDBGrid)Filer.Ancestor).Columns, this, ((TJCustomDBGrid)Filer.Ancestor));
            }
            Filer.DefineProperty("Columns", new TReaderProc(ReadColumns), new TWriterProc(WriteColumns), hasData);
        }


        /// <summary>
        /// Paints one cell; while loading it only fills the background. Otherwise raw coordinates
        /// become data coordinates, with a negative row for titles and a negative column for the
        /// indicator. The cell is then painted as an indicator, title or data cell, and each
        /// record's values are read by moving the link's ActiveRecord to that row for a moment.
        /// </summary>
        protected internal override void DrawCell(int ACol, int ARow, TRect ARect, TGridDrawState AState)
        {
            FrameRectOffset state = default(FrameRectOffset);
            state.ARect = ARect;

            if (((int)TComponentHelper.get_ComponentState(this) & StateLoading) != 0)
            {
                base.Canvas.Brush.Color = Color;
                base.Canvas.FillRect(state.ARect);
            }
            else
            {
                TJColumn column;
                TJColumn cellColumn;
                int i, X, indicatorIndex, RecordNumberSave;
                bool InRows;
                string Text;
                int R;


                int rawRow = ARow;
                ARow -= FTitleOffset;
                ACol -= FIndicatorOffset;
                // Data cells inside user-fixed columns lose the fixed look; in row-select mode the
                // cursor's row is drawn selected.
                if (((byte)AState & DrawFixed) != 0 && ACol >= 0 && ARow >= 0)
                {
                    AState = (TGridDrawState)(byte)((byte)AState & ~DrawFixed);
                    if ((Options & TJDBGridOptions.jdgRowSelect) != 0 && rawRow == Row)
                    {
                        AState = (TGridDrawState)(byte)((byte)AState | DrawSelected);
                    }
                }
                // With both grid-line options on, a fixed cell shrinks by 1 pixel for the raised
                // edge drawn at the end and its text is inset 1; otherwise the text inset is 2.
                if (((byte)AState & DrawFixed) != 0 && (Options & (TJDBGridOptions.jdgRowLines | TJDBGridOptions.jdgColLines)) == (TJDBGridOptions.jdgRowLines | TJDBGridOptions.jdgColLines))
                {
                    Windows.InflateRect(ref state.ARect, -1, -1);
                    state.FrameOffs = 1;
                }
                else
                {
                    state.FrameOffs = 2;
                }
                // Buffer index of the record the row belongs to; title rows keep their negative
                // row.
                if (ARow >= 0)
                {
                    R = ARow / FRowsPerRecord;
                }
                else
                {
                    R = ARow;
                }
                if ((((byte)AState & DrawFixed) != 0) && (ACol < 0))
                {
                    base.Canvas.Brush.Color = FixedColor;
                    base.Canvas.FillRect(state.ARect);

                    if (DataLink != null && DataLink.Active)
                    {
                        InRows = false;
                        if (ARow >= 0)
                        {
                            // The active record is swapped only for the selection check and is
                            // always put back, so painting never moves the cursor.
                            RecordNumberSave = FDataLink.ActiveRecord;
                            try
                            {
                                FDataLink.ActiveRecord = R;
                                InRows = IsRowSelected(this);
                            }
                            finally
                            {
                                FDataLink.ActiveRecord = RecordNumberSave;
                            }
                        }
                        if ((R == FDataLink.ActiveRecord) || InRows)
                        {
                            // Indicator image index: 0 on the active record while browsing, 1
                            // while editing, 2 while inserting. In multi-select browsing it is 3
                            // for other selected records and 4 for the active one.
                            indicatorIndex = 0;
                            if (FDataLink.DataSet != null)
                            {
                                switch (FDataLink.DataSet.State)
                                {
                                    case TDataSetState.dsEdit:
                                        indicatorIndex = 1;
                                        break;

                                    case TDataSetState.dsInsert:
                                        indicatorIndex = 2;
                                        break;

                                    case TDataSetState.dsBrowse:
                                        if (InRows)
                                        {
                                            if (R != FDataLink.ActiveRecord)
                                            {
                                                indicatorIndex = 3;
                                            }
                                            else
                                            {
                                                indicatorIndex = 4;
                                            }
                                        }
                                        break;
                                }
                            }

                            FIndicators.BkColor = FixedColor;
                            
                            // The image is right-aligned inside the frame and centered vertically.
                            X = state.ARect.Right - FIndicators.Width - state.FrameOffs;
                            if (base.Canvas.CanvasOrientation == TCanvasOrientation.coRightToLeft)
                            {
                                X++;
                            }

                            FIndicators.Draw(base.Canvas, X, (state.ARect.Top + state.ARect.Bottom - FIndicators.Height) >> 1, indicatorIndex, true);

                            if (R == FDataLink.ActiveRecord)
                            {
                                // Remembers where the active indicator sits, so EditingChanged and
                                // Scroll can repaint it.
                                FSelRow = ARow + FTitleOffset;
                            }
                        }
                    }
                }
                else
                {
                    TCanvas cv = base.Canvas;

                    // Column index from line and column. With FColsPerRow 3 and FRowsPerRecord 2,
                    // data row 3 and data column 1 give 1 + 3*(3%2) = 4. Title rows count back
                    // from the last line. Indexes past the last column fall back to the column on
                    // the first line, then to column 0.
                    if (ARow < 0)
                    {
                        i = ACol + FColsPerRow * ((FRowsPerRecord + ARow) % FRowsPerRecord);
                    }
                    else
                    {
                        i = ACol + FColsPerRow * (ARow % FRowsPerRecord);
                    }

                    if (i >= FColumns.Count)
                    {
                        i = ACol;
                    }

                    if (i >= FColumns.Count)
                    {
                        i = 0;
                    }

                    cellColumn = FColumns[i];
                    column = FColumns[i];
                    // Title cells are drawn at once; data cells switch to the column that draws
                    // them and take that column's full box.
                    if (ARow < 0)
                    {
                        DrawTitleCell(ref state, this, ACol, ARow + FTitleOffset, column, ref AState);
                    }
                    else
                    {
                        state.ARect = CalcRect(column, ARow + FTitleOffset);
                        column = column.FDrawColumn;
                    }

                    // A column that is not shown draws nothing further.
                    if (!column.Showing)
                    {
                        return;
                    }
                    if (((byte)AState & DrawFixed) == 0)
                    {
                        cv.Font = column.Font;
                        cv.Brush.Color = column.Color;
                        // Every second record gets the alternating color; with 2 lines per record,
                        // data rows 2 and 3 are alternate, while rows 0, 1, 4 and 5 are not. The
                        // focused record color then takes precedence.
                        if (((ARow % (FRowsPerRecord << 1)) >= FRowsPerRecord) && FAlternatingRecordColorChange)
                        {
                            cv.Brush.Color = FAlternatingRecordColor;
                        }
                        if (FFocusedRecordColorChange && FDataLink.Active && (R == FDataLink.ActiveRecord))
                        {
                            cv.Brush.Color = FFocusedRecordColor;
                        }
                    }
                    if (ARow >= 0)
                    {
                        if ((FDataLink == null) || !FDataLink.Active)
                        {
                            cv.FillRect(state.ARect);
                        }
                        else
                        {
                            // Memo text is read as a string when memos are shown, and a read error
                            // leaves the text empty; other fields use DisplayText.
                            Text = "";
                            RecordNumberSave = FDataLink.ActiveRecord;
                            try
                            {
                                FDataLink.ActiveRecord = R;
                                if (column.Field != null)
                                {
                                    TFieldType textFieldType = column.Field.DataType;
                                    if ((textFieldType == TFieldType.ftMemo || textFieldType == TFieldType.ftFmtMemo) && column.ShowMemoText)
                                    {
                                        try
                                        {
                                            Text = column.Field.AsString;
                                        }
                                        catch
                                        {
                                        }
                                    }
                                    else
                                    {
                                        Text = column.Field.DisplayText;
                                    }
                                }
                                if ((RecordNumberSave == R) && (Options & TJDBGridOptions.jdgRowSelect) != 0)
                                {
                                    AState = (TGridDrawState)(byte)((byte)AState | DrawSelected);
                                }
                                // A cell inside the bound box of the cursor's column, on the
                                // cursor's record, is drawn selected as well.
                                if (((RecordNumberSave == R) && InBindColumn(Col, Row, cellColumn)))
                                {
                                    AState = (TGridDrawState)(byte)((byte)AState | DrawSelected);
                                }
                                if (((byte)AState & DrawSelected) != 0)
                                {
                                    FSelectedRect = state.ARect;
                                }
                                // Multi-selected records and selected cells take the system
                                // highlight colors; a disabled grid then grays the text on top of
                                // that.
                                bool IsHighlighted = HighlightCell(ACol, ARow, Text, AState);
                                if (IsHighlighted)
                                {
                                    cv.Brush.Color = Graphics.clHighlight;
                                    cv.Font.Color = Graphics.clHighlightText;
                                }
                                if (!base.Enabled)
                                {
                                    cv.Font.Color = Graphics.clGrayText;
                                }

                                // With default drawing on, special button styles and blob-like
                                // fields shown as images or memo text go through DrawCellSpecial.
                                // Everything else is written as text with the column's alignment
                                // and word wrap.
                                if (FDefaultDrawing)
                                {
                                    bool drawSpecial;
                                    TJColumnButtonStyle columnButtonStyle = column.ButtonStyle;
                                    if (columnButtonStyle == TJColumnButtonStyle.cbsButton || columnButtonStyle == TJColumnButtonStyle.cbsCheck)
                                    {
                                        drawSpecial = true;
                                    }
                                    else if (column.Field == null)
                                    {
                                        drawSpecial = false;
                                    }
                                    else
                                    {
                                        switch (column.Field.DataType)
                                        {
                                            case TFieldType.ftMemo:
                                            case TFieldType.ftFmtMemo:
                                                drawSpecial = column.ShowMemoText;
                                                break;
                                            case TFieldType.ftGraphic:
                                            case TFieldType.ftParadoxOle:
                                            case TFieldType.ftBlob:
                                            case TFieldType.ftDBaseOle:
                                            case TFieldType.ftTypedBinary:
                                                drawSpecial = column.ShowImages;
                                                break;
                                            default:
                                                drawSpecial = false;
                                                break;
                                        }
                                    }
                                    if (drawSpecial)
                                    {
                                        DrawCellSpecial(ACol, ARow, column, state.ARect, AState);
                                    }
                                    else
                                    {
                                        JDBGrid.WriteText(base.Canvas, state.ARect, 2, 2, Text, column.Alignment, column.AlignmentV, column.Wordrap, UseRightToLeftAlignmentForField(column.Field, column.Alignment));
                                    }
                                }

                                // The older per-field event fires only with default columns, while
                                // the column event always fires. Both run after default drawing,
                                // so handlers can paint over it.
                                if (FColumns.State == TJDBGridColumnsState.csDefault)
                                {
                                    DrawDataCell(state.ARect, column.Field, AState);
                                }
                                DrawColumnCell(state.ARect, ACol, column, AState);
                            }
                            finally
                            {
                                FDataLink.ActiveRecord = RecordNumberSave;
                            }

                            if (column.ButtonStyle == TJColumnButtonStyle.cbsButton)
                            {
                                Windows.InflateRect(ref state.ARect, -2, -2);
                            }
                            // A focus rectangle marks the selected cell only at run time, outside
                            // row select, without an update lock, and when the grid is its form's
                            // active control.
                            if (FDefaultDrawing && ((byte)AState & DrawSelected) != 0)
                            {
                                if ((Options & TJDBGridOptions.jdgAlwaysShowSelection) != 0 || Focused())
                                {
                                    if ((((int)TComponentHelper.get_ComponentState(this) & StateDesigning) == 0) && (((Options & TJDBGridOptions.jdgRowSelect) == 0) && (UpdateLock == 0) && Equals(Forms.ValidParentForm(this, true).ActiveControl, this)))
                                    {
                                        Windows.DrawFocusRect(cv.Handle, ref state.ARect);
                                    }
                                }
                            }
                        }
                    }
                }

                // Restores the 1-pixel inset and draws raised edges around fixed cells when both
                // grid-line options are on.
                if ((((byte)AState & DrawFixed) != 0) && (Options & (TJDBGridOptions.jdgRowLines | TJDBGridOptions.jdgColLines)) == (TJDBGridOptions.jdgRowLines | TJDBGridOptions.jdgColLines))
                {
                    Windows.InflateRect(ref state.ARect, 1, 1);
                    Windows.DrawEdge(base.Canvas.Handle, ref state.ARect, Windows.BDR_RAISEDINNER, Windows.BF_BOTTOMRIGHT);
                    Windows.DrawEdge(base.Canvas.Handle, ref state.ARect, Windows.BDR_RAISEDINNER, Windows.BF_TOPLEFT);
                }
            }
        }

        /// <summary>
        /// Paints cells that are not plain text: push buttons, drawn pressed while the mouse is
        /// down on them; check boxes for Boolean fields; and pictures or memo text for blob-like
        /// fields, depending on the column settings.
        /// </summary>
        protected internal void DrawCellSpecial(int ACol, int ARow, TJColumn Column, TRect ARect, TGridDrawState AState)
        {
            TRect R = default(TRect);

            int I;
            TCanvas cv;
            ColumnRectInfo state = default(ColumnRectInfo);
            state.ARect = ARect;
            state.Column = Column;

            TJColumnButtonStyle buttonStyle = state.Column.ButtonStyle;
            switch (buttonStyle)
            {
                case TJColumnButtonStyle.cbsButton:
                    cv = base.Canvas;
                    R = state.ARect;
                    I = Windows.DFCS_BUTTONPUSH | Windows.DFCS_ADJUSTRECT;
                    if (ARow == FMouseDownPos.Y && ACol == FMouseDownPos.X)
                    {
                        I = I | Windows.DFCS_PUSHED;
                    }
                    Windows.DrawFrameControl(cv.Handle, ref R, Windows.DFC_BUTTON, (uint)I);
                    cv.Font.Color = Font.Color;
                    cv.Pen.Color = Graphics.clBtnShadow;
                    cv.Brush.Color = Graphics.clBtnFace;
                    (state.Column.FGlyph as TButtonGlyph).Draw(base.Canvas, R, Types.Point(0, 0), state.Column.FButtonCaption, state.Column.FLayout, state.Column.FMargin, state.Column.FSpacing, state.Column.FState, state.Column.FTransparent, base.DrawTextBiDiModeFlags(0));
                    break;

                case TJColumnButtonStyle.cbsCheck:
                    base.Canvas.FillRect(state.ARect);
                    if (state.Column.Field != null && state.Column.Field.DataType == TFieldType.ftBoolean)
                    {
                        // The check box is a square whose side is the smaller of the cell's width
                        // and height, at least 10, centered. A 40x16 cell gives a 16-pixel box
                        // placed 12 pixels from the left.
                        if (state.ARect.Bottom - state.ARect.Top > state.ARect.Right - state.ARect.Left)
                        {
                            I = state.ARect.Right - state.ARect.Left;
                        }
                        else
                        {
                            I = state.ARect.Bottom - state.ARect.Top;
                        }
                        if (I < 10)
                        {
                            I = 10;
                        }
                        R.Left = state.ARect.Left + ((state.ARect.Right - state.ARect.Left - I) / 2);
                        R.Top = state.ARect.Top + ((state.ARect.Bottom - state.ARect.Top - I) / 2);
                        R.Right = R.Left + I;
                        R.Bottom = R.Top + I;
                        // A null value draws the three-state checked look, true draws checked and
                        // false draws unchecked.
                        if (state.Column.Field == null)
                        {
                            I = Windows.DFCS_BUTTON3STATE | Windows.DFCS_CHECKED;
                        }
                        else
                        {
                            if (state.Column.Field.IsNull)
                            {
                                I = Windows.DFCS_BUTTON3STATE | Windows.DFCS_CHECKED;
                            }
                            else
                            {
                                if (state.Column.Field.AsBoolean)
                                {
                                    I = Windows.DFCS_CHECKED;
                                }
                                else
                                {
                                    I = 0;
                                }
                            }
                        }
                        if (!base.Enabled)
                        {
                            I |= Windows.DFCS_INACTIVE;
                        }
                        Windows.DrawFrameControl(base.Canvas.Handle, ref R, Windows.DFC_BUTTON, (uint)I);
                    }
                    break;

                default:
                    // DrawCell only sends default-style columns here when they have a field.
                    switch (state.Column.Field.DataType)
                    {
                        case TFieldType.ftGraphic:
                        case TFieldType.ftParadoxOle:
                        case TFieldType.ftBlob:
                        case TFieldType.ftDBaseOle:
                        case TFieldType.ftTypedBinary:

                            if (state.Column.ShowImages)
                            {
                                DrawImageCell(ref state, this);
                            }
                            break;
                    }
                    switch (state.Column.Field.DataType)
                    {
                        case TFieldType.ftMemo:
                        case TFieldType.ftFmtMemo:

                            if (state.Column.ShowMemoText)
                            {
                                DrawMemoCell(ref state, this);
                            }
                            break;
                    }
                    break;
            }
        }


        /// <summary>
        /// Raises the column drawing event, if it is set, with the data column index.
        /// </summary>
        protected internal virtual void DrawColumnCell([In] TRect Rect, int DataCol, TJColumn Column, TGridDrawState State)
        {
            if (get_OnDrawColumnCell() != null)
            {
                get_OnDrawColumnCell()(this, Rect, DataCol, Column, State);
            }
        }


        protected internal virtual void DrawDataCell([In] TRect Rect, TField Field, TGridDrawState State)
        {
            if (FOnDrawDataCell != null)
            {
                FOnDrawDataCell(this, Rect, Field, State);
            }
        }


        /// <summary>
        /// Data column for display column ACol on the line of ARow, which defaults to the cursor
        /// row: ACol plus that line times FColsPerRow.
        /// </summary>
        protected internal int DspToRawColumn(int ACol, int ARow = -1)
        {
            if (ARow == -1)
            {
                ARow = Row;
            }
            int result = ACol + GetOffset(ARow) * FColsPerRow;
            return result;
        }


        /// <summary>
        /// Without a handler, the button opens the nested-dataset popup for the selected column.
        /// </summary>
        protected internal virtual void EditButtonClick()
        {
            if (FOnEditButtonClick != null)
            {
                FOnEditButtonClick(this);
            }
            else
            {
                ShowPopupEditor(GetColumns(SelectedIndex), int.MinValue, int.MinValue);
            }
        }


        protected internal override bool EndColumnDrag(ref int Origin, ref int Destination, [In] TPoint MousePt)
        {
            bool result = base.EndColumnDrag(ref Origin, ref Destination, MousePt);
            FDragCol = null;
            return result;
        }


        /// <summary>
        /// Releases one layout level. Only the outermost level lays the grid out and ends the
        /// column update; the counters drop even if the layout throws.
        /// </summary>
        protected internal void EndLayout()
        {
            if (FLayoutLock > 0)
            {
                try
                {
                    try
                    {
                        if (FLayoutLock == 1)
                        {
                            InternalLayout();
                        }
                    }
                    finally
                    {
                        if (FLayoutLock == 1)
                        {
                            FColumns.EndUpdate();
                        }
                    }
                }
                finally
                {
                    FLayoutLock--;
                    EndUpdate();
                }
            }
        }


        /// <summary>
        /// Calls beyond the matching BeginUpdate leave the count at zero.
        /// </summary>
        protected internal void EndUpdate()
        {
            if (FUpdateLock > 0)
            {
                FUpdateLock--;
            }
        }


        /// <summary>
        /// Null for out-of-range indexes or an inactive link.
        /// </summary>
        protected internal TField GetColField(int DataCol)
        {
            TField result = null;
            if (DataCol >= 0 && FDataLink.Active && DataCol < FColumns.Count)
            {
                result = GetColumns(DataCol).Field;
            }
            return result;
        }


        /// <summary>
        /// Limits length only for string fields; other types return 0.
        /// </summary>
        protected internal override int GetEditLimit()
        {
            int result = 0;
            if (SelectedField != null)
            {
                TFieldType fieldType = SelectedField.DataType;
                if (fieldType == TFieldType.ftString || fieldType == TFieldType.ftWideString)
                {
                    result = SelectedField.Size;
                }
            }
            return result;
        }


        /// <summary>
        /// Edit mask of the field under raw column ACol; ARow is not used, so the column is
        /// resolved with the current line offset.
        /// </summary>
        protected internal override string GetEditMask(int ACol, int ARow)
        {
            TJColumn column;
            string result = "";
            if (FDataLink.Active)
            {
                column = GetColumns(RawToDataColumn(ACol));
                if (column.Field != null)
                {
                    result = column.Field.EditMask;
                }
            }
            return result;
        }


        /// <summary>
        /// Maps the grid's own edit styles onto the base ones; button and check styles have no
        /// counterpart there and give simple.
        /// </summary>
        protected internal override TEditStyle GetEditStyle(int ACol, int ARow)
        {
            TEditStyle result = TEditStyle.esSimple;
            switch (GetJEditStyle(ACol, ARow))
            {
                case TJEditStyle.esSimple:
                    result = TEditStyle.esSimple;
                    break;
                case TJEditStyle.esEllipsis:
                    result = TEditStyle.esEllipsis;
                    break;
                case TJEditStyle.esPickList:
                    result = TEditStyle.esPickList;
                    break;
            }
            return result;
        }


        /// <summary>
        /// Loads the field text into the editor and keeps a copy in FEditText for later comparison
        /// and write-back.
        /// </summary>
        protected internal override string GetEditText(int ACol, int ARow)
        {
            TJColumn column;
            string result = "";
            if (FDataLink.Active)
            {
                column = GetColumns(RawToDataColumn(ACol));
                if (column.Field != null)
                {
                    result = column.Field.Text;
                }
            }
            FEditText = result;
            return result;
        }


        /// <summary>
        /// Display text of the field for data column ACol; empty when there is none.
        /// </summary>
        protected internal string GetFieldValue(int ACol)
        {
            TField field;

            string result = "";
            field = GetColField(ACol);
            if (field != null)
            {
                result = field.DisplayText;
            }
            return result;
        }


        /// <summary>
        /// Picks the editor style for the selected column and tells the editor whether to fill its
        /// list from a data list. The automatic style gives a pick list for editable lookup fields,
        /// for columns with a list source, key field and list field, and for a non-empty pick list.
        /// It gives an ellipsis for reference and nested dataset fields. ACol and ARow are not
        /// used.
        /// </summary>
        protected internal TJEditStyle GetJEditStyle(int ACol, int ARow)
        {
            TJEditStyle result;
            (InplaceEditor as GridLookupEditList).FUseDataList = false;
            TJColumn column = GetColumns(SelectedIndex);
            result = TJEditStyle.esSimple;
            switch (column.ButtonStyle)
            {
                case TJColumnButtonStyle.cbsEllipsis:
                    result = TJEditStyle.esEllipsis;
                    break;
                case TJColumnButtonStyle.cbsAuto:
                    if (column.Field != null)
                    {
                        TField field = column.Field;
                        if (field.FieldKind == TFieldKind.fkLookup)
                        {
                            TField keyField = field.DataSet.FieldByName(field.KeyFields);
                            if ((keyField != null && keyField.CanModify == true && ((column.AssignedValues & TJColumnValues.cvReadOnly) == 0 || column.ReadOnly == false) && (!field.ReadOnly && DataLink.Active && !DataLink.ReadOnly)))
                            {
                                result = TJEditStyle.esPickList;
                                (InplaceEditor as GridLookupEditList).FUseDataList = true;
                            }
                        }
                        else
                        {
                            if (column.ListSource != null && column.KeyField != "" && column.ListField != "")
                            {
                                result = TJEditStyle.esPickList;
                                (InplaceEditor as GridLookupEditList).FUseDataList = true;
                            }
                            else
                            {
                                if (column.PickList != null && column.PickList.Count > 0 && column.ReadOnly == false)
                                {
                                    result = TJEditStyle.esPickList;
                                }
                                else
                                {
                                    TFieldType fieldType = field.DataType;
                                    if (fieldType == TFieldType.ftReference || fieldType == TFieldType.ftDataSet)
                                    {
                                        result = TJEditStyle.esEllipsis;
                                    }
                                }
                            }
                        }
                    }
                    break;
                case TJColumnButtonStyle.cbsButton:
                    result = TJEditStyle.esButton;
                    break;

                case TJColumnButtonStyle.cbsCheck:
                    result = TJEditStyle.esCheck;
                    break;
            }
            return result;
        }


        /// <summary>
        /// Highlights the cell when multi-select finds the current record among the bookmarks;
        /// DrawCell has moved the active record to the painted row, so Bookmark is that row's
        /// record. Otherwise a selected cell is highlighted when the selection always shows or the
        /// grid has focus, provided no update lock is held or row select is on.
        /// </summary>
        protected internal virtual bool HighlightCell(int DataCol, int DataRow, [In] string Value, TGridDrawState AState)
        {
            bool result = false;
            int i = default(int);
            if ((Options & TJDBGridOptions.jdgMultiSelect) != 0 && DataLink.Active)
            {
                result = FBookmarks.Find(DataLink.DataSource.DataSet.Bookmark, ref i);
            }
            if (!result)
            {
                if (((byte)AState & DrawSelected) != 0 && ((Options & TJDBGridOptions.jdgAlwaysShowSelection) != 0 || Focused()) && (UpdateLock == 0 || (Options & TJDBGridOptions.jdgRowSelect) != 0))
                {
                    result = true;
                }
            }
            return result;
        }


        /// <summary>
        /// Tells whether the center of cell ACol,ARow lies inside Column's box on the cursor's
        /// record. The record's first raw row is Row minus Row % FRowsPerRecord, and the column's
        /// line is added to it.
        /// </summary>
        protected internal bool InBindColumn(int ACol, int ARow, TJColumn Column)
        {
            int RelrowIndex, RelColIndex;
            bool result;
            TRect cellRect = base.CellRect(ACol, ARow);
            TRect rc;
            TPoint p = Types.Point(cellRect.Left + ((cellRect.Right - cellRect.Left) / 2), cellRect.Top + ((cellRect.Bottom - cellRect.Top) / 2));
            RelrowIndex = Row % FRowsPerRecord;
            RelColIndex = Column.Index / FColsPerRow;
            rc = CalcRect(Column, (Row - RelrowIndex) + RelColIndex);
            result = Types.PtInRect(rc, p);
            return result;
        }


        protected internal void InvalidateCol(int ACol)
        {
            base.InvalidateCol(ACol);
        }


        protected internal void InvalidateRow(int ARow)
        {
            base.InvalidateRow(ARow);
        }


        /// <summary>
        /// Repaints only the strip from the top of the control to the end of the fixed rows.
        /// </summary>
        protected internal void InvalidateTitles()
        {
            TRect rect;
            TGridDrawInfo fixedInfo = default(TGridDrawInfo);
            if (base.HandleAllocated() && (Options & TJDBGridOptions.jdgTitles) != 0)
            {
                base.CalcFixedInfo(ref fixedInfo);
                rect = Types.Rect(0, 0, base.Width, fixedInfo.Vert.FixedBoundary);
                Windows.InvalidateRect(base.Handle, ref rect, false);
            }
        }
        
        
        /// <summary>
        /// Runs the user's key handler first; if it changed the key, the grid repaints and pending
        /// messages are processed before the new key is acted on. Keys the grid accepts then move
        /// the data link. With Ctrl, Up and Down jump within the buffered records and Delete
        /// deletes. Plain keys move lines, columns and pages, or insert, cancel and edit. Left and
        /// Right swap under right-to-left alignment.
        /// </summary>
        protected internal override void KeyDown(ref ushort Key, TShiftState Shift)
        {
            ShiftStateHolder state = default(ShiftStateHolder);
            state.Shift = Shift;

            var userEvents = base.OnKeyDown;
            if (userEvents != null)
            {
                ushort oldKey = Key;
                userEvents(this, ref Key, state.Shift);
                if (oldKey != Key)
                {
                    Invalidate();
                    Forms.Application.ProcessMessages();
                }
            }
            if (FDataLink.Active && CanGridAcceptKey(Key, state.Shift))
            {
                TDataSet dataSet;
                if (this.UseRightToLeftAlignment())
                {
                    if (Key == Windows.VK_LEFT)
                    {
                        Key = Windows.VK_RIGHT;
                    }
                    else if (Key == Windows.VK_RIGHT)
                    {
                        Key = Windows.VK_LEFT;
                    }
                }
                dataSet = FDataLink.DataSet;
                if (((int)state.Shift & CtrlKey) != 0)
                {
                    switch (Key)
                    {
                        case Windows.VK_UP:
                        case Windows.VK_DOWN:
                        case Windows.VK_PRIOR:
                        case Windows.VK_NEXT:
                        case Windows.VK_HOME:
                        case Windows.VK_END:
                            ClearSelection(this);
                            break;
                    }
                    switch (Key)
                    {
                        case Windows.VK_UP:
                        case Windows.VK_PRIOR:
                            // Ctrl+Up and Ctrl+PageUp go to the first buffered record; Ctrl+Down
                            // and Ctrl+PageDown go to the last.
                            FDataLink.MoveBy(-FDataLink.ActiveRecord);
                            break;
                        case Windows.VK_DOWN:
                        case Windows.VK_NEXT:
                            FDataLink.MoveBy((FDataLink.BufferCount - FDataLink.ActiveRecord) - 1);
                            break;
                        case Windows.VK_LEFT:
                            MoveCol(FIndicatorOffset, 1);
                            break;
                        case Windows.VK_RIGHT:
                            MoveCol(ColCount - 1, -1);
                            break;
                        case Windows.VK_HOME:
                            dataSet.First();
                            break;
                        case Windows.VK_END:
                            dataSet.Last();
                            break;
                        case Windows.VK_DELETE:
                            // Deletes the selected bookmarks when there are any, else the current
                            // record, once ConfirmDelete agrees.
                            if ((!ReadOnly && !dataSet.IsEmpty() && (Options & TJDBGridOptions.jdgAllowUserToDeleteRows) != 0 
                                 && dataSet.CanModify && ConfirmDelete(this)))
                            {
                                if (FBookmarks.Count > 0)
                                {
                                    FBookmarks.Delete();
                                }
                                else
                                {
                                    dataSet.Delete();
                                }
                            }
                            break;
                    }
                }
                else
                {
                    switch (Key)
                    {
                        case Windows.VK_UP:
                            // Row select moves whole records; otherwise Up and Down move one line
                            // inside the record and cross into the next record at its edges.
                            if ((Options & TJDBGridOptions.jdgRowSelect) != 0)
                            {
                                FDataLink.MoveBy(-1);
                            }
                            else
                            {
                                PrevRow(ref state, this, true, true);
                            }
                            break;
                        case Windows.VK_DOWN:
                            if ((Options & TJDBGridOptions.jdgRowSelect) != 0)
                            {
                                FDataLink.MoveBy(1);
                            }
                            else
                            {
                                NextRow(ref state, this, true, true);
                            }
                            break;

                        case Windows.VK_LEFT:
                            // In row select, Left and Right move between the lines of a record,
                            // not between columns.
                            if ((Options & TJDBGridOptions.jdgRowSelect) != 0)
                            {
                                PrevRow(ref state, this, false, true);
                            }
                            else
                            {
                                MoveCol(Col - 1, -1);
                            }
                            break;
                        case Windows.VK_RIGHT:
                            if ((Options & TJDBGridOptions.jdgRowSelect) != 0)
                            {
                                NextRow(ref state, this, false, true);
                            }
                            else
                            {
                                MoveCol(Col + 1, 1);
                            }
                            break;

                        case Windows.VK_HOME:
                            // Home and End go to the first or last record when there is only one
                            // column or row select is on; otherwise they go to the first or last
                            // column.
                            if ((ColCount == (FIndicatorOffset + 1)) || ((Options & TJDBGridOptions.jdgRowSelect) != 0))
                            {
                                ClearSelection(this);
                                dataSet.First();
                            }
                            else
                            {
                                MoveCol(FIndicatorOffset, 1);
                            }
                            break;
                        case Windows.VK_END:
                            if ((ColCount == (FIndicatorOffset + 1)) || ((Options & TJDBGridOptions.jdgRowSelect) != 0))
                            {
                                ClearSelection(this);
                                dataSet.Last();
                            }
                            else
                            {
                                MoveCol(ColCount - 1, -1);
                            }
                            break;

                        case Windows.VK_NEXT:
                            ClearSelection(this);
                            FDataLink.MoveBy(base.VisibleRowCount);
                            break;
                        case Windows.VK_PRIOR:
                            ClearSelection(this);
                            FDataLink.MoveBy(-base.VisibleRowCount);
                            break;

                        case Windows.VK_INSERT:
                            if (dataSet.CanModify && !ReadOnly && (Options & TJDBGridOptions.jdgEditing) != 0)
                            {
                                ClearSelection(this);
                                dataSet.Insert();
                            }
                            break;
                        case Windows.VK_TAB:
                            if (((int)state.Shift & AltKey) == 0)
                            {
                                NextCol(ref state, this, ((int)state.Shift & ShiftKey) == 0);
                            }
                            break;
                        case Windows.VK_RETURN:
                            // Enter acts like Tab when CRtoNextCol is on, and the key is consumed.
                            if (FCRtoNextCol && ((int)state.Shift & AltKey) == 0)
                            {
                                NextCol(ref state, this, ((int)state.Shift & ShiftKey) == 0);
                                Key = 0;
                            }
                            break;
                        case Windows.VK_ESCAPE:
                            // Under primary language ID 18, Escape sets FIsESCKey so that
                            // RecordChanged refreshes the editor.
                            if (SysUtils.SysLocale.PriLangID == 18)
                            {
                                FIsESCKey = true;
                            }
                            FDataLink.Reset();
                            ClearSelection(this);
                            if ((Options & TJDBGridOptions.jdgAlwaysShowEditor) == 0)
                            {
                                base.HideEditor();
                            }
                            break;
                        case Windows.VK_F2:
                            EditorMode = true;
                            break;
                    }
                }
                // Printable keys are consumed on button and check-box columns; the space bar
                // clicks them.
                TJColumnButtonStyle buttonStyle = GetColumns(SelectedIndex).ButtonStyle;
                if (buttonStyle == TJColumnButtonStyle.cbsButton || buttonStyle == TJColumnButtonStyle.cbsCheck)
                {
                    if (Key >= 32 && Key < 256)
                    {
                        if (Key == 32)
                        {
                            ButtonCheckBoxClick(GetColumns(SelectedIndex));
                        }
                        Key = 0;
                    }
                }
            }
        }


        /// <summary>
        /// Enter posts the edit before the base grid sees it, unless the editor always shows. For
        /// blob-like fields the editor hides, and the control characters made by Ctrl+C, Ctrl+V and
        /// Ctrl+X copy, paste and cut pictures. Any key press clears FIsESCKey.
        /// </summary>
        protected internal override void KeyPress(ref char Key)
        {
            FIsESCKey = false;
            if ((Options & TJDBGridOptions.jdgAlwaysShowEditor) == 0 && Key == '\r')
            {
                FDataLink.UpdateData();
            }
            base.KeyPress(ref Key);
            if (SelectedField != null)
            {
                switch (SelectedField.DataType)
                {
                    case TFieldType.ftGraphic:
                    case TFieldType.ftParadoxOle:
                    case TFieldType.ftBlob:
                    case TFieldType.ftDBaseOle:
                    case TFieldType.ftTypedBinary:
                        base.HideEditor();
                        switch (Key)
                        {
                            case '\u0003':
                                CopyToClipBoardBitmap();
                                break;
                            case '\u0016':
                                PasteFromClipBoardBitmap();
                                break;
                            case '\u0018':
                                CutToClipBoardBitmap();
                                break;
                        }
                        break;
                }
            }
        }


        /// <summary>
        /// Lays out at once when no lock is held; otherwise nothing happens here.
        /// </summary>
        protected internal virtual void LayoutChanged()
        {
            if (AcquireLayoutLock())
            {
                EndLayout();
            }
        }


        /// <summary>
        /// Reacts to the link turning on or off. The editor hides when the link is inactive, the
        /// bookmarks follow the link, the grid is laid out again, docked grids owned by this grid
        /// are freed, and the scroll bar is refreshed. For an active link, the fixed columns and
        /// rows are then set again, ignoring errors from the base grid.
        /// </summary>
        protected internal virtual void LinkActive(bool Value)
        {
            if (!Value)
            {
                base.HideEditor();
            }

            FBookmarks.LinkActive(Value);
            try
            {
                LayoutChanged();
            }
            finally
            {
                Component component;
                // Runs backward because freeing an owned component removes it from this list.
                for (int i = TComponentHelper.get_ComponentCount(this) - 1; i >= 0; i--)
                {
                    component = TComponentHelper.get_Components(this, i);
                    if (component is TJCustomDBGrid && (component as TJCustomDBGrid).DragKind == TDragKind.dkDock)
                    {
                        TObjectHelper.Free(component);
                    }
                }
                UpdateScrollBar();
                if (Value && (Options & TJDBGridOptions.jdgAlwaysShowEditor) != 0)
                {
                    ShowEditor();
                }
            }

            if (Value)
            {
                try
                {
                    base.FixedCols = FFixedCols + FIndicatorOffset;
                    if (FFixedRows < base.RowCount)
                    {
                        base.FixedRows = System.Math.Max(FFixedRows, FTitleOffset);
                    }
                    else
                    {
                        base.FixedRows = FTitleOffset;
                    }
                }
                catch
                {
                }
            }
        }


        /// <summary>
        /// After streaming, each column gets the repaint callback, the fixed-column count stored
        /// during loading is checked and applied, and the grid is laid out.
        /// </summary>
        protected internal override void Loaded()
        {
            int i;

            base.Loaded();
            if (FColumns.Count > 0)
            {
                base.ColCount = FColumns.Count;
            }
            for (i = 0; i < FColumns.Count; i++)
            {
                FColumns[i].FInvalidate = Invalidated;
            }
            SetFixedCols(FFixedCols);
            LayoutChanged();
        }


        /// <summary>
        /// Clicks first need focus. A double left click goes to DblClick. Sizing clicks, and title
        /// clicks at design time or with column resizing, go to the base grid after pending edits
        /// are posted. A click on the indicator title corner starts a dock drag, and a click on an
        /// expand button toggles its column.
        /// </summary>
        protected internal override void MouseDown(TMouseButton Button, TShiftState Shift, int X, int Y)
        {
            TJColumn column = default(TJColumn);
            if (AcquireFocus())
            {
                if ((((int)Shift & DoubleClick) != 0) && (Button == TMouseButton.mbLeft))
                {
                    this.DblClick();
                }
                else if (base.Sizing(X, Y))
                {
                    FDataLink.UpdateData();
                    base.MouseDown(Button, Shift, X, Y);
                }
                else
                {
                    int oldCol, oldRow;
                    TJBookmarkList bookmarks;
                    TGridCoord rawCoord = base.MouseCoord(X, Y);
                    if (rawCoord.X < 0 && rawCoord.Y < 0)
                    {
                        base.MouseDown(Button, Shift, X, Y);
                    }
                    else if (base.DragKind == TDragKind.dkDock && rawCoord.X < FIndicatorOffset && rawCoord.Y < FTitleOffset && ((int)TComponentHelper.get_ComponentState(this) & StateDesigning) == 0)
                    {
                        base.BeginDrag(false, -1);
                    }
                    else if (PtInExpandButton(X, Y, ref column))
                    {
                        column.Expanded = !column.Expanded;
                        Windows.ReleaseCapture();
                        base.UpdateDesigner();
                    }
                    else
                    {
                        if ((((int)TComponentHelper.get_ComponentState(this) & StateDesigning) != 0 || (Options & TJDBGridOptions.jdgColumnResize) != 0) && (rawCoord.Y < FTitleOffset))
                        {
                            FDataLink.UpdateData();
                            base.MouseDown(Button, Shift, X, Y);
                            return;
                        }
                        if (FDataLink.Active)
                        {
                            BeginUpdate();
                            try
                            {
                                FDataLink.UpdateData();
                                base.HideEditor();
                                oldCol = Col;
                                oldRow = Row;
                                // Moves the link by the record difference between the old and new
                                // rows. With FTitleOffset 1 and 2 lines per record, going from row
                                // 3 to row 6 moves from record 1 to record 2, so MoveBy(1).
                                if ((rawCoord.Y >= FTitleOffset) && ((rawCoord.Y - Row) != 0))
                                {
                                    int oldRecord = (Row - FTitleOffset) / FRowsPerRecord;
                                    int newRecord = (rawCoord.Y - FTitleOffset) / FRowsPerRecord;

                                    if (oldRecord != newRecord)
                                    {
                                        FDataLink.MoveBy(newRecord - oldRecord);
                                    }
                                }
                                // A title click selects the matching line of the current record.
                                if (rawCoord.Y < FTitleOffset)
                                {
                                    rawCoord.Y = (Row / FRowsPerRecord * FRowsPerRecord) + (rawCoord.Y % FRowsPerRecord);
                                }
                                if (rawCoord.X >= FIndicatorOffset)
                                {
                                    MoveCol(rawCoord.X, 0, rawCoord.Y, 0, 0);
                                }
                                // In multi-select, Ctrl toggles the clicked record; otherwise the
                                // selection becomes just that record.
                                if ((Button == TMouseButton.mbLeft) && ((Options & TJDBGridOptions.jdgMultiSelect) != 0) && FDataLink.Active)
                                {
                                    bookmarks = FBookmarks;
                                    FSelecting = false;
                                    if (((int)Shift & CtrlKey) != 0)
                                    {
                                        bookmarks.CurrentRowSelected = !bookmarks.CurrentRowSelected;
                                    }
                                    else
                                    {
                                        bookmarks.Clear();
                                        bookmarks.CurrentRowSelected = true;
                                    }
                                }
                                // A second click on the same cell, or any click with always-show
                                // editor, opens the editor, except on blob-like fields and on
                                // button or check columns.
                                if ((Button == TMouseButton.mbLeft) &&
                                    (((rawCoord.X == oldCol) && (rawCoord.Y == oldRow)) || ((Options & TJDBGridOptions.jdgAlwaysShowEditor) != 0)))
                                {
                                    column = GetColumns(SelectedIndex);
                                    TJColumnButtonStyle buttonStyle = column.ButtonStyle;
                                    if ((byte)buttonStyle < (byte)TJColumnButtonStyle.cbsButton && column.Field != null)
                                    {
                                        switch (column.Field.DataType)
                                        {
                                            case TFieldType.ftGraphic:
                                            case TFieldType.ftParadoxOle:
                                            case TFieldType.ftBlob:
                                            case TFieldType.ftDBaseOle:
                                            case TFieldType.ftTypedBinary:
                                                break;
                                            default:
                                                ShowEditor();
                                                break;
                                        }
                                    }
                                }
                                else
                                {
                                    base.InvalidateEditor();
                                }
                            }
                            finally
                            {
                                EndUpdate();
                            }
                        }
                        // Remembers the pressed button cell so DrawCellSpecial draws it pushed
                        // until MouseUp.
                        if (GetColumns(SelectedIndex).ButtonStyle == TJColumnButtonStyle.cbsButton)
                        {
                            FMouseDownPos.Y = Row - FTitleOffset;
                            FMouseDownPos.X = Col - FIndicatorOffset;
                            Invalidate();
                        }
                    }
                }
            }
        }


        /// <summary>
        /// After the base handler, a click that did not end row or column sizing and did not land
        /// in the visible editor fires the title or cell click. It then clears the pressed button.
        /// </summary>
        protected internal override void MouseUp(TMouseButton Button, TShiftState Shift, int X, int Y)
        {
            TGridState oldGridState = FGridState;
            base.MouseUp(Button, Shift, X, Y);
            if (oldGridState != TGridState.gsRowSizing && oldGridState != TGridState.gsColSizing)
            {
                if ((InplaceEditor == null || InplaceEditor.Visible() == false || Types.PtInRect(InplaceEditor.BoundsRect, Types.Point(X, Y)) == false))
                {
                    TGridCoord rawCoord = base.MouseCoord(X, Y);
                    if (Button == TMouseButton.mbLeft && rawCoord.X >= FIndicatorOffset && rawCoord.Y >= 0)
                    {
                        if (rawCoord.Y < FTitleOffset)
                        {
                            TitleClick(GetColumns(RawToDataColumn(rawCoord.X, rawCoord.Y)));
                        }
                        else
                        {
                            TJColumnButtonStyle buttonStyle = GetColumns(SelectedIndex).ButtonStyle;
                            if (buttonStyle == TJColumnButtonStyle.cbsButton || buttonStyle == TJColumnButtonStyle.cbsCheck)
                            {
                                ButtonCheckBoxClick(GetColumns(SelectedIndex));
                            }
                            else
                            {
                                CellClick(GetColumns(SelectedIndex));
                            }
                        }
                    }
                    FMouseDownPos.X = -1;
                    FMouseDownPos.Y = -1;
                    Invalidate();
                }
            }
        }


        /// <summary>
        /// Drops references to components being removed: popup menus from columns, the data source,
        /// and fields from columns. Columns that lose their field also lose button and check
        /// styles, which need a field. The layout is immediate when a field was removed and the
        /// dataset is alive with its controls enabled; otherwise it is deferred.
        /// </summary>
        protected internal override void Notification(Component AComponent, TOperation Operation)
        {
            int i;

            base.Notification(AComponent, Operation);
            if (Operation == TOperation.opRemove)
            {
                if (FColumns != null && AComponent is TPopupMenu)
                {
                    for (i = 0; i <= Columns.Count - 1; i++)
                    {
                        if (Equals(GetColumns(i).PopupMenu, AComponent))
                        {
                            GetColumns(i).PopupMenu = null;
                        }
                    }
                }
                else if (FDataLink != null)
                {
                    if (Equals(AComponent, DataSource))
                    {
                        DataSource = null;
                    }
                    else if (AComponent is TField)
                    {
                        TJColumn column;

                        bool fieldRemoved = false;
                        BeginLayout();
                        try
                        {
                            for (i = 0; i < FColumns.Count; i++)
                            {
                                column = GetColumns(i);
                                if (Equals(column.Field, AComponent))
                                {
                                    column.Field = null;
                                    TJColumnButtonStyle buttonStyle = column.ButtonStyle;
                                    if ((byte)buttonStyle >= (byte)TJColumnButtonStyle.cbsButton)
                                    {
                                        column.ButtonStyle = TJColumnButtonStyle.cbsAuto;
                                    }
                                    fieldRemoved = true;
                                }
                            }
                        }
                        finally
                        {
                            if (fieldRemoved && FDataLink.DataSet != null && ((int)TComponentHelper.get_ComponentState(FDataLink.DataSet) & StateDestroying) == 0 && FDataLink.DataSet.ControlsDisabled() == false)
                            {
                                EndLayout();
                            }
                            else
                            {
                                DeferLayout();
                            }
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Pastes a clipboard bitmap into a blob-like selected field, when the clipboard holds one
        /// and the link can edit.
        /// </summary>
        protected internal void PasteFromClipBoardBitmap()
        {
            TPicture pic;
            if (SelectedField != null)
            {
                switch (SelectedField.DataType)
                {
                    case TFieldType.ftGraphic:
                    case TFieldType.ftParadoxOle:
                    case TFieldType.ftBlob:
                    case TFieldType.ftDBaseOle:
                    case TFieldType.ftTypedBinary:
                        if (Clipbrd.Clipboard().HasFormat(Windows.CF_BITMAP) && FDataLink.Edit())
                        {
                            pic = new TPicture();
                            try
                            {
                                pic.Bitmap.Assign(Clipbrd.Clipboard());
                                if (pic.Graphic is TBitmap)
                                {
                                    SelectedField.Assign(pic.Graphic);
                                }
                            }
                            finally
                            {
                                pic.Free();
                            }
                        }
                        break;
                }
            }
        }


        /// <summary>
        /// Data column of raw column ACol on the cursor's line. With the indicator shown,
        /// FColsPerRow 3 and FOffset 1, raw column 2 gives 1 + 3 = 4.
        /// </summary>
        protected internal int RawToDataColumn(int ACol)
        {
            int result = (ACol - FIndicatorOffset) + (FColsPerRow * FOffset);
            return result;
        }


        /// <summary>
        /// Like the other form, but the line comes from ARow. With the indicator shown, 3 columns
        /// per line, 2 lines per record and raw row 3, raw column 1 gives 0 + 3*1 = 3.
        /// </summary>
        protected internal int RawToDataColumn(int ACol, int ARow)
        {
            int result = (ACol - FIndicatorOffset) + (FColsPerRow * (ARow % FRowsPerRecord));
            return result;
        }


        /// <summary>
        /// A data row resized away from the default makes its height the data row height for all
        /// rows, and the window is then recreated. Skipped while destroying.
        /// </summary>
        protected internal override void RowHeightsChanged()
        {
            if (((int)TComponentHelper.get_ComponentState(this) & StateDestroying) == 0)
            {
                int defaultRowHeight = base.DefaultRowHeight;
                int i;
                for (i = FTitleOffset; i < base.RowCount; i++)
                {
                    if (base.get_RowHeights(i) != defaultRowHeight)
                    {
                        SetDataRowHeight(base.get_RowHeights(i));
                        base.RecreateWnd();
                        break;
                    }
                }
                base.RowHeightsChanged();
            }
        }


        /// <summary>
        /// Called with the number of records the link moved. Repaints the old and new cursor rows.
        /// Jumps longer than a page repaint everything; shorter ones scroll the data area by whole
        /// rows. With row height 18, line width 1 and Distance 2, the area moves up 38 pixels. The
        /// editor shows again afterwards if it must always show.
        /// </summary>
        protected internal virtual void Scroll(int Distance)
        {
            int MovedDistance;

            TRect rect, rectDraw;
            if (base.HandleAllocated())
            {
                var oldRowRect = base.BoxRect(0, Row, (ColCount - 1), Row);

                // The rows are recounted when the active record falls outside the current rows.
                if (FDataLink.ActiveRecord >= (base.RowCount - FTitleOffset))
                {
                    UpdateRowCount();
                }
                UpdateScrollBar();
                UpdateActive();
                SetRecordIndex();
                rect = base.BoxRect(0, Row, (ColCount - 1), Row);
                Windows.ValidateRect(base.Handle, ref oldRowRect);
                Windows.InvalidateRect(base.Handle, ref oldRowRect, false);
                Windows.InvalidateRect(base.Handle, ref rect, false);
                if (Distance != 0)
                {
                    base.HideEditor();
                    try
                    {
                        if (System.Math.Abs(Distance) > base.VisibleRowCount)
                        {
                            Invalidate();
                            return;
                        }
                        MovedDistance = base.DefaultRowHeight;
                        if ((Options & TJDBGridOptions.jdgRowLines) != 0)
                        {
                            MovedDistance += base.GridLineWidth;
                        }
                        if ((Options & TJDBGridOptions.jdgIndicator) != 0)
                        {
                            var focusedIndicatorRect = base.BoxRect(0, FSelRow, (ColCount - 1), FSelRow);
                            Windows.InvalidateRect(base.Handle, ref focusedIndicatorRect, false);
                        }
                        rectDraw = base.BoxRect(0, FTitleOffset, (ColCount - 1), 1000);
                        Windows.ScrollWindowEx(base.Handle, 0, -MovedDistance * Distance, ref rectDraw, ref rectDraw, 0U, IntPtr.Zero, Windows.SW_INVALIDATE);
                        if ((Options & TJDBGridOptions.jdgIndicator) != 0)
                        {
                            rectDraw = base.BoxRect(0, Row, (ColCount - 1), Row);
                            Windows.InvalidateRect(base.Handle, ref rectDraw, false);
                        }
                        Invalidate();
                    }
                    finally
                    {
                        if ((Options & TJDBGridOptions.jdgAlwaysShowEditor) != 0)
                        {
                            ShowEditor();
                        }
                    }
                }
                if (UpdateLock == 0)
                {
                    Update();
                }
            }
        }

        /// <summary>
        /// Only keeps the typed text; the text reaches the field through UpdateData.
        /// </summary>
        protected internal override void SetEditText(int ACol, int ARow, [In] string Value)
        {
            FEditText = Value;
        }


        protected internal void ShowEditor()
        {
            base.ShowEditor();
        }


        /// <summary>
        /// Columns are stored only when they are customized.
        /// </summary>
        protected internal bool StoreColumns()
        {
            bool result = FColumns.State == TJDBGridColumnsState.csCustomized;
            return result;
        }


        /// <summary>
        /// Autoscrolling up or down moves the link one record beyond the buffer, like the
        /// scroll-bar line buttons; the remaining directions go to the base grid.
        /// </summary>
        protected internal override void TimedScroll(TGridScrollDirection Direction)
        {
            TJGridDataLink dataLink;

            if (FDataLink.Active)
            {
                dataLink = FDataLink;
                if (((int)Direction & ScrollUp) != 0)
                {
                    FDataLink.MoveBy((-dataLink.ActiveRecord) - 1);
                    Direction = (TGridScrollDirection)((int)Direction & ~ScrollUp);
                }
                if (((int)Direction & ScrollDown) != 0)
                {
                    FDataLink.MoveBy(dataLink.RecordCount - dataLink.ActiveRecord);
                    Direction = (TGridScrollDirection)((int)Direction & ~ScrollDown);
                }
                if (Direction != 0)
                {
                    base.TimedScroll(Direction);
                }
            }
        }


        /// <summary>
        /// Cycles the column's sort state from ascending to descending to none and back to
        /// ascending; a disabled state stays as it is. The record index is refreshed before the
        /// handler runs, and SelectedIndex is set again afterwards to put the cursor back on the
        /// selected column.
        /// </summary>
        protected internal virtual void TitleClick(TJColumn Column)
        {
            if (DataLink != null && DataLink.Active)
            {
                switch (Column.FOrderState)
                {
                    case TOrderState.osAsc:
                        Column.FOrderState = TOrderState.osDesc;
                        break;
                    case TOrderState.osDesc:
                        Column.FOrderState = TOrderState.osNone;
                        break;
                    case TOrderState.osNone:
                        Column.FOrderState = TOrderState.osAsc;
                        break;
                }
                SetRecordIndex();
                if (FOnTitleClick != null)
                {
                    FOnTitleClick(Column);
                }
                SelectedIndex = SelectedIndex;
                if (Column.FOrderState != TOrderState.osDisable)
                {
                    Invalidate();
                }
            }
        }


        /// <summary>
        /// Sets the vertical scroll bar from the dataset. Sequenced datasets use record numbers
        /// from 1 to RecordCount, with a page as large as the visible rows; nMax = RecordCount +
        /// page - 1 lets the thumb reach the last record, so 100 records and 10 rows give 109.
        /// Other datasets get a five-position bar set to 0, 2 or 4 for start, middle and end. The
        /// bar is only written when a value changed.
        /// </summary>
        protected internal virtual unsafe void UpdateScrollBar()
        {
            TDataSet dataSet;
            tagSCROLLINFO oldInfo = default(tagSCROLLINFO);
            if (FDataLink.Active && base.HandleAllocated())
            {
                dataSet = FDataLink.DataSet;
                oldInfo.cbSize = (uint)sizeof(tagSCROLLINFO);
                oldInfo.fMask = Windows.SIF_ALL;
                Windows.GetScrollInfo(base.Handle, Windows.SB_VERT, ref oldInfo);
                tagSCROLLINFO newInfo = oldInfo;
                if (dataSet.IsSequenced())
                {
                    newInfo.nMin = 1;
                    newInfo.nPage = (uint)base.VisibleRowCount;
                    newInfo.nMax = dataSet.RecordCount + (int)newInfo.nPage - 1;
                    TDataSetState state = dataSet.State;
                    // The position comes from RecNo only in the inactive, browse and edit states.
                    if (state == TDataSetState.dsInactive || state == TDataSetState.dsBrowse || state == TDataSetState.dsEdit)
                    {
                        newInfo.nPos = dataSet.RecNo;
                    }
                }
                else
                {
                    newInfo.nMin = 0;
                    newInfo.nPage = 0;
                    newInfo.nMax = 4;
                    if (FDataLink.BOF)
                    {
                        newInfo.nPos = 0;
                    }
                    else if (FDataLink.Eof)
                    {
                        newInfo.nPos = 4;
                    }
                    else
                    {
                        newInfo.nPos = 2;
                    }
                }
                if ((newInfo.nMin != oldInfo.nMin) || (newInfo.nMax != oldInfo.nMax) || (newInfo.nPage != oldInfo.nPage) || (newInfo.nPos != oldInfo.nPos))
                {
                    Windows.SetScrollInfo(base.Handle, Windows.SB_VERT, ref newInfo, true);
                }
            }
        }


        /// <summary>
        /// Repaints the title strip whenever the top-left cell changes.
        /// </summary>
        protected internal override void TopLeftChanged()
        {
            InvalidateTitles();
            base.TopLeftChanged();
        }


        /// <summary>
        /// Right-to-left text is used only in right-to-left mode and when the field's alignment may
        /// be changed.
        /// </summary>
        protected internal bool UseRightToLeftAlignmentForField([In] TField AField, TAlignment Alignment)
        {
            bool result = false;
            if (base.IsRightToLeft())
            {
                result = DBCtrls.OkToChangeFieldAlignment(AField, Alignment);
            }
            return result;
        }


        /// <summary>
        /// After scroll or key messages, a change in the vertical scroll position repaints the grid
        /// when the alternating color differs from Color, because striping is computed from screen
        /// rows rather than records.
        /// </summary>
        protected internal override void WndProc(ref TMessage Message)
        {
            base.WndProc(ref Message);
            if (Message.Msg == Messages.WM_HSCROLL || Message.Msg == Messages.WM_VSCROLL || Message.Msg == Messages.WM_KEYDOWN)
            {
                if (FOldPos != Windows.GetScrollPos(base.Handle, Windows.SB_VERT))
                {
                    FOldPos = Windows.GetScrollPos(base.Handle, Windows.SB_VERT);
                    if (Color != FAlternatingRecordColor)
                    {
                        Invalidate();
                    }
                }
            }
        }
        
        // DoMouseWheel[Down/Up]
        protected internal override bool DoMouseWheelDown(TShiftState Shift, TPoint MousePos)
        {
            // Keeps FOffset on the line where the base wheel handling left the cursor.
            bool result = base.DoMouseWheelDown(Shift, MousePos);
            SetOffset(Row);
            return result;
        }


        protected internal override bool DoMouseWheelUp(TShiftState Shift, TPoint MousePos)
        {
            bool result = base.DoMouseWheelUp(Shift, MousePos);
            // Same as the down case.
            SetOffset(Row);
            return result;
        }

        protected internal TColor AlternatingRecordColor
        {
            get
            {
                TColor result = FAlternatingRecordColor;
                return result;
            }
            [param: In]
            set
            {
                SetAlternatingRecordColor(value);
            }
        }

        protected internal bool AlternatingRecordColorChange
        {
            get
            {
                bool result = FAlternatingRecordColorChange;
                return result;
            }
            [param: In]
            set
            {
                SetAlternatingRecordColorChange(value);
            }
        }

        protected internal TPopupMenu BlobPopupMenu
        {
            get
            {
                TPopupMenu result = FBlobPopupMenu;
                return result;
            }
        }
        
        
        /// <summary>
        /// Raw column of the cursor, counting the indicator column.
        /// </summary>
        protected internal int Col
        {
            get
            {
                int result = base.Col;
                return result;
            }
            set
            {
                base.Col = value;
            }
        }


        [SpecialName]
        protected internal TColor get_Color()
        {
            TColor result = base.Color;
            return result;
        }


        [SpecialName]
        protected internal void set_Color(TColor Value)
        {
            base.Color = Value;
        }


        protected internal bool stored_Color()
        {
            bool result = base.stored_Color();
            return result;
        }


        /// <summary>
        /// Column widths by raw column index.
        /// </summary>
        [IndexerName("ColWidths")]
        protected internal int this[int Index]
        {
            get
            {
                int result = base.get_ColWidths(Index);
                return result;
            }
            set
            {
                base.set_ColWidths(Index, value);
            }
        }


        protected internal TJDBGridColumns Columns
        {
            get
            {
                TJDBGridColumns result = FColumns;
                return result;
            }
            set
            {
                SetColumns(value);
            }
        }

        protected internal bool CRtoNextCol
        {
            get
            {
                bool result = FCRtoNextCol;
                return result;
            }
            set
            {
                FCRtoNextCol = value;
            }
        }

        
        protected internal int DefaultColWidth
        {
            get
            {
                int result = base.DefaultColWidth;
                return result;
            }
            set
            {
                base.DefaultColWidth = value;
            }
        }


        protected internal bool DefaultDrawing
        {
            get
            {
                bool result = FDefaultDrawing;
                return result;
            }
            set
            {
                FDefaultDrawing = value;
            }
        }


        protected internal bool DefaultMenuShow
        {
            get
            {
                bool result = FDefaultMenuShow;
                return result;
            }
            set
            {
                FDefaultMenuShow = value;
            }
        }


        protected internal int DataRowHeight
        {
            get
            {
                int result = FDataRowHeight;
                return result;
            }
            [param: In]
            set
            {
                SetDataRowHeight(value);
            }
        }


        protected internal TJGridDataLink DataLink
        {
            get
            {
                TJGridDataLink result = FDataLink;
                return result;
            }
        }


        protected internal TColor FocusedRecordColor
        {
            get
            {
                TColor result = FFocusedRecordColor;
                return result;
            }
            [param: In]
            set
            {
                SetFocusedRecordColor(value);
            }
        }


        
        protected internal bool FocusedRecordColorChange
        {
            get
            {
                bool result = FFocusedRecordColorChange;
                return result;
            }
            [param: In]
            set
            {
                SetFocusedRecordColorChange(value);
            }
        }


        protected internal TColor FixedColor
        {
            get
            {
                TColor result = base.FixedColor;
                return result;
            }
            set
            {
                base.FixedColor = value;
            }
        }


        [SpecialName]
        protected internal TFont get_Font()
        {
            TFont result = base.Font;
            return result;
        }


        [SpecialName]
        protected internal void set_Font(TFont Value)
        {
            base.Font = Value;
        }


        protected internal bool stored_Font()
        {
            bool result = base.stored_Font();
            return result;
        }


        protected internal TImeMode ImeMode
        {
            get
            {
                TImeMode result = base.ImeMode;
                return result;
            }
            set
            {
                base.ImeMode = value;
            }
        }


        [TImeName]
        protected internal string ImeName
        {
            [return: TImeName]
            get
            {
                string result = base.ImeName;
                return result;
            }
            [param: TImeName]
            set
            {
                base.ImeName = value;
            }
        }

        
        protected internal byte IndicatorOffset
        {
            get
            {
                byte result = FIndicatorOffset;
                return result;
            }
        }


        protected internal byte LayoutLock
        {
            get
            {
                byte result = FLayoutLock;
                return result;
            }
        }


        protected internal TJDBGridOptions Options
        {
            get
            {
                TJDBGridOptions result = FOptions;
                return result;
            }
            set
            {
                SetOptions(value);
            }
        }
        

        protected internal bool ParentColor
        {
            get
            {
                bool result = base.ParentColor;
                return result;
            }
            set
            {
                base.ParentColor = value;
            }
        }


        protected internal TPopupMenu PopupMenu
        {
            get
            {
                TPopupMenu result = base.PopupMenu;
                return result;
            }
            set
            {
                base.PopupMenu = value;
            }
        }


        protected internal bool ReadOnly
        {
            get
            {
                bool result = FReadOnly;
                return result;
            }
            set
            {
                FReadOnly = value;
            }
        }


        /// <summary>
        /// Raw row of the cursor, counting the title rows.
        /// </summary>
        protected internal int Row
        {
            get
            {
                int result = base.Row;
                return result;
            }
            set
            {
                base.Row = value;
            }
        }


        protected internal TJBookmarkList SelectedRows
        {
            get
            {
                TJBookmarkList result = FBookmarks;
                return result;
            }
        }


        protected internal TFont TitleFont
        {
            get
            {
                TFont result = FTitleFont;
                return result;
            }
            set
            {
                SetTitleFont(value);
            }
        }

        protected internal byte UpdateLock
        {
            get
            {
                byte result = FUpdateLock;
                return result;
            }
        }
        
        [MethodImplAttribute(MethodImplOptions.Synchronized)]
        protected internal TNotifyEvent get_OnColEnter()
        {
            TNotifyEvent result = FOnColEnter;
            return result;
        }


        [MethodImplAttribute(MethodImplOptions.Synchronized)]
        protected internal void set_OnColEnter(TNotifyEvent Value)
        {
            FOnColEnter = Value;
        }


        /// <summary>
        /// Adding a handler replaces any handler already set instead of chaining; removing clears
        /// it only when it is the one set. The other events below follow the same rule.
        /// </summary>
        [BrowsableAttribute(false)]
        protected internal event TNotifyEvent OnColEnter
        {
            [MethodImplAttribute(MethodImplOptions.Synchronized)]
            add
            {
                set_OnColEnter(value);
            }
            [MethodImplAttribute(MethodImplOptions.Synchronized)]
            remove
            {
                if ((get_OnColEnter() == value))
                {
                    set_OnColEnter(null);
                }
            }
        }

        
        [MethodImplAttribute(MethodImplOptions.Synchronized)]
        protected internal TNotifyEvent get_OnColExit()
        {
            TNotifyEvent result = FOnColExit;
            return result;
        }


        [MethodImplAttribute(MethodImplOptions.Synchronized)]
        protected internal void set_OnColExit(TNotifyEvent Value)
        {
            FOnColExit = Value;
        }

        [BrowsableAttribute(false)]
        protected internal event TNotifyEvent OnColExit
        {
            [MethodImplAttribute(MethodImplOptions.Synchronized)]
            add
            {
                set_OnColExit(value);
            }
            [MethodImplAttribute(MethodImplOptions.Synchronized)]
            remove
            {
                if ((get_OnColExit() == value))
                {
                    set_OnColExit(null);
                }
            }
        }

        [MethodImplAttribute(MethodImplOptions.Synchronized)]
        protected internal TDrawDataCellEvent get_OnDrawDataCell()
        {
            TDrawDataCellEvent result = FOnDrawDataCell;
            return result;
        }


        [MethodImplAttribute(MethodImplOptions.Synchronized)]
        protected internal void set_OnDrawDataCell(TDrawDataCellEvent Value)
        {
            FOnDrawDataCell = Value;
        }

        [BrowsableAttribute(false)]
        protected internal event TDrawDataCellEvent OnDrawDataCell
        {
            [MethodImplAttribute(MethodImplOptions.Synchronized)]
            add
            {
                set_OnDrawDataCell(value);
            }
            [MethodImplAttribute(MethodImplOptions.Synchronized)]
            remove
            {
                if ((get_OnDrawDataCell() == value))
                {
                    set_OnDrawDataCell(null);
                }
            }
        }

        [MethodImplAttribute(MethodImplOptions.Synchronized)]
        protected internal TJDrawColumnCellEvent get_OnDrawColumnCell()
        {
            TJDrawColumnCellEvent result = FOnDrawColumnCell;
            return result;
        }

        [MethodImplAttribute(MethodImplOptions.Synchronized)]
        protected internal void set_OnDrawColumnCell(TJDrawColumnCellEvent Value)
        {
            FOnDrawColumnCell = Value;
        }

        [BrowsableAttribute(false)]
        protected internal event TJDrawColumnCellEvent OnDrawColumnCell
        {
            [MethodImplAttribute(MethodImplOptions.Synchronized)]
            add
            {
                set_OnDrawColumnCell(value);
            }
            [MethodImplAttribute(MethodImplOptions.Synchronized)]
            remove
            {
                if ((get_OnDrawColumnCell() == value))
                {
                    set_OnDrawColumnCell(null);
                }
            }
        }

        [MethodImplAttribute(MethodImplOptions.Synchronized)]
        protected internal TNotifyEvent get_OnEditButtonClick()
        {
            TNotifyEvent result = FOnEditButtonClick;
            return result;
        }

        [MethodImplAttribute(MethodImplOptions.Synchronized)]
        protected internal void set_OnEditButtonClick(TNotifyEvent Value)
        {
            FOnEditButtonClick = Value;
        }

        [BrowsableAttribute(false)]
        protected internal event TNotifyEvent OnEditButtonClick
        {
            [MethodImplAttribute(MethodImplOptions.Synchronized)]
            add
            {
                set_OnEditButtonClick(value);
            }
            [MethodImplAttribute(MethodImplOptions.Synchronized)]
            remove
            {
                if ((get_OnEditButtonClick() == value))
                {
                    set_OnEditButtonClick(null);
                }
            }
        }

        [MethodImplAttribute(MethodImplOptions.Synchronized)]
        protected internal TMovedEvent get_OnColumnMoved()
        {
            TMovedEvent result = FOnColumnMoved;
            return result;
        }

        [MethodImplAttribute(MethodImplOptions.Synchronized)]
        protected internal void set_OnColumnMoved(TMovedEvent Value)
        {
            FOnColumnMoved = Value;
        }

        [BrowsableAttribute(false)]
        protected internal event TMovedEvent OnColumnMoved
        {
            [MethodImplAttribute(MethodImplOptions.Synchronized)]
            add
            {
                set_OnColumnMoved(value);
            }
            [MethodImplAttribute(MethodImplOptions.Synchronized)]
            remove
            {
                if ((get_OnColumnMoved() == value))
                {
                    set_OnColumnMoved(null);
                }
            }
        }

        [MethodImplAttribute(MethodImplOptions.Synchronized)]
        protected internal TJDBGridClickEvent get_OnCellClick()
        {
            TJDBGridClickEvent result = FOnCellClick;
            return result;
        }

        [MethodImplAttribute(MethodImplOptions.Synchronized)]
        protected internal void set_OnCellClick(TJDBGridClickEvent Value)
        {
            FOnCellClick = Value;
        }

        [BrowsableAttribute(false)]
        protected internal event TJDBGridClickEvent OnCellClick
        {
            [MethodImplAttribute(MethodImplOptions.Synchronized)]
            add
            {
                set_OnCellClick(value);
            }
            [MethodImplAttribute(MethodImplOptions.Synchronized)]
            remove
            {
                if ((get_OnCellClick() == value))
                {
                    set_OnCellClick(null);
                }
            }
        }

        [MethodImplAttribute(MethodImplOptions.Synchronized)]
        protected internal TJDBGridClickEvent get_OnTitleClick()
        {
            TJDBGridClickEvent result = FOnTitleClick;
            return result;
        }

        [MethodImplAttribute(MethodImplOptions.Synchronized)]
        protected internal void set_OnTitleClick(TJDBGridClickEvent Value)
        {
            FOnTitleClick = Value;
        }

        [BrowsableAttribute(false)]
        protected internal event TJDBGridClickEvent OnTitleClick
        {
            [MethodImplAttribute(MethodImplOptions.Synchronized)]
            add
            {
                set_OnTitleClick(value);
            }
            [MethodImplAttribute(MethodImplOptions.Synchronized)]
            remove
            {
                if ((get_OnTitleClick() == value))
                {
                    set_OnTitleClick(null);
                }
            }
        }

        
        protected internal int FixedCols
        {
            get
            {
                int result = FFixedCols;
                return result;
            }
            [param: In]
            set
            {
                SetFixedCols(value);
            }
        }


        protected internal int RowsPerRecord
        {
            get
            {
                int result = FRowsPerRecord;
                return result;
            }
            [param: In]
            set
            {
                SetRowsPerRecord(value);
            }
        }

        /// <summary>
        /// Frees each object the grid owns and sets its field to null, then destroys the base
        /// control and releases the shared bitmap; Disposed_ stops a second call from repeating
        /// this.
        /// </summary>
        public override void Destroy()
        {
            if (!Disposed_)
            {
                object stream = FStream;
                SysUtils.FreeAndNil(ref stream);
                FStream = stream as TStream;
                object columns = FColumns;
                SysUtils.FreeAndNil(ref columns);
                FColumns = columns as TJDBGridColumns;
                object visibleColumns = FVisibleColumns;
                SysUtils.FreeAndNil(ref visibleColumns);
                FVisibleColumns = visibleColumns as TList;
                object dataLink = FDataLink;
                SysUtils.FreeAndNil(ref dataLink);
                FDataLink = dataLink as TJGridDataLink;
                object orderArrow = FOrderArrow;
                SysUtils.FreeAndNil(ref orderArrow);
                FOrderArrow = orderArrow as TImageList;
                object indicators = FIndicators;
                SysUtils.FreeAndNil(ref indicators);
                FIndicators = indicators as TImageList;
                object font = FTitleFont;
                SysUtils.FreeAndNil(ref font);
                FTitleFont = font as TFont;
                object bookmarkList = FBookmarks;
                SysUtils.FreeAndNil(ref bookmarkList);
                FBookmarks = bookmarkList as TJBookmarkList;
                base.Destroy();

                JDBGrid.ReleaseBitmap();

                Disposed_ = true;
            }
        }

        /// <summary>
        /// 默认的绘制数据单元格的事件。
        /// </summary>
        public void DefaultDrawDataCell([In] TRect Rect, TField Field, TGridDrawState State)
        {
            // Uses the field's alignment with vertical centering; a null field writes empty text.
            TAlignment alignment = TAlignment.taLeftJustify;
            TAlignmentV alignmentV = TAlignmentV.tavCenter;
            string text = "";
            if (Field != null)
            {
                alignment = Field.Alignment;
                alignmentV = TAlignmentV.tavCenter;
                text = Field.DisplayText;
            }
            JDBGrid.WriteText(base.Canvas, Rect, 2, 2, text, alignment, alignmentV, false, UseRightToLeftAlignmentForField(Field, alignment));
        }


        /// <summary>
        /// 默认的绘制TJColumn列单元格事件。
        /// </summary>
        public void DefaultDrawColumnCell([In] TRect Rect, int DataCol, TJColumn Column, TGridDrawState State)
        {
            // Draws the column's display text without word wrap; DataCol and State are not used.
            string text = "";
            if (Column.Field != null)
            {
                text = Column.Field.DisplayText;
            }
            JDBGrid.WriteText(base.Canvas, Rect, 2, 2, text, Column.Alignment, Column.AlignmentV, false, UseRightToLeftAlignmentForField(Column.Field, Column.Alignment));
        }

        /// <summary>
        /// After the default handling, releasing the right button over a data or title cell pops up
        /// that column's menu at the clicked screen point when the menu auto-pops, and marks the
        /// message handled.
        /// </summary>
        public override void DefaultHandler(ref object Msg)
        {
            base.DefaultHandler(ref Msg);
            TMessage message = Messages.UnwrapMessage(Msg);
            if (message.Msg == Messages.WM_RBUTTONUP)
            {
                TPopupMenu menu;
                TWMMouse msg = new TWMMouse(message);

                TGridCoord mousePos = base.MouseCoord(msg.XPos, msg.YPos);
                if (mousePos.X >= FIndicatorOffset && mousePos.Y >= 0)
                {
                    menu = GetColumns(mousePos.Y < FTitleOffset ? RawToDataColumn(mousePos.X, mousePos.Y) : RawToDataColumn(mousePos.X)).PopupMenu;
                    if (menu?.AutoPopup == true)
                    {
                        base.SendCancelMode(null);
                        menu.PopupComponent = this;
                        var loc = base.ClientToScreen(Windows.SmallPointToPoint(msg.Pos));
                        menu.Popup(loc.X, loc.Y);
                        msg.Result = 1;
                    }
                }
            }
        }
        
        /// <summary>
        /// An action counts as handled only when the link handles it.
        /// </summary>
        public override bool ExecuteAction(TBasicAction Action)
        {
            bool result;
            if ((DataLink == null) || (DataLink.ExecuteAction(Action) == false))
            {
                result = false;
            }
            else
            {
                result = true;
            }
            return result;
        }


        /// <summary>
        /// Returns the column that draws the cell, which is different for bound columns. Indexes
        /// outside the list give null.
        /// </summary>
        public TJColumn GetColumns(int AValue)
        {
            TJColumn result;
            if (AValue >= 0 && AValue < FColumns.Count)
            {
                result = FColumns[AValue].FDrawColumn;
            }
            else
            {
                result = null;
            }
            return result;
        }


        /// <summary>
        /// For nested-dataset fields, first focuses a grid this grid owns that already shows the
        /// nested dataset. Otherwise it creates a floating grid bound to the nested dataset through
        /// its own data source. The new grid opens at X,Y or, when these are int.MinValue, at the
        /// bottom-right of the current cell, copies this grid's look and options, and takes the
        /// popup menu of the nearest control that has one. If setup throws, the new grid is freed
        /// and the exception passes on.
        /// </summary>
        public virtual void ShowPopupEditor(TJColumn Column, int X = int.MinValue, int Y = int.MinValue)
        {
            int ColumnsWidth;
            TJCustomDBGrid grid;
            TControl control;
            TRect Rect = default(TRect);

            if (Column.Field != null && Column.Field is TDataSetField)
            {
                int i;
                for (i = 0; i < TComponentHelper.get_ComponentCount(this); i++)
                {
                    if (TComponentHelper.get_Components(this, i) is TJCustomDBGrid)
                    {
                        grid = TComponentHelper.get_Components(this, i) as TJCustomDBGrid;
                        if (grid.DataSource != null && Equals(grid.DataSource.DataSet, ((TDataSetField)Column.Field).NestedDataSet) && grid.CanFocus())
                        {
                            grid.Parent.Show();
                            grid.SetFocus();
                            return;
                        }
                    }
                }
                grid = (ClassType() as GridFactory).Create(this) as TJCustomDBGrid;

                try
                {
                    var dataSource = new TDataSource(grid);
                    dataSource.DataSet = ((TDataSetField)Column.Field).NestedDataSet;
                    dataSource.DataSet.CheckBrowseMode();
                    grid.DataSource = dataSource;
                    grid.Columns.State = FColumns.State;
                    grid.Columns[0].Expanded = true;
                    grid.Visible = false;
                    grid.FloatingDockSiteClass = TCustomDockForm.__ndbace885b3d44000446a4aac.__nb235c1e93c71e7796b98d39c;
                    var pt = base.ClientToScreen(base.CellRect(Col, Row).BottomRight);
                    if (X > int.MinValue)
                    {
                        Rect.Left = X;
                    }
                    else
                    {
                        Rect.Left = pt.X;
                    }

                    if (Y > int.MinValue)
                    {
                        Rect.Top = Y;
                    }
                    else
                    {
                        Rect.Top = pt.Y;
                    }

                    Rect.Right = Rect.Left + base.Width;
                    Rect.Bottom = Rect.Top + base.Height;
                    grid.ManualFloat(Rect);
                    grid.Parent.BiDiMode = base.BiDiMode;
                    ColumnsWidth = grid.CellRect(grid.ColCount - 1, 0).Right;
                    // The float is as wide as its columns when they fit in half the screen,
                    // otherwise a quarter of the screen wide; it is always a quarter of the screen
                    // tall.
                    if ((ColumnsWidth > 0) && (ColumnsWidth < (Forms.Screen.Width / 2)))
                    {
                        grid.Parent.ClientWidth = ColumnsWidth;
                    }
                    else
                    {
                        grid.Parent.Width = Forms.Screen.Width / 4;
                    }
                    grid.Parent.Height = Forms.Screen.Height / 4;
                    grid.Align = TAlign.alClient;
                    grid.DragKind = TDragKind.dkDock;
                    grid.Color = Color;
                    grid.Ctl3D = base.Ctl3D;
                    grid.Cursor = base.Cursor;
                    grid.Enabled = base.Enabled;
                    grid.FixedColor = FixedColor;
                    grid.Font = Font;
                    grid.HelpContext = base.HelpContext;
                    grid.ImeMode = ImeMode;
                    grid.ImeName = ImeName;
                    grid.Options = Options;
                    control = this;
                    while (control != null && ((IControl)control).GetPopupMenu() == null)
                    {
                        control = control.Parent;
                    }
                    if (control != null)
                    {
                        grid.PopupMenu = ((IControl)control).GetPopupMenu();
                    }
                    grid.TitleFont = TitleFont;
                    grid.Visible = true;
                    grid.Parent.Show();
                }
                catch
                {
                    grid.Free();
                    throw;
                }
            }
        }
        /// <summary>
        /// An action counts as updated only when the link updates it.
        /// </summary>
        public override bool UpdateAction(TBasicAction Action)
        {
            bool result;
            if ((DataLink == null) || (DataLink.UpdateAction(Action) == false))
            {
                result = false;
            }
            else
            {
                result = true;
            }
            return result;
        }


        /// <summary>
        /// True when the link maps the field index to a column.
        /// </summary>
        public bool ValidFieldIndex(int FieldIndex)
        {
            bool result = DataLink.GetMappedIndex(FieldIndex) >= 0;
            return result;
        }


        /// <summary>
        /// Shows a picture menu action only when the default menu is enabled, the selected field is
        /// a graphic field and the link's Edit returns true.
        /// </summary>
        public void GraphicsMenuUpdate(object Sender)
        {
            bool visible;

            if (Sender is TAction)
            {
                TAction action = Sender as TAction;
                if ((!FDefaultMenuShow) || (!(SelectedField is TGraphicField)) || (!FDataLink.Edit()))
                {
                    visible = false;
                }
                else
                {
                    visible = true;
                }
                action.Visible = visible;
            }
        }


        /// <summary>
        /// Loads the picture last saved to FStream into the selected graphic field; an empty stream
        /// changes nothing.
        /// </summary>
        public void miLoadFromStreamClick(object Sender)
        {
            if ((SelectedField is TGraphicField) && FDataLink.Edit() && FStream.Size != 0)
            {
                (SelectedField as TBlobField).LoadFromStream(FStream);
            }
        }


        /// <summary>
        /// Clears FStream and saves the selected graphic into it, so that miLoadFromStreamClick can
        /// put it into another record.
        /// </summary>
        public void miSaveToStreamClick(object Sender)
        {
            if (SelectedField is TGraphicField)
            {
                (FStream as TMemoryStream).Clear();
                (SelectedField as TBlobField).SaveToStream(FStream);
            }
        }


        /// <summary>
        /// Loads a picture file into the selected graphic field once the link is in edit.
        /// </summary>
        public void miLoadFromFileClick(object Sender)
        {
            if ((SelectedField is TGraphicField) && FDataLink.Edit())
            {
                TOpenPictureDialog dialog = new TOpenPictureDialog(this);
                try
                {
                    if (dialog.Execute())
                    {
                        (SelectedField as TBlobField).LoadFromFile(dialog.FileName);
                    }
                }
                finally
                {
                    dialog.Free();
                }
            }
        }


        /// <summary>
        /// Saves the selected graphic to a file, asking before an existing file is overwritten.
        /// </summary>
        public void miSaveToFileClick(object Sender)
        {
            if (SelectedField is TGraphicField)
            {
                TSavePictureDialog dialog = new TSavePictureDialog(this);
                try
                {
                    if (dialog.Execute())
                    {
                        if (SysUtils.FileExists(dialog.FileName))
                        {
                            if (Dialogs.MessageDlg(JRTLConsts.SConfirmOverwrite, TMsgDlgType.mtWarning, TMsgDlgButtons.mbYes | TMsgDlgButtons.mbNo, 0) == Controls.mrYes)
                            {
                                (SelectedField as TBlobField).SaveToFile(dialog.FileName);
                            }
                        }
                        else
                        {
                            (SelectedField as TBlobField).SaveToFile(dialog.FileName);
                        }
                    }
                }
                finally
                {
                    dialog.Free();
                }
            }
        }

        [BrowsableAttribute(false)]
        public bool EditorMode
        {
            get
            {
                bool result = base.EditorMode;
                return result;
            }
            set
            {
                base.EditorMode = value;
            }
        }


        [BrowsableAttribute(false)]
        public int FieldCount
        {
            get
            {
                int result = GetFieldCount();
                return result;
            }
        }

        [SpecialName]
        public TField get_Fields(int FieldIndex)
        {
            TField result = GetFields(FieldIndex);
            return result;
        }

        [BrowsableAttribute(false)]
        public TField SelectedField
        {
            get
            {
                TField result = GetSelectedField();
                return result;
            }
            set
            {
                SetSelectedField(value);
            }
        }


        [BrowsableAttribute(false)]
        public int SelectedIndex
        {
            get
            {
                int result = GetSelectedIndex();
                return result;
            }
            set
            {
                SetSelectedIndex(value);
            }
        }

        [BrowsableAttribute(false)]
        public TDataSource DataSource
        {
            get
            {
                TDataSource result = GetDataSource();
                return result;
            }
            set
            {
                SetDataSource(value);
            }
        }


        /// <summary>
        /// Value as of the last SetRecordIndex, not read live from the dataset.
        /// </summary>
        [BrowsableAttribute(false)]
        public int RecordIndex
        {
            get
            {
                int result = FRecordIndex;
                return result;
            }
        }


        [BrowsableAttribute(false)]
        public bool DataLinkEnabled
        {
            get
            {
                bool result = GetDataLinkEnabled();
                return result;
            }
        }


        /// <summary>
        /// Base-grid cell of data column ColIndex on the record containing ARawRow: the raw column
        /// of its place on a line, and the record's first raw row plus its line. With 3 columns per
        /// line, 2 lines per record, raw row 5 and column 4, the cell is raw column 1 plus the
        /// indicator on row 4 + 1 = 5.
        /// </summary>
        private static TPoint GetRelativeCell(TJCustomDBGrid grid, int ColIndex, int ARawRow)
        {
            TPoint result = default(TPoint);
            result.X = grid.DataToRawColumn(ColIndex % grid.FColsPerRow);
            result.Y = ARawRow / grid.FRowsPerRecord * grid.FRowsPerRecord + ColIndex / grid.FColsPerRow;
            return result;
        }


        /// <summary>
        /// True when multi-select is on and the link's current record is bookmarked; DrawCell sets
        /// the active record before asking.
        /// </summary>
        private static bool IsRowSelected(TJCustomDBGrid grid)
        {
            int index = 0;
            bool result = (grid.Options & TJDBGridOptions.jdgMultiSelect) != 0 && grid.DataLink.Active && grid.FBookmarks.Find(grid.DataLink.DataSource.DataSet.Bookmark, ref index);
            return result;
        }


        /// <summary>
        /// Paints a title cell: fill, expand arrow for expandable columns, caption, sort arrow and
        /// raised edges. In object-view datasets the rectangle and the column come from
        /// CalcTitleRect, so a parent title spans its children; a null owner leaves the cell blank.
        /// It clears the fixed flag so DrawCell does not draw the fixed edges a second time.
        /// </summary>
        private static void DrawTitleCell(ref FrameRectOffset state, TJCustomDBGrid grid, int ACol, int ARow, TJColumn Column, ref TGridDrawState AState)
        {
            TJColumn drawColumn = Column.FDrawColumn;
            TJColumnTitle title;
            int buttonWidth;
            int savedDC;
            bool rightToLeft;
            TRect cellRect = grid.CalcRect(Column, ARow);
            if (grid.DataLink.DataSet != null && grid.DataLink.DataSet.ObjectView)
            {
                // A title row of an object view shows the column that owns it at that depth.
                cellRect = grid.CalcTitleRect(Column, ARow, ref drawColumn);
            }
            if (drawColumn == null)
            {
                grid.Canvas.FillRect(state.ARect);
            }
            else
            {
                grid.Canvas.Font = drawColumn.Title.Font;
                grid.Canvas.Brush.Color = drawColumn.Title.Color;
                if ((grid.Options & (TJDBGridOptions.jdgRowLines | TJDBGridOptions.jdgColLines)) == (TJDBGridOptions.jdgRowLines | TJDBGridOptions.jdgColLines))
                {
                    Windows.InflateRect(ref cellRect, -1, -1);
                }
                TRect textRect = cellRect;
                buttonWidth = Windows.GetSystemMetrics(Windows.SM_CXHSCROLL);
                TRect buttonRect;
                // The expand button takes a scroll-bar-arrow width from the right of the title,
                // but only when the title is wider than that.
                if (textRect.Right - textRect.Left > buttonWidth && drawColumn.Expandable)
                {
                    textRect.Right = textRect.Right - buttonWidth;
                    buttonRect = cellRect;
                    buttonRect.Left = textRect.Right;
                    // The DC is saved so that the clip rectangle for the arrow button is undone
                    // afterwards.
                    savedDC = Windows.SaveDC(grid.Canvas.Handle);
                    try
                    {
                        grid.Canvas.FillRect(buttonRect);
                        Windows.InflateRect(ref buttonRect, -1, -1);
                        Windows.IntersectClipRect(grid.Canvas.Handle, buttonRect.Left, buttonRect.Top, buttonRect.Right, buttonRect.Bottom);
                        Windows.InflateRect(ref buttonRect, 1, 1);
                        rightToLeft = grid.Canvas.CanvasOrientation == TCanvasOrientation.coRightToLeft;
                        if (rightToLeft)
                        {
                            buttonRect.Right = buttonRect.Right + (Windows.GetSystemMetrics(Windows.SM_CXHSCROLL) + 4);
                        }
                        // The arrow is chosen by canvas orientation and by whether the column is
                        // expanded.
                        Windows.DrawFrameControl(grid.Canvas.Handle, ref buttonRect, Windows.DFC_SCROLL, (uint)(ScrollArrowTable.ScrollArrows[rightToLeft ? 1 : 0, drawColumn.Expanded ? 1 : 0] | Windows.DFCS_FLAT));
                    }
                    finally
                    {
                        Windows.RestoreDC(grid.Canvas.Handle, savedDC);
                    }
                }
                title = drawColumn.Title;
                JDBGrid.WriteText(grid.Canvas, textRect, state.FrameOffs, state.FrameOffs, title.Caption, title.Alignment, title.AlignmentV, false, grid.IsRightToLeft());
                TOrderState orderState = drawColumn.FOrderState;
                if (orderState == TOrderState.osAsc || orderState == TOrderState.osDesc)
                {
                    buttonRect = cellRect;
                    // The sort arrow sits at the right with a 4-pixel margin when the cell is wide
                    // enough, otherwise at the cell's left edge.
                    if (buttonRect.Right - buttonRect.Left > grid.FOrderArrow.Width + 8)
                    {
                        buttonRect.Left = buttonRect.Right - (grid.FOrderArrow.Width + 4);
                    }
                    // The order state's ordinal selects the arrow image.
                    grid.FOrderArrow.Draw(grid.Canvas, buttonRect.Left, (buttonRect.Top + buttonRect.Bottom - grid.FOrderArrow.Height) >> 1, (int)drawColumn.FOrderState, true);
                }
                if ((grid.Options & (TJDBGridOptions.jdgRowLines | TJDBGridOptions.jdgColLines)) == (TJDBGridOptions.jdgRowLines | TJDBGridOptions.jdgColLines))
                {
                    Windows.InflateRect(ref cellRect, 1, 1);
                    Windows.DrawEdge(grid.Canvas.Handle, ref cellRect, Windows.BDR_RAISEDINNER, Windows.BF_BOTTOMRIGHT);
                    Windows.DrawEdge(grid.Canvas.Handle, ref cellRect, Windows.BDR_RAISEDINNER, Windows.BF_TOPLEFT);
                }
                AState = (TGridDrawState)(byte)((byte)AState & ~DrawFixed);
            }
        }


        /// <summary>
        /// Draws the field's picture at the cell height with its aspect kept, narrows it to the
        /// cell width if needed, centers it and insets it 1 pixel. A 200x100 picture in a 40x30
        /// cell would be 60 wide, too wide, so it becomes 40x20 placed 5 pixels down. Load errors
        /// leave the cell blank.
        /// </summary>
        private static void DrawImageCell(ref ColumnRectInfo state, TJCustomDBGrid grid)
        {
            TPicture picture;
            int width;
            int height;
            TCanvas canvas = grid.Canvas;
            TRect rect = state.ARect;
            canvas.FillRect(rect);
            picture = new TPicture();
            try
            {
                try
                {
                    picture.Assign(state.Column.Field);
                }
                catch
                {
                }
                if (picture.Graphic != null && !picture.Graphic.Empty)
                {
                    float aspect = (float)(picture.Width / (double)picture.Height);
                    height = rect.Bottom - rect.Top;
                    width = (int)System.Math.Round(height * (double)aspect);
                    if (width > state.ARect.Right - state.ARect.Left)
                    {
                        width = state.ARect.Right - state.ARect.Left;
                        height = (int)System.Math.Round(width / (double)aspect);
                    }
                    rect.Left = (state.ARect.Right + state.ARect.Left - width) >> 1;
                    rect.Right = rect.Left + width;
                    rect.Top = (state.ARect.Bottom + state.ARect.Top - height) >> 1;
                    rect.Bottom = rect.Top + height;
                    Windows.InflateRect(ref rect, -1, -1);
                    canvas.StretchDraw(rect, picture.Graphic);
                }
            }
            finally
            {
                picture.Free();
            }
        }


        /// <summary>
        /// Writes memo text with word wrap, leaving a vertical scroll-bar width free at the right;
        /// read errors leave the cell blank.
        /// </summary>
        private static void DrawMemoCell(ref ColumnRectInfo state, TJCustomDBGrid grid)
        {
            TCanvas canvas = grid.Canvas;
            canvas.FillRect(state.ARect);
            TRect rect;
            string text = "";
            try
            {
                text = state.Column.Field.AsString;
            }
            catch
            {
            }
            if (text != "")
            {
                rect = state.ARect;
                Windows.InflateRect(ref rect, -1, -1);
                rect.Right = rect.Right - Windows.GetSystemMetrics(Windows.SM_CXVSCROLL);
                Windows.DrawText(grid.Canvas.Handle, text, -1, ref rect, Windows.DT_WORDBREAK | Windows.DT_NOPREFIX);
            }
        }


        /// <summary>
        /// In multi-select mode, drops all selected records and ends any Shift selection.
        /// </summary>
        private static void ClearSelection(TJCustomDBGrid grid)
        {
            if ((grid.Options & TJDBGridOptions.jdgMultiSelect) != 0)
            {
                grid.FBookmarks.Clear();
                grid.FSelecting = false;
            }
        }


        /// <summary>
        /// Moves the link Direction records and keeps the multi-selection in step. With Shift held,
        /// the first move anchors at the current record and selects both it and the record reached.
        /// Later moves deselect the current record when comparing it with the anchor gives
        /// -Direction; otherwise they select the record reached. Without Shift, or when Select is
        /// false, the selection is cleared.
        /// </summary>
        private static void SelectAndMove(ref ShiftStateHolder state, TJCustomDBGrid grid, bool Select, int Direction)
        {
            bool addAfter = false;
            grid.BeginUpdate();
            try
            {
                if ((grid.Options & TJDBGridOptions.jdgMultiSelect) != 0 && grid.FDataLink.Active)
                {
                    if (Select && ((int)state.Shift & ShiftKey) != 0)
                    {
                        if (!grid.FSelecting)
                        {
                            grid.FSelectionAnchor = grid.FBookmarks.CurrentRow();
                            grid.FBookmarks.CurrentRowSelected = true;
                            grid.FSelecting = true;
                            addAfter = true;
                        }
                        else
                        {
                            TJBookmarkList bookmarks = grid.FBookmarks;
                            addAfter = bookmarks.Compare(bookmarks.CurrentRow(), grid.FSelectionAnchor) != -Direction;
                            if (!addAfter)
                            {
                                bookmarks.CurrentRowSelected = false;
                            }
                        }
                    }
                    else
                    {
                        ClearSelection(grid);
                    }
                }
                grid.FDataLink.MoveBy(Direction);
                if (addAfter)
                {
                    grid.FBookmarks.CurrentRowSelected = true;
                }
            }
            finally
            {
                grid.EndUpdate();
            }
        }


        /// <summary>
        /// Moves the cursor one line down. Inside a record it moves one line, through MoveCol or by
        /// setting Row, and first posts a changed insert. On the last line it goes to the first
        /// line of the next record, except that an untouched inserted record is cancelled, or kept
        /// when it is at the end. At the end, with editing and row adding allowed, a new record is
        /// appended.
        /// </summary>
        private static void NextRow(ref ShiftStateHolder state, TJCustomDBGrid grid, bool Select, bool UseMoveCol = true)
        {
            TDataSet dataSet = grid.FDataLink.DataSet;
            if (grid.GetOffset(grid.Row) != grid.FRowsPerRecord - 1)
            {
                if (dataSet.State == TDataSetState.dsInsert && grid.FDataLink.FModified)
                {
                    grid.UpdateData();
                }
                if (UseMoveCol)
                {
                    grid.MoveCol(grid.Col, 0, grid.Row + 1, 1, state.Shift);
                }
                else
                {
                    grid.Row = grid.Row + 1;
                    grid.SetOffset(grid.Row);
                }
            }
            else
            {
                if (dataSet.State == TDataSetState.dsInsert && !dataSet.Modified && !grid.FDataLink.FModified)
                {
                    if (grid.FDataLink.Eof)
                    {
                        return;
                    }
                    dataSet.Cancel();
                }
                else
                {
                    grid.FOffset = 0;
                    SelectAndMove(ref state, grid, Select, 1);
                }
                if (grid.FDataLink.Eof && dataSet.CanModify && !grid.ReadOnly && (grid.Options & (TJDBGridOptions.jdgEditing | TJDBGridOptions.jdgAllowUserToAddRows)) == (TJDBGridOptions.jdgEditing | TJDBGridOptions.jdgAllowUserToAddRows))
                {
                    dataSet.Append();
                }
            }
        }


        /// <summary>
        /// Moves up one line. On a record's first line, the cursor goes to the last line of the
        /// previous record, unless the current record is record 1. An untouched insert at the end
        /// is cancelled instead of moving.
        /// </summary>
        private static void PrevRow(ref ShiftStateHolder state, TJCustomDBGrid grid, bool Select, bool UseMoveCol = true)
        {
            TDataSet dataSet = grid.FDataLink.DataSet;
            if (grid.GetOffset(grid.Row) != 0)
            {
                if (dataSet.State == TDataSetState.dsInsert && grid.FDataLink.FModified)
                {
                    grid.UpdateData();
                }
                if (UseMoveCol)
                {
                    grid.MoveCol(grid.Col, 0, grid.Row - 1, -1, state.Shift);
                }
                else
                {
                    grid.Row = grid.Row - 1;
                    grid.SetOffset(grid.Row);
                }
            }
            else
            {
                if (grid.FDataLink.DataSet.RecNo != 1)
                {
                    grid.FOffset = grid.FRowsPerRecord - 1;
                }
                if (dataSet.State == TDataSetState.dsInsert && !dataSet.Modified && grid.FDataLink.Eof && !grid.FDataLink.FModified)
                {
                    dataSet.Cancel();
                }
                else
                {
                    SelectAndMove(ref state, grid, Select, -1);
                }
            }
        }


        /// <summary>
        /// Moves to the next or previous column that is a tab stop and has a BindColumn ordinal
        /// below btLeft. At the edges it wraps to the next or previous line, and so into the next
        /// or previous record. It gives up when it comes back to the starting column.
        /// </summary>
        private static void NextCol(ref ShiftStateHolder state, TJCustomDBGrid grid, bool GoForward)
        {
            int column = grid.Col;
            TJColumn nextColumn;
            int startColumn = column;
            grid.BeginUpdate();
            try
            {
                while (true)
                {
                    if (GoForward)
                    {
                        column++;
                    }
                    else
                    {
                        column--;
                    }
                    if (column >= grid.ColCount)
                    {
                        NextRow(ref state, grid, false, false);
                        column = grid.FIndicatorOffset;
                    }
                    else if (column < grid.FIndicatorOffset)
                    {
                        PrevRow(ref state, grid, false, false);
                        column = grid.ColCount - 1;
                    }
                    if (column == startColumn)
                    {
                        return;
                    }
                    nextColumn = grid.FColumns[grid.RawToDataColumn(column)];
                    if (nextColumn.TabStop && (byte)nextColumn.BindColumn < (byte)TBindType.btLeft)
                    {
                        break;
                    }
                }
                grid.MoveCol(column, 0);
            }
            finally
            {
                grid.EndUpdate();
            }
        }


        /// <summary>
        /// True unless confirmation is required and the user cancels; the question is worded for
        /// one record or for several, depending on the bookmark count.
        /// </summary>
        private static bool ConfirmDelete(TJCustomDBGrid grid)
        {
            string message;
            if (grid.FBookmarks.Count > 1)
            {
                message = DBConsts.SDeleteMultipleRecordsQuestion;
            }
            else
            {
                message = DBConsts.SDeleteRecordQuestion;
            }
            bool result = !((grid.Options & TJDBGridOptions.jdgConfirmDelete) != 0 && Dialogs.MessageDlg(message, TMsgDlgType.mtConfirmation, TMsgDlgButtons.mbOK | TMsgDlgButtons.mbCancel, 0) == Controls.mrCancel);
            return result;
        }


        /// <summary>
        /// When an unstored column comes before a stored one, every unstored column is freed;
        /// unstored columns that only trail the list are kept. The inner loop runs backward because
        /// freeing an item removes it from the collection.
        /// </summary>
        private static void RemoveUnstoredColumns(TJCustomDBGrid grid)
        {
            int i, j;
            TJColumn column;
            bool hasUnstored = false;
            for (i = 0; i < grid.FColumns.Count; i++)
            {
                if (!grid.FColumns[i].IsStored)
                {
                    hasUnstored = true;
                }
                else if (hasUnstored)
                {
                    for (j = grid.FColumns.Count - 1; j >= 0; j--)
                    {
                        column = grid.FColumns[j];
                        if (!column.IsStored)
                        {
                            column.Free();
                        }
                    }
                    break;
                }
            }
        }


        /// <summary>
        /// Links bound columns to the column that draws them. A column bound upward takes the
        /// nearest unbound column above it at the same position on its line. A column bound left
        /// takes the nearest unbound column to its left on the same line. The target's end column
        /// becomes the bound column, so CalcRect draws one box from the target to it.
        /// </summary>
        private static void LinkDrawColumnCells(TJCustomDBGrid grid)
        {
            TJColumn column;
            int i, j, index, row, col;
            int count = grid.FColumns.Count;
            for (i = 0; i < count; i++)
            {
                column = grid.FColumns[i];
                row = column.Index / grid.FColsPerRow;
                col = column.Index % grid.FColsPerRow;
                switch (column.BindColumn)
                {
                    case TBindType.btUp:
                        for (j = row - 1; j >= 0; j--)
                        {
                            index = j * grid.FColsPerRow + col;
                            if (column.BindColumn != grid.FColumns[index].BindColumn && grid.FColumns[index].BindColumn == TBindType.btNone)
                            {
                                column.FDrawColumn = grid.FColumns[index];
                                column.FDrawColumn.FDrawEndColumn = grid.FColumns[i];
                                break;
                            }
                        }
                        break;
                    case TBindType.btLeft:
                        for (index = column.Index - 1; index >= grid.FColsPerRow * row; index--)
                        {
                            if (column.BindColumn != grid.FColumns[index].BindColumn && grid.FColumns[index].BindColumn == TBindType.btNone)
                            {
                                column.FDrawColumn = grid.FColumns[index];
                                column.FDrawColumn.FDrawEndColumn = grid.FColumns[i];
                                break;
                            }
                        }
                        break;
                }
            }
        }


        /// <summary>
        /// Sets the default data row height from the grid font when no data row height is set: the
        /// text height of "Wg" plus 3, plus the line width with row lines. Each title row gets the
        /// tallest title font on its line plus 4, and at least a scroll-bar arrow's height for
        /// expandable columns. Lines with no column use TitleFont. Without a window, the screen DC
        /// is borrowed and released afterwards.
        /// </summary>
        private static void UpdateTitleRowHeights(TJCustomDBGrid grid)
        {
            int i, row, textHeight, rowHeight, buttonHeight;
            bool noHandle = !grid.HandleAllocated();
            if (noHandle)
            {
                grid.Canvas.Handle = Windows.GetDC(0u);
            }
            int[] heights;
            uint dc;
            try
            {
                grid.Canvas.Font = grid.Font;
                rowHeight = grid.Canvas.TextHeight("Wg") + 3;
                if ((grid.Options & TJDBGridOptions.jdgRowLines) != 0)
                {
                    rowHeight += grid.GridLineWidth;
                }
                if (grid.FDataRowHeight == 0)
                {
                    grid.DefaultRowHeight = rowHeight;
                }
                buttonHeight = Windows.GetSystemMetrics(Windows.SM_CYHSCROLL);
                if ((grid.Options & TJDBGridOptions.jdgTitles) != 0)
                {
                    // One slot for each title row plus a spare; only the first FTitleOffset slots
                    // are applied.
                    heights = new int[grid.FTitleOffset + 1];
                    for (i = 0; i < grid.FColumns.Count; i++)
                    {
                        grid.Canvas.Font = grid.FColumns[i].Title.Font;
                        row = i / grid.FColsPerRow;
                        if (row <= heights.Length - 1)
                        {
                            textHeight = grid.Canvas.TextHeight("Wg") + 4;
                            if (grid.FColumns[i].Expandable && buttonHeight > textHeight)
                            {
                                textHeight = buttonHeight;
                            }
                            heights[row] = System.Math.Max(textHeight, heights[row]);
                        }
                    }
                    for (i = 0; i < heights.Length - 1; i++)
                    {
                        if (heights[i] == 0)
                        {
                            grid.Canvas.Font = grid.FTitleFont;
                            heights[i] = grid.Canvas.TextHeight("Wg") + 4;
                        }
                    }
                    for (i = 0; i < heights.Length - 1; i++)
                    {
                        grid.set_RowHeights(i, heights[i]);
                    }
                }
            }
            finally
            {
                if (noHandle)
                {
                    dc = grid.Canvas.Handle;
                    grid.Canvas.Handle = 0u;
                    Windows.ReleaseDC(0u, dc);
                }
            }
        }


        /// <summary>
        /// Same effect as ClearSelection.
        /// </summary>
        private static void ClearSelectedRows(TJCustomDBGrid grid)
        {
            if ((grid.Options & TJDBGridOptions.jdgMultiSelect) != 0)
            {
                grid.FBookmarks.Clear();
                grid.FSelecting = false;
            }
        }


        /// <summary>
        /// Same selection rules as SelectAndMove, with the shift state taken from a ShiftStateBox.
        /// </summary>
        private static void SelectAndMoveRecord(ref ShiftStateBox state, TJCustomDBGrid grid, bool Select, int Direction)
        {
            bool addAfter = false;
            grid.BeginUpdate();
            try
            {
                if ((grid.Options & TJDBGridOptions.jdgMultiSelect) != 0 && grid.FDataLink.Active)
                {
                    if (Select && ((int)state.Shift & ShiftKey) != 0)
                    {
                        if (!grid.FSelecting)
                        {
                            grid.FSelectionAnchor = grid.FBookmarks.CurrentRow();
                            grid.FBookmarks.CurrentRowSelected = true;
                            grid.FSelecting = true;
                            addAfter = true;
                        }
                        else
                        {
                            TJBookmarkList bookmarks = grid.FBookmarks;
                            addAfter = bookmarks.Compare(bookmarks.CurrentRow(), grid.FSelectionAnchor) != -Direction;
                            if (!addAfter)
                            {
                                bookmarks.CurrentRowSelected = false;
                            }
                        }
                    }
                    else
                    {
                        ClearSelectedRows(grid);
                    }
                }
                grid.FDataLink.MoveBy(Direction);
                if (addAfter)
                {
                    grid.FBookmarks.CurrentRowSelected = true;
                }
            }
            finally
            {
                grid.EndUpdate();
            }
        }


        /// <summary>
        /// Moves to the next record and starts on its first line. The same insert and append rules
        /// as NextRow apply.
        /// </summary>
        private static void NextRecord(ref ShiftStateBox state, TJCustomDBGrid grid)
        {
            grid.FOffset = 0;
            TDataSet dataSet = grid.FDataLink.DataSet;
            if (dataSet.State == TDataSetState.dsInsert && !dataSet.Modified && !grid.FDataLink.FModified)
            {
                if (grid.FDataLink.Eof)
                {
                    return;
                }
                dataSet.Cancel();
            }
            else
            {
                SelectAndMoveRecord(ref state, grid, true, 1);
            }
            if (grid.FDataLink.Eof && dataSet.CanModify && !grid.ReadOnly && (grid.Options & (TJDBGridOptions.jdgEditing | TJDBGridOptions.jdgAllowUserToAddRows)) == (TJDBGridOptions.jdgEditing | TJDBGridOptions.jdgAllowUserToAddRows))
            {
                dataSet.Append();
            }
        }


        /// <summary>
        /// Moves to the previous record and lands on its last line, unless the current record is
        /// record 1. An untouched insert at the end is cancelled instead of moving.
        /// </summary>
        private static void PriorRecord(ref ShiftStateBox state, TJCustomDBGrid grid)
        {
            TDataSet dataSet = grid.FDataLink.DataSet;
            if (grid.FDataLink.DataSet.RecNo != 1)
            {
                grid.FOffset = grid.FRowsPerRecord - 1;
            }
            if (dataSet.State == TDataSetState.dsInsert && !dataSet.Modified && grid.FDataLink.Eof && !grid.FDataLink.FModified)
            {
                dataSet.Cancel();
            }
            else
            {
                SelectAndMoveRecord(ref state, grid, true, -1);
            }
        }
    }
}
