/* Stand-in for vUtils.dll, the product's native library (licence service client, tool-agent protocol,
 * system helpers): what its parts share. The managed callers are InvProtocol, InvMountProtocol and
 * UserCredentials (009_SharedCore); on Linux x64 their StdCall is the plain C convention. */
#ifndef VUTILS_H
#define VUTILS_H

#include <stddef.h>
#include <stdint.h>

/* InvProtocolError, as the managed enum numbers it */
enum { NoError, ReceiverNotRegistered, NetworkNotAvailable, SendTimeOutExceeded, ReceiveTimeOutExceeded,
	InvalidSessionHandle, WindowsError };

#define SESSION_ID_MAX_LENGTH 64  /* InvProtocol.SessionIdMaxLength */
#define HOST_NAME_MAX_LENGTH 64   /* InvProtocol.HostNameMaxLength */
#define MAX_OPERATIONS 16
#define OPERATION_STRING_LENGTH 260

/* Wire containers, packed to 1 byte like the managed containers (Pack = 1). Every response starts with
 * the header: the managed LicenseProtocolResponseHeader is { short TotalLength; LicenseServerAskCode AskCode; }. */
#pragma pack(push, 1)
typedef struct {
	int16_t TotalLength;  /* bytes of the whole response */
	int32_t AskCode;      /* the ask that it answers */
} ResponseHeader;

typedef struct {          /* every answer of the licence service: LicenseProtocolResponse* */
	ResponseHeader Header;
	int32_t ResponseCode; /* LicenseServerResponseCode */
} LicenseResponse;

typedef struct {          /* answer to InvToolAskCode.GetStatus: InvToolContainers.ResponseToolStatus */
	ResponseHeader Header;
	int16_t TotalOperations;                      /* number of the tool's states */
	int16_t OperationProgress[MAX_OPERATIONS];    /* per state, tenths of a percent; -1: not begun */
	int16_t CurrentOperationId;                   /* 1-based; 0: none begun */
	uint16_t CurrentOperationString[OPERATION_STRING_LENGTH]; /* UTF-16, NUL-terminated */
} ResponseToolStatus;
#pragma pack(pop)

/* UTF-16 (what CharSet.Unicode and Encoding.Unicode give) to and from UTF-8 */
void utf16_to_utf8(const uint16_t *in, size_t maxChars, char *out, size_t outSize);
void utf8_to_utf16(const char *in, uint16_t *out, size_t outChars);

/* Finds relPath ('/'-separated) under dir, each part matched without regard to case, as Windows does
 * on a mounted volume; returns 0 and the real path in out, or -1. */
int find_path(const char *dir, const char *relPath, char *out, size_t outSize);

/* Appends a line to vUtils.log in the log folder, once InitializeLogTracer has set it. */
void trace(const char *format, ...);

#endif
