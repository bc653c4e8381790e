/*
 * A tab item user control whose constructor only loads its XAML-defined content.
 */
namespace WSACategory
{
    using System.Windows;
    using System.Windows.Controls;
    using WSBSystem;
    using WSBKernel;

    /// <summary>
    /// WSTabItem.xaml 的互動邏輯
    /// </summary>
    public partial class WSTabItem : UserControl
    {
        public WSTabItem()
        {
            InitializeComponent();
        }
    }
}
