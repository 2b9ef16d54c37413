/*
 * Stand-in for the two profile calls of Windows' kernel32.dll that Demo and the ScanDll stand-in
 * use: WritePrivateProfileString and GetPrivateProfileIntA, on INI files. Loaded with
 * LD_PRELOAD=stubs/libkernel32.so. Backslashes in a path are taken as '/'.
 */
#define _GNU_SOURCE
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>

static FILE *open_profile(const char *path, const char *mode)
{
    char name[4096];
    snprintf(name, sizeof name, "%s", path);
    for (char *p = name; *p; p++)
    {
        if (*p == '\\')
            *p = '/';
    }
    return fopen(name, mode);
}

/* 1 when line is the header of section, 0 when it heads another section, -1 when no header. */
static int is_section(const char *line, const char *section)
{
    line += strspn(line, " \t");
    if (*line != '[')
        return -1;
    size_t length = strcspn(line + 1, "]");
    return length == strlen(section) && strncasecmp(line + 1, section, length) == 0;
}

/* The value of key on line, or NULL when the line sets another key. */
static const char *key_value(const char *line, const char *key)
{
    line += strspn(line, " \t");
    const char *equals = strchr(line, '=');
    if (equals == NULL)
        return NULL;
    size_t length = equals - line;
    while (length > 0 && (line[length - 1] == ' ' || line[length - 1] == '\t'))
        length--;
    if (length != strlen(key) || strncasecmp(line, key, length) != 0)
        return NULL;
    return equals + 1;
}

long WritePrivateProfileString(const char *section, const char *key, const char *value, const char *path)
{
    char *text = NULL;
    size_t size = 0;
    FILE *out = open_memstream(&text, &size);
    FILE *in = open_profile(path, "r");
    char *line = NULL;
    size_t capacity = 0;
    int inside = 0, seen = 0, done = 0, ended = 1;
    while (in != NULL && getline(&line, &capacity, in) > 0)
    {
        int header = is_section(line, section);
        if (header >= 0)
        {
            if (inside && !done)
            {
                fprintf(out, "%s=%s\n", key, value);
                done = 1;
            }
            inside = header;
            seen |= header;
        }
        else if (inside && !done && key_value(line, key) != NULL)
        {
            fprintf(out, "%s=%s\n", key, value);
            done = 1;
            continue;
        }
        fputs(line, out);
        ended = line[strlen(line) - 1] == '\n';
    }
    if (!done)
    {
        if (!ended)
            fputc('\n', out);
        if (!seen)
            fprintf(out, "[%s]\n", section);
        fprintf(out, "%s=%s\n", key, value);
    }
    free(line);
    if (in != NULL)
        fclose(in);
    fclose(out);
    FILE *file = open_profile(path, "w");
    long written = file != NULL && fwrite(text, 1, size, file) == size;
    if (file != NULL && fclose(file) != 0)
        written = 0;
    free(text);
    return written;
}

unsigned int GetPrivateProfileIntA(const char *section, const char *key, int fallback, const char *path)
{
    FILE *in = open_profile(path, "r");
    char *line = NULL;
    size_t capacity = 0;
    int inside = 0, result = fallback;
    while (in != NULL && getline(&line, &capacity, in) > 0)
    {
        int header = is_section(line, section);
        const char *value;
        if (header >= 0)
            inside = header;
        else if (inside && (value = key_value(line, key)) != NULL)
        {
            result = atoi(value);
            break;
        }
    }
    free(line);
    if (in != NULL)
        fclose(in);
    return result;
}
