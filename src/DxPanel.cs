using System.Windows.Forms;
using Microsoft.DirectX;
using Microsoft.DirectX.DirectDraw;

namespace DotMapper
{	
	/// <summary>
	/// A panel whose clipper ties DirectDraw blits to its own window region.
	/// </summary>
	public class DxPanel : System.Windows.Forms.Panel
	{
		private System.ComponentModel.Container components = null;
		public Clipper clipper = null;
		
		public DxPanel()
		{
			InitializeComponent();
		}
		
		public void InitClipper()
		{
			DeviceSingleton singleton = DeviceSingleton.Get();
			// This is null when DeviceSingleton.InitDevice has not run yet, so call it only after
			// the device exists.
			clipper = singleton.CreateClipper(this);		
		}

		/** Clean up any resources being used.
		 */
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if( components != null )
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Designer generated code
		/** Required method for Designer support - do not modify
		 * the contents of this method with the code editor.
		 */
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			//
			// DxPanel
			//
		}
		#endregion
		
		protected override void OnPaint(PaintEventArgs pe)
		{
			base.OnPaint(pe);
		}
	}
}
