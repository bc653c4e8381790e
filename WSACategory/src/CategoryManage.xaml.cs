/*
 * Lets the user add, rename, delete and reorder the current project's categories in a list box,
 * and applies the result only when OK is pressed. Window_Loaded reads the project's categories
 * from the database, drops the root, favourite and secretary categories, and orders the rest by
 * the saved sequence settings. Every edit works on m_Category_Tmp, the working list in display
 * order, and records pending database work in m_EditCategory. m_Category keeps the loaded
 * categories so the handlers can tell stored ones from new ones. OK writes the recorded changes to
 * the database, renumbers sequences, hands the list to the card collection and saves the sequence
 * settings, while Cancel discards the pending changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using DORVAVIA;
using WSBKernel;
using WSBSystem;
using WSBUtility;

namespace WSACategory
{
    /// <summary>
    /// CategoryManage.xaml 的互動邏輯
    /// </summary>
    public partial class CategoryManage : Window
    {
        /// <summary>
        /// Pending change recorded per category in m_EditCategory: SaveDBCategory inserts
        /// categories marked ACT_ADD, deletes those marked ACT_DELETE and renames any other in the
        /// database.
        /// </summary>
        public enum CategoryAction
        {
            ACT_ADD = 0,
            ACT_EDIT,
            ACT_DELETE
        }
        /// <summary>
        /// Working list in the order shown in ContactListBox; add, delete, rename and move keep it
        /// in step with the list box, and OK saves it. Entries are matched by CategoryName in
        /// several places, which relies on names being unique, as the add and rename handlers
        /// enforce.
        /// </summary>
        private List<DORVAVIA.Category> m_Category_Tmp = new List<Category>();
        /// <summary>
        /// Categories loaded from the database, keyed by CategoryID, without root, favourite and
        /// secretary categories; an ID found here means the category already exists in the
        /// database.
        /// </summary>
        private Dictionary<string, DORVAVIA.Category> m_Category = null;
        /// <summary>
        /// Pending database changes keyed by category object. It is created empty on load and set
        /// to null by Cancel, so ModifyCategorys returns null after a cancel.
        /// </summary>
        private Dictionary<DORVAVIA.Category, CategoryAction> m_EditCategory = null;
        /// <summary>
        /// Set to true by the default-order button.
        /// </summary>
        private bool m_bResetSeq = false;
        /// <summary>
        /// Becomes true only in OKBtn_Click.
        /// </summary>
        private bool m_bRtnOK = false;
        /// <summary>
        /// Get modified categorys.
        /// </summary>
        public Dictionary<DORVAVIA.Category, CategoryAction> ModifyCategorys
        {
            get { return m_EditCategory; }
        }
        /// <summary>
        /// Get dialog return result. True: ok, False: cancel
        /// </summary>
        public bool bRtnOK
        {
            get { return m_bRtnOK; }
        }
        public CategoryManage()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Marking the tunnelling right-button release as handled keeps the list box and its items
        /// from acting on it.
        /// </summary>
        private void ContactListBox_PreviewMouseRightButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            e.Handled = true;
        }
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            WSBSystem.WSSystem.GetSystem().WriteLog("CategoryManage", LOG_LEVEL.DEBUG, "Window_Loaded()...");
            // The dictionary is created on the first load and emptied on any later one, so each
            // showing starts with no pending changes.
            if (m_EditCategory == null)
                m_EditCategory = new Dictionary<Category, CategoryAction>();
            m_EditCategory.Clear();
            // Captions come from the localized string tables, looked up by table name and string
            // number.
            Title = WSSystem.GetSystem().GetUIString("WSACATEGORY.mlg", 25);
            GroupBoxName.Header = WSSystem.GetSystem().GetUIString("WSACATEGORY.mlg", 25);
            AddCategoryBtn.Content = WSSystem.GetSystem().GetUIString("WSACATEGORY.mlg", 28);
            DeleteBtn.Content = WSSystem.GetSystem().GetUIString("WSAUTILITYUI.mlg", 113);
            RenameBtn.Content = WSSystem.GetSystem().GetUIString("WSAUTILITYUI.mlg", 32);
            MoveUpBtn.Content = WSSystem.GetSystem().GetUIString("WSAUTILITYUI.mlg", 3);
            MoveDownBtn.Content = WSSystem.GetSystem().GetUIString("WSAUTILITYUI.mlg", 4);
            OKBtn.Content = WSSystem.GetSystem().GetUIString("WSAUTILITYUI.mlg", 34);
            CancelBtn.Content = WSSystem.GetSystem().GetUIString("WSAUTILITYUI.mlg", 35);
            DefaultBtn.Content = WSSystem.GetSystem().GetUIString("WSACATEGORY.mlg", 40);
            if (WSSystem.GetSystem() != null)
            {
                if (WSSystem.GetSystem().GetDB() != null)
                {
                    WCLabelID currLabelID = WSSystem.GetSystem().GetGlobalObj().CardCollection.GetCurrentLabel();
                    Guid projectDBID = WSSystem.GetSystem().GetCurrProject().DBID;
                    //grab all category in DB except root category.
                    WSSystem.GetSystem().GetDB().GetDB(projectDBID).GetAllCategory(ref m_Category);

                    // get Categroy Seq Settting
                    List<CategorySeqGroup> rList = new List<CategorySeqGroup>();
                    rList.Clear();
                    List<DORVAVIA.Category> Cates;
                    if (m_Category != null)
                    {
                        int i = 0;
                        String strKeyMark = "";
                        // Only the first root key is taken; it is removed after the loop because
                        // removing from a dictionary while enumerating it throws.
                        foreach (KeyValuePair<string, DORVAVIA.Category> item in m_Category)
                        {
                            if (WCSpecCategory.IsRoot(item.Key))
                            {
                                strKeyMark = item.Key;
                                break;
                            }
                        }
                        //remove root
                        if (strKeyMark != string.Empty)
                            m_Category.Remove(strKeyMark);

                        //remove favourite(for star first sorting)
                        i = 0;
                        if (m_Category.ContainsKey(WCTDefaultCategory.defaultCate.Favourite.ID))
                        {
                            m_Category.Remove(WCTDefaultCategory.defaultCate.Favourite.ID);
                        }

                        //remove Secretary
                        List<Category> SecretaryCates = new List<Category>();
                        List<WSBSystem.SecretaryInfo> MyScretaryList = WSBSystem.WSSystem.GetSystem().GetGlobalObj().GetSecretaryInfo;
                        SecretaryCates.Clear();
                        // Secretary categories are looked up by the secretary's account ID;
                        // matches are collected here and removed in a second loop, for the same
                        // enumeration reason.
                        foreach (WSBSystem.SecretaryInfo item in MyScretaryList)
                        {
                            if (m_Category.ContainsKey(item.AccountID))
                            {
                                SecretaryCates.Add(m_Category[item.AccountID]);
                            }
                        }
                        foreach (Category item in SecretaryCates)
                        {
                            m_Category.Remove(item.CategoryID);
                        }
                    }
                    WSSystem.GetSystem().WriteLog("CategoryManage", LOG_LEVEL.DEBUG, "Window_Loaded(), GetSettingValue.");
                    // When global settings exist, the saved sequence list replaces the empty list
                    // made above; an empty or null result sends control to the unsorted branch.
                    if (WSSystem.GetSystem() != null && WSSystem.GetSystem().GetGlobalObj() != null)
                        rList = WSSystem.GetSystem().GetGlobalObj().GetCategorySeqInfo; //Seq

                    Cates = new List<Category>();
                    if (rList != null && rList.Count > 0)
                    {
                        //1. sort List by ID
                        if (m_Category != null)
                        {
                            // Saved sequences are copied onto the category objects themselves by
                            // ID. Categories absent from the saved list keep the Sequence they
                            // already carry, and OrderBy is stable, so equal sequences stay in ID
                            // order. Example: categories A, B, C where the saved list gives B 0
                            // and A 1 and C already has 0: after the copy A=1, B=0, C=0, and
                            // sorting yields B, C, A.
                            List<Category> ListSortByID = m_Category.Values.OrderBy(o => o.CategoryID).ToList();

                            List<WSBSystem.CategorySeqGroup> ListSortByID_rList = rList.OrderBy(o => o.CategoryID).ToList();

                            //2. assign Seq to Category                       
                            Cates = ListSortByID;
                            for (int i = 0; i < ListSortByID_rList.Count; i++)
                            {
                                if (Cates.Find(x => x.CategoryID == ListSortByID_rList[i].CategoryID) != null)
                                {
                                    Cates.Find(x => x.CategoryID == ListSortByID_rList[i].CategoryID).Sequence = ListSortByID_rList[i].Seq;//只要有變更存進去的話category裡瞬間就會變動
                                }
                            }
                            //3. sort List by Seq
                            m_Category.Clear();
                            Cates = Cates.OrderBy(o => o.Sequence).ToList();
                        }
                        // The working list is cleared only in this branch; the other branch
                        // appends to it.
                        m_Category_Tmp.Clear();
                        foreach (DORVAVIA.Category c in Cates)
                        {
                            m_Category.Add(c.CategoryID, c);
                            m_Category_Tmp.Add(c);
                            // Each category goes into the dictionary, the working list and the
                            // list box, so all three share the same objects.
                            ContactListBox.Items.Add(c);
                        }

                    }
                    else //cannot find old settings
                    {
                        // Without saved settings the categories appear in the dictionary's
                        // enumeration order.
                        foreach (Category c in m_Category.Values)
                        {
                            m_Category_Tmp.Add(c);
                            ContactListBox.Items.Add(c);
                        }
                    }
                    // Selecting the first entry fires SelectionChanged, which sets the move,
                    // delete and rename button states.
                    ContactListBox.SelectedIndex = 0;
                    MoveDownBtn.IsEnabled = true;
                }
            }
            WSSystem.GetSystem().WriteLog("CategoryManage", LOG_LEVEL.DEBUG, "Window_Loaded()...done");
        }
        /// <summary>
        /// Returns true whenever both lists have the same count; no element is compared.
        /// </summary>
        private bool CategoryCompare(List<Category> category, List<CategorySeqGroup> rList)
        {
            if (category.Count != rList.Count)
                return false;

            return true;
        }
        /// <summary>
        /// Click OKBtn, save settings.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OKBtn_Click(object sender, RoutedEventArgs e)
        {
            WSSystem.GetSystem().WriteLog("CategoryManage", LOG_LEVEL.DEBUG, "OKBtn_Click()...");
            // The flag is set before any saving step runs.
            m_bRtnOK = true;
            if (WSSystem.GetSystem() != null)
            {
                // Order matters: database changes run first, then SetCategorySeq numbers the
                // working list before it is handed to the card collection, and SaveSetting records
                // the final order.
                SaveDBCategory();
                SetCategorySeq();                
                if (WSSystem.GetSystem().GetGlobalObj() != null)
                {
                    // The card collection receives the working list itself, in display order and
                    // with the sequences set just before.
                    WSSystem.GetSystem().GetGlobalObj().CardCollection.SetLocalCategory(m_Category_Tmp);
                }
                SaveSetting();
            }
            WSSystem.GetSystem().WriteLog("CategoryManage", LOG_LEVEL.DEBUG, "OKBtn_Click()...done");
            Close();
        }
        /// <summary>
        /// Save category seq to setting.xml
        /// </summary>
        private void SaveSetting()
        {
            WSSystem.GetSystem().WriteLog("CategoryManage", LOG_LEVEL.DEBUG, "SaveSetting()...");
            if (WSSystem.GetSystem() != null && WSSystem.GetSystem().GetCurrProject() != null)
            {
                // Builds one entry per working-list category except root and favourite, numbering
                // Seq from 0 with no gaps. Example: Root, Work, Favourite, Home gives Work=0 and
                // Home=1.
                List<CategorySeqGroup> setValue = new List<CategorySeqGroup>();
                int seq = 0;
                setValue.Clear();
                foreach (Category c in m_Category_Tmp)
                {
                    if (!WCSpecCategory.IsRoot(c.CategoryID) && c.CategoryID != WCTDefaultCategory.defaultCate.Favourite.ID)
                    {
                        CategorySeqGroup cateGroup = new CategorySeqGroup();
                        cateGroup.CategoryID = c.CategoryID;
                        cateGroup.CategoryName = c.CategoryName;
                        cateGroup.Seq = seq;
                        setValue.Add(cateGroup);
                        seq++;
                    }
                }
                if(WSSystem.GetSystem() != null && WSSystem.GetSystem().GetGlobalObj() != null)
                {
                    // The same list object is stored in the global settings and on the current
                    // project, and the remote category-order sync time is updated.
                    WSSystem.GetSystem().GetGlobalObj().SetCategorySeqInfo(setValue);
                    WSSystem.GetSystem().GetCurrProject().CategorySeqInfo = setValue;
                    WSSystem.GetSystem().GetWebService().SetLastCateOrderSyncTime();//考慮多人同時作業需取得遠端同步時間                    
                }
            }
            WSSystem.GetSystem().WriteLog("CategoryManage", LOG_LEVEL.DEBUG, "SaveSetting()...done");
        }
        /// <summary>
        /// Click CancelBtn, cancel changes.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CancelBtn_Click(object sender, RoutedEventArgs e)
        {
            WSSystem.GetSystem().WriteLog("CategoryManage", LOG_LEVEL.DEBUG, "CancelBtn_Click()...");
            // Dropping the pending changes means ModifyCategorys returns null; the working list
            // and database are left untouched.
            m_EditCategory = null;
            WSSystem.GetSystem().WriteLog("CategoryManage", LOG_LEVEL.DEBUG, "CancelBtn_Click()...done");
            Close();
        }
        /// <summary>
        /// Add category.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AddCategoryBtn_Click(object sender, RoutedEventArgs e)
        {
            WSSystem.GetSystem().WriteLog("CategoryManage", LOG_LEVEL.DEBUG, "AddCategoryBtn_Click...");
            string strCategory = "";
            AddCategoryDlg prompt = new AddCategoryDlg();
            prompt.Owner = this;
            prompt.ShowDialog();
            // An empty name from the dialog means nothing is added.
            if (prompt.strCategoryName.Length > 0)
            {
                strCategory = prompt.strCategoryName;
                bool bNameExist = false;
                // Names are compared by exact, case-sensitive string equality against the working
                // list, so a name already shown is rejected.
                foreach (DORVAVIA.Category c in m_Category_Tmp)
                {
                    if (c.CategoryName == prompt.strCategoryName)
                    {
                        bNameExist = true;
                        break;
                    }
                }
                if (bNameExist)
                {
                    String mlgString = WSSystem.GetSystem().GetUIString("WSACATEGORY.MLG", 14);
                    WSSystem.GetSystem().ShowMessageBox(mlgString, MessageBoxButton.OK);
                }
                else
                {
                    WCLabelID currLabel = WSSystem.GetSystem().GetGlobalObj().CardCollection.GetCurrentLabel();
                    // The new category sits under the root of the current label and gets a fresh
                    // ID; it exists only in memory until OK passes it to SaveDBCategory as
                    // ACT_ADD.
                    DORVAVIA.Category c = new Category();
                    c.ParentID = WCSpecCategory.ConvertID2String(WCSpecCategory.GetRoot(currLabel));
                    c.CategoryID = WSUtility.GetWCID();
                    c.LabelID = (int)currLabel;
                    c.CategoryName = strCategory;
                    c.CreateTime = DateTime.Now;
                    c.ModifyTime = c.CreateTime;
                    m_Category_Tmp.Add(c);
                    m_EditCategory.Add(c, CategoryAction.ACT_ADD);
                    ContactListBox.Items.Add(c);
                }
                // The last entry is selected even when the name was rejected.
                if (ContactListBox.Items.Count > 0)
                    ContactListBox.SelectedIndex = ContactListBox.Items.Count - 1;
            }
            WSSystem.GetSystem().WriteLog("CategoryManage", LOG_LEVEL.DEBUG, "AddCategoryBtn_Click...done");
        }
        /// <summary>
        /// Delete category.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DeleteBtn_Click(object sender, RoutedEventArgs e)
        {
            WSSystem.GetSystem().WriteLog("CategoryManage", LOG_LEVEL.DEBUG, "DeleteBtn_Click...");
            DeleteCategoryDlg prompt = new DeleteCategoryDlg();
            prompt.Owner = this;
            prompt.ShowDialog();
            // Nothing changes unless the confirmation dialog reports a delete.
            if (prompt.bDeleteItem)
            {
                int selectIndex = ContactListBox.SelectedIndex;//delete contact index
                DORVAVIA.Category selItem = (DORVAVIA.Category)(ContactListBox.SelectedItem);
                ContactListBox.Items.Remove(ContactListBox.SelectedItem);
                // The working-list entry is found by its unique name. Any pending add or rename
                // for the same ID is dropped, and a delete is recorded only for categories loaded
                // from the database, so a category added and deleted in one session leaves no
                // pending change.
                foreach (DORVAVIA.Category c in m_Category_Tmp)
                {
                    if (c.CategoryName == selItem.CategoryName)
                    {
                        m_Category_Tmp.Remove(c);
                        foreach (KeyValuePair<DORVAVIA.Category, CategoryAction> item in m_EditCategory)
                        {
                            if (item.Key.CategoryID == c.CategoryID)
                            {
                                // Breaking right after the removal stops the enumeration before
                                // the changed dictionary is read again, which would throw.
                                m_EditCategory.Remove(item.Key);
                                break;
                            }
                        }
                        if (m_Category.ContainsKey(c.CategoryID))
                        {
                            m_EditCategory.Add(m_Category[c.CategoryID], CategoryAction.ACT_DELETE);
                        }
                        // Leaving the outer loop here likewise avoids enumerating the working list
                        // after an entry was removed from it.
                        break;
                    }
                }
                // The same index now points at the next entry. When the last entry was removed,
                // the selection falls back one: with five entries, deleting index 4 leaves four
                // and selects index 3. An emptied list selects nothing.
                if (ContactListBox.Items.Count > 0)
                {
                    if (selectIndex < ContactListBox.Items.Count)
                        ContactListBox.SelectedIndex = selectIndex;
                    else
                    {
                        if (selectIndex - 1 > 0)
                            ContactListBox.SelectedIndex = selectIndex - 1;
                        else
                            ContactListBox.SelectedIndex = 0;
                    }
                }
            }
            WSSystem.GetSystem().WriteLog("CategoryManage", LOG_LEVEL.DEBUG, "DeleteBtn_Click...done");
        }
        /// <summary>
        /// Edit category name.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RenameBtn_Click(object sender, RoutedEventArgs e)
        {
            WSSystem.GetSystem().WriteLog("CategoryManage", LOG_LEVEL.DEBUG, "RenameBtn_Click...");
            DORVAVIA.Category curItem = (DORVAVIA.Category)(ContactListBox.SelectedItem);
            int selectIndex = ContactListBox.SelectedIndex;
            EditCategoryDlg prompt = new EditCategoryDlg(curItem.CategoryName);
            // The dialog is owned by whichever application window is active; SingleOrDefault gives
            // null when none is active and throws when more than one is.
            prompt.Owner = System.Windows.Application.Current.Windows.Cast<Window>().SingleOrDefault(x => x.IsActive);
            prompt.ShowDialog();
            if (prompt.strCategoryName.Length > 0)
            {
                // The duplicate check includes the category being renamed, so keeping the current
                // name also shows the duplicate message.
                bool bNameExist = false;
                foreach (DORVAVIA.Category c in m_Category_Tmp)
                {
                    if (c.CategoryName == prompt.strCategoryName)
                    {
                        bNameExist = true;
                        break;
                    }
                }
                if (bNameExist) //rename to the same name
                {
                    String mlgString = WSSystem.GetSystem().GetUIString("WSACATEGORY.MLG", 14); //名稱重複
                    WSSystem.GetSystem().ShowMessageBox(mlgString, MessageBoxButton.OK);
                }
                else
                {
                    // The working list is rebuilt with a new Category object in place of the
                    // renamed one, carrying its ID, creation time, label and parent, the new name
                    // and a fresh modify time.
                    List<Category> newCate = new List<Category>();
                    newCate.Clear();
                    foreach (Category c in m_Category_Tmp)
                    {
                        if (c.CategoryName == curItem.CategoryName)
                        {
                            Category newItem = new Category();
                            newItem.CategoryID = c.CategoryID;
                            newItem.CategoryName = prompt.strCategoryName;
                            newItem.CreateTime = c.CreateTime;
                            newItem.ModifyTime = DateTime.Now;
                            newItem.LabelID = c.LabelID;
                            newItem.ParentID = c.ParentID;
                            newCate.Add(newItem);
                            // For a category loaded from the database, the stored object is
                            // renamed and its pending entry is replaced with ACT_EDIT; removing
                            // first keeps Add from throwing on an existing key.
                            if (m_Category.ContainsKey(newItem.CategoryID))
                            {
                                m_Category[newItem.CategoryID].CategoryName = newItem.CategoryName;
                                m_EditCategory.Remove(m_Category[newItem.CategoryID]);
                                m_EditCategory.Add(m_Category[newItem.CategoryID], CategoryAction.ACT_EDIT);
                            }
                            else
                            {
                                // A category added in this session is still pending as ACT_ADD, so
                                // only the name on that pending object changes, and it is later
                                // inserted under the new name rather than renamed.
                                foreach (Category item in m_EditCategory.Keys)
                                {
                                    if (item.CategoryID == newItem.CategoryID && m_EditCategory[item] == CategoryAction.ACT_ADD)
                                    {
                                        item.CategoryName = newItem.CategoryName;
                                    }
                                }
                            }
                        }
                        else
                        {
                            newCate.Add(c);
                        }
                    }
                    //Refresh
                    ContactListBox.Items.Clear();
                    m_Category_Tmp.Clear();
                    foreach (Category item in newCate)
                    {
                        ContactListBox.Items.Add(item);
                        m_Category_Tmp.Add(item);
                    }
                    ContactListBox.SelectedIndex = selectIndex;
                }
            }
            WSSystem.GetSystem().WriteLog("CategoryManage", LOG_LEVEL.DEBUG, "RenameBtn_Click...done");
        }
        /// <summary>
        /// Move category up.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MoveUpBtn_Click(object sender, RoutedEventArgs e)
        {
            WSSystem.GetSystem().WriteLog("CategoryManage", LOG_LEVEL.DEBUG, "MoveUpBtn_Click()...");
            // Both move handlers rely on SelectionChanged disabling the buttons at the ends, which
            // keeps the two indexes inside the list.
            SwitchListItem(ContactListBox.SelectedIndex, ContactListBox.SelectedIndex - 1);
            WSSystem.GetSystem().WriteLog("CategoryManage", LOG_LEVEL.DEBUG, "MoveUpBtn_Click()...done");
        }
        /// <summary>
        /// Move category down.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MoveDownBtn_Click(object sender, RoutedEventArgs e)
        {
            WSSystem.GetSystem().WriteLog("CategoryManage", LOG_LEVEL.DEBUG, "MoveDownBtn_Click()...");
            SwitchListItem(ContactListBox.SelectedIndex, ContactListBox.SelectedIndex + 1);
            WSSystem.GetSystem().WriteLog("CategoryManage", LOG_LEVEL.DEBUG, "MoveDownBtn_Click()...done");
        }
        private void DefaultBtn_Click(object sender, RoutedEventArgs e)
        {
            WSSystem.GetSystem().WriteLog("CategoryManage", LOG_LEVEL.DEBUG, "DefaultBtn_Click()...");
            // Restores a default order: All and Other go to the top, and the rest are split by
            // whether IsAsiaLetter holds for the name and sorted within each group.
            List<Category> cateBtnListAsia = new List<Category>();
            List<Category> cateBtnListNonAsia = new List<Category>();
            Category FirstAsia = null;
            Category LastAsia = null;
            m_bResetSeq = true;    
            foreach (DORVAVIA.Category c in ContactListBox.Items)
            {
                if (c.CategoryID == WCTDefaultCategory.defaultCate.All.ID)
                    FirstAsia = c;
                else if (c.CategoryID == WCTDefaultCategory.defaultCate.Other.ID)
                    LastAsia = c;
                else if (WSBSystem.WSSystem.GetSystem().GetGlobalObj().IsAsiaLetter(c.CategoryName))
                    cateBtnListAsia.Add(c);
                else
                    cateBtnListNonAsia.Add(c);
            }
            //defaultSort
            DefaultSort(ref cateBtnListAsia);
            DefaultSort(ref cateBtnListNonAsia);

            // The working list and list box are rebuilt together in the new order, with All placed
            // before Other.
            m_Category_Tmp.Clear();
            ContactListBox.Items.Clear();
            // Either may be missing from the list.
            foreach (Category c in new[] { FirstAsia, LastAsia }.Where(x => x != null))
            {
                m_Category_Tmp.Add(c);
                ContactListBox.Items.Add(c);
            }

            // For Chinese, Japanese and Korean UI languages, names with Asian letters come first;
            // for any other language they come after the rest.
            switch (WSSystem.GetSystem().GetProduct().UILanguage)
            {
                case WCUI_CharSet.CHINESE_SC:
                case WCUI_CharSet.CHINESE_TC:
                case WCUI_CharSet.JAPANESE:
                case WCUI_CharSet.KOREAN:
                    foreach (Category c in cateBtnListAsia)
                    {
                        m_Category_Tmp.Add(c);
                        ContactListBox.Items.Add(c);
                    }
                    foreach (Category c in cateBtnListNonAsia)
                    {
                        m_Category_Tmp.Add(c);
                        ContactListBox.Items.Add(c);
                    }
                    break;
                default:
                    foreach (Category c in cateBtnListNonAsia)
                    {
                        m_Category_Tmp.Add(c);
                        ContactListBox.Items.Add(c);
                    }
                    foreach (Category c in cateBtnListAsia)
                    {
                        m_Category_Tmp.Add(c);
                        ContactListBox.Items.Add(c);
                    }
                    break;
            }

            // Selecting the first entry refreshes the button states.
            if (ContactListBox.Items.Count > 0)
                ContactListBox.SelectedIndex = 0;
            WSSystem.GetSystem().WriteLog("CategoryManage", LOG_LEVEL.DEBUG, "DefaultBtn_Click()...done");
        }
        /// <summary>
        /// Default sort.
        /// </summary>
        /// <param name="cateBtnList"></param>
        private void DefaultSort(ref List<DORVAVIA.Category> cateBtnList)
        {
            // Bubble sort by the global Compare in ascending order; each pass moves the largest
            // remaining name to the end, and the loop stops after a pass with no swap. Only a
            // result above zero swaps, so equal names keep their order. Example: b, a, c: the
            // first pass swaps b and a, and the second pass swaps nothing and ends the sort.
            if (cateBtnList.Count > 0)
            {
                Boolean isGoon = true;
                for (int i = 1; i <= cateBtnList.Count - 1 && isGoon; i++)
                {
                    isGoon = false;
                    for (int j = 1; j <= (cateBtnList.Count - i); j++)
                    {
                        if (WSBSystem.WSSystem.GetSystem().GetGlobalObj().Compare(cateBtnList[j - 1].CategoryName, cateBtnList[j].CategoryName) > 0)
                        {
                            DORVAVIA.Category temp = cateBtnList[j - 1];
                            cateBtnList[j - 1] = cateBtnList[j];
                            cateBtnList[j] = temp;
                            isGoon = true;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Update button's status when changing category location.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ContactListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // No selection (-1) and the first entry both disable Move up.
            if (ContactListBox.SelectedIndex <= 0)
                MoveUpBtn.IsEnabled = false;
            else
                MoveUpBtn.IsEnabled = true;
            // On an empty list SelectedIndex -1 equals Count - 1, so Move down is disabled as
            // well.
            if (ContactListBox.SelectedIndex == ContactListBox.Items.Count - 1)
                MoveDownBtn.IsEnabled = false;
            else MoveDownBtn.IsEnabled = true;
            // Delete and rename keep their previous state while nothing is selected; the All and
            // Other categories can be neither deleted nor renamed.
            if (ContactListBox.SelectedIndex >= 0 && ContactListBox.SelectedIndex < ContactListBox.Items.Count)
            {
                DORVAVIA.Category objCategory = ContactListBox.SelectedItem as DORVAVIA.Category;
                if (objCategory.CategoryID == WCTDefaultCategory.defaultCate.All.ID || objCategory.CategoryID == WCTDefaultCategory.defaultCate.Other.ID)
                {                    
                    DeleteBtn.IsEnabled = false; //disable delete
                    RenameBtn.IsEnabled = false; //disable edit
                }
                else
                {                    
                    DeleteBtn.IsEnabled = true; //enable delete
                    RenameBtn.IsEnabled = true; //enable edit
                }
            }
        }
        /// <summary>
        /// Switch list’s two itemss location.
        /// </summary>
        /// <param name="selectIndex">select item index</param>
        /// <param name="changeIndex">move up/down item index</param>
        private void SwitchListItem(int selectIndex, int changeIndex)
        {
            WSSystem.GetSystem().WriteLog("CategoryManage", LOG_LEVEL.DEBUG, "SwitchListItem...");
            WSSystem.GetSystem().WriteLog("CategoryManage", LOG_LEVEL.DEBUG, "SelectIndex: " + selectIndex.ToString() + "ChangeIndex" + changeIndex.ToString());
            // Example: A, B, C with selectIndex 1 and changeIndex 0 becomes B, A, C, and index 0
            // is then selected, so A stays selected after moving up.
            DORVAVIA.Category s_cate = (Category)ContactListBox.Items[selectIndex];
            DORVAVIA.Category c_cate = (Category)ContactListBox.Items[changeIndex];
            List<DORVAVIA.Category> cateList = new List<Category>();
            cateList.Clear();
            for (int i = 0; i < ContactListBox.Items.Count; i++)
            {
                if (i == selectIndex)
                    cateList.Add(c_cate);
                else if (i == changeIndex)
                    cateList.Add(s_cate);
                else
                    cateList.Add((Category)ContactListBox.Items[i]);
            }
            // Refilling the list box fires SelectionChanged; the working list is then reordered to
            // match before the moved item is reselected.
            ContactListBox.Items.Clear();
            foreach (Category c in cateList)
            {
                ContactListBox.Items.Add(c);
            }
            CategoryRefresh(selectIndex, changeIndex);
            ContactListBox.SelectedIndex = changeIndex;
            WSSystem.GetSystem().WriteLog("CategoryManage", LOG_LEVEL.DEBUG, "SwitchListItem...done");
        }
        /// <summary>
        /// Refresh category data.
        /// </summary>
        /// <param name="selectIndex">select item index</param>
        /// <param name="changeIndex">move up/down item index</param>
        private void CategoryRefresh(int selectIndex, int changeIndex)
        {
            WSSystem.GetSystem().WriteLog("CategoryManage", LOG_LEVEL.DEBUG, "CategoryRefresh()...");
            List<Category> cateTmp = new List<Category>();
            cateTmp.Clear();
            // Each list-box entry is matched to the working list by name, so the working list
            // takes the list box's order while keeping its own objects; a list-box entry with no
            // name match is dropped.
            foreach (Category item in ContactListBox.Items)
            {
                foreach (Category c in m_Category_Tmp)
                {
                    if (item.CategoryName == c.CategoryName)
                    {
                        cateTmp.Add(c);
                        break;
                    }
                }
            }
            m_Category_Tmp.Clear();
            foreach (Category item in cateTmp)
            {
                m_Category_Tmp.Add(item);
            }
            WSSystem.GetSystem().WriteLog("CategoryManage", LOG_LEVEL.DEBUG, "CategoryRefresh()...done");
        }
        /// <summary>
        /// Save DB Category
        /// </summary>
        private void SaveDBCategory()
        {
            WSSystem.GetSystem().WriteLog("CategoryManage", LOG_LEVEL.DEBUG, "SaveDBCategory...");
            if (WSSystem.GetSystem() != null)
            {
                if (WSSystem.GetSystem().GetDB() != null)
                {
                    WCLabelID currLabelID = WSSystem.GetSystem().GetGlobalObj().CardCollection.GetCurrentLabel();
                    Guid projectDBID = WSSystem.GetSystem().GetCurrProject().DBID;
                    // Adds are gathered and run after the loop; deletes and renames run while the
                    // pending changes are enumerated.
                    List<Category> cateCmd = new List<Category>();
                    cateCmd.Clear();
                    // An edit renames the category where it stands, so its cards keep it. Default
                    // categories are never added.
                    foreach (KeyValuePair<Category, CategoryAction> obj in m_EditCategory)
                    {
                        if (obj.Value == CategoryAction.ACT_ADD)
                        {
                            cateCmd.Add(obj.Key);
                        }
                        else if (obj.Value == CategoryAction.ACT_DELETE)
                        {
                            WSSystem.GetSystem().GetDB().GetDB(projectDBID).DeleteCategory(obj.Key.CategoryID);
                        }
                        else //edit
                        {
                            WSSystem.GetSystem().GetDB().SetCategoryName(projectDBID, obj.Key.LabelID, obj.Key.CategoryID, obj.Key.CategoryName);
                        }
                    }

                    // rslt ends up holding the result of the last AddCategory call, or the newly
                    // built WSResult when no add ran; the sync time is set only when it reports
                    // Success.
                    DORVAVIA.WSResult rslt = new WSResult();
                    foreach (Category c in cateCmd)
                    {
                        // CreateTime is passed by reference, so AddCategory can write back into
                        // the category object.
                        if (!WCSpecCategory.IsDefaultCategory(c.CategoryID))
                            rslt = WSSystem.GetSystem().GetDB().AddCategory(projectDBID, currLabelID, c.CategoryID, c.CategoryName, ref c.CreateTime);
                    }
                    if (rslt.Success)
                    {
                        WSBSystem.WSSystem.GetSystem().GetWebService().SetLastCateOrderSyncTime(WSBSystem.WSSystem.GetSystem().GetDateTimeNow2Formte(System.DateTime.UtcNow));
                    }
                }
            }
            WSSystem.GetSystem().WriteLog("CategoryManage", LOG_LEVEL.DEBUG, "SaveDBCategory...done");
        }
        ///<summary>
        ///重新設置類別的sequence，讓猶豫手動類別選項，所以需要設置自動的類別sequence
        /// </summary>
        private void SetCategorySeq()
        {
            WSSystem.GetSystem().WriteLog("CategoryManage", LOG_LEVEL.DEBUG, "SetCategorySeq()...");
            // Numbers the working list from 0 in display order. Default categories keep their old
            // Sequence and take no number, except one whose name equals a localized string, which
            // is numbered in place. Example: D1 (default), A, D2 (default, matching name), B gives
            // A=0, D2=1, B=2, and D1 unchanged.
            int iSequence = 0;
            foreach (Category c in this.m_Category_Tmp)
            {
                if (WCSpecCategory.IsDefaultCategory(c.CategoryID))
                {
                    if (c.CategoryName == WSSystem.GetSystem().GetUIString("WSBCARDFIELD.mlg", 115))
                    {
                        c.Sequence = iSequence;
                        iSequence++;
                    }
                    continue;
                }
                c.Sequence = iSequence;
                iSequence++;
            }

            WSSystem.GetSystem().WriteLog("CategoryManage", LOG_LEVEL.DEBUG, "SetCategorySeq()...done");
        }
        private void ContactListBox_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (sender is System.Windows.Controls.ListBox)
            {
                // Return on a selected entry opens the rename dialog, except for the All,
                // Favourite, Other and secretary categories; the rename handler reads neither of
                // its arguments, so passing null is harmless.
                if (e.Key == System.Windows.Input.Key.Return)
                {
                    int selIndex = ContactListBox.SelectedIndex;
                    if (selIndex >= 0)
                    {
                        DORVAVIA.Category selCate = (DORVAVIA.Category)ContactListBox.SelectedItem;
                        if (selCate.CategoryID != WCTDefaultCategory.defaultCate.All.ID && selCate.CategoryID != WCTDefaultCategory.defaultCate.Favourite.ID && selCate.CategoryID != WCTDefaultCategory.defaultCate.Other.ID && !WSBSystem.WSSystem.GetSystem().GetGlobalObj().IsSecretaryCate(selCate.CategoryID))
                        {
                            RenameBtn_Click(this, null);
                        }
                    }
                }
            }
        }
    }
}
