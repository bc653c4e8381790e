using System;
using System.Data.SQLite;
using WSBUtility;

namespace DORVAVIA
{
    namespace WSDBCARD
    {
        /// <summary>
        /// A row of table Contact, one per card: its label, its categories (WSCateField.ToDBString)
        /// and whether it lies in the recycle bin.
        /// </summary>
        public class Contact : IDisposable
        {
            private readonly SQLiteDB m_DB;

            public string ContactID;
            public string CategoryID;
            public int LabelID;
            public bool bDel;

            public Contact(SQLiteDB aDB)
            {
                m_DB = aDB;
            }

            public WSResult AddContact(Contact aContact)
            {
                return Rows.Write(m_DB, "Insert Into Contact (ContactID, LabelID, CategoryID, bDelete) Values (?, ?, ?, ?);",
                    RT_CODE.RTC_SUCCESS, aContact.ContactID, aContact.LabelID, aContact.CategoryID, aContact.bDel);
            }

            /// <summary>
            /// Rewrites the card's row; fails when there is none.
            /// </summary>
            public WSResult SetContact(Contact aContact)
            {
                return Rows.Write(m_DB, "Update Contact Set LabelID = ?, CategoryID = ?, bDelete = ? Where ContactID = ?;",
                    RT_CODE.RTC_CONTACT_IS_NOT_EXIST, aContact.LabelID, aContact.CategoryID, aContact.bDel, aContact.ContactID);
            }

            public void Dispose()
            {
            }
        }

        /// <summary>
        /// A row of table Fields, one per field of a card: its FieldID, FieldType (FieldID / 16)
        /// and the field's text (WSField.ToDBString).
        /// </summary>
        public class Fields : IDisposable
        {
            private readonly SQLiteDB m_DB;

            public string ContactID;
            public int FieldID;
            public int FieldType;
            public string strValue;

            public Fields(SQLiteDB aDB)
            {
                m_DB = aDB;
            }

            public WSResult AddFields(Fields aField)
            {
                return Rows.Write(m_DB, "Insert Into Fields (ContactID, FieldType, FieldID, Value) Values (?, ?, ?, ?);",
                    RT_CODE.RTC_SUCCESS, aField.ContactID, aField.FieldType, aField.FieldID, aField.strValue);
            }

            /// <summary>
            /// Rewrites the card's row of that field; fails when there is none.
            /// </summary>
            public WSResult SetFields(Fields aField)
            {
                return Rows.Write(m_DB, "Update Fields Set FieldType = ?, Value = ? Where ContactID = ? And FieldID = ?;",
                    RT_CODE.RTC_FIELD_NOT_EXIST, aField.FieldType, aField.strValue, aField.ContactID, aField.FieldID);
            }

            public void Dispose()
            {
            }
        }

        internal static class Rows
        {
            /// <summary>
            /// Runs the statement with the values bound to its ? parameters in order; an update
            /// that changes no row fails with noRowCode.
            /// </summary>
            public static WSResult Write(SQLiteDB aDB, string szSql, RT_CODE noRowCode, params object[] values)
            {
                WSResult res = new WSResult();
                if (aDB == null || aDB.SqlConnect == null)
                {
                    res.RetCode = (int)RT_CODE.RTC_DB_CONNECTION_ERROR;
                    res.RetMsg = "Db isn't connected.";
                    return res;
                }
                using (SQLiteCommand command = new SQLiteCommand(szSql, aDB.SqlConnect))
                {
                    foreach (object value in values)
                        command.Parameters.Add(new SQLiteParameter { Value = value });
                    try
                    {
                        res.Success = command.ExecuteNonQuery() > 0 || noRowCode == RT_CODE.RTC_SUCCESS;
                        if (!res.Success)
                        {
                            res.RetCode = (int)noRowCode;
                            res.RetMsg = noRowCode.ToString();
                        }
                    }
                    catch (SQLiteException ex)
                    {
                        res.RetMsg = ex.Message;
                        aDB.WriteLog("WSDBCard", LOG_LEVEL.ERROR, ex.Message);
                    }
                }
                return res;
            }
        }
    }
}
