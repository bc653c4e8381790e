using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Linq;
using System.Threading;

using WSBKernel;
using WSBUtility;

namespace DORVAVIA
{
    namespace WSDBCARD
    {
        public class WSDBCard : IDisposable
        {

            private Contact myContact;


            private Fields myField;


            private SQLiteDB m_DB;

            private bool m_bDel;


            private Mutex m_mut;


            private bool isDisposed;/*  指示子类中的实例是否已经调用“dispose”*/


            public WSCard m_Card;

            /// <summary>
            /// A null database is accepted, but every write method uses m_DB, so such an instance
            /// can only hold data.
            /// </summary>
            public WSDBCard(SQLiteDB aDB = null)
            {
                if (aDB != null)
                {
                    m_DB = aDB;
                    myContact = new Contact(aDB);
                    myField = new Fields(aDB);
                }
                else
                {
                    m_DB = null;
                    myContact = new Contact(null);
                    myField = new Fields(null);
                }

                m_Card = null;
                m_bDel = false;
                // Every instance opens the same named mutex. The constructor does not take
                // ownership of it.
                m_mut = new Mutex(false, "APPMUTEX");

            }

            public bool bDel
            {
                get { return m_bDel; }

                set { m_bDel = value; }
            }


            /// <summary>
            /// Adds a new card: normalises its special categories, resolves or creates its
            /// categories, then writes the contact row and one row per field. The transaction is
            /// used only when bTransaction is true.
            /// </summary>
            public WSResult AddCard(WSDBCard aCard, bool bTransaction = false)
            {
                WSResult retVal = new WSResult();
                retVal.Success = false;

                try
                {
                    // The named mutex is system-wide, so this lock is shared with every process
                    // that opens "APPMUTEX". Every exit path below must release it once, or other
                    // processes block.
                    m_mut.WaitOne();
                    bool bSetHomeToBeUnfiled = false;
                    bool bChange = false;
                    int index = 0;

                    for (int i = 0; i < aCard.m_Card.Category.Count; i++)
                    {
                        if (WCSpecCategory.IsRoot(aCard.m_Card.Category[i].ID))
                        {
                            bSetHomeToBeUnfiled = true;

                            m_DB.WriteLog("WSDBCard", LOG_LEVEL.error, "Card ID: " + aCard.m_Card.CardID + ", categoryID have root set category be unfiled");
                            continue;
                        }

                        if (WCSpecCategory.IsUnFiled(aCard.m_Card.Category[i].ID))
                        {
                            if (aCard.m_Card.Category.Count > 1)
                            {
                                bSetHomeToBeUnfiled = true;
                                m_DB.WriteLog("WSDBCard", LOG_LEVEL.error, "Card ID: " + aCard.m_Card.CardID + ", categoryID have unfile set category be unfiled");
                            }

                            continue;
                        }

                        if (WCSpecCategory.IsRecycle(aCard.m_Card.Category[i].ID))
                        {
                            // A recycle-bin category marks the card as deleted instead of filing
                            // it. Only the last recycle-bin entry's index is kept for removal
                            // below.
                            index = i;
                            bChange = true;
                            aCard.bDel = true;

                            m_DB.WriteLog("WSDBCard", LOG_LEVEL.error, "Card ID: " + aCard.m_Card.CardID + ", categoryID have recyclebin set category be unfiled");
                        }
                    }

                    if (bChange)
                    {
                        aCard.m_Card.Category.RemoveItem(index);
                    }

                    // A root category, or unfiled mixed with other categories, leaves the card in
                    // unfiled only, under its label.
                    if (bSetHomeToBeUnfiled)
                    {
                        aCard.m_Card.Category.RemoveAll();
                        aCard.m_Card.Category.AddCate(WCSpecCategory.ConvertID2String(WCSpecCategory.GetUnFiled(aCard.m_Card.LabelID)), null);
                    }

                    SQLiteTransaction myTransaction = null;

                    if (bTransaction)
                    {
                        m_DB.BeginTransaction(ref myTransaction);
                    }

                    Contact myContact = new Contact(null);
                    myContact.ContactID = aCard.m_Card.CardID;
                    myContact.LabelID = (int)aCard.m_Card.LabelID;

                    // SetCardCategory can create categories and rewrite IDs and names, so it must
                    // run before the category list is serialised.
                    if (aCard.m_Card.Category.Count > 0)
                    {
                        retVal = SetCardCategory(aCard);
                        if (!retVal.Success)
                        {
                            if (bTransaction)
                            {
                                m_DB.Rollback(ref myTransaction);
                            }

                            m_mut.ReleaseMutex();

                            return retVal;
                        }

                        myContact.CategoryID = aCard.m_Card.Category.ToDBString();
                    }
                    else
                    {
                        // A card with no categories is stored as unfiled, and the card object gets
                        // the same category, so it matches the row.
                        myContact.CategoryID = WCSpecCategory.ConvertID2String(WCSpecCategory.GetUnFiled(aCard.m_Card.LabelID));
                        aCard.m_Card.Category.AddCate(myContact.CategoryID, "");
                    }

                    myContact.bDel = aCard.bDel;

                    // The contact row is written before its fields. A failure at any write rolls
                    // back the transaction, when one is open, and returns the failing result.
                    retVal = this.myContact.AddContact(myContact);

                    if (!retVal.Success)
                    {
                        if (bTransaction)
                        {
                            m_DB.Rollback(ref myTransaction);
                        }

                        m_mut.ReleaseMutex();

                        return retVal;
                    }


                    List<WCFieldID> fidList = new List<WCFieldID>();
                    aCard.m_Card.GetAllFieldID(ref fidList);

                    string CardID = aCard.m_Card.CardID;

                    foreach (WCFieldID fid in fidList)
                    {
                        Fields myField = new Fields(null);
                        myField.ContactID = CardID;
                        myField.FieldID = (int)fid;
                        // The field type is the field ID divided by 16 with integer division; for
                        // example, field ID 35 gives type 2.
                        myField.FieldType = myField.FieldID / 16;
                        WSField sField = aCard.m_Card.GetField(fid);

                        // A field ID reported by the card but without a field object is logged and
                        // skipped; it does not fail the whole add.
                        if (sField == null)
                        {
                            m_DB.WriteLog("WSDBCard:AddCard", LOG_LEVEL.error, "get field list null item fid: '" + fid.ToString() + "'");
                            continue;
                        }

                        myField.strValue = sField.ToDBString();

                        if (myField.strValue != null)
                        {
                            // A U+FEFF byte-order mark inside an imported value is stripped before
                            // storing, so it does not become part of the field text.
                            char removeChar = '\uFEFF';
                            if (myField.strValue.Contains(removeChar))
                            {
                                myField.strValue = myField.strValue.Replace(removeChar.ToString(), string.Empty);
                            }
                               
                        }


                        if (myField.strValue != null)
                        {
                            retVal = this.myField.AddFields(myField);
                            if (!retVal.Success)
                            {
                                if (bTransaction)
                                {
                                    m_DB.Rollback(ref myTransaction);
                                }

                                m_mut.ReleaseMutex();

                                return retVal;
                            }
                        }
                        else
                        {
                            // A credit card PIN with no value is still stored, as "0". Other
                            // fields whose value is null are skipped.
                            if (fid == WCFieldID.WCFID_CREDITCARD_PIN_NUM)
                            {
                                myField.strValue = "0";
                                retVal = this.myField.AddFields(myField);

                                if (!retVal.Success)
                                {
                                    if (bTransaction)
                                    {
                                        m_DB.Rollback(ref myTransaction);
                                    }

                                    m_mut.ReleaseMutex();

                                    return retVal;
                                }
                            }
                        }

                    }

                    if (bTransaction)
                    {
                        m_DB.EndTransaction(ref myTransaction);
                    }

                    m_mut.ReleaseMutex();
                }
                catch (System.Exception ex)
                {
                    m_mut.ReleaseMutex();

                    m_DB.WriteLog("WSDBCard", LOG_LEVEL.error, "exception :" + ex.Message);

                    retVal.RetMsg = ex.Message;
                    // Callers receive a plain Exception carrying only the original message.
                    throw new Exception(ex.Message);
                }
                finally
                {

                }

              

                return retVal;
            }

            /// <summary>
            /// Inserts the given fields for one card, in a transaction by default. An empty list or
            /// empty card ID returns code 18 without touching the database.
            /// </summary>
            public WSResult AddCardFields(string CardID, List<WSField> vField, bool bTransaction = true)
            {
                WSResult retVal = new WSResult();
                retVal.Success = false;
                try
                {
                    m_mut.WaitOne();
                    if (vField.Count > 0 && CardID.Length > 0)
                    {
                        SQLiteTransaction myTransaction = null;
                        if (bTransaction)
                        {
                            m_DB.BeginTransaction(ref myTransaction);
                        }
                        foreach (WSField wsfi in vField)
                        {
                            Fields field = new Fields(null);

                            if (field != null)
                            {
                                field.ContactID = CardID;
                                field.FieldID = (int)wsfi.FieldID;
                                field.FieldType = field.FieldID / 16;
                                field.strValue = wsfi.ToDBString();

                                retVal = myField.AddFields(field);

                                if (!retVal.Success)
                                {
                                    if (bTransaction)
                                    {
                                        m_DB.Rollback(ref myTransaction);
                                    }

                                    m_mut.ReleaseMutex();
                                    return retVal;
                                }
                            }
                            else
                            {
                                retVal.Success = false;
                                retVal.RetMsg = "memory error";
                                if (bTransaction)
                                {
                                    m_DB.Rollback(ref myTransaction);
                                }

                                m_mut.ReleaseMutex();
                                return retVal;
                            }
                        }
                        if (bTransaction)
                        {
                            m_DB.EndTransaction(ref myTransaction);
                        }

                    }
                    else
                    {
                        retVal.Success = false;
                        retVal.RetCode = (int)RT_CODE.RTC_CARD_INVALID;
                        retVal.RetMsg = "ModifyCardField failed.";
                    }
                    m_mut.ReleaseMutex();
                }
                catch (System.Exception ex)
                {
                    m_mut.ReleaseMutex();

                    m_DB.WriteLog("WSDBCard", LOG_LEVEL.error, "exception :" + ex.Message);


                    throw new Exception(ex.Message);
                }
                finally
                {

                }



                return retVal;
            }

            /// <summary>
            /// Removes a card for good: its field rows first, then its contact row. With a
            /// transaction, a failure at either step rolls both back.
            /// </summary>
            public WSResult DeleteCard(string strCardID, bool bTransacion = false)
            {
                WSResult retVal = new WSResult();

                try
                {
                    m_mut.WaitOne();
                    SQLiteTransaction myTransaction = null;
                    if (bTransacion)
                    {
                        m_DB.BeginTransaction(ref myTransaction);
                    }
                    // Single quotes are doubled, so an ID containing ' stays inside the SQL string
                    // literal.
                    string strSafeCardID = strCardID == null ? null : strCardID.Replace("'", "''");
                    //delete fields
                    string strSQL = "Delete From Fields Where ContactID = '" + strSafeCardID + "';";

                    retVal = m_DB.ExCuteComand(strSQL);

                    if (retVal.Success)
                    {
                        string strSQLContact = "Delete From Contact Where ContactID = '" + strSafeCardID + "';";
                        retVal = m_DB.ExCuteComand(strSQLContact);
                        if (retVal.Success)
                        {
                            if (bTransacion)
                            {
                                m_DB.EndTransaction(ref myTransaction);
                            }

                        }
                        else
                        {
                            retVal.RetMsg = "Delete contact failed.";
                            retVal.RetCode = (int)RT_CODE.RTC_FAIL;
                            if (bTransacion)
                            {
                                m_DB.Rollback(ref myTransaction);
                            }
                        }

                    }
                    else
                    {
                        retVal.RetMsg = "Delete fields failed.";
                        retVal.RetCode = (int)RT_CODE.RTC_FAIL;
                        if (bTransacion)
                        {
                            m_DB.Rollback(ref myTransaction);
                        }
                    }
                    m_mut.ReleaseMutex();
                }
                catch (System.Exception ex)
                {
                    m_mut.ReleaseMutex();

                    m_DB.WriteLog("WSDBCard", LOG_LEVEL.error, "exception :" + ex.Message);

                    retVal.RetMsg = ex.Message;
                    throw new Exception(ex.Message);
                }
                finally
                {

                }

               

                return retVal;
            }

            /// <summary>
            /// Moves the card to the deleted state through SetCard. Its rows stay in the database.
            /// </summary>
            public WSResult DeleteCardFromCategory(WSDBCard aCard)
            {
                WSResult retVal = new WSResult();


                aCard.bDel = true;

                retVal = SetCard(aCard);



                return retVal;
            }

            /// <summary>
            /// Removes only the first matching category. A card left with none falls back to
            /// unfiled for its label.
            /// </summary>
            public WSResult DeleteCategoryInCard(WSDBCard aCard, string CategoryID)
            {
                WSResult retVal = new WSResult();

                int num = aCard.m_Card.Category.Count;

                for (int i = 0; i < num; i++)
                {
                    if (aCard.m_Card.Category[i].ID == CategoryID)
                    {
                        aCard.m_Card.Category.RemoveItem(i);
                        break;
                    }
                }

                if (aCard.m_Card.Category.Count == 0)
                {
                    string strUnfiled = WCSpecCategory.ConvertID2String(WCSpecCategory.GetUnFiled(aCard.m_Card.LabelID));
                    aCard.m_Card.Category.AddCate(strUnfiled, null);
                }

                retVal = ModifyCardCategory(aCard);

                return retVal;
            }


            public void Dispose()
            {
                Dispose(true);
                GC.SuppressFinalize(this);
            }

            /// <summary>
            /// Rewrites the card's categories, deleted flag and label, and also refreshes the
            /// stored modify time. The lock is taken again by the nested ModifyCardFields call;
            /// this works because a Mutex can be re-acquired by the thread that owns it.
            /// </summary>
            public WSResult ModifyCardCategory(WSDBCard aCard)
            {
                try
                {
                    m_mut.WaitOne();
                    WSResult retVal = new WSResult();
                    retVal.Success = false;

                    if (aCard.m_Card.Category.Count > 0)
                    {

                        Contact myContact = new Contact(null);

                        if (myContact == null)
                        {
                            retVal.Success = false;
                            retVal.RetMsg = "memory error";

                            m_mut.ReleaseMutex();
                            return retVal;
                        }

                        string strCategory = aCard.m_Card.Category.ToDBString();

                        myContact.CategoryID = strCategory;
                        myContact.ContactID = aCard.m_Card.CardID;

                        myContact.bDel = aCard.m_bDel;
                        myContact.LabelID = (int)aCard.m_Card.LabelID;

                        // The modify time is written before the contact update and is not undone
                        // if that update fails.
                        UpdateMdyTimeField(aCard);

                        retVal = this.myContact.SetContact(myContact);

                        if (retVal.Success)
                        {
                            retVal = ModifyCardLabelField(myContact.LabelID, aCard.m_Card.CardID);
                            if (retVal.Success)
                            {
                                WSField wsfi = new WSField(WCFieldID.CategoryID, aCard.m_Card.Category.ToDBString());
                                List<WSField> vField = new List<WSField>();
                                vField.Add(wsfi);
                                ModifyCardFields(aCard.m_Card.CardID, vField);

                            }
                        }
                        else
                        {
                            m_DB.WriteLog("WSDBCard", LOG_LEVEL.error, retVal.RetMsg);
                        }

                        m_mut.ReleaseMutex();
                        return retVal;
                    }
                    else
                    {
                        retVal.Success = false;
                        retVal.RetCode = 13;
                        retVal.RetMsg = "Category is invalid";
                        m_mut.ReleaseMutex();
                        return retVal;
                    }

                }
                catch (System.Exception ex)
                {
                    m_mut.ReleaseMutex();

                    m_DB.WriteLog("WSDBCard", LOG_LEVEL.error, "exception :" + ex.Message);

                    throw new Exception(ex.Message);
                }
                finally
                {

                }
            }


            /// <summary>
            /// Same as ModifyCardCategory, but the stored modify time is left unchanged. The
            /// contact, label field and category field are written in one transaction when
            /// bTransaction is true.
            /// </summary>
            public WSResult ModifyCardCategoryWithoutTime(WSDBCard aCard, bool bTransaction = true)
            {
                try
                {
                    m_mut.WaitOne();
                    WSResult retVal = new WSResult();
                    retVal.Success = false;

                    SQLiteTransaction myTransaction = null;


                    if (aCard.m_Card.Category.Count > 0)
                    {
                        if (bTransaction)
                        {
                            m_DB.BeginTransaction(ref myTransaction);
                        }

                        Contact myContact = new Contact(null);

                        if (myContact != null)
                        {
                            string strCategory = aCard.m_Card.Category.ToDBString();

                            myContact.CategoryID = strCategory;
                            myContact.ContactID = aCard.m_Card.CardID;

                            myContact.bDel = aCard.m_bDel;
                            myContact.LabelID = (int)aCard.m_Card.LabelID;

                            retVal = this.myContact.SetContact(myContact);

                            if (retVal.Success)
                            {
                                retVal = ModifyCardLabelField(myContact.LabelID, aCard.m_Card.CardID);
                                if (retVal.Success)
                                {
                                    WSField wsfi = new WSField(WCFieldID.CategoryID, aCard.m_Card.Category.ToDBString());
                                    List<WSField> vField = new List<WSField>();
                                    vField.Add(wsfi);
                                    retVal = ModifyCardFields(aCard.m_Card.CardID, vField);

                                    if (bTransaction)
                                    {
                                        if (!retVal.Success)
                                        {
                                            m_DB.WriteLog("WSDBCard", LOG_LEVEL.error, retVal.RetMsg);
                                            m_DB.Rollback(ref myTransaction);
                                        }
                                        else
                                        {
                                            m_DB.EndTransaction(ref myTransaction);
                                        }

                                    }
                                }
                                else if (bTransaction)
                                {
                                    m_DB.Rollback(ref myTransaction);
                                }
                            }
                            else
                            {
                                if (bTransaction)
                                {
                                    m_DB.Rollback(ref myTransaction);
                                }
                            }


                        }
                        else
                        {
                            if (bTransaction)
                            {
                                m_DB.Rollback(ref myTransaction);
                            }
                            retVal.Success = false;
                            retVal.RetMsg = "memory error";
                        }
                        m_mut.ReleaseMutex();
                        return retVal;
                    }
                    else
                    {
                        retVal.Success = false;
                        retVal.RetCode = 13;
                        retVal.RetMsg = "Category is invalid";
                        m_mut.ReleaseMutex();
                        return retVal;
                    }
                }
                catch (System.Exception ex)
                {
                    m_mut.ReleaseMutex();
                    m_DB.WriteLog("WSDBCard", LOG_LEVEL.error, "exception :" + ex.Message);

                    throw new Exception(ex.Message);
                }
                finally
                {

                }
            }


            /// <summary>
            /// Updates existing field rows only, with no transaction of its own, and stops at the
            /// first failure. Rows written before that failure stay changed.
            /// </summary>
            public WSResult ModifyCardFields(string CardID, List<WSField> vField)
            {
                WSResult retVal = new WSResult();
                retVal.Success = false;
                try
                {
                    m_mut.WaitOne();
                    if (vField.Count > 0 && CardID.Length > 0)
                    {
                        foreach (WSField wsfi in vField)
                        {
                            Fields field = new Fields(null);

                            if (field != null)
                            {
                                field.ContactID = CardID;

                                field.FieldID = (int)wsfi.FieldID;

                                field.FieldType = field.FieldID / 16;

                                field.strValue = wsfi.ToDBString();

                                retVal = myField.SetFields(field);

                                if (retVal.Success == false)
                                {
                                    m_mut.ReleaseMutex();
                                    return retVal;
                                }
                            }
                            else
                            {
                                retVal.Success = false;
                                retVal.RetMsg = "memory error";
                                m_mut.ReleaseMutex();
                                return retVal;
                            }
                        }
                    }
                    else
                    {
                        retVal.Success = false;
                        retVal.RetCode = (int)RT_CODE.RTC_CARD_INVALID;
                        retVal.RetMsg = "ModifyCardField failed.";
                    }
                    m_mut.ReleaseMutex();
                }
                catch (System.Exception ex)
                {
                    m_mut.ReleaseMutex();
                    m_DB.WriteLog("WSDBCard", LOG_LEVEL.error, "exception :" + ex.Message);

                    retVal.RetMsg = ex.Message;
                    throw new Exception(ex.Message);
                }
                finally
                {

                }

                return retVal;
            }

            /// <summary>
            /// Brings a card back from the deleted state. It drops categories that no longer exist,
            /// except the default ones, and files the card as unfiled when nothing is left.
            /// </summary>
            public WSResult RestoreCards(WSDBCard aCard)
            {
                List<string> vUnFoundCategory = new List<string>();

                for (int i = 0; i < aCard.m_Card.Category.Count; i++)
                {
                    if (WCSpecCategory.IsDefaultCategory(aCard.m_Card.Category[i].ID, ""))
                    {
                        continue;
                    }
                    else
                    {
                        string strCategoryName = m_DB.category.GetCategoryName(aCard.m_Card.Category[i].ID);

                        if (strCategoryName.Length <= 0)
                        {
                            vUnFoundCategory.Add(aCard.m_Card.Category[i].ID);
                        }
                    }
                }

                // Removal happens in a second pass, so the index loop above is not shifted while
                // it is scanning.
                foreach (var it in vUnFoundCategory)
                {
                    for (int j = 0; j < aCard.m_Card.Category.Count; j++)
                    {
                        if (it == aCard.m_Card.Category[j].ID)
                        {
                            aCard.m_Card.Category.RemoveItem(j);
                            break;
                        }
                    }
                }

                if (aCard.m_Card.Category.Count == 0)
                {
                    string strUnfiled = WCSpecCategory.ConvertID2String(WCSpecCategory.GetUnFiled(aCard.m_Card.LabelID));
                    aCard.m_Card.Category.AddCate(strUnfiled, null);
                }

                aCard.m_bDel = false;

                return ModifyCardCategory(aCard);
            }


            /// <summary>
            /// Saves an existing card. Special categories are normalised first, and a root, mixed
            /// unfiled or recycle-bin entry replaces the whole list with unfiled.
            /// </summary>
            public WSResult SetCard(WSDBCard aCard)
            {
               
                bool bChange = false;

                for (int i = 0; i < aCard.m_Card.Category.Count; i++)
                {
                    if (WCSpecCategory.IsRoot(aCard.m_Card.Category[i].ID))
                    {
                        bChange = true;
                        m_DB.WriteLog("WSDBCard", LOG_LEVEL.error, "Card ID: " + aCard.m_Card.CardID + ", categoryID have root set category be unfiled");

                        break;
                    }

                    if (WCSpecCategory.IsUnFiled(aCard.m_Card.Category[i].ID))
                    {
                        if (aCard.m_Card.Category.Count > 1)
                        {
                            bChange = true;
                            m_DB.WriteLog("WSDBCard", LOG_LEVEL.error, "Card ID: " + aCard.m_Card.CardID + ", categoryID have unfile set category be unfiled");
                            break;
                        }
                        else
                        {
                            continue;
                        }
                        
                    }

                    if (WCSpecCategory.IsRecycle(aCard.m_Card.Category[i].ID))
                    {
                        bChange = true;
                        // A recycle-bin category marks the card as deleted while it is refiled as
                        // unfiled.
                        aCard.bDel = true;

                        m_DB.WriteLog("WSDBCard", LOG_LEVEL.error, "Card ID: " + aCard.m_Card.CardID + ", categoryID have recyclebin set category be unfiled");
                        break;
                    }

       
                }

                if (bChange)
                {
                    aCard.m_Card.Category.RemoveAll();
                    aCard.m_Card.Category.AddCate(WCSpecCategory.ConvertID2String(WCSpecCategory.GetUnFiled(aCard.m_Card.LabelID)), null);
                }


                WSResult retVal = new WSResult();
                retVal.Success = false;

                if (aCard != null && aCard.m_Card == null)
                {
                    retVal.Success = false;
                    retVal.RetMsg = "Card is invaild";
                    retVal.RetCode = (int)RT_CODE.RTC_CARD_INVALID;

                    return retVal;
                }

                if (aCard.m_Card.Category == null)
                {
                    retVal.Success = false;
                    retVal.RetMsg = "Card is invaild";
                    retVal.RetCode = (int)RT_CODE.RTC_CARD_INVALID;

                    return retVal;
                }

                //老数据处理: 如果Category字段是空, 则尝试从数据库中读取已有的值
                if (aCard.m_Card.Category.Count <= 0)
                {
                    List<WSCard> vCard;

                    QueryCondiction qc = new QueryCondiction("ContactID = " + "'" + aCard.m_Card.CardID.ToString().Replace("'", "''") + "'" + " And " + "LabelID = " + "'" + ((int)aCard.m_Card.LabelID).ToString() + "'");

                    WSResult ret = m_DB.GetCard(qc, out vCard);

                    if (ret.Success)
                    {
                        if (vCard.Count > 0)
                        {
                            for (int i = 0; i < vCard[0].Category.Count; i++)
                            {
                                aCard.m_Card.Category.AddCate(vCard[0].Category[i].ID, vCard[0].Category[i].Name);
                            }
                        }
                        else
                        {
                            aCard.m_Card.Category.AddCate(WCSpecCategory.ConvertID2String(WCSpecCategory.GetUnFiled(aCard.m_Card.LabelID)), null);
                        }
                    }
                    else
                    {
                        return retVal;
                    }

                }

                // A first category with neither an ID nor a name cannot be resolved, and the card
                // is rejected with code 18.
                if (aCard.m_Card.Category[0].ID == null && aCard.m_Card.Category[0].Name == null)
                {
                    retVal.Success = false;
                    retVal.RetMsg = "Card is invalid";
                    retVal.RetCode = (int)RT_CODE.RTC_CARD_INVALID;

                    return retVal;
                }

                SQLiteTransaction fieldsTransaction = null;
                try
                {
                    m_mut.WaitOne();
                    retVal = SetCardCategory(aCard);
                    if (!retVal.Success)
                    {
                        m_DB.WriteLog("WSDBCard", LOG_LEVEL.error, "SetCard Failed! Category is invalid");

                        m_mut.ReleaseMutex();

                        return retVal;
                    }

                    // Company cards are written by replacing all of their field rows: the contact
                    // row is updated, every field is deleted, then the card's fields are inserted
                    // again.
                    if (aCard.m_Card.UserFor == CARD_USE_FOR.WSCARD_USE_FOR_COMPANY)
                    {
                        List<WSCard> myCardCondition = new List<WSCard>();

                        myCardCondition.Add(aCard.m_Card);

                        if (myCardCondition.Count <= 0)
                        {
                            retVal.Success = false;
                            retVal.RetCode = (int)RT_CODE.RTC_CONTACT_IS_NOT_EXIST;
                            retVal.RetMsg = "Contact isn't exist.";
                            m_DB.WriteLog("WSDBCard", LOG_LEVEL.error, retVal.RetMsg);

                            m_mut.ReleaseMutex();
                      
                            return retVal;

                        }

                        if (aCard == null)
                        {
                            m_DB.WriteLog("WSDBCard", LOG_LEVEL.debug, "vCard[0] is null");
                            m_mut.ReleaseMutex();
                            return retVal;
                        }

                        string CardID = myCardCondition[0].CardID;

                        Contact aContact = new Contact(null);
                        aContact.ContactID = CardID;
                        aContact.LabelID = (int)aCard.m_Card.LabelID;
                        aContact.CategoryID = aCard.m_Card.Category.ToDBString();
                        aContact.bDel = aCard.bDel;
                        retVal = myContact.SetContact(aContact);

                        if (!retVal.Success)
                        {
                            m_mut.ReleaseMutex();
                            return retVal;
                        }

                        string strDelField = "Delete From Fields where ContactID = '" + (CardID == null ? null : CardID.Replace("'", "''")) + "';";

                        // The rows are deleted and written again in one transaction, so a write
                        // that fails leaves the card's old rows in place.
                        m_DB.BeginTransaction(ref fieldsTransaction);
                        retVal = m_DB.ExCuteComand(strDelField);
                        if (!retVal.Success)
                        {
                            m_DB.Rollback(ref fieldsTransaction);
                            m_mut.ReleaseMutex();
                            return retVal;
                        }

                        List<WCFieldID> fidList = new List<WCFieldID>();
                        aCard.m_Card.GetAllFieldID(ref fidList);

                        foreach (WCFieldID fid in fidList)
                        {
                            if (fid != WCFieldID.Crt_Time || fid != WCFieldID.WCFID_DELTIME ||
                                fid != WCFieldID.WCFID_PHOTO || fid != WCFieldID.WCFID_BARCODE ||
                                fid != WCFieldID.WCFID_SIGN)
                            {
                                Fields myField = new Fields(null);
                                myField.ContactID = CardID;

                                myField.FieldID = (int)fid;
                                myField.FieldType = myField.FieldID / 16;
                                // An empty modify time is regenerated from the card before it is
                                // saved, so the stored row never holds an empty time.
                                if (fid == WCFieldID.Mdy_Time)
                                {
                                    string ssss = aCard.m_Card.GetField(fid).ToDBString();

                                    if (ssss != null)
                                    {
                                        if (ssss.Length <= 0)
                                        {
                                            aCard.m_Card.UpdateTime(false, true);
                                            ssss = aCard.m_Card.GetField(WCFieldID.Mdy_Time).ToDBString();
                                        }

                                        myField.strValue = ssss;

                                    }

                                }
                                else
                                {
                                    myField.strValue = aCard.m_Card.GetField(fid).ToDBString();
                                }

                                if (myField.strValue != null)
                                {
                                    retVal = this.myField.AddFields(myField);
                                    if (!retVal.Success)
                                    {
                                        m_DB.Rollback(ref fieldsTransaction);
                                        m_mut.ReleaseMutex();
                                        return retVal;
                                    }
                                }
                            }
                        }
                        m_DB.EndTransaction(ref fieldsTransaction);
                    }
                    else
                    {
                        Contact aContact = new Contact(null);
                        aContact.LabelID = (int)aCard.m_Card.LabelID;

                        aContact.CategoryID = aCard.m_Card.Category.ToDBString();

                        aContact.ContactID = aCard.m_Card.CardID.ToString();

                        aContact.bDel = aCard.bDel;

                        retVal = myContact.SetContact(aContact);

                        if (!retVal.Success)
                        {
                            m_mut.ReleaseMutex();
                            return retVal;
                        }

                        List<WCFieldID> fidList = new List<WCFieldID>();
                        aCard.m_Card.GetAllFieldID(ref fidList);

                        foreach (WCFieldID fid in fidList)
                        {
                            if (fid != WCFieldID.Crt_Time && fid != WCFieldID.WCFID_DELTIME)
                            {
                                Fields myField = new Fields(null);
                                myField.ContactID = aCard.m_Card.CardID.ToString();
                           
                                myField.FieldID = (int)fid;
                                myField.FieldType = myField.FieldID / 16;

                                if (fid == WCFieldID.Mdy_Time)
                                {

                                    string ssss = aCard.m_Card.GetField(fid).ToDBString();

                                    if (ssss != null)
                                    {
                                        if (ssss.Length <= 0)
                                        {
                                            aCard.m_Card.UpdateTime(false, true);
                                            ssss = aCard.m_Card.GetField(WCFieldID.Mdy_Time).ToDBString();
                                        }

                                        myField.strValue = ssss;

                                    }
                                }
                                else
                                {
                                    myField.strValue = aCard.m_Card.GetField(fid).ToDBString();
                                }

                                if (myField.strValue != null)
                                {
                                    // An update is tried first; when it fails, the field is
                                    // inserted, since older cards may lack that row.
                                    retVal = this.myField.SetFields(myField);

                                    if (!retVal.Success)
                                    {
                                        retVal = this.myField.AddFields(myField);
                                    }
                                }


                            }
                           
                        }

                        // Only the last field's result is checked here, so earlier field failures
                        // are not logged.
                        if (!retVal.Success)
                        {
                            m_DB.WriteLog("WSDBCard", LOG_LEVEL.error, "SetCard error " + retVal.RetMsg);
                        }
                    }

                    m_mut.ReleaseMutex();
                }
                catch (System.Exception ex)
                {
                    if (fieldsTransaction != null)
                        m_DB.Rollback(ref fieldsTransaction);
                    m_mut.ReleaseMutex();

                    m_DB.WriteLog("WSDBCard", LOG_LEVEL.error, "SetCard exception :" + ex.ToString());
                    retVal.RetMsg = ex.Message;
                    throw new Exception(ex.Message);
                }
                finally
                {

                }

                return retVal;
            }

            /// <summary>
            /// Releases the contact and field helpers only on an explicit Dispose. A second call
            /// does nothing.
            /// </summary>
            protected void Dispose(bool disposing)
            {
                if (!isDisposed)
                {
                    if (disposing)
                    {
                        if (myContact != null)
                        {
                            myContact.Dispose();
                        }

                        if (myField != null)
                        {
                            myField.Dispose();
                        }
                    }
                    isDisposed = true;
                }
            }

            /// <summary>
            /// Stores the label as a decimal string in the card's label-type field. It does not add
            /// a row that is missing.
            /// </summary>
            private WSResult ModifyCardLabelField(int LabelID, string CardID)
            {

                WSResult retVal = new WSResult();

                retVal.Success = false;

                Fields Lable = new Fields(null);

                if (Lable != null)
                {
                    Lable.ContactID = CardID;
                    Lable.FieldID = (int)WCFieldID.LabelID;
                    Lable.FieldType = (int)WCFieldTYPE.WSFIELD_TYPE_CARD_RECORD;
                    Lable.strValue = LabelID.ToString();

                    retVal = myField.SetFields(Lable);
                }

                return retVal;
            }


            /// <summary>
            /// Resolves every category on the card to an existing ID, creating categories from
            /// names where needed. It changes aCard in place and succeeds only when every item
            /// resolved.
            /// </summary>
            private WSResult SetCardCategory(WSDBCard aCard)
            {
                WSResult retVal = new WSResult();
                bool bSetHomeToBeUnfiled = false;
                // Check categoryID is exist
                string currVersion = "";
                // The database version decides whether category names are treated as '/'-separated
                // paths.
                m_DB.GetDataBaseVersion(out currVersion);

                for (int i = 0; i < aCard.m_Card.Category.Count; i++)
                {
                    string strCategoryID = aCard.m_Card.Category[i].ID;

                    string strCategoryName = "";

                    // An item with an ID must point to an existing category; its stored name
                    // replaces the card's name. The first unknown ID stops the loop with code 13.
                    if (strCategoryID != null && strCategoryID.Length > 0)
                    {
                        strCategoryName = m_DB.category.GetCategoryName(strCategoryID);

                        if (strCategoryName.Length <= 0)
                        {
                            retVal.Success = false;
                            retVal.RetCode = (int)RT_CODE.RTC_CATEGORY_IS_NOT_EXIST;
                            retVal.RetMsg = "Category is not exist";
                            return retVal;
                        }
                        aCard.m_Card.Category[i].Name = strCategoryName;
                    }
                    //导入数据可以直接创建category
                    else if (aCard.m_Card.Category[i].Name != null && aCard.m_Card.Category[i].Name.Length > 0)
                    {
                        List<string> vCategory = new List<string>();
                        strCategoryName = aCard.m_Card.Category[i].Name;
                        //版本兼容
                        if (currVersion == "2.10")
                        {
                            if (strCategoryName.Contains('/'))
                            {
                                vCategory = strCategoryName.Split('/').ToList();
                            }
                        }
                        else
                        {
                            vCategory.Add(strCategoryName);
                        }

                        // Only a "2.10" database splits a name on '/'. For example, "Work/Clients"
                        // becomes two levels with Clients under Work. Other versions keep the
                        // whole name as one category.
                        if (vCategory.Count > 1)
                        {
                            string strPID = "";
                            for (int j = 0; j < vCategory.Count; j++)
                            {
                                int nLabelIDInt = (int)aCard.m_Card.LabelID;

                                // The first path segment hangs under the label's top category:
                                // local for personal cards, exchange for enterprise cards. For
                                // other labels strPID stays empty.
                                if (j == 0)
                                {
                                    switch (aCard.m_Card.LabelID)
                                    {
                                        case WCLabelID.LABEL_LOCAL:
                                            strPID = WCSpecCategory.ConvertID2String(WCSpecCate.SPCATE_LOCAL_ROOT);
                                            break;
                                        case WCLabelID.WCLID_ENTERPRISE:
                                            strPID = WCSpecCategory.ConvertID2String(WCSpecCate.WCSC_EXCHANGE);
                                            break;
                                        case WCLabelID.LABEL_OUTLOOK:
                                            {
                                                System.Windows.Forms.MessageBox.Show("OutLook category not defined!");
                                                break;
                                            }
                                        case WCLabelID.LABEL_ACT:
                                            {
                                                System.Windows.Forms.MessageBox.Show("Act category not defined!");
                                                break;
                                            }
                                    }

                                    if (!m_DB.category.IsCategoryExist(strPID, vCategory[j], nLabelIDInt))
                                    {
                                        Category category = new Category(null, null);
                                        category.CategoryID = WSUtility.GetWCID();
                                        category.CategoryName = vCategory[j];
                                        category.LabelID = nLabelIDInt;

                                        switch (aCard.m_Card.LabelID)
                                        {
                                            case WCLabelID.LABEL_LOCAL:
                                                category.ParentID = WCSpecCategory.ConvertID2String(WCSpecCate.SPCATE_LOCAL_ROOT);
                                                break;
                                            case WCLabelID.WCLID_ENTERPRISE:
                                                category.ParentID = WCSpecCategory.ConvertID2String(WCSpecCate.WCSC_EXCHANGE);
                                                break;
                                            case WCLabelID.LABEL_OUTLOOK:
                                                {
                                                    System.Windows.Forms.MessageBox.Show("OutLook category not defined!");
                                                    break;
                                                }
                                            case WCLabelID.LABEL_ACT:
                                                {
                                                    System.Windows.Forms.MessageBox.Show("Act category not defined!");
                                                    break;
                                                }
                                            default:
                                                {
                                                    if (m_DB != null)
                                                    {
                                                        m_DB.WriteLog("WSDBCard", LOG_LEVEL.error, "LabelID is not defined!");
                                                    }

                                                    break;
                                                }
                                        }

                                        retVal = m_DB.category.AddCategory(category);

                                        if (!retVal.Success)
                                        {
                                            return retVal;
                                        }

                                        strPID = category.CategoryID;
                                    }
                                    else
                                    {
                                        // An existing category is reused by looking up its ID
                                        // under the same parent and label, so importing the same
                                        // path twice creates no duplicates.
                                        strPID = m_DB.category.GetCategoryID(strPID, vCategory[j], nLabelIDInt);
                                    }
                                }
                                else if (j == vCategory.Count - 1)
                                {
                                    if (!m_DB.category.IsCategoryExist(strPID, vCategory[j], nLabelIDInt))
                                    {
                                        Category category = new Category(null, null);
                                        category.CategoryID = WSUtility.GetWCID();
                                        category.CategoryName = vCategory[j];
                                        category.LabelID = nLabelIDInt;

                                        if (currVersion == "2.10")
                                        {
                                            category.ParentID = strPID;
                                        }
                                        else
                                        {
                                            category.ParentID = WCSpecCategory.ConvertID2String(WCSpecCate.SPCATE_LOCAL_ROOT);
                                        }


                                        retVal = m_DB.category.AddCategory(category);

                                        if (!retVal.Success)
                                        {
                                            return retVal;
                                        }

                                        strPID = category.CategoryID;

                                    }
                                    else
                                    {
                                        strPID = m_DB.category.GetCategoryID(strPID, vCategory[j], nLabelIDInt);
                                    }

                                    // Only the last segment's ID goes onto the card, so the card
                                    // sits in the deepest category of the path.
                                    aCard.m_Card.Category[i].ID = strPID;

                                    strCategoryID = strPID;

                                    // In "2.10" a card keeps a single category, so the list is cut
                                    // down to the item just resolved.
                                    if(currVersion == "2.10")
                                    {
                                        CateItem cateItem = aCard.m_Card.Category[i];

                                        aCard.m_Card.Category.RemoveAll();

                                        aCard.m_Card.Category.AddCate(cateItem.ID, cateItem.Name);
                                    }
                                }
                                else
                                {
                                    // Intermediate segments are found or created one after
                                    // another. Each becomes the parent of the next in "2.10";
                                    // other versions put them under the local category.
                                    if (!m_DB.category.IsCategoryExist(strPID, vCategory[j], nLabelIDInt))
                                    {
                                        Category category = new Category(null, null);
                                        category.CategoryID = WSUtility.GetWCID();
                                        category.CategoryName = vCategory[j];
                                        category.LabelID = nLabelIDInt;

                                        if (currVersion == "2.10")
                                        {
                                            category.ParentID = strPID;
                                        }
                                        else
                                        {
                                            category.ParentID = WCSpecCategory.ConvertID2String(WCSpecCate.SPCATE_LOCAL_ROOT);
                                        }

                                        retVal = m_DB.category.AddCategory(category);

                                        if (!retVal.Success)
                                        {
                                            return retVal;
                                        }

                                        strPID = category.CategoryID;

                                    }
                                    else
                                    {
                                        strPID = m_DB.category.GetCategoryID(strPID, vCategory[j], nLabelIDInt);
                                    }
                                }

                            }

                        }
                        else
                        {
                            string strParent = "";


                            switch (aCard.m_Card.LabelID)
                            {
                                case WCLabelID.LABEL_LOCAL:
                                    strParent = WCSpecCategory.ConvertID2String(WCSpecCate.SPCATE_LOCAL_ROOT);
                                    break;
                                case WCLabelID.WCLID_ENTERPRISE:
                                    strParent = WCSpecCategory.ConvertID2String(WCSpecCate.WCSC_EXCHANGE);
                                    break;
                                case WCLabelID.LABEL_OUTLOOK:
                                {
                                    System.Windows.Forms.MessageBox.Show("OutLook category not defined!");
                                    break;
                                }
                                case WCLabelID.LABEL_ACT:
                                {
                                    System.Windows.Forms.MessageBox.Show("Act category not defined!");
                                    break;
                                }
                            }

                            // A single-level name is matched under the label's top category and
                            // created there when missing. The card item then takes the new or
                            // existing ID.
                            if (!m_DB.category.IsCategoryExist(strParent, strCategoryName, (int)aCard.m_Card.LabelID))
                            {
                                Category category = new Category(null, null);
                                category.CategoryID = WSUtility.GetWCID();
                                category.CategoryName = strCategoryName;
                                category.LabelID = (int)aCard.m_Card.LabelID;

                                switch (aCard.m_Card.LabelID)
                                {
                                    case WCLabelID.LABEL_LOCAL:
                                        category.ParentID = WCSpecCategory.ConvertID2String(WCSpecCate.SPCATE_LOCAL_ROOT);
                                        break;
                                    case WCLabelID.WCLID_ENTERPRISE:
                                        category.ParentID = WCSpecCategory.ConvertID2String(WCSpecCate.WCSC_EXCHANGE);
                                        break;
                                    case WCLabelID.LABEL_OUTLOOK:
                                    {
                                        System.Windows.Forms.MessageBox.Show("OutLook category not defined!");
                                        break;
                                    }
                                    case WCLabelID.LABEL_ACT:
                                    {
                                        System.Windows.Forms.MessageBox.Show("Act category not defined!");
                                        break;
                                    }
                                    default:
                                    {
                                        if (m_DB != null)
                                        {
                                            m_DB.WriteLog("WSDBCard", LOG_LEVEL.error, "LabelID is not defined!");
                                        }

                                        break;
                                    }
                                }

                                retVal = m_DB.category.AddCategory(category);

                                if (!retVal.Success)
                                {
                                    return retVal;
                                }

                                aCard.m_Card.Category[i].ID = category.CategoryID;
                            }
                            else
                            {
                                strCategoryID = m_DB.category.GetCategoryID(strParent, strCategoryName, (int)aCard.m_Card.LabelID);
                                aCard.m_Card.Category[i].ID = strCategoryID;
                            }
                        }
                    }

                    if (string.IsNullOrEmpty(strCategoryID) && WCSpecCategory.IsRoot(strCategoryID))
                    {
                        bSetHomeToBeUnfiled = true;
                    }

                }
                //版本兼容
                if (currVersion == "2.10")
                {
                    if (aCard.m_Card.Category.Count > 0)
                    {
                        CateItem cateItem = aCard.m_Card.Category[0];

                        aCard.m_Card.Category.RemoveAll();

                        aCard.m_Card.Category.AddCate(cateItem.ID, cateItem.Name);
                    }
                }


                if (bSetHomeToBeUnfiled)
                {
                    aCard.m_Card.Category.RemoveAll();
                    aCard.m_Card.Category.AddCate(WCSpecCategory.ConvertID2String(WCSpecCate.SPCATE_LOCAL_ROOT), "");
                }

                retVal.Success = true;

                return retVal;

            }

            /// <summary>
            /// Copies the card's current modify time into its stored field. This updates the
            /// existing row only.
            /// </summary>
            private WSResult UpdateMdyTimeField(WSDBCard aCard)
            {
                WSResult retVal = new WSResult();

                Fields MdyTime = new Fields(null);

                if (MdyTime != null)
                {
                    MdyTime.FieldID = (int)WCFieldID.Mdy_Time;
                    MdyTime.FieldType = (int)WCFieldTYPE.WSFIELD_TYPE_CARD_DATE;
                    MdyTime.ContactID = aCard.m_Card.CardID;

                    MdyTime.strValue = aCard.m_Card.GetField(WCFieldID.Mdy_Time).ToDBString();

                    retVal = myField.SetFields(MdyTime);
                }
                else
                {
                    retVal.Success = false;
                }

                return retVal;
            }

        }
    }
}
