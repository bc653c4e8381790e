using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace WSAUtilityUI
{
    /// <summary>
    /// The content of a tree item: a click on a button inside it is raised as PinClick.
    /// </summary>
    public class TreeItemTemplate : ContentControl
    {
        public static readonly RoutedEvent PinClickEvent = EventManager.RegisterRoutedEvent("PinClick", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(TreeItemTemplate));

        public TreeItemTemplate()
        {
            AddHandler(ButtonBase.ClickEvent, new RoutedEventHandler((sender, e) =>
            {
                e.Handled = true;
                RaiseEvent(new RoutedEventArgs(PinClickEvent, this));
            }));
        }

        public event RoutedEventHandler PinClick
        {
            add { AddHandler(PinClickEvent, value); }
            remove { RemoveHandler(PinClickEvent, value); }
        }
    }
}
