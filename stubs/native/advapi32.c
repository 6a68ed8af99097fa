/* Stand-in for Windows' advapi32.dll registry calls, built as libadvapi32.so: Mono answers
   [DllImport("advapi32.dll")] with it off Windows. There is no Windows registry to open or
   save here, so both calls fail with ERROR_CALL_NOT_IMPLEMENTED. */

#define ERROR_CALL_NOT_IMPLEMENTED 120

int RegOpenKeyEx(unsigned int key, const char *subKey, unsigned int options, unsigned int sam, int *result)
{
	*result = 0;
	return ERROR_CALL_NOT_IMPLEMENTED;
}

/* Declared by the program as returning long. */
long RegSaveKey(int key, const char *file, unsigned int securityAttributes)
{
	return ERROR_CALL_NOT_IMPLEMENTED;
}
