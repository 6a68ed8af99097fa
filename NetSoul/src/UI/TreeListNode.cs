using System.Collections;
using System.Drawing;

namespace Selrotia.NetSoul.UI
{
	/// <summary>
	/// One row of a TreeListControl: text, image, the texts of the other columns and child nodes.
	/// </summary>
	public class TreeListNode
	{
		private string _text;
		private int _imageIndex;
		private object _tag;
		private Font _font = null;
		private Color _frontColor = Color.Empty;
		private bool _expanded = true;
		private bool _autoExpand = false;
		private int _nodeCountImageIndex = -1;
		private Hashtable _fields = new Hashtable();
		private TreeListNodeCollection _nodes;
		private TreeListNode _parent;

		internal TreeListNode(TreeListNode parent, string text, int imageIndex, object tag)
		{
			_parent = parent;
			_text = text;
			_imageIndex = imageIndex;
			_tag = tag;
			_nodes = new TreeListNodeCollection(this);
		}

		public string Text
		{
			get { return _text; }
			set { _text = value; }
		}

		/// <summary>
		/// Index in the control's ImageList of the picture left of the text; -1 draws none.
		/// </summary>
		public int ImageIndex
		{
			get { return _imageIndex; }
			set { _imageIndex = value; }
		}

		public object Tag
		{
			get { return _tag; }
			set { _tag = value; }
		}

		/// <summary>
		/// Font of the row; null takes the control's.
		/// </summary>
		public Font Font
		{
			get { return _font; }
			set { _font = value; }
		}

		/// <summary>
		/// Colour of the row's text; Color.Empty takes the control's ForeColor.
		/// </summary>
		public Color FrontColor
		{
			get { return _frontColor; }
			set { _frontColor = value; }
		}

		/// <summary>
		/// Whether the child nodes are shown.
		/// </summary>
		public bool Expanded
		{
			get { return _expanded; }
			set { _expanded = value; }
		}

		/// <summary>
		/// An auto-expanding node shows its children while it or one of them is selected, and
		/// has no expand box of its own.
		/// </summary>
		public bool AutoExpand
		{
			get { return _autoExpand; }
			set { _autoExpand = value; }
		}

		/// <summary>
		/// Picture drawn after the text, with the number of child nodes, when there are more
		/// than one; -1 draws none.
		/// </summary>
		public int NodeCountImageIndex
		{
			get { return _nodeCountImageIndex; }
			set { _nodeCountImageIndex = value; }
		}

		/// <summary>
		/// Texts of the other columns: Fields[i] is shown in column i.
		/// </summary>
		public Hashtable Fields
		{
			get { return _fields; }
		}

		public TreeListNodeCollection Nodes
		{
			get { return _nodes; }
		}

		/// <summary>
		/// Node whose Nodes hold this one; null at the top level.
		/// </summary>
		public TreeListNode Parent
		{
			get { return _parent; }
		}
	}
}
