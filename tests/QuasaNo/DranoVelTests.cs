using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using GraphReplacement;
using QuasaNo;
using Xunit;

namespace Tests.QuasaNo
{
    /// <summary>
    /// The jobs of DranoVel, each against a fresh Graph replacement started on the address root that
    /// the tests' App.config gives the part.
    /// </summary>
    public class DranoVelTests : IDisposable
    {
        readonly GraphServer Server = new GraphServer(ConfigurationManager.AppSettings["GraphRoot"], "tester@localhost");

        public DranoVelTests()
        {
            Server.Start();
        }

        public void Dispose()
        {
            Server.Stop();
        }

        /// <summary>A session as the host starts one: Init with a saved refresh token and a folder name, then a refresh.</summary>
        static DranoVel SignedIn()
        {
            DranoVel office = new DranoVel();
            office.Init("test-client", "test-secret", "http://localhost/signed-in", "saved-refresh-token", "Cards");
            string refreshToken = "";
            Succeeds(office.RefreshAccessToken(ref refreshToken));
            return office;
        }

        static void Succeeds(DranoVel_Error result)
        {
            Assert.True(result.Type == ErrorType.Success, result.Type + " " + result.Code + " " + result.StatusCode_ForWebException + " " + result.Message);
        }

        static void IsNotFound(DranoVel_Error result)
        {
            Assert.Equal(ErrorType.WebException, result.Type);
            Assert.Equal(404, result.StatusCode_ForWebException);
        }

        [Fact]
        public void SessionStartsFromASavedRefreshTokenAndEnds()
        {
            DranoVel office = new DranoVel();
            string refreshToken = "";
            Assert.Equal((int)PPErrorCode.NoInitialization, office.RefreshAccessToken(ref refreshToken).Code);
            office.Init("test-client", "test-secret", "http://localhost/signed-in", "", "Cards");
            Assert.Equal(400, office.RefreshAccessToken(ref refreshToken).StatusCode_ForWebException);

            office.Init("test-client", "test-secret", "http://localhost/signed-in", "saved-refresh-token", "Cards");
            UserInformation user = null;
            Assert.Equal((int)PPErrorCode.InvalidToken, office.GetUserInformation(ref user).Code);
            Succeeds(office.RefreshAccessToken(ref refreshToken));
            Office365OAuthToken token;
            Succeeds(office.GetTokenInfo(out token));
            Assert.Equal(refreshToken, token.RefreshAccessToken);
            Assert.NotEqual("saved-refresh-token", refreshToken);
            Succeeds(office.GetUserInformation(ref user));
            Assert.Equal("tester@localhost", user.userPrincipalName);

            office.UnInit();
            Assert.Equal((int)PPErrorCode.NoInitialization, office.GetUserInformation(ref user).Code);
        }

        [Fact]
        public void LogoutEndsTheSession()
        {
            DranoVel office = SignedIn();
            Succeeds(office.Logout());
            UserInformation user = null;
            Assert.Equal((int)PPErrorCode.InvalidToken, office.GetUserInformation(ref user).Code);
        }

        [Fact]
        public void UserProfileAndPhotoAreRead()
        {
            Server.UserPhoto = new byte[] { 1, 2, 3 };
            DranoVel office = SignedIn();
            OneDriverUserInfo info = null;
            Succeeds(office.GetUserInfo(ref info));
            Assert.Equal("tester@localhost", info.userPrincipalName);
            MemoryStream photo = new MemoryStream();
            Succeeds(office.GetUserPhoto(ref photo));
            Assert.Equal(new byte[] { 1, 2, 3 }, photo.ToArray());
        }

        [Fact]
        public void ContactFoldersAreAddedPagedOrderedRenamedAndDeleted()
        {
            Server.PageSize = 2;
            DranoVel office = SignedIn();
            ContactsFolder b = null, a = null, c = null, child = null, renamed = null;
            Succeeds(office.AddFolder(null, "B", ref b));
            Succeeds(office.AddFolder(null, "A", ref a));
            Succeeds(office.AddFolder(null, "C", ref c));
            Succeeds(office.AddFolder(a.id, "A1", ref child));

            List<int> counts = new List<int>();
            List<ContactsFolder> all = new List<ContactsFolder>();
            Succeeds(office.GetAllContactsFolder("displayName", counts.Add, ref all));
            Assert.Equal(new[] { "A", "B", "C" }, all.Select(f => f.displayName));
            Assert.Equal(new[] { 0, 2, 3 }, counts);

            List<ContactsFolder> page = new List<ContactsFolder>();
            string next = "";
            Succeeds(office.GetFolderList("displayName desc", ref page, ref next));
            Assert.Equal(new[] { "C", "B" }, page.Select(f => f.displayName));
            Assert.NotEmpty(next);

            Succeeds(office.UpdateFolder(a.id, null, "A renamed", ref renamed));
            Assert.Equal("A renamed", renamed.displayName);
            List<ContactsFolder> one = new List<ContactsFolder>();
            Succeeds(office.GetContactsFolder(child.id, ref one));
            Assert.Equal(a.id, one[0].parentFolderId);
            Succeeds(office.DeleteFolder(a.id));
            IsNotFound(office.GetContactsFolder(child.id, ref one));
        }

        [Fact]
        public void ContactsAreAddedListedUpdatedGivenAPhotoAndDeleted()
        {
            Server.PageSize = 2;
            DranoVel office = SignedIn();
            bool canRead;
            Succeeds(office.GetContactPolicy(out canRead));
            Assert.True(canRead);
            ContactsFolder folder = null;
            Succeeds(office.AddFolder(null, "Cards", ref folder));
            Contact added = null;
            foreach (string name in new[] { "Carl", "Ann", "Bea" })
                Succeeds(office.AddContact(folder.id, new Contact { displayName = name, companyName = name + " Ltd" }, ref added));
            Succeeds(office.AddContact(null, new Contact { displayName = "Elsewhere" }, ref added));

            List<Contact> all = new List<Contact>();
            Succeeds(office.GetAllContact(folder.id, "displayName", new List<string> { "displayName" }, null, ref all));
            Assert.Equal(new[] { "Ann", "Bea", "Carl" }, all.Select(ct => ct.displayName));
            Assert.All(all, ct => Assert.Null(ct.companyName));

            List<Contact> one = new List<Contact>();
            Succeeds(office.GetOneContact(folder.id, all[0].id, null, ref one));
            one[0].jobTitle = "Buyer";
            Contact updated = null;
            Succeeds(office.UpdateContact(one[0], ref updated));
            Assert.Equal("Buyer", updated.jobTitle);
            Assert.Equal("Ann Ltd", updated.companyName);

            string path = Path.GetTempFileName();
            File.WriteAllBytes(path, new byte[] { 7, 8, 9 });
            using (FileStream photo = File.OpenRead(path))
                Succeeds(office.SetContactPhoto(updated.id, PhotoType.JPG, photo));
            MemoryStream read = null;
            Succeeds(office.GetContactPhoto(updated.id, ref read));
            Assert.Equal(new byte[] { 7, 8, 9 }, read.ToArray());

            Succeeds(office.DeleteContact(updated.id));
            IsNotFound(office.GetOneContact(null, updated.id, null, ref one));
        }

        [Fact]
        public void ContactExtensionIsStoredReplacedReadAndDeleted()
        {
            DranoVel office = SignedIn();
            Contact contact = null;
            Succeeds(office.AddContact(null, new Contact { displayName = "Ann" }, ref contact));
            Extension stored = null, read = null;
            Succeeds(office.NewOrUpdateContactExtension(contact.id, new Extension("Card_Notes", "first"), ref stored));
            Succeeds(office.NewOrUpdateContactExtension(contact.id, new Extension("Card_Notes", "second"), ref stored));
            Succeeds(office.GetContactExtension(contact.id, "Card_Notes", ref read));
            Assert.Equal("second", read.extensionValue);
            Succeeds(office.DeleteContactExtension(contact.id, "Card_Notes"));
            IsNotFound(office.GetContactExtension(contact.id, "Card_Notes", ref read));
        }

        [Fact]
        public void FilesGoUpInChunksAndComeBackWhole()
        {
            DranoVel office = SignedIn();
            byte[] data = new byte[6 * 1024 * 1024 + 5];
            new Random(1).NextBytes(data);
            string path = Path.GetTempFileName();
            File.WriteAllBytes(path, data);
            OneDriveFileInfo big = null, small = null, info = null;
            List<int> progress = new List<int>();
            Succeeds(office.UpLoadFile("Cards", "big.dat", path, 5242880, ref big, progress.Add));
            Assert.Equal(new[] { 0, 5242880, data.Length }, progress);
            using (MemoryStream source = new MemoryStream(data, 0, 1000))
            using (FileStream stream = File.Create(Path.GetTempFileName()))
            {
                source.CopyTo(stream);
                stream.Position = 0;
                Succeeds(office.UpLoadFile("Cards", "small.dat", stream, 400, ref small, null));
            }
            Assert.Equal(1000, small.size);

            FileListInfo list = null;
            Succeeds(office.GetFileList("Cards", ref list));
            Assert.Equal(new[] { "big.dat", "small.dat" }, list.value.Select(v => v.name));
            RootInfo drive = null;
            Succeeds(office.GetRootInfo(ref drive));
            Assert.Equal(data.Length + 1000, drive.quota.used);

            MemoryStream back = new MemoryStream();
            Succeeds(office.DownLoadFile(big.id, ref info, ref back, null));
            Assert.Equal(data.Length, back.Length);
            Assert.True(data.SequenceEqual(back.ToArray()));
            // A download that throws leaves the next one free to run.
            MemoryStream none = null;
            Assert.Throws<NullReferenceException>(() => office.DownLoadFile(small.id, ref info, ref none, null));
            Succeeds(office.DownLoadFile(small.id, ref info, ref back, null));

            Succeeds(office.DeleteFile(big.id));
            IsNotFound(office.DownLoadFile(big.id, ref info, ref back, null));
        }

        [Fact]
        public void CompleteCardIsStoredReadUpdatedAndDeletedWithAllItsEntries()
        {
            DranoVel office = SignedIn();
            CompleteCard card = new CompleteCard();
            card.NameField.Names = new List<string> { "Ann Lee", "Lee Ann" };
            card.CompanyField.Companys = new List<string> { "Lee Trading", "Lee Holdings" };
            card.PhoneField.Office_TELs = new List<string> { "100", "101", "102" };
            card.PhoneField.Mobiles = new List<string> { "200", "201" };
            card.EmailField.Home_Emails = new List<EmailAddress> { new EmailAddress("Ann", "ann@lee.test"), new EmailAddress("Ann", "ann@home.test") };
            card.IMField.AIMs = new List<string> { "a1", "a2", "a3", "a4" };
            card.SocialField.Facebooks = new List<string> { "ann.lee" };
            string image = Path.GetTempFileName();
            File.WriteAllBytes(image, new byte[] { 1, 2, 3 });
            CompleteCard stored = null, read = null, updated = null;
            using (FileStream front = File.OpenRead(image))
                Succeeds(office.AddCompleteCard(null, card, PhotoType.NONE, null, PhotoType.PNG, front, PhotoType.NONE, null, ref stored));

            MemoryStream photo = new MemoryStream(), frontImage = new MemoryStream(), backImage = new MemoryStream();
            OneDriveFileInfo frontInfo = null, backInfo = null;
            Succeeds(office.GetCompleteCard(stored.Office365ContactID, ref read, ref photo, ref frontInfo, ref frontImage, ref backInfo, ref backImage));
            Assert.Equal(card.NameField.Names, read.NameField.Names);
            Assert.Equal(card.CompanyField.Companys, read.CompanyField.Companys);
            Assert.Equal(card.PhoneField.Office_TELs, read.PhoneField.Office_TELs);
            Assert.Equal(card.PhoneField.Mobiles, read.PhoneField.Mobiles);
            Assert.Equal(card.EmailField.Home_Emails.Select(e => e.address), read.EmailField.Home_Emails.Select(e => e.address));
            Assert.Equal(card.IMField.AIMs, read.IMField.AIMs);
            Assert.Equal(card.SocialField.Facebooks, read.SocialField.Facebooks);
            Assert.Equal(new byte[] { 1, 2, 3 }, frontImage.ToArray());

            File.WriteAllBytes(image, new byte[] { 4, 5 });
            using (FileStream front = File.OpenRead(image))
                Succeeds(office.UpdateCompleteCard(read, PhotoType.NONE, null, PhotoType.PNG, front, false, PhotoType.NONE, null, false, ref updated));
            Assert.NotEqual(read.PicField.OneDrive_Front_Pic_ID, updated.PicField.OneDrive_Front_Pic_ID);
            Assert.Equal(card.PhoneField.Office_TELs, updated.PhoneField.Office_TELs);

            Succeeds(office.DeleteCompleteCard(updated));
            IsNotFound(office.GetCompleteCard(updated.Office365ContactID, ref read, ref photo, ref frontInfo, ref frontImage, ref backInfo, ref backImage));
        }

        [Fact]
        public void ScannedCardIsStoredAndReadBack()
        {
            DranoVel office = SignedIn();
            WCContactData scanned = new WCContactData { data = new WCContactData.Data
            {
                names = new List<WCContactData.Name> { new WCContactData.Name { firstName = "Ann", lastName = "Lee" } },
                jobinfos = new List<WCContactData.Jobinfo> { new WCContactData.Jobinfo { companyName = "Lee Trading" } },
                phones = new List<WCContactData.Phone>
                {
                    new WCContactData.Phone { type = WCContactData.PHONETYPE.CELL, value = "200" },
                    new WCContactData.Phone { type = WCContactData.PHONETYPE.BUSINESS_TEL, value = "100" }
                },
                addresses = new List<WCContactData.Address> { new WCContactData.Address { type = WCContactData.ADDRESSTYPE.BUSINESS, city = "Taipei", zip = "110" } },
                emails = new List<WCContactData.Email>(),
                urls = new List<WCContactData.Url>()
            } };
            WCContactData stored = null, read = null;
            Succeeds(office.AddCompleteCard(null, scanned, PhotoType.NONE, null, PhotoType.NONE, null, PhotoType.NONE, null, ref stored));
            List<Contact> contacts = new List<Contact>();
            Succeeds(office.GetAllContact(null, null, null, null, ref contacts));

            MemoryStream photo = new MemoryStream(), frontImage = new MemoryStream(), backImage = new MemoryStream();
            OneDriveFileInfo frontInfo = null, backInfo = null;
            Succeeds(office.GetCompleteCard(contacts.Single().id, ref read, ref photo, ref frontInfo, ref frontImage, ref backInfo, ref backImage));
            Assert.Equal("Lee", read.data.names[0].lastName);
            Assert.Equal("Lee Trading", read.data.jobinfos[0].companyName);
            Assert.Equal("200", read.data.phones.Single(p => p.type == WCContactData.PHONETYPE.CELL).value);
            Assert.Equal("100", read.data.phones.Single(p => p.type == WCContactData.PHONETYPE.BUSINESS_TEL).value);
            Assert.Equal("110", read.data.addresses.Single(a => a.type == WCContactData.ADDRESSTYPE.BUSINESS).zip);
        }
    }
}
