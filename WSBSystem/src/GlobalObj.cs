using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using DORVAVIA;
using WebApiLib;
using WSBKernel;
using WSBUtility;

namespace WSBSystem
{
    /// <summary>
    /// The category mode of the tree: the user's own (keyword) categories, the pinned ones, a
    /// secretary's, or those other accounts share with the user; and the two modes of a search's
    /// selection. The tree's files name the modes after several versions; the names of one mode
    /// share its value.
    /// </summary>
    public enum SwitchCategoryType
    {
        Keyword, STYPE_MY_CATEGORY = Keyword, CATEGORYTYPE_NORAML = Keyword, PrivateCategory = Keyword, PublicCard = Keyword, Cloud = Keyword,
        Pin,
        Secretary, STYPE_SECRETARY = Secretary, SecretaryCategory = Secretary, CATEGORYTYPE_COMPANY = Secretary,
        Company, STYPE_COMPANY = Company, PublicCategory = Company, CATEGORYTYPE_SHARE = Company,
        SearchSelectCategory,
        SearchSelectAll,
    }

    public enum PublicSearch
    {
        None,
        NormalSearch,
        AdvancedSearch,
    }

    /// <summary>
    /// IDs of the shared tree: the node of every card shared with the user, and the prefix of a
    /// node whose cards are fetched by account.
    /// </summary>
    public enum PublicCategoryType
    {
        PublicOwner, ALL = PublicOwner, AllCategory = PublicOwner, WEB_SHARED_CATEGORY = PublicOwner,
        PublicCategory, WWW = PublicCategory, Uncategory = PublicCategory, UNCATEGORY_CARD = PublicCategory,
    }

    public static class WCUIDDefine
    {
        /// <summary>
        /// The special category of the cards marked deleted.
        /// </summary>
        public const int DEF_UI_PLUGIN_SPECIAL_ID = (int)WCSpecCate.SPCATE_LOCAL_RECYCLEBIN;
    }

    public class CategorySeqGroup
    {
        public string CategoryID;
        public string CategoryName;
        public int Seq;
    }

    public class SecretaryInfo
    {
        public string AccountID;
        public string CategoryID;
        public string CategoryName;
    }

    /// <summary>
    /// The state the windows share.
    /// </summary>
    public partial class GlobalObj
    {
        private List<CategorySeqGroup> m_CategorySeqInfo = new List<CategorySeqGroup>();

        public CardCollection CardCollection { get; } = new CardCollection();
        public CategoryTree CategoryTree { get; set; } = new CategoryTree();
        public SwitchCategoryType SelectCategoryType { get; set; }
        public PublicSearch isPublicSearch;
        public string SearchKey;
        public SearchContactVo advSearchInfo;

        /// <summary>
        /// The secretaries of the signed-in account; each has a category of its account's ID.
        /// </summary>
        public List<SecretaryInfo> GetSecretaryInfo { get; } = new List<SecretaryInfo>();

        /// <summary>
        /// The user's order of the categories.
        /// </summary>
        public List<CategorySeqGroup> GetCategorySeqInfo
        {
            get { return m_CategorySeqInfo; }
        }

        public void SetCategorySeqInfo(List<CategorySeqGroup> seqInfo)
        {
            m_CategorySeqInfo = seqInfo;
        }

        public bool IsAsiaLetter(string text)
        {
            return WSUtility.IsBelongAsia(text);
        }

        public int Compare(string a, string b)
        {
            return string.Compare(a, b, StringComparison.CurrentCulture);
        }

        public bool IsSecretaryCate(string categoryID)
        {
            return GetSecretaryInfo.Exists(s => s.AccountID == categoryID);
        }
    }

    /// <summary>
    /// The cards the list shows (a page of them for the web cards) and where that list stands.
    /// </summary>
    public partial class CardCollection
    {
        private readonly List<WSCard> m_vCard = new List<WSCard>();
        private CateItem m_CurrentCategory;
        private Guid m_QueryID;

        /// <summary>
        /// The cards of the shared category shown, their pages and the page shown (from 1).
        /// </summary>
        public int WebAccountShareCardCnt;
        public int iPublicTotalCnt;
        public int iCurrentWebPage;
        public int iCurrentDateRange;
        public bool IsChangeCategory;
        public bool IsCompanyModifyPage;

        /// <summary>
        /// The cards shown are the user's own, of the local label.
        /// </summary>
        public WCLabelID GetCurrentLabel()
        {
            return WCLabelID.LABEL_LOCAL;
        }

        public CateItem GetCurrentCategory()
        {
            return m_CurrentCategory;
        }

        public Guid GetQueryID()
        {
            return m_QueryID;
        }

        /// <summary>
        /// The user's categories, in their order, become the ones the cards name.
        /// </summary>
        public void SetLocalCategory(List<Category> categories)
        {
            XGlobalStorage.GetGlobalX().vLocalCategoryX = categories.Select(c => new CategoryX { CategoryID = c.CategoryID, CategoryName = c.CategoryName, ParentID = c.ParentID }).ToList();
        }

        /// <summary>
        /// The cards ticked in the list.
        /// </summary>
        public List<WSCard> GetSelectCards()
        {
            lock (m_vCard)
                return m_vCard.Where(c => c.IsCheck).ToList();
        }

        public void Clear()
        {
            lock (m_vCard)
                m_vCard.Clear();
        }

        internal void SetCards(List<WSCard> cards)
        {
            lock (m_vCard)
            {
                m_vCard.Clear();
                m_vCard.AddRange(cards);
            }
        }
    }

    /// <summary>
    /// The open card database and its settings (setting.xml in the project folder).
    /// </summary>
    public partial class Project
    {
        public class Setting
        {
            public List<CategorySeqGroup> CategorySeqInfo = new List<CategorySeqGroup>();
            public DateTime LastCleanRecycleBinTime;
            public List<SettingValue> Values = new List<SettingValue>();
        }

        private static readonly XmlSerializer s_Serializer = new XmlSerializer(typeof(Setting));
        private readonly string m_SettingPath;
        private readonly Setting m_Setting = new Setting();

        public Project(Guid dbid, string folder)
        {
            DBID = dbid;
            m_SettingPath = Path.Combine(folder, "setting.xml");
            if (File.Exists(m_SettingPath))
            {
                using (FileStream file = File.OpenRead(m_SettingPath))
                    m_Setting = (Setting)s_Serializer.Deserialize(file);
            }
        }

        public Guid DBID { get; }

        public List<CategorySeqGroup> CategorySeqInfo
        {
            get { return m_Setting.CategorySeqInfo; }
            set { m_Setting.CategorySeqInfo = value; Save(); }
        }

        public DateTime LastCleanRecycleBinTime
        {
            get { return m_Setting.LastCleanRecycleBinTime; }
            set { m_Setting.LastCleanRecycleBinTime = value; Save(); }
        }

        private void Save()
        {
            using (FileStream file = File.Create(m_SettingPath))
                s_Serializer.Serialize(file, m_Setting);
        }
    }

    public class Product
    {
        public WCUI_CharSet UILanguage
        {
            get { return XGlobalStorage.GetGlobalX().ProductUICharSet; }
        }
    }
}
