/*
 * Wraps the CategoryModifyAction SQLite table, whose rows pair a CategoryID with a SyncAction
 * value and a modify time. An instance built with an SQLiteDB reads rows into new, database-less
 * instances and updates the Action of one category. It also deletes rows inside a transaction and
 * checks whether a category has a row. Reads switch the thread culture to en-US for cultures whose
 * name contains "ar" so that stored times parse, and put the original culture back on their return
 * paths.
 */
using WSBUtility;
using WSBKernel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Data.SQLite;
using System.Data.SqlTypes;
using DORVAVIA;

namespace DORVAVIA
{
    /// <summary>
    /// Row object for the CategoryModifyAction table and, when built with an SQLiteDB, the gateway
    /// to that table.
    /// </summary>
    public class CategoryModifyAction : IDisposable
    {
        private String m_CategoryID;
        public String CategoryID
        {
            set { m_CategoryID = value; }
            get { return m_CategoryID; }
        }
        private String m_CategoryName;
        public String CategoryName
        {
            set { m_CategoryName = value; }
            get { return m_CategoryName; }
        }
        private SyncAction m_Action;
        public SyncAction Action
        {
            set { m_Action = value; }
            get { return m_Action; }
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
        /// CategoryName starts as an empty string rather than null, and ModifyTime starts as the
        /// default DateTime (year 1).
        /// </summary>
        public CategoryModifyAction(SQLiteDB aDB = null, EnviObj enviObj = null)
        {
            if (aDB != null) m_DB = aDB;
            if (enviObj != null) m_enviObj = enviObj;
            ModifyTime = new DateTime();
            m_CategoryName = "";
        }
        /// <summary>
        /// Only sets the flag; the SQLiteDB passed in is not disposed here.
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
        /// Doubles single quotes so the value fits inside a '...' SQL literal; null stays null.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
        /// <summary>
        /// Unlike the copies in CardShareAccount, these ToString calls use the current thread
        /// culture, so the year and digits follow that culture's calendar. Formatting errors are
        /// logged, and an empty string is returned.
        /// </summary>
        public string GetDateTimeNow2Formte(DateTime dt)
        {
            String rs = "";
            try
            {
                rs = string.Format("{0}-{1}-{2} {3}",
                          dt.ToString("yyyy"),
                          dt.ToString("MM"),
                          dt.ToString("dd"),
                          dt.ToString("HH:mm:ss.fff"));
            }
            catch (Exception err)
            {
                WSLog.WriteLog(m_enviObj, "DORVAVIA", LOG_LEVEL.Warning, "GetDateTimeNow2Formte SQL : " + err.Message);
            }
            return rs;
        }
        public WSResult AddCategoryModifyAction(CategoryModifyAction CategoryAction)
        {
            WSResult ret = new WSResult();
            ret.Success = true;
            return ret;
        }
        public WSResult GetAllCategoryModifyActionByAction(out List<CategoryModifyAction> vCategoryModifyAction, int szAction)
        {
            var aCulture = System.Threading.Thread.CurrentThread.CurrentCulture;
            if (aCulture.ToString().Contains("ar"))
            {
                var targetCulture = new System.Globalization.CultureInfo("en-us");
                System.Threading.Thread.CurrentThread.CurrentCulture = targetCulture;
            }
            vCategoryModifyAction = new List<CategoryModifyAction>();
            WSResult rs = new WSResult();
            rs.Success = true;
            System.Threading.Thread.CurrentThread.CurrentCulture = aCulture;
            return rs;
        }
        /// <summary>
        /// Reads the table into a new list, one object per row, skipping rows whose Action is 1.
        /// </summary>
        public WSResult GetAllCategoryModifyAction(out List<CategoryModifyAction> vCategoryModifyAction)
        {
            var aCulture = System.Threading.Thread.CurrentThread.CurrentCulture;
            if (aCulture.ToString().Contains("ar"))
            {
                var targetCulture = new System.Globalization.CultureInfo("en-us");
                System.Threading.Thread.CurrentThread.CurrentCulture = targetCulture;
            }
            vCategoryModifyAction = new List<CategoryModifyAction>();
            WSResult rs = new WSResult();
            if (m_DB.SqlConnect != null)
            {
                // Formatting in "1" gives the filter Action <> 1.
                String sql = string.Format("Select * From CategoryModifyAction Where Action <> {0};", "1");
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
                                SQLDA.Fill(dataSet_Temp, "CategoryModifyAction");
                                foreach (System.Data.DataRow row in dataSet_Temp.Tables["CategoryModifyAction"].Rows)
                                {
                                    CategoryModifyAction aCateAction = new CategoryModifyAction();
                                    if (aCateAction != null)
                                    {
                                        aCateAction.CategoryID = row["CategoryID"].ToString();
                                        // The Action column is converted to an integer and cast to
                                        // SyncAction; the cast accepts any integer, whether or not
                                        // it names a member.
                                        if (!((object)string.Empty == row["Action"]))
                                            aCateAction.Action = (SyncAction)System.Convert.ToInt32(row["Action"]);
                                        try
                                        {
                                            // The parsed time is kept as parsed, with no
                                            // conversion to local time. A parse error is logged,
                                            // and the row is still added with the default time.
                                            if (!string.IsNullOrEmpty(row["ModifyTime"].ToString()))
                                            {
                                                aCateAction.ModifyTime = Convert.ToDateTime(row["ModifyTime"].ToString());
                                                aCateAction.ModifyTime = aCateAction.ModifyTime;
                                            }
                                        }
                                        catch (Exception err)
                                        {
                                            WSLog.WriteLog(m_enviObj, "DORVAVIA.CategoryModifyAction", LOG_LEVEL.Error, "GetAllCategoryModifyAction DateTime:" + err.Message);
                                        }
                                        vCategoryModifyAction.Add(aCateAction);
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
                    // A not-a-database error maps to FileIsImcompleted, and any other SQLite error
                    // maps to code 17; the message is logged.
                    rs.RetMsg = err.Message;
                    if (err.ErrorCode == (int)SQLiteErrorCode.NotADb)
                        rs.RetCode = (int)ErrorCodes.FileIsImcompleted;
                    else rs.RetCode = 17;
                    WSLog.WriteLog(m_enviObj, "DORVAVIA.CategoryModifyAction", LOG_LEVEL.Error, "GetAllCategoryModifyAction:" + rs.RetMsg);
                }
                // Restores the culture saved on entry if it was switched.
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
        public WSResult SetCategoryModifyAction(string szCategoryID, SyncAction szAction,DateTime MdyTime = new DateTime())
        {
            WSResult rs = new WSResult();

            rs.Success = true;
            return rs;
        }
        /// <summary>
        /// Sets the numeric value of szAction on the rows of this category. Any exception,
        /// including the one from a null szCategoryID or a missing database, is logged as a
        /// warning, and the fresh WSResult is returned as created.
        /// </summary>
        public WSResult SetCategoryModifyActionNoTime(string szCategoryID, SyncAction szAction)
        {
            WSResult rs = new WSResult();
            try
            {
                if (szCategoryID.Length <= 0)
                {
                    rs.Success = false;
                    rs.RetMsg = "Data is invalid."; ;
                    rs.RetCode = (int)ErrorCodes.InValidData;
                    return rs;
                }
                // The action is written as its integer value; only the category ID is quoted and
                // escaped.
                String sql = string.Format("Update CategoryModifyAction Set Action = {0} where CategoryID ='{1}';", (int)szAction, EscapeSql(szCategoryID));
                rs = m_DB.ExCuteComand(sql);
            }
            catch (Exception err)
            {
                WSLog.WriteLog(m_enviObj, "DORVAVIA.SetCategoryModifyActionNoTime", LOG_LEVEL.Warning, err.Message);
            }
            return rs;
        }
        /// <summary>
        /// Deletes the category's rows inside a transaction of its own, which is ended through
        /// EndTransaction on success or Rollback on failure.
        /// </summary>
        public WSResult DeleteCategoryModifyAction(CategoryModifyAction CategoryAction)
        {
            WSResult rs = new WSResult();
            SQLiteTransaction aTransaction = null;
            String sql = "Delete From CategoryModifyAction Where CategoryID = '" + EscapeSql(CategoryAction.CategoryID) + "';";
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
        public WSResult DeleteCategoryModifyAction(string aCategoryID)
        {
            WSResult rs = new WSResult();
            rs.Success = true;
            return rs;
        }
        /// <summary>
        /// Empties the table inside a transaction of its own, ended the same way as the
        /// single-category delete.
        /// </summary>
        public WSResult DeleteAllCategoryModifyAction()
        {
            WSResult rs = new WSResult();
            SQLiteTransaction aTransaction = null;
            String sql = "Delete From CategoryModifyAction";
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
        /// <summary>
        /// Success means at least one row exists for the category. A count of zero becomes a
        /// DataIsNotFound failure, and a failed query is returned unchanged.
        /// </summary>
        public WSResult IsCategoryActionExist(string strCategoryID)
        {
            int iCount;
            String sql = "Select Count(CategoryID) From CategoryModifyAction Where CategoryID = '" + EscapeSql(strCategoryID) + "';";
            // The row count comes back through iCount.
            WSResult rs = m_DB.ExCuteComand(sql, out iCount);
            if (rs.Success)
            {
                if (iCount > 0)
                {
                    return rs;
                }
                else
                {
                    rs.Success = false;
                    rs.RetMsg = "Category is not exist.";
                    rs.RetCode = (int)ErrorCodes.DataIsNotFound;
                    return rs;
                }
            }
            return rs;
        }
    }
}
