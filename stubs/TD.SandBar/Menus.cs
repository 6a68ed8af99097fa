// Stand-in for TD.SandBar's menus, on WinForms' MenuStrip and ToolStripMenuItem: a menu bar,
// its top entries, the menu items under them (with sub-items, images and Activate) and a
// context menu shown at a point of a control.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace TD.SandBar
{
	/// <summary>
	/// A menu bar; its Items take MenuBarItem entries.
	/// </summary>
	public class MenuBar : MenuStrip
	{
	}

	/// <summary>
	/// A top entry of a menu bar, holding menu items.
	/// </summary>
	public class MenuBarItem : ToolStripMenuItem
	{
		private MenuItemCollection _menuItems;

		public MenuItemCollection MenuItems
		{
			get
			{
				if (_menuItems == null)
					_menuItems = new MenuItemCollection(DropDownItems);
				return _menuItems;
			}
		}

		/// <summary>
		/// Whether the entry is shown, even while its menu is closed.
		/// </summary>
		public new bool Visible
		{
			get { return Available; }
			set { Available = value; }
		}

		protected override ToolStripDropDown CreateDefaultDropDown()
		{
			return new MenuDropDown();
		}
	}

	/// <summary>
	/// A menu of items shown at a point of a control.
	/// </summary>
	public class ContextMenuBarItem : MenuBarItem
	{
		/// <param name="position">In the control's client coordinates.</param>
		public void Show(Control control, Point position)
		{
			DropDown.Show(control, position);
		}
	}

	/// <summary>
	/// A menu item; it may hold sub-items of its own.
	/// </summary>
	public class MenuButtonItem : ToolStripMenuItem, IGroupItem
	{
		private MenuItemCollection _menuItems;
		private bool _beginGroup;

		/// <summary>
		/// Raised when the item is clicked; the sender is the item.
		/// </summary>
		public event EventHandler Activate;

		public MenuItemCollection MenuItems
		{
			get
			{
				if (_menuItems == null)
					_menuItems = new MenuItemCollection(DropDownItems);
				return _menuItems;
			}
		}

		/// <summary>
		/// Draws a separator line above the item.
		/// </summary>
		public bool BeginGroup
		{
			get { return _beginGroup; }
			set
			{
				_beginGroup = value;
				Margin = new Padding(0, value ? Groups.Gap : 0, 0, 0);
			}
		}

		/// <summary>
		/// Whether the item is shown, even while its menu is closed.
		/// </summary>
		public new bool Visible
		{
			get { return Available; }
			set { Available = value; }
		}

		protected override void OnClick(EventArgs e)
		{
			base.OnClick(e);
			if (Activate != null)
				Activate(this, e);
		}

		protected override ToolStripDropDown CreateDefaultDropDown()
		{
			return new MenuDropDown();
		}
	}

	/// <summary>
	/// The menu items under an entry, in order.
	/// </summary>
	public class MenuItemCollection
	{
		private ToolStripItemCollection _items;

		internal MenuItemCollection(ToolStripItemCollection items)
		{
			_items = items;
		}

		public int Count
		{
			get { return _items.Count; }
		}

		public MenuButtonItem this[int index]
		{
			get { return (MenuButtonItem)_items[index]; }
		}

		public void Insert(int index, MenuButtonItem item)
		{
			_items.Insert(index, item);
		}
	}

	/// <summary>
	/// The drop-down of a menu entry, with its group lines.
	/// </summary>
	internal class MenuDropDown : ToolStripDropDownMenu
	{
		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			Groups.Paint(this, e.Graphics);
		}
	}
}
