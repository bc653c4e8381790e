using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using WSBKernel;
using WSBSystem;

namespace WSAUtilityUI
{
    /// <summary>
    /// Shares cards with another account of the cloud service, named by the user: the ticked cards,
    /// or those the list shows (a category's, or all of them).
    /// </summary>
    public class ShareDlg : Window
    {
        private readonly TextBox m_Account = new TextBox { Margin = new Thickness(0, 6, 0, 6) };
        private readonly bool m_bSelected;

        public ShareDlg(bool bSelected, bool bCategory, bool bAll)
        {
            m_bSelected = bSelected;
            WSSystem system = WSSystem.GetSystem();
            Title = system.GetUIString("WSAUTILITYUI.mlg", 201);
            Width = 360;
            SizeToContent = SizeToContent.Height;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            Button ok = new Button { Content = system.GetUIString("WSAUTILITYUI.mlg", 34), IsDefault = true, MinWidth = 75, Margin = new Thickness(0, 0, 8, 0) };
            Button cancel = new Button { Content = system.GetUIString("WSAUTILITYUI.mlg", 35), IsCancel = true, MinWidth = 75 };
            ok.Click += OK_Click;
            StackPanel buttons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right, Children = { ok, cancel } };
            Content = new StackPanel { Margin = new Thickness(10), Children = { new TextBlock { Text = system.GetUIString("WSAUTILITYUI.mlg", 202) }, m_Account, buttons } };
        }

        private void OK_Click(object sender, RoutedEventArgs e)
        {
            CardCollection collection = WSSystem.GetSystem().GetGlobalObj().CardCollection;
            List<WSCard> cards = m_bSelected ? collection.GetSelectCards() : collection.GetCards();
            WAResult result = WSSystem.GetSystem().GetWebService().ShareContacts(m_Account.Text, cards);
            if (result.Success)
                Close();
            else
                WSSystem.GetSystem().GetWebService().ErrorMsg(result, false, this);
        }
    }
}
