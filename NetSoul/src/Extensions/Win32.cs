using System;
using System.Runtime.InteropServices;

namespace NetSoul.Extensions
{
	/// <summary>
	/// user32 functions the windows call.
	/// </summary>
	public class Win32
	{
		[DllImport("user32.dll")]
		public static extern bool SetForegroundWindow(IntPtr hWnd);
	}
}
