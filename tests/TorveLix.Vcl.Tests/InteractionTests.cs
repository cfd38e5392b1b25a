/*
 * Drives the grid through Host with keys, clicks and raw window messages. Each test then checks
 * the dataset's current record and state, the grid's selected column, the events fired and what
 * the paint drew. Most tests start from Focused over the product set, where grid columns 1 to 4
 * show ID, NAME, PRICE and ACTIVE below the title row. Others build their own datasets with
 * lookup, nested or object fields. Tests that rely on process-wide hooks, such as dialog answers
 * or the last IME, set those hooks before they act, and the Far East test puts its locale flag
 * back in finally.
 */
using System;
using System.Linq;
using Borland.Delphi;
using Borland.Vcl;
using Borland.Vcl.Units;
using TorveLix.Vcl;
using Xunit;

namespace TorveLix.Vcl.Tests
{
	// What a user reaches through keys and the mouse, driven as the host sends them.
	public class InteractionTests
	{
		/// <summary>
		/// Focus is set before the first paint, so keys sent by Host reach a grid that is both
		/// focused and painted.
		/// </summary>
		static Host Focused()
		{
			Host h = new Host(Host.Products());
			h.Grid.SetFocus();
			h.Paint();
			return h;
		}

		[Fact]
		public void TitleClickCyclesOrderStateAndFiresOnTitleClick()
		{
			Host h = Focused();
			TJColumn c = h.Grid.Columns[1];
			// Starting from osNone, each title click moves the order from none to ascending, then
			// to descending, then back to none.
			c.OrderState = TOrderState.osNone;
			string clicked = "";
			h.Grid.OnTitleClick += col => clicked += col.FieldName + ";";
			h.Grid.Options = h.Grid.Options & ~TJDBGridOptions.jdgColumnResize;
			// Each click lands 3 pixels inside NAME's title with column resizing off, and each
			// fires OnTitleClick once.
			h.Click(2, 0);
			Assert.Equal(TOrderState.osAsc, c.OrderState);
			h.Click(2, 0);
			Assert.Equal(TOrderState.osDesc, c.OrderState);
			h.Click(2, 0);
			Assert.Equal(TOrderState.osNone, c.OrderState);
			Assert.Equal("NAME;NAME;NAME;", clicked);
		}

		[Fact]
		public void DataCellClickMovesCellAndRecordAndFiresEvents()
		{
			Host h = Focused();
			string fired = "";
			h.Grid.Columns[2].OnClick += s => fired += "column;";
			h.Grid.OnCellClick += col => fired += "cell " + col.FieldName + ";";
			// Grid cell (3,3) is PRICE on record 3, so the click moves both the record and the
			// selected column, and it fires the column's OnClick before OnCellClick.
			h.Click(3, 3);
			Assert.Equal(3, h.DataSet.RecNo);
			Assert.Equal("PRICE", h.Grid.SelectedField.FieldName);
			Assert.Equal("column;cell PRICE;", fired);
		}

		[Fact]
		public void KeysMoveCellAndRecord()
		{
			Host h = Focused();
			// Starting on record 1, two Down keys reach record 3 and Up goes back to 2.
			h.Key(Windows.VK_DOWN);
			h.Key(Windows.VK_DOWN);
			Assert.Equal(3, h.DataSet.RecNo);
			h.Key(Windows.VK_UP);
			Assert.Equal(2, h.DataSet.RecNo);
			// End and Home move between the last and first column indexes, 3 and 0; with Ctrl they
			// move to the last and first record instead.
			h.Key(Windows.VK_END);
			Assert.Equal(3, h.Grid.SelectedIndex);
			h.Key(Windows.VK_HOME);
			Assert.Equal(0, h.Grid.SelectedIndex);
			h.Key(Windows.VK_END, TShiftState.ssCtrl);
			Assert.Equal(3, h.DataSet.RecNo);
			h.Key(Windows.VK_HOME, TShiftState.ssCtrl);
			Assert.Equal(1, h.DataSet.RecNo);
			// Page Down and Page Up land on the last and first of the three records.
			h.Key(Windows.VK_NEXT);
			Assert.Equal(3, h.DataSet.RecNo);
			h.Key(Windows.VK_PRIOR);
			Assert.Equal(1, h.DataSet.RecNo);
			// SelectedIndex counts columns from 0, so 2 is PRICE, just as get_Fields(1) is NAME.
			h.Grid.SelectedIndex = 2;
			Assert.Equal("PRICE", h.Grid.SelectedField.FieldName);
			Assert.Equal("NAME", h.Grid.get_Fields(1).FieldName);
			Assert.Equal(4, h.Grid.FieldCount);
		}

		[Fact]
		public void TabSkipsCellsThatAreNoTabStop()
		{
			Host h = new Host(Host.Products());
			// RebuildColumns creates the column objects first, so Columns[1] exists to take
			// TabStop.
			h.Grid.Columns.RebuildColumns();
			h.Grid.Columns[1].TabStop = false;
			h.Grid.SetFocus();
			// From ID, Tab passes over NAME to PRICE at index 2, and Shift+Tab passes over it
			// again back to 0.
			h.Key(Windows.VK_TAB);
			Assert.Equal(2, h.Grid.SelectedIndex);
			h.Key(Windows.VK_TAB, TShiftState.ssShift);
			Assert.Equal(0, h.Grid.SelectedIndex);
		}

		[Fact]
		public void EnterWithCRtoNextColMovesToTheNextColumn()
		{
			Host h = Focused();
			// With CRtoNextCol set, Enter on ID selects NAME at index 1.
			h.Grid.CRtoNextCol = true;
			h.Key(Windows.VK_RETURN);
			Assert.Equal(1, h.Grid.SelectedIndex);
		}

		[Fact]
		public void RowSelectAndMouseWheelMoveWholeRecords()
		{
			Host h = Focused();
			h.Grid.Options = h.Grid.Options | TJDBGridOptions.jdgRowSelect;
			h.Key(Windows.VK_DOWN);
			Assert.Equal(2, h.DataSet.RecNo);
			// Read as a signed 16-bit value, the high word of this wParam is -120, and it moves
			// from record 2 forward to 3; the value 120 below moves back to 2.
			h.Grid.Perform(0x020A, unchecked((int)0xFF880000), 0);
			Assert.Equal(3, h.DataSet.RecNo);
			h.Grid.Perform(0x020A, 120 << 16, 0);
			Assert.Equal(2, h.DataSet.RecNo);
		}

		[Fact]
		public void InsertAppendAndDeleteRecords()
		{
			Host h = Focused();
			h.Key(Windows.VK_INSERT);
			Assert.Equal(TDataSetState.dsInsert, h.DataSet.State);
			// An untouched inserted record is cancelled on leaving it.
			h.Key(Windows.VK_DOWN);
			Assert.Equal(TDataSetState.dsBrowse, h.DataSet.State);
			Assert.Equal(3, h.DataSet.RecordCount);

			// With adding allowed, Down from the last record starts a new record.
			h.Grid.Options = h.Grid.Options | TJDBGridOptions.jdgAllowUserToAddRows | TJDBGridOptions.jdgAllowUserToDeleteRows;
			h.DataSet.Last();
			h.Key(Windows.VK_DOWN);
			Assert.Equal(TDataSetState.dsInsert, h.DataSet.State);
			h.Key(Windows.VK_ESCAPE);
			// Cancel after Escape leaves the dataset in browse state for the deletes below.
			h.DataSet.Cancel();

			h.DataSet.First();
			// Ctrl+Delete asks first. Cancel keeps all three records, while OK deletes the current
			// first record and Banana becomes current.
			Dialogs.NextAnswer = (int)TModalResult.mrCancel;
			h.Key(Windows.VK_DELETE, TShiftState.ssCtrl);
			Assert.Equal(3, h.DataSet.RecordCount);
			Dialogs.NextAnswer = (int)TModalResult.mrOk;
			h.Key(Windows.VK_DELETE, TShiftState.ssCtrl);
			Assert.Equal(2, h.DataSet.RecordCount);
			Assert.Equal("Banana", h.DataSet.FieldByName("NAME").AsString);
		}

		[Fact]
		public void TypedTextIsPostedToTheFieldOnLeavingTheCell()
		{
			Host h = Focused();
			// Right selects NAME and F2 opens the editor on the field's text.
			h.Key(Windows.VK_RIGHT);
			h.Key(Windows.VK_F2);
			Assert.Equal("Apple", h.Grid.InplaceEditor.Text);
			// The typed character lands after "Apple", and moving to the next cell posts "Apples".
			h.Char('s');
			h.Key(Windows.VK_RIGHT);
			Assert.Equal("Apples", h.DataSet.FieldByName("NAME").AsString);
			h.Key(Windows.VK_F2);
			h.Char('9');
			// Escape drops the '9' typed into PRICE, so the field keeps 1.5.
			h.Key(Windows.VK_ESCAPE);
			Assert.Equal(1.5, (double)h.DataSet.FieldByName("PRICE").Value);
		}

		[Fact]
		public void ReadOnlyRulesRefuseEditing()
		{
			Host h = new Host(Host.Products());
			h.Grid.Columns.RebuildColumns();
			// NAME is read-only through its column and PRICE through its field, so typing into
			// either leaves the value or the dataset state as it was.
			h.Grid.Columns[1].ReadOnly = true;
			h.DataSet.FieldByName("PRICE").ReadOnly = true;
			h.Grid.SetFocus();
			h.Key(Windows.VK_RIGHT);
			h.Char('x');
			Assert.Equal("Apple", h.DataSet.FieldByName("NAME").AsString);
			h.Key(Windows.VK_RIGHT);
			h.Char('7');
			Assert.Equal(TDataSetState.dsBrowse, h.DataSet.State);
			// A column whose field the dataset lacks opens an empty editor that refuses typing.
			h.Grid.Columns.Add().FieldName = "MISSING";
			// Index 4 is the fifth column, the one bound to MISSING.
			h.Grid.SelectedIndex = 4;
			h.Key(Windows.VK_F2);
			h.Char('x');
			Assert.Equal("", h.Grid.InplaceEditor.Text);
			Assert.Equal(TDataSetState.dsBrowse, h.DataSet.State);
		}

		[Fact]
		public void EditMaskRefusesCharactersItDoesNotAllow()
		{
			Host h = new Host(Host.Products());
			h.Grid.Columns.RebuildColumns();
			// The column's mask reaches the editor, which accepts the digit and refuses the
			// letter.
			h.Grid.Columns[1].EditMask = "000000";
			h.Grid.SetFocus();
			h.Key(Windows.VK_RIGHT);
			h.Key(Windows.VK_F2);
			TInplaceEdit editor = h.Grid.InplaceEditor;
			Assert.Equal("000000", editor.EditMask);
			string before = editor.Text;
			h.Char('x');
			Assert.Equal(before, editor.Text);
			h.Char('7');
			Assert.NotEqual(before, editor.Text);
		}

		[Fact]
		public void PickListChoiceIsWrittenToTheField()
		{
			Host h = new Host(Host.Products());
			h.Grid.Columns.RebuildColumns();
			h.Grid.Columns[1].PickList.Add("Grape");
			h.Grid.Columns[1].PickList.Add("Melon");
			h.Grid.SetFocus();
			h.Key(Windows.VK_RIGHT);
			h.Key(Windows.VK_F2);
			// Because the column has a pick list, the editor is a TInplaceEditList.
			TInplaceEditList editor = (TInplaceEditList)h.Grid.InplaceEditor;
			// ClickButton drops the list, ItemIndex 1 picks "Melon" and CloseUp(true) accepts it;
			// leaving the cell then posts it to the field.
			editor.ClickButton();
			editor.PickList.ItemIndex = 1;
			editor.CloseUp(true);
			h.Key(Windows.VK_RIGHT);
			Assert.Equal("Melon", h.DataSet.FieldByName("NAME").AsString);
		}

		[Fact]
		public void EllipsisButtonFiresOnEditButtonClick()
		{
			Host h = new Host(Host.Products());
			h.Grid.Columns.RebuildColumns();
			h.Grid.Columns[1].ButtonStyle = TJColumnButtonStyle.cbsEllipsis;
			int clicks = 0;
			// Clicking the ellipsis column's editor button fires the grid's OnEditButtonClick
			// once.
			h.Grid.OnEditButtonClick += s => clicks++;
			h.Grid.SetFocus();
			h.Key(Windows.VK_RIGHT);
			h.Key(Windows.VK_F2);
			((TInplaceEditList)h.Grid.InplaceEditor).ClickButton();
			Assert.Equal(1, clicks);
		}

		[Fact]
		public void CtrlClickAndShiftDownSelectRowsThatDeleteTogether()
		{
			Host h = Focused();
			h.Grid.Options = h.Grid.Options | TJDBGridOptions.jdgMultiSelect;
			// Ctrl+click on record 1 selects it, and Shift+Down extends the selection to record 2,
			// which becomes current.
			h.Click(1, 1, TShiftState.ssCtrl);
			Assert.Equal(1, h.Grid.SelectedRows.Count);
			h.Key(Windows.VK_DOWN, TShiftState.ssShift);
			Assert.Equal(2, h.Grid.SelectedRows.Count);
			Assert.True(h.Grid.SelectedRows.CurrentRowSelected);
			h.Paint();
			// Record 1 is selected but not current: its cells are drawn highlighted.
			TRect first = h.Grid.CellRect(2, 1);
			Assert.Contains(h.Grid.Canvas.FillLog, f => f.Color == Graphics.clHighlight && f.Rect.Top >= first.Top && f.Rect.Bottom <= first.Bottom && f.Rect.Left >= first.Left);
			// Deleting the selection removes both records, leaving Cherry.
			h.Grid.SelectedRows.Delete();
			Assert.Equal(1, h.DataSet.RecordCount);
			Assert.Equal("Cherry", h.DataSet.FieldByName("NAME").AsString);
		}

		[Fact]
		public void AlternateAndFocusedRecordsArePaintedInTheirColours()
		{
			Host h = Focused();
			// Each colour is set together with its Change flag, and both colours then show among
			// the fills.
			h.Grid.AlternatingRecordColor = (TColor)0x0000FF;
			h.Grid.AlternatingRecordColorChange = true;
			h.Grid.FocusedRecordColor = (TColor)0x00FFFF;
			h.Grid.FocusedRecordColorChange = true;
			h.Paint();
			Assert.Contains(h.Grid.Canvas.FillLog, f => f.Color == (TColor)0x0000FF);
			Assert.Contains(h.Grid.Canvas.FillLog, f => f.Color == (TColor)0x00FFFF);

			// With ParentColor the grid and its stripes follow the form's colour.
			h.Form.Color = (TColor)0x808080;
			h.Grid.ParentColor = true;
			Assert.True(h.Grid.ParentColor);
			// Turning ParentColor on also carries the form's colour into AlternatingRecordColor.
			Assert.Equal((TColor)0x808080, h.Grid.AlternatingRecordColor);
		}

		[Fact]
		public void RightClickPopsUpTheColumnsMenu()
		{
			Host h = Focused();
			TPopupMenu menu = new TPopupMenu(h.Form);
			h.Grid.Columns.RebuildColumns();
			h.Grid.Columns[1].PopupMenu = menu;
			TRect r = h.Grid.CellRect(2, 1);
			// The right button goes up 2 pixels inside NAME's cell on record 1, which pops NAME's
			// menu with the grid as its PopupComponent.
			h.Grid.Perform(Host.WM_RBUTTONUP, 0, ((r.Top + 2) << 16) | (r.Left + 2));
			Assert.Equal(1, menu.PopupCount);
			Assert.Same(h.Grid, menu.PopupComponent);

			// With two lines a record, the line-2 title pops the menu of the line-2 column.
			h.Grid.RowsPerRecord = 2;
			TPopupMenu priceMenu = new TPopupMenu(h.Form);
			h.Grid.Columns[2].PopupMenu = priceMenu;
			r = h.Grid.CellRect(1, 1);
			h.Grid.Perform(Host.WM_RBUTTONUP, 0, ((r.Top + 2) << 16) | (r.Left + 2));
			Assert.Equal(1, priceMenu.PopupCount);
		}

		[Fact]
		public void ColumnMoveFiresOnColumnMoved()
		{
			Host h = Focused();
			h.Grid.Columns.RebuildColumns();
			string moved = "";
			// from and to are column indexes, so this move of NAME logs 1 to 3.
			h.Grid.OnColumnMoved += (s, from, to) => moved = from + ">" + to;
			// Dragging the NAME title onto the last column moves it there.
			TRect from = h.Grid.CellRect(2, 0), to = h.Grid.CellRect(4, 0);
			// As in Host, lParam packs y into the high word and x into the low word. Here y stays
			// 5 pixels below the title top while x moves from NAME's title into the last column's.
			int y = (from.Top + 5) << 16;
			h.Grid.Perform(Host.WM_LBUTTONDOWN, 1, y | (from.Left + 10));
			h.Grid.Perform(0x0200, 1, y | (to.Left + 20));
			h.Grid.Perform(Host.WM_LBUTTONUP, 0, y | (to.Left + 20));
			Assert.Equal("1>3", moved);
			Assert.Equal("NAME", h.Grid.Columns[3].FieldName);
			// Dragging a border sizes the column.
			TRect c = h.Grid.CellRect(1, 0);
			// The press lands exactly on ID's right edge, which grabs the border; moving 30 pixels
			// widens ID by 30 in both the grid and Columns[0].Width.
			h.Grid.Perform(Host.WM_LBUTTONDOWN, 1, y | c.Right);
			h.Grid.Perform(0x0200, 1, y | (c.Right + 30));
			h.Grid.Perform(Host.WM_LBUTTONUP, 0, y | (c.Right + 30));
			TRect sized = h.Grid.CellRect(1, 0);
			Assert.Equal(c.Right - c.Left + 30, sized.Right - sized.Left);
			Assert.Equal(c.Right - c.Left + 30, h.Grid.Columns[0].Width);

			// Default columns keep their objects when a move reorders the fields.
			h = Focused();
			TJColumn name = h.Grid.Columns[1];
			// from and to were measured on the first host before the resize. The new host has the
			// same default layout, so they still hit NAME and the last column.
			h.Grid.Perform(Host.WM_LBUTTONDOWN, 1, y | (from.Left + 10));
			h.Grid.Perform(0x0200, 1, y | (to.Left + 20));
			h.Grid.Perform(Host.WM_LBUTTONUP, 0, y | (to.Left + 20));
			Assert.Equal(TJDBGridColumnsState.csDefault, h.Grid.Columns.State);
			Assert.Same(name, h.Grid.Columns[3]);
			// The move reorders the dataset's fields, so NAME's field index becomes 3 and the same
			// default column object follows it.
			Assert.Equal(3, h.DataSet.FieldByName("NAME").Index);
		}

		[Fact]
		public void ColumnImeIsAppliedOnFocusInFarEastLocales()
		{
			Host h = new Host(Host.Products());
			h.Grid.Columns.RebuildColumns();
			h.Grid.Columns[1].ImeName = "Japanese IME";
			h.Grid.Columns[1].ImeMode = TImeMode.imHira;
			h.Grid.SelectedIndex = 1;
			// The Far East flag is on for this test, and the recorded IME values are cleared so
			// that only what the grid applies shows.
			SysUtils.SysLocale.FarEast = true;
			Controls.LastImeName = "";
			Controls.LastImeMode = TImeMode.imDontCare;
			try
			{
				// Focus entering the grid applies the IME of the column under the cursor, and so
				// does a move between columns.
				h.Grid.SetFocus();
				Assert.Equal("Japanese IME", Controls.LastImeName);
				Assert.Equal(TImeMode.imHira, Controls.LastImeMode);
				// ID has no IME settings, so moving onto it applies imDontCare.
				h.Key(Windows.VK_LEFT);
				Assert.Equal(TImeMode.imDontCare, Controls.LastImeMode);
				h.Key(Windows.VK_RIGHT);
				Assert.Equal("Japanese IME", Controls.LastImeName);
				Assert.Equal(TImeMode.imHira, Controls.LastImeMode);
			}
			finally
			{
				// The flag is process-wide, so it is put back even when an assertion fails.
				SysUtils.SysLocale.FarEast = false;
			}
		}


		[Fact]
		public void LookupDropDownStoresTheChosenKey()
		{
			TDataSet categories = new TDataSet(null);
			categories.AddField("ID", TFieldType.ftInteger);
			categories.AddField("NAME", TFieldType.ftString, 10);
			categories.Open();
			categories.AppendRecord(10, "Fruit");
			categories.AppendRecord(20, "Nut");
			TDataSet ds = new TDataSet(null);
			ds.AddField("ID", TFieldType.ftInteger);
			ds.AddField("CATEGORY_ID", TFieldType.ftInteger);
			// CATEGORY shows the NAME of the categories record whose ID matches CATEGORY_ID, so
			// record 1 with key 10 shows "Fruit".
			ds.AddLookupField("CATEGORY", TFieldType.ftString, 10, categories, "CATEGORY_ID", "ID", "NAME");
			ds.Open();
			ds.AppendRecord(1, 10);
			ds.First();
			Host h = new Host(ds);
			h.Grid.SetFocus();
			// SelectedIndex 2 is CATEGORY, at grid column 3.
			h.Grid.SelectedIndex = 2;
			h.Paint();
			Assert.Equal("Fruit", h.Text(3, 1));
			h.Key(Windows.VK_F2);
			TInplaceEditList editor = (TInplaceEditList)h.Grid.InplaceEditor;
			editor.ClickButton();
			((TDBLookupListBox)editor.ActiveList).SelectRow(1);
			editor.CloseUp(true);
			Assert.Equal(20, Convert.ToInt32(ds.FieldByName("CATEGORY_ID").Value));
			Assert.Equal("Nut", ds.FieldByName("CATEGORY").DisplayText);
			// A lookup field whose key field is read-only offers no list to choose from.
			ds.Post();
			ds.FieldByName("CATEGORY_ID").ReadOnly = true;
			h.Key(Windows.VK_F2);
			Assert.Null(((TInplaceEditList)h.Grid.InplaceEditor).ActiveList);
		}

		[Fact]
		public void WithNoHandlerTheEllipsisOpensAGridOnTheNestedDataSet()
		{
			TDataSet ds = new TDataSet(null);
			ds.AddField("ID", TFieldType.ftInteger);
			TDataSetField items = (TDataSetField)ds.AddField("ITEMS", TFieldType.ftDataSet);
			items.NestedDataSet.AddField("QTY", TFieldType.ftInteger);
			items.NestedDataSet.Open();
			items.NestedDataSet.AppendRecord(5);
			ds.Open();
			ds.AppendRecord(1);
			ds.First();
			Host h = new Host(ds);
			h.Grid.SetFocus();
			// Index 1 selects the ITEMS dataset field.
			h.Grid.SelectedIndex = 1;
			h.Key(Windows.VK_F2);
			((TInplaceEditList)h.Grid.InplaceEditor).ClickButton();
			TJCustomDBGrid popup = null;
			// The loop keeps the last grid found among the components the main grid owns.
			for (int i = 0; i < TComponentHelper.get_ComponentCount(h.Grid); i++)
				popup = TComponentHelper.get_Components(h.Grid, i) as TJCustomDBGrid ?? popup;
			Assert.NotNull(popup);
			// The popup grid is bound to the nested dataset with its parent shown, and painting it
			// draws the QTY title and the value 5.
			Assert.Same(items.NestedDataSet, popup.DataSource.DataSet);
			Assert.True(popup.Parent.Visible);
			popup.Canvas.ClearLogs();
			popup.Perform(Host.WM_PAINT, 0, 0);
			Assert.Contains(popup.Canvas.TextLog, t => t.Text == "QTY");
			Assert.Contains(popup.Canvas.TextLog, t => t.Text == "5");
		}

		[Fact]
		public void ExpandingAnObjectColumnShowsItsChildColumns()
		{
			TDataSet ds = new TDataSet(null);
			ds.AddField("ID", TFieldType.ftInteger);
			TObjectField addr = (TObjectField)ds.AddField("ADDR", TFieldType.ftADT);
			ds.AddChildField(addr, "CITY", TFieldType.ftString, 10);
			// With ObjectView on, the ADDR column starts expanded and its CITY child shows as
			// Columns[2].
			ds.ObjectView = true;
			ds.Open();
			ds.AppendRecord(1, "Kyoto");
			ds.First();
			Host h = new Host(ds);
			h.Paint();
			TJColumn adt = h.Grid.Columns[1];
			Assert.True(adt.Expanded);
			Assert.True(h.Grid.Columns[2].Showing);
			Assert.Contains(h.Grid.Canvas.TextLog, t => t.Text == "Kyoto");
			// The expanded parent's caption and its collapse button head the title.
			Assert.Contains(h.Grid.Canvas.TextLog, t => t.Text == "ADDR");
			// The frame log holds one distinct rectangle.
			Assert.Single(h.Grid.Canvas.FrameLog.Distinct());
			// Collapsing hides CITY: its grid cell shrinks to zero width and "Kyoto" is no longer
			// drawn.
			adt.Expanded = false;
			Assert.False(h.Grid.Columns[2].Showing);
			h.Paint();
			TRect child = h.Grid.CellRect(3, 1);
			Assert.Equal(0, child.Right - child.Left);
			Assert.DoesNotContain(h.Grid.Canvas.TextLog, t => t.Text == "Kyoto");
		}

		// A program's dataset action: it works on any data source and moves to the next record.
		class NextAction : TAction
		{
			/// <summary>
			/// Counts UpdateTarget calls, and one UpdateAction call from the grid gives one.
			/// </summary>
			internal int Updates;
			public NextAction() : base(null) { }
			public override bool HandlesTarget(object Target) => Target is TDataSource;
			public override void ExecuteTarget(object Target) => ((TDataSource)Target).DataSet.Next();
			public override void UpdateTarget(object Target) => Updates++;
		}

		[Fact]
		public void ActionsRunThroughTheDataLinkAndLayoutIsBatched()
		{
			Host h = Focused();
			NextAction next = new NextAction();
			// The grid hands the action its data source, so Next moves to record 2; a plain
			// TAction gets false.
			Assert.True(h.Grid.ExecuteAction(next));
			Assert.Equal(2, h.DataSet.RecNo);
			Assert.True(h.Grid.UpdateAction(next));
			Assert.Equal(1, next.Updates);
			Assert.False(h.Grid.ExecuteAction(new TAction(null)));

			// A field freed while the dataset's controls are off: its column lets it go and the
			// layout waits in the message queue until the host processes messages.
			h.Grid.Columns.RebuildColumns();
			TField price = h.DataSet.FieldByName("PRICE");
			h.DataSet.DisableControls();
			// Freeing PRICE while controls are disabled leaves Columns[2] without a field and
			// queues one layout message. Enabling controls and processing messages empties the
			// queue, and the cell then paints empty.
			price.Free();
			Assert.Null(h.Grid.Columns[2].Field);
			Assert.Equal(1, Windows.PendingMessageCount);
			h.DataSet.EnableControls();
			Forms.Application.ProcessMessages();
			Assert.Equal(0, Windows.PendingMessageCount);
			h.Paint();
			Assert.Equal("", h.Text(3, 1));

			// Freeing the data source clears the grid's DataSource.
			h.Source.Free();
			Assert.Null(h.Grid.DataSource);
		}

		[Fact]
		public void DesignHitTestPassesTheMouseOnlyForCustomizedColumns()
		{
			TForm form = new TForm(null);
			// The designing flag puts the form, and the grid on it, in design mode for the hit
			// tests below.
			form.FComponentState |= TComponentState.csDesigning;
			TDataSource source = new TDataSource(form);
			source.DataSet = Host.Products();
			TJDBGrid grid = new TJDBGrid(form);
			grid.SetBounds(0, 0, 600, 400);
			grid.Parent = form;
			grid.DataSource = source;
			TRect r = grid.CellRect(1, 0);
			// The point is 5 pixels down on the right edge of ID's title. With default columns the
			// grid answers 0, and after RebuildColumns, measured again, it answers 1.
			int border = (5 << 16) | r.Right;
			Assert.Equal(0, grid.Perform(Controls.CM_DESIGNHITTEST, 0, border));
			grid.Columns.RebuildColumns();
			r = grid.CellRect(1, 0);
			Assert.Equal(1, grid.Perform(Controls.CM_DESIGNHITTEST, 0, (5 << 16) | r.Right));
		}

		[Fact]
		public void FixedColsOutsideTheDataColumnsIsRefused()
		{
			Host h = Focused();
			// With four data columns, -1 and 4 are refused while 1 is accepted.
			Assert.ThrowsAny<Exception>(() => h.Grid.FixedCols = -1);
			Assert.ThrowsAny<Exception>(() => h.Grid.FixedCols = 4);
			h.Grid.FixedCols = 1;
			Assert.Equal(1, h.Grid.FixedCols);
		}
	}
}
