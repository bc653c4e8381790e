using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DORVAVIA;
using Tests.WSBKernel;
using WebApiLib;
using WSBKernel;
using WSBSystem;
using Xunit;

namespace Tests.WSBSystem
{
    /// <summary>
    /// The app core as the program sets it up: one WSSystem over the kernel's folders.
    /// </summary>
    [Collection("Kernel")]
    public class AppCoreTests
    {
        private readonly KernelFixture m_fixture;

        public AppCoreTests(KernelFixture fixture)
        {
            m_fixture = fixture;
        }

        [Fact]
        public void ProjectSettingsAreSavedAndReadBack()
        {
            Guid dbid = Guid.NewGuid();
            WSSystem system = new WSSystem(m_fixture.Env);
            system.OpenProject(null, dbid);
            system.GetCurrProject().CategorySeqInfo = new List<CategorySeqGroup>
            {
                new CategorySeqGroup { CategoryID = "b", CategoryName = "Suppliers", Seq = 0 },
                new CategorySeqGroup { CategoryID = "a", CategoryName = "Clients", Seq = 1 },
            };
            DateTime emptied = new DateTime(2024, 5, 6, 7, 8, 9);
            system.SetLastCleanRecycleBinTime(emptied);
            system.GetCurrProject().SetSettingValue("PinnedCategory.setting", new List<string> { "b", "a" });

            WSSystem restarted = new WSSystem(m_fixture.Env);
            restarted.OpenProject(null, dbid);
            Assert.Equal(new[] { "b:Suppliers:0", "a:Clients:1" }, restarted.GetGlobalObj().GetCategorySeqInfo.Select(g => g.CategoryID + ":" + g.CategoryName + ":" + g.Seq));
            Assert.Equal(emptied, restarted.GetCurrProject().LastCleanRecycleBinTime);
            List<string> pinned = null;
            Assert.True(restarted.GetCurrProject().GetSettingValue("PinnedCategory.setting", ref pinned));
            Assert.Equal(new[] { "b", "a" }, pinned);
        }

        [Fact]
        public void UIStringsAreReadWhateverTheCaseOfTheTableName()
        {
            WSSystem system = new WSSystem(m_fixture.Env);
            Assert.Equal("OK", system.GetUIString("WSAUtilityUI.MLG", 34));
            Assert.Equal("Cancel", system.GetUIString("WSACATEGORY.MLG", 8));
            Assert.Equal("", system.GetUIString("wsacategory.mlg", 9999));
        }

        [Fact]
        public void SharedCardsComePageByPageIntoTheCardCollection()
        {
            WSSystem system = new WSSystem(m_fixture.Env);
            CloudService server = new CloudService(Path.Combine(m_fixture.Env.TempPath, Guid.NewGuid() + ".xml"));
            server.SignIn("Owner");
            WebService web = new WebService(server);
            string me = server.Store.accounts.Find(a => a.name == Environment.UserName).guid;
            string owner = server.Store.accounts.Find(a => a.name == "Owner").guid;
            foreach (string name in new[] { "Eve", "Bob", "Dan", "Ann", "Cat" })
                server.Store.contacts.Add(new SharedContact { guid = name, ownerAccountGuid = owner, sharedToAccountGuid = me, lastName = name, sharedTime = DateTime.Now });

            WAGetSharedContactsConfig config = new WAGetSharedContactsConfig
            {
                accountGuid = owner,
                pageInfo = new WAGetSharedContactsConfig.PageInfo { ascendingOrder = true, fieldOrderBy = WACONTACTORDERBY.WACONTACTORDERBY_LAST_NAME, numberPerPage = 2, pageIndex = 1 },
            };
            Assert.True(web.GetPublicContactInfo().GetSharedContactsByAccount(config, out web.list_SharedContacts).Success);
            web.GetPublicContactInfo().ProductCommpanyCardList();
            Assert.Equal(new[] { "Cat", "Dan" }, web.list_SharedContacts.Select(c => c.CardID));

            CardCollection cards = system.GetGlobalObj().CardCollection;
            Assert.Empty(cards.GetSelectCards());
            web.list_SharedContacts[1].IsCheck = true;
            Assert.Equal("Dan", cards.GetSelectCards().Single().Name[0].LastName);
            cards.Clear();
            Assert.Empty(cards.GetSelectCards());
        }

        [Fact]
        public void TheUncategorisedNodeListsOnlyTheAccountsCardsInNoFolder()
        {
            CloudService server = new CloudService(Path.Combine(m_fixture.Env.TempPath, Guid.NewGuid() + ".xml"));
            server.SignIn("Owner");
            WebService web = new WebService(server);
            string me = server.Store.accounts.Find(a => a.name == Environment.UserName).guid;
            string owner = server.Store.accounts.Find(a => a.name == "Owner").guid;
            server.Store.contacts.Add(new SharedContact { guid = "Ann", ownerAccountGuid = owner, sharedToAccountGuid = me, sharedTime = DateTime.Now });
            server.Store.contacts.Add(new SharedContact { guid = "Bob", ownerAccountGuid = owner, sharedToAccountGuid = me, sharedTime = DateTime.Now, categoryGuids = { "folder" } });

            WAGetSharedContactsConfig config = new WAGetSharedContactsConfig
            {
                accountGuid = owner,
                CategoryID = PublicCategoryType.UNCATEGORY_CARD + owner,
                pageInfo = new WAGetSharedContactsConfig.PageInfo { ascendingOrder = true, numberPerPage = 10 },
            };
            List<WSCard> cards;
            Assert.True(web.GetPublicContactInfo().GetSharedContactsByAccount(config, out cards).Success);
            Assert.Equal(new[] { "Ann" }, cards.Select(c => c.CardID));
            config.accountGuid = null;
            config.CategoryID = "shared";
            Assert.True(web.GetPublicContactInfo().GetSharedContactsByAccount(config, out cards).Success);
            Assert.Equal(2, cards.Count);
        }
    }
}
