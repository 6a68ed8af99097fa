/* Stand-in for Windows' winmm.dll, built as libwinmm.so: Mono answers
   [DllImport("winmm.dll")] with it off Windows. It answers as Windows does on success and
   plays nothing. */

/* Plays a sound file; TRUE when played. */
int sndPlaySound(const char *name, unsigned int flags)
{
	return 1;
}
