/*
 * Keeps a SQLite table named CardModifyAction, with one change record per contact, and moves rows
 * between it and instances of this class. An instance built with a database and an environment
 * object does the reads and writes. Instances built with no arguments are plain row records that
 * the read methods fill and return. Writes build SQL text, doubling quotes with EscapeSqlValue and
 * formatting times with GetDateTimeNow2Formte. Reads parse rows back, turn stored times into local
 * time, and switch a thread culture whose name contains "ar" to en-US while parsing, restoring it
 * on their normal return paths. Most failures are caught, logged through WSLog and reported in a
 * WSResult.
 */
using System;
using System.Collections.Generic;
using System.Data;
using WSBUtility;
using WSBKernel;
using System.Data.SQLite;
using System.Threading;
using System.Globalization;

namespace DORVAVIA
{
    public class CardModifyAction : IDisposable
    {
        /// <summary>
        /// Key of the contact the row belongs to. The add and set methods reject an empty value
        /// with RTC_CARD_INVALID, and a null value makes their Length check throw into their catch
        /// block.
        /// </summary>
        private string m_ContactID;
        public string ContactID
        {
            get
            {
                return m_ContactID;
            }
            set
            {
                m_ContactID = value;
            }
        }

        /// <summary>
        /// Stored as its integer value in the Action column. Several reads select only rows where
        /// that integer is non-zero.
        /// </summary>
        private SyncAction m_Action;
        public SyncAction Action
        {
            get
            {
                return m_Action;
            }
            set
            {
                m_Action = value;
            }
        }

        /// <summary>
        /// Converted to UTC just before AddCardModifyAction writes it, and converted to local time
        /// after a read method parses it back. A new instance starts at DateTime.MinValue.
        /// </summary>
        private DateTime m_ModifyTime;
        public DateTime ModifyTime
        {
            get
            {
                return m_ModifyTime;
            }
            set
            {
                m_ModifyTime = value;
            }
        }
        /// <summary>
        /// Backing field for IsUpload, written to and read from the IsUpload column as an integer.
        /// </summary>
        private UploadType bUpload;

        public UploadType IsUpload
        {
            get
            {
                return bUpload;
            }
            set
            {
                bUpload = value;
            }
        }



        /// <summary>
        /// Database gateway used by every query. The read methods dereference it without a null
        /// check, so only instances built with a database can run them.
        /// </summary>
        private SQLiteDB m_DB;
        /// <summary>
        /// Passed to each WSLog.WriteLog call; it stays null for instances built without it.
        /// </summary>
        private EnviObj m_enviObj;

        /// <summary>
        /// Makes Dispose idempotent: the second and later calls skip the body.
        /// </summary>
        private bool isDisposed = false;

        /// <summary>
        /// Both arguments are optional. The read methods create row records with (null, null),
        /// which have no database and only carry values. ModifyTime starts as the default DateTime,
        /// which AddCardModifyAction later treats as unset because its year is below 1500.
        /// </summary>
        public CardModifyAction(SQLiteDB aDB = null, EnviObj enviObj = null)
        {
            if (aDB != null)
                m_DB = aDB;
            if (enviObj != null)
                m_enviObj = enviObj;
            ModifyTime = new DateTime();
        }

        /// <summary>
        /// Follows the usual dispose pattern, but no resource is released here, so disposing only
        /// marks the instance as disposed.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if(isDisposed == false)
            {
                if(disposing)
                {

                }

                isDisposed = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            // Tells the runtime that no finalizer run is needed for this instance.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Inserts one row for SyncCard using this instance's database. SyncCard itself changes,
        /// because its ModifyTime is replaced and converted to UTC before the insert. Returns the
        /// database result, an RTC_CARD_INVALID result for an empty ContactID, or
        /// RTC_DB_CONNECTION_ERROR when no database was given.
        /// </summary>
        public WSResult AddCardModifyAction(CardModifyAction SyncCard)
        {
            WSResult aret = new WSResult();
            try
            {
                if ( SyncCard.ContactID.Length <= 0)
                {
                    aret.Success = false;
                    aret.RetMsg = "Data is invalid.";
                    aret.RetCode = (int)RT_CODE.RTC_CARD_INVALID;
                    return aret;
                }
                // Any year under 1500 counts as unset, including year 1 of the default DateTime,
                // and is replaced with the current local time. For example, a card made by new
                // CardModifyAction() is stamped with now.
                if (SyncCard.ModifyTime.Year < 1500)
                {
                    SyncCard.ModifyTime = DateTime.Now;
                }
                // ToUniversalTime treats a Local or Unspecified time as local and shifts it to
                // UTC. The readers reverse this with ToLocalTime, so the stored text is UTC.
                SyncCard.ModifyTime = SyncCard.ModifyTime.ToUniversalTime();
                // ContactID is the only text value and goes through EscapeSqlValue. Action and
                // IsUpload are written as their enum integers, and the time as the fixed-width
                // text from GetDateTimeNow2Formte.
                string wstrSql = "Insert into CardModifyAction ( ContactID, ModifyTime, Action , IsUpload) Values ('" + EscapeSqlValue(SyncCard.ContactID) + "', '" + GetDateTimeNow2Formte(SyncCard.ModifyTime)
                    + "'," + ((int)SyncCard.Action).ToString() + "," + ((int)SyncCard.IsUpload).ToString() + "); ";
                if (m_DB != null)
                {
                    aret = m_DB.ExCuteComand(wstrSql);
                }
                else
                {
                    aret.Success = false;
                    aret.RetMsg = "DB isn't connected.";
                    aret.RetCode = (int)RT_CODE.RTC_DB_CONNECTION_ERROR;
                    return aret;
                }
            }
            catch (Exception e)
            {
                // Exceptions from the Length check on a null ContactID or from the database call
                // land here. The fresh result is then returned as it was built, with no result
                // code set for the failure.
                WSLog.WriteLog(m_enviObj, "DORVAVIA", LOG_LEVEL.LOG_WARNING, "AddCardModifyAction SQL : " + e.Message);
            }
            return aret;
        }

        /// <summary>
        /// Formats dt as yyyy-MM-dd HH:mm:ss.fff with the invariant culture, so digits and
        /// separators do not depend on the thread culture. The zero-padded, fixed-width text sorts
        /// in the same order as the times it holds. If formatting throws, the error is logged and
        /// an empty string is returned.
        /// </summary>
        public string GetDateTimeNow2Formte(DateTime dt)
        {
            string strDateTimeNow = "";
            try
            {
                strDateTimeNow = string.Format("{0}-{1}-{2} {3}", dt.ToString("yyyy", CultureInfo.InvariantCulture), dt.ToString("MM", CultureInfo.InvariantCulture), dt.ToString("dd", CultureInfo.InvariantCulture), dt.ToString("HH:mm:ss.fff", CultureInfo.InvariantCulture));
            }
            catch (Exception e)
            {
                WSLog.WriteLog(m_enviObj, "DORVAVIA", LOG_LEVEL.LOG_WARNING, "AddCardModifyAction SQL : " + e.Message);
            }
            return strDateTimeNow;
        }

        /// <summary>
        /// Doubles each single quote so a value fits inside a quoted SQL literal; for example, a'b
        /// becomes a''b. Null passes through as null, which string concatenation and string.Format
        /// render as empty text.
        /// </summary>
        private static string EscapeSqlValue(string value)
        {
            if (value == null)
                return null;
            return value.Replace("'", "''");
        }

        /// <summary>
        /// Removes change rows whose ContactID has no matching ContactID in the Contact table, so
        /// the change log keeps only existing contacts. Returns the command result, or
        /// RTC_DB_CONNECTION_ERROR when no database was given.
        /// </summary>
        public WSResult ComparisonSyncTable()
        {
            WSResult aret = new WSResult();
            string wstrSql = "";
            try {

                wstrSql = @"DELETE
                                    FROM CardModifyAction
                                    WHERE ContactID NOT IN
                                        (SELECT B.ContactID
                                         FROM Contact B)";

                if (m_DB != null)
                {
                    return m_DB.ExCuteComand(wstrSql);
                }
                aret.Success = false;
                aret.RetMsg = "DB isn't connected.";
                aret.RetCode = (int)RT_CODE.RTC_DB_CONNECTION_ERROR;
                return aret;
            }
            catch (Exception e)
            {
                WSLog.WriteLog(m_enviObj, "DORVAVIA", LOG_LEVEL.LOG_WARNING, "ComparisonSyncTable SQL : " + e.Message);
            }
            return aret;
        }

      
        /// <summary>
        /// Looks up rows for CardID through a bound parameter and copies their values into the
        /// caller's aCardModifyAction. If several rows match, each one overwrites the previous, so
        /// the last row read wins. If none match, the object is left as it was and Success is still
        /// true. A null aCardModifyAction reads the rows but fills nothing.
        /// </summary>
        public WSResult GetCardModifyAction(ref CardModifyAction aCardModifyAction, string CardID)
        {
            // The current culture is saved so it can be put back before returning, because
            // Convert.ToDateTime below parses with the thread culture.
            CultureInfo currCulInfo = Thread.CurrentThread.CurrentCulture;
            // A culture whose name contains ar is swapped for en-US while reading, so stored times
            // are parsed with en-US rules instead of that culture's.
            if (currCulInfo.ToString().Contains("ar"))
            {
                CultureInfo enCulInfo = new CultureInfo("en-us");
                Thread.CurrentThread.CurrentCulture = enCulInfo;
            }
            WSResult aret = new WSResult();
            if (m_DB.SqlConnect != null)
            {
                string wstrSql = "Select * From CardModifyAction where contactid = @ContactID";
                WSLog.WriteLog(m_enviObj, "DORVAVIA", LOG_LEVEL.LOG_VERBOSE, "GetAllCardModifyAction SQL : " + wstrSql);
                try
                {
                    using (SQLiteCommand aSQLCommand = new SQLiteCommand(wstrSql, m_DB.SqlConnect))
                    {
                        aSQLCommand.CommandType = CommandType.Text;
                        // A null CardID is bound as an empty string, which matches only rows whose
                        // ContactID is empty.
                        aSQLCommand.Parameters.AddWithValue("@ContactID", CardID ?? "");
                        using (SQLiteDataAdapter aSQLDataAdapter = new SQLiteDataAdapter(aSQLCommand))
                        {
                            DataSet ads = new DataSet();
                            if (ads != null)
                            {
                                aSQLDataAdapter.Fill(ads, "CardModifyAction");
                                foreach (DataRow dr in ads.Tables["CardModifyAction"].Rows)
                                {
                                    if (aCardModifyAction != null)
                                    {
                                        aCardModifyAction.ContactID = dr["ContactID"].ToString();
                                        // Empty text in Action or IsUpload, as a NULL column
                                        // gives, leaves the current property value in place
                                        // instead of failing in Convert.ToInt32.
                                        if (string.Empty != dr["Action"].ToString())
                                            aCardModifyAction.Action = (SyncAction)Convert.ToInt32(dr["Action"]);

                                        if (string.Empty != dr["IsUpload"].ToString())
                                        aCardModifyAction.IsUpload = (UploadType)Convert.ToInt32(dr["IsUpload"]);
                                        try
                                        {
                                            // A ModifyTime that cannot be parsed is logged inside
                                            // this inner try and skipped, so the other columns
                                            // still take effect.
                                            if (!string.IsNullOrEmpty(dr["ModifyTime"].ToString()))
                                            {
                                                aCardModifyAction.ModifyTime = Convert.ToDateTime(dr["ModifyTime"].ToString());
                                                // Convert.ToDateTime yields an Unspecified kind,
                                                // which ToLocalTime treats as UTC. This undoes the
                                                // UTC conversion done when the row was written.
                                                aCardModifyAction.ModifyTime = aCardModifyAction.ModifyTime.ToLocalTime();
                                            }
                                                
                                        }
                                        catch (Exception e)
                                        {
                                            WSLog.WriteLog(m_enviObj, "DORVAVIA.CardModifyAction", LOG_LEVEL.LOG_VERBOSE, "GetAllCardModifyAction DateTime:" + e.Message);
                                        }
                                    }
                                }
                                // The DataSet is cleared and disposed once its rows have been
                                // copied into the records.
                                ads.Clear();
                                ads.Dispose();
                            }
                        }
                    }
                    // Success is set only after every row has been copied. Per-row date errors do
                    // not change it.
                    aret.Success = true;
                }
                catch (SQLiteException e)
                {
                    aret.Success = false;
                    aret.RetMsg = e.Message;
                    // A NotADb error maps to RTC_NOT_A_DB_OR_PWD_ERROE, and every other SQLite
                    // error to code 17.
                    if (e.ErrorCode == (int)SQLiteErrorCode.NotADb)
                        aret.RetCode = (int)RT_CODE.RTC_NOT_A_DB_OR_PWD_ERROE;
                    else
                        aret.RetCode = 17;
                    WSLog.WriteLog(m_enviObj, "DORVAVIA.CardModifyAction", LOG_LEVEL.LOG_VERBOSE, "GetAllCardModifyAction:" + aret.RetMsg);
                }
                // Reference comparison: the culture is put back only if it was swapped above.
                if (!(Thread.CurrentThread.CurrentCulture == currCulInfo))
                    Thread.CurrentThread.CurrentCulture = currCulInfo;
                return aret;
            }
            else
            {
                // SqlConnect is null, so RTC_DB_CONNECTION_ERROR is reported without querying, and
                // the culture is still restored.
                aret.Success = false;
                aret.RetMsg = "DB isn't connected";
                aret.RetCode = (int)RT_CODE.RTC_DB_CONNECTION_ERROR;
                if (!(Thread.CurrentThread.CurrentCulture == currCulInfo))
                    Thread.CurrentThread.CurrentCulture = currCulInfo;
                return aret;
            }
        }

        /// <summary>
        /// Reads every row in the table, ordered by ModifyTime, into a new list of row records
        /// inside a transaction begun on m_DB. The transaction is ended after a successful read and
        /// rolled back on a SQLiteException. The list is replaced first, so the caller gets an
        /// empty list when no rows exist or the database is not connected.
        /// </summary>
        public WSResult GetAllCardModifyActionForFirstSync(ref List<CardModifyAction> vCardModifyAction, DateTime LastsyncTime)
        {
            CultureInfo currCulInfo = Thread.CurrentThread.CurrentCulture;
            if (currCulInfo.ToString().Contains("ar"))
            {
                CultureInfo enCulInfo = new CultureInfo("en-us");
                Thread.CurrentThread.CurrentCulture = enCulInfo;
            }
            vCardModifyAction = new List<CardModifyAction>();
            WSResult aret = new WSResult();
            if (m_DB.SqlConnect != null)
            {
                SQLiteTransaction aTransaction = null;
                m_DB.BeginTransaction(ref aTransaction);
                // Ordering on this column follows time order because the writes in this class
                // store ModifyTime in the zero-padded yyyy-MM-dd HH:mm:ss.fff form.
                string wstrSql = "Select * From CardModifyAction order by  modifytime;";
                WSLog.WriteLog(m_enviObj, "DORVAVIA", LOG_LEVEL.LOG_VERBOSE, "GetAllCardModifyAction SQL : " + wstrSql);
                try
                {
                    using (SQLiteCommand aSQLCommand = new SQLiteCommand(wstrSql, m_DB.SqlConnect))
                    {
                        aSQLCommand.CommandType = CommandType.Text;
                        using (SQLiteDataAdapter aSQLDataAdapter = new SQLiteDataAdapter(aSQLCommand))
                        {
                            DataSet ads = new DataSet();
                            if (ads != null)
                            {
                                aSQLDataAdapter.Fill(ads, "CardModifyAction");
                                foreach (DataRow dr in ads.Tables["CardModifyAction"].Rows)
                                {
                                    // Each row gets its own record built without a database or log
                                    // object. A record whose ModifyTime fails to parse is still
                                    // added and keeps the default DateTime.
                                    CardModifyAction aCardModifyAction = new CardModifyAction(null, null);
                                    if (aCardModifyAction != null)
                                    {
                                        aCardModifyAction.ContactID = dr["ContactID"].ToString();
                                        if (string.Empty != dr["Action"].ToString())
                                            aCardModifyAction.Action = (SyncAction)Convert.ToInt32(dr["Action"]);

                                        if (string.Empty != dr["IsUpload"].ToString())
                                            aCardModifyAction.IsUpload = (UploadType)Convert.ToInt32(dr["IsUpload"]);
                                        try
                                        {
                                            if (!string.IsNullOrEmpty(dr["ModifyTime"].ToString()))
                                            {
                                                aCardModifyAction.ModifyTime = Convert.ToDateTime(dr["ModifyTime"].ToString());
                                                aCardModifyAction.ModifyTime = aCardModifyAction.ModifyTime.ToLocalTime();
                                            }

                                        }
                                        catch (Exception e)
                                        {
                                            WSLog.WriteLog(m_enviObj, "DORVAVIA.CardModifyAction", LOG_LEVEL.LOG_VERBOSE, "GetAllCardModifyAction DateTime:" + e.Message);
                                        }
                                        vCardModifyAction.Add(aCardModifyAction);
                                    }
                                }
                                ads.Clear();
                                ads.Dispose();
                            }
                        }
                    }
                    aret.Success = true;
                    // Ends the transaction only after all rows are in the list; the catch below
                    // rolls it back instead.
                    m_DB.EndTransaction(ref aTransaction);
                }
                catch (SQLiteException e)
                {
                    aret.Success = false;
                    m_DB.Rollback(ref aTransaction);
                    aret.RetMsg = e.Message;
                    if (e.ErrorCode == (int)SQLiteErrorCode.NotADb)
                        aret.RetCode = (int)RT_CODE.RTC_NOT_A_DB_OR_PWD_ERROE;
                    else
                        aret.RetCode = 17;
                    WSLog.WriteLog(m_enviObj, "DORVAVIA.CardModifyAction", LOG_LEVEL.LOG_VERBOSE, "GetAllCardModifyAction:" + aret.RetMsg);
                }
                if (!(Thread.CurrentThread.CurrentCulture == currCulInfo))
                    Thread.CurrentThread.CurrentCulture = currCulInfo;
                return aret;
            }
            else
            {
                aret.Success = false;
                aret.RetMsg = "DB isn't connected";
                aret.RetCode = (int)RT_CODE.RTC_DB_CONNECTION_ERROR;
                if (!(Thread.CurrentThread.CurrentCulture == currCulInfo))
                    Thread.CurrentThread.CurrentCulture = currCulInfo;
                return aret;
            }
        }

        /// <summary>
        /// Reads rows ordered by ModifyTime into a new list under a transaction, in the same way as
        /// GetAllCardModifyActionForFirstSync. With bFirstSync true it takes every row; otherwise
        /// it takes only rows whose Action is non-zero.
        /// </summary>
        public WSResult GetAllCardModifyAction(ref List<CardModifyAction> vCardModifyAction, DateTime LastsyncTime, bool bFirstSync = false)
        {
            CultureInfo currCulInfo = Thread.CurrentThread.CurrentCulture;
            if (currCulInfo.ToString().Contains("ar"))
            {
                CultureInfo enCulInfo = new CultureInfo("en-us");
                Thread.CurrentThread.CurrentCulture = enCulInfo;
            }
            vCardModifyAction = new List<CardModifyAction>();
            WSResult aret = new WSResult();
            if (m_DB.SqlConnect != null)
            {
                SQLiteTransaction aTransaction = null;
                m_DB.BeginTransaction(ref aTransaction);
                string wstrSql = "";

                if (bFirstSync)
                    wstrSql = "Select * From CardModifyAction order by modifytime;";
                else
                    wstrSql = "Select * From CardModifyAction where Action <> 0 order by  modifytime;";
                WSLog.WriteLog(m_enviObj, "DORVAVIA", LOG_LEVEL.LOG_VERBOSE, "GetAllCardModifyAction SQL : " + wstrSql);
                try
                {
                    using (SQLiteCommand aSQLCommand = new SQLiteCommand(wstrSql, m_DB.SqlConnect))
                    {
                        aSQLCommand.CommandType = CommandType.Text;
                        using (SQLiteDataAdapter aSQLDataAdapter = new SQLiteDataAdapter(aSQLCommand))
                        {
                            DataSet ads = new DataSet();
                            if (ads != null)
                            {
                                aSQLDataAdapter.Fill(ads, "CardModifyAction");
                                foreach (DataRow dr in ads.Tables["CardModifyAction"].Rows)
                                {
                                    CardModifyAction aCardModifyAction = new CardModifyAction(null, null);
                                    if (aCardModifyAction != null)
                                    {
                                        aCardModifyAction.ContactID = dr["ContactID"].ToString();
                                        // Action and IsUpload are converted here without the empty
                                        // check that the other readers use, so rows read by this
                                        // method need values in both columns.
                                        aCardModifyAction.Action = (SyncAction)Convert.ToInt32(dr["Action"]);
                                        aCardModifyAction.IsUpload = (UploadType)Convert.ToInt32(dr["IsUpload"]);
                                        try
                                        {
                                            if (!string.IsNullOrEmpty(dr["ModifyTime"].ToString()))
                                            {
                                                aCardModifyAction.ModifyTime = Convert.ToDateTime(dr["ModifyTime"].ToString());
                                                aCardModifyAction.ModifyTime = aCardModifyAction.ModifyTime.ToLocalTime();
                                            }
                                               
                                        }
                                        catch (Exception e)
                                        {
                                            WSLog.WriteLog(m_enviObj, "DORVAVIA.CardModifyAction", LOG_LEVEL.LOG_VERBOSE, "GetAllCardModifyAction DateTime:" + e.Message);
                                        }
                                        vCardModifyAction.Add(aCardModifyAction);
                                    }
                                }
                                ads.Clear();
                                ads.Dispose();
                            }
                        }
                    }
                    aret.Success = true;
                    // Commits only after every row has been copied; a SQLiteException goes to the
                    // rollback below instead.
                    m_DB.EndTransaction(ref aTransaction);
                }
                catch (SQLiteException e)
                {
                    aret.Success = false;
                    m_DB.Rollback(ref aTransaction);
                    aret.RetMsg = e.Message;
                    if (e.ErrorCode == (int)SQLiteErrorCode.NotADb)
                        aret.RetCode = (int)RT_CODE.RTC_NOT_A_DB_OR_PWD_ERROE;
                    else
                        aret.RetCode = 17;
                    WSLog.WriteLog(m_enviObj, "DORVAVIA.CardModifyAction", LOG_LEVEL.LOG_VERBOSE, "GetAllCardModifyAction:" + aret.RetMsg);
                }
                if (!(Thread.CurrentThread.CurrentCulture == currCulInfo))
                    Thread.CurrentThread.CurrentCulture = currCulInfo;
                return aret;
            }
            else
            {
                aret.Success = false;
                aret.RetMsg = "DB isn't connected";
                aret.RetCode = (int)RT_CODE.RTC_DB_CONNECTION_ERROR;
                if (!(Thread.CurrentThread.CurrentCulture == currCulInfo))
                    Thread.CurrentThread.CurrentCulture = currCulInfo;
                return aret;
            }
        }

        /// <summary>
        /// Reads every row whose Action is non-zero into a new list, in the order SQLite returns
        /// them and without a transaction. Row handling matches the other readers.
        /// </summary>
        public WSResult GetAllCardModifyActionforDateTime(ref List<CardModifyAction> vCardModifyAction)
        {
            CultureInfo currCulInfo = Thread.CurrentThread.CurrentCulture;
            if (currCulInfo.ToString().Contains("ar"))
            {
                CultureInfo enCulInfo = new CultureInfo("en-us");
                Thread.CurrentThread.CurrentCulture = enCulInfo;
            }
            vCardModifyAction = new List<CardModifyAction>();
            WSResult aret = new WSResult();
            if (m_DB.SqlConnect != null)
            {
                string wstrSql = "Select * From CardModifyAction where Action <> 0";
                try
                {
                    using (SQLiteCommand aSQLCommand = new SQLiteCommand(wstrSql, m_DB.SqlConnect))
                    {
                        aSQLCommand.CommandType = CommandType.Text;
                        using (SQLiteDataAdapter aSQLDataAdapter = new SQLiteDataAdapter(aSQLCommand))
                        {
                            DataSet ads = new DataSet();
                            if (ads != null)
                            {
                                aSQLDataAdapter.Fill(ads, "CardModifyAction");
                                foreach (DataRow dr in ads.Tables["CardModifyAction"].Rows)
                                {
                                    CardModifyAction aCardModifyAction = new CardModifyAction(null, null);
                                    if (aCardModifyAction != null)
                                    {
                                        aCardModifyAction.ContactID = dr["ContactID"].ToString();
                                        if (string.Empty != dr["Action"].ToString())
                                        aCardModifyAction.Action = (SyncAction)Convert.ToInt32(dr["Action"]);

                                        if (string.Empty != dr["IsUpload"].ToString())
                                            aCardModifyAction.IsUpload = (UploadType)Convert.ToInt32(dr["IsUpload"]);
                                        try
                                        {
                                            if (!string.IsNullOrEmpty(dr["ModifyTime"].ToString()))
                                            {
                                                aCardModifyAction.ModifyTime = Convert.ToDateTime(dr["ModifyTime"].ToString());
                                                aCardModifyAction.ModifyTime = aCardModifyAction.ModifyTime.ToLocalTime();
                                            }
                                                
                                        }
                                        catch (Exception e)
                                        {
                                            WSLog.WriteLog(m_enviObj, "DORVAVIA.CardModifyAction", LOG_LEVEL.LOG_VERBOSE, "GetAllCardModifyAction DateTime:" + e.Message);
                                        }
                                        vCardModifyAction.Add(aCardModifyAction);
                                    }
                                }
                                ads.Clear();
                                ads.Dispose();
                            }
                        }
                    }
                    aret.Success = true;
                }
                catch (SQLiteException e)
                {
                    aret.Success = false;
                    aret.RetMsg = e.Message;
                    if (e.ErrorCode == (int)SQLiteErrorCode.NotADb)
                        aret.RetCode = (int)RT_CODE.RTC_NOT_A_DB_OR_PWD_ERROE;
                    else
                        aret.RetCode = 17;
                    WSLog.WriteLog(m_enviObj, "DORVAVIA.CardModifyAction", LOG_LEVEL.LOG_VERBOSE, "GetAllCardModifyAction:" + aret.RetMsg);
                }
                if (!(Thread.CurrentThread.CurrentCulture == currCulInfo))
                    Thread.CurrentThread.CurrentCulture = currCulInfo;
                return aret;
            }
            else
            {
                aret.Success = false;
                aret.RetMsg = "DB isn't connected";
                aret.RetCode = (int)RT_CODE.RTC_DB_CONNECTION_ERROR;
                if (!(Thread.CurrentThread.CurrentCulture == currCulInfo))
                    Thread.CurrentThread.CurrentCulture = currCulInfo;
                return aret;
            }
        }

        /// <summary>
        /// Builds a WHERE fragment that matches any of the given IDs, each escaped and quoted. For
        /// ["x", "y"] the loop makes 'x','y', with a trailing comma, Substring drops that comma,
        /// and the result is ContactID in ('x','y'). An empty list returns an empty string, and a
        /// null list throws.
        /// </summary>
        public string GetDuplicateCardQuery(List<string> vCardId)
        {
            if(vCardId.Count > 0)
            {
                string wstrCardId = "";
                foreach(string strCardId in vCardId)
                {
                    wstrCardId += string.Format("'{0}'", EscapeSqlValue(strCardId));
                    wstrCardId += ",";
                }
                // The list is non-empty here, so there is always a trailing comma to remove.
                wstrCardId = wstrCardId.Substring(0, wstrCardId.Length - 1);
                return string.Format("ContactID in ({0})", wstrCardId);
            }
            return "";
        }

        /// <summary>
        /// Reads the rows for the IDs in vCard into a new list, using the fragment from
        /// GetDuplicateCardQuery as the whole WHERE clause, with no transaction and no ordering.
        /// The out list is assigned before anything else, so callers always receive a list.
        /// </summary>
        public WSResult GetAllCardforUploadStatus(List<string> vCard, out List<CardModifyAction> vCardModifyAction)
        {
            CultureInfo currCulInfo = Thread.CurrentThread.CurrentCulture;
            if (currCulInfo.ToString().Contains("ar"))
            {
                CultureInfo enCulInfo = new CultureInfo("en-us");
                Thread.CurrentThread.CurrentCulture = enCulInfo;
            }
            vCardModifyAction = new List<CardModifyAction>();
            WSResult aret = new WSResult();
            if (m_DB.SqlConnect != null)
            {
                string wstrSql = "Select * From CardModifyAction where "  + GetDuplicateCardQuery(vCard);
                try
                {
                    using (SQLiteCommand aSQLCommand = new SQLiteCommand(wstrSql, m_DB.SqlConnect))
                    {
                        aSQLCommand.CommandType = CommandType.Text;
                        using (SQLiteDataAdapter aSQLDataAdapter = new SQLiteDataAdapter(aSQLCommand))
                        {
                            DataSet ads = new DataSet();
                            if (ads != null)
                            {
                                aSQLDataAdapter.Fill(ads, "CardModifyAction");
                                foreach (DataRow dr in ads.Tables["CardModifyAction"].Rows)
                                {
                                    CardModifyAction aCardModifyAction = new CardModifyAction(null, null);
                                    if (aCardModifyAction != null)
                                    {
                                        aCardModifyAction.ContactID = dr["ContactID"].ToString();
                                        if (string.Empty != dr["Action"].ToString())
                                            aCardModifyAction.Action = (SyncAction)Convert.ToInt32(dr["Action"]);

                                        if (string.Empty != dr["IsUpload"].ToString())
                                            aCardModifyAction.IsUpload = (UploadType)Convert.ToInt32(dr["IsUpload"]);
                                        try
                                        {
                                            if (!string.IsNullOrEmpty(dr["ModifyTime"].ToString()))
                                            {
                                                aCardModifyAction.ModifyTime = Convert.ToDateTime(dr["ModifyTime"].ToString());
                                                aCardModifyAction.ModifyTime = aCardModifyAction.ModifyTime.ToLocalTime();
                                            }
                                                
                                        }
                                        catch (Exception e)
                                        {
                                            WSLog.WriteLog(m_enviObj, "DORVAVIA.CardModifyAction", LOG_LEVEL.LOG_VERBOSE, "GetAllCardModifyAction DateTime:" + e.Message);
                                        }
                                        vCardModifyAction.Add(aCardModifyAction);
                                    }
                                }
                                ads.Clear();
                                ads.Dispose();
                            }
                        }
                    }
                    aret.Success = true;
                }
                catch (SQLiteException e)
                {
                    aret.Success = false;
                    aret.RetMsg = e.Message;
                    if (e.ErrorCode == (int)SQLiteErrorCode.NotADb)
                        aret.RetCode = (int)RT_CODE.RTC_NOT_A_DB_OR_PWD_ERROE;
                    else
                        aret.RetCode = 17;
                    WSLog.WriteLog(m_enviObj, "DORVAVIA.CardModifyAction", LOG_LEVEL.LOG_VERBOSE, "GetAllCardModifyAction:" + aret.RetMsg);
                }
                if (!(Thread.CurrentThread.CurrentCulture == currCulInfo))
                    Thread.CurrentThread.CurrentCulture = currCulInfo;
                return aret;
            }
            else
            {
                aret.Success = false;
                aret.RetMsg = "DB isn't connected";
                aret.RetCode = (int)RT_CODE.RTC_DB_CONNECTION_ERROR;
                if (!(Thread.CurrentThread.CurrentCulture == currCulInfo))
                    Thread.CurrentThread.CurrentCulture = currCulInfo;
                return aret;
            }
        }

        /// <summary>
        /// Updates Action, ModifyTime and IsUpload on every row for szContactID. A MdyTime whose
        /// date is 0001-01-01, as the default has, is replaced with UtcNow; any other value is
        /// formatted as given. m_DB is used without a null check here, and any resulting exception
        /// is caught and logged.
        /// </summary>
        public WSResult SetCardModifyAction(string szContactID, SyncAction szAction, UploadType szIsUpload,DateTime MdyTime = new DateTime())
        {
            WSResult aret = new WSResult();
            try
            {
                if (szContactID.Length <= 0)
                {
                    aret.Success = false;
                    aret.RetMsg = "Data is invalid.";
                    aret.RetCode = (int)RT_CODE.RTC_CARD_INVALID;
                    return aret;
                }

                // The date is rendered with the invariant culture, so the comparison with
                // 0001-01-01 does not depend on the thread's calendar or digits.
                string timeReturn = string.Format("{0}-{1}-{2}", MdyTime.Date.ToString("yyyy", CultureInfo.InvariantCulture), MdyTime.Date.ToString("MM", CultureInfo.InvariantCulture), MdyTime.Date.ToString("dd", CultureInfo.InvariantCulture));
                if (timeReturn == "0001-01-01")
                    MdyTime = DateTime.UtcNow;
                string wstrSql = string.Format("Update CardModifyAction Set Action = {0} , ModifyTime = '{1}', IsUpload = {2} where ContactID ='{3}';", (int)szAction, GetDateTimeNow2Formte(MdyTime), (int)szIsUpload, EscapeSqlValue(szContactID));
                aret = m_DB.ExCuteComand(wstrSql);
            }
            catch (Exception) {
                WSLog.WriteLog(m_enviObj, "DORVAVIA.CardModifyAction", LOG_LEVEL.LOG_WARNING, "SetCardModifyAction:" + aret.RetMsg);
            }
            return aret;
        }

        /// <summary>
        /// Sets Action and resets IsUpload to UNUPLOADED for szContactID, leaving ModifyTime
        /// untouched. When no database was given, the fresh result is returned without running
        /// anything.
        /// </summary>
        public WSResult SetCardModifyActionNoTime(string szContactID, SyncAction szAction)
        {
            WSResult aret = new WSResult();
            try
            {
                if (szContactID.Length <= 0)
                {
                    aret.Success = false;
                    aret.RetMsg = "Data is invalid.";
                    aret.RetCode = (int)RT_CODE.RTC_CARD_INVALID;
                    return aret;
                }
                // The placeholders run out of order: {1} is the escaped contact ID and {2} is the
                // upload value.
                string wstrSql = string.Format("Update CardModifyAction Set Action = {0} , IsUpload = {2} where ContactID ='{1}'", (int)szAction, EscapeSqlValue(szContactID), (int)UploadType.UNUPLOADED);
                if (m_DB != null)
                    aret = m_DB.ExCuteComand(wstrSql);
            }
            catch (Exception) {
                WSLog.WriteLog(m_enviObj, "DORVAVIA.CardModifyAction", LOG_LEVEL.LOG_WARNING, "SetCardModifyActionNoTime:" + aret.RetMsg);
            }
            return aret;
        }

        /// <summary>
        /// Overload that updates only ModifyTime for szContactID. It replaces a default date with
        /// UtcNow, as the other SetCardModifyAction does.
        /// </summary>
        public WSResult SetCardModifyAction(string szContactID, DateTime MdyTime = new DateTime())
        {
            WSResult aret = new WSResult();
            try
            {
                if (szContactID.Length <= 0)
                {
                    aret.Success = false;
                    aret.RetMsg = "Data is invalid.";
                    aret.RetCode = (int)RT_CODE.RTC_CARD_INVALID;
                    return aret;
                }
                string timeReturn = string.Format("{0}-{1}-{2}", MdyTime.Date.ToString("yyyy", CultureInfo.InvariantCulture), MdyTime.Date.ToString("MM", CultureInfo.InvariantCulture), MdyTime.Date.ToString("dd", CultureInfo.InvariantCulture));
                if (timeReturn == "0001-01-01")
                    MdyTime = DateTime.UtcNow;
                string wstrSql = string.Format("Update CardModifyAction Set  ModifyTime = '{0}' where ContactID ='{1}';", GetDateTimeNow2Formte(MdyTime), EscapeSqlValue(szContactID));
                if (m_DB != null)
                    aret = m_DB.ExCuteComand(wstrSql);
            }
            catch (Exception) {
                WSLog.WriteLog(m_enviObj, "DORVAVIA.CardModifyAction", LOG_LEVEL.LOG_WARNING, "SetCardModifyAction:" + aret.RetMsg);
            }
            return aret;
        }

        /// <summary>
        /// Sets Action to 4, IsUpload to 2 and ModifyTime on every row whose ContactID is in
        /// vContactID, so one call covers many cards. The same default-date replacement with UtcNow
        /// applies.
        /// </summary>
        public WSResult SetCardModifyActionforDeleteCardID(string vContactID, DateTime MdyTime = new DateTime())
        {
            WSResult aret = new WSResult();
            try
            {
                if (vContactID.Length <= 0)
                {
                    aret.Success = false;
                    aret.RetMsg = "Data is invalid.";
                    aret.RetCode = (int)RT_CODE.RTC_CARD_INVALID;
                    return aret;
                }
                string timeReturn = string.Format("{0}-{1}-{2}", MdyTime.Date.ToString("yyyy", CultureInfo.InvariantCulture), MdyTime.Date.ToString("MM", CultureInfo.InvariantCulture), MdyTime.Date.ToString("dd", CultureInfo.InvariantCulture));
                if (timeReturn == "0001-01-01")
                    MdyTime = DateTime.UtcNow;
                // vContactID is inserted into the IN list as given, so the caller passes IDs that
                // are already quoted and comma-separated, such as 'a','b'.
                string wstrSql = string.Format("Update CardModifyAction Set    Action = 4 , IsUpload = 2 ,ModifyTime = '{0}' where ContactID in ({1});", GetDateTimeNow2Formte(MdyTime), vContactID);
                if (m_DB != null)
                    aret = m_DB.ExCuteComand(wstrSql);
            }
            catch (Exception) {
                WSLog.WriteLog(m_enviObj, "DORVAVIA.CardModifyAction", LOG_LEVEL.LOG_VERBOSE, "SetCardModifyActionforDeleteCardID:" + aret.RetMsg);
            }
            return aret;
        }

        /// <summary>
        /// Deletes the rows for CardAction.ContactID: all of them when bdirect is true, otherwise
        /// only those whose IsUpload is 2. Returns RTC_DB_CONNECTION_ERROR when no database was
        /// given.
        /// </summary>
        public WSResult DeleteCardModifyAction(CardModifyAction CardAction, bool bdirect = false, SQLiteTransaction aTransaction = null)
        {
            WSResult aret = new WSResult();
            try
            {
                string startLog = "";
                if (bdirect)
                    startLog = "Delete From CardModifyAction Where ContactID = '" + EscapeSqlValue(CardAction.ContactID) + "'";
                else
                    startLog = "Delete From CardModifyAction Where ContactID = '" + EscapeSqlValue(CardAction.ContactID) + "' and Isupload = 2;";
                if (m_DB != null)
                {
                    if (m_DB != null)
                        aret = m_DB.ExCuteComand(startLog);
                }
                else
                {
                    aret.Success = false;
                    aret.RetMsg = "DB isn't connected.";
                    aret.RetCode = (int)RT_CODE.RTC_DB_CONNECTION_ERROR;
                    return aret;
                }
            }
            catch (Exception) {
                WSLog.WriteLog(m_enviObj, "DORVAVIA.CardModifyAction", LOG_LEVEL.LOG_VERBOSE, "DeleteCardModifyAction:" + aret.RetMsg);
            }
            return aret;
        }

        /// <summary>
        /// Chooses between deleting all rows and only the IsUpload 2 rows, as
        /// DeleteCardModifyAction does, but for a list of IDs given as ready-quoted,
        /// comma-separated text such as 'a','b', and runs inside a transaction.
        /// </summary>
        public WSResult DeleteCardModifyActionforList(string vCardId, bool bdirect = false)
        {
            WSResult aret = new WSResult();
            try
            {
                SQLiteTransaction aTransaction = null;
                string startLog = "";
                if (bdirect)
                    startLog = string.Format("Delete From CardModifyAction Where ContactID in ({0})", vCardId);
                else
                    startLog = string.Format("Delete From CardModifyAction Where ContactID in ({0}) and Isupload = 2;", vCardId);
                if (m_DB != null)
                {
                    m_DB.BeginTransaction(ref aTransaction);
                    if (m_DB != null)
                        aret = m_DB.ExCuteComand(startLog);
                    // Commits only when the delete reported success; otherwise it rolls back so
                    // the table is left as it was.
                    if (aret.Success)
                        m_DB.EndTransaction(ref aTransaction);
                    else
                        m_DB.Rollback(ref aTransaction);
                }
                else
                {
                    aret.Success = false;
                    aret.RetMsg = "DB isn't connected.";
                    aret.RetCode = (int)RT_CODE.RTC_DB_CONNECTION_ERROR;
                    return aret;
                }
            }
            catch (Exception) {
                WSLog.WriteLog(m_enviObj, "DORVAVIA.CardModifyAction", LOG_LEVEL.LOG_VERBOSE, "DeleteCardModifyActionforList:" + aret.RetMsg);
            }
            return aret;
        }

        /// <summary>
        /// Empties the whole table inside a transaction, committing on success and rolling back
        /// when the delete reports failure.
        /// </summary>
        public WSResult DeleteAllCardModifyAction()
        {
            WSResult aret = new WSResult();
            try
            {
                SQLiteTransaction aTransaction = null;
                string startLog = "Delete From CardModifyAction;";
                if (m_DB != null)
                {
                    m_DB.BeginTransaction(ref aTransaction);
                    aret = m_DB.ExCuteComand(startLog);
                    if (aret.Success)
                        m_DB.EndTransaction(ref aTransaction);
                    else
                        m_DB.Rollback(ref aTransaction);
                }
                else
                {
                    aret.Success = false;
                    aret.RetMsg = "DB isn't connected.";
                    aret.RetCode = (int)RT_CODE.RTC_DB_CONNECTION_ERROR;
                    return aret;
                }
            }
            catch (Exception) {
                WSLog.WriteLog(m_enviObj, "DORVAVIA.CardModifyAction", LOG_LEVEL.LOG_VERBOSE, "DeleteAllCardModifyAction:" + aret.RetMsg);
            }
            return aret;
        }
    }
}
