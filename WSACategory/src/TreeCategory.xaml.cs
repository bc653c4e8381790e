/*
 * Builds and drives the category tree panel: it fills a shared account's folder branch from web
 * service data, shows a right-click menu of folder actions, and carries out delete, rename, move
 * and add from that menu or from direct calls. Expanding an account node lists the accounts shared
 * with the user, fetches that account's categories and per-folder counts, and rebuilds the node's
 * children with those counts. A right-click builds a ContextMenu, keeps it in TempcategoryMenu and
 * sets m_isRightClickBusy. A short DispatcherTimer then opens the menu and clears both. The edit
 * handlers call the web service first and change the local database and the tree only when it
 * succeeds. They then call NeedReloadCategory to decide whether ReloadMultiCategory rebuilds the
 * tree.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using WSBGlobal;
using WSBSystem;
using WSBKernel;
using DORVAVIA;
using WSBUtility;
using WSAUtilityUI;
using System.Windows.Markup;
using static WSBKernel.CTreeNode;
using WebApiLib;
using static WebApiLib.CATEGORYTYPE;
using static WSBSystem.PublicCategoryType;
using WSABaseUI;

namespace WSACategory
{
    public partial class TreeCategoryPanel : UserControl, IComponentConnector, IStyleConnector
    {
        #region 書籤功能
        /// <summary>
        /// Rebuilds the children of an account node from server data and then selects a category;
        /// returns false after showing an error on the first failed service call. When
        /// list_Accounts is empty, or no account's AccountID equals node.ID, the children are left
        /// as they are and only the selection step runs.
        /// </summary>
        private bool ExpandCompanyCategory(CTreeNode node)
        {
            WAResult result = new WAResult();
            // Running total for the account node: it starts from the ROOT entry's count and then
            // adds the uncategorized count.
            Int32 defaultAllCount = 0;

            //s 先取得分享給我&群組的帳號列表
            if (list_Accounts == null)
            {
                // The account list is cached in the field and fetched only while it is null, so
                // later expansions reuse it without another service call.
                list_Accounts = new List<Accounts>();
                result = WSSystem.GetSystem().GetWebService().GetPublicContactInfo().GetShareToMeAccounts(out list_Accounts);
                // On any failure the error is shown, the category mode index is reset to 0, and
                // the expansion is abandoned.
                if (!result.Success)
                {
                    WSSystem.GetSystem().GetWebService().ErrorMsg(result, false, Window.GetWindow(this), false);
                    WSSystem.GetSystem().GetEvent().NotifySetSelectCategoryModeIndex(0);
                    return false;
                }
            }
            //e 先取得分享給我&群組的帳號列表

            //s 取得多層的個會出資料夾及目錄
            if (list_Accounts.Count > 0)
            {
                // Taken only when accounts exist; otherwise the field keeps whatever value it held
                // when the final selection step reads it.
                selectedCategoryID = WSSystem.GetSystem().GetGlobalObj().CardCollection.selectCompanyCateID;
                // The node being expanded is matched to an account by its ID, so node.ID must hold
                // the AccountID.
                Accounts TheAccount = list_Accounts.Find(x => x.AccountID == node.ID);
                bool isChinese = GetUILanguage();

                //s ////getGultiLayerInfo
                if (TheAccount != null)
                {
                    // Old children are cleared before the service call, so a failed fetch leaves
                    // the node empty rather than showing stale folders.
                    node.DeleteAllChildern();

                    GetOneLayerListResult datastr;
                    // datastr.data is a flat list of every category of the account; the tree shape
                    // comes only from categoryType and parentCategoryGuid.
                    result = GetServerCategory(TheAccount.AccountID, out datastr);
                    //e ////getGultiLayerInfo

                    if (result.Success)
                    {
                        //取得目錄下得名片張數
                        if (WSSystem.GetSystem().GetWebService().IsPublicCloud) myTree.ClearLastExpandedTreeCount();
                        // The ROOT entry's guid becomes root.ID, which decides below which CUSTOM
                        // entries count as first-layer folders.
                        var ThisAccountRoot = datastr.data.Find(x => x.categoryType == CATEGORYTYPE.ROOT);
                        CTreeNode root = new CTreeNode(node, ThisAccountRoot.guid, WSSystem.GetSystem().GetUIString("WSYSTEM.mlg", 33),
                            StickState.Folder, isChinese);
                        root.IsBold = true;
                        root.MyColor = Brushes.Purple;

                        // The flat category list is kept in TotalDt for use outside this method.
                        TotalDt = datastr.data;

                        // A negative Count is treated as "not loaded yet" and filled from the
                        // account's share count; zero or positive values are kept.
                        if (node.Count < 0) node.Count = WSSystem.GetSystem().GetWebService().GetPublicContactInfo().GetAccountShareCount(node.ID);

                        GetContactNumberSharedByCategoriesResult ShareResult = new GetContactNumberSharedByCategoriesResult();
                        // Fills ShareResult with one count per category guid; if it comes back
                        // empty, no child nodes are built at all.
                        GetCateCountData(TheAccount.AccountID, datastr.data, out ShareResult);

                        if (ShareResult.data.Count > 0)
                        {
                            foreach (var SCate in datastr.data)
                            {
                                // A folder the service gave no count for shows 0.
                                SCate.Count = ShareResult.data.Find(x => x.guid == SCate.guid)?.data ?? 0;
                                // Each entry's Count is set before the switch, so every node built
                                // from it gets the service count.
                                switch (SCate.categoryType)
                                {
                                    case CATEGORYTYPE.ROOT:
                                        // The ROOT entry gets no child node of its own; its count
                                        // seeds both root.Count and the running total.
                                        defaultAllCount = root.Count = SCate.Count;
                                        break;
                                    // DEFAULT_ALL entries are skipped and add no node.
                                    case CATEGORYTYPE.DEFAULT_ALL:
                                        break;
                                    case CATEGORYTYPE.DEFAULT_OTHER:
                                        // The DEFAULT_OTHER folder is attached directly under the
                                        // account node, beside the first-layer folders.
                                        CTreeNode other = new CTreeNode(node, SCate.guid, WSSystem.GetSystem().GetUIString("WSYSTEM.mlg", 35),
                                            StickState.Normal, isChinese);
                                        other.Count = SCate.Count;
                                        other.ParentID = SCate.parentCategoryGuid;
                                        other.OwnerAccountID = TheAccount.AccountID;
                                        node.AddMember(other, true);
                                        break;
                                    case CATEGORYTYPE.CUSTOM:
                                        // Only folders whose parent is the ROOT guid are handled
                                        // here; deeper CUSTOM entries are left to LoadChildren
                                        // under their first-layer folder.
                                        if (SCate.parentCategoryGuid == root.ID)
                                        {
                                            //第一層的目錄擁有者是自己
                                            CTreeNode FirstLayerFolder = null;
                                            // A non-empty secretaryAccountGuid marks the folder
                                            // with StickState.FolderFromSecretary instead of the
                                            // plain Folder state.
                                            if (string.IsNullOrEmpty(SCate.secretaryAccountGuid)) FirstLayerFolder = new CTreeNode(node, SCate.guid, SCate.name, StickState.Folder, isChinese);
                                            else FirstLayerFolder = new CTreeNode(node, SCate.guid, SCate.name, StickState.FolderFromSecretary, isChinese);
                                            FirstLayerFolder.Count = SCate.Count;
                                            FirstLayerFolder.OwnerAccountID = TheAccount.AccountID;
                                            // ParentID keeps the ROOT guid from the server even
                                            // though the node is attached under the account node
                                            // in the tree.
                                            FirstLayerFolder.ParentID = SCate.parentCategoryGuid;
                                            node.AddMember(FirstLayerFolder, true);
                                            // LoadChildren is handed the new folder, its category
                                            // entry, the full count result and the account so it
                                            // can fill the levels below.
                                            LoadChildren(FirstLayerFolder, SCate, ShareResult, TheAccount.AccountID, true);
                                        }

                                        break;
                                    default:
                                        break;
                                }
                            }
                            //無目錄 名片
                            WebApiLib.GlobalData GetNoFolderCardCount = new WebApiLib.GlobalData();
                            // The uncategorized count is a separate call; its failure aborts the
                            // whole expansion even though folders were already added.
                            result = WSSystem.GetSystem().GetWebService().GetMultiLayerCateInfo().GetContactNumberSharedByAccountUncategory(TheAccount.AccountID, ref GetNoFolderCardCount);
                            if (result.Success)
                            {
                                // The uncategorized node's ID is UNCATEGORY_CARD followed by the
                                // account ID, which keeps it distinct for each shared account.
                                CTreeNode NoCateCard = new CTreeNode(node, UNCATEGORY_CARD + TheAccount.AccountID, WSSystem.GetSystem().GetUIString("WSACATEGORY.mlg", 63),
                                    StickState.Noclassified, isChinese);
                                NoCateCard.Count = Convert.ToInt32(GetNoFolderCardCount.data);
                                NoCateCard.OwnerAccountID = TheAccount.AccountID;
                                NoCateCard.ParentID = node.ID;
                                node.AddMember(NoCateCard, true);
                                // Example: ROOT count 10 and 3 uncategorized cards give
                                // defaultAllCount 13.
                                defaultAllCount = defaultAllCount + Convert.ToInt32(GetNoFolderCardCount.data);
                            }
                            else
                            {
                                WSSystem.GetSystem().GetWebService().ErrorMsg(result, false, Window.GetWindow(this), false);
                                WSSystem.GetSystem().GetEvent().NotifySetSelectCategoryModeIndex(0);
                                return false;
                            }

                            // The account node takes the total only when ROOT had no positive
                            // count; e.g. ROOT 0 and 3 uncategorized set node.Count to 3, while
                            // ROOT 10 leaves node.Count unchanged.
                            if (root.Count <= 0) node.Count = defaultAllCount;

                        }
                    }
                    else
                    {
                        WSSystem.GetSystem().GetWebService().ErrorMsg(result, false, Window.GetWindow(this), false);
                        WSSystem.GetSystem().GetEvent().NotifySetSelectCategoryModeIndex(0);
                        return false;
                    }
                }
            }
            //取得多層的個會出資料夾及目錄


            if (string.IsNullOrEmpty(selectedCategoryID)) myTree.RootNodes[0].IsSelected = true;
            else SelectCateory(selectedCategoryID);

            return true;
        }

        /// <summary>
        /// Delete, or the keypad Decimal key, deletes the selected category through DeleteNode; any
        /// other key is passed on unhandled.
        /// </summary>
        private void tvCategory_KeyDown(object sender, KeyEventArgs e)
        {
            // Protected nodes return early below, before e.Handled is set, so for them the key
            // event stays unhandled.
            if (e.Key == Key.Delete || e.Key == Key.Decimal)
            {
                if (tvCategory != null)
                {
                    CTreeNode node = tvCategory.SelectedItem as CTreeNode;
                    if (node != null)
                    {
                        if (WSSystem.GetSystem().GetGlobalObj().SelectCategoryType == SwitchCategoryType.CATEGORYTYPE_NORAML)
                        {
                            // In normal mode the built-in All and Other categories cannot be
                            // deleted.
                            if (node.ID == DORVAVIA.WCTDefaultCategory.defaultCate.All.ID) return;
                            if (node.ID == DORVAVIA.WCTDefaultCategory.defaultCate.Other.ID) return;

                        }
                        else if (WSSystem.GetSystem().GetGlobalObj().SelectCategoryType == SwitchCategoryType.CATEGORYTYPE_COMPANY)
                        {
                            // In company mode the secretary defaults, and any folder marked
                            // IsFormSecretary, are protected as well.
                            if (node.ID == DORVAVIA.SecretaryDefaultCate.defaultCate.All.ID) return;
                            if (node.ID == DORVAVIA.SecretaryDefaultCate.defaultCate.Other.ID) return;
                            if (node.IsFormSecretary) return;
                        }
                        else
                        {
                            // Any other category mode, including share mode, never deletes from
                            // the keyboard.
                            return;
                        }

                        DeleteNode(node);
                    }
                }
                // Reached also when nothing is selected, so the key is consumed even though no
                // delete happened.
                e.Handled = true;
            }
            else
            {
                e.Handled = false;
            }
        }

        /// <summary>
        /// Attached to each TreeViewItem: focuses the clicked item and builds a menu suited to the
        /// current category mode; the menu is opened later by the timer.
        /// </summary>
        private void tvCategory_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Share mode has no category menu at all; the existing one is removed and the click is
            // not marked handled.
            if (WSSystem.GetSystem().GetGlobalObj().SelectCategoryType == SwitchCategoryType.CATEGORYTYPE_SHARE)
            {
                tvCategory.ContextMenu = null;
                return;
            }

            // sender is the TreeViewItem itself, and its DataContext is the CTreeNode the menu
            // acts on.
            TreeViewItem Item = sender as TreeViewItem;
            if (Item != null)
            {
                Item.Focus();
                e.Handled = true;

                CTreeNode node = Item.DataContext as CTreeNode;
                if (node == null) return;

                if (m_isRightClickBusy) return;   //防止因為連續重複點右鍵行為導致 contextmenu 無限增生
                // The flag stays set until DoWork runs, so clicks made before the timer fires are
                // ignored.
                m_isRightClickBusy = true;

                ContextMenu categoryMenu = new ContextMenu();
                // The menu is placed against the whole tree control, not the clicked item.
                categoryMenu.PlacementTarget = tvCategory;

                // Normal mode gets the full menu; every other mode that reaches here (company, for
                // example) gets the reduced secretary menu.
                if (WSSystem.GetSystem().GetGlobalObj().SelectCategoryType == SwitchCategoryType.CATEGORYTYPE_NORAML) MakeRightClickMenu(node, categoryMenu, false);
                else MakeRightClickMenu_Secretary(node, categoryMenu);
            }
        }

        /// <summary>
        /// Fires once per right-click; DoWork stops the timer, so it never repeats.
        /// </summary>
        private void timer_Tick(object sender, EventArgs e)
        {
            DoWork();
        }

        /// <summary>
        /// Opens the pending menu, then discards the timer and the menu reference and clears the
        /// busy flag so the next right-click can build a new menu.
        /// </summary>
        private void DoWork()
        {
            if (TempcategoryMenu != null)
            {
                TempcategoryMenu.IsOpen = true;
            }
            // The timer must be stopped before the field is nulled, or the orphaned timer would
            // keep ticking and call DoWork again.
            m_ShowMenutimer.Stop();
            m_ShowMenutimer = null;
            TempcategoryMenu = null;
            m_isRightClickBusy = false;
        }

        /// <summary>
        /// Secretary-mode menu holding only add, delete, rename and move, enabled by node type; it
        /// is shown by the same delayed timer as the normal menu.
        /// </summary>
        void MakeRightClickMenu_Secretary(CTreeNode targetNode, ContextMenu categoryMenu)
        {
            TempcategoryMenu = categoryMenu;

            string strID = targetNode.ID;
            string strName = targetNode.Name;

            bool canEdit = true;
            // Delete, rename and move are off for the All and Other defaults and for secretary
            // folders; e.g. a secretary folder gets none of them.
            if (targetNode.ID == SecretaryDefaultCate.defaultCate.All.ID || targetNode.ID == SecretaryDefaultCate.defaultCate.Other.ID || targetNode.IsFormSecretary) canEdit = false;

            bool AddCategory = true;
            // Adding is still allowed under All, but not under Other or a secretary folder.
            if (targetNode.ID == SecretaryDefaultCate.defaultCate.Other.ID || targetNode.IsFormSecretary) AddCategory = false;



            // Items are appended in this order, so this sets their order in the menu.
            AddAddCateButton(TempcategoryMenu, AddCategory);
            AddDeleteButton(TempcategoryMenu, canEdit);
            AddRenameButton(TempcategoryMenu, canEdit);
            AddMoveButton(TempcategoryMenu, canEdit);

            //e 右鍵
            m_ShowMenutimer = new DispatcherTimer();
            m_ShowMenutimer.Stop();
            // The menu opens 100 ms after the click, against 60 ms in the normal menu.
            m_ShowMenutimer.Interval = new TimeSpan(0, 0, 0, 0, 100);
            m_ShowMenutimer.Tick += new EventHandler(timer_Tick);
            m_ShowMenutimer.Start();
        }

        /// <summary>
        /// Normal-mode menu: export, email and share, a separator, then either pin-list items or
        /// folder editing items chosen by the node's ID.
        /// </summary>
        void MakeRightClickMenu(CTreeNode targetNode, ContextMenu categoryMenu, Boolean isPinnedListBox)
        {
            CTreeNode node = null;
            TempcategoryMenu = new ContextMenu();
            node = targetNode;
            TempcategoryMenu = categoryMenu;
            string strSelectID = node.ID;
            string strSelectName = node.Name;
            // This local is never set to true, so each !isAndroidFavorite argument below passes
            // true.
            bool isAndroidFavorite = false;

            //s 產生右鍵
            AddExportButton(node.Count, TempcategoryMenu);
            // Export, email and share are disabled when the node has no cards; email and share
            // also wait for m_bGetCardFinish.
            AddEmailButton(node.Count, TempcategoryMenu, node.ID);
            AddShareButton(node.Count, TempcategoryMenu);

            TempcategoryMenu.Items.Add(new Separator());

            // With isPinnedListBox the folder editing items are replaced by new pin, pin and pin
            // manage; the only call shown passes false.
            if (isPinnedListBox)
            {
                AddNewPinButton(TempcategoryMenu, !isAndroidFavorite);
                AddPinButton(TempcategoryMenu, node.IsPinned, !isAndroidFavorite);
                AddPinManageButton(TempcategoryMenu, !isAndroidFavorite);
            }
            else
            {
                // The All category may take new subfolders but cannot be deleted, renamed or
                // moved.
                if (strSelectID == DORVAVIA.WCTDefaultCategory.defaultCate.All.ID)
                {
                    AddAddCateButton(TempcategoryMenu, !isAndroidFavorite);
                    AddDeleteButton(TempcategoryMenu, false);
                    AddRenameButton(TempcategoryMenu, false);
                    AddMoveButton(TempcategoryMenu, false);

                    TempcategoryMenu.Items.Add(new Separator());

                    AddPinButton(TempcategoryMenu, node.IsPinned, !isAndroidFavorite);
                }
                else if (strSelectID == DORVAVIA.WCTDefaultCategory.defaultCate.Other.ID)
                {
                    // The Other category allows none of the four edits, but can still be pinned.
                    AddAddCateButton(TempcategoryMenu, false);
                    AddDeleteButton(TempcategoryMenu, false);
                    AddRenameButton(TempcategoryMenu, false);
                    AddMoveButton(TempcategoryMenu, false);

                    TempcategoryMenu.Items.Add(new Separator());

                    AddPinButton(TempcategoryMenu, node.IsPinned, !isAndroidFavorite);
                }
                else if (strSelectID == DORVAVIA.WCTDefaultCategory.defaultCate.Favourite.ID || DORVAVIA.WCSpecCategory.IsUnCheck(strSelectID))
                {
                    // Favourite and unchecked categories get no edits and no pin item; the menu
                    // ends after the separator following share.
                    AddAddCateButton(TempcategoryMenu, false);
                    AddDeleteButton(TempcategoryMenu, false);
                    AddRenameButton(TempcategoryMenu, false);
                    AddMoveButton(TempcategoryMenu, false);
                }
                else
                {
                    //其他類別
                    AddAddCateButton(TempcategoryMenu, !isAndroidFavorite && !targetNode.IsFormSecretary);

                    Boolean canEdit;
                    // A folder with exactly this display name cannot be deleted, renamed or moved;
                    // the match is case-sensitive.
                    if (strSelectName == "Starred in Android") canEdit = false; else canEdit = true; //不能刪除 Android 類別
                    canEdit = canEdit && !isAndroidFavorite;
                    AddDeleteButton(TempcategoryMenu, canEdit);
                    // Secretary folders keep delete but lose rename and move; add was already
                    // disabled for them above.
                    canEdit = canEdit && !targetNode.IsFormSecretary;
                    AddRenameButton(TempcategoryMenu, canEdit);
                    AddMoveButton(TempcategoryMenu, canEdit);

                    TempcategoryMenu.Items.Add(new Separator());

                    AddPinButton(TempcategoryMenu, node.IsPinned, !isAndroidFavorite);
                }
            }

            //e 右鍵
            m_ShowMenutimer = new DispatcherTimer();
            m_ShowMenutimer.Stop();
            // The menu is not opened here; timer_Tick opens it 60 ms later through DoWork.
            m_ShowMenutimer.Interval = new TimeSpan(0, 0, 0, 0, 60);
            m_ShowMenutimer.Tick += new EventHandler(timer_Tick);
            m_ShowMenutimer.Start();
        }

        /// <summary>
        /// Export is enabled only when the category holds at least one card; the click exports
        /// whichever category is current.
        /// </summary>
        private void AddExportButton(int targetCardCount, ContextMenu GoogleListMenu)
        {
            MenuItem exportItem = new MenuItem();
            string strHeader = WSSystem.GetSystem().GetUIString("WSACATEGORY.mlg", 15);
            exportItem.Header = strHeader;
            exportItem.Click += new RoutedEventHandler(ExportItem_Click);
            if (targetCardCount > 0) exportItem.IsEnabled = true; else exportItem.IsEnabled = false;
            GoogleListMenu.Items.Add(exportItem);
        }

        /// <summary>
        /// The selected ID is stored in Tag, though SendMailItem_Click does not read it.
        /// </summary>
        private void AddEmailButton(int targetCardCount, ContextMenu GoogleListMenu, string strSelectedID)
        {
            MenuItem emailItem = new MenuItem();
            emailItem.Header = WSSystem.GetSystem().GetUIString("WSAUTILITYUI.mlg", 22);
            emailItem.Tag = strSelectedID;
            // Example: a folder with 5 cards gets email enabled only once m_bGetCardFinish is
            // true; with 0 cards it is always disabled.
            if (targetCardCount > 0) emailItem.IsEnabled = m_bGetCardFinish; else emailItem.IsEnabled = false;
            emailItem.Click += new RoutedEventHandler(SendMailItem_Click);
            GoogleListMenu.Items.Add(emailItem);
        }

        /// <summary>
        /// Same enabling rule as email: cards present and the card load finished.
        /// </summary>
        private void AddShareButton(int targetCardCount, ContextMenu GoogleListMenu)
        {
            MenuItem shareItem = new MenuItem();
            shareItem.Header = WSSystem.GetSystem().GetUIString("WSAUTILITYUI.mlg", 201);
            if (targetCardCount > 0) shareItem.IsEnabled = m_bGetCardFinish; else shareItem.IsEnabled = false;
            shareItem.Click += new RoutedEventHandler(ShareItem_Click);
            GoogleListMenu.Items.Add(shareItem);
        }

        /// <summary>
        /// The add, delete, rename and move builders only differ in header text and Click handler;
        /// the caller decides whether each is enabled.
        /// </summary>
        private void AddAddCateButton(ContextMenu GoogleListMenu, bool isEnabled)
        {
            MenuItem addItem = new MenuItem();
            string strHeader = WSSystem.GetSystem().GetUIString("WSACATEGORY.mlg", 22);
            addItem.Header = strHeader;
            addItem.IsEnabled = isEnabled;
            addItem.Click += new RoutedEventHandler(AddItem_Click);
            GoogleListMenu.Items.Add(addItem);
        }

        private void AddDeleteButton(ContextMenu GoogleListMenu, bool isEnabled)
        {
            MenuItem deleteItem = new MenuItem();
            string strHeader = WSSystem.GetSystem().GetUIString("WSACATEGORY.mlg", 23);
            deleteItem.Header = strHeader;
            deleteItem.IsEnabled = isEnabled;
            deleteItem.Click += new RoutedEventHandler(DeleteItem_Click);
            GoogleListMenu.Items.Add(deleteItem);
        }

        private void AddRenameButton(ContextMenu GoogleListMenu, bool isEnabled)
        {
            MenuItem renameItem = new MenuItem();
            string strHeader = WSSystem.GetSystem().GetUIString("WSACATEGORY.mlg", 4);
            renameItem.Header = strHeader;
            renameItem.IsEnabled = isEnabled;
            renameItem.Click += new RoutedEventHandler(RenameItem_Click);
            GoogleListMenu.Items.Add(renameItem);
        }

        private void AddMoveButton(ContextMenu GoogleListMenu, bool isEnabled)
        {
            MenuItem moveItem = new MenuItem();
            moveItem.Header = WSSystem.GetSystem().GetUIString("WSACATEGORY.mlg", 45);
            moveItem.IsEnabled = isEnabled;
            moveItem.Click += new RoutedEventHandler(MoveItem_Click);
            GoogleListMenu.Items.Add(moveItem);
        }

        private void AddAdvanceSearchButton(ContextMenu GoogleListMenu)
        {
        }

        /// <summary>
        /// One item toggles pinning; its header text depends on whether the node is already pinned,
        /// while PinItem_Click handles both cases.
        /// </summary>
        private void AddPinButton(ContextMenu GoogleListMenu, bool isPinned, bool isEnabled)
        {
            MenuItem pinItem = new MenuItem();
            if (isPinned) pinItem.Header = WSSystem.GetSystem().GetUIString("WSACATEGORY.mlg", 43);
            else pinItem.Header = WSSystem.GetSystem().GetUIString("WSACATEGORY.mlg", 41);
            pinItem.Click += new RoutedEventHandler(PinItem_Click);
            pinItem.IsEnabled = isEnabled;
            GoogleListMenu.Items.Add(pinItem);
        }

        private void AddNewPinButton(ContextMenu GoogleListMenu, bool isEnabled)
        {
            MenuItem newPinItem = new MenuItem();
            newPinItem.Header = WSSystem.GetSystem().GetUIString("WSACATEGORY.mlg", 51);
            newPinItem.Click += new RoutedEventHandler(AddNewPinItem_Click);
            newPinItem.IsEnabled = isEnabled;
            GoogleListMenu.Items.Add(newPinItem);
        }

        private void AddPinManageButton(ContextMenu GoogleListMenu, bool isEnabled)
        {
            MenuItem pinManageItem = new MenuItem();
            pinManageItem.Header = WSSystem.GetSystem().GetUIString("WSACATEGORY.mlg", 44);
            pinManageItem.Click += new RoutedEventHandler(PinManage_Click);
            pinManageItem.IsEnabled = isEnabled;
            GoogleListMenu.Items.Add(pinManageItem);
        }

        /// <summary>
        /// The command acts on UI_DataRange.CATEGORY, the current category, not on the menu's node
        /// directly.
        /// </summary>
        private void ExportItem_Click(object sender, RoutedEventArgs e)
        {
            //下面這行會判斷目前是哪個book在export
            WSSystem.GetSystem().GetCommand().RunExportCard(UI_DataRange.CATEGORY);
        }

        private void SendMailItem_Click(object sender, RoutedEventArgs e)
        {
            WSSystem.GetSystem().GetCommand().RunSendmail(SendMailType.Normal_SendMail, UI_DataRange.CATEGORY);
        }

        /// <summary>
        /// When GetSharePermission returns true, only a message is shown and the share dialog is
        /// not opened.
        /// </summary>
        private void ShareItem_Click(object sender, RoutedEventArgs e)
        {
            if (WSSystem.GetSystem().GetSharePermission())
            {
                ShowMessageBox(WSSystem.GetSystem().GetUIString("WSACATEGORY.MLG", 37), MessageBoxButton.OK);
            }
            else
            {
                var shareDlg = new WSAUtilityUI.ShareDlg(false, true, false);
                shareDlg.Owner = Application.Current.MainWindow;
                shareDlg.ShowDialog();
            }
        }

        /// <summary>
        /// Deletes a category after confirmation; only empty categories reach the service, and the
        /// tree is changed only after the service (and, outside company mode, the local database)
        /// succeeds.
        /// </summary>
        private void DeleteNode(CTreeNode targetNode)
        {
            try
            {
                if (targetNode != null)
                {
                    string sa = WSSystem.GetSystem().GetUIString("WSACATEGORY.MLG", 29);

                    MessageBoxResult ms = ShowMessageBox(sa, MessageBoxButton.OKCancel);
                    // Any answer other than OK, including closing the box, cancels the delete.
                    if (ms != MessageBoxResult.OK) return;

                    // A category still holding cards is refused locally, before the offline check
                    // and any service call.
                    if (targetNode.Count > 0)
                    {
                        ShowMessageBox(WSSystem.GetSystem().GetUIString("WSACATEGORY.MLG", 49), MessageBoxButton.OK);
                        return;
                    }

                    // Offline mode stops here, after the confirmation, without a service call.
                    if (WSSystem.GetSystem().IsOfflineMode)
                    {
                        WSSystem.GetSystem().ShowOfflineMessageAndStatus(null);
                        return;
                    }
                    WebApiLib.GlobalData nMergeCount = new WebApiLib.GlobalData();
                    WAResult tmpResult = WSSystem.GetSystem().GetWebService().GetMultiLayerCateInfo().DeleteCategory(targetNode.ID, ref nMergeCount);
                    // NOTFOUND counts as success, so a category already gone on the server is
                    // still removed locally.
                    if (tmpResult.Success || tmpResult.RetCode == (int)WebApiRetCode.NOTFOUND)
                    {
                        //2019/04/18 秘書模式
                        if (WSSystem.GetSystem().GetGlobalObj().SelectCategoryType == SwitchCategoryType.CATEGORYTYPE_COMPANY)
                        {
                            // Company mode removes only the tree node; there is no local database
                            // row to delete.
                            if (!myTree.DeleteNode(targetNode)) WriteLog(LOG_LEVEL.ERROR, "Delete tree node fail: " + targetNode.Name);
                        }
                        else
                        {
                            // The local database row is deleted before the tree node; if that
                            // fails, the node stays and the failure is only logged.
                            WSResult tmpResult2 = WSSystem.GetSystem().GetDB().DeleteCategory(WSSystem.GetSystem().GetCurrProject().DBID, targetNode.ID, true);
                            if (tmpResult2.Success)
                            {
                                if (!myTree.DeleteNode(targetNode)) WriteLog(LOG_LEVEL.ERROR, "Delete tree node fail: " + targetNode.Name);
                            }
                            else WriteLog(LOG_LEVEL.FATAL, "DeleteNode() DeleteCategory fail, retcode=" + tmpResult2.RetCode);
                        }
                    }
                    else
                    {
                        // sa is reused for the error text; it stays null for the default case, so
                        // no second box follows the general web error.
                        sa = null;
                        switch (tmpResult.RetCode)
                        {
                            case (Int32)WebApiRetCode.MultiLayerCategoryHaveChildCart:
                                // The same server code gives different messages: one when the node
                                // has child folders, another when it has none.
                                if (targetNode.Members.Count > 0)
                                {
                                    sa = WSSystem.GetSystem().GetUIString("WSACATEGORY.MLG", 49);
                                }
                                else
                                {
                                    sa = WSSystem.GetSystem().GetUIString("WSACATEGORY.MLG", 65);
                                }
                                break;
                            default:
                                GetGeneralWebErrorMessage(tmpResult);
                                WriteLog(LOG_LEVEL.ERROR, "Delete tree node fail: " + targetNode.Name + " return=" + tmpResult.RetCode);
                                break;
                        }
                        if (sa != null) ShowMessageBox(sa, MessageBoxButton.OK);
                    }


                    //取得多層的個會出資料夾及目錄
                    if (NeedReloadCategory(tmpResult))
                        ReloadMultiCategory(false, false, true);
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged only; the user sees no message.
                WriteLog(LOG_LEVEL.FATAL, "Delete tree node fail Exception: " + ex.Message);
            }
        }

        /// <summary>
        /// A null sender and null e mean a direct call, which acts on the selected node; otherwise
        /// the node comes from the clicked menu item.
        /// </summary>
        private void DeleteItem_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                CTreeNode targetNode;
                if (sender == null && e == null)
                {
                    targetNode = FindSelectedNode();
                }
                else
                {
                    targetNode = FindMenuTargetTreeNode(sender);
                }
                DeleteNode(targetNode);

            }
            catch (Exception tx)
            {
                WriteLog(LOG_LEVEL.FATAL, "Delete tree node fail Exception: " + tx.Message);
            }
        }

        /// <summary>
        /// Renames a category through a dialog; an empty result name means cancel, and the tree
        /// name changes only after the service (and, outside company mode, the database) accepts
        /// it.
        /// </summary>
        private void RenameItem_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                CTreeNode targetNode;
                WAResult tmpResult = new WAResult();

                // Direct calls with both arguments null rename the selected node instead of the
                // menu target.
                if (sender == null && e == null)
                {
                    targetNode = FindSelectedNode();
                }
                else
                {
                    targetNode = FindMenuTargetTreeNode(sender);
                }

                if (targetNode != null)
                {
                    // Passed to ReloadMultiCategory; only the company-mode NOTFOUND case sets it
                    // to false.
                    Boolean isFirstLevel = true;
                    EditCategoryDlg dlg = new EditCategoryDlg(targetNode.Name);
                    dlg.Owner = Window.GetWindow(this);
                    dlg.ShowDialog();
                    //判斷由IDC_EDITCATEGORY關閉，且不為取消
                    if (!String.IsNullOrEmpty(dlg.strCategoryName))
                    {
                        // Offline mode is checked only after the dialog, so the user types a name
                        // before being told they are offline.
                        if (WSSystem.GetSystem().IsOfflineMode)
                        {
                            WSSystem.GetSystem().ShowOfflineMessageAndStatus(null);
                            return;
                        }
                        WebApiLib.GlobalData nRetData = new WebApiLib.GlobalData();
                        // tmpResult stays the default WAResult if the dialog is cancelled, and
                        // that value still goes to NeedReloadCategory below.
                        tmpResult = WSSystem.GetSystem().GetWebService().GetMultiLayerCateInfo().UpdateCategoryName(targetNode.ID, dlg.strCategoryName, ref nRetData);
                        if (tmpResult.Success)
                        {
                            //2019/04/19 秘書模式
                            if (WSSystem.GetSystem().GetGlobalObj().SelectCategoryType == SwitchCategoryType.CATEGORYTYPE_COMPANY)
                            {
                                // Company mode updates only the tree node's name.
                                targetNode.Name = dlg.strCategoryName;
                            }
                            else
                            {
                                // The local rename uses the current project's DBID and the default
                                // label; the tree keeps the old name if it fails.
                                WSResult tmpResult2 = WSSystem.GetSystem().GetDB().SetCategoryName(WSSystem.GetSystem().GetCurrProject().DBID, (Int32)WSSystem.GetSystem().GetDefaultLabel(), targetNode.ID, dlg.strCategoryName);


                                if (tmpResult2.Success)
                                {
                                    targetNode.Name = dlg.strCategoryName;
                                }
                                else
                                {
                                    WriteLog(LOG_LEVEL.FATAL, "SetCategoryName() failed, return=" + tmpResult2.RetCode);
                                }
                            }
                        }
                        else
                        {
                            String sa = null;
                            switch (tmpResult.RetCode)
                            {
                                case (Int32)WebApiRetCode.MultiLayerCategoryDuplicate:
                                    // The message is formatted with the requested name, e.g. a
                                    // duplicate name is inserted into the text.
                                    sa = String.Format(WSSystem.GetSystem().GetUIString("WSACATEGORY.MLG", 59), dlg.strCategoryName);
                                    break;
                                case (Int32)WebApiRetCode.NOTFOUND:
                                    //可能是秘書版，秘書沒有權限變更名稱
                                    if (WSSystem.GetSystem().GetGlobalObj().SelectCategoryType == SwitchCategoryType.CATEGORYTYPE_COMPANY)
                                    {
                                        // In company mode NOTFOUND is treated as lacking rename
                                        // rights; the message depends on whether the folder has
                                        // cards, and the current card is reloaded.
                                        isFirstLevel = false;
                                        if (targetNode.Count > 0)
                                        {
                                            String strUserName = WSSystem.GetSystem().GetGlobalObj().LoginInfo.data.accountInfo.name;
                                            sa = String.Format(WSSystem.GetSystem().GetUIString("WSACATEGORY.mlg", 71), strUserName);
                                        }
                                        else
                                        {
                                            sa = WSSystem.GetSystem().GetUIString("WSACATEGORY.mlg", 77);
                                        }
                                        // Only the first selected card is re-sent to the card view
                                        // and list view; with no selection nothing is reloaded.
                                        List<WSBKernel.WSCard> WSCardList = WSSystem.GetSystem().GetGlobalObj().CardCollection.GetSelectCards(false);
                                        if (WSCardList.Count > 0)
                                        {
                                            //重取 Card Info
                                            WSSystem.GetSystem().GetEvent().NotifyCardSelectedChange(this, WSCardList.First());
                                            WSSystem.GetSystem().GetEvent().NotifyListViewReloadData(WSCardList.First().CardID);
                                        }
                                    }
                                    else sa = WSSystem.GetSystem().GetUIString("WSACATEGORY.mlg", 77);
                                    break;
                                default:
                                    GetGeneralWebErrorMessage(tmpResult);
                                    break;
                            }
                            if (sa != null) ShowMessageBox(sa, MessageBoxButton.OK);
                        }
                    }
                    // Runs whether or not the rename succeeded, so the reload depends only on the
                    // service result.
                    if (NeedReloadCategory(tmpResult))
                        ReloadMultiCategory(false, false, isFirstLevel);
                }
            }
            catch (Exception ex)
            {
                WriteLog(LOG_LEVEL.FATAL, "RenameItem_Click()...變更類別名稱失敗: " + ex);
            }
        }

        /// <summary>
        /// Opens a modal picker for the destination and then moves the node there with
        /// DropToTarget.
        /// </summary>
        private void MoveItem_Click(object sender, RoutedEventArgs e)
        {
            CTreeNode targetNode = FindMenuTargetTreeNode(sender);
            if (targetNode != null)
            {
                // The loading icon is suppressed while the modal picker is open and restored after
                // it closes.
                m_allowShowLoadingIcon = false;
                // The picker receives the tree and ReloadMultiCategory so it can rebuild
                // categories itself.
                csw = new CategorySelectWindow(targetNode, myTree, ReloadMultiCategory);
                csw.Owner = Window.GetWindow(this);
                csw.ShowDialog();
                m_allowShowLoadingIcon = true;

                if (csw.resultNode != null)
                {
                    // The destination is expanded only when DropToTarget reports success.
                    if (DropToTarget(csw.resultNode, targetNode)) csw.resultNode.IsExpand = true;
                }
            }
        }

        /// <summary>
        /// Adds a subfolder under the target through a dialog; nodes at depth 3 or more are
        /// refused, and an empty name means cancel.
        /// </summary>
        private void AddItem_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                //註:此方法會被textchanged event直接呼叫，這時的sender及e參數一定是null，所以不能刪除此方法

                CTreeNode targetNode;
                if (sender == null && e == null)
                {
                    targetNode = FindSelectedNode();
                    // For direct calls, Other, Favourite and unchecked categories cannot take
                    // children, so the new folder goes under the first root node.
                    if (targetNode != null && (targetNode.ID == DORVAVIA.WCTDefaultCategory.defaultCate.Other.ID || targetNode.ID == DORVAVIA.WCTDefaultCategory.defaultCate.Favourite.ID || WCSpecCategory.IsUnCheck(targetNode.ID)))
                        targetNode = myTree.RootNodes[0];
                }
                else
                {
                    targetNode = FindMenuTargetTreeNode(sender);
                }
                if (targetNode != null)
                {
                    // GetDepth() of 3 or more is refused with a message, which caps how deep new
                    // folders can go.
                    if (targetNode.GetDepth() >= 3)
                    {
                        ShowMessageBox(WSSystem.GetSystem().GetUIString("WSACATEGORY.MLG", 47), MessageBoxButton.OK);
                        return;
                    }

                    acd = new AddCategoryDlg();
                    acd.Owner = Window.GetWindow(this);
                    acd.ShowDialog();

                    if (!String.IsNullOrEmpty(acd.strCategoryName))
                    {
                        String strMultiCateGUID = null;
                        // The new category GUID returned through out is not used here.
                        AddNewNodeAt(acd.strCategoryName, targetNode, out strMultiCateGUID, true);
                    }
                }
            }
            catch (Exception ex)
            {
                WriteLog(LOG_LEVEL.FATAL, "AddItem_Click()..." + ex.Message);
            }
        }
        #endregion
    }
}
