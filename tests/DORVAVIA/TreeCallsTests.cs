using System.Collections.Generic;
using System.Linq;
using System.Threading;
using DORVAVIA;
using WSBKernel;
using Xunit;
using static Tests.DORVAVIA.CardDatabase;

namespace Tests.DORVAVIA
{
    /// <summary>
    /// The DBLayer calls the category tree panel makes to keep the server's categories in the card
    /// database.
    /// </summary>
    [Collection("Kernel")]
    public class TreeCallsTests
    {
        private readonly Tests.WSBKernel.KernelFixture m_fixture;

        public TreeCallsTests(Tests.WSBKernel.KernelFixture fixture)
        {
            m_fixture = fixture;
        }

        private static Category Row(string id, string parent)
        {
            return new Category { CategoryID = id, CategoryName = id, ParentID = parent };
        }

        [Fact]
        public void ServerCategoriesAreReplacedKeepingTheCards()
        {
            CardDatabase db = new CardDatabase(m_fixture.Env);
            Assert.True(db.Layer.AddCategory(db.ID, WCLabelID.LABEL_LOCAL, new List<Category> { Row("child", "top"), Row("top", Root), Row("child", "top") }, false).Success);
            WSCard card = db.AddCard("Ann", "Acme", "child", "child");
            int number = 0;
            Assert.True(db.Layer.GetCardNumber(db.ID, (int)WCLabelID.LABEL_LOCAL, "child", ref number, card.CardID).Success);
            Assert.Equal(0, number);
            Assert.True(db.Layer.GetCardNumber(db.ID, (int)WCLabelID.LABEL_LOCAL, "child", ref number, "owner", true).Success);
            Assert.Equal(1, number);

            Assert.True(db.Layer.DeleteCategorybyID(db.ID, "'top','child','" + Unfiled + "'").Success);
            Assert.False(db.Layer.IsCategoryExist(db.ID, "child").Success);
            Assert.True(db.Layer.IsCategoryExist(db.ID, Unfiled).Success);
            Assert.Equal("child", db.GetCard(card.CardID).Category[0].ID);

            Callbacks callbacks = new Callbacks();
            int ends = 0;
            db.Layer.InitialQueryCondiction();
            db.Layer.SetQueryLabelID(WCLabelID.LABEL_LOCAL);
            QueryCondiction query = db.Layer.CompleteQueryCondiction(db.Layer.SetQueryCondiction(new WSField(WCFieldID.CategoryID, "child"), Compare_Condiction.EQUAL));
            Assert.True(db.Layer.GetCard(db.ID, query, System.Guid.NewGuid(), callbacks.OnCard, () => Interlocked.Increment(ref ends)).Success);
            Assert.Equal(new[] { card.CardID }, callbacks.Wait().Select(c => c.CardID));
            Assert.True(SpinWait.SpinUntil(() => Volatile.Read(ref ends) == 1, 5000));
        }

        [Fact]
        public void FavouriteAndUncheckedCardsAreCountedAndListed()
        {
            CardDatabase db = new CardDatabase(m_fixture.Env);
            WSCard card = db.AddCard("Ann", "Acme");
            db.AddCard("Bob", "Bolt");
            Assert.True(db.DB.ExCuteComand("Update Contact Set Favorite = 0, Status = 0 Where rowid = 1;").Success);
            foreach (string column in new[] { "Favorite", "Status" })
            {
                int number = 0;
                Assert.True(db.Layer.GetCardNumber(db.ID, new QueryCondiction("Select count(*) From Contact Where " + column + " = 0 and LabelID=1;"), ref number).Success);
                Assert.Equal(1, number);
            }
            Callbacks found = new Callbacks();
            Assert.True(db.Layer.GetCard(db.ID, new QueryCondiction("Status = 0 and LabelID = 1"), System.Guid.NewGuid(), found.OnCard).Success);
            Assert.Equal(new[] { card.CardID }, found.Wait().Select(c => c.CardID));
        }
    }
}
