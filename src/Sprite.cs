/*
 * Holds one bitmap loaded into a DirectDraw surface, with its size and bare file name; loading
 * needs the shared device to exist already.
 */
using System.Drawing;
using Microsoft.DirectX.DirectDraw;

namespace DotMapper
{
	public class Sprite
	{
		public Surface _surface;
		public Microsoft.DirectX.DirectDraw.SurfaceDescription _surface_description;
		public Rectangle _bbox;
		public string _file_name;

		public Sprite()
		{
		}

		/** Loads the bitmap into a surface whose pure white is transparent
		 */
		public void LoadFromFile(string file_name)
		{
			_surface = new Surface(file_name, new SurfaceDescription(), DeviceSingleton.Get().GetDevice());
			_surface_description = _surface.SurfaceDescription;
			// The box starts at 0,0 and spans the whole surface.
			_bbox = new Rectangle(0, 0, _surface_description.Width, _surface_description.Height);
			_file_name = System.IO.Path.GetFileName(file_name);

			ColorKey transparency = new ColorKey();
			// Equal high and low values key exactly one color.
			transparency.ColorSpaceHighValue = Color.White.ToArgb();
			transparency.ColorSpaceLowValue = Color.White.ToArgb();
			_surface.SetColorKey(ColorKeyFlags.SourceBlt, transparency);
		}

	}
}
