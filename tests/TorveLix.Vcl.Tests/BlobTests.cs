/*
 * Checks how the grid draws memo and picture cells, how it handles the picture clipboard, the blob
 * popup menu and the row indicator images. Photos builds a two-record dataset where only the first
 * record holds a memo and a bitmap, focuses the grid and paints it. That first paint fills the
 * canvas logs before any assertion runs. Picture turns a small TBitmap into bytes so field
 * contents can be compared byte for byte. Each test acts through paints, typed characters, clicks
 * and menu items, then checks the canvas logs, the clipboard, field values or a temporary file.
 */
using System;
using System.IO;
using System.Linq;
using Borland.Vcl;
using Borland.Vcl.Units;
using TorveLix.Vcl;
using TorveLix.Vcl.Units;
using Xunit;

namespace TorveLix.Vcl.Tests
{
	// Memo and picture cells, the picture clipboard, the blob popup menu and
	// the indicator images, driven as the host drives the grid.
	public class BlobTests
	{
		/// <summary>
		/// Grid column 0 is the indicator, so Columns[NotesCol - 1] and Columns[PhotoCol - 1] are
		/// the same columns as these grid indexes.
		/// </summary>
		const int PhotoCol = 3, NotesCol = 2;
		const string Memo = "one two three four five";

		static byte[] Picture(int Width, int Height, byte Seed)
		{
			TBitmap b = new TBitmap();
			b.Width = Width;
			b.Height = Height;
			// The three pixel bytes follow Seed, so Seed 1 gives { 1, 2, 3 }, which the paint and
			// clipboard tests check for.
			b.Pixels = new byte[] { Seed, (byte)(Seed + 1), (byte)(Seed + 2) };
			TMemoryStream s = new TMemoryStream();
			b.SaveToStream(s);
			return s.ToArray();
		}

		// ID, NOTES memo, PHOTO graphic holding a 200 x 100 bitmap; two records.
		static Host Photos()
		{
			TDataSet ds = new TDataSet(null);
			ds.AddField("ID", TFieldType.ftInteger);
			ds.AddField("NOTES", TFieldType.ftMemo);
			ds.AddField("PHOTO", TFieldType.ftGraphic);
			ds.Open();
			ds.AppendRecord(1, Memo, Picture(200, 100, 1));
			// The second record has a null picture, so only one bitmap is ever painted.
			ds.AppendRecord(2, "b", null);
			ds.First();
			Host h = new Host(ds);
			h.Grid.SetFocus();
			h.Paint();
			return h;
		}

		static byte[] Photo(Host h) => ((TBlobField)h.DataSet.FieldByName("PHOTO")).AsBytes;

		static void RightClick(Host h, int ACol, int ARow)
		{
			TRect r = h.Grid.CellRect(ACol, ARow);
			// The message packs y into the high 16 bits and x into the low ones, with 3 pixels
			// added to land inside the cell: left 100, top 20 gives (23 << 16) | 103.
			h.Grid.Perform(Host.WM_RBUTTONUP, 0, ((r.Top + 3) << 16) | (r.Left + 3));
		}

		[Fact]
		public void PictureScaledMemoWrappedOrTypeNames()
		{
			Host h = Photos();
			TRect cell = h.Grid.CellRect(PhotoCol, 1);
			// Single also asserts that exactly one bitmap was drawn.
			var image = h.Grid.Canvas.ImageLog.Single(i => i.Image is TBitmap);
			// 200 x 100 into a cell H high: 2H x H, centred, inset by one pixel.
			int height = cell.Bottom - cell.Top, left = (cell.Left + cell.Right - 2 * height) / 2;
			// For example, a cell from 100 to 300 wide and 20 high gives left = (400 - 40) / 2 =
			// 180, so the image rect is 181, top + 1, 219, bottom - 1.
			Assert.Equal(Types.Rect(left + 1, cell.Top + 1, left + 2 * height - 1, cell.Bottom - 1), image.Rect);
			Assert.Equal(new byte[] { 1, 2, 3 }, ((TBitmap)image.Image).Pixels);
			// The memo is drawn word-wrapped on several lines inside its (taller) cell.
			h.Grid.DataRowHeight = 80;
			h.Paint();
			TRect memo = h.Grid.CellRect(NotesCol, 1);
			// Only text whose top-left corner lies inside the memo cell is collected, in drawing
			// order.
			var lines = h.Grid.Canvas.TextLog.Where(t => t.Rect.Left >= memo.Left && t.Rect.Left < memo.Right
				&& t.Rect.Top >= memo.Top && t.Rect.Top < memo.Bottom).Select(t => t.Text).ToList();
			Assert.True(lines.Count > 1);
			// Joining the lines with spaces gives back the memo, so wrapping broke only at spaces
			// and lost no word.
			Assert.Equal(Memo, string.Join(" ", lines));
			h.Grid.Columns[NotesCol - 1].ShowMemoText = false;
			h.Grid.Columns[PhotoCol - 1].ShowImages = false;
			h.Paint();
			Assert.Equal("(MEMO)", h.Text(NotesCol, 1));
			Assert.Equal("(GRAPHIC)", h.Text(PhotoCol, 1));
			Assert.DoesNotContain(h.Grid.Canvas.ImageLog, i => i.Image is TBitmap);
		}

		[Fact]
		public void CtrlCXVGoThroughTheClipboard()
		{
			Host h = Photos();
			h.Click(PhotoCol, 1);
			byte[] original = Photo(h);
			// Clearing first means the picture found at the next check can only come from the
			// copy.
			Clipbrd.Clipboard().Clear();
			// These are Ctrl+C, then Ctrl+X and Ctrl+V below, delivered as characters to the
			// focused photo cell.
			h.Char('\u0003');
			Assert.Equal(new byte[] { 1, 2, 3 }, ((TBitmap)Clipbrd.Clipboard().Graphic).Pixels);
			h.Char('\u0018');
			Assert.True(h.DataSet.FieldByName("PHOTO").IsNull);
			// Cutting clears the field by putting the dataset into edit mode.
			Assert.Equal(TDataSetState.dsEdit, h.DataSet.State);
			h.Char('\u0016');
			Assert.Equal(original, Photo(h));
		}

		[Fact]
		public void BlobMenuLoadsAndSavesFileAndStream()
		{
			Host h = Photos();
			h.Grid.DefaultMenuShow = true;
			h.Click(PhotoCol, 1);
			RightClick(h, PhotoCol, 1);
			TPopupMenu menu = h.Grid.BlobPopupMenu;
			Assert.Equal(1, menu.PopupCount);
			Assert.All(menu.Items, i => Assert.True(i.Visible));
			TBlobField photo = (TBlobField)h.DataSet.FieldByName("PHOTO");
			byte[] first = Photo(h), second = Picture(10, 10, 7);
			string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".bmp");
			// Before each click, run sets the file name the picture dialog will return and, when
			// given, the answer to the next confirmation.
			Action<int, int?> run = (item, answer) =>
			{
				TOpenPictureDialog.NextFileName = path;
				if (answer != null)
					Dialogs.NextAnswer = answer;
				menu.Items[item].Click();
			};
			try
			{
				run(1, null);                                // save to a new file: no prompt
				Assert.Equal(first, File.ReadAllBytes(path));
				photo.AsBytes = second;
				run(1, Controls.mrNo);                       // the file exists: "No" keeps it
				Assert.Equal(JRTLConsts.SConfirmOverwrite, Dialogs.LastMessage);
				Assert.Equal(first, File.ReadAllBytes(path));
				run(1, Controls.mrYes);                      // "Yes" replaces it
				Assert.Equal(second, File.ReadAllBytes(path));
				photo.Clear();
				run(0, null);                                // load from file
				Assert.Equal(second, Photo(h));
				// Saving to the grid's stream keeps second, so the load at 133 overwrites first
				// with it again.
				menu.Items[2].Click();                       // save to the grid's stream
				photo.AsBytes = first;
				menu.Items[3].Click();                       // load from the grid's stream
				Assert.Equal(second, Photo(h));
			}
			finally
			{
				// The temporary file is removed even when an assertion fails.
				File.Delete(path);
			}
		}

		[Fact]
		public void IndicatorImageForBrowseEditAndInsert()
		{
			Host h = Photos();
			Func<int> indicator = () =>
			{
				// Each call repaints and then finds the single image drawn inside the indicator
				// cell of the current row.
				h.Paint();
				TRect r = h.Grid.CellRect(0, h.Grid.Row);
				return h.Grid.Canvas.ImageLog.Single(i => i.Rect.Left >= r.Left && i.Rect.Top >= r.Top && i.Rect.Bottom <= r.Bottom && i.Rect.Right <= r.Right).Index;
			};
			// Images 0, 1 and 2 stand for browse, edit and insert.
			Assert.Equal(0, indicator());
			h.DataSet.Edit();
			Assert.Equal(1, indicator());
			h.DataSet.Cancel();
			h.DataSet.Insert();
			Assert.Equal(2, indicator());
		}
	}
}
