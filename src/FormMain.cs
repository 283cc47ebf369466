/*
 * Builds the editor window: a sprite list, four Mapper layers docked to fill the same area, a tab
 * control that picks which layer is visible, and a selector. The constructor depends on call
 * order: the DirectDraw device is set up first, then the sprite list, then the layers. Each layer
 * is 1024 by 256, and the tab index is used as a position in the mappers list.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.DirectX;
using Microsoft.DirectX.DirectDraw;

namespace DotMapper
{
	public class FormMain : System.Windows.Forms.Form
	{
		private SpriteList spriteList1;
		private Crownwood.Magic.Controls.TabControl tabControl1;
		private Crownwood.Magic.Controls.TabPage tabPage1;
		private Crownwood.Magic.Controls.TabPage tabPage2;
		private Crownwood.Magic.Controls.TabPage tabPage3;
		private Crownwood.Magic.Controls.TabPage tabPage4;
		private System.Windows.Forms.Button button1;
		private Selector selector1;
		private Mapper mapper1;
		private Mapper mapper2;
		private Mapper mapper3;
		private Mapper mapper4;

		private ArrayList mappers = new ArrayList();
		
		private System.ComponentModel.Container components = null;

		public FormMain()
		{
			InitializeComponent();			
			
			DeviceSingleton singleton = DeviceSingleton.Get();
			// This must run first, because Mapper.Initialize and Grid.Initialize create surfaces
			// on the singleton's device, and CreateClipper returns null while the device is unset.
			singleton.InitDevice(this);	
			
			spriteList1.Initialize();
			spriteList1.SetDirectory(Environment.CurrentDirectory);
			
			mapper1.Initialize(this, 1024, 256);
			mapper2.Initialize(this, 1024, 256);
			mapper3.Initialize(this, 1024, 256);
			mapper4.Initialize(this, 1024, 256);
			
			// The order of adds matters, because tab index n selects mappers[n], so tab BG0 maps
			// to mapper1 and BG3 to mapper4.
			mappers.Add(mapper1);
			mappers.Add(mapper2);
			mappers.Add(mapper3);
			mappers.Add(mapper4);

			// The grid matches the layer size with 8-pixel spacing. It reaches the selector after
			// the four entry managers that each Mapper.Initialize added.
			Grid grid = new Grid(8);
			grid.Initialize(1024, 256);
			grid.DrawGrid();
				
			selector1.Add(grid);
		}

		public SpriteList GetSpriteList()
		{
			return spriteList1;
		}
		
		public Selector GetSelector()
		{
			return selector1;
		}

		/** Clean up any resources being used.
		 */
		protected override void Dispose(bool disposing)
		{
			if(disposing) {
				if (components != null) {
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		/** Required method for Designer support - do not modify
		 * the contents of this method with the code editor.
		 */
		private void InitializeComponent()
		{
			this.spriteList1 = new SpriteList();
			this.tabControl1 = new Crownwood.Magic.Controls.TabControl();
			this.tabPage1 = new Crownwood.Magic.Controls.TabPage();
			this.tabPage2 = new Crownwood.Magic.Controls.TabPage();
			this.tabPage3 = new Crownwood.Magic.Controls.TabPage();
			this.tabPage4 = new Crownwood.Magic.Controls.TabPage();
			this.button1 = new System.Windows.Forms.Button();
			this.selector1 = new DotMapper.Selector();
			this.mapper1 = new DotMapper.Mapper();
			this.mapper2 = new DotMapper.Mapper();
			this.mapper3 = new DotMapper.Mapper();
			this.mapper4 = new DotMapper.Mapper();
			
			this.tabControl1.SuspendLayout();
			this.SuspendLayout();

			// 
			// spriteList1
			// 
			this.spriteList1.Dock = System.Windows.Forms.DockStyle.Left;
			this.spriteList1.Location = new System.Drawing.Point(0, 0);
			this.spriteList1.Name = "spriteList1";
			this.spriteList1.Size = new System.Drawing.Size(168, 429);
			this.spriteList1.TabIndex = 0;

			// 
			// tabControl1
			// 
			this.tabControl1.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.tabControl1.IDEPixelArea = true;
			this.tabControl1.Location = new System.Drawing.Point(168, 397);
			this.tabControl1.Name = "tabControl1";
			this.tabControl1.SelectedIndex = 0;
			this.tabControl1.SelectedTab = this.tabPage1;
			this.tabControl1.Size = new System.Drawing.Size(320, 32);
			this.tabControl1.TabIndex = 1;

			this.tabControl1.TabPages.AddRange(new Crownwood.Magic.Controls.TabPage[] {
			this.tabPage1,
			this.tabPage2,
			this.tabPage3,
			this.tabPage4});

			this.tabControl1.SelectionChanging += new System.EventHandler(this.tabControl1_SelectionChanging);
			this.tabControl1.SelectionChanged += new System.EventHandler(this.tabControl1_SelectionChanged);
	
			// 
			// tabPage1
			// 
			this.tabPage1.Location = new System.Drawing.Point(0, 0);
			this.tabPage1.Name = "tabPage1";
			this.tabPage1.Size = new System.Drawing.Size(320, 7);
			this.tabPage1.TabIndex = 3;
			this.tabPage1.Title = "BG0";

			// 
			// tabPage2
			// 
			this.tabPage2.Location = new System.Drawing.Point(0, 0);
			this.tabPage2.Name = "tabPage2";
			this.tabPage2.Selected = false;
			this.tabPage2.Size = new System.Drawing.Size(320, 7);
			this.tabPage2.TabIndex = 4;
			this.tabPage2.Title = "BG1";

			// 
			// tabPage3
			// 
			this.tabPage3.Location = new System.Drawing.Point(0, 0);
			this.tabPage3.Name = "tabPage3";
			this.tabPage3.Selected = false;
			this.tabPage3.Size = new System.Drawing.Size(320, 7);
			this.tabPage3.TabIndex = 5;
			this.tabPage3.Title = "BG2";

			// 
			// tabPage4
			// 
			this.tabPage4.Location = new System.Drawing.Point(0, 0);
			this.tabPage4.Name = "tabPage4";
			this.tabPage4.Selected = false;
			this.tabPage4.Size = new System.Drawing.Size(320, 7);
			this.tabPage4.TabIndex = 6;
			this.tabPage4.Title = "BG3";

			// 
			// button1
			// 
			this.button1.Location = new System.Drawing.Point(248, 0);
			this.button1.Name = "button1";
			this.button1.Size = new System.Drawing.Size(56, 24);
			this.button1.TabIndex = 7;
			this.button1.Text = "button1";

			// 
			// selector1
			// 
			this.selector1.Dock = System.Windows.Forms.DockStyle.Right;
			this.selector1.Location = new System.Drawing.Point(424, 0);
			this.selector1.Name = "selector1";
			this.selector1.Size = new System.Drawing.Size(64, 397);
			this.selector1.TabIndex = 2;

			// 
			// mapper1
			// 
			this.mapper1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.mapper1.Location = new System.Drawing.Point(168, 0);
			this.mapper1.Name = "mapper1";
			this.mapper1.Size = new System.Drawing.Size(256, 397);
			this.mapper1.TabIndex = 3;
			 // 
			// mapper2
			// 
			this.mapper2.Dock = System.Windows.Forms.DockStyle.Fill;
			this.mapper2.Location = new System.Drawing.Point(168, 0);
			this.mapper2.Name = "mapper2";
			this.mapper2.Size = new System.Drawing.Size(256, 397);
			this.mapper2.TabIndex = 4;

			// 
			// mapper3
			// 
			this.mapper3.Dock = System.Windows.Forms.DockStyle.Fill;
			this.mapper3.Location = new System.Drawing.Point(168, 0);
			this.mapper3.Name = "mapper3";
			this.mapper3.Size = new System.Drawing.Size(256, 397);
			this.mapper3.TabIndex = 5;

			// 
			// mapper4
			// 
			this.mapper4.Dock = System.Windows.Forms.DockStyle.Fill;
			this.mapper4.Location = new System.Drawing.Point(168, 0);
			this.mapper4.Name = "mapper4";
			this.mapper4.Size = new System.Drawing.Size(256, 397);
			this.mapper4.TabIndex = 6;

			//
			// this (Window Form)
			//
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(488, 429);

			this.Controls.Add(this.mapper4);
			this.Controls.Add(this.mapper3);
			this.Controls.Add(this.mapper2);
			this.Controls.Add(this.mapper1);
			this.Controls.Add(this.selector1);
			this.Controls.Add(this.tabControl1);
			this.Controls.Add(this.spriteList1);
			this.Name = "FormMain";
			this.Text = "DotMapper";
			this.tabControl1.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion

		/** Startup
		 */
		[STAThread]
		static void Main() 
		{
			Application.Run(new FormMain());
		}

		/** If selection is changing, hide the current mapper
		 */	
		private void tabControl1_SelectionChanging(object sender, System.EventArgs e)
		{
			// SelectedIndex is read here as the tab being left, and SelectionChanged reads it as
			// the tab arriving, so each switch hides one mapper and shows another.
			Crownwood.Magic.Controls.TabControl widget = (Crownwood.Magic.Controls.TabControl)sender;
			Mapper mapper = (Mapper)mappers[widget.SelectedIndex];
			mapper.Hide();
		}

		/** Once a selection changes, draw the new stuff
		 */
		private void tabControl1_SelectionChanged(object sender, System.EventArgs e)
		{
			Crownwood.Magic.Controls.TabControl widget = (Crownwood.Magic.Controls.TabControl)sender;
			Mapper mapper = (Mapper)mappers[widget.SelectedIndex];
			mapper.Show();			
		}
		
		/* Refresh the current mapper view
		 */
		public void CurrentMapperRefresh()
		{
			Mapper mapper = (Mapper)mappers[tabControl1.SelectedIndex];
			mapper.Refresh();			
		}
		
		/* Gets the current selected tab
		 */
		public int GetCurrentMapperIndex()
		{
			return tabControl1.SelectedIndex; 
		}
	};
}
