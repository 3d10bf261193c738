/* Stand-in for the device's ole32.dll: a table of registered class factories, and CoCreateInstance,
 * which asks the CLSID's factory for the object. */
#include <pthread.h>
#include <stdint.h>
#include <string.h>

#define CLASSES 16
#define REGDB_E_CLASSNOTREG ((int32_t)0x80040154)
#define E_OUTOFMEMORY ((int32_t)0x8007000E)

typedef struct { unsigned char bytes[16]; } GUID;
/* IClassFactory::CreateInstance, the fourth method (byte offset 12 on the device). */
typedef int32_t (*CreateInstance)(void *factory, void *outer, const GUID *iid, void **object);

static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;
static GUID clsids[CLASSES];
static void **factories[CLASSES];
static int count;

int32_t CoRegisterClassObject(const GUID *clsid, void **factory, uint32_t context, uint32_t flags, uint32_t *cookie)
{
    int32_t result = E_OUTOFMEMORY;
    (void)context;
    (void)flags;
    pthread_mutex_lock(&lock);
    if (count < CLASSES) {
        clsids[count] = *clsid;
        factories[count] = factory;
        *cookie = ++count;
        result = 0;
    }
    pthread_mutex_unlock(&lock);
    return result;
}

int32_t CoCreateInstance(const GUID *clsid, void *outer, uint32_t context, const GUID *iid, void **object)
{
    void **factory = NULL;
    int i;
    (void)context;
    *object = NULL;
    pthread_mutex_lock(&lock);
    for (i = 0; i < count && factory == NULL; i++)
        if (memcmp(&clsids[i], clsid, sizeof(GUID)) == 0)
            factory = factories[i];
    pthread_mutex_unlock(&lock);
    if (factory == NULL)
        return REGDB_E_CLASSNOTREG;
    return ((CreateInstance *)*factory)[3](factory, outer, iid, object);
}
