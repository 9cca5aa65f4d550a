/*
 * Stand-in for the Windows DLLs that the agent calls through P/Invoke (kernel32, advapi32,
 * userenv, wtsapi32, msi) when it runs under Mono on Linux. Mono's <dllmap> entries in the
 * agent's App.config point those DLL names here. Each function does its job with the Linux
 * equivalent:
 *   - tokens carry a uid; the account this process runs under is the system account
 *     (S-1-5-18), any other uid is S-1-5-21-<hostid>-0-0-<uid>; logged-on users come from utmp;
 *   - CreateProcessAsUser forks and runs the command line with /bin/sh -c in its own process
 *     group, held before exec while CREATE_SUSPENDED until ResumeThread;
 *   - a job object posts NEW_PROCESS, EXIT_PROCESS and, once no process of the group is left,
 *     ACTIVE_PROCESS_ZERO to its completion port; the port's handle is a Mono wait handle (made
 *     through Mono's embedding API), set while packets are queued, as a port is on Windows;
 *   - LoadLibrary/GetProcAddress are dlopen/dlsym, CreateSymbolicLink is symlink, MoveFileEx is
 *     rename; there is no installer database, so the MSI queries find no product.
 * Handles are small multiples of 4, as on Windows; strings cross as UTF-16; the last error is
 * left in errno, where Mono reads it for SetLastError.
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <fcntl.h>
#include <pthread.h>
#include <pwd.h>
#include <signal.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/stat.h>
#include <sys/wait.h>
#include <time.h>
#include <unistd.h>
#include <utmpx.h>

typedef int BOOL;
typedef uint32_t DWORD;
typedef uint16_t WCHAR;
typedef void *HANDLE;

extern char **environ;

#define ERROR_ACCESS_DENIED 5
#define ERROR_INVALID_HANDLE 6
#define ERROR_GEN_FAILURE 31
#define ERROR_NOT_SUPPORTED 50
#define ERROR_INVALID_PARAMETER 87
#define ERROR_INSUFFICIENT_BUFFER 122
#define ERROR_MOD_NOT_FOUND 126
#define ERROR_PROC_NOT_FOUND 127
#define ERROR_ALREADY_EXISTS 183
#define ERROR_DIRECTORY 267
#define WAIT_TIMEOUT 258
#define ERROR_NO_MORE_ITEMS 259
#define STILL_ACTIVE 259
#define ERROR_NO_TOKEN 1008
#define ERROR_NO_SUCH_LOGON_SESSION 1312
#define ERROR_UNKNOWN_PRODUCT 1605

#define CREATE_SUSPENDED 0x4
#define CREATE_UNICODE_ENVIRONMENT 0x400
#define MOVEFILE_REPLACE_EXISTING 0x1
#define MOVEFILE_DELAY_UNTIL_REBOOT 0x4
#define JOB_OBJECT_MSG_ACTIVE_PROCESS_ZERO 4
#define JOB_OBJECT_MSG_NEW_PROCESS 6
#define JOB_OBJECT_MSG_EXIT_PROCESS 7

static BOOL fail(int error)
{
    errno = error;
    return 0;
}

static BOOL succeed(void)
{
    errno = 0;
    return 1;
}

static int win32_error(int unix_error)
{
    switch (unix_error) {
    case ENOENT: return 2;
    case ENOTDIR: return 3;
    case EACCES: case EPERM: return ERROR_ACCESS_DENIED;
    case EEXIST: return ERROR_ALREADY_EXISTS;
    case ENOMEM: return 8;
    default: return ERROR_GEN_FAILURE;
    }
}

/* UTF-16 <-> UTF-8 */

/* The UTF-16 units of text, its terminator included. */
static size_t units_of(const WCHAR *text)
{
    size_t n = 0;
    while (text[n])
        n++;
    return n + 1;
}

static char *utf8(const WCHAR *text)
{
    if (!text)
        return NULL;
    size_t length = units_of(text) - 1;
    char *out = malloc(length * 3 + 1), *p = out;
    for (size_t i = 0; i < length; i++) {
        uint32_t c = text[i];
        if (c >= 0xD800 && c < 0xDC00 && i + 1 < length && text[i + 1] >= 0xDC00 && text[i + 1] < 0xE000)
            c = 0x10000 + ((c - 0xD800) << 10) + (text[++i] - 0xDC00);
        if (c < 0x80) {
            *p++ = c;
        } else if (c < 0x800) {
            *p++ = 0xC0 | c >> 6;
            *p++ = 0x80 | (c & 0x3F);
        } else if (c < 0x10000) {
            *p++ = 0xE0 | c >> 12;
            *p++ = 0x80 | (c >> 6 & 0x3F);
            *p++ = 0x80 | (c & 0x3F);
        } else {
            *p++ = 0xF0 | c >> 18;
            *p++ = 0x80 | (c >> 12 & 0x3F);
            *p++ = 0x80 | (c >> 6 & 0x3F);
            *p++ = 0x80 | (c & 0x3F);
        }
    }
    *p = 0;
    return out;
}

/* Writes text as UTF-16 with its terminator to out (when not NULL); returns the units written. */
static size_t utf16(const char *text, WCHAR *out)
{
    const unsigned char *s = (const unsigned char *)text;
    size_t n = 0;
    while (*s) {
        uint32_t c = *s++;
        int more = c >= 0xF0 ? 3 : c >= 0xE0 ? 2 : c >= 0xC0 ? 1 : 0;
        c &= more ? 0x3F >> more : 0x7F;
        while (more-- && (*s & 0xC0) == 0x80)
            c = c << 6 | (*s++ & 0x3F);
        if (c >= 0x10000) {
            if (out) {
                out[n] = 0xD800 + ((c - 0x10000) >> 10);
                out[n + 1] = 0xDC00 + ((c - 0x10000) & 0x3FF);
            }
            n += 2;
        } else {
            if (out)
                out[n] = c;
            n++;
        }
    }
    if (out)
        out[n] = 0;
    return n + 1;
}

/* Mono, for the completion port's wait handle */

static struct {
    void *(*domain_get)(void);
    void *(*thread_attach)(void *);
    void (*thread_detach)(void *);
    void *(*get_corlib)(void);
    void *(*class_from_name)(void *, const char *, const char *);
    void *(*method_from_name)(void *, const char *, int);
    void *(*object_new)(void *, void *);
    void *(*runtime_invoke)(void *, void *, void **, void **);
    void *(*object_unbox)(void *);
    uint32_t (*gchandle_new)(void *, int);
    void *(*gchandle_get_target)(uint32_t);
} mono;

static int mono_ready(void)
{
    if (!mono.runtime_invoke) {
        mono.domain_get = dlsym(RTLD_DEFAULT, "mono_domain_get");
        mono.thread_attach = dlsym(RTLD_DEFAULT, "mono_thread_attach");
        mono.thread_detach = dlsym(RTLD_DEFAULT, "mono_thread_detach");
        mono.get_corlib = dlsym(RTLD_DEFAULT, "mono_get_corlib");
        mono.class_from_name = dlsym(RTLD_DEFAULT, "mono_class_from_name");
        mono.method_from_name = dlsym(RTLD_DEFAULT, "mono_class_get_method_from_name");
        mono.object_new = dlsym(RTLD_DEFAULT, "mono_object_new");
        mono.object_unbox = dlsym(RTLD_DEFAULT, "mono_object_unbox");
        mono.gchandle_new = dlsym(RTLD_DEFAULT, "mono_gchandle_new");
        mono.gchandle_get_target = dlsym(RTLD_DEFAULT, "mono_gchandle_get_target");
        mono.runtime_invoke = dlsym(RTLD_DEFAULT, "mono_runtime_invoke");
    }
    return mono.runtime_invoke && mono.gchandle_get_target;
}

static void *invoke(const char *class_name, const char *method, void *object, void **args, int count)
{
    void *klass = mono.class_from_name(mono.get_corlib(), "System.Threading", class_name);
    return mono.runtime_invoke(mono.method_from_name(klass, method, count), object, args, NULL);
}

/* Handles */

enum kind { FREE, TOKEN, PROCESS, THREAD, JOB };

struct packet {
    DWORD bytes;
    uintptr_t key;
    void *overlapped;
    struct packet *next;
};

struct port {
    intptr_t handle;
    uint32_t event;
    void *domain;
    pthread_mutex_t mutex;
    pthread_cond_t cond;
    struct packet *head, *tail;
    struct port *next;
};

struct job {
    struct port *port;
    uintptr_t key;
};

struct process {
    pid_t pid;
    uid_t uid;
    int resume_fd;
    int exited;
    DWORD exit_code;
    struct job *job;
};

struct token {
    uid_t uid;
};

#define HANDLES 4096
static struct {
    enum kind kind;
    void *object;
} handles[HANDLES];
static struct port *ports;
static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;

static HANDLE put(enum kind kind, void *object)
{
    pthread_mutex_lock(&lock);
    for (int i = 0; i < HANDLES; i++) {
        if (handles[i].kind == FREE) {
            handles[i].kind = kind;
            handles[i].object = object;
            pthread_mutex_unlock(&lock);
            return (HANDLE)(intptr_t)((i + 1) * 4);
        }
    }
    pthread_mutex_unlock(&lock);
    return NULL;
}

static void *get(HANDLE handle, enum kind kind)
{
    intptr_t i = (intptr_t)handle / 4 - 1;
    void *object = NULL;
    pthread_mutex_lock(&lock);
    if (i >= 0 && i < HANDLES && (intptr_t)handle % 4 == 0 && handles[i].kind == kind)
        object = handles[i].object;
    pthread_mutex_unlock(&lock);
    if (!object)
        errno = ERROR_INVALID_HANDLE;
    return object;
}

static struct port *get_port(HANDLE handle)
{
    pthread_mutex_lock(&lock);
    struct port *port = ports;
    while (port && port->handle != (intptr_t)handle)
        port = port->next;
    pthread_mutex_unlock(&lock);
    return port;
}

BOOL CloseHandle(HANDLE handle)
{
    intptr_t i = (intptr_t)handle / 4 - 1;
    pthread_mutex_lock(&lock);
    BOOL known = i >= 0 && i < HANDLES && handles[i].kind != FREE;
    if (known)
        handles[i].kind = FREE;
    pthread_mutex_unlock(&lock);
    return known ? succeed() : fail(ERROR_INVALID_HANDLE);
}

HANDLE GetCurrentProcess(void)
{
    return (HANDLE)(intptr_t)-1;
}

uint64_t GetTickCount64(void)
{
    struct timespec now;
    clock_gettime(CLOCK_MONOTONIC, &now);
    return (uint64_t)now.tv_sec * 1000 + now.tv_nsec / 1000000;
}

/* Tokens and users */

static HANDLE new_token(uid_t uid)
{
    struct token *token = malloc(sizeof *token);
    token->uid = uid;
    return put(TOKEN, token);
}

BOOL OpenProcessToken(HANDLE process, DWORD access, HANDLE *token)
{
    struct process *p = process == GetCurrentProcess() ? NULL : get(process, PROCESS);
    if (process != GetCurrentProcess() && !p)
        return 0;
    *token = new_token(p ? p->uid : geteuid());
    return succeed();
}

BOOL DuplicateTokenEx(HANDLE existing, DWORD access, void *attributes, int level, int type, HANDLE *token)
{
    struct token *t = get(existing, TOKEN);
    if (!t)
        return 0;
    *token = new_token(t->uid);
    return succeed();
}

/* The SID's authority and sub-authorities for a uid. */
static int sid_of(uid_t uid, uint32_t *sub)
{
    if (uid == geteuid()) {
        sub[0] = 18;
        return 1;
    }
    sub[0] = 21;
    sub[1] = (uint32_t)gethostid();
    sub[2] = 0;
    sub[3] = 0;
    sub[4] = uid;
    return 5;
}

/* TokenUser (1): TOKEN_USER, the pointer to the SID and its attributes, then the SID itself.
 * TokenLinkedToken (19): there is no split elevated token here. */
BOOL GetTokenInformation(HANDLE handle, int information, void *buffer, DWORD length, DWORD *returned)
{
    struct token *token = get(handle, TOKEN);
    if (!token)
        return 0;
    if (information == 19)
        return fail(ERROR_NO_SUCH_LOGON_SESSION);
    if (information != 1)
        return fail(ERROR_INVALID_PARAMETER);
    uint32_t sub[5];
    int count = sid_of(token->uid, sub);
    size_t header = 2 * sizeof(void *);
    *returned = header + 8 + 4 * count;
    if (!buffer || length < *returned)
        return fail(ERROR_INSUFFICIENT_BUFFER);
    unsigned char *sid = (unsigned char *)buffer + header;
    memset(buffer, 0, header);
    *(void **)buffer = sid;
    sid[0] = 1;
    sid[1] = count;
    memcpy(sid + 2, "\0\0\0\0\0\5", 6);
    memcpy(sid + 8, sub, 4 * count);
    return succeed();
}

typedef struct {
    int SessionId;
    WCHAR *WinStationName;
    int State;
} WTS_SESSION_INFO;

/* The logged-on users are utmp's user processes; session n is the n-th of them. */
static int find_session(int id, struct utmpx *found)
{
    int n = 0;
    struct utmpx *entry;
    setutxent();
    while ((entry = getutxent())) {
        if (entry->ut_type == USER_PROCESS && ++n == id) {
            *found = *entry;
            break;
        }
    }
    endutxent();
    return n;
}

BOOL WTSEnumerateSessions(HANDLE server, DWORD reserved, DWORD version, WTS_SESSION_INFO **sessions, DWORD *count)
{
    struct utmpx entry;
    int total = find_session(0, &entry);
    size_t size = total * sizeof(WTS_SESSION_INFO);
    for (int i = 1; i <= total && find_session(i, &entry) >= i; i++)
        size += utf16(entry.ut_line, NULL) * sizeof(WCHAR);
    WTS_SESSION_INFO *info = malloc(size ? size : 1);
    WCHAR *names = (WCHAR *)(info + total);
    for (int i = 1; i <= total && find_session(i, &entry) >= i; i++) {
        info[i - 1].SessionId = i;
        info[i - 1].State = 0;
        info[i - 1].WinStationName = names;
        names += utf16(entry.ut_line, names);
    }
    *sessions = info;
    *count = total;
    return succeed();
}

BOOL WTSQueryUserToken(DWORD session, HANDLE *token)
{
    struct utmpx entry;
    char user[sizeof entry.ut_user + 1] = {0};
    if (session == 0 || find_session(session, &entry) < (int)session)
        return fail(ERROR_NO_TOKEN);
    memcpy(user, entry.ut_user, sizeof entry.ut_user);
    struct passwd *account = getpwnam(user);
    if (!account)
        return fail(ERROR_NO_TOKEN);
    *token = new_token(account->pw_uid);
    return succeed();
}

void WTSFreeMemory(void *memory)
{
    free(memory);
}

/* Environment blocks: NAME=value strings, each with its terminator, and a final terminator. */

BOOL CreateEnvironmentBlock(void **block, HANDLE token, BOOL inherit)
{
    size_t units = 1;
    for (char **variable = environ; *variable; variable++)
        units += utf16(*variable, NULL);
    WCHAR *out = malloc(units * sizeof(WCHAR)), *p = out;
    for (char **variable = environ; *variable; variable++)
        p += utf16(*variable, p);
    *p = 0;
    *block = out;
    return succeed();
}

BOOL DestroyEnvironmentBlock(void *block)
{
    free(block);
    return succeed();
}

static char **environment_of(const void *block, int unicode)
{
    size_t count = 0, i = 0;
    if (unicode) {
        for (const WCHAR *p = block; *p; p += units_of(p))
            count++;
    } else {
        for (const char *p = block; *p; p += strlen(p) + 1)
            count++;
    }
    char **result = calloc(count + 1, sizeof(char *));
    if (unicode) {
        for (const WCHAR *p = block; *p; p += units_of(p))
            result[i++] = utf8(p);
    } else {
        for (const char *p = block; *p; p += strlen(p) + 1)
            result[i++] = strdup(p);
    }
    return result;
}

/* Completion ports and job objects */

HANDLE CreateIoCompletionPort(HANDLE file, HANDLE existing, uintptr_t key, DWORD threads)
{
    if ((intptr_t)file != -1 || existing || !mono_ready()) {
        errno = ERROR_INVALID_PARAMETER;
        return NULL;
    }
    struct port *port = calloc(1, sizeof *port);
    pthread_mutex_init(&port->mutex, NULL);
    pthread_cond_init(&port->cond, NULL);
    port->domain = mono.domain_get();
    void *event = mono.object_new(port->domain, mono.class_from_name(mono.get_corlib(), "System.Threading", "ManualResetEvent"));
    unsigned char initial = 0;
    void *args[] = {&initial};
    invoke("ManualResetEvent", ".ctor", event, args, 1);
    port->handle = *(intptr_t *)mono.object_unbox(invoke("WaitHandle", "get_Handle", event, NULL, 0));
    port->event = mono.gchandle_new(event, 0);
    pthread_mutex_lock(&lock);
    port->next = ports;
    ports = port;
    pthread_mutex_unlock(&lock);
    succeed();
    return (HANDLE)port->handle;
}

static void post(struct port *port, DWORD bytes, uintptr_t key, void *overlapped)
{
    struct packet *packet = calloc(1, sizeof *packet);
    packet->bytes = bytes;
    packet->key = key;
    packet->overlapped = overlapped;
    pthread_mutex_lock(&port->mutex);
    if (port->tail)
        port->tail->next = packet;
    else
        port->head = packet;
    port->tail = packet;
    pthread_cond_signal(&port->cond);
    invoke("EventWaitHandle", "Set", mono.gchandle_get_target(port->event), NULL, 0);
    pthread_mutex_unlock(&port->mutex);
}

BOOL GetQueuedCompletionStatus(HANDLE handle, DWORD *bytes, uintptr_t *key, void **overlapped, DWORD milliseconds)
{
    struct port *port = get_port(handle);
    if (!port)
        return fail(ERROR_INVALID_HANDLE);
    struct timespec until;
    clock_gettime(CLOCK_REALTIME, &until);
    until.tv_sec += milliseconds / 1000;
    until.tv_nsec += (long)(milliseconds % 1000) * 1000000;
    if (until.tv_nsec >= 1000000000) {
        until.tv_sec++;
        until.tv_nsec -= 1000000000;
    }
    pthread_mutex_lock(&port->mutex);
    while (!port->head) {
        if (milliseconds == 0xFFFFFFFF)
            pthread_cond_wait(&port->cond, &port->mutex);
        else if (pthread_cond_timedwait(&port->cond, &port->mutex, &until) == ETIMEDOUT)
            break;
    }
    struct packet *packet = port->head;
    if (packet) {
        port->head = packet->next;
        if (!port->head) {
            port->tail = NULL;
            invoke("EventWaitHandle", "Reset", mono.gchandle_get_target(port->event), NULL, 0);
        }
    }
    pthread_mutex_unlock(&port->mutex);
    if (!packet) {
        *overlapped = NULL;
        return fail(WAIT_TIMEOUT);
    }
    *bytes = packet->bytes;
    *key = packet->key;
    *overlapped = packet->overlapped;
    free(packet);
    return succeed();
}

HANDLE CreateJobObject(void *attributes, const WCHAR *name)
{
    succeed();
    return put(JOB, calloc(1, sizeof(struct job)));
}

/* JobObjectAssociateCompletionPortInformation (7) joins the job to its port; limits (9) are
 * accepted. */
BOOL SetInformationJobObject(HANDLE handle, int information, void *info, DWORD length)
{
    struct job *job = get(handle, JOB);
    if (!job)
        return 0;
    if (information == 7) {
        job->key = (uintptr_t)((void **)info)[0];
        job->port = get_port(((void **)info)[1]);
        if (!job->port)
            return fail(ERROR_INVALID_PARAMETER);
    } else if (information != 9) {
        return fail(ERROR_INVALID_PARAMETER);
    }
    return succeed();
}

/* A thread of this library's own joins Mono while it sets the port's wait handle. */
static void notify(struct job *job, DWORD message, pid_t pid, int foreign_thread)
{
    if (!job || !job->port)
        return;
    void *thread = foreign_thread ? mono.thread_attach(job->port->domain) : NULL;
    post(job->port, message, job->key, (void *)(intptr_t)pid);
    if (thread)
        mono.thread_detach(thread);
}

/* Waits for the process, then for every process of its group (what it started). */
static void *watch(void *argument)
{
    struct process *p = argument;
    int status = 0;
    while (waitpid(p->pid, &status, 0) < 0 && errno == EINTR)
        ;
    pthread_mutex_lock(&lock);
    p->exit_code = WIFEXITED(status) ? WEXITSTATUS(status) : 128 + WTERMSIG(status);
    p->exited = 1;
    pthread_mutex_unlock(&lock);
    while (kill(-p->pid, 0) == 0 || errno == EPERM)
        usleep(50000);
    pthread_mutex_lock(&lock);
    struct job *job = p->job;
    pthread_mutex_unlock(&lock);
    notify(job, JOB_OBJECT_MSG_EXIT_PROCESS, p->pid, 1);
    notify(job, JOB_OBJECT_MSG_ACTIVE_PROCESS_ZERO, 0, 1);
    return NULL;
}

BOOL AssignProcessToJobObject(HANDLE job_handle, HANDLE process)
{
    struct job *job = get(job_handle, JOB);
    struct process *p = get(process, PROCESS);
    if (!job || !p)
        return 0;
    pthread_mutex_lock(&lock);
    p->job = job;
    pthread_mutex_unlock(&lock);
    notify(job, JOB_OBJECT_MSG_NEW_PROCESS, p->pid, 0);
    return succeed();
}

/* Processes */

typedef struct {
    HANDLE hProcess;
    HANDLE hThread;
    int dwProcessId;
    int dwThreadId;
} PROCESS_INFORMATION;

BOOL CreateProcessAsUser(HANDLE token_handle, const WCHAR *application, const WCHAR *command_line,
                         void *process_attributes, void *thread_attributes, BOOL inherit_handles, DWORD flags,
                         void *environment, const WCHAR *directory, void *startup, PROCESS_INFORMATION *information)
{
    struct token *token = get(token_handle, TOKEN);
    int resume[2] = {-1, -1};
    if (!token)
        return 0;
    if ((flags & CREATE_SUSPENDED) && pipe2(resume, O_CLOEXEC))
        return fail(win32_error(errno));
    char *command = utf8(command_line ? command_line : application);
    char *folder = utf8(directory);
    struct stat info;
    if (!command || (folder && (stat(folder, &info) || !S_ISDIR(info.st_mode)))) {
        free(command);
        free(folder);
        if (resume[0] >= 0) {
            close(resume[0]);
            close(resume[1]);
        }
        return fail(command ? ERROR_DIRECTORY : ERROR_INVALID_PARAMETER);
    }
    char **variables = environment ? environment_of(environment, flags & CREATE_UNICODE_ENVIRONMENT) : environ;
    char *arguments[] = {"sh", "-c", command, NULL};
    struct passwd *account = token->uid != geteuid() ? getpwuid(token->uid) : NULL;
    gid_t group = account ? account->pw_gid : getegid();

    pid_t pid = fork();
    if (pid == 0) {
        /* A new console on Windows: none here, so the standard streams go nowhere. */
        char held;
        int null = open("/dev/null", O_RDWR);
        dup2(null, 0);
        dup2(null, 1);
        dup2(null, 2);
        setpgid(0, 0);
        if (resume[0] >= 0)
            while (read(resume[0], &held, 1) < 0 && errno == EINTR)
                ;
        if ((folder && chdir(folder)) || (token->uid != geteuid() && (setgid(group) || setuid(token->uid))))
            _exit(127);
        execve("/bin/sh", arguments, variables);
        _exit(127);
    }

    int error = errno;
    if (resume[0] >= 0)
        close(resume[0]);
    if (variables != environ) {
        for (char **variable = variables; *variable; variable++)
            free(*variable);
        free(variables);
    }
    free(command);
    free(folder);
    if (pid < 0) {
        if (resume[1] >= 0)
            close(resume[1]);
        return fail(win32_error(error));
    }

    setpgid(pid, pid);
    struct process *p = calloc(1, sizeof *p);
    p->pid = pid;
    p->uid = token->uid;
    p->resume_fd = resume[1];
    pthread_t watcher;
    pthread_create(&watcher, NULL, watch, p);
    pthread_detach(watcher);
    information->hProcess = put(PROCESS, p);
    information->hThread = put(THREAD, p);
    information->dwProcessId = pid;
    information->dwThreadId = pid;
    return succeed();
}

DWORD ResumeThread(HANDLE thread)
{
    struct process *p = get(thread, THREAD);
    if (!p)
        return (DWORD)-1;
    pthread_mutex_lock(&lock);
    int fd = p->resume_fd;
    p->resume_fd = -1;
    pthread_mutex_unlock(&lock);
    if (fd < 0) {
        succeed();
        return 0;
    }
    (void)!write(fd, "r", 1);
    close(fd);
    succeed();
    return 1;
}

BOOL GetExitCodeProcess(HANDLE process, DWORD *exit_code)
{
    struct process *p = get(process, PROCESS);
    if (!p)
        return 0;
    pthread_mutex_lock(&lock);
    *exit_code = p->exited ? p->exit_code : STILL_ACTIVE;
    pthread_mutex_unlock(&lock);
    return succeed();
}

/* Libraries: a DLL that isn't here gives NULL, as on Windows. */

void *LoadLibrary(const WCHAR *name)
{
    char *file = utf8(name);
    void *module = file ? dlopen(file, RTLD_NOW) : NULL;
    free(file);
    errno = module ? 0 : ERROR_MOD_NOT_FOUND;
    return module;
}

void *GetProcAddress(void *module, const char *name)
{
    void *address = (uintptr_t)name >= 0x10000 ? dlsym(module, name) : NULL;
    errno = address ? 0 : ERROR_PROC_NOT_FOUND;
    return address;
}

BOOL FreeLibrary(void *module)
{
    return dlclose(module) ? fail(ERROR_INVALID_HANDLE) : succeed();
}

/* Files */

unsigned char CreateSymbolicLink(const WCHAR *link, const WCHAR *target, DWORD flags)
{
    char *from = utf8(link), *to = utf8(target);
    int result = from && to ? symlink(to, from) : (errno = EINVAL, -1);
    int error = errno;
    free(from);
    free(to);
    return result ? fail(win32_error(error)) : succeed();
}

/* There is no move at the next boot here. */
BOOL MoveFileEx(const WCHAR *existing, const WCHAR *destination, DWORD flags)
{
    if (flags & MOVEFILE_DELAY_UNTIL_REBOOT)
        return fail(ERROR_NOT_SUPPORTED);
    char *from = utf8(existing), *to = utf8(destination);
    struct stat info;
    int result = !from || !to ? (errno = EINVAL, -1)
               : !(flags & MOVEFILE_REPLACE_EXISTING) && lstat(to, &info) == 0 ? (errno = EEXIST, -1)
               : rename(from, to);
    int error = errno;
    free(from);
    free(to);
    return result ? fail(win32_error(error)) : succeed();
}

/* Windows Installer: no installer database here, so no product is related or installed. */

DWORD MsiEnumRelatedProducts(const WCHAR *upgrade_code, DWORD reserved, DWORD index, WCHAR *product)
{
    return ERROR_NO_MORE_ITEMS;
}

DWORD MsiGetProductInfo(const WCHAR *product, const WCHAR *property, WCHAR *value, DWORD *length)
{
    return ERROR_UNKNOWN_PRODUCT;
}
