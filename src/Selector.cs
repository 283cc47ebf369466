/*
 * Keeps a list of entry managers, each wrapped with an on/off switch, and lets check boxes turn
 * them on or off by position. Draw copies the raw surface of each switched-on manager onto the
 * mapper's screen area through the shared DirectDraw device. The export button writes out each
 * switched-on manager. Managers must be added in check-box order, because check box n toggles the
 * n-th added manager, so at least five must be added before the boxes are used.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using Microsoft.DirectX.DirectDraw;

namespace DotMapper
{
	public class Selector : System.Windows.Forms.UserControl
	{
		private System.Windows.Forms.CheckBox checkBox1;
		private System.Windows.Forms.CheckBox checkBox2;
		private System.Windows.Forms.CheckBox checkBox3;
		private System.Windows.Forms.CheckBox checkBox4;
		private System.Windows.Forms.CheckBox checkBox5;
		private System.Windows.Forms.Button button1;

		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Holds SwitchedManager wrappers in the order Add was called; the index is both the check
		/// box position and the export file suffix.
		/// </summary>
		private ArrayList _managers = new ArrayList();

		public Selector()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}

		public void Add(EntryManager manager)
		{
			// New entries start switched off, matching the check boxes, which start unchecked.
			_managers.Add(new SwitchedManager(manager));
		}

		public void Draw(Mapper mapper, Rectangle destination)
		{
			DeviceSingleton dev_singleton;
			Microsoft.DirectX.DirectDraw.Device dev;
			Microsoft.DirectX.DirectDraw.Surface surface;
			SwitchedManager dev_mgr;

			// Managers are drawn in list order, so later ones are blitted over earlier ones.
			for( int i = 0; i < _managers.Count; ++i )
			{
				dev_mgr = (SwitchedManager)_managers[i];

				if( dev_mgr.IsEnable() )
				{
					dev_singleton = DeviceSingleton.Get();
					// A missing singleton, device or surface ends the whole method, so no later
					// manager is drawn either.
					if( dev_singleton == null )
						return;

					dev = dev_singleton.GetDevice();
					if( dev == null )
						return;

					surface = dev_singleton.GetSurface();
					if( surface == null )
						return;
		
					// The mapper's clipper is set before each blit because the sprite list sets
					// its own clipper on the same singleton.
					dev_singleton.SetClipper( mapper._clipper );

					// The same destination rectangle serves as the source rectangle in the
					// manager's surface, while the target is that rectangle scrolled and moved to
					// screen coordinates; KeySource makes the source color key transparent, so
					// earlier managers show through.
					surface.Draw( mapper.RectangleToScreen(mapper.ScrollRectangle(destination)), dev_mgr._manager._GetRawSurface(), destination, DrawFlags.DoNotWait | DrawFlags.KeySource);
				}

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
			this.checkBox1 = new System.Windows.Forms.CheckBox();
			this.checkBox2 = new System.Windows.Forms.CheckBox();
			this.checkBox3 = new System.Windows.Forms.CheckBox();
			this.checkBox4 = new System.Windows.Forms.CheckBox();
			this.checkBox5 = new System.Windows.Forms.CheckBox();
			this.button1 = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// checkBox1
			// 
			this.checkBox1.Location = new System.Drawing.Point(0, 0);
			this.checkBox1.Name = "checkBox1";
			this.checkBox1.Size = new System.Drawing.Size(48, 16);
			this.checkBox1.TabIndex = 0;
			this.checkBox1.Text = "BG0";
			this.checkBox1.CheckedChanged += new System.EventHandler(this.checkBox1_CheckedChanged);
			// 
			// checkBox2
			// 
			this.checkBox2.Location = new System.Drawing.Point(0, 16);
			this.checkBox2.Name = "checkBox2";
			this.checkBox2.Size = new System.Drawing.Size(48, 16);
			this.checkBox2.TabIndex = 0;
			this.checkBox2.Text = "BG1";
			this.checkBox2.CheckedChanged += new System.EventHandler(this.checkBox2_CheckedChanged);
			// 
			// checkBox3
			// 
			this.checkBox3.Location = new System.Drawing.Point(0, 32);
			this.checkBox3.Name = "checkBox3";
			this.checkBox3.Size = new System.Drawing.Size(48, 16);
			this.checkBox3.TabIndex = 0;
			this.checkBox3.Text = "BG2";
			this.checkBox3.CheckedChanged += new System.EventHandler(this.checkBox3_CheckedChanged);
			// 
			// checkBox4
			// 
			this.checkBox4.Location = new System.Drawing.Point(0, 48);
			this.checkBox4.Name = "checkBox4";
			this.checkBox4.Size = new System.Drawing.Size(48, 16);
			this.checkBox4.TabIndex = 0;
			this.checkBox4.Text = "BG3";
			this.checkBox4.CheckedChanged += new System.EventHandler(this.checkBox4_CheckedChanged);
			// 
			// checkBox5
			// 
			this.checkBox5.Location = new System.Drawing.Point(0, 64);
			this.checkBox5.Name = "checkBox5";
			this.checkBox5.Size = new System.Drawing.Size(56, 16);
			this.checkBox5.TabIndex = 1;
			this.checkBox5.Text = "GRID";
			this.checkBox5.CheckedChanged += new System.EventHandler(this.checkBox5_CheckedChanged);
			// 
			// button1
			// 
			this.button1.Location = new System.Drawing.Point(0, 80);
			this.button1.Name = "button1";
			this.button1.Size = new System.Drawing.Size(48, 24);
			this.button1.TabIndex = 2;
			this.button1.Text = "export";
			this.button1.Click += new System.EventHandler(this.button1_Click);
			// 
			// Selector
			// 
			this.Controls.Add(this.button1);
			this.Controls.Add(this.checkBox5);
			this.Controls.Add(this.checkBox1);
			this.Controls.Add(this.checkBox2);
			this.Controls.Add(this.checkBox3);
			this.Controls.Add(this.checkBox4);
			this.Name = "Selector";
			this.ResumeLayout(false);
		}
		#endregion

		private void checkBox1_CheckedChanged(object sender, System.EventArgs e)
		{
			// This toggles rather than reading Checked, so switch and box stay in step only
			// because both start off.
			SwitchedManager dev_mgr = (SwitchedManager)_managers[0];

			if( dev_mgr.IsEnable() )
			{ dev_mgr.Disable(); }
			else
			{ dev_mgr.Enable(); }

			// Assumes the control sits directly on a FormMain, which is asked to refresh the
			// current mapper so the change shows.
			FormMain form_main = (FormMain)this.Parent;
			form_main.CurrentMapperRefresh();
		}

		private void checkBox2_CheckedChanged(object sender, System.EventArgs e)
		{
			SwitchedManager dev_mgr = (SwitchedManager)_managers[1];

			if( dev_mgr.IsEnable() )
			{ dev_mgr.Disable(); }
			else
			{ dev_mgr.Enable(); }

			FormMain form_main = (FormMain)this.Parent;
			form_main.CurrentMapperRefresh();
		}

		private void checkBox3_CheckedChanged(object sender, System.EventArgs e)
		{
			SwitchedManager dev_mgr = (SwitchedManager)_managers[2];

			if( dev_mgr.IsEnable() )
			{ dev_mgr.Disable(); }
			else
			{ dev_mgr.Enable(); }

			FormMain form_main = (FormMain)this.Parent;
			form_main.CurrentMapperRefresh();
		}

		private void checkBox4_CheckedChanged(object sender, System.EventArgs e)
		{
			SwitchedManager dev_mgr = (SwitchedManager)_managers[3];

			if( dev_mgr.IsEnable() )
			{ dev_mgr.Disable(); }
			else
			{ dev_mgr.Enable(); }

			FormMain form_main = (FormMain)this.Parent;
			form_main.CurrentMapperRefresh();
		}

		private void checkBox5_CheckedChanged(object sender, System.EventArgs e)
		{
			SwitchedManager dev_mgr = (SwitchedManager)_managers[4];

			if( dev_mgr.IsEnable() )
			{ dev_mgr.Disable(); }
			else
			{ dev_mgr.Enable(); }

			FormMain form_main = (FormMain)this.Parent;
			form_main.CurrentMapperRefresh();
		}

		private void button1_Click(object sender, System.EventArgs e)
		{
			SwitchedManager dev_mgr;

			for( int i = 0; i < _managers.Count; ++i )
			{
				dev_mgr = (SwitchedManager)_managers[i];

				if( dev_mgr.IsEnable() )
				{
					// File names carry the list index, so the third entry is exported as
					// "export_bg_2".
					dev_mgr._manager.Export( "export_bg_" + i );
				}
			}
		}

	}
}
