/*
 * Restores, on a background thread, the cards that the database returns for the current label with
 * the special plugin category ID, shows a count-based progress bar and closes itself when the work
 * ends. The constructor sets up the texts and the worker, the first activation starts it, and
 * DoWork queries the cards, begins a transaction and restores them one by one while reporting the
 * running count. The UI-thread handlers read m_Count and bTransaction. DoWork sets these before it
 * reports progress or finishes, so the completion handler can end the transaction and refresh
 * other views.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using WSBSystem;
using WSBKernel;
using DORVAVIA;
using System.Windows.Markup;

namespace WSACategory
{
    /// 
    /// Interaction logic for RestoreDlg.xaml
    /// 
    public partial class RestoreDlg : Window
    {
        BackgroundWorker backgroundWorker;
        /// <summary>
        /// Set on the worker thread before the first progress report, so it is ready when
        /// ProgressChanged reads it.
        /// </summary>
        int m_Count = 0;
        /// <summary>
        /// Activated fires every time the window gains focus. The flag starts the worker only once,
        /// because calling RunWorkerAsync while it is busy throws.
        /// </summary>
        bool bActivated = false;
        /// <summary>
        /// Records whether BeginTransaction succeeded, so the completion handler ends only a
        /// transaction that really began.
        /// </summary>
        bool bTransaction = false;
        public RestoreDlg()
        {
            InitializeComponent();

            string strContent;
            strContent = WSSystem.GetSystem().GetUIString("WSACATEGORY.mlg", 8);
            CancelBtn.Content = strContent;

            //Initial UILable Content and parameter
            //Process Dialog
            theProgressControl.theAction.Content = WSSystem.GetSystem().GetUIString("WSACATEGORY.mlg", 19);
            theProgressControl.theProgress.EnableCountLabel(false);
            theProgressControl.theProgress.Maximum = 100;
            // This 0 to 100 range only covers the time before the first report, when
            // ProgressChanged resets Maximum to the card count.
            theProgressControl.theProgress.Minimum = 0;

            // DoWork runs on a pool thread. ProgressChanged and RunWorkerCompleted come back on
            // the UI thread because the worker is started from the window.
            backgroundWorker = new BackgroundWorker();
            backgroundWorker.WorkerReportsProgress = true;
            backgroundWorker.WorkerSupportsCancellation = true;
            backgroundWorker.DoWork += new DoWorkEventHandler(backgroundWorker_DoWork);
            backgroundWorker.ProgressChanged += new ProgressChangedEventHandler(backgroundWorker_ProgressChanged);
            backgroundWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(backgroundWorker_RunWorkerCompleted);
        }

        /// <summary>
        /// This runs after a normal finish, a cancel, a failed restore or an empty result. So the
        /// refreshes and Close happen on every path, and the transaction ends if one was begun.
        /// </summary>
        void backgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (bTransaction)
                WSSystem.GetSystem().GetDB().EndTransaction(WSSystem.GetSystem().GetCurrProject().DBID);

            WSSystem.GetSystem().GetEvent().NotifyUpdateAllCategoryNumber(sender, e);
            WSSystem.GetSystem().GetEvent().NotifyListViewReloadData(null);

            Close();
        }

        void backgroundWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // ProgressPercentage carries the number of cards done, not a percentage, so the bar
            // runs to the card count. The 3rd of 10 cards shows "( 3 / 10 )".
            if (e.ProgressPercentage > 0)
            {
                // Counts start at 1, so every report passes the check above; a zero never reaches
                // the bar.
                theProgressControl.theProgress.Maximum = m_Count;
                theProgressControl.theProgress.Value = e.ProgressPercentage;
                theProgressControl.theStatus.Content = "( " + e.ProgressPercentage.ToString() + " / " + m_Count.ToString() + " )";
            }
        }

        void backgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            BackgroundWorker worker = sender as BackgroundWorker;

            // With no current project or database, DoWork returns at once, and the completion
            // handler still refreshes and closes the dialog.
            if (WSSystem.GetSystem().GetCurrProject() != null)
            {
                Guid ProjectID = WSSystem.GetSystem().GetCurrProject().DBID;
                WCLabelID theLabelID = WSSystem.GetSystem().GetGlobalObj().CardCollection.GetCurrentLabel();
                List<WSCard> theWSCardList = null;

                if (WSSystem.GetSystem().GetDB() != null)
                {
                    // The query is built in steps: reset, limit to the current label, add the
                    // CategoryID equality test, then complete it. GetCard uses only the completed
                    // condition.
                    WSSystem.GetSystem().GetDB().InitialQueryCondiction();
                    WSSystem.GetSystem().GetDB().SetQueryLabelID(theLabelID);
                    WSField theWSField = new WSField(WCFieldID.CategoryID,
                        WCSpecCategory.ConvertID2String((WCSpecCate)WCUIDDefine.DEF_UI_PLUGIN_SPECIAL_ID));
                    QueryCondiction theCondiction1
                        = WSSystem.GetSystem().GetDB().SetQueryCondiction(theWSField, Compare_Condiction.EQUAL, false);
                    QueryCondiction theCompleteCondiction = WSSystem.GetSystem().GetDB().CompleteQueryCondiction(theCondiction1, false);

                    WSResult theResult = WSSystem.GetSystem().GetDB().GetCard(ProjectID, theCompleteCondiction, out theWSCardList);
                    if (theResult.Success)
                    {
                        if (theWSCardList != null)
                        {
                            m_Count = theWSCardList.Count();
                            int counter = 0;
                            // We need bigTime for a performance boost.
                            bTransaction = WSSystem.GetSystem().GetDB().BeginTransaction(ProjectID).Success;
                            foreach (WSCard theCard in theWSCardList)
                            {
                                counter++;
                                // Cancellation is checked before each card, so a restore already
                                // under way finishes. Setting e.Cancel marks the result as
                                // cancelled, and the completion handler still ends the
                                // transaction.
                                if (worker.CancellationPending == true)
                                {
                                    e.Cancel = true;
                                    return;
                                }
                                if (WSSystem.GetSystem().GetDB() != null)
                                {
                                    theResult = WSSystem.GetSystem().GetDB().RestoreCard(ProjectID, theCard);
                                    if (theResult.Success)
                                    {
                                        // Only successful restores report, and each reports its
                                        // 1-based position, so the second card sends 2.
                                        worker.ReportProgress(counter);
                                    }
                                    else
                                    {
                                        WSSystem.GetSystem().ShowMessageBox(theResult.RetMsg, MessageBoxButton.OK);
                                        // The first failure stops the loop, and cards restored
                                        // before it are kept.
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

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
            // This only raises CancellationPending. The dialog closes later, from the completion
            // handler, once DoWork sees the flag.
            backgroundWorker.CancelAsync();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {

        }
    } // RestoreDlg
} // WSACategory
