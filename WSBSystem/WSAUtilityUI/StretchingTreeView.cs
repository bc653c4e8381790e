using System.Windows;
using System.Windows.Controls;

namespace WSAUtilityUI
{
    /// <summary>
    /// A tree whose items take its whole width.
    /// </summary>
    public class StretchingTreeView : TreeView
    {
        public StretchingTreeView()
        {
            HorizontalContentAlignment = HorizontalAlignment.Stretch;
        }

        /// <summary>
        /// Leaves no item selected.
        /// </summary>
        public void ClearSelection()
        {
            TreeViewItem item = Container(this, SelectedItem);
            if (item != null)
                item.IsSelected = false;
        }

        private static TreeViewItem Container(ItemsControl parent, object data)
        {
            if (parent == null || data == null)
                return null;
            TreeViewItem item = parent.ItemContainerGenerator.ContainerFromItem(data) as TreeViewItem;
            foreach (object child in parent.Items)
            {
                if (item != null)
                    break;
                item = Container(parent.ItemContainerGenerator.ContainerFromItem(child) as ItemsControl, data);
            }
            return item;
        }
    }
}
