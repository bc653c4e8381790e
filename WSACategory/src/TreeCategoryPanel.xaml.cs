/*
 * Builds the category tree this panel shows, either from the local database for the user's own
 * contacts or from the web service for contacts other accounts share with the user.
 * ReloadLocalCategoryfromDB reads every local category, makes the fixed All, Favourite, Other and
 * unchecked nodes, and hangs the top-level categories under All. It also fills the flat list
 * m_vCateGory, then swaps the tree contents on the dispatcher and publishes that list to the
 * current project. ReloadCompanyCategory picks one of two paths by IsPublicCloud:
 * getFullCompanyCategory builds every sharing account's whole tree with counts, and
 * GetSomeCompanyParts builds only the account nodes. The save, delete and recursive download
 * helpers write to, or fill in, the same project database and shared lists.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using System.Xml.Serialization;
using WSACategory;
using WSBKernel;
using WSBSystem;
using WSBUtility;
using DORVAVIA;
using WebApiLib;
using System.Linq.Expressions;

namespace WSACategory
{
    /// <summary>
    /// TreeCategoryPanel.xaml 的互動邏輯
    /// </summary>
    public partial class TreeCategoryPanel : UserControl
    {
        /// <summary>
        /// Depth-first, attaches to parentNode every category in TotalDtfordownload whose parent is
        /// SCate, and appends a matching SecretaryCategory to m_vSecretaryCategory with
        /// OwnerAccountID stored in CategorySHA1. When IsSetCount is true a node's count comes from
        /// CateCountData matched by guid, or 0 if there is no match; otherwise the local database
        /// is queried. Returns false for a category with no children or on an exception, true
        /// otherwise. The recursive call's result is ignored, so a leaf does not stop its siblings.
        /// </summary>
        private bool LoadChildrenfordownload(CTreeNode parentNode, WebApiLib.GetOneLayerListResult.Datum SCate, WebApiLib.GetContactNumberSharedByCategoriesResult CateCountData
            , string OwnerAccountID
            , bool IsSetCount = true)
        {
            List<WebApiLib.GetOneLayerListResult.Datum> vSubCategorys;
            try
            {
                vSubCategorys = GetByParentID(TotalDtfordownload, SCate.guid);
                // A leaf returns here before anything is added to parentNode.
                if (vSubCategorys.Count == 0) return false;
                foreach (WebApiLib.GetOneLayerListResult.Datum vCategory in vSubCategorys)
                {
                    CTreeNode node = ToNode(parentNode, vCategory);
                    Guid WCDBID = WSSystem.GetSystem().GetCurrProject().DBID;

                    if (IsSetCount)
                    {
                        // Find returns the first entry whose guid matches, so if the server
                        // repeats a guid the first count is used.
                        WebApiLib.GetContactNumberSharedByCategoriesResult.Datum result = CateCountData.data.Find(x => x.guid == node.ID);
                        if (result != null)
                            node.Count = result.data;
                        else
                            node.Count = 0;
                    }
                    else
                    {
                        int count = 0;
                        // count goes in by ref starting at 0, so it stays 0 unless the call writes
                        // to it.
                        WSSystem.GetSystem().GetDB().GetCardNumber(WCDBID, (int)WSSystem.GetSystem().GetDefaultLabel(), vCategory.guid, ref count, OwnerAccountID);

                        node.Count = count;

                    }

                    node.ParentID = vCategory.parentCategoryGuid;
                    node.OwnerAccountID = OwnerAccountID;
                    // The node joins its parent before its own children are loaded, so the tree
                    // grows top-down.
                    parentNode.AddMember(node);
                   
                    SecretaryCategory SecCate = new SecretaryCategory(null);

                    SecCate.CategoryID =vCategory.guid;
                    SecCate.CategoryName = vCategory.name;
                    SecCate.ParentID = vCategory.parentCategoryGuid;
                    // Convert.ToDateTime parses with the current culture. A null string gives
                    // DateTime.MinValue, and an unparsable one throws FormatException, which lands
                    // in the catch below and ends this level's loop.
                    SecCate.ModifyTime = Convert.ToDateTime(vCategory.updateTime);
                    SecCate.CategorySHA1 = OwnerAccountID;
                    m_vSecretaryCategory.Add(SecCate);

                    // Recursion depth follows the depth of the category tree in
                    // TotalDtfordownload.
                    LoadChildrenfordownload(node, vCategory, CateCountData, OwnerAccountID, IsSetCount);
                }
            }
            catch (Exception e)
            {
                // Nodes and SecretaryCategory entries added before the exception stay in place;
                // only the rest of this level is skipped.
                WriteLog(LOG_LEVEL.ERROR, "LoadChildren for ShareContact error msg : " + e.Message);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Turns a web-service category into a visible node: guid becomes the ID and name the
        /// label. Callers set Count, ParentID and OwnerAccountID afterwards. The two overloads
        /// below do the same for local Category and SecretaryCategory rows.
        /// </summary>
        private CTreeNode ToNode(CTreeNode parentNode, WebApiLib.GetOneLayerListResult.Datum row)
        {
            CTreeNode node =  new CTreeNode(parentNode, row.guid, row.name, CTreeNode.StickState.Show);
            
            return node;
        }
        private CTreeNode ToNode(CTreeNode parentNode, DORVAVIA.Category row)
        {
            CTreeNode node = new CTreeNode(parentNode, row.CategoryID, row.CategoryName, CTreeNode.StickState.Show);
            return node;
        }
        private CTreeNode ToNode(CTreeNode parentNode, DORVAVIA.SecretaryCategory row)
        {
            CTreeNode node = new CTreeNode(parentNode, row.CategoryID, row.CategoryName, CTreeNode.StickState.Show);
            return node;
        }
        /// <summary>
        /// Deletes from the current project's database every category read under label 1, except
        /// the special empty, All, Favourite and Other IDs and any empty ID. The selected IDs go to
        /// DeleteCategorybyID in one call as a quoted, comma-separated string.
        /// </summary>
        private void DeleteCate(List<DORVAVIA.Category> lsCate)
        {
            var dbid = WSSystem.GetSystem().GetCurrProject().DBID;

            List<DORVAVIA.Category> getCate = new List<DORVAVIA.Category>();

            WSSystem.GetSystem().GetDB().GetDB(dbid).GetAllCategoryByLabel(1, out getCate);        
            string sWhare = "";
            DORVAVIA.WSResult ret = new DORVAVIA.WSResult();
            foreach (DORVAVIA.Category cate in getCate)
            {
                if (cate.CategoryID != DORVAVIA.WCSpecCategory.ConvertID2String(WCSpecCate.SPCATE_EMPTY)
                    && cate.CategoryID != DORVAVIA.WCTDefaultCategory.defaultCate.All.ID
                    && cate.CategoryID != DORVAVIA.WCTDefaultCategory.defaultCate.Favourite.ID
                    && cate.CategoryID != DORVAVIA.WCTDefaultCategory.defaultCate.Other.ID)
                {
                    if (cate.CategoryID != String.Empty)
                    {
                        // Each ID is wrapped in single quotes with inner quotes doubled. For
                        // example, IDs a and b'c add up to 'a','b''c', with a trailing comma.
                        sWhare += String.Format("'{0}',", cate.CategoryID.Replace("'", "''"));
                    }
                }
            }
            if (sWhare != String.Empty)
            {
                // Strips the trailing comma, so 'a','b''c', becomes 'a','b''c'.
                sWhare = sWhare.Substring(0, sWhare.Length - 1);
                if (sWhare != String.Empty)
                {
                    ret = WSSystem.GetSystem().GetDB().DeleteCategorybyID(dbid, sWhare);                  
                }
                // A failed delete is only logged; nothing is retried or reported to the caller.
                if (!ret.Success)
                    WriteLog(LOG_LEVEL.ERROR, "DeleteCategory Fail");
            }
        }

        /// <summary>
        /// Adds lsCate to the current project's database under the default label. The returned
        /// result is not inspected, and an exception is only logged.
        /// </summary>
        private void SaveCate(List<DORVAVIA.Category> lsCate)
        {
            try
            {
                var dbid = WSSystem.GetSystem().GetCurrProject().DBID;
                DORVAVIA.WSResult ret = new DORVAVIA.WSResult();
                ret = WSSystem.GetSystem().GetDB().AddCategory(WSSystem.GetSystem().GetCurrProject().DBID,
                    (WSBKernel.WCLabelID)WSSystem.GetSystem().GetDefaultLabel(),
                    lsCate, false);               
            }
            catch (Exception ex)
            {
                // Script的時候出問題就不要管他了~~~
                WriteLog(LOG_LEVEL.ERROR, "SaveCateGory Error :" + ex.Message);
            }          
        
        }

        /// <summary>
        /// Replaces the secretary categories in two steps. First it deletes all of them for the ID
        /// of the Account entry in SecretaryDefaultCate, then it adds lsCate under LABEL_SECRETARY.
        /// The add runs only if the delete succeeded, so a failed delete leaves the old set and
        /// skips the add.
        /// </summary>
        private void SaveSecretaryCate(List<DORVAVIA.SecretaryCategory> lsCate)
        {
            try
            {           
                DORVAVIA.WSResult ret = new DORVAVIA.WSResult();
                ret = WSSystem.GetSystem().GetDB().DeleteAllSecretaryCategorybyAccount(WSSystem.GetSystem().GetCurrProject().DBID,DORVAVIA.SecretaryDefaultCate.defaultCate.Account.ID.ToString());
                if (ret.Success)
                {
                    ret = WSSystem.GetSystem().GetDB().AddCategory(WSSystem.GetSystem().GetCurrProject().DBID,
                        (WSBKernel.WCLabelID)WSBKernel.WCLabelID.LABEL_SECRETARY,
                        lsCate, false);
                }
            }
            catch (Exception ex)
            {
                // Script的時候出問題就不要管他了~~~
                WriteLog(LOG_LEVEL.ERROR, "SaveCateGory Error :" + ex.Message);
            }
        }

        /// <summary>
        /// Rebuilds the local tree from the database. Returns at once when no project is open.
        /// </summary>
        public void ReloadLocalCategoryfromDB()
        {
            if (WSSystem.GetSystem().GetCurrProject() == null) return;
            try
            {
                // bUIEN is passed to every node constructor in this method.
                bool bUIEN = GetUILanguage();

                m_vCateGory = new List<DORVAVIA.Category>();
                string selectedCategoryID = "";
                // Filled by ref; if it stays empty, no category was remembered and the All root is
                // selected instead.
                GetLastCategoryID(ref selectedCategoryID);

                Guid WCDBID = WSSystem.GetSystem().GetCurrProject().DBID;
                vCategoryFromDB = new Dictionary<string, DORVAVIA.Category>();
                // The Remove calls below use the dictionary keys as category IDs.
                WSSystem.GetSystem().GetDB().GetDB(WCDBID).GetAllCategory(ref vCategoryFromDB);
                // With no categories in the database nothing is rebuilt, and the tree keeps what
                // it showed before.
                if (vCategoryFromDB.Count != 0)
                {
                    string OwnerAccountID = WSSystem.GetSystem().GetGlobalObj().AccountGUID;
                    // The root takes the All default ID and has no parent.
                    root = new CTreeNode(null, DORVAVIA.WCTDefaultCategory.defaultCate.All.ID, WSSystem.GetSystem().GetUIString("WSYSTEM.mlg", 33), CTreeNode.StickState.Show, bUIEN);
                    root.IsExpand = true;
                    root.IsMyContactNode = true;
                    root.IsBold = true;
                    root.MyColor = Brushes.Purple;
                    root.OwnerAccountID = OwnerAccountID;
                    //所有人
                    DORVAVIA.Category rCate = new DORVAVIA.Category(null);
                    rCate.CategoryID = root.ID;
                    rCate.CategoryName = root.Name;
                    rCate.ParentID = root.ParentID;
                    m_vCateGory.Add(rCate);
                    if (selectedCategoryID == "") root.IsSelected = true;
                    // GetCardCount takes the node by ref and sets its count.
                    GetCardCount(ref root);

                    //我的最愛
                    CTreeNode FAVORITE = null;
                    // Favourite has no parent and is never added to the root; it appears only in
                    // defaultCategories.
                    FAVORITE = new CTreeNode(null, DORVAVIA.WCTDefaultCategory.defaultCate.Favourite.ID, WSSystem.GetSystem().GetUIString("WSYSTEM.mlg", 34), CTreeNode.StickState.Show, bUIEN);

                    DORVAVIA.Category fCate = new DORVAVIA.Category(null);
                    fCate.CategoryID = FAVORITE.ID;
                    fCate.CategoryName = FAVORITE.Name;
                    fCate.ParentID = FAVORITE.ParentID;
                    m_vCateGory.Add(fCate);

                    //其他
                    CTreeNode OTHER = null;
                    // Other is a child of the root but HideFromUI, and it still gets its own
                    // count.
                    OTHER = new CTreeNode(root, DORVAVIA.WCTDefaultCategory.defaultCate.Other.ID, WSSystem.GetSystem().GetUIString("WSYSTEM.mlg", 35), CTreeNode.StickState.HideFromUI, bUIEN);
                    OTHER.IsMyContactNode = true;
                    OTHER.OwnerAccountID = OwnerAccountID;
                    GetCardCount(ref OTHER);

                    root.AddMember(OTHER);
                    DORVAVIA.Category oCate = new DORVAVIA.Category(null);
                    oCate.CategoryID = OTHER.ID;
                    oCate.CategoryName = OTHER.Name;
                    oCate.ParentID = OTHER.ParentID;
                    m_vCateGory.Add(oCate);

                    //未分類
                    CTreeNode unChecked = new CTreeNode(null, WCSpecCategory.ConvertID2String(WCSpecCate.SPCATE_LOCAL_UNCHECK), WSSystem.GetSystem().GetUIString("WSACATEGORY.mlg", 18), CTreeNode.StickState.Show, bUIEN);

                    List<CTreeNode> SecretaryCateMenu = new List<CTreeNode>();

                     // Favourite and Other are already handled above, so they are taken out to
                     // keep the loop from adding them again.
                     vCategoryFromDB.Remove(OTHER.ID);
                     vCategoryFromDB.Remove(FAVORITE.ID);

                    foreach (var pCate in vCategoryFromDB.Values)
                    {
                        CTreeNode node = null;             

                        // Case one: a top-level category, meaning its parent is the special empty
                        // ID and it is not the root itself. Only non-secretary ones are attached
                        // to the root, without loading children. Secretary ones at this level are
                        // neither shown nor put in m_vCateGory.
                        if (pCate.ParentID == WCSpecCategory.ConvertID2String(WCSpecCate.SPCATE_EMPTY) && pCate.CategoryID != root.ID)
                        {                            
                            if (pCate.bSecretary != "1")
                            {
                                node = new CTreeNode(root, pCate.CategoryID, pCate.CategoryName
                                , CTreeNode.StickState.Show, bUIEN);
                                GetCardCount(ref node);
                                node.OwnerAccountID = OwnerAccountID;
                                node.ParentID = pCate.ParentID;
                                node.IsMyContactNode = true;
                                DORVAVIA.Category cate = new DORVAVIA.Category(null);
                                cate.CategoryID = pCate.CategoryID;
                                cate.CategoryName = pCate.CategoryName;
                                cate.ParentID = pCate.ParentID;
                                m_vCateGory.Add(cate);

                                root.AddMember(node);
                            }                           
                        }
                        else if (pCate.ParentID == root.ID)
                        {     
                            node = null;                          
                            // Case two: direct children of All. Secretary categories become
                            // HideFromData nodes marked IsFormSecretary, others are shown, and
                            // both get their descendants from LoadChildrenfromDB.
                            if (pCate.bSecretary == "1")
                            {
                                node = new CTreeNode(root, pCate.CategoryID, pCate.CategoryName, CTreeNode.StickState.HideFromData ,bUIEN);
                                node.IsFormSecretary = true;
                            }
                            else
                                node = new CTreeNode(root, pCate.CategoryID, pCate.CategoryName, CTreeNode.StickState.Show, bUIEN);

                            GetCardCount(ref node);
                            node.OwnerAccountID = OwnerAccountID;
                            node.ParentID = pCate.ParentID;
                            node.IsMyContactNode = true;
                            root.AddMember(node);
                            // Called after the node is attached to the root.
                            LoadChildrenfromDB(node, pCate.CategoryID);

                            DORVAVIA.Category cate = new DORVAVIA.Category(null);
                            cate.CategoryID = pCate.CategoryID;
                            cate.CategoryName = pCate.CategoryName;
                            cate.ParentID = pCate.ParentID;
                            m_vCateGory.Add(cate);
                        }
                        else if (!WCSpecCategory.IsRoot(pCate.CategoryID) && !WCSpecCategory.IsRoot(pCate.ParentID))
                        {
                            // Case three: deeper categories, where neither the category nor its
                            // parent is a root per IsRoot. These only go into the flat list; their
                            // tree nodes come from LoadChildrenfromDB.
                            DORVAVIA.Category cate = new DORVAVIA.Category(null);
                            cate.CategoryID = pCate.CategoryID;
                            cate.CategoryName = pCate.CategoryName;
                            cate.ParentID = pCate.ParentID;
                            m_vCateGory.Add(cate);
                        }

                    }

                    // The tree is changed on the dispatcher at Background priority, after this
                    // method returns. Exceptions inside this action are not caught by the catch
                    // below.
                    Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() =>
                    {
                        pinnedCategory.Clear();
                        myTree.Clear();
                        myTree.RootNodes.Add(root);
                        defaultCategories.Clear();
                        defaultCategories.Add(FAVORITE);
                        defaultCategories.Add(unChecked);
                        if (!WSSystem.GetSystem().IsSearchStatus)
                            SelectCateory(selectedCategoryID);
                        UpdateAllCategoryNumber();
                        // The project gets the flat list only after the tree has been replaced.
                        WSSystem.GetSystem().GetCurrProject().GetAllCategorys = m_vCateGory;
                        LoadPinnedSettingToUI();
                    }));
                }
            }
            catch (Exception ex)
            {
                // Script的時候出問題就不要管他了~~~
                Console.WriteLine(ex);
                // On an exception before the dispatch, the tree keeps its old contents.
                WriteLog(LOG_LEVEL.ERROR, "ReloadLocalCategoryfromDB() exception: " + ex?.ToString());
            }
        }

        /// <summary>
        /// Wraps the web call that counts shared contacts per category. With no web service it
        /// returns a new WAResult and an empty result.
        /// </summary>
        WSBSystem.WAResult GetContactNumberSharedByCategories(WebApiLib.GetContactNumberSharedByCategoriesVo getContactNumberSharedByCategoriesVo, out WebApiLib.GetContactNumberSharedByCategoriesResult resultData)
        {
            WSBSystem.WAResult retResult = new WSBSystem.WAResult();
            resultData = new WebApiLib.GetContactNumberSharedByCategoriesResult();
            if (WSSystem.GetSystem().GetWebService() != null)
            {
                var accountguid = WSSystem.GetSystem().GetWebService().GetLoginInfo().data.accountInfo.guid;
                retResult = WSSystem.GetSystem().GetWebService().GetMultiLayerCateInfo().GetContactNumberSharedByCategories(getContactNumberSharedByCategoriesVo, ref resultData);
            }

            return retResult;
        }

        /// <summary>
        /// Puts the guid of every category in lsDatum, plus the owner, into one count request and
        /// hands the result back through CateCountData. The call's status is not passed on.
        /// </summary>
        void GetCateCountData(string OwnerID, List<WebApiLib.GetOneLayerListResult.Datum> lsDatum, out WebApiLib.GetContactNumberSharedByCategoriesResult CateCountData)
        {
            WebApiLib.GetContactNumberSharedByCategoriesVo vo = new WebApiLib.GetContactNumberSharedByCategoriesVo();

            vo.categoryGuids = new List<string>();
            foreach (var Cate in lsDatum)
            {
                vo.categoryGuids.Add(Cate.guid);
            }

            vo.categoryOwnerGuid = OwnerID;
            CateCountData = new WebApiLib.GetContactNumberSharedByCategoriesResult();

            var loadContactNumber = GetContactNumberSharedByCategories(vo, out CateCountData);
        }
        /// <summary>
        /// Full load for non-public cloud. Under one ALL node, each account sharing contacts with
        /// the user gets its categories, counts and an uncategorized node. Returns false if any web
        /// call that it checks fails.
        /// </summary>
        bool getFullCompanyCategory()
        {
            WebApiLib.GlobalData data = default(WebApiLib.GlobalData);
            bool bUIEN = GetUILanguage();
            loadingIcon.Visibility = Visibility.Visible;
            myTree.Clear();
            WSBSystem.WAResult waResult = null;
            //你所有被分享的人
            list_Accounts = new List<DORVAVIA.Accounts>();

            int NumberSharedByAll;
            // If this call or the next fails, the loading icon is hidden through the event, the
            // error is shown, the category mode index is reset to 0, and false is returned.
            waResult = WSSystem.GetSystem().GetWebService().GetPublicContactInfo().GetContactNumberSharedByAll(out NumberSharedByAll);//取得公開名片總數

            if (waResult.Success)
            {
                //你所有被分享的人的帳號 及 每個帳號下名片個數和目錄
                waResult = WSSystem.GetSystem().GetWebService().GetPublicContactInfo().GetShareToMeAccounts(out list_Accounts);

                if (!waResult.Success)
                {
                    WSSystem.GetSystem().GetEvent().NotifyShowLoadingIcon(this, Visibility.Collapsed, "CompanyCategoryInit");
                    WriteLog(LOG_LEVEL.DEBUG, "GCompanyCategoryInit hide loading icon.");
                    WSSystem.GetSystem().GetWebService().ErrorMsg(waResult, false, Window.GetWindow(this), false);
                    WSSystem.GetSystem().GetEvent().NotifySetSelectCategoryModeIndex(0);
                    return false;
                }
            }
            else
            {
                WSSystem.GetSystem().GetEvent().NotifyShowLoadingIcon(this, Visibility.Collapsed, "CompanyCategoryInit");
                WSSystem.GetSystem().GetWebService().ErrorMsg(waResult, false, Window.GetWindow(this), false);
                WSSystem.GetSystem().GetEvent().NotifySetSelectCategoryModeIndex(0);
                return false;
            }

            // ALL gets a new random ID on every load, so its ID never matches across reloads. Its
            // owner is the ALL public type name.
            CTreeNode ALL = new CTreeNode(null, Guid.NewGuid().ToString(), WSSystem.GetSystem().GetUIString("WSACATEGORY.MLG", 58), CTreeNode.StickState.Show, bUIEN);
            ALL.Count = NumberSharedByAll;
            ALL.OwnerAccountID = PublicCategoryType.ALL.ToString();
            ALL.IsExpand = true;
            foreach (var account in list_Accounts)
            {
                // The user's own account node is hidden from the UI but marked selected.
                CTreeNode.StickState state = (account.AccountID == LoginInfo.m_LoginData.data.accountInfo.guid ? CTreeNode.StickState.HideFromUI : CTreeNode.StickState.Show);

                CTreeNode accountNode = new CTreeNode(null, account.AccountID, account.Name, state, false);
                accountNode.Count = account.Count;
                accountNode.IsSelected = account.AccountID == LoginInfo.m_LoginData.data.accountInfo.guid ? true : false;

                WebApiLib.GetOneLayerListResult resultCateData;
                // If fetching an account's categories fails, only its category nodes are skipped;
                // its uncategorized count is still fetched.
                WSBSystem.WAResult res = GetServerCategory(account.AccountID, out resultCateData);
                if (res.Success)
                {
                    // TotalDt and root are overwritten for each account, so after the loop they
                    // hold the last account whose fetch succeeded.
                    TotalDt = resultCateData.data;
                    // With no ROOT entry, rootid is null, the next line throws, and
                    // ReloadCompanyCategory's catch turns that into false.
                    var rootid = resultCateData.data.Find(x => x.categoryType == WebApiLib.CATEGORYTYPE.ROOT);

                    // This root is never added to accountNode. Its ID only picks out the top-level
                    // categories, which are attached straight to the account node.
                    root = new CTreeNode(accountNode, rootid.guid, WSSystem.GetSystem().GetUIString("WSYSTEM.mlg", 33), CTreeNode.StickState.Show, bUIEN);
                    root.IsExpand = true;
                    root.IsBold = true;
                    root.MyColor = Brushes.Purple;
                    root.OwnerAccountID = account.AccountID;
                    WebApiLib.GetContactNumberSharedByCategoriesResult CateCountData = new WebApiLib.GetContactNumberSharedByCategoriesResult();
                    GetCateCountData(account.AccountID, resultCateData.data, out CateCountData);

                    // If the server returns no counts, the account shows no category nodes, only
                    // its uncategorized node.
                    if (CateCountData.data.Count > 0)
                    {
                        if (waResult.Success)
                        {
                            foreach (WebApiLib.GetOneLayerListResult.Datum SCate in resultCateData.data)
                            {
                                // A category the server gave no count for shows 0. Favourite
                                // categories are not shown.
                                SCate.Count = CateCountData.data.Find(x => x.guid == SCate.guid)?.data ?? 0;
                                // Favourite is skipped and Other is added hidden. Of SELF
                                // categories only those directly under the root are added here,
                                // with descendants from LoadChildren; other types add nothing.
                                switch (SCate.categoryType)
                                {
                                    case CATEGORYTYPE.FAVORITE:
                                        break;
                                    case CATEGORYTYPE.OTHER:
                                        CTreeNode OTHER = new CTreeNode(accountNode, SCate.guid, WSSystem.GetSystem().GetUIString("WSYSTEM.mlg", 35), CTreeNode.StickState.HideFromUI, bUIEN);
                                        OTHER.Count = SCate.Count;
                                        OTHER.ParentID = SCate.parentCategoryGuid;
                                        OTHER.OwnerAccountID = account.AccountID;
                                        accountNode.AddMember(OTHER);
                                        break;
                                    case CATEGORYTYPE.SELF:
                                        if (SCate.parentCategoryGuid == root.ID)
                                        {
                                            CTreeNode node = new CTreeNode(accountNode, SCate.guid, SCate.name, CTreeNode.StickState.Show, bUIEN);

                                            node.Count = SCate.Count;
                                            node.OwnerAccountID = account.AccountID;
                                            node.ParentID = SCate.parentCategoryGuid;
                                            accountNode.AddMember(node);

                                            LoadChildren(node, SCate, CateCountData, account.AccountID);
                                        }
                                        break;
                                }
                            }
                        }
                    }
                }
                // data is reused for every account and holds this account's uncategorized contact
                // count.
                waResult = WSSystem.GetSystem().GetWebService().GetMultiLayerCateInfo().GetContactNumberSharedByAccountUncategory(account.AccountID, ref data);
                if (waResult.Success)
                {
                    // The ID is the Uncategory type joined with the account ID, so each account's
                    // uncategorized node has its own ID.
                    CTreeNode UncatNode = new CTreeNode(accountNode, PublicCategoryType.Uncategory + account.AccountID, WSSystem.GetSystem().GetUIString("WSACATEGORY.mlg", 63), CTreeNode.StickState.UnsortedOnly, bUIEN);
                    UncatNode.Count = Convert.ToInt32(data.data);
                    UncatNode.OwnerAccountID = account.AccountID;
                    UncatNode.ParentID = accountNode.ID;
                    accountNode.AddMember(UncatNode);
                }
                else
                {
                    // A failure here returns false before ALL is added to the tree, so the
                    // accounts built so far are dropped.
                    WSSystem.GetSystem().GetWebService().ErrorMsg(waResult, false, Window.GetWindow(this), false);
                    WSSystem.GetSystem().GetEvent().NotifySetSelectCategoryModeIndex(0);
                    return false;
                }
                ALL.AddMember(accountNode);
            }
            // ALL joins the tree only after every account has succeeded.
            myTree.RootNodes.Add(ALL);
            Action action = () =>
            {
                defaultCategories.Clear();
                loadingIcon.Visibility = Visibility.Collapsed;
            };
            // Runs the action now when already on the UI thread, otherwise queues it.
            if (Dispatcher.CheckAccess())
                action();
            else
                Dispatcher.BeginInvoke(action);
            return true;
        }

        /// <summary>
        /// Light load for public cloud. Each sharing account gets a node with one hidden
        /// placeholder child, and real categories come later through ExpandCompanyCategory. Failure
        /// handling before the tree is built matches getFullCompanyCategory.
        /// </summary>
        bool GetSomeCompanyParts()
        {
            // Sets the field, not a local, so the dispatched action below reads the remembered
            // company category.
            this.selectedCategoryID = WSSystem.GetSystem().GetGlobalObj().CardCollection.selectCompanyCateID;
            WSBSystem.WAResult waResult = null;
            list_Accounts = new List<DORVAVIA.Accounts>();

            int NumberSharedByAll;
            waResult = WSSystem.GetSystem().GetWebService().GetPublicContactInfo().GetContactNumberSharedByAll(out NumberSharedByAll);//取得公開名片總數

            if (waResult.Success)
            {
                //你所有被分享的人的帳號 及 每個帳號下名片個數和目錄
                waResult = WSSystem.GetSystem().GetWebService().GetPublicContactInfo().GetShareToMeAccounts(out list_Accounts);

                if (!waResult.Success)
                {
                    WSSystem.GetSystem().GetEvent().NotifyShowLoadingIcon(this, Visibility.Collapsed, "CompanyCategoryInit");
                    WriteLog(LOG_LEVEL.DEBUG, "GCompanyCategoryInit hide loading icon.");
                    WSSystem.GetSystem().GetWebService().ErrorMsg(waResult, false, Window.GetWindow(this), false);
                    WSSystem.GetSystem().GetEvent().NotifySetSelectCategoryModeIndex(0);
                    return false;
                }
            }
            else
            {
                WSSystem.GetSystem().GetEvent().NotifyShowLoadingIcon(this, Visibility.Collapsed, "CompanyCategoryInit");
                WSSystem.GetSystem().GetWebService().ErrorMsg(waResult, false, Window.GetWindow(this), false);
                WSSystem.GetSystem().GetEvent().NotifySetSelectCategoryModeIndex(0);
                return false;
            }
            // The loading icon is shown only after both web calls have succeeded.
            WSSystem.GetSystem().GetEvent().NotifyShowLoadingIcon(this, Visibility.Visible, "getSomeCompanyParts show");
            myTree.Clear();
            var selectCTreeNode = WSSystem.GetSystem().GetGlobalObj().CardCollection.selectCTreeNode;
            CTreeNode CurreentNode = null;

            foreach (var account in list_Accounts)
            {
                CTreeNode.StickState state = (account.AccountID == LoginInfo.m_LoginData.data.accountInfo.guid ? CTreeNode.StickState.HideFromUI : CTreeNode.StickState.Show);

                CTreeNode accountNode = new CTreeNode(null, account.AccountID, account.Name, state, false);
                accountNode.Count = account.Count;

                // The placeholder has a random ID, count 0 and HideFromData, so it is not shown as
                // data.
                CTreeNode tempNode = new CTreeNode(accountNode, Guid.NewGuid().ToString(), "TempNode", CTreeNode.StickState.HideFromData, false);
                tempNode.Count = 0;
                tempNode.ParentID = "";
                tempNode.OwnerAccountID = account.AccountID;
                accountNode.AddMember(tempNode);

                // The account that owns the previously selected node is expanded; if several
                // match, the last one is kept.
                if (selectCTreeNode?.OwnerAccountID == account.AccountID)
                {
                    CurreentNode = accountNode;
                    accountNode.IsExpand = true;
                }
                myTree.RootNodes.Add(accountNode);
            }

            // Selection is done on the dispatcher after the roots exist.
            Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() =>
            {
                defaultCategories.Clear();
                if (CurreentNode != null)
                {
                    ExpandCompanyCategory(CurreentNode);
                }
                else
                {
                    // With no node to expand, the first account is selected when nothing was
                    // remembered, otherwise the remembered ID.
                    if (string.IsNullOrEmpty(selectedCategoryID) && myTree.RootNodes.Count > 0)
                        myTree.RootNodes[0].IsSelected = true;
                    else
                        SelectCateory(selectedCategoryID);
                }
            }));
            // Hidden before the queued selection runs, since BeginInvoke returns at once.
            WSSystem.GetSystem().GetEvent().NotifyShowLoadingIcon(this, Visibility.Collapsed, "getSomeCompanyParts Collapsed");
            return true;
        }
        /// <summary>
        /// Entry point for the company tree. Returns false with no project, in offline mode, or
        /// when the chosen load fails or throws.
        /// </summary>
        public bool ReloadCompanyCategory()
        {

            bool isPublic = WSSystem.GetSystem().GetWebService().IsPublicCloud;
            //網路讀取資料可能會有其它資料失敗，使用此參數判斷，使用者可以重新讀取
            bool bLoad = true;
            if (WSSystem.GetSystem().GetCurrProject() == null) return false;
            else if (WSSystem.GetSystem().IsOfflineMode)
            {
                WSSystem.GetSystem().ShowOfflineMessageAndStatus(null);
                return false;
            }

            try
            {
                if (!isPublic)
                {
                    //全抓法 公司別用這種方式 針對公司別帳號下所有名片目錄，抓取一個開啟一個整棵目錄的樣式                  
                    bLoad = getFullCompanyCategory();
                }
                else
                {
                    //部分抓法只抓有分享或我的資料多少，先把各帳號的展開出來節省效能
                    bLoad = GetSomeCompanyParts();
                }

                // The pending download message is shown once after a successful load, then
                // cleared.
                if (bLoad && !string.IsNullOrEmpty(WSSystem.GetSystem().StringDownloadMessage))
                {
                    WSSystem.GetSystem().ShowMessageBox(WSSystem.GetSystem().StringDownloadMessage, MessageBoxButton.OK, Window.GetWindow(this));
                    WSSystem.GetSystem().StringDownloadMessage = null;
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                WriteLog(LOG_LEVEL.ERROR, "ReloadCompanyCategory() exception: " + e);
                // Exceptions from either load path, such as a missing ROOT category, end up here
                // as false.
                bLoad = false;
            }
            return bLoad;
        }
        /// <summary>
        /// Stores Scate in the shared SecretaryDefaultCate slot for the given type and leaves the
        /// other slots unchanged. SaveSecretaryCate later reads the Account slot's ID, so this
        /// should be set first.
        /// </summary>
        public void SetSecretaryCategory(WSBKernel.CategorlySimple Scate, SecretaryType type)
        {           
            switch(type)
            {
                case SecretaryType.ALL:
                    DORVAVIA.SecretaryDefaultCate.defaultCate.All = Scate;
                    break;
                case SecretaryType.FAVORITE:
                    DORVAVIA.SecretaryDefaultCate.defaultCate.Favourite = Scate;
                    break;
                case SecretaryType.OTHER:
                    DORVAVIA.SecretaryDefaultCate.defaultCate.Other = Scate;
                    break;
                case SecretaryType.ACCOUT:
                    DORVAVIA.SecretaryDefaultCate.defaultCate.Account = Scate;
                    break;
                case SecretaryType.FROMSECRETARY:
                    DORVAVIA.SecretaryDefaultCate.defaultCate.FromSecretary = Scate;
                    break;
            }
        }
    }
}
