/*
 * Stand-in for the device's aygshell.dll. SHNavigateBack (ordinal 183) sends the shell back to
 * the previous program; there is no shell here, so it does nothing.
 */
void SHNavigateBack(void) __asm__("\"#183\"");

void SHNavigateBack(void)
{
}
