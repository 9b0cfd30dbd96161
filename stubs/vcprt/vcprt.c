/* Stand-in for vcprt.dll, the product's native runtime helper; LocalShareUserAccount (009_SharedCore)
 * declares from it only IsCurrentUserAdministrator. */
#include <unistd.h>

/* The Windows "member of Administrators" is root here. */
int IsCurrentUserAdministrator(void)
{
	return geteuid() == 0;
}
