using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Linq;
using System.Windows.Forms;
using DORVAVIA;
using WSBKernel;
using Xunit;
using Tests.WSBKernel;
using WSAMain;
using static Tests.DORVAVIA.CardDatabase;

namespace Tests.DORVAVIA
{
    /// <summary>
    /// One test a job of the card database, through DBLayer as the program calls it.
    /// </summary>
    [Collection("Kernel")]
    public class DatabaseTests
    {
        private readonly KernelFixture m_fixture;

        public DatabaseTests(KernelFixture fixture)
        {
            m_fixture = fixture;
        }

        [Fact]
        public void CreateOpenAndClose()
        {
            CardDatabase db = new CardDatabase(m_fixture.Env);
            Dictionary<string, Category> categories = null;
            Assert.True(db.DB.GetAllCategory(ref categories).Success);
            Assert.Equal(new[] { Root, Unfiled, RecycleBin, WCSpecCategory.ConvertID2String(WCSpecCate.SPCATE_LOCAL_FAVORITE) }, categories.Keys);
            Assert.Equal("SPCATE LOCAL UNFILED", categories[Unfiled].CategoryName);
            Assert.True(db.Layer.SetDataBaseType(db.ID, DBType.WC8).Success);
            db.AddCard("Ann", "Acme");

            Guid closedID = db.ID;
            Assert.True(db.Layer.CloseDB(db.ID));
            Assert.False(db.Layer.IsDBConnected(closedID));
            Assert.True(CardDatabaseStart.Open(db.Layer, db.Folder, out db.ID).Success);
            Assert.True(db.Layer.IsDBConnected(db.ID));
            Assert.Equal(1, db.Count(Root));
            Guid again;
            Assert.Equal((int)RT_CODE.RTC_DB_ALREADY_OPENED, db.Layer.OpenDB(db.Layer.GetDBFullPath(db.ID), Labels(), false, out again).RetCode);
            DBType type;
            DBVersion version;
            db.Layer.GetDataBaseType(db.ID, out type);
            db.Layer.GetDataBaseVersion(db.ID, out version);
            Assert.Equal(DBType.WC8, type);
            Assert.Equal(DBVersion.VERSION2_0, version);
        }

        [Fact]
        public void OpenWithPassword()
        {
            CardDatabase db = new CardDatabase(m_fixture.Env);
            db.AddCard("Ann", "Acme");
            Assert.True(db.Layer.ChangePassword(db.ID, "secret").Success);
            Assert.Equal((int)RT_CODE.RTC_NOT_A_DB_OR_PWD_ERROE, db.Reopen().RetCode);
            Assert.Equal((int)RT_CODE.RTC_NOT_A_DB_OR_PWD_ERROE, db.Reopen("wrong").RetCode);
            Assert.True(db.Reopen("secret").Success);
            Assert.Equal(1, db.Count(Root));

            Assert.True(db.Layer.ChangePassword(db.ID, "other").Success);
            Assert.False(db.Reopen("secret").Success);
            Assert.True(db.Reopen("other").Success);
            Assert.Equal("other", db.Layer.GetDBPassword(db.ID));
            Assert.Equal(1, db.Count(Root));
        }

        [Fact]
        public void Categories()
        {
            CardDatabase db = new CardDatabase(m_fixture.Env);
            DateTime created = DateTime.MinValue;
            Assert.True(db.Layer.AddCategory(db.ID, WCLabelID.LABEL_LOCAL, "work", "Work", ref created).Success);
            Assert.True(db.Layer.AddCategory(db.ID, WCLabelID.LABEL_LOCAL, "team", "Team").Success);
            Assert.Equal((int)RT_CODE.RTC_CATEGORY_IS_EXIST, db.Layer.AddCategory(db.ID, WCLabelID.LABEL_LOCAL, "work2", "Work").RetCode);
            Assert.True(db.Layer.SetCategoryName(db.ID, (int)WCLabelID.LABEL_LOCAL, "work", "Office").Success);
            Assert.True(db.DB.category.SetCategoryParentID("team", "work").Success);
            Assert.Equal((int)RT_CODE.RTC_CATEGORY_IS_READ_ONLY, db.Layer.SetCategoryName(db.ID, (int)WCLabelID.LABEL_LOCAL, Unfiled, "X").RetCode);

            WCTreeView tree;
            Assert.True(db.Layer.GetDBTree(db.ID, (int)WCLabelID.LABEL_LOCAL, out tree).Success);
            TreeNode root = tree.Nodes[Root];
            Assert.Equal(new[] { Unfiled, RecycleBin, WCSpecCategory.ConvertID2String(WCSpecCate.SPCATE_LOCAL_FAVORITE), "work" }, root.Nodes.Cast<TreeNode>().Select(n => n.Name));
            Assert.Equal("Office", root.Nodes["work"].Text);
            Assert.Equal("Team", root.Nodes["work"].Nodes["team"].Text);
            Assert.Equal(new[] { "team" }, tree.GetSubCategory("work").Select(c => c.CategoryID));

            WSCard card = db.AddCard("Ann", "Acme", "team");
            Assert.True(db.Layer.DeleteCategory(db.ID, "team").Success);
            List<Category> categories;
            Assert.True(db.Layer.GetAllCategoryByLabel(db.ID, WCLabelID.LABEL_LOCAL, out categories).Success);
            Assert.Equal(new[] { "", "Office", "SPCATE LOCAL UNFILED" }, categories.Select(c => c.CategoryName).OrderBy(n => n));
            Assert.Equal(Unfiled, db.GetCard(card.CardID).Category[0].ID);
        }

        [Fact]
        public void AddReadAndUpdateCards()
        {
            CardDatabase db = new CardDatabase(m_fixture.Env);
            WSCard card = db.AddCard("Ann", "Acme", null, "Clients");
            WSCard back = db.GetCard(card.CardID);
            Assert.Equal("Ann", back.Name[0].FirstName);
            Assert.Equal("Acme", back.Organization[0].Company);
            Assert.Equal("Clients", back.Category[0].Name);
            Assert.Equal(db.DB.category.GetCategoryID(Root, "Clients", (int)WCLabelID.LABEL_LOCAL), back.Category[0].ID);

            back.Organization[0].Company = "Acme Ltd";
            Assert.True(db.Layer.SetCard(db.ID, back).Success);
            Assert.True(db.Layer.AddCardFields(db.ID, WCLabelID.LABEL_LOCAL, card.CardID, new List<WSField> { new WSField(WCFieldID.Note, "met in May") }).Success);
            Assert.True(db.Layer.ModifyCardFields(db.ID, WCLabelID.LABEL_LOCAL, card.CardID, new List<WSField> { new WSField(WCFieldID.Note, "met in June") }).Success);
            back = db.GetCard(card.CardID);
            Assert.Equal("Acme Ltd", back.Organization[0].Company);
            Assert.Equal("met in June", back.GetField(WCFieldID.Note).ToString());
        }

        [Fact]
        public void RecycleRestoreAndDeleteCards()
        {
            CardDatabase db = new CardDatabase(m_fixture.Env);
            WSCard card = db.AddCard("Ann", "Acme");
            Assert.True(db.Layer.DeleteCardFromCategory(db.ID, db.GetCard(card.CardID)).Success);
            Assert.Equal(0, db.Count(Root));
            Assert.Equal(1, db.Count(RecycleBin));

            Assert.True(db.Layer.RestoreCard(db.ID, db.GetCard(card.CardID, 1)).Success);
            Assert.Equal(1, db.Count(Root));
            Assert.Equal(Unfiled, db.GetCard(card.CardID).Category[0].ID);

            Assert.True(db.Layer.DeleteCard(db.ID, db.GetCard(card.CardID)).Success);
            Assert.Null(db.GetCard(card.CardID));
            Assert.Equal(0, db.Count(Root) + db.Count(RecycleBin));
        }

        [Fact]
        public void CountAndListCards()
        {
            CardDatabase db = new CardDatabase(m_fixture.Env);
            WSCard ann = db.AddCard("Ann", "Acme", null, "Clients");
            WSCard bob = db.AddCard("Bob", "Bolt", null, "Clients");
            WSCard cy = db.AddCard("Cy", "Core");
            string clients = ann.Category[0].ID;
            Assert.Equal(2, db.Count(clients));
            Assert.Equal(3, db.Count(Root));
            List<string> ids;
            Assert.True(db.Layer.GetCardList(db.ID, (int)WCLabelID.LABEL_LOCAL, clients, out ids).Success);
            Assert.Equal(new[] { ann.CardID, bob.CardID }.OrderBy(id => id), ids.OrderBy(id => id));

            db.Layer.InitialQueryCondiction();
            db.Layer.SetQueryLabelID(WCLabelID.LABEL_LOCAL);
            QueryCondiction query = db.Layer.CompleteQueryCondiction(db.Layer.SetQueryCondiction(new WSField(WCFieldID.CategoryID, clients), Compare_Condiction.EQUAL));
            List<WSCard> cards;
            Assert.True(db.Layer.GetCard(db.ID, query, out cards).Success);
            Assert.Equal(new[] { "Ann", "Bob" }, cards.Select(c => c.Name[0].FirstName).OrderBy(n => n));

            // Conditions bound by OR stay inside the label filter.
            using (SQLiteCommand move = new SQLiteCommand("Update Contact Set LabelID = ? Where ContactID = ?;", db.DB.SqlConnect))
            {
                move.Parameters.Add(new SQLiteParameter { Value = (int)WCLabelID.LABEL_GOOGLE });
                move.Parameters.Add(new SQLiteParameter { Value = cy.CardID });
                Assert.Equal(1, move.ExecuteNonQuery());
            }
            query = db.Layer.CompleteQueryCondiction(db.Layer.QueryCondictionBinding(db.Layer.SetQueryCondiction(WCFieldCateID.Company, "Acme", Compare_Condiction.EQUAL),
                db.Layer.SetQueryCondiction(WCFieldCateID.Company, "Core", Compare_Condiction.EQUAL), Binding_Method.OR_METHOD));
            Assert.True(db.Layer.GetCard(db.ID, query, out cards).Success);
            Assert.Equal(new[] { ann.CardID }, cards.Select(c => c.CardID));
        }

        [Fact]
        public void AddAndReadCardsInTheBackground()
        {
            CardDatabase db = new CardDatabase(m_fixture.Env);
            List<WSCard> cards = new List<WSCard> { KernelFixture.NewCard("Ann", "Lee", "Acme"), KernelFixture.NewCard("Bob", "Lee", "Bolt") };
            cards.ForEach(c => c.LabelID = WCLabelID.LABEL_LOCAL);
            List<float> percents = new List<float>();
            var added = new System.Threading.ManualResetEvent(false);
            Guid commandID;
            DBLayer.ReturnAddCard onAdded = (Guid id, ref WSCard card, SQLCommandState state, float percent) =>
            {
                percents.Add(percent);
                if (state == SQLCommandState.COMMAND_FINISH)
                    added.Set();
            };
            Assert.True(db.Layer.AddCard(db.ID, cards, onAdded, out commandID).Success);
            Assert.True(added.WaitOne(10000));
            Assert.Equal(new[] { 50f, 100f }, percents);
            // A batch whose last card is refused (its category is gone) still finishes.
            WSCard refused = KernelFixture.NewCard("Cy", "Lee", "Cog");
            refused.LabelID = WCLabelID.LABEL_LOCAL;
            refused.Category.AddCate("gone", "Gone");
            added.Reset();
            CardDatabase other = new CardDatabase(m_fixture.Env);
            Assert.True(other.Layer.AddCard(other.ID, new List<WSCard> { refused }, onAdded, out commandID).Success);
            Assert.True(added.WaitOne(10000));

            Callbacks read = new Callbacks();
            db.Layer.InitialQueryCondiction();
            db.Layer.SetQueryLabelID(WCLabelID.LABEL_LOCAL);
            Assert.True(db.Layer.GetCard(db.ID, db.Layer.CompleteQueryCondiction(null), Guid.NewGuid(), read.OnCard).Success);
            Assert.Equal(new[] { "Acme", "Bolt" }, read.Wait().Select(c => c.Organization[0].Company).OrderBy(n => n));
            Assert.Equal(new List<SQLCommandState> { SQLCommandState.COMMAND_START, SQLCommandState.COMMAND_FINISH, SQLCommandState.COMMAND_FINISH }, read.States);
        }

        [Fact]
        public void QuickSearch()
        {
            CardDatabase db = new CardDatabase(m_fixture.Env);
            db.AddCard("Ann", "Acme");
            db.AddCard("Bob", "電腦公司");
            db.AddCard("Cy", "カメラ");
            foreach (string key in new[] { "acm", "电脑", "かめら" })
            {
                Callbacks found = new Callbacks();
                Guid queryID;
                Assert.True(db.Layer.QuickSearch(db.ID, key, out queryID, found.OnCard).Success);
                Assert.Single(found.Wait());
            }
        }

        [Fact]
        public void AdvanceSearch()
        {
            CardDatabase db = new CardDatabase(m_fixture.Env);
            db.AddCard("Ann", "Acme");
            db.AddCard("Bob", "Acme");
            db.AddCard("Cy", "Core");
            List<QueryCondiction> conditions = new List<QueryCondiction>
            {
                db.Layer.SetQueryCondiction(WCFieldCateID.Company, "Acme", Compare_Condiction.EQUAL),
                db.Layer.SetQueryCondiction(WCFieldCateID.First_Name, "Ann", Compare_Condiction.EQUAL),
            };
            foreach (Binding_Method relation in new[] { Binding_Method.AND_METHOD, Binding_Method.OR_METHOD })
            {
                Callbacks found = new Callbacks();
                Guid queryID;
                Assert.True(db.Layer.AdvanceSearch(db.ID, conditions, out queryID, relation, found.OnCard).Success);
                Assert.Equal(relation == Binding_Method.AND_METHOD ? new[] { "Ann" } : new[] { "Ann", "Bob" },
                    found.Wait().Select(c => c.Name[0].FirstName).OrderBy(n => n));
            }
        }

        [Fact]
        public void Transactions()
        {
            CardDatabase db = new CardDatabase(m_fixture.Env);
            Assert.True(db.Layer.BeginTransaction(db.ID).Success);
            WSCard dropped = db.AddCard("Ann", "Acme");
            Assert.True(db.Layer.Rollback(db.ID).Success);
            Assert.Null(db.GetCard(dropped.CardID));

            Assert.True(db.Layer.BeginTransaction(db.ID).Success);
            WSCard kept = db.AddCard("Bob", "Bolt");
            Assert.True(db.Layer.EndTransaction(db.ID).Success);
            Assert.NotNull(db.GetCard(kept.CardID));
        }

        [Fact]
        public void Accounts()
        {
            CardDatabase db = new CardDatabase(m_fixture.Env);
            Accounts accounts = new Accounts(db.DB, m_fixture.Env);
            Assert.True(accounts.AddAccount(new Accounts { AccountID = "a1", Name = "Ann", Email = "ann@lee.test" }).Success);
            Assert.True(accounts.AddAccount(new Accounts { AccountID = "b2", Name = "O'Neil", Email = "bo@lee.test" }).Success);
            Assert.True(accounts.DeleteAccount(new Accounts { AccountID = "a1" }).Success);
            Dictionary<string, Accounts> all = null;
            Assert.True(accounts.GetAllAccounts(ref all).Success);
            Assert.Equal("O'Neil", all["b2"].Name);
            Assert.Single(all);
            Assert.True(accounts.DeleteAllAccounts().Success);
            Assert.True(accounts.GetAllAccounts(ref all).Success);
            Assert.Empty(all);
        }

        [Fact]
        public void ShareAccounts()
        {
            CardDatabase db = new CardDatabase(m_fixture.Env);
            CardShareAccount shares = new CardShareAccount(db.DB, m_fixture.Env);
            Assert.True(shares.AddCardShareAccount(new CardShareAccount { ContactID = "c1", AccountID = "a1@#b2", AccountName = "Ann@#Bo" }).Success);
            Assert.True(shares.AddCardShareAccount(new CardShareAccount { ContactID = "c2", AccountID = "a1", AccountName = "Ann" }).Success);
            Assert.True(shares.SetCardShareAccountName("a1", "Anna").Success);
            Assert.True(shares.DeleteCardShareAccount("c2").Success);
            List<CardShareAccount> all = null;
            Assert.True(shares.GetAllCardShareAccount(ref all).Success);
            Assert.Equal(new[] { "c1 a1 Ann", "c1 b2 Bo" }, all.Select(a => a.ContactID + " " + a.AccountID + " " + a.AccountName));
            // A share written under a culture of another calendar is stored in the Gregorian one.
            System.Globalization.CultureInfo culture = System.Threading.Thread.CurrentThread.CurrentCulture;
            try
            {
                System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("ar-SA");
                Assert.True(shares.AddCardShareAccount(new CardShareAccount { ContactID = "c3", AccountID = "c3", AccountName = "Cy", ModifyTime = new DateTime(2026, 12, 13) }).Success);
            }
            finally
            {
                System.Threading.Thread.CurrentThread.CurrentCulture = culture;
            }
            Assert.True(shares.GetAllCardShareAccount(ref all).Success);
            Assert.Equal(2026, all.Single(a => a.ContactID == "c3").ModifyTime.Year);
        }

        [Fact]
        public void SyncChangeLogs()
        {
            CardDatabase db = new CardDatabase(m_fixture.Env);
            WSCard card = db.AddCard("Ann", "Acme");
            CardModifyAction log = new CardModifyAction(db.DB, m_fixture.Env);
            foreach (string contactID in new[] { card.CardID, "gone" })
                Assert.True(log.AddCardModifyAction(new CardModifyAction { ContactID = contactID, Action = SyncAction.AC_ADD, IsUpload = UploadType.UNUPLOADED }).Success);
            Assert.True(log.ComparisonSyncTable().Success);
            Assert.True(log.SetCardModifyAction(card.CardID, SyncAction.AC_UPDATE, UploadType.UPLOADED_WITH_MODIFY).Success);
            List<CardModifyAction> all = null;
            Assert.True(log.GetAllCardModifyAction(ref all, DateTime.MinValue).Success);
            Assert.Equal(new[] { card.CardID + " AC_UPDATE UPLOADED_WITH_MODIFY" }, all.Select(a => a.ContactID + " " + a.Action + " " + a.IsUpload));
            Assert.True(log.SetCardModifyActionNoTime(card.CardID, SyncAction.AD_DELETE).Success);
            Assert.True(log.GetAllCardModifyAction(ref all, DateTime.MinValue).Success);
            Assert.Equal(new[] { card.CardID + " AD_DELETE UNUPLOADED" }, all.Select(a => a.ContactID + " " + a.Action + " " + a.IsUpload));
            Assert.True(log.DeleteAllCardModifyAction().Success);
            Assert.True(log.GetAllCardModifyAction(ref all, DateTime.MinValue).Success);
            Assert.Empty(all);
        }

        [Fact]
        public void SecretaryCategories()
        {
            CardDatabase db = new CardDatabase(m_fixture.Env);
            SecretaryCategory categories = new SecretaryCategory(db.DB, m_fixture.Env);
            string none = WCSpecCategory.ConvertID2String(WCSpecCate.SPCATE_EMPTY);
            int label = (int)WCLabelID.LABEL_SECRETARY;
            Assert.True(categories.AddCategory(new SecretaryCategory { CategoryID = "s1", CategoryName = "Boss", ParentID = none, LabelID = label, CategorySHA1 = "acct" }).Success);
            Assert.True(categories.AddCategory(new SecretaryCategory { CategoryID = "s2", CategoryName = "Calls", ParentID = "s1", LabelID = label, CategorySHA1 = "acct" }).Success);
            Assert.Equal(12, categories.AddCategory(new SecretaryCategory { CategoryID = "s2", CategoryName = "Calls", ParentID = "s1", LabelID = label }).RetCode);
            Assert.True(categories.SetCategoryName(label, "s2", "Meetings").Success);

            WCTreeView tree;
            Assert.True(categories.GetCategoryTree(label, out tree).Success);
            Assert.Equal("Meetings", tree.Nodes["s1"].Nodes["s2"].Text);
            List<SecretaryCategory> ofAccount;
            Assert.True(categories.GetAllCategorybyAccount("acct", out ofAccount).Success);
            Assert.Equal(2, ofAccount.Count);

            Assert.True(categories.DeleteAllCategorybyAccount("acct").Success);
            Assert.True(categories.GetAllCategorybyAccount("acct", out ofAccount).Success);
            Assert.Empty(ofAccount);
        }

        [Fact]
        public void SecretaryContacts()
        {
            CardDatabase db = new CardDatabase(m_fixture.Env);
            SecretaryContact contacts = new SecretaryContact(db.DB);
            int label = (int)WCLabelID.LABEL_SECRETARY;
            Assert.True(contacts.AddContact(new SecretaryContact { ContactID = "c1", CategoryID = "s1", LabelID = label }).Success);
            Assert.True(contacts.AddContact(new SecretaryContact { ContactID = "c2", CategoryID = "s2", LabelID = label }).Success);
            Assert.True(contacts.AddContact(new SecretaryContact { ContactID = "c3", CategoryID = "s12", LabelID = label }).Success);
            Assert.True(contacts.SetContact(new SecretaryContact { ContactID = "c2", CategoryID = "s1", LabelID = label, bDel = true }).Success);
            int count;
            Assert.True(contacts.GetCategoryCount("s1", out count).Success);
            Assert.Equal(2, count);
            Assert.True(contacts.DeleteContact(new SecretaryContact { ContactID = "c1" }).Success);

            List<SecretaryContact> all;
            Assert.True(contacts.GetAllContact(out all).Success);
            Assert.Equal(new[] { "c2 s1 32 True", "c3 s12 32 False" }, all.Select(c => c.ContactID + " " + c.CategoryID + " " + c.LabelID + " " + c.bDel));
            Assert.True(contacts.GetAllContactbyCategoryID("s1", out all).Success);
            Assert.Equal(new[] { "c2" }, all.Select(c => c.ContactID));
            Assert.True(contacts.GetAllContactbyCategoryID("s2", out all).Success);
            Assert.Empty(all);
        }
    }
}
