using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace DORVAVIA
{
    /// <summary>
    /// The category tree of one label (Category.GetCategoryTree fills it): each node's Name is a
    /// category ID and its Text the category's name.
    /// </summary>
    public class WCTreeView : TreeView
    {
        private readonly int m_LabelID;
        private readonly SQLiteDB m_DB;

        public WCTreeView(int LabelID, SQLiteDB aDB)
        {
            m_LabelID = LabelID;
            m_DB = aDB;
        }

        /// <summary>
        /// Adds the category to the database, then its node under its parent's node.
        /// </summary>
        public WSResult AddCategoryNode(Category aCategory, bool isUnCheckDuplicated = false)
        {
            WSResult res = m_DB.category.AddCategory(aCategory, isUnCheckDuplicated);
            if (res.Success)
            {
                TreeNode[] parents = Nodes.Find(aCategory.ParentID, true);
                TreeNodeCollection siblings = parents.Length > 0 ? parents[0].Nodes : Nodes;
                siblings.Add(aCategory.CategoryID, aCategory.CategoryName);
            }
            return res;
        }

        public TreeNode GetTreeNode(string szCategoryID)
        {
            return Nodes.Find(szCategoryID, true).FirstOrDefault();
        }

        /// <summary>
        /// Renames the category in the database, then its node.
        /// </summary>
        public WSResult SetCategoryName(int LabelID, string szCategoryID, string szCategoryName)
        {
            WSResult res = m_DB.category.SetCategoryName(LabelID, szCategoryID, szCategoryName);
            if (res.Success && GetTreeNode(szCategoryID) != null)
                GetTreeNode(szCategoryID).Text = szCategoryName;
            return res;
        }

        /// <summary>
        /// Every category below the given one, at any depth.
        /// </summary>
        public List<Category> GetSubCategory(string szCategoryID)
        {
            List<Category> vCategory = new List<Category>();
            foreach (TreeNode node in Nodes.Find(szCategoryID, true))
                AddSubCategory(node, vCategory);
            return vCategory;
        }

        private void AddSubCategory(TreeNode parent, List<Category> vCategory)
        {
            foreach (TreeNode node in parent.Nodes)
            {
                vCategory.Add(new Category { CategoryID = node.Name, CategoryName = node.Text, ParentID = parent.Name, LabelID = m_LabelID });
                AddSubCategory(node, vCategory);
            }
        }
    }
}
