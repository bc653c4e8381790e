// Part of the replacement of the cloud service behind WebApiLib (see CloudService.cs): the
// multi-layer categories of each account, their pins and the counts of the contacts shared with
// the signed-in account, kept in the same local store. An account's secretaries may change its
// categories; an account that shares contacts with the user may be read. The user shares contacts
// with an account by its name. Every subscription it reports is unpaid.
using System;
using System.Collections.Generic;
using System.Linq;

namespace WebApiLib
{
    public partial class CloudService
    {
        public const int FORBIDDEN = 403, TOO_DEEP = 428, DUPLICATE = 460, NOT_EMPTY = 461;

        /// <summary>
        /// Below the root a category may be at most this deep.
        /// </summary>
        public const int MaxDepth = 3;

        /// <summary>
        /// The IDs the client's own root, favourite and other categories are made with, where it
        /// names them: they go to the first account given categories (the program loads its own
        /// first), and every other account's get new ones, so no two accounts share an ID.
        /// </summary>
        public string[] DefaultCategoryGuids = new string[3];

        public int GetAccountInfo(string token, out CloudAccount account)
        {
            lock (Store)
                account = Account(token);
            return account == null ? UNAUTHORIZED : OK;
        }

        /// <summary>
        /// Every category of the account, its default ones made the first time.
        /// </summary>
        public int GetAllByAccount(string token, string ownerGuid, out GetOneLayerListResult result)
        {
            result = new GetOneLayerListResult();
            lock (Store)
            {
                CloudAccount me;
                int code = Check(token, ownerGuid, false, out me);
                if (code == OK)
                    result.data = Categories(ownerGuid).Select(Datum).ToList();
                return code;
            }
        }

        /// <summary>
        /// For each category asked for, how many of the owner's contacts shared with the user are in
        /// it; for the root, how many are in any category.
        /// </summary>
        public int GetContactNumberSharedByCategories(string token, GetContactNumberSharedByCategoriesVo vo, out GetContactNumberSharedByCategoriesResult result)
        {
            result = new GetContactNumberSharedByCategoriesResult();
            lock (Store)
            {
                CloudAccount me;
                int code = Check(token, vo.categoryOwnerGuid, false, out me);
                if (code != OK)
                    return code;
                List<CloudCategory> categories = Categories(vo.categoryOwnerGuid);
                foreach (string guid in vo.categoryGuids)
                {
                    bool root = categories.Exists(c => c.guid == guid && c.categoryType == (int)CATEGORYTYPE.ROOT);
                    result.data.Add(new GetContactNumberSharedByCategoriesResult.Datum
                    {
                        guid = guid,
                        data = Shared(me, vo.categoryOwnerGuid).Count(s => root ? s.categoryGuids.Count > 0 : s.categoryGuids.Contains(guid)),
                    });
                }
                return OK;
            }
        }

        public int GetContactNumberSharedByAccountUncategory(string token, string ownerGuid, out int count)
        {
            count = 0;
            lock (Store)
            {
                CloudAccount me;
                int code = Check(token, ownerGuid, false, out me);
                if (code == OK)
                    count = Shared(me, ownerGuid).Count(s => s.categoryGuids.Count == 0);
                return code;
            }
        }

        /// <summary>
        /// A new folder under parentCategoryGuid (the root when it is null), at most MaxDepth deep,
        /// with a name none of its siblings has.
        /// </summary>
        public int CreateCategory(string token, CreateCategoryVo vo, out string guid)
        {
            guid = null;
            lock (Store)
            {
                CloudAccount me;
                int code = Check(token, vo.ownerAccountGuid, true, out me);
                if (code != OK)
                    return code;
                List<CloudCategory> categories = Categories(vo.ownerAccountGuid);
                CloudCategory parent = categories.Find(c => vo.parentCategoryGuid == null ? c.categoryType == (int)CATEGORYTYPE.ROOT : c.guid == vo.parentCategoryGuid);
                if (parent == null)
                    return NOT_FOUND;
                if (Depth(parent) >= MaxDepth)
                    return TOO_DEEP;
                if (HasChildNamed(parent, vo.name))
                    return DUPLICATE;
                CloudCategory category = New(vo.ownerAccountGuid, vo.name, parent.guid, CATEGORYTYPE.NORMAL, null);
                category.secretaryAccountGuid = me.guid == vo.ownerAccountGuid ? null : me.guid;
                Save();
                guid = category.guid;
                return OK;
            }
        }

        public int UpdateCategoryName(string token, string guid, string name)
        {
            lock (Store)
            {
                CloudCategory category;
                int code = Folder(token, guid, out category);
                if (code != OK)
                    return code;
                if (HasChildNamed(Parent(category), name))
                    return DUPLICATE;
                category.name = name;
                category.updateTime = DateTime.UtcNow;
                Save();
                return OK;
            }
        }

        /// <summary>
        /// Only a folder that holds no folder and no shared contact goes.
        /// </summary>
        public int DeleteCategory(string token, string guid)
        {
            lock (Store)
            {
                CloudCategory category;
                int code = Folder(token, guid, out category);
                if (code != OK)
                    return code;
                if (Store.categories.Exists(c => c.ownerAccountGuid == category.ownerAccountGuid && c.parentCategoryGuid == guid)
                    || Store.contacts.Exists(s => s.ownerAccountGuid == category.ownerAccountGuid && s.categoryGuids.Contains(guid)))
                    return NOT_EMPTY;
                Store.categories.Remove(category);
                Save();
                return OK;
            }
        }

        /// <summary>
        /// Moves a folder with its subtree under the target, which must not lie in that subtree;
        /// the subtree must still end within MaxDepth.
        /// </summary>
        public int Categorymove(string token, string movingGuid, string targetGuid, string ownerGuid)
        {
            lock (Store)
            {
                CloudAccount me;
                int code = Check(token, ownerGuid, true, out me);
                if (code != OK)
                    return code;
                List<CloudCategory> categories = Categories(ownerGuid);
                CloudCategory moving = categories.Find(c => c.guid == movingGuid), target = categories.Find(c => c.guid == targetGuid);
                if (moving == null || target == null)
                    return NOT_FOUND;
                if (moving.categoryType != (int)CATEGORYTYPE.NORMAL)
                    return FORBIDDEN;
                for (CloudCategory c = target; c != null; c = Parent(c))
                {
                    if (c == moving)
                        return FORBIDDEN;
                }
                if (Depth(target) + Height(moving) > MaxDepth)
                    return TOO_DEEP;
                if (HasChildNamed(target, moving.name))
                    return DUPLICATE;
                moving.parentCategoryGuid = targetGuid;
                moving.updateTime = DateTime.UtcNow;
                Save();
                return OK;
            }
        }

        /// <summary>
        /// Pins or unpins the user's own categories; a new pin goes last in the pinned order.
        /// </summary>
        public int ToggleCategories(string token, ToggleCategoriesVo vo)
        {
            lock (Store)
            {
                CloudAccount me = Account(token);
                if (me == null)
                    return UNAUTHORIZED;
                List<CloudCategory> mine = Categories(me.guid);
                List<CloudCategory> toggled = vo.list.Select(g => mine.Find(c => c.guid == g)).ToList();
                if (toggled.Contains(null))
                    return NOT_FOUND;
                foreach (CloudCategory category in toggled.Where(c => c.isToggled != vo.setAsToggled))
                {
                    category.toggleOrder = mine.Max(c => c.toggleOrder) + 1;
                    category.isToggled = vo.setAsToggled;
                }
                Save();
                return OK;
            }
        }

        public int GetToggledList(string token, out GetOneLayerListResult result)
        {
            result = new GetOneLayerListResult();
            lock (Store)
            {
                CloudAccount me = Account(token);
                if (me == null)
                    return UNAUTHORIZED;
                result.data = Categories(me.guid).Where(c => c.isToggled).OrderBy(c => c.toggleOrder).Select(Datum).ToList();
                return OK;
            }
        }

        /// <summary>
        /// The pinned categories take the order of the list, each of which must be pinned.
        /// </summary>
        public int SetOrderForToggledCategories(string token, SetOrderForToggledCategoriesVo vo)
        {
            lock (Store)
            {
                CloudAccount me = Account(token);
                if (me == null)
                    return UNAUTHORIZED;
                List<CloudCategory> pinned = vo.list.Select(g => Categories(me.guid).Find(c => c.guid == g && c.isToggled)).ToList();
                if (pinned.Contains(null))
                    return NOT_FOUND;
                for (int i = 0; i < pinned.Count; i++)
                    pinned[i].toggleOrder = i;
                Save();
                return OK;
            }
        }

        public int GetContactNumberSharedByAll(string token, out int count)
        {
            lock (Store)
            {
                CloudAccount me = Account(token);
                count = me == null ? 0 : Store.contacts.Count(s => s.sharedToAccountGuid == me.guid);
                return me == null ? UNAUTHORIZED : OK;
            }
        }

        /// <summary>
        /// The accounts that share contacts with the user.
        /// </summary>
        public int GetShareToMeAccounts(string token, out List<CloudAccount> accounts)
        {
            lock (Store)
            {
                CloudAccount me = Account(token);
                accounts = me == null ? new List<CloudAccount>() : Store.accounts.FindAll(a => Shared(me, a.guid).Any());
                return me == null ? UNAUTHORIZED : OK;
            }
        }

        public int GetAccountShareCount(string token, string ownerGuid, out int count)
        {
            count = 0;
            lock (Store)
            {
                CloudAccount me;
                int code = Check(token, ownerGuid, false, out me);
                if (code == OK)
                    count = Shared(me, ownerGuid).Count();
                return code;
            }
        }

        /// <summary>
        /// The accounts the user is a secretary of, by their ID; none has paid its subscription.
        /// </summary>
        public int GetSecretaryOfAccounts(string token, out Dictionary<string, UserAccountsData.Datum> accounts)
        {
            lock (Store)
            {
                CloudAccount me = Account(token);
                accounts = me == null ? new Dictionary<string, UserAccountsData.Datum>() : Store.accounts.Where(a => a.secretaryGuids.Contains(me.guid))
                    .ToDictionary(a => a.guid, a => new UserAccountsData.Datum { name = a.name, accountSubscriptionStatus = UserAccountsData.SubscriptType.NotSubscription });
                return me == null ? UNAUTHORIZED : OK;
            }
        }

        /// <summary>
        /// Shares the user's contacts with the account of that name, replacing an earlier share of
        /// the same contact with it.
        /// </summary>
        public int ShareContacts(string token, string toAccountName, List<SharedContact> contacts)
        {
            lock (Store)
            {
                CloudAccount me = Account(token), to = Store.accounts.Find(a => a.name == toAccountName);
                if (me == null || to == null)
                    return me == null ? UNAUTHORIZED : NOT_FOUND;
                foreach (SharedContact contact in contacts)
                {
                    Store.contacts.RemoveAll(s => s.guid == contact.guid && s.ownerAccountGuid == me.guid && s.sharedToAccountGuid == to.guid);
                    contact.ownerAccountGuid = me.guid;
                    contact.sharedToAccountGuid = to.guid;
                    contact.sharedTime = DateTime.Now;
                    Store.contacts.Add(contact);
                }
                Save();
                return OK;
            }
        }

        private int Check(string token, string ownerGuid, bool change, out CloudAccount me)
        {
            me = Account(token);
            if (me == null)
                return UNAUTHORIZED;
            return May(me, ownerGuid, change) ? OK : NOT_FOUND;
        }

        /// <summary>
        /// An account changes its own categories and those of the accounts it is a secretary of,
        /// and reads those of the accounts that share contacts with it too.
        /// </summary>
        private bool May(CloudAccount me, string ownerGuid, bool change)
        {
            CloudAccount owner = Store.accounts.Find(a => a.guid == ownerGuid);
            return owner != null && (owner == me || owner.secretaryGuids.Contains(me.guid) || (!change && Shared(me, ownerGuid).Any()));
        }

        /// <summary>
        /// A folder (no default category) that the user may change.
        /// </summary>
        private int Folder(string token, string guid, out CloudCategory category)
        {
            CloudAccount me = Account(token);
            category = me == null ? null : Store.categories.Find(c => c.guid == guid && May(me, c.ownerAccountGuid, true));
            if (category == null)
                return me == null ? UNAUTHORIZED : NOT_FOUND;
            return category.categoryType == (int)CATEGORYTYPE.NORMAL ? OK : FORBIDDEN;
        }

        private IEnumerable<SharedContact> Shared(CloudAccount me, string ownerGuid)
        {
            return Store.contacts.Where(s => s.sharedToAccountGuid == me.guid && s.ownerAccountGuid == ownerGuid);
        }

        private List<CloudCategory> Categories(string ownerGuid)
        {
            if (!Store.categories.Exists(c => c.ownerAccountGuid == ownerGuid))
            {
                string[] guids = Store.categories.Exists(c => DefaultCategoryGuids.Contains(c.guid)) ? new string[3] : DefaultCategoryGuids;
                string root = New(ownerGuid, "", null, CATEGORYTYPE.ROOT, guids[0]).guid;
                New(ownerGuid, "", root, CATEGORYTYPE.FAVORITE, guids[1]);
                New(ownerGuid, "", root, CATEGORYTYPE.OTHER, guids[2]);
                Save();
            }
            return Store.categories.FindAll(c => c.ownerAccountGuid == ownerGuid);
        }

        private CloudCategory New(string ownerGuid, string name, string parentGuid, CATEGORYTYPE type, string guid)
        {
            CloudCategory category = new CloudCategory { guid = guid ?? Guid.NewGuid().ToString(), name = name, parentCategoryGuid = parentGuid,
                ownerAccountGuid = ownerGuid, categoryType = (int)type, updateTime = DateTime.UtcNow };
            Store.categories.Add(category);
            return category;
        }

        private CloudCategory Parent(CloudCategory category)
        {
            return Store.categories.Find(c => c.ownerAccountGuid == category.ownerAccountGuid && c.guid == category.parentCategoryGuid);
        }

        private bool HasChildNamed(CloudCategory parent, string name)
        {
            return Store.categories.Exists(c => c.ownerAccountGuid == parent.ownerAccountGuid && c.parentCategoryGuid == parent.guid && c.name == name);
        }

        /// <summary>
        /// The root is at depth 0.
        /// </summary>
        private int Depth(CloudCategory category)
        {
            CloudCategory parent = Parent(category);
            return parent == null ? 0 : Depth(parent) + 1;
        }

        /// <summary>
        /// A category with no folder under it has height 1.
        /// </summary>
        private int Height(CloudCategory category)
        {
            return 1 + Store.categories.Where(c => c.ownerAccountGuid == category.ownerAccountGuid && c.parentCategoryGuid == category.guid).Select(Height).DefaultIfEmpty(0).Max();
        }

        private static GetOneLayerListResult.Datum Datum(CloudCategory c)
        {
            return new GetOneLayerListResult.Datum { guid = c.guid, name = c.name, parentCategoryGuid = c.parentCategoryGuid, categoryType = (CATEGORYTYPE)c.categoryType,
                isToggled = c.isToggled, secretaryAccountGuid = c.secretaryAccountGuid, updateTime = c.updateTime.ToString("yyyy-MM-dd HH:mm:ss") };
        }
    }
}
