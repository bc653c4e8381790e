using System;
using System.Collections.Generic;
using WSBKernel;

namespace WSBSystem
{
    /// <summary>
    /// The events the category tree panel listens to and raises.
    /// </summary>
    public partial class WSEvent
    {
        public delegate void EventUpdateCategoryCount(object sender, List<string> vCategoryID);
        public delegate void EventUpdateMyFavoriteNumber(object sender);
        public delegate void EventSwitchModeChange(object sender, SwitchModeEventArgs e);
        public delegate void EventCard(object sender, CardEventArgs e);
        public delegate void EventSetOtherCategory(object sender);
        public delegate void EventIndexChange(object sender, IndexChangeEventArgs e);

        public event EventUpdateCategoryCount OnUpdateCategoryNumber;
        public event EventUpdateMyFavoriteNumber OnUpdateMyFavoriteNumber;
        public event EventSwitchModeChange OnViewModeSwitch;
        public event EventCard OnCardInserted;
        public event EventSetOtherCategory OnSetOtherCategory;
        public event EventIndexChange OnIndexChange;
        public event Action<object, SearchEventArgs> OnSearchDB;
        public event Action<object, bool, DuplicateResultBarType> OnShowDuplicatedResult;
        /// <summary>
        /// A secretary's categories are to be stored: the account's name and ID.
        /// </summary>
        public event Action<string, string> OnSecretaryCategorytoDB;
        public event Action<object> OnLogout;
        public event Action<object, string> OnCategoryChange;
        public event Action<object, WSCard> OnCardSelectedChange;
        public event Action OnClearSearchbar;
        public event Action OnDetermineEnableStatus;
        public event Action<bool> OnEnableListviewInsert;
        public event Action<object, bool> OnSetMiddleButtomVisible;

        /// <summary>
        /// The card list shows the cards of this category now.
        /// </summary>
        public void NotifyCategoryChange(object sender, string categoryID)
        {
            OnCategoryChange?.Invoke(sender, categoryID);
        }

        public void NotifyCardSelectedChange(object sender, WSCard card)
        {
            OnCardSelectedChange?.Invoke(sender, card);
        }

        public void NotifyClearSearchbar()
        {
            OnClearSearchbar?.Invoke();
        }

        /// <summary>
        /// A card query ended: the commands on the listed cards are to be enabled as they allow.
        /// </summary>
        public void NotifyDetermineEnableStatus()
        {
            OnDetermineEnableStatus?.Invoke();
        }

        /// <summary>
        /// Whether a card may be inserted into the list shown.
        /// </summary>
        public void NotifyEnableListviewInsert(bool bEnable)
        {
            OnEnableListviewInsert?.Invoke(bEnable);
        }

        public void NotifyIndexChange(object sender, WSCard.IndexFiledSettingType type, WSCard.IndexMarkSign sign, string key)
        {
            OnIndexChange?.Invoke(sender, new IndexChangeEventArgs { sType = type, IndexLang = sign, strKey = key });
        }

        /// <summary>
        /// A search of the card database opens (bEnable) or closes.
        /// </summary>
        public void NotifySearchDB(bool bEnable, Searchtype type, bool bKeepResult)
        {
            OnSearchDB?.Invoke(this, new SearchEventArgs { bEnableSearch = bEnable, type = type });
        }

        public void NotifySetMiddleButtomVisible(object sender, bool bVisible)
        {
            OnSetMiddleButtomVisible?.Invoke(sender, bVisible);
        }

        public void NotifyShowDuplicatedResult(bool bShow, DuplicateResultBarType type)
        {
            OnShowDuplicatedResult?.Invoke(this, bShow, type);
        }
    }
}
