/*
 * Manages one SQLite card database: it creates the file from a schema script, opens and closes it,
 * reads contacts and soft-deletes them, and passes card writes to a long-lived WSDBCard and
 * category work to a Category, both built around this object. Almost every method goes through the
 * single connection field. CreateFile holds that connection only while it runs the script and
 * seeds categories, then closes it, so OpenFile must be called before any read or write. Methods
 * that check the connection return NO_CONNECTION_DB when it is null instead of throwing. Results
 * come back as WSResult values, and failures are also logged. Queries, searches and bulk adds run
 * on worker threads, which are kept so SuspendQuery, CloseFile and the finalizer can abort them.
 */
namespace DORVAVIA
{
    using System;
    using System.Collections.Generic;
    using System.Data.SQLite;
    using System.IO;
    using System.Runtime.InteropServices;
    using System.Text;
    using WSBKernel;
    using WSBUtility;
    using DORVAVIA.WSDBCARD;

    public class SQLiteDB
    {
        private String m_DBPath = "";
        public const String ZEROID = "00000000-0000-0000-0000-000000000000";
        /// <summary>
        /// Callback type used by SetCard(List). It receives the whole-number percentage of cards
        /// written so far and whether the latest card succeeded. A failure call repeats the
        /// percentage reached before that card.
        /// </summary>
        public delegate void ReturnProgressPercentage(uint iPercentage, bool bOK);

        private EnviObj m_enviObj;
        /// <summary>
        /// OpenFile sets this from the file's ReadOnly attribute. The connection string still asks
        /// for a writable connection, so this flag is the only place the attribute is recorded.
        /// </summary>
        private bool m_bReadOnly;
        public bool bReadOnly
        {
            get
            {
                return m_bReadOnly;
            }
        }

        public string DBPath
        {
            get { return m_DBPath; }
        }

        /// <summary>
        /// OpenFile updates this when it is given a password, and so do SetDBPassword and
        /// ChangeDBPassword, so it holds the last key handed to the connection.
        /// </summary>
        private String m_strPassword = "";
        /// <summary>
        /// The one connection every query uses. Null means "not connected" to every method that
        /// checks it. OpenFile sets it, CreateFile sets it for its own run, and CloseFile, a failed
        /// open and RemoveUnfinishedFile clear it.
        /// </summary>
        private SQLiteConnection m_SqlConnect;
        /// <summary>
        /// Built with this object as its owner. It serves the category reads and writes that this
        /// class forwards, and it supplies the names attached to categories when cards are built
        /// from rows.
        /// </summary>
        private Category m_Category;
        private DORVAVIA.WSDBCARD.Fields m_Fields;
        /// <summary>
        /// The long-lived writer for add, modify, set, restore and delete. Each public write method
        /// wraps the caller's card in a short-lived WSDBCard and passes that wrapper here.
        /// </summary>
        private DORVAVIA.WSDBCARD.WSDBCard myCard;
        /// <summary>
        /// Only OpenFile sets this to true, and only when the new connection reports Open. It is
        /// cleared when that open throws and when CloseFile's move test succeeds. RunAnalyze also
        /// requires it.
        /// </summary>
        private bool m_bConnected;
        /// <summary>
        /// Query and search threads are added here when they start. Only SuspendQuery removes an
        /// entry, so finished threads stay listed until then. CloseFile and the finalizer go
        /// through the list to abort live ones.
        /// </summary>
        private List<MyThread> m_QueryPool = null;
        /// <summary>
        /// Holds the single bulk-add worker. A finished worker stays here until the next bulk
        /// AddCard replaces it. While it is alive, a new bulk add is refused.
        /// </summary>
        private AddThread m_AddThread = null;
        private Guid m_DBid;

        public string Password
        {
            get { return m_strPassword; }
            set { m_strPassword = value; }
        }

        public Guid DBid
        {
            get
            {
                return m_DBid;
            }

            set
            {
                m_DBid = value;
            }
        }

        public SQLiteConnection SqlConnect
        {
            get { return m_SqlConnect; }
        }

        public Category category
        {
            get { return m_Category; }
        }

        /// <summary>
        /// Logs only when an environment object was supplied. Most methods in this class call WSLog
        /// directly with the same environment object.
        /// </summary>
        public void WriteLog(string className, LOG_LEVEL level, string OutString)
        {
            if (m_enviObj != null)
            {
                WSLog.WriteLog(m_enviObj, className, level, OutString);
            }
        }

        /// <summary>
        /// The Category, Fields and WSDBCard helpers are built with this object before the
        /// environment object is stored. The environment object is taken by ref but only its
        /// reference is kept. No connection exists until CreateFile or OpenFile runs.
        /// </summary>
        public SQLiteDB(ref EnviObj enviObj)
        {
            m_Category = new Category(this, null);
            m_Fields = new DORVAVIA.WSDBCARD.Fields(this);
            myCard = new DORVAVIA.WSDBCARD.WSDBCard(this);

            m_enviObj = enviObj;
            m_QueryPool = new List<MyThread>();
            m_strPassword = "";
            m_DBPath = "";
            m_bConnected = false;
        }

        /// <summary>
        /// The finalizer aborts query threads that are still alive, but only QueryThread instances;
        /// live SearchThreads and the add worker are not aborted here. It disposes the card writer
        /// and then empties the pool.
        /// </summary>
        ~SQLiteDB()
        {
            m_enviObj = null;
            m_SqlConnect = null;

            if (myCard != null)
            {
                myCard.Dispose();
                myCard = null;
            }            

            m_AddThread = null;

            foreach (MyThread myThread in m_QueryPool)
            {
                if (myThread is QueryThread && myThread.IsAlive())
                {
                    myThread.Abort();
                }
            }

            m_QueryPool.Clear();
            m_QueryPool = null;
        }

        /// <summary>
        /// Doubles each single quote so the text can sit inside a '...' SQL literal. For example,
        /// O'Neil becomes O''Neil. Null is returned unchanged, and string concatenation then
        /// inserts nothing.
        /// </summary>
        private static String EscapeSqlText(String szText)
        {
            return szText == null ? szText : szText.Replace("'", "''");
        }

        /// <summary>
        /// Get database type
        /// </summary>
        /// <param name="szDbType"></param>
        /// <returns>WSResult</returns>
        public WSResult GetDataBaseType(out String szDbType)
        {
            // Reads the DBType column of the first DbInfo row. A missing row or a NULL value
            // leaves szDbType as an empty string and still reports success. Only SQLiteException
            // is turned into EXECUTE_DB_EXCEPTION; other exceptions reach the caller.
            WSResult aResult = new WSResult();

            szDbType = "";
            if (m_SqlConnect != null)
            {
                String szDBTypeCommand = "Select DBType From DbInfo;";
                using (SQLiteCommand aCommand = new SQLiteCommand(szDBTypeCommand, m_SqlConnect))
                {
                    try
                    {
                        using (SQLiteDataReader aReader = aCommand.ExecuteReader())
                        {
                            if (aReader.Read() && !aReader.IsDBNull(0))
                            {
                                szDbType = aReader.GetString(0);
                            }
                        }

                        aResult.Success = true;
                    }
                    catch (SQLiteException e)
                    {
                        aResult.Success = false;
                        aResult.RetMsg = e.Message;
                        aResult.RetCode = (int)RESULT_CODE.EXECUTE_DB_EXCEPTION;
                        WSLog.WriteLog(m_enviObj, "SQLiteDB", LOG_LEVEL.ERROR, aResult.RetMsg);
                    }
                }
            }
            else
            {
                aResult.RetMsg = "DB isn't connected";
                aResult.RetCode = (int)RESULT_CODE.NO_CONNECTION_DB;
                aResult.Success = false;
            }

            return aResult;
        }

        /// <summary>
        /// Set database type
        /// </summary>
        /// <param name="szDbType"></param>
        /// <returns>WSResult</returns>
        public WSResult SetDataBaseType(String szDbType)
        {
            WSResult aResult = new WSResult();
            // The update has no WHERE clause, so it rewrites DBType on every DbInfo row. The
            // outcome comes from ExCuteComand.
            String Command = "Update DbInfo Set DBType = '" + EscapeSqlText(szDbType) + "';";
            return ExCuteComand(Command);
        }

        /// <summary>
        /// Get database version
        /// </summary>
        /// <param name="szVersion"></param>
        /// <returns>WSResult version</returns>
        public WSResult GetDataBaseVersion(out String szVersion)
        {
            // Reads Version from the first DbInfo row the same way GetDataBaseType reads DBType.
            // No row leaves szVersion empty and still reports success.
            WSResult aResult = new WSResult();
            szVersion = "";
            if (m_SqlConnect != null)
            {
                String szDBVersionCommand = "Select Version From DbInfo;";
                using (SQLiteCommand aCommand = new SQLiteCommand(szDBVersionCommand, m_SqlConnect))
                {
                    try
                    {
                        using (SQLiteDataReader aReader = aCommand.ExecuteReader())
                        {
                            if (aReader.Read())
                            {
                                szVersion = aReader.GetString(0);
                            }
                        }

                        aResult.Success = true;
                    }
                    catch (SQLiteException e)
                    {
                        aResult.Success = false;
                        aResult.RetMsg = e.Message;
                        aResult.RetCode = (int)RESULT_CODE.EXECUTE_DB_EXCEPTION;
                        WSLog.WriteLog(m_enviObj, "SQLiteDB", LOG_LEVEL.ERROR, aResult.RetMsg);
                    }
                }
            }
            else
            {
                aResult.RetMsg = "DB isn't connected";
                aResult.RetCode = (int)RESULT_CODE.NO_CONNECTION_DB;
                aResult.Success = false;
            }

            return aResult;
        }

        /// <summary>
        /// Set database version
        /// </summary>
        /// <param name="szVersion"></param>
        /// <returns>WSResult</returns>
        public WSResult SetDataBaseVersion(String szVersion)
        {
            WSResult aResult = new WSResult();
            // Rewrites Version on every DbInfo row. CreateFile calls this for multi-layer
            // databases while its temporary connection is set.
            String Command = "Update DbInfo Set Version = '" + EscapeSqlText(szVersion) + "';";
            return ExCuteComand(Command);
        }


        /// <summary>
        /// Counts the undeleted rows (bDelete = 0) that match both label and contact ID. The result
        /// of ExCuteComand is not checked: a failed count leaves icount at 0, so a query error
        /// looks the same as "card absent".
        /// </summary>
        private bool IsCardExist(String CardID, int LabelID)
        {
            int icount = 0;
            String SearchCardCommand = "Select count(*) From Contact Where LabelID = '" + LabelID.ToString() + "' And ContactID = '" + EscapeSqlText(CardID) + "' And bDelete = 0";
            ExCuteComand(SearchCardCommand, out icount);
            if (icount > 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Set database password
        /// </summary>
        /// <param name="strPWD"></param>
        /// <returns>WSResult</returns>
        public WSResult SetDBPassword(string strPWD)
        {
            WSResult aResult = new WSResult();
            // SetPassword supplies the key the connection uses when it opens, while
            // ChangeDBPassword re-keys an already open database. Either way the new key is
            // recorded in Password.
            if (m_SqlConnect != null)
            {
                m_SqlConnect.SetPassword(strPWD);
                Password = strPWD;
                aResult.Success = true;
            }
            else
            {
                aResult.Success = false;
                aResult.RetCode = (int)RESULT_CODE.NO_CONNECTION_DB;
                aResult.RetMsg = "Db isn't connected.";
            }

            return aResult;
        }

        /// <summary>
        /// Change database password
        /// </summary>
        /// <param name="strPWD"></param>
        /// <returns>WSResult</returns>
        public WSResult ChangeDBPassword(string strPWD)
        {
            WSResult aResult = new WSResult();
            if (m_SqlConnect != null)
            {
                // ChangePassword re-encrypts the open database with the new key, so later opens
                // need the new password. Exceptions from the library are not caught here.
                m_SqlConnect.ChangePassword(strPWD);
                Password = strPWD;
                aResult.Success = true;
            }
            else
            {
                aResult.Success = false;
                aResult.RetCode = (int)RESULT_CODE.NO_CONNECTION_DB;
                aResult.RetMsg = "Db isn't connected.";
            }

            return aResult;
        }

        /// <summary>
        /// Get the tree view structure of all card list
        /// </summary>
        /// <param name="LabelID"></param>
        /// <returns>WCTreeView</returns>
        public WCTreeView GetDBTree(int LabelID)
        {
            WCTreeView DBTreeview = null;
            WSResult aResult = new WSResult();
            // The WSResult from GetCategoryTree is not passed on. A caller sees only the tree,
            // which is null when the category helper is missing.
            aResult = GetCategoryTree(LabelID, out DBTreeview);

            return DBTreeview;
        }

        /// <summary>
        /// Get card list which contain search CategoryID
        /// </summary>
        /// <param name="CategoryID"></param>
        /// <param name="VCardID"></param>
        /// <returns>WSResult</returns>
        public WSResult GetCardList(int LabelID, String CategoryID, out List<String> VCardID)
        {
            WSResult aResult = new WSResult();
            String SearchCardListCommand = "";
            // The output list is created before any check, so callers get an empty list, never
            // null, even when the connection is absent.
            VCardID = new List<String>();

            // Chooses the query from the special category IDs. Root lists every undeleted contact
            // of the label. Recycle lists deleted ones. Any other ID is matched as a substring of
            // the stored CategoryID text, because that column can hold several categories and is
            // parsed by FromDBString when cards are built.
            if (WCSpecCategory.IsRoot(CategoryID))
            {
                SearchCardListCommand = "Select ContactID From Contact Where LabelID = '" + LabelID.ToString() + "' And bDelete = 0";
            }
            else if (WCSpecCategory.IsUnFiled(CategoryID))
            {
                //查詢未歸類
                return GetDelectCardList(LabelID, out VCardID);

            }
            else if (WCSpecCategory.IsRecycle(CategoryID))
            {
                SearchCardListCommand = "Select ContactID From Contact Where LabelID = '" + LabelID.ToString() + "' And bDelete = 1";
            }
            else
            {
                SearchCardListCommand = "Select ContactID From Contact Where LabelID = '" + LabelID.ToString() + "' And CategoryID like '%" + EscapeSqlText(CategoryID) + "%' And bDelete = 0";
            }

            if (m_SqlConnect != null)
            {
                // Each row yields one ContactID. A contact appears once per Contact row, so if a
                // contact has several rows its ID is added each time.
                using (SQLiteCommand aCommand = new SQLiteCommand(SearchCardListCommand, m_SqlConnect))
                {
                    aCommand.CommandType = System.Data.CommandType.Text;
                    try
                    {
                        aResult.Success = false;
                        using (SQLiteDataReader aReader = aCommand.ExecuteReader())
                        {
                            String ContactID = "";

                            while (aReader.Read())
                            {
                                ContactID = aReader.GetString(0);
                                VCardID.Add(ContactID);
                            }

                            aResult.Success = true;
                        }
                    }
                    catch (Exception ex)
                    {
                        aResult.Success = false;
                        aResult.RetMsg = ex.Message;
                        aResult.RetCode = (int)EXECUTE_CARD_COMMAND_ERROR.EXCEUTE_READER_FAIL;
                        WSLog.WriteLog(m_enviObj, "SQLiteDB", LOG_LEVEL.ERROR, aResult.RetMsg);
                    }
                }
            }
            else
            {
                aResult.Success = false;
                aResult.RetCode = (int)RESULT_CODE.NO_CONNECTION_DB;
                aResult.RetMsg = "Db isn't connected.";
            }


            return aResult;
        }


        /// <summary>
        /// 取得cardlist
        /// </summary>
        /// <param name="LabelID"></param>
        /// <param name="VCardID"></param>
        /// <returns></returns>
        public WSResult GetCardList(int LabelID, out List<String> VCardID)
        {
            WSResult aResult = new WSResult();
            VCardID = new List<String>();
            // Unlike the category overload, this one has no bDelete filter, so deleted and live
            // contacts of the label are both listed. CleanLabel relies on this overload.
            String SearchCardListCommand = "Select ContactID From Contact Where LabelID = '" + LabelID.ToString() + "'";

            if (m_SqlConnect != null)
            {
                using (SQLiteCommand aCommand = new SQLiteCommand(SearchCardListCommand, m_SqlConnect))
                {
                    aCommand.CommandType = System.Data.CommandType.Text;
                    try
                    {
                        aResult.Success = false;
                        using (SQLiteDataReader aReader = aCommand.ExecuteReader())
                        {
                            String ContactID = "";

                            while (aReader.Read())
                            {
                                ContactID = aReader.GetString(0);
                                VCardID.Add(ContactID);
                            }

                            aResult.Success = true;
                        }
                    }
                    catch (Exception ex)
                    {
                        aResult.Success = false;
                        aResult.RetMsg = ex.Message;
                        aResult.RetCode = (int)EXECUTE_CARD_COMMAND_ERROR.EXCEUTE_READER_FAIL;
                        WSLog.WriteLog(m_enviObj, "SQLiteDB", LOG_LEVEL.ERROR, aResult.RetMsg);
                    }
                }
            }
            else
            {
                aResult.Success = false;
                aResult.RetCode = (int)RESULT_CODE.NO_CONNECTION_DB;
                aResult.RetMsg = "Db isn't connected.";
            }



            return aResult;
        }

        /// <summary>
        /// Lists contacts of the label marked bDelete = 1. GetCardList routes the unfiled special
        /// category here too. Unlike the shared-style readers above, a missing connection is also
        /// logged.
        /// </summary>
        public WSResult GetDelectCardList(int LabelID, out List<String> VCardID)
        {
            WSResult aResult = new WSResult();
            VCardID = new List<string>();
            String SearchCardListCommand = "Select ContactID From Contact Where LabelID = '" + LabelID.ToString() + "' And bDelete = 1";

            if (m_SqlConnect != null)
            {
                using (SQLiteCommand aCommand = new SQLiteCommand(SearchCardListCommand, m_SqlConnect))
                {
                    aCommand.CommandType = System.Data.CommandType.Text;
                    try
                    {
                        aResult.Success = false;
                        using (SQLiteDataReader aReader = aCommand.ExecuteReader())
                        {
                            String ContactID = "";

                            while (aReader.Read())
                            {
                                ContactID = aReader.GetString(0);
                                VCardID.Add(ContactID);
                            }

                            aResult.Success = true;
                        }
                    }
                    catch (Exception ex)
                    {
                        aResult.Success = false;
                        aResult.RetMsg = ex.Message;
                        aResult.RetCode = (int)EXECUTE_CARD_COMMAND_ERROR.EXCEUTE_READER_FAIL;
                        WSLog.WriteLog(m_enviObj, "SQLiteDB", LOG_LEVEL.ERROR, aResult.RetMsg);
                    }
                }
            }
            else
            {
                aResult.Success = false;
                aResult.RetCode = (int)RESULT_CODE.NO_CONNECTION_DB;
                aResult.RetMsg = "Db isn't connected.";
                WSLog.WriteLog(m_enviObj, "SQLiteDB", LOG_LEVEL.ERROR, aResult.RetMsg);
            }


            return aResult;
        }

        /// <summary>
        /// Get amount of card which conlud search Category
        /// </summary>
        /// <param name="aQuery"></param>
        /// <param name="number"></param>
        /// <returns>WSResult</returns>
        public WSResult GetCardNumber(QueryCondiction aQuery, ref int number)
        {
            // The count query comes whole from aQuery.ToString(). The ref number is written only
            // on success, so on failure the caller's previous value stays.
            WSResult aResult = new WSResult();
            int count = 0;
            aResult = ExCuteComand(aQuery.ToString(), out count);
            if (aResult.Success)
            {
                number = count;
            }

            return aResult;
        }

        /// <summary>
        /// Only root and recycle are treated as special here. Every other ID, including other
        /// special ones, takes the substring branch. The number is always overwritten, so it
        /// becomes 0 when the count fails.
        /// </summary>
        public WSResult GetCardNumber(int LabelID, String strCategoryID, ref int number)
        {
            WSResult aResult = new WSResult();
            string GetCardNumberCommand;
            if (WCSpecCategory.IsRoot(strCategoryID))
            {
                GetCardNumberCommand = "Select Count(*) From Contact Where LabelID = '" + LabelID.ToString() + "' And bDelete = 0";
            }
            else if (WCSpecCategory.IsRecycle(strCategoryID))
            {
                GetCardNumberCommand = "Select Count(*) From Contact Where LabelID = '" + LabelID.ToString() + "' And bDelete = 1";
            }
            else
            {
                GetCardNumberCommand = "Select Count(*) From Contact Where LabelID = '" + LabelID.ToString() + "' And CategoryID like '%" + EscapeSqlText(strCategoryID) + "%' And bDelete = 0";
            }

            int count = 0;
            aResult = ExCuteComand(GetCardNumberCommand, out count);
            number = count;

            return aResult;
        }

        /// <summary>
        /// Get detail over one card, which include search category
        /// </summary>
        /// <param name="aQuery"></param>
        /// <param name="vCard"></param>
        /// <returns>WSResult</returns>
        public WSResult GetCard(QueryCondiction aQuery, out List<WSCard> vCard)
        {
            WSResult aResult = new WSResult();
            vCard = new List<WSCard>();

            // aQuery supplies only the WHERE condition. Ordering by ContactID puts every row of
            // one contact next to the others, which the grouping loop below depends on.
            String SearchCardListCommand = "Select * From  CardView Where " + aQuery.ToString() + " Order By ContactID";
            if (m_SqlConnect != null)
            {
                using (SQLiteCommand aCommand = new SQLiteCommand(SearchCardListCommand, m_SqlConnect))
                {
                    aCommand.CommandType = System.Data.CommandType.Text;
                    try
                    {
                        aResult.Success = false;

                        using (SQLiteDataReader aReader = aCommand.ExecuteReader())
                        {
                            // Tracks the contact being filled. Each CardView row carries one
                            // field: column 0 is the label, 1 the category text, 3 the contact ID,
                            // 5 the field ID and 6 the field value. Column 4 is not read here.
                            String ContactID = "";

                            while (aReader.Read())
                            {
                                int LabelID = aReader.GetInt32(0);
                                String CategoryID = aReader.GetString(1);
                                bool bDelete = aReader.GetBoolean(2);
                                String Value = aReader.GetString(3);
                                int iFieldID = aReader.GetInt32(5);
                                String filedValue = aReader.GetString(6);


                                WSField sid = new WSField(WCFieldID.Card_ID);
                                if (sid != null) sid.SetValue(Value);

                                WSField aField = new WSField((WCFieldID)iFieldID);
                                if (aField != null) aField.SetStringFromDB(filedValue);

                                // A new contact ID starts a new card. That card gets the ID field,
                                // the label, its parsed categories with names looked up, and the
                                // row's field. A repeated ID adds the field to the last card. For
                                // example, rows (A, name), (A, phone), (B, name) give two cards: A
                                // with name and phone, B with name.
                                if (ContactID.CompareTo(Value) != 0)
                                {
                                    WSCard aCard = new WSCard(CARD_USE_FOR.CUF_GET_FROM_DB);
                                    if (aCard != null)
                                    {
                                        aCard.LabelID = (WCLabelID)LabelID;

                                        aCard.SetField(ref sid);
                                        aCard.Category.FromDBString(CategoryID);
                                        for (int i = 0; i < aCard.Category.Count; i++)
                                        {
                                            String cateName = m_Category.GetCategoryName(aCard.Category[i].ID);
                                            aCard.Category[i].Name = cateName;
                                        }
                                        aCard.SetField(ref aField);

                                        vCard.Add(aCard);
                                        ContactID = Value;
                                    }
                                }
                                else
                                {
                                    vCard[vCard.Count - 1].SetField(ref aField);
                                }
                            }

                            // RestoreExtraInfo runs only after every row has been read, so each
                            // card has all its fields before it rebuilds its extra data. On an
                            // exception, vCard keeps the cards built so far but the result reports
                            // failure.
                            foreach (WSCard aCard in vCard)
                            {
                                if (aCard != null)
                                {
                                    aCard.RestoreExtraInfo();
                                }
                            }
                            aResult.Success = true;
                        }
                    }
                    catch (Exception ex)
                    {
                        aResult.Success = false;
                        aResult.RetMsg = ex.Message;
                        aResult.RetCode = (int)EXECUTE_CARD_COMMAND_ERROR.EXCEUTE_READER_FAIL;
                        WSLog.WriteLog(m_enviObj, "SQLiteDB", LOG_LEVEL.ERROR, aResult.RetMsg);
                    }
                }
            }
            else
            {
                aResult.Success = false;
                aResult.RetCode = (int)RESULT_CODE.NO_CONNECTION_DB;
                aResult.RetMsg = "Db isn't connected.";
                WSLog.WriteLog(m_enviObj, "SQLiteDB", LOG_LEVEL.ERROR, aResult.RetMsg);
            }

            return aResult;
        }

        /// <summary>
        /// Get detail over one card
        /// </summary>
        /// <param name="vCard"></param>
        /// <returns>WSResult</returns>
        public WSResult GetAllCards(out List<WSCard> vCard)
        {
            WSResult aResult = new WSResult();
            vCard = new List<WSCard>();
            // Same row-to-card grouping as the query overload of GetCard, over all undeleted rows
            // of every label, ordered by ContactID.
            String SearchCardListCommand = "Select * From CardView WHERE bDelete = 0 Order By ContactID";

            if (m_SqlConnect != null)
            {
                using (SQLiteCommand aCommand = new SQLiteCommand(SearchCardListCommand, m_SqlConnect))
                {
                    aCommand.CommandType = System.Data.CommandType.Text;
                    try
                    {
                        aResult.Success = false;
                        using (SQLiteDataReader aReader = aCommand.ExecuteReader())
                        {
                            String ContactID = "";

                            while (aReader.Read())
                            {
                                int LabelID = aReader.GetInt32(0);
                                String CategoryID = aReader.GetString(1);
                                bool bDelete = aReader.GetBoolean(2);
                                String Value = aReader.GetString(3);
                                int iFieldID = aReader.GetInt32(5);
                                String filedValue = aReader.GetString(6);
                                WSField sid = new WSField(WCFieldID.Card_ID);
                                if (sid != null) sid.SetValue(Value);

                                WSField aField = new WSField((WCFieldID)iFieldID);
                                if (aField != null) aField.SetStringFromDB(filedValue);

                                if (ContactID.CompareTo(Value) != 0)
                                {
                                    WSCard aCard = new WSCard(CARD_USE_FOR.CUF_GET_FROM_DB);
                                    if (aCard != null)
                                    {
                                        aCard.LabelID = (WCLabelID)LabelID;

                                        aCard.SetField(ref sid);
                                        aCard.Category.FromDBString(CategoryID);
                                        for (int i = 0; i < aCard.Category.Count; i++)
                                        {
                                            String cateName = m_Category.GetCategoryName(aCard.Category[i].ID);
                                            aCard.Category[i].Name = cateName;
                                        }
                                        aCard.SetField(ref aField);

                                        vCard.Add(aCard);
                                        ContactID = Value;
                                    }
                                }
                                else
                                {
                                    vCard[vCard.Count - 1].SetField(ref aField);
                                }
                            }

                            foreach (WSCard aCard in vCard)
                            {
                                if (aCard != null)
                                {
                                    aCard.RestoreExtraInfo();
                                }
                            }
                            aResult.Success = true;
                        }
                    }
                    catch (Exception ex)
                    {
                        aResult.Success = false;
                        aResult.RetMsg = ex.Message;
                        aResult.RetCode = (int)EXECUTE_CARD_COMMAND_ERROR.EXCEUTE_READER_FAIL;
                        WSLog.WriteLog(m_enviObj, "SQLiteDB", LOG_LEVEL.ERROR, aResult.RetMsg);
                    }
                }
            }
            else
            {
                aResult.Success = false;
                aResult.RetCode = (int)RESULT_CODE.NO_CONNECTION_DB;
                aResult.RetMsg = "Db isn't connected.";
                WSLog.WriteLog(m_enviObj, "SQLiteDB", LOG_LEVEL.ERROR, aResult.RetMsg);
            }

            return aResult;
        }

        /// <summary>
        /// Aborts and removes the first pooled thread whose query ID matches, whether it is a
        /// QueryThread or a SearchThread. The break right after Remove ends the foreach before the
        /// changed list is enumerated again, which would otherwise throw. An empty Guid is ignored.
        /// </summary>
        public void SuspendQuery(Guid QueryID)
        {
            if (QueryID != Guid.Empty)
            {
                foreach (MyThread myThread in m_QueryPool)
                {
                    if (myThread is QueryThread)
                    {
                        QueryThread aThread = myThread as QueryThread;
                        if (aThread.GetQueryID() == QueryID)
                        {
                            if (myThread.IsAlive())
                            {
                                myThread.Abort();
                            }

                            m_QueryPool.Remove(myThread);
                            break;
                        }
                    }
                    else if (myThread is SearchThread)
                    {
                        SearchThread aThread = myThread as SearchThread;
                        if (aThread.GetQueryID() == QueryID)
                        {
                            if (myThread.IsAlive())
                            {
                                myThread.Abort();
                            }
                            m_QueryPool.Remove(myThread);
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Starts a QueryThread on the shared connection and returns at once. Cards reach the
        /// caller through Retcallback, and the QueryID is the handle SuspendQuery uses to stop it.
        /// Success here means only that the thread was started.
        /// </summary>
        public WSResult GetCard(QueryCondiction aQuery, Guid QueryID, DBLayer.ReturnGetCard Retcallback)
        {
            WSLog.WriteLog(m_enviObj, "SQLiteDB", LOG_LEVEL.ERROR, "GetCard...");
            WSResult aResult = new WSResult();
            if (aQuery != null && QueryID != Guid.Empty)
            {
                WSLog.WriteLog(m_enviObj, "SQLiteDB", LOG_LEVEL.ERROR, "new QueryThread...");
                QueryThread aQueryThread = new QueryThread();
                WSLog.WriteLog(m_enviObj, "SQLiteDB", LOG_LEVEL.ERROR, "new QueryThread...done");
                if (aQueryThread != null)
                {
                    WSLog.WriteLog(m_enviObj, "SQLiteDB", LOG_LEVEL.ERROR, "SetQuery...");
                    aQueryThread.SetQuery(m_enviObj, m_SqlConnect, aQuery, m_Category, QueryID, Retcallback);
                    WSLog.WriteLog(m_enviObj, "SQLiteDB", LOG_LEVEL.ERROR, "SetQuery...done");

                    // The thread is pooled before it starts, so SuspendQuery or CloseFile can find
                    // it as soon as it runs.
                    m_QueryPool.Add(aQueryThread);
                    WSLog.WriteLog(m_enviObj, "SQLiteDB", LOG_LEVEL.ERROR, "aQueryThread.start()...");
                    aQueryThread.start();
                    WSLog.WriteLog(m_enviObj, "SQLiteDB", LOG_LEVEL.ERROR, "aQueryThread.start()...done");
                }

                aResult.Success = true;
            }
            else
            {
                aResult.Success = false;
                aResult.RetCode = (int)RESULT_CODE.INVALID_QUERY;
                aResult.RetMsg = "QueryCondiction or QueryID is invalid.";
            }
            WSLog.WriteLog(m_enviObj, "SQLiteDB", LOG_LEVEL.ERROR, "GetCard...done");
            return aResult;
        }

        /// <summary>
        /// Modify Card in database
        /// </summary>
        /// <param name="aCard"></param>
        /// <returns>WSResult</returns>
        public WSResult ModifyCardCategory(WSCard aCard)
        {
            WSResult aResult = null;

            // The card goes in a throwaway WSDBCard with no owner and bDel false. The long-lived
            // writer does the update, and the wrapper is disposed afterwards.
            WSDBCard myWSDBCard = new WSDBCard(null);
            myWSDBCard.m_Card = aCard;
            myWSDBCard.bDel = false;
            aResult = myCard.ModifyCardCategory(myWSDBCard);
            myWSDBCard.Dispose();

            return aResult;
        }

        /// <summary>
        /// Same wrapping as ModifyCardCategory, but it calls the writer's variant that takes an
        /// extra true argument. That argument's meaning lies in WSDBCard.
        /// </summary>
        public WSResult ModifyCardCategoryWithoutTime(WSCard aCard)
        {
            WSResult aResult = null;

            WSDBCard myWSDBCard = new WSDBCard(null);
            myWSDBCard.m_Card = aCard;
            myWSDBCard.bDel = false;
            aResult = myCard.ModifyCardCategoryWithoutTime(myWSDBCard, true);
            myWSDBCard.Dispose();

            return aResult;
        }

        /// <summary>
        /// Requires a positive label and a non-empty card ID, and the card must exist undeleted in
        /// that label. Only then are the fields added through the writer, optionally inside a
        /// transaction. Both rejections use CARD_NOT_IN_LABEL.
        /// </summary>
        public WSResult AddCardFields(int LabelID, String CardID, List<WSField> vField, bool bTransaction = false)
        {
            WSResult aResult = new WSResult();
            if (LabelID > 0 && CardID.Length > 0)
            {
                if (IsCardExist(CardID, LabelID))
                {
                    aResult = myCard.AddCardFields(CardID, vField, bTransaction);
                }
                else
                {
                    aResult.Success = false;
                    aResult.RetCode = (int)DataBase_UPDATE.CARD_NOT_IN_LABEL;
                    aResult.RetMsg = String.Format("Card isn't in the Label {0}.", LabelID);
                    WSLog.WriteLog(m_enviObj, "SQLiteDB", LOG_LEVEL.ERROR, aResult.RetMsg);
                }
            }
            else
            {
                aResult.Success = false;
                aResult.RetCode = (int)DataBase_UPDATE.CARD_NOT_IN_LABEL;
                aResult.RetMsg = "Modify Card fields error";
                WSLog.WriteLog(m_enviObj, "SQLiteDB", LOG_LEVEL.ERROR, aResult.RetMsg);
            }

            return aResult;
        }
        /// <summary>
        /// Adds a modification-time field set to the current local time when vField has none. That
        /// field is appended to the caller's list, so the list is changed even if the later checks
        /// reject the card.
        /// </summary>
        public WSResult ModifyCardFields(int LabelID, String CardID, List<WSField> vField)
        {
            //Check field has time
            bool bHasTime = false;

            foreach (WSField aField in vField)
            {
                if (aField.FieldID == WCFieldID.Mdy_Time)
                    bHasTime = true;
            }

            //If no time, add current time
            if (!bHasTime)
            {
                WSField aField = new WSField(WCFieldID.Mdy_Time);
                aField.SetValue(DateTime.Now);
                vField.Add(aField);
            }

            WSResult aResult = new WSResult();
            // The same label, ID and existence checks as AddCardFields guard the write.
            if (LabelID > 0 && CardID.Length > 0)
            {
                if (IsCardExist(CardID, LabelID))
                {
                    aResult = myCard.ModifyCardFields(CardID, vField);
                }
                else
                {
                    aResult.Success = false;
                    aResult.RetCode = (int)DataBase_UPDATE.CARD_NOT_IN_LABEL;
                    aResult.RetMsg = String.Format("Card isn't in the Label {0}.", LabelID);
                    WSLog.WriteLog(m_enviObj, "SQLiteDB", LOG_LEVEL.ERROR, aResult.RetMsg);
                }
            }
            else
            {
                aResult.Success = false;
                aResult.RetCode = (int)DataBase_UPDATE.CARD_NOT_IN_LABEL;
                aResult.RetMsg = "Modify Card fields error";
                WSLog.WriteLog(m_enviObj, "SQLiteDB", LOG_LEVEL.ERROR, aResult.RetMsg);
            }

            return aResult;
        }
        /// <summary>
        /// Add card to database
        /// </summary>
        /// <param name="aCard"></param>
        /// <param name="bTransaction"></param>
        /// <returns>WSResult</returns>
        public WSResult AddCard(WSCard aCard, bool bTransaction = false)
        {
            WSResult aResult = new WSResult();

            // IsValidate must pass before the card is wrapped. Otherwise INVALID_CARD is returned
            // and nothing is written.
            if (!aCard.IsValidate())
            {
                aResult.Success = false;
                aResult.RetCode = (int)RESULT_CODE.INVALID_CARD;
                aResult.RetMsg = "WSCard is invalid";
                WSLog.WriteLog(m_enviObj, "SQLiteDB", LOG_LEVEL.ERROR, aResult.RetMsg);
                return aResult;
            }

            WSDBCard myWSDBCard = new WSDBCard(null);
            if (myWSDBCard != null)
            {
                myWSDBCard.m_Card = aCard;
                aResult = myCard.AddCard(myWSDBCard, bTransaction);
                myWSDBCard.Dispose();
                myWSDBCard = null;
            }
            else
            {
                aResult.Success = false;
                aResult.RetCode = (int)RESULT_CODE.NO_MEMORY;
                aResult.RetMsg = "memory error";
            }


            return aResult;
        }

        /// <summary>
        /// Starts a background add of all cards and returns a fresh CommandID that identifies this
        /// batch in myDelegate's reports. If the previous worker is still alive, the call fails
        /// with CommandID left as Guid.Empty. A finished worker is replaced by a new one.
        /// </summary>
        public WSResult AddCard(List<WSCard> vCard, DBLayer.ReturnAddCard myDelegate, out Guid CommandID)
        {
            WSResult aResult = new WSResult();

            CommandID = Guid.Empty;

            if (m_AddThread == null)
            {
                m_AddThread = new AddThread();
                CommandID = Guid.NewGuid();
                if (m_AddThread != null)
                {
                    m_AddThread.SetAdd(vCard, myCard, CommandID, myDelegate);
                    m_AddThread.start();
                    aResult.Success = true;
                }
                else
                {
                    aResult.Success = false;
                }
            }
            else if (m_AddThread.IsAlive())
            {
                aResult.Success = false;
            }
            else
            {
                m_AddThread = new AddThread();
                CommandID = Guid.NewGuid();
                if (m_AddThread != null)
                {
                    m_AddThread.SetAdd(vCard, myCard, CommandID, myDelegate);
                    m_AddThread.start();
                    aResult.Success = true;
                }
                else
                {
                    aResult.Success = false;
                }
            }

            return aResult;
        }

        /// <summary>
        /// Validates and writes the card exactly as the two-argument AddCard does. aCreateTime is
        /// not read in this body.
        /// </summary>
        public WSResult AddCard(WSCard aCard, DateTime aCreateTime, bool bTransaction = false)
        {
            WSResult aResult = new WSResult();

            if (!aCard.IsValidate())
            {
                aResult.Success = false;
                aResult.RetCode = (int)RESULT_CODE.INVALID_CARD;
                aResult.RetMsg = "WSCard is invalid";
                WSLog.WriteLog(m_enviObj, "SQLiteDB", LOG_LEVEL.ERROR, aResult.RetMsg);
                return aResult;
            }

            WSDBCard myWSDBCard = new WSDBCard(null);
            if (myWSDBCard != null)
            {
                myWSDBCard.m_Card = aCard;
                aResult = myCard.AddCard(myWSDBCard, bTransaction);
                myWSDBCard.Dispose();
                myWSDBCard = null;
            }
            else
            {
                aResult.Success = false;
                aResult.RetCode = (int)RESULT_CODE.NO_MEMORY;
                aResult.RetMsg = "memory error";
            }


            return aResult;
        }
        /// <summary>
        /// When bTransaction is set, BeginTransaction opens a transaction on the shared connection,
        /// and EndTransaction commits it after the single SetCard call returns. The using block
        /// disposes the wrapper after the commit.
        /// </summary>
        public WSResult SetCard(WSCard aCard, bool bTransaction = false)
        {
            WSResult aResult = new WSResult();
            using (WSDBCard myWSDBCard = new WSDBCard(null))
            {
                SQLiteTransaction sqlTrans = null;
                if (bTransaction)
                {
                    BeginTransaction(ref sqlTrans);
                }

                myWSDBCard.m_Card = aCard;
                aResult = myCard.SetCard(myWSDBCard);

                if (bTransaction)
                {
                    EndTransaction(ref sqlTrans);
                }
            }

            return aResult;
        }
        /// <summary>
        /// Writes the cards one by one, packing each card's extra info first. After each success
        /// the callback gets i*100/count; for 4 cards the calls carry 25, 50, 75 and 100. The first
        /// failure reports the last percentage with false and returns at once. Cards already
        /// written are not undone here.
        /// </summary>
        public WSResult SetCard(List<WSCard> vCard, ReturnProgressPercentage myDelegate)
        {
            WSResult aResult = new WSResult();
            int i = 0;
            uint cur_Percentage = 0;
            foreach (WSCard aCard in vCard)
            {
                if (aCard != null)
                {
                    aCard.PackExtraInfo();
                }

                using (WSDBCard myWSDBCard = new WSDBCard(null))
                {
                    myWSDBCard.m_Card = aCard;
                    aResult = myCard.SetCard(myWSDBCard);
                    if (!aResult.Success)
                    {
                        myDelegate(cur_Percentage, false);
                        return aResult;
                    }

                    i++;
                    cur_Percentage = (uint)((i * 100) / vCard.Count);
                    myDelegate(cur_Percentage, true);
                }


            }

            return aResult;
        }
        /// <summary>
        /// Soft delete: sets bDelete = 1 for the label and contact. No existence check is made, and
        /// success means only that the update ran, even if it matched no row.
        /// </summary>
        public WSResult DeleteCardFromCategory(String CardID, int LabelID)
        {
            WSResult aResult;

            String Command = "Update Contact Set bDelete = 1 Where LabelID = '" + LabelID.ToString() + "' And ContactID = '" + EscapeSqlText(CardID) + "';";

            aResult = ExCuteComand(Command);

            return aResult;
        }

        /// <summary>
        /// Soft delete guarded by IsCardExist. A card that is missing or already deleted gives
        /// CARD_NOT_IN_LABEL.
        /// </summary>
        public WSResult DeleteCardFromCategory(WSCard aCard, int LabelID)
        {
            WSResult aResult = new WSResult();

            if (IsCardExist(aCard.CardID, LabelID))
            {
                String Command = "Update Contact Set bDelete = 1 Where LabelID = '" + LabelID.ToString() + "' And ContactID = '" + EscapeSqlText(aCard.CardID) + "';";
                aResult = ExCuteComand(Command);
            }
            else
            {
                aResult.Success = false;
                aResult.RetCode = (int)DataBase_UPDATE.CARD_NOT_IN_LABEL;
                aResult.RetMsg = String.Format("Card isn't in the Label {0}.", LabelID);
            }

            return aResult;
        }
        /// <summary>
        /// The card's own label is used for the existence check. The writer then removes the one
        /// category from the card.
        /// </summary>
        public WSResult DeleteCategoryInCard(WSCard aCard, String CategoryID)
        {
            WSResult aResult = new WSResult();

            if (IsCardExist(aCard.CardID, (int)aCard.LabelID))
            {
                using (WSDBCard myWSDBCard = new WSDBCard(null))
                {
                    myWSDBCard.m_Card = aCard;
                    aResult = myCard.DeleteCategoryInCard(myWSDBCard, CategoryID);
                }
            }
            else
            {
                aResult.Success = false;
                aResult.RetCode = (int)DataBase_UPDATE.CARD_NOT_IN_LABEL;
                aResult.RetMsg = String.Format("Card isn't in the Label {0}.", aCard.LabelID);
            }

            return aResult;
        }

        /// <summary>
        /// Goes straight to the writer's DeleteCard with false. LabelID and bTransaction are not
        /// read in this body.
        /// </summary>
        public WSResult DeleteCard(String strCardID, int LabelID, bool bTransaction = false)
        {
            WSResult aResult = new WSResult();
            aResult = myCard.DeleteCard(strCardID, false);

            return aResult;
        }
        /// <summary>
        /// Loads the card with the synchronous GetCard, calls WasteCard on the first match, then
        /// deletes it through the writer. If no card matches, the delete still runs.
        /// </summary>
        public WSResult DeleteCard_Waste(String strCardID, int LabelID)
        {
            WSResult aResult = new WSResult();
            List<WSCard> vCards;

            //先轉到MyWaste分類
            string strQuery = "ContactID = '" + EscapeSqlText(strCardID) + "'";
            QueryCondiction aQuery = new QueryCondiction(strQuery);
            GetCard(aQuery, out vCards);
            if (vCards.Count > 0)
                vCards[0].WasteCard();

            aResult = myCard.DeleteCard(strCardID, false);

            return aResult;
        }


        /// <summary>
        /// Empties one label inside a single transaction: it deletes each card, removes the label's
        /// categories, and reseeds them with InitialTable. Any failing step rolls the whole
        /// transaction back. The callback's last argument is true on failure, the opposite of the
        /// flag in ReturnProgressPercentage.
        /// </summary>
        public WSResult CleanLabel(WCLabelID LabelID, List<DBLabel> vDBLabel, DBLayer.CleanLabelProgress myDelegate)
        {
            WSResult aResult = new WSResult();

            uint iTotalNumber = 0;

            int iLabelType = (int)LabelID;

            //get card list
            List<String> CardIDs;
            // This overload ignores bDelete, so deleted cards are cleared too. With no cards the
            // loop never runs, so the division below never meets a zero total.
            GetCardList(iLabelType, out CardIDs);
            iTotalNumber = (uint)CardIDs.Count;

            //transaction
            SQLiteTransaction sqlTrans = null;
            BeginTransaction(ref sqlTrans);

            //delete cards
            for (int i = 0; i < CardIDs.Count; i++)
            {
                aResult = DeleteCard_Waste(CardIDs[i], iLabelType);
                if (aResult.Success)
                {
                    // Card deletion fills 0 to 90 percent, using the index before the increment.
                    // For example, with 10 cards the sixth call passes i = 5 and 5*90/10 = 45.
                    UInt32 iPercentage = (UInt32)((i * 90) / iTotalNumber);
                    myDelegate((uint)(i), iTotalNumber, iPercentage, false);
                }
                else
                {
                    UInt32 iPercentage = (UInt32)((i * 90) / iTotalNumber);
                    myDelegate((uint)(i), iTotalNumber, iPercentage, true);
                    Rollback(ref sqlTrans);
                    return aResult;
                }
            }

            //delete category of label
            String SqlCommand = "Delete From Category Where LabelID = '" + iLabelType.ToString() + "';";
            // Category removal is reported as 95 percent. A failure here reports 90 with the
            // failure flag and rolls back.
            aResult = ExCuteComand(SqlCommand);
            if (aResult.Success)
            {
                myDelegate(iTotalNumber, iTotalNumber, 95, false);
            }
            else
            {
                myDelegate(iTotalNumber, iTotalNumber, 90, true);
                Rollback(ref sqlTrans);
                return aResult;
            }

            //initial table
            aResult = InitialTable(vDBLabel);
            if (aResult.Success)
            {
                myDelegate(iTotalNumber, iTotalNumber, 100, false);
                EndTransaction(ref sqlTrans);
            }
            else
            {
                myDelegate(iTotalNumber, iTotalNumber, 95, true);
                Rollback(ref sqlTrans);
            }

            return aResult;
        }
        public WSResult RestoreCard(WSCard aCard)
        {
            WSResult aResult = new WSResult();
            int iNumber = 0;

            // Restores only a contact that is currently marked deleted in its own label. The count
            // runs as raw SQL through the QueryCondiction wrapper, and a failed count looks the
            // same as "not found", giving CARD_NOT_EXIST.
            QueryCondiction aQuery = new QueryCondiction("Select count(*) From Contact where bDelete = 1 And LabelID = '" 
                + ((int)(aCard.LabelID)).ToString() + "' and ContactID = '" + EscapeSqlText(aCard.CardID) + "';");
            ExCuteComand(aQuery.ToString(), out iNumber);
            if (iNumber > 0)
            {
                using (WSDBCard myWSDBCard = new WSDBCard(null))
                {
                    myWSDBCard.m_Card = aCard;
                    aResult = myCard.RestoreCards(myWSDBCard);
                }
            }
            else
            {
                aResult.Success = false;
                aResult.RetCode = (int)DataBase_DEDUPE.CARD_NOT_EXIST;
                aResult.RetMsg = "Contact isn't exist.";
            }
            return aResult;
        }


        /// <summary>
        /// 重複備份
        /// </summary>
        public WSResult GetDuplicateInfo(String strQuery, out List<FieldData> vFieldData)
        {
            // Runs the caller's whole SQL. The result must have the CardView column layout: label,
            // category, deleted flag, contact ID, field type, field ID and value. Every row
            // becomes its own FieldData with no grouping by contact.
            WSResult aResult = new WSResult();
            vFieldData = new List<FieldData>();
            if (m_SqlConnect != null)
            {
                using (SQLiteCommand aCommand = new SQLiteCommand(strQuery, m_SqlConnect))
                {
                    aCommand.CommandType = System.Data.CommandType.Text;
                    try
                    {
                        aResult.Success = false;
                        using (SQLiteDataReader aReader = aCommand.ExecuteReader())
                        {
                            while (aReader.Read())
                            {
                                int LabelID = aReader.GetInt32(0);
                                String CategoryID = aReader.GetString(1);
                                bool bDelete = aReader.GetBoolean(2);
                                String Value = aReader.GetString(3);
                                int iFieldType = aReader.GetInt32(4);
                                int iFieldID = aReader.GetInt32(5);
                                String filedValue = aReader.GetString(6);

                                FieldData aData = new FieldData();
                                aData.ContactID = Value;
                                aData.FieldID = iFieldID;
                                aData.FieldType = iFieldType;
                                aData.Value = filedValue;

                                vFieldData.Add(aData);
                            }

                            aResult.Success = true;
                        }
                    }
                    catch (Exception ex)
                    {
                        aResult.Success = false;
                        aResult.RetMsg = ex.Message;
                        aResult.RetCode = (int)EXECUTE_CARD_COMMAND_ERROR.EXCEUTE_READER_FAIL;
                        WSLog.WriteLog(m_enviObj, "SQLiteDB", LOG_LEVEL.ERROR, aResult.RetMsg);
                    }
                }
            }
            else
            {
                aResult.Success = false;
                aResult.RetCode = (int)RESULT_CODE.NO_CONNECTION_DB;
                aResult.RetMsg = "Db isn't connected.";
                WSLog.WriteLog(m_enviObj, "SQLiteDB", LOG_LEVEL.ERROR, aResult.RetMsg);
            }
            return aResult;
        }

        /// <summary>
        /// 快速搜尋並模糊比對，不管大小寫，包括日文假名、漢字、羅馬拼音及中文混合的狀況。
        /// 註：繁簡轉換需正確處理
        /// 存入SearchThread計算
        /// </summary>
        /// <param name="szKey"></param>
        /// <returns></returns>
        public WSResult QuickSearch(string szKey, Guid QueryID, DBLayer.ReturnGetCard Retcallback)
        {
            // Builds a list of key variants and hands it to a SearchThread that ANDs the
            // conditions and returns cards through Retcallback. The thread is pooled so
            // SuspendQuery can stop it by QueryID. An empty key or Guid.Empty is rejected with
            // INVALID_DATA.
            WSResult aResult = new WSResult();
            if (!string.IsNullOrEmpty(szKey) && QueryID != Guid.Empty)
            {
                WSLog.WriteLog(m_enviObj, "SQLiteDB", LOG_LEVEL.VERBOSE, "QuickSearch: " + szKey);

                List<String> vSzKey = new List<string>();

                SearchThread aSearchThread = new SearchThread();

                vSzKey.Clear();
                // Normalize() with no argument uses Unicode form C. The normalized key is the
                // first variant, and the later checks work on it.
                szKey = szKey.Normalize();
                vSzKey.Add(szKey);

                string Trans;
                bool bJapanWord = Phonetic.IsJapanWord(szKey, out Trans);
                if (bJapanWord && !string.IsNullOrEmpty(Trans))
                {
                    vSzKey.Add(Trans);  //搜尋日文對映的假名
                }

                // For a Chinese key the normalized key is appended again. The simplified and
                // traditional conversions are added only when they differ from it, so an already
                // simplified key adds just the traditional form.
                if (Chinese.containsChinese(szKey))     //判定是否為中文字串
                {
                    vSzKey.Add(szKey);
                    string szSimple = Chinese.ToSimplified(szKey);
                    string szTraditional = Chinese.ToTraditional(szKey);
                    Console.WriteLine(szSimple);
                    Console.WriteLine(szTraditional);
                    Console.WriteLine(szKey);
                    if (!szKey.Equals(szSimple))
                    {
                        vSzKey.Add(szSimple);   //搜尋簡體
                    }
                    if (!szKey.Equals(szTraditional))
                    {
                        vSzKey.Add(szTraditional);  //搜尋繁體
                    }
                }

                aSearchThread.SetSearch(m_enviObj, m_Category, m_Fields, m_SqlConnect, QueryID, vSzKey, null, Retcallback, Binding_Method.AND_METHOD);

                m_QueryPool.Add(aSearchThread);
                aSearchThread.start();

                aResult.Success = true;
            }
            else
            {
                aResult.Success = false;
                aResult.RetCode = (int)RESULT_CODE.INVALID_DATA;
                aResult.RetMsg = "Search Key or QueryID is invalid.";
            }

            return aResult;
        }

        //Advanced search with target category 
        public WSResult AdvanceSearch(List<QueryCondiction> vQuery, Category targetCategory, Guid QueryID, Binding_Method Relation, DBLayer.ReturnGetCard Retcallback)
        {
            // Needs at least one condition, a non-empty QueryID and a target category. The
            // conditions are combined with Relation on a pooled SearchThread. This overload passes
            // the target category to SetSearch.
            WSResult aResult = new WSResult();

            if (vQuery != null && vQuery.Count > 0 && QueryID != Guid.Empty
                && targetCategory != null)
            {
                SearchThread aSearch = new SearchThread();
                if (aSearch != null)
                {
                    aSearch.SetSearch(m_enviObj, m_Category, m_Fields, m_SqlConnect, QueryID, null, vQuery, targetCategory, Retcallback, Relation);
                    m_QueryPool.Add(aSearch);
                    aSearch.start();
                }
                aResult.Success = true;
            }
            else
            {
                aResult.Success = false;
                aResult.RetCode = (int)RESULT_CODE.INVALID_DATA;
                aResult.RetMsg = "Search condiction or QueryID is invalid.";
            }

            return aResult;
        }

        //Advanced search without target category 
        public WSResult AdvanceSearch(List<QueryCondiction> vQuery, Guid QueryID, Binding_Method Relation, DBLayer.ReturnGetCard Retcallback)
        {
            // The same as the overload above but with no target category, so SetSearch gets one
            // argument fewer.
            WSResult aResult = new WSResult();

            if (vQuery != null && vQuery.Count > 0 && QueryID != Guid.Empty)
            {
                SearchThread aSearch = new SearchThread();
                if (aSearch != null)
                {
                    aSearch.SetSearch(m_enviObj, m_Category, m_Fields, m_SqlConnect, QueryID, null, vQuery, Retcallback, Relation);
                    m_QueryPool.Add(aSearch);
                    aSearch.start();
                }
                aResult.Success = true;
            }
            else
            {
                aResult.Success = false;
                aResult.RetCode = (int)RESULT_CODE.INVALID_DATA;
                aResult.RetMsg = "Search condiction or QueryID is invalid.";
            }

            return aResult;
        }

        /// <summary>
        /// Delegates to the category helper. DB_ERROR with a null tree comes back only if that
        /// helper is missing.
        /// </summary>
        public WSResult GetCategoryTree(int LabelID, out WCTreeView DBTreeview)
        {
            WSResult aResult = new WSResult();
            if (m_Category != null)
            {
                return m_Category.GetCategoryTree(LabelID, out DBTreeview);
            }
            else
            {
                aResult.Success = false;
                aResult.RetMsg = "Initial DB failed.";
                aResult.RetCode = (int)RESULT_CODE.DB_ERROR;
                DBTreeview = null;
                return aResult;
            }

        }
        /// <summary>
        /// Stamps the label on every category and adds them in order, stopping at the first
        /// failure. An empty list returns the initial Success = false.
        /// </summary>
        public WSResult AddCategory(int Label, List<Category> vCategory)
        {
            WSResult aResult = new WSResult();
            aResult.Success = false;
            foreach (Category aCategory in vCategory)
            {
                aCategory.LabelID = Label;

                aResult = m_Category.AddCategory(aCategory, false);
                if (!aResult.Success)
                    break;
            }

            return aResult;
        }
        /// <summary>
        /// Thin pass-through to the category helper for one label.
        /// </summary>
        public WSResult GetAllCategoryByLabel(int LabelID, out List<Category> vCategory)
        {
            return m_Category.GetAllCategory(LabelID, out vCategory);
        }
        public WSResult GetAllCategory(out List<Category> vCategory)
        {
            return m_Category.GetAllCategory(out vCategory);
        }
        /// <summary>
        /// The categories keyed by their ID.
        /// </summary>
        public WSResult GetAllCategory(ref Dictionary<string, Category> vCategory)
        {
            // Builds the dictionary from the flat list. A later category with the same ID replaces
            // the earlier one. If the helper returns a null list, vCategory becomes null and the
            // loop runs over an empty list.
            WSResult aResult = m_Category.GetAllCategory(out List<Category> vList);
            vCategory = vList == null ? null : new Dictionary<string, Category>();
            foreach (Category c in vList ?? new List<Category>())
                vCategory[c.CategoryID] = c;
            return aResult;
        }
        /// <summary>
        /// Both SetCategoryName overloads forward to the category helper. The second also passes
        /// the modification time by ref.
        /// </summary>
        public WSResult SetCategoryName(int LabelID, String szCategoryID, String szCategoryName)
        {
            return m_Category.SetCategoryName(LabelID, szCategoryID, szCategoryName);
        }
        public WSResult SetCategoryName(int LabelID, String szCategoryID, String szCategoryName, ref DateTime MdyTime)
        {
            return m_Category.SetCategoryName(LabelID, szCategoryID, szCategoryName, ref MdyTime);
        }

        /// <summary>
        /// Forwards to the helper, which by default runs the delete in its own transaction.
        /// </summary>
        public WSResult DeleteCategory(String szCategoryID, bool bTransaction = true)
        {
            return m_Category.DeleteCategory(szCategoryID, bTransaction);
        }

        public bool IsCategoryNameExist(string strCategoryName, Int32 LabelID)
        {
            return m_Category.IsCategoryNameExist(strCategoryName, LabelID);
        }

        /// <summary>
        /// Runs one statement and discards the affected-row count, so an update that matches
        /// nothing still succeeds. Every exception is caught and logged. RetCode is not set on that
        /// path.
        /// </summary>
        public WSResult ExCuteComand(String szSqlCommand)
        {
            WSResult aResult = new WSResult();

            if (m_SqlConnect != null)
            {
                using (SQLiteCommand aCommand = new SQLiteCommand(szSqlCommand, m_SqlConnect))
                {
                    try
                    {
                        int ExecuteCount = aCommand.ExecuteNonQuery();
                        aResult.Success = true;
                    }
                    catch (Exception ex)
                    {
                        aResult.Success = false;
                        aResult.RetMsg = ex.Message;
                        WSLog.WriteLog(m_enviObj, "SQLiteDB", LOG_LEVEL.ERROR, aResult.RetMsg);
                    }
                }
            }
            else
            {
                aResult.Success = false;
                aResult.RetCode = (int)RESULT_CODE.NO_CONNECTION_DB;
                aResult.RetMsg = "Db isn't connected.";
                WSLog.WriteLog(m_enviObj, "SQLiteDB", LOG_LEVEL.ERROR, aResult.RetMsg);
            }

            return aResult;
        }

        /// <summary>
        /// Reads the first column of the first row as an Int32, which suits count(*) queries. No
        /// row leaves nCount at 0 with success. SQLITE_NOTADB maps to SQL_BUSY, other SQLite errors
        /// map to DB_ERROR, and non-SQLite exceptions reach the caller.
        /// </summary>
        public WSResult ExCuteComand(String szSqlCommand, out Int32 nCount)
        {
            nCount = 0;
            WSResult aResult = new WSResult();

            if (m_SqlConnect != null)
            {
                try
                {
                    using (SQLiteCommand aCommand = new SQLiteCommand(szSqlCommand, m_SqlConnect))
                    {
                        using (SQLiteDataReader aReader = aCommand.ExecuteReader())
                        {
                            if (aReader.Read())
                            {
                                nCount = aReader.GetInt32(0);
                            }
                        }
                        aResult.Success = true;
                    }
                }
                catch (SQLiteException ex)
                {
                    aResult.Success = false;
                    aResult.RetMsg = ex.Message;
                    if (ex.ErrorCode == (int)SQLiteErrorCode.NotADb)
                    {
                        aResult.RetCode = (int)RESULT_CODE.SQL_BUSY;
                    }
                    else
                    {
                        aResult.RetCode = (int)RESULT_CODE.DB_ERROR;
                    }

                    WSLog.WriteLog(m_enviObj, "SQLiteDB", LOG_LEVEL.ERROR, aResult.RetMsg);
                }
            }
            else
            {
                aResult.Success = false;
                aResult.RetCode = (int)RESULT_CODE.NO_CONNECTION_DB;
                aResult.RetMsg = "Db isn't connected.";
                WSLog.WriteLog(m_enviObj, "SQLiteDB", LOG_LEVEL.ERROR, aResult.RetMsg);
            }

            return aResult;
        }

        /// <summary>
        /// Opens a ReadCommitted ADO.NET transaction on the shared connection and passes it back
        /// through the ref. Commands later run on that connection belong to it until EndTransaction
        /// or Rollback.
        /// </summary>
        public WSResult BeginTransaction(ref SQLiteTransaction SqlTransHD)
        {
            WSResult aResult = new WSResult();

            if (m_SqlConnect != null)
            {
                SqlTransHD = m_SqlConnect.BeginTransaction(System.Data.IsolationLevel.ReadCommitted);
                aResult.Success = true;
                return aResult;
            }
            else
            {
                aResult.RetMsg = "Db isn't Connected.";
                aResult.Success = false;
                aResult.RetCode = (int)RESULT_CODE.NO_CONNECTION_DB;
                WSLog.WriteLog(m_enviObj, "SQLiteDB", LOG_LEVEL.ERROR, aResult.RetMsg);
            }

            return aResult;
        }
        /// <summary>
        /// Commits only while the connection is neither Broken nor Closed, then disposes the
        /// handle. A null handle is refused with NO_CONNECTION_DB, and a commit exception is logged
        /// as a warning with RetCode WARNING.
        /// </summary>
        public WSResult EndTransaction(ref SQLiteTransaction SqlTransHD)
        {
            WSResult aResult = new WSResult();

            if (SqlTransHD == null)
            {
                aResult.RetMsg = "EndTransaction() SqlTransHD is null.";
                aResult.Success = false;
                aResult.RetCode = (int)RESULT_CODE.NO_CONNECTION_DB;
                WSLog.WriteLog(m_enviObj, "SQLiteDB", LOG_LEVEL.ERROR, aResult.RetMsg);
                return aResult;
            }

            if (m_SqlConnect != null)
            {
                try
                {
                    if (m_SqlConnect.State != System.Data.ConnectionState.Broken &&
                        m_SqlConnect.State != System.Data.ConnectionState.Closed)
                    {
                        SqlTransHD.Commit();
                        SqlTransHD.Dispose();
                        aResult.Success = true;
                    }
                    else
                    {

                        aResult.Success = false;
                        aResult.RetCode = (int)RESULT_CODE.NO_CONNECTION_DB;
                        aResult.RetMsg = "DB Connection is closed.";
                    }
                }
                catch (Exception ex)
                {
                    aResult.Success = false;
                    aResult.RetCode = (int)RESULT_CODE.WARNING;
                    aResult.RetMsg = ex.Message;
                    WSLog.WriteLog(m_enviObj, "SQLiteDB", LOG_LEVEL.WARN, ex.Message);
                }
            }
            else
            {
                aResult.RetMsg = "Db isn't Connected.";
                aResult.Success = false;
                aResult.RetCode = (int)RESULT_CODE.NO_CONNECTION_DB;
                WSLog.WriteLog(m_enviObj, "SQLiteDB", LOG_LEVEL.ERROR, aResult.RetMsg);
            }

            return aResult;
        }
        /// <summary>
        /// Rolls back and disposes the handle. Any exception, including one from a null handle, is
        /// logged, and Success false is returned without a message.
        /// </summary>
        public WSResult Rollback(ref SQLiteTransaction SqlTransHD)
        {
            WSResult aResult = new WSResult();

            if (m_SqlConnect != null)
            {
                try
                {
                    SqlTransHD.Rollback();
                    SqlTransHD.Dispose();
                    aResult.Success = true;
                    return aResult;
                }
                catch (Exception ex)
                {
                    aResult.Success = false;
                    WSLog.WriteLog(m_enviObj, "SQLiteDB", LOG_LEVEL.ERROR, ex.Message);
                    return aResult;
                }
            }
            else
            {
                aResult.RetMsg = "Db isn't Connected.";
                aResult.Success = false;
                aResult.RetCode = (int)RESULT_CODE.NO_CONNECTION_DB;
                WSLog.WriteLog(m_enviObj, "SQLiteDB", LOG_LEVEL.ERROR, aResult.RetMsg);
            }

            return aResult;
        }

        /// <summary>
        /// Sends a raw BEGIN through ExCuteComand, separate from the ADO.NET handle of
        /// BeginTransaction. SQLiteCommit is its pair. The result of ExCuteComand is not read here.
        /// </summary>
        public WSResult SQLite_Begin()
        {
            WSResult aResult = new WSResult();

            if (m_SqlConnect != null)
            {
                try
                {
                    ExCuteComand("Begin");
                    aResult.Success = true;
                }
                catch (Exception ex)
                {
                    aResult.Success = false;
                    aResult.RetCode = (int)Commit_ERROR.ERROR_COMMIT;
                    aResult.RetMsg = ex.Message;
                    WSLog.WriteLog(m_enviObj, "SQLiteDB", LOG_LEVEL.ERROR, aResult.RetMsg);
                }
            }
            else
            {
                aResult.RetMsg = "Db isn't Connected.";
                aResult.Success = false;
                aResult.RetCode = (int)RESULT_CODE.NO_CONNECTION_DB;
                WSLog.WriteLog(m_enviObj, "SQLiteDB", LOG_LEVEL.ERROR, aResult.RetMsg);
            }
            return aResult;
        }

        /// <summary>
        /// Raw COMMIT, the counterpart of SQLite_Begin. A failed commit is reported in the result.
        /// </summary>
        public WSResult SQLiteCommit()
        {
            // On failure ERROR_COMMIT replaces ExCuteComand's code but keeps its message. A
            // missing connection uses NO_CONNECTION_DB_COMMIT.
            WSResult aResult = new WSResult();

            if (m_SqlConnect != null)
            {
                try
                {
                    aResult = ExCuteComand("Commit");
                    if (!aResult.Success)
                        aResult.RetCode = (int)Commit_ERROR.ERROR_COMMIT;
                }
                catch (Exception ex)
                {
                    aResult.Success = false;
                    aResult.RetCode = (int)Commit_ERROR.ERROR_COMMIT;
                    aResult.RetMsg = ex.Message;
                    WSLog.WriteLog(m_enviObj, "SQLiteDB", LOG_LEVEL.ERROR, aResult.RetMsg);
                }
            }
            else
            {
                aResult.RetMsg = "Db isn't Connected.";
                aResult.Success = false;
                aResult.RetCode = (int)RESULT_CODE.NO_CONNECTION_DB_COMMIT;
                WSLog.WriteLog(m_enviObj, "SQLiteDB", LOG_LEVEL.ERROR, aResult.RetMsg);
            }
            return aResult;
        }

        /// <summary>
        /// Reports the flag kept by OpenFile and CloseFile, not the live connection state.
        /// </summary>
        public bool IsDBConnected()
        {
            return m_bConnected;
        }

        /// <summary>
        /// Creates and sets up a database only when the file does not exist yet. An existing file
        /// returns success at once, with no schema run and no connection opened. A new file is
        /// opened, built from WCSQL.sql, seeded by InitialTable, then closed again, so the caller
        /// must use OpenFile next.
        /// </summary>
        public WSResult CreateFile(String szFolder, String szFileName, List<DBLabel> vDBLabel, WCCategoryType dbType = WCCategoryType.Single_Layer)
        {
            WSLog.WriteLog(m_enviObj, "SQLiteDB", LOG_LEVEL.VERBOSE, "CreateFile...");
            WSResult aResult = new WSResult();

            String DBFileName;
            try
            {
                DBFileName = System.IO.Path.Combine(szFolder, szFileName);
                if (!System.IO.File.Exists(DBFileName))
                {
                    System.Data.SQLite.SQLiteConnection.CreateFile(DBFileName);
                }
                else
                {
                    aResult.Success = true;
                    WSLog.WriteLog(m_enviObj, "SQLiteDB", LOG_LEVEL.VERBOSE, "aResult.Success = true!!!");
                    return aResult;
                }

            }
            catch (Exception ex)
            {
                aResult.RetMsg = ex.Message;
                aResult.RetCode = (int)RESULT_CODE.EXCEPTION;
                aResult.Success = false;
                WSLog.WriteLog(m_enviObj, "SQLiteDB", LOG_LEVEL.WARN, "CreateFile() Exception : " + ex.Message);
                return aResult;
            }
            WSLog.WriteLog(m_enviObj, "SQLiteDB", LOG_LEVEL.VERBOSE, "DBFile:" + DBFileName);
            if (System.IO.File.Exists(DBFileName))
            {
                SQLiteConnection sqlDB = new SQLiteConnection("Data Source=" + DBFileName + ";");
                if (sqlDB != null)
                {
                    sqlDB.ParseViaFramework = true;
                    sqlDB.Open();
                    // The connection is stored in the shared field because InitialTable and
                    // SetDataBaseVersion run their SQL through it rather than through sqlDB.
                    m_SqlConnect = sqlDB;
                }
                else
                {
                    aResult.Success = false;
                    aResult.RetMsg = "memory error";
                    aResult.RetCode = (int)RESULT_CODE.NO_MEMORY;
                    return aResult;
                }

                //Import SQL file
                StreamReader SqlStream;
                try
                {
                    // The script is loaded from the application's base directory. A backslash is
                    // appended when the path lacks one, so the file name joins cleanly.
                    string sPath = AppDomain.CurrentDomain.BaseDirectory;
                    if (!string.IsNullOrEmpty(sPath))
                    {
                        if (sPath[sPath.Length - 1] != '\\')
                        {
                            sPath += '\\';
                        }
                    }
                    SqlStream = new StreamReader(sPath + "WCSQL.sql");
                    WSLog.WriteLog(m_enviObj, "SQLiteDB", LOG_LEVEL.VERBOSE, sPath + "WCSQL.sql");
                }
                catch (Exception ex)
                {
                    aResult.RetMsg = ex.Message;
                    aResult.Success = false;
                    aResult.RetCode = (int)RESULT_CODE.GENERAL_ERROR;
                    RemoveUnfinishedFile(sqlDB, DBFileName);
                    return aResult;
                }
                String line;
                String command = "";
                // Lines are joined until a line contains ';'. The whole buffer then runs as one
                // statement. A ';' inside a string literal or a comment would split a statement
                // early.
                while ((line = SqlStream.ReadLine()) != null)
                {
                    command += line + "\n";

                    //Sql分行，以;為標記
                    if (line.Contains(";"))
                    {
                        using (SQLiteCommand aCommand = new SQLiteCommand(command, sqlDB))
                        {
                            try
                            {
                                // The buffer is cleared only after a statement succeeds. Any
                                // failing statement closes the connection and deletes the
                                // half-built file through RemoveUnfinishedFile.
                                int ExecutedCount = aCommand.ExecuteNonQuery();
                                command = "";
                            }
                            catch (Exception ex)
                            {
                                aResult.RetMsg = ex.Message;
                                aResult.RetCode = (int)RESULT_CODE.GENERAL_ERROR;
                                aResult.Success = false;
                                RemoveUnfinishedFile(sqlDB, DBFileName);
                                return aResult;
                            }
                        }
                    }
                }

                //Initial table Label, categoryteat
                aResult = InitialTable(vDBLabel);
                //set db version
                if (dbType == WCCategoryType.Multi_Layer)
                {
                    SetDataBaseVersion("2.10");
                }
                // The temporary connection is closed and the field cleared. That leaves this
                // object unconnected even after a successful create.
                sqlDB.Close();
                m_SqlConnect = null;
            }
            else
            {
                aResult.RetMsg = "CreateFile failed.";
                aResult.RetCode = (int)RESULT_CODE.GENERAL_ERROR;
                aResult.Success = false;
                WSLog.WriteLog(m_enviObj, "SQLiteDB", LOG_LEVEL.ERROR, aResult.RetMsg);
            }

            WSLog.WriteLog(m_enviObj, "SQLiteDB", LOG_LEVEL.VERBOSE, "CreateFile...done");
            return aResult;
        }

        /// <summary>
        /// Closes and deletes a file whose schema could not be built, so that the next CreateFile
        /// makes it again instead of taking it for a database.
        /// </summary>
        private void RemoveUnfinishedFile(SQLiteConnection sqlDB, String szFileName)
        {
            // The connection is disposed before File.Delete, so this process no longer holds the
            // file open when it deletes it.
            sqlDB.Dispose();
            m_SqlConnect = null;
            File.Delete(szFileName);
        }

        /// <summary>
        /// Seeds every label's categories: first the label's root, parented to the empty special
        /// ID, then each other special category, parented to that root. A null list gives
        /// DBLABEL_ERROR, and an empty list succeeds with nothing written.
        /// </summary>
        private WSResult InitialTable(List<DBLabel> vDBLabel)
        {
            WSResult aResult = new WSResult();
            DBLabel aLabel = null;
            WSResult aFailed = null;
            if (vDBLabel == null)
            {
                aResult.Success = false;
                aResult.RetCode = (int)RESULT_CODE.DBLABEL_ERROR;
                aResult.RetMsg = "DBLabel is not initialized.";
                WSLog.WriteLog(m_enviObj, "SQLiteDB", LOG_LEVEL.ERROR, aResult.RetMsg);
                return aResult;
            }

            foreach (DBLabel aDBlabel in vDBLabel)
            {
                aLabel = aDBlabel;
                // One Category object per label is filled and passed to AddCategory for each
                // entry. The non-root entries are added through the same object, so they carry the
                // create and modify times set in the root step.
                Category aCategory = new Category(null, null);
                if (aCategory != null)
                {
                    aCategory.LabelID = (int)aDBlabel.LabelID;

                    int count = aLabel.Count;
                    for (int i = 0; i < count; i++)
                    {
                        WCSpecCategory wSpec = aLabel[i];
                        // Stops at the first entry whose ID equals the label's root, so only one
                        // root is added per label.
                        if (wSpec.GetID() == WCSpecCategory.GetRoot(aDBlabel.LabelID))
                        {
                            aCategory.CategoryID = wSpec.ToString();
                            aCategory.ParentID = WCSpecCategory.ConvertID2String(WCSpecCate.SPCATE_EMPTY);
                            aCategory.CategoryName = wSpec.Name;

                            aCategory.CreateTime = DateTime.Now;
                            aCategory.ModifyTime = DateTime.Now;

                            aResult = m_Category.AddCategory(aCategory, false);
                            if (!aResult.Success && aFailed == null) aFailed = aResult;
                            break;
                        }
                    }

                    for (int i = 0; i < count; i++)
                    {
                        WCSpecCategory wSpec = aLabel[i];
                        if (wSpec.GetID() != WCSpecCategory.GetRoot(aDBlabel.LabelID))
                        {
                            aCategory.CategoryID = wSpec.ToString();
                            aCategory.ParentID = WCSpecCategory.ConvertID2String(WCSpecCategory.GetRoot(aDBlabel.LabelID));
                            aCategory.CategoryName = wSpec.Name;

                            aResult = m_Category.AddCategory(aCategory, false);
                            if (!aResult.Success && aFailed == null) aFailed = aResult;
                        }
                    }
                }
                else
                {
                    aResult.Success = false;
                    aResult.RetMsg = "memory error";
                    aResult.RetCode = (int)RESULT_CODE.NO_MEMORY;
                }
            }

            // The first failed AddCategory result above is returned. Otherwise success is
            // reported.
            if (aFailed != null)
            {
                return aFailed;
            }
            aResult.RetCode = (int)RESULT_CODE.SUCCESS;
            aResult.Success = true;
            return aResult;
        }

        /// <summary>
        /// Adds the DBType column to DbInfo for files whose schema lacks it. If the ALTER fails,
        /// for example because the column already exists, the error is only logged and no message
        /// or code is put in the result.
        /// </summary>
        public WSResult AddDBTypeColumn()
        {
            WSResult aResult = new WSResult();
            if (m_SqlConnect != null)
            {
                String szDBTypeCommand = "ALTER TABLE DbInfo ADD DBType TEXT;";
                using (SQLiteCommand aCommand = new SQLiteCommand(szDBTypeCommand, m_SqlConnect))
                {
                    try
                    {
                        int ExecuteCount = aCommand.ExecuteNonQuery();
                        aResult.Success = true;
                    }
                    catch (Exception ex)
                    {
                        WSLog.WriteLog(m_enviObj, "SQLiteDB", LOG_LEVEL.ERROR, ex.Message);
                    }
                }
            }
            else
            {
                aResult.Success = false;
                aResult.RetCode = (int)RESULT_CODE.NO_CONNECTION_DB;
                aResult.RetMsg = "Db isn't connected.";
                WSLog.WriteLog(m_enviObj, "SQLiteDB", LOG_LEVEL.ERROR, aResult.RetMsg);
            }

            return aResult;
        }

        /// <summary>
        /// Runs ANALYZE so SQLite refreshes its query-planner statistics. Exceptions are not
        /// caught. Inside CloseFile one goes to the outer catch before any close step, and
        /// CloseFile returns false.
        /// </summary>
        private void RunAnalyze()
        {
            if (m_SqlConnect != null && m_bConnected)
            {
                using (SQLiteCommand aCommand = new SQLiteCommand("Analyze", m_SqlConnect))
                {
                    aCommand.ExecuteNonQuery();
                }
            }
        }

        /// <summary>
        /// Opens an existing database file and makes it this object's current connection; a
        /// connection that fails to open is dropped. A read-only file attribute still opens, but
        /// the result carries READ_ONLY_DB and bReadOnly becomes true.
        /// </summary>
        public WSResult OpenFile(String szFileName, String strPWD = null)
        {
            WSResult aResult = new WSResult();

            // A missing path returns NO_DB at once. FailIfMissing false in the builder would
            // otherwise let SQLite create an empty file.
            if (!System.IO.File.Exists(szFileName))
            {
                aResult.RetMsg = "OpenFile failed. Db isn't exist.";
                aResult.Success = false;
                aResult.RetCode = (int)RESULT_CODE.NO_DB;
                WSLog.WriteLog(m_enviObj, "SQLiteDB", LOG_LEVEL.ERROR, aResult.RetMsg);
                return aResult;
            }

            if ((System.IO.File.GetAttributes(szFileName) & System.IO.FileAttributes.ReadOnly) == System.IO.FileAttributes.ReadOnly)
            {
                m_bReadOnly = true;
                aResult.RetMsg = "File is read only.";
                aResult.Success = true;
                aResult.RetCode = (int)RESULT_CODE.READ_ONLY_DB;
            }
            else
            {
                m_bReadOnly = false;
                aResult.RetMsg = "Open DB successed";
                aResult.Success = true;
                aResult.RetCode = (int)RESULT_CODE.SUCCESS;
            }

            // These settings turn off synchronous writes and keep the rollback journal in memory.
            // The page size takes effect only when the database has no pages yet. DefaultTimeout
            // is in seconds and controls how long a locked database is waited on.
            SQLiteConnectionStringBuilder sqlBuilder = new SQLiteConnectionStringBuilder
            {
                DataSource = szFileName,
                DefaultTimeout = 5,  //busy_timeout  //default 5000
                SyncMode = SynchronizationModes.Off,
                JournalMode = SQLiteJournalModeEnum.Memory,
                PageSize = 65536,       //default 4096  //65536
                CacheSize = 16777216,   //default -2000 sqlite_default_cache_size    //16777216
                FailIfMissing = false,
                ReadOnly = false,
                Version = 3
            };

            SQLiteConnection sqlDB = null;

            try
            {
                sqlDB = new SQLiteConnection(sqlBuilder.ToString());
            }
            catch (Exception ex)
            {
                WSLog.WriteLog(m_enviObj, "SQLiteDB", LOG_LEVEL.WARN, "new SQLiteConnection exception: " + ex.Message);
            }
            if (sqlDB != null)
            {
                // The key is applied before Open, so the connection opens with that password. A
                // null strPWD leaves the stored password as it was.
                if (strPWD != null)
                {
                    sqlDB.SetPassword(strPWD);
                    m_strPassword = strPWD;
                }


                // The connection and path are recorded before Open. A failed open resets the
                // connection but leaves m_DBPath on the new path.
                m_SqlConnect = sqlDB;
                m_DBPath = szFileName;

                try
                {
                    sqlDB.ParseViaFramework = true;
                    sqlDB.Open();
                    System.Data.ConnectionState state = sqlDB.State;
                    if (state == System.Data.ConnectionState.Open)
                    {
                        m_bConnected = true;
                    }

                    // Loads the category list through the helper right after opening. Its list and
                    // result are not used in this method.
                    List<Category> vCategory;
                    GetAllCategory(out vCategory);

                    return aResult;
                }
                catch (SQLiteException ex)
                {
                    // A failed open disposes the connection and clears the field, so later calls
                    // see "not connected". The read-only result prepared above is replaced by the
                    // failure.
                    m_bConnected = false;
                    sqlDB.Dispose();
                    m_SqlConnect = null;
                    // Error code 26 (SQLITE_NOTADB: not a database, or a wrong password) is
                    // reported as SQL_BUSY. Every other SQLite error on open is reported as
                    // NO_CONNECTION_DB.
                    if (ex.ErrorCode == (int)SQLiteErrorCode.NotADb)
                    {
                        aResult.RetCode = (int)RESULT_CODE.SQL_BUSY;
                    }
                    else
                    {
                        aResult.RetCode = (int)RESULT_CODE.NO_CONNECTION_DB;
                    }
                    aResult.RetMsg = ex.Message;
                    aResult.Success = false;
                    WSLog.WriteLog(m_enviObj, "SQLiteDB", LOG_LEVEL.ERROR, aResult.RetMsg);
                    return aResult;
                }
            }
            else
            {
                aResult.RetMsg = "DB isn't connected";
                aResult.RetCode = (int)RESULT_CODE.NO_CONNECTION_DB;
                aResult.Success = false;
                WSLog.WriteLog(m_enviObj, "SQLiteDB", LOG_LEVEL.ERROR, aResult.RetMsg);
                return aResult;
            }
        }

        /// <summary>
        /// Close file
        /// </summary>
        /// <returns></returns>
        public Boolean CloseFile()
        {
            // Closing runs in a fixed order: ANALYZE, abort the pooled threads, close and dispose
            // the connection, collect garbage, then a rename test on the file. True is returned
            // only when that test clears m_bConnected.
            if (m_SqlConnect != null)
            {
                try
                {
                    RunAnalyze();

                    foreach (MyThread myThread in m_QueryPool)
                    {
                        if (myThread.IsAlive())
                        {
                            myThread.Abort();
                            WriteLog("SQLiteDB", LOG_LEVEL.INFO, "thread abort");
                        }
                    }
                    // The second pass only logs threads that are still alive after Abort was
                    // requested. It does not wait for them.
                    foreach (MyThread myThread in m_QueryPool)
                    {
                        if (myThread.IsAlive())
                        {
                            WriteLog("SQLiteDB", LOG_LEVEL.INFO, "thread locked");
                        }
                    }

                    m_SqlConnect.Close();
                    m_SqlConnect.Dispose();
                    m_SqlConnect = null;

                    GC.Collect();

                    // The dated name is built from the path up to its extension. For example,
                    // "cards.db" becomes "cards20240101.db". If that name exists, "(1)", "(2)" and
                    // so on are appended, and those names have no ".db" suffix.
                    int i = m_DBPath.Length - Path.GetExtension(m_DBPath).Length;
                    String NewPath = m_DBPath.Remove(i) + String.Format("{0:yyyyMMdd}", DateTime.Now) + ".db";
                    int j = 1;
                    while (File.Exists(NewPath))
                    {
                        NewPath = m_DBPath.Remove(i) + String.Format("{0:yyyyMMdd}", DateTime.Now) + "(" + j.ToString() + ")";
                        j++;
                    }
                    try
                    {
                        // The file is moved to the dated name and straight back. m_bConnected is
                        // cleared only when both moves succeed. Any exception is swallowed, which
                        // leaves the flag set and makes the method return false.
                        File.Move(m_DBPath, NewPath);
                        File.Move(NewPath, m_DBPath);
                        m_bConnected = false;
                    }
                    catch
                    {
                    }

                    if (m_bConnected)
                        return false;
                    return true;
                }
                catch (Exception ex)
                {
                    // Any exception before the move test lands here, including one from
                    // RunAnalyze. It is logged at INFO and the method returns false. The
                    // connection may still be open at that point.
                    WriteLog("SQLiteDB", LOG_LEVEL.INFO, ex.Message);
                }

                return false;
            }
            else
            {
                return false;
            }
        }
    }
}
