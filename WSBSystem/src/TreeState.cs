using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using DORVAVIA;
using WSBKernel;

namespace WSBSystem
{
    public enum ViewMode
    {
        MAIN_VIEW,
        BROWSE_VIEW,
        SEARCH_VIEW,
    }

    public enum Searchtype
    {
        General,
        LevelSearch,
    }

    public enum DuplicateResultBarType
    {
        COMPARE_RESULT,
        UnDuplicatedBar,
    }

    /// <summary>
    /// The field of a card's categories, as the card database knows it.
    /// </summary>
    public enum WCDBFieldIDValue
    {
        WCGLOBAL_WCAPPOINTMENT_CATEGORY = (int)WCFieldID.CategoryID,
    }

    /// <summary>
    /// The signed-in account as the cloud service told it: LoginInfo.m_LoginData, which
    /// WebService.GetLoginInfo and GlobalObj.LoginInfo give too.
    /// </summary>
    public class LoginResult
    {
        public LoginData data = new LoginData();
    }

    public class LoginData
    {
        public AccountInfo accountInfo = new AccountInfo();
    }

    public class AccountInfo
    {
        public string guid;
        public string name;
    }

    public static class LoginInfo
    {
        public static LoginResult m_LoginData;
    }

    public class IndexInfo
    {
        public WSCard.IndexFiledSettingType SettingType;
        public WSCard.IndexMarkSign MarkSign;
        public string Key;
    }

    public class CardEventArgs : EventArgs
    {
        public bool IsNeedSelect;
    }

    public class SearchEventArgs : EventArgs
    {
        public bool bEnableSearch;
        public Searchtype type;
    }

    public class IndexChangeEventArgs : EventArgs
    {
        public WSCard.IndexFiledSettingType sType;
        public WSCard.IndexMarkSign IndexLang;
        public string strKey;
    }

    public class SwitchModeEventArgs : EventArgs
    {
        public ViewMode CurrentVM;
    }

    public partial class GlobalObj
    {
        /// <summary>
        /// The user's own card, which counts of categories leave out; a sync is running.
        /// </summary>
        public string UserCardID;
        public bool StartSync;

        public LoginResult LoginInfo
        {
            get { return WSBSystem.LoginInfo.m_LoginData; }
        }

        /// <summary>
        /// The signed-in account: the owner of the user's own categories.
        /// </summary>
        public string AccountGUID
        {
            get { return LoginInfo?.data.accountInfo.guid; }
        }

        public Dictionary<string, SecretaryInfo> Dictionary_SecretaryInfo
        {
            get { return GetSecretaryInfo.GroupBy(s => s.AccountID).ToDictionary(g => g.Key, g => g.First()); }
        }
    }

    public partial class CardCollection
    {
        private IndexInfo m_IndexInfo = new IndexInfo();

        /// <summary>
        /// The duplicate-compare view: whether it is open, its cards and their colours.
        /// </summary>
        public bool IsCompareSearching;
        public ObservableCollection<object> DuplicatedCollection = new ObservableCollection<object>();
        public ObservableCollection<object> BrushCollection = new ObservableCollection<object>();

        /// <summary>
        /// The node, account and category of the shared tree chosen last.
        /// </summary>
        public CTreeNode selectCTreeNode;
        public string selectAccountID;
        public string selectCompanyCateID;

        /// <summary>
        /// The current category's card count, where its cards are to be moved, and whether the
        /// list shows a search's result.
        /// </summary>
        public int CurrentCategoryCardsNum { get; private set; }
        public CateItem MoveTargetCate { get; private set; }
        public bool IsSearch { get; private set; }

        public void SetCurrentCategory(CateItem category)
        {
            m_CurrentCategory = category;
        }

        public void SetCurrentCategoryCardsNum(int number)
        {
            CurrentCategoryCardsNum = number;
        }

        public void SetMoveTargetCate(CateItem category)
        {
            MoveTargetCate = category;
        }

        public void SetQueryID(Guid queryID)
        {
            m_QueryID = queryID;
        }

        public void SetSearch(bool bSearch)
        {
            IsSearch = bSearch;
        }

        public IndexInfo GetIndexInfo()
        {
            return m_IndexInfo;
        }

        public void SetIndexInfo(WSCard.IndexFiledSettingType type, WSCard.IndexMarkSign sign, string key)
        {
            m_IndexInfo = new IndexInfo { SettingType = type, MarkSign = sign, Key = key };
        }

        public List<WSCard> GetSelectCards(bool bAll)
        {
            return GetSelectCards();
        }

        /// <summary>
        /// The card the user works on: the first ticked one.
        /// </summary>
        public WSCard GetCurrentCard(bool bAll)
        {
            return GetSelectCards().FirstOrDefault();
        }

        public List<WSCard> GetCards()
        {
            lock (m_vCard)
                return m_vCard.ToList();
        }

        internal void AddCard(WSCard card)
        {
            lock (m_vCard)
                m_vCard.Add(card);
        }
    }

    /// <summary>
    /// A setting of the project under its key: its type and its value as XML.
    /// </summary>
    public class SettingValue
    {
        public string Key;
        public string Type;
        public string Xml;
    }

    public class ProjectSetting
    {
        public double LayoutFontSize = 12;
    }

    public partial class Project
    {
        private readonly ProjectSetting m_ProjectSetting = new ProjectSetting();

        /// <summary>
        /// The categories the tree shows now, set by each load of the tree.
        /// </summary>
        public List<Category> GetAllCategorys = new List<Category>();

        public ProjectSetting GetProjectSetting()
        {
            return m_ProjectSetting;
        }

        /// <summary>
        /// The value saved under the key, if there is one of a type T takes.
        /// </summary>
        public bool GetSettingValue<T>(string key, ref T value)
        {
            SettingValue saved = m_Setting.Values.Find(v => v.Key == key);
            Type type = saved == null ? null : System.Type.GetType(saved.Type);
            if (type == null || !typeof(T).IsAssignableFrom(type))
                return false;
            using (StringReader reader = new StringReader(saved.Xml))
                value = (T)new XmlSerializer(type).Deserialize(reader);
            return true;
        }

        public bool SetSettingValue<T>(string key, T value)
        {
            StringWriter writer = new StringWriter();
            new XmlSerializer(value.GetType()).Serialize(writer, value);
            m_Setting.Values.RemoveAll(v => v.Key == key);
            m_Setting.Values.Add(new SettingValue { Key = key, Type = value.GetType().AssemblyQualifiedName, Xml = writer.ToString() });
            Save();
            return true;
        }

        /// <summary>
        /// A text setting under section/key/name.
        /// </summary>
        public bool GetSettingValue(string section, string key, string name, out string value)
        {
            value = null;
            return GetSettingValue(section + "/" + key + "/" + name, ref value);
        }

        public bool SetSettingValue(string section, string key, string name, string value)
        {
            return SetSettingValue(section + "/" + key + "/" + name, value);
        }
    }
}
