/* Stand-in for the Windows system DLLs the programs reach through DllImport (kernel32,
 * gdi32, winmm, wininet): the host system, not rebuilt. Mapped to this library with
 * <dllmap> in the assemblies' .config files. It does the plain work the callers need:
 * CreateProcess starts the command line through /bin/sh (backslashes read as slashes, a
 * program ending in .exe run by mono, a lone & separating commands as in a command prompt, and
 * the folder of the calling program searched first, as Windows does) and WaitForSingleObject
 * waits for it; GetShortPathName gives a path with spaces a short alias (a link) without them;
 * the wave-out volume is kept in memory; the gdi32 drawing calls
 * draw nothing and succeed; InternetGetConnectedState reports no connection. */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <unistd.h>
#include <sys/types.h>
#include <sys/stat.h>
#include <sys/wait.h>
#include <time.h>
#include <errno.h>

typedef struct { int hProcess, hThread, dwProcessId, dwThreadId; } PROCESS_INFORMATION;

/* Rewrites a Windows command line for sh: backslashes become slashes, a first word naming a
 * .exe is run by mono, and a lone & (the prompt's separator) runs the next command after it. */
static char *shell_command(const char *app, const char *cmd)
{
    const char *src = (cmd && *cmd) ? cmd : app;
    size_t n = strlen(src);
    char *out = malloc(n + 8), *p;
    const char *end = src;
    int quoted = (*src == '"');
    if (quoted)
        end = strchr(src + 1, '"');
    else
        end = strpbrk(src, " \t");
    if (!end)
        end = src + n;
    p = out;
    if (end - src >= 4 && strncasecmp(end - 4, ".exe", 4) == 0)
    {
        strcpy(p, "mono ");
        p += 5;
    }
    for (; *src; src++)
    {
        if (*src == '&' && src[1] != '&' && (p == out || p[-1] != '&'))
            *p++ = ';';
        else
            *p++ = (*src == '\\') ? '/' : *src;
    }
    *p = 0;
    return out;
}

int CreateProcess(const char *app, const char *cmd, void *pa, void *ta, int inherit,
                  unsigned flags, void *env, const char *dir, void *startup,
                  PROCESS_INFORMATION *info)
{
    char *line;
    pid_t pid;
    if ((!cmd || !*cmd) && (!app || !*app))
        return 0;
    line = shell_command(app, cmd);
    pid = fork();
    if (pid == 0)
    {
        Dl_info self;
        if (dladdr((void *)CreateProcess, &self) && self.dli_fname)
        {
            /* The program folder (where this library sits, beside the exe) goes first on PATH. */
            char *folder = strdup(self.dli_fname), *slash = strrchr(folder, '/');
            const char *path = getenv("PATH");
            char *newPath;
            if (slash)
                *slash = 0;
            newPath = malloc(strlen(folder) + strlen(path ? path : "") + 2);
            sprintf(newPath, "%s:%s", folder, path ? path : "");
            setenv("PATH", newPath, 1);
        }
        if (dir && *dir)
        {
            char *d = strdup(dir), *c;
            for (c = d; *c; c++)
                if (*c == '\\')
                    *c = '/';
            if (chdir(d) != 0)
                _exit(127);
        }
        execl("/bin/sh", "sh", "-c", line, (char *)0);
        _exit(127);
    }
    free(line);
    if (pid < 0)
        return 0;
    info->hProcess = pid;
    info->hThread = pid;
    info->dwProcessId = pid;
    info->dwThreadId = pid;
    return 1;
}

/* Waits for a process that CreateProcess started: 0 when it has ended, 258 (WAIT_TIMEOUT)
 * when it runs on past the time given, 0xFFFFFFFF when there is no such process. */
int WaitForSingleObject(int handle, int milliseconds)
{
    int status;
    long waited = 0;
    for (;;)
    {
        pid_t r = waitpid(handle, &status, WNOHANG);
        if (r == handle)
            return 0;
        if (r < 0)
            return errno == ECHILD ? 0 : -1;
        if (milliseconds >= 0 && waited >= milliseconds)
            return 258;
        usleep(10000);
        waited += 10;
    }
}

int CloseHandle(void *handle) { return 1; }

/* Windows gives a path with spaces a short alias without them (its 8.3 name), which callers
 * put in command lines unquoted; here the alias is a symbolic link to the path, named by a hash
 * of it, in /tmp/winstub-short. A path without spaces is its own short form. */
int GetShortPathName(const char *path, char *shortPath, int length)
{
    char alias[64];
    const char *result = path;
    int n;
    if (!path)
        return 0;
    if (strchr(path, ' '))
    {
        char *target = strdup(path), *c;
        unsigned long hash = 5381;
        for (c = target; *c; c++)
        {
            if (*c == '\\')
                *c = '/';
            hash = hash * 33 + (unsigned char)*c;
        }
        mkdir("/tmp/winstub-short", 0777);
        snprintf(alias, sizeof alias, "/tmp/winstub-short/%lx", hash);
        unlink(alias);
        if (symlink(target, alias) == 0)
            result = alias;
        free(target);
    }
    n = (int)strlen(result);
    if (shortPath && length > n)
        strcpy(shortPath, result);
    return n;
}

static unsigned int wave_volume = 0xFFFFFFFFu;
int waveOutGetVolume(void *hwo, unsigned int *volume) { *volume = wave_volume; return 0; }
int waveOutSetVolume(void *hwo, unsigned int volume) { wave_volume = volume; return 0; }

int SetROP2(void *hdc, int mode) { return 13; }
void *CreatePen(int style, int width, int color) { return (void *)1; }
int DeleteObject(void *obj) { return 1; }
void *SelectObject(void *hdc, void *obj) { return (void *)1; }
int Rectangle(void *hdc, int l, int t, int r, int b) { return 1; }
int Ellipse(void *hdc, int l, int t, int r, int b) { return 1; }
void *GetStockObject(int index) { return (void *)1; }
int BitBlt(void *dest, int x, int y, int w, int h, void *src, int sx, int sy, unsigned rop) { return 1; }

int InternetGetConnectedState(int *flags, int reserved)
{
    if (flags)
        *flags = 0x20; /* INTERNET_CONNECTION_OFFLINE */
    return 0;
}
