/* Stand-in for vUtils.dll: the system helpers (InvProtocol's Helper methods region, InvMountProtocol and
 * UserCredentials.IsCurrentUserAdministrator), doing their work on this machine: a Windows folder is read on
 * its mounted volume (names matched without regard to case), the log tracer writes vUtils.log. */
#define _GNU_SOURCE
#include <ctype.h>
#include <dirent.h>
#include <dlfcn.h>
#include <stdarg.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <sys/stat.h>
#include <sys/utsname.h>
#include <time.h>
#include <unistd.h>
#include "vutils.h"

enum { NearExeModule, UserFolderPath, UserFilePath, SystemPath, EvmcStyle };  /* InvSharedLogPlacement */
enum { HalUndefined = 7 };  /* HalType.Undefined */
#define PATH_SIZE 4096

/* BootOsInfo as the managed struct marshals it (sequential, natural alignment, strings as char*) */
typedef struct {
	const char *systemFolder, *bootParameters;
	int32_t diskNumber, partitionNumber, diskSignature;
	int64_t patitionOffset;
} BootOsInfo;

static char logFolder[PATH_SIZE];

void utf16_to_utf8(const uint16_t *in, size_t maxChars, char *out, size_t outSize)
{
	size_t o = 0;
	for (size_t i = 0; in && i < maxChars && in[i]; i++) {
		uint32_t c = in[i];
		unsigned char b[4];
		int n;
		if (c >= 0xD800 && c < 0xDC00 && i + 1 < maxChars && in[i + 1] >= 0xDC00 && in[i + 1] < 0xE000)
			c = 0x10000 + ((c - 0xD800) << 10) + (in[++i] - 0xDC00u);
		if (c < 0x80) { b[0] = c; n = 1; }
		else if (c < 0x800) { b[0] = 0xC0 | c >> 6; b[1] = 0x80 | (c & 0x3F); n = 2; }
		else if (c < 0x10000) { b[0] = 0xE0 | c >> 12; b[1] = 0x80 | (c >> 6 & 0x3F); b[2] = 0x80 | (c & 0x3F); n = 3; }
		else { b[0] = 0xF0 | c >> 18; b[1] = 0x80 | (c >> 12 & 0x3F); b[2] = 0x80 | (c >> 6 & 0x3F); b[3] = 0x80 | (c & 0x3F); n = 4; }
		if (o + n >= outSize)
			break;
		memcpy(out + o, b, n);
		o += n;
	}
	if (outSize)
		out[o] = 0;
}

void utf8_to_utf16(const char *in, uint16_t *out, size_t outChars)
{
	const unsigned char *p = (const unsigned char *)in;
	size_t o = 0;
	while (p && *p) {
		uint32_t c = *p++;
		int extra = c >= 0xF0 ? 3 : c >= 0xE0 ? 2 : c >= 0xC0 ? 1 : 0;
		if (extra)
			c &= 0x3F >> extra;
		while (extra-- > 0 && (*p & 0xC0) == 0x80)
			c = c << 6 | (*p++ & 0x3F);
		if (o + (c >= 0x10000 ? 2 : 1) >= outChars)
			break;
		if (c >= 0x10000) {
			out[o++] = 0xD800 | (c - 0x10000) >> 10;
			out[o++] = 0xDC00 | (c & 0x3FF);
		} else
			out[o++] = c;
	}
	if (outChars)
		out[o] = 0;
}

/* A path passed as byte[] in UTF-16 (Encoding.Unicode), '\' turned into '/' */
static void path_from_bytes(const void *bytes, char *out)
{
	utf16_to_utf8(bytes, PATH_SIZE, out, PATH_SIZE);
	for (char *p = out; *p; p++)
		if (*p == '\\')
			*p = '/';
}

int find_path(const char *dir, const char *relPath, char *out, size_t outSize)
{
	char path[PATH_SIZE], part[256];
	snprintf(path, sizeof path, "%s", dir);
	while (*relPath) {
		size_t n = strcspn(relPath, "/");
		if (n >= sizeof part)
			return -1;
		if (n) {
			memcpy(part, relPath, n);
			part[n] = 0;
			DIR *d = opendir(path);
			struct dirent *e = NULL;
			if (!d)
				return -1;
			while ((e = readdir(d)) && strcasecmp(e->d_name, part) != 0)
				;
			size_t len = strlen(path);
			if (e)
				snprintf(path + len, sizeof path - len, "%s%s", len && path[len - 1] == '/' ? "" : "/", e->d_name);
			closedir(d);
			if (!e)
				return -1;
		}
		relPath += n + (relPath[n] == '/');
	}
	snprintf(out, outSize, "%s", path);
	return 0;
}

static unsigned char *read_file(const char *path, size_t *size)
{
	FILE *f = fopen(path, "rb");
	unsigned char *data = NULL;
	long n = -1;
	if (!f)
		return NULL;
	if (fseek(f, 0, SEEK_END) == 0 && (n = ftell(f)) >= 0 && fseek(f, 0, SEEK_SET) == 0 && (data = malloc(n + 1))
		&& fread(data, 1, (size_t)n, f) != (size_t)n) {
		free(data);
		data = NULL;
	}
	fclose(f);
	*size = (size_t)n;
	return data;
}

/* Reads <Windows folder>/<relPath> of a system passed as byte[]. */
static unsigned char *read_system_file(const void *systemFolder, const char *relPath, size_t *size)
{
	char folder[PATH_SIZE], path[PATH_SIZE + 64];
	if (!systemFolder)
		return NULL;
	path_from_bytes(systemFolder, folder);
	snprintf(path, sizeof path, "%s/%s", folder, relPath);
	return find_path(*path == '/' ? "/" : ".", path, folder, sizeof folder) == 0 ? read_file(folder, size) : NULL;
}

static void module_folder(char *out, size_t size)
{
	Dl_info info;
	snprintf(out, size, "%s", dladdr((void *)module_folder, &info) && info.dli_fname ? info.dli_fname : "./");
	char *slash = strrchr(out, '/');
	if (slash)
		*slash = 0;
	if (!*out)
		snprintf(out, size, "%s", slash ? "/" : ".");
}

void trace(const char *format, ...)
{
	char path[PATH_SIZE + 16], stamp[32];
	if (!*logFolder)
		return;
	snprintf(path, sizeof path, "%s/vUtils.log", logFolder);
	FILE *f = fopen(path, "a");
	if (!f)
		return;
	time_t now = time(NULL);
	struct tm tm;
	strftime(stamp, sizeof stamp, "%Y-%m-%d %H:%M:%S", localtime_r(&now, &tm));
	fprintf(f, "%s ", stamp);
	va_list args;
	va_start(args, format);
	vfprintf(f, format, args);
	va_end(args);
	fputc('\n', f);
	fclose(f);
}

/* Sets the log folder by its placement, makes it, and starts writing vUtils.log there. */
void InitializeLogTracer(int placementType, const uint16_t *company, const uint16_t *product, const uint16_t *pathToLogFolder)
{
	char c[256], p[256], given[PATH_SIZE], folder[PATH_SIZE];
	utf16_to_utf8(company, SIZE_MAX, c, sizeof c);
	utf16_to_utf8(product, SIZE_MAX, p, sizeof p);
	utf16_to_utf8(pathToLogFolder, SIZE_MAX, given, sizeof given);
	const char *home = getenv("HOME"), *dataHome = getenv("XDG_DATA_HOME");
	switch (placementType) {
	case UserFolderPath:
	case UserFilePath:
		snprintf(folder, sizeof folder, "%s", given);
		if (placementType == UserFilePath) {  /* the folder of the file */
			char *slash = strrchr(folder, '/');
			if (slash)
				slash[slash == folder] = 0;
			else
				strcpy(folder, ".");
		}
		break;
	case SystemPath:
		snprintf(folder, sizeof folder, "/var/log/%s/%s", c, p);
		break;
	case EvmcStyle:
		if (dataHome && *dataHome)
			snprintf(folder, sizeof folder, "%s/%s/%s/Logs", dataHome, c, p);
		else
			snprintf(folder, sizeof folder, "%s/.local/share/%s/%s/Logs", home ? home : "", c, p);
		break;
	default:
		module_folder(folder, sizeof folder);
	}
	for (char *s = folder + 1; *s; s++)
		if (*s == '/') {
			*s = 0;
			mkdir(folder, 0755);
			*s = '/';
		}
	mkdir(folder, 0755);
	snprintf(logFolder, sizeof logFolder, "%s", folder);
	trace("log tracer started: %s %s", c, p);
}

/* The log folder: the one InitializeLogTracer set, else the folder of this library (NearExeModule). */
void GetLogFolderPath(uint16_t *buffer, int sizebuf)
{
	char folder[PATH_SIZE];
	if (*logFolder)
		snprintf(folder, sizeof folder, "%s", logFolder);
	else
		module_folder(folder, sizeof folder);
	if (buffer && sizebuf > 0)
		utf8_to_utf16(folder, buffer, (size_t)sizebuf);
}

/* A migration id unique to this serial number, moment and process: "<serial hash>-<time>-<pid>--<number>".
 * The serial number comes as ASCII bytes; it ends at the first byte that is not a visible character. */
int CreateSessionId(const char *serialNumber, int sessionNumber, char *buffer, int bufferLength)
{
	uint32_t hash = 2166136261u;  /* FNV-1a */
	for (int i = 0; serialNumber && i < 24 && isgraph((unsigned char)serialNumber[i]); i++)
		hash = (hash ^ (unsigned char)serialNumber[i]) * 16777619u;
	struct timespec now;
	struct tm tm;
	char id[SESSION_ID_MAX_LENGTH + 1], stamp[16];
	clock_gettime(CLOCK_REALTIME, &now);
	strftime(stamp, sizeof stamp, "%Y%m%d%H%M%S", localtime_r(&now.tv_sec, &tm));
	int n = snprintf(id, sizeof id, "%08X-%s%03ld-%X--%d", hash, stamp, now.tv_nsec / 1000000, (unsigned)getpid(), sessionNumber);
	if (!buffer || n < 0 || n >= (int)sizeof id || n >= bufferLength)
		return 0;
	memcpy(buffer, id, (size_t)n + 1);
	return 1;
}

static int contains_utf16(const unsigned char *data, size_t size, const char *text)
{
	size_t n = strlen(text);
	for (size_t i = 0; i + 2 * n <= size; i++) {
		size_t k = 0;
		while (k < n && data[i + 2 * k + 1] == 0 && tolower(data[i + 2 * k]) == text[k])
			k++;
		if (k == n)
			return 1;
	}
	return 0;
}

/* The HAL of the Windows system in systemFolder (UTF-16 bytes): the original file name that the version
 * resource of its system32\hal.dll gives. */
int GetSystemHalType(const void *systemFolder)
{
	static const struct { const char *name; int type; } hals[] = {  /* HalType values */
		{ "halmacpi.dll", 3 }, { "halaacpi.dll", 4 }, { "halacpi.dll", 5 }, { "halmps.dll", 1 },
		{ "halapic.dll", 0 }, { "halsp.dll", 6 }, { "hal.dll", 2 },
	};
	size_t size;
	unsigned char *data = read_system_file(systemFolder, "system32/hal.dll", &size);
	int type = HalUndefined;
	for (size_t i = 0; data && i < sizeof hals / sizeof hals[0] && type == HalUndefined; i++)
		if (contains_utf16(data, size, hals[i].name))
			type = hals[i].type;
	free(data);
	return type;
}

/* The OsVersion of the Windows system in systemFolder (UTF-16 bytes), from the file version of its
 * system32\ntoskrnl.exe (VS_FIXEDFILEINFO); returns 0 when there is no such file. */
int GetSystemVersion(const void *systemFolder, int *osVersion)
{
	size_t size;
	unsigned char *data = read_system_file(systemFolder, "system32/ntoskrnl.exe", &size);
	int found = 0;
	*osVersion = 0;  /* Unknown */
	for (size_t i = 0; data && i + 12 <= size && !found; i += 4) {
		uint32_t signature, version;
		memcpy(&signature, data + i, 4);
		if ((found = signature == 0xFEEF04BD)) {
			memcpy(&version, data + i + 8, 4);  /* dwFileVersionMS: major << 16 | minor */
			switch (version) {
			case 0x40000: *osVersion = 0x01; break;  /* WinNT */
			case 0x50000: *osVersion = 0x02; break;  /* Win2K */
			case 0x50001: *osVersion = 0x04; break;  /* WinXP */
			case 0x50002: *osVersion = 0x08; break;  /* Win2K3 */
			case 0x60000: *osVersion = 0x10; break;  /* WinVista */
			}
		}
	}
	free(data);
	return found;
}

static int replace_all(unsigned char *data, size_t size, const void *from, const void *to, size_t n)
{
	static const unsigned char zero[8];
	int count = 0;
	if (!memcmp(from, to, n) || !memcmp(from, zero, n))
		return 0;
	for (size_t i = 0; i + n <= size; i++)
		if (!memcmp(data + i, from, n)) {
			memcpy(data + i, to, n);
			count++;
			i += n - 1;
		}
	return count;
}

/* Points the Vista boot loader of the volume (its Boot\BCD store) from the old system partition (disk
 * signature, partition offset) to the new one; returns nonzero when the store names the new one. */
int UpdateVistaLoader(const char *volume, BootOsInfo oldInfo, BootOsInfo newInfo)
{
	char path[PATH_SIZE];
	size_t size;
	unsigned char *data;
	if (!volume || find_path(volume, "Boot/BCD", path, sizeof path) || !(data = read_file(path, &size)))
		return 0;
	int changes = replace_all(data, size, &oldInfo.patitionOffset, &newInfo.patitionOffset, 8)
		+ replace_all(data, size, &oldInfo.diskSignature, &newInfo.diskSignature, 4);
	int ok = memmem(data, size, &newInfo.patitionOffset, 8) != NULL;
	if (ok && changes) {
		FILE *f = fopen(path, "wb");
		ok = f && fwrite(data, 1, size, f) == size;
		if (f && fclose(f))
			ok = 0;
	}
	free(data);
	trace("UpdateVistaLoader %s: %d changes", path, changes);
	return ok;
}

/* Whether setupFolder holds a prepared driver set for the Windows system in systemFolder (both UTF-16
 * bytes): the system folder is there, the setup folder holds files, and a kernel set names a HAL. */
int ValidateInstallFolder(const void *systemFolder, const void *setupFolder, int migrationType, int halType)
{
	char system[PATH_SIZE], setup[PATH_SIZE], file[PATH_SIZE + 256];
	struct stat st;
	int files = 0;
	if (!systemFolder || !setupFolder)
		return 0;
	path_from_bytes(systemFolder, file);
	path_from_bytes(setupFolder, setup);
	if (find_path(*file == '/' ? "/" : ".", file, system, sizeof system) || stat(system, &st) || !S_ISDIR(st.st_mode) || (migrationType == 0 && (halType < 0 || halType >= HalUndefined)))
		return 0;
	DIR *d = opendir(setup);
	for (struct dirent *e; d && (e = readdir(d));) {
		snprintf(file, sizeof file, "%s/%s", setup, e->d_name);
		files += !stat(file, &st) && S_ISREG(st.st_mode);
	}
	if (d)
		closedir(d);
	return files > 0;
}

/* The file of the product's virtual-disk driver for this machine's architecture */
void GetVirtualDiskDriverFileName(uint16_t *buffer, int sizebuf)
{
	struct utsname u;
	int x64 = uname(&u) == 0 && strstr(u.machine, "64") != NULL;
	if (buffer && sizebuf > 0)
		utf8_to_utf16(x64 ? "invsvd_x64.sys" : "invsvd.sys", buffer, (size_t)sizebuf);
}

/* The Windows "member of Administrators" is root here. */
int IsCurrentUserAdministrator(void)
{
	return geteuid() == 0;
}
