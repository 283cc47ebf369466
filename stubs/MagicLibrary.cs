// Stand-in for the Magic user interface library's tab control (Crownwood.Magic.Controls,
// MagicLibrary), which no registry serves: Windows Forms' own TabControl and TabPage with the
// members FormMain uses.
using System;
using System.Windows.Forms;

namespace Crownwood.Magic.Controls
{
	public class TabControl : System.Windows.Forms.TabControl
	{
		// Raised before the selection moves, while SelectedIndex is still the old tab.
		public event EventHandler SelectionChanging;
		// Raised once the selection has moved.
		public event EventHandler SelectionChanged;

		// The library's flat IDE look; Windows Forms draws its own tabs, so this changes nothing.
		public bool IDEPixelArea { get; set; }

		protected override void OnDeselecting(TabControlCancelEventArgs e)
		{
			base.OnDeselecting(e);
			if (SelectionChanging != null) {
				SelectionChanging(this, e);
			}
		}

		protected override void OnSelectedIndexChanged(EventArgs e)
		{
			base.OnSelectedIndexChanged(e);
			if (SelectionChanged != null) {
				SelectionChanged(this, e);
			}
		}
	}

	public class TabPage : System.Windows.Forms.TabPage
	{
		public string Title
		{
			get { return Text; }
			set { Text = value; }
		}

		// Setting it true selects this page in its tab control.
		public bool Selected
		{
			set {
				if (value && Parent is TabControl) {
					((TabControl)Parent).SelectedTab = this;
				}
			}
		}
	}
}
