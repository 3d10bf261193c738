/* Stand-in for the device's coredll.dll: RegisterWindowMessage, and LocalAlloc and LocalFree with
 * memory below 2 GB, as on the 32-bit device, where a pointer fits in 32 bits. */
#define _GNU_SOURCE
#include <pthread.h>
#include <stdint.h>
#include <stdlib.h>
#include <string.h>
#include <sys/mman.h>

#ifndef MAP_32BIT
#define MAP_32BIT 0
#endif

#define FIRST_MESSAGE 0xC000
#define MESSAGES 0x4000
#define LOW_START 0x10000000u
#define LOW_END 0x80000000u
#define HEADER 16

static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;
static char *messages[MESSAGES];
static uintptr_t next_hint = LOW_START;

/* The same string gives the same id from 0xC000 up; 0 once the range is used up. */
unsigned int RegisterWindowMessage(const char *name)
{
    unsigned int id = 0;
    int i;
    pthread_mutex_lock(&lock);
    for (i = 0; i < MESSAGES && messages[i] != NULL; i++)
        if (strcmp(messages[i], name) == 0)
            break;
    if (i < MESSAGES) {
        if (messages[i] == NULL)
            messages[i] = strdup(name);
        id = FIRST_MESSAGE + i;
    }
    pthread_mutex_unlock(&lock);
    return id;
}

/* Zeroed memory below 2 GB; its size is kept in a header before it for LocalFree. */
void *LocalAlloc(unsigned int flags, unsigned int bytes)
{
    size_t size = (size_t)bytes + HEADER;
    size_t step = (size + 0xFFFF) & ~(size_t)0xFFFF;
    int tries;
    (void)flags;
    for (tries = 0; tries < 64; tries++) {
        uintptr_t hint;
        char *block;
        pthread_mutex_lock(&lock);
        if (next_hint + step > LOW_END)
            next_hint = LOW_START;
        hint = next_hint;
        next_hint += step;
        pthread_mutex_unlock(&lock);
        block = mmap((void *)hint, size, PROT_READ | PROT_WRITE, MAP_PRIVATE | MAP_ANONYMOUS | MAP_32BIT, -1, 0);
        if (block == MAP_FAILED)
            return NULL;
        if ((uintptr_t)block + size <= LOW_END) {
            *(size_t *)block = size;
            return block + HEADER;
        }
        munmap(block, size);
    }
    return NULL;
}

void *LocalFree(void *memory)
{
    if (memory != NULL) {
        char *block = (char *)memory - HEADER;
        munmap(block, *(size_t *)block);
    }
    return NULL;
}
