using System.Drawing;

namespace Selrotia.NetSoul.UI.IconConverter
{
	/// <summary>
	/// Turns the small status pictures into icons for window borders and status bars.
	/// </summary>
	public class Converter
	{
		/// <summary>
		/// Builds an icon of the bitmap's size and pixels.
		/// </summary>
		public static Icon BitmapToIcon(Bitmap bitmap)
		{
			return Icon.FromHandle(bitmap.GetHicon());
		}
	}
}
