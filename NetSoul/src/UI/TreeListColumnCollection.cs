using System.Collections.Generic;
using System.Windows.Forms;

namespace Selrotia.NetSoul.UI
{
	/// <summary>
	/// Columns of a TreeListControl, left to right: the first holds the nodes' text, column i
	/// their Fields[i].
	/// </summary>
	public class TreeListColumnCollection : List<ColumnHeader>
	{
		public ColumnHeader Add(string text, int width)
		{
			ColumnHeader column = new ColumnHeader();
			column.Text = text;
			column.Width = width;
			Add(column);
			return column;
		}
	}
}
