using System;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using WSBKernel;
using Xunit;
using static Tests.WSBKernel.KernelFixture;

namespace Tests.WSBKernel
{
    /// <summary>
    /// Faults of the card kernel that gave wrong results.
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
        public void RecognitionAndParsingAnswerTheEnginesRefusal()
        {
            WSCard card = null;
            WSKernel kernel = new WSKernel(m_fixture.Env);
            WSKernel.ER_REG result = kernel.AutoRecogCard(System.IO.Path.GetTempFileName(), null, WRECOG_CharSet.PP_CHARSET_ENGLISH_AUTO, WRECOG_CharSet.PP_CHARSET_ENGLISH_AUTO, ref card, new System.Collections.Generic.List<WCUserDefine>());
            Assert.Equal(WSKernel.ER_REG.ER_SERIAL_ERROR, result);
            Assert.Equal(WSKernel.ER_REG.ER_KERNEL_FAIL, kernel.ParserWord("Ann Lee", ref card, WRECOG_CharSet.PP_CHARSET_ENGLISH_AUTO));
        }

        [Fact]
        public void LogoTimeIsRenewedByTheLogoFlag()
        {
            WSCard card = NewCard("Ann");
            WSField logoTime = new WSField(WCFieldID.Logo_Pic_Local_Mdy_Time);
            logoTime.SetValue(new DateTime(2001, 1, 1));
            card.SetField(ref logoTime);
            card.UpdateTime(false, true, true, false, false);
            Assert.NotEqual(2001, card.GetField(WCFieldID.Logo_Pic_Local_Mdy_Time).ToDateTimeValue().Year);
        }

        [Fact]
        public void CardFieldsOfAddressesAndSHA1()
        {
            WSCard card = NewCard("Ann");
            WSField office = NewAddress(WCFieldID.Office_Address1, "1 Main St", "Springfield", "IL", "62701", "us");
            WSField other = NewAddress(WCFieldID.Other_Address1, "5 Elm St", "Salem", "OR", "97301", "us");
            card.SetField(ref office);
            card.SetField(ref other);
            Assert.Equal("97301", card.GetZipCode(WCFieldID.Other_Zipcode1));
            Assert.Equal("62701", card.GetZipCode(WCFieldID.Office_Zipcode1));
            Assert.True(card.RemoveFieldByFieldID(WCFieldID.Other_Address1));
            Assert.Equal(6, WSCard.GetFieldCateMaxCount(WCFieldCateID.ContactSHA1));
            office.ClearBinInfo();
            Assert.Equal("", office.ToZip);
        }

        [Fact]
        public void DateConstructorStoresTheDate()
        {
            WSField birthday = new WSField(WCFieldCateID.Birthday, 0, new DateTime(1990, 5, 17));
            Assert.False(birthday.IsEmpty());
            Assert.Equal(new DateTime(1990, 5, 17), birthday.ToDateTimeValue());
        }

        [Fact]
        public void DateTextThatFailsUnderArabicKeepsTheCulture()
        {
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            try
            {
                WSField modified = new WSField(WCFieldID.Mdy_Time);
                modified.SetStringFromDB("no date");
                Thread.CurrentThread.CurrentCulture = new CultureInfo("ar-SA");
                Assert.Equal(0, modified.ToDateTimeValue().Ticks);
                Assert.Equal("ar-SA", Thread.CurrentThread.CurrentCulture.Name);
                Assert.ThrowsAny<FormatException>(() => modified.SetStringFromDB("no date"));
                Assert.Equal("ar-SA", Thread.CurrentThread.CurrentCulture.Name);
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        [Fact]
        public void CountryDefaultsAndOverseasNumbers()
        {
            Assert.Equal(MLG_COUNTRYCODE.strID.cc_cz, XCountryCode.GetDefaultCountryCodeByUI(WCUI_CharSet.CZECH));
            Assert.Equal(MLG_COUNTRYCODE.strID.cc_sk, XCountryCode.GetDefaultCountryCodeByUI(WCUI_CharSet.SLOVAK));
            Assert.Equal("+91 22 2345 6789", KernelAddressPhone.GetPhoneNumOverSea("022 2345 6789", MLG_COUNTRYCODE.strID.cc_in));
            Assert.Equal("+62 21 345 6789", KernelAddressPhone.GetPhoneNumOverSea("021 345 6789", MLG_COUNTRYCODE.strID.cc_id));
            Assert.Equal("011 234 5678", KernelAddressPhone.GetPhoneNumOverSea("011 234 5678", MLG_COUNTRYCODE.strID.cc_za));
        }

        [Fact]
        public void AddressTextRoundTrip()
        {
            Assert.True(Task.Run(() => new WSBinField().FromDBString("")).Wait(5000));

            WSBinField address = NewAddress(WCFieldID.Office_Address1, "Unter den Linden 1", "Berlin", "", "10117", "de").GetBinInfo();
            WSBinField copy = new WSBinField();
            copy.FromDBString(address.ToSyncString());
            Assert.Equal("de", copy.strCountryCode);
            Assert.Equal("Germany", copy.country);
            Assert.Equal("10117", copy.zip);
            copy.country = "Atlantis";
            Assert.Equal("Atlantis", copy.country);
            Assert.Equal("1 Main St", new WSField(WCFieldID.Office_Address1).GetAddrStringBySrc("<CARD><ADDFMT>1 Main St</ADDFMT></CARD>"));
        }
    }
}
