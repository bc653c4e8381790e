using System.Collections.Generic;
using QuasaNo;
using Xunit;

namespace Tests.QuasaNo
{
    public class CompleteCardTests
    {
        [Fact]
        public void ConvertAndMergeKeepNameCompanyAndEmail()
        {
            var card = new CompleteCard();
            card.NameField.Names = new List<string> { "Ann Lee" };
            card.CompanyField.Companys = new List<string> { "Lee Trading" };
            card.EmailField.Home_Emails = new List<EmailAddress> { new EmailAddress { name = "Ann", address = "ann@lee.test" } };

            var contact = new Contact();
            var extension = new OfficeExtension();
            card.ConvertToOfficeType(ref contact, ref extension);
            Assert.Equal("Ann Lee", contact.displayName);
            Assert.Equal("Lee Trading", contact.companyName);

            var back = new CompleteCard();
            back.MergeToCardType(contact, extension);
            Assert.Equal("Ann Lee", back.NameField.Names[0]);
            Assert.Equal("Lee Trading", back.CompanyField.Companys[0]);
            Assert.Equal("ann@lee.test", back.EmailField.Home_Emails[0].address);
        }
    }
}
