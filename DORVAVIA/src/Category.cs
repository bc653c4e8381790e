/*
 * Keeps one category record (ID, name, parent ID, label number and two timestamps) and also reads
 * and writes the Category table of an SQLite database through the SQLiteDB passed to the
 * constructor. Statements are built as SQL text with single quotes doubled and run through m_DB.
 * Outcomes come back as WSResult objects carrying DBResult codes, not as exceptions. Timestamps
 * are written as UTC text in one invariant format and turned back into local time when read.
 * Within a label, ParentID links the categories into a tree whose roots carry the special empty
 * category ID; GetCategoryTree loads a label's rows into a DataTable, and AddRoot and AddNodes
 * turn them into TreeNode branches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.Windows;
using System.Windows.Forms;
using System.Data.SQLite;
using System.Runtime.InteropServices;
using WSBKernel;
using WSBUtility;
using System.Threading;

namespace DORVAVIA
{
    /// <summary>
    /// The same type is both the record and the database gateway; the instance methods act on m_DB,
    /// while AddCategory writes the record it is handed, which need not be this one.
    /// </summary>
    public class Category: System.IDisposable
    {
        /// <summary>
        /// Read only by Dispose(bool), so a second Dispose call changes nothing.
        /// </summary>
        private bool isDisposed = false;
        /// <summary>
        /// Text key of the category; the delete and rename methods compare it with the special
        /// category IDs and refuse those.
        /// </summary>
        private string m_CategoryID;
        private string m_CategoryName;
        /// <summary>
        /// ID of the parent category; a root category stores the string form of
        /// WCSpecCate.SPCATE_EMPTY here.
        /// </summary>
        private string m_ParentID;
        /// <summary>
        /// Label (library) number of the row; most queries filter on it, and DeleteCategory treats
        /// 0 as "category not found".
        /// </summary>
        private int m_LabelID;
        /// <summary>
        /// Public fields rather than properties; AddCategory turns them into UTC before writing,
        /// and the readers hand them back in local time.
        /// </summary>
        public DateTime CreateTime;
        public DateTime ModifyTime;
        /// <summary>
        /// The place in the user's order of the categories; -1 when none is set.
        /// </summary>
        public int Sequence { get; set; } = -1;
        /// <summary>
        /// "1" marks a category a secretary made; it is kept with the list, not in the table.
        /// </summary>
        public string bSecretary { get; set; }

        /// <summary>
        /// Shared database wrapper that every query method uses directly; this class never closes
        /// or disposes it, so the caller that passed it in keeps ownership.
        /// </summary>
        private SQLiteDB m_DB;
        /// <summary>
        /// Logging context for WSLog; it may be null, which the delete methods check before
        /// logging, while the read methods pass it on unchecked.
        /// </summary>
        private EnviObj m_enviObj;

        /// <summary>
        /// Either argument may be null and then leaves its field unset; an instance made this way,
        /// as GetAllCategory does for each row, can hold data but cannot run any query method
        /// without a NullReferenceException.
        /// </summary>
        public Category(SQLiteDB aDB = null, EnviObj enviObj = null)
        {
            if (aDB != null)
            {
                m_DB = aDB;
            }
            if (enviObj != null)
            {
                m_enviObj = enviObj;
            }

            // new DateTime() is year 1, which AddCategory's "Year < 1500" test treats as "not set"
            // and replaces with the current time.
            CreateTime = new DateTime();
            ModifyTime = new DateTime();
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

        public int LabelID
        {
            get { return m_LabelID; }
            set { m_LabelID = value; }
        }

        public string ParentID
        {
            get { return m_ParentID; }
            set { m_ParentID = value; }
        }

        /// <summary>
        /// Standard dispose pattern; only the flag changes, since the class holds no handle of its
        /// own to release.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// List and combo controls that show items through ToString will display the category name;
        /// a null name gives null.
        /// </summary>
        public override string ToString()
        {
            return this.m_CategoryName;
        }

        /// <summary>
        /// Takes no action beyond setting the flag, whatever the value of disposing.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if(!isDisposed)
            {
                isDisposed = true;
            }
        }

        /// <summary>
        /// Doubles each single quote so a value stays inside its quoted SQL literal, e.g. it's
        /// becomes it''s; null is returned unchanged and then joins the SQL as empty text.
        /// </summary>
        private static string EscapeSql(string szText)
        {
            return szText == null ? szText : szText.Replace("'", "''");
        }

        /// <summary>
        /// 增加Category
        /// </summary>
        /// <param name="aCategory">Category对象</param>
        /// <returns>输出参数</returns>
        public WSResult AddCategory(Category aCategory, bool isUnCheckDuplicated= false)
        {
            // Any year below 1500, including the year-1 default from the constructor, counts as
            // unset and becomes the current local time.
            if (aCategory.CreateTime.Year < 1500)
            {
                aCategory.CreateTime = System.DateTime.Now;
            }
            if (aCategory.ModifyTime.Year < 1500)
            {
                aCategory.ModifyTime = System.DateTime.Now;
            }

            // ToUniversalTime treats a Local or Unspecified kind as local time and leaves a Utc
            // kind unchanged; the passed object is changed in place, so the caller's record keeps
            // the UTC values afterwards.
            aCategory.ModifyTime = aCategory.ModifyTime.ToUniversalTime();
            aCategory.CreateTime = aCategory.CreateTime.ToUniversalTime();


            string szSql;
            int nCount;

            WSResult resCategory = new WSResult();
            // A null or empty parent is refused before any query; CategoryName must also be
            // non-null, because Replace is called on it directly in each insert.
            if (string.IsNullOrEmpty(aCategory.ParentID))
            {
                resCategory.Success = false;
                resCategory.RetCode = (int)DBResult.Category_Parent_Hint;
                resCategory.RetMsg = "Category parent error";
                return resCategory;
            }

            // Only a non-root category goes through the parent and sibling checks; a root parent
            // skips both and falls through to the plain insert at the end, so roots with the same
            // name can coexist.
            if (aCategory.ParentID.CompareTo(WCSpecCategory.ConvertID2String(WCSpecCate.SPCATE_EMPTY)) != 0)
            {
                //检查父类是否存在
                szSql = "Select count(*) from Category Where CategoryID = '" + EscapeSql(aCategory.ParentID.ToString()) + "' And LabelID = '" + aCategory.LabelID.ToString() + "';";
                // The out value is read as the count the query returns; the parent must exist
                // under the same label, so a parent from another label counts as missing.
                resCategory = m_DB.ExCuteComand(szSql, out nCount);
                if (resCategory.Success)
                {
                    // nCount > 0 means the parent row exists; zero falls to the "Parent Category
                    // isn't exist" branch.
                    if (nCount > 0)
                    {
                        //检查同名
                        szSql = "Select count(*) from Category Where CategoryName = '"+aCategory.CategoryName.Replace("'","''")+"' And ParentID = '" + EscapeSql(aCategory.ParentID) + "' And LabelID = '" + aCategory.LabelID.ToString() + "';";
                        // Reset before reuse; the second query counts siblings, i.e. rows with the
                        // same name, same parent and same label.
                        nCount = 0;
                        resCategory = m_DB.ExCuteComand(szSql, out nCount);
                        if (resCategory.Success)
                        {
                            // With isUnCheckDuplicated the sibling count is ignored and the row is
                            // inserted even when a sibling has the same name.
                            if (isUnCheckDuplicated)//如果不检查同名，直接创建
                            {
                                szSql = "Insert into Category (LabelId,CategoryID, CategoryName, ParentID, CreateTime, ModifyTime) " +
                               "Values ('" + aCategory.LabelID.ToString() + "', '" + EscapeSql(aCategory.CategoryID.ToString()) + "', '" + aCategory.CategoryName.Replace("'","''") + "', '" + EscapeSql(aCategory.ParentID) + "', '" + aCategory.CreateTime.ToString("yyyy-MM-dd HH:mm:ss.fff", System.Globalization.CultureInfo.InvariantCulture) + "', '" + aCategory.ModifyTime.ToString("yyyy-MM-dd HH:mm:ss.fff", System.Globalization.CultureInfo.InvariantCulture) + "');";

                                resCategory = m_DB.ExCuteComand(szSql);
                                return resCategory;
                            }
                            else
                            {
                                // Otherwise the insert happens only when no sibling has this name,
                                // e.g. adding "Work" twice under one parent returns
                                // Category_Conflict_Hint the second time.
                                if (nCount == 0)
                                {
                                    szSql = "Insert into Category (LabelId,CategoryID, CategoryName, ParentID, CreateTime, ModifyTime) " +
                                    "Values ('" + aCategory.LabelID.ToString() + "', '" + EscapeSql(aCategory.CategoryID.ToString()) + "', '" + aCategory.CategoryName.Replace("'","''") + "', '" + EscapeSql(aCategory.ParentID) + "', '" + aCategory.CreateTime.ToString("yyyy-MM-dd HH:mm:ss.fff", System.Globalization.CultureInfo.InvariantCulture) + "', '" + aCategory.ModifyTime.ToString("yyyy-MM-dd HH:mm:ss.fff", System.Globalization.CultureInfo.InvariantCulture) + "');";

                                    resCategory = m_DB.ExCuteComand(szSql);
                                    return resCategory;
                                }
                                else
                                {
                                    // The WSResult from the successful count query is reused, so
                                    // its fields are overwritten to report the conflict.
                                    resCategory.RetMsg = "Category is exist";
                                    resCategory.Success = false;
                                    resCategory.RetCode = (int)DBResult.Category_Conflict_Hint;
                                }
                            }
                        }
                        else
                        {
                            // Reached when the sibling-count query itself fails; that failure is
                            // reported with the parent-missing code and message.
                            resCategory.RetMsg = "Parent Category isn't exist";
                            resCategory.Success = false;
                            resCategory.RetCode = (int)DBResult.Category_Parent_Hint;
                        }
                    }
                    else
                    {
                        resCategory.RetMsg = "Parent Category isn't exist";
                        resCategory.Success = false;
                        resCategory.RetCode = (int)DBResult.Category_Parent_Hint;
                    }
                }
                // Every non-root path ends here or in an earlier return; if the parent-exists
                // query fails, its own WSResult is returned unchanged.
                return resCategory;
            }

            // Root insert: times use "yyyy-MM-dd HH:mm:ss.fff" with the invariant culture, the
            // same text form the update methods write, so the readers can parse it back.
            szSql = "Insert into Category (LabelId,CategoryID, CategoryName, ParentID, CreateTime, ModifyTime) " +
                "Values ('" + aCategory.LabelID.ToString() + "', '" + EscapeSql(aCategory.CategoryID.ToString()) + "', '" + aCategory.CategoryName.Replace("'","''") + "', '" + EscapeSql(aCategory.ParentID) + "', '" + aCategory.CreateTime.ToString("yyyy-MM-dd HH:mm:ss.fff", System.Globalization.CultureInfo.InvariantCulture) + "', '" + aCategory.ModifyTime.ToString("yyyy-MM-dd HH:mm:ss.fff", System.Globalization.CultureInfo.InvariantCulture) + "');";

            resCategory = m_DB.ExCuteComand(szSql);
            return resCategory;
        }

        /// <summary>
        /// 通过Category ID删除Category
        /// </summary>
        /// <param name="szCategoryID">Category ID</param>
        /// <returns>输出参数</returns>
        public WSResult DeleteCategory(string szCategoryID, int LabelID, bool bTransaction = true)
        {
            // Special categories are read-only and return Category_Is_Readonly before anything is
            // touched.
            WSResult resCategory = new WSResult();
            if (WCSpecCategory.IsSpecCate(szCategoryID))
            {
                resCategory.Success = false;
                resCategory.RetCode = (int)DBResult.Category_Is_Readonly;
                resCategory.RetMsg = "Category is read only";
                return resCategory;
            }
            // Label 0 is taken to mean the category has no row, matching what the other
            // DeleteCategory overload gets when its lookup finds nothing.
            if (LabelID == 0)
            {
                resCategory.Success = false;
                resCategory.RetCode = (int)DBResult.Category_Not_Exist;
                resCategory.RetMsg = "Category isn't exist.";
                return resCategory;
            }
            SQLiteTransaction myTransaction = null;

            // The LIKE pattern matches any undeleted card of the label whose CategoryID column
            // contains this ID anywhere in its text, e.g. ID abc matches a column holding x;abc;y.
            string szQuerycondiction = "CategoryID like '%" + EscapeSql(szCategoryID.ToString())+"%' And LabelID = '" + LabelID.ToString() + "' And bDelete = 0";

            QueryCondiction myQuerycondiction = new QueryCondiction(szQuerycondiction);

            List<WSCard> vWSCards;
            // GetCard fills vWSCards with the matching cards; the code goes on to read Count from
            // it.
            this.m_DB.GetCard(myQuerycondiction, out vWSCards);
            // A transaction is opened only when cards must be changed; with no matching cards the
            // category row is deleted by a single statement.
            if (vWSCards.Count > 0)
            {
                if (bTransaction)
                {
                    // With bTransaction false the caller is expected to hold its own transaction,
                    // and no commit or rollback happens here.
                    m_DB.BeginTransaction(ref myTransaction);
                }
                foreach (var item in vWSCards)
                {
                    // Renews each card's timestamps before the category is taken out of it.
                    item.UpdateTime(bReNew: true, bUpdate: true);

                    // Removes this category from the card; the loop stops at the first failure,
                    // leaving that WSResult in resCategory.
                    resCategory = this.m_DB.DeleteCategoryInCard(item, szCategoryID);

                    if (!resCategory.Success)
                        break;
                }
                // The category row is deleted only after every card update succeeded.
                if (resCategory.Success)
                {
                    string szSql = "Delete From Category Where CategoryID = '" + EscapeSql(szCategoryID.ToString())+ "' And LabelID = '" + LabelID.ToString() + "';";

                    // Deletes the row by ID and label; the transaction then commits only if this
                    // delete also succeeded.
                    resCategory = this.m_DB.ExCuteComand(szSql);
                    if (bTransaction)
                    {
                        if (resCategory.Success)
                        {
                            m_DB.EndTransaction(ref myTransaction);
                        }
                        else
                        {
                            m_DB.Rollback(ref myTransaction);
                        }
                    }
                }
                else
                {
                    // A card update failed: the error is logged when a logging context exists, and
                    // the earlier card changes are rolled back if this method opened the
                    // transaction.
                    if (m_enviObj != null)
                    {
                        WSLog.WriteLog(m_enviObj, "SQLiteDB",LOG_LEVEL.ERROR, resCategory.RetMsg);
                    }
                    if (bTransaction)
                    {
                        m_DB.Rollback(ref myTransaction);
                    }
                }
            }
            else
            {
                // No card refers to the category, so the row is removed directly without a
                // transaction.
                string szSql = "Delete From Category Where CategoryID = '" + EscapeSql(szCategoryID.ToString())+"' And LabelID = '" + LabelID.ToString() + "';";

                resCategory = this.m_DB.ExCuteComand(szSql);
            }

            return resCategory;
        }

        /// <summary>
        /// 通过Category ID删除Category
        /// </summary>
        /// <param name="szCategoryID">Category ID</param>
        /// <returns>输出参数</returns>
        public WSResult DeleteCategory(string szCategoryID, bool bTransaction = true)
        {
            // Same flow as the overload above, but the label number is read from the table instead
            // of being passed in.
            WSResult resCategory = new WSResult();

            if (WCSpecCategory.IsSpecCate(szCategoryID))
            {
                resCategory.Success = false;
                resCategory.RetCode = (int)DBResult.Category_Is_Readonly;
                resCategory.RetMsg = "Category is read only";
                return resCategory;
            }

            // Stays 0 when the connection is null or no row has this ID, which the check further
            // down reports as Category_Not_Exist.
            int nLabelID = 0;

            // Looks up the category by ID alone; if the ID were in more than one label, the first
            // row returned decides.
            string szSql = "Select LabelID From Category Where CategoryID = '"+EscapeSql(szCategoryID)+"';";
            if (this.m_DB.SqlConnect != null)
            {
                using (SQLiteCommand command = new SQLiteCommand(szSql, this.m_DB.SqlConnect))
                {
                    try
                    {
                        using (SQLiteDataReader reader = command.ExecuteReader())
                        {
                            if (reader.Read())
                            {
                                // GetInt32 reads the first column of the first row, so LabelID is
                                // expected to be stored as an integer.
                                nLabelID = reader.GetInt32(0);
                            }
                        }
                    }
                    catch (InvalidOperationException ex)
                    {
                        // An InvalidOperationException from the reader is returned as a failure
                        // with its message and no RetCode set; other exceptions pass to the
                        // caller.
                        resCategory.Success = false;
                        resCategory.RetMsg = ex.Message;
                        return resCategory;
                    }
                }
            }


            // Also covers a null connection, since the lookup was then skipped and the label
            // stayed 0.
            if (nLabelID == 0)
            {
                resCategory.Success = false;
                resCategory.RetCode = (int)DBResult.Category_Not_Exist;
                resCategory.RetMsg = "Category isn't exist.";
                return resCategory;
            }

            SQLiteTransaction transaction = null;

            // Card selection and the transaction steps below follow the first overload, now using
            // the looked-up label.
            string szQuerycondiction = "CategoryID like '%" + EscapeSql(szCategoryID.ToString()) + "%' And LabelID = '" + nLabelID.ToString() + "' And bDelete = 0";

            QueryCondiction myQuerycondiction = new QueryCondiction(szQuerycondiction);

            List<WSCard> vWSCards;
            this.m_DB.GetCard(myQuerycondiction, out vWSCards);
            if (vWSCards.Count > 0)
            {
                if (bTransaction)
                {
                    m_DB.BeginTransaction(ref transaction);
                }
                foreach (var item in vWSCards)
                {
                    item.UpdateTime(bReNew: true, bUpdate: true);

                    resCategory = this.m_DB.DeleteCategoryInCard(item, szCategoryID);

                    if (!resCategory.Success)
                        break;
                }
                if (resCategory.Success)
                {
                    szSql = "Delete From Category Where CategoryID = '" + EscapeSql(szCategoryID.ToString()) + "' And LabelID = '" + nLabelID.ToString() + "';";

                    resCategory = this.m_DB.ExCuteComand(szSql);
                    if (bTransaction)
                    {
                        if (resCategory.Success)
                        {
                            m_DB.EndTransaction(ref transaction);
                        }
                        else
                        {
                            m_DB.Rollback(ref transaction);
                        }
                    }
                }
                else
                {
                    if (m_enviObj != null)
                    {
                        WSLog.WriteLog(m_enviObj, "SQLiteDB", LOG_LEVEL.ERROR, resCategory.RetMsg);
                    }
                    if (bTransaction)
                    {
                        m_DB.Rollback(ref transaction);
                    }
                }
            }
            else
            {
                // No card holds the category; a plain delete without a transaction.
                szSql = "Delete From Category Where CategoryID = '" + EscapeSql(szCategoryID.ToString()) + "' And LabelID = '" + nLabelID.ToString() + "';";

                resCategory = this.m_DB.ExCuteComand(szSql);
            }

            return resCategory;
        }

        /// <summary>
        /// 获取所有Category
        /// </summary>
        /// <param name="vCategory">输出参数</param>
        /// <returns>是否成功</returns>
        public WSResult GetAllCategory(out List<Category> vCategory)
        {
            // DateTime.Parse below follows the thread culture, so any culture whose name contains
            // "ar" is swapped for en-US while the rows are read and restored before returning.
            System.Globalization.CultureInfo nowCultureInfo = Thread.CurrentThread.CurrentCulture;
            if (nowCultureInfo.ToString().Contains("ar"))
            {
                System.Globalization.CultureInfo usCulture = new System.Globalization.CultureInfo("en-us");
                Thread.CurrentThread.CurrentCulture = usCulture;
            }

            // Set before anything can fail, so the caller always gets a list, which stays empty on
            // error.
            vCategory = new List<Category>();

            WSResult res = new WSResult();

            // With no connection the method reports DB_Not_Connected and returns an empty list.
            if (this.m_DB.SqlConnect != null)
            {
                // Reads the rows of every label; the overload taking LabelID filters to one.
                string szSql = "Select * From Category;";
                try
                {
                    using (SQLiteCommand command = new SQLiteCommand(szSql, this.m_DB.SqlConnect))
                    {
                        command.CommandType = System.Data.CommandType.Text;
                        using (SQLiteDataAdapter dataAdapter = new SQLiteDataAdapter(command))
                        {
                            using (DataSet usersDataSet = new DataSet())
                            {
                                // The adapter loads the whole result into a DataSet table named
                                // "Category", and the rows are copied from there.
                                dataAdapter.Fill(usersDataSet, "Category");

                                foreach (DataRow drCategory in usersDataSet.Tables["Category"].Rows)
                                {
                                    // Built without a DB, so these records hold data only.
                                    Category newCategory = new Category();
                                    if (newCategory != null)
                                    {
                                        newCategory.CategoryID = drCategory["CategoryID"].ToString();
                                        newCategory.CategoryName = drCategory["CategoryName"].ToString();
                                        newCategory.ParentID = drCategory["ParentID"].ToString();
                                        // LabelID is parsed from text; a FormatException here is
                                        // not a SQLiteException, so it is not caught by the
                                        // handler below.
                                        newCategory.LabelID = int.Parse(drCategory["LabelID"].ToString());

                                        // A time that fails to parse is ignored and the record is
                                        // still added, keeping the year-1 default from the
                                        // constructor for that field.
                                        try
                                        {
                                            if (!String.IsNullOrEmpty(drCategory["CreateTime"].ToString()))
                                            {

                                                newCategory.CreateTime = DateTime.Parse(drCategory["CreateTime"].ToString());
                                                // Stored text is UTC; ToLocalTime converts it here,
                                                // e.g. a stored 08:00 reads as 16:00 on a machine at
                                                // UTC+8.
                                                newCategory.CreateTime = newCategory.CreateTime.ToLocalTime();
                                            }

                                            if (!String.IsNullOrEmpty(drCategory["ModifyTime"].ToString()))
                                            {
                                                newCategory.ModifyTime = DateTime.Parse(drCategory["ModifyTime"].ToString());
                                                newCategory.ModifyTime = newCategory.ModifyTime.ToLocalTime();
                                            }
                                        }
                                        catch(Exception)
                                        {
                                        }
                                        vCategory.Add(newCategory);
                                    }
                                }

                                usersDataSet.Clear();
                                usersDataSet.Dispose();
                            }
                        }
                    }
                    // Success is set only after every row has been copied.
                    res.Success = true;
                }
                catch (SQLiteException ex)
                {
                    res.Success = false;
                    res.RetMsg = ex.Message;
                    // NotADb is reported as Database_Overflow; every other SQLite error becomes
                    // Database_Operator_Failed, and both are logged.
                    if (ex.ErrorCode == (int)SQLiteErrorCode.NotADb)
                    {
                        res.RetCode = (int)DBResult.Database_Overflow;
                    }
                    else
                    {
                        res.RetCode = (int)DBResult.Database_Operator_Failed;
                    }

                    WSLog.WriteLog(m_enviObj, "DORVAVIA.Category", LOG_LEVEL.ERROR, "GetAllCategory:" + res.RetMsg);
                }

                // The culture is restored on both the success and the SQLite-error paths.
                if (Thread.CurrentThread.CurrentCulture != nowCultureInfo)
                {
                    Thread.CurrentThread.CurrentCulture = nowCultureInfo;
                }
                return res;
            }
            else
            {
                // No connection: failure with DB_Not_Connected; the culture is still restored
                // below.
                res.Success = false;
                res.RetMsg = "DB isn't connected";
                res.RetCode = (int)DBResult.DB_Not_Connected;
            }
            if (Thread.CurrentThread.CurrentCulture != nowCultureInfo)
            {
                Thread.CurrentThread.CurrentCulture = nowCultureInfo;
            }
            return res;
        }


        /// <summary>
        /// 获取所有Category
        /// </summary>
        /// <param name="vCategory">输出参数</param>
        /// <returns>是否成功</returns>
        public WSResult GetAllCategory(int LabelID, out List<Category> vCategory)
        {
            // Same culture swap as the overload without a label, for the same DateTime.Parse
            // calls.
            System.Globalization.CultureInfo nowCultureInfo = Thread.CurrentThread.CurrentCulture;
            if (nowCultureInfo.ToString().Contains("ar"))
            {
                System.Globalization.CultureInfo usCulture = new System.Globalization.CultureInfo("en-us");
                Thread.CurrentThread.CurrentCulture = usCulture;
            }

            vCategory = new List<Category>();

            WSResult res = new WSResult();

            if (this.m_DB.SqlConnect != null)
            {
                // Only rows of the given label are read.
                string szSql = "Select * From Category Where LabelID = '" + LabelID.ToString() + "';";
                try
                {
                    using (SQLiteCommand command = new SQLiteCommand(szSql, this.m_DB.SqlConnect))
                    {
                        command.CommandType = System.Data.CommandType.Text;
                        using (SQLiteDataAdapter dataAdapter = new SQLiteDataAdapter(command))
                        {
                            using (DataSet usersDataSet = new DataSet())
                            {
                                dataAdapter.Fill(usersDataSet, "Category");

                                foreach (DataRow drCategory in usersDataSet.Tables["Category"].Rows)
                                {
                                    Category newCategory = new Category();
                                    newCategory.CategoryID = drCategory["CategoryID"].ToString();
                                    newCategory.CategoryName = drCategory["CategoryName"].ToString();
                                    newCategory.ParentID = drCategory["ParentID"].ToString();
                                    // Each row is copied as in the overload without a label, but
                                    // the time parsing below has no try, so a FormatException from
                                    // it reaches the caller.
                                    newCategory.LabelID = int.Parse(drCategory["LabelID"].ToString());

                                    if (!String.IsNullOrEmpty(drCategory["CreateTime"].ToString()))
                                    {

                                        newCategory.CreateTime = DateTime.Parse(drCategory["CreateTime"].ToString());
                                        newCategory.CreateTime = newCategory.CreateTime.ToLocalTime();
                                    }

                                    if (!String.IsNullOrEmpty(drCategory["ModifyTime"].ToString()))
                                    {
                                        newCategory.ModifyTime = DateTime.Parse(drCategory["ModifyTime"].ToString());
                                        newCategory.ModifyTime = newCategory.ModifyTime.ToLocalTime();
                                    }
                                    vCategory.Add(newCategory);
                                }
                                // Set after all rows are copied, inside the DataSet block.
                                res.Success = true;

                                usersDataSet.Clear();
                                usersDataSet.Dispose();
                            }
                        }
                    }
                }
                catch (SQLiteException ex)
                {
                    res.Success = false;
                    res.RetMsg = ex.Message;
                    if (ex.ErrorCode == (int)SQLiteErrorCode.NotADb)
                    {
                        res.RetCode = (int)DBResult.Database_Overflow;
                    }
                    else
                    {
                        res.RetCode = (int)DBResult.Database_Operator_Failed;
                    }

                    WSLog.WriteLog(m_enviObj, "DORVAVIA.Category", LOG_LEVEL.ERROR, "GetAllCategory:" + res.RetMsg);
                }

                // Restores the thread culture on both the success and the SQLite-error paths.
                if (Thread.CurrentThread.CurrentCulture != nowCultureInfo)
                {
                    Thread.CurrentThread.CurrentCulture = nowCultureInfo;
                }
                return res;
            }
            else
            {
                res.Success = false;
                res.RetMsg = "DB isn't connected";
                res.RetCode = (int)DBResult.DB_Not_Connected;
            }

            if (Thread.CurrentThread.CurrentCulture != nowCultureInfo)
            {
                Thread.CurrentThread.CurrentCulture = nowCultureInfo;
            }
            return res;
        }

        /// <summary>
        /// 获取所有Category
        /// </summary>
        /// <param name="myTable">输出参数-DataTable</param>
        /// <returns>是否成功</returns>
        public WSResult GetAllCategory(int LabelID, ref DataTable myTable)
        {
            // Fills a caller-supplied DataTable instead of building Category objects;
            // GetCategoryTree uses it as the source for the tree.
            WSResult res = new WSResult();
            if (this.m_DB.SqlConnect != null)
            {
                // Select * keeps the table's own column order, which AddRoot and AddNodes depend
                // on when they read row[0] and row[1].
                string szSql = "Select * From Category Where LabelID = '" + LabelID.ToString() + "';";
                try
                {
                    using (SQLiteCommand command = new SQLiteCommand(szSql, this.m_DB.SqlConnect))
                    {
                        command.CommandType = System.Data.CommandType.Text;

                        using (SQLiteDataAdapter dataAdapter = new SQLiteDataAdapter(command))
                        {
                            if (dataAdapter != null)
                            {
                                // Fill adds rows to the table as given; rows it already held stay,
                                // so a reused table gets this label's rows on top of them.
                                dataAdapter.Fill(myTable);
                            }
                        }

                        // Unlike the list overloads, the times stay as the raw stored text and no
                        // culture swap is done.
                        res.Success = true;
                    }
                }
                catch (SQLiteException ex)
                {
                    res.Success = false;
                    res.RetMsg = ex.Message;

                    if (ex.ErrorCode == (int)SQLiteErrorCode.NotADb)
                    {
                        res.RetCode = (int)DBResult.Database_Overflow;
                    }
                    else
                    {
                        res.RetCode = (int)DBResult.Database_Operator_Failed;
                    }
                    WSLog.WriteLog(m_enviObj, "DORVAVIA.Category", LOG_LEVEL.ERROR, "GetAllCategory:" + res.RetMsg);
                }
                return res;
            }
            else
            {
                res.Success = false;
                res.RetMsg = "DB isn't connected";
                res.RetCode = (int)DBResult.DB_Not_Connected;
            }
            return res;
        }


        /// <summary>
        /// 获取Category 的总数
        /// </summary>
        /// <param name="nCount">总数</param>
        /// <returns>是否成功</returns>
        public WSResult GetCategoryCount(int LabelID, out int nCount)
        {
            // The out count comes from ExCuteComand; on failure its value is whatever that method
            // sets.
            string szSql = "Select Count(CategoryID) From Category Where LabelID = '" + LabelID.ToString() + "';";

            return this.m_DB.ExCuteComand(szSql, out nCount);
        }

        /// <summary>
        /// 获取Category 的总数
        /// </summary>
        /// <param name="nCount">总数</param>
        /// <returns>是否成功</returns>
        public WSResult GetCategoryCount(int LabelID, string strCategoryName, out int nCount)
        {
            // A prefix match: "Work" counts Work and Workshop, SQLite's LIKE ignores ASCII case by
            // default, and % or _ inside the name act as wildcards.
            string szSql = "Select Count(CategoryID) From Category Where LabelID = '" + LabelID.ToString() + "' And CategoryName like '"+ strCategoryName.Replace("'", "''")+"%';";

            return this.m_DB.ExCuteComand(szSql, out nCount);
        }

        /// <summary>
        /// 获取Category 的CategoryID
        /// </summary>
        /// <param name="strCategoryName">Category NAME</param>
        /// <returns>输出参数 - CategoryID</returns>
        public string GetCategoryID(string strParentID, string strCategoryName, int LabelID)
        {
            // Looks for the name among the children of one parent in one label and returns the
            // first ID found.
            string szSql = "Select CategoryID From Category Where CategoryName = '" + strCategoryName.Replace("'", "''") + "' and LabelID = '" + LabelID.ToString() + "' and ParentID = '"+ EscapeSql(strParentID) + "';";
            try
            {
                using (SQLiteCommand command = new SQLiteCommand(szSql, this.m_DB.SqlConnect))
                {
                    command.CommandType = System.Data.CommandType.Text;

                    using (SQLiteDataReader reader = command.ExecuteReader())
                    {
                        if (reader.Read())
                            return reader.GetString(0);
                    }
                    // An empty string means no row matched; an SQLite error also yields an empty
                    // string after logging, so callers cannot tell the two apart.
                    return "";
                }
            }
            catch (SQLiteException ex)
            {
                WSLog.WriteLog(m_enviObj, "Category", LOG_LEVEL.ERROR, "GetCategoryID:" + ex.Message);
                return "";
            }
        }

        /// <summary>
        /// Searches by name within the label regardless of parent, so with the same name under two
        /// parents the first row SQLite returns decides.
        /// </summary>
        public string GetCategoryID(string strCategoryName, int LabelID)
        {
            string szSql = "Select CategoryID From Category Where CategoryName = '" + strCategoryName.Replace("'", "''") + "' and LabelID = '" + LabelID.ToString() + "';";
            try
            {
                using (SQLiteCommand command = new SQLiteCommand(szSql, this.m_DB.SqlConnect))
                {
                    command.CommandType = System.Data.CommandType.Text;

                    using (SQLiteDataReader reader = command.ExecuteReader())
                    {
                        if (reader.Read())
                            return reader.GetString(0);
                    }
                    return "";
                }
            }
            catch (SQLiteException ex)
            {
                WSLog.WriteLog(m_enviObj, "Category", LOG_LEVEL.ERROR, "GetCategoryID:" + ex.Message);
                return "";
            }
        }

        /// <summary>
        /// 获取Category 的CategoryName
        /// </summary>
        /// <param name="strCategoryID">Category ID</param>
        /// <returns>输出参数-Category NAME</returns>
        public string GetCategoryName(string strCategoryID)
        {
            // Looks up by ID across all labels; an empty string means either no row or a logged
            // SQLite error.
            string szSql = "Select CategoryName From Category Where CategoryID = '" + EscapeSql(strCategoryID) + "';";
            try
            {
                using (SQLiteCommand command = new SQLiteCommand(szSql, this.m_DB.SqlConnect))
                {
                    command.CommandType = System.Data.CommandType.Text;
                    using (SQLiteDataReader reader = command.ExecuteReader())
                    {
                        if (reader.Read())
                            return reader.GetString(0);
                    }
                    return "";
                }

            }
            catch (SQLiteException ex)
            {
                WSLog.WriteLog(m_enviObj, "DORVAVIA.Category", LOG_LEVEL.ERROR, "GetCategoryName:" + ex.Message);
                return "";
            }
        }

        /// <summary>
        /// 通过CategoryID得到Category名称
        /// </summary>
        /// <param name="gCategoryID">Category ID</param>
        /// <param name="szCategoryName">输出参数-Category NAME</param>
        /// <returns></returns>
        public WSResult GetCategoryName(int LabelID, Guid gCategoryID, out string szCategoryName)
        {
            // szCategoryName starts empty, so a missing row leaves it "" while Success is still
            // true.
            WSResult res = new WSResult();
            szCategoryName = "";
            if (this.m_DB.SqlConnect != null)
            {
                // Guid.ToString() gives the hyphenated lower-case form, so this matches only IDs
                // stored in exactly that text.
                string szSql = "Select CategoryName From Category where CategoryID = '" + gCategoryID.ToString() + "' And LabelID = '" + LabelID.ToString() + "';";
                using (SQLiteCommand command = new SQLiteCommand(szSql,this.m_DB.SqlConnect))
                {
                    command.CommandType = System.Data.CommandType.Text;
                    using (SQLiteDataAdapter dataAdapter = new SQLiteDataAdapter(command))
                    {
                        DataSet usersDataSet = new DataSet();
                        if (usersDataSet != null)
                        {
                            // Fill returns the number of rows loaded; only the first row's name is
                            // taken.
                            if (dataAdapter.Fill(usersDataSet, "Category") > 0)
                            {
                                szCategoryName = usersDataSet.Tables["Category"].Rows[0]["CategoryName"].ToString();
                            }
                            // Success means the query ran, not that a name was found.
                            res.Success = true;
                            dataAdapter.Dispose();
                            usersDataSet.Clear();
                            usersDataSet.Dispose();
                        }
                    }
                }
            }
            else
            {
                res.Success = false;
                res.RetCode = (int)DBResult.DB_Not_Connected;
                res.RetMsg = "DB isn't connected";
            }

            return res; 
        }

        /// <summary>
        /// 取得Category树结构
        /// </summary>
        /// <param name="DBTreeview">输出参数-TreeView</param>
        /// <returns>是否成功</returns>
        public WSResult GetCategoryTree(int LabelID, out WCTreeView DBTreeview)
        {
            // The tree view is created before loading, so the caller gets it even on failure,
            // empty or partly built.
            DBTreeview = new WCTreeView(LabelID,this.m_DB);
            DataTable myTable = new DataTable();
            WSResult res = new WSResult();
            // Stays false unless the load and the root build both succeed.
            res.Success = false;

            if (DBTreeview != null && myTable != null)
            {
                res = this.GetAllCategory(LabelID, ref myTable);
                // Roots are built only after this label's rows are loaded into myTable.
                if (res.Success)
                {
                    // 建立根结点
                    res = AddRoot(ref DBTreeview, ref myTable);
                }
            }

            // Dropping the reference is all the cleanup; the DataTable is not disposed here.
            myTable = null;
            return res;
        }

        /// <summary>
        /// 父类是否存在相同的类别名称
        /// </summary>
        /// <param name="strCategoryName">Category Name</param>
        /// <returns>True存在,False不存在</returns>
        public bool IsCategoryExist(string szParentCategoryID, string szCategoryName, int LabelID)
        {
            int nCount;
            string szSql;
            // Counts siblings with the same name, parent and label; the name must be non-null
            // because Replace is called on it.
            szSql = "Select Count(*) From Category Where CategoryName = '" + szCategoryName.Replace("'", "''") + "' And LabelID = '" + LabelID.ToString() + "' And ParentID = '" + EscapeSql(szParentCategoryID) + "';";

            WSResult res = this.m_DB.ExCuteComand(szSql, out nCount);
            if (res.Success)
            {
                if (nCount > 0)
                    return true;

                return false;
            }
            else
            {
                // A failed query also returns false, so false alone does not prove the name is
                // free.
                return false;
            }
        }

        /// <summary>
        /// 检查类别是否已存在
        /// </summary>
        /// <param name="szCategoryID">Category ID</param>
        public WSResult IsCategoryExist(string strCategoryID)
        {
            int nCount;
            string szSql;
            // Checks the ID in every label, not just one.
            szSql = "Select Count(CategoryID) From Category Where CategoryID = '" + EscapeSql(strCategoryID) + "';";

            WSResult res = this.m_DB.ExCuteComand(szSql, out nCount);
            if (res.Success)
            {
                // When found, the query's own successful result is returned as is.
                if (nCount > 0)
                    return res;
                // Zero rows becomes a failure carrying Category_Not_Exist; a failed query is
                // passed back unchanged.
                res.Success = false;
                res.RetMsg = "Category is not exist.";
                res.RetCode = (int)DBResult.Category_Not_Exist;
                return res;
            }
            else
            {
                return res;
            }
        }

        /// <summary>
        /// 检查Category是否已存在
        /// </summary>
        /// <param name="strCategoryName">Category Name</param>
        /// <returns>True存在,False不存在</returns>
        public bool IsCategoryNameExist(string strCategoryName, int LabelID)
        {
            int nCount;
            string szSql;
            // Checks the name anywhere in the label, regardless of parent.
            szSql = "Select Count(*) From Category Where CategoryName = '" + strCategoryName.Replace("'", "''") + "' And LabelID = '" + LabelID.ToString() + "';";

            WSResult res = this.m_DB.ExCuteComand(szSql, out nCount);
            if (res.Success)

            {
                // "Starred in Android" always counts as existing, even when no row holds it.
                if (nCount > 0 || strCategoryName == "Starred in Android")
                {
                    return true;
                }


                return false;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 设置类别名
        /// </summary>
        /// <param name="LabelID">Library ID</param>
        /// <param name="szCategoryID">Category ID</param>
        /// <param name="szCategoryName">Category Name</param>
        /// <returns></returns>
        public WSResult SetCategoryName(int LabelID, string szCategoryID, string szCategoryName, ref DateTime outTime)
        {
            // Special categories are read-only and get Category_Is_Readonly.
            WSResult res = new WSResult();
            if (WCSpecCategory.IsSpecCate(szCategoryID))
            {
                res.Success = false;
                res.RetCode = (int)DBResult.Category_Is_Readonly;
                res.RetMsg = "Category is read only";
                return res;
            }

            // One timestamp is taken for the row and for outTime, so both show the same moment.
            DateTime nowTime = DateTime.Now;
            nowTime = nowTime.ToUniversalTime();
            // Matches by CategoryID alone; LabelID does not enter the statement, so a row with
            // this ID in any label is renamed.
            string szSql = "Update Category Set CategoryName = '" + szCategoryName.Replace("'", "''") + "' , ModifyTime = '" + nowTime.ToString("yyyy-MM-dd HH:mm:ss.fff", System.Globalization.CultureInfo.InvariantCulture) + "' where CategoryID = '" + EscapeSql(szCategoryID)+"';";
            res = this.m_DB.ExCuteComand(szSql);

            // outTime is set even when the update fails; it is the written UTC time turned back
            // into local time.
            outTime = nowTime.ToLocalTime();           

            return res;
        }
        /// <summary>
        /// Same update as the overload above, without handing back the time written.
        /// </summary>
        public WSResult SetCategoryName(int LabelID, string szCategoryID, string szCategoryName)
        {
            WSResult res = new WSResult();
            if (WCSpecCategory.IsSpecCate(szCategoryID))
            {
                res.Success = false;
                res.RetCode = (int)DBResult.Category_Is_Readonly;
                res.RetMsg = "Category is read only";
                return res;
            }

            DateTime nowTime = DateTime.Now;
            nowTime = nowTime.ToUniversalTime();
            string szSql = "Update Category Set CategoryName = '" + szCategoryName.Replace("'", "''") + "' , ModifyTime = '" + nowTime.ToString("yyyy-MM-dd HH:mm:ss.fff", System.Globalization.CultureInfo.InvariantCulture) + "' where CategoryID = '" + EscapeSql(szCategoryID) + "';";
            res = this.m_DB.ExCuteComand(szSql);

            return res;
        }
        /// <summary>
        /// Moves a category under another parent; unlike AddCategory, neither the parent's
        /// existence nor sibling names are checked.
        /// </summary>
        public WSResult SetCategoryParentID(string szCategoryID, string szParentID)
        {
            WSResult res = new WSResult();
            if (WCSpecCategory.IsSpecCate(szCategoryID))
            {
                res.Success = false;
                res.RetCode = (int)DBResult.Category_Is_Readonly;
                res.RetMsg = "Category is read only";
                return res;
            }

            // ModifyTime is refreshed in the same invariant UTC format the other writers use.
            string szSql = "Update Category Set ParentID = '"+ EscapeSql(szParentID)+"' , ModifyTime = '"+ System.DateTime.Now.ToUniversalTime().ToString("yyyy-MM-dd HH:mm:ss.fff", System.Globalization.CultureInfo.InvariantCulture) + "' Where CategoryID = '"+EscapeSql(szCategoryID)+"';";
            res = this.m_DB.ExCuteComand(szSql);

            return res;
        }

        #region  WCTreeView

        /// <summary>
        /// Adds every row whose ParentID equals PID as a child of tNode, then recurses into each
        /// child; returns true when PID had at least one child.
        /// </summary>
        private bool AddNodes(ref TreeNode tNode, string PID, ref DataTable dt)
        {
            try
            {
                string CatID;
                // PID is put in the filter expression as is; an ID containing a quote breaks the
                // expression, and the resulting exception is caught below and returns false.
                DataRow[] rootFiles = dt.Select("ParentID = '" + PID + "'");
                // GetUpperBound(0) is -1 for an empty array, so this tests for at least one
                // matching row.
                if (rootFiles.GetUpperBound(0) >= 0)
                {
                    TreeNode branch;
                    bool ret;
                    foreach (DataRow branchRow in rootFiles)
                    {
                        branch = new TreeNode();
                        if (branch != null)
                        {
                            // Column 0 is read as the category ID and column 1 as the name,
                            // matching the table's column order from Select *.
                            CatID = branchRow[0].ToString();
                            branch.Text = branchRow[1].ToString();
                            branch.Name = branchRow[0].ToString();

                            // The node's Name holds the category ID and its Text the display name,
                            // so callers can find a node by ID.
                            tNode.Nodes.Add(branch);
                            // The recursive result is not used; a leaf returns false, which is
                            // normal. The parent links must not loop, since the recursion keeps no
                            // set of visited IDs.
                            ret = AddNodes(ref branch, CatID, ref dt);
                        }
                    }
                    rootFiles = null;
                    return true;
                }
                rootFiles = null;
                return false;
            }
            catch
            {
                // Any exception ends this branch with false; nodes added before it stay in the
                // tree.
                return false;
            }
        }

        /// <summary>
        /// Builds the top level from rows whose parent is the special empty ID, then fills each
        /// root's subtree through AddNodes.
        /// </summary>
        private WSResult AddRoot(ref WCTreeView myTreeView, ref DataTable dt)
        {
            WSResult res = new WSResult();
            try
            {
                string CatID;
                // Root rows are found by the same special parent ID that AddCategory accepts
                // without a parent check.
                string what = "ParentID = '" + WCSpecCategory.ConvertID2String(WCSpecCate.SPCATE_EMPTY) + "'";
                DataRow[] rootFiles = dt.Select(what);

                // No root row means no tree; that is reported as Category_Root_Hint.
                if (rootFiles.GetUpperBound(0) >= 0)
                {
                    TreeNode branch;
                    bool ret;
                    foreach (DataRow branchRow in rootFiles)
                    {
                        branch = new TreeNode();
                        CatID = branchRow[0].ToString();
                        branch.Text = branchRow[1].ToString();
                        branch.Name = branchRow[0].ToString();

                        // Roots go straight into the view's Nodes collection; deeper levels hang
                        // under their parent nodes.
                        myTreeView.Nodes.Add(branch);

                        ret = AddNodes(ref branch, CatID, ref dt);
                    }
                    rootFiles = null;
                    res.Success = true;
                    return res;
                }
                else
                {
                    // A label with rows but no root still fails here; rows whose parent chain
                    // never reaches a root are never shown.
                    res.RetMsg = "Can't Find Root Category.";
                    res.RetCode = (int)DBResult.Category_Root_Hint;
                    res.Success = false;
                    return res;
                }
            }
            catch (Exception ex)
            {
                // An exception while building is reported with RetCode -1 and its message; nodes
                // already added stay in the view.
                res.Success = false;
                res.RetCode = -1;
                res.RetMsg = ex.Message;
                return res;
            }
        }

        #endregion
    }
}
