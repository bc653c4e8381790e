/*
 * Plain stand-in for WCardSDK.dll, the business-card recognition engine that
 * WSBKernel/src/WSKernel.cs imports (only the entry points it calls). It recognises nothing:
 * the engine's serial-number check stays in force and refuses every serial (-9, "invalid"), and
 * every recognition call answers with that refusal, so recognition stops there. The calls that
 * read a result back find none (-12, "no image recognised").
 */
#include <stdint.h>

#define WC_OK 0
#define WC_CHARSET_NOT_SUPPORTED -10
#define WC_SERIAL_INVALID -9
#define WC_NO_RESULT -12

int WCard_Open(void) { return WC_OK; }
int WCard_SetSerialNumber(const char *serial) { (void)serial; return WC_SERIAL_INVALID; }
int WCard_SetCardImageFileW(const uint16_t *file) { (void)file; return WC_OK; }
int WCard_SetChineseOutputCharset(uint16_t charset) { (void)charset; return WC_OK; }
void Wcard_EnablebCapitalizeName(int enable) { (void)enable; }

int WCard_GetAllCharSet(uint16_t *ids, int length, uint16_t *count) { (void)ids; (void)length; *count = 0; return WC_OK; }
int WCard_GetRegionByCharSetID(uint16_t charset, uint16_t *regions, int length, uint16_t *count, int autoMode)
{
    (void)charset; (void)regions; (void)length; (void)autoMode;
    *count = 0;
    return WC_CHARSET_NOT_SUPPORTED;
}

int WCard_AutoRecog(int *fields, void *userDef, uint16_t charset, uint16_t *charsetFound, uint64_t *angle)
{
    (void)fields; (void)userDef; (void)charset; (void)charsetFound; (void)angle;
    return WC_SERIAL_INVALID;
}
int WCard_ManualRecog(int *fields, void *userDef, int forceAngle, uint16_t degree, uint16_t charset)
{
    (void)fields; (void)userDef; (void)forceAngle; (void)degree; (void)charset;
    return WC_SERIAL_INVALID;
}
int WCard_SingleClipRecogEX(void *bitmap, uint16_t fieldType, void *userDef, int forceAngle, uint32_t degree, uint16_t charset)
{
    (void)bitmap; (void)fieldType; (void)userDef; (void)forceAngle; (void)degree; (void)charset;
    return WC_SERIAL_INVALID;
}
int WCard_StartParser(const uint16_t *text) { (void)text; return WC_SERIAL_INVALID; }

int WCard_GetFieldNum(int *fields) { *fields = 0; return WC_NO_RESULT; }
int WCard_GetFieldTypeByIdx(uint16_t field, int16_t *type) { (void)field; (void)type; return WC_NO_RESULT; }
int WCard_GetFieldRectByIdx(uint16_t field, int *l, int *t, int *r, int *b) { (void)field; (void)l; (void)t; (void)r; (void)b; return WC_NO_RESULT; }
int WCard_GetCharNumByFieldIdx(uint16_t field) { (void)field; return 0; }
int WCard_GetCharRectByFieldIdx(uint16_t field, uint16_t ch, int *l, int *t, int *r, int *b)
{
    (void)field; (void)ch; (void)l; (void)t; (void)r; (void)b;
    return WC_NO_RESULT;
}
int WCard_GetCharByFieldIdx(uint16_t field, uint16_t ch, uint16_t *text, int length, int *needed)
{
    (void)field; (void)ch; (void)text; (void)length; (void)needed;
    return WC_NO_RESULT;
}
int WCard_GetLastClipCount(void) { return 0; }
int WCard_GetLastClipByIdx(int16_t idx, uint16_t *ch, int *l, int *t, int *r, int *b) { (void)idx; (void)ch; (void)l; (void)t; (void)r; (void)b; return 0; }
int WCard_GetJPGImageFile(const uint16_t *file, uint16_t quality) { (void)file; (void)quality; return WC_NO_RESULT; }

int WCard_AllocUserDefMem(void **mem) { *mem = 0; return WC_OK; }
int WCard_FreeUserDefMem(void) { return WC_OK; }
int WCard_ResetUserDef(void) { return WC_OK; }
int WCard_InsertUserDef(const uint16_t *name, const uint16_t *key, uint16_t charset, uint32_t id, uint8_t type)
{
    (void)name; (void)key; (void)charset; (void)id; (void)type;
    return WC_OK;
}
