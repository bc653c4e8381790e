using System.Collections.Generic;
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
