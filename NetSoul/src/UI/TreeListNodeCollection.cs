using System.Collections;

namespace Selrotia.NetSoul.UI
{
	/// <summary>
	/// Child nodes of a TreeListNode, or the top-level nodes of a TreeListControl. While Sort is
	/// set, Add puts each node in its place by Comparer (by text when there is none), after the
	/// nodes that compare equal to it.
	/// </summary>
	public class TreeListNodeCollection : CollectionBase
	{
		private TreeListNode _owner;
		private bool _sort = true;
		private IComparer _comparer = null;

		internal TreeListNodeCollection(TreeListNode owner)
		{
			_owner = owner;
		}

		public TreeListNode this[int index]
		{
			get { return (TreeListNode) InnerList[index]; }
		}

		public bool Sort
		{
			get { return _sort; }
			set { _sort = value; }
		}

		/// <summary>
		/// Compares two TreeListNodes.
		/// </summary>
		public IComparer Comparer
		{
			get { return _comparer; }
			set { _comparer = value; }
		}

		public TreeListNode Add(string text, int imageIndex)
		{
			return Add(text, imageIndex, null);
		}

		public TreeListNode Add(string text, int imageIndex, object tag)
		{
			TreeListNode node = new TreeListNode(_owner, text, imageIndex, tag);
			int index = InnerList.Count;
			if (_sort)
			{
				index = 0;
				while (index < InnerList.Count && Compare((TreeListNode) InnerList[index], node) <= 0)
				{
					index++;
				}
			}
			InnerList.Insert(index, node);
			return node;
		}

		/// <summary>
		/// First node of this collection (not of the children) with the given text, or null.
		/// </summary>
		public TreeListNode Find(string text)
		{
			foreach (TreeListNode node in InnerList)
			{
				if (node.Text == text)
				{
					return node;
				}
			}
			return null;
		}

		public void Remove(TreeListNode node)
		{
			InnerList.Remove(node);
		}

		private int Compare(TreeListNode x, TreeListNode y)
		{
			if (_comparer != null)
			{
				return _comparer.Compare(x, y);
			}
			return string.Compare(x.Text, y.Text);
		}
	}
}
