using System;
using System.Drawing;
using System.Windows.Forms;

namespace Selrotia.NetSoul.Core
{
	/// <summary>
	/// A panel of the main window's status bar.
	/// </summary>
	public interface IStatusBarItem
	{
		event EventHandler Clicked;

		string Text { get; set; }
		string ToolTipText { get; set; }
		Bitmap Bitmap { get; set; }
		int Width { get; set; }
		HorizontalAlignment Alignment { get; set; }
		StatusBarPanelAutoSize AutoSize { get; set; }
	}
}
