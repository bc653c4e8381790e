using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace WSBKernel
{
    /// <summary>
    /// The category tree: its top nodes, each holding its members.
    /// </summary>
    public class CategoryTree
    {
        private CTreeNode m_CutNode;
        private CTreeNode m_LastExpanded;

        public ObservableCollection<CTreeNode> RootNodes { get; private set; } = new ObservableCollection<CTreeNode>();

        public CategoryTree Clone()
        {
            return new CategoryTree { RootNodes = new ObservableCollection<CTreeNode>(RootNodes.Select(n => n.Copy())) };
        }

        public CTreeNode GetNode(string id)
        {
            return AllNodes(RootNodes).FirstOrDefault(n => n.ID == id);
        }

        public bool ExistID(string id)
        {
            return GetNode(id) != null;
        }

        /// <summary>
        /// Ticks the node of this ID, if the tree has one.
        /// </summary>
        public bool CheckNode(string id, out CTreeNode node)
        {
            node = GetNode(id);
            if (node != null)
                node.IsChecked = true;
            return node != null;
        }

        /// <summary>
        /// Removes the node of the given node's ID, with its members.
        /// </summary>
        public bool DeleteNode(CTreeNode node)
        {
            foreach (ObservableCollection<CTreeNode> members in new[] { RootNodes }.Concat(AllNodes(RootNodes).Select(n => n.Members)))
            {
                CTreeNode found = members.FirstOrDefault(n => n.ID == node.ID);
                if (found != null)
                    return members.Remove(found);
            }
            return false;
        }

        public bool DeleteBranch(CTreeNode node)
        {
            return DeleteNode(node);
        }

        private static IEnumerable<CTreeNode> AllNodes(IEnumerable<CTreeNode> nodes)
        {
            return nodes.SelectMany(n => new[] { n }.Concat(AllNodes(n.Members)));
        }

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
