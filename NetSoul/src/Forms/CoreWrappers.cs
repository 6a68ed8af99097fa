/*
 * Adapts SandBar menu items and WinForms status bar panels to the core IMenuItem and
 * IStatusBarItem interfaces, so core code can build and change menus and the status bar through
 * those interfaces. Each wrapper holds one UI object and forwards its properties to it. Child
 * access and CreateItem return new ButtonItemWrapper instances around the underlying items, so a
 * wrapper is not reused across calls. The menu bar wrapper throws NotSupportedException for click
 * and image members. The status panel wrapper turns its parent status bar's shared PanelClick
 * event into its own Clicked event.
 */
using System.Drawing;
using System.Windows.Forms;
using Selrotia.NetSoul.Core;
using Selrotia.NetSoul.UI.IconConverter;
using TD.SandBar;

namespace NetSoul.Forms
{
	/// <summary>
	/// This class just wrap a ButtonItem
	/// </summary>
	internal class ButtonItemWrapper : IMenuItem
	{
		/// <summary>
		/// The wrapped SandBar item; every member reads or writes it directly.
		/// </summary>
		private MenuButtonItem _item;

		public ButtonItemWrapper(MenuButtonItem item)
		{
			_item = item;
		}	

		#region IMenuItem implementation

		#region IMenuItem members

		public event System.EventHandler Clicked
		{
			add { _item.Activate += value; }
			remove { _item.Activate -= value; }
		}

		public Image Image
		{
			get { return _item.Image; }
			set { _item.Image = value; }
		}

		public Image HotImage
		{
			// A button item has no hot image here, so reads give null and writes are dropped.
			get { return null; }
			set { }
		}

		public IMenuItem CreateItem()
		{
			MenuButtonItem item = new MenuButtonItem();

			// Inserting at Count appends after existing children: with 3 children the new item
			// lands at index 3.
			_item.MenuItems.Insert(_item.MenuItems.Count, item);
			return new ButtonItemWrapper(item);
		}
		#endregion

		#endregion

		#region MenuItem implementation

		#region MenuItem members

		public bool Visible
		{
			get { return _item.Visible; }
			set { _item.Visible = value; }
		}

		public bool Enabled
		{
			get { return _item.Enabled; }
			set { _item.Enabled = value; }
		}

		#endregion

		#endregion

		#region IMenuItem Members


		public Selrotia.NetSoul.Core.IMenuItem this[int index]
		{
			// Each access builds a fresh wrapper, so two reads of the same index give different
			// objects over one item.
			get { return new ButtonItemWrapper(_item.MenuItems[index]);	}
		}

		public int Count
		{
			get { return _item.MenuItems.Count; }
		}

		#endregion

		#region IMenuItem Members


		public string Text
		{
			get
			{
				return _item.Text;
			}
			set
			{
				_item.Text = value;
			}
		}

		#endregion
	}


	internal class MenuBarItemWrapper : IMenuItem
	{
		private MenuBarItem _item;

		public MenuBarItemWrapper(MenuBarItem item)
		{
			_item = item;
		}	

		#region IMenuItem implementation

		#region IMenuItem members

		public event System.EventHandler Clicked
		{
			// A menu bar has no click or image of its own here; callers should use only its child,
			// text and state members.
			add { throw new System.NotSupportedException(); }
			remove { throw new System.NotSupportedException(); }
		}

		public Image Image
		{
			get { throw new System.NotSupportedException(); }
			set { throw new System.NotSupportedException();	}
		}

		public Image HotImage
		{
			get { throw new System.NotSupportedException(); }
			set { throw new System.NotSupportedException(); }
		}

		public IMenuItem CreateItem()
		{
			MenuButtonItem item = new MenuButtonItem();

			_item.MenuItems.Insert(_item.MenuItems.Count, item);
			return new ButtonItemWrapper(item);
		}
		#endregion

		#endregion

		#region MenuItem implementation

		#region MenuItem members

		public bool Visible
		{
			get { return _item.Visible; }
			set { _item.Visible = value; }
		}

		public bool Enabled
		{
			get { return _item.Enabled; }
			set { _item.Enabled = value; }
		}

		#endregion

		#endregion

		#region IMenuItem Members


		public Selrotia.NetSoul.Core.IMenuItem this[int index]
		{
			get { return new ButtonItemWrapper(_item.MenuItems[index]);	}
		}

		public int Count
		{
			get { return _item.MenuItems.Count; }
		}

		#endregion

		#region IMenuItem Members


		public string Text
		{
			get
			{
				return _item.Text;
			}
			set
			{
				_item.Text = value;
			}
		}

		#endregion
	}


	/// <summary>
	/// This class wrap a status panel
	/// </summary>
	internal class StatusBarPanelWrapper : IStatusBarItem
	{
		private StatusBarPanel _panel;

		public StatusBarPanelWrapper(StatusBarPanel panel)
		{
			_panel = panel;
			// Panel.Parent must already be set when wrapping, since the click hookup goes through
			// the parent status bar.
			_panel.Parent.PanelClick += new StatusBarPanelClickEventHandler(OnPanelClick);
		}

		#region IStatusBarItem Members

		public event System.EventHandler 	Clicked;
		
		public string Text
		{
			get { return _panel.Text; }
			set { _panel.Text = value; }
		}

		public string ToolTipText
		{
			get { return _panel.ToolTipText; }
			set { _panel.ToolTipText = value; }
		}

		public Bitmap Bitmap
		{
			get { throw new System.NotImplementedException();}
			// Bitmap is write-only: the setter stores a converted icon, and the getter throws.
			set { _panel.Icon =	Converter.BitmapToIcon(value);}
		}

		public int Width
		{
			get { return _panel.Width; }
			set { _panel.Width = value; }
		}

		public HorizontalAlignment Alignment
		{
			get { return _panel.Alignment; }
			set { _panel.Alignment = value; }
		}

		public StatusBarPanelAutoSize AutoSize
		{
			get { return _panel.AutoSize; }
			set { _panel.AutoSize = value; }
		}
		#endregion
		private void OnPanelClick(object sender, StatusBarPanelClickEventArgs e)
		{
			// Every panel wrapper on the same bar receives each click, so comparing
			// e.StatusBarPanel picks the one actually clicked; the null check skips raising with
			// no subscribers.
			if (e.StatusBarPanel==_panel && Clicked!=null)
				Clicked (sender, e);
		}
	}
}
