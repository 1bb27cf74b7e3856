/*
 * Stand-in for the kernel32.dll calls of MemMappedFile.cs (named shared memory and named
 * auto-reset events), over POSIX shared memory and named semaphores, so that a second start of
 * the log book finds the first and hands it its arguments. Built by VixWinLogBook.csproj into
 * libkernel32.so and mapped there by App.config's dllmap (kernel32.dll -> libkernel32.so).
 *
 * Names are per user: "/k32_<uid>_<name>". A mapping counts as existing only while some process
 * holds a handle to it (a shared flock on its descriptor), as on Windows; a left-over one from a
 * process that died is removed when found. A view is the shared block after a 16-byte header that
 * holds the block's length for UnmapViewOfFile.
 */
#include <errno.h>
#include <fcntl.h>
#include <semaphore.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/file.h>
#include <sys/mman.h>
#include <sys/stat.h>
#include <time.h>
#include <unistd.h>

#define VIEW_HEADER 16
#define WAIT_OBJECT_0 0u
#define WAIT_TIMEOUT 0x102u
#define WAIT_FAILED 0xFFFFFFFFu
#define INFINITE 0xFFFFFFFFu

typedef struct {
    int is_event;
    int fd;          /* mapping */
    sem_t *sem;      /* event */
    char name[256];
} handle_t;

static void object_name(char *out, size_t size, const char *name)
{
    char *p;
    snprintf(out, size, "/k32_%u_%s", (unsigned)getuid(), name ? name : "");
    for (p = out + 1; *p; p++)
        if (*p == '/' || *p == '\\')
            *p = '_';
}

static handle_t *new_handle(const char *name)
{
    handle_t *h = calloc(1, sizeof(handle_t));
    object_name(h->name, sizeof h->name, name);
    h->fd = -1;
    return h;
}

/* flProtect, dwMaximumSizeHigh and the file handle (always the paging file here) are ignored */
void *CreateFileMapping(uint32_t hFile, void *lpAttributes, uint32_t flProtect,
                        uint32_t dwMaximumSizeHigh, uint32_t dwMaximumSizeLow, const char *lpName)
{
    handle_t *h = new_handle(lpName);
    struct stat st;
    (void)hFile; (void)lpAttributes; (void)flProtect; (void)dwMaximumSizeHigh;
    h->fd = shm_open(h->name, O_CREAT | O_RDWR, 0600);
    if (h->fd < 0 || flock(h->fd, LOCK_SH) != 0 || fstat(h->fd, &st) != 0
        || (st.st_size < VIEW_HEADER + (off_t)dwMaximumSizeLow
            && ftruncate(h->fd, VIEW_HEADER + (off_t)dwMaximumSizeLow) != 0)) {
        if (h->fd >= 0)
            close(h->fd);
        free(h);
        return NULL;
    }
    return h;
}

void *OpenFileMapping(uint32_t dwDesiredAccess, int bInheritHandle, const char *lpName)
{
    handle_t *h = new_handle(lpName);
    (void)dwDesiredAccess; (void)bInheritHandle;
    h->fd = shm_open(h->name, O_RDWR, 0600);
    if (h->fd >= 0 && flock(h->fd, LOCK_EX | LOCK_NB) == 0) {
        shm_unlink(h->name); /* nobody holds it: left over from a process that died */
        close(h->fd);
        h->fd = -1;
    }
    if (h->fd < 0 || flock(h->fd, LOCK_SH) != 0) {
        if (h->fd >= 0)
            close(h->fd);
        free(h);
        return NULL;
    }
    return h;
}

void *MapViewOfFile(void *hFileMappingObject, uint32_t dwDesiredAccess, uint32_t dwFileOffsetHigh,
                    uint32_t dwFileOffsetLow, uint32_t dwNumberOfBytesToMap)
{
    handle_t *h = hFileMappingObject;
    struct stat st;
    char *base;
    (void)dwDesiredAccess; (void)dwFileOffsetHigh; (void)dwFileOffsetLow; (void)dwNumberOfBytesToMap;
    if (!h || h->is_event || fstat(h->fd, &st) != 0)
        return NULL;
    base = mmap(NULL, st.st_size, PROT_READ | PROT_WRITE, MAP_SHARED, h->fd, 0);
    if (base == MAP_FAILED)
        return NULL;
    *(size_t *)base = st.st_size;
    return base + VIEW_HEADER;
}

int UnmapViewOfFile(void *lpBaseAddress)
{
    char *base = (char *)lpBaseAddress - VIEW_HEADER;
    return lpBaseAddress && munmap(base, *(size_t *)base) == 0;
}

/* Auto-reset events only (bManualReset is ignored) */
void *CreateEvent(void *lpEventAttributes, int bManualReset, int bInitialState, const char *lpName)
{
    handle_t *h = new_handle(lpName);
    (void)lpEventAttributes; (void)bManualReset;
    h->is_event = 1;
    h->sem = sem_open(h->name, O_CREAT, 0600, bInitialState ? 1 : 0);
    if (h->sem == SEM_FAILED) {
        free(h);
        return NULL;
    }
    return h;
}

int SetEvent(void *hEvent)
{
    handle_t *h = hEvent;
    int value = 0;
    if (!h || !h->is_event || sem_getvalue(h->sem, &value) != 0)
        return 0;
    return value > 0 || sem_post(h->sem) == 0; /* an event is set once, not counted */
}

uint32_t WaitForSingleObject(void *hHandle, uint32_t dwMilliseconds)
{
    handle_t *h = hHandle;
    struct timespec until;
    int rc;
    if (!h || !h->is_event)
        return WAIT_FAILED;
    if (dwMilliseconds == INFINITE)
        rc = sem_wait(h->sem);
    else {
        clock_gettime(CLOCK_REALTIME, &until);
        until.tv_sec += dwMilliseconds / 1000;
        until.tv_nsec += (long)(dwMilliseconds % 1000) * 1000000L;
        if (until.tv_nsec >= 1000000000L) {
            until.tv_sec++;
            until.tv_nsec -= 1000000000L;
        }
        while ((rc = sem_timedwait(h->sem, &until)) != 0 && errno == EINTR)
            ;
    }
    if (rc == 0)
        return WAIT_OBJECT_0;
    return errno == ETIMEDOUT ? WAIT_TIMEOUT : WAIT_FAILED;
}

/* Closing the last handle of a mapping removes its name, as Windows drops the object */
int CloseHandle(void *hObject)
{
    handle_t *h = hObject;
    if (!h)
        return 0;
    if (h->is_event)
        sem_close(h->sem);
    else {
        if (flock(h->fd, LOCK_EX | LOCK_NB) == 0)
            shm_unlink(h->name);
        close(h->fd);
    }
    free(h);
    return 1;
}
