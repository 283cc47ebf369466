using System.Drawing;
using Microsoft.DirectX.DirectDraw;

namespace DotMapper
{
	/// <summary>
	/// Plain holder for one bitmap's surface, description, bounds and file name.
	/// </summary>
	public class Sprite
	{
		public Surface _surface;
		public Microsoft.DirectX.DirectDraw.SurfaceDescription _surface_description;
		public Rectangle _bbox;
		public string _file_name;

		public Sprite()
		{
		}


	}
}
