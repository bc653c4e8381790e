using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;

namespace WSBKernel
{
    /// <summary>
    /// A category as a node of the tree the windows show; IsExpand, IsChecked and Name notify the
    /// bindings of their changes, and so do the other properties the tree panel shows.
    /// </summary>
    public partial class CTreeNode : INotifyPropertyChanged
    {
        /// <summary>
        /// How a node stands in the tree. The tree's files name the kinds after several versions;
        /// the names of one kind share its value. Only HideFromUI changes what is shown.
        /// </summary>
        public enum StickState
        {
            // A node shown as it is.
            Empty, Show = Empty, Normal = Empty, None = Empty, Folder = Empty, Fixed = Empty, RootNode = Empty, DOWN = Empty,
            // The Other node.
            SKDT_ALWAYS_LAST, UP = SKDT_ALWAYS_LAST,
            // A node that stays in the tree but is not shown.
            HideFromUI,
            // A node shown but left out of the data, such as a placeholder child.
            HideFromData,
            // The node of the cards in no category.
            UnsortedOnly, Noclassified = UnsortedOnly,
            // A folder a secretary made.
            AUTO, Virtual = AUTO, FolderFromSecretary = AUTO,
        }

        private readonly StickState m_State;
        private string m_Name;
        private bool m_bExpand;
        private bool m_bChecked;

        public CTreeNode(CTreeNode parent, string id, string name, StickState state, bool isChinese = false)
        {
            Parent = parent;
            ID = id;
            m_Name = name;
            m_State = state;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public string ID { get; set; }
        public bool IsCheckboxAvailable { get; set; } = true;
        public bool IsFormSecretary { get; set; }
        public bool IsPinned
        {
            get { return m_bPinned; }
            set { m_bPinned = value; Notify(nameof(IsPinned)); }
        }
        public ObservableCollection<CTreeNode> Members { get; private set; } = new ObservableCollection<CTreeNode>();

        public string Name
        {
            get { return m_Name; }
            set { m_Name = value; Notify(nameof(Name)); }
        }

        public bool IsExpand
        {
            get { return m_bExpand; }
            set { m_bExpand = value; Notify(nameof(IsExpand)); }
        }

        public bool IsChecked
        {
            get { return m_bChecked; }
            set { m_bChecked = value; Notify(nameof(IsChecked)); }
        }

        internal CTreeNode Copy()
        {
            CTreeNode copy = (CTreeNode)MemberwiseClone();
            copy.PropertyChanged = null;
            copy.Members = new ObservableCollection<CTreeNode>(Members.Select(m => m.Copy()));
            return copy;
        }

        private void Notify(string property)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(property));
        }
    }

    /// <summary>
    /// The category tree: its top nodes, each holding its members.
    /// </summary>
    public partial class CategoryTree
    {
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
    }
}
