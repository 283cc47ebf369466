using System.Windows.Forms;
using Microsoft.DirectX;
using Microsoft.DirectX.DirectDraw;

namespace DotMapper
{
	/** Initializes the device and surfaces of directdraw.
	 */
	public class DeviceSingleton
	{
		/// <summary>
		/// The single instance is built on first use of the class and holds no device until
		/// InitDevice runs.
		/// </summary>
		private static DeviceSingleton _singleton = new DeviceSingleton();
		private Device _device;
		private Surface _primary;
		private SurfaceDescription _description;

		/** return the singleton instance of this class.
		 */
		public static DeviceSingleton Get()
		{
			return _singleton;
		}

		/** The device being used, this gets initialized before the surface.
		 */		
		public Device GetDevice()
		{
			return _device;
		}
		
		/** The primary surface
		 */ 
		public Surface GetSurface()
		{
			return _primary;			
		}

		/** Surface's attributes
		 */
		public SurfaceDescription GetSurfaceDescription()
		{
			return _description;			
		}

		/** Creates a clipper, if device isn't initialized, return null
		 */
		public Clipper CreateClipper(Control parent)
		{
			// Without a device no clipper can be built, so callers must accept null here.
			if (_device == null) {
				return null;
			}
			
			Clipper clipper = new Clipper();
			// The clipper confines blits on the primary surface to the visible area of this
			// control's window.
			clipper.Window = parent;
			
			return clipper;
		}
		
		/** Set the clipper for use
		 */
		public void SetClipper(Clipper clipper)
		{
			// The primary surface is shared by every mapper, so each sets its own clipper right
			// before drawing. InitDevice must have run first.
			_primary.Clipper = clipper;		
		}

		/** Call only once, and after that initialize directdraw using surfaces 
		 */
		public bool InitDevice(Control parent)
		{
			_device = new Device();
			// Normal cooperative level keeps the program windowed alongside other windows.
			_device.SetCooperativeLevel(parent, CooperativeLevelFlags.Normal);
			
			//Set up the Primary Surface
			_description = new SurfaceDescription();
			// A primary surface takes no width or height because it is the visible screen.
			_description.SurfaceCaps.PrimarySurface = true;
			_primary = new Surface(_description, _device);
			
			if (_primary == null) {
				return false;
			}
			
			return true;
		}

		private DeviceSingleton()
		{
			_primary = null;
			_device = null;
		}
	};
}
