using System.Windows.Forms;
using Microsoft.DirectX;
using Microsoft.DirectX.DirectDraw;

namespace DotMapper
{	
	/** How to build a grid, a grid is painted on top of a sprite list, generic thing
	 */
	public class Grid : EntryManager
	{
		/// <summary>
		/// This is the pixel distance between lines. The default of 8 matches entry snapping.
		/// </summary>
		int _space = 8;
		
		public Grid()
		{
		}

		public Grid(int space)
		{
			_space = space;
		}

		/** Draws the grid lines onto the raw surface
		 */
		public void DrawGrid()
		{
			Surface raw = _GetRawSurface();
			// Without Initialize there is no surface and nothing is drawn.
			if (raw == null) return;
		
			int width = raw.SurfaceDescription.Width;
			int height = raw.SurfaceDescription.Height;
			
			// Lines fall at 0, 8, 16 and so on, stopping below the size: for height 256 the last
			// is at 248.
			for (int y = 0; y < height; y += _space) {
				raw.DrawLine(0, y, width, y);
			}

			for (int x = 0; x < width; x += _space) {
				raw.DrawLine(x, 0, x, height);
			}
		}
	}
}
