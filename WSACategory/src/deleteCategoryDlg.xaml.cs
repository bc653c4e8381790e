/*
 * Confirmation dialog for deleting a category: it shows localized labels and a note about deleting
 * contents, and reports through bDeleteItem whether the user chose Delete.
 */
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Automation.Provider;
using System.Windows.Controls;
using System.Windows.Media.Effects;

using WSBKernel;
using WSBSystem;
using WSBUtility;
namespace WSACategory
{
    /// <summary>
    /// DeleteCategoryDlg.xaml 的互動邏輯
    /// </summary>
    ///
    public partial class DeleteCategoryDlg : Window
    {
        /// <summary>
        /// Stays false unless Delete is clicked, so Cancel or closing the window frame reads as no
        /// deletion.
        /// </summary>
        private bool _bDeleteItem = false;
        public bool bDeleteItem
        {
            get { return _bDeleteItem; }
        }
 
        public DeleteCategoryDlg()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// All wording comes from the UI string tables; the delete message is wrapped in
        /// parentheses.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            this.Title = WSSystem.GetSystem().GetUIString("WSACATEGORY.mlg", (int)WSLABEL_DATA.DELETE_CATEGORY); // "刪除目錄";
            DeleteBtn.Content = WSSystem.GetSystem().GetUIString("WSAUTILITYUI.mlg", (int)WSLABEL_DATA.DELETE_BTN_LABEL); // "刪除";
            CancelBtn.Content = WSSystem.GetSystem().GetUIString("WSAUTILITYUI.mlg", (int)WSLABEL_DATA.CANCEL_BTN_LABEL); // "取消";
            TB_Delete_Invalid.Text = WSSystem.GetSystem().GetUIString("WSACATEGORY.mlg", (int)WSWARMING_DATA.DELETE_ITEM_CATEGORY_INVALID); // "無法刪除此項目";
            TB_Deltet_Msg.Text = "(" + WSSystem.GetSystem().GetUIString("WSACATEGORY.mlg", (int)WSWARMING_DATA.DELETE_ITEM_TOBE_DOCUMENT) + ")"; // "必須刪除其下所有書及目錄";
            
        }

        

        private void DeleteBtn_Click(object sender, RoutedEventArgs e)
        {
            // Set before closing so the caller can read it once the dialog returns.
            _bDeleteItem = true;
            Close();
        }

        private void CancelBtn_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
