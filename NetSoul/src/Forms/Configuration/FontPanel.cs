/*
 * Lets the user edit two fonts in a borderless form filled by a property grid. The constructor
 * copies the message and contact-list fonts from the given GuiConfiguration into a new
 * FontConfiguration, and only that copy is bound to the grid.
 */
using System.ComponentModel;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;
using Selrotia.NetSoul.Core;
using Selrotia.NetSoul.UI;

namespace NetSoul.Forms.Configuration
{
	public class FontPanel : System.Windows.Forms.Form
	{
		private System.Windows.Forms.PropertyGrid propertyGrid1;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		private ResourceManager _resManager;
		private FontConfiguration _fontConfig;

		public FontPanel(NetSoulClient nsClient, Selrotia.NetSoul.UI.GuiConfiguration config)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			_resManager = new ResourceManager("NetSoul.Strings", this.GetType().Assembly);
			_fontConfig = new FontConfiguration(_resManager);
			_fontConfig.MessageFont = config.MessageFont;
			_fontConfig.ContactListFont = config.ContactListFont;

			// Set only after the fonts are copied, because the grid reads property values when the
			// object is selected and would otherwise show the values FontConfiguration started
			// with until refreshed.
			this.propertyGrid1.SelectedObject = this._fontConfig;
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
		private void InitializeComponent()
		{
			this.propertyGrid1 = new System.Windows.Forms.PropertyGrid();
			this.SuspendLayout();
			// 
			// propertyGrid1
			// 
			this.propertyGrid1.CommandsVisibleIfAvailable = true;
			this.propertyGrid1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.propertyGrid1.LargeButtons = false;
			this.propertyGrid1.LineColor = System.Drawing.SystemColors.ScrollBar;
			this.propertyGrid1.Location = new System.Drawing.Point(0, 0);
			this.propertyGrid1.Name = "propertyGrid1";
			this.propertyGrid1.PropertySort = System.Windows.Forms.PropertySort.Alphabetical;
			this.propertyGrid1.Size = new System.Drawing.Size(352, 320);
			this.propertyGrid1.TabIndex = 0;
			this.propertyGrid1.Text = "propertyGrid1";
			this.propertyGrid1.ToolbarVisible = false;
			this.propertyGrid1.ViewBackColor = System.Drawing.SystemColors.Window;
			this.propertyGrid1.ViewForeColor = System.Drawing.SystemColors.WindowText;
			// 
			// FontPanel
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(352, 320);
			this.Controls.Add(this.propertyGrid1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.Name = "FontPanel";
			this.Text = "Font configuration";
			this.ResumeLayout(false);

		}
		#endregion
	}
}
