using System;

namespace Selrotia.NetSoul.UI
{
	/// <summary>
	/// Arguments of TreeListControl's DoubleClick on a node: the node double-clicked.
	/// </summary>
	public class NodeEventArgs : EventArgs
	{
		public TreeListNode node;

		public NodeEventArgs(TreeListNode node)
		{
			this.node = node;
		}
	}
}
