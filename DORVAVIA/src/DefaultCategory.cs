using WSBKernel;

namespace DORVAVIA
{
    /// <summary>
    /// The fixed categories of a category tree. A member not known yet has a null ID.
    /// </summary>
    public class DefaultCate
    {
        public CategorlySimple All = new CategorlySimple();
        public CategorlySimple Other = new CategorlySimple();
        public CategorlySimple Favourite = new CategorlySimple();
        public CategorlySimple Account = new CategorlySimple();
        public CategorlySimple FromSecretary = new CategorlySimple();
    }

    /// <summary>
    /// The fixed categories of the user's own cards: All (every card, the local root), Other (a card in no category
    /// of its own) and Favourite, the special categories of the local label.
    /// </summary>
    public static class WCTDefaultCategory
    {
        public static DefaultCate defaultCate = new DefaultCate
        {
            All = Special(WCSpecCate.SPCATE_LOCAL_ROOT),
            Other = Special(WCSpecCate.SPCATE_LOCAL_UNFILED),
            Favourite = Special(WCSpecCate.SPCATE_LOCAL_FAVORITE),
        };

        private static CategorlySimple Special(WCSpecCate id)
        {
            return new CategorlySimple { ID = WCSpecCategory.ConvertID2String(id), Name = XGlobalStorage.GetGlobalX()?.DisplayCard.SpecCateName(id) };
        }
    }

    /// <summary>
    /// The fixed categories of a secretary's tree, set as that tree is loaded.
    /// </summary>
    public static class SecretaryDefaultCate
    {
        public static DefaultCate defaultCate = new DefaultCate();
    }
}
