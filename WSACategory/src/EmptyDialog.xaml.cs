/*
 * Deletes every card of one category in the current project on a background thread while the
 * window shows progress, then closes itself. The constructor only wires a BackgroundWorker. The
 * window's first activation starts it. DoWork queries the cards, opens a transaction and deletes
 * them one by one. ProgressChanged moves the bar and count label on the UI thread.
 * RunWorkerCompleted ends the transaction, refreshes category counts and closes. The worker writes
 * m_Count and m_bTransaction, and the UI-thread handlers read them.
 */
namespace WSACategory
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Documents;
    using System.Runtime.InteropServices;
    using System.Windows.Interop;
    using DORVAVIA;
    using WSBKernel;
    using WSBSystem;
    using WSBUtility;

    /// <summary>
    /// EmptyDialog.xaml 的互動邏輯
    /// </summary>
    public partial class EmptyDialog : Window
    {
        /// <summary>
        /// Number of cards found, set on the worker thread before the first progress report so the
        /// status label's denominator is ready when ProgressChanged reads it; stays 0 when the
        /// query fails.
        /// </summary>
        private int m_Count = 0;
        /// <summary>
        /// True only when BeginTransaction succeeded, so EndTransaction is called just when one was
        /// opened; stays false when there is no project, no database or the card query fails.
        /// </summary>
        private bool m_bTransaction = false;
        private BackgroundWorker backgroundWorker;
        /// <summary>
        /// Category whose cards are deleted, matched against each card's CategoryID field with
        /// LIKE.
        /// </summary>
        private string m_CategoryID;

        public EmptyDialog(string CategoryID,string Action)
        {
            InitializeComponent();
            // Cancel button caption is entry 8 of the WSACATEGORY.mlg UI strings.
            var strCardAdd = WSSystem.GetSystem().GetUIString("WSACATEGORY.mlg", 8);
            CancelBtn.Content = strCardAdd;

            m_CategoryID = CategoryID;

            this.theProgressControl.theAction.Content = Action;
           

            this.theProgressControl.theProgress.EnableCountLabel(false);

            // Range 0 to 100 matches the whole-number percentage DoWork computes per card.
            this.theProgressControl.theProgress.Maximum = 100;
            this.theProgressControl.theProgress.Minimum = 0;


            // Both flags are needed: ReportProgress and CancelAsync throw
            // InvalidOperationException on a BackgroundWorker created without them.
            backgroundWorker = new BackgroundWorker();
            backgroundWorker.WorkerReportsProgress = true;
            backgroundWorker.WorkerSupportsCancellation = true;
            backgroundWorker.DoWork += new DoWorkEventHandler(backgroundWorker_DoWork);
            backgroundWorker.ProgressChanged += new ProgressChangedEventHandler(backgroundWorker_ProgressChanged);
            backgroundWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(backgroundWorker_RunWorkerCompleted);

        }

        /// <summary>
        /// Runs on every finish, including cancel. It ends the transaction, if one was begun, before
        /// refreshing category counts and closing.
        /// </summary>
        private void backgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (m_bTransaction)
                WSSystem.GetSystem().GetDB().EndTransaction(WSSystem.GetSystem().GetCurrProject().DBID);

            WSSystem.GetSystem().GetEvent().NotifyUpdateAllCategoryNumber(sender, e);

            //提示[資料夾清空]成功后，需要加入操作保护时间
            WSSystem.GetSystem().SetLastCleanRecycleBinTime(DateTime.Now);

            Close();
        }

        private void backgroundWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            this.theProgressControl.theProgress.Value = e.ProgressPercentage;
            // UserState is the zero-based loop index i, so with 3 cards the label reads ( 0 / 3 ),
            // ( 1 / 3 ), ( 2 / 3 ) while the bar climbs to 100.
            this.theProgressControl.theStatus.Content = "( " + e.UserState.ToString() + " / " + m_Count.ToString() + " )";
        }

        /// <summary>
        /// Runs on a pool thread. With no current project nothing happens, and with no database
        /// only an error is logged; either way RunWorkerCompleted still runs and closes the window.
        /// </summary>
        private void backgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            BackgroundWorker worker = sender as BackgroundWorker;
            if (WSSystem.GetSystem().GetCurrProject() != null)
            {
                Guid projectID = WSSystem.GetSystem().GetCurrProject().DBID;
                WCLabelID label = WSSystem.GetSystem().GetGlobalObj().CardCollection.GetCurrentLabel();

                if (WSSystem.GetSystem().GetDB() != null)
                {
                    // Query state is held by the shared database object, so it is reset before the
                    // label and category conditions are set and completed for GetCard.
                    WSSystem.GetSystem().GetDB().InitialQueryCondiction();

                    WSSystem.GetSystem().GetDB().SetQueryLabelID(label);

                    List<WSCard> cards;
                    WSField field = new WSField(WCFieldID.CategoryID, m_CategoryID);
                    QueryCondiction t1 = WSSystem.GetSystem().GetDB().SetQueryCondiction(field, Compare_Condiction.LIKE, false);
                    QueryCondiction t2 = WSSystem.GetSystem().GetDB().CompleteQueryCondiction(t1, false);

                    WSResult ret = WSSystem.GetSystem().GetDB().GetCard(projectID, t2, out cards);
                    if (ret.Success)
                    {
                        this.m_Count = cards.Count;
                        // The transaction is opened after the card list is read, and the deletes
                        // go ahead even if it fails to open.
                        m_bTransaction = WSSystem.GetSystem().GetDB().BeginTransaction(projectID).Success;
                        for (int i = 0; i < cards.Count; i++)
                        {
                            // Checked before each card, so a delete already under way is finished;
                            // the open transaction is ended in RunWorkerCompleted.
                            if (worker.CancellationPending == true)
                            {
                                e.Cancel = true;
                                return;
                            }
                            // Integer arithmetic happens before the double conversion: with 3
                            // cards, i = 0, 1, 2 gives 33, 66, 100.
                            double percentage = (i + 1) * 100 / cards.Count;
                            ret = WSSystem.GetSystem().GetDB().DeleteCard(projectID, cards[i], false);
                            if (!ret.Success)
                            {
                                // The first failed delete shows its message and stops the loop;
                                // later cards are not attempted.
                                WSSystem.GetSystem().ShowMessageBox(ret.RetMsg, MessageBoxButton.OK, null, MessageBoxImage.None);
                                break;
                            }
                            if (ret.Success)
                            {
                                // Each successful delete is recorded as a pending AD_DELETE sync
                                // action for that card's ID, marked not yet uploaded.
                                CardModifyAction action = new CardModifyAction(null, null);
                                action.ContactID = cards[i].CardID;
                                action.Action = SyncAction.AD_DELETE;
                                action.IsUpload = UploadType.UNUPLOADED;
                                ret = WSSystem.GetSystem().GetDB().ChangeSyncCard(projectID, action);
                            }
                            worker.ReportProgress((int)percentage, i);
                        }
                    }
                }
                else
                {
                    WSSystem.GetSystem().WriteLog("EmptyDialog", LOG_LEVEL._Error, "GetDB() null");
                }
            }
        }

        private bool bActivated = false;
        /// <summary>
        /// The flag starts the worker on the first activation only; calling RunWorkerAsync again
        /// while it is busy would throw.
        /// </summary>
        protected override void OnActivated(EventArgs e)
        {
            base.OnActivated(e);
            if (!bActivated)
            {
                bActivated = true;
                backgroundWorker.RunWorkerAsync();
            }
        }

        private void CancelBtn_Click(object sender, RoutedEventArgs e)
        {
            // Only sets CancellationPending; the window closes later from RunWorkerCompleted.
            backgroundWorker.CancelAsync();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
        }
    }
}
