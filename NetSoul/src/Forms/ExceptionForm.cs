/*
 * Shows an exception in a read-only box and, when Send is pressed, submits its text with the
 * user's name, e-mail and description to the support web service, writing the outcome in
 * labelStatus.
 */
using System;
using System.Reflection;
using System.Windows.Forms;

using log4net;

namespace NetSoul.Forms
{
	/// <summary>
	/// Shows an exception that reached EntryPoint (message and stack trace, inner exceptions
	/// too) and sends it as a bug report, with the name, e-mail address and description the
	/// user adds, to the user support service.
	/// </summary>
	public class ExceptionForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// Logger named after this class; here it records only a failed send.
		/// </summary>
		private static readonly ILog log = LogManager.GetLogger(MethodInfo.GetCurrentMethod().DeclaringType);

		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox textBoxException;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.TextBox textBoxName;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.TextBox textBoxEmail;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.TextBox textBoxDescription;
		private System.Windows.Forms.Label labelStatus;
		private System.Windows.Forms.Button buttonSend;
		private System.Windows.Forms.Button buttonClose;

		private Exception _exception;

		public ExceptionForm(Exception exception)
		{
			InitializeComponent();
			_exception = exception;
			// ToString gives the type, message and stack trace of the exception and of each inner one.
			textBoxException.Text = exception.ToString();
		}

		#region Windows Form Designer generated code

		private void InitializeComponent()
		{
			this.label1 = new System.Windows.Forms.Label();
			this.textBoxException = new System.Windows.Forms.TextBox();
			this.label2 = new System.Windows.Forms.Label();
			this.textBoxName = new System.Windows.Forms.TextBox();
			this.label3 = new System.Windows.Forms.Label();
			this.textBoxEmail = new System.Windows.Forms.TextBox();
			this.label4 = new System.Windows.Forms.Label();
			this.textBoxDescription = new System.Windows.Forms.TextBox();
			this.labelStatus = new System.Windows.Forms.Label();
			this.buttonSend = new System.Windows.Forms.Button();
			this.buttonClose = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(8, 8);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(464, 16);
			this.label1.Text = ".netSoul has met an error. You can send this report to help correct it.";
			// 
			// textBoxException
			// 
			this.textBoxException.Location = new System.Drawing.Point(8, 28);
			this.textBoxException.Multiline = true;
			this.textBoxException.Name = "textBoxException";
			this.textBoxException.ReadOnly = true;
			this.textBoxException.ScrollBars = System.Windows.Forms.ScrollBars.Both;
			this.textBoxException.Size = new System.Drawing.Size(464, 140);
			this.textBoxException.TabIndex = 6;
			this.textBoxException.WordWrap = false;
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(8, 180);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(88, 16);
			this.label2.Text = "Name :";
			// 
			// textBoxName
			// 
			this.textBoxName.Location = new System.Drawing.Point(100, 176);
			this.textBoxName.Name = "textBoxName";
			this.textBoxName.Size = new System.Drawing.Size(372, 20);
			this.textBoxName.TabIndex = 0;
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(8, 206);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(88, 16);
			this.label3.Text = "E-mail :";
			// 
			// textBoxEmail
			// 
			this.textBoxEmail.Location = new System.Drawing.Point(100, 202);
			this.textBoxEmail.Name = "textBoxEmail";
			this.textBoxEmail.Size = new System.Drawing.Size(372, 20);
			this.textBoxEmail.TabIndex = 1;
			// 
			// label4
			// 
			this.label4.Location = new System.Drawing.Point(8, 230);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(464, 16);
			this.label4.Text = "What were you doing when the error came up ?";
			// 
			// textBoxDescription
			// 
			this.textBoxDescription.Location = new System.Drawing.Point(8, 248);
			this.textBoxDescription.Multiline = true;
			this.textBoxDescription.Name = "textBoxDescription";
			this.textBoxDescription.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.textBoxDescription.Size = new System.Drawing.Size(464, 80);
			this.textBoxDescription.TabIndex = 2;
			// 
			// labelStatus
			// 
			this.labelStatus.Location = new System.Drawing.Point(8, 340);
			this.labelStatus.Name = "labelStatus";
			this.labelStatus.Size = new System.Drawing.Size(300, 16);
			// 
			// buttonSend
			// 
			this.buttonSend.Location = new System.Drawing.Point(316, 336);
			this.buttonSend.Name = "buttonSend";
			this.buttonSend.TabIndex = 3;
			this.buttonSend.Text = "&Send";
			this.buttonSend.Click += new System.EventHandler(this.buttonSend_Click);
			// 
			// buttonClose
			// 
			this.buttonClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonClose.Location = new System.Drawing.Point(396, 336);
			this.buttonClose.Name = "buttonClose";
			this.buttonClose.TabIndex = 4;
			this.buttonClose.Text = "&Close";
			// 
			// ExceptionForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.buttonClose;
			this.ClientSize = new System.Drawing.Size(480, 368);
			this.Controls.Add(this.buttonClose);
			this.Controls.Add(this.buttonSend);
			this.Controls.Add(this.labelStatus);
			this.Controls.Add(this.textBoxDescription);
			this.Controls.Add(this.label4);
			this.Controls.Add(this.textBoxEmail);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.textBoxName);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.textBoxException);
			this.Controls.Add(this.label1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ExceptionForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Error - .netSoul";
			this.ResumeLayout(false);
		}

		#endregion

		/// <summary>
		/// Sends the report; the subject is the exception's type and message.
		/// </summary>
		private void buttonSend_Click(object sender, EventArgs e)
		{
			// The wait cursor stays up during the call, and the finally block restores it whether
			// the call succeeds or throws.
			Cursor = Cursors.WaitCursor;
			try
			{
				NetSoul.UserSupportService.UserSupportService service = new NetSoul.UserSupportService.UserSupportService();
				service.SubmitReport(textBoxName.Text, textBoxEmail.Text,
					_exception.GetType().FullName + ": " + _exception.Message,
					textBoxDescription.Text, _exception.ToString());
				labelStatus.Text = "The report has been sent. Thank you.";
				// Disabled after a success so the same report is not sent twice; after a failure
				// it stays enabled for another try.
				buttonSend.Enabled = false;
			}
			catch (Exception ex)
			{
				// Every exception from the service is caught, logged and shown as a status line
				// instead of propagating.
				log.Error(ex.ToString());
				labelStatus.Text = "The report could not be sent.";
			}
			finally
			{
				Cursor = Cursors.Default;
			}
		}
	}
}
