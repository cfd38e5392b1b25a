using System.Linq;
using Borland.Vcl;
using TorveLix.Vcl;

// The stand-in's host state (focus, message queue, dialog answers) is one per process, as a
// host's is, so the tests run one after another.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace TorveLix.Vcl.Tests
{
	// Plays the host's part: a form, a dataset built in the test, a data source and a grid on
	// the form, and the messages a host sends to the grid.
	internal sealed class Host
	{
		internal const int WM_PAINT = 0x000F, WM_KEYDOWN = 0x0100, WM_CHAR = 0x0102,
			WM_LBUTTONDOWN = 0x0201, WM_LBUTTONUP = 0x0202, WM_RBUTTONUP = 0x0205;

		internal readonly TForm Form;
		internal readonly TDataSet DataSet;
		internal readonly TDataSource Source;
		internal readonly TJDBGrid Grid;

		internal Host(TDataSet dataSet)
		{
			Form = new TForm(null);
			Form.SetBounds(0, 0, 640, 480);
			DataSet = dataSet;
			Source = new TDataSource(Form);
			Source.DataSet = dataSet;
			Grid = new TJDBGrid(Form);
			Grid.SetBounds(0, 0, 600, 400);
			Grid.Parent = Form;
			Grid.DataSource = Source;
		}

		// ID integer, NAME string, PRICE float, ACTIVE boolean, with three records.
		internal static TDataSet Products()
		{
			TDataSet ds = new TDataSet(null);
			ds.AddField("ID", TFieldType.ftInteger);
			ds.AddField("NAME", TFieldType.ftString, 20);
			ds.AddField("PRICE", TFieldType.ftFloat);
			ds.AddField("ACTIVE", TFieldType.ftBoolean);
			ds.Open();
			ds.AppendRecord(1, "Apple", 1.5, true);
			ds.AppendRecord(2, "Banana", 0.25, false);
			ds.AppendRecord(3, "Cherry", 12.0, true);
			ds.First();
			return ds;
		}

		internal void Paint()
		{
			Grid.Canvas.ClearLogs();
			Grid.Perform(WM_PAINT, 0, 0);
		}

		// The text drawn inside a cell's rectangle by the last paint.
		internal string Text(int ACol, int ARow)
		{
			TRect r = Grid.CellRect(ACol, ARow);
			return string.Concat(Grid.Canvas.TextLog
				.Where(t => t.Rect.Left >= r.Left && t.Rect.Top >= r.Top && t.Rect.Left < r.Right && t.Rect.Top < r.Bottom)
				.Select(t => t.Text));
		}

		internal void Key(ushort Key, TShiftState Shift = 0)
		{
			Borland.Vcl.Units.Forms.KeyboardShift = Shift;
			try
			{
				Grid.Perform(WM_KEYDOWN, Key, 0);
			}
			finally
			{
				Borland.Vcl.Units.Forms.KeyboardShift = 0;
			}
		}

		internal void Char(char C)
		{
			TWinControl target = Grid.InplaceEditor != null && Grid.InplaceEditor.Focused() ? (TWinControl)Grid.InplaceEditor : Grid;
			target.Perform(WM_CHAR, C, 0);
		}

		internal void Click(int ACol, int ARow, TShiftState Shift = 0)
		{
			TRect r = Grid.CellRect(ACol, ARow);
			int lParam = ((r.Top + 3) << 16) | (r.Left + 3);
			Borland.Vcl.Units.Forms.KeyboardShift = Shift;
			try
			{
				Grid.Perform(WM_LBUTTONDOWN, 1, lParam);
				Grid.Perform(WM_LBUTTONUP, 0, lParam);
			}
			finally
			{
				Borland.Vcl.Units.Forms.KeyboardShift = 0;
			}
		}
	}
}
