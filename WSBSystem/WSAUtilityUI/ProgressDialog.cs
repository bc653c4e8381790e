using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using DORVAVIA;
using WSBKernel;
using WSBSystem;

namespace WSAUtilityUI
{
    /// <summary>
    /// Does a work on cards while it shows how far it got, then closes.
    /// </summary>
    public class ProgressDialog : Window
    {
        public enum LocalWorkType
        {
            /// <summary>
            /// The cards leave the category the list shows for the target category.
            /// </summary>
            MoveCard,
        }

        private readonly ProgressBar m_Bar = new ProgressBar { Height = 18, Margin = new Thickness(10) };
        private readonly List<WSCard> m_vCard;
        private readonly CateItem m_Target;
        private readonly WCLabelID m_Label;
        private readonly bool m_bKeepSource;

        /// <summary>
        /// A label other than LABEL_ZERO becomes the cards' label; with bKeepSource the cards stay
        /// in their category too.
        /// </summary>
        public ProgressDialog(List<WSCard> cards, CateItem target, LocalWorkType work, WCLabelID label, bool bKeepSource)
        {
            m_vCard = cards ?? new List<WSCard>();
            m_Target = target;
            m_Label = label;
            m_bKeepSource = bKeepSource;
            Width = 320;
            SizeToContent = SizeToContent.Height;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            m_Bar.Maximum = Math.Max(1, m_vCard.Count);
            Content = m_Bar;
            Loaded += (sender, e) =>
            {
                BackgroundWorker worker = new BackgroundWorker { WorkerReportsProgress = true };
                worker.DoWork += (s, a) => MoveCards(worker);
                worker.ProgressChanged += (s, a) => m_Bar.Value = a.ProgressPercentage;
                worker.RunWorkerCompleted += (s, a) => Close();
                worker.RunWorkerAsync();
            };
        }

        private void MoveCards(BackgroundWorker worker)
        {
            WSSystem system = WSSystem.GetSystem();
            CateItem source = system.GetGlobalObj().CardCollection.GetCurrentCategory();
            for (int i = 0; i < m_vCard.Count; i++)
            {
                WSCard card = m_vCard[i];
                if (!m_bKeepSource && source != null)
                    card.Category.RemoveCate(source.ID);
                card.Category.AddCate(m_Target.ID, m_Target.Name);
                if (m_Label != WCLabelID.LABEL_ZERO)
                    card.LabelID = m_Label;
                WSResult result = system.GetDB().ModifyCardCategory(system.GetCurrProject().DBID, card);
                if (!result.Success)
                    system.WriteLog("ProgressDialog", WSBUtility.LOG_LEVEL.ERROR, "Moving card " + card.CardID + " failed: " + result.RetMsg);
                worker.ReportProgress(i + 1);
            }
            system.GetEvent().NotifyListViewReloadData(null);
            system.GetEvent().NotifyUpdateAllCategoryNumber(this, EventArgs.Empty);
        }
    }
}
