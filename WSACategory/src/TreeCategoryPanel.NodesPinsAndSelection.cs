/*
 * Handles category creation, pinning, card-count refresh and category selection for the panel.
 * Most actions call the web service obtained from WSSystem, then copy the outcome into myTree, the
 * local database and the shared card collection. Creating a node goes to the server first, then
 * (outside Secretary mode) to the local database, and only then inserts a CTreeNode into myTree.
 * Pin commands flip CTreeNode.IsPinned before ProcessPinUnPin sends it, and put it back if the
 * server refuses. A selection change flows from OnCategoryChanged into changListViewData, which
 * suspends the previous card query and starts a new one; helpers that touch controls run on the
 * Dispatcher when called from another thread.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using WSBKernel;
using WSBSystem;
using WSBUtility;

namespace WSACategory
{
    /// <summary>
    /// TreeCategoryPanel.xaml 的互動邏輯
    /// </summary>
    public partial class TreeCategoryPanel : UserControl
    {
        /// <summary>
        /// 官方秘書類別已建立, isMoving 就是 read only 還是 writable
        /// </summary>
        /// <param name="newCategoryName"></param>
        /// <param name="parentNode"></param>
        /// <param name="isMoving">true 就是 read only</param>
        /// <param name="optionalSelfID"></param>
        /// <returns></returns>
        private bool ReCreateSecretaryNode(string newCategoryName, CTreeNode parentNode, bool isMoving, string optionalSelfID = null)
        {
            bool rtnResult = false;
            string sNewCategoryID;
            if (parentNode == null)
                return false;
            // A move needs optionalSelfID because that ID becomes the new category's CategoryID
            // and is later passed to Categorymove together with the newly created ID.
            if (isMoving && optionalSelfID == null)
                return false;

            string OwnerAccountID = parentNode.OwnerAccountID;

            // The category hangs under parentNode and carries optionalSelfID as its CategoryID,
            // which is null for a plain re-create; ModifyTime is the local clock.
            DORVAVIA.SecretaryCategory category = new DORVAVIA.SecretaryCategory(null);
            category.CategoryName = newCategoryName;
            category.CategoryID = optionalSelfID;
            category.ParentID = parentNode.ID;
            category.ModifyTime = DateTime.Now;

            // The last argument is the inverse of isMoving, so a move creates with false and a
            // plain re-create with true; the server-assigned ID comes back in sNewCategoryID for
            // the move step below.
            rtnResult = WSSystem.GetSystem().GetWebService().GetMultiLayerCateInfo().CreateMultiCate(category, OwnerAccountID, out sNewCategoryID, !isMoving);

            if (isMoving && rtnResult)
            {
                // Only a successful create in move mode reaches Categorymove, using the parent's
                // owner; if the move fails, the category just created is deleted again so no
                // unused parent is left on the server, and both outcomes of that delete are
                // logged.
                WebApiLib.GlobalData globalData = new WebApiLib.GlobalData();
                WAResult result2 = WSSystem.GetSystem().GetWebService().GetMultiLayerCateInfo().Categorymove(optionalSelfID,
                                                                                                     sNewCategoryID,
                                                                                                    parentNode.OwnerAccountID, ref globalData
                                                                                                     );
                rtnResult = result2.Success;
                if (!rtnResult)
                {
                    WriteLog(LOG_LEVEL.Error, "ReCreateSecretaryNode() cannot move category after parent created, retcode=" + result2.RetCode);
                    // 嘗試刪除
                    result2 = WSSystem.GetSystem().GetWebService().GetMultiLayerCateInfo().DeleteCategory(sNewCategoryID, ref globalData);
                    if (result2.Success)
                        WriteLog(LOG_LEVEL.Info, "ReCreateSecretaryNode() has successfullly deleted unused parent node."); 
                    else
                        WriteLog(LOG_LEVEL.Error, "ReCreateSecretaryNode() delete unused parent node failed, retcode=" + result2.RetCode);
                }
            }
            else
            {
                WriteLog(LOG_LEVEL.Error, "ReCreateSecretaryNode() create failed.");
            }

            // The whole category tree is reloaded whatever happened, so myTree reflects the server
            // instead of being patched here; the returned value is the move result when moving,
            // otherwise the create result.
            ReloadMultiCategory(false, false, true);
            return rtnResult;
        }

        /// <summary>
        /// Creates categoryName under targetNode on the server and, on success, inserts a selected
        /// CTreeNode beneath it and expands targetNode; newNodeId stays null unless a node was
        /// inserted. Offline mode returns false before any request. With showErrorMessage true,
        /// server error codes are turned into localized message boxes, and a reload follows
        /// whenever NeedReloadCategory asks for one.
        /// </summary>
        private bool AddNewNodeAt(string categoryName, CTreeNode targetNode, out string newNodeId, bool showErrorMessage = true)
        {
            newNodeId = null;
            if (WSSystem.GetSystem().IsOfflineMode)
            {
                WSSystem.GetSystem().ShowOfflineMessageAndStatus(null);
                return false;
            }

            bool rtnResult = false;

            // Becomes the third argument of the final ReloadMultiCategory call; only the Secretary
            // not-found path clears it.
            bool bIsReloadOnFail = true;

            // By default the request uses targetNode's ID as parent and targetNode's owner as
            // owner; Secretary mode overrides both below.
            WebApiLib.CreateCategoryVo createCategoryVo = new WebApiLib.CreateCategoryVo();
            createCategoryVo.name = categoryName;
            createCategoryVo.parentCategoryGuid = targetNode.ID;
            createCategoryVo.ownerAccountGuid = targetNode.OwnerAccountID;

            // In Secretary mode the owner always comes from the tree root, and a request under the
            // All default category is sent with no parent at all.
            if (WSSystem.GetSystem().GetGlobalObj().SelectCategoryType == SwitchCategoryType.Secretary)
            {
                createCategoryVo.ownerAccountGuid = root.OwnerAccountID;
                // 官方秘書子類無 parentID
                if (targetNode.ID == DORVAVIA.SecretaryDefaultCate.defaultCate.All.ID)
                    createCategoryVo.parentCategoryGuid = null;
            }

            WebApiLib.CreateCateResult result = new WebApiLib.CreateCateResult();

            // On success result.data holds the new category ID, which becomes both the CTreeNode
            // ID and the local CategoryID.
            WAResult result2 = WSSystem.GetSystem().GetWebService().GetMultiLayerCateInfo().CreateCategory(createCategoryVo, ref result);
            if (result2.Success)
            {
                if (WSSystem.GetSystem().GetGlobalObj().SelectCategoryType == SwitchCategoryType.Secretary)
                {
                    // Secretary nodes go into myTree only; no local database row is written and
                    // OwnerAccountID is not copied onto the node here.
                    CTreeNode treeNode = new CTreeNode(targetNode, result.data, categoryName, CTreeNode.StickState.Fixed);
                    myTree.AddNodeAt(targetNode.ID, treeNode);
                    treeNode.IsSelected = true;
                    targetNode.IsExpand = true;
                    rtnResult = true;
                    newNodeId = treeNode.ID;
                }
                else
                {
                    // Outside Secretary mode the category is also written to the local database
                    // for the current project and default label, and the tree node is added only
                    // if that write succeeds, so a failure here leaves a server category the tree
                    // does not show and only the log records it.
                    List<DORVAVIA.Category> aCate = new List<DORVAVIA.Category>();

                    DORVAVIA.Category ccate = new DORVAVIA.Category(null);
                    ccate.CategoryID = result.data;
                    ccate.CategoryName = categoryName;
                    ccate.ParentID = targetNode.ID;

                    aCate.Add(ccate);

                    DORVAVIA.WSResult res3 = WSSystem.GetSystem().GetDB().AddCategory(WSSystem.GetSystem().GetCurrProject().DBID, WSSystem.GetSystem().GetDefaultLabel(), aCate);
                    if (res3.Success)
                    {
                        CTreeNode treeNode = new CTreeNode(targetNode, result.data, categoryName, CTreeNode.StickState.Fixed);
                        treeNode.OwnerAccountID = targetNode.OwnerAccountID;
                        myTree.AddNodeAt(targetNode.ID, treeNode);
                        treeNode.IsMyContactNode = true;
                        treeNode.IsSelected = true;
                        targetNode.IsExpand = true;
                        rtnResult = true;
                        newNodeId = treeNode.ID;

                        // The same Category object is appended to the project's category list so
                        // that list matches the node just added to myTree.
                        WSSystem.GetSystem().GetCurrProject().GetAllCategorys.Add(ccate);
                    }
                    else
                    {
                        WriteLog(LOG_LEVEL.Error, "AddNewNodeAt() success but AddCategory() failed! retcode=" + res3.RetCode);
                    }
                }
            }
            else
            {
                WriteLog(LOG_LEVEL.Error, "AddNewNodeAt() 新增類別失敗 retcode=" + result2.RetCode);
                if (showErrorMessage)
                {
                    string errMsg = null;
                    // Duplicate name and code 428 map to fixed messages; NOTFOUND picks a message
                    // by mode and by targetNode.Count; any other code goes to
                    // GetGeneralWebErrorMessage and leaves errMsg null, so no box is shown from
                    // here.
                    switch (result2.RetCode)
                    {
                        case (int)WebApiRetCode.MultiLayerCategoryDuplicate:
                            errMsg = WSBSystem.WSSystem.GetSystem().GetUIString("WSACATEGORY.MLG", 64);
                            break;
                        case 428:
                            errMsg = WSBSystem.WSSystem.GetSystem().GetUIString("WSACATEGORY.MLG", 47);
                            break;
                        case (int)WebApiRetCode.NOTFOUND:
                            if (WSSystem.GetSystem().GetGlobalObj().SelectCategoryType == SwitchCategoryType.Secretary)
                            {
                                bIsReloadOnFail = false;   // reload it at bottom

                                // In Secretary mode a targetNode whose Count is above zero gets
                                // message 71 formatted with the login account name; a zero Count
                                // gets the same message 66 used outside Secretary mode.
                                if (targetNode.Count > 0)
                                {
                                    // 此類別已建立過官方秘書推薦類別，請修改新增類別名稱
                                    string accountName = WSSystem.GetSystem().GetGlobalObj().LoginInfo.data.accountInfo.name;
                                    errMsg = String.Format(WSSystem.GetSystem().GetUIString("WSACATEGORY.mlg", 71), accountName);
                                }
                                else
                                {
                                    // 類別名稱重複
                                    errMsg = WSSystem.GetSystem().GetUIString("WSACATEGORY.mlg", 66);
                                }
                            }
                            else
                                errMsg = WSSystem.GetSystem().GetUIString("WSACATEGORY.mlg", 66);

                            
                            break;
                        default:
                            GetGeneralWebErrorMessage(result2);
                            break;
                    }

                    if (errMsg != null)
                        ShowMessageBox(errMsg, MessageBoxButton.OK);
                }
            }
            // The reload check runs after success and failure alike; only the Secretary NOTFOUND
            // path passes false as its last argument.
            if(NeedReloadCategory(result2))
                ReloadMultiCategory(false, false, bIsReloadOnFail);
            return rtnResult;
        }

        /// <summary>
        /// Wraps ToggleCategories so an exception is logged and a default WAResult comes back
        /// instead of propagating; callers then read Success and RetCode from that default object.
        /// The returned globalData is not used.
        /// </summary>
        private WAResult SetToggleCategories(WebApiLib.ToggleCategoriesVo aToggleCategoriesVo)
        {
            WAResult rtnResult = new WAResult();
            try
            {
                WebApiLib.GlobalData globalData = new WebApiLib.GlobalData();
                rtnResult = WSSystem.GetSystem().GetWebService().GetMultiLayerCateInfo().ToggleCategories(aToggleCategoriesVo, out globalData);
            }
            catch (Exception ex)
            {
                WriteLog(LOG_LEVEL.Error, "SetToggleCategories(): " + ex);
            }
            return rtnResult;
        }

        /// <summary>
        /// 依節點的釘選狀態新增或移除釘選類別
        /// </summary>
        /// <param name="targetNode"></param>
        private bool ProcessPinUnPin(CTreeNode targetNode)
        {
            //執行動作結果
            bool bPinUnPinResult = true; //刪除後跟新成功
            // result starts as a default WAResult, so for a null targetNode NeedReloadCategory is
            // asked about this untouched object and true is returned.
            WAResult result = new WAResult();
            if (targetNode != null)
            {
                // Each request sends a one-element list; setAsToggled mirrors IsPinned, which
                // every caller has already set to the wanted state before calling.
                WebApiLib.ToggleCategoriesVo aToggleCategoriesVo = new WebApiLib.ToggleCategoriesVo();

                aToggleCategoriesVo.list = new List<string>();
                //釘選

                if (targetNode.IsPinned)
                {
                    aToggleCategoriesVo.list.Add(targetNode.ID);
                    aToggleCategoriesVo.setAsToggled = true;
                    //從釘選類別新增
                    result = SetToggleCategories(aToggleCategoriesVo);
                    // A failed pin puts IsPinned back to false so the node shows unpinned again;
                    // only NOTFOUND has its own message, other codes go to
                    // GetGeneralWebErrorMessage.
                    if (!result.Success)
                    {
                        WriteLog(LOG_LEVEL.Info, "PinItem_Click() Exception: 釘選失敗 code:" + result.RetCode);
                        string szTitle = null;
                        switch (result.RetCode)
                        {
                            case (int)WebApiRetCode.NOTFOUND:
                                szTitle = WSSystem.GetSystem().GetUIString("WSACATEGORY.mlg", 75);
                                break;
                        }
                        if (szTitle == null)
                            GetGeneralWebErrorMessage(result);
                        if (szTitle != null)
                            ShowMessageBox(szTitle, MessageBoxButton.OK);
                        targetNode.IsPinned = false;
                        bPinUnPinResult = false;
                    }

                    else
                    {
                        // Analytics are recorded only for a successful pin; unpinning records
                        // nothing.
                        WSSystem.GetSystem().GetMatomoAnalytics().TrackOP(MatomoAnalytics.PWCT_OP.AddToFavorite);
                    }
                }
                //取消釘選
                else
                {
                    aToggleCategoriesVo.list.Add(targetNode.ID);
                    aToggleCategoriesVo.setAsToggled = false;
                    //刪除釘選
                    result = SetToggleCategories(aToggleCategoriesVo);
                    if (!result.Success)
                    {
                        WriteLog(LOG_LEVEL.Info, "PinItem_Click() Exception: 釘選失敗 code:" + result.RetCode);
                        string szTitle = null;
                        switch (result.RetCode)
                        {
                            case (int)WebApiRetCode.NOTFOUND:
                                szTitle = WSSystem.GetSystem().GetUIString("WSACATEGORY.mlg", 76);
                                break;
                        }
                        if (szTitle == null)
                            GetGeneralWebErrorMessage(result);
                        if (szTitle != null)
                            ShowMessageBox(szTitle, MessageBoxButton.OK);
                        // A failed unpin restores IsPinned to true.
                        targetNode.IsPinned = true;
                        bPinUnPinResult = false;
                    }
                    try
                    {
                        // After a successful unpin the matching PinnedNode is removed from
                        // pinnedCategory; Single throws when zero or several entries share this
                        // ID, and the empty catch swallows that as well as the exception described
                        // below.
                        if (bPinUnPinResult)
                            pinnedCategory.Remove(pinnedCategory.Where(x => x._treeNode.ID == targetNode.ID).Single());
                    }
                    catch
                    {
                        //離開PinNodeListView後, 所使用的方法會丟Exception.從pcm相關方法(ex: MyList.SelectedIndex))進行下一個Method時
                        //會跳Exception

                        //Do nothing
                    }
                    // While the pinned radio button is checked, a successful unpin empties the
                    // shared card collection.
                    if (radioPinned.IsChecked == true && bPinUnPinResult == true)
                    {
                        WSSystem.GetSystem().GetGlobalObj().CardCollection.Clear();
                    }
                }
            }
            // Runs for pin and unpin, and also for a null node with the default result.
            if (NeedReloadCategory(result))
                ReloadMultiCategory(false, false, true);
            return bPinUnPinResult;
        }

        /// <summary>
        /// 在任一cateory button上點選右鍵加入釘選
        /// </summary>
        private void PinItem_Click(object sender, RoutedEventArgs e)
        {
            if (WSSystem.GetSystem().IsOfflineMode)
            {
                WSSystem.GetSystem().ShowOfflineMessageAndStatus(Window.GetWindow(this));
                return;
            }

            //判斷sender如何得到對應的CategoryID
            try
            {
                // The node comes from the context menu's placement target; the flag is flipped
                // first so ProcessPinUnPin reads the desired state, and any exception, including
                // one from a null node, is only logged.
                CTreeNode targetNode = FindMenuTargetTreeNode(sender);
                targetNode.IsPinned = !targetNode.IsPinned;

                ProcessPinUnPin(targetNode);

            }
            catch (Exception ex)
            {
                WriteLog(LOG_LEVEL.Error, "PinItem_Click() Exception: " + ex.Message);
            }
        }

        /// <summary>
        /// 新增釘選類別
        /// </summary>
        private void AddNewPinItem_Click(object sender, RoutedEventArgs e)
        {
            if (WSSystem.GetSystem().IsOfflineMode)
            {
                WSSystem.GetSystem().ShowOfflineMessageAndStatus(Window.GetWindow(this));
                return;
            }

            // Keeping m_allowShowLoadingIcon false while the modal dialog is open stops
            // changListViewData from raising the loading icon for category changes made meanwhile;
            // it is restored once ShowDialog returns.
            m_allowShowLoadingIcon = false;

            // The dialog gets myTree plus ReloadMultiCategory and GetToggleCategories as
            // delegates; csw is kept in a field, and its resultNode, when set after closing, is
            // the category to pin.
            csw = new CategorySelectWindow(null, myTree, new Func<bool, bool, bool, bool>(ReloadMultiCategory), new Func<WAResult>(GetToggleCategories));
            csw.Owner = Window.GetWindow(this);
            csw.ShowDialog();

            m_allowShowLoadingIcon = true;

            if (csw.resultNode != null)
            {
                // Setting IsPinned to true before ProcessPinUnPin makes it take the pin branch.
                csw.resultNode.IsPinned = true;
                ProcessPinUnPin(csw.resultNode);
            }
        }

        /// <summary>
        /// 釘選類別管理
        /// </summary>
        private void PinManage_Click(object sender, RoutedEventArgs e)
        {
            if (WSSystem.GetSystem().IsOfflineMode)
            {
                WSSystem.GetSystem().ShowOfflineMessageAndStatus(Window.GetWindow(this));
                return;
            }

            m_allowShowLoadingIcon = false;

            // The manage dialog receives the live pinnedCategory collection together with
            // SavePinnedSetting, ReloadMultiCategory and GetToggleCategories; nothing else happens
            // here after it closes besides restoring the loading-icon flag.
            pcm = new PinnedCategoryManage(pinnedCategory, myTree, new Func<bool>(SavePinnedSetting), new Func<bool, bool, bool, bool>(ReloadMultiCategory), new Func<WAResult>(GetToggleCategories));
            pcm.Owner = Window.GetWindow(this);
            pcm.ShowDialog();

            m_allowShowLoadingIcon = true;
        }

        /// <summary>
        /// Looks for a selection in the order tree view, favourite/unchecked list, pinned list, and
        /// returns the first CTreeNode found or null; a PinnedNode is unwrapped through its
        /// _treeNode.
        /// </summary>
        private CTreeNode FindSelectedNode()
        {
            // Assume that the target node type is CTreeNode
            CTreeNode rtn = null;
            PinnedNode pinnedNode = null;

            rtn = ((TreeView)tvCategory).SelectedItem as CTreeNode;
            if (rtn == null)
            {
                rtn = FavoriteUncheckedListBox.SelectedItem as CTreeNode;
                if (rtn == null)
                {
                    pinnedNode = PinnedListBox.SelectedItem as PinnedNode;
                    if (pinnedNode != null)
                        rtn = pinnedNode._treeNode; // CTreeNode
                }
            }
            return rtn;
        }
        /// <summary>
        /// Resolves which node a context-menu item refers to from the owning ContextMenu's
        /// PlacementTarget. Returns null when sender is not a MenuItem directly under a
        /// ContextMenu, or when the target is neither a TreeView nor one of the two named list
        /// boxes.
        /// </summary>
        private CTreeNode FindMenuTargetTreeNode(object sender)
        {
            // Assume that the target node type is CTreeNode
            CTreeNode rtn = null;
            PinnedNode pinnedNode = null;
            MenuItem mi = sender as MenuItem;
            if (mi != null)
            {
                ContextMenu cm = mi.Parent as ContextMenu;
                if (cm != null)
                {
                    // The TreeView branch reads tvCategory's selection rather than the placement
                    // target itself.
                    if (cm.PlacementTarget is TreeView)
                    {
                        rtn = ((TreeView)tvCategory).SelectedItem as CTreeNode;
                    }
                    else if (cm.PlacementTarget is ListBox)
                    {
                        ListBox callerListBox = cm.PlacementTarget as ListBox;
                        // The list boxes are told apart only by their Name strings, so renaming
                        // either control in markup makes this method return null for it.
                        if (callerListBox.Name == "FavoriteUncheckedListBox")
                            rtn = FavoriteUncheckedListBox.SelectedItem as CTreeNode;
                        else if (callerListBox.Name == "PinnedListBox")
                        {
                            pinnedNode = PinnedListBox.SelectedItem as PinnedNode;
                            rtn = pinnedNode._treeNode; // CTreeNode
                        }
                    }
                }
            }
            return rtn;
        }

        /// <summary>
        /// 更新類別數量
        /// </summary>
        private void UpdateCategoryNumber(List<string> vCategoryID)
        {
            //判斷異常情形
            //1.vCategoryID集合不存在
            //2.vCategoryID集合元素數量小於1
            if (vCategoryID == null || vCategoryID.Count == 0) return;
            //判斷異常情形
            //1.WSSystem不存在
            //2.WSSystem中的Project屬性不存在
            if (WSSystem.GetSystem() == null || WSSystem.GetSystem().GetCurrProject() == null) return;
            //宣告實際需計算的類別
            string sMyFavorite = DORVAVIA.WCSpecCategory.ConvertID2String(WCSpecCate.SPCATE_LOCAL_FAVORITE);
            // The two local special categories are counted by their own helpers and removed from
            // the list; the caller's list is changed in place and no longer holds these IDs
            // afterwards.
            string sUnCheck = DORVAVIA.WCSpecCategory.ConvertID2String(WCSpecCate.SPCATE_LOCAL_UNCHECK);
            if (vCategoryID.Contains(sMyFavorite))
            {
                vCategoryID.Remove(sMyFavorite);
                UpdateMyFavoriteNumber();
            }
            if (vCategoryID.Contains(sUnCheck))
            {
                vCategoryID.Remove(sUnCheck);
                UpdateUnCheckNumber();
            }

            //計算實際需計算的類別
            if (vCategoryID.Count == 0) return;

            // The remaining IDs are counted in the local database and pushed into myTree;
            // Secretary mode passes 32 and other modes 1 as the second GetCardNumber argument. The
            // closure captures the same list, so a queued run sees it as it is when it executes.
            Action updateNode = new Action(() =>
            {
                Guid DBID = WSSystem.GetSystem().GetCurrProject().DBID;
                int iCardNumber = 0;
                foreach (string szCategoryID in vCategoryID)
                {
                    // Resetting per ID means a category whose lookup leaves the ref value
                    // untouched gets 0 instead of the previous category's count.
                    iCardNumber = 0;
                    if (WSSystem.GetSystem().GetGlobalObj().SelectCategoryType == SwitchCategoryType.Secretary)
                    {
                        // Count all of it, only for SwitchCategoryType.Secretary
                        WSSystem.GetSystem().GetDB().GetCardNumber(DBID, 32, szCategoryID, ref iCardNumber);
                    }
                    else
                        WSSystem.GetSystem().GetDB().GetCardNumber(DBID, 1, szCategoryID, ref iCardNumber);
                    myTree.UpdateCategoryNumber(szCategoryID, iCardNumber);
                }
            }
            );

            // On the UI thread the update runs at once; otherwise it is queued with BeginInvoke
            // and this method returns before any count changes.
            if (this.Dispatcher.CheckAccess())
            {
                updateNode();
            }
            else
            {
                this.Dispatcher.BeginInvoke(updateNode);
            }
        }

        /// <summary>
        /// Only PublicCard and Secretary modes refresh counts here; every other mode returns doing
        /// nothing, and exceptions are logged, not rethrown.
        /// </summary>
        private void UpdateAllCategoryNumber()
        {
            try
            {
                if (WSSystem.GetSystem().GetDB() == null)
                    return;
                if (WSSystem.GetSystem().GetCurrProject() == null)
                    return;

                if (WSSystem.GetSystem().GetGlobalObj().SelectCategoryType == SwitchCategoryType.PublicCard
                    || WSSystem.GetSystem().GetGlobalObj().SelectCategoryType == SwitchCategoryType.Secretary)
                {
                    NewUpdateAllCategoryNumber();
                    return;
                }
                else
                {
                    return;
                }
            }
            catch (Exception ex)
            {
                WriteLog(LOG_LEVEL.Error, "UpdateAllCategoryNumber Error msg : " + ex.Message);
            }
        }

        /// <summary>
        /// Refreshes the favourite count in Cloud or Secretary mode, then hands the rest to
        /// WSSystem.NewUpdateAllCategoryNumber, on the UI thread. Reached from
        /// UpdateAllCategoryNumber only in PublicCard or Secretary mode, so on that path the
        /// favourite count is refreshed for Secretary alone.
        /// </summary>
        public void NewUpdateAllCategoryNumber()
        {
            Action updateNode = new Action(
                () =>
                {
                    if (WSSystem.GetSystem().GetGlobalObj().SelectCategoryType == SwitchCategoryType.Cloud ||
                        WSSystem.GetSystem().GetGlobalObj().SelectCategoryType == SwitchCategoryType.Secretary)
                    {
                        UpdateMyFavoriteNumber();
                    }
                    WSSystem.GetSystem().NewUpdateAllCategoryNumber();
                }
            );

            if (this.Dispatcher.CheckAccess())
            {
                updateNode();
            }
            else
            {
                this.Dispatcher.BeginInvoke(updateNode);
            }
        }

        private void UpdateMyFavoriteNumber()
        {
            if (WSSystem.GetSystem() == null || WSSystem.GetSystem().GetCurrProject() == null)
                return;
            //Update "我的最愛" number
            int iCardNumber = 0;
            Guid DBID = WSSystem.GetSystem().GetCurrProject().DBID;
            // Counts Contact rows with Favorite = 0 and LabelID = 1; the query runs even when
            // defaultCategories is empty and the count is then discarded.
            DORVAVIA.QueryCondiction qc = new DORVAVIA.QueryCondiction("Select count(*) From Contact Where Favorite = 0 and LabelID=1;");
            WSSystem.GetSystem().GetDB().GetCardNumber(DBID, qc, ref iCardNumber);
            // Index 0 is the favourite entry, the same slot SelectCateory selects for the
            // Favourite ID.
            if (defaultCategories.Count < 1)
                return;
            defaultCategories[0].Count = iCardNumber;
        }

        private void UpdateUnCheckNumber()
        {
            if (WSSystem.GetSystem() == null || WSSystem.GetSystem().GetCurrProject() == null)
                return;

            int iCardNumber = 0;
            Guid DBID = WSSystem.GetSystem().GetCurrProject().DBID;
            // Uses the same Status = 0 and LabelID = 1 filter that changListViewData queries for
            // the unchecked category, so the shown count matches the listed cards.
            DORVAVIA.QueryCondiction qc = new DORVAVIA.QueryCondiction("Select count(*) From Contact Where Status = 0 and LabelID=1;");
            WSSystem.GetSystem().GetDB().GetCardNumber(DBID, qc, ref iCardNumber);
            // Index 1 is the unchecked entry; with fewer than two entries the count is dropped.
            if (defaultCategories.Count < 2)
                return;
            defaultCategories[1].Count = iCardNumber;
        }

        /// <summary>
        /// 選取類別
        /// </summary>
        /// <param name="szCategoryID">類別ID</param>
        public void SelectCateory(string szCategoryID)
        {
            //使用釘選類別
            if (isPinnedButtonChecked)
            {
                //判斷釘選類別集合的集合元素數量大於1
                if (pinnedCategory != null && pinnedCategory.Count > 0)
                {
                    //判斷釘選類別屬性ID與查詢的ID相同
                    PinnedNode singlePinnedCateory = pinnedCategory.FirstOrDefault(x => x.ID == szCategoryID);
                    //找到同個屬性ID
                    if (singlePinnedCateory != null)
                        singlePinnedCateory.IsSelected = true;
                    else
                        //預設選擇第一個類別
                        PinnedListBox.SelectedIndex = 0;
                }
            }
            //不使用釘選類別(查詢全部類別)
            else
            {
                //判斷我的最愛ID與查詢的ID相同
                if (szCategoryID == DORVAVIA.WCTDefaultCategory.defaultCate.Favourite.ID)
                {
                    //判斷我的最愛集合的數量大於等於1
                    if (defaultCategories.Count > 0)
                        defaultCategories[0].IsSelected = true;//選取道第1個類別
                }
                //判斷未查看的類別
                else if (DORVAVIA.WCSpecCategory.IsUnCheck(szCategoryID))
                {
                    // This is the slot UpdateUnCheckNumber fills, so the selected entry shows the
                    // count from that query.
                    if (defaultCategories.Count > 1)
                        defaultCategories[1].IsSelected = true;//選取到第2個類別
                }
                else//查詢全部
                {
                    //判斷查詢結果為false(表示查無此ID)
                    if (myTree.SelectNode(szCategoryID) == false)
                    {
                        //判斷我的名片夾類別集合的數量大於等於1
                        if (myTree.RootNodes.Count > 0)
                            myTree.RootNodes[0].IsSelected = true;//選取我的名片夾
                    }
                }
            }
        }

        /// <summary>
        /// 取消選取類別
        /// </summary>
        private void DeSelectAllCategory()
        {
            // Clears the tree, pinned list and favourite/unchecked list selections together, since
            // FindSelectedNode checks all three; queued on the Dispatcher when called from another
            // thread.
            Action updateNode = new Action(
                () =>
                {
                    tvCategory.ClearSelection();
                    PinnedListBox.SelectedItem = null;
                    FavoriteUncheckedListBox.SelectedItem = null;
                }
            );

            if (this.Dispatcher.CheckAccess())
            {
                updateNode();
            }
            else
            {
                this.Dispatcher.BeginInvoke(updateNode);
            }
        }

        private void DeSelectTreeAndDefault()
        {
            // Same as DeSelectAllCategory except that the pinned list keeps its selection.
            Action updateNode = new Action(
                () =>
                {
                    tvCategory.ClearSelection();
                    FavoriteUncheckedListBox.SelectedItem = null;
                }
            );

            if (this.Dispatcher.CheckAccess())
            {
                updateNode();
            }
            else
            {
                this.Dispatcher.BeginInvoke(updateNode);
            }
        }
        /// <summary>
        /// 類別改變
        /// </summary>
        /// <param name="currentNode"></param>
        private void OnCategoryChanged(CTreeNode currentNode)
        {
            // Without a current project nothing runs, and IsSearchFinish is not reset either.
            if (WSSystem.GetSystem() == null || WSSystem.GetSystem().GetCurrProject() == null)
                return;

            try
            {
                UpdatedSearchLayout();
                WriteLog(LOG_LEVEL.Debug, "OnCategoryChanged()...");
                
                // Only with sync started in Secretary mode can a change be skipped: with no
                // finished search the list reloads only when m_bCheckRadioToggle is set or the
                // node ID differs from currentSelectedItem (null-safe), while a finished search
                // always reloads. Other modes always reload.
                if (WSSystem.GetSystem().GetGlobalObj().StartSync && WSSystem.GetSystem().GetGlobalObj().SelectCategoryType == SwitchCategoryType.Secretary)
                {
                    
                    
                    //切換類別需 20201124 新增條件: 確認查詢跟 TreeCategory 指向類別一致，才可不查詢
                    if (!WSSystem.GetSystem().IsSearchFinish)
                    {
                        //無查詢時，選到其他類別才可直接切換類別
                        if (m_bCheckRadioToggle || currentSelectedItem?.ID != currentNode?.ID)
                        {
                            changListViewData(currentNode);
                            // The toggle flag is consumed here, forcing exactly one reload even
                            // when the same node is chosen again.
                            m_bCheckRadioToggle = false;
                        }
                    }
                    else
                    {
                        //查詢時 條件: 確認查詢跟 TreeCategory 指向類別一致，才可不查詢
                        changListViewData(currentNode);
                    }
                }
                else
                {
                    changListViewData(currentNode);
                }
                
                
                WriteLog(LOG_LEVEL.Debug, "do nothing");


                WriteLog(LOG_LEVEL.Debug, "OnCategoryChanged()...done.");
            }
            catch (Exception ex)
            {
                // A new StackTrace taken here has this method as frame 0 and its caller as frame
                // 1, so the log shows the position of this statement and the caller's name, not
                // where the exception arose.
                string sLineNumber = new StackTrace(true).GetFrame(0).GetFileLineNumber().ToString();
                string sFormName = new StackTrace(true).GetFrame(1).GetMethod().Name;
                WriteLog(LOG_LEVEL.Error, string.Format("({0}){1}  ErrorMsg: ", sLineNumber, sFormName) + ex.Message);
            }

            // Clearing it after each handled change means later changes use the same-node skip
            // check until another search finishes.
            WSSystem.GetSystem().IsSearchFinish = false;
        }

        /// <summary>
        /// Makes currentNode the active category and starts a new card query for it: stores it in
        /// currentSelectedItem, leaves duplicate-compare mode, empties or keeps the card
        /// collection, updates per-mode last-selection state, raises category and index events,
        /// then suspends the previous query and launches the new one under a fresh query ID.
        /// Exceptions are logged only.
        /// </summary>
        private void changListViewData(CTreeNode currentNode)
        {
            try
            {
                if (currentNode != null)
                {
                    currentSelectedItem = currentNode;
                    ///<summary>
                    ///換類別時一定處理完名片列表取得，避免執行所需 Callback Function 結果不正確
                    /// </summary>
                    m_bGetCardFinish = false;
                    // Leaving a duplicate comparison resets the collection's compare state and
                    // hides the result bar; m_bDuplicatedCompare is false afterwards, so the
                    // deselect check below only depends on m_bSearch.
                    if (m_bDuplicatedCompare)
                    {
                        m_bDuplicatedCompare = false;
                        WSSystem.GetSystem().GetGlobalObj().CardCollection.IsCompareSearching = false;
                        WSSystem.GetSystem().GetGlobalObj().CardCollection.DuplicatedCollection.Clear();
                        WSSystem.GetSystem().GetGlobalObj().CardCollection.BrushCollection.Clear();
                        WSSystem.GetSystem().GetEvent().NotifyShowDuplicatedResult(false, DuplicateResultBarType.UnDuplicatedBar);
                        WSSystem.GetSystem().GetCommand().RunEnableCompareResult(false);
                    }

                    // In PublicCard mode during a search the new ID is saved and a general
                    // database search is notified before the list changes.
                    if (WSSystem.GetSystem().IsSearchStatus && WSSystem.GetSystem().GetGlobalObj().SelectCategoryType == SwitchCategoryType.PublicCard)
                    {
                        SetLastCategoryID(currentNode.ID);
                        WSSystem.GetSystem().GetEvent().NotifySearchDB(false, Searchtype.General, false);
                    }

                    if (m_bSearch || m_bDuplicatedCompare)
                        DeSelectAllCategory();

                    if ((int)WSSystem.GetSystem().GetGlobalObj().isPublicSearch != 0)
                        WSSystem.GetSystem().GetEvent().NotifyClearSearchbar();

                    // With m_bSort set the existing cards are kept; otherwise the collection is
                    // emptied before the new query fills it.
                    if (!m_bSort)
                        WSSystem.GetSystem().GetGlobalObj().CardCollection.Clear();

                    // A nonzero Count shows the loading icon and pauses 50 ms only when
                    // m_allowShowLoadingIcon is true; a zero Count pauses without the icon; a
                    // nonzero Count with the flag false does neither.
                    if (currentNode.Count > 0)
                    {
                        if (m_allowShowLoadingIcon)
                        {
                            WSSystem.GetSystem().GetEvent().NotifyShowLoadingIcon(this, Visibility.Visible, "TreeCatrgoryPanel OnCategoryChanged()");
                            Thread.Sleep(50);
                        }
                    }
                    else
                        Thread.Sleep(50);

                    if (currentNode != null)
                    {
                        // CateItem carries the ID and name into the collection, and the node's
                        // Count is passed as the current category's card number.
                        CateItem aCateItem = new CateItem();
                        aCateItem.ID = currentNode.ID;
                        aCateItem.Name = currentNode.Name;
                        WSSystem.GetSystem().GetDB().SetQueryLabelID(WSSystem.GetSystem().GetDefaultLabel());
                        WSSystem.GetSystem().GetGlobalObj().CardCollection.SetCurrentCategory(aCateItem);
                        WSSystem.GetSystem().GetGlobalObj().CardCollection.SetCurrentCategoryCardsNum(currentNode.Count);
                        if (WSSystem.GetSystem().GetGlobalObj().SelectCategoryType == SwitchCategoryType.PublicCard)
                        {
                            SetLastCategoryID(currentNode.ID);
                        }
                        else if (WSSystem.GetSystem().GetGlobalObj().SelectCategoryType == SwitchCategoryType.Company)
                        {
                            // TempselectedItem, not currentNode, decides whether the Company
                            // selection is stored; when its OwnerAccountID equals the AllCategory
                            // name, the collection's company category and account stay unchanged.
                            if (TempselectedItem.OwnerAccountID != PublicCategoryType.AllCategory.ToString())
                            {
                                WSSystem.GetSystem().GetGlobalObj().CardCollection.selectCompanyCateID = currentNode.ID;
                                WSSystem.GetSystem().GetGlobalObj().CardCollection.selectAccountID = currentNode.OwnerAccountID;
                            }
                        }
                        else if (WSSystem.GetSystem().GetGlobalObj().SelectCategoryType == SwitchCategoryType.Secretary)
                        {
                            // Secretary mode records its last category on WSSystem because
                            // SetLastCategoryID ignores Secretary and Company modes.
                            WSSystem.GetSystem().LastSelectedSecretaryCategory = currentNode.ID;
                        }
                        WSSystem.GetSystem().GetEvent().NotifyCategoryChange(this, currentNode.ID);

                        ///<summary>
                        /// Need to reset Index setting after resetting current category
                        /// </summary>
                        IndexInfo aIndexInfo = WSSystem.GetSystem().GetGlobalObj().CardCollection.GetIndexInfo();
                        WSSystem.GetSystem().GetEvent().NotifyIndexChange(this, aIndexInfo.SettingType, aIndexInfo.MarkSign, "");

                        Guid DBID = WSSystem.GetSystem().GetCurrProject().DBID;
                        Guid qid = Guid.Empty;
                        // The previous query, identified by the collection's stored query ID, is
                        // suspended before a new ID is generated and stored, so the collection's
                        // query ID always names the query started below.
                        WSSystem.GetSystem().GetDB().SuspendQuery(DBID, WSSystem.GetSystem().GetGlobalObj().CardCollection.GetQueryID());
                        qid = Guid.NewGuid();
                        // The unchecked category uses a literal condition; every other ID builds
                        // an equality condition on CategoryID through SetQueryCondiction and
                        // CompleteQueryCondiction. Both paths pass ReturnQueryCard and
                        // NotifyDetermineEnableStatus as callbacks, then mark the collection as
                        // not searching; the returned WSResult is not checked.
                        if (DORVAVIA.WCSpecCategory.IsUnCheck(currentNode.ID))
                        {
                            WSSystem.GetSystem().GetDB().InitialQueryCondiction();
                            DORVAVIA.QueryCondiction qc = new DORVAVIA.QueryCondiction("Status = 0 and LabelID = 1");
                            WSSystem.GetSystem().GetGlobalObj().CardCollection.SetQueryID(qid);
                            //目前操作項目的取名片語法(無查詢條件)
                            DORVAVIA.WSResult result = WSSystem.GetSystem().GetDB().GetCard(DBID, qc, qid, WSSystem.GetSystem().ReturnQueryCard, WSSystem.GetSystem().GetEvent().NotifyDetermineEnableStatus);
                            WSSystem.GetSystem().GetGlobalObj().CardCollection.SetSearch(false);
                        }
                        else
                        {
                            WSSystem.GetSystem().GetDB().InitialQueryCondiction();
                            WSField aField = new WSField(WCFieldID.CategoryID);
                            aField.SetStringFromDB(currentNode.ID);
                            DORVAVIA.QueryCondiction firstQc = WSSystem.GetSystem().GetDB().SetQueryCondiction(aField, DORVAVIA.Compare_Condiction.EQUAL);
                            DORVAVIA.QueryCondiction qc = WSSystem.GetSystem().GetDB().CompleteQueryCondiction(firstQc);
                            WSSystem.GetSystem().GetGlobalObj().CardCollection.SetQueryID(qid);
                            //目前操作項目的取名片語法(無查詢條件)
                            DORVAVIA.WSResult result = WSSystem.GetSystem().GetDB().GetCard(DBID, qc, qid, WSSystem.GetSystem().ReturnQueryCard, WSSystem.GetSystem().GetEvent().NotifyDetermineEnableStatus);
                            WSSystem.GetSystem().GetGlobalObj().CardCollection.SetSearch(false);
                        }
                    }
                }
                else
                    WriteLog(LOG_LEVEL.Error, "changListViewData node is null!");
            }
            catch (Exception ex)
            {
                WriteLog(LOG_LEVEL.Error, "changListViewData errmsg : " + ex.Message);
            }
            
        }

        /// <summary>
        /// 紀錄上次選取類別
        /// </summary>
        /// <param name="szCategoryID">類別ID</param>
        private void SetLastCategoryID(string szCategoryID)
        {
            // Persists the ID in the project setting SelectCategoryID only outside Secretary and
            // Company modes; with no system or project it does nothing.
            if (WSSystem.GetSystem() != null && WSSystem.GetSystem().GetCurrProject() != null)
            {
                if (WSSystem.GetSystem().GetGlobalObj().SelectCategoryType != SwitchCategoryType.Secretary
                    && WSSystem.GetSystem().GetGlobalObj().SelectCategoryType != SwitchCategoryType.Company)
                    WSSystem.GetSystem().GetCurrProject().SetSettingValue("SelectCategoryID", szCategoryID);
            }
        }

        /// <summary>
        /// 取得上次選取類別
        /// </summary>
        /// <param name="szCategoryID">類別ID</param>
        private void GetLastCategoryID(ref string szCategoryID)
        {
            // The output is cleared first, so it stays cleared with no project or when reading
            // fails; the cast throws if the setting holds a non-string value, and the catch logs
            // that.
            szCategoryID = "";
            object obj = szCategoryID;
            if (WSSystem.GetSystem() != null && WSSystem.GetSystem().GetCurrProject() != null)
            {
                try
                {
                    WSSystem.GetSystem().GetCurrProject().GetSettingValue("SelectCategoryID", ref obj);
                    szCategoryID = (string)obj;
                }
                catch (Exception ex)
                {
                    WriteLog(LOG_LEVEL.Error, "Can't get selected CategoryID:" + ex.Message);
                }
            }
        }

        /// <summary>
        /// Walks up the visual tree until it reaches a TreeViewItem and returns it, or null once
        /// the top is passed; a TreeViewItem source returns itself.
        /// </summary>
        private static TreeViewItem VisualUpwardSearch(DependencyObject source)
        {
            while (source != null && !(source is TreeViewItem))
                source = VisualTreeHelper.GetParent(source);

            return source as TreeViewItem;
        }
    }
}
