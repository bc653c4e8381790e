using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using WebApiLib;
using WSBKernel;

namespace WSBSystem
{
    /// <summary>
    /// The answer of a cloud call: RetCode is the service's status (200, or 401, 404, ...).
    /// </summary>
    public partial class WAResult
    {
        public bool Success;
        public int RetCode;
        public string RetMsg;
    }

    public enum WACONTACTORDERBY
    {
        WACONTACTORDERBY_NONE = 0,
        WACONTACTORDERBY_FIRSTNAME = (int)SearchContactVo.CONTACTSIMPLEINFOSORTFIELD.CONTACTSIMPLEINFO_SORTBY_FIRSTNAME,
        WACONTACTORDERBY_COMPANY = (int)SearchContactVo.CONTACTSIMPLEINFOSORTFIELD.CONTACTSIMPLEINFO_SORTBY_COMPANY,
        WACONTACTORDERBY_LAST_NAME = (int)SearchContactVo.CONTACTSIMPLEINFOSORTFIELD.CONTACTSIMPLEINFO_SORTBY_LASTNAME,
        FIRSTNAME = WACONTACTORDERBY_FIRSTNAME,
        LASTNAME = WACONTACTORDERBY_LAST_NAME,
        FIRSTCREATEDDATE = (int)SearchContactVo.CONTACTSIMPLEINFOSORTFIELD.FIRSTCREATEDDATE,
        LASTMODIFIEDDATE = (int)SearchContactVo.CONTACTSIMPLEINFOSORTFIELD.LASTMODIFIEDDATE,
    }

    public enum WACONTACTSORTDIRECTION
    {
        ASCENDING,
        DESCENDING,
    }

    /// <summary>
    /// A request for a page of the cards shared with the user. The page index counts from 0.
    /// </summary>
    public class WAGetSharedContactsConfig
    {
        public class PageInfo
        {
            public bool ascendingOrder;
            public WACONTACTORDERBY fieldOrderBy;
            public int numberPerPage;
            public int pageIndex;
        }

        public class IntervalFilter
        {
            public string timeStart;
            public string timeEnd;
        }

        public string CategoryID;
        public string accountGuid;
        public PageInfo pageInfo;
        public IntervalFilter intervalFilter;
    }

    /// <summary>
    /// The program's client of the cloud service (stubs/WebApiLib stands in for it), signed in as the user.
    /// </summary>
    public partial class WebService
    {
        private readonly CloudService m_Server;
        private readonly string m_Token;

        /// <summary>
        /// The page of shared cards fetched last, and how pages are ordered.
        /// </summary>
        public List<WSCard> list_SharedContacts = new List<WSCard>();
        public WACONTACTSORTDIRECTION listSortDirection;
        public WACONTACTORDERBY Contactoderby;

        public WebService(CloudService server)
        {
            m_Server = server;
            m_Token = server.SignIn(Environment.UserName);
            SignedIn();
        }

        public WAResult CheckTokenIsInvalid(bool bShowMessage, bool bCheckOnly = false)
        {
            return Result(m_Server.CheckToken(m_Token));
        }

        /// <summary>
        /// Tells the service when the category order changed: at the given UTC time, else at the service's time.
        /// </summary>
        public void SetLastCateOrderSyncTime(string utcTime = null)
        {
            m_Server.SetCateOrderSyncTime(m_Token, utcTime);
        }

        public void ErrorMsg(WAResult result, bool bOffline = false, Window owner = null, bool bQuiet = false)
        {
            WSSystem.GetSystem().ShowMessageBox(result.RetMsg, MessageBoxButton.OK, owner, MessageBoxImage.Error);
        }

        public PublicContactInfo GetPublicContactInfo()
        {
            return new PublicContactInfo(this);
        }

        public NormalSearch GetNormalSearchInfo()
        {
            return new NormalSearch(this);
        }

        public AdvancedSearch GetAdvancedSearch()
        {
            return new AdvancedSearch(this);
        }

        internal WAResult GetShared(WAGetSharedContactsConfig config, string categoryID, out List<WSCard> cards)
        {
            List<SharedContact> page;
            int code = m_Server.GetSharedContacts(m_Token, config.accountGuid, categoryID, config.intervalFilter?.timeStart, config.intervalFilter?.timeEnd,
                (SearchContactVo.CONTACTSIMPLEINFOSORTFIELD)config.pageInfo.fieldOrderBy, config.pageInfo.ascendingOrder, config.pageInfo.pageIndex, config.pageInfo.numberPerPage, out page);
            return Cards(code, page, out cards);
        }

        internal WAResult Search(string keyword, SearchContactVo criteria, SearchContactVo.CONTACTSIMPLEINFOSORTFIELD sort, bool ascending, int pageIndex, int perPage, out List<WSCard> cards)
        {
            List<SharedContact> page;
            int code = m_Server.SearchSharedContacts(m_Token, keyword, criteria, sort, ascending, pageIndex, perPage, out page);
            return Cards(code, page, out cards);
        }

        private static WAResult Cards(int code, List<SharedContact> page, out List<WSCard> cards)
        {
            cards = page.Select(c =>
            {
                WSCard card = new WSCard(CARD_USE_FOR.WSCARD_USE_FOR_COMPANY);
                card.CardID = c.guid;
                card.SetFieldString(WCFieldID.First_Name1, c.firstName);
                card.SetFieldString(WCFieldID.Last_Name1, c.lastName);
                card.SetFieldString(WCFieldID.Company1, c.company);
                return card;
            }).ToList();
            return Result(code);
        }

        private static WAResult Result(int code)
        {
            return new WAResult { Success = code == CloudService.OK, RetCode = code, RetMsg = code == CloudService.OK ? "" : "The cloud service answered " + code + "." };
        }
    }

    /// <summary>
    /// The cards other accounts share with the user.
    /// </summary>
    public partial class PublicContactInfo
    {
        private readonly WebService m_WebService;

        public PublicContactInfo(WebService webService)
        {
            m_WebService = webService;
        }

        /// <summary>
        /// A page of the cards config.accountGuid shares with the user (null: every account's); for
        /// the node of an account's uncategorised cards (UNCATEGORY_CARD and the account ID), only
        /// the cards in no folder.
        /// </summary>
        public WAResult GetSharedContactsByAccount(WAGetSharedContactsConfig config, out List<WSCard> cards)
        {
            bool bUncategory = config.CategoryID != null && config.CategoryID.StartsWith(PublicCategoryType.UNCATEGORY_CARD.ToString(), StringComparison.Ordinal);
            return m_WebService.GetShared(config, bUncategory ? "" : null, out cards);
        }

        /// <summary>
        /// A page of the cards config.accountGuid shares with the user in its category config.CategoryID.
        /// </summary>
        public WAResult GetContactsSharedByCategory(WAGetSharedContactsConfig config, out List<WSCard> cards)
        {
            return m_WebService.GetShared(config, config.CategoryID, out cards);
        }

        /// <summary>
        /// The page fetched last becomes the card list.
        /// </summary>
        public void ProductCommpanyCardList()
        {
            WSSystem.GetSystem().GetGlobalObj().CardCollection.SetCards(m_WebService.list_SharedContacts);
        }
    }

    public class NormalSearch
    {
        public enum ClientContactsimpleinfoSortField
        {
            kContactSimpleInfoSort_ByFirstName = (int)SearchContactVo.CONTACTSIMPLEINFOSORTFIELD.CONTACTSIMPLEINFO_SORTBY_FIRSTNAME,
            kContactSimpleInfoSort_ByCompany = (int)SearchContactVo.CONTACTSIMPLEINFOSORTFIELD.CONTACTSIMPLEINFO_SORTBY_COMPANY,
            kContactSimpleInfoSort_ByLastName = (int)SearchContactVo.CONTACTSIMPLEINFOSORTFIELD.CONTACTSIMPLEINFO_SORTBY_LASTNAME,
            FIRSTNAME = kContactSimpleInfoSort_ByFirstName,
            LASTNAME = kContactSimpleInfoSort_ByLastName,
            FIRSTCREATEDDATE = (int)SearchContactVo.CONTACTSIMPLEINFOSORTFIELD.FIRSTCREATEDDATE,
            LASTMODIFIEDDATE = (int)SearchContactVo.CONTACTSIMPLEINFOSORTFIELD.LASTMODIFIEDDATE,
        }

        public enum ClientsortDirection
        {
            SORTDIRECTION_ASCENDING,
            SORTDIRECTION_DESCENDING,
            ascending = SORTDIRECTION_ASCENDING,
            descending = SORTDIRECTION_DESCENDING,
        }

        private readonly WebService m_WebService;

        public NormalSearch(WebService webService)
        {
            m_WebService = webService;
        }

        /// <summary>
        /// A page of the cards shared with the user that hold the keyword in a name or the company.
        /// </summary>
        public WAResult RunSearchPublicContactbyKeywordSorted(string keyword, int pageIndex, int perPage, ClientContactsimpleinfoSortField sort,
            ClientsortDirection direction, out List<WSCard> cards)
        {
            return m_WebService.Search(keyword, null, (SearchContactVo.CONTACTSIMPLEINFOSORTFIELD)sort, direction == ClientsortDirection.SORTDIRECTION_ASCENDING,
                pageIndex, perPage, out cards);
        }
    }

    public class AdvancedSearch
    {
        private readonly WebService m_WebService;

        public AdvancedSearch(WebService webService)
        {
            m_WebService = webService;
        }

        public WAResult RunAdvSearchPublicContact(SearchContactVo criteria, int pageIndex, int perPage, SearchContactVo.CONTACTSIMPLEINFOSORTFIELD sort,
            SearchContactVo.SORTDIRECTION direction, out List<WSCard> cards)
        {
            return m_WebService.Search(null, criteria, sort, direction == SearchContactVo.SORTDIRECTION.SORTDIRECTION_ASCENDING, pageIndex, perPage, out cards);
        }
    }
}
