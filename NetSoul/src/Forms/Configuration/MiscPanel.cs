/*
 * Shows the general yes/no options as a borderless form of checkboxes. The constructor binds each
 * option box's Checked property to a property of the passed GuiConfiguration, so ticking a box
 * updates that object through WinForms data binding, with no event handlers in this class.
 */
using System.Drawing;
using System.Resources;
using System.Windows.Forms;
using Selrotia.NetSoul.UI;

namespace NetSoul.Forms.Configuration
{
	public class MiscPanel : System.Windows.Forms.Form
	{
		/// <summary>
		/// InitializeComponent places all sixteen boxes in two columns at x=4 and x=200, eight rows
		/// each, 20 pixels apart from y=4 to y=144, so a new option needs its own free slot.
		/// </summary>
		private System.Windows.Forms.CheckBox checkBoxAllowMultipleInstance;
		private System.Windows.Forms.CheckBox checkBoxZLockFullScreen;
		private System.Windows.Forms.CheckBox checkBoxHideOffline;
		private System.Windows.Forms.CheckBox checkBoxStartMinimized;
		private System.Windows.Forms.CheckBox checkBoxAlwaysOnTop;
		/// <summary>
		/// The one box left unbound; InitializeComponent creates it disabled, so it cannot be
		/// ticked.
		/// </summary>
		private System.Windows.Forms.CheckBox checkBoxTek1;
		private System.Windows.Forms.CheckBox checkBoxSavePass;
		private System.Windows.Forms.CheckBox checkBoxStartWithWindows;
		private System.Windows.Forms.CheckBox checkBoxGroupMultipleContacts;
		private System.Windows.Forms.CheckBox checkBoxCheckNewVersions;
		private System.Windows.Forms.CheckBox checkBoxCloseCross;
		private System.Windows.Forms.CheckBox checkBoxDisableSmileys;
		private System.Windows.Forms.CheckBox checkBoxPopupNewWindows;
		private System.Windows.Forms.CheckBox checkBoxAskLocation;
		private System.Windows.Forms.CheckBox checkBoxDisplayPicture;
		private System.Windows.Forms.CheckBox checkBoxShowMultipleLogins;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		private ResourceManager _resManager;
		public MiscPanel(GuiConfiguration config)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			_resManager = new ResourceManager("NetSoul.Strings", this.GetType().Assembly);
			// Property names are given as strings and looked up by reflection on GuiConfiguration,
			// so renaming one of those properties without updating its string here makes the
			// binding fail when this form is built.
			this.checkBoxAllowMultipleInstance.DataBindings.Add("Checked", config, "AllowMultipleInstances");
			this.checkBoxZLockFullScreen.DataBindings.Add("Checked", config, "ZLockOnFullScreen");
			this.checkBoxHideOffline.DataBindings.Add("Checked", config, "HideOfflineContacts");
			this.checkBoxStartMinimized.DataBindings.Add("Checked", config, "MinimizeOnStartup");
			this.checkBoxAlwaysOnTop.DataBindings.Add("Checked", config, "AlwaysOnTop");
			this.checkBoxSavePass.DataBindings.Add("Checked", config, "SavePassword");
			this.checkBoxStartWithWindows.DataBindings.Add("Checked", config, "StartWithWindows");
			this.checkBoxGroupMultipleContacts.DataBindings.Add("Checked", config, "GroupUsers");
			this.checkBoxCheckNewVersions.DataBindings.Add("Checked", config, "CheckForNewVersions");
			this.checkBoxCloseCross.DataBindings.Add("Checked", config, "ExitWithCross");
			this.checkBoxDisableSmileys.DataBindings.Add("Checked", config, "DisableSmileys");
			this.checkBoxPopupNewWindows.DataBindings.Add("Checked", config, "PopupNewWindowsToFront");
			this.checkBoxAskLocation.DataBindings.Add("Checked", config, "AskLocationWhenSigningUp");
			this.checkBoxDisplayPicture.DataBindings.Add("Checked", config, "DisplayPicture");
			this.checkBoxShowMultipleLogins.DataBindings.Add("Checked", config, "ShowMultipleLogins");
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// Designer components are released only on an explicit Dispose; on the finalizer path
			// disposing is false and other managed objects may already have been finalized.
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
			this.checkBoxHideOffline = new System.Windows.Forms.CheckBox();
			this.checkBoxStartMinimized = new System.Windows.Forms.CheckBox();
			this.checkBoxAlwaysOnTop = new System.Windows.Forms.CheckBox();
			this.checkBoxTek1 = new System.Windows.Forms.CheckBox();
			this.checkBoxAllowMultipleInstance = new System.Windows.Forms.CheckBox();
			this.checkBoxSavePass = new System.Windows.Forms.CheckBox();
			this.checkBoxStartWithWindows = new System.Windows.Forms.CheckBox();
			this.checkBoxGroupMultipleContacts = new System.Windows.Forms.CheckBox();
			this.checkBoxCheckNewVersions = new System.Windows.Forms.CheckBox();
			this.checkBoxCloseCross = new System.Windows.Forms.CheckBox();
			this.checkBoxDisableSmileys = new System.Windows.Forms.CheckBox();
			this.checkBoxPopupNewWindows = new System.Windows.Forms.CheckBox();
			this.checkBoxAskLocation = new System.Windows.Forms.CheckBox();
			this.checkBoxDisplayPicture = new System.Windows.Forms.CheckBox();
			this.checkBoxZLockFullScreen = new System.Windows.Forms.CheckBox();
			this.checkBoxShowMultipleLogins = new System.Windows.Forms.CheckBox();
			this.SuspendLayout();
			// 
			// checkBoxHideOffline
			// 
			this.checkBoxHideOffline.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.checkBoxHideOffline.Location = new System.Drawing.Point(4, 4);
			this.checkBoxHideOffline.Name = "checkBoxHideOffline";
			this.checkBoxHideOffline.Size = new System.Drawing.Size(190, 18);
			this.checkBoxHideOffline.TabIndex = 17;
			this.checkBoxHideOffline.Text = "Hide Offline Contacts";
			// 
			// checkBoxStartMinimized
			// 
			this.checkBoxStartMinimized.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.checkBoxStartMinimized.Location = new System.Drawing.Point(4, 104);
			this.checkBoxStartMinimized.Name = "checkBoxStartMinimized";
			this.checkBoxStartMinimized.Size = new System.Drawing.Size(190, 16);
			this.checkBoxStartMinimized.TabIndex = 8;
			this.checkBoxStartMinimized.Text = "Start Minimized";
			// 
			// checkBoxAlwaysOnTop
			// 
			this.checkBoxAlwaysOnTop.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.checkBoxAlwaysOnTop.Location = new System.Drawing.Point(4, 84);
			this.checkBoxAlwaysOnTop.Name = "checkBoxAlwaysOnTop";
			this.checkBoxAlwaysOnTop.Size = new System.Drawing.Size(190, 16);
			this.checkBoxAlwaysOnTop.TabIndex = 5;
			this.checkBoxAlwaysOnTop.Text = "Always On Top";
			// 
			// checkBoxTek1
			// 
			this.checkBoxTek1.Enabled = false;
			this.checkBoxTek1.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.checkBoxTek1.Location = new System.Drawing.Point(4, 44);
			this.checkBoxTek1.Name = "checkBoxTek1";
			this.checkBoxTek1.Size = new System.Drawing.Size(190, 20);
			this.checkBoxTek1.TabIndex = 16;
			this.checkBoxTek1.Text = "Tek1 Option : Infinite Log ... :-)";
			// 
			// checkBoxAllowMultipleInstance
			// 
			this.checkBoxAllowMultipleInstance.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.checkBoxAllowMultipleInstance.Location = new System.Drawing.Point(200, 4);
			this.checkBoxAllowMultipleInstance.Name = "checkBoxAllowMultipleInstance";
			this.checkBoxAllowMultipleInstance.Size = new System.Drawing.Size(192, 18);
			this.checkBoxAllowMultipleInstance.TabIndex = 15;
			this.checkBoxAllowMultipleInstance.Text = "Allow multiple instances";
			// 
			// checkBoxSavePass
			// 
			this.checkBoxSavePass.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.checkBoxSavePass.Location = new System.Drawing.Point(200, 24);
			this.checkBoxSavePass.Name = "checkBoxSavePass";
			this.checkBoxSavePass.Size = new System.Drawing.Size(192, 18);
			this.checkBoxSavePass.TabIndex = 20;
			this.checkBoxSavePass.Text = "Save Password";
			// 
			// checkBoxStartWithWindows
			// 
			this.checkBoxStartWithWindows.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.checkBoxStartWithWindows.Location = new System.Drawing.Point(4, 24);
			this.checkBoxStartWithWindows.Name = "checkBoxStartWithWindows";
			this.checkBoxStartWithWindows.Size = new System.Drawing.Size(190, 18);
			this.checkBoxStartWithWindows.TabIndex = 19;
			this.checkBoxStartWithWindows.Text = "Start With Windows";
			// 
			// checkBoxGroupMultipleContacts
			// 
			this.checkBoxGroupMultipleContacts.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.checkBoxGroupMultipleContacts.Location = new System.Drawing.Point(4, 64);
			this.checkBoxGroupMultipleContacts.Name = "checkBoxGroupMultipleContacts";
			this.checkBoxGroupMultipleContacts.Size = new System.Drawing.Size(190, 18);
			this.checkBoxGroupMultipleContacts.TabIndex = 18;
			this.checkBoxGroupMultipleContacts.Text = "Group Multiple Locations Contacts";
			// 
			// checkBoxCheckNewVersions
			// 
			this.checkBoxCheckNewVersions.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.checkBoxCheckNewVersions.Location = new System.Drawing.Point(4, 124);
			this.checkBoxCheckNewVersions.Name = "checkBoxCheckNewVersions";
			this.checkBoxCheckNewVersions.Size = new System.Drawing.Size(190, 16);
			this.checkBoxCheckNewVersions.TabIndex = 7;
			this.checkBoxCheckNewVersions.Text = "Check For New Versions";
			// 
			// checkBoxCloseCross
			// 
			this.checkBoxCloseCross.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.checkBoxCloseCross.Location = new System.Drawing.Point(200, 44);
			this.checkBoxCloseCross.Name = "checkBoxCloseCross";
			this.checkBoxCloseCross.Size = new System.Drawing.Size(192, 18);
			this.checkBoxCloseCross.TabIndex = 10;
			this.checkBoxCloseCross.Text = "Close with Cross";
			// 
			// checkBoxDisableSmileys
			// 
			this.checkBoxDisableSmileys.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.checkBoxDisableSmileys.Location = new System.Drawing.Point(200, 64);
			this.checkBoxDisableSmileys.Name = "checkBoxDisableSmileys";
			this.checkBoxDisableSmileys.Size = new System.Drawing.Size(192, 16);
			this.checkBoxDisableSmileys.TabIndex = 9;
			this.checkBoxDisableSmileys.Text = "Disable Smileys";
			// 
			// checkBoxPopupNewWindows
			// 
			this.checkBoxPopupNewWindows.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.checkBoxPopupNewWindows.Location = new System.Drawing.Point(200, 84);
			this.checkBoxPopupNewWindows.Name = "checkBoxPopupNewWindows";
			this.checkBoxPopupNewWindows.Size = new System.Drawing.Size(192, 16);
			this.checkBoxPopupNewWindows.TabIndex = 13;
			this.checkBoxPopupNewWindows.Text = "Popup New Windows";
			// 
			// checkBoxAskLocation
			// 
			this.checkBoxAskLocation.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.checkBoxAskLocation.Location = new System.Drawing.Point(200, 104);
			this.checkBoxAskLocation.Name = "checkBoxAskLocation";
			this.checkBoxAskLocation.Size = new System.Drawing.Size(192, 16);
			this.checkBoxAskLocation.TabIndex = 12;
			this.checkBoxAskLocation.Text = "Ask Location when Signing In";
			// 
			// checkBoxDisplayPicture
			// 
			this.checkBoxDisplayPicture.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.checkBoxDisplayPicture.Location = new System.Drawing.Point(4, 144);
			this.checkBoxDisplayPicture.Name = "checkBoxDisplayPicture";
			this.checkBoxDisplayPicture.Size = new System.Drawing.Size(190, 16);
			this.checkBoxDisplayPicture.TabIndex = 6;
			this.checkBoxDisplayPicture.Text = "Display Contact\'s Pictures";
			// 
			// checkBoxZLockFullScreen
			// 
			this.checkBoxZLockFullScreen.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.checkBoxZLockFullScreen.Location = new System.Drawing.Point(200, 124);
			this.checkBoxZLockFullScreen.Name = "checkBoxZLockFullScreen";
			this.checkBoxZLockFullScreen.Size = new System.Drawing.Size(192, 16);
			this.checkBoxZLockFullScreen.TabIndex = 11;
			this.checkBoxZLockFullScreen.Text = "ZLock on FullScreen application";
			// 
			// checkBoxShowMultipleLogins
			// 
			this.checkBoxShowMultipleLogins.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.checkBoxShowMultipleLogins.Location = new System.Drawing.Point(200, 144);
			this.checkBoxShowMultipleLogins.Name = "checkBoxShowMultipleLogins";
			this.checkBoxShowMultipleLogins.Size = new System.Drawing.Size(192, 16);
			this.checkBoxShowMultipleLogins.TabIndex = 21;
			this.checkBoxShowMultipleLogins.Text = "Show Multiple Logins";
			// 
			// MiscPanel
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(464, 376);
			this.Controls.Add(this.checkBoxShowMultipleLogins);
			this.Controls.Add(this.checkBoxHideOffline);
			this.Controls.Add(this.checkBoxStartMinimized);
			this.Controls.Add(this.checkBoxAlwaysOnTop);
			this.Controls.Add(this.checkBoxTek1);
			this.Controls.Add(this.checkBoxAllowMultipleInstance);
			this.Controls.Add(this.checkBoxSavePass);
			this.Controls.Add(this.checkBoxStartWithWindows);
			this.Controls.Add(this.checkBoxGroupMultipleContacts);
			this.Controls.Add(this.checkBoxCheckNewVersions);
			this.Controls.Add(this.checkBoxCloseCross);
			this.Controls.Add(this.checkBoxDisableSmileys);
			this.Controls.Add(this.checkBoxPopupNewWindows);
			this.Controls.Add(this.checkBoxAskLocation);
			this.Controls.Add(this.checkBoxDisplayPicture);
			this.Controls.Add(this.checkBoxZLockFullScreen);

			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.Name = "MiscPanel";
			this.Text = "MiscPanel";
			this.ResumeLayout(false);

		}
		#endregion
	}
}
