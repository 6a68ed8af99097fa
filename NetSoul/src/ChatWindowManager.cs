/*
 * Keeps one chat window per login for a NetSoul client. It reuses or opens a window when a message
 * arrives or a caller asks, and sends messages from ignored users to a log file instead. Incoming
 * messages reach the GUI control's thread through a SyncProxy. Changes to the configured style
 * sheet in the Styles folder are marshalled with BeginInvoke and then pushed to every tracked
 * window. Closing a window removes its entry from the tracked list, and Dispose sets a flag first
 * so that its own close loop leaves the list alone.
 */
namespace NetSoul
{
    using System;
    using System.Collections;
    using System.Drawing;
    using System.IO;
    using System.Windows.Forms;

    using log4net;

    using Selrotia.NetSoul.Core;
    using Selrotia.NetSoul.UI;

    using NetSoul.Forms;

    public class ChatWindowManager : IDisposable
    {
        private NetSoulClient _nsClient;
        private GuiConfiguration _config;
        /// <summary>
        /// ChatWin entries; OpenChatWindow adds one only after FindChatWindow finds none for that
        /// login.
        /// </summary>
        private ArrayList _chatWindowList = new ArrayList();
        /// <summary>
        /// User objects; GetIgnoredUser matches their Login with case-sensitive Equals, and callers
        /// fill the list through IgnoreList.
        /// </summary>
        private ArrayList _ignoreList = new ArrayList();
        private FileSystemWatcher _styleWatcher;
        /// <summary>
        /// Set before Dispose closes the windows, so OnChatWindowClosed does not remove entries
        /// while Dispose is still enumerating the ArrayList, which would make the enumerator throw.
        /// </summary>
        private bool _disposing = false;
        private Control _guiControl;
        /// <summary>
        /// Overwritten by each constructor call, so Instance returns the most recently created
        /// manager.
        /// </summary>
        private static ChatWindowManager _instance;

        /// <summary>
        /// Resolved from the executable folder, not the current directory; the FileSystemWatcher
        /// constructor throws if this folder does not exist.
        /// </summary>
        private readonly string _styleDirectory = Application.StartupPath + "\\Styles";

        public ChatWindowManager(Control guiControl, NetSoulClient nsClient, GuiConfiguration config)
        {
            this._nsClient = nsClient;
            this._config = config;
            this._guiControl = guiControl;
            _instance = this;

            // OnMessageReceived creates and shows forms, so the proxy runs it on the GUI control's
            // thread; Dispose removes the proxy with UnregisterSyncProxies.
            this._nsClient.MessageReceived += (EventHandler) new SyncProxy(_guiControl, new SyncEventHandler(OnMessageReceived)); 
            this.InitStyleWatcher();
        }

        public void Dispose()
        {
            // Unhooking first keeps incoming messages from opening new windows during the close
            // loop below.
            SyncProxy.UnregisterSyncProxies(_nsClient, _guiControl);
            this._styleWatcher.Dispose();
            this.Dispose(true);
        }

        private void Dispose(bool disposing)
        {
            this._disposing = true;
            foreach (ChatWin win in this._chatWindowList)
            {
                // Each Close raises Closed, which OnChatWindowClosed ignores because _disposing is
                // already set.
                win.Window.Close();
            }
            if (disposing)
            {
                // Only the explicit Dispose path suppresses finalization; the finalizer passes
                // false.
                GC.SuppressFinalize(this);
            }
        }

        ~ChatWindowManager()
        {
            this.Dispose(false);
        }

        public ArrayList IgnoreList
        {
            get { return this._ignoreList; }
        }

        public void BroadcastStyleUpdate()
        {
            foreach (ChatWin win in this._chatWindowList)
            {
                win.Window.RefreshStyleSheet();
            }
        }

        public static ChatWindowManager Instance
        {
            get { return _instance; }
        }

        private void OnMessageReceived(object sender, System.EventArgs e)
        {
            MessageReceivedEventArgs message = e as MessageReceivedEventArgs;

            // An exact login match skips the window entirely and appends the message to the ignore
            // log.
            if (this.GetIgnoredUser(message.User.Login) != null)
            {
                // Built from the current directory, unlike the Styles path. Each entry is the
                // login, a comma and the local time on one line, followed by the message.
                string logPath = System.Environment.CurrentDirectory + "\\Logs\\" + "Ignored List " + "_log.txt";
                FileStream log = new FileStream(logPath, FileMode.Append);
                BinaryWriter logWriter = new BinaryWriter(log);

                string newLogStr =  message.User.Login + ", "
                                  + DateTime.Now.ToLongTimeString() + "\r\n"
                                  + message.Message + "\r\n"; 

                // Encoding.Default is the system ANSI code page, so characters outside it are not
                // kept in the log.
                byte[] logContent = System.Text.Encoding.Default.GetBytes(newLogStr);

                logWriter.Write(logContent);
                log.Close();
                logWriter.Close();
                return;
            }
            // Returns the existing window if there is one; with setFocus false, a new window opens
            // minimized and flashing.
            ChatWindow Chat = this.OpenChatWindow(message.User.Login, false);

            if (message.Encrypted)
                Chat.EnableEncryption();
            Chat.AppendMessage(message.User.Login, message.Message, Color.Red, false);
            Chat.FlashChatWindow();
        }

        public ChatWindow OpenChatWindow(string login, bool setFocus)
        {
            // Holding SyncRoot keeps the container, name and user lookups and the window creation
            // consistent with one state of the user list.
            lock (this._nsClient.UserList.SyncRoot)
            {
                UserContainer userContainer = this._nsClient.UserList.GetContainerFromLogin(login);
                string prettyName = this._nsClient.UserList.GetPrettyNameFromLogin(login);

                ChatWin chatWin = FindChatWindow(login);
                if (chatWin != null)
                {
                    return chatWin.Window;
                }

                chatWin = new ChatWin();
                // A known container supplies the list's User object. If that lookup returns null,
                // or the login is unknown, a new User(login, true) is used instead.
                if (userContainer != null)
                {
                    chatWin.UserInfo = this._nsClient.UserList.GetUserFromLogin(login);
                    if (chatWin.UserInfo == null)
                    {
                        chatWin.UserInfo = new User(login, true);
                    }
                    chatWin.Window = new ChatWindow(this._nsClient, this._config, chatWin.UserInfo, false, null);
                }
                else
                {
                    chatWin.UserInfo = new User(login, true);
                    chatWin.Window = new ChatWindow(this._nsClient, this._config, chatWin.UserInfo, false, null);
                }
                // The control given to the constructor must be a MainForm, or this cast throws
                // InvalidCastException.
                chatWin.Window.m_SoundHandler = ((MainForm)this._guiControl).SoundHandler;
                // A window is shown normally only when the config option and setFocus are both
                // true; otherwise it opens minimized, and Init runs only on that path.
                if (this._config.PopupNewWindowsToFront && setFocus)
                {
                    chatWin.Window.Show();
                    chatWin.Window.FlashChatWindow();
                }
                else
                {
                    if (!chatWin.Window.Focused)
                    {
                        chatWin.Window.WindowState = FormWindowState.Minimized;
                        chatWin.Window.Show();
                        chatWin.Window.Init();
                        chatWin.Window.FlashChatWindow();
                    }
                }
                // Lets the manager drop the entry and dispose the form when the user closes it.
                chatWin.Window.Closed += new EventHandler(this.OnChatWindowClosed);
                this._chatWindowList.Add(chatWin);

                return chatWin.Window;
            }
        }

        private void OnChatWindowClosed(object sender, EventArgs e)
        {
            if (this._disposing)
            {
                return;
            }
            // Matches by reference to the form that raised Closed.
            ChatWin win = this.FindChatWindow(sender as ChatWindow);
            if (win != null)
            {
                this._chatWindowList.Remove(win);
                win.Window.Dispose();
            }
        }

        public User GetIgnoredUser(string Login)
        {
            foreach (User user in this._ignoreList)
            {
                if (user.Login.Equals(Login))
                {
                    return (user);
                }
            }
            return (null);
        }

        private ChatWin FindChatWindow(string login)
        {
            foreach (ChatWin win in this._chatWindowList)
            {
                if (win != null && win.UserInfo != null && win.UserInfo.Login == login)
                {
                    // A form disposed without passing through OnChatWindowClosed is pruned here,
                    // and null makes the caller build a fresh window. Returning at once avoids
                    // continuing the foreach over the modified list.
                    if (win.Window.IsDisposed)
                    {
                        this._chatWindowList.Remove(win);
                        win.Window.Dispose();
                        return null;
                    }
                    return win;
                }
            }
            return null;
        }

        private ChatWin FindChatWindow(ChatWindow window)
        {
            foreach (ChatWin win in this._chatWindowList)
            {
                if (win.Window == window)
                {
                    return win;
                }
            }
            return null;
        }

        private void InitStyleWatcher()
        {
            // Watches only *.css files; just Changed is handled, so renames and creations do
            // nothing here.
            this._styleWatcher = new FileSystemWatcher(this._styleDirectory, "*.css");
            this._styleWatcher.NotifyFilter = NotifyFilters.LastWrite | NotifyFilters.FileName;
            this._styleWatcher.Changed += new FileSystemEventHandler(this.CssWatcher_FileChanged);
            this._styleWatcher.EnableRaisingEvents = true;
        }

        private void SyncCssWatcherFileChanged(object sender, FileSystemEventArgs e)
        {
            switch (e.ChangeType)
            {
                case WatcherChangeTypes.Changed:
                    // The comparison ignores case, so a change to "Chat.CSS" matches a configured
                    // "chat.css"; other style sheets are ignored.
                    if (e.Name.ToLower() == this._config.ChatWindowCSS.ToLower())
                    {
                        this.BroadcastStyleUpdate();
                    }
                    break;
                default:
                    break;
            }
        }

        private void CssWatcher_FileChanged(object sender, FileSystemEventArgs e)
        {
            // Watcher events arrive on a worker thread; BeginInvoke queues the handler on the GUI
            // thread without blocking the watcher.
            this._guiControl.BeginInvoke((FileSystemEventHandler)this.SyncCssWatcherFileChanged, sender, e);
        }

        /// <summary>
        /// The logger is named after the declaring type, found through reflection.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType);
    }
}
