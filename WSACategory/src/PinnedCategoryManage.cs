using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using WebApiLib;
using WSBKernel;
using WSBSystem;

namespace WSACategory
{
    /// <summary>
    /// The pinned categories in their order: a pin moves up or down, or goes. Each change is sent
    /// to the cloud service and saved; when the service refuses it, the pins are reloaded from it.
    /// </summary>
    public class PinnedCategoryManage : Window
    {
        private readonly ObservableCollection<PinnedNode> m_Pinned;
        private readonly Func<bool> m_SavePinned;
        private readonly Func<bool, bool, bool, bool> m_ReloadTree;
        private readonly Func<WAResult> m_ReloadPins;
        private readonly ListBox m_List = new ListBox { Height = 300, DisplayMemberPath = "Name" };

        public PinnedCategoryManage(ObservableCollection<PinnedNode> pinned, CategoryTree tree, Func<bool> savePinned, Func<bool, bool, bool, bool> reloadTree, Func<WAResult> reloadPins)
        {
            m_Pinned = pinned;
            m_SavePinned = savePinned;
            m_ReloadTree = reloadTree;
            m_ReloadPins = reloadPins;
            WSSystem system = WSSystem.GetSystem();
            Title = system.GetUIString("WSACATEGORY.mlg", 44);
            Width = 320;
            SizeToContent = SizeToContent.Height;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            m_List.ItemsSource = pinned;
            StackPanel buttons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right, Margin = new Thickness(0, 8, 0, 0) };
            buttons.Children.Add(Button(system.GetUIString("WSAUTILITYUI.mlg", 3), () => Move(-1)));
            buttons.Children.Add(Button(system.GetUIString("WSAUTILITYUI.mlg", 4), () => Move(1)));
            buttons.Children.Add(Button(system.GetUIString("WSACATEGORY.mlg", 43), Unpin));
            buttons.Children.Add(Button(system.GetUIString("WSAUTILITYUI.mlg", 34), Close));
            Content = new StackPanel { Margin = new Thickness(10), Children = { m_List, buttons } };
        }

        private static Button Button(string text, Action click)
        {
            Button button = new Button { Content = text, MinWidth = 60, Margin = new Thickness(4, 0, 0, 0) };
            button.Click += (sender, e) => click();
            return button;
        }

        private void Move(int step)
        {
            int index = m_List.SelectedIndex, to = index + step;
            if (index < 0 || to < 0 || to >= m_Pinned.Count)
                return;
            m_Pinned.Move(index, to);
            GlobalData data = new GlobalData();
            Done(WSSystem.GetSystem().GetWebService().GetMultiLayerCateInfo().SetOrderForToggledCategories(new SetOrderForToggledCategoriesVo { list = m_Pinned.Select(p => p.ID).ToList() }, ref data));
        }

        private void Unpin()
        {
            PinnedNode node = m_List.SelectedItem as PinnedNode;
            if (node == null)
                return;
            GlobalData data;
            WAResult result = WSSystem.GetSystem().GetWebService().GetMultiLayerCateInfo().ToggleCategories(new ToggleCategoriesVo { list = new List<string> { node.ID }, setAsToggled = false }, out data);
            if (result.Success)
            {
                node._treeNode.IsPinned = false;
                m_Pinned.Remove(node);
            }
            Done(result);
        }

        private void Done(WAResult result)
        {
            if (result.Success)
            {
                m_SavePinned();
                return;
            }
            WSSystem.GetSystem().GetWebService().ErrorMsg(result, false, this);
            if (result.RetCode == (int)System.Net.HttpStatusCode.Unauthorized)
                return;
            m_ReloadTree(false, false, true);
            m_ReloadPins();
        }
    }
}
