/*
 * Wraps a CTreeNode so a TreeView can bind to it, and adds a selection flag that belongs to the
 * wrapper rather than to the node. The constructor subscribes to the node's PropertyChanged.
 * Changes to Count, Name, MyColor, IsItalic, IsBold and FontSize are raised again under the same
 * name, with this wrapper as the sender. Any other property name is ignored. The read-only
 * properties read straight through to the node, so bindings always see its current values.
 */
using System.ComponentModel;
using WSBKernel;

namespace WSACategory
{
    /// <summary>
    /// Based on a CTreeNode item, this class adds the extra data used in the TreeView control.
    /// </summary>
    public class PinnedNode : INotifyPropertyChanged
    {
        /// <summary>
        /// The node's event holds a reference to this wrapper through the handler added in the
        /// constructor, so the wrapper stays reachable while the node is.
        /// </summary>
        public CTreeNode _treeNode;
        private bool _isSelected;

        public PinnedNode(CTreeNode treeNode)
        {
            _treeNode = treeNode;
            // A null treeNode throws here, because the handler is attached without a null check.
            _treeNode.PropertyChanged += new PropertyChangedEventHandler(_treeNode_PropertyChanged);
        }

        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged(string name)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }

        private void _treeNode_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Re-raising under the same name keeps the bindings on the matching pass-through
            // properties up to date.
            switch (e.PropertyName)
            {
                case "Count":
                case "Name":
                case "MyColor":
                case "IsItalic":
                case "IsBold":
                case "FontSize":
                    OnPropertyChanged(e.PropertyName);
                    break;
            }
        }

        // mirror what CTreeNode contains
        public int Count { get { return _treeNode.Count; } }
        public string Name { get { return _treeNode.Name; } }
        public string ID { get { return _treeNode.ID; } }
        public bool IsItalic { get { return _treeNode.IsItalic; } }
        public bool IsBold { get { return _treeNode.IsBold; } }
        public System.Windows.Media.Brush MyColor { get { return _treeNode.MyColor; } }
        public int FontSize { get { return _treeNode.FontSize; } }

        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                // An event is raised only on a real change, so setting the current value again
                // does nothing.
                if (_isSelected != value)
                {
                    _isSelected = value;
                    OnPropertyChanged("IsSelected");
                }
            }
        }
        /// <summary>
        /// To provide a text tooltip which is more descriptive
        /// </summary>
        public string TipName { get { return _treeNode.TipName; } }

        override public string ToString()
        {
            return _treeNode?.ToString();
        }
    } // PinnedNode
} // WSACategory
