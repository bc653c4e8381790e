/*
 * Stores and reads category rows of the SQLite table SecretaryCategory, and builds a tree of them
 * for display. An instance holds one row's values and, when given a SQLiteDB, runs its SQL through
 * that shared connection, with text values put into the command after single quotes are doubled.
 * Times are written as UTC text in one fixed layout by GetDateTimeNow2Formte and read back through
 * Convert.ToDateTime and ToLocalTime, with the thread culture switched to en-US around the parse
 * for cultures whose name contains "ar". Categories that WCSpecCategory.IsSpecCate recognises
 * cannot be renamed, moved or deleted here, and a delete first removes the category from the cards
 * that reference it, optionally inside one transaction. GetCategoryTree loads one label's rows
 * into a DataTable and follows ParentID links from the root rows downward.
 */
using System;
using System.Data.SQLite;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Data;
using System.Globalization;
using System.Threading;
using WSBKernel;
using WSBUtility;

namespace DORVAVIA
{
    /// <summary>
    /// SecretaryCategory has two roles. As a plain record it carries the values of one row. When
    /// built with a database, its methods run SQL against the SecretaryCategory table through m_DB.
    /// The readers build record instances without a database, so on those instances only the
    /// property values are usable.
    /// </summary>
    public class SecretaryCategory : IDisposable
    {
        /// <summary>
        /// Category key as stored text. The SQL methods match rows on it, and GetCategoryName(int,
        /// Guid, ...) compares it with the Guid's default text form.
        /// </summary>
        private string m_CategoryID = null;
        private string m_CategoryName = null;
        /// <summary>
        /// Parent key. A root row holds the special empty category id in string form, which
        /// AddCategory and AddRoot test for.
        /// </summary>
        private string m_ParentID = null;
        /// <summary>
        /// Besides holding a hash-named value, this column is compared with an account id by
        /// DeleteAllCategorybyAccount and GetAllCategorybyAccount, so rows are grouped per account
        /// through it.
        /// </summary>
        private string m_CategorySHA1 = null;
        private int m_Count = 0;
        /// <summary>
        /// The label the category belongs to. Most queries filter by it, and both DeleteCategory
        /// overloads treat 0 as "not found".
        /// </summary>
        private int m_LabelID = 0;

        /// <summary>
        /// Kept in local time on record objects. AddCategory converts it to UTC before writing, and
        /// the readers convert it back with ToLocalTime. A value left at its default has year 1,
        /// which AddCategory replaces with the current time.
        /// </summary>
        public DateTime CreateTime;
        public DateTime ModifyTime;
        /// <summary>
        /// Connection wrapper used by every SQL method. It stays null when the constructor gets
        /// none, and those methods then fail on first use, so record-only objects must not call
        /// them.
        /// </summary>
        private SQLiteDB m_DB = null;
        private EnviObj m_enviObj = null;
        private Boolean isDisposed = false;
        /// <summary>
        /// Starts at -1. No method here reads or writes it apart from its property.
        /// </summary>
        private int m_Sequence = -1;

        public int Count
        {
            get { return m_Count; }
            set { m_Count = value; }
        }

        public string CategoryID
        {
            get { return m_CategoryID; }
            set { m_CategoryID = value; }
        }

        public string CategoryName
        {
            get { return m_CategoryName; }
            set { m_CategoryName = value; }
        }

        public string ParentID
        {
            get { return m_ParentID; }
            set { m_ParentID = value; }
        }

        public int LabelID
        {
            get { return m_LabelID; }
            set { m_LabelID = value; }
        }

        public int Sequence
        {
            get { return m_Sequence; }
            set { m_Sequence = value; }
        }

        public string CategorySHA1
        {
            get { return m_CategorySHA1; }
            set { m_CategorySHA1 = value; }
        }
        /// <summary>
        /// Both arguments are optional, and leaving them null gives a record-only object. m_enviObj
        /// is only handed to WSLog.WriteLog for logging. CategorySHA1 starts as "" rather than
        /// null.
        /// </summary>
        public SecretaryCategory(SQLiteDB aDB = null, EnviObj enviObj = null)
        {
            if (aDB != null)
            {
                m_DB = aDB;
            }
            if (enviObj != null)
            {
                m_enviObj = enviObj;
            }
            CreateTime = new DateTime();
            ModifyTime = new DateTime();
            this.CategorySHA1 = "";
        }
        /// <summary>
        /// Nothing is released, because the object owns no resources of its own. The shared m_DB is
        /// not closed here, so the code that supplied it keeps ownership. isDisposed only turns
        /// repeat calls into no-ops.
        /// </summary>
        private void Dispose(Boolean disposing)
        {
            if (!this.isDisposed)
            {
                if (disposing)
                {
                }
                this.isDisposed = true;
            }
        }
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
        /// <summary>
        /// Lets the object show its name where it is bound as display text, for example in list
        /// controls. It returns null if no name has been set.
        /// </summary>
        public override string ToString()
        {
            return m_CategoryName;
        }
        /// <summary>
        /// Doubles each single quote so the value can sit inside a '...' SQL literal; for example,
        /// it's becomes it''s. A null stays null, and string concatenation then writes it as empty
        /// text between the quotes.
        /// </summary>
        private static string EscapeQuote(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
        /// <summary>
        /// Writes the "yyyy-MM-dd HH:mm:ss.fff" layout that the readers parse back. The parts are
        /// formatted with the invariant culture's Gregorian calendar. On an exception the error is logged and
        /// "" is returned, and that empty text is then stored as the time.
        /// </summary>
        public string GetDateTimeNow2Formte(DateTime dt)
        {
            string strRet = "";
            try
            {
                // Each part is formatted separately: HH gives 24-hour time and fff three
                // fractional digits. The method does no time-zone conversion, so callers pass
                // values that are already UTC.
                strRet = String.Format("{0}-{1}-{2} {3}", dt.ToString("yyyy", CultureInfo.InvariantCulture), dt.ToString("MM", CultureInfo.InvariantCulture),
                    dt.ToString("dd", CultureInfo.InvariantCulture), dt.ToString("HH:mm:ss.fff", CultureInfo.InvariantCulture));
                return strRet;
            }
            catch (Exception ex)
            {
                WSLog.WriteLog(m_enviObj, "DORVAVIA", LOG_LEVEL.ERROR, "GetDateTimeNow2Formte SQL : " + ex.Message);
            }
            return strRet;
        }
        /// <summary>
        /// Normalises the record, then inserts one row. The caller's object is changed in place:
        /// its times become UTC and null strings become "". For child categories,
        /// isUnCheckDuplicated set to true skips the refusal of a duplicate ID. Root categories are
        /// inserted without any duplicate check.
        /// </summary>
        public WSResult AddCategory(SecretaryCategory aCategory, Boolean isUnCheckDuplicated = false)
        {
            // Year < 1500 catches unset values. new DateTime() has year 1, so a freshly built
            // record gets the current local time here.
            if (aCategory.CreateTime.Year < 1500)
            {
                aCategory.CreateTime = System.DateTime.Now;
            }
            if (aCategory.ModifyTime.Year < 1500)
            {
                aCategory.ModifyTime = System.DateTime.Now;
            }
            // DateTime.Now and default values are converted as local time. A value already of Utc
            // kind is left unchanged, so calling AddCategory again with the same object does not
            // shift its times twice.
            aCategory.ModifyTime = aCategory.ModifyTime.ToUniversalTime();
            aCategory.CreateTime = aCategory.CreateTime.ToUniversalTime();
            // Null or empty fields become "" so the Replace and EscapeQuote calls below, and the
            // ParentID comparison, always get a non-null string.
            if (String.IsNullOrEmpty(aCategory.CategoryName))
                aCategory.CategoryName = "";
            if (String.IsNullOrEmpty(aCategory.CategoryID))
                aCategory.CategoryID = "";
            if (String.IsNullOrEmpty(aCategory.CategorySHA1))
                aCategory.CategorySHA1 = "";
            if (String.IsNullOrEmpty(aCategory.ParentID))
                aCategory.ParentID = "";

            WSResult WSR = new WSResult();
            // Only child categories, whose ParentID is not the special empty id, go through the
            // existence count. Roots go to the else branch.
            if (aCategory.ParentID.CompareTo(WCSpecCategory.ConvertID2String(WCSpecCate.SPCATE_EMPTY)) != 0)
            {
                string CmdText = String.Format("Select count(*) from SecretaryCategory Where CategoryID like '%{0}%' And LabelID = '{1}';",
                    aCategory.ParentID.ToString(), aCategory.LabelID.ToString());
                int nCount = 0;
                // Counts the rows that already use this CategoryID under any label. This value
                // decides between inserting and returning the "exists" result.
                CmdText = "Select count(*) from SecretaryCategory Where CategoryID = '" + aCategory.CategoryID.Replace("'", "''") + "';";
                nCount = 0;
                // The overload with an out int returns the scalar count in nCount. Its WSResult
                // tells whether the query itself ran.
                WSR = m_DB.ExCuteComand(CmdText, out nCount);
                if (WSR.Success)
                {
                    // When the caller skips the check, the count is ignored and a second row with
                    // the same CategoryID can be written.
                    if (isUnCheckDuplicated)
                    {
                        CmdText = "Insert into SecretaryCategory (LabelId,CategoryID, CategoryName, ParentID, CreateTime, ModifyTime, CategorySHA1) Values ('"
                            + aCategory.LabelID.ToString() + "', '" + EscapeQuote(aCategory.CategoryID) + "', '" + aCategory.CategoryName.Replace("'", "''") + "', '" + EscapeQuote(aCategory.ParentID)
                            + "', '" + GetDateTimeNow2Formte(aCategory.CreateTime) + "', '" + GetDateTimeNow2Formte(aCategory.ModifyTime)
                            + "', '" + EscapeQuote(aCategory.CategorySHA1) + "');";
                        return m_DB.ExCuteComand(CmdText);
                    }
                    else if (nCount == 0)
                    {
                        // The same insert as above, reached only when no row has this CategoryID.
                        CmdText = "Insert into SecretaryCategory (LabelId,CategoryID, CategoryName, ParentID, CreateTime, ModifyTime, CategorySHA1) Values ('"
                            + aCategory.LabelID.ToString() + "', '" + EscapeQuote(aCategory.CategoryID) + "', '" + aCategory.CategoryName.Replace("'", "''") + "', '" + EscapeQuote(aCategory.ParentID)
                            + "', '" + GetDateTimeNow2Formte(aCategory.CreateTime) + "', '" + GetDateTimeNow2Formte(aCategory.ModifyTime)
                            + "', '" + EscapeQuote(aCategory.CategorySHA1) + "');";
                        return m_DB.ExCuteComand(CmdText);
                    }
                    else
                    {
                        // A row with this CategoryID already exists, so nothing is written and the
                        // result carries RTC_CATEGORY_IS_EXIST.
                        WSR.RetMsg = "SecretaryCategory is exist";
                        WSR.Success = false;
                        WSR.RetCode = (int)RT_CODE.RTC_CATEGORY_IS_EXIST;
                    }
                }
                else
                {
                    // Reached when the count query itself fails. The result then has code 6 and
                    // this message, and no insert is attempted.
                    WSR.RetMsg = "Parent SecretaryCategory isn't exist";
                    WSR.Success = false;
                    WSR.RetCode = 6;
                }
                return WSR;
            }
            else
            {
                // Root categories are inserted directly, and the insert command's result is
                // returned as is.
                string CmdText = "Insert into SecretaryCategory (LabelId,CategoryID, CategoryName, ParentID, CreateTime, ModifyTime, CategorySHA1) Values ('"
                    + aCategory.LabelID.ToString() + "', '" + EscapeQuote(aCategory.CategoryID) + "', '" + aCategory.CategoryName.Replace("'", "''") + "', '" + EscapeQuote(aCategory.ParentID)
                    + "', '" + GetDateTimeNow2Formte(aCategory.CreateTime) + "', '" + GetDateTimeNow2Formte(aCategory.ModifyTime)
                    + "', '" + EscapeQuote(aCategory.CategorySHA1) + "');";
                return m_DB.ExCuteComand(CmdText);
            }
        }
        /// <summary>
        /// Renames a category and stamps ModifyTime with the current UTC time. Special categories
        /// are refused before any SQL runs. outTime receives the same stamp in local time so the
        /// caller can update its copy without reading the row again. On the read-only refusal,
        /// outTime is left untouched.
        /// </summary>
        public WSResult SetCategoryName(int LabelID, string szCategoryID, string szCategoryName, ref DateTime outTime)
        {
            WSResult WSR = new WSResult();
            if (WCSpecCategory.IsSpecCate(szCategoryID))
            {
                WSR.Success = false;
                WSR.RetCode = (int)RT_CODE.RTC_CATEGORY_IS_READ_ONLY;
                WSR.RetMsg = "SecretaryCategory is read only";
                return WSR;
            }
            DateTime ModifyTime = DateTime.UtcNow;
            string CmdText = "Update SecretaryCategory Set CategoryName = '" + szCategoryName.Replace("'", "''")
                + "' , ModifyTime = '" + GetDateTimeNow2Formte(ModifyTime)
                + "' where CategoryID = '" + EscapeQuote(szCategoryID) + "';";
            WSR = m_DB.ExCuteComand(CmdText);
            // The stored text is UTC. Converting the Utc-kind value gives the same local time that
            // the readers produce when they parse the row back.
            outTime = ModifyTime.ToLocalTime();
            return WSR;
        }
        /// <summary>
        /// The same rename as the overload above, without handing back the time stamp.
        /// </summary>
        public WSResult SetCategoryName(int LabelID, string szCategoryID, string szCategoryName)
        {
            WSResult WSR = new WSResult();
            if (WCSpecCategory.IsSpecCate(szCategoryID))
            {
                WSR.Success = false;
                WSR.RetCode = (int)RT_CODE.RTC_CATEGORY_IS_READ_ONLY;
                WSR.RetMsg = "SecretaryCategory is read only";
                return WSR;
            }
            DateTime ModifyTime = DateTime.UtcNow;
            string CmdText = "Update SecretaryCategory Set CategoryName = '" + szCategoryName.Replace("'", "''")
                + "' , ModifyTime = '" + GetDateTimeNow2Formte(ModifyTime)
                + "' where CategoryID = '" + EscapeQuote(szCategoryID) + "';";
            WSR = m_DB.ExCuteComand(CmdText);
            return WSR;
        }
        /// <summary>
        /// Moves a category under another parent by rewriting its ParentID and stamping ModifyTime
        /// with the UTC time. The new ParentID is written as given. A null szParentID stays null
        /// through EscapeQuote and is written as empty text. Special categories are refused.
        /// </summary>
        public WSResult SetCategoryParentID(string szCategoryID, string szParentID)
        {
            WSResult WSR = new WSResult();
            if (WCSpecCategory.IsSpecCate(szCategoryID))
            {
                WSR.Success = false;
                WSR.RetCode = (int)RT_CODE.RTC_CATEGORY_IS_READ_ONLY;
                WSR.RetMsg = "SecretaryCategory is read only";
                return WSR;
            }
            string CmdText = "Update SecretaryCategory Set ParentID = '" + EscapeQuote(szParentID) + "' , ModifyTime = '"
                + GetDateTimeNow2Formte(DateTime.UtcNow) + "' Where CategoryID = '" + EscapeQuote(szCategoryID) + "';";
            WSR = m_DB.ExCuteComand(CmdText);
            return WSR;
        }
        /// <summary>
        /// Deletes a category of a known label in two stages. First it removes the category from
        /// every live card that references it, then it deletes the category row. When bTransaction
        /// is true, both stages share one transaction that is committed only if every step
        /// succeeds. When it is false, no transaction is opened here.
        /// </summary>
        public WSResult DeleteCategory(String szCategoryID, int LabelID, Boolean bTransaction = true)
        {
            WSResult WSR = new WSResult();

            if (WCSpecCategory.IsSpecCate(szCategoryID))
            {
                WSR.Success = false;
                WSR.RetCode = (int)RT_CODE.RTC_CATEGORY_IS_READ_ONLY;
                WSR.RetMsg = "SecretaryCategory is read only";
                return WSR;
            }
            // A LabelID of 0 is refused as "not exist". This matches the overload below, where 0
            // means the label lookup found no row.
            if (LabelID == 0)
            {
                WSR.Success = false;
                WSR.RetCode = (int)RT_CODE.RTC_CATEGORY_IS_NOT_EXIST;
                WSR.RetMsg = "SecretaryCategory isn't exist.";
                return WSR;
            }
            SQLiteTransaction aTrans = null;

            // Card filter: the card's CategoryID field must contain the id as a substring (LIKE
            // '%id%'), the label must match, and the card must not be marked deleted (bDelete =
            // 0).
            String CmdText = "CategoryID like '%" + EscapeQuote(szCategoryID.ToString()) + "%' And LabelID = '"
                + LabelID.ToString() + "' And bDelete = 0";
            QueryCondiction aQueryCondiction = new QueryCondiction(CmdText);
            
            List<WSCard> aCards;
            // GetCard fills aCards. The count check below relies on the list being non-null on
            // return.
            m_DB.GetCard(aQueryCondiction, out aCards);
            // When no card references the category, the else branch deletes the row directly,
            // without a transaction.
            if (aCards.Count > 0)
            {
                if (bTransaction)
                {
                    m_DB.BeginTransaction(ref aTrans);
                }
                // The loop stops at the first card that fails. WSR then holds that failure, and
                // the category row is kept.
                foreach (WSCard aCard in aCards)
                {
                    WSR = m_DB.DeleteCategoryInCard(aCard, szCategoryID);
                    if (!WSR.Success)
                    {
                        break;
                    }
                }
                if (WSR.Success)
                {
                    // Runs inside the same transaction when one was begun, so the row delete and
                    // the card changes are committed or rolled back together.
                    CmdText = "Delete From SecretaryCategory Where CategoryID = '" + EscapeQuote(szCategoryID.ToString()) + "'" +
                        " And LabelID = '" + LabelID.ToString() + "';";
                    WSR = m_DB.ExCuteComand(CmdText);
                    if (bTransaction)
                    {
                        if (WSR.Success)
                            m_DB.EndTransaction(ref aTrans);
                        else
                            m_DB.Rollback(ref aTrans);
                    }
                }
                else
                {
                    // Logging happens only when an environment object was supplied.
                    if (m_enviObj != null)
                    {
                        WSLog.WriteLog(m_enviObj,
                            "SQLiteDB", LOG_LEVEL.WARNING, WSR.RetMsg);
                    }
                    if (bTransaction)
                    {
                        m_DB.Rollback(ref aTrans);
                    }
                }
            }
            else
            {
                // No cards reference the category, so its row is deleted and that command's result
                // is returned.
                CmdText = "Delete From SecretaryCategory Where CategoryID = '" + EscapeQuote(szCategoryID.ToString()) + "'" +
                    " And LabelID = '" + LabelID.ToString() + "';";
                WSR = m_DB.ExCuteComand(CmdText);
            }
            return WSR;
        }
        /// <summary>
        /// Removes every row of the table, across all labels and accounts.
        /// </summary>
        public WSResult DeleteAllCategory()
        {
            WSResult WSR = new WSResult();
             string CmdText = "Delete From SecretaryCategory";
            WSR = m_DB.ExCuteComand(CmdText);
            return WSR;
        }
        /// <summary>
        /// Removes every category whose CategorySHA1 equals the given account id.
        /// </summary>
        public WSResult DeleteAllCategorybyAccount(string strAccountID)
        {
            WSResult WSR = new WSResult();
             string CmdText = String.Format("Delete From SecretaryCategory where CategorySHA1 = '{0}'", EscapeQuote(strAccountID));

            WSR = m_DB.ExCuteComand(CmdText);
            return WSR;
        }
        /// <summary>
        /// The same two-stage delete as the overload above, except that the label is first read
        /// from the category's own row.
        /// </summary>
        public WSResult DeleteCategory(String szCategoryID, Boolean bTransaction = true)
        {
            WSResult WSR = new WSResult();

            if (WCSpecCategory.IsSpecCate(szCategoryID))
            {
                WSR.Success = false;
                WSR.RetCode = (int)RT_CODE.RTC_CATEGORY_IS_READ_ONLY;
                WSR.RetMsg = "SecretaryCategory is read only";
                return WSR;
            }

            int nCateID = 0;
            // The LabelID of the category is looked up first and then used for both the card query
            // and the delete.
            String CmdText = "Select LabelID From SecretaryCategory Where CategoryID = '" + EscapeQuote(szCategoryID) + "';";
            // With no connection the lookup is skipped and nCateID stays 0, which leads to the
            // "not exist" result below.
            if (m_DB.SqlConnect != null)
            {
                using (SQLiteCommand aCommand = new SQLiteCommand(CmdText, m_DB.SqlConnect))
                {
                    try
                    {
                        using (SQLiteDataReader aRd = aCommand.ExecuteReader())
                        {
                            // Only the first row is read. If no row matches, nCateID stays 0.
                            if (aRd.Read())
                            {
                                nCateID = aRd.GetInt32(0);
                            }
                        }
                    }
                    catch (InvalidOperationException WSe)
                    {
                        // An InvalidOperationException from the reader ends the call with a
                        // failure and its message. Other exception types are not caught here.
                        WSR.Success = false;
                        WSR.RetMsg = WSe.Message;
                        return WSR;
                    }
                }
            }
            // A value of 0 covers "no such row", "no connection" and a stored LabelID of 0 alike.
            if (nCateID == 0)
            {
                WSR.Success = false;
                WSR.RetCode = (int)RT_CODE.RTC_CATEGORY_IS_NOT_EXIST;
                WSR.RetMsg = "SecretaryCategory isn't exist.";
                return WSR;
            }

            // The same card filter as in the other overload, using the label that was looked up.
            CmdText = "CategoryID like '%" + EscapeQuote(szCategoryID.ToString()) + "%' And LabelID = '"
                + nCateID.ToString() + "' And bDelete = 0";

            QueryCondiction aQueryCondiction = new QueryCondiction(CmdText);

            SQLiteTransaction aTrans = null;
            List<WSCard> aCards;
            m_DB.GetCard(aQueryCondiction, out aCards);
            if (aCards.Count > 0)
            {
                if (bTransaction)
                {
                    m_DB.BeginTransaction(ref aTrans);
                }
                foreach (WSCard aCard in aCards)
                {
                    WSR = m_DB.DeleteCategoryInCard(aCard, szCategoryID);
                    if (!WSR.Success)
                    {
                        break;
                    }
                }
                if (WSR.Success)
                {
                    CmdText = "Delete From SecretaryCategory Where CategoryID = '" + EscapeQuote(szCategoryID.ToString()) + "'" +
                        " And LabelID = '" + nCateID.ToString() + "';";
                    WSR = m_DB.ExCuteComand(CmdText);
                    // The commit or rollback follows the row delete, so a failed row delete also
                    // undoes the card changes made above.
                    if (bTransaction)
                    {
                        if (WSR.Success)
                            m_DB.EndTransaction(ref aTrans);
                        else
                            m_DB.Rollback(ref aTrans);
                    }
                }
                else
                {
                    if (m_enviObj != null)
                    {
                        WSLog.WriteLog(m_enviObj,
                            "SQLiteDB", LOG_LEVEL.WARNING, WSR.RetMsg);
                    }
                    if (bTransaction)
                    {
                        m_DB.Rollback(ref aTrans);
                    }
                }
            }
            else
            {
                CmdText = "Delete From SecretaryCategory Where CategoryID = '" + EscapeQuote(szCategoryID.ToString()) + "'" +
                    " And LabelID = '" + nCateID.ToString() + "';";
                WSR = m_DB.ExCuteComand(CmdText);
            }
            return WSR;
        }
        /// <summary>
        /// Counts the categories of one label, returning the count through ExCuteComand's out
        /// value.
        /// </summary>
        public WSResult GetCategoryCount(int LabelID, out int nCount)
        {
            string CmdText = "Select Count(CategoryID) From SecretaryCategory Where LabelID = '"
                + LabelID.ToString() + "';";
            return m_DB.ExCuteComand(CmdText, out nCount);
        }
        /// <summary>
        /// Returns true when a category with exactly this name exists in the label. One fixed name
        /// in the condition below is reported as existing whenever the query succeeds, even if no
        /// row matches. A failed query gives false.
        /// </summary>
        public Boolean IsCategoryNameExist(string strCategoryName, int LabelID)
        {
            int nCount;
            string CmdText = "Select Count(*) From SecretaryCategory Where CategoryName = '"
                + strCategoryName.Replace("'", "''") + "' And LabelID = '" + LabelID.ToString() + "';";
            WSResult aWSR = m_DB.ExCuteComand(CmdText, out nCount);
            if (aWSR.Success)
            {
                if (nCount > 0||strCategoryName=="Starred in Android")
                    return true;
            }
            return false;
        }
        /// <summary>
        /// Returns true only when the query succeeds and a row with this name, label and parent
        /// exists. A failed query also gives false, so false alone does not prove the category is
        /// absent.
        /// </summary>
        public Boolean IsCategoryExist(string szParentCategoryID, string szCategoryName, int LabelID)
        {
            int nCount;
            string CmdText = "Select Count(*) From SecretaryCategory Where CategoryName = '"
                + szCategoryName.Replace("'", "''") + "' And LabelID = '" + LabelID.ToString()
                + "' And ParentID = '" + EscapeQuote(szParentCategoryID) + "';";
            WSResult aWSR = m_DB.ExCuteComand(CmdText, out nCount);
            if (aWSR.Success)
            {
                if (nCount > 0)
                    return true;
                else
                    return false;
            }
            else
                return false;
        }
        /// <summary>
        /// When a row exists, the query's own result is returned. When none exists, the same result
        /// object is turned into a failure with RTC_CATEGORY_IS_NOT_EXIST. A failed query is passed
        /// back unchanged.
        /// </summary>
        public WSResult IsCategoryExist(string strCategoryID)
        {
            int nCount;
            string CmdText = "Select Count(CategoryID) From SecretaryCategory Where CategoryID = '" + EscapeQuote(strCategoryID) + "';";
            WSResult aWSR = m_DB.ExCuteComand(CmdText, out nCount);
            if (aWSR.Success)
            {
                if (nCount > 0)
                {
                    return aWSR;
                }
                else
                {
                    aWSR.Success = false;
                    aWSR.RetMsg = "SecretaryCategory is not exist.";
                    aWSR.RetCode = (int)RT_CODE.RTC_CATEGORY_IS_NOT_EXIST;
                    return aWSR;
                }
            }
            else
                return aWSR;
        }
        /// <summary>
        /// Returns the name of the first matching row. It returns "" when no row matches or a
        /// SQLiteException occurs, so callers cannot tell these cases apart.
        /// </summary>
        public string GetCategoryName(string strCategoryID)
        {
            string CmdText = "Select CategoryName From SecretaryCategory Where CategoryID = '" + EscapeQuote(strCategoryID) + "';";
            try
            {
                using (SQLiteCommand aCommand = new SQLiteCommand(CmdText, m_DB.SqlConnect))
                {
                    aCommand.CommandType = System.Data.CommandType.Text;
                    using (SQLiteDataReader aRd = aCommand.ExecuteReader())
                    {
                        if (aRd.Read())
                        {
                            return aRd.GetString(0);
                        }
                    }
                    return "";
                }
            }
            catch (SQLiteException WSE)
            {
                WSLog.WriteLog(m_enviObj, "DORVAVIA.Category", LOG_LEVEL.WARNING, "GetCategoryName:" + WSE.Message);
                return "";
            }
        }
        /// <summary>
        /// Looks up a category by name, label and parent and returns its id. It returns "" when
        /// none is found or a SQLiteException occurs. If the same name appears twice under one
        /// parent, the first row the reader returns wins.
        /// </summary>
        public string GetCategoryID(string strParentID, string strCategoryName, int LabelID)
        {
            string CmdText = "Select CategoryID From SecretaryCategory Where CategoryName = '"
                + strCategoryName.Replace("'", "''") + "' and LabelID = '" + LabelID.ToString() + "' and ParentID = '" + EscapeQuote(strParentID) + "';";
            try
            {
                using (SQLiteCommand aCommand = new SQLiteCommand(CmdText, m_DB.SqlConnect))
                {
                    aCommand.CommandType = System.Data.CommandType.Text;
                    using (SQLiteDataReader aRd = aCommand.ExecuteReader())
                    {
                        if (aRd.Read())
                        {
                            return aRd.GetString(0);
                        }
                    }
                    return "";
                }
            }
            catch (SQLiteException WSE)
            {
                WSLog.WriteLog(m_enviObj, "Category", LOG_LEVEL.WARNING, "GetCategoryID:" + WSE.Message);
                return "";
            }
        }
        /// <summary>
        /// The same lookup without the parent filter. A name used under several parents can match
        /// several rows, and only the first one returned is used.
        /// </summary>
        public string GetCategoryID(string strCategoryName, int LabelID)
        {
            string CmdText = "Select CategoryID From SecretaryCategory Where CategoryName = '"
                + strCategoryName.Replace("'", "''") + "' and LabelID = '" + LabelID.ToString() + "';";
            try
            {
                using (SQLiteCommand aCommand = new SQLiteCommand(CmdText, m_DB.SqlConnect))
                {
                    aCommand.CommandType = System.Data.CommandType.Text;
                    using (SQLiteDataReader aRd = aCommand.ExecuteReader())
                    {
                        if (aRd.Read())
                        {
                            return aRd.GetString(0);
                        }
                    }
                    return "";
                }
            }
            catch (SQLiteException WSE)
            {
                WSLog.WriteLog(m_enviObj, "Category", LOG_LEVEL.WARNING, "GetCategoryID:" + WSE.Message);
                return "";
            }
        }
        /// <summary>
        /// Counts the label's categories whose name starts with the given text (LIKE 'name%'). For
        /// example, "Work" counts "Work", "Work 2" and "Workshop". SQLite's LIKE ignores ASCII case
        /// by default, so names such as "work 3" are counted too.
        /// </summary>
        public WSResult GetCategoryCount(int LabelID, string strCategoryName, out int nCount)
        {
            string CmdText = "Select Count(CategoryID) From SecretaryCategory Where LabelID = '"
                + LabelID.ToString() + "' And CategoryName like '" + strCategoryName.Replace("'", "''") + "%';";
            return m_DB.ExCuteComand(CmdText, out nCount);
        }
        /// <summary>
        /// Reads every category row of every label into new record objects. Only ModifyTime is read
        /// back, and CreateTime keeps its default of year 1. The thread culture may be swapped
        /// during the call and is restored before each return that this method reaches.
        /// </summary>
        public WSResult GetAllCategory(out List<SecretaryCategory> vCategory)
        {
            vCategory = new List<SecretaryCategory>();
            CultureInfo currentCulture = Thread.CurrentThread.CurrentCulture;
            // While parsing, any culture whose name contains "ar" is replaced by en-US.
            // Convert.ToDateTime below then reads the stored yyyy-MM-dd HH:mm:ss.fff text under
            // en-US rules instead of that culture's own date settings.
            if (currentCulture.ToString().Contains("ar"))
            {
                CultureInfo newcer = new CultureInfo("en-us");
                Thread.CurrentThread.CurrentCulture = newcer;
            }

            vCategory = new List<SecretaryCategory>();
            WSResult WSR = new WSResult();
            if (m_DB.SqlConnect != null)
            {
                String CmdText = "Select * From SecretaryCategory;";
                try
                {
                    using (SQLiteCommand aCommand = new SQLiteCommand(CmdText, m_DB.SqlConnect))
                    {
                        aCommand.CommandType = System.Data.CommandType.Text;
                        using (SQLiteDataAdapter aAdapter = new SQLiteDataAdapter(aCommand))
                        {
                            DataSet myData = new DataSet();

                            if (myData != null)
                            {
                                // Fill puts the rows into a DataSet table named
                                // "SecretaryCategory", and the loop reads the table by that name.
                                aAdapter.Fill(myData, "SecretaryCategory");
                                foreach (DataRow myRow in myData.Tables["SecretaryCategory"].Rows)
                                {
                                    // Built without a database, so the returned objects are
                                    // records only.
                                    SecretaryCategory aNewCategory = new SecretaryCategory();
                                    if (aNewCategory != null)
                                    {
                                        aNewCategory.CategoryID = myRow["CategoryID"].ToString();
                                        aNewCategory.CategoryName = myRow["CategoryName"].ToString();
                                        aNewCategory.ParentID = myRow["ParentID"].ToString();
                                        // Int32.Parse throws FormatException on empty or
                                        // non-numeric text. That exception is not handled by the
                                        // SQLiteException catch below and goes to the caller.
                                        aNewCategory.LabelID = Int32.Parse(myRow["LabelID"].ToString());
                                        aNewCategory.CategorySHA1 = myRow["CategorySHA1"].ToString();

                                        // The stored time is UTC text. Convert.ToDateTime yields
                                        // an Unspecified-kind value, which ToLocalTime treats as
                                        // UTC and shifts into local time. Empty text leaves the
                                        // default value.
                                        if (!String.IsNullOrEmpty(myRow["ModifyTime"].ToString()))
                                        {
                                            aNewCategory.ModifyTime = Convert.ToDateTime(myRow["ModifyTime"].ToString());
                                            aNewCategory.ModifyTime = aNewCategory.ModifyTime.ToLocalTime();
                                        }
                                        vCategory.Add(aNewCategory);
                                    }
                                }
                                myData.Clear();
                                myData.Dispose();
                            }
                        }
                    }
                    WSR.Success = true;
                }
                catch (SQLiteException WSE)
                {
                    WSR.Success = false;
                    WSR.RetMsg = WSE.Message;
                    // SQLiteErrorCode.NotADb maps to RTC_NOT_A_DB_OR_PWD_ERROE. Every other SQLite
                    // error gets code 17.
                    if (WSE.ErrorCode == (int)SQLiteErrorCode.NotADb)
                        WSR.RetCode = (int)RT_CODE.RTC_NOT_A_DB_OR_PWD_ERROE;
                    else
                        WSR.RetCode = 17;
                    WSLog.WriteLog(m_enviObj, "DORVAVIA.Category", LOG_LEVEL.WARNING, "GetAllCategory:" + WSR.RetMsg);
                }
                // Puts back the caller's culture in case the "ar" check replaced it.
                if (Thread.CurrentThread.CurrentCulture != currentCulture)
                    Thread.CurrentThread.CurrentCulture = currentCulture;
                return WSR;
            }
            else
            {
                // With no connection nothing is queried, and vCategory is returned as the empty
                // list created above.
                WSR.Success = false;
                WSR.RetMsg = "DB isn't connected";
                WSR.RetCode = (int)RT_CODE.RTC_DB_CONNECTION_ERROR;
                if (Thread.CurrentThread.CurrentCulture != currentCulture)
                    Thread.CurrentThread.CurrentCulture = currentCulture;
                return WSR;
            }
        }

        /// <summary>
        /// Works like GetAllCategory(out ...) but returns only rows whose CategorySHA1 equals the
        /// account id. ModifyTime is read back; CreateTime is not.
        /// </summary>
        public WSResult GetAllCategorybyAccount(string AccountID,out List<SecretaryCategory> vCategory)
        {
            CultureInfo currentCulture = Thread.CurrentThread.CurrentCulture;
            if (currentCulture.ToString().Contains("ar"))
            {
                CultureInfo newcer = new CultureInfo("en-us");
                Thread.CurrentThread.CurrentCulture = newcer;
            }
            vCategory = new List<SecretaryCategory>();
            WSResult WSR = new WSResult();
            if (m_DB.SqlConnect != null)
            {
                String CmdText = String.Format("Select * From SecretaryCategory where CategorySHA1 = '{0}' ;", EscapeQuote(AccountID));
                try
                {
                    using (SQLiteCommand aCommand = new SQLiteCommand(CmdText, m_DB.SqlConnect))
                    {
                        aCommand.CommandType = System.Data.CommandType.Text;
                        using (SQLiteDataAdapter aAdapter = new SQLiteDataAdapter(aCommand))
                        {
                            DataSet myData = new DataSet();

                            if (myData != null)
                            {
                                aAdapter.Fill(myData, "SecretaryCategory");
                                foreach (DataRow myRow in myData.Tables["SecretaryCategory"].Rows)
                                {
                                    SecretaryCategory aNewCategory = new SecretaryCategory();
                                    if (aNewCategory != null)
                                    {
                                        aNewCategory.CategoryID = myRow["CategoryID"].ToString();
                                        aNewCategory.CategoryName = myRow["CategoryName"].ToString();
                                        aNewCategory.ParentID = myRow["ParentID"].ToString();
                                        aNewCategory.LabelID = Int32.Parse(myRow["LabelID"].ToString());
                                        aNewCategory.CategorySHA1 = myRow["CategorySHA1"].ToString();

                                        if (!String.IsNullOrEmpty(myRow["ModifyTime"].ToString()))
                                        {
                                            aNewCategory.ModifyTime = Convert.ToDateTime(myRow["ModifyTime"].ToString());
                                            aNewCategory.ModifyTime = aNewCategory.ModifyTime.ToLocalTime();
                                        }
                                        vCategory.Add(aNewCategory);
                                    }
                                }
                                myData.Clear();
                                myData.Dispose();
                            }
                        }
                    }
                    WSR.Success = true;
                }
                catch (SQLiteException WSE)
                {
                    WSR.Success = false;
                    WSR.RetMsg = WSE.Message;
                    if (WSE.ErrorCode == (int)SQLiteErrorCode.NotADb)
                        WSR.RetCode = (int)RT_CODE.RTC_NOT_A_DB_OR_PWD_ERROE;
                    else
                        WSR.RetCode = 17;
                    WSLog.WriteLog(m_enviObj, "DORVAVIA.Category", LOG_LEVEL.WARNING, "GetAllCategory:" + WSR.RetMsg);
                }
                if (Thread.CurrentThread.CurrentCulture != currentCulture)
                    Thread.CurrentThread.CurrentCulture = currentCulture;
                return WSR;
            }
            else
            {
                WSR.Success = false;
                WSR.RetMsg = "DB isn't connected";
                WSR.RetCode = (int)RT_CODE.RTC_DB_CONNECTION_ERROR;
                if (Thread.CurrentThread.CurrentCulture != currentCulture)
                    Thread.CurrentThread.CurrentCulture = currentCulture;
                return WSR;
            }
        }
        /// <summary>
        /// Reads the categories of one label into records, converting both CreateTime and
        /// ModifyTime from stored UTC text to local time. The culture switch and restore work as in
        /// the other readers. The DataSet table is named "Category" here, and the loop reads it by
        /// that name.
        /// </summary>
        public WSResult GetAllCategory(int LabelID, out List<SecretaryCategory> vCategory)
        {
            CultureInfo currentCulture = Thread.CurrentThread.CurrentCulture;
            if (currentCulture.ToString().Contains("ar"))
            {
                CultureInfo newcer = new CultureInfo("en-us");
                Thread.CurrentThread.CurrentCulture = newcer;
            }

            vCategory = new List<SecretaryCategory>();
            WSResult WSR = new WSResult();
            if (m_DB.SqlConnect != null)
            {
                String CmdText = "Select * From SecretaryCategory Where LabelID = '" + LabelID.ToString() + "';";
                try
                {
                    using (SQLiteCommand aCommand = new SQLiteCommand(CmdText, m_DB.SqlConnect))
                    {
                        aCommand.CommandType = System.Data.CommandType.Text;
                        using (SQLiteDataAdapter aAdapter = new SQLiteDataAdapter(aCommand))
                        {
                            DataSet myData = new DataSet();

                            if (myData != null)
                            {
                                aAdapter.Fill(myData, "Category");
                                foreach (DataRow myRow in myData.Tables["Category"].Rows)
                                {
                                    SecretaryCategory aNewCategory = new SecretaryCategory();
                                    aNewCategory.CategoryID = myRow["CategoryID"].ToString();
                                    aNewCategory.CategoryName = myRow["CategoryName"].ToString();
                                    aNewCategory.ParentID = myRow["ParentID"].ToString();
                                    aNewCategory.LabelID = Int32.Parse(myRow["LabelID"].ToString());
                                    aNewCategory.CategorySHA1 = myRow["CategorySHA1"].ToString();
                                    // CreateTime is read here too, unlike the two readers above,
                                    // so these records carry both times.
                                    if (!String.IsNullOrEmpty(myRow["CreateTime"].ToString()))
                                    {
                                        aNewCategory.CreateTime = Convert.ToDateTime(myRow["CreateTime"].ToString());
                                        aNewCategory.CreateTime = aNewCategory.CreateTime.ToLocalTime();
                                    }
                                    if (!String.IsNullOrEmpty(myRow["ModifyTime"].ToString()))
                                    {
                                        aNewCategory.ModifyTime = Convert.ToDateTime(myRow["ModifyTime"].ToString());
                                        aNewCategory.ModifyTime = aNewCategory.ModifyTime.ToLocalTime();
                                    }
                                    vCategory.Add(aNewCategory);
                                }
                                WSR.Success = true;
                                myData.Clear();
                                myData.Dispose();
                            }
                        }
                    }
                }
                catch (SQLiteException WSE)
                {
                    WSR.Success = false;
                    WSR.RetMsg = WSE.Message;
                    if (WSE.ErrorCode == (int)SQLiteErrorCode.NotADb)
                        WSR.RetCode = (int)RT_CODE.RTC_NOT_A_DB_OR_PWD_ERROE;
                    else
                        WSR.RetCode = 17;
                    WSLog.WriteLog(m_enviObj, "DORVAVIA.SecretaryCategory", LOG_LEVEL.WARNING, "GetAllCategory:" + WSR.RetMsg);
                }
                if (Thread.CurrentThread.CurrentCulture != currentCulture)
                    Thread.CurrentThread.CurrentCulture = currentCulture;
                return WSR;
            }
            else
            {
                WSR.Success = false;
                WSR.RetMsg = "DB isn't connected";
                WSR.RetCode = (int)RT_CODE.RTC_DB_CONNECTION_ERROR;
                if (Thread.CurrentThread.CurrentCulture != currentCulture)
                    Thread.CurrentThread.CurrentCulture = currentCulture;
                return WSR;
            }
        }
        /// <summary>
        /// Fills the caller's DataTable with the label's rows as the adapter returns them, with no
        /// per-row conversion and no culture switch. GetCategoryTree feeds this table to AddRoot.
        /// </summary>
        public WSResult GetAllCategory(int LabelID, ref DataTable myTable)
        {
            WSResult WSR = new WSResult();
            if (m_DB.SqlConnect != null)
            {
                String CmdText = "Select * From SecretaryCategory Where LabelID = '" + LabelID.ToString() + "';";
                try
                {
                    using (SQLiteCommand aCommand = new SQLiteCommand(CmdText, m_DB.SqlConnect))
                    {
                        aCommand.CommandType = System.Data.CommandType.Text;
                        using (SQLiteDataAdapter aAdapter = new SQLiteDataAdapter(aCommand))
                        {
                            if (aAdapter != null)
                            {
                                aAdapter.Fill(myTable);
                            }
                        }
                        WSR.Success = true;
                    }
                }
                catch (SQLiteException WSE)
                {
                    WSR.Success = false;
                    WSR.RetMsg = WSE.Message;
                    if (WSE.ErrorCode == (int)SQLiteErrorCode.NotADb)
                        WSR.RetCode = (int)RT_CODE.RTC_NOT_A_DB_OR_PWD_ERROE;
                    else
                        WSR.RetCode = 17;
                    WSLog.WriteLog(m_enviObj, "DORVAVIA.Category", LOG_LEVEL.WARNING, "GetAllCategory:" + WSR.RetMsg);
                }
                return WSR;
            }
            else
            {
                WSR.Success = false;
                WSR.RetMsg = "DB isn't connected";
                WSR.RetCode = (int)RT_CODE.RTC_DB_CONNECTION_ERROR;
                return WSR;
            }
        }
        /// <summary>
        /// Copies only CategoryID and CategoryName into the caller's object and leaves the other
        /// fields untouched. Success is true whether or not a row was found, so only a changed
        /// CategoryID shows that the row exists.
        /// </summary>
        public WSResult GetCategory(string strCategoryID, ref SecretaryCategory aCategory)
        {
            WSResult WSR = new WSResult();
            String CmdText = "Select CategoryID,CategoryName From SecretaryCategory Where CategoryID = '" + EscapeQuote(strCategoryID) + "';";
            try
            {
                using (SQLiteCommand aCommand = new SQLiteCommand(CmdText, m_DB.SqlConnect))
                {
                    aCommand.CommandType = System.Data.CommandType.Text;
                    using (SQLiteDataReader aRd = aCommand.ExecuteReader())
                    {
                        if (aRd.Read())
                        {
                            aCategory.CategoryID = aRd.GetString(0);
                            aCategory.CategoryName = aRd.GetString(1);
                            WSR.Success = true;
                            return WSR;
                        }
                    }
                    WSR.Success = true;
                    return WSR;
                }
            }
            catch (SQLiteException WSE)
            {
                WSLog.WriteLog(m_enviObj, "DORVAVIA.SecretaryCategory", LOG_LEVEL.WARNING, "GetCategoryName:" + WSE.Message);
                WSR.Success = false;
                return WSR;
            }
        }
        /// <summary>
        /// Adds one top-level node for each row whose ParentID is the special empty id, then builds
        /// each subtree with AddNodes. Column 0 is used as the id and the node Name, and column 1
        /// as the node Text, so the table needs id and name as its first two columns. With no root
        /// rows the result is RTC_NO_ROOT and the view stays empty.
        /// </summary>
        private WSResult AddRoot(ref WCTreeView myTreeView, ref DataTable dt)
        {
            WSResult WSR = new WSResult();
            try
            {
                string QueryExpression = "ParentID = '" + WCSpecCategory.ConvertID2String(WCSpecCate.SPCATE_EMPTY) + "'";
                DataRow[] foundRows = dt.Select(QueryExpression);
                // GetUpperBound(0) equals Length - 1, so this test holds for one or more rows; for
                // example, 3 rows give 2.
                if (foundRows.GetUpperBound(0) >= 0)
                {
                    for (int i = 0; i < foundRows.Length; i++)
                    {
                        TreeNode tNode = new TreeNode();
                        string UID = foundRows[i][0].ToString();
                        tNode.Text = foundRows[i][1].ToString();
                        tNode.Name = foundRows[i][0].ToString();
                        myTreeView.Nodes.Add(tNode);
                        // Each root's whole subtree is built before the next root is added, and
                        // children keep the order in which the rows were found.
                        Boolean Is_LeafNode = AddNodes(ref tNode, UID, ref dt);
                    }
                    foundRows = null;
                    WSR.Success = true;
                    return WSR;
                }
                else
                {
                    WSR.RetMsg = "Can't Find Root SecretaryCategory.";
                    WSR.RetCode = (int)RT_CODE.RTC_NO_ROOT;
                    WSR.Success = false;
                    return WSR;
                }
            }
            catch (Exception ex)
            {
                WSR.Success = false;
                WSR.RetCode = -1;
                WSR.RetMsg = ex.Message;
                return WSR;
            }
        }
        /// <summary>
        /// Adds every row whose ParentID equals PID as a child of tNode, then recurses into each
        /// child with its own id, building the subtree depth first. It returns true when at least
        /// one child was added, and false when none was or when an exception occurred, which is
        /// swallowed here. ParentID links are expected to form a tree.
        /// </summary>
        private Boolean AddNodes(ref TreeNode tNode, string PID, ref DataTable dt)
        {
            try
            {
                // PID is placed inside quotes in a DataTable filter expression, so it is compared
                // with the ParentID column as text.
                string QueryExpression = "ParentID = '" + PID + "'";
                DataRow[] foundRows = dt.Select(QueryExpression);
                if (foundRows.GetUpperBound(0) >= 0)
                {
                    for (int i = 0; i < foundRows.Length; i++)
                    {
                        TreeNode newTreeNode = new TreeNode();
                        if (newTreeNode != null)
                        {
                            string UID = foundRows[i][0].ToString();
                            newTreeNode.Text = foundRows[i][1].ToString();
                            newTreeNode.Name = foundRows[i][0].ToString();
                            tNode.Nodes.Add(newTreeNode);
                            Boolean Is_LeafNode = AddNodes(ref newTreeNode, UID, ref dt);
                        }
                    }
                    foundRows = null;
                    return true;
                }
                else
                {
                    foundRows = null;
                    return false;
                }
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// Builds the tree for one label. It creates a WCTreeView bound to the label and database,
        /// loads all of the label's rows into a DataTable, and lets AddRoot turn them into nodes.
        /// DBTreeview is assigned before loading starts, so on a failure the caller gets an empty
        /// view together with the failure result.
        /// </summary>
        public WSResult GetCategoryTree(int LabelID, out WCTreeView DBTreeview)
        {
            DBTreeview = new WCTreeView(LabelID, m_DB);
            DataTable myTable = new DataTable();
            WSResult WSR = new WSResult();
            WSR.Success = false;
            if (DBTreeview != null && myTable != null)
            {
                WSR = GetAllCategory(LabelID, ref myTable);
                if (WSR.Success)
                {
                    WSR = AddRoot(ref DBTreeview, ref myTable);
                }
            }
            myTable = null;
            return WSR;
        }
        /// <summary>
        /// Looks up a name by label and Guid id. The Guid is written in its default text form
        /// (lowercase hex digits with hyphens), so it matches only ids stored in that form. When no
        /// row matches, the result is Success with an empty name. Unlike the other readers here,
        /// this method catches no SQLite exceptions.
        /// </summary>
        public WSResult GetCategoryName(int LabelID, Guid gCategoryID, out string szCategoryName)
        {
            WSResult WSR = new WSResult();
            szCategoryName = "";
            if (m_DB.SqlConnect != null)
            {
                String CmdText = "Select CategoryName From SecretaryCategory where CategoryID = '" + gCategoryID.ToString() +
                    "' And LabelID = '" + LabelID.ToString() + "';";
                using (SQLiteCommand aCommand = new SQLiteCommand(CmdText, m_DB.SqlConnect))
                {
                    aCommand.CommandType = System.Data.CommandType.Text;
                    using (SQLiteDataAdapter aAdapter = new SQLiteDataAdapter(aCommand))
                    {
                        DataSet myData = new DataSet();

                        if (myData != null)
                        {
                            // Fill returns the number of rows added, and only the first row's name
                            // is used.
                            if (aAdapter.Fill(myData, "Category") > 0)
                            {
                                szCategoryName = myData.Tables["Category"].Rows[0]["CategoryName"].ToString();
                            }
                            WSR.Success = true;
                            aAdapter.Dispose();
                            myData.Clear();
                            myData.Dispose();
                        }
                    }
                }
                return WSR;
            }
            else
            {
                // With no connection nothing is queried, and szCategoryName stays "".
                WSR.Success = false;
                WSR.RetCode = (int)RT_CODE.RTC_DB_CONNECTION_ERROR;
                WSR.RetMsg = "DB isn't connected";
                return WSR;
            }
        }
    }
}
