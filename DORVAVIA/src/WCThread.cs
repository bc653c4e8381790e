/*
 * Runs card database work on background threads and reports progress through callbacks that the
 * caller supplies. MyThread wraps one Thread that executes the subclass's run, and stopping is
 * cooperative: Abort only sets m_bAbort, which run must poll. AddThread walks a batch of cards,
 * adds each one through a WSDBCard and reports it with a percent and a FINISH or NOT_FINISH state.
 * QueryThread selects rows from CardView using a QueryCondiction ordered by ContactID, folds
 * consecutive rows of one contact into a WSCard, and delivers each card as it completes, ending
 * with a null-card FINISH. Callers must call SetAdd or SetQuery before start, because run reads
 * the fields those methods set.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Data.SQLite;
using System.Data;
using System.Windows.Forms;
using WSBKernel;
using DORVAVIA.WSDBCARD;
using WSBUtility;


namespace DORVAVIA
{
    /// <summary>
    /// Base for one-shot worker threads. Subclasses supply run and read m_bAbort to stop early.
    /// </summary>
    abstract class MyThread
    {
        //内部线程
        Thread thread;

        /// <summary>
        /// Set by Abort and cleared by SetAdd or SetQuery. The worker loops test it between items.
        /// </summary>
        protected bool m_bAbort;//终止线程标志

        //线程执行体
        public abstract void run();

        public void start()
        {
            // The Thread is created only once per instance, so start can be used once. Calling
            // Thread.Start on a thread that has already started throws ThreadStateException.
            if (thread == null)
            {
                thread = new Thread(run);
            }

            if (thread != null)
            {
                // A background thread does not keep the process alive once the foreground threads
                // end.
                thread.IsBackground = true;
                thread.Start();
            }
        }

        public void Abort()
        {
            // Does nothing before start. Otherwise it only raises the flag, and the thread keeps
            // running until run next checks it.
            if (thread != null)
            {
                m_bAbort = true;
            }
        }

        /// <summary>
        /// Returns false before start and after run has returned.
        /// </summary>
        public bool IsAlive()
        {
            if (thread == null)
            {
                return false;
            }
            return thread.IsAlive;
        }
    }

    /// <summary>
    /// Adds a list of cards to the database one at a time and reports each card through the
    /// callback.
    /// </summary>
    class AddThread : MyThread
    {
        List<WSCard> m_vCard;
        WSDBCard m_Card;
        DBLayer.ReturnAddCard m_RetcallBack;
        Guid m_CommandID = Guid.Empty;

        public void SetAdd(List<WSCard> vCard, WSDBCard myCard, Guid CommandID, DBLayer.ReturnAddCard ReturnCallBack)
        {
            m_vCard = vCard;
            m_Card = myCard;
            m_CommandID = CommandID;
            m_RetcallBack = ReturnCallBack;
            m_bAbort = false;
        }

        public override void run()
        {
            WSResult ret;
            int listCount = 0;
            float percent = 0.0f;
            // With an empty list the loop body never runs and no callback is made.
            foreach (WSCard card in m_vCard)
            {
                // Extra info is packed for every non-null card, even after an abort, because this
                // step runs before the abort test.
                if (card != null) card.PackExtraInfo();
                // After an abort the remaining cards are skipped without callbacks, so no FINISH
                // is sent.
                if (m_bAbort == true) continue;

                // Each card is wrapped in a new WSDBCard, which is disposed once its add is done.
                using (WSDBCard aCard = new WSDBCard(null))
                {
                    aCard.m_Card = card;

                    // Gives the percent before this card is counted; with 4 cards, the first gives
                    // 0 / 4 * 100 = 0. The float cast keeps the division from truncating to an
                    // integer.
                    percent = (float)((listCount) / (float)(m_vCard.Count) * 100);
                    ret = m_Card.AddCard(aCard, false);
                    WSCard result = card;

                    // A failed card is still counted, so FINISH is sent when the last card of the
                    // batch fails.
                    if (!ret.Success)
                    {
                        listCount++;
                        m_RetcallBack(m_CommandID, ref result, listCount < m_vCard.Count ? SQLCommandState.COMMAND_NOT_FINISH : SQLCommandState.COMMAND_FINISH, percent);
                        continue;
                    }

                    listCount++;
                    // The percent is recounted after success. For 4 cards, the second gives 2 / 4
                    // * 100 = 50, and the last gives 100 and is sent with FINISH. A failed card
                    // reports the percent computed before it was counted.
                    percent = (float)(listCount / (float)(m_vCard.Count) * 100);

                    if (listCount < m_vCard.Count)
                    {
                        m_RetcallBack(m_CommandID, ref result, SQLCommandState.COMMAND_NOT_FINISH, percent);
                        continue;
                    }

                    if (listCount == m_vCard.Count)
                    {
                        m_RetcallBack(m_CommandID, ref result, SQLCommandState.COMMAND_FINISH, percent);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Runs one query against the card view and streams the resulting cards to the callback, tagged
    /// with the query ID.
    /// </summary>
    class QueryThread : MyThread
    {
        WSBUtility.EnviObj m_enviObj;
        Guid m_QueryID;
        SQLiteConnection m_SqlConnect;
        QueryCondiction m_Query;
        DBLayer.ReturnGetCard m_RetcallBack;
        Category m_Category;
        
        /// <summary>
        /// Must be called before start. It clears any earlier abort so the thread can run.
        /// </summary>
        public void SetQuery(WSBUtility.EnviObj enviObj, SQLiteConnection SqlConnect, QueryCondiction aQuery, Category aCategory, Guid QueryID, DBLayer.ReturnGetCard Retcallback)
        {
            m_enviObj = enviObj;
            m_Category = aCategory;
            m_SqlConnect = SqlConnect;
            m_Query = aQuery;
            m_RetcallBack = Retcallback;
            m_QueryID = QueryID;
            m_bAbort = false;
            WSLog.WriteLog(m_enviObj, "SQLiteDB", LOG_LEVEL.debug, "SetQuery finish!");
        }

        /// <summary>
        /// Returns the ID given to SetQuery, which is also the ID passed with every callback from
        /// this thread.
        /// </summary>
        public Guid GetQueryID()
        {
            WSLog.WriteLog(m_enviObj, "SQLiteDB", LOG_LEVEL.debug, "GetQueryID(" + m_QueryID.ToString() + ")");

            return m_QueryID;
        }

        public override void run()
        {
            WSLog.WriteLog(m_enviObj, "SQLiteDB", LOG_LEVEL.debug, "run()...");

            WSLog.WriteLog(m_enviObj, "SQLiteDB", LOG_LEVEL.debug, "run 1 ");

            WSResult ret = new WSResult();
            List<WSCard> m_vCard = new List<WSCard>();

            List<Category> categoryList = null;
            // Loads the full category list once so that category names can be filled in for each
            // card. If this fails, run returns without making any callback.
            ret = m_Category.GetAllCategory(out categoryList);

            WSLog.WriteLog(m_enviObj, "SQLiteDB", LOG_LEVEL.debug, "run 2 ");
            if (!ret.Success)
            {
                return;
            }

            WSLog.WriteLog(m_enviObj, "SQLiteDB", LOG_LEVEL.debug, "Thread ID:" + m_QueryID.ToString() + " run!!");


            // Ordering by ContactID keeps all rows of one contact next to each other, and the
            // grouping below relies on this: a change of ContactID means the previous card is
            // complete.
            string commandText = "Select * From  CardView Where " + m_Query.ToString() + " Order By ContactID;";

            // A null connection is only logged, and the caller gets no callback.
            if (m_SqlConnect != null)
            {
                WSLog.WriteLog(m_enviObj, "SQLiteDB", LOG_LEVEL.debug, "run 3 ");
                using (SQLiteCommand command = new SQLiteCommand(commandText, m_SqlConnect))
                {
                    WSLog.WriteLog(m_enviObj, "SQLiteDB", LOG_LEVEL.debug, "run 4 ");
                    if (command == null)
                    {
                        return;
                    }
                    command.CommandType = CommandType.Text;

                    int iReocrdCount = 0;

                    try
                    {
                        DateTime DateTimeStart = DateTime.Now;
                        WSLog.WriteLog(m_enviObj, "SQLiteDB", LOG_LEVEL.debug, "run 5 ");
                        using (SQLiteDataReader reader = command.ExecuteReader())
                        {
                            WSLog.WriteLog(m_enviObj, "SQLiteDB", LOG_LEVEL.debug, "run 6 ");

                            string strCurContactID = "";
                            // Stops reading rows as soon as the abort flag is seen.
                            while (reader.Read() && !m_bAbort)
                            {
                                // Covers an abort raised after the loop test. It reports SUSPEND
                                // with a null card and returns without delivering the card being
                                // built.
                                if (m_bAbort)
                                {
                                    WSCard aCard = null;
                                    WSLog.WriteLog(m_enviObj, "SQLiteDB", LOG_LEVEL.debug, "run 8 " );
                                    m_RetcallBack(m_QueryID, ref aCard, SQLCommandState.COMMAND_SUSPEND, false);
                                    WSLog.WriteLog(m_enviObj, "SQLiteDB", LOG_LEVEL.debug, "run 9 ");
                                    WSLog.WriteLog(m_enviObj, "SQLiteDB", LOG_LEVEL.debug, "Thread ID:" + m_QueryID.ToString() + " abort");
                                    return;
                                }

                                // Columns are read by position, so this depends on CardView's
                                // column order: 0 label, 1 category IDs, 2 deleted flag, 3
                                // ContactID, 5 field ID and 6 value. Column 4 is not read.
                                int iLabelID = reader.GetInt32(0);
                                string strCategoryID = reader.GetString(1);//分类
                                bool isDelete = reader.GetBoolean(2);//是否删除
                                string strContactID = reader.GetString(3);//索引ID
                                int iFieldID = reader.GetInt32(5);//属性域ID
                                string strValue = reader.GetString(6);//属性值

                                // The Card_ID field carrying the ContactID is attached only when a
                                // new card is started for that contact.
                                WSField curField = new WSField(WSBKernel.WCFieldID.Card_ID);
                                if(curField != null)
                                {
                                    curField.SetValue(strContactID);
                                }

                                WSField aField = new WSField((WSBKernel.WCFieldID)iFieldID);
                                if (aField != null)
                                {
                                    aField.SetStringFromDB(strValue);
                                }

                                // strCurContactID starts empty, so the first row opens the first
                                // card. For rows of contacts A, A, B, C: the second A row adds a
                                // field to card A, at B card A is sent as START, at C card B is
                                // sent as NOT_FINISH, and after the loop card C is sent as FINISH.
                                if (strCurContactID.CompareTo(strContactID) != 0)
                                {
                                    if (strCurContactID != "" && m_vCard.Count > 0)
                                    {
                                        WSCard aCard = m_vCard[m_vCard.Count - 1];
                                        if (aCard != null) aCard.RestoreExtraInfo();

                                        // m_vCard keeps every card built so far, so a count of 1
                                        // means the card being sent is the first of this query.
                                        if (m_vCard.Count == 1)
                                        {
                                            WSLog.WriteLog(m_enviObj, "SQLiteDB", LOG_LEVEL.debug, "run 11 ");
                                            WSLog.WriteLog(m_enviObj, "SQLiteDB", LOG_LEVEL.debug, "GetCard");
                                            m_RetcallBack(m_QueryID, ref aCard, SQLCommandState.COMMAND_START, false);
                                            WSLog.WriteLog(m_enviObj, "SQLiteDB", LOG_LEVEL.debug, "run 12 ");
                                        }
                                        else
                                        {
                                            WSLog.WriteLog(m_enviObj, "SQLiteDB", LOG_LEVEL.debug, "run 13 ");
                                            m_RetcallBack(m_QueryID, ref aCard, SQLCommandState.COMMAND_NOT_FINISH, false);

                                            WSLog.WriteLog(m_enviObj, "SQLiteDB", LOG_LEVEL.debug, "run 14 ");
                                        }
                                    }

                                    WSCard curCard = new WSCard(CARD_USE_FOR.CUF_GET_FROM_DB);
                                    if (curCard != null)
                                    {
                                        curCard.LabelID = (WCLabelID)iLabelID;
                                        curCard.SetField(ref curField);

                                        curCard.Category.FromDBString(strCategoryID);
                                        // Each category ID of the card gets the name of the
                                        // matching entry in categoryList. The loop does not break,
                                        // so if IDs repeat, the last match wins.
                                        for (int i = 0; i < curCard.Category.Count; i++)
                                        {
                                            foreach (Category aCategory in categoryList)
                                            {
                                                if (aCategory.CategoryID == curCard.Category[i].ID)
                                                {
                                                    curCard.Category[i].Name = aCategory.CategoryName;
                                                }
                                            }
                                        }

                                        curCard.SetField(ref aField);

                                        m_vCard.Add(curCard);
                                        strCurContactID = strContactID;
                                    }
                                }
                                else
                                {
                                    // A row for the same contact adds its field to the card
                                    // currently being built.
                                    m_vCard[m_vCard.Count - 1].SetField(ref aField);                                    
                                }

                                iReocrdCount++;
                            }
                        }

                        DateTime DateTimeEnd = DateTime.Now;

                        // On abort, SUSPEND is sent with a null card, and the card still being
                        // built is not delivered.
                        if (m_bAbort)
                        {
                            WSCard aCard = null;
                            WSLog.WriteLog(m_enviObj, "SQLiteDB", LOG_LEVEL.debug, "run 15 ");
                            m_RetcallBack(m_QueryID, ref aCard, SQLCommandState.COMMAND_SUSPEND, false);
                            WSLog.WriteLog(m_enviObj, "SQLiteDB", LOG_LEVEL.debug, "run 16 ");
                            WSLog.WriteLog(m_enviObj, "SQLiteDB", LOG_LEVEL.debug, "Thread ID:" + m_QueryID.ToString() + " abort");
                            return;
                        }

                        {
                            // The last card is completed here because no later ContactID change
                            // sends it. With one contact the card goes out as FINISH and never as
                            // START. With no rows, only the null-card call below is made.
                            if (m_vCard.Count > 0)
                            {
                                WSCard aCard = m_vCard[m_vCard.Count - 1];
                                if (aCard != null) aCard.RestoreExtraInfo();
                                WSLog.WriteLog(m_enviObj, "SQLiteDB", LOG_LEVEL.debug, "run 17 ");
                                m_RetcallBack(m_QueryID, ref aCard, SQLCommandState.COMMAND_FINISH, false);
                                WSLog.WriteLog(m_enviObj, "SQLiteDB", LOG_LEVEL.debug, "run 18 ");
                            }
                            WSLog.WriteLog(m_enviObj, "SQLiteDB", LOG_LEVEL.debug, "Thread ID:" + m_QueryID.ToString() + " query finish");

                            WSCard aCard1 = null;
                            WSLog.WriteLog(m_enviObj, "SQLiteDB", LOG_LEVEL.debug, "run 19 ");
                            // A null card sent with FINISH and true closes the query. Every card
                            // delivery carries false as the last argument.
                            m_RetcallBack(m_QueryID, ref aCard1, SQLCommandState.COMMAND_FINISH, true);
                            WSLog.WriteLog(m_enviObj, "SQLiteDB", LOG_LEVEL.debug, "run 20 ");
                            GC.Collect();
                        }

                        ret.Success = true;
                    }
                    catch (Exception e)
                    {
                        // Any exception from reading, field parsing or a callback ends the query.
                        // The caller then gets SUSPEND with a null card and true.
                        ret.Success = false;
                        ret.RetMsg = e.Message;
                        ret.RetCode = -1;
                        WSLog.WriteLog(m_enviObj, "SQLiteDB", LOG_LEVEL.debug, "QueryThread Exception : " + e.Message);
                        WSCard aCard = null;
                        m_RetcallBack(m_QueryID, ref aCard, SQLCommandState.COMMAND_SUSPEND, true);
                    }
                }
            }
            else
            {
                WSLog.WriteLog(m_enviObj, "SQLiteDB", LOG_LEVEL.debug, "connection failed");
            }
            WSLog.WriteLog(m_enviObj, "SQLiteDB", LOG_LEVEL.debug, "run 22 ");
            WSLog.WriteLog(m_enviObj, "SQLiteDB", LOG_LEVEL.debug, "run()...done");
        }
    }
}
