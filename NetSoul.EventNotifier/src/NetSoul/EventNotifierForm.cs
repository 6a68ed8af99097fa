/*
 * Turns the core's NewMail and MessageReceived events into small topmost notices in the
 * lower-right corner of the primary screen's working area, each closing itself after five seconds.
 * The constructor subscribes to both events. Each handler casts its event arguments to its own
 * interface and passes a title, text and event kind to Notify. Notify posts ShowNotice to the main
 * window's thread with BeginInvoke. ShowNotice checks the matching check box, builds the notice
 * form and its timer, and places the notice above any notices still open, as counted by _notices.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Selrotia.NetSoul.Core;

namespace NetSoul
{
    /// <summary>
    /// Shows a notice near the corner of the screen for new mail and for messages received.
    /// Shown with ShowDialog, it is the notifier's settings: which events give a notice.
    /// </summary>
    public class EventNotifier : Form
    {
        private INetsoulApplication _nsApp;
        private CheckBox checkBoxMail;
        private CheckBox checkBoxMessage;
        private Button buttonClose;
        /// <summary>
        /// Count of notices open now. ShowNotice raises it and each notice's timer lowers it, both
        /// on the UI thread, and its value sets how high the next notice is placed.
        /// </summary>
        private int _notices = 0;

        public EventNotifier(INetsoulApplication nsApp)
        {
            InitializeComponent();

            _nsApp = nsApp;
            // Both handlers cast their EventArgs to a specific interface, so the core must raise
            // these events with arguments of those types or the cast throws.
            _nsApp.Core.NewMail += new EventHandler(OnNewMail);
            _nsApp.Core.MessageReceived += new EventHandler(OnMessageReceived);
        }

        #region Windows Form Designer generated code
        private void InitializeComponent()
        {
            this.checkBoxMail = new CheckBox();
            this.checkBoxMessage = new CheckBox();
            this.buttonClose = new Button();
            this.SuspendLayout();
            // 
            // checkBoxMail
            // 
            this.checkBoxMail.Checked = true;
            this.checkBoxMail.Location = new Point(8, 8);
            this.checkBoxMail.Name = "checkBoxMail";
            this.checkBoxMail.Size = new Size(200, 20);
            this.checkBoxMail.TabIndex = 0;
            this.checkBoxMail.Text = "Notify new mail";
            // 
            // checkBoxMessage
            // 
            this.checkBoxMessage.Checked = true;
            this.checkBoxMessage.Location = new Point(8, 32);
            this.checkBoxMessage.Name = "checkBoxMessage";
            this.checkBoxMessage.Size = new Size(200, 20);
            this.checkBoxMessage.TabIndex = 1;
            this.checkBoxMessage.Text = "Notify messages received";
            // 
            // buttonClose
            // 
            this.buttonClose.DialogResult = DialogResult.OK;
            this.buttonClose.Location = new Point(136, 60);
            this.buttonClose.Name = "buttonClose";
            this.buttonClose.TabIndex = 2;
            this.buttonClose.Text = "&Close";
            // 
            // EventNotifier
            // 
            this.AcceptButton = this.buttonClose;
            this.CancelButton = this.buttonClose;
            this.ClientSize = new Size(216, 90);
            this.Controls.Add(this.checkBoxMail);
            this.Controls.Add(this.checkBoxMessage);
            this.Controls.Add(this.buttonClose);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "EventNotifier";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Event Notifier";
            this.ResumeLayout(false);
        }
        #endregion

        private void OnNewMail(object sender, EventArgs e)
        {
            INewMailEventArgs mail = (INewMailEventArgs)e;
            Notify("New mail", mail.Sender, mail.Subject, EventType.Mail);
        }

        private void OnMessageReceived(object sender, EventArgs e)
        {
            IMessageReceivedEventArgs message = (IMessageReceivedEventArgs)e;
            // A message has no subject, and the empty string makes ShowNotice show the message
            // text alone.
            Notify("Message from " + message.User.Login, message.Message, string.Empty, EventType.OnlineMessage);
        }

        /// <summary>
        /// The core raises its events on its own thread: the notice is shown on the main window's.
        /// </summary>
        private void Notify(String Title, String Message, String Subject, EventType Type)
        {
            Control ui = _nsApp.UserInterface.Control;
            // BeginInvoke needs a window handle, so an event that arrives before the main window
            // has one gives no notice at all.
            if (ui.IsHandleCreated)
            {
                ui.BeginInvoke(new ShowEvent(ShowNotice), new object[] { Title, Message, Subject, Type });
            }
        }

        private void ShowNotice(String Title, String Message, String Subject, EventType Type)
        {
            // The event's kind picks the check box: Mail uses checkBoxMail, and every other type
            // uses checkBoxMessage.
            if (!(Type == EventType.Mail ? checkBoxMail.Checked : checkBoxMessage.Checked))
                return;

            Form notice = new Form();
            Label text = new Label();
            Timer timer = new Timer();
            text.Dock = DockStyle.Fill;
            text.Padding = new Padding(6);
            // For mail, the sender goes on the first line and the subject on the second; Message
            // "A" with Subject "B" gives "A\nB".
            text.Text = Subject.Length == 0 ? Message : Message + "\n" + Subject;
            notice.Controls.Add(text);
            notice.Text = Title;
            notice.FormBorderStyle = FormBorderStyle.FixedToolWindow;
            notice.ShowInTaskbar = false;
            notice.TopMost = true;
            notice.StartPosition = FormStartPosition.Manual;
            notice.Size = new Size(260, 100);
            // With a working area whose right edge is 1280 and bottom is 1000, the first notice
            // goes at (1012, 892) and the second at (1012, 784), each one 108 pixels higher.
            Rectangle area = Screen.PrimaryScreen.WorkingArea;
            // Notices shown together are stacked upwards from the corner.
            notice.Location = new Point(area.Right - notice.Width - 8, area.Bottom - (notice.Height + 8) * ++_notices);
            // The notice closes itself after five seconds; Dispose, as Close is not heard while a
            // dialog is open.
            timer.Interval = 5000;
            // The tick disposes both the timer and the form, so each notice fires once. Lowering
            // _notices lets the next notice take a lower slot, while notices still open keep their
            // own.
            timer.Tick += delegate { timer.Dispose(); notice.Dispose(); _notices--; };
            timer.Start();
            notice.Show();
        }
    }
}
