using System.Drawing;
using System.Resources;
using System.Windows.Forms;
using Selrotia.NetSoul.UI;

namespace NetSoul.Forms.Configuration
{
	/// <summary>
	/// Borderless 464 by 376 page with no child controls; the constructor only creates the resource
	/// manager.
	/// </summary>
	public class GroupsConfigPanel : System.Windows.Forms.Form
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		private ResourceManager _resManager;
		public GroupsConfigPanel(GuiConfiguration config)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			// Looks up NetSoul.Strings in this form's own assembly; a missing resource fails on
			// the first lookup, not here.
			_resManager = new ResourceManager("NetSoul.Strings", this.GetType().Assembly);
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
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
		#region Code générée par le Concepteur Windows Form
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size( 464, 376 );
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.Name = "GroupsConfigPanel";
			this.Text = "Manage Groups";
		}
		#endregion
	}
}
