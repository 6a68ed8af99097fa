/*
 * Shows one conversation as HTML in an HtmlZoneControl and sends what the user types through a
 * NetSoulClient, either to a single contact or, when a ChatRoom is passed, to a room. The
 * constructor picks the mode: room mode shows the member list and listens to room events, while
 * contact mode listens to the client's contact events, both through SyncProxy wrappers. Sent and
 * received lines both go through AppendMessage. It escapes and decorates them with
 * CreateHtmlImagedString and, for a contact, appends plain text to a per-login log under the
 * application data folder. In contact mode, loading starts the picture download and replays the
 * log tail; closing stops the download or leaves the room.
 */
#region

using System;
using System.Collections;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Reflection;
using System.Resources;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using System.Windows.Forms;
using System.Xml;
using Selrotia.NetSoul.Core;
using Selrotia.NetSoul.UI;
using Selrotia.NetSoul.UI.IconConverter;
using log4net;
using Microsoft.Win32;
using NetSoul.Extensions;
using NetSoul.Forms.Controls;
using TD.SandBar;

#endregion

namespace NetSoul.Forms
{
    public class ChatWindow : Form
    {
        #region Private Members.

        /// <summary>
        /// Logger resolved from the declaring type of the running initializer, which is ChatWindow,
        /// so entries carry this class name.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(MethodInfo.GetCurrentMethod().DeclaringType);

        private Timer             timer1;
        /// <summary>
        /// Public so the owner can attach a sound player; OnSendMessage checks it for null and also
        /// honours DisableSounds before playing the outgoing sound.
        /// </summary>
        public    SoundHandler    m_SoundHandler;
        private   NetSoulClient   _nsClient;
        private   GuiConfiguration _configuration;
        /// <summary>
        /// The contact of a one-to-one window. AppendMessage, UpdateStatusIcon, the Load handler
        /// and textBox1_TextChanged test it for null, while the contact event handlers use it
        /// directly because they are only attached in contact mode.
        /// </summary>
        private   User            _user;
        /// <summary>
        /// Null for a contact conversation, set for a group one; the constructor, the Closing
        /// handler and OnSendMessage all branch on it.
        /// </summary>
        private   ChatRoom        _chatRoom;
        /// <summary>
        /// Created in Init and stopped when a contact window closes.
        /// </summary>
        private   PictureDownloader _picture;
        private   ImageList imageList2;
        private   PictureBox pictureBox1;
        private   ListView membersList;
        private   HtmlZoneControl htmlView;
        /// <summary>
        /// Sent with every contact message in OnSendMessage; OnEncryptionOK sets it and
        /// OnEncryptionCancelled clears it.
        /// </summary>
        private   bool _encryptionEnabled = false;
        private   StatusBarPanel statusBarMessage;
        private   StatusBarPanel statusBarStatus;
        private   TextBox textBox1;
        /// <summary>
        /// Text length seen at the previous TextChanged, so typing notices fire only when the box
        /// goes from empty to non-empty or back.
        /// </summary>
        private   int _lastTextSize = 0;
        /// <summary>
        /// Messages this window has sent, oldest first, for Ctrl+Up and Ctrl+Down recall.
        /// </summary>
        private   ArrayList _sendHistory = new ArrayList();
        /// <summary>
        /// Position in _sendHistory shown by the last recall; it equals Count right after a send
        /// and is clamped between 0 and Count - 1 while browsing.
        /// </summary>
        private   int _selectedHistoryIndex = 0;
        public    bool FormActivated = false;
        private   ImageList imageList1;
        private   IContainer components;
        private   StatusBar statusBar2;
        private   SandBarManager sandBarManager1;
        private   ToolBarContainer leftSandBarDock;
        private   ToolBarContainer rightSandBarDock;
        private   ToolBarContainer bottomSandBarDock;
        private   ToolBarContainer topSandBarDock;
        private   TD.SandBar.ToolBar toolBar1;
        private   ButtonItem buttonItemAlwaysOnTop;
        private   ButtonItem buttonItemClearWindow;
        private   ButtonItem buttonItemContactInfos;
        private   ButtonItem buttonItemShowLog;
        private   ButtonItem buttonItemSendMail;
        private   ButtonItem buttonItemCrypt;
        private   ButtonItem buttonItemStopCrypt;
        private   ButtonItem buttonItemAddContact;
        private   ButtonItem buttonItemInviteUsers;

        /// <summary>
        /// Shared by every ChatWindow and built once by the static constructor; its order fixes
        /// both the placeholder numbers and the matching priority in CreateHtmlImagedString.
        /// </summary>
        private static Smiley[]      _smileyList;
        /// <summary>
        /// Kept between clicks so the same info form is reused while it is still open.
        /// </summary>
        private ShowPictureForm      _contactInfoform;
        private static String        _userPath;
        private static Regex         _urlMatching;
        private ButtonItem buttonItemShowPicture;

        #endregion

        /// <summary>
        /// Loads the smiley table once for all windows from the embedded smileys.xml; each "s"
        /// child of a smiley node becomes its own entry sharing that node's file.
        /// </summary>
        static ChatWindow()
        {
            // Static, so every window shares this one Regex instance.
            _urlMatching = new Regex("(?<value>(http|ftp|https):\\/\\/[\\w-_]+(\\.[\\w-_]+)+([\\w\\-\\.,@?^=%&:/~\\+#]*[\\w\\-\\@?^=%&/~\\+#])?)");
            // Root folder for the Logs and Pictures subfolders used by ShowRecentLog,
            // AddToHistory, OnButtonShowLog and LoadPicture.
            _userPath    = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\dotnetSoul\\";

            Stream resourceStream = typeof(ChatWindow).Assembly.GetManifestResourceStream("NetSoul.smileys.xml");

            XmlDocument xdoc = new XmlDocument();
            xdoc.Load(resourceStream);

            ArrayList smileyList = new ArrayList();

            foreach (XmlNode nodeSmiley in xdoc.SelectNodes("//smileys/smiley"))
            {
                // Every smiley node needs a file attribute. Without it the indexer yields null,
                // the Value read throws, and the exception surfaces as a type initialization
                // failure of ChatWindow.
                String file = nodeSmiley.Attributes["file"].Value;
                foreach (XmlNode nodeSmileyString in nodeSmiley.SelectNodes("s"))
                {
                    // One entry per spelling, so a node with three "s" children gives three Smiley
                    // objects pointing at the same file.
                    smileyList.Add(new Smiley(nodeSmileyString.InnerText, file));
                }
            }
            // Array order follows document order, which decides matching priority in
            // CreateHtmlImagedString.
            _smileyList = smileyList.ToArray(typeof(Smiley)) as Smiley[];
        }

        #region Netsoul / Chat Room connection

        /// <summary>
        /// Fields are stored first, then InitializeComponent creates the controls; every button and
        /// list access below needs those controls, so that call must stay ahead of them.
        /// </summary>
        internal ChatWindow(NetSoulClient nsClient, GuiConfiguration config, User user, bool encryptionEnabled, ChatRoom room)
        {
            _configuration = config;
            _nsClient = nsClient;
            _user = user;
            _chatRoom = room;
            _encryptionEnabled = encryptionEnabled;

            InitializeComponent();

            // Both encryption buttons start disabled; OnEncryptionCancelled is the only place
            // shown that turns the encrypt button back on.
            buttonItemCrypt.Enabled     = false;
            buttonItemStopCrypt.Enabled = false;

            // Subscribe to encryption events
            _nsClient.EncryptedConnectionOK += new EventHandler(OnEncryptionOK);
            _nsClient.EncryptionCancelled   += new EventHandler(OnEncryptionCancelled);

            // A non-null room makes this a group window: the contact-specific buttons and the
            // picture are turned off and room events are used instead of contact events.
            if (_chatRoom != null)
            {
                // Room layout: the member list is shown, the invite button is enabled and the chat
                // view is narrowed to leave space for the list.
                SetMemberListStatus(true);
                HidePictureBox();
                Text                        = "Chat room";

                buttonItemContactInfos.Enabled  = false;
                buttonItemCrypt.Enabled         = false;
                buttonItemShowLog.Enabled       = false;
                buttonItemStopCrypt.Enabled     = false;
                buttonItemSendMail.Enabled      = false;
                buttonItemAddContact.Enabled    = false;
                buttonItemShowPicture.Enabled   = false;

                // SyncProxy wraps each handler with this form, so room events are delivered in a
                // way the form's controls can be updated from.
                _chatRoom.UserJoined          += new SyncProxy(this, new SyncEventHandler(OnChatRoomUserJoined));
                _chatRoom.UserLeft            += new SyncProxy(this, new SyncEventHandler(OnChatRoomUserLeft));
                _chatRoom.UserMessage         += new SyncProxy(this, new SyncEventHandler(OnChatRoomUserMessage));
                _chatRoom.UserListChanged     += new SyncProxy(this, new SyncEventHandler(OnChatRoomUserListChanged));
            }
            else
            {
                // Contact layout: the member list and invite button are off and the chat view is
                // widened over the list's area.
                SetMemberListStatus(false);

                // With pictures off the box is hidden now; OnPictureOK repeats this if a download
                // completes anyway.
                if (!_configuration.DisplayPicture)
                    HidePictureBox();

                _nsClient.ContactOffline          += new SyncProxy(this, new SyncEventHandler(OnNetsoulContactOffline));
                _nsClient.ContactOnline           += new SyncProxy(this, new SyncEventHandler(OnNetsoulContactOnline));
                _nsClient.ContactStateChanged     += new SyncProxy(this, new SyncEventHandler(OnNetsoulContactStateChanged));
                _nsClient.ContactTypingMessage    += new SyncProxy(this, new SyncEventHandler(OnNetsoulContactTypingMessage));
                _nsClient.ContactTypingCancelled  += new SyncProxy(this, new SyncEventHandler(OnNetsoulContactTypingCanceled));
                _nsClient.MessageReceived         += new SyncProxy(this, new SyncEventHandler(OnNetsoulMessageReceived));

                // Sets the status-bar flag from the contact's current state before any state event
                // arrives.
                UpdateStatusIcon();

                // If already in list, no need to add option
                if (_nsClient.UserList.GetContainerFromLogin(_user.Login) != null)
                    buttonItemAddContact.Enabled = false;

                // The same pretty name is put back in the status bar when the contact stops
                // typing.
                String aliasName = _nsClient.UserList.GetPrettyNameFromLogin(_user.Login);
                Text                   = aliasName + " - Conversation - .netSoul";
                statusBarMessage.Text  = aliasName;
            }
        }

        #endregion

        protected override void Dispose(bool disposing)
        {
            // Proxies and the encryption handlers are removed before base disposal so network
            // events stop reaching this form once it is torn down.
            SyncProxy.UnregisterSyncProxies(_nsClient, this);
            // Removing a freshly created delegate works because delegates compare equal by target
            // and method, so these detach the handlers added in the constructor.
            _nsClient.EncryptedConnectionOK -= new EventHandler(OnEncryptionOK);
            _nsClient.EncryptionCancelled   -= new EventHandler(OnEncryptionCancelled);

            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Builds and lays out the controls and wires their events. The designer positions here
        /// (membersList at x 386 and 128 wide, pictureBox1 at x 458 and 56 wide) are what
        /// SetMemberListStatus and HidePictureBox compute widths from. KeyPreview lets the form's
        /// KeyPress see Enter and Ctrl+S before the text box does.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ChatWindow));
            this.textBox1 = new System.Windows.Forms.TextBox();
            this.imageList2 = new System.Windows.Forms.ImageList(this.components);
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.membersList = new System.Windows.Forms.ListView();
            this.statusBarMessage = new System.Windows.Forms.StatusBarPanel();
            this.statusBarStatus = new System.Windows.Forms.StatusBarPanel();
            this.sandBarManager1 = new TD.SandBar.SandBarManager();
            this.bottomSandBarDock = new TD.SandBar.ToolBarContainer();
            this.leftSandBarDock = new TD.SandBar.ToolBarContainer();
            this.rightSandBarDock = new TD.SandBar.ToolBarContainer();
            this.topSandBarDock = new TD.SandBar.ToolBarContainer();
            this.toolBar1 = new TD.SandBar.ToolBar();
            this.buttonItemAlwaysOnTop = new TD.SandBar.ButtonItem();
            this.buttonItemClearWindow = new TD.SandBar.ButtonItem();
            this.buttonItemContactInfos = new TD.SandBar.ButtonItem();
            this.buttonItemShowLog = new TD.SandBar.ButtonItem();
            this.buttonItemSendMail = new TD.SandBar.ButtonItem();
            this.buttonItemCrypt = new TD.SandBar.ButtonItem();
            this.buttonItemStopCrypt = new TD.SandBar.ButtonItem();
            this.buttonItemAddContact = new TD.SandBar.ButtonItem();
            this.buttonItemInviteUsers = new TD.SandBar.ButtonItem();
            this.htmlView = new NetSoul.Forms.Controls.HtmlZoneControl();
            this.statusBar2 = new System.Windows.Forms.StatusBar();
            this.buttonItemShowPicture = new TD.SandBar.ButtonItem();
            ((System.ComponentModel.ISupportInitialize)(this.statusBarMessage)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.statusBarStatus)).BeginInit();
            this.topSandBarDock.SuspendLayout();
            this.SuspendLayout();
            // 
            // textBox1
            // 
            this.textBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.textBox1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.textBox1.Location = new System.Drawing.Point(0, 272);
            this.textBox1.Multiline = true;
            this.textBox1.Name = "textBox1";
            this.textBox1.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.textBox1.Size = new System.Drawing.Size(456, 62);
            this.textBox1.TabIndex = 1;
            this.textBox1.Text = "";
            this.textBox1.TextChanged += new System.EventHandler(this.textBox1_TextChanged);
            this.textBox1.KeyUp += new System.Windows.Forms.KeyEventHandler(this.textBox1_KeyUp);
            // 
            // imageList2
            // 
            this.imageList2.ColorDepth = System.Windows.Forms.ColorDepth.Depth24Bit;
            this.imageList2.ImageSize = new System.Drawing.Size(16, 16);
            this.imageList2.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList2.ImageStream")));
            this.imageList2.TransparentColor = System.Drawing.Color.Magenta;
            // 
            // imageList1
            // 
            this.imageList1.ColorDepth = System.Windows.Forms.ColorDepth.Depth24Bit;
            this.imageList1.ImageSize = new System.Drawing.Size(16, 16);
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Magenta;
            // 
            // timer1
            // 
            this.timer1.Enabled = true;
            this.timer1.Interval = 800;
            // 
            // pictureBox1
            // 
            this.pictureBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.pictureBox1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pictureBox1.Location = new System.Drawing.Point(458, 272);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(56, 60);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pictureBox1.TabIndex = 9;
            this.pictureBox1.TabStop = false;
            // 
            // membersList
            // 
            this.membersList.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
            this.membersList.Location = new System.Drawing.Point(386, 26);
            this.membersList.Name = "membersList";
            this.membersList.Size = new System.Drawing.Size(128, 246);
            this.membersList.TabIndex = 10;
            this.membersList.View = System.Windows.Forms.View.List;
            // 
            // statusBarMessage
            // 
            this.statusBarMessage.AutoSize = StatusBarPanelAutoSize.Spring;
            this.statusBarMessage.Text = "N/A";
            this.statusBarMessage.Width = 473;
            // 
            // statusBarStatus
            // 
            this.statusBarStatus.Width = 25;
            // 
            // sandBarManager1
            // 
            this.sandBarManager1.OwnerForm = this;
            // 
            // bottomSandBarDock
            // 
            this.bottomSandBarDock.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.bottomSandBarDock.Location = new System.Drawing.Point(0, 355);
            this.bottomSandBarDock.Manager = this.sandBarManager1;
            this.bottomSandBarDock.Name = "bottomSandBarDock";
            this.bottomSandBarDock.Size = new System.Drawing.Size(514, 0);
            this.bottomSandBarDock.TabIndex = 19;
            // 
            // leftSandBarDock
            // 
            this.leftSandBarDock.Dock = System.Windows.Forms.DockStyle.Left;
            this.leftSandBarDock.Location = new System.Drawing.Point(0, 26);
            this.leftSandBarDock.Manager = this.sandBarManager1;
            this.leftSandBarDock.Name = "leftSandBarDock";
            this.leftSandBarDock.Size = new System.Drawing.Size(0, 329);
            this.leftSandBarDock.TabIndex = 17;
            // 
            // rightSandBarDock
            // 
            this.rightSandBarDock.Dock = System.Windows.Forms.DockStyle.Right;
            this.rightSandBarDock.Location = new System.Drawing.Point(514, 26);
            this.rightSandBarDock.Manager = this.sandBarManager1;
            this.rightSandBarDock.Name = "rightSandBarDock";
            this.rightSandBarDock.Size = new System.Drawing.Size(0, 329);
            this.rightSandBarDock.TabIndex = 18;
            // 
            // topSandBarDock
            // 
            this.topSandBarDock.Controls.Add(this.toolBar1);
            this.topSandBarDock.Dock = System.Windows.Forms.DockStyle.Top;
            this.topSandBarDock.Location = new System.Drawing.Point(0, 0);
            this.topSandBarDock.Manager = this.sandBarManager1;
            this.topSandBarDock.Name = "topSandBarDock";
            this.topSandBarDock.Size = new System.Drawing.Size(514, 26);
            this.topSandBarDock.TabIndex = 20;
            // 
            // toolBar1
            // 
            this.toolBar1.AddRemoveButtonsVisible = false;
            this.toolBar1.Items.AddRange(new TD.SandBar.ToolbarItemBase[] {
                                                                               this.buttonItemAlwaysOnTop,
                                                                               this.buttonItemClearWindow,
                                                                               this.buttonItemContactInfos,
                                                                               this.buttonItemShowPicture,
                                                                               this.buttonItemShowLog,
                                                                               this.buttonItemSendMail,
                                                                               this.buttonItemCrypt,
                                                                               this.buttonItemStopCrypt,
                                                                               this.buttonItemAddContact,
                                                                               this.buttonItemInviteUsers});
            this.toolBar1.Closable = false;
            this.toolBar1.DockLine = 1;
            this.toolBar1.DrawActionsButton = false;
            this.toolBar1.Guid = new System.Guid("09cdf5cc-e98c-4308-bc8f-8bd7756d51e1");
            this.toolBar1.ImageList = this.imageList2;
            this.toolBar1.Location = new System.Drawing.Point(2, 0);
            this.toolBar1.Movable = false;
            this.toolBar1.Name = "toolBar1";
            this.toolBar1.Size = new System.Drawing.Size(512, 26);
            this.toolBar1.Stretch = true;
            this.toolBar1.TabIndex = 1;
            this.toolBar1.Tearable = false;
            this.toolBar1.Text = "toolBar1";
            this.toolBar1.ButtonClick += new TD.SandBar.ToolBar.ButtonClickEventHandler(this.toolBar1_ButtonClick);
            // 
            // buttonItemAlwaysOnTop
            // 
            this.buttonItemAlwaysOnTop.ImageIndex = 1;
            this.buttonItemAlwaysOnTop.ToolTipText = "Always On Top";
            this.buttonItemAlwaysOnTop.Activate += new System.EventHandler(this.OnButtonAlwaysOnTop);
            // 
            // buttonItemClearWindow
            // 
            this.buttonItemClearWindow.ImageIndex = 2;
            this.buttonItemClearWindow.ToolTipText = "Clear Window";
            this.buttonItemClearWindow.Activate += new System.EventHandler(this.OnButtonClear);
            // 
            // buttonItemContactInfos
            // 
            this.buttonItemContactInfos.BeginGroup = true;
            this.buttonItemContactInfos.ImageIndex = 0;
            this.buttonItemContactInfos.ToolTipText = "Contact Information";
            this.buttonItemContactInfos.Activate += new System.EventHandler(this.OnButtonUserInfoClicked);
            // 
            // buttonItemShowLog
            // 
            this.buttonItemShowLog.ImageIndex = 3;
            this.buttonItemShowLog.ToolTipText = "Show Contact History";
            this.buttonItemShowLog.Activate += new System.EventHandler(this.OnButtonShowLog);
            // 
            // buttonItemSendMail
            // 
            this.buttonItemSendMail.ImageIndex = 8;
            this.buttonItemSendMail.ToolTipText = "Send Mail To Contact";
            this.buttonItemSendMail.Activate += new System.EventHandler(this.OnButtonMailTo);
            // 
            // buttonItemCrypt
            // 
            this.buttonItemCrypt.BeginGroup = true;
            this.buttonItemCrypt.ImageIndex = 5;
            this.buttonItemCrypt.ToolTipText = "Encrypt Messages";
            this.buttonItemCrypt.Activate += new System.EventHandler(this.OnButtonCrypt);
            // 
            // buttonItemStopCrypt
            // 
            this.buttonItemStopCrypt.ImageIndex = 6;
            this.buttonItemStopCrypt.ToolTipText = "Decrypt Messages";
            this.buttonItemStopCrypt.Activate += new System.EventHandler(this.OnButtonStopCrypt);
            // 
            // buttonItemAddContact
            // 
            this.buttonItemAddContact.BeginGroup = true;
            this.buttonItemAddContact.ImageIndex = 7;
            this.buttonItemAddContact.ToolTipText = "Add Contact";
            this.buttonItemAddContact.Activate += new System.EventHandler(this.OnButtonAddToList);
            // 
            // buttonItemInviteUsers
            // 
            this.buttonItemInviteUsers.ImageIndex = 11;
            this.buttonItemInviteUsers.ToolTipText = "Invite Users";
            this.buttonItemInviteUsers.Activate += new System.EventHandler(this.OnButtonInviteUsers);
            // 
            // htmlView
            // 
            this.htmlView.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.htmlView.CSSFile = null;
            this.htmlView.Location = new System.Drawing.Point(0, 26);
            this.htmlView.Name = "htmlView";
            this.htmlView.Size = new System.Drawing.Size(384, 246);
            this.htmlView.TabIndex = 22;
            this.htmlView.Load += new System.EventHandler(this.htmlView_Load);
            // 
            // statusBar2
            // 
            this.statusBar2.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.statusBar2.Location = new System.Drawing.Point(0, 333);
            this.statusBar2.Name = "statusBar2";
            this.statusBar2.Panels.AddRange(new System.Windows.Forms.StatusBarPanel[] {
                                                                                          this.statusBarStatus,
                                                                                          this.statusBarMessage});
            this.statusBar2.ShowPanels = true;
            this.statusBar2.Size = new System.Drawing.Size(514, 22);
            this.statusBar2.TabIndex = 21;
            this.statusBar2.Text = "sdfsdfds";
            // 
            // buttonItemShowPicture
            // 
            this.buttonItemShowPicture.ImageIndex = 9;
            this.buttonItemShowPicture.ToolTipText = "Show Contact Picture";
            this.buttonItemShowPicture.Visible = false;
            this.buttonItemShowPicture.Activate += new System.EventHandler(this.OnButtonShowPicture);
            // 
            // ChatWindow
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(6, 13);
            this.ClientSize = new System.Drawing.Size(514, 355);
            this.Controls.Add(this.statusBar2);
            this.Controls.Add(this.textBox1);
            this.Controls.Add(this.htmlView);
            this.Controls.Add(this.membersList);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.leftSandBarDock);
            this.Controls.Add(this.rightSandBarDock);
            this.Controls.Add(this.bottomSandBarDock);
            this.Controls.Add(this.topSandBarDock);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.KeyPreview = true;
            this.MinimumSize = new System.Drawing.Size(260, 192);
            this.Name = "ChatWindow";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "ChatWindow";
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.ChatWindow_KeyDown);
            this.Closing += new System.ComponentModel.CancelEventHandler(this.ChatWindow_Closing);
            this.SizeChanged += new System.EventHandler(this.ChatWindow_SizeChanged);
            this.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.ChatWindow_KeyPress);
            this.Load += new System.EventHandler(this.ChatWindow_Load);
            ((System.ComponentModel.ISupportInitialize)(this.statusBarMessage)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.statusBarStatus)).EndInit();
            this.topSandBarDock.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        #region Interface Methods

        /// <summary>
        /// Points the view at a stylesheet in the program's Styles folder, named by the
        /// configuration; ChatWindow_Load applies it at startup.
        /// </summary>
        public void RefreshStyleSheet()
        {
            htmlView.CSSFile =  Application.StartupPath + "\\Styles\\" + _configuration.ChatWindowCSS;
        }

        /// <summary>
        /// Does nothing when the encrypt button is already disabled, so the notice is printed at
        /// most once until the button is re-enabled.
        /// </summary>
        public void EnableEncryption()
        {
            if (!buttonItemCrypt.Enabled)
                return;
            buttonItemCrypt.Enabled = false;
            htmlView.AppendText("Time", string.Format("[{0}] ", DateTime.Now.ToLongTimeString()));
            htmlView.AppendTextLine("systemText", "Encryption Enabled");
        }

        /// <summary>
        /// Flashes the taskbar entry without taking focus, and only when this form is not the
        /// active one.
        /// </summary>
        public void FlashChatWindow()
        {
            if (Form.ActiveForm != this)
                FlashWindowInfo.FlashNoForeground(this.Handle);
        }

        /// <summary>
        /// Common output path for sent and received lines: it resolves a display name, decorates
        /// the text through CreateHtmlImagedString, appends it to htmlView and, in contact windows,
        /// logs it. Example: login "abc" with alias "Bob" sending "/me waves" becomes message "
        /// waves" and is shown as "* Bob waves" in the meText span.
        /// </summary>
        public void AppendMessage(string user, string message, Color color, bool bShowWindow)
        {
            bool bMessageMe = false;
            UserContainer userContainer;
            string peerLogin;

            // Shows the contact's alias when the login is in the contact list, otherwise the raw
            // login.
            if ((userContainer = _nsClient.UserList.GetContainerFromLogin(user)) != null)
                peerLogin = userContainer.Alias;
            else
                peerLogin = user;

            // Only a leading "/me" marks an action message, and only that one is removed.
            if (message.StartsWith("/me"))
            {
                message = message.Substring("/me".Length);
                bMessageMe = true;
            }

            // When asked, the window is brought forward with the input box focused.
            if (bShowWindow)
            {
                textBox1.Focus();
                Focus();
                Win32.SetForegroundWindow(Handle);
            }
            if (bMessageMe == true)
            {
                htmlView.AppendText("Time", string.Format("[{0}] ", DateTime.Now.ToLongTimeString()));
                htmlView.AppendRawHtml(string.Format("<span id=\"meText\">{0}</span><br>", CreateHtmlImagedString("* " + peerLogin + message)));
                // The log gets the raw, unescaped text with a "[time] - " prefix marking an action
                // line, not the HTML shown on screen.
                if (_user != null)
                    AddToHistory(_user.Login, string.Format("[{0}] - {1}\r\n", DateTime.Now.ToLongTimeString(), peerLogin + message));
            }
            else
            {
                htmlView.AppendText("Time", string.Format("[{0}] ", DateTime.Now.ToLongTimeString()));
                // The sender's own login gets the "my" CSS classes and everyone else the peer
                // classes; the color argument is not used here.
                string cssClass = user == _nsClient.Configuration.Login ? "myLogin" : "peerLogin";
                htmlView.AppendText(cssClass, peerLogin);
                htmlView.AppendText("", " : ");
                cssClass = user == _nsClient.Configuration.Login ? "myText" : "PeerText";
                // Only the message body goes through CreateHtmlImagedString and is inserted as raw
                // HTML; the name and separator use AppendText.
                htmlView.AppendRawHtml(string.Format("<span id=\"{0}\">{1}</span><br>", cssClass, CreateHtmlImagedString(message)));
                // History is keyed by this window's contact login, so in a room with no contact
                // nothing is logged on this branch.
                if (_user != null)
                    AddToHistory(_user.Login, string.Format("[{0}] {1} : {2}\r\n", DateTime.Now.ToLongTimeString(), peerLogin, message));
            }
        }

        /// <summary>
        /// Replays the tail of the contact's log into the view, then writes a session-start line
        /// when logging is on; any failure is only logged at debug level.
        /// </summary>
        public void ShowRecentLog(string login)
        {
            try
            {
                // Ensure user option path exist
                if (!Directory.Exists(_userPath + "\\Logs"))
                    Directory.CreateDirectory(_userPath + "\\Logs");

                // Log files are named after the login plus ".txt" in the Logs folder, the same
                // pattern AddToHistory writes and OnButtonShowLog opens.
                string path = String.Format(_userPath + "\\Logs\\{0}.txt", login);

                UserContainer userContainer;
                // A contact missing from the list gets a temporary container whose alias and login
                // are both the login, used only for the session header.
                lock (_nsClient.UserList.SyncRoot)
                {
                    // The lookup and the fallback are done while holding the user list's SyncRoot
                    // lock.
                    if ((userContainer = _nsClient.UserList.GetContainerFromLogin(login)) == null)
                    {
                        userContainer       = new UserContainer();
                        userContainer.Alias = login;
                        userContainer.Login = login;
                    }
                }

                // A first conversation has no log yet.
                if (File.Exists(path))
                {
                    // Seeking by bytes can land inside a line or inside a multi-byte UTF-8
                    // character; dropping the first partial line below discards that fragment.
                    using (StreamReader sr = new StreamReader(path, Encoding.UTF8))
                    {
                        // Only the last 1024 bytes (or the whole file if it is shorter) are replayed;
                        // for a 5000-byte log the read starts at byte 3976.
                        sr.BaseStream.Seek(-Math.Min(1024, sr.BaseStream.Length), System.IO.SeekOrigin.End);
                        // Read partial line, garbage left (a shorter file is read whole)
                        if (sr.BaseStream.Position > 0)
                            sr.ReadLine();
                        // Read rest of history
                        StringBuilder history = new StringBuilder();
                        string        line;
                        // Lines are rejoined with "\r\n", whose "\n" CreateHtmlImagedString later
                        // turns into a line break.
                        while ((line = sr.ReadLine()) != null)
                            history.Append(line).Append("\r\n");
                        htmlView.AppendRawHtml(string.Format("<span id=\"history\">{0}</span>", CreateHtmlImagedString(history.ToString())));
                        // A rule separates the replayed history from the new session.
                        htmlView.AppendRawHtml("<hr/>");
                    }
                }
                textBox1.Focus();

                // Write session start to line
                if (_configuration.EnableLogging)
                    using (StreamWriter sw = new StreamWriter(path, true, Encoding.UTF8))
                    {
                        // Written after the replay, so this header starts the new session, e.g.
                        // "Session Start (.netSoul - abc : Bob): " followed by the long date and
                        // time.
                        string line = String.Format("Session Start (.netSoul - {0} : {1}): {2}", userContainer.Login, userContainer.Alias,
                            DateTime.Today.ToLongDateString() + " " + DateTime.Now.ToLongTimeString());
                        sw.WriteLine(line);
                    }
            }
            catch (Exception ex)
            {
                // Nothing to print
                if (log.IsDebugEnabled)
                    log.Debug(ex.ToString());
            }
        }

        /// <summary>
        /// Appends to Logs\&lt;User&gt;.txt; the Logs folder is created by ShowRecentLog, and write
        /// errors are logged rather than thrown.
        /// </summary>
        public void AddToHistory(string User, string Text)
        {
            // With logging off nothing is written, matching the check before the session header in
            // ShowRecentLog.
            if (!_configuration.EnableLogging)
                return;

            // Write text in log file. This will create archives of all your chatting.
            try
            {
                // Append mode creates the file on first use and adds to it afterwards; a missing
                // Logs folder or a locked file ends in the catch below.
                StreamWriter logStream = new StreamWriter(string.Format(_userPath + "\\Logs\\{0}.txt", User), true, Encoding.UTF8);
                logStream.Write(Text);
                logStream.Close();
            }
            catch (Exception exc)
            {
                log.Error(exc.ToString());
            }
        }

        /// <summary>
        /// Needs _user set, which is why ChatWindow_Load calls it only in contact mode; the handler
        /// is attached before Get starts the request.
        /// </summary>
        public void Init()
        {
            _picture            = new PictureDownloader();
            _picture.PictureAvailable += new EventHandler(OnPictureOK);
            _picture.Get(0, _user.Login);
        }

        /// <summary>
        /// The id must resolve to a known user before the icon is recomputed from the contact list.
        /// </summary>
        public void ContactStateChanged(UserContainer currentUser, string previousState, int userId)
        {
            User user = _nsClient.UserList.GetUserFromId(userId);
            if (user == null)
                return;
            UpdateStatusIcon();
        }

        /// <summary>
        /// Prints a timestamped online notice using the alias, then refreshes the status flag.
        /// </summary>
        public void ContactOnline(UserContainer user)
        {
            htmlView.AppendText("Time", string.Format("[{0}] ", DateTime.Now.ToLongTimeString()));
            htmlView.AppendTextLine("contactOnlineText", string.Format("{0} Is Online", user.Alias));
            UpdateStatusIcon();
        }

        public void ContactOffline(UserContainer user)
        {
            htmlView.AppendText("Time", string.Format("[{0}] ", DateTime.Now.ToLongTimeString()));
            htmlView.AppendText("contactOfflineText", string.Format("{0} Has Disconnected", user.Alias));
            // A container that still counts entries after the disconnect means the contact is
            // connected elsewhere, so the line says so; the "." ends the line either way.
            if (user.Count > 0)
                htmlView.AppendText("contactOfflineText", ", but he/she is still online at another location");
            htmlView.AppendTextLine("contactOfflineText", ".");

            UpdateStatusIcon();
        }

        /// <summary>
        /// Timestamped system notice, used for room joins, leaves and invitations.
        /// </summary>
        public void AppendGrayTextLine(string text)
        {
            htmlView.AppendText("Time", string.Format("[{0}] ", DateTime.Now.ToLongTimeString()));
            htmlView.AppendTextLine("systemText", text);
        }

        #endregion

        /// <summary>
        /// Contact windows stop the picture download; room windows leave the room and dispose it.
        /// </summary>
        private void ChatWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (_chatRoom == null)
            {
                _picture.Stop();
            }
            else
            {
                _chatRoom.Leave();
                _chatRoom.Dispose();
            }
        }

        /// <summary>
        /// Init runs only when a contact is set; ShowRecentLog is then called with _user.Login.
        /// </summary>
        private void ChatWindow_Load(object sender, System.EventArgs e)
        {
            textBox1.Focus();
            if (_user != null)
                Init();
            RefreshStyleSheet();
            if (_user != null)
                ShowRecentLog(_user.Login);
        }

        /// <summary>
        /// Reached from ChatWindow_KeyPress on Enter or Ctrl+S. The text is echoed locally through
        /// AppendMessage before it is sent, then stored for recall and cleared.
        /// </summary>
        private void OnSendMessage(object sender, System.EventArgs e)
        {
            if (textBox1.Text.Length > 0)
            {
                if (m_SoundHandler != null && !_configuration.DisableSounds)
                    m_SoundHandler.Play(SoundEvents.EventOutgoingMessage);

                // Trim strips newlines only at the ends, so an Enter press that leaves just "\r\n"
                // sends nothing and clears the box.
                string value = textBox1.Text.Trim('\n').Trim('\r');
                if (value.Length == 0)
                {
                    textBox1.Text = "";
                    return;
                }

                // Echoing with the own login makes AppendMessage pick the myLogin and myText
                // classes.
                AppendMessage(_nsClient.Configuration.Login, value, System.Drawing.Color.Blue, false);
                
                // Contact messages carry the current encryption flag; room messages go through the
                // room instead.
                if (_chatRoom == null)
                    _nsClient.SendMessage(_user.Login, value, _encryptionEnabled);
                else
                    _chatRoom.SendMessage(value);

                // After a send the history index points one past the last entry, so the first
                // Ctrl+Up shows the most recent message.
                _sendHistory.Add(value);
                _selectedHistoryIndex = _sendHistory.Count;

                // Clearing the box fires TextChanged with empty text, which sends the
                // typing-cancel notice in contact mode.
                textBox1.Text = "";
                textBox1.Focus();
            }
        }

        /// <summary>
        /// Also toggles the invite button, since invitations are sent through _chatRoom and only
        /// make sense in room mode.
        /// </summary>
        private void SetMemberListStatus(bool enabled)
        {
            if (enabled)
            {
                buttonItemInviteUsers.Enabled = true;
                membersList.Visible = true;
                // With the member list shown the view stops 2 px left of it; hidden, the view
                // stretches to the list's right edge (386 + 128 - 0 = 514 px with designer
                // values).
                htmlView.Width = membersList.Location.X - htmlView.Location.X - 2;
            }
            else
            {
                buttonItemInviteUsers.Enabled = false;
                membersList.Visible = false;
                htmlView.Width = membersList.Location.X + membersList.Width - htmlView.Location.X;
            }
        }

        /// <summary>
        /// Called for rooms, when pictures are off at construction, and when a picture arrives
        /// while display is off.
        /// </summary>
        private void HidePictureBox()
        {
            pictureBox1.Visible = false;
            // The text box widens to the picture box's right edge, 458 + 56 - 0 = 514 px with
            // designer values.
            textBox1.Width = pictureBox1.Location.X + pictureBox1.Width - textBox1.Location.X;
        }

        /// <summary>
        /// Handler for the downloader's PictureAvailable event attached in Init.
        /// </summary>
        private void OnPictureOK(object sender, EventArgs args)
        {
            // The downloader event is marshalled through BeginInvoke before the picture is loaded.
            if (_configuration.DisplayPicture)
                BeginInvoke(new DelegatePictureOK(LoadPicture), null);
            else
                HidePictureBox();
        }

        /// <summary>
        /// Reads Pictures/&lt;login&gt;.jpg, draws a 16x16 crop of it as the window icon and shows
        /// a full copy in the picture box; a missing file or bad image is only logged at debug
        /// level.
        /// </summary>
        private void LoadPicture()
        {
            try
            {
                string path = String.Format(_userPath + "/Pictures/{0}.jpg", _user.Login);
                if (log.IsDebugEnabled)
                    log.Debug("From form : loading : " + path);
                if (File.Exists(path))
                {
                    using (FileStream fs = File.OpenRead(path))
                    {
                        Image image = new Bitmap(fs);
                        if (_user.Login == "sample_user") // HACK !!!
                        {
                            Stream png = GetType().Assembly.GetManifestResourceStream("NetSoul.Ressources.SpongeAvatar.png");
                            image      = new Bitmap(png);
                            png.Close();
                        }

                        Bitmap  ortho   = new Bitmap(16, 16);
                        Graphics graphic = Graphics.FromImage(ortho);

                        graphic.SmoothingMode = SmoothingMode.AntiAlias;
                        // A 200x200 region starting 20 px down the source image is scaled into a
                        // 16x16 bitmap used as the window icon.
                        graphic.DrawImage(image, new Rectangle(0, 0, 16, 16), 0, 20, 200, 200, GraphicsUnit.Pixel);

                        // Either put in address bar or in window border
                        base.Icon = Converter.BitmapToIcon(ortho);
                        pictureBox1.SizeMode = PictureBoxSizeMode.StretchImage;
                        // A copy of the pixels is shown so the picture box doesn't depend on the
                        // bitmap read from the file stream, which is closed next.
                        pictureBox1.Image = new Bitmap(image);
                        graphic.Dispose();
                        ortho.Dispose();
                        image.Dispose();
                    }
                }
                else
                {
                    if (log.IsDebugEnabled)
                        log.Debug("Picture Not found !!!");
                }

            }
            catch (Exception ex)
            {
                // A failure leaves the previous icon and picture in place.
                if (log.IsDebugEnabled)
                    log.Debug("Photo error : Exception caught : " + ex.Message + "\r\n" + ex.StackTrace);
            }
        }

        /// <summary>
        /// Clears the flag when there is no contact or the contact is not in the list. Otherwise it
        /// converts the imageList1 entry chosen by GetImageIndexFromState; for example, an "away"
        /// state picks image 2.
        /// </summary>
        private void UpdateStatusIcon()
        {
            if (_user != null)
            {
                UserContainer userContainer = _nsClient.UserList.GetContainerFromLogin(_user.Login);
                if (userContainer != null)
                {
                    int imageIndex  = GetImageIndexFromState(userContainer.MostSignificantUser);
                    // Pick the appropriate icon
                    Bitmap flag = (Bitmap)imageList1.Images[imageIndex];
                    statusBarStatus.Icon = Converter.BitmapToIcon(flag);
                }
                else
                {
                    statusBarStatus.Icon = null;
                }
            }
            else
                statusBarStatus.Icon = null;
        }

        /// <summary>
        /// Index into imageList1: 0 no user, 3 locked, 2 away or idle, 4 mobile dotnetSoul client,
        /// 1 any other state.
        /// </summary>
        private static int GetImageIndexFromState(User user)
        {
            // Select the good icon
            if (user == null)
                return 0;

            // States compare exactly and case-sensitively, so "Away" falls to the default branch.
            switch (user.State)
            {
                case "lock":
                    return 3;
                case "away": 
                case "idle":
                    return 2;
                case "actif":
                default:
                    break;
            }
            // Any state not listed above falls through to the client check, same as "actif".
            bool isDotNetSoulClient = user.Client.IndexOf("dotnetSoul")!=-1;
            bool isMobileClient     = isDotNetSoulClient && user.Client.IndexOf("Mobile")!=-1;

            return isMobileClient ? 4 : 1;
        }


        private void ChatWindow_SizeChanged(object sender, EventArgs e)
        {
        }

        private void ChatWindow_KeyDown(object sender, KeyEventArgs e)
        {
        }

        private void ChatWindow_KeyPress(object sender, KeyPressEventArgs e)
        {
            // && binds tighter than ||, so Enter alone sends as well as Ctrl+S.
            // With Ctrl held, S types the control character 19.
            if (((Control.ModifierKeys & Keys.Control) != 0) && e.KeyChar == '\x13' || e.KeyChar == '\r')
            {
                // Marking the key handled stops the Enter or Ctrl+S character from also reaching
                // the text box.
                OnSendMessage(this, new EventArgs());
                e.Handled = true;
            }
        }

        /// <summary>
        /// Recall example: after sending "a" then "b" the index is 2. Ctrl+Up shows "b" (1), again
        /// "a" (0), and a third time stays on "a". Ctrl+Down then shows "b" (1) and stays there at
        /// Count - 1. Ctrl+L clears the view and Escape closes the window.
        /// </summary>
        private void textBox1_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Control && e.KeyCode == Keys.Up)
            {
                // Index is clamped to 0 so repeated Ctrl+Up stays on the oldest message.
                _selectedHistoryIndex--;
                _selectedHistoryIndex = Math.Max(0, _selectedHistoryIndex);
                if (_sendHistory.Count != 0)
                {
                    textBox1.Text = _sendHistory[_selectedHistoryIndex] as string;
                    // Puts the caret at the end of the recalled text.
                    textBox1.Select(textBox1.Text.Length, 0);
                }
                e.Handled = true;
            }
            if (e.Control && e.KeyCode == Keys.L)
            {
                htmlView.ClearHtml();
                e.Handled = true;
            }
            if (e.Control && e.KeyCode == Keys.Down)
            {
                _selectedHistoryIndex++;
                // Clamped to the last entry; with an empty history this gives -1, but the Count
                // check below skips the lookup.
                _selectedHistoryIndex = Math.Min(_sendHistory.Count - 1, _selectedHistoryIndex);
                if (_sendHistory.Count != 0)
                {
                    textBox1.Text = _sendHistory[_selectedHistoryIndex] as string;
                    textBox1.Select(textBox1.Text.Length, 0);
                }
                e.Handled = true;
            }
            if (e.KeyCode == Keys.Escape)
                Close();
            // Focus returns to the input box after any key release.
            textBox1.Focus();
        }

        private void OnEncryptionOK(object Sender, EventArgs e)
        {
            // Later contact sends carry the flag, and the stop button becomes usable.
            _encryptionEnabled = true;
            buttonItemStopCrypt.Enabled = true;
            DisplayTimedLine("SystemText", "Encryption Enabled");
        }

        private void OnEncryptionCancelled(object Sender, EventArgs e)
        {
            // Re-enables the encrypt button, so the next EnableEncryption call prints its notice
            // again.
            _encryptionEnabled = false;
            buttonItemCrypt.Enabled = true;
            DisplayTimedLine("SystemText", "Encryption Cancelled");
        }

        /// <summary>
        /// Timestamp plus one line in the given CSS class, the same shape as AppendGrayTextLine.
        /// </summary>
        private void DisplayTimedLine(string CSSClass, string message)
        {
            htmlView.AppendText("Time", string.Format("[{0}] ", DateTime.Now.ToLongTimeString()));
            htmlView.AppendTextLine(CSSClass, message);
        }

        #region Button Callbacks

        private void OnButtonAlwaysOnTop(object sender, System.EventArgs e)
        {
            // The button's checked state mirrors TopMost after each toggle.
            this.TopMost = !this.TopMost;
            buttonItemAlwaysOnTop.Checked = this.TopMost;
        }

        private void OnButtonClear(object sender, System.EventArgs e)
        {
            htmlView.ClearHtml();
        }

        private void OnButtonUserInfoClicked(object sender, System.EventArgs e)
        {
            // A new info form is made only if none exists or the old one was closed; an open one
            // is reused and retargeted.
            if (_contactInfoform == null || (_contactInfoform != null && !_contactInfoform.Created))
            {
                _contactInfoform = new ShowPictureForm(_nsClient);
                _contactInfoform.Show();
            }
            // Login is set on every click, so a reused form shows this window's contact.
            _contactInfoform.Login = _user.Login;
        }

        private void OnButtonCrypt(object sender, System.EventArgs e)
        {
        }

        private void OnButtonStopCrypt(object sender, System.EventArgs e)
        {
        }

        private void OnButtonShowLog(object sender, System.EventArgs e)
        {
            // Opens the contact's log with the program the shell associates with it; if the start
            // fails, for example because no log exists yet, a warning box is shown instead.
            ProcessStartInfo processStartInfo = new ProcessStartInfo();
            processStartInfo.FileName = _userPath + "\\Logs\\" + _user.Login + ".txt";
            processStartInfo.UseShellExecute = true;
            try
            {
                Process.Start(processStartInfo);
            }
            catch (Exception)
            {
                MessageBox.Show("No log is available for " + _user.Login, ".netSoul", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        private void OnButtonMailTo(object sender, System.EventArgs e)
        {
            // Opens the default mail handler with an address built from the login.
            Process.Start("mailto:" + _user.Login + "@school.example");
        }

        private void OnButtonAddToList(object sender, System.EventArgs e)
        {
            // The new entry uses the login for both of its first two values, then the contact list
            // is refreshed.
            _nsClient.UserList.Add(new UserContainer(_user.Login, _user.Login, ""));
            _nsClient.RefreshContactList();
        }

        private void OnButtonShowPicture(object sender, EventArgs e)
        {
            // The dialog is modal and is disposed when it closes; its button starts hidden in
            // InitializeComponent.
            using (ShowPictureForm pictureForm = new ShowPictureForm(_nsClient))
            {
                pictureForm.Login = _user.Login;
                pictureForm.ShowDialog();
            }
        }

        private void OnButtonInviteUsers(object sender, System.EventArgs e)
        {
            // Only reachable in room mode, where SetMemberListStatus enables this button.
            InviteUsers();
        }

        #endregion

        /// <summary>
        /// Example: going from "" to "h" sends a typing notice, "h" to "hi" sends nothing, and
        /// clearing the box sends the cancel. Rooms send neither.
        /// </summary>
        private void textBox1_TextChanged(object sender, EventArgs e)
        {

            if (_user != null)
            {
                // Typing notices go out only on the empty/non-empty transition, not on every
                // keystroke.
                if (textBox1.Text.Length > 0 && _lastTextSize == 0)
                    _nsClient.SendTypingMessage(_user.Login);
                if (textBox1.Text.Length == 0 && _lastTextSize > 0)
                    _nsClient.SendTypingCancel(_user.Login);
                _lastTextSize = textBox1.Text.Length;
            }
        }


        /// <summary>
        /// Turns raw chat text into HTML for htmlView in four steps: escape, smileys to
        /// placeholders, placeholders to image spans, then links. Example with ":)" as table entry
        /// 3: "hi :)" becomes "hi &lt;3&gt;" after the first loop and "hi &lt;span
        /// class=\"smileyImage\" ...&gt;" after the second.
        /// </summary>
        private string CreateHtmlImagedString(string value)
        {
            // Encoding runs before any markup is added, so HTML typed by a peer shows as text
            // while the smiley spans and links built below stay live.
            value = HttpUtility.HtmlEncode(value).Replace("\n", "<br/>");

            if (_configuration.DisableSmileys == false)
            {
                int        prevIndex;
                int        smileyId   = 0;
                foreach (Smiley smiley in _smileyList)
                {
                    // The loop keeps searching from the start because the replacement changes the
                    // string; it ends because the placeholder never contains the smiley text being
                    // searched for.
                    while ((prevIndex = value.IndexOf(smiley.SmileyString)) != -1)
                    {
                        // Each occurrence is swapped for a numbered placeholder such as "<3>" so
                        // that later smileys can't match text inside an earlier smiley's
                        // replacement markup.
                        string newString      = value.Substring(0, prevIndex);
                        // Any raw "<" from the user was already encoded to "&lt;", so a "<n>" in
                        // the string can only be a placeholder from this loop.
                        newString            += string.Format("<{0}>", smileyId);
                        newString            += value.Substring(prevIndex + smiley.SmileyString.Length);
                        value                 = newString;
                    }
                    // smileyId advances for every table entry, matched or not, so the numbers stay
                    // aligned with the second loop.
                    smileyId++;
                }
                
                // Second pass turns the placeholders back into markup, reusing the same numbering
                // as the first pass, so both loops must walk _smileyList in the same order.
                smileyId = 0;
                foreach (Smiley smiley in _smileyList)
                {
                    // Doubled braces survive the first String.Format as a literal {0}, which the
                    // second Format then fills with the smiley file path.
                    String style = "width:{0}px;height:{1}px;display:inline-block;filter:progid:DXImageTransform.Microsoft.AlphaImageLoader(src='file://{{0}}', sizingMethod='scale');";
                    // Example: a 19x19 bitmap gives "width:19px;height:19px;..." with the file
                    // slot still open.
                    style = String.Format(style, smiley.Bitmap.Width, smiley.Bitmap.Height);
                    String inner = String.Format("<span class=\"smileyImage\" title=\"{1}\" style=\"" + style + "\">&nbsp;</span> ", smiley.FileName.Replace("\\", "/"), smiley.SmileyString);
                    // The closing ">" in the pattern keeps "<1>" from matching inside "<12>".
                    value = Regex.Replace(value, string.Format("<{0}>", smileyId), inner, RegexOptions.IgnoreCase);
                    smileyId++;
                }
                // Link detection runs on the encoded text, so a URL containing & is matched in its
                // encoded form; it only runs when smileys are enabled.
                value     = _urlMatching.Replace(value, "<a href=\"${value}\">${value}</a>");
            }
            return value;
        }

        private void richTextBox1_LinkClicked(object sender, LinkClickedEventArgs e)
        {
            Process.Start(e.LinkText);
        }

        private void InviteUsers()
        {
            // The dialog is given the room and is owned by this form.
            using (InviteUsersForm inviteUsersForm = new InviteUsersForm(_nsClient, _chatRoom))
            {
                DialogResult dialogResult = inviteUsersForm.ShowDialog(this);
                if (dialogResult == DialogResult.OK)
                {
                    foreach (UserContainer container in inviteUsersForm.Users)
                    {
                        AppendGrayTextLine(string.Format("{0} has been invited in this chatroom.", container.Alias));
                    }
                    // Notices are printed for each picked user before the invitations are sent as
                    // one batch.
                    _chatRoom.SendInvitations(inviteUsersForm.Users);
                }
            }
        }
        #region NetSoul Callbacks

        private void OnNetsoulContactStateChanged(object sender, EventArgs e)
        {
            // These handlers are attached only in contact mode, so _user is set; the cast expects
            // the client to raise them with ContactActionEventArgs.
            ContactActionEventArgs args = e as ContactActionEventArgs;
            // The client raises these events for every contact, so each handler keeps only those
            // for this window's contact.
            if (args.User.Login == _user.Login)
                ContactStateChanged(args.User, args.OldState, args.UserID);
        }

        private void OnNetsoulContactTypingMessage(object sender, EventArgs e)
        {
            TypingMessageEventArgs args = e as TypingMessageEventArgs;
            if (args.User == _user.Login)
            {
                string peerLogin = _nsClient.UserList.GetPrettyNameFromLogin(args.User);
                if (log.IsDebugEnabled)
                    log.Debug(string.Format("User : {0} is sending a message", peerLogin));
                // The status bar shows the typing notice until a cancel event puts the name back.
                statusBarMessage.Text = peerLogin + " is typing a message ...";
            }
        }

        private void OnNetsoulContactTypingCanceled(object sender, EventArgs e)
        {
            TypingMessageEventArgs args = e as TypingMessageEventArgs;
            if ( args.User == _user.Login )
            {
                string peerLogin = _nsClient.UserList.GetPrettyNameFromLogin(args.User);
                if (log.IsDebugEnabled)
                    log.Debug(string.Format("User : {0} is sending a message", peerLogin));
                // Puts back the same pretty name the constructor set.
                statusBarMessage.Text = peerLogin;
            }
        }

        private void OnNetsoulMessageReceived(object sender, EventArgs e)
        {
        }

        private void OnNetsoulContactOffline(object sender, EventArgs e)
        {
            ContactActionEventArgs args = e as ContactActionEventArgs;

            if (args.User.Login == _user.Login)
                ContactOffline(args.User);
        }

        private void OnNetsoulContactOnline(object sender, EventArgs e)
        {
            ContactActionEventArgs args = e as ContactActionEventArgs;
            // If it's my room, display an infom
            if (args.User.Login == _user.Login)
                ContactOnline(args.User);
        }

        #endregion

        #region ChatRoom Callbacks

        private void OnChatRoomUserJoined(object sender, EventArgs e)
        {
            log.Info("ChatWindow.SyncChatRoomUserJoined.");
            RoomUserOperation args = e as RoomUserOperation;
            // Room notices print args.User as received, without the alias lookup that
            // AppendMessage does.
            AppendGrayTextLine(string.Format("{0} has joined the room.", args.User));
        }

        private void OnChatRoomUserLeft(object sender, EventArgs e)
        {
            RoomUserOperation args = e as RoomUserOperation;
            AppendGrayTextLine(String.Format("{0} has left the room.", args.User));
        }

        private void OnChatRoomUserMessage(object sender, EventArgs e)
        {
            RoomUserMessageArgs args = e as RoomUserMessageArgs;
            AppendMessage(args.User, args.Message, Color.Red, false);
        }

        private void OnChatRoomUserListChanged(object Sender, EventArgs e)
        {
            // The list is rebuilt from scratch on every change, showing pretty names from the
            // contact list.
            membersList.Clear();
            foreach (string user in _chatRoom.UserList)
            {
                // Each login is shown by its pretty name from the contact list.
                membersList.Items.Add(_nsClient.UserList.GetPrettyNameFromLogin(user));
            }
        }

        #endregion

        private void toolBar1_ButtonClick(object sender, ToolBarItemEventArgs e)
        {

        }

        private void htmlView_Load(object sender, EventArgs e)
        {

        }
    }
}
