/*
 * Stand-in for the device's coredll.dll: the kernel and shell calls that Combox makes on this
 * machine (Program.Main, ComboxForm).
 *
 * A named event is a lock file in the temporary folder, held by the process that created it:
 * CreateEvent for a name that another handle holds sets error 183 (ERROR_ALREADY_EXISTS), and the
 * name is free again once that handle is closed or its process ends. The last error is errno,
 * as Mono's Marshal.GetLastWin32Error reads it. A shortcut is a file (a '\' in its path is a '/')
 * holding "<length>#<target>", as on the device. There are no windows here: FindWindow finds
 * none, and SetWindowPos and SetForegroundWindow do nothing.
 */
#include <errno.h>
#include <fcntl.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/file.h>
#include <unistd.h>

#define ERROR_ALREADY_EXISTS 183

void *CreateEvent(void *attributes, int manualReset, int initialState, const char *name)
{
	char path[4096];
	const char *tmp = getenv("TMPDIR");
	uint32_t hash = 2166136261u;
	int fd, exists;
	for (; *name; name++)
		hash = (hash ^ (unsigned char)*name) * 16777619u;
	snprintf(path, sizeof path, "%s/coredll-event-%08x", tmp && *tmp ? tmp : "/tmp", hash);
	if ((fd = open(path, O_RDWR | O_CREAT | O_CLOEXEC, 0666)) < 0)
		return NULL;
	exists = flock(fd, LOCK_EX | LOCK_NB) != 0;
	errno = exists ? ERROR_ALREADY_EXISTS : 0;
	return (void *)(intptr_t)(fd + 1);
}

int CloseHandle(void *handle)
{
	int ok = close((int)(intptr_t)handle - 1) == 0;
	if (ok)
		errno = 0;
	return ok;
}

void *FindWindow(const char *className, const char *windowName)
{
	return NULL;
}

int SetWindowPos(void *hwnd, void *insertAfter, int x, int y, int cx, int cy, unsigned flags)
{
	return 1;
}

int SetForegroundWindow(void *hwnd)
{
	return 1;
}

static void file_path(char *path, size_t size, const char *shortcut)
{
	snprintf(path, size, "%s", shortcut);
	for (; *path; path++)
		if (*path == '\\')
			*path = '/';
}

int SHGetShortcutTarget(const char *shortcut, char *target, int max)
{
	char path[4096], text[4096];
	const char *hash;
	FILE *f;
	size_t n;
	file_path(path, sizeof path, shortcut);
	if (max <= 0 || !(f = fopen(path, "r")))
		return 0;
	n = fread(text, 1, sizeof text - 1, f);
	fclose(f);
	text[n] = 0;
	if (!(hash = strchr(text, '#')))
		return 0;
	snprintf(target, max, "%s", hash + 1);
	return 1;
}

unsigned SHCreateShortcut(const char *shortcut, const char *target)
{
	char path[4096];
	FILE *f;
	file_path(path, sizeof path, shortcut);
	if (!(f = fopen(path, "w")))
		return 0;
	fprintf(f, "%d#%s", (int)strlen(target), target);
	return fclose(f) == 0;
}
