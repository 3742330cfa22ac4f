/*
 * Stand-in for the Windows kernel32 profile-string calls that Ini.IniFile makes
 * (GetPrivateProfileStringA, WritePrivateProfileStringA): a real read and write of an INI file.
 * Sections and keys match without regard to case; values are trimmed and lose one pair of
 * enclosing quotes; strings are bytes (UTF-8 from Mono). The file is written back with CR LF.
 */
#include <ctype.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>

typedef struct { char **lines; int count; } IniLines;

/* Copies the text from start to end (or its end), trimmed, into a buffer of 1024 bytes. */
static char *TrimmedCopy(char *buffer, const char *start, const char *end)
{
    if (!end)
        end = start + strlen(start);
    while (start < end && isspace((unsigned char)*start))
        start++;
    while (end > start && isspace((unsigned char)end[-1]))
        end--;
    snprintf(buffer, 1024, "%.*s", (int)(end - start), start);
    return buffer;
}

static void ReadLines(const char *path, IniLines *ini)
{
    FILE *f = fopen(path, "rb");
    char *line = NULL;
    size_t size = 0;
    ssize_t n;
    ini->lines = malloc(sizeof(char *));
    ini->count = 0;
    while (f && (n = getline(&line, &size, f)) >= 0)
    {
        while (n > 0 && (line[n - 1] == '\n' || line[n - 1] == '\r'))
            line[--n] = 0;
        ini->lines = realloc(ini->lines, (ini->count + 1) * sizeof(char *));
        ini->lines[ini->count++] = strdup(line);
    }
    free(line);
    if (f)
        fclose(f);
}

static void FreeLines(IniLines *ini)
{
    for (int i = 0; i < ini->count; i++)
        free(ini->lines[i]);
    free(ini->lines);
}

/* The name of a "[name]" line, or NULL. */
static char *SectionOf(const char *line, char *name)
{
    const char *start = line + strspn(line, " \t"), *end = strchr(start, ']');
    return *start == '[' && end ? TrimmedCopy(name, start + 1, end) : NULL;
}

/* The key of a "key=value" line, or NULL; *value gets the value's start. */
static char *KeyOf(const char *line, char *key, const char **value)
{
    const char *start = line + strspn(line, " \t"), *equals = strchr(start, '=');
    if (!equals || *start == ';' || *start == '[')
        return NULL;
    *value = equals + 1;
    return TrimmedCopy(key, start, equals);
}

/* Finds the section's header line (or -1), its end and the line of key in it (or -1). */
static int FindSection(IniLines *ini, const char *section, const char *key, int *end, int *keyLine)
{
    char name[1024];
    const char *value;
    int header = -1, i;
    *keyLine = -1;
    for (i = 0; i < ini->count && header < 0; i++)
        if (SectionOf(ini->lines[i], name) && strcasecmp(name, section) == 0)
            header = i;
    for (; header >= 0 && i < ini->count && !SectionOf(ini->lines[i], name); i++)
        if (key && *keyLine < 0 && KeyOf(ini->lines[i], name, &value) && strcasecmp(name, key) == 0)
            *keyLine = i;
    *end = i;
    return header;
}

/* The value, or the default when the key is absent; a null section or key also gives the default
 * (the name lists Windows returns then are not needed). Returns the length copied. */
int GetPrivateProfileStringA(const char *section, const char *key, const char *def, char *buffer, int size, const char *path)
{
    IniLines ini;
    char text[1024], name[1024];
    const char *value;
    int end, line, n;
    if (!buffer || size <= 0)
        return 0;
    ReadLines(path, &ini);
    TrimmedCopy(text, def ? def : "", NULL);
    if (section && key && FindSection(&ini, section, key, &end, &line) >= 0 && line >= 0)
    {
        KeyOf(ini.lines[line], name, &value);
        TrimmedCopy(text, value, NULL);
        n = strlen(text);
        if (n >= 2 && (text[0] == '"' || text[0] == '\'') && text[n - 1] == text[0])
            TrimmedCopy(text, text + 1, text + n - 1);
    }
    FreeLines(&ini);

    /* At most size - 1 bytes, not splitting a UTF-8 sequence. */
    n = strlen(text);
    if (n > size - 1)
        for (n = size - 1; n > 0 && ((unsigned char)text[n] & 0xC0) == 0x80; n--)
            ;
    memcpy(buffer, text, n);
    buffer[n] = 0;
    return n;
}

/*
 * Sets key to value in section, adding the key after the section's last entry, the section at the
 * end and the file if absent. A null value deletes the key, a null key the whole section.
 * Declared by the caller as returning long: nonzero on success.
 */
long WritePrivateProfileStringA(const char *section, const char *key, const char *value, const char *path)
{
    IniLines ini;
    FILE *f = NULL;
    int header, end, line, from, to, i;
    if (!section || !path)
        return 0;
    ReadLines(path, &ini);
    ini.lines = realloc(ini.lines, (ini.count + 2) * sizeof(char *));
    header = FindSection(&ini, section, key, &end, &line);

    if (key && value)
    {
        char *entry = malloc(strlen(key) + strlen(value) + 2);
        sprintf(entry, "%s=%s", key, value);
        if (line >= 0)
        {
            free(ini.lines[line]);
            ini.lines[line] = entry;
        }
        else
        {
            if (header < 0)
            {
                ini.lines[ini.count] = malloc(strlen(section) + 3);
                sprintf(ini.lines[ini.count++], "[%s]", section);
                header = ini.count - 1;
                end = ini.count;
            }
            while (end > header + 1 && ini.lines[end - 1][strspn(ini.lines[end - 1], " \t")] == 0)
                end--;
            memmove(ini.lines + end + 1, ini.lines + end, (ini.count - end) * sizeof(char *));
            ini.lines[end] = entry;
            ini.count++;
        }
    }
    else if (header >= 0 && (!key || line >= 0))
    {
        from = key ? line : header;
        to = key ? line + 1 : end;
        for (i = from; i < to; i++)
            free(ini.lines[i]);
        memmove(ini.lines + from, ini.lines + to, (ini.count - to) * sizeof(char *));
        ini.count -= to - from;
    }
    else
    {
        FreeLines(&ini);
        return 1;
    }

    f = fopen(path, "wb");
    for (i = 0; f && i < ini.count; i++)
        fprintf(f, "%s\r\n", ini.lines[i]);
    FreeLines(&ini);
    return f && fclose(f) == 0;
}
