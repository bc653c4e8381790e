/*
 * Dialog that lets the user pick a destination category for moving either a keyword category or a
 * Pin, from a pruned copy of the category tree. On load it sets its localized labels and starts a
 * BackgroundWorker that, unless offline, checks the login token, reloads the tree through the
 * caller's delegate and, in Pin mode, reloads Pins too. On completion it either closes with an
 * error for a 401 token result, or clones the tree, removes nodes that must not be offered and
 * binds the roots to the tree view. OK maps the selection back to the caller's tree and exposes it
 * as resultNode. A static helper in the same file flags the TreeViewItem under a drag so styles
 * can highlight it.
 */
using Microsoft.Win32;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using WSBSystem;
using WSBKernel;

using System.IO.Packaging; // Package

using Image = System.Windows.Controls.Image;
using PixelFormat = System.Windows.Media.PixelFormat;
using System.Windows.Threading;
using DORVAVIA;
using System.ComponentModel;
using WSAUtilityUI;
using System.Windows.Markup;
using System.Windows.Media.Effects;

namespace WSACategory
{
    /// <summary>
    /// CategorySelectWindow.xaml 的交互逻辑
    /// </summary>
    public partial class CategorySelectWindow : Window
    {
        /// <summary>
        /// Set only by OKBtn_Click, to the node in _categoryTree whose ID matches the selected
        /// item; stays null after Cancel or closing without a selection.
        /// </summary>
        public CTreeNode resultNode;
        /// <summary>
        /// Node being moved; in keyword mode its branch is removed from the offered tree, and its
        /// ID is checked against the tree when the global type is Pin.
        /// </summary>
        CTreeNode _targetNode;
        readonly CategoryTree _categoryTree;
        /// <summary>
        /// Pruned copy bound to the tree view; selections are mapped back to _categoryTree by ID
        /// when OK is clicked.
        /// </summary>
        CategoryTree _clonedTree;

        bool _isPinManage = false; // 表示本次操作是否針對 PIN

        // 重新載入分類樹與 PIN 清單的 Delegate
        Func<bool, bool, bool, bool> _reloadTreeDelegate; 
        /// <summary>
        /// Supplied only by the Pin constructor; null in keyword mode, where DoWork never calls it.
        /// </summary>
        Func<WAResult> _reloadPinDelegate;

        /// <summary>
        /// Written on the worker thread in DoWork and read afterwards in RunWorkerCompleted.
        /// </summary>
        WAResult tokenResult;

        /// <summary>
        /// Keyword-mode constructor; with no Pin delegate, only the category tree is reloaded on
        /// load.
        /// </summary>
        public CategorySelectWindow(CTreeNode targetNode, CategoryTree categoryTree, Func<bool, bool, bool, bool> reloadTreeDelegate)
        {
            InitializeComponent();
            Loaded += MoveCategoryWindow_Loaded;
            this._targetNode = targetNode;
            this._categoryTree = categoryTree;
            this._isPinManage = false;  // 未指定 PIN 參數時表示本次操作是針對關鍵字 (而非 Pin)
            this._reloadTreeDelegate = reloadTreeDelegate;
            this._reloadPinDelegate = null;
        }

        /// <summary>
        /// Pin-mode constructor; the extra delegate and _isPinManage set to true switch the titles,
        /// the reload step, the pruning and the OK handling.
        /// </summary>
        public CategorySelectWindow(CTreeNode targetNode, CategoryTree categoryTree, Func<bool, bool, bool, bool> reloadTreeDelegate, Func<WAResult> reloadPinDelegate)
        {
            InitializeComponent();
            Loaded += MoveCategoryWindow_Loaded;
            this._targetNode = targetNode;
            this._categoryTree = categoryTree;
            this._isPinManage = true;  // 指定 PIN 參數時表示本次操作是針對 Pin (而非關鍵字)
            this._reloadTreeDelegate = reloadTreeDelegate;
            this._reloadPinDelegate = reloadPinDelegate;
        }

        /// <summary>
        /// Labels come from the UI string tables before the worker starts; the tree view stays
        /// empty until the worker completes.
        /// </summary>
        private void MoveCategoryWindow_Loaded(object sender, RoutedEventArgs e)
        {
            this.OKBtn.Content = WSSystem.GetSystem().GetUIString("WSAUtilityUI.MLG", (int)WSLABEL_DATA.OK_BTN_LABEL); // "確定";
            this.CancelBtn.Content = WSSystem.GetSystem().GetUIString("WSACATEGORY.MLG", (int)WSWARMING_DATA.CANCEL_BTN_LABEL); // "取消";

            if (this._isPinManage)  // 依操作對象修改抬頭與表單標題
            {
                this.Title = WSSystem.GetSystem().GetUIString("WSACATEGORY.MLG", (int)WSLABEL_DATA.PIN_MOVETO_LOCATION);// "移動到"; // Pin
                this.GroupBoxName.Header = WSSystem.GetSystem().GetUIString("WSACATEGORY.MLG", (int)WSLABEL_DATA.PIN_NEW_LOCATION);//  "要變更到的 Pin 位置：";
            }
            else  // 原關鍵字分類相關
            {
                this.Title = WSSystem.GetSystem().GetUIString("WSACATEGORY.MLG", (int)WSLABEL_DATA.MOVETO_LOCATION);// "移動到"; // 關鍵字
                this.GroupBoxName.Header = WSSystem.GetSystem().GetUIString("WSACATEGORY.MLG", (int)WSLABEL_DATA.NEW_LOCATION);// "要變更到的分類位置：";
            }

            // Token check and reloads run off the UI thread; BackgroundWorker raises
            // RunWorkerCompleted back on the UI thread, where the tree view can be filled.
            var backgroundTask = new BackgroundWorker();
            backgroundTask.DoWork += FetchTreeWorker_DoWork;
            backgroundTask.RunWorkerCompleted += FetchTreeWorker_RunWorkerCompleted;
            backgroundTask.RunWorkerAsync();
        }

        private void FetchTreeWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // In offline mode every network step is skipped and e.Cancel stays unset, so the
            // completed handler goes straight to building the tree.
            tokenResult = new WAResult();
            if (!WSSystem.GetSystem().IsOfflineMode)
            {
                // 先確認登入憑證是否有效
                tokenResult = WSSystem.GetSystem().GetWebService().CheckTokenIsInvalid(true, true);
                // A failed token check cancels the worker so the completed handler can see whether
                // the failure was 401 Unauthorized.
                if (tokenResult.Success)
                {
                    this._reloadTreeDelegate(true, true, true); // 確認成功後再重整分類樹，PIN 模式下再重整 PIN
                    // The tree reload's own return value is not used; in Pin mode tokenResult is
                    // replaced by the Pin reload result.
                    if (this._isPinManage)
                        tokenResult = this._reloadPinDelegate();
                }
                else
                    e.Cancel = true;
            }
        }

        private void FetchTreeWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Only a cancelled run whose result carries 401 closes the dialog and shows the error;
            // a cancelled run with any other code, say 500, still builds the tree from the current
            // _categoryTree.
            if (e.Cancelled && this.tokenResult.RetCode == (int)System.Net.HttpStatusCode.Unauthorized)
            {
                this.Close();
                WSSystem.GetSystem().GetWebService().ErrorMsg(this.tokenResult, false);
            }
            else
            {
                // The null-conditional leaves _clonedTree null when no tree was supplied, which
                // skips all pruning.
                _clonedTree = _categoryTree?.Clone();
                if (_clonedTree != null)
                {
                    // Expands the first root so its children show when the dialog opens; RootNodes
                    // must hold at least one node here.
                    _clonedTree.RootNodes[0].IsExpand = true;

                    // Which default category is hidden depends on the global type: under Keyword
                    // the Other keyword category is removed only when moving keywords, otherwise
                    // the Other secretary category is removed in both modes.
                    if (WSSystem.GetSystem().GetGlobalObj().SelectCategoryType == SwitchCategoryType.Keyword)
                    {
                        if (!_isPinManage)
                        {
                            // 不顯示「未關鍵字」分類
                            CTreeNode unCategoryNode = new CTreeNode(null, WCTDefaultCategory.defaultCate.Other.ID, "", CTreeNode.StickState.Empty, false);
                            _clonedTree.DeleteNode(unCategoryNode);
                        }
                    }
                    else
                    {
                        // 不顯示「隨身帶」分類
                        CTreeNode secreatryNode = new CTreeNode(null, SecretaryDefaultCate.defaultCate.Other.ID, "", CTreeNode.StickState.Empty, false);
                        _clonedTree.DeleteNode(secreatryNode);
                    }

                    // Keyword moves also drop secretary-derived nodes and the moving node's
                    // branch; Pin moves keep everything except the hidden default category.
                    if (!_isPinManage)
                    {
                        // Walks backward so RemoveAt does not shift indices still to be visited,
                        // e.g. removing index 3 of 5 leaves 0 to 2 in place; only direct children
                        // of the first root are checked.
                        for (int n = _clonedTree.RootNodes[0].Members.Count - 1; n >= 0; --n)
                        {
                            if (_clonedTree.RootNodes[0].Members[n].IsFormSecretary)
                                _clonedTree.RootNodes[0].Members.RemoveAt(n);
                        }

                        CTreeNode targetNode = _clonedTree.GetNode(_targetNode.ID); // 不可移動到自己或其子目錄底下
                        // A target ID that is not in the clone simply skips the branch removal.
                        if (targetNode != null)
                            _clonedTree.DeleteBranch(targetNode);
                    }
                }

                this.tvCategory.ItemsSource = _clonedTree.RootNodes;
                // When the global type is Pin and the target's ID no longer exists in the caller's
                // tree, a warning is shown and OK is disabled so no destination can be confirmed.
                if (_targetNode != null && !_categoryTree.ExistID(_targetNode.ID) && WSSystem.GetSystem().GetGlobalObj().SelectCategoryType == SwitchCategoryType.Pin)
                {
                    tbCategoryDiff.Text = WSSystem.GetSystem().GetUIString("WSACATEGORY.MLG", (int)WSWARMING_DATA.CATEGORY_DIFF);
                    OKBtn.IsEnabled = false;
                }

                // The progress bar is hidden and the buttons enabled only on this path; the 401
                // path closes the window instead.
                this.progressBar.Visibility = Visibility.Hidden;
                this.buttonPanel.IsEnabled = true;
            }
        }

        private void tvCategory_Expanded(object sender, RoutedEventArgs e)
        {

        }

        private void OKBtn_Click(object sender, RoutedEventArgs e)
        {
            // With nothing selected the click does nothing and the dialog stays open.
            CTreeNode selected = this.tvCategory.SelectedItem as CTreeNode;
            if (selected != null)
            {
                if (this._isPinManage)
                {
                    // In Pin mode the item selected in the tree view is flagged as pinned before
                    // its counterpart in _categoryTree is looked up by ID and returned.
                    selected.IsPinned = true;
                    this.resultNode = this._categoryTree.GetNode(selected.ID);
                    this.Close();
                }
                else  // 原關鍵字分類相關
                {
                    this.resultNode = this._categoryTree.GetNode(selected.ID);
                    this.Close();
                }
            }
        }

        private void CancelBtn_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }

    /// <summary>
    /// 用於treeview的背景上加入drop中的背景
    /// </summary>
    public static class TreeViewDropHighlighter
    {
        /// <summary>
        /// Shared by every TreeViewItem: the item the current drag is over and whether that drag
        /// allows a drop; the attached property is computed from these two fields.
        /// </summary>
        private static TreeViewItem _currentItem;
        private static bool _dropPossible;

        /// <summary>
        /// Read-only attached bool whose coerce callback ignores any stored value and recomputes it
        /// from the static fields, so calling InvalidateProperty on an item is what refreshes its
        /// flag.
        /// </summary>
        private static readonly DependencyPropertyKey IsPossibleDropTargetKey =
            DependencyProperty.RegisterAttachedReadOnly("IsPossibleDropTarget", typeof(bool), typeof(TreeViewDropHighlighter), new FrameworkPropertyMetadata(null, CalculateIsPossibleDropTarget));

        public static readonly DependencyProperty IsPossibleDropTargetProperty = IsPossibleDropTargetKey.DependencyProperty;

        /// <summary>
        /// Read accessor for the attached flag, for use by XAML triggers or bindings.
        /// </summary>
        public static bool GetIsPossibleDropTarget(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsPossibleDropTargetProperty);
        }

        /// <summary>
        /// True only for the item recorded as current while a drop is possible; every other item
        /// coerces to false.
        /// </summary>
        private static object CalculateIsPossibleDropTarget(DependencyObject item, object value)
        {
            if (item == _currentItem && _dropPossible)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Registered once for all TreeViewItems with handledEventsToo set, so the handlers run
        /// even after another handler marks the event handled; enter and over share OnDragEvent.
        /// </summary>
        static TreeViewDropHighlighter()
        {
            EventManager.RegisterClassHandler(typeof(TreeViewItem), UIElement.PreviewDragEnterEvent, new DragEventHandler(OnDragEvent), true);
            EventManager.RegisterClassHandler(typeof(TreeViewItem), UIElement.PreviewDragLeaveEvent, new DragEventHandler(OnDragLeave), true);
            EventManager.RegisterClassHandler(typeof(TreeViewItem), UIElement.PreviewDragOverEvent, new DragEventHandler(OnDragEvent), true);
            EventManager.RegisterClassHandler(typeof(TreeViewItem), UIElement.PreviewDropEvent, new DragEventHandler(OnDragDrop), true);
        }

        /// <summary>
        /// Clears and invalidates the old item first so it recomputes to false, then records the
        /// sender and invalidates it against the new flag; e.g. dragging from A to B with Copy
        /// effects makes A false and B true, and the order matters because coercion reads the
        /// static fields.
        /// </summary>
        private static void OnDragEvent(object sender, DragEventArgs args)
        {
            // Locks on the property object so updates to the shared fields do not interleave.
            lock (IsPossibleDropTargetProperty)
            {
                _dropPossible = false;
                if (_currentItem != null)
                {
                    DependencyObject dp = _currentItem;
                    _currentItem = null;
                    dp.InvalidateProperty(IsPossibleDropTargetProperty);
                }

                // A drop counts as possible only when the drag's Effects allow something other
                // than None.
                if (args.Effects != DragDropEffects.None)
                {
                    _dropPossible = true;
                }

                TreeViewItem tvi = sender as TreeViewItem;
                if (tvi != null)
                {
                    _currentItem = tvi;
                    _currentItem.InvalidateProperty(IsPossibleDropTargetProperty);
                }
            }
        }

        /// <summary>
        /// Works like OnDragEvent except _dropPossible stays false, so the item just left is still
        /// recorded as current but recomputes to false.
        /// </summary>
        private static void OnDragLeave(object sender, DragEventArgs args)
        {
            lock (IsPossibleDropTargetProperty)
            {
                _dropPossible = false;
                if (_currentItem != null)
                {
                    DependencyObject dp = _currentItem;
                    _currentItem = null;
                    dp.InvalidateProperty(IsPossibleDropTargetProperty);
                }

                TreeViewItem tvi = sender as TreeViewItem;
                if (tvi != null)
                {
                    _currentItem = tvi;
                    tvi.InvalidateProperty(IsPossibleDropTargetProperty);
                }
            }

        }

        /// <summary>
        /// With _dropPossible false, both the recorded item and the drop target recompute to false;
        /// _currentItem itself is left as it is.
        /// </summary>
        private static void OnDragDrop(object sender, DragEventArgs args)
        {
            lock (IsPossibleDropTargetProperty)
            {
                _dropPossible = false;
                if (_currentItem != null)
                {
                    _currentItem.InvalidateProperty(IsPossibleDropTargetProperty);
                }

                TreeViewItem tvi = sender as TreeViewItem;
                if (tvi != null)
                {
                    tvi.InvalidateProperty(IsPossibleDropTargetProperty);
                }
            }
        }

    }
}
