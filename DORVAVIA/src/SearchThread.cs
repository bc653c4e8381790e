/*
 * Runs a contact-card search against the SQLite CardView view and streams the matching cards back
 * through a callback, one card at a time. SetSearch must be called before run; it stores the
 * connection, the category helper, the keywords or query conditions, the callback and the query
 * ID. run first builds a list of matching ContactIDs, either with a LIKE search over the keywords
 * or by combining the results of each condition. It then scans every non-deleted CardView row in
 * ContactID order, groups consecutive rows into WSCard objects and reports each card as it
 * completes. The abort flag m_bAbort is checked while rows are read, so a caller can stop the
 * search, which is then reported as a suspend.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Resources;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using WSBUtility;
using WSBKernel;
using System.Threading;
using System.Data.SqlClient;
using System.Data.SQLite;
using System.Data;
using static DORVAVIA.DBLayer;
using DORVAVIA.WSDBCARD;

namespace DORVAVIA
{
    /// <summary>
    /// Holds one field row: the owning contact's ID, the field type, the field ID and the raw
    /// string value.
    /// </summary>
    public class FieldData
    {
        public string ContactID;
        public int FieldType;
        public int FieldID;
        public string Value;

        /// <summary>
        /// Strings start empty and numbers start at zero, so a fresh instance has no null members.
        /// </summary>
        public FieldData()
        {
            ContactID = "";
            FieldType = 0;
            FieldID = 0;
            Value = "";
        }
    }

    class SearchThread : MyThread
    {
        /// <summary>
        /// Environment object passed to every WSLog call made by run.
        /// </summary>
        private EnviObj            m_enviObj             = null;
        /// <summary>
        /// Category helper; run needs it to load the category tree used to name card categories,
        /// and to look up label sub-trees.
        /// </summary>
        private Category           m_Category            = null;        
        private Fields             m_Fields              = null;
        private SQLiteConnection   m_SqlConnect          = null;
        /// <summary>
        /// Query conditions. Each element's ToString text is placed directly after WHERE in run, so
        /// every element must render as a valid SQL expression over CardView columns.
        /// </summary>
        private List<QueryCondiction> m_vQueryCondiction = null;
        /// <summary>
        /// Callback that receives each card and state. It also receives a final call with a null
        /// card and the last flag set to true.
        /// </summary>
        private ReturnGetCard      m_RetcallBack         = null;
        /// <summary>
        /// Decides whether the second and later ordinary conditions are intersected (AND) or merged
        /// (OR) with the running result.
        /// </summary>
        private Binding_Method     m_Relation            = Binding_Method.AND_METHOD;
        /// <summary>
        /// Non-empty keywords; when the list has at least one entry, run uses the keyword search
        /// and ignores the conditions.
        /// </summary>
        private List<String>       m_szKey               = null;
        /// <summary>
        /// Passed as the first argument of every callback, so the receiver can tell which search a
        /// card belongs to.
        /// </summary>
        private Guid               m_QueryID             = new Guid();
        /// <summary>
        /// When set, a LabelID condition produces a set of allowed category IDs, and cards outside
        /// that set are not returned.
        /// </summary>
        private Category           m_taregtCategory      = null;

        /// <summary>
        /// 呼叫這個方法去設定搜尋的條件
        /// </summary>        
        /// <param name="vCondiction"> vCondiction集合每一個元素表示一個條件最後返回符合條件的名片資料</param>
        /// <param name="RetDelegate"> 結果資料返回 必須要採用這個指派進來的函式(CompletePeek) , 格式必須與定義的一樣(請參考Database.h) </param>
        /// <param name="Relation">設定條件之間的邏輯關係 參考SearchRelation</param>        
        public void SetSearch(EnviObj enviObj , Category category, Fields fields , SQLiteConnection SqlConnection , Guid queryID , List<String> szKey , List<QueryCondiction> vCondiction , ReturnGetCard RetDelegate, Binding_Method Relation = Binding_Method.AND_METHOD)
        {
            // Only references are stored here; nothing is queried until run executes.
            m_enviObj      = enviObj;
            m_Category     = category;
            m_Fields       = fields;
            m_SqlConnect   = SqlConnection;
            m_QueryID      = queryID;

            // Copies the keywords while dropping null or empty ones, e.g. {"ab", "", "cd"} becomes
            // {"ab", "cd"}. If szKey is null, m_szKey is left as it was.
            if (szKey != null)
            {
                m_szKey = new List<string>();
                m_szKey.Clear();
                foreach (String szParameter in szKey)
                {
                    if (String.IsNullOrEmpty(szParameter))
                    {
                        continue;
                    }

                    m_szKey.Add(szParameter);
                }
            }

            // The list is kept by reference, not copied, and run iterates it directly in the
            // condition branch.
            m_vQueryCondiction = vCondiction;
            m_Relation         = Relation;
            m_RetcallBack     = RetDelegate;
            // Clears the abort flag, so run does not stop because of an earlier abort request.
            m_bAbort          = false;
        }

        /// <summary>
        /// 呼叫這個方法去設定搜尋的條件
        /// </summary>        
        /// <param name="vCondiction"> vCondiction集合每一個元素表示一個條件最後返回符合條件的名片資料</param>
        /// <param name="RetDelegate"> 結果資料返回 必須要採用這個指派進來的函式(CompletePeek) , 格式必須與定義的一樣(請參考Database.h) </param>
        /// <param name="Relation">設定條件之間的邏輯關係 參考SearchRelation</param>
        public void SetSearch(EnviObj enviObj, Category category, Fields fields, SQLiteConnection SqlConnection, Guid queryID, List<String> szKey, List<QueryCondiction> vCondiction, Category targetCategory, ReturnGetCard RetDelegate, Binding_Method Relation = Binding_Method.AND_METHOD)
        {
            // Same as the other overload, but it also stores targetCategory at the end, which
            // turns on sub-category filtering in run.
            m_enviObj = enviObj;
            m_Category = category;
            m_Fields = fields;
            m_SqlConnect = SqlConnection;
            m_QueryID = queryID;

            // Drops null and empty keywords just as the other overload does; a null szKey leaves
            // m_szKey unchanged.
            if (szKey != null)
            {
                m_szKey = new List<string>();
                m_szKey.Clear();
                foreach (String szParameter in szKey)
                {
                    if (String.IsNullOrEmpty(szParameter))
                    {
                        continue;
                    }

                    m_szKey.Add(szParameter);
                }
            }

            m_vQueryCondiction = vCondiction;
            m_Relation = Relation;

            m_RetcallBack = RetDelegate;
            m_bAbort = false;
            // Leaving this null makes run skip both the sub-category computation and the filter
            // that uses it.
            m_taregtCategory = targetCategory;
        }

        /// <summary>
        /// 傳回的交給呼叫者的ID是那一個
        /// </summary>
        /// <returns></returns>
        public Guid GetQueryID()
        {
            // Returns the ID stored by SetSearch, which is the same value sent with every
            // callback.
            return m_QueryID;
        }

        private String GetCommand()
        {
            String szCommand = "";

            szCommand = "Select ContactID From CardView Where (";
            // The parameter names @key0, @key1, and so on must match the names bound in run, which
            // uses the same index i.
            for (int i = 0; i < m_szKey.Count; i++)
            {
                if (i > 0)
                {
                    szCommand += " OR ";
                }

                szCommand = szCommand + "Value like @key" + i + " ";
            }

            // Excludes deleted rows and the listed field types, so a keyword found only in one of
            // those fields does not select the card.
            szCommand = szCommand + ") and bDelete = 0 "
                        + " and FieldType <> '1280' "     //以EncodeString輸出
                        + " and FieldType <> '1344' "     //EncodeString輸出
                        + " and FieldType <> '1284' "     //風格番號
                        + " and FieldType <> '1300' "     //自關鍵字
                        + " and FieldType <> '1306' "     //識別標籤
                        + " and FieldType <> '1307' "     //日程標籤
                        + " and FieldType <> '1308' "     //電子郵件標籤
                        + " and FieldType <> '1312' "     //名片識別編號
                        + " and FieldType <> '1313' ;";   //識別標籤-編號版

            return szCommand;
        }

        /// <summary>
        /// Runs the search in three stages: load the category tree, build ConditionList from the
        /// keywords or the conditions, then scan all rows and report cards. A normal scan ends with
        /// a COMMAND_FINISH call that has a null card and true.
        /// </summary>
        public override void run()
        {
            // Running set of matching ContactIDs, kept free of duplicates; the scan returns only
            // contacts found in it.
            List<String> ConditionList = new List<string>();
            List<Category> categoryTree = null;
            // Stays null unless a LabelID condition is met while a target category is set; while
            // it is null, no cards are filtered by category.
            List<string> subCategory = null;
            WSResult retVal = new WSResult();
            // Cards built during the scan, in read order. The last element is the card currently
            // receiving fields.
            List<WSCard> cardIDList = new List<WSCard>();

            // Both the connection and the category helper are required. Every path inside this
            // block returns, so the "connection failed" log below runs only when one of them is
            // missing, and then no callback is made.
            if (m_SqlConnect != null && m_Category != null)
            {
                WSLog.WriteLog(m_enviObj, "SQLiteDB", LOG_LEVEL.L_DEBUG, "Search Thread ID:" + m_QueryID.ToString() + " run!!");

                try
                {
                    if (m_Category != null)
                    {
                        // The full category list is used later to fill in category names on each
                        // card. If loading fails, run returns before any callback is made.
                        retVal = m_Category.GetAllCategory(out categoryTree);
                        if (!retVal.Success)
                        {
                            //LOG id:8007005
                            return;                                                        
                        }
                    }
                    else
                    {
                        //LOG id:8007007
                        WSLog.WriteLog(m_enviObj, "SQLiteDB", LOG_LEVEL.L_DEBUG, "DB Connection error");                        
                    }
                }
                catch (System.Exception ex)
                {
                    //LOG id:8007008
                    WSLog.WriteLog(m_enviObj, "SQLiteDB", LOG_LEVEL.L_DEBUG, ex.Message);                    
                }

                //當輸入的Key值不為Null的時候執行
                if (m_szKey != null && m_szKey.Count > 0)
                {
                    // Keyword branch: one query returns every ContactID whose field values contain
                    // any keyword.
                    String szCommand = GetCommand();

                    using (SQLiteCommand command = new SQLiteCommand(szCommand, m_SqlConnect))
                    {
                        command.CommandType = CommandType.Text;
                        for (int i = 0; i < m_szKey.Count; i++)
                        {
                            // Each keyword is wrapped in % so that LIKE matches substrings; for
                            // example "ab" is bound as "%ab%".
                            command.Parameters.AddWithValue("@key" + i, "%" + m_szKey[i] + "%");
                        }

                        try
                        {
                            using (SQLiteDataReader sqlReader = command.ExecuteReader())
                            {
                                String szContactID = "";
                                // A contact can match in several fields, so its ID is added only
                                // once. Reading stops early if an abort is requested.
                                while (sqlReader.Read() && m_bAbort == false)
                                {
                                    szContactID = sqlReader.GetString(0);
                                    if (ConditionList.Contains(szContactID) == false)
                                    {
                                        ConditionList.Add(szContactID);
                                    }
                                }
                            }
                        }
                        catch (System.Exception ex)
                        {
                            //LOG id:8007009
                            WSLog.WriteLog(m_enviObj, "SQLiteDB", LOG_LEVEL.L_DEBUG, ex.Message);                            
                            // A query failure is logged and run returns without any callback.
                            return;
                        }
                    }
                }
                else //直接搜尋
                {
                    // iNth counts the conditions processed so far; only the first condition (iNth
                    // == 0) seeds ConditionList.
                    int iNth = 0;
                    // With no conditions, ConditionList stays empty, so the scan reports no cards
                    // and only the final COMMAND_FINISH call with true is made.
                    foreach (QueryCondiction condiction in m_vQueryCondiction)
                    {
                        //先判斷是否中斷
                        if (m_bAbort)
                        {
                            //回傳目前的Claim (如果沒有目前claim 則回傳NULL)
                            WSCard pCard = null;
                            // An abort between conditions reports COMMAND_SUSPEND with a null card
                            // and ends run; no final callback with true follows on this path.
                            m_RetcallBack(m_QueryID, ref pCard, SQLCommandState.COMMAND_SUSPEND, false);
                            WSLog.WriteLog(m_enviObj, "SQLiteDB", LOG_LEVEL.L_DEBUG, "Search Thread ID:" + m_QueryID.ToString() + " abort");
                            return;
                        }

                        List<String> vResult = new List<String>();
                        if (vResult == null)
                        {
                            //LOG id:8007010
                            WSLog.WriteLog(m_enviObj, "SQLiteDB", LOG_LEVEL.L_DEBUG, "memory error");
                        }

                        // The condition's text is inserted as-is, and deleted rows are excluded.
                        String szCommand = "Select ContactID From CardView Where " + condiction + " And bDelete = 0";

                        using (SQLiteCommand command = new SQLiteCommand(szCommand, m_SqlConnect))
                        {
                            command.CommandType = CommandType.Text;
                            try
                            {
                                using (SQLiteDataReader sqlReader = command.ExecuteReader())
                                {
                                    String szContactID = "";
                                    // Collects this condition's distinct ContactIDs; an abort ends
                                    // the read early and keeps the partial result.
                                    while (sqlReader.Read() && m_bAbort == false)
                                    {
                                        szContactID = sqlReader.GetString(0);
                                        if (vResult.Contains(szContactID) == false)
                                        {
                                            vResult.Add(szContactID);
                                        }
                                    }
                                }
                            }
                            catch (System.Exception ex)
                            {
                                //LOG id:8007011
                                WSLog.WriteLog(m_enviObj, "SQLiteDB", LOG_LEVEL.L_DEBUG, ex.Message);                                
                                // A failing condition query is logged and run returns without any
                                // callback.
                                return;
                            }
                        }


                        if (iNth == 0)
                        {
                            // The first condition's result becomes the set directly, whatever
                            // m_Relation is.
                            ConditionList = vResult;

                            /*計算subcategory(Categoryid 要去掉')*/
                            if (condiction.ToString().Contains("LabelID = ") == true && m_taregtCategory != null)
                            {
                                subCategory = new List<string>();
                                // Remove(0, 10) drops the ten characters of "LabelID = ", and the
                                // quotes are then stripped; for example "LabelID = '5'" becomes
                                // "'5'" and then "5". This depends on the condition text starting
                                // with exactly that prefix.
                                string szCateogry = condiction.ToString().Remove(0, 10);   //去掉LabelID = '開頭的文字
                                szCateogry = szCateogry.Replace("'", "");

                                try
                                {
                                    int iCatID = 0;
                                    // If parsing or the tree lookup throws, subCategory stays an
                                    // empty list rather than null. The scan filter then finds no
                                    // matching category, so every card is dropped.
                                    iCatID = int.Parse(szCateogry);

                                    WCTreeView treeView = null;
                                    // Gets the tree for the parsed label ID and collects every
                                    // sub-category of the target category in it.
                                    m_Category.GetCategoryTree(iCatID, out treeView);
                                    List<Category> list = treeView.GetSubCategory(m_taregtCategory.CategoryID);
                                    foreach(Category category in list)
                                    {
                                        subCategory.Add(category.CategoryID);
                                    }
                                    // The target itself is added, so cards filed directly under it
                                    // also pass the filter.
                                    subCategory.Add(m_taregtCategory.CategoryID);

                                }
                                catch (System.Exception ex)
                                {
                                    //LOG id:8007012
                                    WSLog.WriteLog(m_enviObj, "SQLiteDB", LOG_LEVEL.L_ERROR, "Label ID is invalid:" + ex.Message);
                                }
                            }
                        }
                        else
                        {/*當輸入LabelID的條件時，直接以AND條件處理掉*/
                            //判斷通訊錄是否存在，或者是條件不為LablelID
                            if (condiction.ToString().Contains("LabelID = ") == true)
                            {
                                //刪除CategoryID = "0"
                                if (m_taregtCategory == null)
                                {
                                    // A later LabelID condition without a target category always
                                    // intersects, whatever m_Relation is. For example, {A, B, C}
                                    // with {B, D} gives {B}. An empty set stays empty.
                                    if (ConditionList.Count > 0)
                                    {
                                        List<String> vResult1 = new List<String>();
                                        if (vResult1 == null)
                                        {
                                            //LOG id:8007013
                                            WSLog.WriteLog(m_enviObj, "SQLiteDB", LOG_LEVEL.L_DEBUG, "memory error");
                                        }

                                        // Keeps the order of the running set and keeps only IDs
                                        // that this condition also returned.
                                        foreach (String szContactID in ConditionList)
                                        {
                                            if (vResult.Contains(szContactID) == true)
                                            {
                                                vResult1.Add(szContactID);
                                            }
                                        }
                                        ConditionList = vResult1;
                                    }
                                }

                                //尋找目標Tree，如果該Tree怎不屬於目標語系
                                //返回subCategory
                                else
                                {
                                    // With a target category, a later LabelID condition does not
                                    // narrow the contacts; it only rebuilds subCategory, replacing
                                    // any set built earlier.
                                    subCategory = new List<string>();
                                    string szCateogry = condiction.ToString().Remove(0, 10);   //去掉LabelID = '開頭的文字
                                    szCateogry = szCateogry.Replace("'", "");

                                    try
                                    {
                                        int iCatID = 0;
                                        iCatID = int.Parse(szCateogry);

                                        WCTreeView treeView = null;
                                        m_Category.GetCategoryTree(iCatID, out treeView);
                                        List<Category> list = treeView.GetSubCategory(m_taregtCategory.CategoryID);
                                        foreach (Category category in list)
                                        {
                                            subCategory.Add(category.CategoryID);
                                        }
                                        subCategory.Add(m_taregtCategory.CategoryID);

                                    }
                                    catch (System.Exception ex)
                                    {
                                        //LOG id:8007012
                                        WSLog.WriteLog(m_enviObj, "SQLiteDB", LOG_LEVEL.L_ERROR, "Label ID is invalid:" + ex.Message);
                                    }
                                }
                            }
                            else if (condiction.ToString().Contains("FieldType = \'1286\'") ||
                                     condiction.ToString().Contains("FieldType = \'1285\'"))
                            {
                                // Conditions on these two field types are always intersected, even
                                // when m_Relation is OR.
                                if (ConditionList.Count > 0) //Category 第二個以上的判斷
                                {
                                    List<String> vResult1 = new List<String>();
                                    if (vResult1 == null)
                                    {
                                        //LOG id:8007013
                                        WSLog.WriteLog(m_enviObj, "SQLiteDB", LOG_LEVEL.L_DEBUG, "memory error");
                                    }

                                    foreach (String szContactID in ConditionList)
                                    {
                                        if (vResult.Contains(szContactID) == true)
                                        {
                                            vResult1.Add(szContactID);
                                        }
                                    }
                                    ConditionList = vResult1;
                                }
                            }
                            else if (m_Relation == Binding_Method.AND_METHOD)
                            {
                                // AND: keeps only the contacts found by every condition so far.
                                // Once the set is empty, it stays empty.
                                if (ConditionList.Count > 0)
                                {
                                    List<String> vResult1 = new List<String>();
                                    if (vResult1 == null)
                                    {
                                        //LOG id:8007013
                                        WSLog.WriteLog(m_enviObj, "SQLiteDB", LOG_LEVEL.L_DEBUG, "memory error");
                                    }
                                    foreach (String szContactID in ConditionList)
                                    {
                                        if (vResult.Contains(szContactID) == true)
                                        {
                                            vResult1.Add(szContactID);
                                        }
                                    }
                                    ConditionList = vResult1;
                                }
                            }
                            else //OR
                            {
                                // OR: appends this condition's new IDs; for example, {A, B} merged
                                // with {B, C} gives {A, B, C}.
                                foreach (String szContactID in vResult)
                                {
                                    if (ConditionList.Contains(szContactID) == false)
                                    {
                                        ConditionList.Add(szContactID);
                                    }
                                }
                            }
                        }

                        // Advances the counter so that every later condition is combined with,
                        // rather than replacing, the running set.
                        ++iNth;
                    }
                }

                String szFieldCommand;

                // Reads all non-deleted rows ordered by ContactID, so all of a card's rows arrive
                // together. The grouping below depends on this order: a change of ContactID marks
                // the end of a card.
                szFieldCommand = "Select * From  CardView Where bDelete = 0 Order By ContactID;";

                //關連式命令

                using (SQLiteCommand command = new SQLiteCommand(szFieldCommand, m_SqlConnect))
                {
                    if (command == null)
                    {
                        return;
                    }

                    command.CommandType = CommandType.Text;

                    int iMine = 0;
                    // Contacts rejected by the category filter; their remaining rows are skipped.
                    // completedID records cards already sent, so no card is reported twice.
                    List<String> outBoundContactIDList = new List<string>();
                    List<String> completedID = new List<String>();

                    try
                    {
                        DateTime startTime = DateTime.Now;
                        using (System.Data.SQLite.SQLiteDataReader SQLReader = command.ExecuteReader())
                        {
                            String curID = "";
                            // Caches whether each contact is in ConditionList, so the list search
                            // runs once per contact instead of once per row.
                            Dictionary<String, Boolean> checkContactID = new Dictionary<string, bool>();
                            while (SQLReader.Read() && m_bAbort == false)
                            {
                                //先判斷是否中斷
                                if (m_bAbort)
                                {
                                    //回傳目前的Claim (如果沒有目前claim 則回傳NULL)                              
                                    WSCard pCard = null;
                                    // An abort seen here reports COMMAND_SUSPEND with a null card
                                    // and returns before the final callback with true.
                                    m_RetcallBack(m_QueryID, ref pCard, SQLCommandState.COMMAND_SUSPEND, false);
                                    WSLog.WriteLog(m_enviObj, "SQLiteDB", LOG_LEVEL.L_DEBUG, "Search Thread ID:" + m_QueryID.ToString() + " abort");
                                    return;
                                }

                                // Columns are read by position: 0 label, 1 category string, 2
                                // delete flag, 3 ContactID, 5 field type, 6 value. Column 4 is not
                                // read, so CardView's column order must match these positions.
                                int LabelID    = SQLReader.GetInt32(0);
                                String categoryID = SQLReader.GetString(1);
                                Boolean bDelete = SQLReader.GetBoolean(2);
                                String ContactID = SQLReader.GetString(3);
                                int FieldType = SQLReader.GetInt32(5);
                                String value = SQLReader.GetString(6);

                                Boolean bAppend = false;

                                // Rows of a contact already rejected by the category filter are
                                // ignored.
                                if (ContactID == null || outBoundContactIDList.Contains(ContactID) == true)
                                {
                                    continue;
                                }

                                // The first row of a contact decides whether it matches; its later
                                // rows reuse the cached answer.
                                if (checkContactID.ContainsKey(ContactID))
                                {
                                    if (checkContactID[ContactID] == false)
                                    {
                                        bAppend = false;
                                    }
                                    else
                                    {
                                        bAppend = true;
                                    }
                                }
                                else if(ConditionList.Contains(ContactID))
                                {
                                    bAppend = true;
                                    checkContactID.Add(ContactID, true);
                                }
                                else
                                {
                                    bAppend = false;
                                    checkContactID.Add(ContactID, false);
                                }

                                if (!bAppend)
                                {
                                    //已經被判別完成
                                    continue;
                                }

                                // Every row builds both an ID field and a value field; the ID
                                // field is used only when this row starts a new card.
                                WSField idField = new WSField(WCFieldID.Card_ID);
                                if (idField != null)
                                {
                                    idField.SetValue(ContactID);
                                }

                                // The row's numeric FieldType is cast directly to WCFieldID to
                                // choose the field kind.
                                WSField field = new WSField((WCFieldID)FieldType);
                                if (field != null)
                                {
                                    field.SetStringFromDB(value);
                                }

                                // A new ContactID means the previous contact's rows have ended, so
                                // the last collected card is complete and can be sent.
                                if (curID.CompareTo(ContactID) != 0)
                                {
                                    // The first card sent gets COMMAND_START, and later ones get
                                    // COMMAND_NOT_FINISH, based on whether only one card has been
                                    // collected. If the previous contact was rejected, the last
                                    // card in the list has already been sent, and completedID
                                    // prevents a second callback.
                                    if (curID != "" && cardIDList.Count > 0)
                                    {

                                        WSCard dupCard = cardIDList.ElementAt(cardIDList.Count - 1);
                                        if (dupCard != null)
                                        {
                                            dupCard.RestoreExtraInfo();

                                            if (cardIDList.Count == 1)
                                            {
                                                if (!completedID.Contains(dupCard.CardID))
                                                {
                                                    m_RetcallBack(m_QueryID, ref dupCard, SQLCommandState.COMMAND_START, false);
                                                    completedID.Add(dupCard.CardID);
                                                }
                                            }
                                            else
                                            {
                                                if (!completedID.Contains(dupCard.CardID))
                                                {
                                                    m_RetcallBack(m_QueryID, ref dupCard, SQLCommandState.COMMAND_NOT_FINISH, false);
                                                    completedID.Add(dupCard.CardID);
                                                }

                                            }
                                        }
                                    }

                                    // The new card takes its label, ID field and category list
                                    // from this first row. The category names are then filled in
                                    // from the tree loaded at the start.
                                    WSCard card = new WSCard(CARD_USE_FOR.CUF_GET_FROM_DB);
                                    if (card != null)
                                    {
                                        card.LabelID = (WCLabelID)LabelID;
                                        card.SetField(ref idField);
                                        card.Category.FromDBString(categoryID);

                                        // Each category ID on the card is matched against the
                                        // whole tree; an ID with no match keeps whatever name it
                                        // was parsed with.
                                        for (int i = 0; i < card.Category.Count; i++)
                                        {
                                            foreach (Category category in categoryTree)
                                            {
                                                if (category.CategoryID == card.Category[i].ID)
                                                {
                                                    card.Category[i].Name = category.CategoryName;
                                                }
                                            }
                                        }

                                        card.SetField(ref field);

                                        //目標通訊錄清單不為Null
                                        //且該類別ID不屬於目標類別ID,則將他置於outBoundContactIDList不做返回。
                                        if (m_taregtCategory != null && subCategory != null)
                                        {
                                            bool bAppendToList = false;

                                            for (int i = 0; i < card.Category.Count; i++)
                                            {
                                                if (subCategory.Contains(card.Category[i].ID))
                                                {
                                                    bAppendToList = true;
                                                    break;
                                                }
                                            }

                                            if (bAppendToList)
                                            {
                                                cardIDList.Add(card);
                                            }                                    
                                            else
                                            {
                                                outBoundContactIDList.Add(card.CardID);                                                                            
                                            }
                                        }
                                        else
                                        {
                                            cardIDList.Add(card);
                                        }

                                        // curID moves to this contact even when the card was
                                        // rejected, so the contact's later rows take the same-card
                                        // path or are skipped as out-bound.
                                        curID = ContactID;
                                    }
                                }
                                else
                                {
                                    // A row for the same contact adds its field to the last card
                                    // in the list, which is this contact's card, because rows of
                                    // rejected contacts have already been skipped.
                                    if (cardIDList.Count > 0)
                                    {
                                        WSCard card = cardIDList.ElementAt(cardIDList.Count - 1);
                                        card.SetField(ref field);                                         
                                    }
                                }

                                ++iMine;
                            }
                        }

                        DateTime endTime = DateTime.Now;
                        //===從新再搜尋最後一次的Case要返回
                        if (m_bAbort)
                        {
                            WSCard pCard = null;

                            WSLog.WriteLog(m_enviObj, "SQLiteDB", LOG_LEVEL.L_DEBUG, "Search Thread ID:" + m_QueryID.ToString() + " abort");
                            m_RetcallBack(m_QueryID, ref pCard, SQLCommandState.COMMAND_SUSPEND, false);
                        }
                        else
                        {
                            // The last card is never sent inside the loop, so it is sent here with
                            // COMMAND_FINISH. With cards A, B and C, the states are START for A,
                            // NOT_FINISH for B and FINISH for C. A single card gets only FINISH.
                            if (cardIDList.Count > 0)
                            {
                                WSCard card = cardIDList.ElementAt(cardIDList.Count - 1);
                                if (card != null)
                                {
                                    card.RestoreExtraInfo();
                                    if (!completedID.Contains(card.CardID))
                                    {
                                        m_RetcallBack(m_QueryID, ref card, SQLCommandState.COMMAND_FINISH, false);
                                        completedID.Add(card.CardID);
                                    }
                                }
                            }
                            WSLog.WriteLog(m_enviObj, "SQLiteDB", LOG_LEVEL.L_DEBUG, "Search Thread ID:" + m_QueryID.ToString() + " finish");
                        }

                        WSCard pCardEnd = null;
                        // This closing call has a null card and true as the last argument. It
                        // follows both a normal finish and an abort seen after the loop.
                        m_RetcallBack(m_QueryID, ref pCardEnd, SQLCommandState.COMMAND_FINISH, true);
                        // Forces a garbage collection after the scan's card objects are no longer
                        // needed.
                        GC.Collect();

                        retVal.Success = true;
                        return;
                    }
                    catch (System.Exception ex)
                    {
                        // Any exception during the scan is logged, and the receiver gets
                        // COMMAND_SUSPEND with a null card and true instead of the normal closing
                        // FINISH.
                        retVal.Success = false;
                        retVal.RetMsg = ex.Message;
                        retVal.RetCode = -1;

                        //LOG id:8007014
                        WSLog.WriteLog(m_enviObj, "SQLiteDB", LOG_LEVEL.L_DEBUG, "Search Thread Exception : " + ex.Message);

                        WSCard pCardEnd = null;
                        m_RetcallBack(m_QueryID, ref pCardEnd, SQLCommandState.COMMAND_SUSPEND, true);
                        return;
                    }
                }
            }
            //LOG id:8007004
            WSLog.WriteLog(m_enviObj, "SQLiteDB", LOG_LEVEL.L_ERROR, "connection failed");                
        }
    }
}
