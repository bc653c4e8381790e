// Part of the replacement of the cloud service behind WebApiLib (see CloudService.cs): the data
// contract of its multi-layer category calls, as the program's client (WSBSystem.WebService) and
// the category tree read it.
using System.Collections.Generic;

namespace WebApiLib
{
    /// <summary>
    /// The kind of a category. The tree's files name the kinds after several versions of the
    /// service; the names of one kind share its value.
    /// </summary>
    public enum CATEGORYTYPE
    {
        // A folder of the account's own.
        NORMAL, NORMAL_CATEGORY = NORMAL, SELF = NORMAL, CUSTOM = NORMAL, FromSecretaryCategory = NORMAL,
        // The top of the account's tree: all its cards.
        ROOT, RootCategory = ROOT, ALL_CATEGORY = ROOT,
        FAVORITE, FAVORITE_CATEGORY = FAVORITE,
        // The cards in no folder of their own.
        OTHER, SUB_ITEM_CATEGORY = OTHER, DEFAULT_OTHER = OTHER, DefaultCategory = OTHER,
        // Kinds this service doesn't keep: an "all" folder beside the root, and a folder the
        // secretaries' tree leaves out.
        DEFAULT_ALL,
        NormalCategory,
    }

    /// <summary>
    /// A flat list of categories; each names its parent. Count is left for the client to fill.
    /// </summary>
    public class GetOneLayerListResult
    {
        public class Datum
        {
            public string guid;
            public string name;
            public string parentCategoryGuid;
            public CATEGORYTYPE categoryType;
            public bool isToggled;
            public string secretaryAccountGuid;
            public string updateTime;
            public int Count;
        }

        public List<Datum> data = new List<Datum>();
    }

    public class GetContactNumberSharedByCategoriesVo
    {
        public List<string> categoryGuids;
        public string categoryOwnerGuid;
    }

    public class GetContactNumberSharedByCategoriesResult
    {
        public class Datum
        {
            public string guid;
            public int data;
        }

        public List<Datum> data = new List<Datum>();
    }

    public class CreateCategoryVo
    {
        public string name;
        public string parentCategoryGuid;
        public string ownerAccountGuid;
    }

    public class CreateCateResult
    {
        public string data;
    }

    public class GlobalData
    {
        public object data;
    }

    public class ToggleCategoriesVo
    {
        public List<string> list;
        public bool setAsToggled;
    }

    public class SetOrderForToggledCategoriesVo
    {
        public List<string> list;
    }

    public class UserAccountsData
    {
        public enum SubscriptType
        {
            NotSubscription,
        }

        public class Datum
        {
            public string name;
            public SubscriptType accountSubscriptionStatus;
        }
    }
}
