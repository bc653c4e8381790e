using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using WSBKernel;

namespace DORVAVIA
{
    /// <summary>
    /// The calls of the category tree panel that reach the category and secretary-category tables
    /// of an open database.
    /// </summary>
    public partial class DBLayer
    {
        /// <summary>
        /// The cards of a label's category. A category ID already names its owner's category, so
        /// an owner (bOwner) needs no filter of its own; otherwise szID is the user's own card,
        /// which is left out of the count.
        /// </summary>
        public WSResult GetCardNumber(Guid DBid, int LabelID, string CategoryID, ref int number, string szID, bool bOwner = false)
        {
            WSResult res = GetCardNumber(DBid, LabelID, CategoryID, ref number);
            List<string> vCardID;
            if (res.Success && !bOwner && !string.IsNullOrEmpty(szID) && GetCardList(DBid, LabelID, CategoryID, out vCardID).Success && vCardID.Contains(szID))
                number--;
            return res;
        }

        /// <summary>
        /// Runs the query as the 4-argument GetCard does, then calls OnEnd once it ended (its last
        /// callback: FINISH with bEnd) or was broken off.
        /// </summary>
        public WSResult GetCard(Guid DBid, QueryCondiction aQuery, Guid QueryID, DBLayer.ReturnGetCard Retcallback, Action OnEnd)
        {
            return GetCard(DBid, aQuery, QueryID, (Guid id, ref WSCard aCard, SQLCommandState state, bool bEnd) =>
            {
                Retcallback(id, ref aCard, state, bEnd);
                if ((state == SQLCommandState.COMMAND_FINISH && bEnd) || state == SQLCommandState.COMMAND_SUSPEND)
                    OnEnd();
            });
        }

        /// <summary>
        /// Adds every category it can, each once and after the parent it names when that is in the
        /// list too; the result is the last failure, or success.
        /// </summary>
        public WSResult AddCategory(Guid DBid, WCLabelID LabelID, List<Category> vCategory, bool isUnCheckDuplicated)
        {
            SQLiteDB aDB = GetDB(DBid);
            List<Category> pending = vCategory.GroupBy(c => c.CategoryID).Select(g => g.First()).ToList();
            List<Category> ordered = new List<Category>();
            while (pending.Count > 0)
            {
                List<Category> ready = pending.Where(c => !pending.Any(p => p.CategoryID == c.ParentID)).DefaultIfEmpty(pending[0]).ToList();
                ordered.AddRange(ready);
                pending = pending.Except(ready).ToList();
            }
            return Each(aDB, ordered, c => { c.LabelID = (int)LabelID; return aDB.category.AddCategory(c, isUnCheckDuplicated); });
        }

        public WSResult AddCategory(Guid DBid, WCLabelID LabelID, List<SecretaryCategory> vCategory, bool isUnCheckDuplicated)
        {
            SQLiteDB aDB = GetDB(DBid);
            return Each(aDB, vCategory, c => { c.LabelID = (int)LabelID; return new SecretaryCategory(aDB).AddCategory(c, isUnCheckDuplicated); });
        }

        /// <summary>
        /// Deletes the rows of the categories in a list of quoted IDs ('a','b', quotes doubled
        /// inside), leaving the cards and the special categories as they are.
        /// </summary>
        public WSResult DeleteCategorybyID(Guid DBid, string szQuotedIDs)
        {
            SQLiteDB aDB = GetDB(DBid);
            IEnumerable<string> vID = Regex.Matches(szQuotedIDs, "'((?:[^']|'')*)'").Cast<Match>().Select(m => m.Groups[1].Value.Replace("''", "'"));
            return Each(aDB, vID.Where(id => !WCSpecCategory.IsSpecCate(id)).ToList(),
                id => WSDBCARD.Rows.Write(aDB, "Delete From Category Where CategoryID = ?;", RT_CODE.RTC_SUCCESS, id));
        }

        public WSResult IsCategoryExist(Guid DBid, string strCategoryID)
        {
            SQLiteDB aDB = GetDB(DBid);
            return aDB == null ? NotOpened() : aDB.category.IsCategoryExist(strCategoryID);
        }

        public WSResult SetCategoryParentID(Guid DBid, string szCategoryID, string szParentID)
        {
            SQLiteDB aDB = GetDB(DBid);
            return aDB == null ? NotOpened() : aDB.category.SetCategoryParentID(szCategoryID, szParentID);
        }

        public WSResult IsSecretaryCategoryExist(Guid DBid, string strCategoryID)
        {
            SQLiteDB aDB = GetDB(DBid);
            return aDB == null ? NotOpened() : new SecretaryCategory(aDB).IsCategoryExist(strCategoryID);
        }

        public WSResult GetAllCategorybyAccount(Guid DBid, string AccountID, out List<SecretaryCategory> vCategory)
        {
            SQLiteDB aDB = GetDB(DBid);
            vCategory = new List<SecretaryCategory>();
            return aDB == null ? NotOpened() : new SecretaryCategory(aDB).GetAllCategorybyAccount(AccountID, out vCategory);
        }

        public WSResult DeleteAllSecretaryCategorybyAccount(Guid DBid, string AccountID)
        {
            SQLiteDB aDB = GetDB(DBid);
            return aDB == null ? NotOpened() : new SecretaryCategory(aDB).DeleteAllCategorybyAccount(AccountID);
        }

        private static WSResult Each<T>(SQLiteDB aDB, List<T> vItem, Func<T, WSResult> add)
        {
            if (aDB == null)
                return NotOpened();
            WSResult res = new WSResult { Success = true };
            foreach (T item in vItem)
            {
                WSResult one = add(item);
                if (!one.Success)
                    res = one;
            }
            return res;
        }

        private static WSResult NotOpened()
        {
            return new WSResult { Success = false, RetCode = (int)RT_CODE.RTC_DB_NOT_OPEN, RetMsg = "DataBase is not opened" };
        }
    }
}
