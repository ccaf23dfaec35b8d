/* Stand-in for the Windows system DLLs the programs reach through DllImport (kernel32,
 * gdi32, winmm, wininet): the host system, not rebuilt. Mapped to this library with
 * <dllmap> in the assemblies' .config files. It does the plain work the callers need:
 * CreateProcess starts the command line through /bin/sh (backslashes read as slashes, a
 * program ending in .exe run by mono, a lone & separating commands as in a command prompt, and
 * the folder of the calling program searched first, as Windows does) and WaitForSingleObject
 * waits for it; GetShortPathName gives the path without spaces (through short aliases, as 8.3
 * names do); the wave-out volume is kept in memory; the gdi32 drawing calls draw nothing and
 * succeed; InternetGetConnectedState reports no connection. */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <stdlib.h>
#include <string.h>
#include <unistd.h>
#include <sys/types.h>
#include <sys/wait.h>
#include <time.h>
#include <errno.h>
#include <stdio.h>
#include <sys/stat.h>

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

/* Gives the path without spaces, as Windows' short (8.3) names do: the longest existing folder
 * on the path whose name holds a space is reached through a short alias, a symbolic link in
 * /tmp/winstub-short made once, and the rest of the path is left as it is. */
int GetShortPathName(const char *path, char *shortPath, int length)
{
    char out[4096], alias[64], target[4096], *c;
    size_t cut = 0, i;
    unsigned hash = 2166136261u;
    struct stat st;
    int n, k;
    if (!path || strlen(path) >= sizeof out)
        return 0;
    strcpy(out, path);
    for (c = out; *c; c++)
        if (*c == '\\')
            *c = '/';
    for (i = 1; out[0] == '/' && i <= strlen(out); i++)
        if (out[i] == '/' || out[i] == 0)
        {
            char keep = out[i];
            out[i] = 0;
            if (strchr(out, ' ') && stat(out, &st) == 0 && S_ISDIR(st.st_mode))
                cut = i;
            out[i] = keep;
        }
    if (cut)
    {
        for (i = 0; i < cut; i++)
            hash = (hash ^ (unsigned char)out[i]) * 16777619u;
        mkdir("/tmp/winstub-short", 01777);
        for (k = 0; k < 100; k++)
        {
            snprintf(alias, sizeof alias, "/tmp/winstub-short/%08x", hash + k);
            n = (int)readlink(alias, target, sizeof target - 1);
            if (n >= 0 && (size_t)n == cut && strncmp(target, out, cut) == 0)
                break;
            if (n < 0 && errno == ENOENT)
            {
                memcpy(target, out, cut);
                target[cut] = 0;
                if (symlink(target, alias) == 0)
                    break;
            }
        }
        if (k < 100 && strlen(alias) + strlen(out + cut) < sizeof out)
        {
            strcpy(target, out + cut);
            strcpy(out, alias);
            strcat(out, target);
        }
    }
    n = (int)strlen(out);
    if (shortPath && length > n)
        strcpy(shortPath, out);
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
