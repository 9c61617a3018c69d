/* Stand-in for the Windows file system's path rules, for running the program under Mono on Linux.
 * Loaded with LD_PRELOAD: in the file-system calls Mono makes, '\' becomes '/', so a path the code
 * joins with '\' (C:\BRIVATRA\...) lands in real folders under the working folder (C:/BRIVATRA/...);
 * mkdir also creates the missing parents that a Windows path names, as Windows does, and so does
 * creating a file there: Mono sees no folder in such a path (Path.GetDirectoryName gives "",
 * FileInfo.Directory the working folder), so the code's own "create the file's folder" step misses it. */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <dirent.h>
#include <errno.h>
#include <fcntl.h>
#include <limits.h>
#include <stdarg.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/stat.h>
#include <sys/types.h>
#include <unistd.h>
#include <utime.h>
#include <sys/time.h>

/* Copies path into buf with '\' turned into '/'; returns path itself when it holds no '\'. */
static const char *fix(const char *path, char *buf)
{
    if (path == NULL || strchr(path, '\\') == NULL)
        return path;
    size_t n = strlen(path);
    if (n >= PATH_MAX)
        n = PATH_MAX - 1;
    for (size_t i = 0; i < n; i++)
        buf[i] = path[i] == '\\' ? '/' : path[i];
    buf[n] = '\0';
    return buf;
}

#define NEXT(name) static __typeof__(name) *real; if (!real) real = dlsym(RTLD_NEXT, #name)

/* Creates the missing parents of b, a path fix() turned from '\' into '/'. */
static void parents(char *b, mode_t m)
{
    static __typeof__(mkdir) *mk; if (!mk) mk = dlsym(RTLD_NEXT, "mkdir");
    for (char *s = b + 1; *s; s++)
        if (*s == '/') { *s = '\0'; mk(b, m); *s = '/'; }
}
#define CREATING(p, path, b, creat) if ((p) != (path) && (creat)) parents(b, 0777)

int open(const char *path, int flags, ...)
{
    char b[PATH_MAX]; mode_t mode = 0; NEXT(open);
    if (flags & (O_CREAT | O_TMPFILE)) { va_list ap; va_start(ap, flags); mode = va_arg(ap, mode_t); va_end(ap); }
    const char *p = fix(path, b); CREATING(p, path, b, flags & O_CREAT);
    return real(p, flags, mode);
}

int open64(const char *path, int flags, ...)
{
    char b[PATH_MAX]; mode_t mode = 0; NEXT(open64);
    if (flags & (O_CREAT | O_TMPFILE)) { va_list ap; va_start(ap, flags); mode = va_arg(ap, mode_t); va_end(ap); }
    const char *p = fix(path, b); CREATING(p, path, b, flags & O_CREAT);
    return real(p, flags, mode);
}

int openat(int dirfd, const char *path, int flags, ...)
{
    char b[PATH_MAX]; mode_t mode = 0; NEXT(openat);
    if (flags & (O_CREAT | O_TMPFILE)) { va_list ap; va_start(ap, flags); mode = va_arg(ap, mode_t); va_end(ap); }
    return real(dirfd, fix(path, b), flags, mode);
}

FILE *fopen(const char *path, const char *mode)
{
    char b[PATH_MAX]; NEXT(fopen);
    const char *p = fix(path, b); CREATING(p, path, b, mode[0] == 'w' || mode[0] == 'a');
    return real(p, mode);
}
FILE *fopen64(const char *path, const char *mode)
{
    char b[PATH_MAX]; NEXT(fopen64);
    const char *p = fix(path, b); CREATING(p, path, b, mode[0] == 'w' || mode[0] == 'a');
    return real(p, mode);
}
int stat(const char *path, struct stat *st) { char b[PATH_MAX]; NEXT(stat); return real(fix(path, b), st); }
int lstat(const char *path, struct stat *st) { char b[PATH_MAX]; NEXT(lstat); return real(fix(path, b), st); }
int stat64(const char *path, struct stat64 *st) { char b[PATH_MAX]; NEXT(stat64); return real(fix(path, b), st); }
int lstat64(const char *path, struct stat64 *st) { char b[PATH_MAX]; NEXT(lstat64); return real(fix(path, b), st); }
int __xstat(int v, const char *path, struct stat *st) { char b[PATH_MAX]; NEXT(__xstat); return real(v, fix(path, b), st); }
int __lxstat(int v, const char *path, struct stat *st) { char b[PATH_MAX]; NEXT(__lxstat); return real(v, fix(path, b), st); }
int __xstat64(int v, const char *path, struct stat64 *st) { char b[PATH_MAX]; NEXT(__xstat64); return real(v, fix(path, b), st); }
int __lxstat64(int v, const char *path, struct stat64 *st) { char b[PATH_MAX]; NEXT(__lxstat64); return real(v, fix(path, b), st); }
int fstatat(int fd, const char *path, struct stat *st, int fl) { char b[PATH_MAX]; NEXT(fstatat); return real(fd, fix(path, b), st, fl); }
int fstatat64(int fd, const char *path, struct stat64 *st, int fl) { char b[PATH_MAX]; NEXT(fstatat64); return real(fd, fix(path, b), st, fl); }
int access(const char *path, int m) { char b[PATH_MAX]; NEXT(access); return real(fix(path, b), m); }
int faccessat(int fd, const char *path, int m, int fl) { char b[PATH_MAX]; NEXT(faccessat); return real(fd, fix(path, b), m, fl); }
DIR *opendir(const char *path) { char b[PATH_MAX]; NEXT(opendir); return real(fix(path, b)); }
int rmdir(const char *path) { char b[PATH_MAX]; NEXT(rmdir); return real(fix(path, b)); }
int unlink(const char *path) { char b[PATH_MAX]; NEXT(unlink); return real(fix(path, b)); }
int chdir(const char *path) { char b[PATH_MAX]; NEXT(chdir); return real(fix(path, b)); }
int chmod(const char *path, mode_t m) { char b[PATH_MAX]; NEXT(chmod); return real(fix(path, b), m); }
int truncate(const char *path, off_t n) { char b[PATH_MAX]; NEXT(truncate); return real(fix(path, b), n); }
int utime(const char *path, const struct utimbuf *t) { char b[PATH_MAX]; NEXT(utime); return real(fix(path, b), t); }
int utimes(const char *path, const struct timeval t[2]) { char b[PATH_MAX]; NEXT(utimes); return real(fix(path, b), t); }
int utimensat(int fd, const char *path, const struct timespec t[2], int fl) { char b[PATH_MAX]; NEXT(utimensat); return real(fd, fix(path, b), t, fl); }
char *realpath(const char *path, char *out) { char b[PATH_MAX]; NEXT(realpath); return real(fix(path, b), out); }
ssize_t readlink(const char *path, char *out, size_t n) { char b[PATH_MAX]; NEXT(readlink); return real(fix(path, b), out, n); }

int rename(const char *from, const char *to)
{
    char b1[PATH_MAX], b2[PATH_MAX]; NEXT(rename);
    return real(fix(from, b1), fix(to, b2));
}

int link(const char *from, const char *to)
{
    char b1[PATH_MAX], b2[PATH_MAX]; NEXT(link);
    return real(fix(from, b1), fix(to, b2));
}

int symlink(const char *from, const char *to)
{
    char b1[PATH_MAX], b2[PATH_MAX]; NEXT(symlink);
    return real(fix(from, b1), fix(to, b2));
}

/* A Windows path's missing parents are created too; only a path that held '\' gets them. */
int mkdir(const char *path, mode_t m)
{
    char b[PATH_MAX]; NEXT(mkdir);
    const char *p = fix(path, b);
    if (p != path)
        parents(b, m);
    return real(p, m);
}
