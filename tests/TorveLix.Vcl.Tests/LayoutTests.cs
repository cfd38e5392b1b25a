using System.IO;
using System.Text;
using Borland.Vcl;
using TorveLix.Vcl;
using Xunit;

namespace TorveLix.Vcl.Tests
{
	// Column layouts saved to and loaded from a file, and a grid's columns in a form stream.
	public class LayoutTests
	{
		// NAME (width, title caption, colour, pick list, ellipsis button, word wrap, drop-down width)
		// and PRICE (width, title colour and bottom alignment, no tab stop).
		static void Customize(TJDBGrid Grid)
		{
			TJColumn name = Grid.Columns.Add();
			name.FieldName = "NAME";
			name.Width = 120;
			name.Title.Caption = "名前";
			name.Color = (TColor)0x00FF00;
			name.PickList.Add("Grape");
			name.PickList.Add("Melon");
			name.ButtonStyle = TJColumnButtonStyle.cbsEllipsis;
			name.Wordrap = true;
			name.DropDownWidth = 200;
			TJColumn price = Grid.Columns.Add();
			price.FieldName = "PRICE";
			price.Width = 80;
			price.Title.Color = (TColor)0x0000FF;
			price.Title.AlignmentV = TAlignmentV.tavBottom;
			price.TabStop = false;
		}

		// The grid shows the columns Customize made.
		static void AssertCustomized(Host h)
		{
			TJDBGridColumns cols = h.Grid.Columns;
			Assert.Equal(TJDBGridColumnsState.csCustomized, cols.State);
			Assert.Equal(2, cols.Count);
			Assert.Equal("NAME", cols[0].FieldName);
			Assert.Equal("PRICE", cols[1].FieldName);
			Assert.Equal(new[] { "Grape", "Melon" }, new[] { cols[0].PickList[0], cols[0].PickList[1] });
			Assert.Equal(2, cols[0].PickList.Count);
			Assert.Equal(TJColumnButtonStyle.cbsEllipsis, cols[0].ButtonStyle);
			Assert.True(cols[0].Wordrap);
			Assert.Equal(200u, cols[0].DropDownWidth);
			Assert.Equal(TAlignmentV.tavBottom, cols[1].Title.AlignmentV);
			Assert.False(cols[1].TabStop);
			h.Paint();
			Assert.Equal(120, h.Grid.get_ColWidths(1));
			Assert.Equal(80, h.Grid.get_ColWidths(2));
			Assert.Equal("名前", h.Text(1, 0));
			Assert.Equal("PRICE", h.Text(2, 0));
			Assert.Equal("Apple", h.Text(1, 1));
			Assert.Equal("1.5", h.Text(2, 1));
			Assert.Contains(h.Grid.Canvas.FillLog, f => f.Color == (TColor)0x00FF00);
			Assert.Contains(h.Grid.Canvas.FillLog, f => f.Color == (TColor)0x0000FF);
		}

		[Fact]
		public void ColumnsSavedToFileAndLoadedBack()
		{
			Host h = new Host(Host.Products());
			Customize(h.Grid);
			string file = Path.Combine(Path.GetTempPath(), "Columns_" + System.Guid.NewGuid().ToString("N") + ".col");
			try
			{
				h.Grid.Columns.SaveToFile(file);
				h.Grid.Columns.Clear();
				h.Paint();
				Assert.Equal(TJDBGridColumnsState.csDefault, h.Grid.Columns.State);
				Assert.Equal("ID", h.Text(1, 0));
				h.Grid.Columns.LoadFromFile(file);
				AssertCustomized(h);
			}
			finally
			{
				File.Delete(file);
			}
		}

		[Fact]
		public void GridStreamedOutAndReadIntoANewGridKeepsItsColumns()
		{
			Host h = new Host(Host.Products());
			Customize(h.Grid);
			h.Source.Name = "Source1";
			TMemoryStream s = new TMemoryStream();
			s.WriteComponent(h.Grid);
			s.Position = 0;
			// The grid finds its data source on the form again by name.
			Host copy = new Host(Host.Products());
			copy.Source.Name = "Source1";
			copy.Grid.DataSource = null;
			s.ReadComponent(copy.Grid);
			Assert.Same(copy.Source, copy.Grid.DataSource);
			AssertCustomized(copy);
			// Loaded hooked each read column to the grid: a column's repaint reaches the grid even
			// while the collection holds its change notices back.
			Assert.False(copy.Grid.PaintPending);
			copy.Grid.Columns.BeginUpdate();
			copy.Grid.Columns[1].OrderState = TOrderState.osAsc;
			Assert.True(copy.Grid.PaintPending);
			copy.Grid.Columns.EndUpdate();
		}

		[Fact]
		public void DefaultColumnsAreNotWrittenAndComeBackFromTheDataSet()
		{
			Host h = new Host(Host.Products());
			TMemoryStream s = new TMemoryStream();
			s.WriteComponent(h.Grid);
			Assert.DoesNotContain("Columns", Encoding.UTF8.GetString(s.ToArray()));
			s.Position = 0;
			Host copy = new Host(Host.Products());
			s.ReadComponent(copy.Grid);
			copy.Paint();
			Assert.Equal(TJDBGridColumnsState.csDefault, copy.Grid.Columns.State);
			Assert.Equal(4, copy.Grid.Columns.Count);
			Assert.Equal("ID", copy.Text(1, 0));
			Assert.Equal("Apple", copy.Text(2, 1));
		}
	}
}
