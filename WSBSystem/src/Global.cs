using WSBSystem;

namespace WSBGlobal
{
    public static class Global
    {
        /// <summary>
        /// The category mode in which the tree is the user's own categories.
        /// </summary>
        public const SwitchCategoryType RELOADSELECTCATEGORY = SwitchCategoryType.Keyword;
    }

    /// <summary>
    /// The app core's string table and the IDs of its strings.
    /// </summary>
    public static class RES_WSYSTEM
    {
        public const string ASBuffieID_WSYSTEM = "WSYSTEM.mlg";

        public enum StringID
        {
            WSSTRID_TOSELECT = 33,
            WSSTRID_FAVORITE = 34,
            WSSTRID_OTHERSELECT = 35,
        }
    }

    public static class RES_WSACATEGORY
    {
        public const string ASBuffieID_WSACATEGORY = "WSACATEGORY.mlg";

        public enum StringID
        {
            WSACATEGORYSTRID_BUTTONUNCHK = 18,
            WSACATEGORYSTRID_CATEGORYPINMOVINGERROR = 78,
        }
    }
}
