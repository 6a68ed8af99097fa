namespace NetSoul
{
	using System;
	using System.Drawing;
	using System.Windows.Forms;
	using Selrotia.NetSoul.Core;

	/// <summary>
	/// Receives the files sent to this machine for as long as the plugin lives.
	/// Its Hide button only hides it: Close stops the receiver.
	/// </summary>
	public class FileTransferForm : Form
	{
		private FileTransfer	_receiver;
		private Label			labelInfo;
		private Button			buttonHide;

		public FileTransferForm(INetsoulCore nsClient)
		{
			InitializeComponent();
			_receiver = new FileTransfer();
			if (!_receiver.InitReceiver())
			{
				labelInfo.Text = "Files cannot be received: port 4243 could not be opened.";
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				_receiver.DestroyDaemon();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.labelInfo = new Label();
			this.buttonHide = new Button();
			this.SuspendLayout();
			// 
			// labelInfo
			// 
			this.labelInfo.Location = new Point(8, 8);
			this.labelInfo.Name = "labelInfo";
			this.labelInfo.Size = new Size(296, 44);
			this.labelInfo.Text = "Files sent to you (port 4243) are asked about, then saved in your \"Received files\" folder.";
			// 
			// buttonHide
			// 
			this.buttonHide.Location = new Point(228, 56);
			this.buttonHide.Name = "buttonHide";
			this.buttonHide.TabIndex = 0;
			this.buttonHide.Text = "&Hide";
			this.buttonHide.Click += new EventHandler(this.buttonHide_Click);
			// 
			// FileTransferForm
			// 
			this.AcceptButton = this.buttonHide;
			this.ClientSize = new Size(312, 86);
			this.Controls.Add(this.labelInfo);
			this.Controls.Add(this.buttonHide);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.Name = "FileTransferForm";
			this.StartPosition = FormStartPosition.CenterScreen;
			this.Text = "File Transfer";
			// Set after Text: Mono keeps the client size only while the caption stays.
			this.ControlBox = false;
			this.ResumeLayout(false);
		}
		#endregion

		private void buttonHide_Click(object sender, EventArgs e)
		{
			Hide();
		}
	}
}
