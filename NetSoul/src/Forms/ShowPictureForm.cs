/*
 * Shows one contact's details and picture. If Login is set before the window exists, the work
 * waits for Load; once the form is shown, each set calls ShowContact at once. ShowContact writes
 * the contact list's data into the text box under the list's lock. It then replaces any running
 * PictureDownloader with a new one, whose two events are posted to LoadPicture or NoPicture on the
 * form's thread. StopPicture detaches and stops the current downloader, both before a new request
 * and on disposal.
 */
using System;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;

using Selrotia.NetSoul.Core;

namespace NetSoul.Forms
{
	/// <summary>
	/// Shows a contact's information from the contact list and the picture PictureDownloader
	/// fetches for it, or says there is none.
	/// </summary>
	public class ShowPictureForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.PictureBox pictureBox1;
		private System.Windows.Forms.Label labelPicture;
		private System.Windows.Forms.TextBox textBoxInfo;
		private System.Windows.Forms.Button buttonClose;

		private NetSoulClient		_nsClient;
		private string				_login;
		private PictureDownloader	_picture;
		/// <summary>
		/// Per-user application data folder, computed once per process. LoadPicture reads the
		/// contact's jpg from its Pictures subfolder.
		/// </summary>
		private static string		_userPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\dotnetSoul\\";

		public ShowPictureForm(NetSoulClient nsClient)
		{
			InitializeComponent();
			_nsClient = nsClient;
		}

		/// <summary>
		/// The contact shown; setting it on a shown form shows the new contact.
		/// </summary>
		public string Login
		{
			get { return _login; }
			set
			{
				_login = value;
				if (IsHandleCreated)
					ShowContact();
			}
		}

		/// <summary>
		/// Detaches and stops any running downloader whether or not disposing is true.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			StopPicture();
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		private void InitializeComponent()
		{
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.labelPicture = new System.Windows.Forms.Label();
			this.textBoxInfo = new System.Windows.Forms.TextBox();
			this.buttonClose = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// pictureBox1
			// 
			this.pictureBox1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.pictureBox1.Location = new System.Drawing.Point(8, 8);
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.Size = new System.Drawing.Size(120, 150);
			this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.pictureBox1.TabStop = false;
			// 
			// labelPicture
			// 
			this.labelPicture.Location = new System.Drawing.Point(8, 162);
			this.labelPicture.Name = "labelPicture";
			this.labelPicture.Size = new System.Drawing.Size(120, 32);
			// 
			// textBoxInfo
			// 
			this.textBoxInfo.Location = new System.Drawing.Point(136, 8);
			this.textBoxInfo.Multiline = true;
			this.textBoxInfo.Name = "textBoxInfo";
			this.textBoxInfo.ReadOnly = true;
			this.textBoxInfo.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.textBoxInfo.Size = new System.Drawing.Size(288, 186);
			this.textBoxInfo.TabIndex = 1;
			// 
			// buttonClose
			// 
			this.buttonClose.Location = new System.Drawing.Point(348, 200);
			this.buttonClose.Name = "buttonClose";
			this.buttonClose.TabIndex = 0;
			this.buttonClose.Text = "&Close";
			this.buttonClose.Click += new System.EventHandler(this.buttonClose_Click);
			// 
			// ShowPictureForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.buttonClose;
			this.ClientSize = new System.Drawing.Size(432, 230);
			this.Controls.Add(this.buttonClose);
			this.Controls.Add(this.textBoxInfo);
			this.Controls.Add(this.labelPicture);
			this.Controls.Add(this.pictureBox1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ShowPictureForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Contact Information - .netSoul";
			this.Load += new System.EventHandler(this.ShowPictureForm_Load);
			this.ResumeLayout(false);
		}

		#endregion

		private void ShowPictureForm_Load(object sender, EventArgs e)
		{
			if (_login != null)
				ShowContact();
		}

		private void buttonClose_Click(object sender, EventArgs e)
		{
			Close();
		}

		/// <summary>
		/// Writes what the contact list knows of the contact and asks for its picture.
		/// </summary>
		private void ShowContact()
		{
			// The caption uses the contact list's display name for the login, and the text box
			// below lists the raw login.
			Text = _nsClient.UserList.GetPrettyNameFromLogin(_login) + " - Contact Information - .netSoul";

			StringBuilder info = new StringBuilder();
			info.AppendFormat("Login : {0}\r\n", _login);
			lock (_nsClient.UserList.SyncRoot)
			{
				UserContainer container = _nsClient.UserList.GetContainerFromLogin(_login);
				if (container == null)
					info.Append("Not in the contact list.\r\n");
				else
				{
					info.AppendFormat("Alias : {0}\r\nGroup : {1}\r\n", container.Alias, container.Group);
					// A container with no users is offline. One with several users gets one block
					// per user, each with host, address, state and client.
					if (container.Count == 0)
						info.Append("Offline.\r\n");
					foreach (User user in container)
					{
						info.AppendFormat("\r\nLocation : {0}\r\nAddress : {1}\r\nState : {2}\r\nClient : {3}\r\n",
							user.Host, user.Address, user.State, user.Client);
					}
				}
			}
			textBoxInfo.Text = info.ToString();

			// The earlier downloader is detached before a new one is made, so its later events no
			// longer reach this form.
			StopPicture();
			pictureBox1.Image = null;
			labelPicture.Text = "Loading the picture...";
			_picture = new PictureDownloader();
			_picture.PictureAvailable += new EventHandler(OnPictureAvailable);
			_picture.PictureUnavailable += new EventHandler(OnPictureUnavailable);
			_picture.Get(0, _login);
		}

		private void StopPicture()
		{
			if (_picture == null)
				return;
			// Removal works with a new delegate because delegates compare equal by target and
			// method.
			_picture.PictureAvailable -= new EventHandler(OnPictureAvailable);
			_picture.PictureUnavailable -= new EventHandler(OnPictureUnavailable);
			_picture.Stop();
			_picture = null;
		}

		// The downloader answers on a pool thread: the form's own thread shows the answer.
		private void OnPictureAvailable(object sender, EventArgs args)
		{
			// Without a handle BeginInvoke cannot post, so an answer arriving then is ignored.
			if (IsHandleCreated)
				BeginInvoke(new DelegatePictureOK(LoadPicture));
		}

		private void OnPictureUnavailable(object sender, EventArgs args)
		{
			if (IsHandleCreated)
				BeginInvoke(new DelegatePictureOK(NoPicture));
		}

		private void LoadPicture()
		{
			try
			{
				// The decoded image is copied into a new Bitmap so that both the stream and the
				// first bitmap can be disposed, which leaves the file unlocked.
				using (FileStream fs = File.OpenRead(String.Format(_userPath + "/Pictures/{0}.jpg", _login)))
				using (Bitmap image = new Bitmap(fs))
					pictureBox1.Image = new Bitmap(image);
				labelPicture.Text = "";
			}
			catch (Exception)
			{
				// A missing or unreadable file is shown the same way as no picture.
				NoPicture();
			}
		}

		private void NoPicture()
		{
			labelPicture.Text = "No picture is available for " + _login + ".";
		}
	}
}
