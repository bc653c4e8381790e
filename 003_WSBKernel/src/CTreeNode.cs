using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Media;

namespace WSBKernel
{
    /// <summary>
    /// What the category tree panel reads of a node: where it stands, whose it is, its count and
    /// how it is shown. MyColor is kept in an object field, so the type loads where WPF is absent.
    /// </summary>
    public partial class CTreeNode
    {
        private bool m_bPinned;
        private int m_Count;
        private int m_FontSize = 12;
        private bool m_bSelected;
        private bool m_bBold;
        private bool m_bItalic;
        private object m_Color;

        public CTreeNode Parent { get; private set; }
        public string ParentID { get; set; }
        public string OwnerAccountID { get; set; }
        public bool IsMyContactNode { get; set; }
        public string TipName => Name;
        public bool IsShown => m_State != StickState.HideFromUI;

        public int Count
        {
            get { return m_Count; }
            set { m_Count = value; Notify(nameof(Count)); }
        }

        public int FontSize
        {
            get { return m_FontSize; }
            set { m_FontSize = value; Notify(nameof(FontSize)); }
        }

        public bool IsSelected
        {
            get { return m_bSelected; }
            set { m_bSelected = value; Notify(nameof(IsSelected)); }
        }

        public bool IsBold
        {
            get { return m_bBold; }
            set { m_bBold = value; Notify(nameof(IsBold)); }
        }

        public bool IsItalic
        {
            get { return m_bItalic; }
            set { m_bItalic = value; Notify(nameof(IsItalic)); }
        }

        public Brush MyColor
        {
            get { return (Brush)m_Color; }
            set { m_Color = value; Notify(nameof(MyColor)); }
        }

        /// <summary>
        /// Makes the node a member of this one; sorted, it goes before the first member whose name
        /// comes after its own.
        /// </summary>
        public void AddMember(CTreeNode node, bool bSort = false)
        {
            node.Parent = this;
            int index = bSort ? Members.TakeWhile(m => string.Compare(m.Name, node.Name, StringComparison.CurrentCulture) <= 0).Count() : Members.Count;
            Members.Insert(index, node);
        }

        public void DeleteAllChildern()
        {
            Members.Clear();
        }

        /// <summary>
        /// A top node is at depth 0.
        /// </summary>
        public int GetDepth()
        {
            return Parent == null ? 0 : Parent.GetDepth() + 1;
        }

        /// <summary>
        /// A node with no members has height 1.
        /// </summary>
        public int GetSubTreeHeight()
        {
            return 1 + Members.Select(m => m.GetSubTreeHeight()).DefaultIfEmpty(0).Max();
        }

        /// <summary>
        /// Whether the node or one below it has this ID.
        /// </summary>
        public bool ContainsNode(string id)
        {
            return ID == id || Members.Any(m => m.ContainsNode(id));
        }

        public bool IsDirectChild(string id)
        {
            return Members.Any(m => m.ID == id);
        }

        public bool ContainsSameDirectChildName(string name)
        {
            return Members.Any(m => m.Name == name);
        }
    }

    public partial class CategoryTree
    {
        private CTreeNode m_CutNode;
        private CTreeNode m_LastExpanded;

        public void Clear()
        {
            RootNodes.Clear();
        }

        public void UpdateCategoryNumber(string id, int count)
        {
            CTreeNode node = GetNode(id);
            if (node != null)
                node.Count = count;
        }

        /// <summary>
        /// Selects the node of this ID, opening the nodes above it.
        /// </summary>
        public bool SelectNode(string id)
        {
            CTreeNode node = GetNode(id);
            if (node == null)
                return false;
            for (CTreeNode parent = node.Parent; parent != null; parent = parent.Parent)
                parent.IsExpand = true;
            node.IsSelected = true;
            return true;
        }

        public bool IsRootLevelNodeId(string id)
        {
            return RootNodes.Any(n => n.ID == id);
        }

        /// <summary>
        /// Takes the node, with its members, out of the tree until Paste puts it back.
        /// </summary>
        public void Cut(CTreeNode node)
        {
            m_CutNode = GetNode(node.ID);
            DeleteNode(node);
        }

        public bool Paste(string targetID)
        {
            CTreeNode target = GetNode(targetID);
            if (target == null || m_CutNode == null)
                return false;
            AddNodeAt(targetID, m_CutNode);
            m_CutNode = null;
            return true;
        }

        public void AddNodeAt(string parentID, CTreeNode node)
        {
            node.ParentID = parentID;
            GetNode(parentID)?.AddMember(node, true);
        }

        /// <summary>
        /// The node expanded last shares a count that is fetched again when it next expands: it
        /// becomes -1, not known.
        /// </summary>
        public void ClearLastExpandedTreeCount()
        {
            if (m_LastExpanded != null)
                m_LastExpanded.Count = -1;
        }

        /// <summary>
        /// Only one node stays expanded: the one expanded before this one closes.
        /// </summary>
        public void CollapseLastNodeOnExpand(string id)
        {
            CTreeNode node = GetNode(id);
            if (m_LastExpanded != null && m_LastExpanded != node)
                m_LastExpanded.IsExpand = false;
            m_LastExpanded = node;
        }
    }
}
