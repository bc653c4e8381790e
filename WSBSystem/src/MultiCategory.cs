using System;
using System.Collections.Generic;
using System.Linq;
using DORVAVIA;
using WebApiLib;
using WSBKernel;

namespace WSBSystem
{
    public partial class WebService
    {
        public enum DateRange
        {
            ALL,
            TODAY,
            YESTERDAY,
            LAST_THREE_DAY,
            LAST_WEEK,
            LAST_MONTH,
        }

        // How many days back each DateRange starts.
        private static readonly int[] s_RangeDays = { 0, 0, 1, 3, 7, 28 };
        private Dictionary<string, UserAccountsData.Datum> m_SecretaryOf;

        /// <summary>
        /// The service is the public cloud, whose shared tree loads one account at a time; the
        /// user's own categories were copied to the card database; the date format of its answers.
        /// </summary>
        public bool IsPublicCloud = true;
        public bool IsGenerateCate;
        public string DateFormat = "yyyy-MM-dd HH:mm:ss";

        public MultiCategory GetMultiLayerCateInfo()
        {
            return new MultiCategory(this);
        }

        public LoginResult GetLoginInfo()
        {
            return LoginInfo.m_LoginData;
        }

        public SecretaryCategoryInfo GetSecretaryCategoryfo()
        {
            return new SecretaryCategoryInfo();
        }

        /// <summary>
        /// The accounts the user is a secretary of, by their ID; asked again when refresh is set.
        /// </summary>
        public Dictionary<string, UserAccountsData.Datum> GetAccountsDatumList(bool refresh)
        {
            if (refresh || m_SecretaryOf == null)
                m_Server.GetSecretaryOfAccounts(m_Token, out m_SecretaryOf);
            return m_SecretaryOf;
        }

        /// <summary>
        /// The shared-time filter of a date range: from its first day on, and for YESTERDAY up to
        /// today; ALL sets no bound.
        /// </summary>
        public WAGetSharedContactsConfig.IntervalFilter intervalfilterProc(DateRange range)
        {
            WAGetSharedContactsConfig.IntervalFilter filter = new WAGetSharedContactsConfig.IntervalFilter();
            if (range != DateRange.ALL)
                filter.timeStart = WSSystem.GetSystem().GetDateNow2Formte(DateTime.Now.AddDays(-s_RangeDays[(int)range]));
            if (range == DateRange.YESTERDAY)
                filter.timeEnd = WSSystem.GetSystem().GetDateNow2Formte(DateTime.Now);
            return filter;
        }

        /// <summary>
        /// Shares the cards, with their categories, with the account of that name.
        /// </summary>
        public WAResult ShareContacts(string accountName, List<WSCard> cards)
        {
            return Result(m_Server.ShareContacts(m_Token, accountName, cards.Select(c => new SharedContact
            {
                guid = c.CardID,
                firstName = c.GetFieldString(WCFieldID.First_Name1),
                lastName = c.GetFieldString(WCFieldID.Last_Name1),
                company = c.GetFieldString(WCFieldID.Company1),
                categoryGuids = Enumerable.Range(0, c.Category.Count).Select(i => c.Category[i].ID).ToList(),
            }).ToList()));
        }

        internal WAResult Call(Func<CloudService, string, int> call)
        {
            return Result(call(m_Server, m_Token));
        }

        /// <summary>
        /// The signed-in account becomes the login data, and its default categories take the IDs
        /// of the user's own default categories.
        /// </summary>
        private void SignedIn()
        {
            m_Server.DefaultCategoryGuids = new[] { WCTDefaultCategory.defaultCate.All.ID, WCTDefaultCategory.defaultCate.Favourite.ID, WCTDefaultCategory.defaultCate.Other.ID };
            CloudAccount account;
            if (m_Server.GetAccountInfo(m_Token, out account) == CloudService.OK)
                LoginInfo.m_LoginData = new LoginResult { data = new LoginData { accountInfo = new AccountInfo { guid = account.guid, name = account.name } } };
        }
    }

    /// <summary>
    /// The calls on the multi-layer categories of the cloud service.
    /// </summary>
    public class MultiCategory
    {
        /// <summary>
        /// Where the categories come from: the service, or none (the card database).
        /// </summary>
        public enum LoadCategoryType
        {
            CType_None,
            CType_MultiLayer,
        }

        private readonly WebService m_WebService;

        public MultiCategory(WebService webService)
        {
            m_WebService = webService;
        }

        public LoadCategoryType usingCategoryType()
        {
            return m_WebService.CheckTokenIsInvalid(false).Success ? LoadCategoryType.CType_MultiLayer : LoadCategoryType.CType_None;
        }

        public WAResult GetAllByAccount(string accountGuid, out GetOneLayerListResult result)
        {
            GetOneLayerListResult list = null;
            WAResult res = m_WebService.Call((s, t) => s.GetAllByAccount(t, accountGuid, out list));
            result = list;
            return res;
        }

        public WAResult GetContactNumberSharedByCategories(GetContactNumberSharedByCategoriesVo vo, ref GetContactNumberSharedByCategoriesResult result)
        {
            GetContactNumberSharedByCategoriesResult counts = null;
            WAResult res = m_WebService.Call((s, t) => s.GetContactNumberSharedByCategories(t, vo, out counts));
            result = counts;
            return res;
        }

        /// <summary>
        /// The count goes into data.data.
        /// </summary>
        public WAResult GetContactNumberSharedByAccountUncategory(string accountGuid, ref GlobalData data)
        {
            int count = 0;
            WAResult res = m_WebService.Call((s, t) => s.GetContactNumberSharedByAccountUncategory(t, accountGuid, out count));
            data.data = count;
            return res;
        }

        /// <summary>
        /// The new category's ID goes into result.data.
        /// </summary>
        public WAResult CreateCategory(CreateCategoryVo vo, ref CreateCateResult result)
        {
            string guid = null;
            WAResult res = m_WebService.Call((s, t) => s.CreateCategory(t, vo, out guid));
            result.data = guid;
            return res;
        }

        /// <summary>
        /// A secretary's category under the category's parent in the owner's tree. The service
        /// keeps no read-only mark, so writable changes nothing there.
        /// </summary>
        public bool CreateMultiCate(SecretaryCategory category, string ownerAccountGuid, out string newCategoryGuid, bool writable)
        {
            CreateCateResult result = new CreateCateResult();
            bool done = CreateCategory(new CreateCategoryVo { name = category.CategoryName, parentCategoryGuid = category.ParentID, ownerAccountGuid = ownerAccountGuid }, ref result).Success;
            newCategoryGuid = result.data;
            return done;
        }

        public WAResult UpdateCategoryName(string categoryGuid, string newName, ref GlobalData data)
        {
            return m_WebService.Call((s, t) => s.UpdateCategoryName(t, categoryGuid, newName));
        }

        public WAResult DeleteCategory(string categoryGuid, ref GlobalData data)
        {
            return m_WebService.Call((s, t) => s.DeleteCategory(t, categoryGuid));
        }

        public WAResult Categorymove(string movingGuid, string targetGuid, string ownerAccountGuid, ref GlobalData data)
        {
            return m_WebService.Call((s, t) => s.Categorymove(t, movingGuid, targetGuid, ownerAccountGuid));
        }

        public WAResult ToggleCategories(ToggleCategoriesVo vo, out GlobalData data)
        {
            data = new GlobalData();
            return m_WebService.Call((s, t) => s.ToggleCategories(t, vo));
        }

        /// <summary>
        /// The user's pinned categories, in their pinned order.
        /// </summary>
        public WAResult GetToggledList(ref GetOneLayerListResult result)
        {
            GetOneLayerListResult list = null;
            WAResult res = m_WebService.Call((s, t) => s.GetToggledList(t, out list));
            result = list;
            return res;
        }

        public WAResult SetOrderForToggledCategories(SetOrderForToggledCategoriesVo vo, ref GlobalData data)
        {
            return m_WebService.Call((s, t) => s.SetOrderForToggledCategories(t, vo));
        }
    }

    public partial class PublicContactInfo
    {
        public WAResult GetContactNumberSharedByAll(out int count)
        {
            int all = 0;
            WAResult res = m_WebService.Call((s, t) => s.GetContactNumberSharedByAll(t, out all));
            count = all;
            return res;
        }

        /// <summary>
        /// The accounts that share cards with the user, each with how many.
        /// </summary>
        public WAResult GetShareToMeAccounts(out List<Accounts> accounts)
        {
            List<CloudAccount> found = null;
            WAResult res = m_WebService.Call((s, t) => s.GetShareToMeAccounts(t, out found));
            accounts = found.Select(a => new Accounts { AccountID = a.guid, Name = a.name, Count = GetAccountShareCount(a.guid) }).ToList();
            return res;
        }

        /// <summary>
        /// How many cards the account shares with the user.
        /// </summary>
        public int GetAccountShareCount(string accountGuid)
        {
            int count = 0;
            m_WebService.Call((s, t) => s.GetAccountShareCount(t, accountGuid, out count));
            return count;
        }
    }

    /// <summary>
    /// A secretary's categories as the card database keeps them.
    /// </summary>
    public class SecretaryCategoryInfo
    {
        /// <summary>
        /// Compares the categories just loaded for the secretary's account with those stored for
        /// it: a stored category that has gone is to be saved away (needSave), and its cards go to
        /// the From category. True when cards moved.
        /// </summary>
        public bool ModifyCatetoFromCate(List<SecretaryCategory> vCategory, out bool needSave)
        {
            needSave = false;
            WSSystem system = WSSystem.GetSystem();
            Guid dbid = system.GetCurrProject().DBID;
            CategorlySimple from = SecretaryDefaultCate.defaultCate.FromSecretary;
            List<SecretaryCategory> stored;
            if (from.ID == null || !system.GetDB().GetAllCategorybyAccount(dbid, SecretaryDefaultCate.defaultCate.Account.ID, out stored).Success)
                return false;
            bool moved = false;
            foreach (SecretaryCategory gone in stored.Where(s => !vCategory.Exists(c => c.CategoryID == s.CategoryID)))
            {
                needSave = true;
                List<string> vCardID;
                system.GetDB().GetCardList(dbid, (int)WCLabelID.LABEL_SECRETARY, gone.CategoryID, out vCardID);
                foreach (string cardID in vCardID ?? new List<string>())
                {
                    WSCard card;
                    if (!system.GetDB().GetCard(dbid, cardID, out card).Success)
                        continue;
                    card.Category.RemoveCate(gone.CategoryID);
                    card.Category.AddCate(from.ID, from.Name);
                    moved |= system.GetDB().ModifyCardCategory(dbid, card).Success;
                }
            }
            return moved;
        }
    }
}
