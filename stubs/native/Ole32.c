/* Stand-in for Windows' Ole32.dll: there is no COM here, so a message filter has nothing to
   filter. CoRegisterMessageFilter accepts the new filter and, owning none, hands back none. */
#include <stddef.h>

int CoRegisterMessageFilter(void *new_filter, void **old_filter)
{
    (void)new_filter;
    if (old_filter) *old_filter = NULL;
    return 0; /* S_OK */
}
