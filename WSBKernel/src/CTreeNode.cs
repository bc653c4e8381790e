using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Media;

namespace WSBKernel
{
    /// <summary>
    /// A category as a node of the tree the windows show: where it stands, whose it is, its count
    /// and how it is shown; the properties the tree panel shows notify the bindings of their
    /// changes. MyColor is kept in an object field, so the type loads where WPF is absent.
    /// </summary>
    public class CTreeNode : INotifyPropertyChanged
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
        private bool m_bPinned;
        private int m_Count;
        private int m_FontSize = 12;
        private bool m_bSelected;
        private bool m_bBold;
        private bool m_bItalic;
        private object m_Color;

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
}
