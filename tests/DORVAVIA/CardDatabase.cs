using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using DORVAVIA;
using WSBKernel;
using WSBUtility;
using Xunit;
using Tests.WSBKernel;
using WSAMain;

namespace Tests.DORVAVIA
{
    /// <summary>
    /// A new card database, created and opened as the program's start does (CardDatabaseStart);
    /// and the card callbacks of the background reads, collected.
    /// </summary>
    public class CardDatabase
    {
        public static readonly string Root = WCSpecCategory.ConvertID2String(WCSpecCate.SPCATE_LOCAL_ROOT);
        public static readonly string Unfiled = WCSpecCategory.ConvertID2String(WCSpecCate.SPCATE_LOCAL_UNFILED);
        public static readonly string RecycleBin = WCSpecCategory.ConvertID2String(WCSpecCate.SPCATE_LOCAL_RECYCLEBIN);

        public readonly DBLayer Layer;
        public readonly string Folder;
        public readonly string Path;
        public Guid ID;

        /// <summary>
        /// With a file name, DBLayer creates the database under that name instead.
        /// </summary>
        public CardDatabase(EnviObj env, string fileName = null)
        {
            Folder = System.IO.Path.Combine(env.ProjectPath, Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Folder);
            Layer = new DBLayer(env);
            WSResult result = fileName == null ? CardDatabaseStart.Open(Layer, Folder, out ID) : Layer.CreateDB(Folder, fileName, Labels(), out ID);
            Assert.True(result.Success, result.RetMsg);
            Path = Layer.GetDBFullPath(ID);
        }

        /// <summary>
        /// Closes the database if it is open and opens it again, with the password if one is given.
        /// </summary>
        public WSResult Reopen(string password = null)
        {
            if (Layer.IsDBConnected(ID))
                Assert.True(Layer.CloseDB(ID));
            return Layer.OpenDB(Path, Labels(), false, out ID, password);
        }

        public SQLiteDB DB => Layer.GetDB(ID);

        public static List<DBLabel> Labels()
        {
            return CardDatabaseStart.Labels();
        }

        public WSCard AddCard(string firstName, string company, string categoryID = null, string categoryName = null)
        {
            WSCard card = KernelFixture.NewCard(firstName, "Lee", company);
            card.LabelID = WCLabelID.LABEL_LOCAL;
            if (categoryID != null || categoryName != null)
                card.Category.AddCate(categoryID, categoryName);
            WSResult result = Layer.AddCard(ID, card, true, true);
            Assert.True(result.Success, result.RetMsg);
            return card;
        }

        public WSCard GetCard(string cardID, int bDelete = 0)
        {
            WSCard card;
            Assert.True(Layer.GetCard(ID, cardID, out card, bDelete).Success);
            return card;
        }

        public int Count(string categoryID)
        {
            int number = 0;
            Assert.True(Layer.GetCardNumber(ID, (int)WCLabelID.LABEL_LOCAL, categoryID, ref number).Success);
            return number;
        }

        /// <summary>
        /// Collects what a background read hands back until its closing callback.
        /// </summary>
        public class Callbacks
        {
            private readonly ManualResetEvent m_done = new ManualResetEvent(false);
            public readonly List<WSCard> Cards = new List<WSCard>();
            public readonly List<SQLCommandState> States = new List<SQLCommandState>();

            public void OnCard(Guid queryID, ref WSCard card, SQLCommandState state, bool bEnd)
            {
                States.Add(state);
                if (card != null)
                    Cards.Add(card);
                if (bEnd || state == SQLCommandState.COMMAND_SUSPEND)
                    m_done.Set();
            }

            public List<WSCard> Wait()
            {
                Assert.True(m_done.WaitOne(10000), "no closing callback");
                return Cards;
            }
        }
    }
}
