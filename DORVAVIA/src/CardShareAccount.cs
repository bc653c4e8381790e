/*
 * Maps two SQLite tables, CardShareAccount and CardWithCategory, onto classes that are at once row
 * objects and table gateways. Each class is built with an SQLiteDB and an EnviObj for logging, and
 * writes rows with SQL text whose string values first pass through EscapeSql. Reads fill a DataSet
 * and copy each row into a new instance that has no database, so those results serve only as data.
 * Times are written as UTC in the fixed yyyy-MM-dd HH:mm:ss.fff text from GetDateTimeNow2Formte
 * and turned back into local time on read. The read methods switch the thread culture to en-US for
 * cultures whose name contains "ar" and put the saved culture back on their return paths.
 */
using WSBUtility;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Data.SQLite;
using System.Data.SqlTypes;
using DORVAVIA;
using WSBKernel;

namespace DORVAVIA
{
    /// <summary>
    /// Each instance is either a row of the CardShareAccount table (ContactID, AccountID, Name,
    /// ModifyTime) or, when built with an SQLiteDB, the object whose methods read and write that
    /// table.
    /// </summary>
    public class CardShareAccount : IDisposable
    {
        private String m_ContactID;
        public String ContactID
        {
            set { m_ContactID = value; }
            get { return m_ContactID; }
        }
        private String m_AccountID;
        public String AccountID
        {
            set { m_AccountID = value; }
            get { return m_AccountID; }
        }
        private String m_Email;
        public String AccountName
        {
            set { m_AccountName = value; }
            get { return m_AccountName; }
        }
        private String m_AccountName;
        private DateTime m_ModifyTime;
        public DateTime ModifyTime
        {
            set { m_ModifyTime = value; }
            get { return m_ModifyTime; }
        }
        private SQLiteDB m_DB;
        private EnviObj m_enviObj;
        private bool isDisposed = false;
        /// <summary>
        /// Both arguments are optional: without aDB the object is a plain row holder. ModifyTime
        /// starts at the default DateTime (year 1), which AddCardShareAccount treats as unset and
        /// replaces with the current time.
        /// </summary>
        public CardShareAccount(SQLiteDB aDB = null, EnviObj enviObj = null)
        {
            if (aDB != null) m_DB = aDB;
            if(enviObj != null) m_enviObj = enviObj;
            ModifyTime = new DateTime();
        }
        /// <summary>
        /// Holds no resources of its own, so disposing only sets the flag; the SQLiteDB passed to
        /// the constructor is not touched here and stays with whoever created it.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (!isDisposed)
            {
                if (disposing)
                {
                }
                isDisposed = true;
            }
        }
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        /// <summary>
        /// Doubles every single quote so the value can sit inside a '...' SQL literal, e.g. it's
        /// becomes it''s. A null value stays null, and null concatenates or formats into the SQL as
        /// empty text.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
        /// <summary>
        /// Builds the date part and the time part with the invariant culture, so the digits and the
        /// Gregorian calendar do not depend on the thread culture. The time uses a 24-hour clock
        /// with milliseconds, e.g. 9:05:03.007 PM renders as 21:05:03.007. With a four-digit year
        /// the text sorts in time order. If formatting throws, the error is logged and an empty
        /// string is returned.
        /// </summary>
        public string GetDateTimeNow2Formte(DateTime dt)
        {
            String rs = "";
            try
            {
                rs = string.Format("{0}-{1}-{2} {3}",
                          dt.ToString("yyyy", System.Globalization.CultureInfo.InvariantCulture),
                          dt.ToString("MM", System.Globalization.CultureInfo.InvariantCulture),
                          dt.ToString("dd", System.Globalization.CultureInfo.InvariantCulture),
                          dt.ToString("HH:mm:ss.fff", System.Globalization.CultureInfo.InvariantCulture));
            }
            catch (Exception err)
            {
                WSLog.WriteLog(m_enviObj, "DORVAVIA", LOG_LEVEL.Warning, "GetDateTimeNow2Formte SQL : " + err.Message);
            }
            return rs;
        }
        /// <summary>
        /// Inserts one row built from ShareCard. The ModifyTime of the passed object is rewritten
        /// in place, first to now if it is unset and then to UTC, so the caller sees the changed
        /// value afterwards.
        /// </summary>
        public WSResult AddCardShareAccount(CardShareAccount ShareCard)
        {
            WSResult ret = new WSResult();
            // Only an empty ContactID gets the InValidData result; a null ContactID throws here,
            // because Length is read directly.
            if (ShareCard.ContactID.Length <= 0)
            {
                ret.Success = false;
                ret.RetMsg = "Data is invalid."; ;
                ret.RetCode = (int)ErrorCodes.InValidData;
                return ret;
            }
            // A year below 1500 covers the default DateTime the constructor leaves in ModifyTime.
            if (ShareCard.ModifyTime.Year < 1500)
            {
                ShareCard.ModifyTime = DateTime.Now;
            }
            // ToUniversalTime shifts Local and Unspecified values from local time and leaves Utc
            // values unchanged. Stored times are therefore UTC, which is what
            // GetAllCardShareAccount assumes when it calls ToLocalTime.
            ShareCard.ModifyTime = ShareCard.ModifyTime.ToUniversalTime();
            // The AccountName property goes into the Name column. All text values are escaped, and
            // the time is the invariant-culture string.
            String sql = "Insert into CardShareAccount ( ContactID, ModifyTime, Name , AccountID ) " +
                        "Values ('" + EscapeSql(ShareCard.ContactID) + "', '" + GetDateTimeNow2Formte(ShareCard.ModifyTime) + "', '" + EscapeSql(ShareCard.AccountName) + "','" + EscapeSql(ShareCard.AccountID) + "');";
            // Validation and the ModifyTime rewrite happen before this check, so they take effect
            // even when there is no database.
            if (m_DB != null)
            {
                return m_DB.ExCuteComand(sql);
            }
            else
            {
                ret.Success = false;
                ret.RetMsg = "DB isn't connected.";
                ret.RetCode = (int)ErrorCodes.DataBaseDidNotConnected;
                return ret;
            }
        }
        /// <summary>
        /// The ref list is replaced with a new list, so entries the caller had in it are dropped
        /// rather than appended to.
        /// </summary>
        public WSResult GetAllCardShareAccount(ref List<CardShareAccount> vCardShareAccount)
        {
            // The culture is switched so that Convert.ToDateTime below parses the stored Gregorian
            // time text in a culture whose default calendar is Gregorian. The saved culture is put
            // back before each return.
            var aCulture = System.Threading.Thread.CurrentThread.CurrentCulture;
            if (aCulture.ToString().Contains("ar"))
            {
                var targetCulture = new System.Globalization.CultureInfo("en-us");
                System.Threading.Thread.CurrentThread.CurrentCulture = targetCulture;
            }
            vCardShareAccount = new List<CardShareAccount>();
            WSResult rs = new WSResult();
            // m_DB itself must be set; only its connection is checked for null here.
            if (m_DB.SqlConnect != null)
            {
                String sql = "Select * From CardShareAccount;";
                try
                {
                    using (SQLiteCommand cmd = new SQLiteCommand(sql, m_DB.SqlConnect))
                    {
                        cmd.CommandType = CommandType.Text;
                        using (SQLiteDataAdapter SQLDA = new SQLiteDataAdapter(cmd))
                        {
                            System.Data.DataSet dataSet_Temp = new System.Data.DataSet();
                            if (dataSet_Temp != null)
                            {
                                // Fill loads the whole table into memory under the table name used
                                // for the lookup on the next line.
                                SQLDA.Fill(dataSet_Temp, "CardShareAccount");
                                foreach (System.Data.DataRow row in dataSet_Temp.Tables["CardShareAccount"].Rows)
                                {
                                    String[] splitsl = new String[] { "@#" };
                                    // AccountID and Name may each hold several values joined by
                                    // "@#"; tokens at the same index belong together.
                                    String[] tokenAccountID = row["AccountID"].ToString().Split(splitsl, StringSplitOptions.None);
                                    String[] tokenAccountName = row["Name"].ToString().Split(splitsl, StringSplitOptions.None);

                                    DateTime vModifyTime = new DateTime();
                                    // An empty ModifyTime column leaves the default DateTime (year
                                    // 1).
                                    if (!string.IsNullOrEmpty(row["ModifyTime"].ToString()))
                                    {
                                        // Convert.ToDateTime returns an Unspecified kind, and
                                        // ToLocalTime treats Unspecified as UTC, which turns the
                                        // stored UTC text back into local time. A FormatException
                                        // from the parse is not an SQLiteException, so this method
                                        // does not catch it.
                                        vModifyTime = Convert.ToDateTime(row["ModifyTime"].ToString());
                                        vModifyTime = vModifyTime.ToLocalTime();
                                    }
                                    string strContactID = row["ContactID"].ToString();

                                    // Each AccountID token gives one result, paired with the Name
                                    // token at the same index. For example, AccountID "a@#b" with
                                    // Name "x@#y" yields (a, x) and (b, y), both with this row's
                                    // ContactID and time. Name must have at least as many tokens
                                    // as AccountID, or tokenAccountName[i] throws.
                                    for (int i = 0; i <= tokenAccountID.Count() - 1; i++)
                                    {
                                        string strAccount = tokenAccountID[i].ToString();

                                        // Empty tokens are skipped but keep their index, so
                                        // "a@#@#b" yields a and b, paired with Name tokens 0 and
                                        // 2.
                                        if (strAccount.Length > 0)
                                        {
                                            // Built without a database, so the result is data
                                            // only.
                                            CardShareAccount aShareCardAccount = new CardShareAccount();
                                            aShareCardAccount.ContactID = strContactID;
                                            aShareCardAccount.AccountID = strAccount;
                                            aShareCardAccount.AccountName = tokenAccountName[i];
                                            aShareCardAccount.ModifyTime = vModifyTime;
                                            vCardShareAccount.Add(aShareCardAccount);
                                        }
                                    }
                                }
                                dataSet_Temp.Clear();
                                dataSet_Temp.Dispose();
                            }
                        }
                    }
                    rs.Success = true;
                }
                catch (SQLiteException err)
                {
                    rs.Success = false;
                    rs.RetMsg = err.Message;
                    // A file that SQLite reports as not a database maps to FileIsImcompleted; any
                    // other SQLite error gets the fixed code 17. Either way the message is logged.
                    if (err.ErrorCode == (int)SQLiteErrorCode.NotADb)
                        rs.RetCode = (int)ErrorCodes.FileIsImcompleted;
                    else rs.RetCode = 17;
                    WSLog.WriteLog(m_enviObj, "DORVAVIA.CardShareAccount", LOG_LEVEL.Error, "GetAllCardShareAccount:" + rs.RetMsg);
                }
                // Restores the culture saved on entry if it was switched above.
                if(aCulture != System.Threading.Thread.CurrentThread.CurrentCulture)
                    System.Threading.Thread.CurrentThread.CurrentCulture = aCulture;
                return rs;
            }
            else
            {
                rs.Success = false;
                rs.RetMsg = "DB isn't connected";
                rs.RetCode = (int)ErrorCodes.DataBaseDidNotConnected;
                if (aCulture != System.Threading.Thread.CurrentThread.CurrentCulture)
                    System.Threading.Thread.CurrentThread.CurrentCulture = aCulture;
                return rs;
            }
        }
        /// <summary>
        /// Rewrites AccountID, Name and ModifyTime on every row with this ContactID. The values are
        /// stored as given, so a value joined with "@#" is read back by GetAllCardShareAccount as
        /// several accounts.
        /// </summary>
        public WSResult SetCardShareAccount(string szContactID,string szAccount,string szAccountName)
        {
            WSResult rs = new WSResult();
            if (szContactID.Length <= 0)
            {
                rs.Success = false;
                rs.RetMsg = "Data is invalid."; ;
                rs.RetCode = (int)ErrorCodes.InValidData;
                return rs;
            }
            DateTime vModifyTime = DateTime.UtcNow;
            // The placeholders are out of argument order: {2} is the ContactID in the WHERE clause
            // and {3} is the name. ModifyTime is the UTC now from the line above.
            String sql = string.Format("Update CardShareAccount Set AccountID = '{0}' , ModifyTime = '{1}' , Name = '{3}' where ContactID ='{2}';", EscapeSql(szAccount), GetDateTimeNow2Formte(vModifyTime), EscapeSql(szContactID), EscapeSql(szAccountName));
            rs = m_DB.ExCuteComand(sql);
            return rs;
        }
        /// <summary>
        /// Renames rows whose whole AccountID equals szAccount; a row holding joined values such as
        /// "a@#b" does not match "a". ModifyTime is not changed.
        /// </summary>
        public WSResult SetCardShareAccountName(string szAccount, string szAccountName)
        {
            WSResult rs = new WSResult();
            if (szAccount.Length <= 0)
            {
                rs.Success = false;
                rs.RetMsg = "Data is invalid."; ;
                rs.RetCode = (int)ErrorCodes.InValidData;
                return rs;
            }
            DateTime vModifyTime = DateTime.UtcNow;
            String sql = string.Format("Update CardShareAccount Set  Name = '{0}' where ACCountID ='{1}';", EscapeSql(szAccountName), EscapeSql(szAccount));
            rs = m_DB.ExCuteComand(sql);
            return rs;
        }
        /// <summary>
        /// Deletes every row of the given contact, which removes every account split out of that
        /// row on read. It runs without a transaction.
        /// </summary>
        public WSResult DeleteCardShareAccount(CardShareAccount szCardShareAccount)
        {
            WSResult rs = new WSResult();
            String sql = "Delete From CardShareAccount Where ContactID = '" + EscapeSql(szCardShareAccount.ContactID) + "';";
            if (m_DB != null)
            {
                rs = m_DB.ExCuteComand(sql);
            }
            else
            {
                rs.Success = false;
                rs.RetMsg = "DB isn't connected.";
                rs.RetCode = (int)ErrorCodes.DataBaseDidNotConnected;
                return rs;
            }
            return rs;
        }
        /// <summary>
        /// Deletes by ContactID inside a transaction. When none is passed, one is begun here. The
        /// passed or begun transaction is then handed to EndTransaction on success and to Rollback
        /// on failure, including a transaction supplied by the caller.
        /// </summary>
        public WSResult DeleteCardShareAccount(string szCardID,SQLiteTransaction aTransaction = null)
        {
            WSResult rs = new WSResult();
            String sql = "Delete From CardShareAccount Where ContactID = '" + EscapeSql(szCardID) + "';";
            if (m_DB != null)
            {
                if (aTransaction == null) m_DB.BeginTransaction(ref aTransaction);
                rs = m_DB.ExCuteComand(sql);
                if (rs.Success) m_DB.EndTransaction(ref aTransaction); else m_DB.Rollback(ref aTransaction);

            }
            else
            {
                rs.Success = false;
                rs.RetMsg = "DB isn't connected.";
                rs.RetCode = (int)ErrorCodes.DataBaseDidNotConnected;
                return rs;
            }
            return rs;
        }
        /// <summary>
        /// vCardID goes into IN (...) unescaped and as is, so the caller supplies the whole list
        /// already quoted and comma-separated, e.g. 'c1','c2'.
        /// </summary>
        public WSResult DeleteCardShareAccountforList(String vCardID)
        {
            WSResult rs = new WSResult();
            String sql = string.Format("Delete From CardShareAccount Where ContactID in ({0});", vCardID);
            if (m_DB != null)
            {
                rs = m_DB.ExCuteComand(sql);
            }
            else
            {
                rs.Success = false;
                rs.RetMsg = "DB isn't connected.";
                rs.RetCode = (int)ErrorCodes.DataBaseDidNotConnected;
                return rs;
            }
            return rs;
        }
        /// <summary>
        /// Empties the whole table in one statement without a transaction.
        /// </summary>
        public WSResult DeleteAllCardShareAccount()
        {
            WSResult rs = new WSResult();
            String sql = "Delete From CardShareAccount;";
            if (m_DB != null)
            {
                rs = m_DB.ExCuteComand(sql);
            }
            else
            {
                rs.Success = false;
                rs.RetMsg = "DB isn't connected.";
                rs.RetCode = (int)ErrorCodes.DataBaseDidNotConnected;
                return rs;
            }
            return rs;
        }
    }
    /// <summary>
    /// Row object and gateway for the CardWithCategory table, which links a ContactID to a
    /// CategoryID with a modify time. Its lifetime, escaping and time handling match
    /// CardShareAccount.
    /// </summary>
    internal class CardWithCategory : IDisposable
    {
        private String m_ContactID;
        public String ContactID
        {
            set { m_ContactID = value; }
            get { return m_ContactID; }
        }
        private String m_CategoryID;
        public String CategoryID
        {
            set { m_CategoryID = value; }
            get { return m_CategoryID; }
        }
        private DateTime m_ModifyTime;
        public DateTime ModifyTime
        {
            set { m_ModifyTime = value; }
            get { return m_ModifyTime; }
        }
        private SQLiteDB m_DB;
        private EnviObj m_enviObj;
        private bool isDisposed = false;
        /// <summary>
        /// As in CardShareAccount, the default ModifyTime (year 1) marks the time as unset for
        /// AddCardWithCategory.
        /// </summary>
        public CardWithCategory(SQLiteDB aDB = null, EnviObj enviObj = null)
        {
            if (aDB != null) m_DB = aDB;
            if (enviObj != null) m_enviObj = enviObj;
            ModifyTime = new DateTime();
        }
        private void Dispose(bool disposing)
        {
            if (!isDisposed)
            {
                if (disposing)
                {
                }
                isDisposed = true;
            }
        }
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
        /// <summary>
        /// The same invariant-culture yyyy-MM-dd HH:mm:ss.fff formatting as in CardShareAccount; it
        /// returns an empty string after logging if formatting throws.
        /// </summary>
        public string GetDateTimeNow2Formte(DateTime dt)
        {
            String rs = "";
            try
            {
                rs = string.Format("{0}-{1}-{2} {3}",
                          dt.ToString("yyyy", System.Globalization.CultureInfo.InvariantCulture),
                          dt.ToString("MM", System.Globalization.CultureInfo.InvariantCulture),
                          dt.ToString("dd", System.Globalization.CultureInfo.InvariantCulture),
                          dt.ToString("HH:mm:ss.fff", System.Globalization.CultureInfo.InvariantCulture));
            }
            catch (Exception err)
            {
                WSLog.WriteLog(m_enviObj, "DORVAVIA", LOG_LEVEL.Warning, "GetDateTimeNow2Formte SQL : " + err.Message);
            }
            return rs;
        }
        /// <summary>
        /// Both ContactID and CategoryID must be non-empty. As in AddCardShareAccount, the passed
        /// object's ModifyTime is set to now if unset and converted to UTC in place before the
        /// insert.
        /// </summary>
        public WSResult AddCardWithCategory(CardWithCategory CardModifyCategory)
        {
            WSResult ret = new WSResult();
            if (CardModifyCategory.ContactID.Length <= 0 || CardModifyCategory.CategoryID.Length <= 0)
            {
                ret.Success = false;
                ret.RetMsg = "Data is invalid."; ;
                ret.RetCode = (int)ErrorCodes.InValidData;
                return ret;
            }

            if (CardModifyCategory.ModifyTime.Year < 1500)
            {
                CardModifyCategory.ModifyTime = DateTime.Now;
            }
            CardModifyCategory.ModifyTime = CardModifyCategory.ModifyTime.ToUniversalTime();
            String sql = "Insert into CardWithCategory ( ContactID, ModifyTime, CategoryID) " +
                        "Values ('" + EscapeSql(CardModifyCategory.ContactID) + "', '" + GetDateTimeNow2Formte(CardModifyCategory.ModifyTime) + "','" + EscapeSql(CardModifyCategory.CategoryID) + "');";
            if (m_DB != null)
            {
                return m_DB.ExCuteComand(sql);
            }
            else
            {
                ret.Success = false;
                ret.RetMsg = "DB isn't connected.";
                ret.RetCode = (int)ErrorCodes.DataBaseDidNotConnected;
                return ret;
            }
        }
        /// <summary>
        /// Returns one object per table row with no splitting of values. A row whose time fails to
        /// parse is logged and still added, keeping the default ModifyTime.
        /// </summary>
        public WSResult GetAllCardWithCategory(out List<CardWithCategory> vCardWithCategory)
        {
            var aCulture = System.Threading.Thread.CurrentThread.CurrentCulture;
            if (aCulture.ToString().Contains("ar"))
            {
                var targetCulture = new System.Globalization.CultureInfo("en-us");
                System.Threading.Thread.CurrentThread.CurrentCulture = targetCulture;
            }
            vCardWithCategory = new List<CardWithCategory>();
            WSResult rs = new WSResult();
            if (m_DB.SqlConnect != null)
            {
                String sql = "Select * From CardWithCategory;";
                try
                {
                    using (SQLiteCommand cmd = new SQLiteCommand(sql, m_DB.SqlConnect))
                    {
                        cmd.CommandType = CommandType.Text;

                        using (SQLiteDataAdapter SQLDA = new SQLiteDataAdapter(cmd))
                        {
                            System.Data.DataSet dataSet_Temp = new System.Data.DataSet();
                            if (dataSet_Temp != null)
                            {
                                SQLDA.Fill(dataSet_Temp, "CardWithCategory");
                                foreach (System.Data.DataRow row in dataSet_Temp.Tables["CardWithCategory"].Rows)
                                {
                                    CardWithCategory aCardWithCategory = new CardWithCategory();
                                    if (aCardWithCategory != null)
                                    {
                                        aCardWithCategory.ContactID = row["ContactID"].ToString();
                                        aCardWithCategory.CategoryID = row["CategoryID"].ToString();
                                        try
                                        {
                                            // Empty time text leaves the default; otherwise the
                                            // stored UTC text is parsed as Unspecified and
                                            // ToLocalTime shifts it to local time.
                                            if (!string.IsNullOrEmpty(row["ModifyTime"].ToString()))
                                            {
                                                aCardWithCategory.ModifyTime = Convert.ToDateTime(row["ModifyTime"].ToString());
                                                aCardWithCategory.ModifyTime = aCardWithCategory.ModifyTime.ToLocalTime();
                                            }
                                        }
                                        catch (Exception err)
                                        {
                                            WSLog.WriteLog(m_enviObj, "DORVAVIA.CardWithCategory", LOG_LEVEL.Error, "GetAllCardWithCategory DateTime:" + err.Message);
                                        }
                                        vCardWithCategory.Add(aCardWithCategory);
                                    }
                                }
                                dataSet_Temp.Clear();
                                dataSet_Temp.Dispose();
                            }
                        }
                    }
                    rs.Success = true;
                }
                catch (SQLiteException err)
                {
                    rs.Success = false;
                    rs.RetMsg = err.Message;
                    // Same mapping as in GetAllCardShareAccount: a not-a-database error becomes
                    // FileIsImcompleted, and any other SQLite error becomes code 17.
                    if (err.ErrorCode == (int)SQLiteErrorCode.NotADb)
                        rs.RetCode = (int)ErrorCodes.FileIsImcompleted;
                    else rs.RetCode = 17;
                    WSLog.WriteLog(m_enviObj, "DORVAVIA.GetAllCardWithCategory", LOG_LEVEL.Error, "GetAllCardWithCategory:" + rs.RetMsg);
                }
                if (aCulture != System.Threading.Thread.CurrentThread.CurrentCulture)
                    System.Threading.Thread.CurrentThread.CurrentCulture = aCulture;
                return rs;
            }
            else
            {
                rs.Success = false;
                rs.RetMsg = "DB isn't connected";
                rs.RetCode = (int)ErrorCodes.DataBaseDidNotConnected;
                if (aCulture != System.Threading.Thread.CurrentThread.CurrentCulture)
                    System.Threading.Thread.CurrentThread.CurrentCulture = aCulture;
                return rs;
            }
        }
        /// <summary>
        /// Moves every row of this contact to szCategoryID without touching ModifyTime. A null
        /// szCategoryID throws at ToString, since only the contact is validated.
        /// </summary>
        public WSResult SetCardWithCategory(string szContactID,string szCategoryID)
        {
            WSResult rs = new WSResult();
            if (szContactID.Length <= 0)
            {
                rs.Success = false;
                rs.RetMsg = "Data is invalid."; ;
                rs.RetCode = (int)ErrorCodes.InValidData;
                return rs;
            }
            DateTime vModifyTime = DateTime.UtcNow;
            String sql = string.Format("Update CardWithCategory Set CategoryID = '{0}' where ContactID ='{1}';", EscapeSql(szCategoryID.ToString()), EscapeSql(szContactID.ToString()));
            rs = m_DB.ExCuteComand(sql);
            return rs;
        }
        /// <summary>
        /// Deletes all category links of the contact inside a transaction of its own, which is
        /// committed through EndTransaction or undone through Rollback depending on the result.
        /// </summary>
        public WSResult DeleteCardWithCategory(CardWithCategory CardWithCategory)
        {
            WSResult rs = new WSResult();
            SQLiteTransaction aTransaction = null;
            String sql = "Delete From CardWithCategory Where ContactID = '" + EscapeSql(CardWithCategory.ContactID) + "';";
            if (m_DB != null)
            {
                m_DB.BeginTransaction(ref aTransaction);
                rs = m_DB.ExCuteComand(sql);
                if (rs.Success) m_DB.EndTransaction(ref aTransaction); else m_DB.Rollback(ref aTransaction);

            }
            else
            {
                rs.Success = false;
                rs.RetMsg = "DB isn't connected.";
                rs.RetCode = (int)ErrorCodes.DataBaseDidNotConnected;
                return rs;
            }
            return rs;
        }
    }
}
