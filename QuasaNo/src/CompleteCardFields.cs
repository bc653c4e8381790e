using System.Collections.Generic;
using Newtonsoft.Json;

namespace QuasaNo
{
    /// <summary>
    /// Every name part is a list, so a card can carry several spellings or readings of the same
    /// part; a freshly built instance leaves every list null, so readers must check for null before
    /// counting.
    /// </summary>
    public class CompleteCard_Name
    {
        public List<string> Names;
        public List<string> First_Names;
        public List<string> Last_Names;
        public List<string> Middle_Names;
        public List<string> Pronu_Names;
        public List<string> Pronu_First_Names;
        public List<string> Pronu_Last_Names;
        public List<string> Prefixs;
        public List<string> Suffixs;
        public List<string> Nick_Names;
        public List<string> Name_Asias;

        public CompleteCard_Name()
        {
        }
    }

    /// <summary>
    /// Company, position and department are parallel lists; nothing here ties index i of one list
    /// to index i of another.
    /// </summary>
    public class CompleteCard_Company
    {
        public List<string> Companys;
        public List<string> Pronu_Companys;
        public List<string> Positions;
        public List<string> Departments;

        public CompleteCard_Company()
        {
        }
    }

    public class CompleteCard_Phone
    {
        public List<string> Office_TELs;
        public List<string> Home_TELs;
        public List<string> GoogleVoices;
        public List<string> IPhones;
        public List<string> Other_TELs;
        public List<string> Company_Main_TELs;
        public List<string> Office_FAXs;
        public List<string> Home_FAXs;
        public List<string> Mobiles;
        public List<string> Pagers;

        public CompleteCard_Phone()
        {
        }
    }

    /// <summary>
    /// Each address kind holds whole Address objects rather than strings, so they can be copied
    /// straight into the contact shape sent to the service.
    /// </summary>
    public class CompleteCard_Address
    {
        public List<Address> Office_Addresss;
        public List<Address> Home_Addresss;
        public List<Address> Other_Addresss;

        public CompleteCard_Address()
        {
        }
    }

    /// <summary>
    /// E-mails are kept as EmailAddress objects so the display name travels with the address.
    /// </summary>
    public class CompleteCard_Email
    {
        public List<EmailAddress> Office_Emails;
        public List<EmailAddress> Home_Emails;
        public List<EmailAddress> Other_Emails;

        public CompleteCard_Email()
        {
        }
    }

    public class CompleteCard_Web
    {
        public List<string> Office_Webs;
        public List<string> Home_Webs;
        public List<string> Other_Webs;
        public List<string> HomePages;
        public List<string> Blogs;
        public List<string> PersonInfos;

        public CompleteCard_Web()
        {
        }
    }

    public class CompleteCard_IM
    {
        public List<string> Msns;
        public List<string> Skypes;
        public List<string> QQs;
        public List<string> YahooMessages;
        public List<string> ICQs;
        public List<string> Google_Talks;
        public List<string> Jabbers;
        public List<string> AIMs;
        public List<string> GADU_GADUs;
        public List<string> Other_IMs;

        public CompleteCard_IM()
        {
        }
    }

    public class CompleteCard_Date
    {
        public List<string> Birthdays;
        public List<string> Anniversarys;
        public List<string> Other_Dates;

        public CompleteCard_Date()
        {
        }
    }

    /// <summary>
    /// Every time, size and charset here is kept as a string, so comparing modified times or
    /// reading card sizes needs parsing by the caller; a null means the value was never set.
    /// </summary>
    public class CompleteCard_Pic
    {
        /// <summary>
        /// Ids of the front and back images as stored in the cloud drive, separate from the local
        /// file names below.
        /// </summary>
        public string OneDrive_Front_Pic_ID;
        public string OneDrive_Back_Pic_ID;
        /// <summary>
        /// Modified times on the cloud copy, kept apart from the local and web times so each side's
        /// change can be detected on its own.
        /// </summary>
        public string OneDrive_Front_Pic_Mdy_Time;
        public string OneDrive_Back_Pic_Mdy_Time;

        public string Front_Pic_Name;
        public string Back_Pic_Name;
        public string Logo_Pic_Name;
        public string Front_Pic_Name_Thumb;
        public string Back_Pic_Name_Thumb;

        public string Front_Pic_Name_Google;
        public string Back_Pic_Name_Google;

        public string Front_Pic_Local_Mdy_Time;
        public string Back_Pic_Local_Mdy_Time;
        public string Logo_Pic_Local_Mdy_Time;

        public string Front_Pic_Web_Mdy_Time;
        public string Back_Pic_Web_Mdy_Time;
        public string Logo_Pic_Web_Mdy_Time;

        /// <summary>
        /// Charset used when the card side was recognized, stored per side.
        /// </summary>
        public string Recognize_charset_front;
        public string Recognize_charset_back;

        public string Front_CardHeight;
        public string Front_CardWidth;
        public string Back_CardHeight;
        public string Back_CardWidth;

        public CompleteCard_Pic()
        {
        }
    }

    public class CompleteCard_User
    {
        public List<string> User_Defines;
        public List<string> User_Custom_Heads;
        public List<string> User_Custom_Contents;

        public CompleteCard_User()
        {
        }
    }

    /// <summary>
    /// SHA-1 strings for each part of a card, so a part can be seen as changed by comparing its
    /// hash rather than its content.
    /// </summary>
    public class CompleteCard_WCT
    {
        public string ContactSHA1;
        /// <summary>
        /// The field name is spelled Fornt; it must stay as is while any code or stored data refers
        /// to it.
        /// </summary>
        public string ForntSHA1;
        public string BackSHA1;
        public string LogoSHA1;
        public string CategorySHA1;
        public string ShareAccountSHA1;

        public CompleteCard_WCT()
        {
        }
    }

    public class CompleteCard_ZipCode
    {
        public List<string> Office_Zipcodes;
        public List<string> Home_Zipcodes;
        public List<string> Other_Zipcodes;

        public CompleteCard_ZipCode()
        {
        }
    }

    /// <summary>
    /// Flags and index keys are all strings, so their allowed values are set by the code that
    /// writes them, not by this type.
    /// </summary>
    public class CompleteCard_Intra
    {
        public string Create_Type;
        public string Status;
        public string Favorite;
        public string Index_FirstName;
        public string Index_LastName;
        public string Index_Company;
        public string CardSideType;
        public string LabelID;

        public CompleteCard_Intra()
        {
        }
    }

    public class CompleteCard_Social
    {
        public List<string> Facebooks;
        public List<string> Twitters;
        public List<string> Flickers;
        public List<string> LinkedIns;
        public List<string> Myspaces;
        public List<string> SinaWeibos;
        public List<string> OtherSocials;

        public CompleteCard_Social()
        {
        }
    }
}
