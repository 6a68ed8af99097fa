/*
 * A custom-drawn tree list. On each paint, click and double-click, the node tree is flattened into
 * the visible rows (VisibleNodes), and every row has the same RowHeight, so a row's index is its y
 * divided by RowHeight. A mouse press hit-tests that list and either opens or closes a node
 * through its expand box or selects the row. The selection setter also opens and closes
 * auto-expanding nodes. Painting sets the scroll range to the row count times the row height.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace Selrotia.NetSoul.UI
{
	/// <summary>
	/// List of nodes in columns, with child nodes indented under their expanded parents: the
	/// contact list. A click selects the row under the mouse or, on an expand box, opens or
	/// closes that node; DoubleClick on a row carries a NodeEventArgs with the node.
	/// </summary>
	public class TreeListControl : System.Windows.Forms.ScrollableControl
	{
		/// <summary>
		/// The indent per depth level, which is also the width of the expand-box column: for a node
		/// at depth d, the box is hit where x &lt; (d+1)*16.
		/// </summary>
		private const int Indent = 16;
		private TreeListNodeCollection _nodes = new TreeListNodeCollection(null);
		private TreeListColumnCollection _columns = new TreeListColumnCollection();
		private ImageList _imageList = null;
		private TreeListNode _selectedNode = null;
		/// <summary>
		/// Kept at each press because OnDoubleClick gets no mouse position.
		/// </summary>
		private Point _lastMouseDown = Point.Empty;

		public TreeListControl()
		{
			SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.Selectable, true);
			BackColor = SystemColors.Window;
		}

		public TreeListNodeCollection Nodes
		{
			get { return _nodes; }
		}

		public TreeListColumnCollection Columns
		{
			get { return _columns; }
		}

		public ImageList ImageList
		{
			get { return _imageList; }
			set { _imageList = value; Invalidate(); }
		}

		/// <summary>
		/// Selected row, or null. Selecting opens the auto-expanding nodes on the way to the new
		/// row and closes those on the way to the old one that do not hold the new one.
		/// </summary>
		public TreeListNode SelectedNode
		{
			get { return _selectedNode; }
			set
			{
				if (value == _selectedNode)
				{
					return;
				}
				// Walks up from the old row, itself included. Auto-expanding nodes that do not
				// hold the new row close, so moving between two children of one such node keeps it
				// open. Holds(node, null) is false, so clearing the selection closes them all.
				for (TreeListNode node = _selectedNode; node != null; node = node.Parent)
				{
					if (node.AutoExpand && !Holds(node, value))
					{
						node.Expanded = false;
					}
				}
				_selectedNode = value;
				// Opening the path down to the new row makes it visible.
				for (TreeListNode node = value; node != null; node = node.Parent)
				{
					if (node.AutoExpand)
					{
						node.Expanded = true;
					}
				}
				Invalidate();
			}
		}

		/// <summary>
		/// True also when node is ancestor itself.
		/// </summary>
		private static bool Holds(TreeListNode ancestor, TreeListNode node)
		{
			for (; node != null; node = node.Parent)
			{
				if (node == ancestor)
				{
					return true;
				}
			}
			return false;
		}

		private static int Depth(TreeListNode node)
		{
			int depth = 0;
			for (node = node.Parent; node != null; node = node.Parent)
			{
				depth++;
			}
			return depth;
		}

		private static bool HasExpandBox(TreeListNode node)
		{
			// An auto-expanding node gets no box, because the selection opens and closes it.
			return node.Nodes.Count > 0 && !node.AutoExpand;
		}

		private int RowHeight
		{
			get
			{
				int imageHeight = (_imageList == null) ? 0 : _imageList.ImageSize.Height;
				// For example, a 13-pixel font with 16-pixel images gives rows 18 pixels high.
				return Math.Max(Font.Height, imageHeight) + 2;
			}
		}

		/// <summary>
		/// Rows on screen, top to bottom: every node whose parents are all expanded.
		/// </summary>
		private ArrayList VisibleNodes()
		{
			ArrayList rows = new ArrayList();
			AddVisibleNodes(rows, _nodes);
			return rows;
		}

		private static void AddVisibleNodes(ArrayList rows, TreeListNodeCollection nodes)
		{
			foreach (TreeListNode node in nodes)
			{
				rows.Add(node);
				if (node.Expanded)
				{
					AddVisibleNodes(rows, node.Nodes);
				}
			}
		}

		private TreeListNode NodeAt(Point point)
		{
			ArrayList rows = VisibleNodes();
			// AutoScrollPosition.Y is zero or negative, so subtracting it turns screen y into
			// content y. Scrolled by 36 with 18-pixel rows, a click at y=5 gives 41, which is row
			// 2.
			int y = point.Y - AutoScrollPosition.Y;
			int index = (y < 0) ? -1 : y / RowHeight;
			return (index >= 0 && index < rows.Count) ? (TreeListNode) rows[index] : null;
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			Focus();
			_lastMouseDown = new Point(e.X, e.Y);
			TreeListNode node = NodeAt(_lastMouseDown);
			int x = e.X - AutoScrollPosition.X;
			// The box area runs from the left edge to the end of the node's box column; for depth
			// 1 that is x < 32.
			if (node != null && HasExpandBox(node) && x < (Depth(node) + 1) * Indent)
			{
				// The second press of a double-click leaves the node as the first one set it.
				if (e.Clicks == 1)
				{
					node.Expanded = !node.Expanded;
					Invalidate();
				}
			}
			else
			{
				// A press below the last row selects null, which clears the selection.
				SelectedNode = node;
			}
			base.OnMouseDown(e);
		}

		protected override void OnDoubleClick(EventArgs e)
		{
			TreeListNode node = NodeAt(_lastMouseDown);
			// Handlers get NodeEventArgs only when a row was under the press; otherwise they get
			// the plain arguments.
			base.OnDoubleClick((node == null) ? e : new NodeEventArgs(node));
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			Graphics g = e.Graphics;
			ArrayList rows = VisibleNodes();
			int rowHeight = RowHeight;
			Size content = new Size(0, rows.Count * rowHeight);
			// Width 0 leaves horizontal scrolling off. The range is reassigned only when the row
			// count or height changes.
			if (AutoScrollMinSize != content)
			{
				AutoScrollMinSize = content;
			}
			// With the scroll offset applied to the drawing, each row draws at its content
			// position i*rowHeight.
			g.TranslateTransform(AutoScrollPosition.X, AutoScrollPosition.Y);
			for (int i = 0; i < rows.Count; i++)
			{
				DrawNode(g, (TreeListNode) rows[i], i * rowHeight, rowHeight);
			}
			g.ResetTransform();
			base.OnPaint(e);
		}

		private void DrawNode(Graphics g, TreeListNode node, int y, int rowHeight)
		{
			Font font = (node.Font == null) ? Font : node.Font;
			Color color = node.FrontColor.IsEmpty ? ForeColor : node.FrontColor;
			if (node == _selectedNode)
			{
				g.FillRectangle(SystemBrushes.Highlight, 0, y, ClientSize.Width, rowHeight);
				color = SystemColors.HighlightText;
			}

			int x = 2 + Depth(node) * Indent;
			if (HasExpandBox(node))
			{
				// A 9x9 box centred in the row; the minus is always drawn, and the vertical bar
				// turns it into a plus while the node is closed.
				int top = y + (rowHeight - 9) / 2;
				g.DrawRectangle(SystemPens.ControlDark, x, top, 8, 8);
				g.DrawLine(SystemPens.ControlText, x + 2, top + 4, x + 6, top + 4);
				if (!node.Expanded)
				{
					g.DrawLine(SystemPens.ControlText, x + 4, top + 2, x + 4, top + 6);
				}
			}
			// The text starts after the box column whether or not a box is drawn, so siblings line
			// up.
			x += Indent;
			if (_imageList != null)
			{
				DrawImage(g, node.ImageIndex, x, y, rowHeight);
				x += _imageList.ImageSize.Width + 2;
			}

			// With columns, the text stops where the second column starts.
			int textEnd = (_columns.Count > 1 && node.Fields.Count > 0) ? _columns[0].Width : ClientSize.Width;
			StringFormat format = new StringFormat(StringFormatFlags.NoWrap);
			format.LineAlignment = StringAlignment.Center;
			format.Trimming = StringTrimming.EllipsisCharacter;
			using (Brush brush = new SolidBrush(color))
			{
				g.DrawString(node.Text, font, brush, new RectangleF(x, y, Math.Max(0, textEnd - x), rowHeight), format);
				// The count image and the number show only for a node with more than one child.
				if (node.NodeCountImageIndex >= 0 && node.Nodes.Count > 1 && _imageList != null)
				{
					x += (int) g.MeasureString(node.Text, font).Width + 2;
					DrawImage(g, node.NodeCountImageIndex, x, y, rowHeight);
					x += _imageList.ImageSize.Width;
					g.DrawString(node.Nodes.Count.ToString(), font, brush, new RectangleF(x, y, Math.Max(0, textEnd - x), rowHeight), format);
				}
				int left = 0;
				// left adds up the column widths to find where each field starts; column 0 is
				// skipped because the node text fills it.
				for (int column = 0; column < _columns.Count; column++)
				{
					string field = node.Fields[column] as string;
					if (column > 0 && field != null)
					{
						g.DrawString(field, font, brush, new RectangleF(left, y, _columns[column].Width, rowHeight), format);
					}
					left += _columns[column].Width;
				}
			}
		}

		private void DrawImage(Graphics g, int index, int x, int y, int rowHeight)
		{
			// An out-of-range index, such as -1, draws nothing.
			if (index >= 0 && index < _imageList.Images.Count)
			{
				_imageList.Draw(g, x, y + (rowHeight - _imageList.ImageSize.Height) / 2, index);
			}
		}
	}
}
