/*
 * Builds a checklist of contacts who are online and not already in the given chat room, and
 * returns the checked ones as an array once the user has chosen.
 */
using System;
using System.Windows.Forms;

using Selrotia.NetSoul.Core;

namespace NetSoul.Forms
{
	/// <summary>
	/// Lists the online contacts not yet in a chat room so that some can be picked for an
	/// invitation; Users holds the picked ones.
	/// </summary>
	public class InviteUsersForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.CheckedListBox checkedListBoxUsers;
		private System.Windows.Forms.Button buttonOK;
		private System.Windows.Forms.Button buttonCancel;

		public InviteUsersForm(NetSoulClient nsClient, ChatRoom room)
		{
			InitializeComponent();

			// Holding SyncRoot keeps other threads that lock the same object from changing the
			// list mid-enumeration. A container counts as online when it holds at least one user.
			lock (nsClient.UserList.SyncRoot)
			{
				foreach (UserContainer container in nsClient.UserList)
				{
					if (container.Count > 0 && !room.HasUser(container.Login))
						checkedListBoxUsers.Items.Add(container);
				}
			}
		}

		public UserContainer[] Users
		{
			get
			{
				// Sized from CheckedItems and filled by CopyTo, so with nothing checked the array
				// is empty, not null.
				UserContainer[] users = new UserContainer[checkedListBoxUsers.CheckedItems.Count];
				checkedListBoxUsers.CheckedItems.CopyTo(users, 0);
				return users;
			}
		}

		#region Windows Form Designer generated code

		private void InitializeComponent()
		{
			this.label1 = new System.Windows.Forms.Label();
			this.checkedListBoxUsers = new System.Windows.Forms.CheckedListBox();
			this.buttonOK = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(8, 8);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(240, 16);
			this.label1.Text = "Contacts to invite in this chat room :";
			// 
			// checkedListBoxUsers
			// 
			this.checkedListBoxUsers.CheckOnClick = true;
			this.checkedListBoxUsers.DisplayMember = "Alias";
			this.checkedListBoxUsers.Location = new System.Drawing.Point(8, 28);
			this.checkedListBoxUsers.Name = "checkedListBoxUsers";
			this.checkedListBoxUsers.Size = new System.Drawing.Size(240, 184);
			this.checkedListBoxUsers.TabIndex = 0;
			// 
			// buttonOK
			// 
			this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buttonOK.Location = new System.Drawing.Point(92, 220);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.TabIndex = 1;
			this.buttonOK.Text = "&Invite";
			// 
			// buttonCancel
			// 
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Location = new System.Drawing.Point(172, 220);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.TabIndex = 2;
			this.buttonCancel.Text = "&Cancel";
			// 
			// InviteUsersForm
			// 
			this.AcceptButton = this.buttonOK;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new System.Drawing.Size(256, 252);
			this.Controls.Add(this.buttonCancel);
			this.Controls.Add(this.buttonOK);
			this.Controls.Add(this.checkedListBoxUsers);
			this.Controls.Add(this.label1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "InviteUsersForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Invite Users - .netSoul";
			this.ResumeLayout(false);
		}

		#endregion
	}
}
