// Stand-in for Microsoft's Managed DirectX DirectDraw (Microsoft.DirectX,
// Microsoft.DirectX.DirectDraw), which no registry serves. Not a rebuild: a surface holds a
// System.Drawing bitmap, and the primary surface paints onto the window of its clipper.
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;

namespace Microsoft.DirectX
{
}

namespace Microsoft.DirectX.DirectDraw
{
	public enum CooperativeLevelFlags { Normal }
	public enum WaitVbFlags { BlockBegin, BlockEnd }
	public enum ColorKeyFlags { SourceBlt }
	public enum LockFlags { DoNotWait }

	[Flags]
	public enum DrawFlags { Wait = 1, DoNotWait = 2, KeySource = 4 }

	public class Device
	{
		// DirectDraw needs the control's window handle, so this creates it.
		public void SetCooperativeLevel(Control control, CooperativeLevelFlags flags)
		{
			IntPtr handle = control.Handle;
		}

		// There is no display timing here: never in a vertical blank, and waiting returns at once.
		public bool VerticalBlankStatus
		{
			get { return false; }
		}

		public void WaitForVerticalBlank(WaitVbFlags flags)
		{
		}
	}

	public class SurfaceCaps
	{
		public bool PrimarySurface;
	}

	public class SurfaceDescription
	{
		public int Width;
		public int Height;
		public SurfaceCaps SurfaceCaps = new SurfaceCaps();
	}

	public class Clipper
	{
		public Control Window;
	}

	public struct ColorKey
	{
		public int ColorSpaceLowValue;
		public int ColorSpaceHighValue;
	}

	public class Surface
	{
		// Null for the primary surface, which is the screen.
		private Bitmap _bitmap;
		private SurfaceDescription _description;
		private ColorKey _key;
		private bool _keyed = false;
		private bool _locked = false;

		public Clipper Clipper;

		public Surface(SurfaceDescription description, Device device)
		{
			_description = description;
			if (!description.SurfaceCaps.PrimarySurface) {
				_bitmap = new Bitmap(description.Width, description.Height);
			}
		}

		public Surface(string file, SurfaceDescription description, Device device)
		{
			using (Bitmap image = new Bitmap(file)) {
				_bitmap = new Bitmap(image);
			}
			_description = description;
			_description.Width = _bitmap.Width;
			_description.Height = _bitmap.Height;
		}

		public SurfaceDescription SurfaceDescription
		{
			get { return _description; }
		}

		public void SetColorKey(ColorKeyFlags flags, ColorKey key)
		{
			_key = key;
			_keyed = true;
		}

		public void ColorFill(Color color)
		{
			ColorFill(Rectangle.Empty, color);
		}

		public void ColorFill(Rectangle rectangle, Color color)
		{
			Paint(delegate(Graphics graphics, Rectangle target) {
				using (SolidBrush brush = new SolidBrush(color)) {
					graphics.FillRectangle(brush, target);
				}
			}, rectangle);
		}

		public void DrawLine(int x1, int y1, int x2, int y2)
		{
			Paint(delegate(Graphics graphics, Rectangle target) {
				graphics.DrawLine(Pens.Black, target.Left, target.Top, target.Right, target.Bottom);
			}, Rectangle.FromLTRB(x1, y1, x2, y2));
		}

		public void Draw(Rectangle destination, Surface source, DrawFlags flags)
		{
			Draw(destination, source, new Rectangle(Point.Empty, source._bitmap.Size), flags);
		}

		// The source rectangle is stretched into the destination; with KeySource the source's
		// pixels of its colour key are left out.
		public void Draw(Rectangle destination, Surface source, Rectangle source_rectangle, DrawFlags flags)
		{
			// As in DirectDraw, a locked surface can't be drawn from until it is unlocked.
			if (source._locked) {
				throw new InvalidOperationException("The surface is locked.");
			}
			ImageAttributes attributes = new ImageAttributes();
			if ((flags & DrawFlags.KeySource) != 0 && source._keyed) {
				attributes.SetColorKey(Color.FromArgb(source._key.ColorSpaceLowValue), Color.FromArgb(source._key.ColorSpaceHighValue));
			}
			Paint(delegate(Graphics graphics, Rectangle target) {
				graphics.InterpolationMode = InterpolationMode.NearestNeighbor;
				graphics.PixelOffsetMode = PixelOffsetMode.Half;
				graphics.DrawImage(source._bitmap, target, source_rectangle.X, source_rectangle.Y, source_rectangle.Width, source_rectangle.Height, GraphicsUnit.Pixel, attributes);
			}, destination);
		}

		// The bytes of each pixel in memory order (blue, green, red, alpha), indexed
		// [byte column, row]. The surface stays locked until Unlock.
		public byte[,] Lock(LockFlags flags)
		{
			_locked = true;
			byte[,] data = new byte[_bitmap.Width * 4, _bitmap.Height];
			for (int row = 0; row < _bitmap.Height; row++) {
				for (int x = 0; x < _bitmap.Width; x++) {
					Color pixel = _bitmap.GetPixel(x, row);
					data[x * 4, row] = pixel.B;
					data[x * 4 + 1, row] = pixel.G;
					data[x * 4 + 2, row] = pixel.R;
					data[x * 4 + 3, row] = pixel.A;
				}
			}
			return data;
		}

		public void Unlock()
		{
			_locked = false;
		}

		// Runs a drawing on the bitmap, or for the primary surface on the clipper's window with the
		// screen rectangle turned into its client coordinates. An empty rectangle is the whole area.
		private void Paint(Action<Graphics, Rectangle> drawing, Rectangle rectangle)
		{
			if (_bitmap != null) {
				using (Graphics graphics = Graphics.FromImage(_bitmap)) {
					drawing(graphics, rectangle.IsEmpty ? new Rectangle(Point.Empty, _bitmap.Size) : rectangle);
				}
				return;
			}
			if (Clipper == null || Clipper.Window == null || !Clipper.Window.IsHandleCreated) {
				return;
			}
			using (Graphics graphics = Clipper.Window.CreateGraphics()) {
				graphics.SetClip(Clipper.Window.ClientRectangle);
				drawing(graphics, rectangle.IsEmpty ? Clipper.Window.ClientRectangle : Clipper.Window.RectangleToClient(rectangle));
			}
		}
	}
}
