/*
 * Shows the .bmp files of a directory as a column of 32 by 32 slots, 10 pixels apart. They are
 * drawn with DirectDraw onto the shared device surface and clipped to the inner panel. Initialize
 * must run after the device exists, because drawing is skipped while the clipper is null. The
 * scroll bar sets the first sprite shown, and a click on the panel selects the sprite under the
 * cursor; both repaint at once.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using Microsoft.DirectX.DirectDraw;

namespace DotMapper
{
	public class SpriteList : System.Windows.Forms.UserControl
	{
		private System.Windows.Forms.VScrollBar _scroll_bar;

		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		private System.Windows.Forms.Panel _panel;
		public Sprite _selected_sprite;
		public ArrayList _sprites = new ArrayList();	//	of Sprite
		/// <summary>
		/// Index of the sprite drawn in the top slot, set from the scroll bar value.
		/// </summary>
		private int _top_sprite_index = 0;
		public Microsoft.DirectX.DirectDraw.Clipper _clipper;
		public System.Drawing.Size _size;

		public SpriteList()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}

		/// <summary>
		/// Sets the slot size and the clipper of the panel the sprites are drawn in. The device
		/// must exist first.
		/// </summary>
		public void Initialize()
		{
			_size = new System.Drawing.Size(32, 32);
			_clipper = DeviceSingleton.Get().CreateClipper(_panel);
		}

		public void SetDirectory(string directory)
		{
			System.IO.DirectoryInfo dir_info = new System.IO.DirectoryInfo( directory );
			System.IO.FileInfo[] file_info = dir_info.GetFiles();
			
			foreach( System.IO.FileInfo info in  file_info )
			{
				// The match is exact and case-sensitive, so ".BMP" files are skipped.
				if( info.Extension == ".bmp" )
				{
					Sprite sprite = new Sprite();
					sprite.LoadFromFile( info.FullName );

					_sprites.Add(sprite);
				}
			}

			OnResize(null);
		}


		protected override void OnClick(EventArgs e)
		{
		}

		protected override void OnPaint(System.Windows.Forms.PaintEventArgs pe)
		{
			DeviceSingleton dev_singleton = DeviceSingleton.Get();
			
			// Internal repaints pass null, so base painting runs only for real paint events.
			if( pe != null )
				base.OnPaint (pe);
			
			if( dev_singleton != null && _clipper != null )
			{
				dev_singleton.SetClipper( _clipper );
				dev_singleton.GetSurface().ColorFill(this.BackColor);

				DrawList();
			}
		}
		
		public void DrawList()
		{
			if( this._sprites == null )
			{ return; }
			
			DeviceSingleton dev_singleton = DeviceSingleton.Get();
			if( dev_singleton == null || _clipper == null )
				return;
			
			dev_singleton.SetClipper( _clipper );
			
			int slot_top = 0;
			
			
			for( int i = _top_sprite_index; i < _sprites.Count; ++i )
			{
				Sprite sprite = (Sprite)_sprites[i];
				Microsoft.DirectX.DirectDraw.Surface surface = dev_singleton.GetSurface();
				
				
				// Slots are placed in screen coordinates, as Selector.Draw also does for the same
				// device surface.
				Rectangle rect = new Rectangle(this.PointToScreen(new Point(0, slot_top)), this._size);
				
				if(sprite == _selected_sprite)
				{
					// The selected slot gets a one-pixel Highlight border and a lighter inner
					// fill, with each channel raised by 60 and capped at 255, so a channel of 200
					// becomes 255.
					surface.ColorFill(rect, SystemColors.Highlight);
					rect.Inflate(-1,-1);
					
					Color highlight = Color.FromArgb(
						Math.Min(255, SystemColors.Highlight.R + 60),
						Math.Min(255, SystemColors.Highlight.G + 60),
						Math.Min(255, SystemColors.Highlight.B + 60));
					surface.ColorFill(rect, highlight);
				}
				
				// The whole sprite is stretched into the slot rectangle, which for the selected
				// sprite is the inset 30 by 30 area.
				surface.Draw( rect, sprite._surface, DrawFlags.Wait | DrawFlags.KeySource );
				
				slot_top = slot_top + _size.Height + 10;
			}
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this._scroll_bar = new System.Windows.Forms.VScrollBar();
			this._panel = new System.Windows.Forms.Panel();
			this.SuspendLayout();
			// 
			// _scroll_bar
			// 
			this._scroll_bar.Dock = System.Windows.Forms.DockStyle.Right;
			this._scroll_bar.Location = new System.Drawing.Point(235, 0);
			this._scroll_bar.Name = "_scroll_bar";
			this._scroll_bar.Size = new System.Drawing.Size(13, 288);
			this._scroll_bar.TabIndex = 0;
			this._scroll_bar.Scroll += new System.Windows.Forms.ScrollEventHandler(this._scroll_bar_Scroll);
			// 
			// _panel
			// 
			this._panel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this._panel.Dock = System.Windows.Forms.DockStyle.Fill;
			this._panel.Location = new System.Drawing.Point(0, 0);
			this._panel.Name = "_panel";
			this._panel.Size = new System.Drawing.Size(235, 288);
			this._panel.TabIndex = 1;
			this._panel.Click += new System.EventHandler(this._panel_Click);
			this._panel.Paint += new System.Windows.Forms.PaintEventHandler(this._panel_Paint);
			// 
			// SpriteList
			// 
			this.Controls.Add(this._panel);
			this.Controls.Add(this._scroll_bar);
			this.Name = "SpriteList";
			this.Size = new System.Drawing.Size(248, 288);
			this.ResumeLayout(false);
		}
		#endregion

		private void _scroll_bar_Scroll(object sender, System.Windows.Forms.ScrollEventArgs e)
		{
			_top_sprite_index = e.NewValue;
			OnPaint(null);
		}

		private void _panel_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			DrawList();
		}

		private void _panel_Click(object sender, System.EventArgs e)
		{
			Point point;
			int index;
			
			if( _sprites.Count == 0 )
			{ return; }

			point = this.PointToClient( Cursor.Position );
			// Each slot takes 42 pixels, so with the top index at 3, a click at Y 90 gives 3 + 2 =
			// 5; clicks below the last sprite select the last one.
			index = _top_sprite_index + point.Y / (_size.Height + 10);

			if( index >= _sprites.Count )
			{ index =_sprites.Count-1; }

			_selected_sprite = (Sprite)_sprites[index];

			base.OnClick(e);
			OnPaint(null);

		}


	}
}
