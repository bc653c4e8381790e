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
    }
}
