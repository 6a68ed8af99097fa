/*
 * Builds the main window and runs the program's life around one NetSoulClient. The constructor
 * creates the client, GUI configuration, sound handler and chat managers, wraps each client event
 * in a SyncProxy bound to this form, loads the plugins and applies the options. On Load, the form
 * either opens Options or starts connecting, depending on the stored login and password. Closing
 * normally only hides the window, unless the user chose Exit, an update is being installed, or
 * ExitWithCross is set. Closed disposes the plugins and chat windows, closes the client, and
 * starts any downloaded installer.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

using log4net;
using log4net.Config;
using log4net.Layout;
using Microsoft.Win32;

using Selrotia.NetSoul.Core;
using Selrotia.NetSoul.UI;
using NetSoul.Forms.Controls;
using NetSoul.Logging;
using TD.SandBar;

namespace NetSoul.Forms
{
    internal delegate void DlgOpenChatWindow(string Message);
	/// <summary>
	/// NoParamHandler, OneParamHandler, DelegateConnect and DelegateExitForInstall are handed to
	/// BeginInvoke below, so their methods run later on this form's thread.
	/// </summary>
	internal delegate void NoParamHandler();
	internal delegate void OneParamHandler(object state);
	internal delegate void DelegateRefreshList(object sender, EventArgs args);
	internal delegate void DelegateConnect();
	internal delegate void DelegateExitForInstall();
	internal delegate void ConnectionOK();
	internal delegate void DelegatePictureOK();
	internal delegate void ShowTaskBarNotificationHandler(string title, string message, EventHandler contentClick);

	/// <summary>
	/// The main window: holds the client, the contact list, the chat managers and the plugins.
	/// </summary>
	public class MainForm : Form, IUserInterface
	{
		private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

		/// <summary>
		/// Edition name looked up in the update feed.
		/// </summary>
		private const string EditionName = "dotnetSoul";

		private NetSoulClient _nsClient;
		private GuiConfiguration _configuration;
		private SoundHandler _soundHandler;
		private ChatWindowManager _chatWindowManager;
		private ChatRoomManager _chatRoomManager;
		private VersionChecker _versionChecker;
		/// <summary>
		/// Holds each IPlugin that LoadPlugins created, in load order; FindPlugin searches it by
		/// Name, and MainForm_Closed disposes those that are IDisposable.
		/// </summary>
		private ArrayList _plugins = new ArrayList();
		/// <summary>
		/// Set only by the Exit menu and ExitForInstall, so that MainForm_Closing lets the close
		/// through instead of hiding the window.
		/// </summary>
		private bool _exiting = false;
		/// <summary>
		/// Stays null unless the user accepted an update; MainForm_Closed starts this file after
		/// the client is closed.
		/// </summary>
		private string _installFile;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;
		private NetSoul.Forms.Controls.SimpleUserListControl userList;
		private System.Windows.Forms.StatusBar statusBar;
		private System.Windows.Forms.StatusBarPanel statusBarMessage;
		private System.Windows.Forms.NotifyIcon notifyIcon;
		private TD.SandBar.MenuBar menuBar;
		private TD.SandBar.MenuBarItem menuItemFile;
		private TD.SandBar.MenuButtonItem menuItemConnect;
		private TD.SandBar.MenuButtonItem menuItemDisconnect;
		private TD.SandBar.MenuButtonItem menuItemOptions;
		private TD.SandBar.MenuButtonItem menuItemExit;
		private TD.SandBar.MenuBarItem menuItemState;
		private TD.SandBar.MenuButtonItem menuItemActive;
		private TD.SandBar.MenuButtonItem menuItemAway;
		private TD.SandBar.MenuButtonItem menuItemLocked;
		private TD.SandBar.MenuBarItem menuItemChat;
		private TD.SandBar.MenuButtonItem menuItemNewRoom;
		private TD.SandBar.MenuBarItem menuItemPlugins;
		private TD.SandBar.ContextMenuBarItem contactMenu;
		private TD.SandBar.MenuButtonItem menuItemOpenChat;
		private TD.SandBar.MenuButtonItem menuItemSendFile;

		public MainForm()
		{
			// Must run first, since the steps below set properties on userList and read the menu
			// items it creates.
			InitializeComponent();

			// Options reads the Run key, which every Windows user has; Mono's registry starts empty.
			Registry.CurrentUser.CreateSubKey(@"Software\Microsoft\Windows\CurrentVersion\Run").Close();
			// The client makes its folder when it saves its configuration, which only Windows does;
			// the update and locations downloads are written there.
			Directory.CreateDirectory(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\dotnetSoul");

			// Sets up log4net with an appender that passes on only the message text; OnEventLog
			// shows each message in the status bar, but only once the window has a handle.
			GUILogAppender appender = new GUILogAppender(new PatternLayout("%message"));
			appender.ActivateOptions();
			BasicConfigurator.Configure(appender);
			GUILogAppender.EventLog += new GUILogAppender.EventLogHandler(OnEventLog);

			_nsClient = new NetSoulClient();
			try
			{
				// A NotImplementedException is logged and startup continues with whatever
				// configuration the client already holds.
				_nsClient.LoadConfiguration();
			}
			catch (NotImplementedException e)
			{
				log.Info("Configuration not loaded: " + e.Message);
			}

			_configuration = GuiConfiguration.Load();
			_soundHandler = new SoundHandler();
			// Needs _soundHandler from the line above, because it fills in the file of each of its
			// sound events.
			LoadSounds();

			// Must exist before ApplyOptionChanges, which calls BroadcastStyleUpdate on it.
			_chatWindowManager = new ChatWindowManager(this, _nsClient, _configuration);
			_chatRoomManager = new ChatRoomManager(_nsClient);
			_chatRoomManager.RoomInvitation += new SyncProxy(this, new SyncEventHandler(OnRoomInvitation));

			userList.Configuration = _configuration;
			userList.NsClient = _nsClient;

			// Each client event is wrapped in a SyncProxy built with this form rather than
			// subscribed directly.
			_nsClient.Connected += new SyncProxy(this, new SyncEventHandler(OnConnected));
			_nsClient.ConnectionFailed += new SyncProxy(this, new SyncEventHandler(OnConnectionFailed));
			_nsClient.ConnectionLost += new SyncProxy(this, new SyncEventHandler(OnConnectionLost));
			_nsClient.PasswordVerificationFailed += new SyncProxy(this, new SyncEventHandler(OnPasswordVerificationFailed));
			_nsClient.NewMail += new SyncProxy(this, new SyncEventHandler(OnNewMail));
			_nsClient.ContactOnline += new SyncProxy(this, new SyncEventHandler(OnContactOnline));
			_nsClient.ContactOffline += new SyncProxy(this, new SyncEventHandler(OnContactOffline));
			_nsClient.MessageReceived += new SyncProxy(this, new SyncEventHandler(OnMessageReceived));
			_nsClient.UserListUpdated += new SyncProxy(this, new SyncEventHandler(OnUserListUpdated));

			// Each plugin's Init receives a NetsoulApplication over this form, so plugins see the
			// client and UI set up above.
			LoadPlugins();
			ApplyOptionChanges();

			// When the option is off, _versionChecker stays null and OnNewVersionAvailable is
			// never subscribed.
			if (_configuration.CheckForNewVersions)
			{
				_versionChecker = new VersionChecker(EditionName);
				_versionChecker.NewVersionAvailable += new SyncProxy(this, new SyncEventHandler(OnNewVersionAvailable));
			}
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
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

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.userList = new NetSoul.Forms.Controls.SimpleUserListControl();
			this.statusBar = new System.Windows.Forms.StatusBar();
			this.statusBarMessage = new System.Windows.Forms.StatusBarPanel();
			this.notifyIcon = new System.Windows.Forms.NotifyIcon(this.components);
			this.menuBar = new TD.SandBar.MenuBar();
			this.menuItemFile = new TD.SandBar.MenuBarItem();
			this.menuItemConnect = new TD.SandBar.MenuButtonItem();
			this.menuItemDisconnect = new TD.SandBar.MenuButtonItem();
			this.menuItemOptions = new TD.SandBar.MenuButtonItem();
			this.menuItemExit = new TD.SandBar.MenuButtonItem();
			this.menuItemState = new TD.SandBar.MenuBarItem();
			this.menuItemActive = new TD.SandBar.MenuButtonItem();
			this.menuItemAway = new TD.SandBar.MenuButtonItem();
			this.menuItemLocked = new TD.SandBar.MenuButtonItem();
			this.menuItemChat = new TD.SandBar.MenuBarItem();
			this.menuItemNewRoom = new TD.SandBar.MenuButtonItem();
			this.menuItemPlugins = new TD.SandBar.MenuBarItem();
			this.contactMenu = new TD.SandBar.ContextMenuBarItem();
			this.menuItemOpenChat = new TD.SandBar.MenuButtonItem();
			this.menuItemSendFile = new TD.SandBar.MenuButtonItem();
			((System.ComponentModel.ISupportInitialize)(this.statusBarMessage)).BeginInit();
			this.SuspendLayout();
			// 
			// userList
			// 
			this.userList.ContextMenu = this.contactMenu;
			this.userList.Dock = System.Windows.Forms.DockStyle.Fill;
			this.userList.Location = new System.Drawing.Point(0, 24);
			this.userList.Name = "userList";
			this.userList.Size = new System.Drawing.Size(436, 434);
			this.userList.TabIndex = 0;
			this.userList.ContactDoubleClick += new System.EventHandler(this.OnContactDoubleClick);
			// 
			// statusBar
			// 
			this.statusBar.Location = new System.Drawing.Point(0, 458);
			this.statusBar.Name = "statusBar";
			this.statusBar.Panels.AddRange(new System.Windows.Forms.StatusBarPanel[] {
																										 this.statusBarMessage});
			this.statusBar.ShowPanels = true;
			this.statusBar.Size = new System.Drawing.Size(436, 22);
			this.statusBar.TabIndex = 2;
			// 
			// statusBarMessage
			// 
			this.statusBarMessage.AutoSize = System.Windows.Forms.StatusBarPanelAutoSize.Spring;
			this.statusBarMessage.Text = "Disconnected";
			this.statusBarMessage.Width = 420;
			// 
			// notifyIcon
			// 
			this.notifyIcon.Text = ".netSoul";
			this.notifyIcon.Click += new System.EventHandler(this.OnNotifyIconClick);
			// 
			// menuBar
			// 
			this.menuBar.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
																	  this.menuItemFile,
																	  this.menuItemState,
																	  this.menuItemChat,
																	  this.menuItemPlugins});
			this.menuBar.Location = new System.Drawing.Point(0, 0);
			this.menuBar.Name = "menuBar";
			this.menuBar.Size = new System.Drawing.Size(436, 24);
			this.menuBar.TabIndex = 1;
			// 
			// menuItemFile
			// 
			this.menuItemFile.MenuItems.Insert(0, this.menuItemConnect);
			this.menuItemFile.MenuItems.Insert(1, this.menuItemDisconnect);
			this.menuItemFile.MenuItems.Insert(2, this.menuItemOptions);
			this.menuItemFile.MenuItems.Insert(3, this.menuItemExit);
			this.menuItemFile.Text = "&File";
			// 
			// menuItemConnect
			// 
			this.menuItemConnect.Text = "&Connect";
			this.menuItemConnect.Activate += new System.EventHandler(this.OnMenuConnect);
			// 
			// menuItemDisconnect
			// 
			this.menuItemDisconnect.Text = "&Disconnect";
			this.menuItemDisconnect.Activate += new System.EventHandler(this.OnMenuDisconnect);
			// 
			// menuItemOptions
			// 
			this.menuItemOptions.BeginGroup = true;
			this.menuItemOptions.Text = "&Options...";
			this.menuItemOptions.Activate += new System.EventHandler(this.OnMenuOptions);
			// 
			// menuItemExit
			// 
			this.menuItemExit.BeginGroup = true;
			this.menuItemExit.Text = "E&xit";
			this.menuItemExit.Activate += new System.EventHandler(this.OnMenuExit);
			// 
			// menuItemState
			// 
			this.menuItemState.MenuItems.Insert(0, this.menuItemActive);
			this.menuItemState.MenuItems.Insert(1, this.menuItemAway);
			this.menuItemState.MenuItems.Insert(2, this.menuItemLocked);
			this.menuItemState.Text = "&State";
			// 
			// menuItemActive
			// 
			this.menuItemActive.Text = "&Active";
			this.menuItemActive.Activate += new System.EventHandler(this.OnMenuState);
			// 
			// menuItemAway
			// 
			this.menuItemAway.Text = "A&way";
			this.menuItemAway.Activate += new System.EventHandler(this.OnMenuState);
			// 
			// menuItemLocked
			// 
			this.menuItemLocked.Text = "&Locked";
			this.menuItemLocked.Activate += new System.EventHandler(this.OnMenuState);
			// 
			// menuItemChat
			// 
			this.menuItemChat.MenuItems.Insert(0, this.menuItemNewRoom);
			this.menuItemChat.Text = "&Chat";
			// 
			// menuItemNewRoom
			// 
			this.menuItemNewRoom.Text = "&New chat room";
			this.menuItemNewRoom.Activate += new System.EventHandler(this.OnMenuNewRoom);
			// 
			// menuItemPlugins
			// 
			this.menuItemPlugins.Text = "&Plugins";
			// 
			// contactMenu
			// 
			this.contactMenu.MenuItems.Insert(0, this.menuItemOpenChat);
			this.contactMenu.MenuItems.Insert(1, this.menuItemSendFile);
			// 
			// menuItemOpenChat
			// 
			this.menuItemOpenChat.Text = "&Open chat";
			this.menuItemOpenChat.Activate += new System.EventHandler(this.OnMenuOpenChat);
			// 
			// menuItemSendFile
			// 
			this.menuItemSendFile.Text = "&Send file...";
			this.menuItemSendFile.Activate += new System.EventHandler(this.OnMenuSendFile);
			// 
			// MainForm
			// 
			this.ClientSize = new System.Drawing.Size(436, 480);
			this.Controls.Add(this.userList);
			this.Controls.Add(this.menuBar);
			this.Controls.Add(this.statusBar);
			this.Name = "MainForm";
			this.Text = ".netSoul";
			this.Closing += new System.ComponentModel.CancelEventHandler(this.MainForm_Closing);
			this.Closed += new System.EventHandler(this.MainForm_Closed);
			this.Load += new System.EventHandler(this.MainForm_Load);
			((System.ComponentModel.ISupportInitialize)(this.statusBarMessage)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		#region Options accessors

		public NetSoulClient NsClient
		{
			get { return _nsClient; }
		}

		public GuiConfiguration Configuration
		{
			get { return _configuration; }
		}

		public string VersionString
		{
			get { return _nsClient.VersionString; }
		}

		public SoundHandler SoundHandler
		{
			get { return _soundHandler; }
		}

		public ChatWindowManager ChatWindowManager
		{
			get { return _chatWindowManager; }
		}

		/// <summary>
		/// Options' slider sets the window's opacity live; it is kept in the configuration too.
		/// </summary>
		public new double Opacity
		{
			get { return base.Opacity; }
			// Because this property uses new, a setter reached through a Form reference bypasses
			// it and the value is not stored; ApplyOptionChanges sets base.Opacity directly for
			// that reason, so it does not write back.
			set
			{
				base.Opacity = value;
				_configuration.Opacity = value;
			}
		}

		/// <summary>
		/// Saves the GUI configuration, the sound files and the client's configuration.
		/// </summary>
		public void SaveGUIConfiguration()
		{
			_configuration.Save();

			// Each sound's file is stored as a value named by its EventName, under the same key
			// LoadSounds reads.
			RegistryKey key = Registry.CurrentUser.CreateSubKey(@"Software\dotnetSoul\Sounds");
			foreach (SoundHandler.SoundEventClass sound in _soundHandler.SoundEventList)
			{
				key.SetValue(sound.EventName, sound.Filename);
			}
			key.Close();

			try
			{
				// As in the constructor, a client that cannot save only logs the fact; the GUI and
				// sound settings above are already written.
				_nsClient.SaveConfiguration();
			}
			catch (NotImplementedException e)
			{
				log.Info("Configuration not saved: " + e.Message);
			}
		}

		/// <summary>
		/// Applies the options to this window, the contact list and the open chats.
		/// </summary>
		public void ApplyOptionChanges()
		{
			this.TopMost = _configuration.AlwaysOnTop;
			base.Opacity = _configuration.Opacity;
			userList.Font = _configuration.ContactListFont;
			userList.BackColor = _configuration.Colors.ListBackgroundColor;
			// The contact list is redrawn with the new font and colors only while connected, since
			// it is empty otherwise.
			if (_nsClient.IsConnected)
			{
				userList.ListRefresh();
			}
			_chatWindowManager.BroadcastStyleUpdate();
		}

		public void Reconnect()
		{
			// If Connect asks for a location and the user cancels, this leaves the client
			// disconnected.
			Disconnect();
			Connect();
		}

		#endregion

		#region IUserInterface Members

		public IStatusBarItem AddStatusBarItem()
		{
			// Each call appends a new panel after the existing ones; plugins get it through the
			// wrapper.
			StatusBarPanel panel = new StatusBarPanel();
			statusBar.Panels.Add(panel);
			return new StatusBarPanelWrapper(panel);
		}

		public Control Control
		{
			get { return this; }
		}

		#endregion

		private void LoadSounds()
		{
			RegistryKey key = Registry.CurrentUser.OpenSubKey(@"Software\dotnetSoul\Sounds");
			if (key == null)
			{
				// With no saved key, every sound keeps the file it already had; an event missing
				// from an existing key gets an empty file name.
				return;
			}
			foreach (SoundHandler.SoundEventClass sound in _soundHandler.SoundEventList)
			{
				sound.Filename = (string)key.GetValue(sound.EventName, "");
			}
			key.Close();
		}

		/// <summary>
		/// Creates every IPlugin found in the DLLs of the Plugins folder beside the program.
		/// </summary>
		private void LoadPlugins()
		{
			string pluginPath = Path.Combine(Application.StartupPath, "Plugins");
			if (!Directory.Exists(pluginPath))
			{
				return;
			}
			// Any exception while loading a DLL, reading its types, or creating or initialising a
			// plugin is logged, and the rest of that file is skipped. Plugins already created from
			// the same file stay loaded, and the next file is still tried.
			foreach (string file in Directory.GetFiles(pluginPath, "*.dll"))
			{
				try
				{
					foreach (Type type in Assembly.LoadFrom(file).GetTypes())
					{
						if (typeof(IPlugin).IsAssignableFrom(type) && !type.IsAbstract)
						{
							IPlugin plugin = (IPlugin)Activator.CreateInstance(type);
							plugin.Init(new NetsoulApplication(this));
							// The plugin's own menu items go first, then an item showing its
							// Description; clicking that item calls ShowConfig with no arguments
							// through OnMenuPlugin.
							plugin.FillMainMenu(new MenuBarItemWrapper(menuItemPlugins));

							MenuButtonItem item = new MenuButtonItem();
							item.Text = plugin.Description;
							item.Tag = plugin;
							item.Activate += new EventHandler(OnMenuPlugin);
							menuItemPlugins.MenuItems.Insert(menuItemPlugins.MenuItems.Count, item);

							_plugins.Add(plugin);
							log.Info("Plugin loaded: " + plugin.Name);
						}
					}
				}
				catch (Exception e)
				{
					log.Error("Could not load plugin " + file + ": " + e.Message);
				}
			}
		}

		private IPlugin FindPlugin(string name)
		{
			// Returns the first plugin whose Name matches exactly, case included, or null when
			// none does.
			foreach (IPlugin plugin in _plugins)
			{
				if (plugin.Name == name)
				{
					return plugin;
				}
			}
			return null;
		}

		private void Connect()
		{
			// Cancelling the location prompt aborts the connection without touching the status bar
			// or the stored location.
			if (_configuration.AskLocationWhenSigningUp)
			{
				string location = AskLocation(_nsClient.Configuration.Location);
				if (location == null)
				{
					return;
				}
				_nsClient.Configuration.Location = location;
			}
			statusBarMessage.Text = "Connecting...";
			// Connecting runs asynchronously; the outcome arrives later as the Connected,
			// ConnectionFailed or PasswordVerificationFailed events.
			_nsClient.BeginConnect(null, null);
		}

		private void Disconnect()
		{
			_nsClient.Close();
			userList.Clear();
			statusBarMessage.Text = "Disconnected";
		}

		/// <summary>
		/// Asks the location to connect from; null when the user cancels.
		/// </summary>
		private string AskLocation(string location)
		{
			using (Form dialog = new Form())
			{
				TextBox text = new TextBox();
				Button ok = new Button();
				dialog.Text = "Location";
				dialog.ClientSize = new Size(240, 56);
				dialog.FormBorderStyle = FormBorderStyle.FixedDialog;
				text.Bounds = new Rectangle(4, 4, 232, 20);
				text.Text = location;
				ok.Bounds = new Rectangle(160, 28, 76, 24);
				ok.Text = "OK";
				ok.DialogResult = DialogResult.OK;
				dialog.Controls.Add(text);
				dialog.Controls.Add(ok);
				dialog.AcceptButton = ok;
				// Closing the prompt through its title bar returns Cancel and so gives null, while
				// an empty box gives an empty string.
				return dialog.ShowDialog(this) == DialogResult.OK ? text.Text : null;
			}
		}

		private void PlaySound(SoundEvents soundEvent)
		{
			// DisableSounds silences every event routed through here, including connect, mail,
			// contact and message sounds.
			if (!_configuration.DisableSounds)
			{
				_soundHandler.Play(soundEvent);
			}
		}

		private void ShowOptions()
		{
			using (Options options = new Options(_nsClient, this))
			{
				options.ShowDialog(this);
			}
		}

		#region Window events

		private void MainForm_Load(object sender, EventArgs e)
		{
			notifyIcon.Icon = this.Icon;
			notifyIcon.Visible = true;
			if (_configuration.MinimizeOnStartup)
			{
				this.WindowState = FormWindowState.Minimized;
			}

			// A login that is null, empty or "unknown" opens Options; otherwise connecting starts
			// only if a password is stored. In both cases the call is posted with BeginInvoke, so
			// it runs after Load returns and the window is up.
			string login = _nsClient.Configuration.Login;
			if (login == null || login.Length == 0 || login == "unknown")
			{
				this.BeginInvoke(new NoParamHandler(ShowOptions));
			}
			else if (_nsClient.Configuration.Password != null && _nsClient.Configuration.Password.Length != 0)
			{
				this.BeginInvoke(new DelegateConnect(Connect));
			}
		}

		private void MainForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// The window hides instead of closing; the tray icon's click handler shows it again.
			if (!_exiting && !_configuration.ExitWithCross)
			{
				e.Cancel = true;
				this.Hide();
			}
		}

		private void MainForm_Closed(object sender, EventArgs e)
		{
			// Plugins are disposed before the chat windows and the client, while those are still
			// usable.
			foreach (IPlugin plugin in _plugins)
			{
				IDisposable disposable = plugin as IDisposable;
				if (disposable != null)
				{
					disposable.Dispose();
				}
			}
			_chatWindowManager.Dispose();
			_nsClient.Close();
			notifyIcon.Visible = false;
			if (_installFile != null)
			{
				Process.Start(_installFile);
			}
		}

		private void OnNotifyIconClick(object sender, EventArgs e)
		{
			this.Show();
			this.WindowState = FormWindowState.Normal;
			this.Activate();
		}

		private void OnEventLog(string message)
		{
			if (this.IsHandleCreated)
			{
				// BeginInvoke queues the status update on this form's thread; messages logged
				// before the handle exists are dropped.
				this.BeginInvoke(new OneParamHandler(ShowStatus), new object[] { message });
			}
		}

		private void ShowStatus(object message)
		{
			statusBarMessage.Text = (string)message;
		}

		#endregion

		#region Menu events

		private void OnMenuConnect(object sender, EventArgs e)
		{
			Connect();
		}

		private void OnMenuDisconnect(object sender, EventArgs e)
		{
			Disconnect();
		}

		private void OnMenuOptions(object sender, EventArgs e)
		{
			ShowOptions();
		}

		private void OnMenuExit(object sender, EventArgs e)
		{
			_exiting = true;
			this.Close();
		}

		private void OnMenuState(object sender, EventArgs e)
		{
			// Any sender other than the Away and Locked items is treated as Active.
			if (sender == menuItemAway)
			{
				_nsClient.CurrentState = nsState.Away;
			}
			else if (sender == menuItemLocked)
			{
				_nsClient.CurrentState = nsState.Locked;
			}
			else
			{
				_nsClient.CurrentState = nsState.Active;
			}
			// Re-reads the client's state, so the ticks show the state the client actually holds
			// after the assignment.
			CheckState();
		}

		/// <summary>
		/// Ticks the State menu's item of the client's state.
		/// </summary>
		private void CheckState()
		{
			menuItemActive.Checked = _nsClient.CurrentState == nsState.Active;
			menuItemAway.Checked = _nsClient.CurrentState == nsState.Away;
			menuItemLocked.Checked = _nsClient.CurrentState == nsState.Locked;
		}

		private void OnMenuNewRoom(object sender, EventArgs e)
		{
			ShowRoomWindow(_chatRoomManager.CreateRoom());
		}

		/// <summary>
		/// Opens a room's window, which plays the outgoing message sound of this window's handler.
		/// </summary>
		private void ShowRoomWindow(ChatRoom room)
		{
			ChatWindow window = new ChatWindow(_nsClient, _configuration, null, false, room);
			// The room window plays its sounds through this form's sound handler.
			window.m_SoundHandler = _soundHandler;
			window.Show();
		}

		private void OnMenuPlugin(object sender, EventArgs e)
		{
			((IPlugin)((MenuButtonItem)sender).Tag).ShowConfig(new object[0]);
		}

		private void OnMenuOpenChat(object sender, EventArgs e)
		{
			if (userList.SelectedContact != null)
			{
				_chatWindowManager.OpenChatWindow(userList.SelectedContact.Login, true);
			}
		}

		/// <summary>
		/// Hands the contact's session to the file transfer plugin, which sends to its address.
		/// </summary>
		private void OnMenuSendFile(object sender, EventArgs e)
		{
			// The name must match a plugin's Name exactly; if no such plugin is loaded, no contact
			// is selected, or the contact has no session, nothing happens.
			IPlugin fileTransfer = FindPlugin("FileTransfert");
			if (fileTransfer != null && userList.SelectedContact != null && userList.SelectedContact.MostSignificantUser != null)
			{
				fileTransfer.ShowConfig(new object[] { userList.SelectedContact.MostSignificantUser });
			}
		}

		private void OnContactDoubleClick(object sender, EventArgs e)
		{
			// The contact list raises this event with a ContactClickEventArg carrying the login to
			// chat with.
			_chatWindowManager.OpenChatWindow(((ContactClickEventArg)e).Login, true);
		}

		#endregion

		#region Client events

		private void OnConnected(object sender, EventArgs e)
		{
			statusBarMessage.Text = "Connected as " + _nsClient.Configuration.Login;
			CheckState();
			PlaySound(SoundEvents.EventConnect);
		}

		private void OnConnectionFailed(object sender, EventArgs e)
		{
			statusBarMessage.Text = "Connection failed";
		}

		private void OnConnectionLost(object sender, EventArgs e)
		{
			userList.Clear();
			statusBarMessage.Text = "Connection lost";
			PlaySound(SoundEvents.EventDisconnect);
		}

		private void OnPasswordVerificationFailed(object sender, EventArgs e)
		{
			statusBarMessage.Text = "Wrong login or password";
			MessageBox.Show(this, "The server refused the login or the password.", ".netSoul", MessageBoxButtons.OK, MessageBoxIcon.Warning);
		}

		private void OnNewMail(object sender, EventArgs e)
		{
			NewMailEventArgs mail = (NewMailEventArgs)e;
			notifyIcon.ShowBalloonTip(5000, "New mail from " + mail.Sender, mail.Subject, ToolTipIcon.Info);
			PlaySound(SoundEvents.EventNewMail);
		}

		private void OnContactOnline(object sender, EventArgs e)
		{
			PlaySound(SoundEvents.EventContactOnline);
		}

		private void OnContactOffline(object sender, EventArgs e)
		{
			PlaySound(SoundEvents.EventContactOffline);
		}

		private void OnMessageReceived(object sender, EventArgs e)
		{
			PlaySound(SoundEvents.EventIncomingMessage);
		}

		private void OnUserListUpdated(object sender, EventArgs e)
		{
			// Each list change reported by the client triggers a fresh asynchronous fetch from the
			// server.
			_nsClient.BeginGetUserListFromServer();
		}

		private void OnRoomInvitation(object sender, EventArgs e)
		{
			RoomInvitationEventArgs invitation = (RoomInvitationEventArgs)e;
			ChatRoom room = _chatRoomManager.FindChatRoom(invitation.RoomId);
			// An invitation to a room the manager does not know is ignored without asking the
			// user.
			if (room == null)
			{
				return;
			}
			string message = _nsClient.UserList.GetPrettyNameFromLogin(invitation.Login) + " invites you to a chat room. Join it?";
			if (MessageBox.Show(this, message, ".netSoul", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
			{
				// The window follows the room before the join brings the member list.
				ShowRoomWindow(room);
				room.Join();
			}
			else
			{
				// A declined invitation disposes the room the manager created for it.
				room.Dispose();
			}
		}

		private void OnNewVersionAvailable(object sender, EventArgs e)
		{
			NewVersionEventArgs version = (NewVersionEventArgs)e;
			// {1:d} prints the release date in the current culture's short date format.
			string message = string.Format("Version {0} of {1:d} is available:\r\n{2}\r\n\r\nInstall it now?", version.Version, version.ReleaseDate, version.Description);
			if (MessageBox.Show(this, message, ".netSoul", MessageBoxButtons.YesNo, MessageBoxIcon.Information) == DialogResult.Yes)
			{
				_installFile = version.File;
				// Posting the close lets this handler and the message box finish first;
				// MainForm_Closed then starts _installFile.
				this.BeginInvoke(new DelegateExitForInstall(ExitForInstall));
			}
		}

		/// <summary>
		/// Closes the program; the downloaded file is started once the window is closed.
		/// </summary>
		private void ExitForInstall()
		{
			// Setting _exiting first keeps MainForm_Closing from turning this close into a hide.
			_exiting = true;
			this.Close();
		}

		#endregion
	}
}
