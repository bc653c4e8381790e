/*
 * Rebuilds the shared-category tree for one account from the server's category list. Card counts
 * come from the local database, and every category kept is also recorded in two parallel lists,
 * m_vCateGory and m_vSecretaryCategory. ReloadSecretaryCategory builds the CTreeNode hierarchy off
 * the UI thread, then passes it to a dispatcher delegate that puts it into myTree, reconciles the
 * from-secretary category, saves and restores the selection. DownloadSecretaryCategory walks the
 * same list without touching the visible tree, leaves every count at zero and only saves the
 * lists. preWorkOldSecretaryData moves a stored from-category onto the current one and refreshes
 * counts. UpdatedSearchLayout closes any duplicate-compare or search view before the tree is
 * cleared.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

using DORVAVIA;
using WSBKernel;
using WSBSystem;
using WSBUtility;
using WSBGlobal;
using WebApiLib;
using System.Windows.Threading;
using System.ComponentModel;
namespace WSACategory
{
    public partial class TreeCategoryPanel : UserControl
    {
        /// <summary>
        /// Reload Secretary category
        /// </summary>
        /// <param name="AccountName">Tree root title</param>
        /// <param name="AccountID">Account ID</param>
        /// <param name="bReflash">used current UI thread</param>
        public bool ReloadSecretaryCategory(string AccountName, string AccountID, bool bReflash = false, bool showCateDiffErrorMessage = true)
        {
            // Without a current project there is nothing to reload; later steps read DBID from the
            // current project and depend on this check.
            if (WSSystem.GetSystem().GetCurrProject() == null)
                //没有选择项目，无法重新加载秘书分类
                return false;
            try
            {
                // When the cached secretary info has an entry for this account, the root title
                // comes from its CategoryName with every "To " removed, so "To X" becomes "X". The
                // account list checked below can still override this name.
                Dictionary<string, SecretaryInfo> dict = WSSystem.GetSystem().GetGlobalObj().Dictionary_SecretaryInfo;
                if (dict.Count > 0)
                {
                    SecretaryInfo info;
                    if (dict.TryGetValue(AccountID, out info) && info != null)
                        AccountName = info.CategoryName.Replace("To ", "").ToString();
                }
                // Starts as "TO" + AccountID, the key IsSecretaryCategoryExist checks for. Each
                // from-secretary category owned by the logged-in user replaces it with its guid,
                // and the final value becomes the ID handed to preWorkOldSecretaryData.
                string fromSecretaryName = "TO" + AccountID;

                // Closes duplicate-compare and search results first, because the tree they depend
                // on is about to be cleared.
                UpdatedSearchLayout();

                // The language flag is passed to every CTreeNode built below.
                bool IsEnglishSystem = GetUILanguage();

                bool HasFrom = false;
                //get new datafrom category table
                m_vCateGory = new List<Category>();
                // Both lists are rebuilt on each reload. They are filled in step, one entry each
                // per kept category, except for the ones LoadChildren may add.
                m_vSecretaryCategory = new List<SecretaryCategory>();
                // An empty account list skips the check. A non-empty list that lacks AccountID
                // aborts with false before the tree is touched. An account that is not subscribed
                // gets its display name from this list.
                var dc = WSSystem.GetSystem().GetWebService().GetAccountsDatumList(false);
                if (dc.Count > 0)
                {
                    if (dc.ContainsKey(AccountID))
                    {
                        var account = dc[AccountID];
                        if (account.accountSubscriptionStatus == UserAccountsData.SubscriptType.NotSubscription)
                        {
                            AccountName = account.name;
                        }
                    }
                    else
                    {
                        WriteLog(LOG_LEVEL.ERROR, "ReloadSecretaryCategory cannot find id: " + AccountID);
                        return false;
                    }

                }

                //剩下一个实际的列表
                SecretaryDefaultCate.defaultCate = new DefaultCate();
                //clear all node
                Dispatcher.Invoke(() =>
                {
                    // Dispatcher.Invoke is synchronous, so the old nodes are gone and the spinner
                    // is visible before the new tree is built. The spinner is collapsed again
                    // inside showTipMsg.
                    loadingIcon.Visibility = Visibility.Visible;
                    myTree.Clear();
                });

                // The last selected category is remembered here and reselected after the new root
                // is in place.
                selectedCategoryID = WSSystem.GetSystem().LastSelectedSecretaryCategory;
                GetOneLayerListResult rr;
                // If the server fetch fails, the tree is built by ReloadSecretaryCategoryfromDB
                // instead.
                if (GetServerCategory(AccountID, out rr).Success)
                {
                    //get1  shared category

                    //添加root
                    GetOneLayerListResult.Datum a = rr.data.Find(x => x.categoryType == CATEGORYTYPE.RootCategory);

                    // The root shows a localized title, not the account name, and takes its guid
                    // from the RootCategory entry. If no such entry exists, a is null, and the
                    // exception is caught below, so the method returns false.
                    root = new CTreeNode(null, a.guid, WSSystem.GetSystem().GetUIString("WSYSTEM.mlg", 33),//共享
                        CTreeNode.StickState.RootNode, IsEnglishSystem);
                    root.IsExpand = true;
                    root.IsBold = true;
                    root.MyColor = Brushes.Purple;
                    root.IsPinned = a.isToggled;
                    CategorlySimple all = new CategorlySimple();
                    all.ID = a.guid;
                    all.Name = root.Name;
                    // Registers the root as the ALL entry of SecretaryDefaultCate. The account,
                    // default and from-secretary entries are registered the same way further down.
                    SetSecretaryCategory(all, SecretaryType.ALL);

                    Guid projectid = WSSystem.GetSystem().GetCurrProject().DBID;


                    CategorlySimple account = new CategorlySimple();
                    // The account entry uses AccountID itself as its category ID.
                    account.ID = AccountID;
                    account.Name = AccountName;
                    SetSecretaryCategory(account, SecretaryType.ACCOUT);
                    //get2  arg count
                    GetContactNumberSharedByCategoriesResult r;
                    // Fills r with one count per category guid. These counts are copied onto the
                    // server entries, while the displayed node counts come from GetCardNumber.
                    GetCateCountData(AccountID, rr.data, out r);

                    // TotalDt keeps the complete server list, including entries the switch below
                    // does not turn into nodes.
                    TotalDt = rr.data;
                    //load child node
                    if ((r.data != null) && (r.data.Count > 0))
                    {
                        // When r.data is null or empty, no child nodes are added and the tree
                        // holds only the root.
                        foreach (var SCate in rr.data)
                        {
                            // A category with no matching guid in r.data shows 0.
                            SCate.Count = r.data.Find(x => x.guid == SCate.guid)?.data ?? 0;
                            // Only the root, default and from-secretary types produce records.
                            // NormalCategory entries are skipped at this level.
                            switch (SCate.categoryType)
                            {
                                case CATEGORYTYPE.RootCategory:
                                    root.ParentID = SCate.parentCategoryGuid;
                                    int rootcount = 0;
                                    // The root count is read from the local database for this
                                    // project and account. It overrides the server count for
                                    // display and storage.
                                    WSSystem.GetSystem().GetDB().GetCardNumber(projectid, 32, root.ID, ref rootcount, AccountID, true);
                                    root.Count = rootcount;
                                    root.OwnerAccountID = AccountID;

                                    // Each category gets a plain Category for the project list and
                                    // a SecretaryCategory for saving. CategorySHA1 holds the
                                    // AccountID.
                                    Category rootCate = new Category(null, null);
                                    rootCate.CategoryID = root.ID;
                                    rootCate.CategoryName = root.Name;
                                    rootCate.ParentID = root.ParentID;
                                    m_vCateGory.Add(rootCate);

                                    SecretaryCategory rootSecretaryCate = new SecretaryCategory(null, null);
                                    rootSecretaryCate.CategoryID = root.ID;
                                    rootSecretaryCate.CategoryName = root.Name;
                                    rootSecretaryCate.ParentID = root.ParentID;
                                    // Convert.ToDateTime throws on a malformed updateTime, which
                                    // aborts the whole reload through the catch below.
                                    rootSecretaryCate.ModifyTime = Convert.ToDateTime(SCate.updateTime);
                                    rootSecretaryCate.Count = rootcount;
                                    rootSecretaryCate.CategorySHA1 = AccountID;
                                    m_vSecretaryCategory.Add(rootSecretaryCate);
                                    break;
                                case CATEGORYTYPE.NormalCategory:
                                    //这种分类下面不需要添加子分类
                                    break;
                                // The uncategorized node is attached under the root and registered
                                // as OTHER.
                                case CATEGORYTYPE.DefaultCategory:
                                    CTreeNode defaultnode = new CTreeNode(root, SCate.guid,
                                        WSSystem.GetSystem().GetUIString("WSYSTEM.mlg", 35),//未分类
                                        CTreeNode.StickState.None, IsEnglishSystem);
                                    defaultnode.IsPinned = SCate.isToggled;
                                    int defaultcount = 0;
                                    WSSystem.GetSystem().GetDB().GetCardNumber(projectid, 32, SCate.guid, ref defaultcount, AccountID, true);
                                    defaultnode.Count = defaultcount;
                                    defaultnode.ParentID = SCate.parentCategoryGuid;
                                    defaultnode.OwnerAccountID = AccountID;
                                    CategorlySimple other = new CategorlySimple();
                                    other.ID = defaultnode.ID;
                                    other.Name = defaultnode.Name;
                                    SetSecretaryCategory(other, SecretaryType.OTHER);

                                    root.AddMember(defaultnode, true);

                                    Category defaultCatn = new Category(null, null);
                                    defaultCatn.CategoryID = defaultnode.ID;
                                    defaultCatn.CategoryName = defaultnode.Name;
                                    defaultCatn.ParentID = defaultnode.ParentID;
                                    m_vCateGory.Add(defaultCatn);

                                    SecretaryCategory secretaryDefaultCate = new SecretaryCategory(null, null);
                                    secretaryDefaultCate.CategoryID = defaultnode.ID;
                                    secretaryDefaultCate.CategoryName = defaultnode.Name;
                                    secretaryDefaultCate.Count = defaultcount;
                                    secretaryDefaultCate.ParentID = defaultnode.ParentID;
                                    secretaryDefaultCate.CategorySHA1 = AccountID;
                                    secretaryDefaultCate.ModifyTime = Convert.ToDateTime(SCate.updateTime);
                                    m_vSecretaryCategory.Add(secretaryDefaultCate);
                                    break;
                                // Only from-secretary categories whose parent is the root are
                                // handled. Deeper ones are skipped here.
                                case CATEGORYTYPE.FromSecretaryCategory:
                                    int count = 0;
                                    WSSystem.GetSystem().GetDB().GetCardNumber(projectid, 32, SCate.guid, ref count, AccountID, true);
                                    if (SCate.parentCategoryGuid == root.ID)
                                    {
                                        // An entry with no secretary account guid is an ordinary
                                        // shared category. It becomes a node, and LoadChildren
                                        // builds its subtree from the same count data.
                                        if (string.IsNullOrEmpty(SCate.secretaryAccountGuid))
                                        {
                                            CTreeNode node = new CTreeNode(root, SCate.guid, SCate.name, CTreeNode.StickState.RootNode, IsEnglishSystem);
                                            node.Count = count;
                                            node.OwnerAccountID = AccountID;
                                            node.ParentID = SCate.parentCategoryGuid;
                                            root.AddMember(node, true);
                                            LoadChildren(node, SCate, r, AccountID, false);

                                            Category cate = new Category(null, null);
                                            cate.CategoryID = SCate.guid;
                                            cate.CategoryName = SCate.name;
                                            cate.ParentID = SCate.parentCategoryGuid;
                                            m_vCateGory.Add(cate);

                                            SecretaryCategory secretaryCate = new SecretaryCategory(null, null);
                                            secretaryCate.CategoryID = SCate.guid;
                                            secretaryCate.CategoryName = SCate.name;
                                            // Once a from-secretary node for the current user has
                                            // been seen, later categories are stored without a
                                            // count. For example, entries A, F (the user's), B
                                            // give A its count and leave B's Count unset.
                                            if (!HasFrom)
                                                secretaryCate.Count = count;
                                            secretaryCate.ParentID = SCate.parentCategoryGuid;
                                            secretaryCate.ModifyTime = Convert.ToDateTime(SCate.updateTime);
                                            secretaryCate.CategorySHA1 = AccountID;
                                            m_vSecretaryCategory.Add(secretaryCate);
                                        }
                                        else if (SCate.secretaryAccountGuid == WSSystem.GetSystem().GetWebService().GetLoginInfo().data.accountInfo.guid)
                                        {
                                            // Moves the category stored under fromSecretaryName,
                                            // first "TO" + AccountID and later any previous guid,
                                            // onto this server category.
                                            if (WSSystem.GetSystem().GetDB().IsSecretaryCategoryExist(projectid, fromSecretaryName).Success)
                                            {
                                                CateItem fromSecretaryitem = new CateItem();
                                                fromSecretaryitem.ID = SCate.guid;
                                                fromSecretaryitem.Name = SCate.name;
                                                modifyFromCate(fromSecretaryName, fromSecretaryitem);
                                            }
                                            //重新设置From XXX的卡片数量
                                            WSSystem.GetSystem().GetDB().GetCardNumber(projectid, 32, SCate.guid, ref count, AccountID, true);
                                            HasFrom = true;
                                            fromSecretaryName = SCate.guid;
                                            // The current user's from-category is a bold virtual
                                            // node flagged IsFormSecretary and registered as
                                            // FROMSECRETARY.
                                            CTreeNode node = new CTreeNode(root, SCate.guid, SCate.name, CTreeNode.StickState.Virtual, IsEnglishSystem);
                                            node.IsFormSecretary = true;
                                            node.Count = count;
                                            node.OwnerAccountID = AccountID;
                                            node.ParentID = SCate.parentCategoryGuid;
                                            node.IsBold = true;
                                            root.AddMember(node, true);
                                            CategorlySimple fromSecretary = new CategorlySimple();
                                            fromSecretary.ID = node.ID;
                                            fromSecretary.Name = node.Name;
                                            SetSecretaryCategory(fromSecretary, SecretaryType.FROMSECRETARY);

                                            Category cate = new Category(null, null);
                                            cate.CategoryID = SCate.guid;
                                            cate.CategoryName = SCate.name;
                                            cate.ParentID = SCate.parentCategoryGuid;
                                            m_vCateGory.Add(cate);

                                            // Only the ID and name are set on this record.
                                            SecretaryCategory secretaryCate = new SecretaryCategory(null, null);
                                            secretaryCate.CategoryID = SCate.guid;
                                            secretaryCate.CategoryName = SCate.name;
                                            m_vSecretaryCategory.Add(secretaryCate);
                                        }
                                    }
                                    break;
                            }
                        }
                    }

                    // Runs on the UI thread, either synchronously or queued at Background
                    // priority, depending on bReflash. The root built above is captured by
                    // reference.
                    Action showTipMsg = () =>
{
    // The tree is cleared again before the new root goes in, because other work may have run on
    // the UI thread since the first clear.
    myTree.Clear();
    myTree.RootNodes.Add(root);
    defaultCategories.Clear();
    loadingIcon.Visibility = Visibility.Collapsed;
    SelectCateory(selectedCategoryID);
    // The project's category list is replaced with the one built here, root included.
    WSSystem.GetSystem().GetCurrProject().GetAllCategorys = m_vCateGory;
    bool modifyuncate = false;
    bool modifyNeedSave = false;
    // Reconciles the collected categories with the from-secretary record. modifyuncate reports a
    // difference, and modifyNeedSave reports that the stored lists must be rewritten.
    modifyuncate = WSSystem.GetSystem().GetWebService().GetSecretaryCategoryfo().ModifyCatetoFromCate(m_vSecretaryCategory, out modifyNeedSave);



    if (modifyNeedSave)
    {
        // Saves, then starts a nested reload with bReflash false. That reload is only queued, so
        // the rest of this delegate still runs with the current lists.
        SaveSecretaryCate(m_vSecretaryCategory);
        ReloadSecretaryCategory(AccountName, AccountID, false, showCateDiffErrorMessage);

    }
    // Shows the difference message, formatted with the logged-in user's name, unless the caller
    // suppressed it.
    if (modifyuncate && showCateDiffErrorMessage)
    {
        string name = WSSystem.GetSystem().GetGlobalObj().LoginInfo.data.accountInfo.name;
        string msg = string.Format(WSSystem.GetSystem().GetUIString("WSACATEGORY.mlg", 71), name);
        ShowMessageBox(msg, MessageBoxButton.OK);
    }
    // Saved again on every pass, whether or not the save above already ran.
    SaveSecretaryCate(m_vSecretaryCategory);
    // The from-secretary item carries the final fromSecretaryName as its ID and "From " plus the
    // logged-in user's name as its display name.
    CateItem fromSecretaryitem = new CateItem();
    fromSecretaryitem.ID = fromSecretaryName;
    fromSecretaryitem.Name = "From " + WSSystem.GetSystem().GetWebService().GetLoginInfo().data.accountInfo.name;
    preWorkOldSecretaryData(AccountID, fromSecretaryitem);
    // Selection is applied again after preWorkOldSecretaryData has updated the counts shown in the
    // tree.
    SelectCateory(selectedCategoryID);
};
                    //bReflash sync call update category
                    if (bReflash)
                        this.Dispatcher.Invoke(DispatcherPriority.Background, showTipMsg);
                    else
                        this.Dispatcher.BeginInvoke(DispatcherPriority.Background, showTipMsg);


                }
                else
                    ReloadSecretaryCategoryfromDB(AccountName, AccountID);
            }
            catch (Exception e)
            {
                // Only exceptions raised while building are caught here. An exception inside
                // showTipMsg, when it is queued with BeginInvoke, is raised later on the
                // dispatcher.
                WriteLog(LOG_LEVEL.ERROR, "reloadSecretaryCategory msg : " + e.Message);
                Console.WriteLine(e);
                return false;
            }
            // True means the tree was built and the UI update was started. With bReflash false,
            // that update may still be pending.
            return true;
        }

        /// <summary>
        /// Local status ,Download Secretary Category ,once
        /// </summary>
        /// <param name="AccountName"></param>
        /// <param name="AccountID"></param>
        /// <returns></returns>
        public void DownloadSecretaryCategory(string AccountName, string AccountID)
        {
            // Without a current project there is nothing to download.
            if (WSSystem.GetSystem().GetCurrProject() == null)
                //没有选择项目，无法重新加载秘书分类
                return;
            try
            {
                // A local root is used, so the panel's root field and myTree are left untouched.
                CTreeNode root = null;
                bool IsEnglishSystem = GetUILanguage();
                bool HasFrom = false;

                m_vCateGory = new List<Category>();
                m_vSecretaryCategory = new List<SecretaryCategory>();
                // The account list is requested with true here, unlike the false passed in
                // ReloadSecretaryCategory. An unknown AccountID only logs, and nothing is saved.
                var dc = WSSystem.GetSystem().GetWebService().GetAccountsDatumList(true);

                if (dc.ContainsKey(AccountID))
                {
                    AccountName = dc[AccountID].name;
                    //剩下一个实际的列表
                    SecretaryDefaultCate.defaultCate = new DefaultCate();
                    // The fresh SecretaryDefaultCate above is filled directly through its All,
                    // Account and Other properties instead of through SetSecretaryCategory.
                    GetOneLayerListResult rr = new GetOneLayerListResult();
                    if (GetServerCategory(AccountID, out rr).Success)
                    {
                        //get1  shared category
                        //添加root
                        GetOneLayerListResult.Datum a = rr.data.Find(x => x.categoryType == CATEGORYTYPE.RootCategory);

                        root = new CTreeNode(null, a.guid, WSSystem.GetSystem().GetUIString("WSYSTEM.mlg", 33),//共享
                            CTreeNode.StickState.RootNode, IsEnglishSystem);
                        root.IsExpand = true;
                        root.IsBold = true;
                        root.MyColor = Brushes.Purple;
                        // Unlike the reload path, the root here is marked selected and flagged
                        // IsFormSecretary.
                        root.IsSelected = true;
                        root.IsPinned = a.isToggled;
                        root.IsFormSecretary = true;
                        CategorlySimple All = new CategorlySimple();
                        All.ID = a.guid;
                        All.Name = root.Name;
                    SecretaryDefaultCate.defaultCate.All =All;

                        Guid projectid = WSSystem.GetSystem().GetCurrProject().DBID;


                        CategorlySimple account = new CategorlySimple();
                        account.ID = AccountID;
                        account.Name = AccountName;
                        SecretaryDefaultCate.defaultCate.Account  =account;
                        //get2  arg count
                        GetContactNumberSharedByCategoriesResult r;
                        // r.data is read without a null check. If it is null, the exception is
                        // caught below and nothing is saved.
                        GetCateCountData(AccountID, rr.data, out r);
                        // The full server list is kept separately for the download path.
                        TotalDtfordownload = rr.data;
                        //load child node
                        if (r.data.Count > 0)
                        {
                            foreach (var SCate in rr.data)
                            {
                                // A guid with no match in r.data gets a server count of 0.
                                SCate.Count = r.data.Find(x => x.guid == SCate.guid)?.data ?? 0;
                                switch (SCate.categoryType)
                                {
                                    case CATEGORYTYPE.RootCategory:
                                        root.ParentID = SCate.parentCategoryGuid;
                                        int rootcount = 0;
                                        //数量先赋值为0 等加载完毕，后面再更新
                                        root.Count = rootcount;
                                        root.OwnerAccountID = AccountID;
                                        Category rootCate = new Category(null, null);
                                        rootCate.CategoryID = root.ID;
                                        rootCate.CategoryName = root.Name;
                                        rootCate.ParentID = root.ParentID;
                                        m_vCateGory.Add(rootCate);

                                        SecretaryCategory rootSecretaryCate = new SecretaryCategory(null, null);
                                        rootSecretaryCate.CategoryID = root.ID;
                                        rootSecretaryCate.CategoryName = root.Name;
                                        rootSecretaryCate.ParentID = root.ParentID;
                                        rootSecretaryCate.ModifyTime = Convert.ToDateTime(SCate.updateTime);
                                        rootSecretaryCate.Count = rootcount;
                                        rootSecretaryCate.CategorySHA1 = AccountID;
                                        m_vSecretaryCategory.Add(rootSecretaryCate);
                                        break;
                                    case CATEGORYTYPE.NormalCategory:
                                        //这种分类下面不需要添加子分类
                                        break;
                                    case CATEGORYTYPE.DefaultCategory:
                                        CTreeNode defaultnode = new CTreeNode(root, SCate.guid,
                                            WSSystem.GetSystem().GetUIString("WSYSTEM.mlg", 35),//未分类
                                            CTreeNode.StickState.None, IsEnglishSystem);
                                        defaultnode.IsPinned = SCate.isToggled;
                                        int defaultcount = 0;
                                        //数量先赋值为0 等加载完毕，后面再更新
                                        defaultnode.Count = defaultcount;
                                        defaultnode.ParentID = SCate.parentCategoryGuid;
                                        defaultnode.OwnerAccountID = AccountID;
                                        CategorlySimple other = new CategorlySimple();
                                        other.ID = defaultnode.ID;
                                        other.Name = defaultnode.Name;
                                        SecretaryDefaultCate.defaultCate.Other =other;

                                        root.AddMember(defaultnode, true);
                                        Category defaultCatn = new Category(null, null);
                                        defaultCatn.CategoryID = defaultnode.ID;
                                        defaultCatn.CategoryName = defaultnode.Name;
                                        defaultCatn.ParentID = defaultnode.ParentID;
                                        m_vCateGory.Add(defaultCatn);

                                        SecretaryCategory secretaryDefaultCate = new SecretaryCategory(null, null);
                                        secretaryDefaultCate.CategoryID = defaultnode.ID;
                                        secretaryDefaultCate.CategoryName = defaultnode.Name;
                                        secretaryDefaultCate.Count = defaultcount;
                                        secretaryDefaultCate.ParentID = defaultnode.ParentID;
                                        secretaryDefaultCate.CategorySHA1 = AccountID;
                                        secretaryDefaultCate.ModifyTime = Convert.ToDateTime(SCate.updateTime);
                                        m_vSecretaryCategory.Add(secretaryDefaultCate);
                                        break;
                                    case CATEGORYTYPE.FromSecretaryCategory:
                                        int count = 0;
                                        //数量先赋值为0 等加载完毕，后面再更新
                                        if (SCate.parentCategoryGuid == root.ID)
                                        {
                                            // Only ordinary shared categories are added here. A
                                            // from-secretary entry that belongs to a secretary
                                            // account produces no node and no record.
                                            if (SCate.secretaryAccountGuid == null || SCate.secretaryAccountGuid == "")
                                            {
                                                CTreeNode node = new CTreeNode(root, SCate.guid,
                                                    SCate.name, CTreeNode.StickState.RootNode, IsEnglishSystem);
                                                node.Count = count;
                                                node.OwnerAccountID = AccountID;
                                                node.ParentID = SCate.parentCategoryGuid;
                                                root.AddMember(node, true);
                                                // Subcategories are built by LoadChildrenfordownload
                                                // instead of LoadChildren.
                                                LoadChildrenfordownload(node, SCate, r, AccountID, false);

                                                Category cate = new Category(null, null);
                                                cate.CategoryID = SCate.guid;
                                                cate.CategoryName = SCate.name;
                                                cate.ParentID = SCate.parentCategoryGuid;
                                                m_vCateGory.Add(cate);

                                                SecretaryCategory secretaryCate = new SecretaryCategory(null, null);
                                                secretaryCate.CategoryID = SCate.guid;
                                                secretaryCate.CategoryName = SCate.name;
                                                // HasFrom never becomes true in this method, so the
                                                // count, always 0 here, is always assigned.
                                                if (!HasFrom)
                                                    secretaryCate.Count = count;
                                                secretaryCate.ParentID = SCate.parentCategoryGuid;
                                                secretaryCate.ModifyTime = Convert.ToDateTime(SCate.updateTime);
                                                secretaryCate.CategorySHA1 = AccountID;
                                                m_vSecretaryCategory.Add(secretaryCate);
                                            }
                                        }

                                        break;
                                }
                            }
                        }
                        // Saving happens only when the server fetch succeeds. A failed fetch has
                        // no local fallback and leaves the stored lists as they were.
                        SaveSecretaryCate(m_vSecretaryCategory);
                        return;
                    }
                }
                else
                    WriteLog(LOG_LEVEL.ERROR, "DownloadSecretaryCategory() cannot find account: " + AccountID);
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                // Exceptions are logged with their full text, and the method returns normally.
                WriteLog(LOG_LEVEL.ERROR, "DownloadSecretaryCategory() exception: " + e);
            }

        }
       /// <summary>
       /// Reads the stored secretary list and finds the entry for AccountID. If that entry names a
       /// category, modifyFromCate moves it onto fromSecretaryitem. Then the list is written back
       /// and the tree counts for the from-category and the ALL root are refreshed. Every path
       /// returns false.
       /// </summary>
       private bool preWorkOldSecretaryData(string AccountID,CateItem fromSecretaryitem)
        {
            // Replaced by the stored setting when it is found. If the setting is missing, nothing
            // further happens.
            List<SecretaryInfo> _secretaryInfos = new List<SecretaryInfo>();
            if (WSSystem.GetSystem().GetCurrProject() == null)
                return false;
            if (WSSystem.GetSystem().GetCurrProject().GetSettingValue<List<SecretaryInfo>>("SecretaryList.SettingX", ref _secretaryInfos))
            {
                Guid pjGuid = WSSystem.GetSystem().GetCurrProject().DBID;
                bool cateIsModified = false;
                // With no entry for this account, no move, save or recount happens.
                var secretaryInfo = _secretaryInfos.Find(x => x.AccountID == AccountID);

                if (secretaryInfo != null)
                {
                    // An entry without a CategoryID skips the move but still gets the save and
                    // recount.
                    if (!string.IsNullOrEmpty(secretaryInfo.CategoryID))
                    {
                       CateItem preFromSecretarycatefinoItem = new CateItem();
                        preFromSecretarycatefinoItem.ID = secretaryInfo.CategoryID;
                        preFromSecretarycatefinoItem.Name = secretaryInfo.CategoryName;
                        // A false result from modifyFromCate sets cateIsModified, which skips the
                        // save and count refresh below.
                        if (! modifyFromCate(preFromSecretarycatefinoItem.ID, fromSecretaryitem))
                            cateIsModified = true;
                    }
                    if (!cateIsModified)
                    {
                        // 保存分类
                        WSSystem.GetSystem().GetCurrProject().SetSettingValue<List<SecretaryInfo>>("SecretaryList.SettingX", _secretaryInfos);
                        int number=0;
                        // Recounts the from-category in the local database and pushes the number
                        // into the visible tree.
                        WSSystem.GetSystem().GetDB().GetCardNumber(pjGuid, 32, fromSecretaryitem.ID, ref number, AccountID, true);
                        myTree.UpdateCategoryNumber(fromSecretaryitem.ID, number);
                        number = 0;
                        //获取未分类总数
                        if (SecretaryDefaultCate.defaultCate.All.ID != null)
                        {
                            WSSystem.GetSystem().GetDB().GetCardNumber(pjGuid, 32, SecretaryDefaultCate.defaultCate.All.ID, ref number, AccountID, true);
                            myTree.UpdateCategoryNumber(SecretaryDefaultCate.defaultCate.All.ID, number);
                        }

                    }

                }

            }
            // Every path returns false, so callers cannot use the result to detect success.
            return false;
        }
        /// <summary>
        /// 查询是否有数据正在进行搜索结果比对 和同事搜索查询操作
        /// </summary>
        private void UpdatedSearchLayout()
        {
            // Only a running duplicate-compare search is closed here. Other card views are left
            // alone.
            if (WSSystem.GetSystem().GetGlobalObj().CardCollection.IsCompareSearching)//重新加载秘书 - 只管理 重复查找界面
            {
                WriteLog(LOG_LEVEL.DEBUG, "UpdatedSearchLayout(): Tree category panel to close duplicate result");
                WSSystem.GetSystem().CloseDuplicatedResult();
            }
            // An active search is cancelled through the event system, so its results are not left
            // over a tree that is about to be rebuilt.
            if (WSSystem.GetSystem().IsSearchStatus)
            {
                WriteLog(LOG_LEVEL.DEBUG, "UpdatedSearchLayout(): PimSelWnd to close advance search result");
                WSSystem.GetSystem().GetEvent().NotifySearchDB(false, Searchtype.LevelSearch, false);
            }
        }
    }
}
