/*
 * Modal dialog for editing the checked hostname and whether checking is enabled. The caller fills
 * the public text box and check box, calls ShowDialog, and reads them back only on OK, which Apply
 * or Enter gives; Close or Escape gives Cancel. While the check box is unchecked, the hostname box
 * and its label are disabled.
 */
#region Using directives

using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

#endregion

namespace Selrotia.NetSoul.Plugin.NetworkStatus
{
	/// <summary>
	/// Summary description for HostConfigurationForm.
	/// </summary>
	public class HostConfigurationForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label label1;
		public System.Windows.Forms.TextBox textBoxHostname;
		private System.Windows.Forms.Button buttonApply;
		private System.Windows.Forms.Button buttonClose;
		///// <remarks>
		///// Required designer variable.
		///// </remarks>
		private System.ComponentModel.Container components = null;
		public System.Windows.Forms.CheckBox checkBoxEnabled;

		public HostConfigurationForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// These bindings need the controls that InitializeComponent creates, so they must come
			// after it.
			this.textBoxHostname.DataBindings.Add("Enabled", this.checkBoxEnabled, "Checked");
			this.label1.DataBindings.Add("Enabled", this.checkBoxEnabled, "Checked");
		}
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if (disposing && components != null) 
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(HostConfigurationForm));
			this.label1 = new System.Windows.Forms.Label();
			this.textBoxHostname = new System.Windows.Forms.TextBox();
			this.buttonApply = new System.Windows.Forms.Button();
			this.buttonClose = new System.Windows.Forms.Button();
			this.checkBoxEnabled = new System.Windows.Forms.CheckBox();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(4, 8);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(100, 16);
			this.label1.TabIndex = 0;
			this.label1.Text = "Hostname :";
			// 
			// textBoxHostname
			// 
			this.textBoxHostname.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.textBoxHostname.Location = new System.Drawing.Point(108, 4);
			this.textBoxHostname.Name = "textBoxHostname";
			this.textBoxHostname.Size = new System.Drawing.Size(304, 21);
			this.textBoxHostname.TabIndex = 1;
			this.textBoxHostname.Text = "textBox1";
			// 
			// buttonApply
			// 
			this.buttonApply.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buttonApply.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.buttonApply.Location = new System.Drawing.Point(336, 28);
			this.buttonApply.Name = "buttonApply";
			this.buttonApply.TabIndex = 2;
			this.buttonApply.Text = "&Apply";
			// 
			// buttonClose
			// 
			this.buttonClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonClose.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.buttonClose.Location = new System.Drawing.Point(256, 28);
			this.buttonClose.Name = "buttonClose";
			this.buttonClose.TabIndex = 2;
			this.buttonClose.Text = "&Close";
			// 
			// checkBoxEnabled
			// 
			this.checkBoxEnabled.Location = new System.Drawing.Point(4, 36);
			this.checkBoxEnabled.Name = "checkBoxEnabled";
			this.checkBoxEnabled.Size = new System.Drawing.Size(120, 16);
			this.checkBoxEnabled.TabIndex = 3;
			this.checkBoxEnabled.Text = "Checking Enabled";
			// 
			// HostConfigurationForm
			// 
			this.AcceptButton = this.buttonApply;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.buttonClose;
			this.ClientSize = new System.Drawing.Size(416, 55);
			this.Controls.Add(this.checkBoxEnabled);
			this.Controls.Add(this.buttonApply);
			this.Controls.Add(this.textBoxHostname);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.buttonClose);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "HostConfigurationForm";
			this.Text = "Host Checker Configuration";
			this.ResumeLayout(false);

		}
		#endregion
	}
}
