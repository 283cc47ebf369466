using System.Collections;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Microsoft.DirectX;
using Microsoft.DirectX.DirectDraw;

namespace DotMapper
{
	/* Manages entries for usage
	 */
	public class EntryManager
	{
		/// <summary>
		/// Entries are kept in placement order with the newest last. Pop and Export depend on this.
		/// </summary>
		private ArrayList			_entries = new ArrayList();
		private Surface				_raw = null;
		private SurfaceDescription	_description = new SurfaceDescription();
		
		/* constructor
		 */
		public EntryManager()
		{
		}
		
		/* Initialize, allocating a surface the size of (width, height)
		 */
		public void Initialize(int width, int height)
		{
			_description.Width	= width;
			_description.Height = height;
			_raw				= new Surface(_description, DeviceSingleton.Get().GetDevice());
			
			ColorKey _transparency = new ColorKey();
			// Pure white is the source color key, so blits from this surface that use the source
			// key skip its white background.
			_transparency.ColorSpaceHighValue = Color.White.ToArgb();
			_transparency.ColorSpaceLowValue = Color.White.ToArgb();
			      
			_raw.SetColorKey(ColorKeyFlags.SourceBlt, _transparency);
			
			// The surface starts all white, the same colour Pop uses to erase.
			_raw.ColorFill(Color.White);
		}
		
		/* Exports the C-type arrays
		 */
		public void Export(string name)
		{		
			// This is an insertion sort by Left. Each entry goes before the first buffered one
			// with a strictly greater Left, so equal Lefts keep placement order. Lefts 16, 8, 16
			// export as 8, 16, 16.
			ArrayList _buffer = new ArrayList();
			for (int i = 0; i < _entries.Count; i++) {
				Entry entry = (Entry)_entries[i];
				int j;
				for (j = 0; j < _buffer.Count; j++) {
					Entry comparison_entry = (Entry)_buffer[j];
					
					if (entry._rectangle.Left < comparison_entry._rectangle.Left)
						break;
				}
				_buffer.Insert(j, entry);
			}	
			
			// ".c" is always appended, and an existing file of that name is overwritten.
			name += ".c";
						
			StreamWriter writer = new StreamWriter(name);
				
			writer.WriteLine("const struct [] =");
			writer.WriteLine("{");
			
			for (int i = 0; i < _buffer.Count; i++) {
				Entry entry = (Entry)_buffer[i];
				// Positions are written in grid cells, not pixels: left 40 becomes 5.
				writer.WriteLine("{0}, {1}, {2},", entry._sprite._file_name, entry._rectangle.Left >> 3, entry._rectangle.Top >> 3);
			}
						
			writer.WriteLine("}");
			writer.Close();
		}
		
		/* Returns the raw surface which something else can access...
		 * WARNING: Only use this function for display purposes, or one time calls
		 */
		public Surface _GetRawSurface()
		{
			return _raw;
		}
		
		/* Crops a rectangle down to avoid any out of bounds processing
		 */
		public Rectangle Crop(Entry entry)
		{
			// This changes the entry's own rectangle, so later draws use the cropped size.
			entry._rectangle = Crop(entry._rectangle);
			return entry._rectangle;
		}
		
		/* Crops a rectangle down to avoid any out of bounds processing
		 */
		public Rectangle Crop(Rectangle _rectangle)
		{
			// A manager that was never initialized crops everything to empty.
			if (_raw == null)  { 
				return Rectangle.Empty;
			}
			
			// A rectangle entirely off the surface collapses to empty. Callers treat zero width or
			// height as nothing to draw.
			if (_rectangle.Right < 0) return Rectangle.Empty;
			if (_rectangle.Bottom < 0) return Rectangle.Empty;
			if (_rectangle.Left > _description.Width) return Rectangle.Empty;
			if (_rectangle.Top > _description.Height) return Rectangle.Empty;
			
			// The rectangle is trimmed at every edge: on a 1024-wide surface, X 1020 with width 16
			// becomes width 4, and X -4 with width 16 becomes X 0 with width 12.
			return new Rectangle() {
				X		= ((_rectangle.Left > 0) ? _rectangle.Left : 0),
				Y		= ((_rectangle.Top > 0) ? _rectangle.Top : 0),
				Width   = ((_rectangle.Right < _description.Width) ? _rectangle.Right : _description.Width) - ((_rectangle.Left > 0) ? _rectangle.Left : 0),
				Height  = ((_rectangle.Bottom < _description.Height) ? _rectangle.Bottom : _description.Height) - ((_rectangle.Top > 0) ? _rectangle.Top : 0)				
			};
		}
		
		/* Whether or not an entry is inside of the bounds of the managed surface
		 */
		public bool Inside(Entry entry)
		{
			if (_raw == null) return false;
		
			// Right and Bottom are exclusive, so a rectangle ending exactly on the edge still
			// counts as inside.
			if (entry._rectangle.Left < 0)			return false;
			if (entry._rectangle.Top < 0) 			return false;
			if (entry._rectangle.Right > _description.Width) 	return false;
			if (entry._rectangle.Bottom > _description.Height) 	return false;
			
			return true;
		}
		
		/* Whether or not a rectangle is inside of the bounds of the managed surface
		 */
		public bool Inside(Rectangle _rectangle)
		{
			if (_raw == null) return false;
		
			if (_rectangle.Left < 0)			return false;
			if (_rectangle.Top < 0) 			return false;
			if (_rectangle.Right > _description.Width) 		return false;
			if (_rectangle.Bottom > _description.Height) 	return false;
			
			return true;
		}
		
		/* Adds an entry onto the surface, processes itself, and pushes itself onto the list
		 */
		public bool Add(Entry entry)
		{
			// Cropping runs first and alters the entry. Entries wholly off the surface are not
			// recorded.
			Point origin = entry._rectangle.Location;
			Rectangle crop = Crop(entry);
			if (crop.Width == 0 || crop.Height == 0) {
				return false;
			}
			
			_entries.Add(entry);
			// The source skips what the crop cut off, so a sprite clipped at the left edge loses its
			// left-hand part and one clipped at the right edge its right-hand part.
			_raw.Draw(entry._rectangle, entry._sprite._surface, new Rectangle(crop.X - origin.X, crop.Y - origin.Y, entry._rectangle.Width, entry._rectangle.Height), DrawFlags.DoNotWait | DrawFlags.KeySource );
			
			return true;
		}
		
		/* Removes an entry from the list, and returns the rectangle it takes up
		 * also removes it from the surface.
		 */
		public Rectangle Pop()
		{
			// With nothing to undo, an empty rectangle is returned and callers skip drawing it.
			if (_entries.Count == 0) {
				return Rectangle.Empty;
			}
			
			// Only the newest entry is removed, which gives last-in-first-out undo.
			Entry result = (Entry)_entries[_entries.Count - 1];
			Rectangle dirty_region = result._rectangle;
			_entries.Remove(result);
			
			// Erasing means filling with the white background set in Initialize.
			_raw.ColorFill(dirty_region, Color.White);
			
			return dirty_region;
		}
		
		/** Analyse, processing colors for collisions
		 */ 		
		public void Analyse(Entry entry)
		{
			Sprite sprite = entry._sprite;
			// The locked data is indexed by [byte column, row].
			byte[,] data = sprite._surface.Lock(LockFlags.DoNotWait);
						
			// col counts bytes and advances four per 32-bit pixel.
			for (int col = 0; col < sprite._bbox.Width * 4; col += 4) {
				for (int row = 0; row < sprite._bbox.Height; row++) {
					ByteToPixel(data, col, row);
				}
			}			
			sprite._surface.Unlock();
		}

		/** Converts 4 bytes into an argb, 32 bit, color value, used for comparisons
		 */
		private uint ByteToPixel(byte[,] data, int col, int row)
		{
			// The first byte becomes the top byte: bytes 0x11, 0x22, 0x33, 0x44 give 0x11223344.
			return data[col + 3, row] | (uint) data[col + 2, row] << 8 | (uint) data[col + 1, row] << 16 | (uint) data[col, row] << 24;
		}
		
		/** Get the entry at the specified index
		 */
		public Entry Get(int index)
		{
			// The index follows placement order. Out of range, ArrayList throws
			// ArgumentOutOfRangeException.
			return (Entry)_entries[index];
		}
		
		/** Updates any rectangle on a surface.
		 */
		public void Update(Surface destination_s, Rectangle destination_r, Rectangle source_r)
		{
			// This copy does not use the color key, so the white background is drawn as white.
			destination_s.Draw(destination_r, _raw, source_r, DrawFlags.DoNotWait);
		}
		
		/** Resets the entry manager
		 */
		public void Reset()
		{
			// Only the list is cleared. Pixels already drawn on the surface stay.
			_entries.Clear();
		}
	};
}
