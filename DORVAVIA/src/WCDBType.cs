/*
 * Enums naming database kinds and versions; UNDEFINE comes first, so it is each enum's zero
 * default.
 */
namespace DORVAVIA
{
    public enum DBType
    {
        UNDEFINE,
        WCLINK,
        WCCLOUD,
        WC8
    }
    public enum DBVersion
    {
        UNDEFINE,
        VERSION1_0,
        VERSION1_1,
        VERSION2_0,
        VERSION2_1
    }
}
