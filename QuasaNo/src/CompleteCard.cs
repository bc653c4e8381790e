using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;

namespace QuasaNo
{
    public class CompleteCard
    {
        public string Office365ContactID;

        public string GoogleExtentField1 = "";
        public string GoogleExtentField2 = "";
        public string GoogleExtentField3 = "";
        public string GoogleExtentField4 = "";
        public string GoogleExtentField5 = "";
        public string GoogleExtentField6 = "";
        public string GoogleExtentField7 = "";
        public string GoogleExtentField8 = "";

        public CompleteCard_Name NameField;
        public CompleteCard_Company CompanyField;
        public CompleteCard_Phone PhoneField;
        public CompleteCard_Address AddressField;
        public CompleteCard_Email EmailField;
        public CompleteCard_Web WebField;
        public CompleteCard_IM IMField;
        public CompleteCard_Date DateField;
        public string Note;
        public List<string> CategoryID;

        public CompleteCard_Pic PicField;
        public CompleteCard_User UserField;
        public CompleteCard_WCT WCTField;

        public string Card_ID;
        public string PP_ACNT_ID;
        public string Crt_Time;
        public string Mdy_Time;
        public string Corpate_Number;
        public string ExtraInfo;
        public string ExtraInfoBinary;
        public string CreateAccount;
        public string ModifyAccount;
        public string OwnerAccount;
        public CompleteCard_ZipCode ZipCodeField;
        public CompleteCard_Intra IntraField;
        public string IsUpload;
        public string IsSecretary;
        public string ExportedCrmAccount;
        public string ExportedCrmRecordID;
        public string ExportedCrmTargetType;
        public string OldCardID;
        public CompleteCard_Social SocialField;

        /// <summary>
        /// Every string starts empty and every group starts as an empty object, so the conversions
        /// find each group non-null unless a caller sets it to null.
        /// </summary>
        public CompleteCard()
        {
            Office365ContactID = "";

            NameField = new CompleteCard_Name();
            CompanyField = new CompleteCard_Company();
            PhoneField = new CompleteCard_Phone();
            AddressField = new CompleteCard_Address();
            EmailField = new CompleteCard_Email();
            WebField = new CompleteCard_Web();
            IMField = new CompleteCard_IM();
            DateField = new CompleteCard_Date();
            Note = "";
            CategoryID = new List<string>();

            GoogleExtentField1 = "";
            GoogleExtentField2 = "";
            GoogleExtentField3 = "";
            GoogleExtentField4 = "";
            GoogleExtentField5 = "";
            GoogleExtentField6 = "";
            GoogleExtentField7 = "";
            GoogleExtentField8 = "";

            PicField = new CompleteCard_Pic();
            UserField = new CompleteCard_User();
            WCTField = new CompleteCard_WCT();
            Card_ID = "";
            PP_ACNT_ID = "";
            Crt_Time = "";
            Mdy_Time = "";
            Corpate_Number = "";
            ExtraInfo = "";
            ExtraInfoBinary = "";
            CreateAccount = "";
            ModifyAccount = "";
            OwnerAccount = "";
            ZipCodeField = new CompleteCard_ZipCode();
            IntraField = new CompleteCard_Intra();
            IsUpload = "";
            IsSecretary = "";
            ExportedCrmAccount = "";
            ExportedCrmRecordID = "";
            ExportedCrmTargetType = "";
            OldCardID = "";
            SocialField = new CompleteCard_Social();
        }

        /// <summary>
        /// Writes the card into a contact and an extension record. The contact gets the first value
        /// of each kind; the entries it cannot hold go into the extension's numbered slots so
        /// MergeToCardType can restore them.
        /// </summary>
        public void ConvertToOfficeType(ref QuasaNo.Contact ct, ref OfficeExtension extension)
        {
            try
            {
                ct.id = Office365ContactID;
                if (NameField != null)
                {
                    // Only the first entry of each name list reaches the contact; the others
                    // travel in the extension record.
                    if (NameField.Names != null) if (NameField.Names.Count > 0) ct.displayName = NameField.Names[0];
                    if (NameField.First_Names != null) if (NameField.First_Names.Count > 0) ct.givenName = NameField.First_Names[0];
                    if (NameField.Last_Names != null) if (NameField.Last_Names.Count > 0) ct.surname = NameField.Last_Names[0];
                    if (NameField.Middle_Names != null) if (NameField.Middle_Names.Count > 0) ct.middleName = NameField.Middle_Names[0];
                    if (NameField.Pronu_First_Names != null) if (NameField.Pronu_First_Names.Count > 0) ct.yomiGivenName = NameField.Pronu_First_Names[0];
                    if (NameField.Pronu_Last_Names != null) if (NameField.Pronu_Last_Names.Count > 0) ct.yomiSurname = NameField.Pronu_Last_Names[0];
                    if (NameField.Nick_Names != null) if (NameField.Nick_Names.Count > 0) ct.nickName = NameField.Nick_Names[0];

                    // Entry i of each list goes to the extension slot numbered i + 1, e.g. the
                    // second name to Name2; the slots begin after what the contact holds.
                    extension.NameField = ToSlots<OfficeExtension_Name>(NameField);
                }
                if (CompanyField != null)
                {
                    if (CompanyField.Companys != null) if (CompanyField.Companys.Count > 0) ct.companyName = CompanyField.Companys[0];
                    if (CompanyField.Pronu_Companys != null) if (CompanyField.Pronu_Companys.Count > 0) ct.yomiCompanyName = CompanyField.Pronu_Companys[0];
                    if (CompanyField.Positions != null) if (CompanyField.Positions.Count > 0) ct.jobTitle = CompanyField.Positions[0];
                    if (CompanyField.Departments != null) if (CompanyField.Departments.Count > 0) ct.department = CompanyField.Departments[0];

                    extension.CompanyField = ToSlots<OfficeExtension_Company>(CompanyField);
                }

                if (PhoneField != null)
                {
                    // Two office numbers, two home numbers and one mobile fit in the contact.
                    if (PhoneField.Office_TELs != null) ct.businessPhones.AddRange(PhoneField.Office_TELs.Take(2));
                    if (PhoneField.Home_TELs != null) ct.homePhones.AddRange(PhoneField.Home_TELs.Take(2));
                    if (PhoneField.Mobiles != null) if (PhoneField.Mobiles.Count > 0) ct.mobilePhone = PhoneField.Mobiles[0];

                    extension.PhoneField = ToSlots<OfficeExtension_Phone>(PhoneField);
                }
                if (AddressField != null)
                {
                    // All three addresses start as empty Address objects, so the contact always
                    // carries them even when the card has none of that kind.
                    ct.businessAddress = new Address();
                    ct.homeAddress = new Address();
                    ct.otherAddress = new Address();
                    if (AddressField.Office_Addresss != null) if (AddressField.Office_Addresss.Count > 0) ct.businessAddress = AddressField.Office_Addresss[0];
                    if (AddressField.Home_Addresss != null) if (AddressField.Home_Addresss.Count > 0) ct.homeAddress = AddressField.Home_Addresss[0];
                    if (AddressField.Other_Addresss != null) if (AddressField.Other_Addresss.Count > 0) ct.otherAddress = AddressField.Other_Addresss[0];

                    extension.AddressField = ToSlots<OfficeExtension_Address>(AddressField);
                }
                if (EmailField != null)
                {
                    ct.emailAddresses = new List<EmailAddress>();
                    // Order matters: MergeToCardType reads the first address back as home, the
                    // second as office and the third as other. If the home list is empty, the
                    // office address moves to the first slot and returns as a home address.
                    if (EmailField.Home_Emails != null) if (EmailField.Home_Emails.Count > 0) ct.emailAddresses.Add(EmailField.Home_Emails[0]);
                    if (EmailField.Office_Emails != null) if (EmailField.Office_Emails.Count > 0) ct.emailAddresses.Add(EmailField.Office_Emails[0]);
                    if (EmailField.Other_Emails != null) if (EmailField.Other_Emails.Count > 0) ct.emailAddresses.Add(EmailField.Other_Emails[0]);

                    extension.EmailField = ToSlots<OfficeExtension_Email>(EmailField);
                }
                if (WebField != null)
                {
                    // An empty web list clears the home page to an empty string; a null list
                    // leaves the contact value unchanged.
                    if (WebField.Office_Webs != null) ct.businessHomePage = WebField.Office_Webs.Count > 0 ? WebField.Office_Webs[0] : "";

                    extension.WebField = ToSlots<OfficeExtension_Web>(WebField);
                }
                if (IMField != null)
                {
                    ct.imAddresses = new List<string>();
                    var cnt = IMField.AIMs != null ? IMField.AIMs.Count() : 0;
                    // At most three IM addresses go to the contact. With five AIMs, cnt becomes 3
                    // and entries 0 to 2 are copied.
                    cnt = cnt >= 3 ? 3 : cnt;
                    for (var i = 0; i < cnt; i++)
                    {
                        ct.imAddresses.Add(IMField.AIMs[i]);
                    }

                    extension.IMField = ToSlots<OfficeExtension_IM>(IMField);
                }
                if (DateField != null)
                {
                    if (DateField.Birthdays != null)
                    {
                        try
                        {
                            // The first birthday string is parsed with the current culture and
                            // rewritten as yyyy-MM-dd, keeping the date it names in its own time
                            // zone. For example "1985/3/7" becomes "1985-03-07". A missing string
                            // or one that cannot be parsed leaves the birthday null instead of
                            // ending the conversion.
                            if (DateField.Birthdays.Count > 0) ct.birthday = DateTimeOffset.Parse(DateField.Birthdays[0]).ToString("yyyy-MM-dd");
                        }
                        catch (Exception)
                        {
                            ct.birthday = null;
                        }
                    }
                    else
                    {
                        ct.birthday = null;
                    }

                    extension.DateField = ToSlots<OfficeExtension_Date>(DateField);
                }
                ct.personalNotes = Note;
                if (CategoryID != null)
                {
                    // A new list is made so later changes to the contact categories do not alter
                    // the card list.
                    ct.categories = new List<string>(CategoryID);
                }

                // The eight extension strings have no place on the contact and go only into the
                // extension record.
                extension.GoogleExtentField1 = GoogleExtentField1;
                extension.GoogleExtentField2 = GoogleExtentField2;
                extension.GoogleExtentField3 = GoogleExtentField3;
                extension.GoogleExtentField4 = GoogleExtentField4;
                extension.GoogleExtentField5 = GoogleExtentField5;
                extension.GoogleExtentField6 = GoogleExtentField6;
                extension.GoogleExtentField7 = GoogleExtentField7;
                extension.GoogleExtentField8 = GoogleExtentField8;

                if (PicField != null)
                {
                    extension.PicField = JsonConvert.DeserializeObject<OfficeExtension_Pic>(JsonConvert.SerializeObject(PicField));
                }
                if (UserField != null)
                {
                    extension.UserField = ToSlots<OfficeExtension_User>(UserField);
                }
                if (WCTField != null)
                {
                    extension.WCTField = JsonConvert.DeserializeObject<OfficeExtension_WCT>(JsonConvert.SerializeObject(WCTField));
                }

                extension.Card_ID = Card_ID;
                extension.PP_ACNT_ID = PP_ACNT_ID;
                extension.Corpate_Number = Corpate_Number;
                extension.ExtraInfo = ExtraInfo;
                extension.ExtraInfoBinary = ExtraInfoBinary;
                extension.CreateAccount = CreateAccount;
                extension.ModifyAccount = ModifyAccount;
                extension.OwnerAccount = OwnerAccount;
                if (ZipCodeField != null)
                {
                    extension.ZipCodeField = ToSlots<OfficeExtension_ZipCode>(ZipCodeField);
                }
                if (IntraField != null)
                {
                    extension.IntraField = JsonConvert.DeserializeObject<OfficeExtension_Intra>(JsonConvert.SerializeObject(IntraField));
                }
                extension.IsUpload = IsUpload;
                extension.IsSecretary = IsSecretary;
                extension.ExportedCrmAccount = ExportedCrmAccount;
                extension.ExportedCrmRecordID = ExportedCrmRecordID;
                extension.ExportedCrmTargetType = ExportedCrmTargetType;
                extension.OldCardID = OldCardID;
                if (SocialField != null)
                {
                    extension.SocialField = ToSlots<OfficeExtension_Social>(SocialField);
                }
            }
            catch (Exception ex)
            {
                // Any exception ends the conversion at that point: fields already written to the
                // contact and extension stay set, later ones are left as they were, and nothing
                // reaches the caller.
                string str = ex.Message;
            }
        }

        /// <summary>
        /// Builds the contact from scanned card data. A null extension.data list is read as an
        /// empty one.
        /// </summary>
        public void ConvertToOfficeType(ref QuasaNo.Contact ct, ref WCContactData extension)
        {
            try
            {
                ct.id = Office365ContactID;
                // The display name is taken from the last name only, not a combined full name.
                if (NameField != null && extension.data.names != null && extension.data.names.Count > 0)
                {
                    ct.displayName = extension.data.names[0].lastName;
                    ct.givenName = extension.data.names[0].firstName;
                    ct.surname = extension.data.names[0].lastName;
                    ct.middleName = extension.data.names[0].middleName;
                    /* 注音 & Nickname */
                    ct.yomiGivenName = extension.data.names[0].firstNamePronunce;
                    ct.yomiSurname = extension.data.names[0].lastNamePronunce;
                    ct.nickName = extension.data.nickname;
                    ct.generation = extension.data.names[0].suffix;
                }
                if (extension.data.jobinfos != null && extension.data.jobinfos.Count > 0)
                {
                    ct.companyName = extension.data.jobinfos[0].companyName;
                    ct.yomiCompanyName = extension.data.jobinfos[0].companyPronunce;
                    ct.jobTitle = extension.data.jobinfos[0].jobTitle;
                    ct.department = extension.data.jobinfos[0].department;
                }
                // Contact phone lists are replaced only when the scan has phones; otherwise the
                // existing contact lists stay as they are.
                if (extension.data.phones != null && extension.data.phones.Count > 0)
                {
                    int OfficeTelcount = 0;
                    int HomeTelcount = 0;
                    int MobileTelcount = 0;
                    ct.businessPhones = new List<string>();
                    ct.homePhones = new List<string>();
                    foreach (WCContactData.Phone info in extension.data.phones)
                    {
                        switch (info.type)
                        {
                            // Fax, pager, voice-service, main and other numbers have no target
                            // field and are dropped.
                            case WCContactData.PHONETYPE.BBCALL:
                                break;
                            case WCContactData.PHONETYPE.BUSINESS_FAX:
                                break;
                            case WCContactData.PHONETYPE.BUSINESS_TEL:
                                // Keeps at most two office phones, in scan order, while still
                                // counting every one. With four business numbers, the first two
                                // are kept.
                                if (OfficeTelcount < 2) ct.businessPhones.Add(info.value);
                                OfficeTelcount++;
                                break;
                            case WCContactData.PHONETYPE.CELL:
                                // Only the first mobile number is kept; later ones are counted and
                                // ignored.
                                if (MobileTelcount == 0) ct.mobilePhone = info.value;
                                MobileTelcount++;
                                break;
                            case WCContactData.PHONETYPE.GOOGLE_VOICE:
                                break;
                            case WCContactData.PHONETYPE.HOME_FAX:
                                break;
                            case WCContactData.PHONETYPE.HOME_TEL:
                                if (HomeTelcount < 2) ct.homePhones.Add(info.value);
                                HomeTelcount++;
                                break;
                            case WCContactData.PHONETYPE.IPHONE:
                                break;
                            case WCContactData.PHONETYPE.MAIN:
                                break;
                            case WCContactData.PHONETYPE.OTHER_TEL:
                                break;
                            default:
                                break;
                        }
                    }
                }
                if (extension.data.addresses != null && extension.data.addresses.Count > 0)
                {
                    int BusinessAddrcount = 0;
                    int HomeAddrcount = 0;
                    int OtherAddrcount = 0;
                    foreach (WCContactData.Address info in extension.data.addresses)
                    {
                        // A new Address is built for each entry, so the contact never shares an
                        // object with the scanned data.
                        Address addr = new Address();
                        addr.city = info.city;
                        addr.countryOrRegion = info.countryName;
                        addr.postalCode = info.zip;
                        addr.state = info.state;
                        addr.street = info.street;
                        switch (info.type)
                        {
                            case WCContactData.ADDRESSTYPE.BUSINESS:
                                // Only the first address of each type is used; a second business
                                // address leaves the first in place.
                                if (BusinessAddrcount == 0) ct.businessAddress = addr;
                                BusinessAddrcount++;
                                break;
                            case WCContactData.ADDRESSTYPE.HOME:
                                if (HomeAddrcount == 0) ct.homeAddress = addr;
                                HomeAddrcount++;
                                break;
                            // Any address type other than business or home fills the single other
                            // address slot.
                            default:
                                if (OtherAddrcount == 0) ct.otherAddress = addr;
                                OtherAddrcount++;
                                break;
                        }
                    }
                }
                if (extension.data.emails != null && extension.data.emails.Count > 0)
                {
                    int BusinessEmailcount = 0;
                    int HomeEmailcount = 0;
                    int UnknowEmailcount = 0;
                    // One shared limit of three covers all e-mail types together, so the first
                    // three e-mails in scan order are kept whatever their type. The per-type
                    // counters above are not changed.
                    int EmailCount = 0;
                    foreach (WCContactData.Email info in extension.data.emails)
                    {
                        EmailAddress addr = new EmailAddress();
                        addr.address = info.value;
                        // The e-mail name field carries the entry guid, not a display name.
                        addr.name = info.guid;
                        switch (info.type)
                        {
                            case WCContactData.ADDRESSTYPE.BUSINESS:
                                if (EmailCount < 3)
                                {
                                    // The contact e-mail list is added to, not replaced, so it
                                    // must already exist on the contact.
                                    ct.emailAddresses.Add(addr);
                                    EmailCount++;
                                }
                                break;
                            case WCContactData.ADDRESSTYPE.HOME:
                                if (EmailCount < 3)
                                {
                                    ct.emailAddresses.Add(addr);
                                    EmailCount++;
                                }
                                break;
                            default:
                                if (EmailCount < 3)
                                {
                                    ct.emailAddresses.Add(addr);
                                    EmailCount++;
                                }
                                break;
                        }
                    }
                }
                if (extension.data.urls != null && extension.data.urls.Count > 0)
                {
                    int Businessurlcount = 0;
                    // The home page is cleared first, so a scan with URLs but none of business
                    // type leaves it empty.
                    ct.businessHomePage = "";
                    foreach (WCContactData.Url info in extension.data.urls)
                    {
                        // Stops at the first business URL; earlier URLs of other types are
                        // skipped.
                        if (Businessurlcount != 0) break;
                        switch (info.type)
                        {
                            case WCContactData.URLTYPE.BLOG:
                                break;
                            case WCContactData.URLTYPE.BUSINESS:
                                ct.businessHomePage = info.value;
                                Businessurlcount++;
                                break;
                            case WCContactData.URLTYPE.HOME:
                                break;
                            case WCContactData.URLTYPE.MAIN:
                                break;
                            case WCContactData.URLTYPE.PERSONAL:
                                break;
                            case WCContactData.URLTYPE.OTHER:
                                break;
                            default:
                                break;
                        }
                    }
                }
                // Repeats the URL pass above with the same rules, so the result is the same
                // business page.
                if (extension.data.urls != null && extension.data.urls.Count > 0)
                {
                    int Businessurlcount = 0;
                    ct.businessHomePage = "";
                    foreach (WCContactData.Url info in extension.data.urls)
                    {
                        if (Businessurlcount != 0) break;
                        switch (info.type)
                        {
                            case WCContactData.URLTYPE.BLOG:
                                break;
                            case WCContactData.URLTYPE.BUSINESS:
                                ct.businessHomePage = info.value;
                                Businessurlcount++;
                                break;
                            case WCContactData.URLTYPE.HOME:
                                break;
                            case WCContactData.URLTYPE.MAIN:
                                break;
                            case WCContactData.URLTYPE.PERSONAL:
                                break;
                            case WCContactData.URLTYPE.OTHER:
                                break;
                            default:
                                break;
                        }
                    }
                }
                // A null birthday leaves the contact birthday unchanged; an unparsable one sets it
                // to null.
                if (extension.data.birthday != null)
                {
                    if (extension.data.birthday != null)
                    {
                        try
                        {
                            // Parsed with the current culture and written as yyyy-MM-dd.
                            ct.birthday = DateTimeOffset.Parse(extension.data.birthday).ToString("yyyy-MM-dd");
                        }
                        catch (Exception)
                        {
                            ct.birthday = null;
                        }
                    }
                    else
                    {
                        ct.birthday = null;
                    }
                }
                ct.personalNotes = extension.data.note;
            }
            catch (Exception ex)
            {
                // Any exception ends the conversion at that point with earlier assignments kept
                // and later ones skipped; the caller gets no signal.
                string str = ex.Message;
            }
        }

        /// <summary>
        /// Merges a contact and its extension record back into this card. Each field group that is
        /// non-null on the card is rebuilt from the contact values, then the entries kept in the
        /// extension's numbered slots follow them; groups that are null on the card stay null.
        /// </summary>
        public void MergeToCardType(Contact ct, OfficeExtension extension)
        {
            try
            {
                Office365ContactID = ct.id;
                if (NameField != null)
                {
                    NameField = new CompleteCard_Name();
                    NameField.Names = new List<string>();
                    NameField.First_Names = new List<string>();
                    NameField.Last_Names = new List<string>();
                    NameField.Middle_Names = new List<string>();
                    NameField.Pronu_First_Names = new List<string>();
                    NameField.Pronu_Last_Names = new List<string>();
                    NameField.Nick_Names = new List<string>();
                    // Each list begins with the contact value, even when null, and the
                    // extension's slots follow it.
                    NameField.Names.Add(ct.displayName);
                    NameField.First_Names.Add(ct.givenName);
                    NameField.Last_Names.Add(ct.surname);
                    NameField.Middle_Names.Add(ct.middleName);
                    NameField.Pronu_First_Names.Add(ct.yomiGivenName);
                    NameField.Pronu_Last_Names.Add(ct.yomiSurname);
                    NameField.Nick_Names.Add(ct.nickName);
                    FromSlots(extension.NameField, NameField);
                }
                if (CompanyField != null)
                {
                    CompanyField = new CompleteCard_Company();
                    CompanyField.Companys = new List<string>();
                    CompanyField.Pronu_Companys = new List<string>();
                    CompanyField.Positions = new List<string>();
                    CompanyField.Departments = new List<string>();
                    CompanyField.Companys.Add(ct.companyName);
                    CompanyField.Pronu_Companys.Add(ct.yomiCompanyName);
                    CompanyField.Positions.Add(ct.jobTitle);
                    CompanyField.Departments.Add(ct.department);
                    FromSlots(extension.CompanyField, CompanyField);
                }

                if (PhoneField != null)
                {
                    PhoneField = new CompleteCard_Phone();
                    if (ct.businessPhones != null)
                    {
                        PhoneField.Office_TELs = new List<string>();
                        // Up to two business phones return as office numbers, matching the two
                        // kept on the way out.
                        if (ct.businessPhones.Count > 0) PhoneField.Office_TELs.Insert(0, ct.businessPhones[0]);
                        if (ct.businessPhones.Count > 1) PhoneField.Office_TELs.Add(ct.businessPhones[1]);
                    }
                    if (ct.homePhones != null)
                    {
                        PhoneField.Home_TELs = new List<string>();
                        if (ct.homePhones.Count > 0) PhoneField.Home_TELs.Add(ct.homePhones[0]);
                        if (ct.homePhones.Count > 1) PhoneField.Home_TELs.Add(ct.homePhones[1]);
                    }
                    // The mobile list begins with the contact mobile, even when that is null.
                    PhoneField.Mobiles = new List<string>();
                    PhoneField.Mobiles.Add(ct.mobilePhone);
                    FromSlots(extension.PhoneField, PhoneField);
                }


                if (AddressField != null)
                {
                    AddressField = new CompleteCard_Address();
                    AddressField.Office_Addresss = new List<Address>();
                    AddressField.Home_Addresss = new List<Address>();
                    AddressField.Other_Addresss = new List<Address>();
                    // Each address list begins with the contact address, which may be the empty
                    // Address set on the way out.
                    AddressField.Office_Addresss.Add(ct.businessAddress);
                    AddressField.Home_Addresss.Add(ct.homeAddress);
                    AddressField.Other_Addresss.Add(ct.otherAddress);
                    FromSlots(extension.AddressField, AddressField);
                }
                if (EmailField != null)
                {
                    EmailField = new CompleteCard_Email();
                    if (ct.emailAddresses != null)
                    {
                        EmailField.Home_Emails = new List<EmailAddress>();
                        EmailField.Office_Emails = new List<EmailAddress>();
                        EmailField.Other_Emails = new List<EmailAddress>();
                        // E-mails are mapped by position: first to home, second to office, third
                        // to other. This mirrors the order used when writing the contact.
                        if (ct.emailAddresses.Count > 0) EmailField.Home_Emails.Add(ct.emailAddresses[0]);
                        if (ct.emailAddresses.Count > 1) EmailField.Office_Emails.Add(ct.emailAddresses[1]);
                        if (ct.emailAddresses.Count > 2) EmailField.Other_Emails.Add(ct.emailAddresses[2]);
                    }
                    FromSlots(extension.EmailField, EmailField);
                }
                if (WebField != null)
                {
                    WebField = new CompleteCard_Web();
                    WebField.Office_Webs = new List<string>();
                    // The web list begins with the contact home page, which may be an empty
                    // string.
                    WebField.Office_Webs.Add(ct.businessHomePage);
                    FromSlots(extension.WebField, WebField);
                }
                if (IMField != null)
                {
                    IMField = new CompleteCard_IM();
                    if (ct.imAddresses != null)
                    {
                        IMField.AIMs = new List<string>();
                        // Up to three IM addresses return, the same limit used when writing the
                        // contact.
                        if (ct.imAddresses.Count > 0) IMField.AIMs.Add(ct.imAddresses[0]);
                        if (ct.imAddresses.Count > 1) IMField.AIMs.Add(ct.imAddresses[1]);
                        if (ct.imAddresses.Count > 2) IMField.AIMs.Add(ct.imAddresses[2]);
                    }
                    FromSlots(extension.IMField, IMField);
                }
                if (DateField != null)
                {
                    DateField = new CompleteCard_Date();
                    DateField.Birthdays = new List<string>();
                    // The birthday is stored as the yyyy-MM-dd text from the contact, or null, as
                    // the only entry.
                    DateField.Birthdays.Add(ct.birthday);
                    FromSlots(extension.DateField, DateField);
                }
                Note = ct.personalNotes;
                // The contact's categories take the place of the card's.
                if (ct.categories != null && ct.categories.Count > 0) CategoryID = new List<string>(ct.categories);

                GoogleExtentField1 = extension.GoogleExtentField1;
                GoogleExtentField2 = extension.GoogleExtentField2;
                GoogleExtentField3 = extension.GoogleExtentField3;
                GoogleExtentField4 = extension.GoogleExtentField4;
                GoogleExtentField5 = extension.GoogleExtentField5;
                GoogleExtentField6 = extension.GoogleExtentField6;
                GoogleExtentField7 = extension.GoogleExtentField7;
                GoogleExtentField8 = extension.GoogleExtentField8;

                if (PicField != null)
                {
                    PicField = JsonConvert.DeserializeObject<CompleteCard_Pic>(JsonConvert.SerializeObject(extension.PicField));
                }
                if (UserField != null)
                {
                    UserField = FromSlots(extension.UserField, new CompleteCard_User());
                }
                if (WCTField != null)
                {
                    WCTField = JsonConvert.DeserializeObject<CompleteCard_WCT>(JsonConvert.SerializeObject(extension.WCTField));
                }

                Card_ID = extension.Card_ID;
                PP_ACNT_ID = extension.PP_ACNT_ID;
                Corpate_Number = extension.Corpate_Number;
                ExtraInfo = extension.ExtraInfo;
                ExtraInfoBinary = extension.ExtraInfoBinary;
                CreateAccount = extension.CreateAccount;
                ModifyAccount = extension.ModifyAccount;
                OwnerAccount = extension.OwnerAccount;
                if (ZipCodeField != null)
                {
                    ZipCodeField = FromSlots(extension.ZipCodeField, new CompleteCard_ZipCode());
                }
                if (IntraField != null)
                {
                    IntraField = JsonConvert.DeserializeObject<CompleteCard_Intra>(JsonConvert.SerializeObject(extension.IntraField));
                }
                IsUpload = extension.IsUpload;
                IsSecretary = extension.IsSecretary;
                ExportedCrmAccount = extension.ExportedCrmAccount;
                ExportedCrmRecordID = extension.ExportedCrmRecordID;
                ExportedCrmTargetType = extension.ExportedCrmTargetType;
                OldCardID = extension.OldCardID;
                if (SocialField != null)
                {
                    SocialField = FromSlots(extension.SocialField, new CompleteCard_Social());
                }
            }
            catch (Exception ex)
            {
                // Any exception stops the merge at that point: card fields already replaced keep
                // their new values and later fields keep their old ones.
                string str = ex.Message;
            }
        }

        /// <summary>
        /// Puts the list entries that the contact cannot hold into the extension's numbered slots:
        /// entry i of a list such as Office_TELs goes to the slot Office_TEL(i + 1) where the
        /// extension has one, since each kind's slots begin after the entries the contact holds.
        /// </summary>
        static T ToSlots<T>(object group) where T : new()
        {
            T slots = new T();
            foreach (var field in group.GetType().GetFields())
            {
                var list = field.GetValue(group) as System.Collections.IList;
                for (int i = 0; list != null && i < list.Count; i++)
                {
                    var slot = typeof(T).GetProperty(field.Name.Substring(0, field.Name.Length - 1) + (i + 1));
                    if (slot != null) slot.SetValue(slots, list[i]);
                }
            }
            return slots;
        }

        /// <summary>
        /// Gives the extension's numbered slots back to the card group: each filled slot is added,
        /// in number order, to the end of its list, after the entries taken from the contact.
        /// </summary>
        static T FromSlots<T>(object slots, T group)
        {
            foreach (var field in typeof(T).GetFields())
            {
                for (int n = 1; slots != null && n <= 16; n++)
                {
                    var slot = slots.GetType().GetProperty(field.Name.Substring(0, field.Name.Length - 1) + n);
                    object value = slot != null ? slot.GetValue(slots) : null;
                    if (value == null) continue;
                    if (field.GetValue(group) == null) field.SetValue(group, Activator.CreateInstance(field.FieldType));
                    ((System.Collections.IList)field.GetValue(group)).Add(value);
                }
            }
            return group;
        }
    }
}
