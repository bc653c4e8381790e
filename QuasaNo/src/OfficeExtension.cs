/*
 * Holds one record as plain string fields plus nested group objects, shaped for Json.NET to read
 * and write. Each member's JSON key is spelled exactly like the member itself, so the JSON layout
 * mirrors this class one to one. The group objects are created together with the record, so a
 * freshly built instance writes each group as a JSON object rather than as null.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace QuasaNo
{
    /// <summary>
    /// With MemberSerialization.OptIn, a member added without its own JsonProperty attribute is
    /// skipped both when writing and when reading JSON.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class OfficeExtension
    {
        /// <summary>
        /// By default, Json.NET fills this existing instance when reading JSON. An explicit null
        /// for the key replaces the instance with null, so it can be null after deserialization.
        /// </summary>
        [JsonProperty(PropertyName = "NameField")]
        public OfficeExtension_Name NameField = new OfficeExtension_Name();

        [JsonProperty(PropertyName = "CompanyField")]
        public OfficeExtension_Company CompanyField = new OfficeExtension_Company();

        [JsonProperty(PropertyName = "PhoneField")]
        public OfficeExtension_Phone PhoneField = new OfficeExtension_Phone();

        [JsonProperty(PropertyName = "AddressField")]
        public OfficeExtension_Address AddressField = new OfficeExtension_Address();

        [JsonProperty(PropertyName = "EmailField")]
        public OfficeExtension_Email EmailField = new OfficeExtension_Email();

        [JsonProperty(PropertyName = "WebField")]
        public OfficeExtension_Web WebField = new OfficeExtension_Web();

        [JsonProperty(PropertyName = "IMField")]
        public OfficeExtension_IM IMField = new OfficeExtension_IM();

        [JsonProperty(PropertyName = "DateField")]
        public OfficeExtension_Date DateField = new OfficeExtension_Date();

        /// <summary>
        /// These strings start as null. With default settings, a null value is written out as a
        /// JSON null rather than left out.
        /// </summary>
        [JsonProperty(PropertyName = "GoogleExtentField1")]
        public string GoogleExtentField1;

        [JsonProperty(PropertyName = "GoogleExtentField2")]
        public string GoogleExtentField2;

        [JsonProperty(PropertyName = "GoogleExtentField3")]
        public string GoogleExtentField3;

        [JsonProperty(PropertyName = "GoogleExtentField4")]
        public string GoogleExtentField4;

        [JsonProperty(PropertyName = "GoogleExtentField5")]
        public string GoogleExtentField5;

        [JsonProperty(PropertyName = "GoogleExtentField6")]
        public string GoogleExtentField6;

        [JsonProperty(PropertyName = "GoogleExtentField7")]
        public string GoogleExtentField7;

        [JsonProperty(PropertyName = "GoogleExtentField8")]
        public string GoogleExtentField8;

        [JsonProperty(PropertyName = "PicField")]
        public OfficeExtension_Pic PicField = new OfficeExtension_Pic();

        [JsonProperty(PropertyName = "UserField")]
        public OfficeExtension_User UserField = new OfficeExtension_User();

        [JsonProperty(PropertyName = "WCTField")]
        public OfficeExtension_WCT WCTField = new OfficeExtension_WCT();

        /// <summary>
        /// These record-level members are strings even where the name hints at a flag or a number.
        /// This class does no parsing or checking of them.
        /// </summary>
        [JsonProperty(PropertyName = "Card_ID")]
        public string Card_ID;

        [JsonProperty(PropertyName = "PP_ACNT_ID")]
        public string PP_ACNT_ID;

        /// <summary>
        /// Renaming the C# field keeps the JSON key unchanged. Editing the PropertyName string
        /// stops existing JSON that uses the old key from binding here.
        /// </summary>
        [JsonProperty(PropertyName = "Corpate_Number")]
        public string Corpate_Number;

        [JsonProperty(PropertyName = "ExtraInfo")]
        public string ExtraInfo;

        [JsonProperty(PropertyName = "ExtraInfoBinary")]
        public string ExtraInfoBinary;

        [JsonProperty(PropertyName = "CreateAccount")]
        public string CreateAccount;

        [JsonProperty(PropertyName = "ModifyAccount")]
        public string ModifyAccount;

        [JsonProperty(PropertyName = "OwnerAccount")]
        public string OwnerAccount;

        [JsonProperty(PropertyName = "ZipCodeField")]
        public OfficeExtension_ZipCode ZipCodeField = new OfficeExtension_ZipCode();

        [JsonProperty(PropertyName = "IntraField")]
        public OfficeExtension_Intra IntraField = new OfficeExtension_Intra();

        [JsonProperty(PropertyName = "IsUpload")]
        public string IsUpload;

        [JsonProperty(PropertyName = "IsSecretary")]
        public string IsSecretary;

        [JsonProperty(PropertyName = "ExportedCrmAccount")]
        public string ExportedCrmAccount;

        [JsonProperty(PropertyName = "ExportedCrmRecordID")]
        public string ExportedCrmRecordID;

        [JsonProperty(PropertyName = "ExportedCrmTargetType")]
        public string ExportedCrmTargetType;

        [JsonProperty(PropertyName = "OldCardID")]
        public string OldCardID;

        /// <summary>
        /// Like the other groups, this one is initialized here, so it is always written as an
        /// object unless it is set to null.
        /// </summary>
        [JsonProperty(PropertyName = "SocialField")]
        public OfficeExtension_Social SocialField = new OfficeExtension_Social();
    }

}
