using System;
using System.Windows;
using DORVAVIA;
using WSBKernel;

namespace WSBSystem
{
    public class GetCardEventArgs : EventArgs
    {
        public Guid QueryID;
        public WSCard card;
        public SQLCommandState state;
        public bool bUpdate;
    }

    /// <summary>
    /// The event bus: a window tells the others what happened through a Notify method, and they
    /// listen on the matching event.
    /// </summary>
    public partial class WSEvent
    {
        public delegate void EventShowViewComboBox(object sender, Visibility visibility);
        public delegate void EventUpdatePage(object sender, EventArgs e);
        public delegate void EventShowLoadingIcon(object sender, Visibility visibility, string caller);
        public delegate void EventReloadLocalCategory(object sender, EventArgs e, bool bReflash);
        public delegate void EventGetCard(object sender, GetCardEventArgs e);

        public event EventShowViewComboBox OnShowViewComboBox;
        public event EventUpdatePage OnUpdatePage;
        public event EventShowLoadingIcon OnShowLoadingIcon;
        public event EventReloadLocalCategory OnReloadLocalCategory;
        public event EventGetCard OnGetCard;
        public event EventHandler OnUpdateAllCategoryNumber;
        public event Action<string> OnListViewReloadData;
        public event Action<int> OnSetSelectCategoryModeIndex;

        public void NotifyShowLoadingIcon(object sender, Visibility visibility, string caller)
        {
            OnShowLoadingIcon?.Invoke(sender, visibility, caller);
        }

        public void NotifyReloadLocalCategory(object sender, bool bReflash)
        {
            OnReloadLocalCategory?.Invoke(sender, EventArgs.Empty, bReflash);
        }

        public void NotifyGetCard(object sender, Guid queryID, WSCard card, SQLCommandState state, bool bUpdate)
        {
            OnGetCard?.Invoke(sender, new GetCardEventArgs { QueryID = queryID, card = card, state = state, bUpdate = bUpdate });
        }

        public void NotifyUpdateAllCategoryNumber(object sender, EventArgs e)
        {
            OnUpdateAllCategoryNumber?.Invoke(sender, e);
        }

        /// <summary>
        /// The list reloads one card, or all of them for null.
        /// </summary>
        public void NotifyListViewReloadData(string cardID)
        {
            OnListViewReloadData?.Invoke(cardID);
        }

        /// <summary>
        /// A page of the web cards was loaded: the page bar updates.
        /// </summary>
        public void NotifyWebPageChange(object sender)
        {
            OnUpdatePage?.Invoke(sender, EventArgs.Empty);
        }

        public void NotifySetSelectCategoryModeIndex(int index)
        {
            OnSetSelectCategoryModeIndex?.Invoke(index);
        }
    }
}
