namespace NetSoul
{
	using System;
	using System.Drawing;
	using System.Windows.Forms;

	/// <summary>
	/// Shows the progress of a file being received.
	/// </summary>
	public class FileReceiveDialog : Form
	{
		private ProgressBar	progressBar;
		private Label		labelProgress;
		private Button		buttonClose;
		private volatile int	_position;
		private volatile int	_total;

		public FileReceiveDialog()
		{
			InitializeComponent();
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.progressBar = new ProgressBar();
			this.labelProgress = new Label();
			this.buttonClose = new Button();
			this.SuspendLayout();
			// 
			// progressBar
			// 
			this.progressBar.Location = new Point(8, 8);
			this.progressBar.Name = "progressBar";
			this.progressBar.Size = new Size(296, 20);
			// 
			// labelProgress
			// 
			this.labelProgress.Location = new Point(8, 36);
			this.labelProgress.Name = "labelProgress";
			this.labelProgress.Size = new Size(210, 20);
			this.labelProgress.Text = "Receiving...";
			// 
			// buttonClose
			// 
			this.buttonClose.DialogResult = DialogResult.OK;
			this.buttonClose.Location = new Point(228, 34);
			this.buttonClose.Name = "buttonClose";
			this.buttonClose.TabIndex = 0;
			this.buttonClose.Text = "&Close";
			// 
			// FileReceiveDialog
			// 
			this.AcceptButton = this.buttonClose;
			this.ClientSize = new Size(312, 64);
			this.Controls.Add(this.progressBar);
			this.Controls.Add(this.labelProgress);
			this.Controls.Add(this.buttonClose);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FileReceiveDialog";
			this.StartPosition = FormStartPosition.CenterScreen;
			this.Text = "Receiving a file";
			this.Load += new EventHandler(this.UpdateProgress);
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// Called on the receiving thread for each packet. The figures are kept, so packets that
		/// come before the dialog has a window still show once it has one.
		/// </summary>
		public bool OnPacketReceived(int Position, int Total)
		{
			_position = Position;
			_total = Total;
			try
			{
				if (IsHandleCreated)
					BeginInvoke(new EventHandler(UpdateProgress), new object[] { this, EventArgs.Empty });
			}
			catch (InvalidOperationException)
			{
				// Closed meanwhile: the file is still received.
			}
			return true;
		}

		private void UpdateProgress(object sender, EventArgs e)
		{
			int position = _position;
			int total = _total;
			progressBar.Maximum = Math.Max(total, 1);
			progressBar.Value = Math.Min(position, progressBar.Maximum);
			labelProgress.Text = position >= total && total > 0 ? String.Format("Done: {0} bytes.", total) : String.Format("{0} / {1} bytes", position, total);
		}
	}
}
