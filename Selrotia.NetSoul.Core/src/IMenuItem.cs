using System;
using System.Drawing;

namespace Selrotia.NetSoul.Core
{
	/// <summary>
	/// A menu item a plugin can fill.
	/// </summary>
	public interface IMenuItem
	{
		event EventHandler Clicked;

		Image Image { get; set; }
		Image HotImage { get; set; }
		string Text { get; set; }
		bool Visible { get; set; }
		bool Enabled { get; set; }
		int Count { get; }
		IMenuItem this[int index] { get; }

		IMenuItem CreateItem();
	}
}
