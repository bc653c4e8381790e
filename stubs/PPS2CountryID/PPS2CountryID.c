/*
 * Replaces PPS2CountryID.dll, which WSBKernel/src/XGlobalStorage.cs imports: IDF loads the
 * language table (langcode.txt beside the program: UTF-8 lines "key<TAB>country name", '#' starts
 * a comment), GCID finds the country key of a name in it. Strings are UTF-16.
 */
#include <stdio.h>
#include <stdint.h>

#define MAX_ENTRIES 4096
#define NAME_SIZE 128

static struct { uint16_t key[8]; uint16_t name[NAME_SIZE]; } table[MAX_ENTRIES];
static int entries;

/* Decodes UTF-8 up to a tab, line end or the end of the string; returns the bytes read. */
static size_t utf8_to_16(const unsigned char *s, uint16_t *out, size_t size)
{
    size_t i = 0, n = 0;
    while (s[i] && s[i] != '\t' && s[i] != '\r' && s[i] != '\n') {
        uint32_t c = s[i++];
        int more = c >= 0xF0 ? 3 : c >= 0xE0 ? 2 : c >= 0xC0 ? 1 : 0;
        c &= more == 3 ? 0x07 : more == 2 ? 0x0F : more == 1 ? 0x1F : 0x7F;
        for (; more > 0 && (s[i] & 0xC0) == 0x80; more--)
            c = (c << 6) | (s[i++] & 0x3F);
        if (c >= 0x10000 && n + 2 < size) {
            out[n++] = (uint16_t)(0xD800 + ((c - 0x10000) >> 10));
            out[n++] = (uint16_t)(0xDC00 + ((c - 0x10000) & 0x3FF));
        } else if (c < 0x10000 && n + 1 < size)
            out[n++] = (uint16_t)c;
    }
    out[n] = 0;
    return i;
}

int IDF(const uint16_t *fileName)
{
    char path[4096];
    size_t n = 0;
    for (; fileName && *fileName && n + 4 < sizeof path; fileName++) {
        uint16_t c = *fileName;
        if (c < 0x80)
            path[n++] = (char)c;
        else if (c < 0x800) {
            path[n++] = (char)(0xC0 | (c >> 6));
            path[n++] = (char)(0x80 | (c & 0x3F));
        } else {
            path[n++] = (char)(0xE0 | (c >> 12));
            path[n++] = (char)(0x80 | ((c >> 6) & 0x3F));
            path[n++] = (char)(0x80 | (c & 0x3F));
        }
    }
    path[n] = 0;
    FILE *f = fopen(path, "rb");
    if (!f)
        return 0;
    char line[1024];
    entries = 0;
    while (entries < MAX_ENTRIES && fgets(line, sizeof line, f)) {
        const unsigned char *s = (const unsigned char *)line;
        if (s[0] == 0xEF && s[1] == 0xBB && s[2] == 0xBF)
            s += 3;
        if (*s == '#' || *s == '\t')
            continue;
        s += utf8_to_16(s, table[entries].key, 8);
        if (*s != '\t')
            continue;
        utf8_to_16(s + 1, table[entries].name, NAME_SIZE);
        if (table[entries].name[0])
            entries++;
    }
    fclose(f);
    return 1;
}

static uint16_t fold(uint16_t c)
{
    return c >= 'A' && c <= 'Z' ? (uint16_t)(c + 32) : c;
}

int GCID(const uint16_t *find, uint16_t *countryID, int size)
{
    if (!find)
        return 0;
    while (*find == ' ')
        find++;
    for (int e = 0; e < entries; e++) {
        const uint16_t *a = find, *b = table[e].name;
        while (*b && fold(*a) == fold(*b))
            a++, b++;
        while (*a == ' ')
            a++;
        if (*a || *b)
            continue;
        int n = 0;
        for (; table[e].key[n] && n + 1 < size; n++)
            countryID[n] = table[e].key[n];
        countryID[n] = 0;
        return 1;
    }
    return 0;
}
