/*
 * Code-behind for a XAML user control whose constructor only loads its markup; RestoreDlg sets its
 * named parts directly.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace WSACategory
{
    /// <summary>
    /// Interaction logic for ProgressControl.xaml
    /// </summary>
    public partial class ProgressControl : UserControl
    {
        public ProgressControl()
        {
            InitializeComponent();
        }
    }
}
