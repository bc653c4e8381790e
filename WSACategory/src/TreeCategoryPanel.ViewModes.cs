/*
 * Switches the category panel between the full category tree and a flat list of pinned categories,
 * and saves which mode and which pinned IDs were last used in the current project's settings. The
 * two radio-button handlers call SwitchTreeAndPinned. Tree mode restores the remembered selection.
 * Pinned mode asks the web service for the toggled categories through GetToggleCategories and
 * falls back to LoadPinnedSettingToUI when offline or when the call fails. These methods share
 * pinnedCategory, currentSelectedItem, selectedCategoryID and myTree. A converter at the end
 * computes how much width a tree item's name can use.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Management;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Data.SQLite;
using System.Threading;
using System.Windows.Threading;
using System.Windows.Markup;
using DORVAVIA;

using System.Timers;                                    // Take timers from Forms, not the Thread class
using System.Net;                                       // Object to receive and send message from and to Server
using System.Net.Sockets;                               // And Sockets
using System.Web;
using System.Reflection;
using WSABaseUI;
using WSAUtilityUI;
using WSBKernel;
using WSBGlobal;
using WSBSystem;
using WSBUtility;
using WebApiLib;
using System.Windows.Controls.Primitives;

namespace WSACategory
{
    /// <summary>
    /// TreeCategoryPanel.xaml 的互動邏輯
    /// </summary>
    public partial class TreeCategoryPanel : UserControl, IComponentConnector, IStyleConnector
    {
        public enum SecretaryType
        {
            ALL = 0,
            OTHER = 1,
            FAVORITE = 2,
            ACCOUT = 3,
            FROMSECRETARY = 4,
        }

        public delegate void TreeDelegate(CTreeNode FAVORITE, CTreeNode unChecked);

        private enum UpdateTreeType
        {
            NONE = 0,
            CLIENT_NOT_EXIT = 1,
            MODIFILYTIME_IS_UPDATA = 2,
            SERVER_NOT_EXIT = 3,
        }

        /// <summary>
        /// Marks the toggle as user-driven and shows the tree before anything else, so the category
        /// update below reads the tree's current selection.
        /// </summary>
        private void radioTree_Checked(object sender, RoutedEventArgs e)
        {
            WriteLog(LOG_LEVEL.RECORD, "radioTree is clicked.");
            m_bCheckRadioToggle = true;
            SwitchTreeAndPinned(true);

            // Must call this before update category because myTree need update first
            if (m_startupTreeClick)
            {
                SaveLastCategoryMode();
            }
            else
            {
                // On the first run m_startupTreeClick is false, so the saved mode is left as it
                // was and only the flag is set; every later run saves the mode.
                m_startupTreeClick = true;
            }

            if (WSSystem.GetSystem() != null)
            {
                // The category change is raised again only when there are no pinned categories; a
                // selected Favorite or Unchecked default category stands in when the tree has no
                // selection.
                if (pinnedCategory == null || pinnedCategory.Count == 0)
                {
                    if (myTree != null && myTree.RootNodes.Count > 0)
                    {
                        CTreeNode selectCategory = tvCategory.SelectedItem as CTreeNode;
                        if(selectCategory == null)
                            selectCategory = getSelectdefaultCategories();

                        if (selectCategory != null)
                        {
                            OnCategoryChanged(selectCategory);
                        }
                        else
                            WriteLog(LOG_LEVEL.HIGH, "radioTree_Checked() does not update category.");
                    }
                }
            }

            // Re-enables list-view insertion, which the pinned branch turns off when the pinned
            // list is empty.
            WSSystem.GetSystem().GetEvent().NotifyEnableListviewInsert(true);
        }

        /// <summary>
        /// Returns Favorite if it is selected, otherwise Unchecked if it is selected, otherwise
        /// null; a list with fewer than two entries also yields null.
        /// </summary>
        private CTreeNode getSelectdefaultCategories()
        {
            CTreeNode selectCategory = null;
            if(defaultCategories != null && defaultCategories.Count > 1)
            {
                // Index 0 is Favorite and index 1 is Unchecked.
                if(defaultCategories[0].IsSelected)
                {
                    selectCategory = defaultCategories[0];  // Favorite
                }
                else if(defaultCategories[1].IsSelected)
                {
                    selectCategory = defaultCategories[1];  // Unchecked
                }
            }

            return selectCategory;
        }

        private void radioPinned_Checked(object sender, RoutedEventArgs e)
        {
            WriteLog(LOG_LEVEL.RECORD, "radioPinned is clicked.");

            m_bCheckRadioToggle = true;
            // The search layout is updated before the switch, and the mode is saved after it,
            // because saving reads the resulting selection.
            UpdatedSearchLayout();

            SwitchTreeAndPinned(false);

            // Must call this after update category because getting selection
            SaveLastCategoryMode();

            // When no pinned categories were found, the global card collection is cleared and the
            // selection dropped, so cards from the category picked in the tree do not stay on
            // screen.
            if (pinnedCategory == null || pinnedCategory.Count == 0)
            {
                WSSystem.GetSystem().GetGlobalObj().CardCollection.Clear();
                currentSelectedItem = null;
            }
        }

        /// <summary>
        /// Sets the two radio buttons to opposite states and then switches explicitly. In WPF,
        /// changing IsChecked to true also raises that button's Checked handler, so the switch can
        /// run through the handler as well.
        /// </summary>
        public void SwitchTreeAndPinnedforInit(bool isTree)
        {
            radioTree.IsChecked = isTree;
            radioPinned.IsChecked = !isTree;

            SwitchTreeAndPinned(isTree);
        }

        /// <summary>
        /// Only IsEnabled is changed, never Visibility. Collapsed disables both buttons, while
        /// Visible or Hidden enables them. Nothing happens while radioToggleGrid is null.
        /// </summary>
        public void radioTreeVisible(Visibility isVisible)
        {
            if (radioToggleGrid != null)
            {
                if( isVisible == Visibility.Collapsed)
                {
                    radioTree.IsEnabled = false;
                    radioPinned.IsEnabled = false;
                }
                else
                {
                    radioTree.IsEnabled = true;
                    radioPinned.IsEnabled = true;
                }
            }
        }

        /// <summary>
        /// Any exception is logged and swallowed, so visibility changes made before the failure
        /// stay in place.
        /// </summary>
        private void SwitchTreeAndPinned(bool isTree)
        {
            try
            {
                if (isTree)
                {
                    treeViewGrid.Visibility = Visibility.Visible;
                    PinnedListBoxViewer.Visibility = Visibility.Collapsed;

                    // Auto select Root if none of the nodes is selected
                    PinnedListBox.SelectedItem = null;
                    if (currentSelectedItem == null)
                    {
                        if (root != null)
                            root.IsSelected = true;
                    }
                    else
                    {
                        // Selections made by a search are kept, because restoring the saved
                        // category ID would replace the search result.
                        if ((WSSystem.GetSystem().GetGlobalObj().SelectCategoryType != SwitchCategoryType.SearchSelectCategory)
                            && (WSSystem.GetSystem().GetGlobalObj().SelectCategoryType != SwitchCategoryType.SearchSelectAll))
                        {
                            GetLastCategoryID(ref selectedCategoryID);
                            SelectCateory(selectedCategoryID);
                        }
                    }

                }
                else
                {
                    treeViewGrid.Visibility = Visibility.Collapsed;
                    PinnedListBoxViewer.Visibility = Visibility.Visible;

                    // Online, the server's toggled list is used; offline or after a failed call,
                    // the list is rebuilt from the locally saved IDs.
                    if (!WSSystem.GetSystem().IsOfflineMode)
                    {
                        WAResult webResult = GetToggleCategories();
                        if (webResult.Success)
                        {
                            PinnedNode selectPinnedItem = null;         // Temp variable, use to mark if the current selected item is a pinnedNode.
                            // Matches the current selection to a pinned node by ID; FirstOrDefault
                            // gives null when no pinned node has that ID.
                            if (pinnedCategory != null && pinnedCategory.Count > 0 && currentSelectedItem != null)
                                selectPinnedItem = (from x in pinnedCategory where x._treeNode.ID == currentSelectedItem.ID select x).FirstOrDefault();

                            if (selectPinnedItem != null)
                            {
                                selectPinnedItem.IsSelected = true;
                            }
                            else
                            {
                                // Auto select The first if none of the nodes is selected
                                if (PinnedListBox.Items != null && PinnedListBox.Items.Count > 0)
                                    PinnedListBox.SelectedIndex = 0;
                            }

                            PinnedListBox.ItemsSource = pinnedCategory;
                        }
                        else
                        {
                            WriteLog(LOG_LEVEL.HIGH, "Cannot get pinned categories online, code:" + webResult.RetCode);
                            LoadPinnedSettingToUI();
                        }
                    }
                    else
                    {
                        LoadPinnedSettingToUI();
                    }
                }
            }
            catch (Exception em)
            {
                WriteLog(LOG_LEVEL.ERROR, "SwitchTreeAndPinned error msg : " + em.Message);
            }

        }

        /// <summary>
        /// Fetches the toggled category GUIDs and looks up each one in myTree. Each match is marked
        /// IsPinned, wrapped in a PinnedNode and added to pinnedCategory on the dispatcher thread.
        /// GUIDs missing from the tree are logged and skipped. After a successful call, the last
        /// category is selected again and the ID list is saved, so offline mode can load the same
        /// list later.
        /// </summary>
        private WAResult GetToggleCategories()
        {
            WAResult webResult = new WAResult();
            GetOneLayerListResult results = new GetOneLayerListResult();

            if (WSSystem.GetSystem().GetWebService() != null)
            {
                webResult = WSSystem.GetSystem().GetWebService().GetMultiLayerCateInfo().GetToggledList(ref results);
                // The existing pinned nodes are cleared before the result is checked, so a failed
                // call leaves the list empty until the caller refills it from settings.
                if (!this.Dispatcher.CheckAccess())
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        UnPinClearAllExistingNodes();
                    }));
                else
                    UnPinClearAllExistingNodes();

                if (webResult.Success)
                {
                    foreach (GetOneLayerListResult.Datum resultCate in results.data)
                    {
                        CTreeNode updatedNode = myTree.GetNode(resultCate.guid);
                        if (updatedNode != null)
                        {
                            updatedNode.IsPinned = true;
                            PinnedNode updatedPinnedNode = new PinnedNode(updatedNode);
                            if (!this.Dispatcher.CheckAccess()) // CheckAccess returns true if you're on the dispatcher thread
                                this.Dispatcher.Invoke(new Action(() =>
                                {
                                    pinnedCategory.Add(updatedPinnedNode);
                                }));
                            else
                                pinnedCategory.Add(updatedPinnedNode);

                        }
                        else
                            WriteLog(LOG_LEVEL.ERROR, "GetToggleCategories() cannot find node id:" + resultCate.guid + " in myTree.");
                    }

                    // Reloads the saved category ID and selects it on the UI thread, because
                    // SelectCateory works on controls.
                    GetLastCategoryID(ref selectedCategoryID);
                    if (!this.Dispatcher.CheckAccess())
                        this.Dispatcher.Invoke(new Action(() =>
                        {
                            SelectCateory(selectedCategoryID);
                        }));
                    else
                        SelectCateory(selectedCategoryID);

                    // Saving here keeps PinnedCategory.setting in step with the server for the
                    // offline fallback.
                    SavePinnedSetting();
                }
            }

            // Check for only pinnedCategory will use nullCardPage.
            if (pinnedCategory.Count == 0 && isPinnedButtonChecked)
                WSSystem.GetSystem().GetEvent().NotifyEnableListviewInsert(false);
            else
                WSSystem.GetSystem().GetEvent().NotifyEnableListviewInsert(true);

            return webResult;
        }

        /// <summary>
        /// True hides every pinned-mode control and shows only the tree. False restores the
        /// controls but always forces tree mode rather than restoring the saved mode.
        /// </summary>
        public void SwitchToTreeOnlyView(bool showTreeOnly)
        {
            if (showTreeOnly)
            {
                radioToggleGrid.Visibility = Visibility.Collapsed;
                FavoriteUncheckedListBox.Visibility = Visibility.Collapsed;
                separator1.Visibility = Visibility.Collapsed;
                PinnedListBoxViewer.Visibility = Visibility.Collapsed;
                treeViewGrid.Visibility = Visibility.Visible;
            }
            else
            {
                radioToggleGrid.Visibility = Visibility.Visible;
                FavoriteUncheckedListBox.Visibility = Visibility.Visible;
                separator1.Visibility = Visibility.Visible;
                SwitchTreeAndPinnedforInit(true);
            }
        }

        /// <summary>
        /// Rebuilds the pinned list from the project setting in stored order and silently skips IDs
        /// that no longer exist in myTree. Nodes are added directly, without the dispatcher
        /// marshaling used in GetToggleCategories.
        /// </summary>
        private void LoadPinnedSettingToUI()
        {
            // Clear the pinnedCategory
            UnPinClearAllExistingNodes();

            List<string> pinnedNodeIDs = new List<string>();
            WSSystem.GetSystem().GetCurrProject().GetSettingValue("PinnedCategory.setting", ref pinnedNodeIDs);

            if (pinnedNodeIDs != null&& pinnedNodeIDs.Count > 0)
            {
                foreach (var item in pinnedNodeIDs)
                {
                    CTreeNode tempNode = myTree.GetNode(item);
                    if (tempNode != null )
                    {
                        tempNode.IsPinned = true;
                        PinnedNode pinnedNode = new PinnedNode(tempNode);
                        pinnedCategory.Add(pinnedNode);
                    }
                }
            }

            // Marks the first pinned node whose ID equals the current selection.
            if (currentSelectedItem != null)
            {
                foreach (var x in pinnedCategory)
                {
                    if (x.ID == currentSelectedItem.ID)
                    {
                        x.IsSelected = true;
                        break;
                    }
                }
            }

            // Check for only pinnedCategory will use nullCardPage.
            if (pinnedCategory.Count == 0 && isPinnedButtonChecked)
                WSSystem.GetSystem().GetEvent().NotifyEnableListviewInsert(false);
            else
                WSSystem.GetSystem().GetEvent().NotifyEnableListviewInsert(true);
        }

        /// <summary>
        /// Writes the pinned IDs in list order, which LoadPinnedSettingToUI later reads back in the
        /// same order. Returns whatever SetSettingValue reports.
        /// </summary>
        private bool SavePinnedSetting()
        {
            List<string> pinnedNodeIDs = new List<string>();

            foreach (var x in pinnedCategory)
            {
                pinnedNodeIDs.Add(x.ID);
            }

            return WSSystem.GetSystem().GetCurrProject().SetSettingValue("PinnedCategory.setting", pinnedNodeIDs);
        }

        /// <summary>
        /// If IsPinnedMode cannot be parsed, TryParse leaves isPinnedChecked false and the tree is
        /// shown. For example, a stored "True" with an empty pinned ID list also falls back to the
        /// tree.
        /// </summary>
        public void LoadLastCategoryModeToUI()
        {
            String lastToggle;
            bool isPinnedChecked = false;

            WSSystem.GetSystem().GetCurrProject().GetSettingValue("ClientUI", "Category", "IsPinnedMode", out lastToggle);

            if (bool.TryParse(lastToggle, out isPinnedChecked))
            {
                // Check if pinned list is emtpy
                if (isPinnedChecked)
                {
                    List<string> pinnedNodeIDs = new List < string>();
                    WSSystem.GetSystem().GetCurrProject().GetSettingValue("PinnedCategory.setting", ref pinnedNodeIDs);

                    if (pinnedNodeIDs != null && pinnedNodeIDs.Count > 0)
                        isPinnedChecked = true;
                    else
                        isPinnedChecked = false;
                }
            }

            SwitchTreeAndPinnedforInit(!isPinnedChecked);
        }

        private void SaveLastCategoryMode()
        {
            bool isPinned = isPinnedButtonChecked;
            // Stored as bool.ToString(), that is "True" or "False", which bool.TryParse in
            // LoadLastCategoryModeToUI reads back.
            WSSystem.GetSystem().GetCurrProject().SetSettingValue("ClientUI", "Category", "IsPinnedMode", isPinned.ToString());
        }


        /// <summary>
        /// Closes each management dialog that is currently held; null references are skipped.
        /// </summary>
        public void ForceCloseCategoryManageDlg()
        {
            if (acd != null)
                acd.Close();
            if (csw != null)
                csw.Close();
            if (pcm != null)
                pcm.Close();
        }

        public void SelectAfterCardInsert()
        {
            // After a card is inserted, selection moves to the default Other category.
            string id = WCTDefaultCategory.defaultCate.Other.ID;
            SelectCateory(id);
        }

        /// <summary>
        /// These wrappers call the click handlers with null sender and event args, so those
        /// handlers run without any event data.
        /// </summary>
        public void AddItem()
        {
            AddItem_Click(null, null);
        }
        public void RenameItem()
        {
            RenameItem_Click(null, null);
        }
        public void DeleteItem()
        {
            DeleteItem_Click(null, null);
        }

        /// <summary>
        /// Read-only view of m_isFocused.
        /// </summary>
        public bool IsGetFocus
        {
            get
            {
                return m_isFocused;
            }
        }

        /// <summary>
        /// adding avision category
        /// </summary>
        /// <param name="scannerName"></param>
        /// <param name="categoryId"></param>
        /// <returns></returns>
        public bool TryAddAvisionCategory(string scannerName, out string categoryId)
        {
            // check exist
            var ScannerCategoryName = "From " + scannerName;
            
            // Only direct children of root are checked, by exact, case-sensitive name; for a
            // scanner named X the category is "From X". An existing match is selected and its ID
            // returned; otherwise a new node is added under root.
            foreach (CTreeNode child in root.Members)
            { 
                if (child.Name == ScannerCategoryName)
                {
                    categoryId = child.ID;
                    SelectCateory(child.ID);
                    return true;
                }                    
            }
            
            return AddNewNodeAt(ScannerCategoryName, root, out categoryId, true);
        }
        
        /// <summary>
        /// Show the error message of a web result
        /// </summary>
        /// <param name="webResult"></param>
        void GetGeneralWebErrorMessage(WAResult webResult)
        {
            // The owner window is passed only on the UI thread, since Window.GetWindow needs
            // dispatcher access; other threads show the error without an owner.
            if (this.Dispatcher.CheckAccess())
            {
                WSSystem.GetSystem().GetWebService().ErrorMsg(webResult, false, Window.GetWindow(this), false);

            }
            else
            {
                WSSystem.GetSystem().GetWebService().ErrorMsg(webResult, false, null, false);
            }
        }

        /// <summary>
        /// Check if need reload the categories from the server
        /// </summary>
        /// <param name="webResult"></param>
        /// <returns></returns>
        bool NeedReloadCategory(WAResult webResult)
        {
            // Returns false only for HTTP 401 Unauthorized; every other code, including success,
            // returns true.
            if (webResult.RetCode == (int)System.Net.HttpStatusCode.Unauthorized)
            {
                return false;
            }
            return true;
        }


        private void WriteLog(LOG_LEVEL logLevel, string message)
        {
            // Every entry is tagged with the TreeCategoryPanel source name.
            WSSystem.GetSystem().WriteLog("TreeCategoryPanel", logLevel, message);
        }

        private MessageBoxResult ShowMessageBox(string errorString, MessageBoxButton buttons = MessageBoxButton.OK)
        {
            // Uses the same owner-window rule as GetGeneralWebErrorMessage; the default is an OK
            // button with no icon.
            if (this.Dispatcher.CheckAccess())
            {
                return WSSystem.GetSystem().ShowMessageBox(errorString, buttons, Window.GetWindow(this), System.Windows.MessageBoxImage.None);
            }

            else
                return WSSystem.GetSystem().ShowMessageBox(errorString, buttons, null, System.Windows.MessageBoxImage.None);
        }


    }


    /// <summary>
    /// Returns the width left for a tree item's name after the info area, the picture and a fixed
    /// margin are subtracted.
    /// </summary>
    internal class TreeItemWidthConverter : IValueConverter
    {
        #region converter

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is double)
            {
                // Used when the parameter is not a Border; a Border parameter supplies its
                // ActualWidth instead.
                double infoWidth = 35; // Padding 15, ModifiedTime 20
                if (parameter is Border)
                {
                    infoWidth = ((Border)parameter).ActualWidth;
                }
                // For example, a value of 200 with the default info width gives 200 - 35 - 20 - 12
                // = 133. A result of zero or less becomes 0.0, and a value that is not a double is
                // returned unchanged.
                double nameWidth = (double)value - infoWidth - 20 - 12; // picture 20
                if (nameWidth > 0)
                    return nameWidth;
                return 0.0;
            }
            return value;
        }

        /// <summary>
        /// The converter works one way only; converting back always throws.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
