/* Stand-in for the Windows Mobile shell library aygshell.dll, which exists only on the device:
   the calls the project makes through DllImport, built as libaygshell.so for Mono. */

/* SHRecognizeGesture: the device reports tap-and-hold here; a desktop mouse has no such gesture,
   so none is reported (0). Every context menu of the programs has its twin in a main menu. */
int SHRecognizeGesture(void *info)
{
    (void)info;
    return 0;
}
