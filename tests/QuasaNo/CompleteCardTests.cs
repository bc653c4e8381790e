using System;
using System.Collections.Generic;
using System.Linq;
using QuasaNo;
using Xunit;

namespace Tests.QuasaNo
{
    public class CompleteCardTests
    {
        [Fact]
        public void ConvertToOfficeTypeConvertsACardWithoutIMs()
        {
            CompleteCard card = new CompleteCard { Card_ID = "card-1", Note = "met at the fair" };
            card.CategoryID.Add("Clients");
            Contact contact = new Contact { businessPhones = new List<string>(), homePhones = new List<string>() };
            OfficeExtension extension = new OfficeExtension();
            card.ConvertToOfficeType(ref contact, ref extension);
            Assert.Equal("met at the fair", contact.personalNotes);
            Assert.Equal("card-1", extension.Card_ID);
            // Merged back, the contact's categories take the card's place.
            card.MergeToCardType(contact, extension);
            Assert.Equal(new[] { "Clients" }, card.CategoryID);
        }

        [Fact]
        public void BirthdayKeepsItsDateWestOfUtcAndAMissingOneStaysMissing()
        {
            string zone = Environment.GetEnvironmentVariable("TZ");
            Environment.SetEnvironmentVariable("TZ", "America/New_York");
            TimeZoneInfo.ClearCachedData();
            try
            {
                // The birthday as a contact comes back from Graph.
                CompleteCard card = new CompleteCard();
                card.MergeToCardType(new Contact { birthday = "1980-02-03T00:00:00Z" }, new OfficeExtension());
                Contact contact = new Contact();
                OfficeExtension extension = new OfficeExtension();
                card.ConvertToOfficeType(ref contact, ref extension);
                Assert.Equal("1980-02-03", contact.birthday);
                Assert.Equal("1980-02-03", new WritableContact(new Contact { birthday = "1980-02-03T00:00:00Z" }).birthday);

                card.MergeToCardType(new Contact(), new OfficeExtension());
                card.ConvertToOfficeType(ref contact, ref extension);
                Assert.Null(contact.birthday);
            }
            finally
            {
                Environment.SetEnvironmentVariable("TZ", zone);
                TimeZoneInfo.ClearCachedData();
            }
        }

        [Fact]
        public void ScannedCardMergeTakesThePlacesOfWhatItMergedBefore()
        {
            Contact contact = new Contact
            {
                businessPhones = new List<string> { "100" }, homePhones = new List<string>(), mobilePhone = "200",
                homeAddress = new Address(), businessAddress = new Address("Main St", "Taipei", null, "Taiwan", "110"), otherAddress = new Address(),
                emailAddresses = new List<EmailAddress> { new EmailAddress("Ann", "ann@lee.test") }, imAddresses = new List<string> { "ann" }
            };
            WCContactData scanned = new WCContactData { data = new WCContactData.Data() };
            scanned.MergeToCardType(contact, ref scanned);
            scanned.data.phones.Add(new WCContactData.Phone { type = WCContactData.PHONETYPE.HOME_FAX, value = "300" });
            scanned.MergeToCardType(contact, ref scanned);
            Assert.Equal(new[] { "100", "200", "300" }, scanned.data.phones.Select(p => p.value).OrderBy(v => v));
            Assert.Equal(3, scanned.data.addresses.Count);
            Assert.Single(scanned.data.emails);
            Assert.Single(scanned.data.urls);
            Assert.Single(scanned.data.ims);
        }

        [Fact]
        public void ScannedCardListsAndContactAddressesThatAreMissingReadAsEmpty()
        {
            WCContactData scanned = new WCContactData { data = new WCContactData.Data() };
            scanned.MergeToCardType(new Contact { personalNotes = "met at the fair" }, ref scanned);
            Assert.Equal("met at the fair", scanned.data.note);

            scanned.data = new WCContactData.Data { phones = new List<WCContactData.Phone> { new WCContactData.Phone { type = WCContactData.PHONETYPE.CELL, value = "200" } } };
            Contact contact = new Contact { emailAddresses = new List<EmailAddress>() };
            new CompleteCard().ConvertToOfficeType(ref contact, ref scanned);
            Assert.Equal("200", contact.mobilePhone);
        }
    }
}
