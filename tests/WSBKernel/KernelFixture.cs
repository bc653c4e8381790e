using System;
using System.IO;
using WSAMain;
using WSBKernel;
using WSBUtility;
using Xunit;

namespace Tests.WSBKernel
{
    /// <summary>
    /// The kernel set up once, as the program's start does, over a fresh project folder.
    /// </summary>
    public class KernelFixture
    {
        public EnviObj Env { get; } = KernelStart.Init(Path.Combine(Path.GetTempPath(), "cards-tests-" + Guid.NewGuid().ToString("N")));

        public static WSCard NewCard(string firstName = null, string lastName = null, string company = null)
        {
            WSCard card = new WSCard(CARD_USE_FOR.CUF_INSTER_TO_DB);
            card.SetFieldString(WCFieldID.First_Name1, firstName);
            card.SetFieldString(WCFieldID.Last_Name1, lastName);
            card.SetFieldString(WCFieldID.Company1, company);
            return card;
        }

        public static WSField NewAddress(WCFieldID id, string street, string city, string state, string zip, string countryKey)
        {
            WSField field = new WSField(id);
            WSBinField address = field.GetBinInfo();
            address.Street = street;
            address.city = city;
            address.state = state;
            address.zip = zip;
            address.SetCountryKey(countryKey);
            address.CheckAddrFmt();
            return field;
        }
    }

    [CollectionDefinition("Kernel")]
    public class KernelCollection : ICollectionFixture<KernelFixture>
    {
    }
}
