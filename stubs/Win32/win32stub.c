/* Stand-in for the Win32 DLLs user32.dll, kernel32.dll, gdi32.dll and uxtheme.dll on Mono/Linux.
 * Only the functions the program declares are here. The INI calls read and write the file for
 * real and the heap calls allocate for real; window, hook, drawing and theme calls are a plain
 * stand-in: there are no Win32 windows, so they find nothing and change nothing (the window search
 * of the image-editor wait window finds only those WIN32STUB_WINDOWS lists, none by default).
 * Built by EventAlbumMaker.csproj with gcc; EventAlbumMaker.exe.config maps the DLL names here. */
#define _GNU_SOURCE
#include <ctype.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>

typedef int (*EnumProc)(void *hwnd, int lParam);

/* ---- kernel32: INI files ---- */

static char *fix_path(const char *path)
{
    char *p = strdup(path), *c;
    for (c = p; *c; c++)
        if (*c == '\\') *c = '/';
    return p;
}

static char *read_all(const char *path)
{
    FILE *f = fopen(path, "rb");
    long n;
    char *buf;
    if (!f) return strdup("");
    fseek(f, 0, SEEK_END);
    n = ftell(f);
    fseek(f, 0, SEEK_SET);
    buf = malloc(n + 1);
    buf[fread(buf, 1, n, f)] = 0;
    fclose(f);
    return buf;
}

static char *trim(char *s)
{
    char *e;
    while (isspace((unsigned char)*s)) s++;
    e = s + strlen(s);
    while (e > s && isspace((unsigned char)e[-1])) *--e = 0;
    return s;
}

/* Section name of a "[name]" line (cut in place), else NULL. */
static char *section_of(char *line)
{
    char *s = trim(line), *e;
    if (*s != '[' || !(e = strchr(s, ']'))) return NULL;
    *e = 0;
    return trim(s + 1);
}

/* Key of a "key=value" line (cut in place, *value set), else NULL. */
static char *key_of(char *line, char **value)
{
    char *eq = strchr(line, '=');
    if (!eq) return NULL;
    *eq = 0;
    *value = trim(eq + 1);
    return trim(line);
}

/* Writes key=val into section; a NULL val deletes the key, a NULL key deletes the section. */
int WritePrivateProfileString(const char *sec, const char *key, const char *val, const char *path)
{
    char *file = fix_path(path), *data = read_all(file), *line, *next, *out = NULL, *v;
    size_t len = 0;
    int in_sec = 0, done = 0;
    FILE *o = open_memstream(&out, &len);
    for (line = data; *line; line = next) {
        char copy[4096], *name;
        size_t n = strcspn(line, "\n");
        next = line + n + (line[n] == '\n');
        snprintf(copy, sizeof copy, "%.*s", (int)n, line);
        if ((name = section_of(copy)) != NULL) {
            if (in_sec && !done && key && val) { fprintf(o, "%s=%s\n", key, val); done = 1; }
            in_sec = strcasecmp(name, sec) == 0;
            if (in_sec && !key) continue;
        } else if (in_sec) {
            if (!key) continue;
            name = key_of(copy, &v);
            if (name && strcasecmp(name, key) == 0) {
                if (val && !done) fprintf(o, "%s=%s\n", name, val);
                done = 1;
                continue;
            }
        }
        fprintf(o, "%.*s\n", (int)(n && line[n - 1] == '\r' ? n - 1 : n), line);
    }
    if (!done && key && val) {
        if (!in_sec) fprintf(o, "[%s]\n", sec);
        fprintf(o, "%s=%s\n", key, val);
    }
    fclose(o);
    {
        FILE *f = fopen(file, "wb");
        if (f) { fwrite(out, 1, len, f); fclose(f); }
        free(out); free(data); free(file);
        return f != NULL;
    }
}

/* Copies the value of key in section (or def) into ret; returns the characters copied. */
int GetPrivateProfileString(const char *sec, const char *key, const char *def, char *ret, int size, const char *path)
{
    char *file = fix_path(path), *data = read_all(file), *line, *v, *name;
    const char *found = def ? def : "";
    int in_sec = 0, n;
    for (line = strtok(data, "\r\n"); line; line = strtok(NULL, "\r\n")) {
        if ((name = section_of(line)) != NULL)
            in_sec = sec && strcasecmp(name, sec) == 0;
        else if (in_sec && key && (name = key_of(line, &v)) && strcasecmp(name, key) == 0) {
            found = v;
            break;
        }
    }
    n = size > 0 ? snprintf(ret, size, "%s", found) : 0;
    if (n >= size) n = size - 1;
    free(data); free(file);
    return n < 0 ? 0 : n;
}

/* ---- kernel32: process heap (the size is kept before each block) ---- */

int GetProcessHeap(void) { return 1; }

void *HeapAlloc(int heap, int flags, int size)
{
    size_t *b = (flags & 8) ? calloc(1, sizeof(size_t) + size) : malloc(sizeof(size_t) + size);
    if (!b) return NULL;
    *b = size;
    return b + 1;
}

void *HeapReAlloc(int heap, int flags, void *block, int size)
{
    size_t *b = (size_t *)block - 1, old = *b;
    b = realloc(b, sizeof(size_t) + size);
    if (!b) return NULL;
    if ((flags & 8) && (size_t)size > old) memset((char *)(b + 1) + old, 0, size - old);
    *b = size;
    return b + 1;
}

int HeapFree(int heap, int flags, void *block) { if (block) free((size_t *)block - 1); return 1; }
int HeapSize(int heap, int flags, void *block) { return (int)((size_t *)block)[-1]; }

/* ---- user32: windows (none here but those WIN32STUB_WINDOWS lists for the window search) ---- */

void *SendMessage(void *hwnd, int msg, int wParam, int lParam) { return NULL; }
int SetWindowLong(void *hwnd, int index, void *value) { return 0; }
void *GetWindowLong(void *hwnd, int index) { return NULL; }
int SetWindowPos(void *hwnd, void *after, int x, int y, int cx, int cy, int flags) { return 1; }
int SetForegroundWindow(void *hwnd) { return 1; }
int ShowWindow(void *hwnd, int cmd) { return 0; }
int IsIconic(void *hwnd) { return 0; }
/* An empty text, ended for both narrow and wide characters. */
static int empty_text(char *buf, int size)
{
    if (size > 0) buf[0] = 0;
    if (size > 1) buf[1] = 0;
    return 0;
}

/* The windows the search below finds: none, unless WIN32STUB_WINDOWS lists some, one a line as
 * "<parent> <visible> <title>"; a window's handle is its line number, parent 0 is a top-level window.
 * Gives the line of window hwnd (its title in *title), or NULL. */
static const char *stub_window(unsigned int hwnd, int *parent, int *visible, const char **title)
{
    const char *line = getenv("WIN32STUB_WINDOWS");
    unsigned int n;
    int len = 0;
    for (n = 1; line && n < hwnd; n++)
        if ((line = strchr(line, '\n')) != NULL) line++;
    if (!line || !*line || hwnd == 0 || sscanf(line, "%d %d%n", parent, visible, &len) < 2) return NULL;
    *title = line + len + (line[len] == ' ');
    return line;
}

static int stub_enum_windows(unsigned int parent, EnumProc proc, int lParam)
{
    int p, v;
    const char *t;
    unsigned int h;
    for (h = 1; stub_window(h, &p, &v, &t); h++)
        if ((unsigned int)p == parent && !proc((void *)(size_t)h, lParam)) break;
    return 1;
}

int IsWindowVisible(unsigned int hwnd) { int p, v; const char *t; return stub_window(hwnd, &p, &v, &t) ? v : 0; }
int GetClassName(unsigned int hwnd, char *buf, int size) { return empty_text(buf, size); }
int GetWindowText(unsigned int hwnd, char *buf, int size)
{
    int p, v, n = 0;
    const char *t;
    if (!stub_window(hwnd, &p, &v, &t) || size <= 0) return empty_text(buf, size);
    while (t[n] && t[n] != '\n' && n < size - 1) { buf[n] = t[n]; n++; }
    buf[n] = 0;
    return n;
}
int EnumChildWindows(unsigned int hwnd, EnumProc proc, int lParam) { return stub_enum_windows(hwnd, proc, lParam); }
int EnumThreadWindows(unsigned int thread, EnumProc proc, int lParam) { return stub_enum_windows(0, proc, lParam); }

/* ---- user32: keyboard (no key is down) ---- */

short GetKeyState(int key) { return 0; }
int GetKeyboardState(unsigned char *state) { memset(state, 0, 256); return 1; }

/* Letters (lower case unless Shift is down in state), digits and space give their character. */
int ToAscii(int vk, int scan, unsigned char *state, unsigned short *ch, int flags)
{
    if (vk >= 'A' && vk <= 'Z') { *ch = (state[0x10] & 0x80) ? vk : tolower(vk); return 1; }
    if ((vk >= '0' && vk <= '9') || vk == ' ') { *ch = vk; return 1; }
    return 0;
}

/* ---- user32: hooks (handed out and taken back; no system events come) ---- */

static int next_hook = 0;
int SetWindowsHookEx(int id, void *proc, void *module, int thread) { return proc ? ++next_hook : 0; }
int UnhookWindowsHookEx(int hook) { return hook != 0; }
int CallNextHookEx(int hook, int code, int wParam, void *lParam) { return 0; }

/* ---- gdi32: raster-operation drawing (draws nothing) ---- */

int SetROP2(void *hdc, int mode) { return 13; }
void *CreatePen(int style, int width, int color) { return (void *)1; }
void *GetStockObject(int index) { return (void *)1; }
void *SelectObject(void *hdc, void *obj) { return (void *)1; }
int DeleteObject(void *obj) { return 1; }
int MoveToEx(void *hdc, int x, int y, void *old) { return 1; }
int LineTo(void *hdc, int x, int y) { return 1; }
int Rectangle(void *hdc, int l, int t, int r, int b) { return 1; }

/* ---- uxtheme: no visual style is active ---- */

int IsThemeActive(void) { return 0; }
void *OpenThemeData(void *hwnd, const void *classList) { return NULL; }
void CloseThemeData(void *theme) {}
void DrawThemeBackground(void *t, void *dc, int p, int s, void *r, void *clip) {}
void DrawThemeEdge(void *t, void *dc, int p, int s, void *r, unsigned e, unsigned f, void *c) {}
void DrawThemeIcon(void *t, void *dc, int p, int s, void *r, void *iml, int i) {}
void DrawThemeText(void *t, void *dc, int p, int s, const void *txt, int n, unsigned f1, unsigned f2, void *r) {}
void DrawThemeParentBackground(void *hwnd, void *dc, void *r) {}
void SetWindowTheme(void *hwnd, const void *app, const void *ids) {}
