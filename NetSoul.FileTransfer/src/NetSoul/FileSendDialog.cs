/*
 * Lets the user pick a file, then sends it to one contact on a background thread while showing the
 * progress. The Send button checks that the file exists, disables itself and starts SendFile.
 * SendFile calls FileTransfer.InitSender on that thread and then posts a final status. The
 * transfer's packet callback stores its figures in the two volatile fields and reaches the form
 * through BeginInvoke to UpdateProgress. SendDone, posted the same way, writes the status and
 * enables Send again.
 */
namespace NetSoul
{
	using System;
	using System.Drawing;
	using System.IO;
	using System.Threading;
	using System.Windows.Forms;
	using Selrotia.NetSoul.Core;

	/// <summary>
	/// Picks a file and sends it to a contact, showing the progress.
	/// </summary>
	public class FileSendDialog : Form
	{
		private INetsoulCore	_nsClient;
		private IUser			_user;
		private string			_fileName;
		/// <summary>
		/// Written by the sending thread and read on the UI thread; volatile so each read sees the
		/// latest write.
		/// </summary>
		private volatile int	_position;
		private volatile int	_total;
		/// <summary>
		/// Lets SendFile post the final status string to SendDone through BeginInvoke.
		/// </summary>
		private delegate void	SendDoneHandler(string Status);
		private Label			labelFile;
		private TextBox			textBoxFile;
		private Button			buttonBrowse;
		private ProgressBar		progressBar;
		private Label			labelProgress;
		private Button			buttonSend;
		private Button			buttonClose;

		public FileSendDialog(INetsoulCore nsClient, IUser user)
		{
			InitializeComponent();
			_nsClient = nsClient;
			_user = user;
			this.Text = String.Format("Send a file to {0}", user.Login);
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.labelFile = new Label();
			this.textBoxFile = new TextBox();
			this.buttonBrowse = new Button();
			this.progressBar = new ProgressBar();
			this.labelProgress = new Label();
			this.buttonSend = new Button();
			this.buttonClose = new Button();
			this.SuspendLayout();
			// 
			// labelFile
			// 
			this.labelFile.Location = new Point(8, 11);
			this.labelFile.Name = "labelFile";
			this.labelFile.Size = new Size(40, 16);
			this.labelFile.Text = "File :";
			// 
			// textBoxFile
			// 
			this.textBoxFile.Location = new Point(48, 8);
			this.textBoxFile.Name = "textBoxFile";
			this.textBoxFile.Size = new Size(224, 20);
			this.textBoxFile.TabIndex = 0;
			// 
			// buttonBrowse
			// 
			this.buttonBrowse.Location = new Point(276, 7);
			this.buttonBrowse.Name = "buttonBrowse";
			this.buttonBrowse.Size = new Size(28, 22);
			this.buttonBrowse.TabIndex = 1;
			this.buttonBrowse.Text = "...";
			this.buttonBrowse.Click += new EventHandler(this.buttonBrowse_Click);
			// 
			// progressBar
			// 
			this.progressBar.Location = new Point(8, 36);
			this.progressBar.Name = "progressBar";
			this.progressBar.Size = new Size(296, 20);
			// 
			// labelProgress
			// 
			this.labelProgress.Location = new Point(8, 64);
			this.labelProgress.Name = "labelProgress";
			this.labelProgress.Size = new Size(136, 20);
			// 
			// buttonSend
			// 
			this.buttonSend.Location = new Point(148, 62);
			this.buttonSend.Name = "buttonSend";
			this.buttonSend.TabIndex = 2;
			this.buttonSend.Text = "&Send";
			this.buttonSend.Click += new EventHandler(this.buttonSend_Click);
			// 
			// buttonClose
			// 
			this.buttonClose.Location = new Point(228, 62);
			this.buttonClose.Name = "buttonClose";
			this.buttonClose.TabIndex = 3;
			this.buttonClose.Text = "&Close";
			this.buttonClose.Click += new EventHandler(this.buttonClose_Click);
			// 
			// FileSendDialog
			// 
			this.AcceptButton = this.buttonSend;
			this.CancelButton = this.buttonClose;
			this.ClientSize = new Size(312, 92);
			this.Controls.Add(this.labelFile);
			this.Controls.Add(this.textBoxFile);
			this.Controls.Add(this.buttonBrowse);
			this.Controls.Add(this.progressBar);
			this.Controls.Add(this.labelProgress);
			this.Controls.Add(this.buttonSend);
			this.Controls.Add(this.buttonClose);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FileSendDialog";
			this.StartPosition = FormStartPosition.CenterScreen;
			this.ResumeLayout(false);
		}
		#endregion

		private void buttonBrowse_Click(object sender, EventArgs e)
		{
			using (OpenFileDialog dialog = new OpenFileDialog())
			{
				if (dialog.ShowDialog(this) == DialogResult.OK)
					textBoxFile.Text = dialog.FileName;
			}
		}

		private void buttonClose_Click(object sender, EventArgs e)
		{
			Close();
		}

		private void buttonSend_Click(object sender, EventArgs e)
		{
			// Only existence is checked, so an empty or mistyped path stops here before any thread
			// starts.
			if (!File.Exists(textBoxFile.Text))
			{
				MessageBox.Show(this, "Pick a file to send.", "File", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return;
			}
			_fileName = textBoxFile.Text;
			// Stays disabled until SendDone, so a second transfer cannot start from this dialog
			// while one runs.
			buttonSend.Enabled = false;
			progressBar.Value = 0;
			labelProgress.Text = "Waiting for an answer...";
			// The transfer waits for the contact's answer: it runs on its own thread.
			Thread thread = new Thread(new ThreadStart(SendFile));
			thread.IsBackground = true;
			thread.Start();
		}

		private void SendFile()
		{
			FileTransfer transfer = new FileTransfer();
			transfer.m_OnPacketReceived += new FileTransfer.OnPacketReceived(OnPacketSent);
			int result = transfer.InitSender(_nsClient.Configuration.Login, _fileName, _user.Address.ToString());
			// InitSender returning 0 gives Refused. Otherwise the result is Sent only if
			// transfer.Result is 1 and the last reported position reached the total; 500 of 1000
			// bytes with Result 1 gives Failed.
			string status = result == 0 ? "Refused." : (transfer.Result == 1 && _position >= _total ? "Sent." : "Failed.");
			try
			{
				// BeginInvoke throws InvalidOperationException when the form has no handle, for
				// instance once it is closed. The status is then dropped.
				BeginInvoke(new SendDoneHandler(SendDone), new object[] { status });
			}
			catch (InvalidOperationException)
			{
				// The dialog was closed meanwhile.
			}
		}

		private bool OnPacketSent(int Position, int Total)
		{
			_position = Position;
			_total = Total;
			try
			{
				BeginInvoke(new EventHandler(UpdateProgress), new object[] { this, EventArgs.Empty });
			}
			catch (InvalidOperationException)
			{
			}
			// Returns true whether or not the form could be updated.
			return true;
		}

		private void UpdateProgress(object sender, EventArgs e)
		{
			progressBar.Maximum = Math.Max(_total, 1);
			progressBar.Value = Math.Min(_position, progressBar.Maximum);
			labelProgress.Text = String.Format("{0} / {1} bytes", _position, _total);
		}

		private void SendDone(string Status)
		{
			// Brings the bar to the last figures before the status text replaces the byte count in
			// the label.
			UpdateProgress(this, EventArgs.Empty);
			labelProgress.Text = Status;
			buttonSend.Enabled = true;
		}
	}
}
