/* Stand-in for the Windows API on this Linux machine: the kernel32, advapi32, userenv, netapi32
 * and mpr functions the server engine's process runner calls (mapped in by Mono's <dllmap>).
 * Processes are spawned with the Windows command line parsed the Windows way, the given working
 * directory, UTF-16 environment block and standard handles. Pipe handles are Mono's own file
 * handles (file descriptors), so managed FileStreams read them; the other handles (process,
 * snapshot, token, profile) are objects of this library. Logon, profile and network-drive calls
 * succeed for any user without changing the identity. */
#define _GNU_SOURCE
#include <dirent.h>
#include <dlfcn.h>
#include <errno.h>
#include <fcntl.h>
#include <pthread.h>
#include <pwd.h>
#include <spawn.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <sys/stat.h>
#include <sys/wait.h>
#include <time.h>
#include <unistd.h>

typedef int BOOL;
typedef uint16_t WCHAR;
typedef void *HANDLE;
#define INVALID_HANDLE ((HANDLE)(intptr_t)-1)
#define IS_FD(h) ((uintptr_t)(h) > 0 && (uintptr_t)(h) < 65536)
enum { ERROR_FILE_NOT_FOUND = 2, ERROR_ACCESS_DENIED = 5, ERROR_INVALID_HANDLE = 6, ERROR_NO_MORE_FILES = 18,
       ERROR_GEN_FAILURE = 31, ERROR_INSUFFICIENT_BUFFER = 122, ERROR_BAD_EXE_FORMAT = 193 };
enum { STILL_ACTIVE = 259, WAIT_TIMEOUT = 0x102, STARTF_USESTDHANDLES = 0x100 };
enum { K_PROCESS = 1, K_SNAPSHOT, K_TOKEN, K_PROFILE };

extern char **environ;

typedef struct { uint32_t pid, ppid; char name[260]; } ENTRY;
typedef struct Obj {
    int kind, refs;
    struct Obj *next;
    pid_t pid; int exited; uint32_t code;   /* process */
    ENTRY *entries; int count, pos;         /* snapshot */
    char user[256];                         /* token */
} Obj;

typedef struct { int cb; void *lpReserved, *lpDesktop, *lpTitle; int dwX, dwY, dwXSize, dwYSize, dwXCountChars,
    dwYCountChars, dwFillAttribute, dwFlags; short wShowWindow, cbReserved2; void *lpReserved2;
    HANDLE hStdInput, hStdOutput, hStdError; } STARTUPINFO;
typedef struct { HANDLE hProcess, hThread; int dwProcessId, dwThreadId; } PROCESS_INFORMATION;
typedef struct { uint32_t dwSize, cntUsage, th32ProcessID; uintptr_t th32DefaultHeapID; uint32_t th32ModuleID,
    cntThreads, th32ParentProcessID; int32_t pcPriClassBase; uint32_t dwFlags; char szExeFile[260]; } PROCESSENTRY32;
typedef struct { uint32_t dwSize, dwFlags; char *lpUserName, *lpProfilePath, *lpDefaultPath, *lpServerName,
    *lpPolicyPath; HANDLE hProfile; } PROFILEINFO;
typedef struct { WCHAR *name, *password; int password_age, priv; WCHAR *home_dir, *comment; int flags;
    WCHAR *script_path; int auth_flags; WCHAR *full_name, *usr_comment, *parms, *workstations;
    int last_logon, last_logoff, acct_expires, max_storage, units_per_week; void *logon_hours;
    int bad_pw_count, num_logons; WCHAR *logon_server; int country_code, code_page; void *user_sid;
    int primary_group_id; WCHAR *profile, *home_dir_drive; int password_expired; } USER_INFO_4;

static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;
static Obj *objects;
static unsigned char fd_copies[65536];

static BOOL fail(int error) { errno = error; return 0; }

static Obj *new_obj(int kind)
{
    Obj *o = calloc(1, sizeof(Obj));
    o->kind = kind; o->refs = 1;
    pthread_mutex_lock(&lock);
    o->next = objects; objects = o;
    pthread_mutex_unlock(&lock);
    return o;
}

/* The object behind a handle of the given kind (0: any), or NULL; called with the lock held. */
static Obj *find(HANDLE h, int kind)
{
    for (Obj *o = objects; o; o = o->next)
        if (o == h && (!kind || o->kind == kind)) return o;
    return NULL;
}

/* Collects the exit status of a process once it has ended; called with the lock held. */
static void reap(Obj *o)
{
    int status;
    if (o->exited) return;
    pid_t r = waitpid(o->pid, &status, WNOHANG);
    if (r == o->pid) {
        o->exited = 1;
        /* A process ended by a signal reads as one ended by TerminateProcess(h, -1). */
        o->code = WIFEXITED(status) ? (uint32_t)WEXITSTATUS(status) : 0xFFFFFFFF;
    } else if (r < 0) {
        o->exited = 1; o->code = 0xFFFFFFFF;
    }
}

static char *to_utf8(const WCHAR *s, int len)
{
    if (!s) return NULL;
    if (len < 0) for (len = 0; s[len]; len++);
    char *out = malloc(len * 3 + 1), *p = out;
    for (int i = 0; i < len; i++) {
        uint32_t c = s[i];
        if (c >= 0xD800 && c < 0xDC00 && i + 1 < len) c = 0x10000 + ((c - 0xD800) << 10) + (s[++i] - 0xDC00);
        if (c < 0x80) *p++ = c;
        else if (c < 0x800) { *p++ = 0xC0 | c >> 6; *p++ = 0x80 | (c & 0x3F); }
        else if (c < 0x10000) { *p++ = 0xE0 | c >> 12; *p++ = 0x80 | (c >> 6 & 0x3F); *p++ = 0x80 | (c & 0x3F); }
        else { *p++ = 0xF0 | c >> 18; *p++ = 0x80 | (c >> 12 & 0x3F); *p++ = 0x80 | (c >> 6 & 0x3F); *p++ = 0x80 | (c & 0x3F); }
    }
    *p = 0;
    return out;
}

/* Appends s as UTF-16 with its NUL to out (when not NULL); returns the number of units. */
static int to_utf16(const char *s, WCHAR *out)
{
    int n = 0;
    const unsigned char *p = (const unsigned char *)s;
    for (;;) {
        uint32_t c = *p++;
        if (c >= 0xF0) { c = (c & 7) << 18 | (p[0] & 0x3F) << 12 | (p[1] & 0x3F) << 6 | (p[2] & 0x3F); p += 3; }
        else if (c >= 0xE0) { c = (c & 15) << 12 | (p[0] & 0x3F) << 6 | (p[1] & 0x3F); p += 2; }
        else if (c >= 0xC0) { c = (c & 31) << 6 | (p[0] & 0x3F); p += 1; }
        if (c >= 0x10000) {
            if (out) { out[n] = 0xD800 + ((c - 0x10000) >> 10); out[n + 1] = 0xDC00 + ((c - 0x10000) & 0x3FF); }
            n += 2;
        } else {
            if (out) out[n] = c;
            n++;
        }
        if (!c) return n;
    }
}

/* ---- Pipes: created through Mono's own IO layer, so managed code can wrap them. ---- */

static BOOL mono_io(const char *name, int argc, void **args)
{
    static void *(*get_corlib)(void), *(*class_from_name)(void *, const char *, const char *),
        *(*method_from_name)(void *, const char *, int), *(*invoke)(void *, void *, void **, void **),
        *(*unbox)(void *);
    if (!invoke) {
        get_corlib = dlsym(RTLD_DEFAULT, "mono_get_corlib");
        class_from_name = dlsym(RTLD_DEFAULT, "mono_class_from_name");
        method_from_name = dlsym(RTLD_DEFAULT, "mono_class_get_method_from_name");
        unbox = dlsym(RTLD_DEFAULT, "mono_object_unbox");
        invoke = dlsym(RTLD_DEFAULT, "mono_runtime_invoke");
        if (!get_corlib || !class_from_name || !method_from_name || !unbox || !invoke)
            return fail(ERROR_GEN_FAILURE);
    }
    void *method = method_from_name(class_from_name(get_corlib(), "System.IO", "MonoIO"), name, argc);
    void *exc = NULL, *result = invoke(method, NULL, args, &exc);
    return !exc && result && *(unsigned char *)unbox(result);
}

BOOL CreatePipe(HANDLE *read, HANDLE *write, void *attributes, int size)
{
    int error = 0;
    void *args[] = { read, write, &error };
    return mono_io("CreatePipe", 3, args) ? 1 : fail(error ? error : ERROR_GEN_FAILURE);
}

/* A copy of a pipe handle is the same handle counted once more; CloseHandle drops a count first. */
BOOL DuplicateHandle(HANDLE sourceProcess, HANDLE source, HANDLE targetProcess, HANDLE *target,
                     uint32_t access, BOOL inherit, uint32_t options)
{
    if (!IS_FD(source)) return fail(ERROR_INVALID_HANDLE);
    pthread_mutex_lock(&lock);
    fd_copies[(uintptr_t)source]++;
    pthread_mutex_unlock(&lock);
    *target = source;
    return 1;
}

BOOL CloseHandle(HANDLE h)
{
    pthread_mutex_lock(&lock);
    if (IS_FD(h)) {
        int copies = fd_copies[(uintptr_t)h];
        if (copies) fd_copies[(uintptr_t)h]--;
        pthread_mutex_unlock(&lock);
        if (copies) return 1;
        int error = 0;
        void *args[] = { &h, &error };
        return mono_io("Close", 2, args) ? 1 : fail(error ? error : ERROR_INVALID_HANDLE);
    }
    Obj *o = find(h, 0);
    if (o) o->refs--;
    /* Objects no longer referenced are freed; a process only once reaped, so no zombie is left. */
    for (Obj **p = &objects; *p;) {
        Obj *x = *p;
        if (x->refs <= 0 && x->kind == K_PROCESS) reap(x);
        if (x->refs <= 0 && (x->kind != K_PROCESS || x->exited)) { *p = x->next; free(x->entries); free(x); }
        else p = &x->next;
    }
    pthread_mutex_unlock(&lock);
    return o ? 1 : fail(ERROR_INVALID_HANDLE);
}

/* ---- Processes ---- */

/* Splits a command line as the Microsoft C runtime does: whitespace between arguments, quotes
 * group, 2n backslashes before a quote give n, 2n+1 give n and a literal quote, "" inside quotes
 * is a quote. The program name ends at the closing quote or the first whitespace. */
static char **parse_command_line(const char *s, int *argc)
{
    char **argv = calloc(strlen(s) + 2, sizeof(char *)), *buf;
    int n = 0;
    while (*s == ' ' || *s == '\t') s++;
    if (*s) {
        const char *end;
        if (*s == '"') { end = strchr(++s, '"'); if (!end) end = s + strlen(s); }
        else for (end = s; *end && *end != ' ' && *end != '\t'; end++);
        argv[n++] = strndup(s, end - s);
        s = *end == '"' ? end + 1 : end;
    }
    for (;;) {
        while (*s == ' ' || *s == '\t') s++;
        if (!*s) break;
        char *p = buf = malloc(strlen(s) + 1);
        int quoted = 0;
        while (*s && (quoted || (*s != ' ' && *s != '\t'))) {
            int slashes = 0;
            while (*s == '\\') { slashes++; s++; }
            if (*s == '"') {
                for (int i = 0; i < slashes / 2; i++) *p++ = '\\';
                if (slashes % 2) *p++ = '"';
                else if (quoted && s[1] == '"') { *p++ = '"'; s++; }
                else quoted = !quoted;
                s++;
            } else {
                for (int i = 0; i < slashes; i++) *p++ = '\\';
                if (*s && (quoted || (*s != ' ' && *s != '\t'))) *p++ = *s++;
            }
        }
        *p = 0;
        argv[n++] = buf;
    }
    *argc = n;
    return argv;
}

static int is_file(const char *path)
{
    struct stat st;
    return stat(path, &st) == 0 && S_ISREG(st.st_mode);
}

/* Finds the program as Windows does: a path as given (relative to this process's directory),
 * else along PATH, trying the name with ".exe" added when it has no extension. */
static char *find_program(const char *name)
{
    char path[4096];
    int has_ext = strchr(strrchr(name, '/') ? strrchr(name, '/') : name, '.') != NULL;
    if (strchr(name, '/')) {
        if (is_file(name)) return realpath(name, NULL);
        snprintf(path, sizeof path, "%s.exe", name);
        return !has_ext && is_file(path) ? realpath(path, NULL) : NULL;
    }
    const char *dirs = getenv("PATH") ? getenv("PATH") : "/usr/bin:/bin";
    for (int ext = 0; ext <= !has_ext; ext++)
        for (const char *d = dirs; *d; d += *d == ':') {
            int len = strcspn(d, ":");
            snprintf(path, sizeof path, "%.*s/%s%s", len, d, name, ext ? ".exe" : "");
            if (is_file(path)) return realpath(path, NULL);
            d += len;
        }
    return NULL;
}

/* A copy of this process's environment: another thread may set a variable (and so move environ)
 * while a child is spawned with it. */
static char **copy_environment(void)
{
    char **from = environ;
    int count = 0;
    while (from[count]) count++;
    char **env = calloc(count + 1, sizeof(char *));
    for (int i = 0; i < count; i++) env[i] = strdup(from[i]);
    return env;
}

static void free_environment(char **env)
{
    for (char **e = env; *e; e++) free(*e);
    free(env);
}

static void std_handle(posix_spawn_file_actions_t *actions, HANDLE h, int target)
{
    if (IS_FD(h)) posix_spawn_file_actions_adddup2(actions, (int)(uintptr_t)h, target);
    else posix_spawn_file_actions_addopen(actions, target, "/dev/null", target ? O_WRONLY : O_RDONLY, 0);
}

BOOL CreateProcessAsUser(HANDLE token, const WCHAR *application, const WCHAR *commandLine, void *processAttributes,
                         void *threadAttributes, BOOL inheritHandles, uint32_t flags, const WCHAR *environment,
                         const WCHAR *currentDirectory, STARTUPINFO *startup, PROCESS_INFORMATION *info)
{
    char *line = to_utf8(commandLine ? commandLine : application, -1), *dir = to_utf8(currentDirectory, -1);
    int argc, error = 0;
    char **argv = parse_command_line(line, &argc), **envp = NULL, *program = NULL;
    if (application) { free(argv[0]); argv[0] = to_utf8(application, -1); }
    if (argc == 0 || !(program = find_program(argv[0]))) error = ERROR_FILE_NOT_FOUND;

    if (environment) {
        int count = 0;
        for (const WCHAR *e = environment; *e; count++) while (*e++);
        envp = calloc(count + 1, sizeof(char *));
        count = 0;
        for (const WCHAR *e = environment; *e;) {
            int len = 0;
            while (e[len]) len++;
            envp[count++] = to_utf8(e, len);
            e += len + 1;
        }
    }
    else
        envp = copy_environment();

    /* A .NET executable (PE image) runs under Mono, as Windows would run it directly. */
    char **args = argv, magic[2] = {0};
    FILE *f = program ? fopen(program, "rb") : NULL;
    if (f) { if (fread(magic, 1, 2, f) != 2) magic[0] = 0; fclose(f); }
    if (magic[0] == 'M' && magic[1] == 'Z') {
        args = calloc(argc + 2, sizeof(char *));
        args[0] = "mono";
        args[1] = program;
        memcpy(args + 2, argv + 1, (argc - 1) * sizeof(char *));
    }

    if (!error) {
        posix_spawn_file_actions_t actions;
        posix_spawn_file_actions_init(&actions);
        if (startup->dwFlags & STARTF_USESTDHANDLES) {
            std_handle(&actions, startup->hStdInput, 0);
            std_handle(&actions, startup->hStdOutput, 1);
            std_handle(&actions, startup->hStdError, 2);
        }
        posix_spawn_file_actions_addclosefrom_np(&actions, 3);
        if (dir && *dir) posix_spawn_file_actions_addchdir_np(&actions, dir);
        pid_t pid;
        int r = args == argv ? posix_spawn(&pid, program, &actions, NULL, args, envp)
                             : posix_spawnp(&pid, "mono", &actions, NULL, args, envp);
        posix_spawn_file_actions_destroy(&actions);
        if (r) error = r == ENOENT ? ERROR_FILE_NOT_FOUND : r == EACCES ? ERROR_ACCESS_DENIED
                     : r == ENOEXEC ? ERROR_BAD_EXE_FORMAT : ERROR_GEN_FAILURE;
        else {
            Obj *o = new_obj(K_PROCESS);
            o->pid = pid; o->refs = 2;
            info->hProcess = info->hThread = o;
            info->dwProcessId = info->dwThreadId = pid;
        }
    }

    if (args != argv) free(args);
    for (int i = 0; i < argc; i++) free(argv[i]);
    free(argv);
    free_environment(envp);
    free(program); free(line); free(dir);
    return error ? fail(error) : 1;
}

uint32_t WaitForSingleObject(HANDLE h, int milliseconds)
{
    struct timespec start, now, tick = { 0, 5000000 };
    clock_gettime(CLOCK_MONOTONIC, &start);
    for (;;) {
        pthread_mutex_lock(&lock);
        Obj *o = find(h, K_PROCESS);
        if (o) reap(o);
        int exited = o && o->exited;
        pthread_mutex_unlock(&lock);
        if (!o) { errno = ERROR_INVALID_HANDLE; return 0xFFFFFFFF; }
        if (exited) return 0;
        clock_gettime(CLOCK_MONOTONIC, &now);
        if (milliseconds >= 0 && (now.tv_sec - start.tv_sec) * 1000 + (now.tv_nsec - start.tv_nsec) / 1000000 >= milliseconds)
            return WAIT_TIMEOUT;
        nanosleep(&tick, NULL);
    }
}

BOOL GetExitCodeProcess(HANDLE h, uint32_t *code)
{
    pthread_mutex_lock(&lock);
    Obj *o = find(h, K_PROCESS);
    if (o) { reap(o); *code = o->exited ? o->code : STILL_ACTIVE; }
    pthread_mutex_unlock(&lock);
    return o ? 1 : fail(ERROR_INVALID_HANDLE);
}

/* ---- Process snapshot (Toolhelp32), read from /proc ---- */

HANDLE CreateToolhelp32Snapshot(uint32_t flags, uint32_t processId)
{
    DIR *d = opendir("/proc");
    if (!d) { errno = ERROR_GEN_FAILURE; return INVALID_HANDLE; }
    Obj *o = new_obj(K_SNAPSHOT);
    struct dirent *e;
    int capacity = 0;
    while ((e = readdir(d))) {
        char path[300], stat[1024];
        if (e->d_name[0] < '1' || e->d_name[0] > '9') continue;
        snprintf(path, sizeof path, "/proc/%s/stat", e->d_name);
        FILE *f = fopen(path, "r");
        if (!f) continue;
        size_t len = fread(stat, 1, sizeof stat - 1, f);
        fclose(f);
        stat[len] = 0;
        char *open = strchr(stat, '('), *close = strrchr(stat, ')');
        if (!open || !close) continue;
        if (o->count == capacity) o->entries = realloc(o->entries, (capacity = capacity * 2 + 64) * sizeof(ENTRY));
        ENTRY *entry = &o->entries[o->count++];
        entry->pid = atoi(stat);
        snprintf(entry->name, sizeof entry->name, "%.*s", (int)(close - open - 1), open + 1);
        entry->ppid = atoi(close + 4);
    }
    closedir(d);
    return o;
}

static BOOL next_entry(HANDLE h, PROCESSENTRY32 *pe, int first)
{
    pthread_mutex_lock(&lock);
    Obj *o = find(h, K_SNAPSHOT);
    int error = !o ? ERROR_INVALID_HANDLE : 0;
    if (o) {
        o->pos = first ? 0 : o->pos + 1;
        if (o->pos >= o->count) error = ERROR_NO_MORE_FILES;
        else {
            ENTRY *e = &o->entries[o->pos];
            pe->th32ProcessID = e->pid;
            pe->th32ParentProcessID = e->ppid;
            pe->cntThreads = 1;
            strcpy(pe->szExeFile, e->name);
        }
    }
    pthread_mutex_unlock(&lock);
    return error ? fail(error) : 1;
}

BOOL Process32First(HANDLE h, PROCESSENTRY32 *pe) { return next_entry(h, pe, 1); }
BOOL Process32Next(HANDLE h, PROCESSENTRY32 *pe) { return next_entry(h, pe, 0); }

/* ---- Logon, profile and environment of a user ---- */

BOOL LogonUser(const WCHAR *user, const WCHAR *domain, const WCHAR *password, int type, int provider, HANDLE *token)
{
    char *name = to_utf8(user, -1);
    Obj *o = new_obj(K_TOKEN);
    snprintf(o->user, sizeof o->user, "%s", name);
    free(name);
    *token = o;
    return 1;
}

BOOL LoadUserProfile(HANDLE token, PROFILEINFO *profile)
{
    profile->hProfile = new_obj(K_PROFILE);
    return 1;
}

BOOL UnloadUserProfile(HANDLE token, HANDLE profile)
{
    return CloseHandle(profile);
}

/* The environment of the token's user: this process's, with USERNAME and USERPROFILE of that
 * user (its home folder when it is an account of this machine). */
static char **user_environment(HANDLE token)
{
    char user[256], profile[4200];
    pthread_mutex_lock(&lock);
    Obj *o = find(token, K_TOKEN);
    struct passwd *pw = o ? NULL : getpwuid(geteuid());
    snprintf(user, sizeof user, "%s", o ? o->user : pw ? pw->pw_name : "");
    pthread_mutex_unlock(&lock);
    pw = getpwnam(user);
    snprintf(profile, sizeof profile, "%s", pw ? pw->pw_dir : getenv("HOME") ? getenv("HOME") : "/");
    int count = 0;
    while (environ[count]) count++;
    char **env = calloc(count + 3, sizeof(char *));
    count = 0;
    for (char **e = environ; *e; e++)
        if (strncasecmp(*e, "USERNAME=", 9) && strncasecmp(*e, "USERPROFILE=", 12)) env[count++] = strdup(*e);
    asprintf(&env[count++], "USERNAME=%s", user);
    asprintf(&env[count++], "USERPROFILE=%s", profile);
    return env;
}

BOOL CreateEnvironmentBlock(WCHAR **block, HANDLE token, BOOL inherit)
{
    char **env = user_environment(token);
    int units = 1;
    for (char **e = env; *e; e++) units += to_utf16(*e, NULL);
    WCHAR *p = *block = malloc(units * sizeof(WCHAR));
    for (char **e = env; *e; e++) p += to_utf16(*e, p);
    *p = 0;
    free_environment(env);
    return 1;
}

BOOL DestroyEnvironmentBlock(WCHAR *block)
{
    free(block);
    return 1;
}

/* Replaces each %NAME% (case-insensitive) by the user's value; unknown names stay as written. */
BOOL ExpandEnvironmentStringsForUser(HANDLE token, const WCHAR *source, WCHAR *destination, int size)
{
    char **env = user_environment(token), *src = to_utf8(source, -1);
    size_t cap = strlen(src) + 1, len = 0;
    char *out = malloc(cap);
    for (const char *s = src; *s;) {
        const char *value = NULL, *end = *s == '%' ? strchr(s + 1, '%') : NULL;
        size_t n = 1;
        if (end && end > s + 1)
            for (char **e = env; *e && !value; e++)
                if (!strncasecmp(*e, s + 1, end - s - 1) && (*e)[end - s - 1] == '=') value = *e + (end - s);
        if (value) { n = strlen(value); s = end + 1; }
        else value = s++;
        if (len + n + 1 > cap) out = realloc(out, cap = (len + n) * 2 + 1);
        memcpy(out + len, value, n);
        len += n;
    }
    out[len] = 0;
    int units = to_utf16(out, NULL);
    if (units <= size) to_utf16(out, destination);
    free(out); free(src); free_environment(env);
    return units <= size ? 1 : fail(ERROR_INSUFFICIENT_BUFFER);
}

/* ---- netapi32: every account is known, with no roaming profile ---- */

int NetUserGetInfo(const WCHAR *server, const WCHAR *user, int level, void **buffer)
{
    int len = 0;
    while (user[len]) len++;
    USER_INFO_4 *info = calloc(1, sizeof(USER_INFO_4) + (len + 1) * sizeof(WCHAR));
    info->name = (WCHAR *)(info + 1);
    memcpy(info->name, user, (len + 1) * sizeof(WCHAR));
    *buffer = info;
    return 0;
}

int NetGetDCName(const WCHAR *server, const WCHAR *domain, void **buffer)
{
    int len = 0;
    while (domain[len]) len++;
    WCHAR *name = calloc(len + 3, sizeof(WCHAR));
    name[0] = name[1] = '\\';
    memcpy(name + 2, domain, len * sizeof(WCHAR));
    *buffer = name;
    return 0;
}

int NetApiBufferFree(void *buffer)
{
    free(buffer);
    return 0;
}

/* ---- mpr: network drives connect and disconnect without effect ---- */

int WNetAddConnection2(void *resource, const char *password, const char *user, int flags) { return 0; }
int WNetCancelConnection2(const char *name, int flags, BOOL force) { return 0; }
