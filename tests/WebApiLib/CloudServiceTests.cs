using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using WebApiLib;
using Xunit;
using SortField = WebApiLib.SearchContactVo.CONTACTSIMPLEINFOSORTFIELD;

namespace Tests.WebApiLib
{
    /// <summary>
    /// The replacement of the cloud service: its rules and status codes.
    /// </summary>
    public class CloudServiceTests
    {
        private readonly string m_path = Path.Combine(Path.GetTempPath(), "cloud-" + Guid.NewGuid() + ".xml");
        private readonly CloudService m_server;
        private readonly string m_token;
        private readonly string m_owner;

        public CloudServiceTests()
        {
            m_server = new CloudService(m_path);
            m_server.SignIn("Owner");
            m_token = m_server.SignIn("Me");
            m_owner = m_server.Store.accounts[0].guid;
            string me = m_server.Store.accounts[1].guid;
            m_server.Store.categories.Add(new CloudCategory { guid = "clients", name = "Clients", ownerAccountGuid = m_owner });
            m_server.Store.categories.Add(new CloudCategory { guid = "theirs", name = "Theirs", ownerAccountGuid = me });
            Share("Ann", "Lee", "Lee Trading", DateTime.Now, "clients");
            Share("Bob", "Kim", "Kim Foods", DateTime.Now.AddDays(-1));
            Share("Cid", "Ng", "Lee Trading", DateTime.Now.AddDays(-5), "clients");
        }

        private void Share(string firstName, string lastName, string company, DateTime sharedTime, params string[] categories)
        {
            m_server.Store.contacts.Add(new SharedContact
            {
                guid = firstName, ownerAccountGuid = m_owner, sharedToAccountGuid = m_server.Store.accounts[1].guid,
                firstName = firstName, lastName = lastName, company = company, sharedTime = sharedTime, categoryGuids = categories.ToList(),
            });
        }

        private string[] Shared(string owner, string category, string timeStart = null, string timeEnd = null)
        {
            Assert.Equal(CloudService.OK, m_server.GetSharedContacts(m_token, owner, category, timeStart, timeEnd, SortField.CONTACTSIMPLEINFO_SORTBY_FIRSTNAME, true, 0, 10, out List<SharedContact> page));
            return page.Select(c => c.guid).ToArray();
        }

        [Fact]
        public void OnlyASignedInAccountIsServedAndItStaysSignedIn()
        {
            Assert.Equal(CloudService.OK, new CloudService(m_path).CheckToken(m_token));
            Assert.Equal(CloudService.UNAUTHORIZED, m_server.CheckToken("expired"));
            Assert.Equal(CloudService.UNAUTHORIZED, m_server.GetSharedContacts("expired", null, null, null, null, 0, true, 0, 10, out _));
            Assert.Equal(CloudService.UNAUTHORIZED, m_server.SearchSharedContacts(null, "Lee", null, 0, true, 0, 10, out _));
            Assert.Equal(CloudService.UNAUTHORIZED, m_server.SetCateOrderSyncTime("expired", null));
        }

        [Fact]
        public void SharesAreFoundByAccountAndByTheAccountsOwnCategory()
        {
            Assert.Equal(new[] { "Ann", "Bob", "Cid" }, Shared(null, null));
            Assert.Equal(new[] { "Ann", "Cid" }, Shared(m_owner, "clients"));
            Assert.Equal(CloudService.NOT_FOUND, m_server.GetSharedContacts(m_token, "nobody", null, null, null, 0, true, 0, 10, out _));
            Assert.Equal(CloudService.NOT_FOUND, m_server.GetSharedContacts(m_token, m_owner, "theirs", null, null, 0, true, 0, 10, out _));
            Assert.Equal(CloudService.NOT_FOUND, m_server.GetSharedContacts(m_token, m_owner, "gone", null, null, 0, true, 0, 10, out _));
        }

        [Fact]
        public void SharedTimeFilterSortAndSearch()
        {
            string today = DateTime.Now.ToString("yyyy-MM-dd"), yesterday = DateTime.Now.AddDays(-1).ToString("yyyy-MM-dd");
            Assert.Equal(new[] { "Bob" }, Shared(m_owner, null, yesterday, today));
            Assert.Equal(new[] { "Ann", "Bob" }, Shared(m_owner, null, yesterday));

            m_server.SearchSharedContacts(m_token, "lee", null, SortField.CONTACTSIMPLEINFO_SORTBY_LASTNAME, false, 0, 10, out List<SharedContact> found);
            Assert.Equal(new[] { "Cid", "Ann" }, found.Select(c => c.guid));
            m_server.SearchSharedContacts(m_token, null, new SearchContactVo { company = "trading", lastName = "ng" }, 0, true, 0, 10, out found);
            Assert.Equal("Cid", found.Single().guid);
        }
    }
}
