using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.DirectX;
using Microsoft.DirectX.DirectDraw;

namespace DotMapper
{
	/** Mapper.
	 */
	public partial class Mapper : System.Windows.Forms.UserControl
	{
		public Clipper 		_clipper;
		private Selector	_selector;
		private Entry		_currentEntry;
		private EntryManager	_entryManager;
		private Control		_control;
		private Size		_size;
		public  bool		_enable;
		
		private SpriteList	_spritelist = null;
		
		private System.Windows.Forms.HScrollBar hScrollBar1;
		private System.Windows.Forms.VScrollBar vScrollBar1;
		
		private System.ComponentModel.Container components = null;

		/** constructor
		 */
		public Mapper()
		{
			InitializeComponent();
		}
		
		/* Initializes the mapper and clipper
		 */
		public void Initialize(FormMain form, int width, int height)
		{
			DeviceSingleton singleton = DeviceSingleton.Get();
			_spritelist = form.GetSpriteList();
			
			// Each mapper owns one layer's EntryManager and registers it with the shared selector.
			_entryManager = new EntryManager();
			_entryManager.Initialize(width, height);
			
			_control = this;
			_selector = form.GetSelector();
			_selector.Add(_entryManager);
			
			InitializeControl(width, height);
			
			// The clipper is null if the device does not exist yet, and OnVisibleChanged checks
			// for that.
			_clipper = singleton.CreateClipper(_control);
			_enable = false;
			// Mappers start hidden, and tab selection shows one at a time.
			Hide();
		}
		
		/* Keeps the layer size and sets the scroll bars up for it
		 */
		private void InitializeControl(int width, int height)
		{
			_size = new Size(width, height);
			OnResize(System.EventArgs.Empty);
		}
		
		public EntryManager _GetEntryManager()
		{
			return _entryManager;
		}
		
		public void DrawManager(EntryManager manager)
		{
			UpdateRectangle(manager);			
		}

		/** Update a rectangle of the desired location (such as a screenshot, or entirely new rectangle)
		 */
		private void UpdateRectangle(Rectangle destination)
		{
			// Empty rectangles, such as those from Crop or from Pop on an empty list, draw
			// nothing.
			if (destination.Width == 0 || destination.Height == 0) {
				return;
			}
			
			DeviceSingleton singleton = DeviceSingleton.Get();
			// The primary surface is shared, so this control's clipper must be set before every
			// blit.
			singleton.SetClipper(_clipper);
			
			// destination is in layer coordinates and serves as the source rectangle. The screen
			// rectangle is shifted by the scroll offset first. The selector is drawn on top
			// afterwards.
			_entryManager.Update(singleton.GetSurface(), _control.RectangleToScreen(ScrollRectangle(destination)), destination);
			_selector.Draw(this, destination);
		}
		
		/** Updates a rectangle using an EntryManager
		 */
		private void UpdateRectangle(EntryManager manager)
		{
			// This is the visible window in layer coordinates, starting at the scroll offset.
			Rectangle destination = new Rectangle(hScrollBar1.Value, vScrollBar1.Value, Width, Height);
			destination = manager.Crop(destination);
			
			if (destination.Width == 0 || destination.Height == 0) {
				return;
			}
			
			DeviceSingleton singleton = DeviceSingleton.Get();
			singleton.SetClipper(_clipper);		
					
			manager.Update(singleton.GetSurface(), _control.RectangleToScreen(ScrollRectangle(destination)), destination);
		}
		
		/** Take the destination rectangle and scroll it to where it would desire to be
		 *  for instance if I have a rectangle(0, 0, 0, 0) and scroll over, I will have the rectangle(-50, 0, 0, 0) if scrolled over 50 horizontally
		 */
		public Rectangle ScrollRectangle(Rectangle destination)
		{
			// A layer rectangle at X 100 with horizontal scroll 50 lands at control X 50.
			return new Rectangle(destination.X - hScrollBar1.Value, destination.Y - vScrollBar1.Value, destination.Width, destination.Height);		
		}
		
		/** Do the same thing as ScrollRectangle, but with points...
		 */
		private Point ScrollPoint(Point destination)
		{
			return destination;		
		}

		/** Draws what the current entry is, for real time rendering
		 */
		private void DrawCurrentEntry(Point location)
		{
			Sprite sprite = _spritelist._selected_sprite;
			
			// Nothing is previewed while no sprite is selected.
			if (sprite == null) {
				return;
			}
		
			// Undraw the previous image
			if (_currentEntry != null) {
				// OnPaint(null) redraws the previous preview's area from the layer surface, which
				// erases it.
				OnPaint(null);
			}
			
			// Allocate a new one
			Entry _entry = new Entry(sprite, location);			
			// The preview is clipped to the layer bounds. If it falls wholly off the layer,
			// nothing is previewed.
			Rectangle crop = _entryManager.Crop(_entry);
			
			if (crop.Width == 0 || crop.Height == 0) {
				_currentEntry = null;
				return;
			}
			
			_currentEntry = _entry;
			DrawEntry(_currentEntry);
		}
		
		/** Draws the desired entry
		 */		
		private void DrawEntry(Entry entry)
		{
			DeviceSingleton singleton = DeviceSingleton.Get();
			singleton.SetClipper(_clipper);

			Sprite sprite = entry._sprite;
			Rectangle location = entry._rectangle;
			Surface surface = singleton.GetSurface();
			
			// The source color key skips the sprite's transparent pixels.
			surface.Draw(_control.RectangleToScreen(ScrollRectangle(location)), sprite._surface, new Rectangle(0, 0, location.Width, location.Height), DrawFlags.Wait | DrawFlags.KeySource   );

		}

		/* We don't want something to be called, at all, whenever something else is visible, we want to update and paint it
		 */
		protected override void OnVisibleChanged(System.EventArgs e)
		{
			// A null argument forces a redraw, and the base handler runs only for real events.
			if (e != null) {
				base.OnVisibleChanged(e);
			}
			
			// Without a clipper the device was not ready, so nothing can be drawn.
			if (_clipper == null) {
				return;
			}
			
			Rectangle destination = new Rectangle(hScrollBar1.Value, vScrollBar1.Value, Width, Height);
			destination = _entryManager.Crop(destination);
					
			UpdateRectangle(destination);
		}
		
		/** Redraw the entire mapper, on a visibility change, repaint, and anything else.
		 */
		protected override void OnPaint(PaintEventArgs pe)
		{
			base.OnPaint(pe);
			
			DeviceSingleton singleton = DeviceSingleton.Get();
			if (singleton == null)	return;
			
			Device device = singleton.GetDevice();
			if (device == null)	return;
			
			// Drawing starts at the beginning of a vertical blank to limit tearing.
			if (!device.VerticalBlankStatus) {		
				device.WaitForVerticalBlank(WaitVbFlags.BlockBegin);
			}

			// A null argument is an internal call and redraws only the preview's area.
			if (pe != null) {
				Rectangle _rectangle = _entryManager.Crop(new Rectangle(pe.ClipRectangle.X + hScrollBar1.Value, pe.ClipRectangle.Y + vScrollBar1.Value, pe.ClipRectangle.Width, pe.ClipRectangle.Height));
				UpdateRectangle(_rectangle);
			} else if (_currentEntry != null) {
				UpdateRectangle(_currentEntry._rectangle);
			}
			
			if (device.VerticalBlankStatus) {
				device.WaitForVerticalBlank(WaitVbFlags.BlockEnd);
			}
		}

		/* Called when a mouse button is pressed.
		 */
		protected override void OnMouseDown(MouseEventArgs me)
		{
			// Without a selected sprite, clicks go only to the base handler.
			if (_spritelist._selected_sprite == null) {
				base.OnMouseDown(me);
				return;
			}
		
			switch (me.Button) {
				case MouseButtons.Left:
					Entry _entry = new Entry(_spritelist._selected_sprite, ScrollPoint(_control.PointToClient(new Point(Cursor.Position.X + hScrollBar1.Value, Cursor.Position.Y + vScrollBar1.Value))));

					// A placement wholly off the layer is rejected and draws nothing.
					if (_entryManager.Add(_entry) == false) {
						break;
					}
										
					// This repaints the placed area from the layer surface, then OnPaint(null)
					// redraws the preview area.
					UpdateRectangle(_entry._rectangle);					
					OnPaint(null);
				
					break;
				case MouseButtons.Right:
					// A right click undoes the newest placement and repaints the area it covered.
					Rectangle dirty_region = _entryManager.Pop();			
					UpdateRectangle(dirty_region);
				
					break;
			}
		}
		
		/** OnClick
		 */
		protected override void OnClick(System.EventArgs e)
		{
			base.OnClick (e);
		}
	
		/* Called when the mouse moves.
		 */
		protected override void OnMouseMove(MouseEventArgs e)
		{
			DrawCurrentEntry(ScrollPoint(_control.PointToClient(PointToScreen(new Point(e.X + hScrollBar1.Value, e.Y + vScrollBar1.Value)))));
			base.OnMouseMove(e);
		}

		/* Called when the mouse leaves.
		 */
		protected override void OnMouseLeave(System.EventArgs e)
		{
			// Leaving the control clears the preview from the screen by repainting its area.
			OnPaint(null);
			base.OnMouseLeave (e);
		}

		/* Resize
		 */
		protected override void OnResize(System.EventArgs e)
		{
			// When the control is wider than the layer no scrolling is needed, so the offset
			// returns to 0.
			if (Width > _size.Width) {
				hScrollBar1.Value = 0;
				hScrollBar1.Hide();
			} else {
				hScrollBar1.Minimum = 0;
				// The reachable range is the layer size minus the control size: a 1024-wide layer in
				// a 600-wide control gives 0 to 424. A user reaches only Maximum minus LargeChange
				// plus one, so Maximum is 7 more.
				hScrollBar1.Maximum = _size.Width - Width + 7;
				hScrollBar1.SmallChange = 1;
				// A large step is one grid cell.
				hScrollBar1.LargeChange = 8;
				hScrollBar1.Show();
			}
			if (Height > _size.Height) {
				vScrollBar1.Value = 0;
				vScrollBar1.Hide();
			} else {
				vScrollBar1.Minimum = 0;
				vScrollBar1.Maximum = _size.Height - Height + 7;
				vScrollBar1.SmallChange = 1;
				vScrollBar1.LargeChange = 8;
				vScrollBar1.Show();	
			}
								
			base.OnResize(e);
		}

		/** Clean up any resources being used.
		 */
		protected override void Dispose(bool disposing)
		{
			if (disposing) {
				if (components != null) {
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Designer generated code
		/** Required method for Designer support - do not modify
		 * the contents of this method with the code editor.
		 */
		private void InitializeComponent()
		{
			this.hScrollBar1 = new System.Windows.Forms.HScrollBar();
			this.vScrollBar1 = new System.Windows.Forms.VScrollBar();
			this.SuspendLayout();

			// 
			// hScrollBar1
			// 
			this.hScrollBar1.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.hScrollBar1.Location = new System.Drawing.Point(0, 179);
			this.hScrollBar1.Name = "hScrollBar1";
			this.hScrollBar1.Size = new System.Drawing.Size(296, 13);
			this.hScrollBar1.TabIndex = 0;
			this.hScrollBar1.Scroll += new System.Windows.Forms.ScrollEventHandler(this.hScrollBar1_Scroll);

			// 
			// vScrollBar1
			// 
			this.vScrollBar1.Dock = System.Windows.Forms.DockStyle.Right;
			this.vScrollBar1.Location = new System.Drawing.Point(283, 0);
			this.vScrollBar1.Name = "vScrollBar1";
			this.vScrollBar1.Size = new System.Drawing.Size(13, 179);
			this.vScrollBar1.TabIndex = 1;
			this.vScrollBar1.Scroll += new System.Windows.Forms.ScrollEventHandler(this.vScrollBar1_Scroll);
			
			//
			//Mapper
			// 
			this.Controls.Add(this.vScrollBar1);
			this.Controls.Add(this.hScrollBar1);
			this.Name = "Mapper";
			this.Size = new System.Drawing.Size(296, 192);
			this.ResumeLayout(false);
		}
		#endregion
		
		private void hScrollBar1_Scroll(object sender, System.Windows.Forms.ScrollEventArgs e)
		{
			// Scroll is raised before the bar takes its new value, so the value is set first. Any
			// scroll redraws the whole layer at the new offset.
			hScrollBar1.Value = e.NewValue;
			UpdateRectangle(new Rectangle(Point.Empty, _size));
		}

		private void vScrollBar1_Scroll(object sender, System.Windows.Forms.ScrollEventArgs e)
		{
			vScrollBar1.Value = e.NewValue;
			UpdateRectangle(new Rectangle(Point.Empty, _size));
		}
	}
}
