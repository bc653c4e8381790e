using System.Windows;
using System.Windows.Controls;
using DORVAVIA;
using WSACategory;
using WSBKernel;
using WSBSystem;

namespace WSAMain
{
    /// <summary>
    /// The main window: the page bar of the shared cards, and the window-level commands.
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
        }

        private void ManageCategories_Click(object sender, RoutedEventArgs e)
        {
            new CategoryManage { Owner = this }.ShowDialog();
        }

        private void SelectedCardsCategories_Click(object sender, RoutedEventArgs e)
        {
            new CategoryMultiSelectWindow(false, false) { Owner = this }.ShowDialog();
        }

        private void RestoreCards_Click(object sender, RoutedEventArgs e)
        {
            new RestoreDlg { Owner = this }.ShowDialog();
        }

        private void EmptyRecycleBin_Click(object sender, RoutedEventArgs e)
        {
            string recycleBin = WCSpecCategory.ConvertID2String((WCSpecCate)WCUIDDefine.DEF_UI_PLUGIN_SPECIAL_ID);
            new EmptyDialog(recycleBin, (string)((MenuItem)sender).Header) { Owner = this }.ShowDialog();
        }
    }
}
