/*
 * Shows one category as a name and a card count, and edits it in place through a TextBox to add a
 * new category or rename an existing one. A double-click or a caller's SetEdit swaps the label for
 * the box. Return (SetNormal) or focus loss commits; Escape abandons. Commit checks sibling names
 * in the default label's category tree, then adds or renames. OnLostEdit restores the label and
 * count and raises OnEdit. m_bEdit is shared by all these paths and keeps one edit from being
 * committed twice. CompareTo orders nodes by name.
 */
namespace WSACategory
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media;
    using DORVAVIA;
    using WSBKernel;
    using WSBSystem;
    using WSBUtility;
    using System.Threading;
    using WebApiLib;
    /// <summary>
    /// WCTreeNode.xaml 的互動邏輯
    /// </summary>
    public partial class WCTreeNode : UserControl , IComparable
    {
        /// <summary>
        /// Null or empty marks a node not yet stored: both commit paths then add a new category
        /// under ParentID instead of renaming.
        /// </summary>
        public string CategoryID;

        /// <summary>
        /// Backing value for Count, kept unsigned and cast back to int by the getter.
        /// </summary>
        private UInt32 m_count = 0;
        private string m_ParentID;
        private Boolean m_bAdd = false;
        /// <summary>
        /// True while the edit box is shown; each path that ends an edit clears it first, so later
        /// key or focus events on the same box do nothing.
        /// </summary>
        private Boolean m_bEdit = false;
        public Boolean IsEdit
        {
            get { return m_bEdit; }
        }
        public delegate void AddNodeFailedDelegate(object sender);
        /// <summary>
        /// Raised with this node when a new category is committed with an empty name; nothing is
        /// stored then.
        /// </summary>
        public AddNodeFailedDelegate OnAddFailed = null;
        public delegate void EditDelegate(object sender);
        /// <summary>
        /// Raised from OnLostEdit each time the label replaces the edit box, whether or not
        /// anything was saved.
        /// </summary>
        public EditDelegate OnEdit = null;


        public WCTreeNode()
        {
            InitializeComponent();
           
            m_bEdit = false;
            this.MouseDoubleClick += WCTreeNode_MouseDoubleClick;
        }

        private void WCTreeNode_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {

            // Default categories cannot be renamed in place, and a double-click during an edit is
            // ignored; bAdd false sends the commit down the rename path.
            if (!WCSpecCategory.IsDefaultCategory(CategoryID, ""))
            {
                if (!m_bEdit)
                {
                    SetEdit(theCategory.Text, false);
                }
            }
        }

        /// <summary>
        /// Declared without override, so it hides the inherited FontSize: set through a WCTreeNode
        /// reference it sizes both name and count, and the getter reports the name's size.
        /// </summary>
        public double FontSize
        {
            get
            {
                return this.theCategory.FontSize;
            }
            set
            {
                theCategory.FontSize = value;
                theCount.FontSize = value;
            }
        }

        /// <summary>
        /// Hides the inherited Foreground the same way, colouring both name and count.
        /// </summary>
        public System.Windows.Media.Brush Foreground
        {
            get
            {
                return theCategory.Foreground;
            }
            set
            {
                theCategory.Foreground = value;
                theCount.Foreground = value;
            }
        }

        /// <summary>
        /// Puts a TextBox holding strName in place of the name and count and hooks the handlers
        /// that end the edit; nothing is stored until a commit.
        /// </summary>
        public void SetEdit(string strName, Boolean bAdd)
        {
            m_bEdit = true;
            m_bAdd = bAdd;
            TextBox tbEdit = new TextBox();
            tbEdit.Text = strName;
            tbEdit.FontSize = this.FontSize;
            tbEdit.LostKeyboardFocus += tbEdit_LostKeyboardFocus;
            tbEdit.KeyUp += tbEdit_KeyUp;
            tbEdit.KeyDown += tbEdit_KeyDown;
            // For a new node the proposed name also goes into the label, so a commit whose name
            // clashes with a sibling falls back to it.
            if (bAdd)
                theCategory.Text = strName;
            this.TextPanel.Children.Clear();
            this.TextPanel.Children.Add(tbEdit);

            // Selection and focus wait about 300 ms on a pool thread, then run through the box's
            // Dispatcher, because WPF controls may only be used on the thread that owns them.
            ThreadPool.QueueUserWorkItem((a) => { Thread.Sleep(300);  tbEdit.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(delegate ()
                 {
                     tbEdit.SelectAll();
                     tbEdit.Focus();
                 })); });
        }

        private void tbEdit_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.OemQuestion)
            {
                e.Handled = true;//避免按/鍵導致ContextMenu出現
            }
        }

        /// <summary>
        /// Commits the edit on Return. Nothing is stored unless the panel holds only the edit box
        /// and its text differs from the shown name, or the node is a new category.
        /// </summary>
        public void SetNormal()
        {
            // Returns at once unless an edit is in progress, so a second Return after a commit
            // does nothing.
            if (!m_bEdit)
                return;
            // Cleared before the work, so if removing the box in OnLostEdit raises
            // LostKeyboardFocus, that handler returns without committing again.
            m_bEdit = false;
            // Requires a current project; both add and rename use its database ID and the default
            // label.
            Guid DBID = WSSystem.GetSystem().GetCurrProject().DBID;
            WCLabelID nLabelID = WSSystem.GetSystem().GetDefaultLabel();
            WCTreeView theTreeView = null;
            if (TextPanel.Children.Count == 1)
            {
                foreach (var obj in TextPanel.Children)
                {
                    if (obj is TextBox)
                    {
                        TextBox tbEdit = obj as TextBox;
                        // An unchanged name on an existing category stores nothing; a new node
                        // always goes on to the database step, even with its proposed name
                        // unchanged.
                        if (tbEdit.Text != theCategory.Text || string.IsNullOrEmpty(CategoryID))
                        {
                            if (WSSystem.GetSystem().GetDB() != null)
                            {
                                // The default label's category tree is loaded fresh to check
                                // sibling names and apply the change.
                                WSResult rlt = WSSystem.GetSystem().GetDB().GetDBTree(DBID, (int)nLabelID, out theTreeView);
                                if (rlt.Success)
                                {
                                    if (string.IsNullOrEmpty(CategoryID))
                                    {
                                        //新增功能
                                        if (!string.IsNullOrEmpty(ParentID))
                                        {
                                            // Empty name on a new node: message 21 is shown and
                                            // OnAddFailed raised, and no category is created.
                                            if (string.IsNullOrEmpty(tbEdit.Text))
                                            {
                                                string strMsg = WSSystem.GetSystem().GetUIString("WSACATEGORY.MLG", 21);
                                                WSSystem.GetSystem().ShowMessageBox(strMsg, MessageBoxButton.OK, null, MessageBoxImage.Exclamation);
                                                if (OnAddFailed != null)
                                                {
                                                    OnAddFailed(this);
                                                }
                                            }
                                            else
                                            {
                                                // Sibling names are compared by exact,
                                                // case-sensitive equality with the parent's
                                                // children.
                                                System.Windows.Forms.TreeNode treeNode = theTreeView.GetTreeNode(ParentID);
                                                Boolean bFind = false;
                                                foreach (System.Windows.Forms.TreeNode child in treeNode.Nodes)
                                                {
                                                    if (child.Text == tbEdit.Text)
                                                    {
                                                        string strMsg = WSSystem.GetSystem().GetUIString("WSACATEGORY.MLG", 14);
                                                        WSSystem.GetSystem().ShowMessageBox(strMsg, MessageBoxButton.OK, null, MessageBoxImage.None);
                                                        bFind = true;
                                                        break;
                                                    }
                                                }
                                                // On a clash the box text is reset to the label,
                                                // which SetEdit filled with the proposed name, and
                                                // the add still goes ahead: proposing "New" and
                                                // typing an existing "Work" shows message 14 and
                                                // adds "New". With an empty label the typed name is
                                                // kept.
                                                if (bFind)
                                                {
                                                    if (!string.IsNullOrEmpty(theCategory.Text))
                                                    {
                                                        tbEdit.Text = theCategory.Text;
                                                    }
                                                }
                                                Category category = new Category(null, null);
                                                category.ParentID = ParentID;
                                                // The fresh ID stays on the node if the add succeeds,
                                                // so later commits on this node take the rename path.
                                                category.CategoryID = WSUtility.GetWCID();
                                                CategoryID = category.CategoryID;
                                                CategoryName = tbEdit.Text;
                                                category.LabelID = (int)WSSystem.GetSystem().GetDefaultLabel();
                                                category.CategoryName = tbEdit.Text;
                                                category.CreateTime = DateTime.Now;
                                                category.ModifyTime = category.CreateTime;
                                                // CategoryID and CategoryName are set on the node
                                                // before this call, and a failed add clears only the
                                                // ID.
                                                rlt = theTreeView.AddCategoryNode(category, false);
                                                if (rlt.Success)
                                                {
                                                    CateItem idNew = new CateItem();
                                                    idNew.ID = CategoryID;
                                                    idNew.Name = tbEdit.Text;
                                                    // On success the new category becomes current, its
                                                    // count starts at 0, it takes the project's layout
                                                    // font size, and the category-order sync time is
                                                    // stamped.
                                                    WSSystem.GetSystem().GetGlobalObj().CardCollection.SetCurrentCategory(idNew);
                                                    this.theCategory.Text = tbEdit.Text;
                                                    Count = 0;
                                                    FontSize=WSSystem.GetSystem().GetCurrProject().GetProjectSetting().LayoutFontSize;
                                                    WSSystem.GetSystem().GetWebService().SetLastCateOrderSyncTime(WSSystem.GetSystem().GetDateTimeNow2Formte(DateTime.UtcNow));
                                                }
                                                else
                                                {
                                                    //新增失敗!!
                                                    CategoryID = null;
                                                }
                                            }
                                        }
                                    }
                                    else
                                    {
                                        //重新命名
                                        if (string.IsNullOrEmpty(tbEdit.Text))
                                        {
                                        }
                                        else
                                        {
                                            // An empty new name leaves the category unchanged with
                                            // no message. Otherwise the clash check runs over the
                                            // children of the node's parent.
                                            System.Windows.Forms.TreeNode treeNode = theTreeView.GetTreeNode(CategoryID);
                                            Boolean bFind = false;
                                            foreach (System.Windows.Forms.TreeNode child in treeNode.Parent.Nodes)
                                            {
                                                if (child.Text == tbEdit.Text)
                                                {
                                                    string strMsg = WSSystem.GetSystem().GetUIString("WSACATEGORY.MLG", 14);
                                                    WSSystem.GetSystem().ShowMessageBox(strMsg, MessageBoxButton.OK, null, MessageBoxImage.None);
                                                    bFind = true;
                                                    break;
                                                }
                                            }
                                            if(!bFind)
                                            {
                                                // Reached only with no sibling clash; the store may
                                                // still reject the name, which RetCode reports.
                                                rlt = theTreeView.SetCategoryName((int)nLabelID, CategoryID, tbEdit.Text);
                                                if (!rlt.Success)
                                                {
                                                    // A name taken (RTC_CATEGORY_IS_EXIST) gets the same message as the sibling
                                                    // clash found above.
                                                    if (rlt.RetCode == (int)DORVAVIA.RT_CODE.RTC_CATEGORY_IS_EXIST)
                                                    {
                                                        string strMsg = WSSystem.GetSystem().GetUIString("WSACATEGORY.MLG", 14);
                                                        WSSystem.GetSystem().ShowMessageBox(strMsg, MessageBoxButton.OK, null, MessageBoxImage.None);
                                                    }
                                                }
                                                else
                                                {
                                                    CateItem id = new CateItem();
                                                    id.ID = CategoryID;
                                                    id.Name = tbEdit.Text;
                                                    // The renamed category is made current under its
                                                    // unchanged ID with the new name.
                                                    WSSystem.GetSystem().GetGlobalObj().CardCollection.SetCurrentCategory(id);
                                                    
                                                    this.theCategory.Text = tbEdit.Text;
                                                }
                                            }

                                        }
                                    }
                                }
                            }
                           
                        }

                    }
                }

                // Label and count are restored and OnEdit raised after any outcome, but only when
                // the panel held exactly one child.
                OnLostEdit();
            }
        }

        /// <summary>
        /// Return commits through SetNormal; Escape drops the typed text and restores the label.
        /// </summary>
        private void tbEdit_KeyUp(object sender, KeyEventArgs e)
        {
            TextBox tbEdit = sender as TextBox;

            if (e.Key == Key.Return)
            {
                SetNormal();
            }
            else if (e.Key == Key.Escape)
            {
                // Cleared first, so the focus the box loses as it goes commits nothing.
                m_bEdit = false;
                OnLostEdit();
            }
        }

        /// <summary>
        /// Rebuilds TextPanel with name then count and makes both visible, which undoes an earlier
        /// HideCount.
        /// </summary>
        private void OnLostEdit()
        {
            TextPanel.Children.Clear();
            TextPanel.Children.Add(theCategory);
            TextPanel.Children.Add(theCount);
            theCategory.Visibility = Visibility.Visible;
            theCount.Visibility = Visibility.Visible;
            if (OnEdit != null)
            {
                OnEdit(this);
            }
        }
        /// <summary>
        /// Commits on focus loss through the same add and rename steps as SetNormal, except that an
        /// empty rename shows message 21 and the unchanged-name check applies only to renames.
        /// </summary>
        private void tbEdit_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            if (!m_bEdit)
                return;
            TextBox tbEdit = (TextBox)sender;
            // If focus moves into a menu or context menu while this node is the current category,
            // the handler returns without saving or removing the box, which stays in edit.
            if(e.NewFocus is MenuItem||e.NewFocus is ContextMenu)
            {
                if(WSSystem.GetSystem().GetGlobalObj().CardCollection.GetCurrentCategory().ID == CategoryID)
                    return;
            }
            m_bEdit = false;
            // Detached so this box commits at most once through focus loss.
            tbEdit.LostKeyboardFocus -= tbEdit_LostKeyboardFocus;
            Guid DBID = WSSystem.GetSystem().GetCurrProject().DBID;
            WCLabelID nLabelID = WSSystem.GetSystem().GetDefaultLabel();
            WCTreeView theTreeView = null;
            if (string.IsNullOrEmpty(CategoryID))
            {
                // New node: the same add flow as SetNormal, with the empty-name message and
                // OnAddFailed, and the fallback to the proposed name on a sibling clash.
                WSResult rlt = WSSystem.GetSystem().GetDB().GetDBTree(DBID, (int)nLabelID, out theTreeView);
                if (rlt.Success)
                {
                    //新增功能
                    if (!string.IsNullOrEmpty(ParentID))
                    {
                        if (string.IsNullOrEmpty(tbEdit.Text))
                        {
                            string strMsg = WSSystem.GetSystem().GetUIString("WSACATEGORY.MLG", 21);
                            WSSystem.GetSystem().ShowMessageBox(strMsg, MessageBoxButton.OK, null, MessageBoxImage.Exclamation);
                            if (OnAddFailed != null)
                            {
                                OnAddFailed(this);
                            }
                        }
                        else
                        {
                            System.Windows.Forms.TreeNode treeNode = theTreeView.GetTreeNode(ParentID);
                            Boolean bFind = false;
                            foreach (System.Windows.Forms.TreeNode child in treeNode.Nodes)
                            {
                                if (child.Text == tbEdit.Text)
                                {
                                    string strMsg = WSSystem.GetSystem().GetUIString("WSACATEGORY.MLG", 14);
                                    WSSystem.GetSystem().ShowMessageBox(strMsg, MessageBoxButton.OK, null, MessageBoxImage.None);
                                    bFind = true;
                                    break;
                                }
                            }
                            if (bFind)
                            {
                                if (!string.IsNullOrEmpty(theCategory.Text))
                                {
                                    tbEdit.Text = theCategory.Text;
                                }
                            }

                            if (!string.IsNullOrEmpty(ParentID))
                            {
                                Category category = new Category(null,null);
                                category.ParentID = ParentID;
                                category.CategoryID = WSUtility.GetWCID();
                                CategoryID = category.CategoryID;
                                CategoryName = tbEdit.Text;
                                category.LabelID = (int)WSSystem.GetSystem().GetDefaultLabel();

                                category.CategoryName = tbEdit.Text;
                                category.CreateTime = DateTime.Now;
                                category.ModifyTime = category.CreateTime;

                                rlt = theTreeView.AddCategoryNode(category, false);
                                if (rlt.Success)
                                {

                                    // On success the category-order sync time is stamped first,
                                    // then the new category is made current, its count set to 0
                                    // and the project's layout font size applied.
                                    WSSystem.GetSystem().GetWebService().SetLastCateOrderSyncTime(WSSystem.GetSystem().GetUTCNow2Formte());

                                    CateItem idNew = new CateItem();
                                    idNew.ID = CategoryID;
                                    idNew.Name = tbEdit.Text;
                                    WSSystem.GetSystem().GetGlobalObj().CardCollection.SetCurrentCategory(idNew);
                                    this.theCategory.Text = tbEdit.Text;
                                    Count = 0;
                                    FontSize=WSSystem.GetSystem().GetCurrProject().GetProjectSetting().LayoutFontSize;

                                }
                                else
                                {
                                    //新增失敗!!
                                    CategoryID = null;
                                }
                            }
                        }
                    }
                   
                }
            }
            else
            {
                //重新命名
                if (string.IsNullOrEmpty(tbEdit.Text))
                {
                    // An empty rename shows message 21 and the old name stays.
                    string strMsg = WSSystem.GetSystem().GetUIString("WSACATEGORY.MLG", 21);
                    WSSystem.GetSystem().ShowMessageBox(strMsg, MessageBoxButton.OK, null, MessageBoxImage.Exclamation);
                }
                else
                {
                    // Unchanged text stores nothing and skips the database.
                    if (tbEdit.Text != theCategory.Text)
                    {
                        if (WSSystem.GetSystem().GetDB() != null)
                        {
                            WSResult rlt = WSSystem.GetSystem().GetDB().GetDBTree(DBID, (int)nLabelID, out theTreeView);
                            if (rlt.Success)
                            {
                                System.Windows.Forms.TreeNode treeNode = theTreeView.GetTreeNode(CategoryID);
                                Boolean bFind = false;
                                foreach(System.Windows.Forms.TreeNode child in treeNode.Parent.Nodes)
                                {
                                    if(child.Text == tbEdit.Text)
                                    {
                                        string strMsg = WSSystem.GetSystem().GetUIString("WSACATEGORY.MLG", 14);
                                        WSSystem.GetSystem().ShowMessageBox(strMsg, MessageBoxButton.OK, null, MessageBoxImage.None);
                                        bFind = true;
                                        break;
                                    }
                                }
                                if (!bFind)
                                {
                                    // The name is stored first; the category is made current and
                                    // the label updated only on success.
                                    rlt = theTreeView.SetCategoryName((int)nLabelID, CategoryID, tbEdit.Text);
                                    if (!rlt.Success)
                                    {
                                        if (rlt.RetCode == (int)DORVAVIA.RT_CODE.RTC_CATEGORY_IS_EXIST)
                                        {
                                            string strMsg = WSSystem.GetSystem().GetUIString("WSACATEGORY.MLG", 14);
                                            WSSystem.GetSystem().ShowMessageBox(strMsg, MessageBoxButton.OK, null, MessageBoxImage.None);
                                        }
                                    }
                                    else
                                    {
                                       
                                        CateItem id = new CateItem();
                                        id.ID = CategoryID;
                                        id.Name = tbEdit.Text;
                                        WSSystem.GetSystem().GetGlobalObj().CardCollection.SetCurrentCategory(id);
                                        
                                        this.theCategory.Text = tbEdit.Text;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // Runs for every outcome past the menu check, restoring the label and raising OnEdit.
            OnLostEdit();
        }


        #region 數量管理
        /// <summary>
        /// Setting Count also rewrites the count label: Count = 12 shows (12).
        /// </summary>
        public int Count
        {
            get
            {
                return (int)m_count;
            }
            set
            {
                m_count = (uint)value;
                theCount.Text = "(" + value.ToString() + ")";
            }
        }

        public void ShowCount()
        {
            this.theCount.Visibility = Visibility.Visible;
        }
        /// <summary>
        /// Hidden keeps the count's layout space; OnLostEdit makes it visible again.
        /// </summary>
        public void HideCount()
        {
            this.theCount.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// No separate field: the name lives only in the label, so this reads what is displayed,
        /// including a name the add paths write before the database call.
        /// </summary>
        public string CategoryName
        {
            get
            {
                return this.theCategory.Text;

            }
            set
            {
                this.theCategory.Text = value;
            }
        }


        #endregion 數量管理


        /// <summary>
        /// Parent category used by both add paths; a new node with no ParentID is never stored.
        /// </summary>
        public string ParentID
        {
            get
            {
                return m_ParentID;
            }
            set
            {
                m_ParentID = value;
            }
        }

        public override string ToString()
        {
            return this.CategoryName;
        }

        /// <summary>
        /// Orders nodes by displayed name with string.CompareTo, which is culture-sensitive; any
        /// argument that is not a WCTreeNode, null included, throws ArgumentException.
        /// </summary>
        public int CompareTo(object obj)
        {
            if (obj is WCTreeNode)
            {
                WCTreeNode node = obj as WCTreeNode;
                string name = this.CategoryName;
                string anothor = node.CategoryName;
                return name.CompareTo(anothor);
            }
            else
                throw new ArgumentException("Object is invalid");
        }
    }
}
