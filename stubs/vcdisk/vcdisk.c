/*
 * Stand-in for the product's virtual-disk driver and its native API (LoadDiskDriver, OpenDiskDriver, MountImage,
 * QueryMountedImages, UnmountImage, UnloadDiskDriver), which vcmount called as native code of its mixed-mode image.
 * A plain device: it attaches no disk, it records the images mounted and unmounted (each image opened with the
 * access asked for, numbered, given one volume with a fresh GUID) and lists them in the driver's
 * VDD_DISK_IMAGE_LIST layout. Errors are Win32 codes. 001_vcmount/vcmount.csproj builds it into bin/libvcdisk.so,
 * which Mono finds under the DllImport name "vcdisk".
 */
#include <errno.h>
#include <fcntl.h>
#include <stdint.h>
#include <stdlib.h>
#include <string.h>
#include <sys/random.h>
#include <unistd.h>

#define ERROR_FILE_NOT_FOUND 2
#define ERROR_ACCESS_DENIED 5
#define ERROR_INVALID_HANDLE 6
#define ERROR_GEN_FAILURE 31
#define ERROR_INVALID_PARAMETER 87
#define ERROR_INSUFFICIENT_BUFFER 122
#define ERROR_NOT_FOUND 1168

struct image {
	struct image *next;
	uint32_t number;
	int32_t disk;
	uint8_t read_only;
	uint8_t volume[16];
	uint16_t *path; /* UTF-16, as the caller gave it */
	size_t path_units; /* with the terminating 0 */
};

static struct device {
	int loaded;
	struct image *images;
	uint32_t last_number;
} device;

static size_t units(const uint16_t *s)
{
	size_t n = 0;
	while (s[n])
		n++;
	return n + 1;
}

/* The UTF-8 form of a UTF-16 path, for the file system; the caller frees it. */
static char *utf8(const uint16_t *s)
{
	char *out = malloc(units(s) * 3), *o = out;
	for (; *s; s++) {
		uint32_t c = *s;
		if (c >= 0xD800 && c < 0xDC00 && s[1] >= 0xDC00 && s[1] < 0xE000)
			c = 0x10000 + ((c - 0xD800) << 10) + (*++s - 0xDC00);
		if (c < 0x80)
			*o++ = c;
		else {
			int n = c < 0x800 ? 1 : c < 0x10000 ? 2 : 3;
			*o++ = (0xFF00 >> (n + 1)) | (c >> 6 * n);
			while (n--)
				*o++ = 0x80 | ((c >> 6 * n) & 0x3F);
		}
	}
	*o = 0;
	return out;
}

static uint32_t error_of(int e)
{
	return e == ENOENT || e == ENOTDIR ? ERROR_FILE_NOT_FOUND
		: e == EACCES || e == EPERM || e == EROFS || e == EISDIR ? ERROR_ACCESS_DENIED : ERROR_GEN_FAILURE;
}

/* Loads the driver from its file: the file must be there. */
uint32_t LoadDiskDriver(const uint16_t *path)
{
	if (!path)
		return ERROR_INVALID_PARAMETER;
	char *name = utf8(path);
	int there = access(name, R_OK);
	int e = errno;
	free(name);
	if (there != 0)
		return error_of(e);
	device.loaded = 1;
	return 0;
}

uint32_t OpenDiskDriver(void **handle)
{
	if (!device.loaded)
		return ERROR_FILE_NOT_FOUND;
	*handle = &device;
	return 0;
}

uint32_t MountImage(void *handle, const uint16_t *path, int32_t read_only, uint16_t letter, int32_t *disk, uint32_t *number)
{
	if (handle != &device || !device.loaded)
		return ERROR_INVALID_HANDLE;
	if (!path)
		return ERROR_INVALID_PARAMETER;
	char *name = utf8(path);
	int fd = open(name, read_only ? O_RDONLY : O_RDWR);
	int e = errno;
	free(name);
	if (fd < 0)
		return error_of(e);
	close(fd);

	struct image *image = calloc(1, sizeof *image);
	image->number = ++device.last_number;
	image->disk = (int32_t)image->number;
	image->read_only = read_only != 0;
	getrandom(image->volume, sizeof image->volume, 0);
	image->path_units = units(path);
	image->path = malloc(image->path_units * 2);
	memcpy(image->path, path, image->path_units * 2);
	image->next = device.images;
	device.images = image;
	*disk = image->disk;
	*number = image->number;
	return 0;
}

/* The list: a count, then one entry per image at offsets from the first entry:
   +0 read-only, +4 image number, +8 disk number, +12 volume count, +16 path offset, +20 next entry's offset,
   +24 the volume GUIDs (16 bytes each), then the path (UTF-16, 0-terminated). */
uint32_t QueryMountedImages(void *handle, uint8_t *list, uint32_t size)
{
	if (handle != &device || !device.loaded)
		return ERROR_INVALID_HANDLE;
	size_t need = 4, count = 0;
	for (struct image *i = device.images; i; i = i->next, count++)
		need += (24 + 16 + i->path_units * 2 + 3) & ~(size_t)3;
	if (need > size)
		return ERROR_INSUFFICIENT_BUFFER;

	uint8_t *entries = list + 4, *target = entries;
	*(uint32_t *)list = (uint32_t)count;
	for (struct image *i = device.images; i; i = i->next) {
		uint32_t path_offset = (uint32_t)(target - entries) + 24 + 16;
		uint32_t next = (path_offset + i->path_units * 2 + 3) & ~3u;
		memset(target, 0, 24);
		target[0] = i->read_only;
		*(uint32_t *)(target + 4) = i->number;
		*(int32_t *)(target + 8) = i->disk;
		*(uint32_t *)(target + 12) = 1;
		*(uint32_t *)(target + 16) = path_offset;
		*(uint32_t *)(target + 20) = next;
		memcpy(target + 24, i->volume, 16);
		memcpy(entries + path_offset, i->path, i->path_units * 2);
		target = entries + next;
	}
	return 0;
}

uint32_t UnmountImage(void *handle, uint32_t number, int32_t force)
{
	if (handle != &device || !device.loaded)
		return ERROR_INVALID_HANDLE;
	for (struct image **p = &device.images; *p; p = &(*p)->next) {
		if ((*p)->number == number) {
			struct image *image = *p;
			*p = image->next;
			free(image->path);
			free(image);
			return 0;
		}
	}
	return ERROR_NOT_FOUND;
}

/* Closes the handle and unloads the driver; the images still mounted go with it. */
uint32_t UnloadDiskDriver(void *handle, int32_t flags)
{
	if (handle != &device || !device.loaded)
		return ERROR_INVALID_HANDLE;
	while (device.images) {
		struct image *image = device.images;
		device.images = image->next;
		free(image->path);
		free(image);
	}
	device.loaded = 0;
	return 0;
}
