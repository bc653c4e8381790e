using System;
using System.Collections.Generic;
using WSBKernel;

namespace DORVAVIA
{
    /// <summary>
    /// A special category of a label (its root, unfiled, recycle bin and favourite), stored as a
    /// Category row whose ID is made from its WCSpecCate value: "00000000-0000-0000-0000-" and the
    /// value in twelve hex digits. WCSpecCate.SPCATE_EMPTY, the parent of every label's root, is the all-zero ID.
    /// </summary>
    public class WCSpecCategory
    {
        private const string IDPrefix = "00000000-0000-0000-0000-";

        // Root, unfiled and recycle bin of each label that has special categories, then the others.
        private static readonly Dictionary<WCLabelID, WCSpecCate[]> s_LabelCategories = new Dictionary<WCLabelID, WCSpecCate[]>
        {
            { WCLabelID.LABEL_LOCAL, new[] { WCSpecCate.SPCATE_LOCAL_ROOT, WCSpecCate.SPCATE_LOCAL_UNFILED, WCSpecCate.SPCATE_LOCAL_RECYCLEBIN, WCSpecCate.SPCATE_LOCAL_FAVORITE } },
        };

        private readonly WCSpecCate m_ID;

        public WCSpecCategory(WCSpecCate id, string name)
        {
            m_ID = id;
            Name = name;
        }

        public string Name { get; }

        public WCSpecCate GetID()
        {
            return m_ID;
        }

        public override string ToString()
        {
            return ConvertID2String(m_ID);
        }

        public static string ConvertID2String(WCSpecCate id)
        {
            return IDPrefix + ((int)id).ToString("x12");
        }

        /// <summary>
        /// The special categories of a label, its root first; none for a label without them.
        /// </summary>
        internal static WCSpecCate[] GetLabelCategories(WCLabelID labelID)
        {
            WCSpecCate[] categories;
            return s_LabelCategories.TryGetValue(labelID, out categories) ? categories : new WCSpecCate[0];
        }

        public static WCSpecCate GetRoot(WCLabelID labelID)
        {
            return GetSpecial(labelID, 0);
        }

        public static WCSpecCate GetUnFiled(WCLabelID labelID)
        {
            return GetSpecial(labelID, 1);
        }

        public static bool IsSpecCate(string szCategoryID)
        {
            return szCategoryID != null && szCategoryID.StartsWith(IDPrefix, StringComparison.Ordinal);
        }

        /// <summary>
        /// Special categories are known by their ID alone; the name is not needed.
        /// </summary>
        public static bool IsDefaultCategory(string szCategoryID, string szCategoryName = null)
        {
            return IsSpecCate(szCategoryID);
        }

        public static bool IsRoot(string szCategoryID)
        {
            return IsSpecial(szCategoryID, 0);
        }

        /// <summary>
        /// The local cards not checked yet.
        /// </summary>
        public static bool IsUnCheck(string szCategoryID)
        {
            return szCategoryID == ConvertID2String(WCSpecCate.SPCATE_LOCAL_UNCHECK);
        }

        public static bool IsUnFiled(string szCategoryID)
        {
            return IsSpecial(szCategoryID, 1);
        }

        public static bool IsRecycle(string szCategoryID)
        {
            return IsSpecial(szCategoryID, 2);
        }

        private static WCSpecCate GetSpecial(WCLabelID labelID, int nIndex)
        {
            WCSpecCate[] categories = GetLabelCategories(labelID);
            return categories.Length > nIndex ? categories[nIndex] : WCSpecCate.SPCATE_EMPTY;
        }

        private static bool IsSpecial(string szCategoryID, int nIndex)
        {
            foreach (WCSpecCate[] categories in s_LabelCategories.Values)
            {
                if (ConvertID2String(categories[nIndex]) == szCategoryID)
                    return true;
            }
            return false;
        }
    }

    /// <summary>
    /// A label and the special categories a database keeps for it (WCSpecCategory), named as the
    /// card kernel names them (XGlobalStorage's display card).
    /// </summary>
    public class DBLabel
    {
        private readonly List<WCSpecCategory> m_vCategory = new List<WCSpecCategory>();

        public DBLabel(WCLabelID labelID)
        {
            LabelID = labelID;
            foreach (WCSpecCate id in WCSpecCategory.GetLabelCategories(labelID))
                m_vCategory.Add(new WCSpecCategory(id, XGlobalStorage.GetGlobalX().DisplayCard.SpecCateName(id)));
        }

        public WCLabelID LabelID { get; }

        public int Count => m_vCategory.Count;

        public WCSpecCategory this[int index] => m_vCategory[index];
    }
}
