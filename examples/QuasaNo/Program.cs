// The caller's part of the Office 365 card sync: starts a session with a saved refresh token, then stores a card
// with its front image, reads it back, updates it and deletes it, printing what comes back.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using QuasaNo;

namespace QuasaNoExample
{
    static class Program
    {
        static int Main()
        {
            DranoVel office = new DranoVel();
            office.Init("example-client-id", "example-client-secret", "http://localhost/signed-in", "saved-refresh-token", "Cards");
            string refreshToken = "";
            if (!Report("RefreshAccessToken", office.RefreshAccessToken(ref refreshToken))) return 1;

            CompleteCard card = new CompleteCard();
            card.NameField.Names = new List<string> { "Ann Lee" };
            card.CompanyField.Companys = new List<string> { "Lee Trading", "Lee Holdings" };
            card.CompanyField.Positions = new List<string> { "Buyer" };
            card.PhoneField.Office_TELs = new List<string> { "+1 555 0100", "+1 555 0101", "+1 555 0102" };
            card.EmailField.Home_Emails = new List<EmailAddress> { new EmailAddress("Ann Lee", "ann@lee.test") };
            CompleteCard stored = null;
            using (FileStream front = File.OpenRead(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "front.png")))
                if (!Report("AddCompleteCard", office.AddCompleteCard(null, card, PhotoType.NONE, null, PhotoType.PNG, front, PhotoType.NONE, null, ref stored))) return 1;
            Print(stored, null);

            CompleteCard read = null;
            MemoryStream photo = new MemoryStream(), frontImage = new MemoryStream(), backImage = new MemoryStream();
            OneDriveFileInfo frontInfo = new OneDriveFileInfo(), backInfo = new OneDriveFileInfo();
            if (!Report("GetCompleteCard", office.GetCompleteCard(stored.Office365ContactID, ref read, ref photo, ref frontInfo, ref frontImage, ref backInfo, ref backImage))) return 1;
            Print(read, frontImage);

            read.CompanyField.Positions[0] = "Head buyer";
            CompleteCard updated = null;
            if (!Report("UpdateCompleteCard", office.UpdateCompleteCard(read, PhotoType.NONE, null, PhotoType.NONE, null, false, PhotoType.NONE, null, false, ref updated))) return 1;
            Print(updated, null);

            return Report("DeleteCompleteCard", office.DeleteCompleteCard(updated)) ? 0 : 1;
        }

        static bool Report(string call, DranoVel_Error result)
        {
            Console.WriteLine(call + ": " + result.Type + (result.Type == ErrorType.Success ? "" : " " + result.Code + " " + result.StatusCode_ForWebException + " " + result.Message));
            return result.Type == ErrorType.Success;
        }

        static void Print(CompleteCard card, MemoryStream frontImage)
        {
            Console.WriteLine("  contact " + card.Office365ContactID + ", card " + card.Card_ID);
            Console.WriteLine("  " + card.NameField.Names[0] + ", " + card.CompanyField.Positions[0] + " at " + string.Join(" / ", card.CompanyField.Companys));
            Console.WriteLine("  office phones: " + string.Join(", ", card.PhoneField.Office_TELs));
            Console.WriteLine("  e-mail: " + string.Join(", ", card.EmailField.Home_Emails.Select(e => e.name + " <" + e.address + ">")));
            Console.WriteLine("  front image: " + card.PicField.OneDrive_Front_Pic_ID + (frontImage != null ? ", " + frontImage.Length + " bytes read back" : ""));
        }
    }
}
