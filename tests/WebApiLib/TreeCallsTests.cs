using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using WebApiLib;
using Xunit;

namespace Tests.WebApiLib
{
    /// <summary>
    /// The rules of the cloud service's replacement for the calls of the category tree panel.
    /// </summary>
    public class TreeCallsTests
    {
        private readonly CloudService m_Service = new CloudService(Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml"));

        private string Create(string token, string owner, string name, string parent)
        {
            string guid;
            Assert.Equal(CloudService.OK, m_Service.CreateCategory(token, new CreateCategoryVo { name = name, parentCategoryGuid = parent, ownerAccountGuid = owner }, out guid));
            return guid;
        }

        private int Create(string token, string owner, string name, string parent, out string guid)
        {
            return m_Service.CreateCategory(token, new CreateCategoryVo { name = name, parentCategoryGuid = parent, ownerAccountGuid = owner }, out guid);
        }

        private string AccountGuid(string token)
        {
            CloudAccount account;
            m_Service.GetAccountInfo(token, out account);
            return account.guid;
        }

        [Fact]
        public void CategoriesKeepDepthNamesAndContents()
        {
            m_Service.DefaultCategoryGuids = new[] { "all", "fav", "other" };
            string ann = m_Service.SignIn("ann"), me = AccountGuid(ann), guid;
            GetOneLayerListResult list;
            Assert.Equal(CloudService.OK, m_Service.GetAllByAccount(ann, me, out list));
            Assert.Equal(new[] { "all", "fav", "other" }, list.data.Select(d => d.guid));
            Assert.Equal(CATEGORYTYPE.ALL_CATEGORY, list.data[0].categoryType);
            string bob = m_Service.SignIn("bob");
            Assert.Equal(CloudService.OK, m_Service.GetAllByAccount(bob, AccountGuid(bob), out list));
            Assert.Empty(list.data.Select(d => d.guid).Intersect(new[] { "all", "fav", "other" }));

            string one = Create(ann, me, "One", null), two = Create(ann, me, "Two", one), three = Create(ann, me, "Three", two);
            Assert.Equal(CloudService.OK, m_Service.GetAllByAccount(ann, me, out list));
            Assert.Equal(one, list.data.Find(d => d.guid == two).parentCategoryGuid);
            Assert.Equal(CloudService.TOO_DEEP, Create(ann, me, "Four", three, out guid));
            Assert.Equal(CloudService.DUPLICATE, Create(ann, me, "Two", one, out guid));
            Assert.Equal(CloudService.NOT_FOUND, Create(ann, me, "X", "gone", out guid));
            Assert.Equal(CloudService.UNAUTHORIZED, Create("bad token", me, "X", null, out guid));

            string side = Create(ann, me, "Side", null);
            Assert.Equal(CloudService.DUPLICATE, m_Service.UpdateCategoryName(ann, side, "One"));
            Assert.Equal(CloudService.FORBIDDEN, m_Service.UpdateCategoryName(ann, "all", "Everything"));
            Assert.Equal(CloudService.FORBIDDEN, m_Service.Categorymove(ann, one, three, me));
            Assert.Equal(CloudService.TOO_DEEP, m_Service.Categorymove(ann, one, side, me));
            Assert.Equal(CloudService.OK, m_Service.Categorymove(ann, three, side, me));
            Assert.Equal(CloudService.NOT_EMPTY, m_Service.DeleteCategory(ann, side));
            Assert.Equal(CloudService.OK, m_Service.DeleteCategory(ann, three));
            Assert.Equal(CloudService.NOT_FOUND, m_Service.DeleteCategory(ann, three));
        }

        [Fact]
        public void PinsKeepTheirOrder()
        {
            string ann = m_Service.SignIn("ann"), me = AccountGuid(ann);
            string a = Create(ann, me, "A", null), b = Create(ann, me, "B", null), c = Create(ann, me, "C", null);
            Assert.Equal(CloudService.OK, m_Service.ToggleCategories(ann, new ToggleCategoriesVo { list = new List<string> { b, a, c }, setAsToggled = true }));
            Assert.Equal(CloudService.OK, m_Service.SetOrderForToggledCategories(ann, new SetOrderForToggledCategoriesVo { list = new List<string> { c, a, b } }));
            Assert.Equal(CloudService.OK, m_Service.ToggleCategories(ann, new ToggleCategoriesVo { list = new List<string> { a }, setAsToggled = false }));
            Assert.Equal(CloudService.OK, m_Service.ToggleCategories(ann, new ToggleCategoriesVo { list = new List<string> { a }, setAsToggled = true }));
            GetOneLayerListResult pinned;
            Assert.Equal(CloudService.OK, m_Service.GetToggledList(ann, out pinned));
            Assert.Equal(new[] { c, b, a }, pinned.data.Select(d => d.guid));

            Assert.Equal(CloudService.NOT_FOUND, m_Service.ToggleCategories(ann, new ToggleCategoriesVo { list = new List<string> { "gone" }, setAsToggled = true }));
            Assert.Equal(CloudService.NOT_FOUND, m_Service.SetOrderForToggledCategories(ann, new SetOrderForToggledCategoriesVo { list = new List<string> { Create(ann, me, "D", null) } }));
        }

        [Fact]
        public void SharesAndSecretariesOpenAnotherAccount()
        {
            string bob = m_Service.SignIn("bob"), ann = m_Service.SignIn("ann"), carl = m_Service.SignIn("carl"), bobGuid = AccountGuid(bob), annGuid = AccountGuid(ann), guid;
            string clients = Create(bob, bobGuid, "Clients", null);
            GetOneLayerListResult list;
            Assert.Equal(CloudService.NOT_FOUND, m_Service.GetAllByAccount(ann, bobGuid, out list));
            Assert.Equal(CloudService.OK, m_Service.ShareContacts(bob, "ann", new List<SharedContact>
            {
                new SharedContact { guid = "1", firstName = "Cy", categoryGuids = { clients } },
                new SharedContact { guid = "2", firstName = "Di", categoryGuids = { clients } },
                new SharedContact { guid = "3", firstName = "Ed" },
            }));
            Assert.Equal(CloudService.NOT_FOUND, m_Service.ShareContacts(bob, "nobody", new List<SharedContact>()));

            List<CloudAccount> sharing;
            int count;
            Assert.Equal(CloudService.OK, m_Service.GetShareToMeAccounts(ann, out sharing));
            Assert.Equal(new[] { bobGuid }, sharing.Select(a => a.guid));
            Assert.Equal(CloudService.OK, m_Service.GetContactNumberSharedByAll(ann, out count));
            Assert.Equal(3, count);
            Assert.Equal(CloudService.OK, m_Service.GetContactNumberSharedByAccountUncategory(ann, bobGuid, out count));
            Assert.Equal(1, count);
            Assert.Equal(CloudService.OK, m_Service.GetAllByAccount(ann, bobGuid, out list));
            string root = list.data.Find(d => d.categoryType == CATEGORYTYPE.ROOT).guid;
            GetContactNumberSharedByCategoriesResult counts;
            Assert.Equal(CloudService.OK, m_Service.GetContactNumberSharedByCategories(ann, new GetContactNumberSharedByCategoriesVo { categoryOwnerGuid = bobGuid, categoryGuids = new List<string> { root, clients, "gone" } }, out counts));
            Assert.Equal(new[] { 2, 2, 0 }, counts.data.Select(d => d.data));
            Assert.Equal(CloudService.NOT_FOUND, Create(ann, bobGuid, "Mine", null, out guid));
            Assert.Equal(CloudService.NOT_FOUND, m_Service.GetAllByAccount(carl, bobGuid, out list));

            m_Service.Store.accounts.Find(a => a.guid == bobGuid).secretaryGuids.Add(annGuid);
            Dictionary<string, UserAccountsData.Datum> bosses;
            Assert.Equal(CloudService.OK, m_Service.GetSecretaryOfAccounts(ann, out bosses));
            Assert.Equal(new[] { bobGuid }, bosses.Keys);
            guid = Create(ann, bobGuid, "From Ann", null);
            Assert.Equal(CloudService.OK, m_Service.GetAllByAccount(bob, bobGuid, out list));
            Assert.Equal(annGuid, list.data.Find(d => d.guid == guid).secretaryAccountGuid);
        }
    }
}
