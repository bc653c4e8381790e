/*
 * Holds contact-card extension data as four flat records: web addresses, instant-messaging
 * handles, dates, and picture bookkeeping. Newtonsoft.Json serializes each record and reads it
 * back through opt-in attributes, so only properties marked with JsonProperty travel to or from
 * JSON. Every property is a string whose JSON key is spelled exactly like its C# name, which ties
 * any stored JSON to those spellings. The classes share no state and hold no logic, so callers can
 * fill or read them in any order. No value is parsed or checked here.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Web;
using System.Drawing.Imaging;


namespace QuasaNo
{
    /// <summary>
    /// Web-address slots grouped by prefix (Office_Web, Home_Web, Other_Web, HomePage, Blog,
    /// PersonInfo), each slot a separate property rather than a list, so the JSON is one flat
    /// object with a key per slot. With MemberSerialization.OptIn, a property added without a
    /// JsonProperty attribute is skipped on both write and read, which is easy to miss when
    /// extending a group.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class OfficeExtension_Web
    {
        /// <summary>
        /// The PropertyName string, not the C# identifier, decides the JSON key. Renaming the
        /// property while leaving this attribute intact keeps existing JSON readable. Editing the
        /// attribute changes the key, and previously saved data under the old key would no longer
        /// bind to this slot.
        /// </summary>
        [JsonProperty(PropertyName = "Office_Web2")]
        public string Office_Web2 { get; set; }

         [JsonProperty(PropertyName = "Office_Web3")]
         public string Office_Web3 { get; set; }

         [JsonProperty(PropertyName = "Office_Web4")]
         public string Office_Web4 { get; set; }

        [JsonProperty(PropertyName = "Office_Web5")]
         public string Office_Web5 { get; set; }

        [JsonProperty(PropertyName = "Office_Web6")]
         public string Office_Web6 { get; set; }

       
         /// <summary>
         /// Under default serializer settings, a slot whose key is absent from the input stays
         /// null, since none of these properties has an initializer. Serializing a null slot writes
         /// an explicit JSON null rather than omitting the key.
         /// </summary>
         [JsonProperty(PropertyName = "Home_Web1")]
         public string Home_Web1 { get; set; }

        [JsonProperty(PropertyName = "Home_Web2")]
         public string Home_Web2 { get; set; }

         [JsonProperty(PropertyName = "Home_Web3")]
         public string Home_Web3 { get; set; }

         [JsonProperty(PropertyName = "Home_Web4")]
         public string Home_Web4 { get; set; }

        [JsonProperty(PropertyName = "Home_Web5")]
         public string Home_Web5 { get; set; }

         [JsonProperty(PropertyName = "Home_Web6")]
         public string Home_Web6 { get; set; }

        // other web

       
         [JsonProperty(PropertyName = "Other_Web1")]
         public string Other_Web1 { get; set; }

        /// <summary>
        /// Slots are independent: filling Other_Web2 does not require Other_Web1, and nothing in
        /// this class compacts or reorders values between slots.
        /// </summary>
        [JsonProperty(PropertyName = "Other_Web2")]
         public string Other_Web2 { get; set; }

         [JsonProperty(PropertyName = "Other_Web3")]
         public string Other_Web3 { get; set; }

         [JsonProperty(PropertyName = "Other_Web4")]
         public string Other_Web4 { get; set; }

        [JsonProperty(PropertyName = "Other_Web5")]
         public string Other_Web5 { get; set; }

         [JsonProperty(PropertyName = "Other_Web6")]
         public string Other_Web6 { get; set; }


         /// <summary>
         /// Values are stored verbatim with no URL format check, so an empty string and a malformed
         /// address both round-trip unchanged.
         /// </summary>
         [JsonProperty(PropertyName = "HomePage1")]
         public string HomePage1 { get; set; }

         [JsonProperty(PropertyName = "HomePage2")]
         public string HomePage2 { get; set; }

         [JsonProperty(PropertyName = "HomePage3")]
         public string HomePage3 { get; set; }

         [JsonProperty(PropertyName = "HomePage4")]
         public string HomePage4 { get; set; }

        [JsonProperty(PropertyName = "HomePage5")]
         public string HomePage5 { get; set; }

         [JsonProperty(PropertyName = "HomePage6")]
         public string HomePage6 { get; set; }



        [JsonProperty(PropertyName = "Blog1")]
        public string Blog1 { get; set; }

        [JsonProperty(PropertyName = "Blog2")]
        public string Blog2 { get; set; }

        [JsonProperty(PropertyName = "Blog3")]
        public string Blog3 { get; set; }

        [JsonProperty(PropertyName = "Blog4")]
        public string Blog4 { get; set; }

        [JsonProperty(PropertyName = "Blog5")]
        public string Blog5 { get; set; }

        [JsonProperty(PropertyName = "Blog6")]
        public string Blog6 { get; set; }


        /// <summary>
        /// On read, Newtonsoft matches keys case-insensitively by default, so a key spelled
        /// "personinfo1" would still bind to PersonInfo1. Writing uses the exact spelling in the
        /// attribute.
        /// </summary>
        [JsonProperty(PropertyName = "PersonInfo1")]
        public string PersonInfo1 { get; set; }

        [JsonProperty(PropertyName = "PersonInfo2")]
        public string PersonInfo2 { get; set; }

        [JsonProperty(PropertyName = "PersonInfo3")]
        public string PersonInfo3 { get; set; }

        [JsonProperty(PropertyName = "PersonInfo4")]
        public string PersonInfo4 { get; set; }

        [JsonProperty(PropertyName = "PersonInfo5")]
        public string PersonInfo5 { get; set; }

        [JsonProperty(PropertyName = "PersonInfo6")]
        public string PersonInfo6 { get; set; }

      

    }

    /// <summary>
    /// Instant-messaging handles, with a run of numbered slots per service prefix, serialized the
    /// same opt-in way as the web record.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class OfficeExtension_IM
    {
        /// <summary>
        /// Each handle is its own property, so code that walks a service's slots must name every
        /// slot or reflect over the numbered names; there is no collection to iterate.
        /// </summary>
        [JsonProperty(PropertyName = "Msn1")]
        public string Msn1 { get; set; }
        [JsonProperty(PropertyName = "Msn2")]
        public string Msn2 { get; set; }
        [JsonProperty(PropertyName = "Msn3")]
        public string Msn3 { get; set; }
        [JsonProperty(PropertyName = "Msn4")]
        public string Msn4 { get; set; }
        [JsonProperty(PropertyName = "Msn5")]
        public string Msn5 { get; set; }
        [JsonProperty(PropertyName = "Msn6")]
        public string Msn6 { get; set; }

        [JsonProperty(PropertyName = "Msn7")]
        public string Msn7 { get; set; }
        [JsonProperty(PropertyName = "Msn8")]
        public string Msn8 { get; set; }
        [JsonProperty(PropertyName = "Msn9")]
        public string Msn9 { get; set; }
        [JsonProperty(PropertyName = "Msn10")]
        public string Msn10 { get; set; }


        //Skype
        [JsonProperty(PropertyName = "Skype1")]
        public string Skype1 { get; set; }
        [JsonProperty(PropertyName = "Skype2")]
        public string Skype2 { get; set; }
        [JsonProperty(PropertyName = "Skype3")]
        public string Skype3 { get; set; }
        [JsonProperty(PropertyName = "Skype4")]
        public string Skype4 { get; set; }
        [JsonProperty(PropertyName = "Skype5")]
        public string Skype5 { get; set; }
        [JsonProperty(PropertyName = "Skype6")]
        public string Skype6 { get; set; }

        [JsonProperty(PropertyName = "Skype7")]
        public string Skype7 { get; set; }
        [JsonProperty(PropertyName = "Skype8")]
        public string Skype8 { get; set; }
        [JsonProperty(PropertyName = "Skype9")]
        public string Skype9 { get; set; }
        [JsonProperty(PropertyName = "Skype10")]
        public string Skype10 { get; set; }

        //QQ
        [JsonProperty(PropertyName = "QQ1")]
        public string QQ1 { get; set; }
        /// <summary>
        /// QQ handles are strings, so a value such as "0123" keeps its leading zero and no numeric
        /// range is checked.
        /// </summary>
        [JsonProperty(PropertyName = "QQ2")]
        public string QQ2 { get; set; }
        [JsonProperty(PropertyName = "QQ3")]
        public string QQ3 { get; set; }
        [JsonProperty(PropertyName = "QQ4")]
        public string QQ4 { get; set; }
        [JsonProperty(PropertyName = "QQ5")]
        public string QQ5 { get; set; }
        [JsonProperty(PropertyName = "QQ6")]
        public string QQ6 { get; set; }

        [JsonProperty(PropertyName = "QQ7")]
        public string QQ7 { get; set; }
        [JsonProperty(PropertyName = "QQ8")]
        public string QQ8 { get; set; }
        [JsonProperty(PropertyName = "QQ9")]
        public string QQ9 { get; set; }
        [JsonProperty(PropertyName = "QQ10")]
        public string QQ10 { get; set; }

        //YahooMessage
        [JsonProperty(PropertyName = "YahooMessage1")]
        public string YahooMessage1 { get; set; }
        [JsonProperty(PropertyName = "YahooMessage2")]
        public string YahooMessage2 { get; set; }
        [JsonProperty(PropertyName = "YahooMessage3")]
        public string YahooMessage3 { get; set; }
        [JsonProperty(PropertyName = "YahooMessage4")]
        public string YahooMessage4 { get; set; }
        [JsonProperty(PropertyName = "YahooMessage5")]
        public string YahooMessage5 { get; set; }
        [JsonProperty(PropertyName = "YahooMessage6")]
        public string YahooMessage6 { get; set; }

        [JsonProperty(PropertyName = "YahooMessage7")]
        public string YahooMessage7 { get; set; }
        [JsonProperty(PropertyName = "YahooMessage8")]
        public string YahooMessage8 { get; set; }
        [JsonProperty(PropertyName = "YahooMessage9")]
        public string YahooMessage9 { get; set; }
        [JsonProperty(PropertyName = "YahooMessage10")]
        public string YahooMessage10 { get; set; }

        //ICQ
        [JsonProperty(PropertyName = "ICQ1")]
        public string ICQ1 { get; set; }
        [JsonProperty(PropertyName = "ICQ2")]
        public string ICQ2 { get; set; }
        [JsonProperty(PropertyName = "ICQ3")]
        public string ICQ3 { get; set; }
        [JsonProperty(PropertyName = "ICQ4")]
        public string ICQ4 { get; set; }
        [JsonProperty(PropertyName = "ICQ5")]
        public string ICQ5 { get; set; }
        [JsonProperty(PropertyName = "ICQ6")]
        public string ICQ6 { get; set; }

        [JsonProperty(PropertyName = "ICQ7")]
        public string ICQ7 { get; set; }
        [JsonProperty(PropertyName = "ICQ8")]
        public string ICQ8 { get; set; }
        [JsonProperty(PropertyName = "ICQ9")]
        public string ICQ9 { get; set; }
        [JsonProperty(PropertyName = "ICQ10")]
        public string ICQ10 { get; set; }

        //Google_Talk
        [JsonProperty(PropertyName = "Google_Talk1")]
        public string Google_Talk1 { get; set; }
        [JsonProperty(PropertyName = "Google_Talk2")]
        public string Google_Talk2 { get; set; }
        [JsonProperty(PropertyName = "Google_Talk3")]
        public string Google_Talk3 { get; set; }
        [JsonProperty(PropertyName = "Google_Talk4")]
        public string Google_Talk4 { get; set; }
        [JsonProperty(PropertyName = "Google_Talk5")]
        public string Google_Talk5 { get; set; }
        [JsonProperty(PropertyName = "Google_Talk6")]
        public string Google_Talk6 { get; set; }

        [JsonProperty(PropertyName = "Google_Talk7")]
        public string Google_Talk7 { get; set; }
        [JsonProperty(PropertyName = "Google_Talk8")]
        public string Google_Talk8 { get; set; }
        [JsonProperty(PropertyName = "Google_Talk9")]
        public string Google_Talk9 { get; set; }
        [JsonProperty(PropertyName = "Google_Talk10")]
        public string Google_Talk10 { get; set; }

        //Jabber
        [JsonProperty(PropertyName = "Jabber1")]
        public string Jabber1 { get; set; }
        [JsonProperty(PropertyName = "Jabber2")]
        public string Jabber2 { get; set; }
        [JsonProperty(PropertyName = "Jabber3")]
        public string Jabber3 { get; set; }
        [JsonProperty(PropertyName = "Jabber4")]
        public string Jabber4 { get; set; }
        [JsonProperty(PropertyName = "Jabber5")]
        public string Jabber5 { get; set; }
        [JsonProperty(PropertyName = "Jabber6")]
        public string Jabber6 { get; set; }

        [JsonProperty(PropertyName = "Jabber7")]
        public string Jabber7 { get; set; }
        [JsonProperty(PropertyName = "Jabber8")]
        public string Jabber8 { get; set; }
        [JsonProperty(PropertyName = "Jabber9")]
        public string Jabber9 { get; set; }
        [JsonProperty(PropertyName = "Jabber10")]
        public string Jabber10 { get; set; }


        //AIM
   
        [JsonProperty(PropertyName = "AIM4")]
        public string AIM4 { get; set; }
        [JsonProperty(PropertyName = "AIM5")]
        public string AIM5 { get; set; }
        [JsonProperty(PropertyName = "AIM6")]
        public string AIM6 { get; set; }

        [JsonProperty(PropertyName = "AIM7")]
        public string AIM7 { get; set; }
        [JsonProperty(PropertyName = "AIM8")]
        public string AIM8 { get; set; }
        [JsonProperty(PropertyName = "AIM9")]
        public string AIM9 { get; set; }
        [JsonProperty(PropertyName = "AIM10")]
        public string AIM10 { get; set; }

        //GADU_GADU
        [JsonProperty(PropertyName = "GADU_GADU1")]
        public string GADU_GADU1 { get; set; }
        [JsonProperty(PropertyName = "GADU_GADU2")]
        public string GADU_GADU2 { get; set; }
        [JsonProperty(PropertyName = "GADU_GADU3")]
        public string GADU_GADU3 { get; set; }
        [JsonProperty(PropertyName = "GADU_GADU4")]
        public string GADU_GADU4 { get; set; }
        [JsonProperty(PropertyName = "GADU_GADU5")]
        public string GADU_GADU5 { get; set; }
        [JsonProperty(PropertyName = "GADU_GADU6")]
        public string GADU_GADU6 { get; set; }

        [JsonProperty(PropertyName = "GADU_GADU7")]
        public string GADU_GADU7 { get; set; }
        [JsonProperty(PropertyName = "GADU_GADU8")]
        public string GADU_GADU8 { get; set; }
        [JsonProperty(PropertyName = "GADU_GADU9")]
        public string GADU_GADU9 { get; set; }
        [JsonProperty(PropertyName = "GADU_GADU10")]
        public string GADU_GADU10 { get; set; }
       

        //Other_IM
        [JsonProperty(PropertyName = "Other_IM1")]
        public string Other_IM1 { get; set; }
        /// <summary>
        /// Under default settings, an input key that matches no property in this class, such as one
        /// for a service not listed, is dropped on read. It is therefore lost if the object is
        /// written back out.
        /// </summary>
        [JsonProperty(PropertyName = "Other_IM2")]
        public string Other_IM2 { get; set; }
        [JsonProperty(PropertyName = "Other_IM3")]
        public string Other_IM3 { get; set; }
        [JsonProperty(PropertyName = "Other_IM4")]
        public string Other_IM4 { get; set; }
        [JsonProperty(PropertyName = "Other_IM5")]
        public string Other_IM5 { get; set; }
        [JsonProperty(PropertyName = "Other_IM6")]
        public string Other_IM6 { get; set; }

        [JsonProperty(PropertyName = "Other_IM7")]
        public string Other_IM7 { get; set; }
        [JsonProperty(PropertyName = "Other_IM8")]
        public string Other_IM8 { get; set; }
        [JsonProperty(PropertyName = "Other_IM9")]
        public string Other_IM9 { get; set; }
        /// <summary>
        /// Other_IM10 is the last slot of this group; a new slot needs both a property and a
        /// matching JsonProperty attribute to take part in serialization.
        /// </summary>
        [JsonProperty(PropertyName = "Other_IM10")]
        public string Other_IM10 { get; set; }


    }

    /// <summary>
    /// Date slots kept as plain strings: four anniversaries and four other dates. Nothing parses
    /// them, so the class accepts any text, and the date format is whatever the JSON's writer used.
    /// Comparing or sorting these values needs parsing by the caller.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class OfficeExtension_Date
    {
        [JsonProperty(PropertyName = "Anniversary1")]
        public string Anniversary1 { get; set; }

        [JsonProperty(PropertyName = "Anniversary2")]
        public string Anniversary2 { get; set; }

        [JsonProperty(PropertyName = "Anniversary3")]
        public string Anniversary3 { get; set; }

        [JsonProperty(PropertyName = "Anniversary4")]
        public string Anniversary4 { get; set; }

        /// <summary>
        /// Other_Date slots are unrelated to the Anniversary slots of the same number; nothing here
        /// links Other_Date1 to Anniversary1.
        /// </summary>
        [JsonProperty(PropertyName = "Other_Date1")]
        public string Other_Date1 { get; set; }

        [JsonProperty(PropertyName = "Other_Date2")]
        public string Other_Date2 { get; set; }

        [JsonProperty(PropertyName = "Other_Date3")]
        public string Other_Date3 { get; set; }

        [JsonProperty(PropertyName = "Other_Date4")]
        public string Other_Date4 { get; set; }
    }

    /// <summary>
    /// Per-card picture bookkeeping for a front side, a back side and a logo: file names, _Thumb
    /// and _Google name variants, OneDrive IDs, several Mdy_Time strings, Recognize_charset values
    /// and card sizes, all as strings. The logo has only a name plus Local and Web Mdy_Time values.
    /// Logic written per side must not assume a logo counterpart for every front or back field.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class OfficeExtension_Pic
    {
        /// <summary>
        /// Only front and back carry a OneDrive ID paired with a OneDrive Mdy_Time. The ID and its
        /// Mdy_Time are separate strings, so nothing here keeps the two in step when one changes.
        /// </summary>
        [JsonProperty(PropertyName = "OneDrive_Front_Pic_ID")]
        public string OneDrive_Front_Pic_ID { get; set; }

        [JsonProperty(PropertyName = "OneDrive_Back_Pic_ID")]
        public string OneDrive_Back_Pic_ID { get; set; }
        [JsonProperty(PropertyName = "OneDrive_Front_Pic_Mdy_Time")]
        public string OneDrive_Front_Pic_Mdy_Time { get; set; }

        [JsonProperty(PropertyName = "OneDrive_Back_Pic_Mdy_Time")]
        public string OneDrive_Back_Pic_Mdy_Time { get; set; }

        /// <summary>
        /// Front_Pic_Name, Back_Pic_Name and Logo_Pic_Name are independent strings; setting one
        /// does not fill the _Thumb or _Google variants further down.
        /// </summary>
        [JsonProperty(PropertyName = "Front_Pic_Name")]
        public string Front_Pic_Name { get; set; }

        [JsonProperty(PropertyName = "Back_Pic_Name")]
        public string Back_Pic_Name { get; set; }

        [JsonProperty(PropertyName = "Logo_Pic_Name")]
        public string Logo_Pic_Name { get; set; }

        [JsonProperty(PropertyName = "Front_Pic_Name_Thumb")]
        public string Front_Pic_Name_Thumb { get; set; }

        [JsonProperty(PropertyName = "Back_Pic_Name_Thumb")]
        public string Back_Pic_Name_Thumb { get; set; }

        [JsonProperty(PropertyName = "Front_Pic_Name_Google")]
        public string Front_Pic_Name_Google { get; set; }

        [JsonProperty(PropertyName = "Back_Pic_Name_Google")]
        public string Back_Pic_Name_Google { get; set; }

        /// <summary>
        /// Front and back each carry three separate Mdy_Time strings (Local, Web and OneDrive), and
        /// the logo carries two. No shared format is enforced, so comparing them as text orders
        /// correctly only if every writer uses the same fixed-width format. For example, ordinal
        /// comparison ranks "9" after "10", because '9' sorts above '1'.
        /// </summary>
        [JsonProperty(PropertyName = "Front_Pic_Local_Mdy_Time")]
        public string Front_Pic_Local_Mdy_Time { get; set; }

        [JsonProperty(PropertyName = "Back_Pic_Local_Mdy_Time")]
        public string Back_Pic_Local_Mdy_Time { get; set; }

        [JsonProperty(PropertyName = "Logo_Pic_Local_Mdy_Time")]
        public string Logo_Pic_Local_Mdy_Time { get; set; }

        /// <summary>
        /// Web Mdy_Time values sit beside the Local ones with no rule here tying them. Any decision
        /// about which copy is newer rests on the caller comparing the two strings.
        /// </summary>
        [JsonProperty(PropertyName = "Front_Pic_Web_Mdy_Time")]
        public string Front_Pic_Web_Mdy_Time { get; set; }

        [JsonProperty(PropertyName = "Back_Pic_Web_Mdy_Time")]
        public string Back_Pic_Web_Mdy_Time { get; set; }

        [JsonProperty(PropertyName = "Logo_Pic_Web_Mdy_Time")]
        public string Logo_Pic_Web_Mdy_Time { get; set; }

        /// <summary>
        /// Recognize_charset is stored per side as an opaque string; this class defines no allowed
        /// set of values.
        /// </summary>
        [JsonProperty(PropertyName = "Recognize_charset_front")]
        public string Recognize_charset_front { get; set; }

        [JsonProperty(PropertyName = "Recognize_charset_back")]
        public string Recognize_charset_back { get; set; }

        /// <summary>
        /// Card height and width are strings, so arithmetic needs parsing first. "600" parses to
        /// 600, but "600px", an empty string or a null slot makes int.Parse throw, while
        /// int.TryParse returns false instead.
        /// </summary>
        [JsonProperty(PropertyName = "Front_CardHeight")]
        public string Front_CardHeight { get; set; }

        [JsonProperty(PropertyName = "Front_CardWidth")]
        public string Front_CardWidth { get; set; }

        [JsonProperty(PropertyName = "Back_CardHeight")]
        public string Back_CardHeight { get; set; }

        
        /// <summary>
        /// Back_CardWidth closes the back-side size pair. Front and back sizes are set
        /// independently, so nothing here keeps the back dimensions equal to the front ones.
        /// </summary>
        [JsonProperty(PropertyName = "Back_CardWidth")]
        public string Back_CardWidth { get; set; }
    }
}
