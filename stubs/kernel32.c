/*
 * Stand-in for the two kernel32 calls that Trinet.Core.IO.Ntfs makes on the program's paths,
 * for Linux, which has no NTFS streams: stream s of file f is kept as the plain file "f:s"
 * beside it, and a trailing ":$DATA" names the same stream. Built into libkernel32.so.
 * Errors are set as Win32 codes in errno, which Mono hands on as the last error.
 */
#include <errno.h>
#include <stdint.h>
#include <string.h>
#include <sys/stat.h>
#include <unistd.h>

#define INVALID_FILE_ATTRIBUTES 0xFFFFFFFFu
#define FILE_ATTRIBUTE_DIRECTORY 0x10u
#define FILE_ATTRIBUTE_NORMAL 0x80u

/* Turns a UTF-16 Windows path into a UTF-8 Linux one, without "\\?\" and ":$DATA". */
static int to_native(const uint16_t *name, char *path, size_t size)
{
	size_t n = 0;
	if (name[0] == '\\' && name[1] == '\\' && name[2] == '?' && name[3] == '\\')
		name += 4;
	for (; *name; name++) {
		uint32_t c = *name;
		if (c >= 0xD800 && c < 0xDC00 && name[1] >= 0xDC00 && name[1] < 0xE000)
			c = 0x10000 + ((c - 0xD800) << 10) + (*++name - 0xDC00);
		if (n + 4 >= size)
			return 0;
		if (c < 0x80) {
			path[n++] = (char)c;
		} else if (c < 0x800) {
			path[n++] = (char)(0xC0 | c >> 6);
			path[n++] = (char)(0x80 | (c & 0x3F));
		} else if (c < 0x10000) {
			path[n++] = (char)(0xE0 | c >> 12);
			path[n++] = (char)(0x80 | (c >> 6 & 0x3F));
			path[n++] = (char)(0x80 | (c & 0x3F));
		} else {
			path[n++] = (char)(0xF0 | c >> 18);
			path[n++] = (char)(0x80 | (c >> 12 & 0x3F));
			path[n++] = (char)(0x80 | (c >> 6 & 0x3F));
			path[n++] = (char)(0x80 | (c & 0x3F));
		}
	}
	path[n] = '\0';
	if (n > 6 && strcmp(path + n - 6, ":$DATA") == 0)
		path[n - 6] = '\0';
	return 1;
}

/* ERROR_FILE_NOT_FOUND, ERROR_PATH_NOT_FOUND, else ERROR_ACCESS_DENIED. */
static void set_last_error(void)
{
	errno = errno == ENOENT ? 2 : errno == ENOTDIR ? 3 : 5;
}

uint32_t GetFileAttributesW(const uint16_t *name)
{
	char path[4096];
	struct stat st;
	if (!to_native(name, path, sizeof path)) {
		errno = 3;
		return INVALID_FILE_ATTRIBUTES;
	}
	if (stat(path, &st) != 0) {
		set_last_error();
		return INVALID_FILE_ATTRIBUTES;
	}
	return S_ISDIR(st.st_mode) ? FILE_ATTRIBUTE_DIRECTORY : FILE_ATTRIBUTE_NORMAL;
}

int DeleteFileW(const uint16_t *name)
{
	char path[4096];
	if (!to_native(name, path, sizeof path)) {
		errno = 3;
		return 0;
	}
	if (unlink(path) != 0) {
		set_last_error();
		return 0;
	}
	return 1;
}
