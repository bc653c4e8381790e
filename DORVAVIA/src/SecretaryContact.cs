/*
 * Stores a contact's record ID, category ID, label number and hidden flag, and also reads and
 * writes those values in a SecretaryContact table of a SQLite database. An instance built with a
 * database runs the inserts, selects, updates and deletes. Each row read back becomes a new
 * instance built without a database, so it holds values only. Statements are built as text, with
 * single quotes doubled by EscapeSql. AddContact, and DeleteContact by default, wrap their work in
 * a transaction on the shared database object, while SetContact runs one bare statement. Every
 * outcome is returned as a WSResult with Success, RetMsg and RetCode.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;

namespace DORVAVIA
{
    /// <summary>
    /// Save Contact's RecordID, Category ID and LabelID only for adding contact and filtering contact.
    /// </summary>
    public  class SecretaryContact:IDisposable
    {
        /// <summary>
        /// Contact's RecordID saved with Secreatery ConnectionService
        /// </summary>
        private string m_ContactID;

        /// <summary>
        /// Original Category's ID saved with Secretary Connection Service
        /// </summary>
        private string m_CategoryID;

        /// <summary>
        /// Original LabelID saved with Secretary Connection Service
        /// </summary>
        private int m_LabelID;

        /// <summary>
        /// Mark for invisible contact in Contact List.
        /// </summary>
        private bool m_bDel;

        /// <summary>
        /// LocalDB
        /// </summary>
        private SQLiteDB m_DB;

        #region Property

        /// <summary>
        /// Property for Contact's RecordID
        /// </summary>
        public string ContactID
        {
            get { return m_ContactID; }
            set { m_ContactID = value; }
        }

        /// <summary>
        /// Property for original Category ID
        /// </summary>
        public string CategoryID
        {
            get { return m_CategoryID; }
            set { m_CategoryID = value; }
        }

        /// <summary>
        /// Property for original LabelID
        /// </summary>
        public int LabelID
        {
            get { return m_LabelID; }
            set { m_LabelID = value; }
        }

        /// <summary>
        /// Property for invisible
        /// </summary>
        public bool bDel
        {
            get { return m_bDel; }
            set { m_bDel = value; }
        }

        #endregion

        /// <summary>
        /// Status to Store if Database is Disposed.
        /// </summary>
        private bool isDisposed = false;

        /// <summary>
        /// Constructor for initialize with DB.
        /// </summary>
        /// <param name="aDB"></param>
        public SecretaryContact(SQLiteDB aDB = null)
        {
            // A null argument leaves m_DB null. Such an instance can still carry field values, but
            // the methods that check m_DB return DBNotConnected instead of touching the database.
            if (aDB != null)
                m_DB = aDB;

            // New contacts start with label 0 and visible (bDel false). Rows read from the table
            // overwrite both.
            this.LabelID = 0;
            this.bDel = false;
        }

        /// <summary>
        /// Dispose pattern implementation.
        /// </summary>
        /// <param name="disposing"></param>
        private void Dispose(bool disposing)
        {
            // isDisposed makes a second Dispose call do nothing. The database passed in is not
            // closed here, so other objects sharing it can keep using it.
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
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Escape single quotes for use inside a SQL string literal.
        /// </summary>
        /// <param name="aValue">Value to escape</param>
        /// <returns>Escaped value</returns>
        private static string EscapeSql(string aValue)
        {
            // Null passes through, and string concatenation turns null into an empty string, so a
            // null ID ends up as ''. For example, O'Brien becomes O''Brien in the SQL text and is
            // stored as O'Brien.
            if (aValue == null)
                return null;

            return aValue.Replace("'", "''");
        }

        #region Add

        /// <summary>
        /// To Store Contact's ID, Category ID, LabelID and invisible mark
        /// </summary>
        /// <param name="aContact"> Contact's ID, Category ID, LabelID and invisible mark </param>
        /// <returns>Success/Failed</returns>
        public WSResult AddContact(SecretaryContact aContact)
        {
            SQLiteTransaction m_WsTransaction = null;
            WSResult RetVal = new WSResult();

            SQLiteTransaction vTran = null;

            // ContactID and CategoryID must be non-null, because Length is read directly. If
            // either is empty, InvalidData is returned before any SQL is built or run.
            if (aContact.ContactID.Length == 0 ||
                aContact.CategoryID.Length == 0 ||
                aContact.LabelID.ToString().Length == 0)
            {
                RetVal.Success = false;
                RetVal.RetMsg = "Data is invalid.";
                RetVal.RetCode = (int)(EError_Number.InvalidData);

                return RetVal;
            }

            // The hidden flag is written into the statement as the integer literal 1 or 0.
            string bDelete = "";
            if (aContact.bDel == true)
                bDelete = " 1 ";
            else
                bDelete = " 0 ";

            // With ContactID A1, CategoryID C2, LabelID 3 and bDel false, this gives: Insert into
            // SecretaryContact ( ContactID, CategoryID, LabelID, bDelete) Values ('A1', 'C2','3',
            // 0 ); LabelID is written as a quoted string.
            string comm = "Insert into SecretaryContact ( ContactID, CategoryID, LabelID, bDelete) Values ('" 
                + EscapeSql(aContact.ContactID) + "', '" 
                + EscapeSql(aContact.CategoryID) + "','" 
                + aContact.LabelID.ToString() 
                + "'," + bDelete + ");";

            if (m_DB != null)
            {
                // vTran is passed by ref, so the same transaction object reaches EndTransaction on
                // success or Rollback on failure. A failed insert then leaves nothing behind.
                m_DB.BeginTransaction(ref vTran);
                RetVal = m_DB.ExCuteComand(comm);

                if (RetVal.Success == true)
                    m_DB.EndTransaction(ref vTran);
                else
                    m_DB.Rollback(ref vTran);

            }
            else
            {
                RetVal.Success = false;
                RetVal.RetMsg = "DB isn't connected.";
                RetVal.RetCode = (int)(EError_Number.DBNotConnected);

                return RetVal;
            }

            return RetVal;
        }

        #endregion

        /// <summary>
        /// Returns every row, including rows whose bDelete is set. A caller that wants only visible
        /// contacts must filter on bDel itself.
        /// </summary>
        public WSResult GetAllContact(out List<SecretaryContact> vSecretaryContact)
        {
            WSResult RetVal = new WSResult();
            DataSet myDataSet = new DataSet();

            // The out list is created before any check, so the caller always gets a non-null list.
            // It stays empty when the database is not connected.
            vSecretaryContact = new List<SecretaryContact>();

            if (m_DB != null && m_DB.SqlConnect != null)
            {
                string command = "Select * From SecretaryContact;";

                using (SQLiteCommand CategoryPageCommand = new SQLiteCommand(command, m_DB.SqlConnect))
                {
                    CategoryPageCommand.CommandType = CommandType.Text;

                    using (SQLiteDataAdapter SqlAdaptor =
                            new SQLiteDataAdapter(CategoryPageCommand))
                    {
                        if (myDataSet != null)
                        {
                            if (myDataSet != null)
                            {
                                // Fill loads the result into a table named SecretaryContact, which
                                // the loop below then reads by that same name.
                                SqlAdaptor.Fill(myDataSet, "SecretaryContact");

                                foreach (DataRow record in myDataSet.Tables["SecretaryContact"].Rows)
                                {
                                    SecretaryContact vSecr =
                                        new SecretaryContact(null);

                                    if (vSecr != null)
                                    {
                                        vSecr.CategoryID = record["CategoryID"].ToString();
                                        vSecr.ContactID = record["ContactID"].ToString();
                                        // Each row needs a LabelID that Convert.ToInt32 accepts
                                        // and a bDelete value that the provider returns as a
                                        // Boolean. Otherwise the conversion or the cast throws,
                                        // and the exception leaves this method.
                                        vSecr.LabelID = Convert.ToInt32(record["LabelID"]);
                                        vSecr.bDel = (Boolean)record["bDelete"];

                                        vSecretaryContact.Add(vSecr);
                                    }
                                    
                                }

                                // The DataSet is cleared and disposed once its rows have been
                                // copied into new SecretaryContact objects. The returned list
                                // keeps no link to it.
                                myDataSet.Clear();
                                myDataSet.Dispose();
                                RetVal.Success = true;
                            }
                        }
                        else
                        {
                            RetVal.Success = false;
                            RetVal.RetCode = (int)(EError_Number.CannotCreatedDataSet);
                            RetVal.RetMsg = "Create DataSet Error.";
                        }
                    }
                }
            }
            else
            {
                RetVal.Success = false;
                RetVal.RetMsg = "DB isn't connected";
                RetVal.RetCode = (int)(EError_Number.DBNotConnected);
            }

            return RetVal;
        }

        /// <summary>
        /// Get Contacts Count having CategoryID
        /// </summary>
        /// <param name="CateID">CategoryID</param>
        /// <param name="nCount">Variable to store count</param>
        /// <returns>Success/Failed</returns>
        public WSResult GetCategoryCount(string CateID, out int nCount)
        {
            // Each row holds one CategoryID, which must match whole. This needs a DB passed to the
            // constructor, since m_DB is used directly.
            string command = string.Format("Select Count(*) From SecretaryContact Where CategoryID = '{0}'", EscapeSql(CateID));

            // This overload of ExCuteComand passes the Count(*) result back through nCount and
            // returns its own WSResult.
            return m_DB.ExCuteComand(command, out nCount);
        }


        #region Modify

        /// <summary>
        /// Get all Contacts having CategoryID
        /// </summary>
        /// <param name="CateID">CategoryID</param>
        /// <param name="vSecretaryContact">Variable to store contacts</param>
        /// <returns>Success/Failed</returns>
        public WSResult GetAllContactbyCategoryID(string CateID, out List<SecretaryContact> vSecretaryContact)
        {
            WSResult RetVal = new WSResult();
            DataSet myDataSet = new DataSet();

            // As in GetAllContact, the caller always receives a list, which is empty if not
            // connected or if no row has this CategoryID.
            vSecretaryContact = new List<SecretaryContact>();

            if (m_DB != null && m_DB.SqlConnect != null)
            {
                // The CategoryID matches whole, as in GetCategoryCount.
                string command = String.Format("Select * From SecretaryContact where CategoryID = '{0}';", EscapeSql(CateID));

                using (SQLiteCommand CategoryPageCommand = new SQLiteCommand(command, m_DB.SqlConnect))
                {
                    CategoryPageCommand.CommandType = CommandType.Text;

                    using (SQLiteDataAdapter SqlAdaptor =
                            new SQLiteDataAdapter(CategoryPageCommand))
                    {
                        if (myDataSet != null)
                        {
                            if (myDataSet != null)
                            {
                                // Only rows whose CategoryID equals CateID exactly are loaded,
                                // including rows marked as hidden.
                                SqlAdaptor.Fill(myDataSet, "SecretaryContact");

                                foreach (DataRow record in myDataSet.Tables["SecretaryContact"].Rows)
                                {
                                    SecretaryContact vSecr =
                                        new SecretaryContact(null);

                                    if (vSecr != null)
                                    {
                                        vSecr.CategoryID = record["CategoryID"].ToString();
                                        vSecr.ContactID = record["ContactID"].ToString();
                                        // The same row-to-object copy as GetAllContact, with the
                                        // same need for a convertible LabelID and a Boolean
                                        // bDelete.
                                        vSecr.LabelID = Convert.ToInt32(record["LabelID"]);
                                        vSecr.bDel = (Boolean)record["bDelete"];

                                        vSecretaryContact.Add(vSecr);
                                    }

                                }

                                myDataSet.Clear();
                                myDataSet.Dispose();
                                RetVal.Success = true;
                            }
                        }
                        else
                        {
                            RetVal.Success = false;
                            RetVal.RetCode = (int)(EError_Number.CannotCreatedDataSet);
                            RetVal.RetMsg = "Create DataSet Error.";
                        }
                    }
                }
            }
            else
            {
                RetVal.Success = false;
                RetVal.RetMsg = "DB isn't connected";
                RetVal.RetCode = (int)(EError_Number.DBNotConnected);
            }

            return RetVal;
        }

        /// <summary>
        /// Set Contact Data
        /// </summary>
        /// <param name="aContact">Contact to Set</param>
        /// <returns>Success/Failed</returns>
        public WSResult SetContact(SecretaryContact aContact)
        {
            WSResult RetVal = new WSResult();
            // The hidden flag is stored as 1 or 0, matching how AddContact writes it.
            int nVal = 0;
            if (aContact.bDel == true)
                nVal = 1;
            else
                nVal = 0;

            // The row is found by ContactID, and LabelID, CategoryID and bDelete are all
            // overwritten from aContact. For ContactID A1, label 5, category C9 and hidden, this
            // gives: Update SecretaryContact Set LabelID = '5', CategoryID = 'C9', bDelete = 1
            // Where ContactID = 'A1'; No transaction is opened here.
            string sqlComm = "Update SecretaryContact " +
                               "Set LabelID = '" + aContact.LabelID.ToString() + "', "  +
                                    "CategoryID = '" + EscapeSql(aContact.CategoryID) + "', "  +
                                    "bDelete = " + nVal.ToString() + " " +
                                "Where ContactID = '" + EscapeSql(aContact.ContactID) + "';";
            if (m_DB != null)
                return m_DB.ExCuteComand(sqlComm);
            else
            {
                RetVal.Success = false;
                RetVal.RetMsg = "DB isn't connected.";
                RetVal.RetCode = (int)(EError_Number.DBNotConnected);

                return RetVal;
            }
        }


        /// <summary>
        /// Delete Contact
        /// </summary>
        /// <param name="aContact">Contact to Delete</param>
        /// <returns>Success/Failed</returns>
        public WSResult DeleteContact(SecretaryContact aContact, bool bTransaction = true)
        {
            WSResult RetVal = new WSResult();

            SQLiteTransaction vTran = null;

            // Passing false lets a caller run both deletes inside a transaction it manages itself.
            // In that case nothing is committed or rolled back here.
            if (bTransaction)
            {
                m_DB.BeginTransaction(ref vTran);
            }

            // The contact's rows in Fields are removed first. The SecretaryContact row is deleted
            // only if that step succeeds.
            string sqlComm = "Delete From Fields " +
                                        "Where ContactID = '" + EscapeSql(aContact.ContactID) + "';";

            // The result of this first delete decides the path: on failure the second delete is
            // skipped and this result is returned.
            RetVal = m_DB.ExCuteComand(sqlComm);

            if (RetVal.Success)
            {
                sqlComm = "Delete From SecretaryContact " +
                                        "Where ContactID = '" + EscapeSql(aContact.ContactID) + "';";

                if (m_DB != null)
                {
                    // With bTransaction true, both deletes are committed together on success, or
                    // both are undone through Rollback on failure.
                    RetVal = m_DB.ExCuteComand(sqlComm);

                    if (bTransaction)
                    {
                        if (RetVal.Success == true)
                            m_DB.EndTransaction(ref vTran);
                        else
                            m_DB.Rollback(ref vTran);
                    }
                }
                else
                {
                    RetVal.Success = false;
                    RetVal.RetMsg = "DB isn't connected.";
                    RetVal.RetCode = (int)(EError_Number.DBNotConnected);

                    return RetVal;
                }
            }
            else
            {
                // The Fields delete failed, so the transaction opened above is rolled back before
                // its failure result is returned.
                if (bTransaction)
                {
                    m_DB.Rollback(ref vTran);
                }
            }


            return RetVal;
        }

        #endregion
    }

    /// <summary>
    /// For check Favrite Record and Status Record.
    /// </summary>
    public enum Advance_Type
    {
        /// <summary>
        /// Nothing
        /// </summary>
        NONE = 0,
        /// <summary>
        /// For Favorite
        /// </summary>
        FAVAORIT = 1,
        /// <summary>
        /// For Status
        /// </summary>
        STATUS = 2
    }
}
