using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace QuasaNo
{
    /// <summary>
    /// Static strings naming contact fields, which keeps field names typed once; they are static
    /// fields, not constants, so any code can reassign them.
    /// </summary>
    public class ContactPartDataList
    {
        public static string id = "id";
        public static string createdDateTime = "createdDateTime";
        public static string lastModifiedDateTime = "lastModifiedDateTime";
        public static string changeKey = "changeKey";
        public static string categories = "categories";
        public static string parentFolderId = "parentFolderId";
        public static string birthday = "birthday";
        public static string fileAs = "fileAs";
        public static string displayName = "displayName";
        public static string givenName = "givenName";
        public static string initials = "initials";
        public static string middleName = "middleName";
        public static string nickName = "nickName";
        public static string surname = "surname";
        public static string title = "title";
        public static string yomiGivenName = "yomiGivenName";
        public static string yomiSurname = "yomiSurname";
        public static string yomiCompanyName = "yomiCompanyName";
        public static string generation = "generation";
        public static string imAddresses = "imAddresses";
        public static string jobTitle = "jobTitle";
        public static string companyName = "companyName";
        public static string department = "department";
        public static string officeLocation = "officeLocation";
        public static string profession = "profession";
        public static string businessHomePage = "businessHomePage";
        public static string assistantName = "assistantName";
        public static string manager = "manager";
        public static string homePhones = "homePhones";
        public static string mobilePhone = "mobilePhone";
        public static string businessPhones = "businessPhones";
        public static string spouseName = "spouseName";
        public static string personalNotes = "personalNotes";
        public static string children = "children";
        public static string emailAddresses = "emailAddresses";
        public static string homeAddress = "homeAddress";
        public static string businessAddress = "businessAddress";
        public static string otherAddress = "otherAddress";
    }

    /// <summary>
    /// Error report holder; StatusCode_ForWebException stays 0 unless the four-argument UpdateInfo
    /// sets it.
    /// </summary>
    public class DranoVel_Error
    {
        public string Message;
        public ErrorType Type;
        public int Code;
        public int StatusCode_ForWebException;
        
        public DranoVel_Error()
        {
            Message = "";
            Type = ErrorType.UnKnown;
            Code = 0;
            StatusCode_ForWebException = 0;
        }

        public DranoVel_Error(string msg, ErrorType type, int code = 0)
        {
            Message = msg;
            Type = type;
            Code = code;
            StatusCode_ForWebException = 0;
        }

        /// <summary>
        /// Leaves StatusCode_ForWebException unchanged, so a status from an earlier update survives
        /// this call.
        /// </summary>
        public void UpdateInfo(string msg, ErrorType type, int code)
        {
            Message = msg;
            Type = type;
            Code = code;
        }

        public void UpdateInfo(string msg, ErrorType type, int code, int WebStatus)
        {
            Message = msg;
            Type = type;
            Code = code;
            StatusCode_ForWebException = WebStatus;
        }
    }

    [JsonObject(MemberSerialization.OptIn)]
    public class UserInformation
    {
        [JsonProperty(PropertyName = "userPrincipalName")]
        public string userPrincipalName { get; internal set; }
    }

    public class GetUserPhoteRequest
    {
        public string id { get; set; }
        public int height { get; set; }
        public int width { get; set; }
    }

    /// <summary>
    /// Only JsonProperty members are serialized; the parameterless constructor leaves every field
    /// null for deserialization.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class Extension
    {
        public Extension()
        {
        }

        public Extension(string ExtName, string ExtValue)
        {
            date_type = "Microsoft.Graph.OpenTypeExtension";
            extensionName = ExtName;
            extensionValue = ExtValue;
            // Uses local time in the current culture's default format, so the stored text depends
            // on the machine's locale and time zone.
            string timestamp = DateTime.Now.ToString();
            CreatedTime = timestamp;
            LastModifyTime = timestamp;
        }

        [JsonProperty(PropertyName = "@odata.type")]
        public string date_type { get; internal set; }

        [JsonProperty(PropertyName = "id")]
        public string id { get; internal set; }

        [JsonProperty(PropertyName = "CreatedTime")]
        public string CreatedTime { get; set; }

        [JsonProperty(PropertyName = "LastModifyTime")]
        public string LastModifyTime { get; set; }

        [JsonProperty(PropertyName = "extensionName")]
        public string extensionName { get; set; }

        [JsonProperty(PropertyName = "extensionValue")]
        public string extensionValue { get; set; }
    }

    [JsonObject(MemberSerialization.OptIn)]
    public class EmailAddress
    {
        public EmailAddress()
        {
            name = null;
            address = null;
        }

        /// <summary>
        /// Copies both fields from EAds; a null argument throws NullReferenceException.
        /// </summary>
        public EmailAddress(EmailAddress EAds)
        {
            name = EAds.name;
            address = EAds.address;
        }

        public EmailAddress(string NAME, string ADDRESS)
        {
            name = NAME;
            address = ADDRESS;
        }

        [JsonProperty(PropertyName = "name")]
        public string name { get; set; }

        [JsonProperty(PropertyName = "address")]
        public string address { get; set; }
    }

    [JsonObject(MemberSerialization.OptIn)]
    public class Address
    {
        public Address()
        {
            street = null;
            city = null;
            state = null;
            countryOrRegion = null;
            postalCode = null;
        }

        public Address(string _street, string _city, string _state, string _countryOrRegion, string _postalCode)
        {
            street = _street;
            city = _city;
            state = _state;
            countryOrRegion = _countryOrRegion;
            postalCode = _postalCode;
        }

        /// <summary>
        /// Field-by-field copy so the new Address does not share the instance with its source.
        /// </summary>
        public Address(Address address)
        {
            street = address.street;
            city = address.city;
            state = address.state;
            countryOrRegion = address.countryOrRegion;
            postalCode = address.postalCode;
        }

        [JsonProperty(PropertyName = "street")]
        public string street { get; set; }

        [JsonProperty(PropertyName = "city")]
        public string city { get; set; }

        [JsonProperty(PropertyName = "state")]
        public string state { get; set; }

        [JsonProperty(PropertyName = "countryOrRegion")]
        public string countryOrRegion { get; set; }

        [JsonProperty(PropertyName = "postalCode")]
        public string postalCode { get; set; }
    }

    [JsonObject(MemberSerialization.OptIn)]
    public class WritableContact
    {
        public WritableContact()
        {
        }

        /// <summary>
        /// Builds the writable contact from a Contact; every list is always non-null afterwards,
        /// with null entries dropped, and every address is always a non-null Address.
        /// </summary>
        public WritableContact(Contact ct)
        {
            if (ct.categories != null && ct.categories.Count > 0)
            {
                categories = new List<string>();
                for (int i = 0; i < ct.categories.Count; i++)
                {
                    if (ct.categories[i] != null)
                    {
                        categories.Add(ct.categories[i]);
                    }
                }
            }
            else
                categories = new List<string>();

            // A birthday that cannot be parsed in the current culture becomes null instead of
            // throwing, and a valid one is reduced to the date it names in its own time zone,
            // e.g. "3/5/1990 10:00" becomes "1990-03-05" under a US culture.
            if (ct.birthday != null && ct.birthday.Length > 0)
            {
                try
                {
                    birthday = DateTimeOffset.Parse(ct.birthday).ToString("yyyy-MM-dd");
                }
                catch (Exception)
                {
                    birthday = null;
                }
            }
            else
            {
                birthday = null;
            }

            fileAs = ct.fileAs;
            displayName = ct.displayName;
            givenName = ct.givenName;
            initials = ct.initials;
            middleName = ct.middleName;
            nickName = ct.nickName;
            surname = ct.surname;
            title = ct.title;
            yomiGivenName = ct.yomiGivenName;
            yomiSurname = ct.yomiSurname;
            yomiCompanyName = ct.yomiCompanyName;
            generation = ct.generation;
            if (ct.imAddresses != null && ct.imAddresses.Count > 0)
            {
                imAddresses = new List<string>();
                for (int i = 0; i < ct.imAddresses.Count; i++)
                {
                    if (ct.imAddresses[i] != null)
                    {
                        imAddresses.Add(ct.imAddresses[i]);
                    }
                }
            }
            else
                imAddresses = new List<string>();
            jobTitle = ct.jobTitle;
            companyName = ct.companyName;
            department = ct.department;
            officeLocation = ct.officeLocation;
            profession = ct.profession;
            businessHomePage = ct.businessHomePage;
            assistantName = ct.assistantName;
            manager = ct.manager;
            if (ct.homePhones != null && ct.homePhones.Count > 0)
            {
                homePhones = new List<string>();
                for (int i = 0; i < ct.homePhones.Count; i++)
                {
                    if (ct.homePhones[i] != null)
                    {
                        homePhones.Add(ct.homePhones[i]);
                    }
                }
            }
            else
                homePhones = new List<string>();
            mobilePhone = ct.mobilePhone;
            if (ct.businessPhones != null && ct.businessPhones.Count > 0)
            {
                businessPhones = new List<string>();
                for (int i = 0; i < ct.businessPhones.Count; i++)
                {
                    if (ct.businessPhones[i] != null)
                    {
                        businessPhones.Add(ct.businessPhones[i]);
                    }
                }
            }
            else
                businessPhones = new List<string>();
            spouseName = ct.spouseName;
            personalNotes = ct.personalNotes;
            if (ct.children != null && ct.children.Count > 0)
            {
                children = new List<string>();
                for (int i = 0; i < ct.children.Count; i++)
                {
                    if (ct.children[i] != null)
                    {
                        children.Add(ct.children[i]);
                    }
                }
            }
            else
                children = new List<string>();
            if (ct.emailAddresses != null && ct.emailAddresses.Count > 0)
            {
                emailAddresses = new List<EmailAddress>();
                for (int i = 0; i < ct.emailAddresses.Count; i++)
                {
                    if (ct.emailAddresses[i] != null)
                    {
                        // The EmailAddress objects themselves are added, so this contact shares
                        // them with ct; editing one changes the other.
                        emailAddresses.Add(ct.emailAddresses[i]);
                    }
                }
            }
            else
                emailAddresses = new List<EmailAddress>();
            // Addresses are copied, unlike e-mails; a missing address becomes an Address with all
            // fields null rather than a null reference.
            if (ct.homeAddress != null)
                homeAddress = new Address(ct.homeAddress);
            else
                homeAddress = new Address();
            if (ct.businessAddress != null)
                businessAddress = new Address(ct.businessAddress);
            else
                businessAddress = new Address();
            if (ct.otherAddress != null)
                otherAddress = new Address(ct.otherAddress);
            else
                otherAddress = new Address();
        }

        [JsonProperty(PropertyName = "categories")]
        public List<string> categories { get; set; }

        [JsonProperty(PropertyName = "birthday")]
        public string birthday { get; set; }

        [JsonProperty(PropertyName = "fileAs")]
        public string fileAs { get; set; }

        [JsonProperty(PropertyName = "displayName")]
        public string displayName { get; set; }

        [JsonProperty(PropertyName = "givenName")]
        public string givenName { get; set; }

        [JsonProperty(PropertyName = "initials")]
        public string initials { get; set; }

        [JsonProperty(PropertyName = "middleName")]
        public string middleName { get; set; }

        [JsonProperty(PropertyName = "nickName")]
        public string nickName { get; set; }

        [JsonProperty(PropertyName = "surname")]
        public string surname { get; set; }

        [JsonProperty(PropertyName = "title")]
        public string title { get; set; }

        [JsonProperty(PropertyName = "yomiGivenName")]
        public string yomiGivenName { get; set; }

        [JsonProperty(PropertyName = "yomiSurname")]
        public string yomiSurname { get; set; }

        [JsonProperty(PropertyName = "yomiCompanyName")]
        public string yomiCompanyName { get; set; }

        [JsonProperty(PropertyName = "generation")]
        public string generation { get; set; }

        [JsonProperty(PropertyName = "imAddresses")]
        public List<string> imAddresses { get; set; }

        [JsonProperty(PropertyName = "jobTitle")]
        public string jobTitle { get; set; }

        [JsonProperty(PropertyName = "companyName")]
        public string companyName { get; set; }

        [JsonProperty(PropertyName = "department")]
        public string department { get; set; }

        [JsonProperty(PropertyName = "officeLocation")]
        public string officeLocation { get; set; }

        [JsonProperty(PropertyName = "profession")]
        public string profession { get; set; }

        [JsonProperty(PropertyName = "businessHomePage")]
        public string businessHomePage { get; set; }

        [JsonProperty(PropertyName = "assistantName")]
        public string assistantName { get; set; }

        [JsonProperty(PropertyName = "manager")]
        public string manager { get; set; }

        [JsonProperty(PropertyName = "homePhones")]
        public List<string> homePhones { get; set; }

        [JsonProperty(PropertyName = "mobilePhone")]
        public string mobilePhone { get; set; }

        [JsonProperty(PropertyName = "businessPhones")]
        public List<string> businessPhones { get; set; }

        [JsonProperty(PropertyName = "spouseName")]
        public string spouseName { get; set; }

        [JsonProperty(PropertyName = "personalNotes")]
        public string personalNotes { get; set; }

        [JsonProperty(PropertyName = "children")]
        public List<string> children { get; set; }

        [JsonProperty(PropertyName = "emailAddresses")]
        public List<EmailAddress> emailAddresses { get; set; }

        [JsonProperty(PropertyName = "homeAddress")]
        public Address homeAddress { get; set; }

        [JsonProperty(PropertyName = "businessAddress")]
        public Address businessAddress { get; set; }

        [JsonProperty(PropertyName = "otherAddress")]
        public Address otherAddress { get; set; }
    }

    public enum ErrorType { Success, UnKnown, WebException, Exception, SollanoException }

    public enum PPErrorCode { NoInitialization = 1, InvalidParameter, InvalidToken, ObjectIsBusing }

    public enum PhotoType { NONE, JPG, PNG, GIF, BMP }

    public delegate void GetAllCallback(int CountSoFar);

    /// <summary>
    /// A Graph contact: the writable members plus the ones the service sets.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class Contact : WritableContact
    {
        [JsonProperty(PropertyName = "id")]
        public string id { get; set; }

        [JsonProperty(PropertyName = "createdDateTime")]
        public string createdDateTime { get; set; }

        [JsonProperty(PropertyName = "lastModifiedDateTime")]
        public string lastModifiedDateTime { get; set; }

        [JsonProperty(PropertyName = "changeKey")]
        public string changeKey { get; set; }

        [JsonProperty(PropertyName = "parentFolderId")]
        public string parentFolderId { get; set; }

        [JsonProperty(PropertyName = "extensions")]
        public List<Extension> extensions { get; set; }
    }

    [JsonObject(MemberSerialization.OptIn)]
    public class ContactsFolder
    {
        [JsonProperty(PropertyName = "id")]
        public string id { get; set; }

        [JsonProperty(PropertyName = "displayName")]
        public string displayName { get; set; }

        [JsonProperty(PropertyName = "parentFolderId")]
        public string parentFolderId { get; set; }
    }

    /// <summary>
    /// One page of a Graph contact list.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class OfficeContacts
    {
        [JsonProperty(PropertyName = "value")]
        public List<Contact> contactList { get; set; }

        [JsonProperty(PropertyName = "@odata.nextLink")]
        public string NextLink { get; set; }
    }

    /// <summary>
    /// One page of a Graph contact folder list.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class OfficeContactsFolder
    {
        [JsonProperty(PropertyName = "value")]
        public List<ContactsFolder> folderList { get; set; }

        [JsonProperty(PropertyName = "@odata.nextLink")]
        public string NextLink { get; set; }
    }

    /// <summary>
    /// Clears the browser cache that the sign-in window's WebBrowser uses.
    /// </summary>
    public static class CacheHelper
    {
        public static void RemoveAllCache()
        {
            // 8 = temporary internet files
            System.Diagnostics.Process.Start("RunDll32.exe", "InetCpl.cpl,ClearMyTracksByProcess 8")?.WaitForExit();
        }
    }
}
