using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using DORVAVIA;
using WSBKernel;
using WSBUtility;
using Xunit;
using Tests.WSBKernel;
using static Tests.DORVAVIA.CardDatabase;

namespace Tests.DORVAVIA
{
    /// <summary>
    /// The rules and error paths the card database's jobs rest on, and the slips mended in them.
    /// </summary>
    [Collection("Kernel")]
    public class SlipTests
    {
        private readonly KernelFixture m_fixture;

        public SlipTests(KernelFixture fixture)
        {
            m_fixture = fixture;
        }

        [Fact]
        public void MultiLayerDatabaseSplitsCategoryPaths()
        {
            string folder = Path.Combine(m_fixture.Env.ProjectPath, Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            EnviObj env = m_fixture.Env;
            Assert.True(new SQLiteDB(ref env).CreateFile(folder, "layers.db", Labels(), WCCategoryType.Multi_Layer).Success);
            DBLayer layer = new DBLayer(env);
            Guid id;
            Assert.True(layer.OpenDB(Path.Combine(folder, "layers.db"), Labels(), false, out id).Success);
            DBVersion version;
            layer.GetDataBaseVersion(id, out version);
            Assert.Equal(DBVersion.VERSION2_1, version);

            WSCard card = KernelFixture.NewCard("Ann", "Lee", "Acme");
            card.LabelID = WCLabelID.LABEL_LOCAL;
            card.Category.AddCate(null, "Work/Clients");
            Assert.True(layer.AddCard(id, card).Success);
            Category category = layer.GetDB(id).category;
            string work = category.GetCategoryID(Root, "Work", (int)WCLabelID.LABEL_LOCAL);
            Assert.Equal(category.GetCategoryID(work, "Clients", (int)WCLabelID.LABEL_LOCAL), card.Category[0].ID);
        }

        [Fact]
        public void AddCardReplacesItsRecycledCopyAndKeepsTheNewest()
        {
            CardDatabase db = new CardDatabase(m_fixture.Env);
            WSCard card = db.AddCard("Ann", "Acme");
            Assert.True(db.Layer.DeleteCardFromCategory(db.ID, card.CardID, (int)WCLabelID.LABEL_LOCAL).Success);
            Assert.True(db.Layer.AddCard(db.ID, card, true, true).Success);
            Assert.Equal(0, db.Count(RecycleBin));

            Assert.Equal((int)RT_CODE.RTC_ADD_ERROR_CARDID_EXIST, db.Layer.AddCard(db.ID, card, true, true).RetCode);
            card.Organization[0].Company = "Acme Ltd";
            card.UpdateTime(card.CreateTime, card.LastModifytime.AddMinutes(1));
            WSResult result = db.Layer.AddCard(db.ID, card, true, true);
            Assert.Equal((int)RT_CODE.RTC_CARD_EXIST_UPDATE, result.RetCode);
            Assert.Equal("Acme Ltd", db.GetCard(card.CardID).Organization[0].Company);
        }

        [DllImport("libc")]
        private static extern int readlink(string path, byte[] buffer, int size);

        private static int OpenHandles(string path)
        {
            return Directory.GetFiles("/proc/self/fd").Count(fd =>
            {
                byte[] target = new byte[4096];
                int length = readlink(fd, target, target.Length);
                return length > 0 && Encoding.UTF8.GetString(target, 0, length) == Path.GetFullPath(path);
            });
        }

        [Fact]
        public void OpenWithOtherLabelsFailsAndClosesTheFile()
        {
            string folder = Path.Combine(m_fixture.Env.ProjectPath, Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            EnviObj env = m_fixture.Env;
            Assert.True(new SQLiteDB(ref env).CreateFile(folder, "bare.db", new List<DBLabel>()).Success);
            string path = Path.Combine(folder, "bare.db");
            Assert.Equal(0, OpenHandles(path));
            Guid id;
            Assert.Equal((int)RT_CODE.RTC_CATEGORY_IS_NOT_EXIST, new DBLayer(env).OpenDB(path, Labels(), false, out id).RetCode);
            Assert.Equal(0, OpenHandles(path));
        }

        [Fact]
        public void CreateWithoutTheSchemaLeavesNoFile()
        {
            string script = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "WCSQL.sql");
            string folder = Path.Combine(m_fixture.Env.ProjectPath, Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            EnviObj env = m_fixture.Env;
            File.Move(script, script + ".away");
            try
            {
                Assert.Equal((int)RT_CODE.RTC_CREATE_TABLE_ERROR, new SQLiteDB(ref env).CreateFile(folder, "cards.db", Labels()).RetCode);
            }
            finally
            {
                File.Move(script + ".away", script);
            }
            Assert.False(File.Exists(Path.Combine(folder, "cards.db")));
            DBLayer layer = new DBLayer(env);
            Guid id;
            Assert.True(layer.CreateDB(folder, "cards.db", Labels(), out id).Success);
            List<Category> categories;
            Assert.True(layer.GetAllCategory(id, out categories).Success);
            Assert.Equal(2, categories.Count);
        }

        [Fact]
        public void CloseAFileOfAnyExtension()
        {
            CardDatabase db = new CardDatabase(m_fixture.Env, "cards.wcsqlite");
            Assert.True(db.Layer.CloseDB(db.ID));
            Assert.True(db.Reopen().Success);
        }

        [Fact]
        public void FailedOpenLeavesNoConnection()
        {
            CardDatabase db = new CardDatabase(m_fixture.Env);
            Assert.True(db.Layer.ChangePassword(db.ID, "secret").Success);
            Assert.True(db.Layer.CloseDB(db.ID));
            EnviObj env = m_fixture.Env;
            SQLiteDB file = new SQLiteDB(ref env);
            Assert.False(file.OpenFile(db.Path, "wrong").Success);
            string version;
            Assert.Equal((int)RT_CODE.RTC_DB_CONNECTION_ERROR, file.GetDataBaseVersion(out version).RetCode);
        }

        [Fact]
        public void SetCardRefusesACategoryWithoutIDOrName()
        {
            CardDatabase db = new CardDatabase(m_fixture.Env);
            WSCard card = db.GetCard(db.AddCard("Ann", "Acme").CardID);
            card.Category.RemoveAll();
            card.Category.AddCate(null, null);
            Assert.Equal((int)RT_CODE.RTC_CARD_INVALID, db.Layer.SetCard(db.ID, card).RetCode);
        }

        [Fact]
        public void SetCardKeepsTheCreationTime()
        {
            CardDatabase db = new CardDatabase(m_fixture.Env);
            WSCard card = db.GetCard(db.AddCard("Ann", "Acme").CardID);
            DateTime created = card.CreateTime;
            card.CreateTime = created.AddYears(-3);
            Assert.True(db.Layer.SetCard(db.ID, card).Success);
            Assert.Equal(created, db.GetCard(card.CardID).CreateTime);
            // A company card's field rows are all deleted and written again, its creation time with them.
            card.UserFor = CARD_USE_FOR.WSCARD_USE_FOR_COMPANY;
            Assert.True(db.Layer.SetCard(db.ID, card).Success);
            Assert.Equal(card.CreateTime, db.GetCard(card.CardID).CreateTime);
            // When they can't be written again, the old rows stay.
            Assert.True(db.DB.ExCuteComand("Create Trigger RefuseFields Before Insert On Fields Begin Select Raise(Abort, 'refused'); End;").Success);
            Assert.False(db.Layer.SetCard(db.ID, card).Success);
            Assert.Equal("Ann", db.GetCard(card.CardID).Name[0].FirstName);
        }

        [Fact]
        public void CategoryChangeWithoutTimeRollsBackWhenTheLabelCantBeWritten()
        {
            CardDatabase db = new CardDatabase(m_fixture.Env);
            WSCard card = db.AddCard("Ann", "Acme", null, "Clients");
            Assert.True(db.DB.ExCuteComand("Delete From Fields Where FieldID = " + (int)WCFieldID.LabelID + ";").Success);
            WSCard moved = db.GetCard(card.CardID);
            moved.Category.RemoveAll();
            moved.Category.AddCate(Unfiled, null);
            Assert.False(db.Layer.ModifyCardCategoryWithoutTime(db.ID, moved).Success);
            Assert.Equal(card.Category[0].ID, db.GetCard(card.CardID).Category[0].ID);
            Assert.True(db.Layer.BeginTransaction(db.ID).Success);
            Assert.True(db.Layer.EndTransaction(db.ID).Success);
        }

        [Fact]
        public void DeletesBeginTheTransactionTheyEnd()
        {
            CardDatabase db = new CardDatabase(m_fixture.Env);
            string log = Path.Combine(m_fixture.Env.TempPath, "WSLog.txt");
            Func<int> unbegun = () => File.ReadAllLines(log).Count(l => l.Contains("SqlTransHD is null"));
            int before = unbegun();
            Assert.True(new Accounts(db.DB).DeleteAccount(new Accounts { AccountID = "a1" }).Success);
            Assert.True(new CardShareAccount(db.DB).DeleteCardShareAccount("c1").Success);
            Assert.True(new CardModifyAction(db.DB).DeleteCardModifyActionforList("'c1'").Success);
            Assert.True(new CardModifyAction(db.DB).DeleteAllCardModifyAction().Success);
            Assert.True(new CategoryModifyAction(db.DB).DeleteAllCategoryModifyAction().Success);
            Assert.True(new SecretaryContact(db.DB).AddContact(new SecretaryContact { ContactID = "c1", CategoryID = "s1", LabelID = 32 }).Success);
            Assert.Equal(before, unbegun());
        }

        [Fact]
        public void CategoryChangeLogKeepsTheCulture()
        {
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            try
            {
                Thread.CurrentThread.CurrentCulture = new CultureInfo("ar-SA");
                List<CategoryModifyAction> actions;
                Assert.True(new CategoryModifyAction(new CardDatabase(m_fixture.Env).DB).GetAllCategoryModifyActionByAction(out actions, 1).Success);
                Assert.Equal("ar-SA", Thread.CurrentThread.CurrentCulture.Name);
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        [Fact]
        public void CategoryIDsMatchWhole()
        {
            CardDatabase db = new CardDatabase(m_fixture.Env);
            Assert.True(db.Layer.AddCategory(db.ID, WCLabelID.LABEL_LOCAL, "12", "Twelve").Success);
            Assert.True(db.Layer.AddCategory(db.ID, WCLabelID.LABEL_LOCAL, "123", "Hundred").Success);
            Assert.Equal((int)DBResult.Category_Parent_Hint, db.Layer.AddCategory(db.ID, WCLabelID.LABEL_LOCAL, new List<Category> { new Category { CategoryID = "4", CategoryName = "Four", ParentID = "2" } }).RetCode);
            Assert.True(db.Layer.SetCategoryName(db.ID, (int)WCLabelID.LABEL_LOCAL, "12", "Dozen").Success);
            Assert.True(db.DB.category.SetCategoryParentID("12", "123").Success);
            Assert.True(db.Layer.DeleteCategory(db.ID, "12").Success);
            List<Category> categories;
            Assert.True(db.Layer.GetAllCategoryByLabel(db.ID, WCLabelID.LABEL_LOCAL, out categories).Success);
            Category hundred = categories.Single(c => c.CategoryID == "123");
            Assert.Equal("Hundred", hundred.CategoryName);
            Assert.Equal(Root, hundred.ParentID);
        }
    }
}
