/*
 * Stand-in for the imaging program's native header library vic32.dll (VxImage.cs P/Invokes).
 * Built by VixWinLogBook.csproj into libvic32.so and mapped there by App.config's dllmap.
 *
 * Header layout (the stand-in's own): the whole file is read and split into lines ('\n' or
 * "\r\n"); every line of the form TAG=value is a header item, where TAG is one or more of
 * A-Z a-z 0-9 '_' '.' ' ' (outer spaces trimmed) and value is the rest of the line (UTF-8).
 * Any other line or byte run is ignored, so a real image followed by such a block works too.
 * A later line repeats override earlier ones. Tags compare exactly (VxImage.cs asks upper case):
 *   strings: PATLASTNAME PATFIRSTNAME PATBIRTHDATE(yyyyMMdd) PATSEX(M/F) PATORIENTATION
 *            DENTISTNAME IMAGEDATE(yyyyMMdd) IMAGETIME(HHmmss) NOTES FILEFORMAT(T C J K L M N O)
 *            IMAGETYPE(G C I P H)
 *   ints:    PATPREGNANCY PROJECTION KV MA MS MGY STF STFTRANSITION STFBONE STFSOFT POSITIONERTYPE
 *            LATERALITY CHILDTEETH TOOTHID INTENSITY DETAILS NOISE DESPECKLE_0 DESPECKLE_1
 *            DESPECKLE_2 SPINE TREATFLAGS1 TREATFLAGS2 TREATSPATIAL BRIGHTNESS CONTRAST RESOLUTION
 *            GAMMA UL LL RAWIMAGE MAGFACTOR HISTODISTR IMAGESOURCE(VxImageSource value) CRC
 * readTIFHeader/readJPGHeader read the same layout: 0 when the file holds at least one item,
 * else nonzero (the last header is then empty). A missing tag gives "" / length 0 and int 0.
 * Backslashes in a path are read as '/' when the path as given does not open.
 */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

#define VALUE_MAX 1023 /* VxImage passes a StringBuilder of capacity 1024 */

static char *header;     /* copy of the file; items point into it */
static char **tags, **values;
static int count;

static int is_tag_char(char c)
{
    return (c >= 'A' && c <= 'Z') || (c >= 'a' && c <= 'z') || (c >= '0' && c <= '9')
        || c == '_' || c == '.' || c == ' ';
}

static FILE *open_path(const char *path)
{
    FILE *f = fopen(path, "rb");
    if (!f) {
        char *p = strdup(path), *q;
        for (q = p; *q; q++)
            if (*q == '\\')
                *q = '/';
        f = fopen(p, "rb");
        free(p);
    }
    return f;
}

static int read_header(const char *path)
{
    FILE *f;
    long size;
    char *line, *next;

    free(header); free(tags); free(values);
    header = NULL; tags = values = NULL; count = 0;
    if (!path || !(f = open_path(path)))
        return 1;
    fseek(f, 0, SEEK_END);
    size = ftell(f);
    fseek(f, 0, SEEK_SET);
    header = malloc(size + 1);
    if (size < 0 || fread(header, 1, size, f) != (size_t)size) {
        fclose(f);
        return 2;
    }
    fclose(f);
    header[size] = 0;
    tags = malloc(sizeof(char *) * (size / 2 + 1));
    values = malloc(sizeof(char *) * (size / 2 + 1));
    for (line = header; line < header + size; line = next) {
        char *end = memchr(line, '\n', header + size - line), *eq, *t;
        if (!end)
            end = header + size;
        next = end + 1;
        if (end > line && end[-1] == '\r')
            end--;
        *end = 0;
        eq = strchr(line, '=');
        if (!eq || strlen(line) != (size_t)(end - line))
            continue; /* no '=' or a NUL inside: not a header line */
        for (t = line; t < eq && is_tag_char(*t); t++)
            ;
        if (t != eq)
            continue;
        *eq = 0;
        while (*line == ' ')
            line++;
        for (t = eq - 1; t >= line && *t == ' '; t--)
            *t = 0;
        if (!*line)
            continue;
        tags[count] = line;
        values[count++] = eq + 1;
    }
    return count > 0 ? 0 : 3;
}

static const char *find(const char *label)
{
    int i;
    for (i = count - 1; i >= 0 && label; i--)
        if (strcmp(tags[i], label) == 0)
            return values[i];
    return NULL;
}

int readTIFHeader(const char *path) { return read_header(path); }

int readJPGHeader(const char *path) { return read_header(path); }

int getHeaderStringItem(const char *label, char *value)
{
    const char *v = find(label);
    size_t n = v ? strlen(v) : 0;
    if (n > VALUE_MAX)
        n = VALUE_MAX;
    if (value) {
        memcpy(value, v ? v : "", n);
        value[n] = 0;
    }
    return (int)n;
}

int getHeaderIntItem(const char *label)
{
    const char *v = find(label);
    return v ? atoi(v) : 0;
}
