/*
 * Checks what the data grid draws for Host's three-record product set, and how it reacts to column
 * settings, keys and clicks. Each test paints through Host, then reads the canvas's text and fill
 * logs and compares logged rectangles with CellRect bounds. Grid column 0 is the record indicator
 * and row 0 holds the titles, so field data starts at column 1, row 1.
 */
using System;
using System.Linq;
using Borland.Vcl;
using Borland.Vcl.Units;
using TorveLix.Vcl;
using TorveLix.Vcl.Units;
using Xunit;

namespace TorveLix.Vcl.Tests
{
	public class GridTests
	{
		[Fact]
		public void ShowsEachRecordWithTitlesAndIndicator()
		{
			Host h = new Host(Host.Products());
			h.Paint();
			// With no column added by hand, the grid makes one default column per field, which
			// gives four here.
			Assert.Equal(4, h.Grid.Columns.Count);
			Assert.Equal(TJDBGridColumnsState.csDefault, h.Grid.Columns.State);
			Assert.Equal("NAME", h.Text(2, 0));
			Assert.Equal("Apple", h.Text(2, 1));
			Assert.Equal("Banana", h.Text(2, 2));
			Assert.Equal("Cherry", h.Text(2, 3));
			Assert.Equal(0, h.Grid.RecordIndex);
			// After Next the second record is current: RecordIndex counts from 0 and Row also
			// counts the title row, so they read 1 and 2.
			h.DataSet.Next();
			h.Paint();
			Assert.Equal(1, h.Grid.RecordIndex);
			Assert.Equal(2, h.Grid.Row);
		}

		[Fact]
		public void RowsPerRecordSplitsRecordsAndRefusesMoreLinesThanColumns()
		{
			Host h = new Host(Host.Products());
			h.Grid.RowsPerRecord = 2;
			h.Paint();
			// Two lines per record, two cells a line: record 1 on rows 2-3, its NAME under ID.
			Assert.Equal("1", h.Text(1, 2));
			Assert.Equal("Apple", h.Text(2, 2));
			Assert.Equal("1.5", h.Text(1, 3));
			// Record 2 starts on row 4, right after record 1's two rows.
			Assert.Equal("2", h.Text(1, 4));
			// Five lines a record would need more than the four columns there are, so the setter
			// throws.
			Exception e = Assert.ThrowsAny<Exception>(() => h.Grid.RowsPerRecord = 5);
			Assert.Equal(JRTLConsts.SRowsPerRecordTooBig, e.Message);

			// Bound cells: ACTIVE (btLeft, last of line 1) merges into NAME on its left, and PRICE
			// (btUp) on line 2 merges into ID above it.
			foreach (string name in new[] { "ID", "NAME", "ACTIVE", "PRICE", "NAME", "ACTIVE" })
				h.Grid.Columns.Add().FieldName = name;
			h.Grid.Columns[2].BindColumn = TBindType.btLeft;
			h.Grid.Columns[3].BindColumn = TBindType.btUp;
			h.Paint();
			// The merged PRICE cell's own value is not drawn anywhere.
			Assert.DoesNotContain(h.Grid.Canvas.TextLog, t => t.Text == "1.5");
			// Apple's rectangle runs past the left edge of grid cell (3,2), into the ACTIVE cell
			// merged with it, and ID's "1" likewise reaches below the top of row 3.
			Assert.Contains(h.Grid.Canvas.TextLog, t => t.Text == "Apple" && t.Rect.Right > h.Grid.CellRect(3, 2).Left);
			Assert.Contains(h.Grid.Canvas.TextLog, t => t.Text == "1" && t.Rect.Bottom > h.Grid.CellRect(1, 3).Top);
		}

		[Fact]
		public void MoveCol_FiresColExitThenColEnter()
		{
			Host h = new Host(Host.Products());
			h.Paint();
			string log = "";
			// Both handlers read SelectedIndex when they run, so exit logs the old index 0 and
			// enter logs the new index 1.
			h.Grid.OnColExit += s => log += "exit" + h.Grid.SelectedIndex + ";";
			h.Grid.OnColEnter += s => log += "enter" + h.Grid.SelectedIndex + ";";
			h.Key(Windows.VK_RIGHT);
			Assert.Equal("exit0;enter1;", log);
			Assert.Equal("NAME", h.Grid.SelectedField.FieldName);
		}

		[Fact]
		public void CustomizedColumnsShowTheirTitleColourAndAlignment()
		{
			Host h = new Host(Host.Products());
			// Adding a column by hand drops the defaults, so NAME alone sits at grid column 1.
			TJColumn c = h.Grid.Columns.Add();
			c.FieldName = "NAME";
			c.Title.Caption = "名前";
			c.Color = (TColor)0x00FF00;
			c.Alignment = TAlignment.taRightJustify;
			Assert.Equal(TJDBGridColumnsState.csCustomized, h.Grid.Columns.State);
			h.Paint();
			Assert.Equal("名前", h.Text(1, 0));
			Assert.Equal("Apple", h.Text(1, 1));
			Assert.Contains(h.Grid.Canvas.FillLog, f => f.Color == (TColor)0x00FF00);
			Assert.Equal(TAlignment.taRightJustify, c.Alignment);

			// A centred wrapped column keeps its text in its cell, centred.
			h.Grid.RowsPerRecord = 1;
			c.Alignment = TAlignment.taCenter;
			c.Wordrap = true;
			// A taller row gives the wrapped text room inside the cell.
			h.Grid.DefaultRowHeight = 30;
			h.Paint();
			TRect cell = h.Grid.CellRect(1, 1);
			TRect text = h.Grid.Canvas.TextLog.Single(t => t.Text == "Apple").Rect;
			Assert.InRange(text.Top, cell.Top, cell.Bottom);
			// Equal sums of left and right edges mean equal midpoints: a cell from 10 to 110 and
			// text from 40 to 80 both sum to 120.
			Assert.Equal(cell.Left + cell.Right, text.Left + text.Right);
		}

		[Fact]
		public void AddAllFieldsAsksOnlyWhenColumnsExist()
		{
			Host h = new Host(Host.Products());
			h.Grid.Columns.Add().FieldName = "NAME";
			// NextAnswer is the reply the next dialog gets, and AddAllFields asks first because a
			// column exists. Cancel keeps the single NAME column.
			Dialogs.NextAnswer = (int)TModalResult.mrCancel;
			h.Grid.Columns.AddAllFields();
			Assert.Equal(1, h.Grid.Columns.Count);
			// No keeps NAME and appends the four fields, 1 + 4 = 5 columns; Yes then clears them
			// first, leaving 4.
			Dialogs.NextAnswer = (int)TModalResult.mrNo;
			h.Grid.Columns.AddAllFields();
			Assert.Equal(5, h.Grid.Columns.Count);
			Dialogs.NextAnswer = (int)TModalResult.mrYes;
			h.Grid.Columns.AddAllFields();
			Assert.Equal(4, h.Grid.Columns.Count);
			Assert.Equal(JRTLConsts.SConfirmDeleteItem, Dialogs.LastMessage);
		}

		[Fact]
		public void ButtonColumnDrawsCaptionAndClickFiresEvents()
		{
			Host h = new Host(Host.Products());
			TJColumn b = h.Grid.Columns.Add();
			b.FieldName = "NAME";
			// In button style the column's cells draw ButtonCaption.
			b.ButtonStyle = TJColumnButtonStyle.cbsButton;
			b.ButtonCaption = "押す";
			string fired = "";
			b.OnClick += s => fired += "column;";
			h.Grid.OnCellClick += col => fired += "cell;";
			h.Paint();
			Assert.Contains(h.Grid.Canvas.TextLog, t => t.Text == "押す");
			// Reading the glyph count, as the form writer does, asks for no repaint.
			Assert.Equal(1, (int)b.NumGlyphs);
			Assert.False(h.Grid.PaintPending);
			// Grid cell (1,2) is record 2's NAME button; one click fires both the column's OnClick
			// and the grid's OnCellClick.
			h.Click(1, 2);
			Assert.Contains("column;", fired);
			Assert.Contains("cell;", fired);
		}

		[Fact]
		public void CheckColumnTogglesBooleanField()
		{
			Host h = new Host(Host.Products());
			TJColumn c = h.Grid.Columns.Add();
			c.FieldName = "ACTIVE";
			c.ButtonStyle = TJColumnButtonStyle.cbsCheck;
			h.Paint();
			Assert.True(h.DataSet.FieldByName("ACTIVE").AsBoolean);
			// Record 1's ACTIVE starts true, and a click on its check cell flips the field to
			// false.
			h.Click(1, 1);
			Assert.False(h.DataSet.FieldByName("ACTIVE").AsBoolean);
		}
	}
}
