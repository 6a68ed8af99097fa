// Stand-in for TD.SandBar's ToolBar and its buttons, on WinForms' ToolStrip: buttons show
// their ImageList image and tool tip, raise Activate when clicked and start a group after a
// separator line.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace TD.SandBar
{
	/// <summary>
	/// A row of buttons. Items.AddRange takes ToolbarItemBase arrays; ImageList gives the
	/// buttons' images by ImageIndex.
	/// </summary>
	public class ToolBar : ToolStrip
	{
		public delegate void ButtonClickEventHandler(object sender, ToolBarItemEventArgs e);

		/// <summary>
		/// Raised when one of its buttons is clicked, with that button.
		/// </summary>
		public event ButtonClickEventHandler ButtonClick;

		#region Layout settings

		// The bars here stay where the form puts them: these settings of movable, closable
		// and tearable bars are kept but change nothing.
		public bool AddRemoveButtonsVisible { get; set; }
		public bool Closable { get; set; }
		public int DockLine { get; set; }
		public bool DrawActionsButton { get; set; }
		public Guid Guid { get; set; }
		public bool Tearable { get; set; }

		/// <summary>
		/// A movable bar shows its grip.
		/// </summary>
		public bool Movable
		{
			get { return GripStyle == ToolStripGripStyle.Visible; }
			set { GripStyle = value ? ToolStripGripStyle.Visible : ToolStripGripStyle.Hidden; }
		}

		#endregion

		protected override void OnItemClicked(ToolStripItemClickedEventArgs e)
		{
			base.OnItemClicked(e);
			ToolbarItemBase item = e.ClickedItem as ToolbarItemBase;
			if (item != null && ButtonClick != null)
				ButtonClick(this, new ToolBarItemEventArgs(item));
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			Groups.Paint(this, e.Graphics);
		}
	}

	/// <summary>
	/// A toolbar button.
	/// </summary>
	public class ToolbarItemBase : ToolStripButton, IGroupItem
	{
		private bool _beginGroup;

		/// <summary>
		/// Raised when the button is clicked; the sender is the button.
		/// </summary>
		public event EventHandler Activate;

		/// <summary>
		/// Draws a separator line before the button.
		/// </summary>
		public bool BeginGroup
		{
			get { return _beginGroup; }
			set
			{
				_beginGroup = value;
				Margin = new Padding(value ? Groups.Gap : 0, 1, 0, 2);
			}
		}

		protected override void OnClick(EventArgs e)
		{
			base.OnClick(e);
			if (Activate != null)
				Activate(this, e);
		}
	}

	public class ButtonItem : ToolbarItemBase
	{
	}

	public class ToolBarItemEventArgs : EventArgs
	{
		public ToolBarItemEventArgs(ToolbarItemBase item)
		{
			Item = item;
		}

		public ToolbarItemBase Item { get; private set; }
	}

	/// <summary>
	/// An item that can start a group.
	/// </summary>
	internal interface IGroupItem
	{
		bool BeginGroup { get; }
	}

	/// <summary>
	/// Draws the separator lines of a bar or menu in the gap its grouped items leave before them.
	/// </summary>
	internal static class Groups
	{
		public const int Gap = 6;

		public static void Paint(ToolStrip strip, Graphics g)
		{
			bool first = true;
			foreach (ToolStripItem item in strip.Items)
			{
				if (!item.Available)
					continue;
				IGroupItem grouped = item as IGroupItem;
				if (!first && grouped != null && grouped.BeginGroup)
				{
					Rectangle r = item.Bounds;
					if (strip is ToolStripDropDown)
						g.DrawLine(SystemPens.ControlDark, r.Left + 2, r.Top - Gap / 2, r.Right - 2, r.Top - Gap / 2);
					else
						g.DrawLine(SystemPens.ControlDark, r.Left - Gap / 2, r.Top + 2, r.Left - Gap / 2, r.Bottom - 2);
				}
				first = false;
			}
		}
	}
}
