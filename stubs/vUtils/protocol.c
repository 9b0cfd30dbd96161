/* Stand-in for vUtils.dll: the protocol client (InvProtocol's General region and GetClientLicenseInfo).
 * There is no agent to reach here, so each session carries a plain stand-in of the agent that it asks:
 * - the licence service (InvUtility.LicenseServer = 1) answers every ask, and every licence query, with
 *   LicenseServerResponseCode.SerialNumberNotFound: it holds no licence, so it always refuses;
 * - the tool agents (capture, migration, mount, shutdown, boot configurator) answer GetStatus with a
 *   ResponseToolStatus; each GetStatus moves the agent on by half a state, through all of the tool's
 *   states to completion; BreakExecution stops it where it is. An agent that has ended (completed or
 *   broken) still answers GetStatus with where it ended, and IsServerAvailable then returns 0; the tool's
 *   program (agent/agent.c) learns how its agent ended from the file $TMPDIR/vutils-agent-<migration id>.
 *   An agent whose session is released while it runs stops as broken.
 * Calls return nonzero on success and 0 on failure; GetProtocolError tells why. */
#include <pthread.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <unistd.h>
#include "vutils.h"

enum { LicenseServer = 1 };
enum { BreakExecution = 1, GetStatus = 2, SkipBadSector = 300, SkipAllBadSectors = 301 };
enum { SerialNumberNotFound = 9, InvalidArgument = 4, GetLicenseDetails = 6 };
enum { Running, Completed, Broken };
enum { WriteDetailedLog = 2 };  /* InvProtocolOptions */

/* The agents by InvUtility value, with the number of their tool's states (CaptureToolState, ...). */
static const struct { int target, operations; const char *name; } agents[] = {
	{ LicenseServer, 0, "licence service" }, { 10, 5, "capture" }, { 12, 3, "migration" },
	{ 13, 5, "capture x64" }, { 15, 2, "mount" }, { 18, 1, "shutdown" }, { 20, 3, "boot configurator" },
};

typedef struct Session {
	struct Session *next;
	int agent, options, state, steps;
	char host[HOST_NAME_MAX_LENGTH + 1], migrationId[SESSION_ID_MAX_LENGTH + 1];
	ResponseToolStatus response;  /* the pending response (the largest kind) */
	int responseLength;           /* 0: none pending */
	int error, windowsError;
} Session;

static Session *sessions;
static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;

static int find_agent(int target)
{
	for (size_t i = 0; i < sizeof agents / sizeof agents[0]; i++)
		if (agents[i].target == target)
			return (int)i;
	return -1;
}

static Session *lookup(void *handle)
{
	for (Session *s = sessions; s; s = s->next)
		if (s == handle)
			return s;
	return NULL;
}

/* Takes the lock and returns the session, or NULL (lock released) when the handle is not an open session. */
static Session *enter(void *handle)
{
	pthread_mutex_lock(&lock);
	Session *s = lookup(handle);
	if (!s)
		pthread_mutex_unlock(&lock);
	return s;
}

static int leave(Session *s, int error, int windowsError)
{
	s->error = error;
	s->windowsError = windowsError;
	pthread_mutex_unlock(&lock);
	return error == NoError;
}

static void respond_licence(Session *s, int askCode, int responseCode)
{
	LicenseResponse *r = (LicenseResponse *)&s->response;
	r->Header.TotalLength = sizeof *r;
	r->Header.AskCode = askCode;
	r->ResponseCode = responseCode;
	s->responseLength = sizeof *r;
}

static void respond_status(Session *s)
{
	ResponseToolStatus *r = &s->response;
	int total = agents[s->agent].operations, current = (s->steps + 1) / 2;
	memset(r, 0, sizeof *r);
	r->Header.TotalLength = sizeof *r;
	r->Header.AskCode = GetStatus;
	r->TotalOperations = (int16_t)total;
	for (int i = 0; i < MAX_OPERATIONS; i++)
		r->OperationProgress[i] = i + 1 < current ? 1000 : i + 1 == current ? (int16_t)(s->steps % 2 ? 500 : 1000) : -1;
	r->CurrentOperationId = (int16_t)current;
	s->responseLength = sizeof *r;
}

/* Tells the tool's program how its agent has ended. */
static void tell_tool(Session *s)
{
	char path[4096];
	const char *tmp = getenv("TMPDIR");
	snprintf(path, sizeof path, "%s/vutils-agent-%s", tmp && *tmp ? tmp : "/tmp", s->migrationId);
	FILE *f = fopen(path, "w");
	if (f) {
		fputs(s->state == Broken ? "broken\n" : "completed\n", f);
		fclose(f);
	}
}

/* One ask to the session's agent; returns the InvProtocolError. */
static int ask(Session *s, int code)
{
	if (agents[s->agent].target == LicenseServer) {
		if (code < 1 || code > 9)  /* LicenseServerAskCode */
			return WindowsError;
		respond_licence(s, code, SerialNumberNotFound);
		trace("%p licence service: ask %d refused (serial number not found)", (void *)s, code);
		return NoError;
	}
	int before = s->state;
	switch (code) {
	case BreakExecution:
		if (s->state == Running)
			s->state = Broken;
		break;
	case GetStatus:
		if (s->state == Running && ++s->steps == 2 * agents[s->agent].operations)
			s->state = Completed;
		respond_status(s);
		break;
	case SkipBadSector:
	case SkipAllBadSectors:
		break;
	default:
		return WindowsError;
	}
	if (s->state != before)
		tell_tool(s);
	if (s->options == WriteDetailedLog || s->state != before)
		trace("%p %s agent: ask %d, step %d of %d%s", (void *)s, agents[s->agent].name, code, s->steps,
			2 * agents[s->agent].operations, s->state == Broken ? ", broken" : s->state == Completed ? ", completed" : "");
	return NoError;
}

int InitProtocolClient(int target, const char *hostAddress, const char *migrationId, int protocolOptions, void **sessionHandle)
{
	int agent = find_agent(target);
	*sessionHandle = NULL;
	if (agent < 0)
		return 0;  /* no agent of that kind is registered */
	Session *s = calloc(1, sizeof *s);
	if (!s)
		return 0;
	s->agent = agent;
	s->options = protocolOptions;
	strncpy(s->host, hostAddress ? hostAddress : ".", HOST_NAME_MAX_LENGTH);
	strncpy(s->migrationId, migrationId ? migrationId : "", SESSION_ID_MAX_LENGTH);
	pthread_mutex_lock(&lock);
	s->next = sessions;
	sessions = s;
	pthread_mutex_unlock(&lock);
	trace("%p %s agent on %s, migration '%s'", (void *)s, agents[agent].name, s->host, s->migrationId);
	*sessionHandle = s;
	return 1;
}

/* Binds a source agent's session to a target agent's: the stand-in agents need nothing from it. */
int Bind(void *sessionSourceHandle, void *sessionTargetHandle)
{
	Session *s = enter(sessionSourceHandle);
	if (!s)
		return 0;
	Session *t = lookup(sessionTargetHandle);
	if (!t || t == s)
		return leave(s, InvalidSessionHandle, 0);
	trace("%p bound to %p", (void *)s, (void *)t);
	return leave(s, NoError, 0);
}

/* The host where the agent of that kind for that migration runs: the host of its open session, else this
 * machine, where the stand-in agents run. */
int DiscoverUtility(int target, const char *key, char *hostName, int bufferLength)
{
	char host[256] = "";
	if (find_agent(target) < 0 || !hostName)
		return 0;
	pthread_mutex_lock(&lock);
	for (Session *s = sessions; s && !*host; s = s->next)
		if (agents[s->agent].target == target && key && strcmp(s->migrationId, key) == 0)
			strcpy(host, s->host);
	pthread_mutex_unlock(&lock);
	if (!*host && gethostname(host, sizeof host - 1) != 0)
		return 0;
	if ((int)strlen(host) >= bufferLength)
		return 0;
	strcpy(hostName, host);
	return 1;
}

int IsServerAvailable(void *sessionHandle)
{
	Session *s = enter(sessionHandle);
	if (!s)
		return 0;
	int available = s->state == Running;
	return leave(s, NoError, 0) && available;
}

int SetProtocolOptions(void *sessionHandle, int options)
{
	Session *s = enter(sessionHandle);
	if (!s)
		return 0;
	s->options = options;
	return leave(s, NoError, 0);
}

int SendProtocolAsk(void *sessionHandle, int code)
{
	Session *s = enter(sessionHandle);
	if (!s)
		return 0;
	int error = ask(s, code);
	return leave(s, error, error == WindowsError ? 87 /* ERROR_INVALID_PARAMETER */ : 0);
}

/* The data is an ask container: { short TotalLength; int AskCode; ... } packed to 1 byte. */
int SendProtocolAskEx(void *sessionHandle, const void *protocolData, int protocolDataSize)
{
	Session *s = enter(sessionHandle);
	if (!s)
		return 0;
	int32_t code;
	if (!protocolData || protocolDataSize < (int)sizeof(ResponseHeader))
		return leave(s, WindowsError, 87);
	memcpy(&code, (const char *)protocolData + sizeof(int16_t), sizeof code);
	int error = ask(s, code);
	return leave(s, error, error == WindowsError ? 87 : 0);
}

/* Writes the size of the pending response to *bufferSize (an int). */
int PeekProtocolResponse(void *sessionHandle, int *bufferSize)
{
	Session *s = enter(sessionHandle);
	if (!s)
		return 0;
	if (!s->responseLength)
		return leave(s, ReceiveTimeOutExceeded, 0);
	if (bufferSize)
		*bufferSize = s->responseLength;
	return leave(s, NoError, 0);
}

/* Copies the pending response into the buffer, whose bytes past the response are zeroed. */
int GetProtocolResponse(void *sessionHandle, void *buffer, int bufferSize)
{
	Session *s = enter(sessionHandle);
	if (!s)
		return 0;
	if (!s->responseLength)
		return leave(s, ReceiveTimeOutExceeded, 0);
	if (!buffer || bufferSize < s->responseLength)
		return leave(s, WindowsError, 122 /* ERROR_INSUFFICIENT_BUFFER */);
	memset(buffer, 0, (size_t)bufferSize);
	memcpy(buffer, &s->response, (size_t)s->responseLength);
	s->responseLength = 0;
	return leave(s, NoError, 0);
}

/* Returns the InvProtocolError of the session's last call, and its Windows error code in *windowsErrorCode. */
int GetProtocolError(void *sessionHandle, int *windowsErrorCode)
{
	Session *s = enter(sessionHandle);
	if (windowsErrorCode)
		*windowsErrorCode = s ? s->windowsError : 0;
	if (!s)
		return InvalidSessionHandle;
	int error = s->error;
	pthread_mutex_unlock(&lock);
	return error;
}

int ReleaseProtocol(void *sessionHandle)
{
	Session *s = enter(sessionHandle);
	if (!s)
		return 0;
	for (Session **p = &sessions; *p; p = &(*p)->next)
		if (*p == s) {
			*p = s->next;
			break;
		}
	if (s->state == Running && agents[s->agent].target != LicenseServer) {
		s->state = Broken;  /* its client has gone: the agent stops */
		tell_tool(s);
	}
	pthread_mutex_unlock(&lock);
	trace("%p released", (void *)s);
	free(s);
	return 1;
}

/* Asks the licence service at serviceLocation about the serial number; writes its answer, a
 * LicenseProtocolResponseLicenseInfo's header and ResponseCode, and returns the ResponseCode. */
int GetClientLicenseInfo(int target, const char *serialNumber, const char *serviceLocation, void *licenseInformation)
{
	int code = serialNumber && *serialNumber ? SerialNumberNotFound : InvalidArgument;
	if (licenseInformation) {
		LicenseResponse r = { { sizeof r, GetLicenseDetails }, code };
		memcpy(licenseInformation, &r, sizeof r);
	}
	trace("licence service at %s: licence query refused (%d)", serviceLocation ? serviceLocation : ".", code);
	return code;
}
