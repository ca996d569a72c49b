/* Stand-in for the Windows kernel32 ini functions Live calls:
 * GetPrivateProfileString, WritePrivateProfileString, WritePrivateProfileSection.
 * Real ini reading and writing with the Windows semantics: the default when the key is missing,
 * a NULL key deletes the section, a NULL value deletes the key, a NULL section text deletes the
 * section; sections and keys are case-insensitive; '\' in paths is taken as '/'. */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <ctype.h>

#define MAX_LINES 20000

typedef struct { char *line[MAX_LINES]; int count; } ini_t;

static void unix_path(const char *path, char *out, size_t size)
{
    size_t i;
    for (i = 0; path[i] && i < size - 1; i++)
        out[i] = path[i] == '\\' ? '/' : path[i];
    out[i] = 0;
}

static char *trim(char *s)
{
    char *end;
    while (isspace((unsigned char)*s)) s++;
    end = s + strlen(s);
    while (end > s && isspace((unsigned char)end[-1])) *--end = 0;
    return s;
}

static char first(const char *s)
{
    while (isspace((unsigned char)*s)) s++;
    return *s;
}

static void ini_read(const char *path, ini_t *ini)
{
    char file[4096], buffer[8192];
    FILE *f;
    ini->count = 0;
    unix_path(path, file, sizeof file);
    if (!(f = fopen(file, "r"))) return;
    while (ini->count < MAX_LINES && fgets(buffer, sizeof buffer, f)) {
        buffer[strcspn(buffer, "\r\n")] = 0;
        ini->line[ini->count++] = strdup(buffer);
    }
    fclose(f);
}

static int ini_write(const char *path, ini_t *ini)
{
    char file[4096];
    FILE *f;
    int i;
    unix_path(path, file, sizeof file);
    if (!(f = fopen(file, "w"))) return 0;
    for (i = 0; i < ini->count; i++) fprintf(f, "%s\n", ini->line[i]);
    fclose(f);
    return 1;
}

static void ini_free(ini_t *ini)
{
    while (ini->count > 0) free(ini->line[--ini->count]);
}

/* index of the line "[section]", or -1 */
static int find_section(ini_t *ini, const char *section)
{
    char buffer[8192], *s, *end;
    int i;
    for (i = 0; i < ini->count; i++) {
        strcpy(buffer, ini->line[i]);
        s = trim(buffer);
        if (*s != '[' || !(end = strchr(s, ']'))) continue;
        *end = 0;
        if (!strcasecmp(trim(s + 1), section)) return i;
    }
    return -1;
}

/* one past the last line of the section that starts at line start */
static int section_end(ini_t *ini, int start)
{
    int i;
    for (i = start + 1; i < ini->count && first(ini->line[i]) != '['; i++);
    return i;
}

/* index of the key line inside the section, or -1; *value points into the line */
static int find_key(ini_t *ini, int start, const char *key, char **value)
{
    int i, end = section_end(ini, start);
    for (i = start + 1; i < end; i++) {
        char *equal = strchr(ini->line[i], '=');
        char name[8192];
        if (!equal) continue;
        memcpy(name, ini->line[i], equal - ini->line[i]);
        name[equal - ini->line[i]] = 0;
        if (!strcasecmp(trim(name), key)) {
            if (value) *value = equal + 1;
            return i;
        }
    }
    return -1;
}

static void remove_lines(ini_t *ini, int from, int to)
{
    int i;
    for (i = from; i < to; i++) free(ini->line[i]);
    memmove(&ini->line[from], &ini->line[to], (ini->count - to) * sizeof(char *));
    ini->count -= to - from;
}

static void insert_line(ini_t *ini, int at, char *line)
{
    if (ini->count >= MAX_LINES) { free(line); return; }
    memmove(&ini->line[at + 1], &ini->line[at], (ini->count - at) * sizeof(char *));
    ini->line[at] = line;
    ini->count++;
}

int GetPrivateProfileString(const char *section, const char *key, const char *def, char *out, int size, const char *path)
{
    ini_t ini;
    char buffer[8192], *value = NULL;
    const char *result = def ? def : "";
    int start;
    if (size <= 0) return 0;
    ini_read(path, &ini);
    start = find_section(&ini, section);
    if (start >= 0 && find_key(&ini, start, key, &value) >= 0) {
        strncpy(buffer, value, sizeof buffer - 1);
        buffer[sizeof buffer - 1] = 0;
        result = trim(buffer);
    }
    strncpy(out, result, size - 1);
    out[size - 1] = 0;
    ini_free(&ini);
    return (int)strlen(out);
}

int WritePrivateProfileString(const char *section, const char *key, const char *value, const char *path)
{
    ini_t ini;
    int start, line, ok;
    char *text;
    ini_read(path, &ini);
    start = find_section(&ini, section);
    if (!key) {
        if (start >= 0) remove_lines(&ini, start, section_end(&ini, start));
    } else if (!value) {
        if (start >= 0 && (line = find_key(&ini, start, key, NULL)) >= 0) remove_lines(&ini, line, line + 1);
    } else {
        text = malloc(strlen(key) + strlen(value) + 2);
        sprintf(text, "%s=%s", key, value);
        if (start < 0) {
            char *header = malloc(strlen(section) + 3);
            sprintf(header, "[%s]", section);
            insert_line(&ini, ini.count, header);
            insert_line(&ini, ini.count, text);
        } else if ((line = find_key(&ini, start, key, NULL)) >= 0) {
            free(ini.line[line]);
            ini.line[line] = text;
        } else {
            line = section_end(&ini, start);
            while (line > start + 1 && first(ini.line[line - 1]) == 0) line--;
            insert_line(&ini, line, text);
        }
    }
    ok = ini_write(path, &ini);
    ini_free(&ini);
    return ok;
}

int WritePrivateProfileSection(const char *section, const char *text, const char *path)
{
    ini_t ini;
    int start, ok;
    const char *entry;
    ini_read(path, &ini);
    start = find_section(&ini, section);
    if (start >= 0) remove_lines(&ini, start, section_end(&ini, start));
    if (text) {
        char *header = malloc(strlen(section) + 3);
        sprintf(header, "[%s]", section);
        insert_line(&ini, ini.count, header);
        for (entry = text; *entry; entry += strlen(entry) + 1)
            insert_line(&ini, ini.count, strdup(entry));
    }
    ok = ini_write(path, &ini);
    ini_free(&ini);
    return ok;
}
