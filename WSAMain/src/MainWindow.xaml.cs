using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using DORVAVIA;
using WSACategory;
using WSBKernel;
using WSBSystem;

namespace WSAMain
{
    /// <summary>
    /// The main window: the category tree, the page bar of the shared cards, and the window-level
    /// commands.
    /// </summary>
    public partial class MainWindow : Window
    {
        // The accounts the user is a secretary of, after the two modes of the selector.
        private readonly List<KeyValuePair<string, string>> m_SecretaryOf;

        /// <summary>
        /// The category tree on the left; its selector picks the user's own categories, those
        /// other accounts share with the user, or the categories of an account the user is a
        /// secretary of. The tree sets the selector back to the own categories when a load fails.
        /// </summary>
        public MainWindow()
        {
            InitializeComponent();
            WSSystem system = WSSystem.GetSystem();
            m_SecretaryOf = system.GetWebService().GetAccountsDatumList(false).Select(a => new KeyValuePair<string, string>(a.Key, a.Value.name)).ToList();
            CategoryMode.ItemsSource = new[] { "My categories", "Shared with me" }.Concat(m_SecretaryOf.Select(a => "Secretary of " + a.Value));
            system.GetEvent().OnSetSelectCategoryModeIndex += index => Dispatcher.Invoke(() => CategoryMode.SelectedIndex = index);
            CategoryMode.SelectedIndex = 0;
        }

        private void CategoryMode_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            int mode = CategoryMode.SelectedIndex;
            if (mode < 0)
                return;
            WSSystem.GetSystem().GetGlobalObj().SelectCategoryType = mode == 0 ? SwitchCategoryType.Keyword : mode == 1 ? SwitchCategoryType.Company : SwitchCategoryType.Secretary;
            if (mode > 1)
                CategoryPanel.SetSecretaryCategory(new CategorlySimple { ID = m_SecretaryOf[mode - 2].Key, Name = m_SecretaryOf[mode - 2].Value }, TreeCategoryPanel.SecretaryType.ACCOUT);
            CategoryPanel.SwitchToTreeOnlyView(mode != 0);
            CategoryPanel.ReloadMultiCategory();
            if (mode == 0)
                CategoryPanel.LoadLastCategoryModeToUI();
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
