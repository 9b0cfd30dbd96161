/* Stand-in for the product's tool programs that ToolLauncher starts: vcct.exe (capture), vcmt.exe
 * (migration), vcshutdown.exe (shutdown) and BootConfigurator.exe. Their work on Windows volumes has no stand-in; their protocol agent is the stand-in in
 * protocol.c, which runs in the launching process. So this program lives as long as that agent: it waits
 * until the agent of its migration (/mid) has ended, then exits 0 when it completed and 30
 * (InvToolExitCode.CancelledByUser) when it was broken. The capture tool first writes the mounted devices
 * index "<image>.hmb" that CaptureTool reads, one line "<volume> <image>" for each /vol. */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <unistd.h>

int main(int argc, char **argv)
{
	const char *mid = NULL, *image = NULL, *tmp = getenv("TMPDIR");
	int capture = strstr(argv[0], "vcct") != NULL;
	for (int i = 1; i < argc; i++) {
		if (argv[i][0] != '/' || strchr(argv[i] + 1, '/') || strchr(argv[i] + 1, '\\'))
			image = argv[i];  /* a value: the last one of the capture tool is its image file */
		else if (!strcasecmp(argv[i], "/mid") && i + 1 < argc)
			mid = argv[++i];
		else if (i + 1 < argc && argv[i + 1][0] != '/' && strcasecmp(argv[i], "/vol"))
			i++;  /* an option's value */
	}
	if (capture && image) {
		char path[4096];
		snprintf(path, sizeof path, "%s.hmb", image);
		FILE *index = fopen(path, "w");
		if (!index)
			return 2;  /* ERROR_FILE_NOT_FOUND */
		for (int i = 1; i + 1 < argc; i++)
			if (!strcasecmp(argv[i], "/vol"))
				fprintf(index, "%s %s\r\n", argv[i + 1], image);
		fclose(index);
	}
	if (!mid)
		return 0;

	char state[4096], outcome[16] = "";
	snprintf(state, sizeof state, "%s/vutils-agent-%s", tmp && *tmp ? tmp : "/tmp", mid);
	for (;;) {
		FILE *f = fopen(state, "r");
		if (f) {
			int n = fscanf(f, "%15s", outcome);
			fclose(f);
			if (n == 1) {
				unlink(state);
				return strcmp(outcome, "broken") == 0 ? 30 : 0;
			}
		}
		usleep(100 * 1000);
	}
}
