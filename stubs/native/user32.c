/*
 * Stand-in for the Windows user32 calls the reader makes: RegisterWindowMessageA and PostMessageA.
 * A registered message gets an id in 0xC000..0xFFFF from a table kept in the process: the same name
 * (without regard to case, as Windows) always gets the same id, found from a hash of the name so it
 * is usually the same in every process. There is no Win32 message queue here, so PostMessageA
 * delivers nothing and returns FALSE.
 */
#include <pthread.h>
#include <stdint.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <ctype.h>

#define FIRST_MESSAGE 0xC000
#define MESSAGE_COUNT 0x4000

static char *mNames[MESSAGE_COUNT];
static pthread_mutex_t mLock = PTHREAD_MUTEX_INITIALIZER;

/* Returns the message's id, or 0 for a null or empty name or when every id is taken. */
unsigned int RegisterWindowMessageA(const char *name)
{
    unsigned int hash = 5381, slot, i, id = 0;
    const char *c;
    if (!name || !*name)
        return 0;
    for (c = name; *c; c++)
        hash = hash * 33 + (unsigned char)tolower((unsigned char)*c);

    pthread_mutex_lock(&mLock);
    for (i = 0; i < MESSAGE_COUNT && !id; i++)
    {
        slot = (hash + i) % MESSAGE_COUNT;
        if (!mNames[slot])
            mNames[slot] = strdup(name);
        if (strcasecmp(mNames[slot], name) == 0)
            id = FIRST_MESSAGE + slot;
    }
    pthread_mutex_unlock(&mLock);
    return id;
}

int PostMessageA(void *window, unsigned int message, intptr_t wParam, intptr_t lParam)
{
    (void)window;
    (void)message;
    (void)wParam;
    (void)lParam;
    return 0;
}
