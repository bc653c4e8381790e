/*
 * Handles the category tree panel's drag-and-drop, mouse, selection and expansion events. A drag
 * starts in tvCategory_MouseMove, which compares the pointer with startPoint from
 * tvCategory_PreviewMouseLeftButtonDown and stores the node in the shared draggedItem field.
 * tvCategory_DragOver uses that node to choose the drop effect. tvCategory_Drop then either moves
 * a category node through DropToTarget (server call, then local database, then tree Cut/Paste) or
 * moves dragged cards through a modal ProgressDialog. In the public view, selecting a node loads
 * shared contacts on a BackgroundWorker: TempselectedItem carries the node to the worker thread,
 * and publicWorkerPending folds selections made during a load into one rerun.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Media;
using WSBUtility;
using WSBSystem;
using WSBKernel;
using WSAUtilityUI;
using WebApiLib;
using DORVAVIA;

namespace WSACategory
{
    /// <summary>
    /// Interaction logic for TreeCategoryPanel.xaml
    /// </summary>
    public partial class TreeCategoryPanel : UserControl
    {
        #region ----- Event Handler -----

        #region --- DragDrop ---
        /// <summary>
        /// DragOver event in the TreeView.
        /// Can be used to find datatype of which object is currently being dragged over the TreeView.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tvCategory_DragOver(object sender, DragEventArgs e)
        {
            // Any exception from hit testing or the category lookups is logged, so the drag loop
            // is never interrupted by this handler.
            try
            {
                // Two payloads are handled: a category node started by tvCategory_MouseMove, and a
                // card list under the custom "WSCardFormat" format; any other data leaves the
                // effect untouched.
                if (e.Data.GetDataPresent(typeof(CTreeNode)))
                {
                    // OriginalSource is the element under the pointer, usually a visual inside the
                    // item's template, so the nearest TreeViewItem ancestor is looked up; hovering
                    // over empty tree space finds none and returns.
                    TreeViewItem treeviewItem = FindAnchestor<TreeViewItem>((DependencyObject)e.OriginalSource);

                    if (treeviewItem == null)
                        return;

                    // The item's Header is the bound CTreeNode; a non-node header skips the rest
                    // of the handler and leaves Handled false.
                    CTreeNode target = treeviewItem.Header as CTreeNode;

                    if (target != null)
                    {
                        // draggedItem is set only in tvCategory_MouseMove, so a node payload with
                        // no recorded drag leaves the effect as the drag supplied it.
                        if (draggedItem == null)
                            return;

                        // Hovering over the dragged node itself never offers a drop.
                        if (target.Equals(draggedItem))
                        {
                            e.Effects = DragDropEffects.None;
                        }
                        else
                        {
                            // The rules below run in order and the first match wins. The depth
                            // rule adds the target's depth to the height of the dragged subtree: a
                            // target at depth 2 with a subtree of height 2 gives 4, which is over
                            // 3 and refused, while 1 plus 2 gives 3 and is allowed. The remaining
                            // rules refuse the view's default Other category and secretary-origin
                            // nodes. Checks on ancestry and names are left to DropToTarget at drop
                            // time.
                            SwitchCategoryType switchCategoryType = WSSystem.GetSystem().GetGlobalObj().SelectCategoryType;

                            // 拖入節點之深度為3則不可拖入其他節點
                            if ((target.GetDepth() + draggedItem.GetSubTreeHeight()) > 3)
                                e.Effects = DragDropEffects.None;
                            // 私人類別
                            else if (switchCategoryType == SwitchCategoryType.PrivateCategory && target.ID == WCTDefaultCategory.defaultCate.Other.ID)
                                e.Effects = DragDropEffects.None;
                            // 秘書類別
                            else if (switchCategoryType == SwitchCategoryType.SecretaryCategory && target.ID == SecretaryDefaultCate.defaultCate.Other.ID)
                                e.Effects = DragDropEffects.None;
                            // 秘書類別
                            else if (target.IsFormSecretary)
                                e.Effects = DragDropEffects.None;
                            else
                                e.Effects = DragDropEffects.Move;

                            // A hovered target that has children is expanded, so the user can
                            // reach deeper nodes during the same drag.
                            if (target.Members.Count > 0)
                                target.IsExpand = true;
                        }
                        // Marking the event handled keeps the effect chosen here instead of
                        // letting the TreeView apply its own.
                        e.Handled = true;
                    }
                }
                else if (e.Data.GetDataPresent("WSCardFormat"))
                {
                    // Cards use the same lookup from the pointer to the nearest TreeViewItem.
                    TreeViewItem ti = FindAnchestor<TreeViewItem>((DependencyObject)e.OriginalSource);
                    if (ti == null)
                        return;

                    CTreeNode target = ti.Header as CTreeNode;
                    if (target != null)
                    {
                        // Only the private All category is refused for cards here, and it is
                        // compared in every view. For any other target the effect stays as the
                        // drag supplied it.
                        if (target.ID == WCTDefaultCategory.defaultCate.All.ID)
                            e.Effects = DragDropEffects.None;

                        if (target.Members.Count > 0)
                            target.IsExpand = true;
                    }
                    e.Handled = true;
                }
            }
            catch (Exception ex)
            {
                // Only the message is logged; the effect keeps whatever value it had before the
                // exception.
                WriteLog(LOG_LEVEL.ERROR, "tvCategory_DragOver : " + ex.Message);
            }
        }
        /// <summary>
        /// DragEnter event in the TreeView.
        /// Can be used for conditional actions prior to the actions performed in the other DND events.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tvCategory_DragEnter(object sender, DragEventArgs e)
        {
        }

        /// <summary>
        /// Handles a completed drop. A category node payload goes through the read-only check and
        /// then DropToTarget. A card payload is moved in a modal progress dialog after guards on
        /// the target and source categories.
        /// </summary>
        private void tvCategory_Drop(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent(typeof(CTreeNode)))
            {
                // The node comes from the data object that tvCategory_MouseMove built, not from
                // the draggedItem field.
                CTreeNode moving_node = e.Data.GetData(typeof(CTreeNode)) as CTreeNode;

                TreeViewItem ti = FindAnchestor<TreeViewItem>((DependencyObject)e.OriginalSource);
                if (ti == null)
                    return;
                CTreeNode target = ti.Header as CTreeNode;

                if (target == null || moving_node == null)
                    return;

                // The read-only warning comes before any change; when it is shown, the drop does
                // nothing.
                if (WSSystem.GetSystem().CheckAndShowReadOnlyWarning(Window.GetWindow(this), 2, false))
                    return;

                // DropToTarget returns true only when the tree paste finished, and only then is
                // the target expanded to show the moved node.
                if (DropToTarget(target, moving_node))
                    target.IsExpand = true;
            }
            else if (e.Data.GetDataPresent("WSCardFormat"))
            {
                TreeViewItem ti = FindAnchestor<TreeViewItem>((DependencyObject)e.OriginalSource);
                if (ti == null)
                    return;
                CTreeNode target = ti.Header as CTreeNode;

                if (target == null)
                {
                    return;
                }

                // The source is the category whose cards are listed now. It is needed to reject a
                // drop back onto itself and to apply the recycle bin rule below.
                CateItem source = WSSystem.GetSystem().GetGlobalObj().CardCollection.GetCurrentCategory();
                if (source == null)
                {
                    return;
                }

                string all_id;

                // Only the private view has an All category that cards must not be dropped on;
                // other views use String.Empty in its place.
                if (WSSystem.GetSystem().GetGlobalObj().SelectCategoryType == SwitchCategoryType.PrivateCategory)
                {
                    all_id = WCTDefaultCategory.defaultCate.All.ID;
                }
                else
                {
                    all_id = String.Empty;
                }

                if (target.ID == all_id)
                {
                    return;
                }
                // Dropping cards onto the category they already belong to does nothing.
                if (target.ID == source.ID)
                {
                    return;
                }

                // The card list travels in the drag data under the custom format name.
                List<WSCard> movecards = e.Data.GetData("WSCardFormat") as List<WSCard>;

                // The target node is copied into a CateItem because the card collection and the
                // progress dialog work with CateItem, not CTreeNode.
                CateItem cate_item = new CateItem();
                cate_item.Name = target.Name;
                cate_item.ID = target.ID;
                cate_item.OwnerID = target.OwnerAccountID;

                // The collection records the move target before the dialog runs.
                WSSystem.GetSystem().GetGlobalObj().CardCollection.SetMoveTargetCate(cate_item);
                // Cards leaving the local recycle bin may go to any other category. Cards from
                // anywhere else are not moved onto the local root or the private All category.
                if (source.ID != (WCSpecCategory.ConvertID2String(WCSpecCate.SPCATE_LOCAL_RECYCLEBIN)))
                {
                    if (cate_item.ID != (WCSpecCategory.ConvertID2String(WCSpecCate.SPCATE_LOCAL_ROOT))
                        && cate_item.ID != all_id)
                    {
                        // Sync work is switched to unsync mode for the whole move and restored
                        // only after ShowDialog returns, because the modal dialog blocks until the
                        // move is over.
                        WSSystem.GetSystem().GetCommand().RunGoogleSyncWork(GoogleSyncWork.UnsyncMode);
                        ProgressDialog dlg = new ProgressDialog(movecards, cate_item, ProgressDialog.LocalWorkType.MoveCard, WCLabelID.LABEL_ZERO, false);
                        // Owning the dialog by the panel's window keeps the modal dialog tied to
                        // that window.
                        dlg.Owner = Window.GetWindow(this);
                        dlg.ShowDialog();
                        WSSystem.GetSystem().GetCommand().RunGoogleSyncWork(GoogleSyncWork.SyncMode);
                    }
                }
                else
                {
                    if (cate_item.ID != (WCSpecCategory.ConvertID2String(WCSpecCate.SPCATE_LOCAL_RECYCLEBIN)))
                    {
                        WSSystem.GetSystem().GetCommand().RunGoogleSyncWork(GoogleSyncWork.UnsyncMode);
                        ProgressDialog dlg = new ProgressDialog(movecards, cate_item, ProgressDialog.LocalWorkType.MoveCard, WCLabelID.LABEL_ZERO, false);
                        dlg.Owner = Window.GetWindow(this);
                        dlg.ShowDialog();
                        WSSystem.GetSystem().GetCommand().RunGoogleSyncWork(GoogleSyncWork.SyncMode);
                    }
                }
            }
        }

        #endregion --- DragDrop ---

        #region --- MouseMove ---
        /// <summary>
        /// MouseMove gets the source of the event, then uses the findAncestor method to get the TreeViewItem of the source.
        /// Assigns the value to the DraggedItem variable, starts the drag using TreeView.SelectedItem as the data to be dragged.
        /// These two events intiatiate the first step of the DragDrop events.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tvCategory_MouseMove(object sender, MouseEventArgs e)
        {
            // Without the left button held down, no drag can start, but the event is still marked
            // handled at the end.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                // A move reported at exactly the point where mouse capture was last lost is
                // ignored, so that move event does not start a drag on its own.
                Point currentpointAfterCapture = e.GetPosition(this);
                if (currentpointAfterCapture == mousePositionAfterCapture)
                    return;

                // startPoint and this position are both taken relative to null, so their
                // difference is a true pointer offset.
                Point currentPosition = e.GetPosition(null);
                Vector diff = startPoint - currentPosition;

                // A drag starts only after the pointer passes the system's minimum drag distance
                // on either axis; a smaller movement is treated as part of a click.
                if (Math.Abs(diff.X) > SystemParameters.MinimumHorizontalDragDistance ||
                     Math.Abs(diff.Y) > SystemParameters.MinimumVerticalDragDistance)
                {
                    TreeView ts = sender as TreeView;
                    TreeViewItem treeViewItem = FindAnchestor<TreeViewItem>((DependencyObject)e.OriginalSource);
                    if (ts == null || treeViewItem == null)
                        return;

                    SwitchCategoryType category_type = WSSystem.GetSystem().GetGlobalObj().SelectCategoryType;

                    // The dragged node is the tree's selected item, which the preceding click
                    // normally selected, not the item under the pointer. The value stays in the
                    // field for DragOver and DropToTarget.
                    draggedItem = ts.SelectedItem as CTreeNode;
                    if (draggedItem == null)
                        return;

                    // The default Other and All categories of the private and secretary views can
                    // never be dragged.
                    if (category_type == SwitchCategoryType.PrivateCategory)
                    {
                        if (draggedItem.ID == WCTDefaultCategory.defaultCate.Other.ID || draggedItem.ID == WCTDefaultCategory.defaultCate.All.ID)
                            return;
                    }
                    if (category_type == SwitchCategoryType.SecretaryCategory)
                    {
                        if (draggedItem.ID == SecretaryDefaultCate.defaultCate.Other.ID || draggedItem.ID == SecretaryDefaultCate.defaultCate.All.ID)
                            return;
                    }

                    // 秘書分類節點鎖定
                    if (draggedItem.IsFormSecretary)
                        return;

                    // Only the private and secretary views start a drag, so public categories
                    // can't be rearranged.
                    if ((category_type == SwitchCategoryType.PrivateCategory) || (category_type == SwitchCategoryType.SecretaryCategory))
                    {
                        DataObject dataObject = new DataObject(draggedItem);
                        CTreeNode node = treeViewItem.DataContext as CTreeNode;
                        // DoDragDrop blocks until the drop or cancel, so tvCategory_DragOver and
                        // tvCategory_Drop run before it returns; only Move is offered.
                        DragDrop.DoDragDrop(treeViewItem, dataObject, DragDropEffects.Move);
                    }
                }
            }
            // Every mouse move over the tree is marked handled, whether or not a drag started.
            e.Handled = true;
        }

        private void tvCategory_LostMouseCapture(object sender, MouseEventArgs e)
        {
            // Records where capture was lost, for the duplicate-move check in
            // tvCategory_MouseMove.
            mousePositionAfterCapture = e.GetPosition(this);
        }

        private void tvCategory_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The preview event fires before the TreeView handles the press, so the drag origin is
            // recorded even when an item selects itself on the click.
            startPoint = e.GetPosition(null);
        }
        #endregion --- MouseMove ---

        // Move one category node(movingNode) to another category node(dropTarget).
        private bool DropToTarget(CTreeNode dropTarget, CTreeNode movingNode)
        {
            // The checks run in a fixed order, and the first that fails returns false. Silent
            // refusals come first: null input, the same node, root-level nodes, and the default
            // Other categories as source or target. Checks that show a message come next. The
            // offline check comes just before the user is asked to confirm, and only a confirmed
            // move calls the server.
            SwitchCategoryType categoryType = WSSystem.GetSystem().GetGlobalObj().SelectCategoryType;

            if (dropTarget == null || movingNode == null)
                return false;
            else if (dropTarget.ID == movingNode.ID)
                return false;
            // 最高節點
            else if (myTree.IsRootLevelNodeId(movingNode.ID))
                return false;
            // 私人類別
            else if (categoryType == SwitchCategoryType.PrivateCategory && movingNode.ID == WCTDefaultCategory.defaultCate.Other.ID)
                return false;
            // 秘書類別
            else if (categoryType == SwitchCategoryType.SecretaryCategory && movingNode.ID == SecretaryDefaultCate.defaultCate.Other.ID)
                return false;
            // 私人類別
            else if (categoryType == SwitchCategoryType.PrivateCategory && dropTarget.ID == WCTDefaultCategory.defaultCate.Other.ID)
                return false;
            // 秘書類別
            else if (categoryType == SwitchCategoryType.SecretaryCategory && dropTarget.ID == SecretaryDefaultCate.defaultCate.Other.ID)
                return false;
            // 秘書分 節點鎖定
            else if (movingNode.IsFormSecretary)
            {
                // A secretary-origin node can never be moved, and in the private view nothing can
                // be dropped onto one; unlike the silent refusals above, these explain themselves
                // in a message box.
                string showmsg = WSSystem.GetSystem().GetUIString("WSACATEGORY.MLG", 60);
                ShowMessageBox(showmsg, MessageBoxButton.OK);
                return false;
            }
            else if (dropTarget.IsFormSecretary && categoryType == SwitchCategoryType.PrivateCategory)
            {
                string showmsg = WSSystem.GetSystem().GetUIString("WSACATEGORY.MLG", 61);
                ShowMessageBox(showmsg, MessageBoxButton.OK);
                return false;
            }
            // 目標是本身的子類別
            else if (movingNode.ContainsNode(dropTarget.ID))
                return false;
            // 移動源的父節點即為移動目標需判斷
            else if (dropTarget.IsDirectChild(movingNode.ID))
                return false;
            // 判斷拖移深度後是否大於3層
            else if ((movingNode.GetSubTreeHeight() + dropTarget.GetDepth()) > 3)
            {
                // Same depth rule as in DragOver, checked again at drop time: a subtree height of
                // 2 under a target at depth 2 makes 4 and is refused with a message.
                string showMsg = WSSystem.GetSystem().GetUIString("WSACATEGORY.MLG", 47);
                ShowMessageBox(showMsg, MessageBoxButton.OK);
                return false;
            }
            // 目標是否有相同類別名稱
            else if (dropTarget.ContainsSameDirectChildName(movingNode.Name))
            {
                // Only the target's direct children are compared by name; the moving node's name
                // is put into the message.
                string showMsg = String.Format(WSSystem.GetSystem().GetUIString("WSACATEGORY.MLG", 50), movingNode.Name);
                ShowMessageBox(showMsg, MessageBoxButton.OK);
                return false;
            }
            else if (WSSystem.GetSystem().IsOfflineMode)
            {
                // Offline mode stops the move before the confirmation, so the user is never asked
                // to confirm a move that can't reach the server.
                WSSystem.GetSystem().ShowOfflineMessageAndStatus(null);
                return false;
            }
            else
            {
                // isfinished becomes true only when the tree paste succeeds. needReloadAll stays
                // true except in the secretary not-found case below, which asks for a partial
                // reload.
                bool isfinished = false;
                bool needReloadAll = true;
                try
                {
                    string showmsg = String.Format(WSSystem.GetSystem().GetUIString("WSACATEGORY.MLG", 48), movingNode.Name, dropTarget.Name);
                    // Answering No skips the server call and the reload, but still clears
                    // draggedItem below.
                    MessageBoxResult result = ShowMessageBox(showmsg, MessageBoxButton.YesNo);
                    if (result == MessageBoxResult.Yes)
                    {
                        GlobalData gd = new GlobalData();
                        // The server move comes first and receives the target's owner account.
                        // Local state changes only after it succeeds.
                        WAResult wa_result = WSSystem.GetSystem().GetWebService().GetMultiLayerCateInfo().Categorymove(movingNode.ID, dropTarget.ID, dropTarget.OwnerAccountID, ref gd);
                        if (wa_result.Success)
                        {
                            // The secretary view only moves the node in the tree. Other views
                            // first set the parent in the local database and move the tree node
                            // only if that succeeds, so the tree and the database do not differ.
                            if (categoryType == SwitchCategoryType.SecretaryCategory)
                            {
                                //進行節點移動
                                myTree.Cut(movingNode);
                                // Cut marks the node and Paste moves it under the target ID.
                                // Paste's result becomes the method's return value.
                                isfinished = myTree.Paste(dropTarget.ID);
                            }
                            else
                            {
                                WSResult ret_DB = WSSystem.GetSystem().GetDB().SetCategoryParentID(WSSystem.GetSystem().GetCurrProject().DBID, movingNode.ID, dropTarget.ID);
                                if (ret_DB.Success)
                                {
                                    //進行節點移動
                                    myTree.Cut(movingNode);
                                    isfinished = myTree.Paste(dropTarget.ID);
                                }
                            }
                        }
                        else
                        {
                            string messageBoxShow = null;

                            // Known return codes are turned into specific messages. For any other
                            // code, GetGeneralWebErrorMessage is called and messageBoxShow stays
                            // null, so this method shows no box.
                            switch (wa_result.RetCode)
                            {
                                // 類別存在相同名稱
                                case (int)WebApiRetCode.MultiLayerCategoryDuplicate:
                                    messageBoxShow = String.Format(WSSystem.GetSystem().GetUIString("WSACATEGORY.MLG", 50), movingNode.Name);
                                    break;
                                //40428 類別最大深度超過四層
                                case 428:
                                    // Code 428 reuses the depth-limit message shown by the local
                                    // depth check.
                                    messageBoxShow = WSSystem.GetSystem().GetUIString("WSACATEGORY.MLG", 47);
                                    break;
                                // 404 節點移動 不存在或已異動
                                case (int)WebApiRetCode.NOTFOUND:
                                    // In the secretary view, a node that was not found gets a
                                    // partial reload and a message that depends on whether the
                                    // node still counts cards: a count above zero shows the
                                    // account-name message, and zero shows the general one.
                                    if (categoryType == SwitchCategoryType.SecretaryCategory)
                                    {
                                        needReloadAll = false;
                                        if (movingNode.Count > 0)
                                        {
                                            string email = WSSystem.GetSystem().GetGlobalObj().LoginInfo.data.accountInfo.name;
                                            messageBoxShow = String.Format(WSSystem.GetSystem().GetUIString("WSACATEGORY.mlg", 71), email);
                                        }
                                        else
                                        {
                                            messageBoxShow = WSSystem.GetSystem().GetUIString("WSACATEGORY.mlg", 66);
                                        }

                                        // The first selected card is announced again so the card
                                        // list and detail views reload after the tree changed.
                                        List<WSCard> list_SelectedCard = WSSystem.GetSystem().GetGlobalObj().CardCollection.GetSelectCards(false);
                                        if (list_SelectedCard.Count > 0)
                                        {
                                            WSSystem.GetSystem().GetEvent().NotifyCardSelectedChange(this, list_SelectedCard.First());
                                            WSSystem.GetSystem().GetEvent().NotifyListViewReloadData(list_SelectedCard.First().CardID);
                                        }
                                    }
                                    else
                                        messageBoxShow = WSSystem.GetSystem().GetUIString("WSACATEGORY.mlg", 66);
                                    break;
                                default:
                                    GetGeneralWebErrorMessage(wa_result);
                                    break;
                            }

                            if (messageBoxShow != null)
                                ShowMessageBox(messageBoxShow, MessageBoxButton.OK);
                        }
                        // Whether the call succeeded or failed, NeedReloadCategory decides if the
                        // tree is rebuilt from the result.
                        if (NeedReloadCategory(wa_result))
                            ReloadMultiCategory(false, false, needReloadAll);
                    }

                    // draggedItem is cleared only on this confirmation path; the earlier refusals
                    // leave it set until the next drag replaces it.
                    draggedItem = null;
                }
                catch (Exception ex)
                {
                    // An exception is logged, and the method returns whatever isfinished held at
                    // that point.
                    WriteLog(LOG_LEVEL.ERROR, "Move tree node fail: " + ex.Message);
                }
                return isfinished;
            }
        }

        /// <summary>
        /// Walks up the visual tree from the hit element until it finds an element of type T, such
        /// as the TreeViewItem around a clicked text. It returns the element itself when it already
        /// is a T, and null after passing the root.
        /// </summary>
        private static T FindAnchestor<T>(DependencyObject current)
                where T : DependencyObject
        {
            do
            {
                if (current is T)
                {
                    return (T)current;
                }
                // VisualTreeHelper.GetParent follows visual parents only.
                current = VisualTreeHelper.GetParent(current);
            }
            while (current != null);
            return null;
        }

        #endregion ----- Event Handler -----

        /// <summary>
        /// The handler splits by view. In the private and secretary views, a selection is passed on
        /// at once. In the public view it starts a background load of shared contacts.
        /// </summary>
        private void tvCategory_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (WSSystem.GetSystem().GetGlobalObj() != null)
            {
                CTreeNode selectedItem = tvCategory.SelectedItem as CTreeNode;
                // The selection is stored in TempselectedItem because the worker methods and the
                // completion handler read it there instead of reading the TreeView.
                TempselectedItem = selectedItem;

                if (WSSystem.GetSystem().GetGlobalObj().SelectCategoryType == SwitchCategoryType.PrivateCategory
                    || WSSystem.GetSystem().GetGlobalObj().SelectCategoryType == SwitchCategoryType.SecretaryCategory)
                {
                    // While the pinned favourites button is checked, tree selection does not
                    // change the category. Otherwise the favourite list selection is cleared
                    // before OnCategoryChanged runs.
                    if (selectedItem != null && !isPinnedButtonChecked)
                    {
                        FavoriteUncheckedListBox.SelectedItem = null;
                        OnCategoryChanged(selectedItem);
                    }
                }
                else if (WSSystem.GetSystem().GetGlobalObj().SelectCategoryType == SwitchCategoryType.PublicCategory)
                {
                    // when select category node, category browser will display cards under this node.
                    if (selectedItem != null)
                    {
                        // 右側出現正在loading 的hint頁面
                        System.Threading.Thread.Sleep(0);
                        // The loading indicator is shown before the worker starts, and the
                        // completion handler does not hide it.
                        WSSystem.GetSystem().GetEvent().NotifyShowLoadingIcon(this, Visibility.Visible, "tvCategory_SelectedItemChanged");
                        WSSystem.GetSystem().GetEvent().NotifySetMiddleButtomVisible(this, false);
                        // A selection made while a load is running only sets the pending flag, and
                        // PublicWorker_RunWorkerCompleted then runs the worker again. Several
                        // quick selections collapse into one extra load for the latest node.
                        if (publicWorker != null && publicWorker.IsBusy)
                        {
                            publicWorkerPending = true;
                            return;
                        }
                        // Each new load gets a new worker, which replaces the one in publicWorker.
                        BackgroundWorker bw = new BackgroundWorker();
                        bw.DoWork += new DoWorkEventHandler(PublicWorker_DoWork);
                        bw.RunWorkerCompleted += new RunWorkerCompletedEventHandler(PublicWorker_RunWorkerCompleted);
                        publicWorker = bw;
                        bw.RunWorkerAsync();
                    }
                }
            }
        }

        /// <summary>
        /// The worker that loads the current public selection; the pending rerun reuses it.
        /// </summary>
        private BackgroundWorker publicWorker;
        /// <summary>
        /// Set when the selection changed during a load; reset by the completion handler before it
        /// reruns the worker.
        /// </summary>
        private bool publicWorkerPending;

        /// <summary>
        /// The worker was started from the UI thread, so this handler runs there and may touch
        /// controls and raise UI events.
        /// </summary>
        private void PublicWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // A newer selection arrived while this run was busy; load it instead of showing stale results.
            if (publicWorkerPending)
            {
                publicWorkerPending = false;
                // Inside the completed handler the worker is no longer busy, so it can start
                // again. DoWork then reads TempselectedItem, which already holds the latest
                // selection, and the results of the finished run are not shown.
                publicWorker.RunWorkerAsync();
                return;
            }

            // bError is set by addShareCard when the web call reports failure.
            if (bError)
            {
                WSSystem.GetSystem().GetWebService().ErrorMsg(publicResult, false, null, false); // show error msg.
            }

            WSSystem.GetSystem().GetWebService().GetPublicContactInfo().ProductCommpanyCardList();
            WSSystem.GetSystem().GetEvent().NotifyWebPageChange(this);

            // TempselectedItem is not null here because addShareCard falls back to the first root
            // node.
            TempselectedItem.IsExpand = true;
        }

        /// <summary>
        /// Runs on a thread pool thread. It prepares the paging state for the selected public node,
        /// then fetches the first page through addShareCard.
        /// </summary>
        private void PublicWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // get webpage Share Card

            try
            {
                UpdatedSearchLayout();
                currentSelectedItem = null;

                // The selection is recorded as the last company category and as the collection's
                // selected node; addShareCard reads the owner and category ID from
                // selectCTreeNode.
                WSSystem.GetSystem().LastSelectedCompanyCategory = TempselectedItem.ID;
                WSSystem.GetSystem().GetGlobalObj().CardCollection.selectCTreeNode = TempselectedItem;
                WSSystem.GetSystem().GetGlobalObj().CardCollection.WebAccountShareCardCnt = TempselectedItem.Count;
                // 公用名片分頁
                if (TempselectedItem.Count > WSSystem.PerPageNumber)
                {
                    // The page count is rounded up: 45 cards at 20 per page give 45 / 20 = 2 plus
                    // 1 for the remainder of 5, so 3 pages. 40 cards give exactly 2 pages.
                    int tmp = 0;
                    if (TempselectedItem.Count % WSSystem.PerPageNumber > 0)
                    {
                        tmp = 1;
                    }

                    WSSystem.GetSystem().GetGlobalObj().CardCollection.iPublicTotalCnt = TempselectedItem.Count / WSSystem.PerPageNumber + tmp;
                }
                else
                {
                    // A node with no more cards than one page holds, zero included, counts as one
                    // page.
                    WSSystem.GetSystem().GetGlobalObj().CardCollection.iPublicTotalCnt = 1;
                }

                // A new selection always starts on the first page.
                WSSystem.GetSystem().GetGlobalObj().CardCollection.iCurrentWebPage = 1;

                addShareCard();
            }
            catch (Exception ex)
            {
                // Errors here are only written to the console, and the completion handler still
                // runs.
                Console.WriteLine(ex);
            }
        }

        /// <summary>
        /// Builds the request for the selected public node and fills the web service's
        /// list_SharedContacts. publicResult and bError are left for the completion handler.
        /// </summary>
        private void addShareCard()
        {
            try
            {
                // bError is reset first, so a flag from an earlier run is not kept.
                bError = false;

                // With no selection, the first root node is used.
                if (TempselectedItem == null)
                    TempselectedItem = myTree.RootNodes[0];

                WSBKernel.WSCard wsCard = new WSBKernel.WSCard(WSBKernel.CARD_USE_FOR.useForMobile);
                WAGetSharedContactsConfig get_shared_contacts_config = new WAGetSharedContactsConfig();
                get_shared_contacts_config.accountGuid = WSSystem.GetSystem().GetGlobalObj().CardCollection.selectCTreeNode.OwnerAccountID;
                get_shared_contacts_config.CategoryID = WSSystem.GetSystem().GetGlobalObj().CardCollection.selectCTreeNode.ID;

                // The collection is told that the category changed before its current category is
                // replaced.
                WSSystem.GetSystem().GetGlobalObj().CardCollection.IsChangeCategory = true;

                string OldCardID = "";
                if (WSSystem.GetSystem().GetGlobalObj().CardCollection.GetCurrentCard(true) != null)
                    OldCardID = WSSystem.GetSystem().GetGlobalObj().CardCollection.GetCurrentCard(true).CardID;

                // The query label is reset to the default label for the new category.
                WSSystem.GetSystem().GetDB().SetQueryLabelID(WSSystem.GetSystem().GetDefaultLabel());
                // The current category is cleared, then set to a fresh CateItem copied from the
                // node, together with the node's card count.
                WSSystem.GetSystem().GetGlobalObj().CardCollection.SetCurrentCategory(null);
                CateItem tmpCate = new CateItem();
                tmpCate.ID = TempselectedItem.ID;
                tmpCate.Name = TempselectedItem.Name;
                tmpCate.OwnerID = TempselectedItem.OwnerAccountID;
                WSSystem.GetSystem().GetGlobalObj().CardCollection.SetCurrentCategory(tmpCate);
                WSSystem.GetSystem().GetGlobalObj().CardCollection.SetCurrentCategoryCardsNum(TempselectedItem.Count);

                // The private view remembers the last category ID. A public node not owned by the
                // web-shared marker stores its category and owner account as the company
                // selection.
                if (WSSystem.GetSystem().GetGlobalObj().SelectCategoryType == SwitchCategoryType.PrivateCategory)
                    SetLastCategoryID(TempselectedItem.ID);
                else if (TempselectedItem.OwnerAccountID != PublicCategoryType.WEB_SHARED_CATEGORY.ToString())
                {
                    WSSystem.GetSystem().GetGlobalObj().CardCollection.selectCompanyCateID = TempselectedItem.ID;
                    WSSystem.GetSystem().GetGlobalObj().CardCollection.selectAccountID = TempselectedItem.OwnerAccountID;
                }
                WAGetSharedContactsConfig.PageInfo pageinfo = new WAGetSharedContactsConfig.PageInfo();
                WAGetSharedContactsConfig.IntervalFilter intervalFilter = new WAGetSharedContactsConfig.IntervalFilter();

                // Page size and sort order come from the web service's current list settings.
                pageinfo.ascendingOrder = WSSystem.GetSystem().GetWebService().listSortDirection == WACONTACTSORTDIRECTION.ASCENDING ? true : false;
                pageinfo.fieldOrderBy = WSSystem.GetSystem().GetWebService().Contactoderby;
                pageinfo.numberPerPage = WSSystem.PerPageNumber;
                intervalFilter.timeEnd = null;
                intervalFilter.timeStart = null;
                // The stored integer is converted to the DateRange enum, and intervalfilterProc
                // turns it into the request's time filter.
                WSBSystem.WebService.DateRange enumDateRange = (WSBSystem.WebService.DateRange)Enum.ToObject(typeof(WSBSystem.WebService.DateRange), WSSystem.GetSystem().GetGlobalObj().CardCollection.iCurrentDateRange);
                get_shared_contacts_config.intervalFilter = WSSystem.GetSystem().GetWebService().intervalfilterProc(enumDateRange);
                // The page index is zero-based. Page 3 gives index 2, and page 0 would give -1,
                // which is clamped to 0. A company modify page always asks for index 0.
                pageinfo.pageIndex = WSSystem.GetSystem().GetGlobalObj().CardCollection.IsCompanyModifyPage ? 0 : WSSystem.GetSystem().GetGlobalObj().CardCollection.iCurrentWebPage - 1;
                if (pageinfo.pageIndex < 0) pageinfo.pageIndex = 0;
                get_shared_contacts_config.pageInfo = pageinfo;

                WSBSystem.NormalSearch.ClientContactsimpleinfoSortField normalSortField;
                WebApiLib.SearchContactVo.CONTACTSIMPLEINFOSORTFIELD advancedSortField;

                // The sort field is mapped to the matching values of the two search APIs; any
                // other field falls back to last-modified date.
                switch (WSSystem.GetSystem().GetWebService().Contactoderby)
                {
                    case WACONTACTORDERBY.FIRSTNAME:
                        normalSortField = WSBSystem.NormalSearch.ClientContactsimpleinfoSortField.FIRSTNAME;
                        advancedSortField = WebApiLib.SearchContactVo.CONTACTSIMPLEINFOSORTFIELD.FIRSTNAME;
                        break;
                    case WACONTACTORDERBY.LASTNAME:
                        normalSortField = WSBSystem.NormalSearch.ClientContactsimpleinfoSortField.LASTNAME;
                        advancedSortField = WebApiLib.SearchContactVo.CONTACTSIMPLEINFOSORTFIELD.LASTNAME;
                        break;
                    case WACONTACTORDERBY.FIRSTCREATEDDATE:
                        normalSortField = WSBSystem.NormalSearch.ClientContactsimpleinfoSortField.FIRSTCREATEDDATE;
                        advancedSortField = WebApiLib.SearchContactVo.CONTACTSIMPLEINFOSORTFIELD.FIRSTCREATEDDATE;
                        break;
                    case WACONTACTORDERBY.LASTMODIFIEDDATE:
                        normalSortField = WSBSystem.NormalSearch.ClientContactsimpleinfoSortField.LASTMODIFIEDDATE;
                        advancedSortField = WebApiLib.SearchContactVo.CONTACTSIMPLEINFOSORTFIELD.LASTMODIFIEDDATE;
                        break;
                    default:
                        normalSortField = WSBSystem.NormalSearch.ClientContactsimpleinfoSortField.LASTMODIFIEDDATE;
                        advancedSortField = WebApiLib.SearchContactVo.CONTACTSIMPLEINFOSORTFIELD.LASTMODIFIEDDATE;
                        break;
                }

                // The list is replaced before any call, so a failed or throwing request leaves an
                // empty list, not the previous node's cards.
                WSSystem.GetSystem().GetWebService().list_SharedContacts = new List<WSCard>();
                // A keyword search or an advanced search overrides browsing by category.
                if (WSSystem.GetSystem().GetGlobalObj().isPublicSearch == PublicSearch.NormalSearch)
                {
                    // An active keyword search replaces browsing by category, using the same page
                    // and sort settings.
                    publicResult = WSSystem.GetSystem().GetWebService().GetNormalSearchInfo().RunSearchPublicContactbyKeywordSorted(
                        WSSystem.GetSystem().GetGlobalObj().SearchKey,
                        pageinfo.pageIndex,
                        WSSystem.PerPageNumber,
                        normalSortField,
                        WSSystem.GetSystem().GetWebService().listSortDirection == WACONTACTSORTDIRECTION.ASCENDING ? WSBSystem.NormalSearch.ClientsortDirection.ascending : WSBSystem.NormalSearch.ClientsortDirection.descending,
                        out WSSystem.GetSystem().GetWebService().list_SharedContacts);
                }
                else if (WSSystem.GetSystem().GetGlobalObj().isPublicSearch == PublicSearch.AdvancedSearch)
                {
                    publicResult = WSSystem.GetSystem().GetWebService().GetAdvancedSearch().RunAdvSearchPublicContact(
                        WSSystem.GetSystem().GetGlobalObj().advSearchInfo,
                        pageinfo.pageIndex,
                        WSSystem.PerPageNumber,
                        advancedSortField,
                        WSSystem.GetSystem().GetWebService().listSortDirection == WACONTACTSORTDIRECTION.ASCENDING ? WebApiLib.SearchContactVo.SORTDIRECTION.ascending : WebApiLib.SearchContactVo.SORTDIRECTION.descending,
                        out WSSystem.GetSystem().GetWebService().list_SharedContacts);
                }
                else
                {
                    // Routing by node: a web-shared owner, or a category ID that starts with the
                    // enum name WWW, is fetched by account. The web-shared marker is replaced by a
                    // null account so it is not sent as an account ID.
                    if (get_shared_contacts_config.accountGuid == PublicCategoryType.WEB_SHARED_CATEGORY.ToString() || get_shared_contacts_config.CategoryID.IndexOf(PublicCategoryType.WWW.ToString()) == 0)
                    {
                        if (get_shared_contacts_config.accountGuid == PublicCategoryType.WEB_SHARED_CATEGORY.ToString())
                        {
                            get_shared_contacts_config.accountGuid = null;
                        }
                        publicResult = WSSystem.GetSystem().GetWebService().GetPublicContactInfo().GetSharedContactsByAccount(get_shared_contacts_config, out WSSystem.GetSystem().GetWebService().list_SharedContacts);
                    }
                    else
                    {
                        // A node with an owner account is fetched by category. A node without one
                        // is fetched by account, with its category ID used as the account ID.
                        if (get_shared_contacts_config.accountGuid != null)
                        {
                            publicResult = WSSystem.GetSystem().GetWebService().GetPublicContactInfo().GetContactsSharedByCategory(get_shared_contacts_config, out WSSystem.GetSystem().GetWebService().list_SharedContacts);
                        }
                        else
                        {
                            get_shared_contacts_config.accountGuid = get_shared_contacts_config.CategoryID;
                            publicResult = WSSystem.GetSystem().GetWebService().GetPublicContactInfo().GetSharedContactsByAccount(get_shared_contacts_config, out WSSystem.GetSystem().GetWebService().list_SharedContacts);
                        }
                    }
                }

                // Only a reported failure sets bError; an exception is logged below and leaves
                // bError false.
                if (!publicResult.Success)
                {
                    bError = true;
                }
            }
            catch (Exception ex)
            {
                WriteLog(LOG_LEVEL.ERROR, "addShareCard errorMsg: " + ex.Message);
            }
        }

        private void tvCategory_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Double clicks on the tree are marked handled and do not route further.
            e.Handled = true;
        }

        /// <summary>
        /// Handles expansion of any item, since the routed event bubbles up from nested items.
        /// </summary>
        private void tvCategory_Expanded(object sender, RoutedEventArgs e)
        {
            TreeViewItem item = e.OriginalSource as TreeViewItem;
            if (item != null && myTree != null)
            {
                CTreeNode nd = item.DataContext as CTreeNode;
                if (nd != null)
                {
                    // Only public categories are filled when expanded. After that,
                    // CollapseLastNodeOnExpand is called with the expanded node's ID.
                    if (WSSystem.GetSystem().GetGlobalObj().SelectCategoryType == SwitchCategoryType.PublicCategory)
                    {
                        ExpandCompanyCategory(nd);
                        myTree.CollapseLastNodeOnExpand(nd.ID);
                    }
                    // The event is marked handled for any item bound to a node, so ancestor items
                    // do not handle the same expansion again.
                    e.Handled = true;
                }
            }
        }
    }
}
