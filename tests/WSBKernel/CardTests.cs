using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using WSBKernel;
using WSBUtility;
using Xunit;
using static Tests.WSBKernel.KernelFixture;

namespace Tests.WSBKernel
{
    /// <summary>
    /// One test a job of the card kernel, through its own code.
    /// </summary>
    [Collection("Kernel")]
    public class CardTests
    {
        private readonly KernelFixture m_fixture;

        public CardTests(KernelFixture fixture)
        {
            m_fixture = fixture;
        }

        [Fact]
        public void BuildAndEditCard()
        {
            WSCard card = NewCard("Ann", "Lee", "Lee Trading");
            card.SetFieldString(WCFieldID.Office_Email1, "ann@lee.test");
            Assert.Equal("Lee", card.Name[0].LastName);
            Assert.Equal("Lee Trading", card.Organization[0].Company);
            Assert.False(card.IsValidate());

            card.LabelID = WCLabelID.LABEL_LOCAL;
            card.Name[0].FirstName = "Anna";
            Assert.True(card.IsValidate());
            Assert.Equal("Anna", card.GetFieldString(WCFieldID.First_Name1));
            Assert.True(card.RemoveFieldByFieldID(WCFieldID.Office_Email1));
            Assert.Null(card.GetField(WCFieldID.Office_Email1));
        }

        [Fact]
        public void MergeSplitAndClone()
        {
            string image = Path.Combine(m_fixture.Env.TempPath, "scan.jpg");
            using (Bitmap bitmap = new Bitmap(40, 20))
                bitmap.Save(image, ImageFormat.Jpeg);
            WSCard front = new WSCard(CARD_USE_FOR.CUF_INSTER_TO_DB);
            front.AddFieldFromV6("Ann", new WSRect(), WCFieldCateID.First_Name, CARDSIDE.CS_FRONT);
            front.UpdateImage(image, WSCard.CardImageType.CIT_FRONT);
            WSCard back = new WSCard(CARD_USE_FOR.CUF_INSTER_TO_DB);
            back.AddFieldFromV6("ann@lee.test", new WSRect(), WCFieldCateID.Office_Email, CARDSIDE.CS_FRONT);
            back.UpdateImage(image, WSCard.CardImageType.CIT_FRONT);

            Assert.True(front.MergeCard(back));
            Assert.Equal(CARD_SIDE_TYPE.CST_DOUBLE, front.CardSideType);
            Assert.Equal(CARDSIDE.CS_BACK, front.EMail[0].Side);

            Assert.True(front.SplitCard(out WSCard split));
            Assert.Equal(0, front.EMail.Count);
            Assert.Equal("ann@lee.test", split.EMail[0].ToString());
            Assert.Equal(CARDSIDE.CS_FRONT, split.EMail[0].Side);
            Assert.True(File.Exists(split.Front_Pic));
            Assert.Equal(0, split.Name.Count);

            WSCard copy = front.Clone(false);
            Assert.NotEqual(front.CardID, copy.CardID);
            Assert.Equal("Ann", copy.Name[0].FirstName);
            Assert.Equal("", copy.Front_Pic);
        }

        [Fact]
        public void PackAndRestoreExtraInfoOfCardWithAddress()
        {
            WSCard card = NewCard("Ann", "Lee");
            WSField address = NewAddress(WCFieldID.Office_Address1, "1 Main St", "Springfield", "IL", "62701", "us");
            card.SetField(ref address);
            card.PackExtraInfo();

            // As the database keeps a card: each field's text, and the packed extra info.
            WSCard loaded = new WSCard(CARD_USE_FOR.CUF_GET_FROM_DB);
            List<WCFieldID> ids = new List<WCFieldID>();
            card.GetAllFieldID(ref ids);
            foreach (WCFieldID id in ids)
            {
                WSField field = new WSField(id);
                field.SetStringFromDB(card.GetField(id).ToDBString());
                loaded.SetField(ref field);
            }
            loaded.RestoreExtraInfo();

            WSBinField restored = loaded.GetField(WCFieldID.Office_Address1).GetBinInfo();
            Assert.Equal("Springfield", restored.city);
            Assert.Equal("us", restored.strCountryCode);
            Assert.Equal("1 Main St, Springfield, IL 62701, United States", loaded.GetFieldString(WCFieldID.Office_Address1));
            Assert.Equal("Ann Lee Lee Ann", loaded.Name[0].Name);
        }

        [Fact]
        public void IndexLettersAndSorting()
        {
            WSCard chinese = NewCard("三", "張");
            WSCard english = NewCard("Mary", "Brown", "Zeta");
            WSCard korean = NewCard("민수", "김");
            WSCard japanese = NewCard("はなこ", "たなか");
            WSCard thai = NewCard("สมชาย");
            WSCard swedish = NewCard("Åsa");
            List<WSCard> cards = new List<WSCard> { chinese, english, korean, japanese, thai, swedish };
            cards.ForEach(c => c.PackExtraInfo());

            Assert.Equal("ㄓ", chinese.GetIndexBelong(WSCard.IndexMarkSign.IMS_ZY, WSCard.IndexFiledSettingType.IFST_Name));
            Assert.Equal("Z", chinese.GetIndexBelong(WSCard.IndexMarkSign.IMS_HANPAN, WSCard.IndexFiledSettingType.IFST_Name));
            Assert.True(english.IsBelongIndex(WSCard.IndexFiledSettingType.IFST_Name, WSCard.IndexMarkSign.IMS_ENGLISH, "m"));
            Assert.Equal("Z", english.GetIndexBelong(WSCard.IndexMarkSign.IMS_ENGLISH, WSCard.IndexFiledSettingType.IFST_Company));
            Assert.Equal("ㄱ", korean.GetIndexBelong(WSCard.IndexMarkSign.IMS_KOREAN, WSCard.IndexFiledSettingType.IFST_Name));
            Assert.Equal("た", japanese.GetIndexBelong(WSCard.IndexMarkSign.IMS_JAPAN, WSCard.IndexFiledSettingType.IFST_Name));
            Assert.Equal("ส", thai.GetIndexBelong(WSCard.IndexMarkSign.IMS_THAI, WSCard.IndexFiledSettingType.IFST_Name));
            Assert.Equal("Å", swedish.GetIndexBelong(WSCard.IndexMarkSign.IMS_SWEDISH, WSCard.IndexFiledSettingType.IFST_Name));
            Assert.Equal("#", chinese.GetIndexBelong(WSCard.IndexMarkSign.IMS_ENGLISH, WSCard.IndexFiledSettingType.IFST_Name));

            cards.Sort();
            Assert.Equal(new[] { "Mary", "Åsa", "สมชาย", "はなこ", "三", "민수" }, cards.Select(c => c.Name[0].FirstName));
        }

        [Fact]
        public void CardAsText()
        {
            WSCard card = NewCard("Ann", "Lee", "Lee Trading");
            card.SetFieldString(WCFieldID.Office_Email1, "ann@lee.test");
            Assert.Contains("Office Email: ann@lee.test", card.ToText());

            Assert.True(card.GeneralAttachmentText());
            string text = File.ReadAllText(card.AttachmentText, Encoding.Unicode);
            Assert.StartsWith("Name: Ann Lee\r\nCompany: Lee Trading\r\n", text);
            card.DeleteAttachmentText();
            Assert.False(File.Exists(card.AttachmentText));
        }

        [Fact]
        public void CaptionsAndCountryTable()
        {
            WDisplayCard display = XGlobalStorage.GetGlobalX().DisplayCard;
            Assert.Equal("Office TEL 2", display.FieldName(WCFieldID.Office_TEL2));
            Assert.Equal("SG PHONE", display.GroupName(SHARE_GROUP.SG_PHONE));
            Assert.Contains(WCFieldCateID.Mobile, display.GetCatesByGroup(SHARE_GROUP.SG_PHONE));

            XCountryCode countries = XGlobalStorage.GetGlobalX().CountryCode;
            Assert.Equal("Japan", countries.GetStringByKey("jp", WCUI_CharSet.ENGLISH));
            Assert.Equal("de", countries.GetKeyByCountryStringinRegion("Germany", WCUI_CharSet.ENGLISH));
            WSBinField address = new WSBinField();
            Assert.True(address.SetCountryString("日本"));
            Assert.Equal("jp", address.strCountryCode);

            WSField japan = NewAddress(WCFieldID.Home_Address1, "千代田1-1", "千代田区", "東京都", "100-0001", "jp");
            Assert.Equal("Japan 100-0001 東京都千代田区千代田1-1", japan.ToString());
        }

        [Fact]
        public void ChineseConversion()
        {
            Assert.Equal("中华人民共和国", Chinese.ToSimplified("中華人民共和國"));
            Assert.Equal("中華人民共和國", Chinese.ToTraditional("中华人民共和国"));
            Assert.True(Chinese.containsChinese("Tel 台灣"));
        }

        [Fact]
        public void PhoneNumberAndExtension()
        {
            WSCard card = NewCard("Ann");
            card.SetPhoneFieldString(WCFieldID.Office_TEL1, "02-2345-6789", "12");
            card.SetFieldString(WCFieldID.Mobile1, "555-0100 ext. 7");
            Assert.Equal("02-2345-6789", card.Phone[0].ToPhoneNumberPure);
            Assert.Equal("12", card.Phone[0].ToPhoneNumberExtented);
            Assert.Equal("555-0100", card.GetField(WCFieldID.Mobile1).ToPhoneNumberPure);
            Assert.Equal("7", card.GetField(WCFieldID.Mobile1).ToPhoneNumberExtented);
        }

        [Fact]
        public void WorkerPausesAndCancelsWithReason()
        {
            XBackgroundWorkerEX worker = new XBackgroundWorkerEX { WorkerSupportsCancellation = true };
            int passes = 0;
            ManualResetEventSlim done = new ManualResetEventSlim();
            worker.DoWork += (s, e) =>
            {
                while (!worker.CancellationPending)
                {
                    worker.CheckPause();
                    Interlocked.Increment(ref passes);
                    Thread.Sleep(5);
                }
                e.Cancel = true;
            };
            worker.RunWorkerCompleted += (s, e) => done.Set();

            worker.Pause(true);
            worker.RunWorkerAsync();
            Thread.Sleep(200);
            Assert.Equal(0, passes);
            worker.Pause(false);
            Assert.True(SpinWait.SpinUntil(() => passes > 0, 5000));
            worker.CancelAsync("closing");
            Assert.True(done.Wait(5000));
            Assert.Equal("closing", worker.CancelCase);
        }
    }
}
