using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

namespace Selrotia.NetSoul.UI.PanelBar
{
	/// <summary>
	/// Column of CollapsiblePanels, stacked from the top in their order on screen, Border pixels
	/// from the edges and Spacing pixels apart; a panel that folds moves the ones below it up.
	/// </summary>
	public class CollapsiblePanelBar : System.Windows.Forms.Panel, ISupportInitialize
	{
		private int _border = 8;
		private int _spacing = 8;
		private bool _suspended = false;

		public int Border
		{
			get { return _border; }
			set { _border = value; ArrangePanels(); }
		}

		public int Spacing
		{
			get { return _spacing; }
			set { _spacing = value; ArrangePanels(); }
		}

		public void BeginInit()
		{
			_suspended = true;
		}

		public void EndInit()
		{
			_suspended = false;
			ArrangePanels();
		}

		protected override void OnControlAdded(ControlEventArgs e)
		{
			e.Control.SizeChanged += new EventHandler(OnPanelSizeChanged);
			ArrangePanels();
			base.OnControlAdded(e);
		}

		protected override void OnControlRemoved(ControlEventArgs e)
		{
			e.Control.SizeChanged -= new EventHandler(OnPanelSizeChanged);
			ArrangePanels();
			base.OnControlRemoved(e);
		}

		protected override void OnResize(EventArgs e)
		{
			ArrangePanels();
			base.OnResize(e);
		}

		private void OnPanelSizeChanged(object sender, EventArgs e)
		{
			ArrangePanels();
		}

		private void ArrangePanels()
		{
			// Moving a panel raises its SizeChanged, which must not start a second arrangement.
			if (_suspended)
			{
				return;
			}
			_suspended = true;
			ArrayList panels = new ArrayList(Controls);
			panels.Sort(new TopComparer());
			int y = _border;
			foreach (Control panel in panels)
			{
				panel.SetBounds(_border, y, Width - 2 * _border, panel.Height);
				y += panel.Height + _spacing;
			}
			_suspended = false;
		}

		private class TopComparer : IComparer
		{
			public int Compare(object x, object y)
			{
				return ((Control) x).Top.CompareTo(((Control) y).Top);
			}
		}
	}
}
