// Stand-in for TD.SandBar's SandBarManager and ToolBarContainer: the form's bar manager and
// the panels at the form's edges that hold its toolbars and menu bars.
using System.ComponentModel;
using System.Windows.Forms;

namespace TD.SandBar
{
	/// <summary>
	/// Ties the bar containers to their form. The bars here are not dragged between
	/// containers, so it only keeps the form.
	/// </summary>
	public class SandBarManager : Component
	{
		public Form OwnerForm { get; set; }
	}

	/// <summary>
	/// A panel docked at one edge of the form; its bars dock inside it.
	/// </summary>
	public class ToolBarContainer : Panel
	{
		public SandBarManager Manager { get; set; }
	}
}
