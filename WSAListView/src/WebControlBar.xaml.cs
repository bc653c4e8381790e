/*
 * Provides a paging and date-filter bar for a list of shared contacts whose state lives in the
 * global WSSystem objects: CardCollection holds the current page, card count and category, and the
 * web service holds the fetched list and the sort settings. The First, Previous, Next and Last
 * buttons, the page combo and the page-size combo pick a target page and call
 * SendRequestofContactDeatilList. The date-range combo calls
 * SendRequestDateRangeofContactDeatilList, which restarts at page 1. Both show the loading icon,
 * clear the card collection, and run a BackgroundWorker that chooses a normal search, an advanced
 * search, or a category or account fetch, then rebuilds the card list and raises a page-change
 * event on completion. An OnUpdatePage event queues UpdatePageInfo, which rebuilds the page combo
 * and sets which buttons are enabled, with the page combo's handler detached so that these changes
 * do not start new requests.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Threading;
using System.Windows.Markup;
using System.Windows.Interop;
using WSBSystem;
using WSBKernel;
using WSBUtility;
using DORVAVIA;
using System.ComponentModel;

namespace WSAListView
{
  public partial class WebControlBar : UserControl
  {
        /// <summary>
        /// Returns the single MLG_WSALISTVIEW instance created with the control.
        /// </summary>
        public MLG_WSALISTVIEW Text
        {
            get { return m_Mlg; }
        }
        /// <summary>
        /// The ordinals must follow the item order built in CreateDateRange, because the selected
        /// combo index is cast straight to this enum; for example, index 2 becomes YESTERDAY.
        /// </summary>
        public enum DateRange
        {
            ALL,
            TODAY,
            YESTERDAY,
            LAST_THREE_DAY,
            LAST_WEEK,
            LAST_MONTH
        }

        public delegate void FocusListViewItemDelegate(object sender);
        public delegate void AddPublicContactDelegate(int iPage, List<WSCard>vCard);

        private int m_iReq_Page = 0;
        private int m_iRowPerPage = 0;
        private string m_CategoryName = "";

        public FocusListViewItemDelegate OnFocusListViewItem = null;

        private MLG_WSALISTVIEW m_Mlg = new MLG_WSALISTVIEW();


    /// <summary>
    /// Wires the four paging buttons to their handlers. OnShowViewComboBox is subscribed here for
    /// the control's lifetime, while OnUpdatePage is added in Loaded and removed in Unloaded.
    /// </summary>
    public WebControlBar()
    {
      InitializeComponent();
      Loaded += new RoutedEventHandler(WebControlBar_Loaded);
      Unloaded += new RoutedEventHandler(WebControlBar_Unloaded);
     

      FirstBtn.Click += new RoutedEventHandler(FirstBtn_Click);
      PreviousBtn.Click += new RoutedEventHandler(PreviousBtn_Click);
      NextBtn.Click += new RoutedEventHandler(NextBtn_Click);
      LastBtn.Click += new RoutedEventHandler(LastBtn_Click);

            // The event hook is skipped when no WSSystem instance exists yet, such as in a
            // designer.
            if (WSBSystem.WSSystem.GetSystem() != null)
            {
                WSSystem.GetSystem().GetEvent().OnShowViewComboBox += new WSEvent.EventShowViewComboBox(WebControlBar_OnShowViewComboBox);
            }
    }

    private void LastBtn_Click(object sender, RoutedEventArgs e)
    {
      // The page count is the card count divided by the page size, rounded up; for example, 120
      // cards at 50 per page gives 2 with a remainder of 20, so 3 pages. No request is sent when
      // the current page is already the last.
      int iPublicTotalCnt = WSSystem.GetSystem().GetGlobalObj().CardCollection.WebAccountShareCardCnt;
      int iCurrentPage = WSSystem.GetSystem().GetGlobalObj().CardCollection.iCurrentWebPage;
      int iTotalPage = iPublicTotalCnt / WSSystem.PerPageNumber;
      if (iPublicTotalCnt % WSSystem.PerPageNumber > 0) iTotalPage++;
      if (iCurrentPage != iTotalPage)
      {
        SendRequestofContactDeatilList(iTotalPage);
      }
    }

    private void NextBtn_Click(object sender, RoutedEventArgs e)
    {
      int iPublicTotalCnt = WSSystem.GetSystem().GetGlobalObj().CardCollection.WebAccountShareCardCnt;
      int iCurrentPage = WSSystem.GetSystem().GetGlobalObj().CardCollection.iCurrentWebPage;
      int iTotalPage = iPublicTotalCnt / WSSystem.PerPageNumber;
      if (iPublicTotalCnt % WSSystem.PerPageNumber > 0) iTotalPage++;
      // Moves forward only while the current page is below the rounded-up page count. On page 3 of
      // 3, nothing is sent.
      if (iCurrentPage < iTotalPage)
      {
        SendRequestofContactDeatilList(iCurrentPage + 1);
      }
    }

    private void PreviousBtn_Click(object sender, RoutedEventArgs e)
    {
      int iPublicTotalCnt = WSSystem.GetSystem().GetGlobalObj().CardCollection.WebAccountShareCardCnt;
      int iCurrentPage = WSSystem.GetSystem().GetGlobalObj().CardCollection.iCurrentWebPage;
      int iTotalPage = iPublicTotalCnt / WSSystem.PerPageNumber;
      if (iPublicTotalCnt % WSSystem.PerPageNumber > 0) iTotalPage++;
      // Moves back only while the target page stays at 1 or above, so page 1 sends nothing.
      if (iCurrentPage - 1 > 0)
      {
        SendRequestofContactDeatilList(iCurrentPage - 1);
      }
    }

    private void FirstBtn_Click(object sender, RoutedEventArgs e)
    {
      // Always requests page 1, even when it is already shown.
      SendRequestofContactDeatilList(1);
    }

    private delegate void SendRequestofContactDelegate(int iPage);

    /// <summary>
    /// Starts an asynchronous page load. The loading icon is shown here and hidden in
    /// BackgroundWorker_ChangePageCompleted, on both success and failure.
    /// </summary>
    private void SendRequestofContactDeatilList(int iPage)
    {
      WSSystem.GetSystem().GetEvent().NotifyShowLoadingIcon(this, Visibility.Visible,"SendRequestofContactDeatilList");
      WSSystem.GetSystem().WriteLog("LoadingIcon", LOG_LEVEL.DEBUG, "WebControlBar show loading icon.");
      // The shared card collection is emptied before the worker starts. The worker then records
      // the requested page in that same collection.
      WSSystem.GetSystem().GetGlobalObj().CardCollection.Clear();
      // The combo index is cast to DateRange. An index of -1 gives a value that matches no case in
      // intervalfilterProc, so the filter comes back empty, as it does for ALL.
      DateRange DateRange = (DateRange)Enum.ToObject(typeof(DateRange), cboDateRange.SelectedIndex);

      // Packed as page first, then range. BackgroundWorker_DoWork_ChangePage unpacks the array in
      // this order.
      object[] args = { iPage, DateRange };

      BackgroundWorker bk = new BackgroundWorker();
      bk.DoWork += new DoWorkEventHandler(BackgroundWorker_DoWork_ChangePage);
      bk.RunWorkerCompleted += new RunWorkerCompletedEventHandler(BackgroundWorker_ChangePageCompleted);
      // DoWork runs on a thread-pool thread. RunWorkerCompleted is raised on the synchronization
      // context of the starting thread, which lets the completion handler use UI calls such as
      // Window.GetWindow.
      bk.RunWorkerAsync(args);
    }

    /// <summary>
    /// On success, rebuilds the company card list from the fetched contacts and announces the page
    /// change. On failure, shows the error against the owning window and sets the category mode
    /// index back to 0.
    /// </summary>
    private void BackgroundWorker_ChangePageCompleted(object sender, RunWorkerCompletedEventArgs e)
    {
      WAResult res = e.Result as WAResult;
      if (res.Success)
      {
        WSSystem.GetSystem().GetWebService().GetPublicContactInfo().ProductCommpanyCardList();
        WSSystem.GetSystem().GetEvent().NotifyWebPageChange(this);
      }
      else
      {
        WSSystem.GetSystem().GetWebService().ErrorMsg(res, false, Window.GetWindow(this), false);
        WSSystem.GetSystem().GetEvent().NotifySetSelectCategoryModeIndex(0);
      }
      WSSystem.GetSystem().GetEvent().NotifyShowLoadingIcon(this, Visibility.Collapsed, "WebControlBar BackgroundWorker_ChangePageCompleted");
    }

    /// <summary>
    /// Runs off the UI thread. It builds the request from the current category, the date range and
    /// the sort settings, then fetches one page into the web service's list_SharedContacts. Any
    /// exception is caught and logged, and the WAResult created at the start is returned unchanged.
    /// </summary>
    private void BackgroundWorker_DoWork_ChangePage(object sender, DoWorkEventArgs e)
    {
      WAResult res = new WSBSystem.WAResult();
      try
      {
        object []args = e.Argument as object [];
        int iPage = (int)args[0];
        DateRange DateRange = (DateRange)args[1];
        // The requested page is stored before the fetch, so UpdatePageInfo later reads it as the
        // current page.
        WSSystem.GetSystem().GetGlobalObj().CardCollection.iCurrentWebPage = iPage;
        System.Threading.Thread.Sleep(1);
        WSCard testCard = new WSCard(CARD_USE_FOR.WSCARD_USE_FOR_COMPANY);
        WAGetSharedContactsConfig getSharedConfig = new WAGetSharedContactsConfig();
        // A category ID or owner ID of a single space is sent as an empty string.
        getSharedConfig.CategoryID = WSBSystem.WSSystem.GetSystem().GetGlobalObj().CardCollection.GetCurrentCategory().ID == " " ? "" : WSBSystem.WSSystem.GetSystem().GetGlobalObj().CardCollection.GetCurrentCategory().ID;
        getSharedConfig.accountGuid = WSBSystem.WSSystem.GetSystem().GetGlobalObj().CardCollection.GetCurrentCategory().OwnerID == " " ? "" : WSBSystem.WSSystem.GetSystem().GetGlobalObj().CardCollection.GetCurrentCategory().OwnerID ;

        WAGetSharedContactsConfig.PageInfo pageInfo = new WAGetSharedContactsConfig.PageInfo();
        WAGetSharedContactsConfig.IntervalFilter intervalFilter = new WAGetSharedContactsConfig.IntervalFilter();
        getSharedConfig.intervalFilter = intervalfilterProc(DateRange);

        pageInfo.ascendingOrder = WSSystem.GetSystem().GetWebService().listSortDirection == 0 ? true : false; //0 ==SORTDIRECTION_ASCENDING,
        pageInfo.fieldOrderBy = WSBSystem.WSSystem.GetSystem().GetWebService().Contactoderby;
        pageInfo.numberPerPage = WSBSystem.WSSystem.PerPageNumber;
        // UI pages count from 1 and the server index counts from 0, so page 3 is sent as index 2.
        pageInfo.pageIndex = iPage - 1;
        getSharedConfig.pageInfo = pageInfo;
        WSBSystem.NormalSearch.ClientContactsimpleinfoSortField ac = default(WSBSystem.NormalSearch.ClientContactsimpleinfoSortField);
        WebApiLib.SearchContactVo.CONTACTSIMPLEINFOSORTFIELD aa = default(WebApiLib.SearchContactVo.CONTACTSIMPLEINFOSORTFIELD);

        // Maps the sort field into two enums: ac is used by the normal keyword search and aa by
        // the advanced search. Any order value not listed keeps both at their defaults.
        switch (WSBSystem.WSSystem.GetSystem().GetWebService().Contactoderby)
        {
            case WACONTACTORDERBY.WACONTACTORDERBY_FIRSTNAME:
                ac = WSBSystem.NormalSearch.ClientContactsimpleinfoSortField.kContactSimpleInfoSort_ByFirstName;
                aa = WebApiLib.SearchContactVo.CONTACTSIMPLEINFOSORTFIELD.CONTACTSIMPLEINFO_SORTBY_FIRSTNAME;
                break;
            case WACONTACTORDERBY.WACONTACTORDERBY_COMPANY:
                ac = WSBSystem.NormalSearch.ClientContactsimpleinfoSortField.kContactSimpleInfoSort_ByCompany;
                aa = WebApiLib.SearchContactVo.CONTACTSIMPLEINFOSORTFIELD.CONTACTSIMPLEINFO_SORTBY_COMPANY;
                break;
            case WACONTACTORDERBY.WACONTACTORDERBY_LAST_NAME:
                ac = WSBSystem.NormalSearch.ClientContactsimpleinfoSortField.kContactSimpleInfoSort_ByLastName;
                aa = WebApiLib.SearchContactVo.CONTACTSIMPLEINFOSORTFIELD.CONTACTSIMPLEINFO_SORTBY_LASTNAME;
                break;
            case WACONTACTORDERBY.WACONTACTORDERBY_NONE: //NONE
                ac = default(WSBSystem.NormalSearch.ClientContactsimpleinfoSortField);
                aa = default(WebApiLib.SearchContactVo.CONTACTSIMPLEINFOSORTFIELD);
                break;
        }
        // The list is reset before the fetch. In the two search branches, it is replaced only when
        // the call succeeds, so a failed search leaves it empty.
        WSBSystem.WSSystem.GetSystem().GetWebService().list_SharedContacts = new List<WSCard>();
        List<WSCard> vCloudCard = new List<WSCard>();

        if (WSBSystem.WSSystem.GetSystem().GetGlobalObj().isPublicSearch == PublicSearch.NormalSearch)
        {
          res = WSBSystem.WSSystem.GetSystem().GetWebService().GetNormalSearchInfo().RunSearchPublicContactbyKeywordSorted(WSBSystem.WSSystem.GetSystem().GetGlobalObj().SearchKey, iPage - 1, WSBSystem.WSSystem.PerPageNumber, ac, WSSystem.GetSystem().GetWebService().listSortDirection == 0 ? WSBSystem.NormalSearch.ClientsortDirection.SORTDIRECTION_ASCENDING: WSBSystem.NormalSearch.ClientsortDirection.SORTDIRECTION_DESCENDING, out vCloudCard);
          if (res.Success) WSSystem.GetSystem().GetWebService().list_SharedContacts = vCloudCard;
        }
        else if (WSBSystem.WSSystem.GetSystem().GetGlobalObj().isPublicSearch == PublicSearch.AdvancedSearch)
        {
          res = WSBSystem.WSSystem.GetSystem().GetWebService().GetAdvancedSearch().RunAdvSearchPublicContact(WSBSystem.WSSystem.GetSystem().GetGlobalObj().advSearchInfo, iPage - 1, WSBSystem.WSSystem.PerPageNumber, aa, WSSystem.GetSystem().GetWebService().listSortDirection == 0 ? WebApiLib.SearchContactVo.SORTDIRECTION.SORTDIRECTION_ASCENDING : WebApiLib.SearchContactVo.SORTDIRECTION.SORTDIRECTION_DESCENDING, out vCloudCard);
          if (res.Success) WSSystem.GetSystem().GetWebService().list_SharedContacts = vCloudCard;
        }
        else
        {
          // The owner ID equals the PublicOwner name, or the category ID starts with the
          // PublicCategory name: fetch by account, with the account cleared to null in the
          // PublicOwner case.
          if (getSharedConfig.accountGuid == PublicCategoryType.PublicOwner.ToString() || getSharedConfig.CategoryID.IndexOf(PublicCategoryType.PublicCategory.ToString()) == 0)
          {
            if (getSharedConfig.accountGuid == PublicCategoryType.PublicOwner.ToString()) getSharedConfig.accountGuid = null;
            res = WSBSystem.WSSystem.GetSystem().GetWebService().GetPublicContactInfo().GetSharedContactsByAccount(getSharedConfig, out WSBSystem.WSSystem.GetSystem().GetWebService().list_SharedContacts);
          }
          else
          {
            // With no owner ID, the category ID is sent as the account. Otherwise the category
            // path is used with both IDs.
            if (getSharedConfig.accountGuid == null)
            {
              getSharedConfig.accountGuid = getSharedConfig.CategoryID;
              res = WSBSystem.WSSystem.GetSystem().GetWebService().GetPublicContactInfo().GetSharedContactsByAccount(getSharedConfig, out WSBSystem.WSSystem.GetSystem().GetWebService().list_SharedContacts);
            }
            else
            {
              res = WSBSystem.WSSystem.GetSystem().GetWebService().GetPublicContactInfo().GetContactsSharedByCategory(getSharedConfig, out WSBSystem.WSSystem.GetSystem().GetWebService().list_SharedContacts);
            }
          }
        }

      }
      catch (Exception ex)
      {
        Console.WriteLine(ex);
        WSSystem.GetSystem().WriteLog("WebControlBar", LOG_LEVEL.ERROR, "BackgroundWorker_DoWork_ChangePage() error: " );
      }

      // Assigned after the catch, so the completion handler always receives a WAResult.
      e.Result = res;
    }

    /// <summary>
    /// Always rebuilds the card list, announces the page change and hides the loading icon. Errors
    /// for this path are shown inside the worker.
    /// </summary>
    private void BackgroundWorker_ChangeDataRangeCompleted(object sender, RunWorkerCompletedEventArgs e)
    {
      WSSystem.GetSystem().GetWebService().GetPublicContactInfo().ProductCommpanyCardList();
      WSSystem.GetSystem().GetEvent().NotifyWebPageChange(this);
      WSSystem.GetSystem().GetEvent().NotifyShowLoadingIcon(this, Visibility.Collapsed, "BackgroundWorker_ChangeDataRangeCompleted");
      WSSystem.GetSystem().WriteLog("LoadingIcon", LOG_LEVEL.DEBUG, "WebControlBar 2 hide loading icon.");
    }

    /// <summary>
    /// Mirrors the page-change worker but always fetches the first page (index 0) under the new
    /// date range. It reports a failed result itself, with no owner window, and only writes
    /// exceptions to the console.
    /// </summary>
    private void BackgroundWorker_DoWork_ChangeDataRange(object sender, DoWorkEventArgs e)
    {
      try
      {
        DateRange dateRange = (DateRange)e.Argument;
        WSCard testCard = new WSCard(CARD_USE_FOR.WSCARD_USE_FOR_COMPANY);
        WAGetSharedContactsConfig getSharedConfig = new WAGetSharedContactsConfig();
        getSharedConfig.accountGuid = WSBSystem.WSSystem.GetSystem().GetGlobalObj().CardCollection.GetCurrentCategory().OwnerID == " " ? "" : WSBSystem.WSSystem.GetSystem().GetGlobalObj().CardCollection.GetCurrentCategory().OwnerID ;
        getSharedConfig.CategoryID = WSBSystem.WSSystem.GetSystem().GetGlobalObj().CardCollection.GetCurrentCategory().ID == " " ? "" : WSBSystem.WSSystem.GetSystem().GetGlobalObj().CardCollection.GetCurrentCategory().ID ;
        WAGetSharedContactsConfig.PageInfo pageInfo = new WAGetSharedContactsConfig.PageInfo();
        WAGetSharedContactsConfig.IntervalFilter intervalFilter = new WAGetSharedContactsConfig.IntervalFilter();
        intervalFilter = intervalfilterProc(dateRange);

        pageInfo.ascendingOrder = WSSystem.GetSystem().GetWebService().listSortDirection == 0 ? true : false; //0 ==SORTDIRECTION_ASCENDING,
        pageInfo.fieldOrderBy = WSSystem.GetSystem().GetWebService().Contactoderby;
        pageInfo.numberPerPage = WSBSystem.WSSystem.PerPageNumber;
        // A date-range change always restarts at the first page, matching the iCurrentWebPage = 1
        // set by the caller.
        pageInfo.pageIndex = 0;
        getSharedConfig.pageInfo = pageInfo;
        getSharedConfig.intervalFilter = intervalFilter;
        WSBSystem.NormalSearch.ClientContactsimpleinfoSortField ac = default(WSBSystem.NormalSearch.ClientContactsimpleinfoSortField);
        WebApiLib.SearchContactVo.CONTACTSIMPLEINFOSORTFIELD aa = default(WebApiLib.SearchContactVo.CONTACTSIMPLEINFOSORTFIELD);

        switch (WSBSystem.WSSystem.GetSystem().GetWebService().Contactoderby)
        {
          case WACONTACTORDERBY.WACONTACTORDERBY_FIRSTNAME:
            ac = WSBSystem.NormalSearch.ClientContactsimpleinfoSortField.kContactSimpleInfoSort_ByFirstName;
            aa = WebApiLib.SearchContactVo.CONTACTSIMPLEINFOSORTFIELD.CONTACTSIMPLEINFO_SORTBY_FIRSTNAME;
            break;
          case WACONTACTORDERBY.WACONTACTORDERBY_COMPANY:
            ac = WSBSystem.NormalSearch.ClientContactsimpleinfoSortField.kContactSimpleInfoSort_ByCompany;
            aa = WebApiLib.SearchContactVo.CONTACTSIMPLEINFOSORTFIELD.CONTACTSIMPLEINFO_SORTBY_COMPANY;
            break;
          case WACONTACTORDERBY.WACONTACTORDERBY_LAST_NAME:
            ac = WSBSystem.NormalSearch.ClientContactsimpleinfoSortField.kContactSimpleInfoSort_ByLastName;
            aa = WebApiLib.SearchContactVo.CONTACTSIMPLEINFOSORTFIELD.CONTACTSIMPLEINFO_SORTBY_LASTNAME;
            break;
          case WACONTACTORDERBY.WACONTACTORDERBY_NONE: //NONE
            ac = default(WSBSystem.NormalSearch.ClientContactsimpleinfoSortField);
            aa = default(WebApiLib.SearchContactVo.CONTACTSIMPLEINFOSORTFIELD);
            break;
        }
        WAResult rt = new WAResult();

        WSBSystem.WSSystem.GetSystem().GetWebService().list_SharedContacts = new List<WSCard>();
        List<WSCard> vCloudCard = new List<WSCard>();
        if (WSBSystem.WSSystem.GetSystem().GetGlobalObj().isPublicSearch == PublicSearch.NormalSearch)
        {
          rt = WSBSystem.WSSystem.GetSystem().GetWebService().GetNormalSearchInfo().RunSearchPublicContactbyKeywordSorted(WSBSystem.WSSystem.GetSystem().GetGlobalObj().SearchKey, 0, WSBSystem.WSSystem.PerPageNumber, ac, WSSystem.GetSystem().GetWebService().listSortDirection == 0 ? WSBSystem.NormalSearch.ClientsortDirection.SORTDIRECTION_ASCENDING : WSBSystem.NormalSearch.ClientsortDirection.SORTDIRECTION_DESCENDING, out vCloudCard);
          if (rt.Success) WSSystem.GetSystem().GetWebService().list_SharedContacts = vCloudCard;
        }
        else if (WSBSystem.WSSystem.GetSystem().GetGlobalObj().isPublicSearch == PublicSearch.AdvancedSearch)
        {
          rt = WSBSystem.WSSystem.GetSystem().GetWebService().GetAdvancedSearch().RunAdvSearchPublicContact(WSBSystem.WSSystem.GetSystem().GetGlobalObj().advSearchInfo, 0, WSBSystem.WSSystem.PerPageNumber, aa, WSSystem.GetSystem().GetWebService().listSortDirection == 0 ? WebApiLib.SearchContactVo.SORTDIRECTION.SORTDIRECTION_ASCENDING : WebApiLib.SearchContactVo.SORTDIRECTION.SORTDIRECTION_DESCENDING, out vCloudCard);
          if (rt.Success) WSSystem.GetSystem().GetWebService().list_SharedContacts = vCloudCard;
        }
        else
        {
          if (getSharedConfig.accountGuid == PublicCategoryType.PublicOwner.ToString() || getSharedConfig.CategoryID.IndexOf(PublicCategoryType.PublicCategory.ToString()) == 0)
          {
            if (getSharedConfig.accountGuid == PublicCategoryType.PublicOwner.ToString()) getSharedConfig.accountGuid = null;
            rt = WSBSystem.WSSystem.GetSystem().GetWebService().GetPublicContactInfo().GetSharedContactsByAccount(getSharedConfig, out WSBSystem.WSSystem.GetSystem().GetWebService().list_SharedContacts);
          }
          else
          {
            if (getSharedConfig.accountGuid == null)
            {
              getSharedConfig.accountGuid = getSharedConfig.CategoryID;
              rt = WSBSystem.WSSystem.GetSystem().GetWebService().GetPublicContactInfo().GetSharedContactsByAccount(getSharedConfig, out WSBSystem.WSSystem.GetSystem().GetWebService().list_SharedContacts);
            }
            else
            {
              rt = WSBSystem.WSSystem.GetSystem().GetWebService().GetPublicContactInfo().GetContactsSharedByCategory(getSharedConfig, out WSBSystem.WSSystem.GetSystem().GetWebService().list_SharedContacts);
            }
          }
        }
        // The error is shown here because BackgroundWorker_ChangeDataRangeCompleted does not
        // inspect any result.
        if (!rt.Success)
          WSBSystem.WSSystem.GetSystem().GetWebService().ErrorMsg(rt, false, null, false);
      }
      catch (Exception ex)
      {
        Console.WriteLine(ex);
      }
    }

    /// <summary>
    /// Turns a range into start and end times taken from the current clock. For example, LAST_WEEK
    /// sets the start to now minus 7 days and leaves the end null. ALL leaves both unset. On an
    /// exception, the error is logged and the filter is returned as far as it was filled.
    /// </summary>
    private WAGetSharedContactsConfig.IntervalFilter intervalfilterProc(DateRange Range)
    {
      WAGetSharedContactsConfig.IntervalFilter intervalFilter = new WAGetSharedContactsConfig.IntervalFilter();
      try { 
       switch (Range)
        {
          case DateRange.ALL:
            break;
          case DateRange.TODAY:
            intervalFilter.timeStart = WSSystem.GetSystem().GetDateNow2Formte(DateTime.Now);
            intervalFilter.timeEnd = null;
            break;
          // Only YESTERDAY sets an end time: from one day before now up to now.
          case DateRange.YESTERDAY:
            intervalFilter.timeStart = WSSystem.GetSystem().GetDateNow2Formte(DateTime.Now.AddDays(-1));
            intervalFilter.timeEnd = WSSystem.GetSystem().GetDateNow2Formte(DateTime.Now);
            break;
          case DateRange.LAST_THREE_DAY:
            intervalFilter.timeStart = WSSystem.GetSystem().GetDateNow2Formte(DateTime.Now.AddDays(-3)); 
            intervalFilter.timeEnd = null;
            break;
          case DateRange.LAST_WEEK:
                        intervalFilter.timeStart = WSSystem.GetSystem().GetDateNow2Formte(DateTime.Now.AddDays(-7)); 
            intervalFilter.timeEnd = null;
            break;
          case DateRange.LAST_MONTH:
            // The month is counted as 28 days back from now.
            intervalFilter.timeStart = WSSystem.GetSystem().GetDateNow2Formte(DateTime.Now.AddDays(-28));
            intervalFilter.timeEnd = null;
            break;
        }
      }
      catch (Exception ex) { 
        WSSystem.GetSystem().WriteLog("SearchDlg", LOG_LEVEL.ERROR, "intervalfilterProc exception: " + ex.Message);
      }
      return intervalFilter;
    }

    /// <summary>
    /// Resets the current page to 1 and clears the card collection before the worker starts, then
    /// hands the range to BackgroundWorker_DoWork_ChangeDataRange as its only argument.
    /// </summary>
    private void SendRequestDateRangeofContactDeatilList(DateRange Range)
    {
      WSSystem.GetSystem().GetEvent().NotifyShowLoadingIcon(this, Visibility.Visible, "SendRequestDateRangeofContactDeatilList");
      WSBSystem.WSSystem.GetSystem().WriteLog("LoadingIcon", WSBUtility.LOG_LEVEL.DEBUG, "WebControlBar show loading icon.");
      WSSystem.GetSystem().GetGlobalObj().CardCollection.iCurrentWebPage = 1;
      WSSystem.GetSystem().GetGlobalObj().CardCollection.Clear();
      BackgroundWorker bk = new BackgroundWorker();
      bk.DoWork += new DoWorkEventHandler(BackgroundWorker_DoWork_ChangeDataRange);
      bk.RunWorkerCompleted += new RunWorkerCompletedEventHandler(BackgroundWorker_ChangeDataRangeCompleted);
      bk.RunWorkerAsync(Range);
    }

    /// <summary>
    /// Subscribes to page updates, once however often it loads, and fills the page-size and
    /// date-range combos. The size items sit at index 0 to 3, so 50 is the default.
    /// </summary>
    private void WebControlBar_Loaded(object sender, RoutedEventArgs e)
    {
            if (WSBSystem.WSSystem.GetSystem() != null)
            {
                WSBSystem.WSSystem.GetSystem().GetEvent().OnUpdatePage -= new WSBSystem.WSEvent.EventUpdatePage(WebControlBar_OnUpdatePage);
                WSBSystem.WSSystem.GetSystem().GetEvent().OnUpdatePage += new WSBSystem.WSEvent.EventUpdatePage(WebControlBar_OnUpdatePage);

                //init pageshow items
                pagetotal.Items.Clear();
                CreatePageShowCnt(0,"50");
                CreatePageShowCnt(1,"100");
                CreatePageShowCnt(2,"200");
                CreatePageShowCnt(3,"300");
                pagetotal.SelectedIndex = 0;

                // Filled in the same order as the DateRange enum, so index 0 selects ALL.
                CreateDateRange();
                cboDateRange.SelectedIndex = 0;
                lbview.Content = WSBSystem.WSSystem.GetSystem().GetUIString("WSALISTVIEW.MLG", 14);
            }
    }

    private void WebControlBar_Unloaded(object sender, RoutedEventArgs e)
    {
      if (WSBSystem.WSSystem.GetSystem() != null)
      {
        WSBSystem.WSSystem.GetSystem().GetEvent().OnUpdatePage -= new WSBSystem.WSEvent.EventUpdatePage(WebControlBar_OnUpdatePage);
      }
    }

    /// <summary>
    /// Items are stored as strings. pagetotal_SelectionChanged converts the selected value to an
    /// int, so each entry must be numeric text.
    /// </summary>
    private void CreatePageShowCnt(int index, string pageSize)
    {
      pagetotal.Items.Insert(index, (object)pageSize);
    }

    /// <summary>
    /// The six inserts must stay at indexes 0 to 5 in enum order, from ALL through LAST_MONTH. Each
    /// label comes from the UI string table.
    /// </summary>
    private void CreateDateRange()
    {
      cboDateRange.Items.Clear();
      cboDateRange.Items.Insert(0, WSBSystem.WSSystem.GetSystem().GetUIString("WSALISTVIEW.MLG", 13));
      cboDateRange.Items.Insert(1, WSBSystem.WSSystem.GetSystem().GetUIString("WSALISTVIEW.MLG", 8));
      cboDateRange.Items.Insert(2, WSBSystem.WSSystem.GetSystem().GetUIString("WSALISTVIEW.MLG", 9));
      cboDateRange.Items.Insert(3, WSBSystem.WSSystem.GetSystem().GetUIString("WSALISTVIEW.MLG", 10));
      cboDateRange.Items.Insert(4, WSBSystem.WSSystem.GetSystem().GetUIString("WSALISTVIEW.MLG", 11));
      cboDateRange.Items.Insert(5, WSBSystem.WSSystem.GetSystem().GetUIString("WSALISTVIEW.MLG", 12));
    }
    /// <summary>
    /// Disables the bar through Disable, so the change is queued on the dispatcher.
    /// </summary>
    private void WebControlBar_OnSendWarringToListView(object sender, string szMsg)
    {
      Disable();
    }

    private void WebControlBar_OnGeneralOptionModify(object sender, EventArgs e)
    {
        
    }

    /// <summary>
    /// Clears the page information label.
    /// </summary>
    private void WebControlBar_OnEmptyCardCollection(object sender)
    {
      PageInfo.Content = "";
    }

    /// <summary>
    /// Queues UpdatePageInfo on the label's dispatcher, so the event may come from any thread and
    /// the refresh runs asynchronously afterward.
    /// </summary>
    private void WebControlBar_OnUpdatePage(object sender, EventArgs e)
    {
      PageInfo.Dispatcher.BeginInvoke(new UpdatePageInfoDelegate(UpdatePageInfo), null);
    }

    private void PageBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      // A zero-based combo index becomes a one-based page; index 2 requests page 3. Empty or
      // unselected combos send nothing.
      if (PageBox.Items.Count > 0)
      {
        if (PageBox.SelectedIndex >= 0)
        {
          SendRequestofContactDeatilList(PageBox.SelectedIndex + 1);
        }
      }
    }

        private delegate void UpdatePageInfoDelegate();

        /// <summary>
        /// Syncs the page combo and buttons with CardCollection. The page count is read from
        /// iPublicTotalCnt, and the current page from iCurrentWebPage.
        /// </summary>
        private void UpdatePageInfo() { 
        if (WSBSystem.WSSystem.GetSystem() != null)
        {
          // Detached so that clearing, refilling and reselecting items below does not call
          // PageBox_SelectionChanged and start a new fetch. It is reattached before the method
          // ends.
          PageBox.SelectionChanged -= new SelectionChangedEventHandler(PageBox_SelectionChanged);

          if (PageBox.SelectedIndex == -1) PageBox.SelectedIndex = 0;
          int iPublicTotalCnt = WSBSystem.WSSystem.GetSystem().GetGlobalObj().CardCollection.WebAccountShareCardCnt;
          int iTotalPage = WSSystem.GetSystem().GetGlobalObj().CardCollection.iPublicTotalCnt;
          int iCurrentPage = WSBSystem.WSSystem.GetSystem().GetGlobalObj().CardCollection.iCurrentWebPage;

          if (WSSystem.GetSystem().GetGlobalObj().CardCollection.IsChangeCategory)
          {
            // After a category change with a company modification, the bar jumps back to page 1
            // and clears the change flag.
            if (WSSystem.GetSystem().GetGlobalObj().CardCollection.IsCompanyModifyPage) // if modify company then change index =0
            {
              PageBox.SelectedIndex = 0;
              iCurrentPage = 1;
              WSBSystem.WSSystem.GetSystem().GetGlobalObj().CardCollection.IsChangeCategory = false;
            }
          }

          if (iTotalPage > 0)
          {
            // Rebuilds only when the selection or the item count is out of step. For example, page
            // 2 of 5 with index 1 selected and 5 items skips the rebuild.
            if (PageBox.SelectedIndex != iCurrentPage - 1 || PageBox.Items.Count != iTotalPage)
            {
              PageBox.Items.Clear();
              for (int k = 1; k <= iTotalPage; k++)
              {
                ComboBoxItem li = new ComboBoxItem();
                li.Content = k.ToString();
                PageBox.Items.Add(li);
              }
              // A current page above the page count leaves no index set. A current page of 0 or
              // below selects the first item.
              if (iCurrentPage <= iTotalPage)
              {
                if (iCurrentPage > 0)
                  PageBox.SelectedIndex = iCurrentPage - 1;
                else
                  PageBox.SelectedIndex = 0;
              }
            }
            PageBox.IsEnabled = true;
          }
          else
          {
            // With no pages, the combo shows a single disabled "1" entry.
            PageBox.Items.Clear();
            PageBox.IsEnabled = false;
            PageBox.Items.Add("1");
            PageBox.SelectedIndex = 0;
          }
          // Next and Last are enabled only while pages remain after the current one; First and
          // Previous only when past page 1.
          if (iCurrentPage < iTotalPage)
          {
            NextBtn.IsEnabled = true;
            LastBtn.IsEnabled = true;
          }
          else
          {
            NextBtn.IsEnabled = false;
            LastBtn.IsEnabled = false;
          }
          if (iCurrentPage > 1)
          {
            PreviousBtn.IsEnabled = true;
            FirstBtn.IsEnabled = true;
          }
          else
          {
            PreviousBtn.IsEnabled = false;
            FirstBtn.IsEnabled = false;
          }
          // With zero pages, the stored current page becomes 0 rather than 1.
          if (iTotalPage == 0)
          {
            iCurrentPage = 0;
          }
          PageBox.Items.Refresh();
          WSBSystem.WSSystem.GetSystem().GetGlobalObj().CardCollection.iCurrentWebPage = iCurrentPage;
          PageBox.SelectionChanged += new SelectionChangedEventHandler(PageBox_SelectionChanged);
          WSCard card = null;
          Guid g = WSBSystem.WSSystem.GetSystem().GetGlobalObj().CardCollection.GetQueryID();
          // Asks listeners to go to the page for the current query ID, passing a null card.
          WSBSystem.WSSystem.GetSystem().GetEvent().NotifyGetCard(this, g, card, SQLCommandState.GO_TO_PAGE, true);
        }
    }

    /// <summary>
    /// Turns off all paging controls and clears the page label.
    /// </summary>
    private void disalbeUI() { 
      FirstBtn.IsEnabled = false;
      PreviousBtn.IsEnabled = false;
      NextBtn.IsEnabled = false;
      LastBtn.IsEnabled = false;
      PageBox.IsEnabled = false;
      PageInfo.Content = "";
    
    }
    /// <summary>
    /// Queues disalbeUI on the control's dispatcher, so it can be called from any thread.
    /// </summary>
    public void Disable()
    {
      this.Dispatcher.BeginInvoke(new DisableUIDelegate(disalbeUI));
    }

    private delegate void DisableUIDelegate();

    private void EnableUI()
    {
    }

    /// <summary>
    /// Queues EnableUI on the control's dispatcher, in the same way Disable queues disalbeUI.
    /// </summary>
    public void Enable()
    {
      this.Dispatcher.BeginInvoke(new EnableUIDelegate(EnableUI));
    }

    private delegate void EnableUIDelegate();

    /// <summary>
    /// Ignores the change while PageBox has no selection. Otherwise it sets the global page size
    /// and reloads page 1, which also changes every later page-count calculation; for example, 120
    /// cards at 100 per page gives 2 pages.
    /// </summary>
    private void pagetotal_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      if (PageBox.SelectedIndex == -1) return;
      WSBSystem.WSSystem.PerPageNumber = Convert.ToInt32(pagetotal.SelectedValue);
      SendRequestofContactDeatilList(1);
    }
    private void cboDateRange_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      // The request starts before iCurrentDateRange is stored. The worker takes its range from the
      // argument, not from that field.
      if (PageBox.SelectedIndex == -1) return;
      DateRange dateRange = (DateRange)Enum.ToObject(typeof(DateRange), cboDateRange.SelectedIndex);
      SendRequestDateRangeofContactDeatilList(dateRange);
      WSBSystem.WSSystem.GetSystem().GetGlobalObj().CardCollection.iCurrentDateRange = cboDateRange.SelectedIndex;
    }
    /// <summary>
    /// Shows or hides the view label and the date-range combo together.
    /// </summary>
    private void WebControlBar_OnShowViewComboBox(object sender, Visibility isVisibility)
    {
      lbview.Visibility = isVisibility;
      cboDateRange.Visibility = isVisibility;
    }
  }
}
