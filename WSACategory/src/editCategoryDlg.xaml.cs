/*
 * Rename dialog for a category: the constructor fills in and selects the current name, OK
 * validates the text and stores it as strCategoryName before closing, and Cancel or closing the
 * window leaves strCategoryName empty.
 */
using System;
using System.Linq;

using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Automation.Provider;
using System.Windows.Controls;

using WSBKernel;
using WSBSystem;

namespace WSACategory
{
    /// <summary>
    /// EditCategoryDlg.xaml 的互動邏輯
    /// </summary>
    public partial class EditCategoryDlg : Window
    {
        /// <summary>
        /// Empty means no new name; the caller reads strCategoryName after the dialog closes.
        /// </summary>
        private string _strCategoryName = "";
        public string strCategoryName
        {
            get { return _strCategoryName; }
        }
        /// <summary>
        /// Selecting all the text lets the user replace the old name just by typing.
        /// </summary>
        public EditCategoryDlg(string categoryName)
        {
            this.InitializeComponent();
            TB_categoryName.Text = categoryName;
            TB_categoryName.SelectAll();
            TB_categoryName.Focus();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            this.Title = WSSystem.GetSystem().GetUIString("WSACATEGORY.mlg", (int)WSLABEL_DATA.EDIT_NAME); // "編輯";
            TextBlock_editItem.Text = this.Title;
            TextBlock_editItemText.Text = WSSystem.GetSystem().GetUIString("WSACATEGORY.mlg", (int)WSLABEL_DATA.EDIT_NAME_TEXT); // "输入修改目录名称";
            okBtn.Content = WSSystem.GetSystem().GetUIString("WSAUTILITYUI.mlg", (int)WSLABEL_DATA.OK_BTN_LABEL); // "确定";
            cancelBtn.Content = WSSystem.GetSystem().GetUIString("WSAUTILITYUI.mlg", (int)WSLABEL_DATA.CANCEL_BTN_LABEL); // "取消";
            TextBlock_msg.Text = WSSystem.GetSystem().GetUIString("WSACATEGORY.mlg", (int)WSWARMING_DATA.EDIT_NO_BLANK); // "目录名称不能为空";
        }

        private void okBtn_Click(object sender, RoutedEventArgs e)
        {
            // Length is measured on trimmed text: "  ab  " has length 2 and passes, all spaces
            // gives 0, and more than 40 characters shows the same blank-name message.
            if (TB_categoryName.Text.Trim().Length > 0 && TB_categoryName.Text.Trim().Length <= 40 /* 分類書書名字數不可超過 40 個字 */)
            {
                // The forbidden characters are checked on the untrimmed text, and on a match the
                // dialog stays open with the error shown.
                if (TB_categoryName.Text.Contains('/') || TB_categoryName.Text.Contains('>') || TB_categoryName.Text.Contains('<'))
                {
                    this.TextBlock_msg.Text = WSSystem.GetSystem().GetUIString("WSACATEGORY.mlg", (int)WSWARMING_DATA.EDIT_LEG_WORD); // "目录名称不能含有'/'、'>'、'<'字元";
                    this.TextBlock_msg.Visibility = Visibility.Visible;
                }

                else
                {
                    // The stored name is the untrimmed text, so leading and trailing spaces are
                    // kept.
                    _strCategoryName = TB_categoryName.Text;
                    this.Close();
                }
            }
            else
            {
                this.TextBlock_msg.Text = WSSystem.GetSystem().GetUIString("WSACATEGORY.mlg", (int)WSWARMING_DATA.EDIT_NO_BLANK); // "目录名称不能为空";
                this.TextBlock_msg.Visibility = Visibility.Visible;
            }
        }

        private void cancelBtn_Click(object sender, RoutedEventArgs e)
        {
            _strCategoryName = "";
            this.Close();
        }
    }
}
