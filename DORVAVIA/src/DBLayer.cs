/*
 * Keeps several SQLite card databases open at once and hands each out under a fresh Guid handle.
 * OpenDB opens a file, registers it in an open list and a history list, checks that the expected
 * label categories exist, and upgrades older schema versions; CreateDB creates a file and then
 * opens it. Most public methods look the database up with GetDB and forward to it, or return
 * RTC_DB_NOT_OPEN. Queries combine QueryCondiction fragments with a per-instance label filter, so
 * InitialQueryCondiction and SetQueryLabelID must run before CompleteQueryCondiction. Private
 * helpers reduce cards to normalized key strings to find and update duplicates.
 */
using System;
using System.Data.SQLite;
using System.Collections.Generic;
using System.Linq;
using WSBUtility;
using WSBKernel;

namespace DORVAVIA {
    public partial class DBLayer {
        /// <summary>
        /// Environment object handed to every SQLiteDB this class creates and to every log write.
        /// </summary>
        private EnviObj m_EnviObj;
        /// <summary>
        /// Databases that are open now. GetDB searches only this list, so once an entry is removed
        /// here its Guid no longer reaches any forwarding method.
        /// </summary>
        private List<SQLiteDB> m_DBList;
        /// <summary>
        /// Every database that opened and passed the label check. CloseDB does not remove entries
        /// from it; only a failed label check in OpenDB does. ForceCloseDB searches this list, so
        /// it can still reach a database after CloseDB.
        /// </summary>
        private List<SQLiteDB> m_DBListHistory;
        /// <summary>
        /// Instance made in the constructor and used only by CreateDB to create a file. The new
        /// file is then opened as a separate SQLiteDB through OpenDB, so this instance is never in
        /// either list.
        /// </summary>
        private SQLiteDB m_DB;
        /// <summary>
        /// Handed out as is by GetDBList; callers get this same list instance, not a copy.
        /// </summary>
        List<DBLabel> m_vDBLabel;
        /// <summary>
        /// One transaction slot shared by all open databases. BeginTransaction, EndTransaction and
        /// Rollback pass it by reference so the SQLiteDB call can set or clear it, which means this
        /// layer tracks only one transaction at a time across all handles.
        /// </summary>
        private SQLiteTransaction m_Sql_Tran;
        /// <summary>
        /// Label filter appended to by SetQueryLabelID and read by CompleteQueryCondiction. It
        /// belongs to this instance and persists between queries until InitialQueryCondiction
        /// clears it.
        /// </summary>
        private List<WCLabelID> m_vLabelID;

        public List<DBLabel> GetDBList() {
            return m_vDBLabel;
        }

        /// <summary>
        /// Starts with no open databases and an empty label filter.
        /// </summary>
        public DBLayer( EnviObj envirObj ) {
            this.m_DBList = new List<SQLiteDB>();
            this.m_DBListHistory = new List<SQLiteDB>();
            // envirObj is passed by reference and stored into m_EnviObj only after this call, so
            // m_EnviObj holds whatever value the SQLiteDB constructor leaves in the parameter.
            this.m_DB = new SQLiteDB(ref envirObj);
            this.m_vLabelID = new List<WCLabelID>();
            this.m_EnviObj = envirObj;
        }
        //
        // 摘要:
        // DBList destructor
        ~DBLayer() {
            // The finalizer closes only databases still in m_DBList; anything already removed by
            // CloseDB is not closed again here.
            foreach (SQLiteDB aDB in m_DBList) {
                aDB.CloseFile();
            }
        }

        /// <summary>
        /// Doubles each single quote so the value can sit inside a '...' SQL literal; for example
        /// it's becomes it''s. Null gives null, and concatenating a null string in C# adds nothing,
        /// so a null ID ends up as ''.
        /// </summary>
        private static String EscapeSqlValue( String szValue ) {
            return szValue == null ? null : szValue.Replace("'", "''");
        }

        //
        // 摘要:
        // create an empty .wcsqlite file with default label and category.
        //
        // 參數:
        // szFileName:
        // file path.
        //
        // vDBLabel:
        // default label.
        //
        // DBid:
        // is DatabaseID().
        //
        // 返回:
        // WSResult.
        public WSResult CreateDB( String szFolder, String szFileName, List<DBLabel> vDBLabel, out Guid DBid) {
            // Set first so every failure path hands back Guid.Empty.
            DBid = Guid.Empty;
            WSResult wsResult = new WSResult();

            if (m_DB != null)
            {
                // The labels are written as single-layer categories. The file is opened only if
                // creation succeeds; otherwise the creation result is returned and DBid stays
                // empty.
                wsResult = m_DB.CreateFile(szFolder, szFileName, vDBLabel, WCCategoryType.Single_Layer);
                if (wsResult.Success == true)
                {
                    // Folder and name are joined with a backslash. Opening with the same labels
                    // runs the category check against what was just written and gives the new
                    // database its handle and its place in both lists.
                    wsResult = this.OpenDB(szFolder + "\\" + szFileName, vDBLabel, true, out DBid);
                }
            }
            else
            {
                // Reached only when m_DB is null.
                wsResult.Success = false;
                wsResult.RetCode = (int)RT_CODE.RTC_DB_INITIAL_FAILED;
                wsResult.RetMsg = "DB initial failed";
            }

            return wsResult;
        }

        /// <summary>
        /// Every category of every given label must exist in the database; the first missing one
        /// ends the check. With an empty list, or labels holding no categories, the freshly
        /// constructed WSResult is returned unchanged.
        /// </summary>
        private WSResult IsDBLabelMatch(Guid DBid, List<DBLabel> vDBLabel ) {

            WSResult wsResult = new WSResult();

            foreach (DBLabel aLabel in vDBLabel) { 
                for ( int i = 0; i < aLabel.Count; i++ ) {
                    WCSpecCategory aCategory = aLabel[i];

                    // GetDB is repeated for each category and needs the database to be in m_DBList
                    // already; a null here would throw on the next line, which is why OpenDB adds
                    // the database to the list before calling this.
                    SQLiteDB sqliteDB = this.GetDB(DBid);
                    wsResult = sqliteDB.category.IsCategoryExist(aCategory.ToString());
                    if (!wsResult.Success)
                    {
                        // A not-a-database or wrong-password failure is returned with its own
                        // code, so the caller can tell it apart; every other failure is rewritten
                        // to code 13 with a version-mismatch message.
                        if (wsResult.RetCode != (int)RT_CODE.RTC_NOT_A_DB_OR_PWD_ERROE)
                        {
                            wsResult.Success = false;
                            wsResult.RetCode = 13;
                            wsResult.RetMsg = "Database version is not match.";
                        }
                        return wsResult;
                    }
                }
            }

            return wsResult;
        }
        //
        // 摘要:
        // open an exist .wcsqlite file.
        //
        // 參數:
        // szFileName:
        // file path.
        //
        // ForceOpen:
        // force open flag.
        //
        // DBid:
        // is DatabaseID().
        //
        // szPWD:
        // if szPWD is null, then default password will be used, else it will be password you inputed.
        //
        // 返回:
        // WSResult.
        public WSResult OpenDB(String szFileName, List<DBLabel> vDBLabel, bool bForceOpen, out Guid DBid, String szPWD = null)
        {
            // Refuses a second open of the same path. The test is exact, case-sensitive string
            // equality on the path text as passed, and it looks only at databases still in
            // m_DBList.
            foreach (SQLiteDB sqliteDB in m_DBList)
            {
                if (sqliteDB.DBPath == szFileName)
                {
                    DBid = Guid.Empty;
                    WSResult wsResultDBIsOpenedFailed = new WSResult();
                    wsResultDBIsOpenedFailed.Success = false;
                    wsResultDBIsOpenedFailed.RetCode = (int)RT_CODE.RTC_DB_ALREADY_OPENED;
                    wsResultDBIsOpenedFailed.RetMsg = "Database is Opened.";
                    WSLog.WriteLog(m_EnviObj, "DBLayer", LOG_LEVEL.LV_WARN, wsResultDBIsOpenedFailed.RetMsg);
                    return wsResultDBIsOpenedFailed;
                }
            }

            WSResult wsResult = null;
            // Each open gets its own SQLiteDB, so two open files never share connection state.
            SQLiteDB aDB = new SQLiteDB(ref m_EnviObj);
            if (aDB != null)
            {
                // A null or empty password both pass null to OpenFile, which uses the default
                // password.
                if (szPWD != null && szPWD.Length > 0)
                {
                    wsResult = aDB.OpenFile(szFileName, szPWD);
                }
                else
                {
                    wsResult = aDB.OpenFile(szFileName, null);
                }

                // DBid stays empty unless OpenFile succeeds. On failure the OpenFile result is
                // returned and the database is added to neither list.
                DBid = Guid.Empty;
                if (wsResult.Success == true)
                {
                    // A new Guid on every open, so reopening the same file after CloseDB yields a
                    // different handle, and old handles find nothing in GetDB.
                    DBid = Guid.NewGuid();
                    aDB.DBid = DBid;

                    // The default password is cached as "", not null, so GetDBPassword returns ""
                    // for databases opened without a password.
                    if (szPWD != null && szPWD.Length > 0)
                    {
                        aDB.Password = szPWD;
                    }
                    else
                    {
                        aDB.Password = "";
                    }
                    // The database joins both lists before the label check, because IsDBLabelMatch
                    // looks it up by Guid.
                    m_DBList.Add(aDB);

                    this.m_DBListHistory.Add(aDB);

                    // The DB must already be in m_DBList before this call, because IsDBLabelMatch
                    // finds it through GetDB(DBid). If the labels do not match, the file is closed
                    // and the DB is removed from both lists again.
                    wsResult = this.IsDBLabelMatch(DBid, vDBLabel);
                    // On a label mismatch the caller gets the mismatch result, but DBid has
                    // already been set to the new Guid; after this cleanup GetDB returns null for
                    // it.
                    if (!wsResult.Success)
                    {
                        // remove current db file failed
                        aDB.CloseFile();
                        m_DBList.Remove(aDB);
                        this.m_DBListHistory.Remove(aDB);
                        return wsResult;
                    }
                    else
                    {
                        // The version read result is not checked; if the version text is not
                        // recognized, dBVersion stays UNDEFINE and no column is added.
                        DBVersion dBVersion;
                        this.GetDataBaseVersion(DBid, out dBVersion);
                        // Files at version 1.00 or 1.10 get the database-type column added on
                        // every open. The value returned from OpenDB is still the label check
                        // result.
                        if (dBVersion == DBVersion.VERSION1_0 || dBVersion == DBVersion.VERSION1_1)
                        {
                            aDB.AddDBTypeColumn();
                        }
                    }
                } /* if (wsResult.Success == true) { */
            } /* if (aDB != null) { */
            else
            {
                DBid = Guid.Empty;

                wsResult = new WSResult();
                wsResult.Success = false;
                wsResult.RetMsg = "memory error";
                wsResult.RetCode = (int)RT_CODE.RTC_MEMORY_ERROR;
            }

            return wsResult;
        }

        /// <summary>
        /// Returns "" for an unknown or closed handle. GetDB is a linear scan and runs twice here.
        /// </summary>
        public String GetDBFullPath( Guid DBid ) {
            if (GetDB(DBid) != null)
            {
                return GetDB(DBid).DBPath;
            }
            return "";
        }


        //category
        public WSResult GetDataBaseType(Guid DBid, out DBType dbType)
        {
            // dbType stays UNDEFINE unless the stored text exactly equals one of three enum names.
            // The WSResult from the read is returned even when the text is unrecognized, so a
            // caller must check dbType as well as Success.
            dbType = DBType.UNDEFINE;
            if (GetDB(DBid) != null)
            {
                String szDBType;
                WSResult wsResult = GetDB(DBid).GetDataBaseType(out szDBType);
                // The stored text is compared with the enum name, so it must match it exactly,
                // including case.
                if (szDBType == DBType.WCLINK.ToString())
                {
                    dbType = DBType.WCLINK;
                }
                else if (szDBType == DBType.WCCLOUD.ToString())
                {
                    dbType = DBType.WCCLOUD;
                }
                else if (szDBType == DBType.WC8.ToString())
                {
                    dbType = DBType.WC8;
                }

                return wsResult;
            }

            WSResult wsResultNullObj = new WSResult();
            wsResultNullObj.Success = false;
            wsResultNullObj.RetCode = (int)RT_CODE.RTC_DB_NOT_OPEN;
            wsResultNullObj.RetMsg = "DataBase is not opened";
            return wsResultNullObj;
        }

        public WSResult SetDataBaseType(Guid DBid, DBType dbType)
        {
            // The text defaults to the WCLINK name, and the switch has no default case, so
            // UNDEFINE or any other value writes WCLINK.
            String szDBType = DBType.WCLINK.ToString();
            if (GetDB(DBid) != null)
            {
                switch (dbType)
                {
                    case DBType.WCLINK:       szDBType = DBType.WCLINK.ToString(); break;
                    case DBType.WCCLOUD:      szDBType = DBType.WCCLOUD.ToString(); break;
                    case DBType.WC8:          szDBType = DBType.WC8.ToString(); break;
                }

                return GetDB(DBid).SetDataBaseType(szDBType);
            }

            WSResult wsResultNullObj = new WSResult();
            wsResultNullObj.Success = false;
            wsResultNullObj.RetCode = (int)RT_CODE.RTC_DB_NOT_OPEN;
            wsResultNullObj.RetMsg = "DataBase is not opened";
            return wsResultNullObj;
        }

        public WSResult GetDataBaseVersion(Guid DBid, out DBVersion dbVer)
        {
            // The stored version text must match exactly: "1.10" maps to VERSION1_1, while "1.1"
            // or "1.10 " leaves UNDEFINE. As with GetDataBaseType, the read result is returned
            // even when the mapping fails.
            dbVer = DBVersion.UNDEFINE;
            if (GetDB(DBid) != null)
            {
                String szDBVersion;
                WSResult wsResult = GetDB(DBid).GetDataBaseVersion(out szDBVersion);
                if (szDBVersion == "1.00")
                {
                    dbVer = DBVersion.VERSION1_0;
                }
                else if (szDBVersion == "1.10")
                {
                    dbVer = DBVersion.VERSION1_1;
                }
                else if (szDBVersion == "2.00")
                {
                    dbVer = DBVersion.VERSION2_0;
                }
                else if (szDBVersion == "2.10")
                {
                    dbVer = DBVersion.VERSION2_1;
                }

                return wsResult;
            }

            WSResult wsResultNullObj = new WSResult();
            wsResultNullObj.Success = false;
            wsResultNullObj.RetCode = (int)RT_CODE.RTC_DB_NOT_OPEN;
            wsResultNullObj.RetMsg = "DataBase is not opened";
            return wsResultNullObj;
        }

        public WSResult SetDataBaseVersion(Guid DBid, DBVersion dbVer)
        {
            // Reverse of GetDataBaseVersion. The text starts as "1.00" and the switch has no
            // default, so UNDEFINE or any other value writes "1.00".
            String szVersion = "1.00";
            if (GetDB(DBid) != null)
            {
                switch (dbVer)
                {
                    case DBVersion.VERSION1_0:       szVersion = "1.00"; break;
                    case DBVersion.VERSION1_1:       szVersion = "1.10"; break;
                    case DBVersion.VERSION2_0:       szVersion = "2.00"; break;
                    case DBVersion.VERSION2_1:       szVersion = "2.10"; break;
                }

                return GetDB(DBid).SetDataBaseVersion(szVersion);
            }

            WSResult wsResultNullObj = new WSResult();
            wsResultNullObj.Success = false;
            wsResultNullObj.RetCode = (int)RT_CODE.RTC_DB_NOT_OPEN;
            wsResultNullObj.RetMsg = "DataBase is not opened";
            return wsResultNullObj;
        }

        /// <summary>
        /// Changes only the cached Password on the SQLiteDB object, not the file itself; returns
        /// false for an unknown handle.
        /// </summary>
        private bool SetDBPassword( Guid DBid, String strPWD ) {
            if (GetDB(DBid) != null)
            {
                GetDB(DBid).Password = strPWD;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns "" both for an unknown handle and for a database opened with the default
        /// password, so "" alone does not tell the two apart.
        /// </summary>
        public String GetDBPassword( Guid DBid ) {
            if (GetDB(DBid) != null)
            {
                return GetDB(DBid).Password;
            }

            return "";
        }

        /// <summary>
        /// The file password is changed first; the cached Password is updated only if that
        /// succeeds, so after a failure the cache still holds the old value.
        /// </summary>
        public WSResult ChangePassword(Guid DBid, String strPWD)
        {
            SQLiteDB aDB = GetDB(DBid);

            WSResult wsResult = new WSResult();
            if (aDB != null)
            {
                wsResult = aDB.ChangeDBPassword(strPWD);
                if (wsResult.Success == false)
                {
                    return wsResult;
                }

                aDB.Password = strPWD;
            }
            else
            {
                wsResult.Success = false;
                wsResult.RetCode = (int)RT_CODE.RTC_DB_NOT_OPEN;
                wsResult.RetMsg = "DataBase is not opened";
            }
            return wsResult;
        }

        /// <summary>
        /// Linear search of the open list, returning the first entry with this Guid. Handles of
        /// closed databases and Guid.Empty, which failed opens return, give null.
        /// </summary>
        public SQLiteDB GetDB( Guid DBid ) {
            SQLiteDB ret_DB = null;

            foreach (SQLiteDB aDB in m_DBList) {
                if (aDB.DBid == DBid)
                {
                    ret_DB = aDB;
                    break;
                }
            }
            return ret_DB;
        }

        //
        // 摘要:
        // force close db file .
        //
        // 參數:
        // DBid: is DatabaseID()
        public void ForceCloseDB(Guid DBid)
        {

            // Searches the history list, so it also reaches databases already removed by CloseDB.
            // It closes the file but leaves the entry in both lists, and GetDB still returns it
            // afterwards. An unknown handle does nothing.
            foreach (SQLiteDB aDB in m_DBListHistory)
            {
                if (aDB.DBid == DBid)
                {
                    aDB.CloseFile();
                    return;
                }
            }
        }

        //
        // 摘要:
        // 關閉db檔
        //
        // 參數:
        // DBid: is DatabaseID()
        //
        // 返回:
        // 成功：true，失敗：false
        public Boolean CloseDB( Guid DBid ) {
            // The database leaves m_DBList whether or not CloseFile succeeds; the return value
            // reports only whether the close worked. The entry stays in m_DBListHistory.
            SQLiteDB aDB = GetDB(DBid);
            if (aDB != null)
            {
                if (aDB.CloseFile())
                {
                    m_DBList.Remove(aDB);
                    aDB = null;
                    // Setting aDB to null clears only the local variable. GC.Collect then forces a
                    // full collection after the list has dropped its reference.
                    GC.Collect();
                    return true;
                }
                else
                {
                    m_DBList.Remove(aDB);
                    aDB = null;
                    GC.Collect();
                    return false;
                }
            }
            return false;
        }

        //
        // 摘要:
        // Whether DB is connect or not.
        //
        // 參數:
        // DBid:
        // is DatabaseID().
        //
        // 返回:
        // Database is connected or not.
        public Boolean IsDBConnected( Guid DBid ) {
            // False for an unknown or closed handle as well as for a database that reports itself
            // disconnected.
            SQLiteDB aDB = GetDB(DBid);
            return (aDB != null && aDB.IsDBConnected());
        }

        //
        // 摘要:
        // start a sql transaction.
        //
        // 參數:
        // DBid:
        // is DatabaseID().
        //
        // 返回:
        // WSResult.
        public WSResult BeginTransaction(Guid DBid)
        {
            // The shared m_Sql_Tran goes by reference, so the transaction begun here is the one
            // EndTransaction or Rollback later receives, whatever handle they are called with.
            SQLiteDB aDB = GetDB(DBid);
            if (aDB != null)
            {
                return aDB.BeginTransaction(ref m_Sql_Tran);
            }
            WSResult wsResultBeginFailed = new WSResult();
            wsResultBeginFailed.Success = false;
            wsResultBeginFailed.RetCode = (int)RT_CODE.RTC_DB_NOT_OPEN;
            wsResultBeginFailed.RetMsg = "DataBase is not opened";
            return wsResultBeginFailed;
        }


        //
        // 摘要:
        // commit transaction.
        //
        // 參數:
        // DBid:
        // is DatabaseID().
        //
        // 返回:
        // WSResult.
        public WSResult EndTransaction( Guid DBid ) {
            // Commits through the same shared m_Sql_Tran that BeginTransaction filled.
            SQLiteDB aDB = GetDB(DBid);
            if (aDB != null)
            {
                return aDB.EndTransaction(ref this.m_Sql_Tran);
            }
            WSResult wsResultEndFailed = new WSResult();
            wsResultEndFailed.Success = false;
            wsResultEndFailed.RetCode = (int)RT_CODE.RTC_DB_NOT_OPEN;
            wsResultEndFailed.RetMsg = "DataBase is not opened";
            return wsResultEndFailed;
        }

        //
        // 摘要:
        // rollback transaction.
        //
        // 參數:
        // DBid:
        // is DatabaseID().
        //
        // 返回:
        // WSResult.
        public WSResult Rollback(Guid DBid)
        {
            // Rolls back through the shared m_Sql_Tran, like EndTransaction.
            SQLiteDB aDB = GetDB(DBid);
            if (aDB != null)
            {
                return aDB.Rollback(ref this.m_Sql_Tran);
            }
            WSResult wsResultFailed = new WSResult();
            wsResultFailed.Success = false;
            wsResultFailed.RetCode = (int)RT_CODE.RTC_DB_NOT_OPEN;
            wsResultFailed.RetMsg = "DataBase is not opened";
            return wsResultFailed;
        }

        //
        // 摘要:
        // start a SQLite session.
        //
        // 參數:
        // DBid:
        // is DatabaseID().
        //
        // 返回:
        // WSResult.
        public WSResult SQLiteBegin( Guid DBid ) {
            // Separate from BeginTransaction: it does not touch m_Sql_Tran, and any session state
            // stays inside the SQLiteDB.
            SQLiteDB aDB = GetDB(DBid);
            if (aDB != null)
            {
                return aDB.SQLite_Begin();
            }

            WSResult wsResultBeginFailed = new WSResult();
            wsResultBeginFailed.Success = false;
            wsResultBeginFailed.RetCode = (int)RT_CODE.RTC_DB_NOT_OPEN;
            wsResultBeginFailed.RetMsg = "DataBase is not opened";
            return wsResultBeginFailed;
        }

        //
        // 摘要:
        // commit SQLite session.
        //
        // 參數:
        // DBid:
        // is DatabaseID().
        //
        // 返回:
        // WSResult.
        public WSResult SQLiteCommit( Guid DBid ) {
            SQLiteDB aDB = GetDB(DBid);
            if (aDB != null)
            {
                return aDB.SQLiteCommit();
            }

            WSResult wsResultEndFailed = new WSResult();
            wsResultEndFailed.Success = false;
            wsResultEndFailed.RetCode = (int)RT_CODE.RTC_DB_NOT_OPEN;
            wsResultEndFailed.RetMsg = "DataBase is not opened";
            return wsResultEndFailed;
        }
        // ------------Query------------
        //
        // 摘要:
        // initial Query.
        public void InitialQueryCondiction() {
            // SetQueryLabelID only appends, so this must run before building a new label filter;
            // otherwise labels from an earlier query remain in effect.
            m_vLabelID.Clear();
        }

        //
        // 摘要:
        // set LabelID in condiction.
        //
        // 參數:
        // aLabelID:
        // WCLabelID.
        public void SetQueryLabelID( WCLabelID aLabelID ) {
            // WCLabelID is read as a set of bit flags. Each of these four flags present in the
            // argument is appended in this fixed order; for example MAPPING_LABEL |
            // BLACKLIST_LABEL appends two entries. Other bits are ignored, and calling twice with
            // the same flag appends it twice.
            if (((int)aLabelID & (int)(WCLabelID.MAPPING_LABEL)) > 0)
            {
                m_vLabelID.Add((WCLabelID.MAPPING_LABEL));
            }

            if (((int)aLabelID & (int)(WCLabelID.LABEL_LOCAL)) > 0)
            {
                m_vLabelID.Add((WCLabelID.LABEL_LOCAL));
            }

            if (((int)aLabelID & (int)(WCLabelID.BLACKLIST_LABEL)) > 0)
            {
                m_vLabelID.Add((WCLabelID.BLACKLIST_LABEL));
            }

            if (((int)aLabelID & (int)(WCLabelID.SCANCONTACT_LABEL)) > 0)
            {
                m_vLabelID.Add((WCLabelID.SCANCONTACT_LABEL));
            }
        }

        //
        // 摘要:
        // set condiction.
        //
        // 參數:
        // aCateID:
        // WCFieldCateID.
        //
        // strValue:
        // condiction string.
        //
        // compare:
        // Compare_Condiction.
        //
        // 返回:
        // String condiction.
        public QueryCondiction SetQueryCondiction( WCFieldCateID aCateID, String strValue, Compare_Condiction compare ) {
            // The condition text itself is produced by QueryCondiction.SetCondiction.
            QueryCondiction condiction = new QueryCondiction();

            if (condiction != null)
            {
                condiction.SetCondiction(aCateID, strValue, compare);
            }
            return condiction;
        }

        //
        // 摘要:
        // set condiction.
        //
        // 參數:
        // aField:
        // WSField.
        //
        // compare:
        // Compare_Condiction.
        //
        // 返回:
        // String condiction.
        public QueryCondiction SetQueryCondiction( WSField aField, Compare_Condiction compare ) {
            // A null field gives null. QueryCondictionBinding returns null whenever either input
            // is null, so a null here removes the whole bound result.
            if (aField != null)
            {
                QueryCondiction condiction = new QueryCondiction();
                if (condiction != null)
                {
                    condiction.SetCondiction(aField, compare);
                }
                return condiction;
            }

            return null;
        }

        /// <summary>
        /// bIncludeRecycle chooses SetCondictionIncludeRecycle, so deleted cards can match too; a
        /// null field gives null as in the overload above.
        /// </summary>
        public QueryCondiction SetQueryCondiction( WSField aField, Compare_Condiction compare, bool bIncludeRecycle ) {
            if (aField != null)
            {
                QueryCondiction condiction = new QueryCondiction();
                if (condiction != null)
                {
                    if (bIncludeRecycle)
                    {
                        condiction.SetCondictionIncludeRecycle(aField, compare);
                    }
                    else
                    {
                        condiction.SetCondiction(aField, compare);
                    }
                }
                return condiction;
            }
            return null;
        }

        //
        // 摘要:
        // binding multi-conditon.
        //
        // 參數:
        // condiction1:
        // QueryCondiction.
        //
        // condiction2:
        // QueryCondiction.
        //
        // method:
        // Binding_Method.
        //
        // 返回:
        // QueryCondiction.
        public QueryCondiction QueryCondictionBinding( QueryCondiction condiction1, QueryCondiction condiction2, Binding_Method method ) {
            // Null if either input is null, or if both texts are non-empty and the method is
            // neither AND nor OR. When one text is empty the other object itself is returned, not
            // a copy; when both are empty, condiction2 is returned.
            QueryCondiction m_QueryCondiction = null;
            if (condiction1 != null && condiction2 != null)
            {
                if (condiction1.ToString().Length <= 0)
                {
                    m_QueryCondiction = condiction2;
                }
                else if (condiction2.ToString().Length <= 0)
                {
                    m_QueryCondiction = condiction1;
                }
                else if (method == Binding_Method.AND_METHOD)
                {
                    // With texts A and B this gives " ( A ) AND ( B ) ". The parentheses keep each
                    // side's own AND and OR grouped.
                    m_QueryCondiction = new QueryCondiction(" ( " + condiction1.ToString() + " ) AND ( " + condiction2.ToString() + " ) ");
                }
                else if (method == Binding_Method.OR_METHOD)
                {
                    m_QueryCondiction = new QueryCondiction(" ( " + condiction1.ToString() + " ) OR ( " + condiction2.ToString() + " ) ");
                }
            }
            return m_QueryCondiction;
        }

        //
        // 摘要:
        // combine "label id" & input condiction into a query statement
        //
        // 參數:
        // condiction:
        // QueryCondiction.
        //
        // 返回:
        // QueryCondiction.
        public QueryCondiction CompleteQueryCondiction(QueryCondiction condiction, bool bInRecycle = false)
        {
            // Wraps the caller's condition in the current label filter. bInRecycle is read only
            // when condiction is null; with a non-null condition no bDelete test is added here.
            QueryCondiction r_QueryCondiction = null;
            if (condiction != null)
            {
                // With one label this builds "LabelID = '2'" and then appends " And (<cond>)" if the
                // condition is non-empty, shown here with 2 as an example label value; the
                // parentheses keep an OR in the condition inside the label filter.
                if (m_vLabelID.Count == 1)
                {
                    String szLabelCondiction = "LabelID = '" + ((int)m_vLabelID[0]).ToString() + "'";
                    if (condiction.ToString().Length > 0)
                    {
                        szLabelCondiction += " And (";
                        szLabelCondiction += condiction.ToString() + ")";
                    }
                    r_QueryCondiction = new QueryCondiction(szLabelCondiction);
                }
                else if (m_vLabelID.Count > 1)
                {
                    // Several labels: they are joined with or inside one pair of parentheses, in
                    // the order SetQueryLabelID appended them.
                    String szLabelCondiction = "";
                    // This yields "(LabelID = 'a' or LabelID = 'b') " followed by any condition in
                    // parentheses.
                    // The Length > 1 test skips the "or" before the first entry, since at that
                    // point only "(" is present.
                    szLabelCondiction = "(" + szLabelCondiction;
                    foreach (WCLabelID aLabelID in m_vLabelID)
                    {
                        String szLabelID = "LabelID = '" + ((int)aLabelID).ToString() + "'";
                        if (szLabelCondiction.Length > 1)
                        {
                            szLabelCondiction += " or ";
                        }
                        szLabelCondiction += szLabelID;
                    }
                    // The closing parenthesis carries a trailing space, so with a condition the
                    // text reads ") And (".
                    szLabelCondiction += ") ";

                    if (condiction.ToString().Length > 0)
                    {
                        szLabelCondiction += " And (";
                        szLabelCondiction += condiction.ToString() + ")";
                    }

                    r_QueryCondiction = new QueryCondiction(szLabelCondiction);
                }
                else
                {
                    // No label filter: the condition text is copied into a new object unchanged,
                    // even when it is empty.
                    String szCondiction = condiction.ToString();
                    r_QueryCondiction = new QueryCondiction(szCondiction);
                }
            }
            else
            {
                // A null condition yields a filter only with exactly one label; with zero or
                // several labels the method returns null.
                if (m_vLabelID.Count == 1)
                {
                    String szLabelCondiction = "LabelID = '" + ((int)m_vLabelID[0]).ToString() + "'";

                    // bInRecycle true picks cards in the recycle bin (bDelete = 1); false picks
                    // live cards (bDelete = 0).
                    if (bInRecycle)
                    {
                        szLabelCondiction += " And bDelete = 1 ";
                    }
                    else
                    {
                        szLabelCondiction += " And bDelete = 0 ";
                    }

                    r_QueryCondiction = new QueryCondiction(szLabelCondiction);
                }
            }

            return r_QueryCondiction;
        }

        //
        // 摘要:
        // get number of cards by matching query condiction.
        //
        // 參數:
        // DBid:
        // is DatabaseID().
        //
        // aQuery:
        // input query string.
        //
        // number:
        // output number of cards.
        //
        // 返回:
        // WSResult.
        public WSResult GetCardNumber(Guid DBid, QueryCondiction aQuery, ref int number)
        {
            // number is zeroed before the lookup, so an unknown handle reports 0 as well as the
            // failure.
            number = 0;
            SQLiteDB aDB = GetDB(DBid);
            if (aDB != null)
            {
                return aDB.GetCardNumber(aQuery, ref number);
            }
            else
            {
                WSResult wsResultFailed = new WSResult();
                wsResultFailed.Success = false;
                wsResultFailed.RetCode = (int)RT_CODE.RTC_DB_NOT_OPEN;
                wsResultFailed.RetMsg = "DataBase is not opened";
                return wsResultFailed;
            }
        }

        //
        // 摘要:
        // get number of a label’s catagory.
        //
        // 參數:
        // DBid:
        // is DatabaseID().
        //
        // LabelID:
        // is Label ID.
        //
        // CategoryID:
        // is CategoryID()
        //
        // number:
        // output number of cards.
        //
        //
        // 返回:
        // WSResult.
        public WSResult GetCardNumber( Guid DBid, int LabelID, String CategoryID, ref int number ) {
            // Counts the cards of one category under one label; number is zeroed first, as in the
            // query overload.
            number = 0;
            SQLiteDB aDB = GetDB(DBid);
            if (aDB != null)
            {
                return aDB.GetCardNumber(LabelID, CategoryID, ref number);
            }
            else
            {
                WSResult wsResultFailed = new WSResult();
                wsResultFailed.Success = false;
                wsResultFailed.RetCode = (int)RT_CODE.RTC_DB_NOT_OPEN;
                wsResultFailed.RetMsg = "DataBase is not opened";
                return wsResultFailed;
            }
        }

        //
        // 摘要:
        // pause a query.
        //
        // 參數:
        // DBid:
        // is DatabaseID().
        //
        // QueryID:
        // is query ID.
        public void SuspendQuery( Guid DBid, Guid QueryID ) {
            // For an unknown handle nothing is forwarded and, since the method returns void, no
            // failure reaches the caller.
            SQLiteDB aDB = GetDB(DBid);
            if (aDB != null)
            {
                aDB.SuspendQuery(QueryID);
            }
            else
            {
                WSResult wsResultFailed = new WSResult();
                wsResultFailed.Success = false;
                wsResultFailed.RetCode = (int)RT_CODE.RTC_DB_NOT_OPEN;
                wsResultFailed.RetMsg = "DataBase is not opened";
            }
        }

        //
        // 摘要:
        // 依查詢條件回傳聯絡人
        //
        // 參數:
        // DBid:
        // DB編號
        //
        // aQuery:
        // 查詢條件
        //
        // vCard:
        // 查詢結果
        //
        // 返回:
        // 成功：true，失敗：false
        public WSResult GetCard(Guid DBid, QueryCondiction aQuery, out List<WSCard> vCard)
        {
            // vCard is null when the handle is unknown; otherwise it is whatever SQLiteDB.GetCard
            // returns.
            SQLiteDB aDB = GetDB(DBid);
            if (aDB != null)
            {
                return aDB.GetCard(aQuery, out vCard);
            }
            else
            {
                vCard = null;
                WSResult wsResultFailed = new WSResult();
                wsResultFailed.Success = false;
                wsResultFailed.RetCode = (int)RT_CODE.RTC_DB_NOT_OPEN;
                wsResultFailed.RetMsg = "DataBase is not opened";
                return wsResultFailed;
            }
        }

        //
        // 摘要:
        // 依ContactID回傳聯絡人
        //
        // 參數:
        // DBid:
        // DB編號
        //
        // szContactID:
        // 查詢字串
        //
        // aCard:
        // 查詢結果
        //
        // 返回:
        // 成功：true，失敗：false
        public WSResult GetCard( Guid DBid, String szContactID, out WSCard aCard, int bDelete = 0 ) {
            // bDelete chooses live cards (0, the default) or cards in the recycle bin (1).
            SQLiteDB aDB = GetDB(DBid);
            if (aDB != null)
            {
                // The ID is escaped before being quoted. For ID a'b and bDelete 0 the text is
                // "ContactID = 'a''b' AND bDelete = 0".
                QueryCondiction aQuery = new QueryCondiction("ContactID = '" + EscapeSqlValue(szContactID) + "'" + " AND " + "bDelete = " + bDelete.ToString());
                List<WSCard> vCard = null;

                // Goes through the public list overload, so the database is looked up a second
                // time.
                WSResult wsResult = GetCard(DBid,
                                                aQuery,
                                                out vCard);

                if (wsResult.Success == true)
                {
                    aCard = null;
                    // Only the first match is returned. A successful query with no match still
                    // gives Success true with aCard null, so callers must check both.
                    if (vCard != null && vCard.Count > 0)
                    {
                        aCard = vCard[0];
                    }
                }
                else
                {
                    aCard = null;
                }
                return wsResult;

            }
            else
            {
                aCard = null;
                WSResult wsResultFailed = new WSResult();
                wsResultFailed.Success = false;
                wsResultFailed.RetCode = (int)RT_CODE.RTC_DB_NOT_OPEN;
                wsResultFailed.RetMsg = "DataBase is not opened";
                return wsResultFailed;
            }

        }

        //
        // 摘要:
        // 依查詢條件回傳聯絡人，使用Thread
        //
        // 參數:
        // DBid:
        // DB編號
        //
        // aQuery:
        // 查詢條件
        //
        // CommandID:
        // SQL指令編號，Thread中所發生之事件，皆以此ID為代號
        //
        // 返回:
        // 成功：true，失敗：false
        public WSResult GetCard(Guid DBid, QueryCondiction aQuery, Guid QueryID, DBLayer.ReturnGetCard Retcallback)
        {
            // Runs on a thread: the returned WSResult covers only starting the query, and rows
            // arrive through Retcallback tagged with the QueryID the caller supplies here.
            WSResult wsResult;
            SQLiteDB aDB = GetDB(DBid);
            if (aDB != null)
            {
                wsResult = aDB.GetCard(aQuery, QueryID, Retcallback);
            }
            else
            {
                wsResult = new WSResult();
                wsResult.Success = false;
                wsResult.RetCode = (int)RT_CODE.RTC_DB_NOT_OPEN;
                wsResult.RetMsg = "DataBase is not opened";
            }
            return wsResult;
        }

        //
        // 摘要:
        // 將SCard依新分類重新寫入DB中，不更改Create Time　
        //
        // 參數:
        // DBid:
        // DB編號
        //
        // vCard:
        // 待更新聯絡人
        //
        // 返回:
        // 成功：true，失敗：false
        public WSResult ModifyCardCategory(Guid DBid, WSCard aCard)
        {
            // The card's times are changed in memory before the write, and stay changed even if
            // the write fails.
            SQLiteDB aDB = GetDB(DBid);
            if (aDB != null)
            {
                aCard.UpdateTime(false, true, false, false, false); //only update modify time, no create time. see ModifyCardCategoryWithoutTime()
                return aDB.ModifyCardCategory(aCard);
            }
            WSResult wsResultFailed = new WSResult();
            wsResultFailed.Success = false;
            wsResultFailed.RetCode = (int)RT_CODE.RTC_DB_NOT_OPEN;
            wsResultFailed.RetMsg = "DataBase is not opened";
            return wsResultFailed;
        }

        //
        // 摘要:
        // 將SCard依新分類重新寫入DB中，不更改Create Time　
        //
        // 參數:
        // DBid:
        // DB編號
        //
        // vCard:
        // 待更新聯絡人
        //
        // 返回:
        // 成功：true，失敗：false
        public WSResult ModifyCardCategoryWithoutTime(Guid DBid, WSCard aCard)
        {
            // Same in-memory time update as ModifyCardCategory; only the SQLiteDB method called
            // differs.
            SQLiteDB aDB = GetDB(DBid);
            if (aDB != null)
            {
                aCard.UpdateTime(false, true, false, false, false); //only update modify time, no create time. see ModifyCardCategoryWithoutTime()
                return aDB.ModifyCardCategoryWithoutTime(aCard);
            }
            WSResult wsResultFailed = new WSResult();
            wsResultFailed.Success = false;
            wsResultFailed.RetCode = (int)RT_CODE.RTC_DB_NOT_OPEN;
            wsResultFailed.RetMsg = "DataBase is not opened";
            return wsResultFailed;
        }

        //
        // 摘要:
        // 將聯絡人指定Field，新增至DB
        //
        // 參數:
        // DBid:
        // DB編號
        //
        // LabelID:
        // 聯絡人所屬大類
        //
        // CardID:
        // 指定聯絡人
        //
        // vField:
        // 待新增Field
        //
        // bTransaction:
        // 是否使用Transaction
        //
        // 返回:
        // 成功：true，失敗：false
        public WSResult AddCardFields(Guid DBid, WCLabelID LabelID, String CardID, List<WSField> vField, bool bTransaction = false)
        {
            // Success is preset to false so the not-opened branch needs only a message and code.
            // The label enum is passed as its int value.
            WSResult myResult = new WSResult();
            myResult.Success = false;
            SQLiteDB aDB = GetDB(DBid);
            if (aDB != null)
            {
                myResult = aDB.AddCardFields((int) LabelID, CardID, vField, bTransaction);
            }
            else
            {
            myResult.RetMsg = "DataBase is not opened";
            myResult.RetCode = (int)RT_CODE.RTC_DB_NOT_OPEN;
            }
            return myResult;
        }

        //
        // 摘要:
        // 將聯絡人指定欄位資訊，更新至DB，該欄位若有記錄者，則修改；無記錄者，則新增
        //
        // 參數:
        // DBid:
        // DB編號
        //
        // LabelID:
        // 聯絡人所屬大類
        //
        // CardID:
        // 聯絡人編號
        //
        // vField:
        // 待修改欄位
        //
        // 返回:
        // 成功：true，失敗：false
        public WSResult ModifyCardFields(Guid DBid, WCLabelID LabelID, String CardID, List<WSField> vField)
        {
            // Whether each field is inserted or updated is decided by SQLiteDB.ModifyCardFields;
            // this layer only checks the handle.
            WSResult myResult = new WSResult();
            myResult.Success = false;
            SQLiteDB aDB = GetDB(DBid);
            if (aDB != null)
            {
                myResult = aDB.ModifyCardFields((int) LabelID, CardID, vField);
            }
            else
            {
                myResult.RetMsg = "DataBase is not opened";
                myResult.RetCode = (int)RT_CODE.RTC_DB_NOT_OPEN;
            }
            return myResult;
        }

        //
        // 摘要:
        // 依分類，取得聯絡人列表
        //
        // 參數:
        // DBid:
        // DB編號
        //
        // LabelID:
        // 取得聯絡人所屬大類
        //
        // CategoryID:
        // 取得聯絡人所屬中分類
        //
        // VCardID:
        // 輸出聯絡人陣列
        //
        // 返回:
        // 成功：true，失敗：false
        public WSResult GetCardList(Guid DBid, int LabelID, String CategoryID, out List<String> VCardID)
        {
            WSResult myResult = new WSResult();
            myResult.Success = false;
            SQLiteDB aDB = GetDB(DBid);
            // Set before the lookup, so an unknown handle yields an empty list, not null; on
            // success it is replaced by the list SQLiteDB returns.
            VCardID = new List<String>();
            if (aDB != null)
            {
                myResult = aDB.GetCardList(LabelID, CategoryID, out VCardID);
            }
            else
            {
                myResult.RetMsg = "DataBase is not opened";
                myResult.RetCode = (int)RT_CODE.RTC_DB_NOT_OPEN;
            }
            return myResult;
        }

        public WSResult GetDelectCardList(Guid DBid, int LabelID, out List<String> VCardID)
        {
            // Same shape as GetCardList: an empty list for an unknown handle, SQLiteDB's list
            // otherwise.
            WSResult myResult = new WSResult();
            myResult.Success = false;
            SQLiteDB aDB = GetDB(DBid);
            VCardID = new List<String>();
            if (aDB != null)
            {
                myResult = aDB.GetDelectCardList(LabelID, out VCardID);
            }
            else
            {
                myResult.RetMsg = "DataBase is not opened";
                myResult.RetCode = (int)RT_CODE.RTC_DB_NOT_OPEN;
            }
            return myResult;
        }

        //
        // 摘要:
        // 新增聯絡人
        //
        // 參數:
        // DBid:
        // DB編號
        //
        // aCard
        // 待新增聯絡人
        //
        // 返回:
        // 成功：true，失敗：false
        public WSResult AddCard(Guid DBid, WSCard aCard, bool bCheckDual, bool bCheckID, bool bTransaction = false)
        {
            // The log line reads aCard.CardID before any null check, so aCard must not be null.
            WSLog.WriteLog(m_EnviObj, "DBLayer", LOG_LEVEL.LV_NOTICE, "Add CardID: " + aCard.CardID + " Begin");

            WSResult wsResult = new WSResult();
            SQLiteDB aDB = GetDB(DBid);
            
            if (aCard != null)
            {
                // Packs the card's extra information into its stored form before any comparison or
                // write.
                aCard.PackExtraInfo();
            }

            if (aDB != null)
            {
                // Non-short-circuit OR: either flag leads to the same ID check below, and the two
                // flags have the same effect here. With both false the card is added with no
                // checks.
                if (bCheckID | bCheckDual)
                {
                    //Check Recycle CardID Exist, delete card
                    String szRecycleQuery = "Select count(*) From CardView Where ContactID = '" + EscapeSqlValue(aCard.CardID) + "' and LabelID = '" + ((int)aCard.LabelID).ToString() + "' and bDelete = " + Convert.ToInt32(true).ToString() + "";//bDelete = 1
                    // This text is a full SELECT statement, unlike the WHERE fragment built below.
                    // Convert.ToInt32(true) is 1, so it counts recycle-bin copies with the same ID
                    // and label; the call's result is ignored, and number_Recycle stays 0 if it
                    // fails.
                    QueryCondiction query_Recycle = new QueryCondiction(szRecycleQuery);
                    int number_Recycle = 0;
                    aDB.GetCardNumber(query_Recycle, ref number_Recycle);

                    // A recycle-bin copy with the same ID and label is deleted before the live
                    // check, outside any transaction.
                    if (number_Recycle > 0)
                    {
                        aDB.DeleteCard(aCard.CardID, (int)aCard.LabelID, false);
                    }

                    // For card ID 7 under label 2 this gives "ContactID = '7' and LabelID = '2'
                    // and bDelete = 0".
                    String szQuery = "ContactID = '" + EscapeSqlValue(aCard.CardID) + "' and LabelID = '" + ((int)aCard.LabelID).ToString() + "' and bDelete = " + Convert.ToInt32(false).ToString() + "";//bDelete = 0
                    QueryCondiction query = new QueryCondiction(szQuery);
                    List<WSCard> vLabelCard = null;

                    wsResult = aDB.GetCard(query, out vLabelCard);

                    if (wsResult.Success == true && vLabelCard.Count > 0)
                    {
                        //Skip same ID
                        int iLatestID = 0;
                        // Finds the index of the newest live copy. The first entry seeds the time,
                        // and only a strictly later time moves the index, so ties keep the
                        // earliest copy; for times 10:00, 12:00, 12:00 the index is 1.
                        DateTime dtLatestModifyTime = DateTime.Now;
                        for (int icard = 0; icard < vLabelCard.Count; icard++)
                        {
                            if (icard == 0)
                            {
                                dtLatestModifyTime = vLabelCard[icard].LastModifytime;
                            }
                            else if( vLabelCard[icard].LastModifytime > dtLatestModifyTime )
                            {
                                dtLatestModifyTime = vLabelCard[icard].LastModifytime;
                                iLatestID = icard;
                            }
                        }
                        // The incoming card wins only if it is strictly newer; an equal time
                        // counts as not newer and the card is skipped.
                        if (DateTime.Compare(vLabelCard[iLatestID].LastModifytime, aCard.LastModifytime) < 0) 
                        {
                            //modify existing record with a new card
                            aCard.UserFor = CARD_USE_FOR.CUF_MODIFY_ALL_TO_DB;
                            // The whole stored card is overwritten. RetCode is then forced to
                            // RTC_CARD_EXIST_UPDATE, while Success remains whatever SetCard
                            // returned.
                            wsResult = aDB.SetCard(aCard, false);
                            wsResult.RetCode = (int)RT_CODE.RTC_CARD_EXIST_UPDATE;

                            WSLog.WriteLog(m_EnviObj, "DBLayer", LOG_LEVEL.LV_NOTICE, "AddCard() has updated an existing ID: " + aCard.CardID);
                        }
                        else
                        {
                            // older card exist, skip
                            wsResult.Success = false;
                            wsResult.RetCode = (int)RT_CODE.RTC_ADD_ERROR_CARDID_EXIST;
                            wsResult.RetMsg = "Last modified time is not lastest.";

                            WSLog.WriteLog(m_EnviObj, "DBLayer", LOG_LEVEL.LV_NOTICE, "AddCard() skipped an existing ID: " + aCard.CardID);
                        }
                        // Both the update and the skip return here, so the End log line below is
                        // not written for them.
                        return wsResult;
                    }
                    
                    // ID not yet taken, check for duplicates
                    WSLog.WriteLog(m_EnviObj, "DBLayer", LOG_LEVEL.LV_WARN, "AddCard() find no existing ID. Will check next step.");
                    // A failed live-card query is logged and returned with code 29; a new card is
                    // added only when the query succeeded and found no live copy.
                    if (!wsResult.Success)
                    {
                        WSLog.WriteLog(m_EnviObj, "DBLayer", LOG_LEVEL.LV_WARN, wsResult.RetMsg);
                        wsResult.RetCode = 29;

                        return wsResult;
                    }

                    // ID nor duplicate found, add new
                    wsResult = aDB.AddCard(aCard, aCard.CreateTime, false);
                }
                else
                {
                    // Without checks the card is added with its own CreateTime, outside any
                    // transaction.
                    wsResult = aDB.AddCard(aCard, aCard.CreateTime, false);
                }

            }
            else
            {
                wsResult.Success = false;
                wsResult.RetCode = (int)RT_CODE.RTC_DB_NOT_OPEN;
                wsResult.RetMsg = "DataBase is not opened";
            }
            // Reached for a plain add, a not-opened handle and a failed live query; early returns
            // above skip it.
            WSLog.WriteLog(m_EnviObj, "DBLayer", LOG_LEVEL.LV_NOTICE, "Add CardID: " + aCard.CardID + " End");
            return wsResult;
        }
        //
        // 摘要:
        // 新增聯絡人
        //
        // 參數:
        // DBid:
        // DB編號
        //
        // aCard
        // 待新增聯絡人
        //
        // 返回:
        // 成功：true，失敗：false
        public WSResult AddCard(Guid DBid, WSCard aCard, bool bTransaction = false)
        {
            // The simpler add: no ID or recycle-bin checks, and bTransaction is passed on. aCard
            // must not be null, because the log line reads its ID first.
            WSLog.WriteLog(m_EnviObj, "DBLayer", LOG_LEVEL.LV_NOTICE, "Add CardID: " + aCard.CardID + " Begin");
            WSResult wsResult = new WSResult();
            SQLiteDB aDB = GetDB(DBid);
            if (aCard != null)
            {
                aCard.PackExtraInfo();
            }

            if (aDB != null)
            {
                wsResult = aDB.AddCard(aCard, bTransaction);
            }
            else
            {
                wsResult.Success = false;
                wsResult.RetCode = (int)RT_CODE.RTC_DB_NOT_OPEN;
                wsResult.RetMsg = "DataBase is not opened";
            }
            WSLog.WriteLog(m_EnviObj, "DBLayer", LOG_LEVEL.LV_NOTICE, "Add CardID: " + aCard.CardID + " End");
            return wsResult;
        }

        //
        // 摘要:
        // 新增多筆片，使用Thread
        //
        // 參數:
        // DBid:
        // DB編號
        //
        // vCard
        // 待新增聯絡人
        //
        // myDelegate:Delegate of ReturnMainThread.  
        //
        // CommandID：
        // 返回SQL指令編號，Thread中所發生之事件，皆以此ID為代號
        //
        // 返回:
        // 成功：true，失敗：false
        public WSResult AddCard(Guid DBid, List<WSCard> vCard, DBLayer.ReturnAddCard myDelegate, out Guid CommandID)
        {
            // CommandID stays empty unless SQLiteDB starts the batch; progress and per-card state
            // arrive through myDelegate tagged with that ID.
            SQLiteDB aDB = GetDB(DBid);
            CommandID = Guid.Empty;
            if (aDB != null)
            {
                return aDB.AddCard( vCard, myDelegate, out CommandID);
            }
            WSResult wsResultFailed = new WSResult();
            wsResultFailed.Success = false;
            wsResultFailed.RetCode = (int)RT_CODE.RTC_DB_NOT_OPEN;
            wsResultFailed.RetMsg = "DataBase is not opened";
            return wsResultFailed;
        }

        //
        // 摘要:
        // 設定指定聯絡人中之資料
        //
        // 參數:
        // DBid:
        // DB編號
        //
        // aCard:
        // 指定聯絡人
        //
        // 返回:
        // 成功：true，失敗：false
        public WSResult SetCard(Guid DBid, WSCard aCard, bool bTransaction = false)
        {
            // Logs the start and end times under the source name SQLiteDBLayer; a not-opened
            // handle logs only the start.
            DateTime start = DateTime.Now;
            WSLog.WriteLog(m_EnviObj, "SQLiteDBLayer", LOG_LEVEL.LV_NOTICE, "" + start.ToString());
            SQLiteDB aDB = GetDB(DBid);
            if (aDB != null)
            {
                if (aCard != null)
                {
                    aCard.PackExtraInfo();
                }

                // A null card skips PackExtraInfo and is still passed to SQLiteDB.SetCard.
                WSResult wsResult = aDB.SetCard(aCard, bTransaction);

                DateTime stop = DateTime.Now;
                WSLog.WriteLog(m_EnviObj, "SQLiteDBLayer", LOG_LEVEL.LV_NOTICE, "" + stop.ToString());
                return wsResult;
            }
            WSResult wsResultFailed = new WSResult();
            wsResultFailed.Success = false;
            wsResultFailed.RetCode = (int)RT_CODE.RTC_DB_NOT_OPEN;
            wsResultFailed.RetMsg = "DataBase is not opened";
            return wsResultFailed;
        }

        //
        // 摘要:
        // 設定多筆聯絡人資料,使用Thread
        //
        // 參數:
        // DBid:
        // DB編號
        //
        // aCard:
        // 指定聯絡人
        //
        // influence:
        // does it influence current category or not
        //
        // 返回:
        // 成功：true，失敗：false
        public WSResult SetCard(Guid DBid, List<WSCard> vCard, SQLiteDB.ReturnProgressPercentage myDelegate)
        {
            DateTime start = DateTime.Now;
            WSLog.WriteLog(m_EnviObj, "SQLiteDBLayer", LOG_LEVEL.LV_NOTICE, "" + start.ToString());
            SQLiteDB aDB = GetDB(DBid);
            if (aDB != null)
            {
                DateTime stop = DateTime.Now;
                WSLog.WriteLog(m_EnviObj, "SQLiteDBLayer", LOG_LEVEL.LV_NOTICE, "" + stop.ToString());
                // The batch is written by SQLiteDB, which reports progress through myDelegate.
                WSResult wsResult = aDB.SetCard(vCard,myDelegate);
                return wsResult;
            }

            WSResult wsResultFailed = new WSResult();
            wsResultFailed.Success = false;
            wsResultFailed.RetCode = (int)RT_CODE.RTC_DB_NOT_OPEN;
            wsResultFailed.RetMsg = "DataBase is not opened";
            return wsResultFailed;
        }

        //
        // 摘要:
        // 移除聯絡人指定類別
        //
        // 參數:
        // DBid:
        // DB 編號
        // CardID:
        // 指定聯絡人
        //
        // CategoryID:
        // 待移除聯絡人之類別
        //
        // 返回:
        // 成功：true，失敗：false
        public WSResult DeleteCardFromCategory(Guid DBid, String CardID, int LabelID)
        {
            // Removes the card with this ID from the given label's category through SQLiteDB.
            SQLiteDB aDB = GetDB(DBid);
            if (aDB != null)
            {
                return aDB.DeleteCardFromCategory(CardID, LabelID);

            }
            WSResult wsResultFailed = new WSResult();
            wsResultFailed.Success = false;
            wsResultFailed.RetCode = (int)RT_CODE.RTC_DB_NOT_OPEN;
            wsResultFailed.RetMsg = "DataBase is not opened";
            return wsResultFailed;
        }
        public WSResult DeleteCardFromCategory(Guid DBid, WSCard aCard)
        {
            SQLiteDB aDB = GetDB(DBid);
            if (aDB != null)
            {
                // The card's modify time is updated in memory first, so aCard must not be null;
                // the label comes from the card itself.
                aCard.UpdateTime(false, true, false, false, false);
                return aDB.DeleteCardFromCategory(aCard, (int) aCard.LabelID);
            }
            WSResult wsResultFailed = new WSResult();
            wsResultFailed.Success = false;
            wsResultFailed.RetCode = (int)RT_CODE.RTC_DB_NOT_OPEN;
            wsResultFailed.RetMsg = "DataBase is not opened";
            return wsResultFailed;
        }

        //
        // 摘要:
        // 從DB中刪除指定聯絡人
        //
        // 參數:
        // DBid:
        // DB編號
        //
        // aCard:
        // 聯絡人資訊
        //
        // 返回:
        // 成功：true，失敗：false
        public WSResult DeleteCard(Guid DBid, WSCard aCard, bool bTransaction = false)
        {
            SQLiteDB aDB = GetDB(DBid);
            if (aDB != null)
            {
                // WasteCard changes the in-memory card; the database row is then deleted by the
                // card's ID and label.
                aCard.WasteCard();
                return aDB.DeleteCard(aCard.CardID, (int)aCard.LabelID, bTransaction);

            }
            WSResult wsResultFailed = new WSResult();
            wsResultFailed.Success = false;
            wsResultFailed.RetCode = (int)RT_CODE.RTC_DB_NOT_OPEN;
            wsResultFailed.RetMsg = "DataBase is not opened";
            return wsResultFailed;
        }

        //
        // 摘要:
        // 把聯絡人指定子類刪除
        //
        // 參數:
        // DBid:
        // DB編號
        // CardID:
        // 指定聯絡人
        //
        // CategoryID:
        // 指定聯絡人的某一子類
        //
        // 返回:
        // 成功：true，失敗：false
        public WSResult DeleteCategoryInCard(Guid DBid, WSCard aCard, String CategoryID)
        {
            // Removes one category from the card through SQLiteDB.
            SQLiteDB aDB = GetDB(DBid);
            if (aDB != null)
            {
                return aDB.DeleteCategoryInCard(aCard, CategoryID);
            }
            WSResult wsResultFailed = new WSResult();
            wsResultFailed.Success = false;
            wsResultFailed.RetCode = (int)RT_CODE.RTC_DB_NOT_OPEN;
            wsResultFailed.RetMsg = "DataBase is not opened";
            return wsResultFailed;
        }

        //
        // 摘要:
        // 徹底配合在DB中刪除某子類所有聯絡人與子類
        //
        // 參數:
        // DBid:
        // DB編號
        // CardID:
        // 聯絡人編號
        //
        // LabelID:
        // 所屬Label
        //
        // 返回:
        // 成功：true，失敗：false
        public WSResult CleanLabel(Guid DBid, WCLabelID LabelID, List<DBLabel> vDBLabel, DBLayer.CleanLabelProgress myDelegate)
        {
            WSResult wsResult = new WSResult();
            SQLiteDB aDB = GetDB(DBid);
            if (aDB != null)
            {
                // Every entry of vDBLabel must carry the same LabelID; the first mismatch rejects
                // the whole call before anything is cleaned. An empty list passes this check.
                foreach (DBLabel aDBLabel in vDBLabel)
                {
                    if (aDBLabel.LabelID != LabelID)
                    {
                        wsResult.Success = false;
                        wsResult.RetCode = (int)RT_CODE.RTC_LABELCATEGORY_INVALID;
                        wsResult.RetMsg = "vDBLabel is invalid.";
                        return wsResult;
                    }
                }
                // The cleaning itself and its progress reports through myDelegate come from
                // SQLiteDB.CleanLabel.
                wsResult = aDB.CleanLabel(LabelID, vDBLabel, myDelegate);
            }
            else
            {
                wsResult.Success = false;
                wsResult.RetCode = (int)RT_CODE.RTC_DB_NOT_OPEN;
                wsResult.RetMsg = "DataBase is not opened";
            }
            return wsResult;
        }

        /// <summary>
        /// Records a change of a card in the change log that the next sync reads.
        /// </summary>
        public WSResult ChangeSyncCard(Guid DBid, CardModifyAction SyncCard)
        {
            // A new CardModifyAction is built on each call from GetDB's result. There is no
            // not-opened check here, so for an unknown handle the constructor receives null.
            return new CardModifyAction(GetDB(DBid), m_EnviObj).AddCardModifyAction(SyncCard);
        }

        //
        // 摘要:
        // 將回收桶中聯絡人進行「回復到」作業功能
        //
        // 參數:
        // DBid:
        // DB編號
        //
        // aCard:
        // 指定聯絡人
        //
        // 返回:
        // 成功：true，失敗：false
        public WSResult RestoreCard( Guid DBid, WSCard aCard ) {
            // Returns a card from the recycle bin through SQLiteDB.
            SQLiteDB aDB = GetDB(DBid);
            if (aDB != null)
            {
                return aDB.RestoreCard(aCard);
            }
            WSResult wsResultFailed = new WSResult();
            wsResultFailed.Success = false;
            wsResultFailed.RetCode = (int)RT_CODE.RTC_DB_NOT_OPEN;
            wsResultFailed.RetMsg = "DataBase is not opened";
            return wsResultFailed;
        }

        //
        // 摘要:
        // 快速查詢出比對指定內容聯絡人資訊,使用Thread
        //
        // 參數:
        // DBid:
        // DB編號
        // szKey:
        // 輸入待查詢資訊
        //
        // QueryID：
        // 輸出查詢指令編號，Thread中所發生之事件，皆以此ID為代號
        public WSResult QuickSearch(Guid DBid, String szKey, out Guid QueryID, DBLayer.ReturnGetCard Retcallback)
        {
            
            WSResult wsResult;
            SQLiteDB aDB = GetDB(DBid);
            // The QueryID is created before the lookup, so the caller gets a fresh Guid even when
            // the database is not open; the callback events carry that ID.
            QueryID = Guid.NewGuid();
            if (aDB != null)
            {
                wsResult = aDB.QuickSearch(szKey, QueryID, Retcallback);
            }
            else
            {
                wsResult = new WSResult();
                wsResult.Success = false;
                wsResult.RetCode = (int)RT_CODE.RTC_DB_NOT_OPEN;
                wsResult.RetMsg = "DataBase is not opened";
            }
            return wsResult;
        }

        //
        // 摘要:
        // 高階查詢，使用Thread
        //
        // 參數:
        // DBid:
        // DB編號
        //
        // vQuery:
        // 進階查詢條件陣列
        //
        // QueryID：
        // 輸出查詢指令編號，Thread中所發生之事件，皆以此ID為代號
        //
        // Relation:
        // 關係列表
        public WSResult AdvanceSearch(Guid DBid, List<QueryCondiction> vQuery, out Guid QueryID, Binding_Method Relation, DBLayer.ReturnGetCard Retcallback)
        {
            WSResult wsResult;
            SQLiteDB aDB = GetDB(DBid);
            // As in QuickSearch, a fresh QueryID is handed back before the database lookup. The
            // conditions in vQuery are combined with Relation by SQLiteDB.
            QueryID = Guid.NewGuid();
            if (aDB != null)
            {
                wsResult = aDB.AdvanceSearch(vQuery, QueryID, Relation, Retcallback);
            }
            else
            {
                wsResult = new WSResult();
                wsResult.Success = false;
                wsResult.RetCode = (int)RT_CODE.RTC_DB_NOT_OPEN;
                wsResult.RetMsg = "DataBase is not opened";
            }
            return wsResult;
        }

        public WSResult AdvanceSearch(Guid DBid, List<QueryCondiction> vQuery, Category targetCategory, out Guid QueryID, Binding_Method Relation, DBLayer.ReturnGetCard Retcallback)
        {
            WSResult wsResult;
            SQLiteDB aDB = GetDB(DBid);
            // Same as the overload above, with results limited to targetCategory by SQLiteDB.
            QueryID = Guid.NewGuid();
            if (aDB != null)
            {
                wsResult = aDB.AdvanceSearch(vQuery, targetCategory, QueryID, Relation, Retcallback);
            }
            else
            {
                wsResult = new WSResult();
                wsResult.Success = false;
                wsResult.RetCode = (int)RT_CODE.RTC_DB_NOT_OPEN;
                wsResult.RetMsg = "DataBase is not opened";
            }
            return wsResult;
        }

        //category
        //
        // 摘要:
        // 取得分類樹,並且透過ref傳回
        //
        // 參數:
        // DBid:
        // DB編號
        //
        // LabelID:
        // 指定大範圍
        //
        // DBTreeview
        // 輸出的分類樹
        //
        // 返回:
        // 成功：true，失敗：false
        public WSResult GetDBTree(Guid DBid, int LabelID, out WCTreeView DBTreeview)
        {

            // DBTreeview is null when the handle is unknown.
            SQLiteDB aDB = GetDB(DBid);
            if (aDB != null)
            {
                return aDB.GetCategoryTree(LabelID, out DBTreeview);
            }
            DBTreeview = null;
            WSResult wsResultFailed = new WSResult();
            wsResultFailed.Success = false;
            wsResultFailed.RetCode = (int)RT_CODE.RTC_DB_NOT_OPEN;
            wsResultFailed.RetMsg = "DataBase is not opened";
            return wsResultFailed;
        }

        //
        // 摘要:
        // 複寫，在DB中，新增指定大分類子類
        //
        // 參數:
        // DBid:
        // DB編號
        //
        // LabelID:
        // 指定大分類
        //
        // vCategory:
        // 輸入新增分類陣列
        //
        // 返回:
        // 成功：true，失敗：false
        public WSResult AddCategory(Guid DBid, WCLabelID LabelID, List<Category> vCategory) {
            // Adds a whole list of categories under the label through SQLiteDB.
            SQLiteDB aDB = GetDB(DBid);
            WSResult wsResult = new WSResult();
            if (aDB != null)
            {
                return aDB.AddCategory((int) LabelID, vCategory);
            }
            wsResult.Success = false;
            wsResult.RetCode = (int)RT_CODE.RTC_DB_NOT_OPEN;
            wsResult.RetMsg = "DataBase is not opened";
            return wsResult;
        }

        //
        // 摘要:
        // 在DB中，新增指定大分類子類
        //
        // 參數:
        // DBid:
        // DB編號
        //
        // LabelID:
        // 指定大分類
        //
        // CategoryID:
        // 待新增子類ID
        //
        // CategoryName:
        // 待新增子類名稱
        //
        // 返回:
        // 成功：true，失敗：false
        public WSResult AddCategory(Guid DBid, WCLabelID LabelID, String CategoryID, String CategoryName, ref DateTime CreatedTime, Boolean isUnCheckDuplicated = false)
        {
            // The label's category tree is loaded first and the node is added through that tree.
            // If the tree load fails or returns no tree, its result is returned and CreatedTime is
            // left unchanged.
            SQLiteDB aDB = GetDB(DBid);
            WSResult wsResult = new WSResult();
            if (aDB != null)
            {
                WCTreeView wcTreeView = null;
                wsResult = aDB.GetCategoryTree((int)LabelID, out wcTreeView);
                if (wsResult.Success == true && wcTreeView != null)
                {
                    Category Cate = new Category(null, null);
                    if (Cate != null)
                    {
                        // A new category is always placed directly under the label's root.
                        Cate.ParentID = WCSpecCategory.ConvertID2String(WCSpecCategory.GetRoot(LabelID));
                        Cate.LabelID = (int)LabelID;
                        Cate.CategoryID = CategoryID;
                        Cate.CategoryName = CategoryName;
                        // CreateTime and ModifyTime get the same instant, and that instant is also
                        // passed back through CreatedTime.
                        Cate.CreateTime = DateTime.Now;
                        Cate.ModifyTime = Cate.CreateTime;
                        CreatedTime = Cate.CreateTime;
                        // isUnCheckDuplicated goes to the tree node, which decides whether
                        // duplicate checking is skipped.
                        return wcTreeView.AddCategoryNode(Cate, isUnCheckDuplicated);
                    }
                    wsResult.Success = false;
                    wsResult.RetCode = 34;
                    wsResult.RetMsg = "category is null";
                    return wsResult;
                }
                return wsResult;
            }
            wsResult.Success = false;
            wsResult.RetCode = (int)RT_CODE.RTC_DB_NOT_OPEN;
            wsResult.RetMsg = "DataBase is not opened";
            return wsResult;
        }

        /// <summary>
        /// Same steps as the overload above, without handing back the creation time and without the
        /// duplicate flag.
        /// </summary>
        public WSResult AddCategory(Guid DBid, WCLabelID LabelID, String CategoryID, String CategoryName)
        {
            SQLiteDB aDB = GetDB(DBid);
            WSResult wsResult = new WSResult();
            if (aDB != null)
            {
                WCTreeView wcTreeView = null;
                wsResult = aDB.GetCategoryTree((int)LabelID, out wcTreeView);
                if (wsResult.Success == true && wcTreeView != null)
                {
                    Category Cate = new Category(null, null);
                    if (Cate != null)
                    {
                        Cate.ParentID = WCSpecCategory.ConvertID2String(WCSpecCategory.GetRoot(LabelID));
                        Cate.LabelID = (int)LabelID;
                        Cate.CategoryID = CategoryID;
                        Cate.CategoryName = CategoryName;
                        Cate.CreateTime = DateTime.Now;
                        Cate.ModifyTime = Cate.CreateTime;
                        return wcTreeView.AddCategoryNode(Cate);
                    }
                    wsResult.Success = false;
                    wsResult.RetCode = 34;
                    wsResult.RetMsg = "category is null";
                    return wsResult;
                }
                return wsResult;
            }
            wsResult.Success = false;
            wsResult.RetCode = (int)RT_CODE.RTC_DB_NOT_OPEN;
            wsResult.RetMsg = "DataBase is not opened";
            return wsResult;
        }

        //
        // 摘要:
        // 取得所有與指定大分類有關分類陣列
        //
        // 參數:
        // DBid:
        // DB編號
        //
        // LabelID:
        // 指定大分類
        //
        // vOutCategory:
        // 以陣列輸出
        //
        // 返回:
        // 成功：true，失敗：false
        public WSResult GetAllCategoryByLabel(Guid DBid, WCLabelID LabelID, out List<Category> vOutCategory) {
            // vOutCategory is a new list on every path, so an unknown handle yields an empty list.
            WSResult wsResult;
            SQLiteDB aDB = GetDB(DBid);
            List<Category> vInCategory = null;
            vOutCategory = new List<Category>();
            if (aDB != null)
            {
                wsResult = aDB.GetAllCategoryByLabel((int) LabelID, out vInCategory);
                foreach (Category cate in vInCategory)
                {
                    // The label's root and recycle categories are left out, so only categories a
                    // user can pick remain.
                    if (!WCSpecCategory.IsRoot(cate.CategoryID) && !WCSpecCategory.IsRecycle(cate.CategoryID))
                    {
                        vOutCategory.Add(cate);
                    }
                }
            }
            else
            {
                wsResult = new WSResult();
                wsResult.Success = false;
                wsResult.RetCode = (int)RT_CODE.RTC_DB_NOT_OPEN;
                wsResult.RetMsg = "DataBase is not opened";
            }
            return wsResult;
        }

        //
        // 摘要:
        // 取得所有與指定大分類有關分類陣列
        //
        // 參數:
        // DBid:
        // DB編號
        //
        // LabelID:
        // 指定大分類
        //
        // vOutCategory:
        // 以陣列輸出
        //
        // 返回:
        // 成功：true，失敗：false
        public WSResult GetAllCategory(Guid DBid, out List<Category> vOutCategory) {
            // Same filter as GetAllCategoryByLabel, but over the categories of every label.
            WSResult wsResult;
            SQLiteDB aDB = GetDB(DBid);
            List<Category> vInCategory = null;
            vOutCategory = new List<Category>();
            if (aDB != null)
            {
                wsResult = aDB.GetAllCategory(out vInCategory);
                foreach (Category cate in vInCategory)
                {
                    if (!WCSpecCategory.IsRoot(cate.CategoryID) && !WCSpecCategory.IsRecycle(cate.CategoryID))
                    {
                        vOutCategory.Add(cate);
                    }
                }
            }
            else
            {
                wsResult = new WSResult();
                wsResult.Success = false;
                wsResult.RetCode = (int)RT_CODE.RTC_DB_NOT_OPEN;
                wsResult.RetMsg = "DataBase is not opened";
            }
            return wsResult;
        }

        public WSResult GetAllCategoryByLabel_ForSearch(Guid DBid, WCLabelID LabelID, out List<Category> vOutCategory)
        {
            WSResult wsResult;
            SQLiteDB aDB = GetDB(DBid);
            List<Category> vInCategory = null;
            vOutCategory = new List<Category>();
            if (aDB != null)
            {
                wsResult = aDB.GetAllCategoryByLabel((int)LabelID, out vInCategory);
                foreach (Category cate in vInCategory)
                {
                    // Unlike GetAllCategoryByLabel, the root category is kept here and only the
                    // recycle category is dropped.
                    if (!WCSpecCategory.IsRecycle(cate.CategoryID))
                    {
                        vOutCategory.Add(cate);
                    }
                }
            }
            else
            {
                wsResult = new WSResult();
                wsResult.Success = false;
                wsResult.RetCode = (int)RT_CODE.RTC_DB_NOT_OPEN;
                wsResult.RetMsg = "DataBase is not opened";
            }
            return wsResult;
        }

        //
        // 摘要:
        // 在DB中，指定大類別子類，更改子類名稱，依指定子類ID
        //
        // 參數:
        // DBid:
        // DB編號
        //
        // LabelID:
        // 大類別
        //
        // szCategoryID:
        // 指定子類分類ID
        //
        // szCategoryName:
        // 輸入子類指定新名稱
        //
        // 返回:
        // 成功：true，失敗：false
        public WSResult SetCategoryName(Guid DBid, int LabelID, string szCategoryID, string szCategoryName)
        {
            // Renames the category through SQLiteDB; the modify-time overload below also hands
            // back the time written.
            SQLiteDB aDB = GetDB(DBid);
            WSResult wsResult = new WSResult();
            if (aDB != null)
            {
                wsResult = aDB.SetCategoryName(LabelID, szCategoryID, szCategoryName);
            }
            else
            {
                wsResult.Success = false;
                wsResult.RetCode = (int)RT_CODE.RTC_DB_NOT_OPEN;
                wsResult.RetMsg = "DataBase is not opened";
            }
            return wsResult;
        }

        public WSResult SetCategoryName(Guid DBid, int LabelID, string szCategoryID, string szCategoryName, ref DateTime MdyTime)
        {
            // MdyTime is passed by reference, so SQLiteDB can hand back the modify time it wrote.
            SQLiteDB aDB = GetDB(DBid);
            WSResult wsResult = new WSResult();
            if (aDB != null)
            {
                wsResult = aDB.SetCategoryName(LabelID, szCategoryID, szCategoryName, ref MdyTime);
            }
            else
            {
                wsResult.Success = false;
                wsResult.RetCode = (int)RT_CODE.RTC_DB_NOT_OPEN;
                wsResult.RetMsg = "DataBase is not opened";
            }
            return wsResult;
        }

        //
        // 摘要:
        // 在DB中，刪除指定未用於聯絡人之分類
        //
        // 參數:
        // DBid:
        // DB編號
        //
        // szCategoryID:
        // 指定分類ID
        //
        // 返回:
        // 成功：true，失敗：false
        public WSResult DeleteCategory(Guid DBid, string szCategoryID, bool bTransaction = true)
        {
            // bTransaction defaults to true here, unlike most other methods in this class.
            SQLiteDB aDB = GetDB(DBid);
            WSResult wsResult = new WSResult();
            if (aDB != null)
            {
                wsResult = aDB.DeleteCategory(szCategoryID, bTransaction);
            }
            else
            {
                wsResult.Success = false;
                wsResult.RetCode = (int)RT_CODE.RTC_DB_NOT_OPEN;
                wsResult.RetMsg = "DataBase is not opened";
            }
            return wsResult;
        }

        //
        // 摘要:
        // 在指定LabelID下，查詢是否有此分類名稱
        //
        // 參數:
        // DBid:
        // DB編號
        //
        // szCategoryName:
        // 分類名稱
        //
        // LabelID:
        // Label編號
        //
        // bExist:
        // 檢查分類名稱是否存在
        //
        // 返回:
        // 成功：true，失敗：false
        public WSResult IsCategoryNameExist(Guid DBid, string strCategoryName, int LabelID, ref bool bExist)
        {
            SQLiteDB aDB = GetDB(DBid);
            WSResult wsResult = new WSResult();
            if (aDB != null)
            {
                // bExist is only assigned when the handle is known; for an unknown handle it keeps
                // the caller's value.
                bExist = aDB.IsCategoryNameExist(strCategoryName, LabelID);
                // Success is set here because SQLiteDB returns only a bool; a lookup that fails
                // inside it shows up as bExist false, not as a failed result.
                wsResult.Success = true;
            }
            else
            {
                wsResult.Success = false;
                wsResult.RetCode = (int)RT_CODE.RTC_DB_NOT_OPEN;
                wsResult.RetMsg = "DataBase is not opened";
            }
            return wsResult;
        }

        // 摘要:
        // 拿出指名片罩聯絡人的內容來比較
        //
        // 參數:
        // aCard:
        // 使用者要加入的聯絡人
        //
        // 返回:
        // 將該聯絡人所有可能的內容出來
        public String CardFieldToString(WSCard aCard)
        {
            // Joins the card's content into one text in a fixed order: names, organization, phone,
            // address, email, web, corporation number, IMs, social, dates, birthday, nickname,
            // then the note after a line break. A null card gives "".
            if (aCard != null)
            {
                String szTarget = "";
                //add Name
                foreach (WSNameGroup aNameGroup in aCard.Name)
                {
                    szTarget += aNameGroup.ToFullText();
                }
                //add Company
                szTarget += aCard.Organization.ToText();
                //add Phone
                szTarget += aCard.Phone.ToText();
                //add Address
                szTarget += aCard.Address.ToText();
                //add Email
                szTarget += aCard.EMail.ToText();
                //add Web
                szTarget += aCard.Web.ToText();
                //add CorprationNum
                WSField aField = aCard.CorprationNum;
                if (aField != null)
                {
                    // Only this field gets a trailing line break added here; the other parts are
                    // joined as their own ToText returns them.
                    szTarget += aField.ToText(false) + "\r\n";
                }
                //add IMS
                szTarget += aCard.Ims.ToText();
                //Social
                szTarget += aCard.Social.ToText();
                //Date
                szTarget += aCard.Date.ToText();
                //add birthday
                szTarget += aCard.Birthday.ToString();

                //add nickname
                if (aCard.NickName != null)
                {
                    szTarget += aCard.NickName;
                }
                //add text
                if (aCard.Note != null)
                {
                    szTarget += "\r\n" + aCard.Note;
                }
                return szTarget;
            }
            return "";
        }

        /// <summary>
        /// Normalized comparison keys for one card, built by WSCardToCompareCard. name, email,
        /// phone and company each hold sorted tokens of one kind, and TargetString is all of them
        /// in that order.
        /// </summary>
        public class CompareCard : IComparable
        {
            public String TargetString;
            public String CardID;
            public Boolean IsTheSame;
            /// <summary>
            /// These start as "" so Length checks in the duplicate matching work even when a card
            /// has no such field.
            /// </summary>
            public String email = "";
            public String phone = "";
            public String company = "";
            public String name = "";
            public WSCard targetWSCard; 

            /// <summary>
            /// Orders by lower-cased TargetString. A null or empty other string sorts this card
            /// after it. A null this.TargetString sorts as an empty one.
            /// </summary>
            public int CompareTo(object obj)
            {
                String szFirst = "", szSecond = "";

                CompareCard aCompareCard = obj as CompareCard;

                if (aCompareCard != null)
                {
                    szFirst = this.TargetString ?? "";
                    szSecond = aCompareCard.TargetString;
                    if (string.IsNullOrEmpty(szSecond))
                    {
                        return 1;
                    }
                    szFirst = szFirst.ToLower();
                    szSecond = szSecond.ToLower();
                    // string.Compare here uses the current culture's ordering rules.
                    return string.Compare(szFirst, szSecond);
                }
                else
                {
                    return 1;
                }
            }
        }

        /// <summary>
        /// Reads every card in the database, keeps those whose first name group matches, turns the
        /// candidates into CompareCard keys, picks confirmed duplicates, and hands them to
        /// UpdateDuplicateCard; when no candidate is found the card is simply added.
        /// </summary>
        private WSResult CheckDuplicateCard3(Guid DBid, WSCard aCard, bool bTransaction) {
            List<WSCard> vDestCard = new List<WSCard>();
            WSResult wsResult = new WSResult();
            SQLiteDB aDB = GetDB(DBid);

            List<WSCard> vCard;
            // Every card is loaded and filtered in memory, so the cost grows with the size of the
            // database.
            wsResult = aDB.GetAllCards(out vCard);
            Boolean IsSameEmptyCard = false;

            //select name card for name
            if (aCard.Name.Count > 0)
            {
                // Candidate names are compared with ==, so case counts. Both names set means both
                // must match; otherwise whichever one is set must match. If the first name group
                // has neither set, no candidate is found and the card is added directly.
                if (aCard.Name[0].FirstName != null && aCard.Name[0].LastName != null)
                {
                    //read FirstName and LastName
                    var vSameFirstAndLastName = vCard.Where(data => (data.Name.Count > 0 &&
                                                    data.Name[0].FirstName != null &&
                                                    data.Name[0].LastName != null &&
                                                    data.Name[0].FirstName == aCard.Name[0].FirstName &&
                                                    data.Name[0].LastName == aCard.Name[0].LastName)
                                                  );
                    if (vSameFirstAndLastName != null)
                    {
                        vDestCard.AddRange(vSameFirstAndLastName);
                    }
                }
                else if (aCard.Name[0].FirstName != null)
                {
                    //read FirstName
                    var vSameFirstName = vCard.Where(data => (data.Name.Count > 0 &&
                                                    data.Name[0].FirstName != null &&
                                                    data.Name[0].FirstName == aCard.Name[0].FirstName)
                                                  );
                    if (vSameFirstName != null)
                    {
                        vDestCard.AddRange(vSameFirstName);
                    }
                }
                else if (aCard.Name[0].LastName != null)
                {
                    //read LastName
                    var vSameLastName = vCard.Where(data => (data.Name.Count > 0 &&
                                                    data.Name[0].LastName != null &&
                                                    data.Name[0].LastName == aCard.Name[0].LastName)
                                                  );
                    if (vSameLastName != null)
                    {
                        vDestCard.AddRange(vSameLastName);
                    }
                }
            }
            else
            {
                // A card without names is compared against all cards without names.
                var vWithoutName = vCard.Where(data => (data.Name.Count == 0)
                                                  );
                if (vWithoutName != null)
                {
                    vDestCard.AddRange(vWithoutName);
                }
                // A card without names, email, phone or organization is handled as an empty card,
                // matched further down by its full text.
                if (aCard.EMail.Count == 0 && aCard.Phone.Count == 0 && aCard.Organization.Count == 0)
                    IsSameEmptyCard = true;
            }
            //select name card for email , phone , other

            if (vDestCard.Count == 0)
            {
                //no similar card
                WSLog.WriteLog(m_EnviObj, "DBLayer", LOG_LEVEL.LV_WARN, "CheckDuplicateCard3 find no duplicate cards.");
                // No candidate: the card is added directly, outside any transaction.
                wsResult = aDB.AddCard(aCard, false);

                return wsResult;
            }

            // Candidates are sorted by TargetString, which sets the order in which
            // UpdateDuplicateCard later visits them.
            List<CompareCard> vCompareCard = WSCardListToCompareCardList(vDestCard);

            vCompareCard.Sort();

            // The incoming card gets the same key layout as the candidates, so the string
            // comparisons below line up.
            CompareCard aCompareCard = WSCardToCompareCard(aCard);
            // vDestCard is reused to collect only confirmed duplicates.
            vDestCard.Clear();

            if (IsSameEmptyCard == false)
            {
                foreach (var aCandidate in vCompareCard)
                {
                    // Name keys must be equal, and then the first test that applies decides. When
                    // both cards have emails, only the email counts: same names and phones but
                    // different emails give no match.
                    if (aCompareCard.name == aCandidate.name)
                    {
                        if (aCompareCard.email.Length > 0 && aCandidate.email.Length > 0)
                        {
                            //email no empty, check email
                            if (aCompareCard.email == aCandidate.email)
                            {
                                vDestCard.Add(aCandidate.targetWSCard);
                            }
                        }
                        else if (aCompareCard.phone.Length > 0 && aCandidate.phone.Length > 0 && aCompareCard.phone == aCandidate.phone)
                        {
                            //email empty, phone no empty, check phone
                            vDestCard.Add(aCandidate.targetWSCard);
                        }
                        else if (aCompareCard.company.Length > 0 && aCandidate.company.Length > 0 && aCompareCard.company == aCandidate.company)
                        {
                            //email empty, company no empty, check company
                            vDestCard.Add(aCandidate.targetWSCard);
                        }
                        else if( aCompareCard.name.Length > 0 && aCandidate.name.Length > 0 &&
                                 aCompareCard.email.Length == 0 && aCandidate.email.Length == 0 &&
                                 aCompareCard.phone.Length == 0 && aCandidate.phone.Length == 0 &&
                                 aCompareCard.company.Length == 0 && aCandidate.company.Length == 0)
                        {
                            // A match on names alone requires email, phone and company to be empty
                            // on both cards.
                            vDestCard.Add(aCandidate.targetWSCard);
                        }
                    }
                }
            }
            else
            {
                foreach (var aCandidate in vCompareCard)
                {
                    // Empty cards match on their whole text, excluding the card with the same
                    // CardID.
                    if( aCompareCard.TargetString == aCandidate.TargetString && aCompareCard.CardID != aCandidate.targetWSCard.CardID )
                        {
                        vDestCard.Add(aCandidate.targetWSCard);
                        }
                }
            }

            WSLog.WriteLog(m_EnviObj, "DBLayer", LOG_LEVEL.LV_WARN, "CheckDuplicateCard3 find " + vDestCard.Count + " duplicate cards.");
            wsResult = UpdateDuplicateCard(DBid, aCard, vDestCard, bTransaction);

            return wsResult;
        }
 
        /// <summary>
        /// For each duplicate the incoming card takes that duplicate's CardID and overwrites it
        /// only if strictly newer. Since aCard.CardID is changed on every pass, aCard ends up with
        /// the last duplicate's ID, and the returned result is that of the last pass.
        /// </summary>
        private WSResult UpdateDuplicateCard(Guid DBid, WSCard aCard, List<WSCard> vDestCard, bool bTransaction)
        {
            
            WSResult myResult = new WSResult();
            SQLiteDB aDB = GetDB(DBid);
            if (vDestCard.Count > 0)
            {
                foreach (WSCard DestCard in vDestCard)
                {
                    aCard.CardID = DestCard.CardID;
                    if (DestCard.LastModifytime < aCard.LastModifytime)
                    {
                        //modify dst card with new card
                        aCard.UserFor = CARD_USE_FOR.CUF_MODIFY_ALL_TO_DB;
                        myResult = aDB.SetCard(aCard, bTransaction);
                        // RetCode is forced to RTC_CARD_EXIST_UPDATE while Success keeps SetCard's
                        // value.
                        myResult.RetCode = (int)RT_CODE.RTC_CARD_EXIST_UPDATE;
                    }
                    else
                    {
                        // older card exist, skip
                        myResult.Success = false;
                        myResult.RetCode = (int)RT_CODE.RTC_ADD_ERROR_CARDID_EXIST;
                        myResult.RetMsg = "Last modified time is not lastest.";
                    }

                    if (myResult.Success == false)
                    {
                        WSLog.WriteLog(m_EnviObj, "DBLayer", LOG_LEVEL.LV_WARN, "UpdateDuplicateCard failed:" + myResult.RetMsg + " existing card ID: " + aCard.CardID);
                    }
                    else
                    {
                        WSLog.WriteLog(m_EnviObj, "DBLayer", LOG_LEVEL.LV_WARN, "UpdateDuplicateCard update:" + myResult.RetMsg + " existing card ID: " + aCard.CardID);
                    }
                }
            }
            else
            {
                WSLog.WriteLog(m_EnviObj, "DBLayer", LOG_LEVEL.LV_WARN, "UpdateDuplicateCard no duplicate found. ID: " + aCard.CardID);
                // An empty list means a plain add, and here bTransaction is passed on.
                return aDB.AddCard(aCard, bTransaction);
            }

            Console.WriteLine("after UpdateDuplicateCard: " + DateTime.Now.TimeOfDay.ToString());
            return myResult;
        }

        /// <summary>
        /// Builds keys by lower-casing each non-empty value, sorting each kind, and prefixing
        /// tokens with 0N, 1E, 2P or 3C, so TargetString lists names, emails, phones and companies
        /// in that order. For names Bob and ann the name key is "0Nann0Nbob".
        /// </summary>
        private CompareCard WSCardToCompareCard(WSCard aCard)
        {
            CompareCard aCompareCard = new CompareCard();
            if (aCard.Name.Count > 0)
            {
                List<String> vNames = new List<String>();
                List<String> vEmails = new List<String>();
                List<String> vCompanies = new List<String>();
                List<String> vPhones = new List<String>();

                for (int i = 0; i < aCard.Name.Count; i++)
                {
                    // Only the Name text is used here, not first or last name. If every value is
                    // empty, TargetString stays null, which CompareTo treats as empty.
                    if (!string.IsNullOrEmpty(aCard.Name[i].Name))
                        vNames.Add(aCard.Name[i].Name.ToLower());
                }
                vNames.Sort();

                for (int i = 0; i < aCard.EMail.Count; i++)
                {
                    if (!string.IsNullOrEmpty(aCard.EMail[i].ToString()))
                        vEmails.Add(aCard.EMail[i].ToString().ToLower());
                }
                vEmails.Sort();

                for (int i = 0; i < aCard.Organization.Count; i++)
                {
                    if (!string.IsNullOrEmpty(aCard.Organization[i].Company))
                        vCompanies.Add(aCard.Organization[i].Company.ToLower());
                }
                vCompanies.Sort();

                for (int i = 0; i < aCard.Phone.Count; i++)
                {

                    if (!string.IsNullOrEmpty(aCard.Phone[i].ToString()))
                        vPhones.Add(aCard.Phone[i].ToString().ToLower());
                }
                vPhones.Sort();

                foreach (String s in vNames)
                {
                    aCompareCard.TargetString += "0N" + s;
                    aCompareCard.name += "0N" + s;
                }
                foreach (String s in vEmails)
                {
                    aCompareCard.TargetString += "1E" + s;
                    aCompareCard.email += "1E" + s;
                }
                foreach (String s in vPhones)
                {
                    aCompareCard.TargetString += "2P" + s;
                    aCompareCard.phone += "2P" + s;
                }
                foreach (String s in vCompanies)
                {
                    aCompareCard.TargetString += "3C" + s;
                    aCompareCard.company += "3C" + s;
                }
                aCompareCard.CardID = aCard.CardID;
                aCompareCard.targetWSCard = aCard;
            }
            else
            {
                // No names but some email, phone or organization: the same keys without a name
                // token, so name stays "".
                if (aCard.Phone.Count > 0 || aCard.EMail.Count > 0 || aCard.Organization.Count > 0 )
                {
                    List<String> vEmails = new List<String>();
                    List<String> vCompanies = new List<String>();
                    List<String> vPhones = new List<String>();

                    for (int i = 0; i < aCard.EMail.Count; i++)
                    {
                        if (!string.IsNullOrEmpty(aCard.EMail[i].ToString()))
                            vEmails.Add(aCard.EMail[i].ToString().ToLower());
                    }
                    vEmails.Sort();

                    for (int i = 0; i < aCard.Organization.Count; i++)
                    {
                        if (!string.IsNullOrEmpty(aCard.Organization[i].Company))
                            vCompanies.Add(aCard.Organization[i].Company.ToLower());
                    }
                    vCompanies.Sort();

                    for (int i = 0; i < aCard.Phone.Count; i++)
                    {
                        if (!string.IsNullOrEmpty(aCard.Phone[i].ToString()))
                            vPhones.Add(aCard.Phone[i].ToString().ToLower());
                    }
                    vPhones.Sort();
                    
                    foreach (String s in vEmails)
                    {
                        aCompareCard.TargetString += "1E" + s;
                        aCompareCard.email += "1E" + s;
                    }
                    foreach (String s in vPhones)
                    {
                        aCompareCard.TargetString += "2P" + s;
                        aCompareCard.phone += "2P" + s;
                    }
                    foreach (String s in vCompanies)
                    {
                        aCompareCard.TargetString += "3C" + s;
                        aCompareCard.company += "3C" + s;
                    }
                    aCompareCard.CardID = aCard.CardID;
                    aCompareCard.targetWSCard = aCard;
                }
                else if (aCard.Phone.Count == 0 && aCard.EMail.Count == 0 && 
                          (aCard.Organization.Count == 0 || (aCard.Organization.Count>0 && aCard.Organization[0].Company.Length == 0)) )
                {
                    // Reached for a card with no names, phones, emails or organizations:
                    // TargetString is the card's whole text, and the four field keys stay "".
                    aCompareCard.TargetString = CardFieldToString(aCard);
                    aCompareCard.targetWSCard = aCard;
                    aCompareCard.CardID = aCard.CardID;
                }
                else
                {
                    //case error
                    Exception error2 = new Exception("Campere same card has a card which is not empty and not has value!");
                    throw error2;
                }
            }
            return aCompareCard;
        }
        /// <summary>
        /// Converts each card in list order; sorting is left to the caller.
        /// </summary>
        private List<CompareCard> WSCardListToCompareCardList(List<WSCard> vCard)
        {
            List<CompareCard> vCompareCard = new List<CompareCard>();
            foreach (WSCard aCard in vCard)
            {
                vCompareCard.Add(WSCardToCompareCard(aCard));
            }
            return vCompareCard;
        }

        //
        // 摘要:
        // Clean label delegate
        //
        // 參數:
        // uIndex:
        // the sequence of label process.
        //
        // uAmount:
        // the amount of this process labels.
        //
        // iPercentage:
        // process percentage.
        //
        // bError:
        // true, when clean operation failed or input aLabel List error.
        public delegate void CleanLabelProgress( UInt32 uIndex, UInt32 uAmount, UInt32 iPercentage, bool bError );

        //
        // 摘要:
        // return add card progress percentage and state by Delegate
        //
        // 參數:
        // CommandID:
        // SQL指令編號，Thread中所發生之事件，皆以此ID為代號
        //
        // aCard:
        // 聯絡人
        //
        // state:
        // SQL測試階段狀態
        //
        // fPercentage:
        // 進度百分比，有效性0～1
        public delegate void ReturnAddCard(Guid CommandID, ref WSCard aCard, SQLCommandState state, float fPercentage);

        //
        // 摘要:
        // return query card progress percentage and state by Delegate
        //
        // 參數:
        // CommandID:
        // SQL指令編號，Thread中所發生之事件，皆以此ID為代號
        //
        // aCard:
        // 聯絡人
        //
        // state:
        // SQLCommandstate.
        //
        // bUpdate:
        // 聯絡人內容有所變動
        public delegate void ReturnGetCard(Guid CommandID, ref WSCard aCard, SQLCommandState state, bool bUpdate);
    }
}
