using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows;
using DORVAVIA;
using WSBKernel;
using WSBUtility;

namespace WSBSystem
{
    /// <summary>
    /// The cards a command works on: those of the current category.
    /// </summary>
    public enum UI_DataRange
    {
        CATEGORY,
    }

    public enum SendMailType
    {
        Normal_SendMail,
    }

    public enum GoogleSyncWork
    {
        UnsyncMode,
        SyncMode,
    }

    /// <summary>
    /// Codes of the cloud service's answers that the category tree tells apart.
    /// </summary>
    public enum WebApiRetCode
    {
        NOTFOUND = 404,
        MultiLayerCategoryDuplicate = 460,
        MultiLayerCategoryHaveChildCart = 461,
    }

    public partial class WAResult
    {
        public enum ResultCode
        {
            RESPONSE_NOT_FOUND = 404,
        }
    }

    /// <summary>
    /// The commands the windows run on the listed cards.
    /// </summary>
    public class WSCommand
    {
        /// <summary>
        /// Whether the commands on a duplicate comparison's result are enabled, and whether Google
        /// contacts sync runs (a plain stand-in: the sync itself is an outside service).
        /// </summary>
        public bool IsCompareResultEnabled { get; private set; }
        public GoogleSyncWork GoogleSyncMode { get; private set; } = GoogleSyncWork.SyncMode;

        public void RunEnableCompareResult(bool bEnable)
        {
            IsCompareResultEnabled = bEnable;
        }

        public void RunGoogleSyncWork(GoogleSyncWork work)
        {
            GoogleSyncMode = work;
            WSSystem.GetSystem().WriteLog("WSCommand", LOG_LEVEL.INFO, "Google sync: " + work);
        }

        /// <summary>
        /// Saves the listed cards as text to a file the user picks.
        /// </summary>
        public void RunExportCard(UI_DataRange range)
        {
            Microsoft.Win32.SaveFileDialog dlg = new Microsoft.Win32.SaveFileDialog { Filter = "Text|*.txt", FileName = "Cards.txt" };
            if (dlg.ShowDialog() == true)
                File.WriteAllText(dlg.FileName, string.Join(Environment.NewLine + Environment.NewLine, Cards().Select(c => c.ToText())));
        }

        /// <summary>
        /// Opens a new mail to every address of the listed cards.
        /// </summary>
        public void RunSendmail(SendMailType type, UI_DataRange range)
        {
            IEnumerable<string> addresses = Cards().SelectMany(c => Enumerable.Range(0, c.MailSentCount).Select(c.MailSentByIdx)).Where(a => !string.IsNullOrEmpty(a));
            Process.Start("mailto:" + string.Join(",", addresses.Distinct()));
        }

        private static List<WSCard> Cards()
        {
            return WSSystem.GetSystem().GetGlobalObj().CardCollection.GetCards();
        }
    }

    public partial class WSSystem
    {
        private readonly WSCommand m_Command = new WSCommand();

        /// <summary>
        /// A search's result is shown; a search just finished; the categories chosen last in the
        /// secretary's and the shared tree; a message to show once after the shared tree loads.
        /// </summary>
        public bool IsSearchStatus;
        public bool IsSearchFinish;
        public string LastSelectedSecretaryCategory;
        public string LastSelectedCompanyCategory;
        public string StringDownloadMessage;

        public WSCommand GetCommand()
        {
            return m_Command;
        }

        /// <summary>
        /// The label of the cards the list shows.
        /// </summary>
        public WCLabelID GetDefaultLabel()
        {
            return m_GlobalObj.CardCollection.GetCurrentLabel();
        }

        public string GetUTCNow2Formte()
        {
            return GetDateTimeNow2Formte(DateTime.UtcNow);
        }

        public void ShowOfflineMessageAndStatus(Window owner)
        {
            ShowMessageBox(GetUIString("WSYSTEM.mlg", 36), MessageBoxButton.OK, owner, MessageBoxImage.Information);
        }

        /// <summary>
        /// True when there is no card database open to change: the action is refused after the
        /// user is told.
        /// </summary>
        public bool CheckAndShowReadOnlyWarning(Window owner, int nAction, bool bQuiet)
        {
            bool bReadOnly = m_DB == null || m_Project == null;
            if (bReadOnly && !bQuiet)
                ShowMessageBox(GetUIString("WSYSTEM.mlg", 37), MessageBoxButton.OK, owner, MessageBoxImage.Warning);
            return bReadOnly;
        }

        /// <summary>
        /// True when the cards can't be shared: the cloud service doesn't take the user's sign-in.
        /// </summary>
        public bool GetSharePermission()
        {
            return !m_WebService.CheckTokenIsInvalid(false).Success;
        }

        public void CloseDuplicatedResult()
        {
            m_GlobalObj.CardCollection.IsCompareSearching = false;
            m_GlobalObj.CardCollection.DuplicatedCollection.Clear();
            m_GlobalObj.CardCollection.BrushCollection.Clear();
            m_Event.NotifyShowDuplicatedResult(false, DuplicateResultBarType.UnDuplicatedBar);
        }

        /// <summary>
        /// Counts again the cards of every category of the tree shown, in the label of its mode.
        /// </summary>
        public void NewUpdateAllCategoryNumber()
        {
            if (m_DB == null || m_Project == null)
                return;
            int label = (int)(m_GlobalObj.SelectCategoryType == SwitchCategoryType.Secretary ? WCLabelID.LABEL_SECRETARY : GetDefaultLabel());
            Stack<CTreeNode> nodes = new Stack<CTreeNode>(m_GlobalObj.CategoryTree.RootNodes);
            while (nodes.Count > 0)
            {
                CTreeNode node = nodes.Pop();
                int number = 0;
                if (m_DB.GetCardNumber(m_Project.DBID, label, node.ID, ref number).Success)
                    node.Count = number;
                foreach (CTreeNode member in node.Members)
                    nodes.Push(member);
            }
        }

        /// <summary>
        /// Takes the cards of the card query running now into the list, and tells the listeners.
        /// </summary>
        public void ReturnQueryCard(Guid CommandID, ref WSCard aCard, SQLCommandState state, bool bUpdate)
        {
            if (CommandID != m_GlobalObj.CardCollection.GetQueryID())
                return;
            if (aCard != null)
                m_GlobalObj.CardCollection.AddCard(aCard);
            m_Event.NotifyGetCard(this, CommandID, aCard, state, bUpdate);
        }
    }
}
