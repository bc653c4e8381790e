/*
 * Replaces cut_phone_number_dll.dll, which WSBKernel/src/KernelAddressPhone.cs imports
 * (_CutExtension_Plus@12, _CutPhoneNumber_Plus@16). gcc cannot export those decorated names, so
 * WSBKernel.dll.config maps them to CutExtension_Plus and CutPhoneNumber_Plus. Strings are UTF-16;
 * output buffers hold 1024 characters.
 *  - CutExtension_Plus splits a phone number from its extension, which follows '#', "ext", 'x',
 *    分機, 轉 or 內線/内线: "02-2345-6789 ext. 12" gives "02-2345-6789" and "12".
 *  - CutPhoneNumber_Plus writes the number in international form for a country
 *    (KernelAddressPhone.CALLPHONE_COUNTRYID): "02-2345-6789" in Taiwan gives "+886 2-2345-6789".
 */
#include <stddef.h>
#include <stdint.h>

#define OUT_SIZE 1024
#define ITALY 16

/* Calling codes, indexed by CALLPHONE_COUNTRYID. */
static const int calling_codes[] = {
    0, 886, 1, 86, 852, 1, 44, 91, 65, 60, 62, 81, 82, 61, 49, 33, 39, 34, 351, 31, 55,
    43, 32, 41, 47, 36, 48, 46, 45, 358, 90, 7, 30, 52, 420, 421, 64, 63, 66, 84, 359,
    357, 386, 40, 385, 353, 423, 352, 375, 380, 372, 7, 371, 370, 971, 966,
};

static const uint16_t *markers[] = { u"#", u"ext", u"x", u"分機", u"轉", u"內線", u"内线" };

static int is_space(uint16_t c)
{
    return c == ' ' || c == '\t' || c == '\r' || c == '\n';
}

/* Length of the marker at s, or 0; 'x' counts only after a digit or a space. */
static size_t marker_at(const uint16_t *start, const uint16_t *s)
{
    for (size_t m = 0; m < sizeof markers / sizeof markers[0]; m++) {
        size_t k = 0;
        while (markers[m][k] && (s[k] | (s[k] < 0x80 ? 0x20 : 0)) == markers[m][k])
            k++;
        if (markers[m][k] == 0 && (markers[m][0] != 'x' || (s > start && (is_space(s[-1]) || (s[-1] >= '0' && s[-1] <= '9')))))
            return k;
    }
    return 0;
}

static void copy_trimmed(const uint16_t *from, const uint16_t *to, uint16_t *out)
{
    size_t n = 0;
    while (from < to && (is_space(*from) || *from == '.' || *from == ':'))
        from++;
    while (to > from && (is_space(to[-1]) || to[-1] == ',' || to[-1] == ';'))
        to--;
    for (; from < to && n + 1 < OUT_SIZE; from++)
        out[n++] = *from;
    out[n] = 0;
}

void CutExtension_Plus(const uint16_t *src, uint16_t *number, uint16_t *ext)
{
    const uint16_t *end = src;
    number[0] = ext[0] = 0;
    if (!src)
        return;
    while (*end)
        end++;
    for (const uint16_t *s = src; *s; s++) {
        size_t k = marker_at(src, s);
        if (k) {
            copy_trimmed(src, s, number);
            copy_trimmed(s + k, end, ext);
            return;
        }
    }
    copy_trimmed(src, end, number);
}

void CutPhoneNumber_Plus(const uint16_t *src, uint16_t *out, uint8_t country, int withCountryCode)
{
    size_t n = 0;
    out[0] = 0;
    if (!src)
        return;
    while (is_space(*src))
        src++;
    if (withCountryCode && *src != '+' && country > 0 && country < sizeof calling_codes / sizeof calling_codes[0]) {
        if (src[0] == '0' && src[1] == '0')
            src += 2;                       /* international prefix: the code follows */
        else {
            if (src[0] == '0' && country != ITALY)
                src++;                      /* trunk prefix */
            char code[8];
            int len = 0;
            for (int c = calling_codes[country]; c > 0; c /= 10)
                code[len++] = (char)('0' + c % 10);
            out[n++] = '+';
            while (len > 0)
                out[n++] = (uint16_t)code[--len];
            out[n++] = ' ';
            while (*src == '-' || is_space(*src))
                src++;
        }
        if (n == 0)
            out[n++] = '+';
    }
    for (; *src && n + 1 < OUT_SIZE; src++)
        out[n++] = *src;
    out[n] = 0;
}
