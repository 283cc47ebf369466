/*
 * Builds a throwaway sprite folder, opens FormMain over it, then drives the form's private
 * handlers by reflection and checks the result by reading real screen pixels. The constructor sets
 * the process's working directory before creating the form, and each test gets a fresh folder and
 * window, disposed in Dispose. Helpers move the real pointer before calling a handler, because the
 * screen, pointer and working directory are shared process state; for the same reason parallel
 * test runs are turned off.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DotMapper.Tests
{
	/// <summary>
	/// Each test opens the window in a new folder holding ball.bmp (a red square inside white, 16
	/// by 16), block.bmp (blue, 8 by 8) and two files that are no sprites.
	/// </summary>
	public class JobTests : IDisposable
	{
		private string _folder;
		private FormMain _form;

		public JobTests()
		{
			_folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
			Directory.CreateDirectory(_folder);
			WriteBitmap("ball.bmp", 16, 4, Color.Red);
			WriteBitmap("block.bmp", 8, 0, Color.Blue);
			File.WriteAllText(Path.Combine(_folder, "notes.txt"), "no sprite");
			File.WriteAllText(Path.Combine(_folder, "upper.BMP"), "no sprite");
			// Set before FormMain is built, so the form's sprite list starts from this folder.
			Environment.CurrentDirectory = _folder;

			_form = new FormMain();
			_form.Show();
			Pump();
		}

		public void Dispose()
		{
			// The form is disposed before the folder is deleted.
			_form.Dispose();
			Directory.Delete(_folder, true);
		}

		private void WriteBitmap(string name, int size, int border, Color color)
		{
			// With border 4 and size 16, ball.bmp gets a red 8 by 8 square from 4 to 12 on each
			// axis. With border 0, block.bmp is solid blue.
			using (Bitmap bitmap = new Bitmap(size, size, PixelFormat.Format24bppRgb)) {
				using (Graphics graphics = Graphics.FromImage(bitmap)) {
					graphics.Clear(Color.White);
					graphics.FillRectangle(new SolidBrush(color), border, border, size - 2 * border, size - 2 * border);
				}
				bitmap.Save(Path.Combine(_folder, name), ImageFormat.Bmp);
			}
		}

		private static void Pump()
		{
			// Ten rounds of DoEvents with a short sleep give queued paint and layout messages time
			// to run before pixels are read.
			for (int i = 0; i < 10; i++) {
				Application.DoEvents();
				Thread.Sleep(10);
			}
		}

		private static object Field(object owner, string name)
		{
			// Finds only non-public instance fields on the runtime type. A wrong name makes
			// GetField return null, so the test fails with a NullReferenceException.
			return owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
		}

		private static void Call(object owner, string name, params object[] arguments)
		{
			owner.GetType().GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(owner, arguments);
		}

		private static int ScreenAt(Control control, int x, int y)
		{
			// Reads one pixel straight off the screen, so the window must be shown and not
			// covered. ToArgb gives an opaque value that can be compared with the Red, Blue and
			// White fields.
			using (Bitmap bitmap = new Bitmap(1, 1)) {
				using (Graphics graphics = Graphics.FromImage(bitmap)) {
					graphics.CopyFromScreen(control.PointToScreen(new Point(x, y)), Point.Empty, new Size(1, 1));
				}
				return bitmap.GetPixel(0, 0).ToArgb();
			}
		}

		private Mapper Layer(int index)
		{
			return (Mapper)((ArrayList)Field(_form, "mappers"))[index];
		}

		private Crownwood.Magic.Controls.TabControl Tabs()
		{
			return (Crownwood.Magic.Controls.TabControl)Field(_form, "tabControl1");
		}

		// Chooses another tab and then this one, since the first is already selected at start.
		private Mapper ShowLayer(int index)
		{
			// For index 3 this wraps to tab 0.
			Tabs().SelectedIndex = (index + 1) % 4;
			Tabs().SelectedIndex = index;
			Pump();
			return Layer(index);
		}

		private Sprite Sprite(string name)
		{
			foreach (Sprite sprite in _form.GetSpriteList()._sprites) {
				if (sprite._file_name == name) {
					return sprite;
				}
			}
			return null;
		}

		private Sprite ClickList(int y)
		{
			SpriteList list = _form.GetSpriteList();
			// The click handler's EventArgs carry no position, so the pointer is placed at x 16
			// and the given y inside the list first.
			Cursor.Position = list.PointToScreen(new Point(16, y));
			Call(list, "_panel_Click", null, EventArgs.Empty);
			return list._selected_sprite;
		}

		private void Pick(string name)
		{
			// Tests take each sprite as a 42-pixel slot: index 0 is clicked at y 16, index 1 at y
			// 58.
			ClickList(_form.GetSpriteList()._sprites.IndexOf(Sprite(name)) * 42 + 16);
		}

		private static void Click(Mapper mapper, MouseButtons button, int x, int y)
		{
			// The pointer is placed as well as passed in the event arguments, so both agree on the
			// position.
			Cursor.Position = mapper.PointToScreen(new Point(x, y));
			Call(mapper, "OnMouseDown", new MouseEventArgs(button, 1, x, y, 0));
		}

		// Shows BG0 and places block.bmp on it with a click at (13, 13), which snaps to (8, 8).
		private Mapper PlaceBlock()
		{
			Mapper mapper = ShowLayer(0);
			Pick("block.bmp");
			Click(mapper, MouseButtons.Left, 13, 13);
			return mapper;
		}

		private static void Check(Selector selector, string box, bool value)
		{
			((CheckBox)Field(selector, box)).Checked = value;
		}

		private static readonly int Red = Color.Red.ToArgb();
		private static readonly int Blue = Color.Blue.ToArgb();
		private static readonly int White = Color.White.ToArgb();

		[Fact]
		public void StartOpensTheWindowListingBothBitmaps()
		{
			Assert.Equal("DotMapper", _form.Text);
			// Only ball.bmp and block.bmp count. Neither notes.txt nor upper.BMP is listed.
			Assert.Equal(2, _form.GetSpriteList()._sprites.Count);
			Assert.Equal("BG3", ((Crownwood.Magic.Controls.TabPage)Tabs().TabPages[3]).Title);
			for (int i = 0; i < 4; i++) {
				Assert.False(Layer(i).Visible);
			}
		}

		[Fact]
		public void LoadSpritesTakesOnlyBmpFilesAndDrawsTheirSlots()
		{
			SpriteList list = _form.GetSpriteList();
			Assert.NotNull(Sprite("ball.bmp"));
			Assert.NotNull(Sprite("block.bmp"));
			// y 58 falls inside the second slot's picture, while y 37 is left as background.
			Assert.NotEqual(list.BackColor.ToArgb(), ScreenAt(list, 16, 42 + 16));
			Assert.Equal(list.BackColor.ToArgb(), ScreenAt(list, 16, 37));

			// A folder other than the working one loads by its own path.
			Environment.CurrentDirectory = Path.GetTempPath();
			list.SetDirectory(_folder);
			// After loading by a path outside the working directory, the list holds four entries.
			Assert.Equal(4, list._sprites.Count);
		}

		[Fact]
		public void PickSelectsTheSpriteUnderThePointerOrTheLast()
		{
			SpriteList list = _form.GetSpriteList();
			Assert.Same(list._sprites[0], ClickList(16));
			// y 300 lies past both slots, yet the last sprite is still chosen.
			Assert.Same(list._sprites[1], ClickList(300));
			Assert.Equal(SystemColors.Highlight.ToArgb(), ScreenAt(list, 10, 42));
		}

		[Fact]
		public void ScrollingTheListMovesTheFirstVisibleSprite()
		{
			SpriteList list = _form.GetSpriteList();
			// One small step makes the second sprite the top slot, so a click at y 16 now picks
			// it.
			Call(list, "_scroll_bar_Scroll", null, new ScrollEventArgs(ScrollEventType.SmallIncrement, 1));
			Assert.Same(list._sprites[1], ClickList(16));
		}

		[Fact]
		public void SwitchingTabsHidesTheOldLayerAndShowsTheNew()
		{
			Tabs().SelectedIndex = 2;
			Assert.True(Layer(2).Visible);
			Tabs().SelectedIndex = 0;
			Assert.True(Layer(0).Visible);
			Assert.False(Layer(2).Visible);
		}

		[Fact]
		public void PreviewFollowsThePointerSnappedAndKeyedAndIsErased()
		{
			Mapper mapper = PlaceBlock();
			Pick("ball.bmp");
			// (13, 13) snaps to (8, 8), so the ball's red square covers 12 to 20. Its white border
			// at (9, 9) is keyed out, letting the block underneath show blue.
			Call(mapper, "OnMouseMove", new MouseEventArgs(MouseButtons.None, 0, 13, 13, 0));
			Assert.Equal(Red, ScreenAt(mapper, 16, 16));
			Assert.Equal(Blue, ScreenAt(mapper, 9, 9));

			// Moving to (37, 13) snaps to (32, 8), putting red at 36 to 44. The old spot must show
			// the block again, and leaving the layer erases the preview.
			Call(mapper, "OnMouseMove", new MouseEventArgs(MouseButtons.None, 0, 37, 13, 0));
			Assert.Equal(Blue, ScreenAt(mapper, 15, 15));
			Assert.Equal(Red, ScreenAt(mapper, 40, 16));
			Call(mapper, "OnMouseLeave", EventArgs.Empty);
			Assert.Equal(White, ScreenAt(mapper, 40, 16));
		}

		[Fact]
		public void LeftClickPlacesOnTheGridAndRefusesPlacementsOffTheLayer()
		{
			Mapper mapper = PlaceBlock();
			// y 300 is off the layer, so this click adds nothing and Get(1) throws.
			Click(mapper, MouseButtons.Left, 13, 300);
			Assert.Equal(new Rectangle(8, 8, 8, 8), mapper._GetEntryManager().Get(0)._rectangle);
			Assert.Throws<ArgumentOutOfRangeException>(() => mapper._GetEntryManager().Get(1));
			Assert.Equal(Blue, ScreenAt(mapper, 10, 10));
		}

		[Fact]
		public void RightClickRemovesOnlyTheNewestPlacement()
		{
			Mapper mapper = PlaceBlock();
			// (29, 13) snaps to (24, 8). The first right click removes only this newest block, and
			// the third right click runs when nothing is left.
			Click(mapper, MouseButtons.Left, 29, 13);
			Click(mapper, MouseButtons.Right, 0, 0);
			Assert.Equal(White, ScreenAt(mapper, 26, 10));
			Assert.Equal(Blue, ScreenAt(mapper, 10, 10));
			Click(mapper, MouseButtons.Right, 0, 0);
			Click(mapper, MouseButtons.Right, 0, 0);
			Assert.Equal(White, ScreenAt(mapper, 10, 10));
		}

		[Fact]
		public void ScrollingALayerRedrawsItAtTheNewOffset()
		{
			Mapper mapper = PlaceBlock();
			// x 1016 puts a second block far to the right, so the view has a far end to scroll to.
			mapper._GetEntryManager().Add(new Entry(Sprite("block.bmp"), new Point(1016, 8)));
			HScrollBar bar = (HScrollBar)Field(mapper, "hScrollBar1");
			// At offset 8 the block placed at x 8 is drawn from view column 0, so (2, 10) is blue.
			Call(mapper, "hScrollBar1_Scroll", null, new ScrollEventArgs(ScrollEventType.LargeIncrement, 8));
			Assert.Equal(Blue, ScreenAt(mapper, 2, 10));

			// The far end a user reaches, Maximum minus LargeChange plus one, shows the last column.
			Call(mapper, "hScrollBar1_Scroll", null, new ScrollEventArgs(ScrollEventType.Last, bar.Maximum - bar.LargeChange + 1));
			Assert.Equal(Blue, ScreenAt(mapper, mapper.Width - 2, 10));
		}

		[Fact]
		public void CheckBoxesDrawTheirLayerOrTheGridOverTheView()
		{
			Mapper mapper = PlaceBlock();
			// Layer 0 keeps its block at (8, 8) while layer 1 is shown and scrolled by 8. Ticking
			// checkBox1 draws layer 0's block at view columns 0 to 8 over layer 1.
			mapper = ShowLayer(1);
			((HScrollBar)Field(mapper, "hScrollBar1")).Value = 8;
			Selector selector = _form.GetSelector();
			Check(selector, "checkBox1", true);
			Pump();
			Assert.Equal(Blue, ScreenAt(mapper, 2, 10));
			Assert.Equal(White, ScreenAt(mapper, mapper.ClientSize.Width - 2, 10));
			Check(selector, "checkBox5", true);
			Pump();
			// A grid line falls on column 16, and column 20 lies between lines.
			Assert.NotEqual(White, ScreenAt(mapper, 16, 100));
			Assert.Equal(White, ScreenAt(mapper, 20, 100));
			Check(selector, "checkBox1", false);
			Pump();
			Assert.Equal(White, ScreenAt(mapper, 2, 10));
		}

		[Fact]
		public void ExportWritesOneFileForEachCheckedBox()
		{
			Selector selector = _form.GetSelector();
			// (40, 16) is grid cell (5, 2) at 8 pixels a cell, as the expected line shows.
			Layer(1)._GetEntryManager().Add(new Entry(Sprite("block.bmp"), new Point(40, 16)));
			Check(selector, "checkBox2", true);
			((Button)Field(selector, "button1")).PerformClick();
			// checkBox2 exports layer 1 to export_bg_1.c. Unchecked boxes write no file.
			Assert.Equal(new[] { "const struct [] =", "{", "block.bmp, 5, 2,", "}" }, File.ReadAllLines("export_bg_1.c"));
			Assert.False(File.Exists("export_bg_0.c"));
			Assert.False(File.Exists("export_bg_4.c"));
		}

		[Fact]
		public void PanelClipperIsCreatedOnceTheDeviceExists()
		{
			DxPanel panel = new DxPanel();
			panel.InitClipper();
			Assert.Same(panel, panel.clipper.Window);
		}

		[Fact]
		public void AnalyseReadsTheSpritePixels()
		{
			// Analyse locks the surface to read its pixels. A surface left locked would make
			// Surface.Draw throw InvalidOperationException when the sprite is drawn.
			Layer(0)._GetEntryManager().Analyse(new Entry(Sprite("ball.bmp"), Point.Empty));
			// The surface is unlocked again, so the sprite can still be placed.
			Assert.True(Layer(0)._GetEntryManager().Add(new Entry(Sprite("ball.bmp"), Point.Empty)));
		}

		[Fact]
		public void DrawManagerDrawsTheVisiblePartOfAManagerIntoTheMapper()
		{
			Mapper mapper = ShowLayer(1);
			EntryManager manager = Layer(0)._GetEntryManager();
			manager.Add(new Entry(Sprite("block.bmp"), new Point(8, 8)));
			// Layer 0's manager is drawn into layer 1's view, so its block shows at (10, 10).
			mapper.DrawManager(manager);
			Assert.Equal(Blue, ScreenAt(mapper, 10, 10));
		}

		[Fact]
		public void CropAndInsideAtTheLayerEdges()
		{
			EntryManager manager = new EntryManager();
			// A manager that was never initialized crops everything to empty and counts nothing as
			// inside.
			Assert.Equal(Rectangle.Empty, manager.Crop(new Rectangle(0, 0, 8, 8)));
			Assert.False(manager.Inside(new Rectangle(0, 0, 8, 8)));

			manager.Initialize(64, 32);
			Assert.Equal(Rectangle.Empty, manager.Crop(new Rectangle(65, 0, 8, 8)));
			// y -9 with height 8 ends at -1, wholly above the layer.
			Assert.Equal(Rectangle.Empty, manager.Crop(new Rectangle(0, -9, 8, 8)));
			// On a 64 by 32 layer, (60, 28, 8, 8) is cut to its 4 by 4 part inside. (56, 24, 8, 8)
			// ends exactly on the edges and so counts as inside.
			Assert.Equal(new Rectangle(60, 28, 4, 4), manager.Crop(new Rectangle(60, 28, 8, 8)));
			Assert.True(manager.Inside(new Rectangle(56, 24, 8, 8)));
			Assert.False(manager.Inside(new Rectangle(60, 24, 8, 8)));
		}

		[Fact]
		public void ExportSortsByLeftKeepingPlacementOrderAndWritesGridCells()
		{
			EntryManager manager = new EntryManager();
			manager.Initialize(64, 32);
			manager.Add(new Entry(Sprite("block.bmp"), new Point(16, 0)));
			manager.Add(new Entry(Sprite("ball.bmp"), new Point(8, 8)));
			manager.Add(new Entry(Sprite("ball.bmp"), new Point(16, 16)));
			manager.Export("order");
			// Sorted by left edge: ball at x 8 comes first, giving cell (1, 1). Block and the
			// second ball share x 16 and stay in the order they were added.
			Assert.Equal(new[] { "const struct [] =", "{", "ball.bmp, 1, 1,", "block.bmp, 2, 0,", "ball.bmp, 2, 2,", "}" }, File.ReadAllLines("order.c"));
		}
	}
}
