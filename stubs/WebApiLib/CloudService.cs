// Replaces the cloud service behind WebApiLib, which can't be had: the calls the program's client
// (WSBSystem.WebService) makes, answered from a local store, an XML file of accounts, categories and
// the contacts accounts share with each other, with the status codes the callers test. SignIn is a
// plain stand-in of the sign-in service: it grants a token to any account name.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;

namespace WebApiLib
{
    public class CloudAccount
    {
        public string guid;
        public string name;
        public string token;
        public string cateOrderSyncTime;
        /// <summary>
        /// The accounts that act as this account's secretaries: they may change its categories.
        /// </summary>
        public List<string> secretaryGuids = new List<string>();
    }

    public class CloudCategory
    {
        public string guid;
        public string name;
        public string parentCategoryGuid;
        public string ownerAccountGuid;
        /// <summary>
        /// Its CATEGORYTYPE value; the secretary that made it in another's account; whether the
        /// owner pinned it and where in the owner's pinned order; when it last changed.
        /// </summary>
        public int categoryType;
        public string secretaryAccountGuid;
        public bool isToggled;
        public int toggleOrder;
        public DateTime updateTime;
    }

    /// <summary>
    /// A contact that its owner shares with another account, filed in some of the owner's categories.
    /// </summary>
    public class SharedContact
    {
        public string guid;
        public string ownerAccountGuid;
        public string sharedToAccountGuid;
        public string firstName;
        public string lastName;
        public string company;
        public DateTime sharedTime;
        public List<string> categoryGuids = new List<string>();
    }

    public class CloudStore
    {
        public List<CloudAccount> accounts = new List<CloudAccount>();
        public List<CloudCategory> categories = new List<CloudCategory>();
        public List<SharedContact> contacts = new List<SharedContact>();
    }

    public partial class CloudService
    {
        public const int OK = 200, UNAUTHORIZED = 401, NOT_FOUND = 404;

        private static readonly XmlSerializer s_Serializer = new XmlSerializer(typeof(CloudStore));
        private readonly string m_Path;

        public CloudStore Store { get; }

        /// <summary>
        /// The store is kept in the file at path, created by the first change.
        /// </summary>
        public CloudService(string path)
        {
            m_Path = path;
            if (File.Exists(path))
            {
                using (FileStream file = File.OpenRead(path))
                    Store = (CloudStore)s_Serializer.Deserialize(file);
            }
            else
                Store = new CloudStore();
        }

        public string SignIn(string name)
        {
            lock (Store)
            {
                CloudAccount account = Store.accounts.Find(a => a.name == name);
                if (account == null)
                {
                    account = new CloudAccount { guid = Guid.NewGuid().ToString(), name = name };
                    Store.accounts.Add(account);
                }
                account.token = Guid.NewGuid().ToString();
                Save();
                return account.token;
            }
        }

        public int CheckToken(string token)
        {
            lock (Store)
                return Account(token) == null ? UNAUTHORIZED : OK;
        }

        /// <summary>
        /// One page of the contacts shared with the signed-in account by one owner (by every owner when
        /// ownerAccountGuid is null), only those in the owner's category categoryGuid when it is set (in
        /// none when it is ""), and only those shared from timeStart to before timeEnd ("yyyy-MM-dd",
        /// either may be empty).
        /// </summary>
        public int GetSharedContacts(string token, string ownerAccountGuid, string categoryGuid, string timeStart, string timeEnd,
            SearchContactVo.CONTACTSIMPLEINFOSORTFIELD sort, bool ascending, int pageIndex, int perPage, out List<SharedContact> page)
        {
            page = new List<SharedContact>();
            lock (Store)
            {
                CloudAccount me = Account(token);
                if (me == null)
                    return UNAUTHORIZED;
                if (ownerAccountGuid != null && !Store.accounts.Exists(a => a.guid == ownerAccountGuid))
                    return NOT_FOUND;
                if (!string.IsNullOrEmpty(categoryGuid) && !Store.categories.Exists(c => c.guid == categoryGuid && c.ownerAccountGuid == ownerAccountGuid))
                    return NOT_FOUND;
                DateTime start = string.IsNullOrEmpty(timeStart) ? DateTime.MinValue : DateTime.Parse(timeStart);
                DateTime end = string.IsNullOrEmpty(timeEnd) ? DateTime.MaxValue : DateTime.Parse(timeEnd);
                page = Page(Store.contacts.Where(c => c.sharedToAccountGuid == me.guid
                    && (ownerAccountGuid == null || c.ownerAccountGuid == ownerAccountGuid)
                    && (categoryGuid == null || (categoryGuid == "" ? c.categoryGuids.Count == 0 : c.categoryGuids.Contains(categoryGuid)))
                    && c.sharedTime >= start && c.sharedTime < end), sort, ascending, pageIndex, perPage);
                return OK;
            }
        }

        /// <summary>
        /// One page of the contacts shared with the signed-in account that hold the keyword in a name
        /// or the company, and that meet each criterion that is set.
        /// </summary>
        public int SearchSharedContacts(string token, string keyword, SearchContactVo criteria,
            SearchContactVo.CONTACTSIMPLEINFOSORTFIELD sort, bool ascending, int pageIndex, int perPage, out List<SharedContact> page)
        {
            page = new List<SharedContact>();
            criteria = criteria ?? new SearchContactVo();
            lock (Store)
            {
                CloudAccount me = Account(token);
                if (me == null)
                    return UNAUTHORIZED;
                page = Page(Store.contacts.Where(c => c.sharedToAccountGuid == me.guid
                    && (Holds(c.firstName, keyword) || Holds(c.lastName, keyword) || Holds(c.company, keyword))
                    && Holds(c.firstName, criteria.firstName) && Holds(c.lastName, criteria.lastName) && Holds(c.company, criteria.company)),
                    sort, ascending, pageIndex, perPage);
                return OK;
            }
        }

        /// <summary>
        /// Records when the account last changed its category order: at the given UTC time, else now.
        /// </summary>
        public int SetCateOrderSyncTime(string token, string utcTime)
        {
            lock (Store)
            {
                CloudAccount me = Account(token);
                if (me == null)
                    return UNAUTHORIZED;
                me.cateOrderSyncTime = utcTime ?? DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss.fff");
                Save();
                return OK;
            }
        }

        private CloudAccount Account(string token)
        {
            return token == null ? null : Store.accounts.Find(a => a.token == token);
        }

        private static bool Holds(string value, string part)
        {
            return string.IsNullOrEmpty(part) || (value ?? "").IndexOf(part, StringComparison.OrdinalIgnoreCase) >= 0;
        }

        private static List<SharedContact> Page(IEnumerable<SharedContact> found, SearchContactVo.CONTACTSIMPLEINFOSORTFIELD sort,
            bool ascending, int pageIndex, int perPage)
        {
            Func<SharedContact, string> key;
            switch (sort)
            {
                case SearchContactVo.CONTACTSIMPLEINFOSORTFIELD.CONTACTSIMPLEINFO_SORTBY_FIRSTNAME: key = c => c.firstName; break;
                case SearchContactVo.CONTACTSIMPLEINFOSORTFIELD.CONTACTSIMPLEINFO_SORTBY_COMPANY: key = c => c.company; break;
                case SearchContactVo.CONTACTSIMPLEINFOSORTFIELD.CONTACTSIMPLEINFO_SORTBY_LASTNAME: key = c => c.lastName; break;
                default: key = c => c.sharedTime.ToString("o"); break;
            }
            found = ascending ? found.OrderBy(key, StringComparer.CurrentCultureIgnoreCase) : found.OrderByDescending(key, StringComparer.CurrentCultureIgnoreCase);
            return found.Skip(pageIndex * perPage).Take(perPage).ToList();
        }

        private void Save()
        {
            using (FileStream file = File.Create(m_Path))
                s_Serializer.Serialize(file, Store);
        }
    }
}
