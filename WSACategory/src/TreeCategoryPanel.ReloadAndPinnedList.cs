/*
 * Rebuilds the category panel's tree, default lists and pinned list, either from secretary
 * categories stored in the local database for one account, or from the server's one-layer category
 * list for the logged-in account. Both reload paths build CTreeNode objects off the UI thread
 * where possible, then hand a single action to the Dispatcher that clears and refills myTree,
 * defaultCategories and pinnedCategory. The server path also writes the fetched categories back to
 * the local store and publishes them on the current project. The rest of the file handles
 * selection in the pinned and favorite/unchecked lists, right-click menus, pin toggling and
 * drag-reordering of pinned items, which is pushed to the server after a short timer.
 */
namespace WSACategory
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Input;
    using System.Windows.Media;
    using System.Windows.Media.Animation;
    using System.Windows.Threading;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Resources;
    using System.Net.NetworkInformation;
    using System.Runtime.InteropServices;
    using DORVAVIA;
    using WSBKernel;
    using WSAUtilityUI;
    using WSBSystem;
    using WSBUtility;
    using WSBGlobal;
    using WebApiLib;
    using Category = DORVAVIA.Category;

    public partial class TreeCategoryPanel : UserControl
    {
        public void ReloadSecretaryCategoryfromDB(string AccountName, string AccountID)
        {
            // Without an open project there is no DBID to query, so the reload is skipped
            // entirely.
            if (WSBSystem.WSSystem.GetSystem().GetCurrProject() == null) return;
            try
            {
                // The "TO" + AccountID ID names this account's default secretary category; it is
                // used both to detect an account with nothing but that default and as the node ID
                // in the fallback branch.
                string ToDefault = "TO" + AccountID;
                UpdatedSearchLayout();
                bool bUILanguage = GetUILanguage();
                bool need_refresh = true;
                m_vCateGory = new List<DORVAVIA.Category>();
                var secretaryInfo = WSBSystem.WSSystem.GetSystem().GetGlobalObj().Dictionary_SecretaryInfo;
                // The display name is resolved in two steps: a secretary entry, with "To "
                // stripped, replaces the passed-in name, and a matching entry from the web
                // service's account list then overrides that. If neither dictionary has the
                // account, the caller's AccountName stays.
                if (secretaryInfo.Count > 0)
                {
                    SecretaryInfo info;
                    if (secretaryInfo.TryGetValue(AccountID, out info) && info != null)
                        AccountName = info.CategoryName.Replace("To ", "").ToString();
                }
  
                var dictionary = WSBSystem.WSSystem.GetSystem().GetWebService().GetAccountsDatumList(true);


                if (dictionary.Count > 0)
                {
                    UserAccountsData.Datum info;
                    if (dictionary.TryGetValue(AccountID, out info) && info != null)
                        AccountName = info.name;

                }

               

                // The shared default-category holder is reset before the account, the root and the
                // "other" category are registered on it through SetSecretaryCategory;
                // modifyFromCate later reads Account and All from this holder.
                SecretaryDefaultCate.defaultCate = new DefaultCate();
                CategorlySimple account = new CategorlySimple();
                account.ID = AccountID;
                account.Name = AccountName;
                SetSecretaryCategory(account,SecretaryType.ACCOUT);
                selectedCategoryID = WSSystem.GetSystem().LastSelectedSecretaryCategory;

                GetOneLayerListResult lsGetAllByAccountVo = new GetOneLayerListResult();
                Guid gCalendarID = WSSystem.GetSystem().GetCurrProject().DBID;
                List<SecretaryCategory> categories = new List<DORVAVIA.SecretaryCategory>();
                WSResult res = WSSystem.GetSystem().GetDB().GetAllCategorybyAccount(gCalendarID, AccountID, out categories);
                vSecretaryCategoryFromDB = categories;
                // An account whose only stored category is its "TO" default has nothing to build a
                // tree from, so it takes the fallback branch that shows a single "From" node.
                if (categories.Count == 1)
                {
                    if (categories[0].CategoryID == ToDefault) { need_refresh = false; }
                }
                if (res.Success && categories.Count > 0 && need_refresh)
                {
                    // The root is the stored category with an empty ParentID. Any exception raised
                    // while building the tree, including from a missing match here, is caught at
                    // the end of the method, logged, and the selection mode index is reset to 0.
                    DORVAVIA.SecretaryCategory toAccount = categories.Find(x => x.ParentID == "");
                    // The root keeps the database ID but shows the localized "to select" string,
                    // not the stored name.
                    root = new CTreeNode(null, toAccount.CategoryID, WSSystem.GetSystem().GetUIString(RES_WSYSTEM.ASBuffieID_WSYSTEM, (int)RES_WSYSTEM.StringID.WSSTRID_TOSELECT), CTreeNode.StickState.DOWN,bUILanguage);
                    root.IsExpand = true;
                    root.IsBold = true;
                    root.MyColor = Brushes.Purple;
                    GetCardCount(ref root,true);
                    // The "other" category is located by comparing stored names with the current
                    // localized "other" string, so a category saved under a different UI language
                    // will not match here.
                    DORVAVIA.SecretaryCategory other = categories.Find(x => x.CategoryName == WSSystem.GetSystem().GetUIString(RES_WSYSTEM.ASBuffieID_WSYSTEM, (int)RES_WSYSTEM.StringID.WSSTRID_OTHERSELECT));
                    CTreeNode otherNode = new CTreeNode(root, other.CategoryID, WSSystem.GetSystem().GetUIString(RES_WSYSTEM.ASBuffieID_WSYSTEM, (int)RES_WSYSTEM.StringID.WSSTRID_OTHERSELECT), CTreeNode.StickState.UP, bUILanguage);
                    GetCardCount(ref otherNode, true);
                    root.AddMember(otherNode, true);
                    CategorlySimple RootCategorly = new CategorlySimple();
                    RootCategorly.ID = toAccount.CategoryID;
                    RootCategorly.Name = root.Name;
                    SetSecretaryCategory(RootCategorly, SecretaryType.ALL);
                    CategorlySimple OtherCategorly = new CategorlySimple();
                    OtherCategorly.ID = otherNode.ID;
                    OtherCategorly.Name = otherNode.Name;
                    SetSecretaryCategory(OtherCategorly, SecretaryType.OTHER);

                    string PermissionName = "";
                    WSBSystem.WSSystem.GetSystem().GetCurrProject().GetSettingValue("Account", "Permission", "Name", out PermissionName);

                    // Only direct children of the root become nodes here; the root itself and the
                    // "other" node are skipped because they were already added above. Deeper
                    // levels are filled by LoadChildreneSecretaryfromDB for each child.
                    foreach (SecretaryCategory category in categories)
                    {
                        if (category.ParentID == root.ID)
                        {
                            if (category.CategoryID != OtherCategorly.ID && category.CategoryID != toAccount.CategoryID)
                            {
                                CTreeNode node = null;
                                node = new CTreeNode(root, category.CategoryID, category.CategoryName, CTreeNode.StickState.DOWN, bUILanguage);
                                GetCardCount(ref node, true);
                                node.OwnerAccountID = AccountID;
                                node.ParentID = category.ParentID;
                                root.AddMember(node, true);
                                LoadChildreneSecretaryfromDB(node, category.CategoryID);
                            }
                        }
                    }

                    // Tree replacement runs on the UI thread: directly when already there,
                    // otherwise queued with BeginInvoke, in which case it may run after this
                    // method returns.
                    Action action = () =>
                    {
                        this.myTree.Clear();
                        this.myTree.RootNodes.Add(root);
                        this.defaultCategories.Clear();
                        loadingIcon.Visibility = Visibility.Hidden;
                    };

                    if (this.Dispatcher.CheckAccess())
                        action();
                    else
                        this.Dispatcher.BeginInvoke(action);
                    // SelectCateory uses the ID read from LastSelectedSecretaryCategory near the
                    // top of the method.
                    SelectCateory(selectedCategoryID);
                }
                else
                {
                    string PermissionName="";
                    WSBSystem.WSSystem.GetSystem().GetCurrProject().GetSettingValue("Account", "Permission", "Name", out PermissionName);
                    // Fallback root label, e.g. a permission name "Sales" gives "From Sales".
                    string RootName = "From " + PermissionName;

                    var  category = new CateItem();
                    category.ID = ToDefault;
                    category.Name = RootName;

                    preWorkOldSecretaryData(AccountID, category);

                    CTreeNode FromNode = new CTreeNode(null, ToDefault, RootName, CTreeNode.StickState.AUTO, bUILanguage);
                    int cardCount = 0;
                    // The card count is taken under the secretary label for the "TO" default
                    // category, filtered by this account.
                    WSBSystem.WSSystem.GetSystem().GetDB().GetCardNumber(gCalendarID, (int)WCLabelID.LABEL_SECRETARY, ToDefault, ref cardCount, AccountID,true);
                    FromNode.IsFormSecretary = true;
                    FromNode.IsBold = true;
                    FromNode.Count = cardCount;
                    FromNode.OwnerAccountID = AccountID;
                    // ParentID is read from the root field as left by whatever earlier reload set
                    // it; this branch does not assign root.
                    FromNode.ParentID = root.ID;
                    FromNode.IsSelected = true;

                    // When the "TO" category is not yet in the database, an entry for it is queued
                    // in m_vSecretaryCategory as a top-level item (empty ParentID) whose
                    // CategorySHA1 carries the account ID.
                    if (!WSBSystem.WSSystem.GetSystem().GetDB().IsCategoryExist(gCalendarID, ToDefault).Success)
                    {
                        var category_cate = new SecretaryCategory(null, null);
                        category_cate.CategoryID = ToDefault;
                        category_cate.CategoryName = FromNode.Name;
                        category_cate.Count = cardCount;
                        category_cate.ParentID = "";
                        category_cate.CategorySHA1 = AccountID;
                        m_vSecretaryCategory.Add(category_cate);
                    }

                    Action action = () =>
                    {
                        this.myTree.Clear();
                        this.myTree.RootNodes.Add(FromNode);
                        this.defaultCategories.Clear();
                        loadingIcon.Visibility = Visibility.Hidden;
                    };

                    if (this.Dispatcher.CheckAccess())
                        action();
                    else
                        this.Dispatcher.BeginInvoke(action);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                WriteLog(LOG_LEVEL.EXCEPTION, "ReloadSecretaryCategoryfromDB error msg : " + ex.Message);
                WSSystem.GetSystem().GetEvent().NotifySetSelectCategoryModeIndex(0);
            }
        }
        /// <summary>
        /// Moves every card filed under OldCate to newCate. The cards are queried by an equality
        /// condition on the appointment category field; for each card the category list is rebuilt
        /// without OldCate, and the card is re-labeled as a secretary appointment before saving.
        /// Returns false only when an exception is thrown; a failed ModifyCardCategory is logged
        /// and the loop continues with the next card.
        /// </summary>
        bool modifyFromCate(string OldCate, CateItem newCate)
        {
            try
            {
                Guid gCalendarID = WSSystem.GetSystem().GetCurrProject().DBID;
                // The query condition is reset before the single equality condition is set and
                // completed, so no condition from an earlier query carries over.
                WSSystem.GetSystem().GetDB().InitialQueryCondiction();
                WSField wsFieldCATE = new WSField((WCFieldID)WCDBFieldIDValue.WCGLOBAL_WCAPPOINTMENT_CATEGORY);
                wsFieldCATE.SetStringFromDB(OldCate);
                QueryCondiction queryCondictionCate = WSSystem.GetSystem().GetDB().SetQueryCondiction(wsFieldCATE, Compare_Condiction.EQUAL, false);
                QueryCondiction queryCondictionAll = WSSystem.GetSystem().GetDB().CompleteQueryCondiction(queryCondictionCate, false);

                List<WSCard> cards = new List<WSCard>();

                WSResult wsRes = WSSystem.GetSystem().GetDB().GetCard(gCalendarID, queryCondictionAll, out cards);
                if (cards.Count > 0)
                {
                    foreach (var item in cards)
                    {
                        // Collect the card's other categories first, because the card's category
                        // list is emptied before they are added back.
                        List<CateItem> l = new List<CateItem>();
                        for (int i = 0; i < item.Category.Count; i++)
                        {
                            if (OldCate != item.Category[i].ID)
                            {
                                CateItem c = new CateItem();
                                c.ID = item.Category[i].ID;
                                c.Name = item.Category[i].Name;
                                l.Add(c);
                            }
                        }
                        item.Category.RemoveAll();
                        foreach (var newitem in l)
                        {
                            item.Category.AddCate(newitem.ID, newitem.Name);
                        }
                        item.Category.AddCate(newCate.ID, newCate.Name);
                        item.UserFor = CARD_USE_FOR.CARD_FOR_APPOINTMENT;
                        item.LabelID = WCLabelID.LABEL_SECRETARY;
                        // After the kept categories and newCate, the account and all-categories
                        // entries from SecretaryDefaultCate.defaultCate are appended with newCate
                        // added again between them; defaultCate must already be set, as
                        // ReloadSecretaryCategoryfromDB does.
                        item.Category.AddCate(SecretaryDefaultCate.defaultCate.Account.ID, SecretaryDefaultCate.defaultCate.Account.Name);
                        item.Category.AddCate(newCate.ID, newCate.Name);
                        item.Category.AddCate(SecretaryDefaultCate.defaultCate.All.ID, SecretaryDefaultCate.defaultCate.All.Name);

                        wsRes = WSSystem.GetSystem().GetDB().ModifyCardCategory(gCalendarID, item);
                        if (!wsRes.Success)
                            WriteLog(LOG_LEVEL.ERROR, "Save category failed: " + wsRes.RetMsg);
                    }
                }
            }
            catch (Exception ex)
            {
                WriteLog(LOG_LEVEL.EXCEPTION, "modifyFromCate() exception: " + ex);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Marks the node selected only when its ID equals the panel's remembered
        /// selectedCategoryID.
        /// </summary>
        void setNodeSelect(ref CTreeNode node)
        {
            if (this.selectedCategoryID == node.ID)
                node.IsSelected = true;
            else
                node.IsSelected = false;
        }

        /// <summary>
        /// Decides whether the server's list differs from the local category store. It returns true
        /// when the tree is empty, when any server entry's guid is missing locally, when a normal
        /// category's name or parent differs, or when the count of normal categories does not fit
        /// the local total.
        /// </summary>
        bool IsNeedUpdateCategory(List<GetOneLayerListResult.Datum> lsGetAllByAccountVo)
        {
            bool bRet = false;
            int j = 0;
            Guid gCalendarID = WSSystem.GetSystem().GetCurrProject().DBID;
            string exDateTimeFormat = WSSystem.GetSystem().GetWebService().DateFormat;

            if (myTree.RootNodes.Count == 0)
            {
                return true;
            }

            // vCategoryFromDB is replaced with a fresh copy of every local category, keyed by
            // category ID, on every call.
            vCategoryFromDB = new Dictionary<string, Category>();
            WSSystem.GetSystem().GetDB().GetDB(gCalendarID).GetAllCategory(ref vCategoryFromDB);

            // Entries are checked newest first, so a recently changed category ends the scan as
            // early as possible.
            List<GetOneLayerListResult.Datum> exls = lsGetAllByAccountVo.OrderByDescending(e => e.updateTime).ToList<GetOneLayerListResult.Datum>();
            foreach (GetOneLayerListResult.Datum dt in exls)
            {
                if (!vCategoryFromDB.ContainsKey(dt.guid))
                {
                    bRet = true;
                    break;
                }
                Category cate = vCategoryFromDB[dt.guid];
                // Non-normal types (all, favorite, sub-item) are only checked for presence; their
                // names and parents are not compared.
                if (dt.categoryType == CATEGORYTYPE.NORMAL_CATEGORY)
                {
                    if (dt.name != cate.CategoryName || dt.parentCategoryGuid != cate.ParentID)
                    {
                        bRet = true;
                        break;
                    }

                    j++;
                }
            }//for

            // The local store must hold exactly four entries besides the normal categories, e.g.
            // 10 local entries match only when 6 normal categories were counted. After an early
            // break j is partial, but bRet is already true so this check cannot change the result.
            if (j != vCategoryFromDB.Count - 4)
            {
                bRet = true;
            }

            return bRet;
        }
        /// <summary>
        /// Refreshes the category panel from the server for the logged-in account. With bReflash,
        /// or when IsNeedUpdateCategory reports a difference, the whole tree is rebuilt; otherwise
        /// only the toggled (pinned) categories are fetched again. If the server call fails the
        /// local database copy is loaded instead and false is returned. Exceptions are logged and
        /// the method returns true.
        /// </summary>
        public bool ReloadLocalCategory(bool bReflash = false)
        {
            if (WSSystem.GetSystem().GetCurrProject() == null) return false;

            try
            {
                bool need_refresh = false;                
                bool bUILanguage = GetUILanguage();
                m_vCateGory = new List<DORVAVIA.Category>();
                // The remembered selection is cleared before GetLastCategoryID fills it, so an
                // empty string afterwards means no saved selection and the root gets selected.
                selectedCategoryID = "";
                GetLastCategoryID(ref selectedCategoryID);
                Guid gCalendarID = WSSystem.GetSystem().GetCurrProject().DBID;

                GetOneLayerListResult lsGetAllByAccountVo = null;
                // The server list is compared with the local store before res.Success is checked,
                // so the comparison reads lsGetAllByAccountVo.data whatever the outcome of the
                // call.
                WAResult res = GetServerCategory(WSBSystem.WSSystem.GetSystem().GetWebService().GetLoginInfo().data.accountInfo.guid, out lsGetAllByAccountVo);
                if (bReflash)
                    need_refresh = true;
                else
                    need_refresh = IsNeedUpdateCategory(lsGetAllByAccountVo.data);

                string AccID = WSBSystem.WSSystem.GetSystem().GetWebService().GetLoginInfo().data.accountInfo.guid;
                if (res.Success)
                {
                    if (need_refresh)
                    {
                        // The loading icon and an emptied tree are shown synchronously, before the
                        // new tree is built on this thread.
                        this.Dispatcher.Invoke(() =>
                        {
                            this.loadingIcon.Visibility = Visibility.Visible;
                            this.myTree.Clear();
                        });

                        // lsCate receives only normal categories, for SaveCate; m_vCateGory
                        // receives the root, favorite, sub-item and normal categories and is later
                        // published to the project.
                        lsCate = new List<Category>();
                        List<PinnedNode> tempPinnedList= new List<PinnedNode>();
                        // The single ALL_CATEGORY entry from the server becomes the tree root,
                        // shown under the localized "to select" string.
                        GetOneLayerListResult.Datum rootTemp = lsGetAllByAccountVo.data.Find(x => x.categoryType == CATEGORYTYPE.ALL_CATEGORY);


                        root = new CTreeNode(null, rootTemp.guid, WSSystem.GetSystem().GetUIString(RES_WSYSTEM.ASBuffieID_WSYSTEM, (int)RES_WSYSTEM.StringID.WSSTRID_TOSELECT), CTreeNode.StickState.DOWN, bUILanguage);
                        root.IsExpand = true;
                        root.IsBold = true;

                        Category cat = new Category(null, null);
                        cat.CategoryID = root.ID;
                        cat.CategoryName = root.Name;
                        cat.ParentID = root.ParentID;
                        m_vCateGory.Add(cat);

                        if (selectedCategoryID == "")
                            root.IsSelected = true;

                        root.MyColor = Brushes.Purple;
                        root.IsPinned = rootTemp.isToggled;
                        if (root.IsPinned)
                        {
                            PinnedNode _pnode = new PinnedNode(root);
                            tempPinnedList.Add(_pnode);
                      
                        }
                        root.OwnerAccountID =AccID;
                        if (WSBSystem.WSSystem.GetSystem().GetGlobalObj().SelectCategoryType ==Global.RELOADSELECTCATEGORY)
                            root.IsMyContactNode = true;

                        CTreeNode FAVORITE = null;
                        // The "unchecked" entry is built locally from a special category ID and is
                        // not taken from the server list.
                        CTreeNode unChecked = new CTreeNode(null, WCSpecCategory.ConvertID2String(WCSpecCate.SPCATE_LOCAL_UNCHECK), WSSystem.GetSystem().GetUIString(RES_WSACATEGORY.ASBuffieID_WSACATEGORY, (int)RES_WSACATEGORY.StringID.WSACATEGORYSTRID_BUTTONUNCHK), CTreeNode.StickState.DOWN, bUILanguage);
                        List<CTreeNode> listNode = new List<CTreeNode>();

                        TotalDt = lsGetAllByAccountVo.data;

                        foreach (GetOneLayerListResult.Datum dt in lsGetAllByAccountVo.data)
                        {

                            switch (dt.categoryType)
                            {

                                // The favorite category is not placed in the tree; it is shown in
                                // defaultCategories next to the unchecked entry.
                                case CATEGORYTYPE.FAVORITE_CATEGORY:

                                    FAVORITE = new CTreeNode(null, dt.guid, WSBSystem.WSSystem.GetSystem().GetUIString(RES_WSYSTEM.ASBuffieID_WSYSTEM, (int)RES_WSYSTEM.StringID.WSSTRID_FAVORITE), CTreeNode.StickState.DOWN, bUILanguage);
                                    FAVORITE.Count = dt.Count;
                                    FAVORITE.OwnerAccountID = AccID;
                                    Category catFavorite = new Category(null, null);
                                    catFavorite.CategoryID = FAVORITE.ID;
                                    catFavorite.LabelID = 0;
                                    catFavorite.CategoryName = FAVORITE.Name;
                                    catFavorite.ParentID = root.ParentID;
                                    m_vCateGory.Add(catFavorite);
                                    break;
                                // The sub-item category becomes the "other" child of the root,
                                // using the localized name and StickState.UP rather than the
                                // server's name.
                                case CATEGORYTYPE.SUB_ITEM_CATEGORY:
                                    CTreeNode subChild = new CTreeNode(root, dt.guid, WSBSystem.WSSystem.GetSystem().GetUIString(RES_WSYSTEM.ASBuffieID_WSYSTEM, (int)RES_WSYSTEM.StringID.WSSTRID_OTHERSELECT), CTreeNode.StickState.UP, bUILanguage);
                                    subChild.IsPinned = dt.isToggled;
                                    subChild.ParentID = dt.parentCategoryGuid;
                                    subChild.Count = dt.Count;
                                    subChild.OwnerAccountID = AccID;
                                    if (WSBSystem.WSSystem.GetSystem().GetGlobalObj().SelectCategoryType == Global.RELOADSELECTCATEGORY)
                                        subChild.IsMyContactNode = true;
                                    root.AddMember(subChild, true);
                                    Category catSubItem = new Category(null, null);
                                    catSubItem.CategoryID = subChild.ID;
                                    catSubItem.CategoryName = subChild.Name;
                                    catSubItem.ParentID = root.ParentID;
                                    catSubItem.LabelID = 0;
                                    m_vCateGory.Add(catSubItem);

                                    if (subChild.IsPinned)
                                    {
                                        PinnedNode _pnode = new PinnedNode(subChild);
                                        tempPinnedList.Add(_pnode);
                                    }
                                    break;

                                // Every normal category is stored for saving, but only direct
                                // children of the root are turned into nodes here; LoadChildren
                                // builds the deeper levels below each child.
                                case CATEGORYTYPE.NORMAL_CATEGORY:
                                    Category cat1 = new Category(null, null);
                                    if (dt.parentCategoryGuid == root.ID)
                                    {
                                        CTreeNode.StickState isStickState = CTreeNode.StickState.DOWN;
                                        // A category linked to a secretary account sticks
                                        // automatically, is flagged as coming from a secretary, is
                                        // shown bold, and is stored with bSecretary "1".
                                        if (!string.IsNullOrEmpty(dt.secretaryAccountGuid))
                                        {
                                            isStickState = CTreeNode.StickState.AUTO;
                                            cat1.bSecretary = "1";
                                        }

                                        CTreeNode child = new CTreeNode(root, dt.guid, dt.name, isStickState, bUILanguage);
                                        child.IsPinned = dt.isToggled;
                                        child.ParentID = dt.parentCategoryGuid;
                                        child.Count = dt.Count;
                                        child.OwnerAccountID = AccID;
                                        child.IsFormSecretary = (!string.IsNullOrEmpty(dt.secretaryAccountGuid)) ? true : false;
                                        if (child.IsFormSecretary) child.IsBold = true;
                                        if (WSBSystem.WSSystem.GetSystem().GetGlobalObj().SelectCategoryType == Global.RELOADSELECTCATEGORY)
                                            child.IsMyContactNode = true;

                                        root.AddMember(child, true);
                                        
                                        // LoadChildren receives tempPinnedList before this child
                                        // is appended to it, so anything it adds comes ahead of
                                        // the child in the pinned list.
                                        LoadChildren(child, dt.guid, tempPinnedList);
                                        if (child.IsPinned)
                                        {
                                            PinnedNode _pnode = new PinnedNode(child);
                                            tempPinnedList.Add(_pnode);
                                        }
                                    }
                                    cat1.CategoryID = dt.guid;
                                    cat1.CategoryName = dt.name;
                                    cat1.ParentID = dt.parentCategoryGuid;
                                    m_vCateGory.Add(cat1);
                                    lsCate.Add(cat1);
                                    break;
                            }
                        }
                        // All UI-bound changes happen in one action so the tree, default lists,
                        // local store and pinned list are refreshed together on the UI thread.
                        Action action = () =>
                        {
                            this.pinnedCategory.Clear();
                            this.myTree.Clear();
                            this.defaultCategories.Clear();
                            this.defaultCategories.Add(FAVORITE);
                            this.defaultCategories.Add(unChecked);
                            this.myTree.RootNodes.Add(root);

                            // While a search is active the selection is left alone; otherwise the
                            // saved category is selected, or the first root node when none was
                            // saved.
                            if (!WSSystem.GetSystem().IsSearchStatus)
                            {
                                if (string.IsNullOrEmpty(selectedCategoryID))
                                    this.myTree.RootNodes[0].IsSelected = true;
                            }
                            if (!WSSystem.GetSystem().IsSearchStatus)
                            {
                                if (!string.IsNullOrEmpty(selectedCategoryID))
                                    SelectCateory(selectedCategoryID);
                            }

                            // The local store is cleared of the categories in m_vCateGory and then
                            // given the normal ones from lsCate before card counts are updated.
                            DeleteCate(m_vCateGory);
                            SaveCate(lsCate);
                            UpdateAllCategoryNumber();
                            foreach (PinnedNode node in tempPinnedList)
                            {
                                this.pinnedCategory.Add(node);
                            }
                            // The pinned list is rebuilt from the nodes gathered while building
                            // the tree, then the pinned setting is saved.
                            SavePinnedSetting();
                            WSBSystem.WSSystem.GetSystem().GetCurrProject().GetAllCategorys = m_vCateGory;
                            this.loadingIcon.Visibility = Visibility.Hidden;
                        };
                        // The action runs only when SelectCategoryType is RELOADSELECTCATEGORY;
                        // otherwise the tree is not repopulated and the method still returns true.
                        // Within this branch need_refresh is true, so the synchronous Invoke at
                        // Background priority is the path taken.
                        if (WSBSystem.WSSystem.GetSystem().GetGlobalObj().SelectCategoryType == Global.RELOADSELECTCATEGORY) // don't block the split button to click in quick operation
                        {
                            if (need_refresh)
                                this.Dispatcher.Invoke(DispatcherPriority.Background, action);
                            else
                                this.Dispatcher.BeginInvoke(DispatcherPriority.Background, action);
                        }
                        return true;
                    }
                    else
                    {
                        // When no rebuild is needed, only the toggled categories are fetched,
                        // synchronously on the UI thread.
                        if (this.Dispatcher.CheckAccess())
                            GetToggleCategories();
                        else
                            this.Dispatcher.Invoke(new Func<WAResult>(GetToggleCategories));
                    }
                }
                else
                {                    
                    // When the server request fails, the panel falls back to the categories saved
                    // locally.
                    ReloadLocalCategoryfromDB();
                    return false;
                }
            }
            catch (Exception ex)
            {
                WriteLog(LOG_LEVEL.EXCEPTION, "ReloadLocalCategory error:" + ex.Message);
            }

            return true;
        }
        /// <summary>
        /// Repeats the UI part of the server reload: it installs root, FAVORITE and unChecked,
        /// rewrites the local category store and counts, and selects the saved category or the
        /// first root node unless a search is active. It does not touch the pinned list and must
        /// run on the UI thread because it changes the bound collections.
        /// </summary>
        public void DelegateMethod(CTreeNode FAVORITE, CTreeNode unChecked)
        {
            myTree.Clear();
            myTree.RootNodes.Add(root);
            defaultCategories.Clear();
            defaultCategories.Add(FAVORITE);
            defaultCategories.Add(unChecked);
            DeleteCate(m_vCateGory);
            SaveCate(lsCate);
            UpdateAllCategoryNumber();
            if (!WSSystem.GetSystem().IsSearchStatus)
            {
                if (selectedCategoryID != "")
                    SelectCateory(selectedCategoryID);
                else
                    myTree.RootNodes[0].IsSelected = true;

            }
            WSBSystem.WSSystem.GetSystem().GetCurrProject().GetAllCategorys = m_vCateGory;
        }
        /// <summary>
        /// Sets node.Count from the database, counting cards under the default label, or under the
        /// secretary label when bSECRETARY is true, for node.ID and the global UserCardID. On an
        /// exception the error is logged and the node keeps its old count.
        /// </summary>
        private void GetCardCount(ref CTreeNode node,bool bSECRETARY=false)
        {
            try
            {
                int num = 0;
                if (!bSECRETARY)
                    WSBSystem.WSSystem.GetSystem().GetDB().GetCardNumber(WSBSystem.WSSystem.GetSystem().GetCurrProject().DBID, (int)WSBSystem.WSSystem.GetSystem().GetDefaultLabel(), node.ID, ref num, WSBSystem.WSSystem.GetSystem().GetGlobalObj().UserCardID);
                else
                {
                    
                    WSBSystem.WSSystem.GetSystem().GetDB().GetCardNumber(WSBSystem.WSSystem.GetSystem().GetCurrProject().DBID, (int)WCLabelID.LABEL_SECRETARY, node.ID, ref num, WSBSystem.WSSystem.GetSystem().GetGlobalObj().UserCardID);
                }
                node.Count = num;
            }
            catch (Exception ex)
            {
                WriteLog(LOG_LEVEL.ERROR, "GetCateCount tree node Count Fail: " + ex.Message);
            }
        }
        /// <summary>
        /// Clears IsPinned on every tree node wrapped by the pinned list, then empties the list; a
        /// null or empty list is left untouched.
        /// </summary>
        private void UnPinClearAllExistingNodes()
        {
            if (pinnedCategory != null)
            {
                if (pinnedCategory.Count > 0)
                {
                    foreach (PinnedNode node in pinnedCategory)
                    {
                        node._treeNode.IsPinned = false;
                    }
                    pinnedCategory.Clear();
                }
            }
        }

        private void PinnedListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // This list only drives the selection while the pinned view is active; it clears the
            // tree and favorite list selections so that only one place shows a selected category.
            if (PinnedListBox.SelectedItem != null && isPinnedButtonChecked )
            {
                this.tvCategory.ClearSelection();
                FavoriteUncheckedListBox.SelectedItem = null;
                var cat = PinnedListBox.SelectedItem as PinnedNode;
                OnCategoryChanged(cat._treeNode);
            }
         
        }

        private void FavoriteUncheckedListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The favorite/unchecked list is only used while the pinned view is off, the opposite
            // condition to PinnedListBox_SelectionChanged.
            if (FavoriteUncheckedListBox.SelectedItem != null &&!isPinnedButtonChecked )
            {
                this.tvCategory.ClearSelection();
                var cat = FavoriteUncheckedListBox.SelectedItem as CTreeNode;
                OnCategoryChanged(cat);
            }
        }

        private void ListBox_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Outside the RELOADSELECTCATEGORY mode, right-click removes the favorite list's
            // context menu and does nothing else.
            if(WSBSystem.WSSystem.GetSystem().GetGlobalObj().SelectCategoryType != Global.RELOADSELECTCATEGORY)
            {
                FavoriteUncheckedListBox.ContextMenu = null;
                return;
            }
            ListBoxItem lbi = (ListBoxItem)sender;
            CTreeNode node = null;
            bool isPined = false;
            // The item's DataContext tells which list it came from: a PinnedNode means the pinned
            // list, in which case its wrapped tree node is used; otherwise it is taken as a plain
            // CTreeNode.
            var val = lbi.DataContext as PinnedNode;
            if (val != null)
            {
                isPined = true;
                node = val?._treeNode;
            }
            else
                node = lbi.DataContext as CTreeNode;

            if (node == null) return;
            ContextMenu cm = new ContextMenu();
            if(isPined)
                cm.PlacementTarget = PinnedListBox;
            else
                cm.PlacementTarget = FavoriteUncheckedListBox;
            // The placement target and the pinned flag are passed on so MakeRightClickMenu can
            // build the menu for the list that was clicked.
            MakeRightClickMenu(node, cm,isPined);

        }

        /// <summary>
        /// Right-click on the empty area opens a menu with only the "new pin" and "pin manage"
        /// entries.
        /// </summary>
        private void dummyGrid_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            ContextMenu mn = new ContextMenu();
            bool got = true;
            AddNewPinButton(mn, got);
            AddPinManageButton(mn, got);
            mn.IsOpen = true;
        }

        /// <summary>
        /// Flips the node's pin state before ProcessPinUnPin handles it; only active in the
        /// RELOADSELECTCATEGORY mode.
        /// </summary>
        private void TreeItemTemplate_PinClick(object sender, RoutedEventArgs e)
        {
            if(WSBSystem.WSSystem.GetSystem().GetGlobalObj().SelectCategoryType == Global.RELOADSELECTCATEGORY)
            {
                var ele = sender as TreeItemTemplate;
                if (ele != null)
                {
                    var treeItem = ele.DataContext as CTreeNode;
                    if (treeItem != null)
                    {
                        treeItem.IsPinned = !treeItem.IsPinned;
                        ProcessPinUnPin(treeItem);
                    }

                }
            }
          
        }

        private void PinnedListBox_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            // A drag starts only while the left button is down over an element whose DataContext
            // is a PinnedNode; DoDragDrop does not return until the drop ends.
            PinnedNode dragged = (e.OriginalSource as FrameworkElement)?.DataContext as PinnedNode;
            if (e.LeftButton == MouseButtonState.Pressed && dragged != null)
                DragDrop.DoDragDrop(PinnedListBox, dragged, DragDropEffects.Move);
        }

        private void ListBoxItem_Drop(object sender, DragEventArgs e)
        {
            var lbi = (ListBoxItem)sender;
            var pNode = lbi.DataContext as PinnedNode;
            var dragged = e.Data.GetData(typeof(PinnedNode)) as PinnedNode;
            if(pNode!=null && dragged != null && dragged != pNode)
            {
                // The dragged item moves to the target's index, e.g. dragging C onto A in [A, B,
                // C] calls Move(2, 0) and gives [C, A, B].
                pinnedCategory.Move(pinnedCategory.IndexOf(dragged), pinnedCategory.IndexOf(pNode));
                // The server update is started from a 200 ms timer rather than inside the drop
                // handler; each drop creates its own timer.
                var _t = new DispatcherTimer();
                _t.Interval = new TimeSpan(0, 0, 0, 0, 200);
                _t.Tick += UpdatePinTimer_Tick;
                _t.Start();
            }
        }

        private void UpdatePinTimer_Tick(object sender, EventArgs e)
        {
            var timer = sender as DispatcherTimer;
            // The timer is stopped on its first tick, so each drop sends the new order once.
            timer?.Stop();

            SetOrderForToggledCategoriesVo user = new SetOrderForToggledCategoriesVo();
            GlobalData data = new GlobalData();
            WAResult finalResult = new WAResult();

            user.list = new List<string>();
            // The server receives the pinned IDs in their current on-screen order.
            user.list = pinnedCategory.Select(x => x.ID).ToList();
            finalResult = WSSystem.GetSystem().GetWebService().GetMultiLayerCateInfo().SetOrderForToggledCategories(user, ref data);
            if (!finalResult.Success)
            {
                string message = null;
                // Only a 404 result sets a message here; for other failures
                // GetGeneralWebErrorMessage is called and no message box is shown from this
                // method.
                if (finalResult.RetCode == (int)WSBSystem.WAResult.ResultCode.RESPONSE_NOT_FOUND) //404
                    message = WSSystem.GetSystem().GetUIString(RES_WSACATEGORY.ASBuffieID_WSACATEGORY, (int)RES_WSACATEGORY.StringID.WSACATEGORYSTRID_CATEGORYPINMOVINGERROR);
                else
                    GetGeneralWebErrorMessage(finalResult);

                if (message != null)
                    ShowMessageBox(message, MessageBoxButton.OK);
                // After a failure the pinned list is reloaded from the saved setting, undoing the
                // local move; a full reload follows only when NeedReloadCategory says so.
                LoadPinnedSettingToUI();
				if (NeedReloadCategory(finalResult))
					ReloadMultiCategory(false, false, true);
			}
            else
            {
    		    // On success the categories are reloaded so the panel reflects the order stored on
    		    // the server.
    		    ReloadMultiCategory(false, false, true);
            }
        }
    }
}
