using System;
using System.Runtime.InteropServices;

namespace NetSoul.Extensions
{
	/// <summary>
	/// The FLASHWINFO structure of user32's FlashWindowEx.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct FlashWindowInfo
	{
		const uint FLASHW_ALL		= 3;
		const uint FLASHW_TIMERNOFG	= 12;

		public uint		cbSize;
		public IntPtr	hwnd;
		public uint		dwFlags;
		public uint		uCount;
		public uint		dwTimeout;

		[DllImport("user32.dll")]
		static extern bool FlashWindowEx(ref FlashWindowInfo info);

		/// <summary>
		/// Flashes the window's caption and taskbar button until the window comes to the front.
		/// </summary>
		public static bool FlashNoForeground(IntPtr handle)
		{
			FlashWindowInfo info = new FlashWindowInfo();
			info.cbSize		= (uint)Marshal.SizeOf(typeof(FlashWindowInfo));
			info.hwnd		= handle;
			info.dwFlags	= FLASHW_ALL | FLASHW_TIMERNOFG;
			return FlashWindowEx(ref info);
		}
	}
}
