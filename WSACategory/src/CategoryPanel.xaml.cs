/*
 * Builds and maintains the category panel: a tree view, a pinned-category list and a list of
 * default categories, for the My Category, secretary and company category modes. The constructor
 * wires control events and subscribes to events on the global WSSystem event hub. The category
 * tree itself is stored on the shared global object through myTree, so other code reads and
 * replaces the same instance. ReloadMultiCategory picks a loader from the mode, the offline flag
 * and the web service's loading type. The loaders rebuild the tree recursively: GetByParentID
 * finds each node's children, and flat lists such as m_vCateGory are filled as they go.
 */
using WSBGlobal;
using WSBKernel;
using WSBSystem;
using WSBUtility;
using DORVAVIA;
using WebApiLib;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using WSAUtilityUI;
using System.Windows.Threading;
using System.Windows.Markup;
using System.Collections.ObjectModel;
using WSABaseUI;
using System.Security.Cryptography.X509Certificates;
namespace WSACategory
{
    /// <summary>
    /// Interaction logic for CategoryPanel.xaml
    /// </summary>
    public partial class TreeCategoryPanel : UserControl
    {
        #region Prop
        private const int MAX_TREE_DEPTH = 3;

        /// <summary>
        /// Filled by GenerateMultiCate and by the server-side LoadChildren. GetCurrentCategorys
        /// hands this same list object to callers, so later changes to it are visible to them.
        /// </summary>
        private List<Category> m_vCateGory = null;
        private List<SecretaryCategory> m_vSecretaryCategory = null;
        /// <summary>
        /// Cleared when a card query starts and set when it suspends or finishes. Other query
        /// states leave it unchanged.
        /// </summary>
        private bool m_bGetCardFinish = false;
        private bool m_bDuplicatedCompare = false;
        private bool m_bSearch = false;
        private bool m_bSort = false;
        private bool m_isRightClickBusy = false; 
        private ObservableCollection<PinnedNode> pinnedCategory;
        private ObservableCollection<WSBKernel.CTreeNode> defaultCategories;
        private WSBKernel.CTreeNode draggedItem;
        private string selectedCategoryID = "";
        private bool m_isFocused = false;
        private WSBKernel.CTreeNode currentSelectedItem;
        private bool m_startupTreeClick = false;
        private bool m_allowShowLoadingIcon = true;
        private CategorySelectWindow csw;
        private AddCategoryDlg acd;
        private PinnedCategoryManage pcm;
        private System.Windows.Point mousePositionAfterCapture;
        private DispatcherTimer m_ShowMenutimer = new DispatcherTimer();
        private ContextMenu TempcategoryMenu = null;
        private List<Accounts> list_Accounts = null;
        private WSBKernel.CTreeNode TempselectedItem = null;
        private WAResult publicResult = null;
        private bool bError = false;
        private Object thislock = new object();
        /// <summary>
        /// Reports false in every mode except My Category. In My Category it reads the radio
        /// button, so the answer is only meaningful there.
        /// </summary>
        public bool isPinnedButtonChecked
        {
            get
            {
                if (WSSystem.GetSystem().GetGlobalObj().SelectCategoryType == SwitchCategoryType.STYPE_MY_CATEGORY)
                {
                    // WPF controls may only be read on their owning thread. Off that thread, the
                    // read is sent through Dispatcher.Invoke, which blocks until the UI thread
                    // returns the value.
                    if (Dispatcher.CheckAccess())
                        return radioPinned.IsChecked == true;
                    else
                    {
                        Func<bool> Act = () => { return radioPinned.IsChecked == true; };
                        return Dispatcher.Invoke(Act);
                    }
                }
                else return false;

            }
        }
        private System.Windows.Point startPoint = new System.Windows.Point();
        private WSBKernel.CTreeNode root = null;

        public List<Category> GetCurrentCategorys()
        {
            return m_vCateGory;
        }
        /// <summary>
        /// Reads and writes go straight to the global object, so this panel and any other code
        /// using GetGlobalObj().CategoryTree share one tree.
        /// </summary>
        private WSBKernel.CategoryTree myTree
        {
            get { return WSSystem.GetSystem().GetGlobalObj().CategoryTree; }
            set { WSSystem.GetSystem().GetGlobalObj().CategoryTree = value; }
        }

        public WSBKernel.CTreeNode CurrentSelectedNode
        {
            get { return currentSelectedItem; }
        }

        private bool m_bCheckRadioToggle = false;
        private List<Category> lsCate = null;
        #endregion
        #region 공용 메서드
        /// <summary>
        /// Handlers are attached here, before the control is loaded, so global events that fire
        /// early still reach the panel. ItemsSource binding waits for the Loaded event.
        /// </summary>
        public TreeCategoryPanel()
        {
            InitializeComponent();
            Loaded += CategoryPanel_Loaded;
            FavoriteUncheckedListBox.SelectionChanged += FavoriteUncheckedListBox_SelectionChanged;
            PinnedListBox.SelectionChanged += PinnedListBox_SelectionChanged;
            tvCategory.PreviewMouseLeftButtonDown += new MouseButtonEventHandler(tvCategory_PreviewMouseLeftButtonDown);
            tvCategory.PreviewMouseMove += new MouseEventHandler(tvCategory_MouseMove);
            tvCategory.SelectedItemChanged += new RoutedPropertyChangedEventHandler<object>(tvCategory_SelectedItemChanged);
            tvCategory.KeyDown += tvCategory_KeyDown;
            tvCategory.PreviewMouseDoubleClick += tvCategory_MouseDoubleClick;
            tvCategory.Drop += tvCategory_Drop;
            tvCategory.DragEnter += tvCategory_DragEnter;
            tvCategory.DragOver += tvCategory_DragOver;
            tvCategory.LostMouseCapture += tvCategory_LostMouseCapture;

            this.GotFocus += TreeCategoryPanel_GotFocus;
            this.LostFocus += TreeCategoryPanel_LostFocus;

            // These subscriptions are on the application-wide event hub. Every instance of this
            // panel receives every one of these events.
            WSSystem.GetSystem().GetEvent().OnUpdateAllCategoryNumber += new EventHandler(TreeCategoryPanel_OnUpdateAllCategoryNumber);
            WSSystem.GetSystem().GetEvent().OnUpdateCategoryNumber += new WSEvent.EventUpdateCategoryCount(TreeCategoryPanel_OnUpdateCategoryNumber);
            WSSystem.GetSystem().GetEvent().OnUpdateMyFavoriteNumber += new WSEvent.EventUpdateMyFavoriteNumber(TreeCategoryPanel_OnUpdateMyFavoriteNumber);
            WSSystem.GetSystem().GetEvent().OnViewModeSwitch += new WSEvent.EventSwitchModeChange(TreeCategoryPanel_OnViewModeSwitch);
            WSSystem.GetSystem().GetEvent().OnCardInserted += new WSEvent.EventCard(TreeCategoryPanel_OnCardInserted);
            WSSystem.GetSystem().GetEvent().OnSearchDB += TreeCategoryPanel_OnSearchDB;
            WSSystem.GetSystem().GetEvent().OnShowDuplicatedResult += TreeCategoryPanel_OnShowDuplicatedResult;
            WSSystem.GetSystem().GetEvent().OnGetCard += new WSEvent.EventGetCard(TreeCategoryPanel_OnGetCard);
            WSSystem.GetSystem().GetEvent().OnReloadLocalCategory += new WSEvent.EventReloadLocalCategory(TreeCategoryPanel_OnReloadLocalCategory);
            WSSystem.GetSystem().GetEvent().OnSetOtherCategory += new WSEvent.EventSetOtherCategory(TreeCategoryPanel_OnSetOtherCategory);
            WSSystem.GetSystem().GetEvent().OnIndexChange += new WSEvent.EventIndexChange(TreeCategoryPanel_OnIndexChange);
            WSSystem.GetSystem().GetEvent().OnSecretaryCategorytoDB += DownloadSecretaryCategory;
            WSSystem.GetSystem().GetEvent().OnLogout += TreeCategoryPanel_OnLogout;

            // The pinned and default lists are created empty here. Loaded binds them to the list
            // boxes, and later changes to these same collections show up in the UI.
            pinnedCategory = new ObservableCollection<PinnedNode>();
            defaultCategories = new ObservableCollection<WSBKernel.CTreeNode>();
            radioTree.IsChecked = true;
            m_vSecretaryCategory = new List<SecretaryCategory>();
            // Replaces the global category tree with a new, empty one each time a panel is
            // constructed.
            myTree = new WSBKernel.CategoryTree();
        }
        private void CategoryPanel_Loaded(object sender, RoutedEventArgs e)
        {
            PinnedListBox.ItemsSource = pinnedCategory;
            FavoriteUncheckedListBox.ItemsSource = defaultCategories;
            // Binds to the RootNodes collection of the tree that is current at load time. If the
            // global tree is later replaced by a new CategoryTree instance, the tree view stays
            // bound to the old collection until ItemsSource is set again.
            tvCategory.ItemsSource = myTree.RootNodes;

            radioTree.ToolTip = WSSystem.GetSystem().GetUIString("WSACATEGORY.mlg", 72);
            radioPinned.ToolTip = WSSystem.GetSystem().GetUIString("WSACATEGORY.mlg", 42);
        }
        /// <summary>
        /// Returns a default WAResult when there is no web service.
        /// </summary>
        private WAResult GetServerCategory(string AccountID,out GetOneLayerListResult aGetAllByAccountVo)
        {
            WAResult result = new WAResult();
            // The out value is created before the call, so it is assigned even when there is no
            // web service.
            aGetAllByAccountVo = new GetOneLayerListResult();
            if (WSSystem.GetSystem().GetWebService() != null)
            {
                result = WSSystem.GetSystem().GetWebService().GetMultiLayerCateInfo().GetAllByAccount(AccountID, out aGetAllByAccountVo);
            }

            return result;
        }
        #region 事件
        //事件
        private void TreeCategoryPanel_LostFocus(object sender, RoutedEventArgs e)
        {
            m_isFocused = false;
        }

        private void TreeCategoryPanel_GotFocus(object sender, RoutedEventArgs e)
        {
            m_isFocused = true;
        }

        private void TreeCategoryPanel_OnUpdateAllCategoryNumber(object sender, EventArgs e)
        {
            UpdateAllCategoryNumber();
        }

        private void TreeCategoryPanel_OnUpdateCategoryNumber(object sender, List<string> vCategoryID)
        {
            UpdateCategoryNumber(vCategoryID);
        }

        private void TreeCategoryPanel_OnUpdateMyFavoriteNumber(object sender)
        {
            UpdateMyFavoriteNumber();
        }

        /// <summary>
        /// The grid is visible only in the main and browse views. Search view and any other mode
        /// collapse it.
        /// </summary>
        private void TreeCategoryPanel_OnViewModeSwitch(object sender, SwitchModeEventArgs e)
        {
            if (e.CurrentVM == ViewMode.SEARCH_VIEW)
            {
                CategoryGrid.Visibility = System.Windows.Visibility.Collapsed;
            }
            else if(e.CurrentVM == ViewMode.MAIN_VIEW || e.CurrentVM == ViewMode.BROWSE_VIEW)
            {
                CategoryGrid.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                CategoryGrid.Visibility = System.Windows.Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Does nothing when no category is selected, or outside My Category mode.
        /// </summary>
        private void TreeCategoryPanel_OnCardInserted(object sender, CardEventArgs e)
        {
            if (WSSystem.GetSystem().GetGlobalObj().CardCollection.GetCurrentCategory() == null)
                return;

            if (WSSystem.GetSystem().GetGlobalObj().SelectCategoryType == SwitchCategoryType.STYPE_MY_CATEGORY)
            {
                // When the current category is Favourite or one of the unchecked special
                // categories, and the event asks for a selection, the Other category is selected
                // instead.
                if (WSSystem.GetSystem().GetGlobalObj().CardCollection.GetCurrentCategory().ID == WCTDefaultCategory.defaultCate.Favourite.ID
                    || WCSpecCategory.IsUnCheck(WSSystem.GetSystem().GetGlobalObj().CardCollection.GetCurrentCategory().ID))
                {
                    if (e.IsNeedSelect)
                    {
                        string strID = WCTDefaultCategory.defaultCate.Other.ID;
                        SelectCateory(strID);
                    }

                }
            }


        }

        /// <summary>
        /// Starting a search clears the category selection. Ending it restores the view through
        /// SwitchTreeAndPinned.
        /// </summary>
        private void TreeCategoryPanel_OnSearchDB(object sender, SearchEventArgs e)
        {
            if (e.bEnableSearch)
                DeSelectAllCategory();
            else
            {
                // The argument is true whenever the pinned radio is not checked. Outside My
                // Category mode it is always true, because isPinnedButtonChecked returns false
                // there.
                SwitchTreeAndPinned(!isPinnedButtonChecked);
            }
        }

        private void TreeCategoryPanel_OnShowDuplicatedResult(object sender, bool bShow, DuplicateResultBarType tType = DuplicateResultBarType.COMPARE_RESULT)
        {
            if (bShow)
            {
                DeSelectAllCategory();
            }
            else
            {
                SwitchTreeAndPinned(!isPinnedButtonChecked);
            }
        }

        /// <summary>
        /// Other command states leave the flag as it was.
        /// </summary>
        private void TreeCategoryPanel_OnGetCard(object sender, GetCardEventArgs e)
        {
            if (e.state == SQLCommandState.COMMAND_START)
            {
                m_bGetCardFinish = false;
            }
            else if (e.state == SQLCommandState.COMMAND_SUSPEND || e.state == SQLCommandState.COMMAND_FINISH)
            {
                m_bGetCardFinish = true;
            }
        }

        /// <summary>
        /// A reload requested by CategoryMultiSelectWindow hides the loading icon. It also passes
        /// doInBackground as true, so the reload runs directly on the raising thread instead of
        /// being marshalled to the dispatcher.
        /// </summary>
        private void TreeCategoryPanel_OnReloadLocalCategory(object sender, EventArgs e, bool bReflash = false)
        {
            if (sender != null && sender is CategoryMultiSelectWindow)
            {   
                m_allowShowLoadingIcon = false;
                ReloadMultiCategory(true, bReflash);
            }
            else ReloadMultiCategory(false, bReflash);
           // Reset after either branch, so the icon suppression lasts for just one reload.
           m_allowShowLoadingIcon = true;
        }

        private void TreeCategoryPanel_OnLogout(object sender)
        {
            currentSelectedItem = null;
        }

        //判斷是否為中文版
        private bool GetUILanguage()
        {
            // Returns true for any UI language other than LCID 1033 (English, United States). It
            // returns false when WSSystem.GetSystem() is null.
            if (WSSystem.GetSystem() != null)
            {
                if ((int)WSSystem.GetSystem().GetProduct().UILanguage != 1033)
                {
                    return true;
                }
            }

            
            return false;
        }
        /// <summary>
        /// Returns the result of the mode-specific loader. It returns false when the company load
        /// fails or an exception is caught. My Category, secretary and any other mode report true
        /// once they finish.
        /// </summary>
        public bool ReloadMultiCategory(bool doInBackground = false, bool bReflash = false,bool showCateDiffErrorMessage = true)
        {
            bool bres = false;
            try
            {
                // Runs on the calling thread before the reload work, whether or not that work is
                // later marshalled.
                UpdatedSearchLayout();
                Func<bool> Act = () =>
                {
                    // In My Category mode, the local database is used when offline, when there is
                    // no web service, or when the loading type is CType_None. Otherwise
                    // ReloadLocalCategory runs and its result is ignored.
                    if (WSSystem.GetSystem().GetGlobalObj().SelectCategoryType == SwitchCategoryType.STYPE_MY_CATEGORY)
                    {
                        if (WSSystem.GetSystem().IsOfflineMode)
                            ReloadLocalCategoryfromDB();
                        else if (WSSystem.GetSystem().GetWebService() == null)
                            ReloadLocalCategoryfromDB();
                        else if (WSSystem.GetSystem().GetWebService().GetMultiLayerCateInfo().usingCategoryType() ==
                                 WSBSystem.MultiCategory.LoadCategoryType.CType_None)
                        {
                            ReloadLocalCategoryfromDB();
                        }
                        else
                        {
                            if (ReloadLocalCategory(bReflash))
                            {

                            }
                        }
                        // Set after every My Category reload, whichever loader ran, as long as a
                        // web service exists.
                        if (WSSystem.GetSystem().GetWebService() != null)
                            WSSystem.GetSystem().GetWebService().IsGenerateCate = true;
                    }
                    else if (WSSystem.GetSystem().GetGlobalObj().SelectCategoryType == SwitchCategoryType.STYPE_SECRETARY)
                    {
                        if (WSSystem.GetSystem().GetWebService() == null)
                            ReloadSecretaryCategoryfromDB(SecretaryDefaultCate.defaultCate.Account.Name, SecretaryDefaultCate.defaultCate.Account.ID);
                        else if (WSSystem.GetSystem().GetWebService().GetMultiLayerCateInfo().usingCategoryType() ==
                                 WSBSystem.MultiCategory.LoadCategoryType.CType_None)
                        {
                            ReloadSecretaryCategoryfromDB(SecretaryDefaultCate.defaultCate.Account.Name, SecretaryDefaultCate.defaultCate.Account.ID);
                        }
                        else
                        {
                            // The secretary tree comes from the server first. When that returns
                            // false, it is rebuilt from the local database with the same account
                            // name and ID.
                            if (!ReloadSecretaryCategory(SecretaryDefaultCate.defaultCate.Account.Name, SecretaryDefaultCate.defaultCate.Account.ID, bReflash,showCateDiffErrorMessage)){
                                ReloadSecretaryCategoryfromDB(SecretaryDefaultCate.defaultCate.Account.Name, SecretaryDefaultCate.defaultCate.Account.ID);
                            }
                                
                        }
                    }
                    else if (WSSystem.GetSystem().GetGlobalObj().SelectCategoryType == SwitchCategoryType.STYPE_COMPANY)
                    {
                        if (!ReloadCompanyCategory())
                            return false;
                    }

                    return true;
                };

                // Runs inline when the caller requested background execution or is already on the
                // UI thread. Otherwise it blocks on the UI thread at Send priority, the highest
                // dispatcher priority.
                if (doInBackground || Dispatcher.CheckAccess())
                {
                    bres = Act();
                }
                else
                {
                    var result = Dispatcher.Invoke(DispatcherPriority.Send, Act);
                    bres = (bool)result;
                }
            }
            catch (Exception ex)
            {
                // Any exception from the loaders is shown to the user. bres then stays false.
                MessageBox.Show(ex.Message);
            }
            return bres;
            
        }
        /// <summary>
        /// Does the same redirect as the card-inserted handler, without checking the mode or a
        /// selection flag: Favourite or an unchecked special category switches to Other.
        /// </summary>
        private void TreeCategoryPanel_OnSetOtherCategory(object sender)
        {
            if (WSSystem.GetSystem().GetGlobalObj().CardCollection.GetCurrentCategory() != null)
            {
                string strID = WSSystem.GetSystem().GetGlobalObj().CardCollection.GetCurrentCategory().ID;
                if (WCTDefaultCategory.defaultCate.Favourite.ID == strID
                    || WCSpecCategory.IsUnCheck(strID))
                {
                    string strOtherID = WCTDefaultCategory.defaultCate.Other.ID;
                    SelectCateory(strOtherID);

                }
            }
        }

        /// <summary>
        /// Ignores index changes this panel raised itself. That keeps it from applying its own
        /// change twice.
        /// </summary>
        private void TreeCategoryPanel_OnIndexChange(object sender, IndexChangeEventArgs e)
        {
            if (this != sender)
            {
                if (WSSystem.GetSystem() != null)
                    WSSystem.GetSystem().GetGlobalObj().CardCollection?.SetIndexInfo(e.sType, e.IndexLang, e.strKey);
            }
        }
        #endregion

        #endregion

        #region "讀取分類樹"

        /// <summary>
        /// The flat server category list that GetByParentID searches to build the tree.
        /// GenerateMultiCate replaces it with each successful download.
        /// </summary>
        private List<GetOneLayerListResult.Datum> TotalDt = new List<GetOneLayerListResult.Datum>();
        /// <summary>
        /// Finds direct children by exact string equality on parentCategoryGuid. A null ParentID
        /// therefore matches only entries whose parent is also null.
        /// </summary>
        private List<GetOneLayerListResult.Datum> GetByParentID(List<GetOneLayerListResult.Datum> data, string ParentID)
        {
            IEnumerable<GetOneLayerListResult.Datum> firstLevel =
                data.Where((t) => t.parentCategoryGuid == ParentID);
            return firstLevel.ToList();
        }

      
        private List<GetOneLayerListResult.Datum> TotalDtfordownload = new List<GetOneLayerListResult.Datum>();
        Dictionary<string, Category> vCategoryFromDB = new Dictionary<string, Category>();
        List<SecretaryCategory> vSecretaryCategoryFromDB = new List<SecretaryCategory>();
        /// <summary>
        /// Searches the values of the database-loaded dictionary; the keys are not used.
        /// </summary>
        private List<Category> GetByParentID(Dictionary<string, Category> data, string ParentID)
        {
            IEnumerable<Category> firstLevel =
                data.Values.Where((t) => t.ParentID == ParentID);
            return firstLevel.ToList();
        }
        private List<SecretaryCategory> GetByParentID(List<SecretaryCategory> data, string ParentID)
        {
            IEnumerable<SecretaryCategory> firstLevel =
                data.Where((t) => t.ParentID == ParentID);
            return firstLevel.ToList();
        }
        /// <summary>
        /// 這段是下載伺服器端目前帳號底下名片之所有類別，再產生成一個相同的分類樹
        /// </summary>
        public void GenerateMultiCate()
        {
            // The list is replaced before the request is made, so a failed download leaves
            // m_vCateGory empty.
            GetOneLayerListResult aGetAllByAccountVo = null;
            m_vCateGory = new List<Category>();
            // Expects a logged-in web service. GetWebService() and the login data are dereferenced
            // without a null check.
            if (GetServerCategory(WSSystem.GetSystem().GetWebService().GetLoginInfo().data.accountInfo.guid, out aGetAllByAccountVo).Success)
            {
                TotalDt = aGetAllByAccountVo.data;
                foreach (GetOneLayerListResult.Datum data in aGetAllByAccountVo.data)
                {
                    List<WSBKernel.CTreeNode> members = new List<WSBKernel.CTreeNode>();
                    // Adds only NORMAL entries to m_vCateGory, and skips every other category
                    // type.
                    foreach (GetOneLayerListResult.Datum Rootdata in aGetAllByAccountVo.data)
                    {
                        switch (Rootdata.categoryType)
                        {
                            case CATEGORYTYPE.NORMAL:
                                Category info = new Category(null, null);
                                info.CategoryID = Rootdata.guid;
                                info.CategoryName = Rootdata.name;
                                info.ParentID = Rootdata.parentCategoryGuid;

                                m_vCateGory.Add(info);
                                break;
                            default:
                                continue;
                        }
                    }
                    // Ends the outer loop after its first pass, so the inner loop visits each
                    // entry once. For example, 5 entries with 3 NORMAL give 3 categories.
                    break;


                }
                //刪除
                DeleteCate(m_vCateGory);
                
                // DeleteCate runs before SaveCate on the same list.
                SaveCate(m_vCateGory);
            }
        }
        /// <summary>
        /// Adds the children of id under parentNode, depth-first, and recurses into each child. It
        /// returns false only when id has no children; the recursive calls' results are ignored.
        /// lsCate must already be created, because each child is added to it.
        /// </summary>
        private bool LoadChildren(WSBKernel.CTreeNode parentNode, string id, List<PinnedNode> tempPinnedList)
        {
            List<GetOneLayerListResult.Datum> vChildren = GetByParentID(TotalDt, id);
            if (vChildren.Count == 0)
            {
                return false;
            }
            else
            {
                foreach (GetOneLayerListResult.Datum child in vChildren)
                {
                    WSBKernel.CTreeNode node = ToNode(parentNode, child);
                    int number = 0;
                    Guid proguid = WSSystem.GetSystem().GetCurrProject().DBID;
                    WSSystem.GetSystem().GetDB().GetCardNumber(proguid, (int)WSSystem.GetSystem().GetDefaultLabel(), node.ID, ref number, WSSystem.GetSystem().GetGlobalObj().UserCardID, false);
                    node.Count = number;
                    node.OwnerAccountID = WSSystem.GetSystem().GetGlobalObj().AccountGUID;
                    node.IsPinned = child.isToggled;
                    node.ParentID = child.parentCategoryGuid;
                    node.Count = child.Count;
                    node.IsFormSecretary = !string.IsNullOrEmpty(child.secretaryAccountGuid);
                    if (WSSystem.GetSystem().GetGlobalObj().SelectCategoryType == SwitchCategoryType.STYPE_MY_CATEGORY)
                        node.IsMyContactNode = true;

                    // The node is attached before its own children are loaded, so each subtree is
                    // built under a node that is already in the tree.
                    parentNode.AddMember(node, true);

                    Category info = new Category(null, null);
                    info.CategoryID = child.guid;
                    info.CategoryName = child.name;
                    info.ParentID = child.parentCategoryGuid;
                    m_vCateGory.Add(info);
                    lsCate.Add(info);

                    // The recursion finishes before the pinned check, so pinned descendants are
                    // listed before their ancestors. If A is pinned and its pinned child B,
                    // tempPinnedList gets B, then A.
                    LoadChildren(node, child.guid, tempPinnedList);
                    if (node.IsPinned)
                    {
                        PinnedNode pNode = new PinnedNode(node);
                        tempPinnedList.Add(pNode);
                    }

                }
                return true;
            }
        }
        /// <summary>
        /// Builds the same shape from vCategoryFromDB, with counts from the database. It does not
        /// collect pinned nodes and does not add to m_vCateGory.
        /// </summary>
        private bool LoadChildrenfromDB(WSBKernel.CTreeNode parentNode, string id)
        {
            List<Category> vChildren = GetByParentID(vCategoryFromDB, id);
            if (vChildren.Count == 0)
            {
                return false;
            }
            else
            {
                foreach (Category child in vChildren)
                {
                    WSBKernel.CTreeNode node = ToNode(parentNode, child);
                    int number = 0;
                    Guid proguid = WSSystem.GetSystem().GetCurrProject().DBID;
                    WSSystem.GetSystem().GetDB().GetCardNumber(proguid, (int)WSSystem.GetSystem().GetDefaultLabel(), node.ID, ref number, WSSystem.GetSystem().GetGlobalObj().UserCardID, false);
                    node.Count = number;
                    node.OwnerAccountID = WSSystem.GetSystem().GetGlobalObj().AccountGUID;
                    if (WSSystem.GetSystem().GetGlobalObj().SelectCategoryType == SwitchCategoryType.STYPE_MY_CATEGORY)
                        node.IsMyContactNode = true;
                    node.ParentID = child.ParentID;
                    parentNode.AddMember(node, true);

                    LoadChildrenfromDB(node, child.CategoryID);
                
                }
                return true;
            }
        }
        /// <summary>
        /// Rebuilds the secretary tree from vSecretaryCategoryFromDB. Unlike the My Category
        /// loader, it looks up counts with the fixed label 32 instead of the default label.
        /// </summary>
        private bool LoadChildreneSecretaryfromDB(WSBKernel.CTreeNode parentNode, string id)
        {
            List<SecretaryCategory> vChildren = GetByParentID(vSecretaryCategoryFromDB, id);
            if (vChildren.Count == 0)
            {
                return false;
            }
            else
            {
                foreach (SecretaryCategory child in vChildren)
                {
                    WSBKernel.CTreeNode node = ToNode(parentNode, child);
                    int number = 0;
                    Guid proguid = WSSystem.GetSystem().GetCurrProject().DBID;
                    WSSystem.GetSystem().GetDB().GetCardNumber(proguid, 32, node.ID, ref number, WSSystem.GetSystem().GetGlobalObj().UserCardID, false);
                    node.Count = number;
                    node.OwnerAccountID = WSSystem.GetSystem().GetGlobalObj().AccountGUID;
                    node.ParentID = child.ParentID;
                    parentNode.AddMember(node, true);

                    LoadChildreneSecretaryfromDB(node, child.CategoryID);

                }
                return true;
            }
        }
        #region 分享給我
        /// <summary>
        /// Builds a tree of categories shared by OwnerAccountID. Counts come from CateCountData
        /// when IsSetCount is true, or from the local database otherwise. Each child is also
        /// recorded in m_vSecretaryCategory.
        /// </summary>
        private bool LoadChildren(WSBKernel.CTreeNode parentNode, WebApiLib.GetOneLayerListResult.Datum SCate,WebApiLib.GetContactNumberSharedByCategoriesResult CateCountData, string OwnerAccountID, bool IsSetCount = true)
        {
            try
            {
                List<GetOneLayerListResult.Datum> vChildren = GetByParentID(TotalDt, SCate.guid);
                if (vChildren.Count == 0)
                {
                    return false;
                }
                else
                {
                    foreach (GetOneLayerListResult.Datum child in vChildren)
                    {
                        WSBKernel.CTreeNode node = ToNode(parentNode, child);
                        Guid proguid = WSSystem.GetSystem().GetCurrProject().DBID;
                        if (IsSetCount)
                        {
                            // A category with no entry in the count data gets 0 instead of keeping
                            // its earlier count.
                            WebApiLib.GetContactNumberSharedByCategoriesResult.Datum newuum = CateCountData.data.Find(x => x.guid == node.ID);
                            if (newuum != null)
                                node.Count = newuum.data;
                            else node.Count = 0;
                        }
                        else
                        {
                            // This database lookup uses the owner's account ID and passes true,
                            // where the My Category loaders pass the user card ID and false.
                            int number = 0;
                            WSSystem.GetSystem().GetDB().GetCardNumber(proguid, 32, child.guid, ref number, OwnerAccountID, true);
                            node.Count = number;
                        }
                        node.ParentID = child.parentCategoryGuid;
                        node.OwnerAccountID = OwnerAccountID;
                        parentNode.AddMember(node, true);
                        // The flat record mirrors the node. CategorySHA1 holds the owner account
                        // ID, so records from different sharers can be told apart.
                        SecretaryCategory info = new SecretaryCategory(null, null);
                        info.CategoryID = child.guid;
                        info.CategoryName = child.name;
                        info.ParentID = child.parentCategoryGuid;
                        info.ModifyTime = Convert.ToDateTime(child.updateTime);
                        info.CategorySHA1 = OwnerAccountID;
                        m_vSecretaryCategory.Add(info);
                        // The recursion's return value is ignored. An exception deeper down
                        // returns false only at that level, and the siblings still load.
                        LoadChildren(node, child, CateCountData, OwnerAccountID, IsSetCount);
                    }
                }
            }
            catch (Exception ex)
            {
                // An error, such as updateTime failing to convert to a date, is logged at DEBUG
                // and ends this level with false. Nodes already added stay in the tree.
                WriteLog(LOG_LEVEL.DEBUG, "LoadChildren for ShareContact error msg : " + ex.Message);
                return false;
            }
            return true;
        }
        #endregion
        #endregion
    }
}
