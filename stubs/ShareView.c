/* Stand-in for the iOS plug-in's native share sheet, which ShareController calls through
 * [DllImport("__Internal")]: it prints the message and the name of the object that asked (see
 * README). Built by Stubs.csproj; Assembly-CSharp.dll.config points Mono at it. */
#include <stdio.h>

void showShareView(const char *gameObjectName, const char *message)
{
	printf("Share view from %s: %s\n", gameObjectName, message);
	fflush(stdout);
}
