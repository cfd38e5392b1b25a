// The example: a program that uses TJDBGrid, playing the host's part on the VCL.NET and Delphi IDE
// stand-ins in stubs/.
using System;
using System.Linq;
using Borland.Vcl;
using Borland.Vcl.Design;
using Borland.Vcl.Design.Units;
using Borland.Vcl.Units;
using TorveLix.Vcl;

static class Program
{
	const int WM_PAINT = 0x000F, WM_KEYDOWN = 0x0100, WM_CHAR = 0x0102;

	static void Main()
	{
		// Run time: a form, a dataset made here, a data source and the grid bound to it.
		TForm form = new TForm(null);
		form.SetBounds(0, 0, 640, 480);
		TDataSet products = new TDataSet(form);
		products.AddField("ID", TFieldType.ftInteger);
		products.AddField("NAME", TFieldType.ftString, 20);
		products.AddField("PRICE", TFieldType.ftFloat);
		products.AddField("ACTIVE", TFieldType.ftBoolean);
		products.Open();
		products.AppendRecord(1, "Apple", 1.5, true);
		products.AppendRecord(2, "Banana", 0.25, false);
		products.AppendRecord(3, "Cherry", 12.0, true);
		products.AppendRecord(4, "Durian", 30.0, false);
		products.First();
		TDataSource source = new TDataSource(form);
		source.DataSet = products;
		TJDBGrid grid = new TJDBGrid(form);
		grid.SetBounds(0, 0, 600, 400);
		grid.Parent = form;
		grid.DataSource = source;
		grid.SetFocus();

		PrintGrid(grid);

		// Keys as the host sends them: down a record, right a column, edit, type, post.
		grid.Perform(WM_KEYDOWN, Windows.VK_DOWN, 0);
		grid.Perform(WM_KEYDOWN, Windows.VK_RIGHT, 0);
		grid.Perform(WM_KEYDOWN, Windows.VK_F2, 0);
		TWinControl editor = grid.InplaceEditor;
		foreach (char c in "!")
			editor.Perform(WM_CHAR, c, 0);
		editor.Perform(WM_KEYDOWN, Windows.VK_RETURN, 0);
		editor.Perform(WM_CHAR, '\r', 0);
		Console.WriteLine("Record {0}: {1}", products.RecNo,
			string.Join(", ", Enumerable.Range(0, products.Fields.Count).Select(i => products.Fields.get_Fields(i).FieldName + "=" + products.Fields.get_Fields(i).DisplayText)));

		grid.RowsPerRecord = 2;
		PrintGrid(grid);

		// Design time: register, then use the component editor the IDE finds for the grid.
		TorveLix.Vcl.Units.JDBGrid.Register();
		TorveLix.Vcl.Design.Units.JDBGridReg.Register();
		TorveLix.Vcl.Units.JDBColnEd.Register();
		TDesigner designer = new TDesigner();
		TComponentEditor compEditor = DesignIntf.GetComponentEditor(grid, designer);
		for (int i = 0; i < compEditor.GetVerbCount(); i++)
			Console.WriteLine("Verb {0}: {1}", i, compEditor.GetVerb(i));
		compEditor.ExecuteVerb(1);
		TJDBGridColumnsEditor columnsEditor = TorveLix.Vcl.Units.JDBColnEd.JDBGridColumnsEditor;
		columnsEditor.AddAllFieldsCmd.Execute();
		Console.WriteLine("Columns editor:");
		for (int i = 0; i < columnsEditor.lstCols.Items.Count; i++)
			Console.WriteLine("  " + columnsEditor.lstCols.Items[i].Caption);
	}

	// Paints the grid and prints what each cell shows, read back from the canvas, row by row.
	static void PrintGrid(TJDBGrid grid)
	{
		grid.Canvas.ClearLogs();
		grid.Perform(WM_PAINT, 0, 0);
		for (int row = 0; row < grid.RowCount; row++)
		{
			string line = "";
			for (int col = 1; col < grid.ColCount; col++)
			{
				TRect r = grid.CellRect(col, row);
				string text = string.Concat(grid.Canvas.TextLog
					.Where(t => t.Rect.Left >= r.Left && t.Rect.Top >= r.Top && t.Rect.Left < r.Right && t.Rect.Top < r.Bottom)
					.Select(t => t.Text));
				line += text.PadRight(12) + "|";
			}
			Console.WriteLine(line);
		}
		Console.WriteLine();
	}
}
