/*
 * A WPF dialog where the user picks categories for the currently selected cards, then writes that
 * choice back to them. On load, a background worker checks the token when online and asks for
 * local categories to reload. The completion handler then clones the global category tree and
 * pre-checks categories: those of a single selected card, or Other otherwise. The checkbox
 * handlers keep vSelectedCategories in step with the tree and make Other, and in secretary mode
 * secretary nodes, exclusive of the other choices. OK starts a second worker; only if some card's
 * categories differ from the chosen set does it rewrite every card, either saving each one or
 * collecting them for an edit panel, before notifying and closing.
 */
using System;
using System.Runtime.InteropServices.ComTypes;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;

using System.Collections.Generic;
using Microsoft.Win32;

using WSBSystem;
using WSBUtility;
using DORVAVIA;
using WSBKernel;
using System.Reflection;
using System.Linq;

namespace WSACategory
{
    /// <summary>
    /// CategoryMultiSelectWindow.xaml 的互動邏輯
    /// </summary>
    public partial class CategoryMultiSelectWindow : Window
    {
        /// <summary>
        /// Stays null until FetchTreeWorker_RunWorkerCompleted clones the global tree; the checkbox
        /// handlers use it after that.
        /// </summary>
        CategoryTree myTree = null;
        /// <summary>
        /// Copied to the first root node's IsCheckboxAvailable once the tree is built.
        /// </summary>
        bool _isRootCheckable = false;
        /// <summary>
        /// When true, changed cards go into EditPanelCardList instead of the database, and the
        /// completion handler sends no reload notifications.
        /// </summary>
        bool _isEditPanel = false;
        bool _isCloseThread = false;
        /// <summary>
        /// Set by m_backgroundWorker_DoWork when at least one card's categories differ from the
        /// chosen set; outside edit-panel mode the completion handler resets it to false after
        /// notifying.
        /// </summary>
        public bool m_bSetContactCategory = false;
        bool _isSecretaryCategory = false;
        /// <summary>
        /// These three IDs come from either the secretary or the standard default categories,
        /// chosen in the constructor; every comparison in this class uses them.
        /// </summary>
        string defaultAllCategoryID;
        string defaultOtherCategoryID;
        string defaultFavoriteCategoryID;
        /// <summary>
        /// Nodes the user has checked; unchecked nodes can remain here and are dropped at the start
        /// of m_backgroundWorker_DoWork.
        /// </summary>
        List<CTreeNode> vSelectedCategories;
        /// <summary>
        /// A new worker is created on each OK click; Window_Closed cancels it if it is still busy.
        /// </summary>
        XBackgroundWorkerEX m_backgroundWorker = null;
        /// <summary>
        /// Captured from the card collection when the window is constructed; in secretary mode it
        /// is refilled from the database before the tree is shown.
        /// </summary>
        List<WSCard> selectedCards = null;
        /// <summary>
        /// Set only when exactly one card is processed, so the list view can reload just that card.
        /// </summary>
        string currentSelectedCardID = string.Empty;

        /// <summary>
        /// Stays null unless a category change is detected; in edit-panel mode it then holds every
        /// card with its rewritten categories.
        /// </summary>
        List<WSCard> m_EditPanelCardList = null;
        public bool IsSetContactCategory
        {
            get { return m_bSetContactCategory; }
        }

        public List<WSCard> EditPanelCardList
        {
            get { return m_EditPanelCardList; }
        }

        public CategoryMultiSelectWindow(bool isRootCheckable, bool isEditPanel)
        {
            InitializeComponent();
            this.Loaded += CategoryMultiSelectWindow_Loaded;

            _isRootCheckable = isRootCheckable;

            _isEditPanel = isEditPanel;

            vSelectedCategories = new List<CTreeNode>();

            // The global category type is read once, at construction, to choose between the
            // secretary and standard defaults.
            if (WSSystem.GetSystem().GetGlobalObj().SelectCategoryType == SwitchCategoryType.Secretary)
            {
                defaultAllCategoryID = SecretaryDefaultCate.defaultCate.All.ID;
                defaultOtherCategoryID = SecretaryDefaultCate.defaultCate.Other.ID;
                defaultFavoriteCategoryID = SecretaryDefaultCate.defaultCate.Favourite.ID;
                _isSecretaryCategory = true;
            }
            else
            {
                defaultAllCategoryID = WCTDefaultCategory.defaultCate.All.ID;
                defaultOtherCategoryID = WCTDefaultCategory.defaultCate.Other.ID;
                defaultFavoriteCategoryID = WCTDefaultCategory.defaultCate.Favourite.ID;
                _isSecretaryCategory = false;
            }

            // The selection is captured now, so cards selected later do not affect this dialog.
            selectedCards = WSSystem.GetSystem().GetGlobalObj().CardCollection.GetSelectCards();
        }

        private void CategoryMultiSelectWindow_Loaded(object sender, RoutedEventArgs e)
        {
            Title = WSSystem.GetSystem().GetUIString("WSAUTILITYUI.mlg", 199);
            GroupBoxName.Header = WSSystem.GetSystem().GetUIString("WSAUTILITYUI.mlg", 199);
            OKBtn.Content = WSSystem.GetSystem().GetUIString("WSAUtilityUI.MLG", 34);
            CancelBtn.Content = WSSystem.GetSystem().GetUIString("WSAUTILITYUI.MLG", 35);

            // The tree is built only in the worker's completion handler, so the buttons stay
            // disabled until it finishes.
            BackgroundWorker FetchTreeWorker = new BackgroundWorker();
            FetchTreeWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(FetchTreeWorker_DoWork);
            FetchTreeWorker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(FetchTreeWorker_RunWorkerCompleted);

            FetchTreeWorker.RunWorkerAsync();
        }

        WAResult tokenResult;
        /// <summary>
        /// Runs off the UI thread. In offline mode it does nothing, and tokenResult stays a fresh
        /// WAResult.
        /// </summary>
        private void FetchTreeWorker_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            tokenResult = new WAResult();
            if (WSSystem.GetSystem().IsOfflineMode == false)
            {
                tokenResult = WSSystem.GetSystem().GetWebService().CheckTokenIsInvalid(true);
                if (tokenResult.Success)
                {
                    bool flag = (WSSystem.GetSystem().GetGlobalObj().SelectCategoryType == SwitchCategoryType.Secretary);
                    WSSystem.GetSystem().GetEvent().NotifyReloadLocalCategory(this, flag);
                }
                else
                {
                    // Setting Cancel makes e.Cancelled true in the completion handler, which can
                    // then close the window.
                    e.Cancel = true;
                }
            }
        }

        private void FetchTreeWorker_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            // Only a cancelled run with an Unauthorized code closes the dialog; any other result
            // falls through and builds the tree from the current global tree.
            if (e.Cancelled && tokenResult.RetCode == (int)System.Net.HttpStatusCode.Unauthorized)
            {
                Close();
                WSSystem.GetSystem().GetWebService().ErrorMsg(tokenResult);
            }
            else
            {
                // Check marks are set on the clone returned by Clone(), and only that clone is
                // bound to the view.
                myTree = WSSystem.GetSystem().GetGlobalObj().CategoryTree.Clone();
                myTree.RootNodes[0].IsCheckboxAvailable = _isRootCheckable;
                myTree.RootNodes[0].IsExpand = true;

                if (_isSecretaryCategory)
                {
                    // Secretary mode re-reads each card from the database by ID; a card that fails
                    // to load is logged and dropped, so the count can shrink.
                    List<string> selectCardIDs = selectedCards.Select(c => c.CardID).ToList();
                    selectedCards.Clear();

                    WSCard aCard;
                    WSResult res;
                    foreach (string cardId in selectCardIDs)
                    {
                        res = WSSystem.GetSystem().GetDB().GetCard(WSSystem.GetSystem().GetCurrProject().DBID, cardId, out aCard);
                        if (res.Success)
                        {
                            selectedCards.Add(aCard);
                        }
                        else
                        {
                            WriteLog(LOG_LEVEL.ERROR, "FetchTreeWorker_RunWorkerCompleted get card failed: " + res.RetCode.ToString());
                        }
                    }
                }

                // Only a single card gets its existing categories pre-checked. For example, a card
                // in [All, Work, Favourite] gets only Work checked, because All and Favourite are
                // skipped here and in the comparison in m_backgroundWorker_DoWork.
                if (selectedCards.Count == 1)
                {
                    CTreeNode node;
                    for (int i = 0; i < selectedCards[0].Category.Count; i++)
                    {
                        if (selectedCards[0].Category[i].ID == defaultAllCategoryID || selectedCards[0].Category[i].ID == defaultFavoriteCategoryID)
                            continue;

                        // CheckNode returning true with a null node is treated as an error and
                        // only logged.
                        if (myTree.CheckNode(selectedCards[0].Category[i].ID, out node))
                        {
                            if (node != null)
                            {
                                node.IsChecked = true;
                                vSelectedCategories.Add(node);
                            }
                            else
                            {
                                WriteLog(LOG_LEVEL.ERROR, "myTree.CheckNode() error!");
                            }
                        }
                    }

                    // A single card whose only categories are All or Favourite (or none found in
                    // the tree) falls back to Other.
                    if (vSelectedCategories.Count == 0)
                    {
                        if (myTree.CheckNode(defaultOtherCategoryID, out node))
                        {
                            if (node != null)
                            {
                                node.IsChecked = true;
                                vSelectedCategories.Add(node);
                            }
                            else
                            {
                                WriteLog(LOG_LEVEL.ERROR, "myTree.CheckNode() error!");
                            }
                        }
                    }
                }
                else
                {
                    // Zero or several selected cards always start with only Other checked.
                    CTreeNode node;
                    if (myTree.CheckNode(defaultOtherCategoryID, out node))
                    {
                        if (node != null)
                        {
                            node.IsChecked = true;
                            vSelectedCategories.Add(node);
                        }
                        else
                        {
                            WriteLog(LOG_LEVEL.ERROR, "myTree.CheckNode() error!");
                        }
                    }
                }

                // The tree is bound only after the check marks are set; the controls are unlocked
                // after that.
                tvCategory.ItemsSource = myTree.RootNodes;

                loadProgressBar.Visibility = Visibility.Hidden;
                buttonPanel.IsEnabled = true;
            }
        }
        
        private void tvCategory_Expanded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Hides the buttons and shows progress while the worker applies the selection; closing the
        /// window can cancel the worker.
        /// </summary>
        private void OKBtn_Click(object sender, RoutedEventArgs e)
        {
            m_backgroundWorker = new XBackgroundWorkerEX();
            m_backgroundWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(m_backgroundWorker_DoWork);
            m_backgroundWorker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(m_backgroundWorker_RunWorkerCompleted);
            m_backgroundWorker.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(m_backgroundWorker_ProgressChanged);
            m_backgroundWorker.WorkerReportsProgress = true;
            m_backgroundWorker.WorkerSupportsCancellation = true;

            m_backgroundWorker.RunWorkerAsync();

            bottonsGrid.Visibility = Visibility.Collapsed;
            progressBar.Visibility = Visibility.Visible;
        }

        private void m_backgroundWorker_ProgressChanged(object sender, System.ComponentModel.ProgressChangedEventArgs e)
        {
            // Progress only moves forward within 1–100, so late or lower reports never move the
            // bar back.
            if (e.ProgressPercentage > 0 && e.ProgressPercentage <= 100 && e.ProgressPercentage > progressBar.Value)
            {
                progressBar.Value = e.ProgressPercentage;
            }
        }

        /// <summary>
        /// Runs after completion or cancellation and always closes the window; notifications are
        /// sent only outside edit-panel mode and only when a change was applied.
        /// </summary>
        private void m_backgroundWorker_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            WriteLog(LOG_LEVEL.DEBUG, "m_backgroundWorker_RunWorkerCompleted()...");
            progressBar.IsIndeterminate = true;

            WSSystem.GetSystem().GetMatomoAnalytics().TrackOP(MatomoAnalytics.PWCT_OP.OverWrite_Category);

            if (WSSystem.GetSystem() != null && WSSystem.GetSystem().GetGlobalObj() != null)
            {
                if (_isEditPanel == false)
                {
                    if (m_bSetContactCategory)
                    {
                        WSSystem.GetSystem().GetEvent().NotifyReloadLocalCategory(this, true);
                        if (currentSelectedCardID != string.Empty)
                        {
                            // A single card is reloaded by ID; with several cards, null is passed
                            // to the list view instead.
                            WSSystem.GetSystem().GetEvent().NotifyListViewReloadData(currentSelectedCardID);
                        }
                        else
                        {
                            WSSystem.GetSystem().GetEvent().NotifyListViewReloadData(null);
                        }
                    }

                    m_bSetContactCategory = false;
                }
            }

            WriteLog(LOG_LEVEL.DEBUG, "m_backgroundWorker_RunWorkerCompleted()...done");

            Close();
        }

        /// <summary>
        /// Two passes over the selected cards. The first decides whether any card's categories
        /// (ignoring All and Favourite) differ from the chosen IDs. Only if one does, the second
        /// rewrites the categories of every card.
        /// </summary>
        private void m_backgroundWorker_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            WriteLog(LOG_LEVEL.DEBUG, "m_backgroundWorker dowork...");

            // Drops nodes left in the list after being unchecked, for example by the exclusive
            // rules in CheckBox_Checked.
            vSelectedCategories.RemoveAll(x => x.IsChecked != true);
            List<string> selectCateIDList = new List<string>();


            foreach (CTreeNode node in vSelectedCategories)
            {
                selectCateIDList.Add(node.ID);
            }

            // With nothing chosen, Other becomes the choice, and a new node is added so the
            // rewrite loop below also adds Other to each card.
            if (selectCateIDList.Count == 0)
            {
                selectCateIDList.Add(defaultOtherCategoryID);

                CTreeNode aNode = new CTreeNode(null, defaultOtherCategoryID, WSSystem.GetSystem().GetUIString("WSYSTEM.mlg", 35), CTreeNode.StickState.SKDT_ALWAYS_LAST);
                vSelectedCategories.Add(aNode);
            }

            m_backgroundWorker.ReportProgress(10);

            List<WSCard> cards = selectedCards;

            // With no cards, nothing is written and no final 100 is reported.
            if (cards.Count > 0)
            {
                if (cards.Count == 1)
                {
                    currentSelectedCardID = cards.First().CardID;
                }

                m_bSetContactCategory = false;

                foreach (WSCard card in cards)
                {
                    if (m_backgroundWorker.CancellationPending)
                    {
                        e.Cancel = true;
                        return;
                    }


                    List<string> orgCateNode = new List<string>();
                    for (int i = 0; i < card.Category.Count; i++)
                    {
                        if (card.Category[i].ID == defaultAllCategoryID || card.Category[i].ID == defaultFavoriteCategoryID)
                            continue;

                        orgCateNode.Add(card.Category[i].ID);
                    }

                    // A card differs if its filtered count differs or the intersection is smaller.
                    // For example, chosen [A, B] and card [All, A, C] gives [A, C]: the counts
                    // match, but the intersection {A} has 1 item, not 2, so the card differs.
                    if (selectCateIDList.Count == orgCateNode.Count)
                    {
                        var r = selectCateIDList.Intersect(orgCateNode);
                        List<string> duplicatedCate = new List<string>();
                        duplicatedCate.AddRange(r);

                        if (duplicatedCate.Count != selectCateIDList.Count)
                        {
                            m_bSetContactCategory = true;
                            // One differing card is enough; the rest are not compared.
                            break;
                        }
                    }
                    else
                    {
                        m_bSetContactCategory = true;
                        break;
                    }
                }

                m_backgroundWorker.ReportProgress(20);

                if (m_bSetContactCategory)
                {
                    // The remaining 80 percent is split across cards. For example, with 4 cards
                    // the reports are 40, 60, 80 and 100.
                    double incFactor = 80.0 / cards.Count;
                    double base_num = 20.0;

                    Guid dbID = WSSystem.GetSystem().GetCurrProject().DBID;

                    m_EditPanelCardList = new List<WSCard>();

                    foreach (WSCard aCard in cards)
                    {
                        if (m_backgroundWorker.CancellationPending)
                        {
                            e.Cancel = true;
                            return;
                        }

                        // Keeps the card's existing categories that are also selected, with the
                        // names stored on the card.
                        List<CateItem> tempCateNodes = new List<CateItem>();
                        for (int i = 0; i < aCard.Category.Count; i++)
                        {
                            if (vSelectedCategories.Exists(x => x.ID == aCard.Category[i].ID))
                            {
                                CateItem cateItem = new CateItem();
                                cateItem.ID = aCard.Category[i].ID;
                                cateItem.Name = aCard.Category[i].Name;
                                tempCateNodes.Add(cateItem);
                            }
                        }
                        // Outside secretary mode, Favourite is passed to RemoveAll along with All
                        // before the categories are added back.
                        if (_isSecretaryCategory)
                            aCard.Category.RemoveAll(SecretaryDefaultCate.defaultCate.All);
                        else
                            aCard.Category.RemoveAll(WCTDefaultCategory.defaultCate.All, WCTDefaultCategory.defaultCate.Favourite);

                        foreach (CateItem node in tempCateNodes)
                        {
                            aCard.Category.AddCate(node.ID, node.Name);
                        }

                        // Every selected node is then added, including the Other node created
                        // above when the selection was empty.
                        foreach (CTreeNode node in vSelectedCategories)
                        {
                            aCard.Category.AddCate(node.ID,node.Name);
                        }

                        if (_isEditPanel)
                        {
                            m_EditPanelCardList.Add(aCard);
                        }
                        else
                        {
                            // A failed save is only logged, and the loop moves on to the next
                            // card.
                            WSResult res = WSSystem.GetSystem().GetDB().ModifyCardCategory(dbID, aCard);
                            if (res.Success == false)
                                WriteLog(LOG_LEVEL.WARN, "Save category failed: " + res.RetMsg);
                        }

                        base_num += incFactor;
                        m_backgroundWorker.ReportProgress((int)base_num);
                    }
                }

                m_backgroundWorker.ReportProgress(100);
            }

            WriteLog(LOG_LEVEL.DEBUG, "m_backgroundWorker dowork...done.");
        }

        /// <summary>
        /// Closing fires Window_Closed, which cancels a running worker.
        /// </summary>
        private void CancelBtn_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Finds the tree item that holds the clicked checkbox and applies the exclusion rules to
        /// its node.
        /// </summary>
        private void CheckBox_Checked(object sender, RoutedEventArgs e)
        {
            if (VisualUpwardSearch(e.OriginalSource as DependencyObject) as TreeViewItem != null)
            {
                CTreeNode targetNode = (VisualUpwardSearch(e.OriginalSource as DependencyObject) as TreeViewItem).DataContext as CTreeNode;
                if (targetNode != null)
                {
                    // Checking Other unchecks every earlier selection. Those nodes stay in the
                    // list but are removed by the unchecked filter in m_backgroundWorker_DoWork.
                    if (targetNode.ID == defaultOtherCategoryID)
                    {
                        // A copy is iterated, so the loop works on the selections made before this
                        // click.
                        List<CTreeNode> tempSelectCate = new List<CTreeNode>();
                        tempSelectCate.AddRange(vSelectedCategories);
                        vSelectedCategories.Add(targetNode);

                        for (int i = 0; i < tempSelectCate.Count; i++)
                        {
                            tempSelectCate[i].IsChecked = false;
                        }
                        tempSelectCate = null;
                    }
                    else if (_isSecretaryCategory && targetNode.IsFormSecretary == true)
                    {
                        List<CTreeNode> tempSelectCate = new List<CTreeNode>();
                        tempSelectCate.AddRange(vSelectedCategories);
                        vSelectedCategories.Add(targetNode);

                        for (int i = 0; i < tempSelectCate.Count; i++)
                        {
                            tempSelectCate[i].IsChecked = false;
                        }
                        tempSelectCate = null;
                    }
                    else
                    {
                        vSelectedCategories.Add(targetNode);

                        // Choosing any ordinary category removes Other from the selection.
                        CTreeNode others = vSelectedCategories.FirstOrDefault(x => x.ID == defaultOtherCategoryID);
                        if (others != null)
                        {
                            others.IsChecked = false;
                            vSelectedCategories.RemoveAll(X => X.ID == others.ID);
                        }

                        // In secretary mode, an ordinary choice also unchecks and removes the
                        // secretary-marked nodes.
                        if (_isSecretaryCategory)
                        {
                            List<CTreeNode> tempSelectCate = new List<CTreeNode>();
                            tempSelectCate.AddRange(vSelectedCategories);

                            for (int i = 0; i < tempSelectCate.Count; i++)
                            {
                                if (tempSelectCate[i].IsFormSecretary)
                                    tempSelectCate[i].IsChecked = false;
                            }
                            vSelectedCategories.RemoveAll(x => x.IsFormSecretary == true);
                            tempSelectCate = null;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Removes every entry with this ID. When the selection becomes empty, it only looks up
        /// Other and logs if Other is missing; m_backgroundWorker_DoWork still falls back to Other
        /// if nothing is chosen.
        /// </summary>
        private void CheckBox_Unchecked(object sender, RoutedEventArgs e)
        {
            if (VisualUpwardSearch(e.OriginalSource as DependencyObject) as TreeViewItem != null)
            {
                CTreeNode targetNode = (VisualUpwardSearch(e.OriginalSource as DependencyObject) as TreeViewItem).DataContext as CTreeNode;
                if (targetNode != null)
                {
                    vSelectedCategories.RemoveAll(X => X.ID == targetNode.ID);

                    if (vSelectedCategories.Count == 0)
                    {
                        CTreeNode checkNode;
                        if (myTree.CheckNode(defaultOtherCategoryID, out checkNode) == false)
                            WriteLog(LOG_LEVEL.ERROR, "CheckBox_Unchecked() cannot check default other category!");
                    }
                }
            }
        }

        /// <summary>
        /// Walks visual parents until it reaches a TreeViewItem; returns null if the top of the
        /// tree is reached first.
        /// </summary>
        private static System.Windows.Controls.TreeViewItem VisualUpwardSearch(DependencyObject source)
        {
            while (source != null && !(source is System.Windows.Controls.TreeViewItem))
                source = VisualTreeHelper.GetParent(source);

            return source as System.Windows.Controls.TreeViewItem;
        }

        /// <summary>
        /// Tags every log entry with this window's name.
        /// </summary>
        private void WriteLog(LOG_LEVEL logLevel, string message)
        {
            WSSystem.GetSystem().WriteLog("CategoryMultiSelectWindow", logLevel, message);
        }

        /// <summary>
        /// If the OK worker is still busy, requests cancellation; m_backgroundWorker_DoWork checks
        /// for it before each card and stops.
        /// </summary>
        private void Window_Closed(object sender, EventArgs e)
        {
            _isCloseThread = true;

            if (m_backgroundWorker != null)
            {
                if (m_backgroundWorker.IsBusy == true)
                {
                    m_backgroundWorker.CancelAsync();
                    m_backgroundWorker.IsRealCancel = true;
                }
            }
        }
    }
}
