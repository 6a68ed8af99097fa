/* Stand-in for Windows' user32.dll, built as libuser32.so: Mono answers
   [DllImport("user32.dll")] with it off Windows. It answers as Windows does on success and
   does nothing else. */

/* Flashes a window (FLASHWINFO *); returns whether the window was active before: it is not
   taken as active. */
int FlashWindowEx(void *info)
{
	return 0;
}

/* Brings a window to the front; nonzero on success. */
int SetForegroundWindow(void *window)
{
	return 1;
}
