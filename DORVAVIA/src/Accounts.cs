/*
 * Stores account records (ID, name, email) in an SQLite table named Accounts and reads them back,
 * through a SQLiteDB connection object passed into the constructor. Inserts and deletes build SQL
 * text, doubling single quotes with EscapeSql, and send it to the SQLiteDB's ExCuteComand;
 * GetAllAccounts instead runs a SELECT through a data adapter on the SQLiteDB's SqlConnect
 * connection. Each operation reports its outcome in a WSResult, and the write methods return
 * AdapterIsNull when no DB object was supplied. The same class also acts as the record type, so
 * each row read is built into a new Accounts instance.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SQLite;
using System.Threading;
using WSBUtility;

namespace DORVAVIA
{
    /// <summary>
    /// Acts both as a data record, through its properties, and as the gateway whose methods act on
    /// the Accounts table through the injected DB object.
    /// </summary>
    public class Accounts : IDisposable
    {
        private string m_AccountID;
        private string m_Name;
        private string m_Email;
        private bool m_beBoss;
        private bool m_beSubordinate;
        private int m_Count;
        private string m_Status;          

        /// <summary>
        /// Shared by every method; AddAccount, DeleteAccount and DeleteAllAccounts check it for
        /// null before building a command result.
        /// </summary>
        private SQLiteDB m_DB = null;   //DB object.
        /// <summary>
        /// Used only as the first argument to WSLog.WriteLog when GetAllAccounts logs a failure.
        /// </summary>
        private EnviObj m_enviObj = null;

        #region "Member"      
        public string AccountID
        {
            get { return m_AccountID; } set { m_AccountID = value; }
        }
        public string Name
        {
            get { return m_Name; } set { m_Name = value; }
        }
        public string Email
        {
            get { return m_Email; } set { m_Email = value; }
        }
        public bool beBoss
        {
            get { return m_beBoss; } set { m_beBoss = value; }
        }
        public bool beSubordinate
        {
            get { return m_beSubordinate; } set { m_beSubordinate = value; }
        }
        public string Status
        {
            get { return m_Status; } set { m_Status = value; }
        }
        public int Count
        {
            get { return m_Count; } set { m_Count = value; }
        }
        #endregion
        /// <summary>
        /// Guards Dispose(bool) so its body runs once; a second Dispose call finds the flag set and
        /// does nothing.
        /// </summary>
        private bool isDisposed = false;

        #region "建構子"
        /// <summary>
        /// 建構子.
        /// </summary>
        /// <param name="aDB">DB物件（數據庫連線物件）.</param>
        /// <param name="enviObj">環境變數物件.</param>
        public Accounts(SQLiteDB aDB = null, EnviObj enviObj = null)
        {
            // Both arguments are optional, so an instance made with no arguments, as
            // GetAllAccounts does for each row, is only a data holder and its DB methods find m_DB
            // null.
            if (aDB != null)
                m_DB = aDB;
            if (enviObj != null)
                m_enviObj = enviObj;
        }
        #endregion "建構子"

        #region "解構子"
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
        #endregion "解構子"

        #region "Method"
        /// <summary>
        /// SQL字串跳脫單引號.
        /// </summary>
        private static string EscapeSql(string value)
        {
            // Doubles each single quote so the value can sit inside a quoted SQL literal; for
            // example O'Neil becomes O''Neil, and null stays null.
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// 新增帳號資料.
        /// </summary>
        /// <param name="aAccount">帳號結構.</param>
        /// <returns>WSResult</returns>
        public WSResult AddAccount(Accounts aAccount)
        {
            WSResult rslt = new WSResult();
            // An empty AccountID is rejected with DataNotExist before any SQL is built or the DB
            // is touched.
            if (aAccount.AccountID.Length <= 0)
            {
                rslt.Success = false;
                rslt.RetMsg = "Data is invalid.";
                rslt.RetCode = (int)WSReturnCode.DataNotExist;
                return rslt;
            }

            // string.Format renders a null argument as an empty string, so a null Name or Email is
            // written as the empty literal ''.
            string strCommand = string.Format
                (@"Insert into Accounts ( AccountID, Name, Email) Values ('{0}', '{1}', '{2}');",
                EscapeSql(aAccount.AccountID), EscapeSql(aAccount.Name), EscapeSql(aAccount.Email));

            // The WSResult from ExCuteComand is passed back unchanged, so success and error codes
            // come from the DB layer.
            if (m_DB != null)
                return m_DB.ExCuteComand(strCommand);
            else
            {
                rslt.Success = false;
                rslt.RetMsg = "DB isn't connected.";
                rslt.RetCode = (int)WSReturnCode.AdapterIsNull;
                return rslt;
            }
        }

        /// <summary>
        /// 取得Accounts.
        /// </summary>
        /// <param name="vAccounts">Accounts.</param>
        /// <returns>WSResult.</returns>
        public WSResult GetAllAccounts(ref Dictionary<string, Accounts> vAccounts)
        {
            //確認目前計算機的區域設置.
            System.Globalization.CultureInfo currentCult = System.Threading.Thread.CurrentThread.CurrentCulture;
            // If the current culture's name contains "ar", the thread is switched to en-US while
            // the query runs; both return paths below put the saved culture back.
            if (currentCult.ToString().Contains("ar")) //阿拉伯語系.
            {
                System.Globalization.CultureInfo newCulture = new System.Globalization.CultureInfo("en-us");
                System.Threading.Thread.CurrentThread.CurrentCulture = newCulture;
            }

            // The caller's dictionary is always replaced by a new empty one, so on failure it
            // comes back empty or partly filled rather than holding old entries.
            vAccounts = new Dictionary<string, Accounts>();
            WSResult rslt = new WSResult();  
            // Unlike the write methods, this checks the SqlConnect connection of m_DB, not m_DB
            // itself.
            if (m_DB.SqlConnect != null)
            {               
                string szSQL = @"Select * From Accounts;";

                try
                {
                    using (SQLiteCommand scm = new SQLiteCommand(szSQL, m_DB.SqlConnect))
                    {
                        scm.CommandType = CommandType.Text;
                        using (SQLiteDataAdapter sda = new SQLiteDataAdapter(scm))
                        {
                            DataSet ds = new DataSet();
                            // Loads every row into an in-memory DataTable named Accounts; only
                            // AccountID, Name and Email are copied into each record, so Status,
                            // Count and the boss and subordinate flags keep their defaults.
                            sda.Fill(ds, "Accounts");
                            foreach (DataRow dr in ds.Tables["Accounts"].Rows)
                            {
                                Accounts aAccount = new Accounts();
                                aAccount.AccountID = dr["AccountID"].ToString();
                                aAccount.Name = dr["Name"].ToString();
                                aAccount.Email = dr["Email"].ToString();

                                // Keyed by AccountID; a repeated ID makes Dictionary.Add throw
                                // ArgumentException, which the general catch below logs as a
                                // warning.
                                vAccounts.Add(aAccount.AccountID, aAccount);
                            }

                            ds.Clear();
                            ds.Dispose();
                        }
                    }
                    rslt.Success = true;
                }
                catch (SQLiteException ex)
                {
                    rslt.Success = false;
                    rslt.RetMsg = ex.Message;
                    // A NotADb error code means the file could not be read as an SQLite database
                    // and maps to ReadDataFileIsFailed; any other SQLite error maps to
                    // SqlCommandIsFailed.
                    if (ex.ErrorCode == (int)SQLiteErrorCode.NotADb) //讀取資料檔失敗.
                        rslt.RetCode = (int)WSReturnCode.ReadDataFileIsFailed;
                    else
                        rslt.RetCode = (int)WSReturnCode.SqlCommandIsFailed;

                    //將錯誤訊息寫入.
                    WSLog.WriteLog(m_enviObj, "DORVAVIA.Accounts", WSBUtility.LOG_LEVEL.ERROR, "GetAllAccounts:" + rslt.RetMsg);
                }
                catch (Exception ex)
                {
                    //將錯誤訊息寫入.
                    WSLog.WriteLog(m_enviObj, "DORVAVIA.Accounts", WSBUtility.LOG_LEVEL.WARNING, "GetAllAccounts error: " + ex);
                }

                //還原目前計算機的區域設置.
                if (Thread.CurrentThread.CurrentCulture != currentCult)
                    System.Threading.Thread.CurrentThread.CurrentCulture = currentCult;

                // The culture has already been restored above on both the success and the
                // exception paths.
                return rslt;
            }
            else
            {
                // The no-connection path fills the failure result and restores the culture itself,
                // since it skips the restore in the branch above.
                rslt.Success = false;
                rslt.RetMsg = "DB isn't connected";
                rslt.RetCode = (int)WSReturnCode.AdapterIsNull;
                //還原目前計算機的區域設置.
                if (Thread.CurrentThread.CurrentCulture != currentCult)
                    System.Threading.Thread.CurrentThread.CurrentCulture = currentCult;
                return rslt;
            }
        }

        /// <summary>
        /// 刪除帳號資訊.
        /// </summary>
        /// <param name="szAccount">帳號資料.</param>
        /// <returns>WSResult.</returns>
        public WSResult DeleteAccount(Accounts szAccount)
        {
            WSResult rslt = new WSResult();           
            SQLiteTransaction SqlTransaction = null;

            // Deletes only rows whose AccountID equals the given record's ID; the other fields of
            // szAccount are ignored.
            string strCommand = "Delete From Accounts Where AccountID = '" + EscapeSql(szAccount.AccountID) + "';";

            if (m_DB != null)
            {
                // The delete runs inside a transaction that is committed through EndTransaction
                // only when ExCuteComand reports success, and rolled back otherwise.
                m_DB.BeginTransaction(ref SqlTransaction);
                rslt = m_DB.ExCuteComand(strCommand);
                if (rslt.Success)
                    m_DB.EndTransaction(ref SqlTransaction);
                else
                    m_DB.Rollback(ref SqlTransaction);
            }
            else
            {
                rslt.Success = false;
                rslt.RetMsg = "DB isn't connected.";
                rslt.RetCode = (int)WSReturnCode.AdapterIsNull;
                return rslt;
            }

            return rslt;

        }

        /// <summary>
        /// 刪除所有帳號資訊.
        /// </summary>
        /// <returns>WSResult.</returns>
        public WSResult DeleteAllAccounts()
        {
            WSResult rslt = new WSResult();
            // With no WHERE clause this empties the whole table, and unlike DeleteAccount it runs
            // without a transaction.
            string strCommand = "Delete From Accounts;";

            if (m_DB != null)
            {
                rslt = m_DB.ExCuteComand(strCommand);               
            }
            else
            {
                rslt.Success = false;
                rslt.RetMsg = "DB isn't connected.";
                rslt.RetCode = (int)WSReturnCode.AdapterIsNull;
                return rslt;
            }           

            return rslt;
        }
        #endregion "Method"
    }
}
