using System.Drawing;

namespace DotMapper
{
	/* Class for keeping track of sprites placed on the editor
	 */
	public class Entry
	{
		// The sprite object
		public Sprite		_sprite;
		// The rectangle of the sprite, on screen 
		public Rectangle	_rectangle;
		
		/* constructor
		 */
		public Entry(Sprite sprite, Rectangle rectangle)
		{
			_sprite = sprite;
			_rectangle = rectangle;
		}
		
		/* constructor with point
		 */
		public Entry(Sprite sprite, Point position)
		{
			Point top_left = position;
			// Shifting right then left by 3 clears the low three bits, snapping to the 8-pixel
			// grid: 13 becomes 8 and 21 becomes 16.
			top_left.X = (top_left.X >> 3) << 3;
			top_left.Y = (top_left.Y >> 3) << 3;
			
			// The size comes from the sprite surface and may later shrink when cropped.
			_rectangle = new Rectangle(top_left, new Size(sprite._surface_description.Width, sprite._surface_description.Height));
			_sprite = sprite;
		}
	}
}
