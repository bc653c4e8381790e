/*
 * Replaces the native address library that WSBKernel/src/KernelAddressPhone.cs imports
 * (AddressFormatID, FullAddress, GoogleMapAddress). Strings are UTF-16, as .NET passes them with
 * CharSet.Unicode; output buffers hold 1024 characters.
 *  - AddressFormatID picks the address format (ADDR_FMT) from the country code, or, without one,
 *    from the script of the address: kana for Japan, Hangul for Korea, Chinese for Taiwan/China.
 *    The Asian orders are taken only for addresses written in an Asian script.
 *  - FullAddress composes the parts in the order of the format, leaving out empty parts.
 *  - GoogleMapAddress composes them for a map search: street, city, state zip, country.
 */
#include <stddef.h>
#include <stdint.h>

enum { AF_TAIWAN = 1, AF_USA, AF_EUROPE, AF_JAPAN, AF_KOREA, AF_SINGAPORE, AF_INDIA, AF_CANADA, AF_RUSSIA, AF_HUNGARY };
#define OUT_SIZE 1024

/* Country keys (lower case, two letters each) of the formats other than USA. */
static const struct { const char *keys; int fmt; } formats[] = {
    { "twcnhkmo", AF_TAIWAN }, { "jp", AF_JAPAN }, { "kr", AF_KOREA }, { "sg", AF_SINGAPORE },
    { "in", AF_INDIA }, { "ca", AF_CANADA }, { "ruby", AF_RUSSIA }, { "hu", AF_HUNGARY },
    { "atbebgchcyczdedkeeesfifrgrhrieisitlilultlvmtnlnoplptrosesiskuk", AF_EUROPE },
};

/*
 * Templates: S street, C city, T state, Z zip, N country. Between two parts that are both
 * present, ',' gives ", ", ' ' a space and '.' nothing; around a missing part the stronger
 * separator is kept.
 */
static const uint16_t *templates[] = {
    u"S,C,T Z,N",   /* none: as USA */
    u"N Z T.C.S",   /* Taiwan / China */
    u"S,C,T Z,N",   /* USA */
    u"S,Z C,T,N",   /* Europe */
    u"N Z T.C.S",   /* Japan */
    u"N T C S Z",   /* Korea */
    u"S,C Z,N",     /* Singapore */
    u"S,C Z,T,N",   /* India */
    u"S,C,T Z,N",   /* Canada */
    u"S,C,T,N,Z",   /* Russia */
    u"C,S,Z,N",     /* Hungary */
};

static int is_blank(const uint16_t *s)
{
    for (; s && *s; s++)
        if (*s != ' ' && *s != '\t' && *s != '\r' && *s != '\n')
            return 0;
    return 1;
}

static int rank(uint16_t sep)
{
    return sep == ',' ? 3 : sep == ' ' ? 2 : sep == '.' ? 1 : 0;
}

static void compose(const uint16_t *tpl, const uint16_t *street, const uint16_t *city, const uint16_t *state,
                    const uint16_t *zip, const uint16_t *country, uint16_t *out)
{
    size_t n = 0;
    uint16_t pending = 0;
    for (; *tpl; tpl++) {
        const uint16_t *part;
        switch (*tpl) {
        case 'S': part = street; break;
        case 'C': part = city; break;
        case 'T': part = state; break;
        case 'Z': part = zip; break;
        case 'N': part = country; break;
        default:
            if (n > 0 && rank(*tpl) > rank(pending))
                pending = *tpl;
            continue;
        }
        if (is_blank(part))
            continue;
        if (pending == ',' && n + 2 < OUT_SIZE) { out[n++] = ','; out[n++] = ' '; }
        else if (pending == ' ' && n + 1 < OUT_SIZE) out[n++] = ' ';
        pending = 0;
        for (; *part && n + 1 < OUT_SIZE; part++)
            out[n++] = *part;
    }
    out[n] = 0;
}

static int script_format(const uint16_t *s)
{
    int fmt = 0;
    for (; s && *s; s++) {
        if ((*s >= 0x3041 && *s <= 0x30FF))
            return AF_JAPAN;
        if (*s >= 0xAC00 && *s <= 0xD7A3)
            return AF_KOREA;
        if (*s >= 0x4E00 && *s <= 0x9FFF)
            fmt = AF_TAIWAN;
    }
    return fmt;
}

int AddressFormatID(const uint16_t *street, const uint16_t *city, const uint16_t *state, const uint16_t *zip,
                    uint16_t *country, int formatID, const uint16_t *countryCode, int bcrLang, uint16_t sysLang)
{
    (void)formatID; (void)bcrLang; (void)sysLang;
    const uint16_t *parts[] = { street, city, state, zip, country };
    int script = 0;
    for (int i = 0; i < 5 && !script; i++)
        script = script_format(parts[i]);
    if (countryCode && countryCode[0] && countryCode[1] && !countryCode[2]) {
        uint16_t a = countryCode[0] | 0x20, b = countryCode[1] | 0x20;
        for (size_t i = 0; i < sizeof formats / sizeof formats[0]; i++)
            for (const char *k = formats[i].keys; *k; k += 2)
                if (k[0] == a && k[1] == b) {
                    int fmt = formats[i].fmt;
                    int asian = fmt == AF_TAIWAN || fmt == AF_JAPAN || fmt == AF_KOREA;
                    return asian && !script ? AF_USA : fmt;
                }
        return AF_USA;
    }
    return script ? script : AF_USA;
}

int FullAddress(const uint16_t *street, const uint16_t *city, const uint16_t *state, const uint16_t *zip,
                const uint16_t *country, int formatID, uint16_t *out)
{
    if (formatID < 0 || formatID > AF_HUNGARY)
        formatID = 0;
    compose(templates[formatID], street, city, state, zip, country, out);
    return 0;
}

int GoogleMapAddress(const uint16_t *street, const uint16_t *city, const uint16_t *state, const uint16_t *zip,
                     const uint16_t *country, uint16_t *out)
{
    compose(templates[AF_USA], street, city, state, zip, country, out);
    return 0;
}
