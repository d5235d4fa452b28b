/* Stand-in for the web page's openWindow (a browser's window.open): prints the address the
   browser would open. */
#include <stdio.h>

void openWindow(const char *url)
{
    printf("Browser opens: %s\n", url);
    fflush(stdout);
}
