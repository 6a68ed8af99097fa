/*
 * Shows a NetSoul client's contacts in a two-column tree (name, location), with one node per group
 * plus a fallback "General" node, and optionally one child row per login. Assigning NsClient
 * subscribes five client events through SyncProxy objects tied to this control; Dispose
 * unregisters them. Most events rebuild the whole tree through ListRefresh, while a state change
 * rebuilds only that user's row through InsertUser. InsertUser reads Configuration, so it must be
 * set before events arrive. Right-click records SelectedContact and opens ContextMenu, and
 * double-click raises ContactDoubleClick with the contact's login.
 */
using Selrotia.NetSoul.Core;
using Selrotia.NetSoul.UI;
using TD.SandBar;
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.CompilerServices;

namespace NetSoul.Forms.Controls
{
	public class SimpleUserListControl : System.Windows.Forms.UserControl
	{
		private System.Windows.Forms.ImageList imageList1;
		private System.ComponentModel.IContainer components;
		private Selrotia.NetSoul.UI.TreeListControl viewControl;
		private ContextMenuBarItem _contextMenu = null;
		/// <summary>
		/// Set only on a right-button release; it stays on its old value when no node is selected,
		/// and becomes null when the selected node is a group, whose Tag holds no UserContainer.
		/// </summary>
		private Selrotia.NetSoul.Core.UserContainer _selectedContact = null;
		public event System.EventHandler ContactDoubleClick = null;
		private Selrotia.NetSoul.Core.NetSoulClient _nsClient = null;
		private GuiConfiguration _configuration = null;
		// One font serves every group node, whatever the number of refreshes.
		private static Font _groupFont = new Font("Tahoma", 8.0f, FontStyle.Bold);

		public SimpleUserListControl()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(SimpleUserListControl));
			this.imageList1 = new System.Windows.Forms.ImageList(this.components);
			this.viewControl = new Selrotia.NetSoul.UI.TreeListControl();
			this.SuspendLayout();
			// 
			// imageList1
			// 
			this.imageList1.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
			this.imageList1.ImageSize = new System.Drawing.Size(16, 16);
			this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
			this.imageList1.TransparentColor = System.Drawing.Color.Magenta;
			// 
			// viewControl
			// 
			this.viewControl.AutoScroll = true;
			this.viewControl.ImageList = this.imageList1;
			this.viewControl.Location = new System.Drawing.Point(0, 0);
			this.viewControl.Name = "viewControl";
			this.viewControl.Size = new System.Drawing.Size(432, 424);
			this.viewControl.TabIndex = 0;
			this.viewControl.MouseUp += new System.Windows.Forms.MouseEventHandler(this.viewControl_MouseUp);
			this.viewControl.DoubleClick += new System.EventHandler(this.viewControl_DoubleClick);
			// 
			// SimpleUserListControl
			// 
			this.AutoScroll = true;
			this.Controls.Add(this.viewControl);
			this.Name = "SimpleUserListControl";
			this.Size = new System.Drawing.Size(432, 424);
			this.ResumeLayout(false);

		}

		protected override void Dispose(bool disposing)
		{
			// Runs on both the disposing and finalizer paths, before the components are released.
			SyncProxy.UnregisterSyncProxies(_nsClient, this);
			if(disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		public ContextMenuBarItem ContextMenu
		{
			get
			{
				return _contextMenu;
			}

			set
			{
				_contextMenu = value;
			}
		}

		[Browsable(false)]
		public GuiConfiguration Configuration
		{
			get
			{
				return _configuration;
			}

			set
			{
				_configuration = value;
			}
		}

		[Browsable(false)]
		public Selrotia.NetSoul.Core.NetSoulClient NsClient
		{
			get
			{
				return _nsClient;
			}

			set
			{
				// A null assignment is ignored and the current client is kept.
				if(value == null) return;
				_nsClient = value;
				_nsClient.ContactOnline += new SyncProxy(this, new SyncEventHandler(OnContactOnline));
				_nsClient.ContactOffline += new SyncProxy(this, new SyncEventHandler(OnContactOffline));
				_nsClient.RefreshList += new SyncProxy(this, new SyncEventHandler(OnRefreshList));
				_nsClient.ContactStateChanged +=new SyncProxy(this, new SyncEventHandler(OnContactStateChanged));
				_nsClient.UserListUpdated +=new SyncProxy(this, new SyncEventHandler(OnUserListUpdated));
			}
		}

		public Selrotia.NetSoul.Core.UserContainer SelectedContact
		{
			get
			{
				return _selectedContact;
			}
		}

		public Selrotia.NetSoul.UI.TreeListNode SelectedNode
		{
			get
			{
				return viewControl.SelectedNode;
			}
		}

		public void Clear()
		{
			viewControl.Nodes.Clear();
			this.Refresh();
		}

		private void OnContactOnline(object sender, EventArgs e)
		{
			ListRefresh();
		}

		private void OnContactOffline(object sender, EventArgs e)
		{
			ListRefresh();
		}

		private void OnRefreshList(object sender, EventArgs e)
		{
			ListRefresh();
		}

		private void OnContactStateChanged(object sender, EventArgs e)
		{
			ContactActionEventArgs args = e as ContactActionEventArgs;
			// Only this user's row is rebuilt, not the whole tree.
			InsertUser(args.User);
			this.Refresh();
		}

		private void OnUserListUpdated(object sender, EventArgs e)
		{
			ListRefresh();
		}

		protected override void OnResize(EventArgs e)
		{
			viewControl.Refresh();
			base.OnResize(e);
		}

		protected virtual void OnContactDoubleClick(EventArgs args)
		{
			if (ContactDoubleClick != null)
			{
				ContactDoubleClick(this, args);
			}
		}

		public void ListRefresh()
		{
		    // Enumeration happens under the user list's SyncRoot, so other code locking the same
		    // root cannot change the list mid-loop; NsClient must be set first.
		    lock(_nsClient.UserList.SyncRoot)
			{
				// Column 0 holds the alias and column 1, filled through Fields[1], holds the host.
				viewControl.Columns.Clear();
				viewControl.Columns.Add("Name", 130);
				viewControl.Columns.Add("Location", 300);
				viewControl.Nodes.Clear();
				// Group nodes keep the order of _nsClient.Groups, and only each group's children
				// get UserNodeComparer.
				viewControl.Nodes.Sort = false;
				foreach (Group group in _nsClient.Groups)
				{
					TreeListNode node = viewControl.Nodes.Add(group.Name, 11);
					node.Font = _groupFont;
					node.Expanded = true;
					node.Nodes.Comparer = new UserNodeComparer();
				}

				// Added after the groups, so it is listed last; it collects users whose group has
				// no node and is dropped again if nobody landed in it.
				TreeListNode general = viewControl.Nodes.Add("General", 11);
				general.Font = _groupFont;
				foreach(UserContainer user in _nsClient.UserList)
				{
					InsertUser(user);
				}
				if(general.Nodes.Count == 0)
				{
					viewControl.Nodes.Remove(general);
				}
			}
			viewControl.Invalidate(true);
		}
        
		private void InsertUser(UserContainer user)
		{
			// If neither the user's group nor "General" exists, for example after an empty General
			// was removed, the user is not shown.
			TreeListNode parent = viewControl.Nodes.Find(user.Group);
			if (parent == null)
				parent = viewControl.Nodes.Find("General");
            if (parent != null)
			{
				// Count is the number of logins, so zero means the contact is offline.
				if (user.Count != 0)
				{
					// Reusing a node with the same alias keeps repeated updates from adding
					// duplicates.
					TreeListNode userNode = parent.Nodes.Find(user.Alias);
					if (userNode == null)
					{
						userNode = parent.Nodes.Add(user.Alias, 0, user);
					}
					userNode.AutoExpand = _configuration.ShowMultipleLogins;
					userNode.Expanded = false;
					userNode.NodeCountImageIndex = 14;
					// The summary row takes its host, icon and colour from this one login.
					User mostsignificantUser = user.MostSignificantUser;
					userNode.Fields[1] = mostsignificantUser.Host;
					userNode.ImageIndex = GetImageIndexFromState(mostsignificantUser);
					userNode.FrontColor = mostsignificantUser.IsDotNetSoul ? Color.FromArgb(0, 107, 174) : Color.Black;
					// Login rows are rebuilt from scratch; each row's Tag is the container, so
					// clicks on a login resolve to its contact.
					userNode.Nodes.Clear();
					if (_configuration.ShowMultipleLogins)
					{
						foreach (User u in user)
						{
							TreeListNode loginNode = userNode.Nodes.Add(u.Address.ToString(), GetImageIndexFromState(u));
							loginNode.Fields[1] = u.Host;
							loginNode.Tag = user;
							loginNode.FrontColor = u.IsDotNetSoul ? Color.FromArgb(0, 107, 174) : Color.Black;
						}
					}
				}
				else if(!this.Configuration.HideOfflineContacts)
				{
					TreeListNode userNode = parent.Nodes.Find(user.Alias);
					if (userNode == null)
					{
						userNode = parent.Nodes.Add(user.Alias, 0, user);
					}
					userNode.AutoExpand = true;
					userNode.Expanded = false;
					userNode.NodeCountImageIndex = 14;
					userNode.ImageIndex = 0;
				}
			}
		}

		private static int GetImageIndexFromState(User user)
		{
			// lock gives 3, while away and idle give 2. Otherwise 15 appears only when Client
			// contains both "dotnetSoul" and "Mobile"; "dotnetSoul" alone gives 1.
			switch (user.State)
			{
				case "lock":
					return 3;
				case "away":
				case "idle":
					return 2;
				default:
					if (user.Client.IndexOf("dotnetSoul") == -1 || user.Client.IndexOf("Mobile") == -1)
						return 1;
					else
						return 15;
			}
		}

		private void viewControl_DoubleClick(object sender, EventArgs e)
		{
			// Events other than NodeEventArgs are ignored, and group nodes raise nothing because
			// their Tag is not a UserContainer.
			NodeEventArgs args = e as NodeEventArgs;
			if (args != null)
			{
				UserContainer user = args.node.Tag as UserContainer;
				if (user != null)
				{
					OnContactDoubleClick(new ContactClickEventArg(user.Login));
				}
			}
		}

		private void viewControl_MouseUp(object sender, MouseEventArgs e)
		{
			if(MouseButtons.Right == e.Button)
			{
				if(viewControl.SelectedNode != null)
				{
					_selectedContact = viewControl.SelectedNode.Tag as UserContainer;
				}
				if(_contextMenu != null)
				{
					// MousePosition is in screen coordinates, so it is converted to this control's
					// coordinates.
					_contextMenu.Show(this, PointToClient(MousePosition));
				}
			}
		}
	}

	public class ContactClickEventArg : EventArgs
	{
		private string _login = null;
		public ContactClickEventArg(string login)
		{
			_login = login;
		}

		public string Login
		{
			get
			{
				return _login;
			}
		}
	}

	/// <summary>
	/// Orders contact rows with online ones first and then by alias; for example, online "zed"
	/// sorts above offline "amy".
	/// </summary>
	class UserNodeComparer : IComparer
	{
		public int Compare(Object x, Object y)
		{
			// Expects both nodes to carry a UserContainer Tag, which InsertUser sets on every
			// contact row.
			UserContainer ux = (x as TreeListNode).Tag as UserContainer;
			UserContainer uy = (y as TreeListNode).Tag as UserContainer;

			// Offline users are moved to the bottom.
			int xUserCount = Math.Min(ux.Count, 1);
			int yUserCount = Math.Min(uy.Count, 1);

			// Clamping to 0 or 1 makes three logins rank the same as one, so only online versus
			// offline matters before the alias comparison.
			if (xUserCount > yUserCount)
				return -1;
			if (xUserCount < yUserCount)
				return 1;

			return string.Compare(ux.Alias, uy.Alias);
		}
	}
}
