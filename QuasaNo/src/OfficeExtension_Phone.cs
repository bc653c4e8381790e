/*
 * Holds 155 extra telephone, fax, mobile and pager slots as plain strings, grouped by kind and
 * numbered, for Json.NET to read and write under keys that match the property names. The Office
 * and Home telephone groups run from 3 to 16, Mobile runs from 2 to 16, and the other seven groups
 * run from 1 to 16. Every property is an independent auto-property with no validation, formatting
 * or shared state, so values pass through exactly as the JSON carries them and the order of
 * assignment does not matter.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace QuasaNo
{
    /// <summary>
    /// Opt-in serialization restricts the JSON shape to the attributed properties; a property added
    /// without JsonProperty would exist in memory but never reach or leave the JSON.
    /// </summary>
    [JsonObject(memberSerialization: MemberSerialization.OptIn)]
    public class OfficeExtension_Phone
    {
        #region Office_TEL3〜

        /// <summary>
        /// Numbering here starts at 3, so a JSON key such as "Office_TEL2" finds no property in
        /// this class and, with default settings, is dropped on deserialization without an error.
        /// </summary>
        [JsonProperty(PropertyName = "Office_TEL3")]
        public string Office_TEL3 { get; set; }

        [JsonProperty(PropertyName = "Office_TEL4")]
        public string Office_TEL4 { get; set; }

        [JsonProperty(PropertyName = "Office_TEL5")]
        public string Office_TEL5 { get; set; }

        [JsonProperty(PropertyName = "Office_TEL6")]
        public string Office_TEL6 { get; set; }

        [JsonProperty(PropertyName = "Office_TEL7")]
        public string Office_TEL7 { get; set; }

        [JsonProperty(PropertyName = "Office_TEL8")]
        public string Office_TEL8 { get; set; }

        /// <summary>
        /// Any string fits, including an empty one; Json.NET writes "" back as "" and keeps it
        /// distinct from an unset slot, which stays null.
        /// </summary>
        [JsonProperty(PropertyName = "Office_TEL9")]
        public string Office_TEL9 { get; set; }

        [JsonProperty(PropertyName = "Office_TEL10")]
        public string Office_TEL10 { get; set; }

        [JsonProperty(PropertyName = "Office_TEL11")]
        public string Office_TEL11 { get; set; }

        [JsonProperty(PropertyName = "Office_TEL12")]
        public string Office_TEL12 { get; set; }

        [JsonProperty(PropertyName = "Office_TEL13")]
        public string Office_TEL13 { get; set; }

        [JsonProperty(PropertyName = "Office_TEL14")]
        public string Office_TEL14 { get; set; }

        [JsonProperty(PropertyName = "Office_TEL15")]
        public string Office_TEL15 { get; set; }

        /// <summary>
        /// Office_TEL16 is the last Office telephone slot; a seventeenth number has nowhere to go
        /// unless a new attributed property is added with a matching key.
        /// </summary>
        [JsonProperty(PropertyName = "Office_TEL16")]
        public string Office_TEL16 { get; set; }

        #endregion
        #region Home_TEL3〜

        /// <summary>
        /// The Home telephone group mirrors the Office one, fourteen slots from 3 to 16, and the
        /// two groups are fully separate, so the same value may appear in both without any check.
        /// </summary>
        [JsonProperty(PropertyName = "Home_TEL3")]
        public string Home_TEL3 { get; set; }

        [JsonProperty(PropertyName = "Home_TEL4")]
        public string Home_TEL4 { get; set; }

        [JsonProperty(PropertyName = "Home_TEL5")]
        public string Home_TEL5 { get; set; }

        [JsonProperty(PropertyName = "Home_TEL6")]
        public string Home_TEL6 { get; set; }

        [JsonProperty(PropertyName = "Home_TEL7")]
        public string Home_TEL7 { get; set; }

        [JsonProperty(PropertyName = "Home_TEL8")]
        public string Home_TEL8 { get; set; }

        /// <summary>
        /// Home_TEL9 sits mid-group; setting it does not require Home_TEL3 to Home_TEL8 to be
        /// filled, since no slot depends on another.
        /// </summary>
        [JsonProperty(PropertyName = "Home_TEL9")]
        public string Home_TEL9 { get; set; }

        [JsonProperty(PropertyName = "Home_TEL10")]
        public string Home_TEL10 { get; set; }

        [JsonProperty(PropertyName = "Home_TEL11")]
        public string Home_TEL11 { get; set; }

        [JsonProperty(PropertyName = "Home_TEL12")]
        public string Home_TEL12 { get; set; }

        [JsonProperty(PropertyName = "Home_TEL13")]
        public string Home_TEL13 { get; set; }

        [JsonProperty(PropertyName = "Home_TEL14")]
        public string Home_TEL14 { get; set; }

        [JsonProperty(PropertyName = "Home_TEL15")]
        public string Home_TEL15 { get; set; }

        [JsonProperty(PropertyName = "Home_TEL16")]
        public string Home_TEL16 { get; set; }

        #endregion
        #region GoogleVoice1〜

        /// <summary>
        /// Unlike the telephone groups above, this group starts at 1, giving sixteen slots, and
        /// each value is an unparsed string kept exactly as received.
        /// </summary>
        [JsonProperty(PropertyName = "GoogleVoice1")]
        public string GoogleVoice1 { get; set; }

        [JsonProperty(PropertyName = "GoogleVoice2")]
        public string GoogleVoice2 { get; set; }

        [JsonProperty(PropertyName = "GoogleVoice3")]
        public string GoogleVoice3 { get; set; }

        [JsonProperty(PropertyName = "GoogleVoice4")]
        public string GoogleVoice4 { get; set; }

        [JsonProperty(PropertyName = "GoogleVoice5")]
        public string GoogleVoice5 { get; set; }

        [JsonProperty(PropertyName = "GoogleVoice6")]
        public string GoogleVoice6 { get; set; }

        [JsonProperty(PropertyName = "GoogleVoice7")]
        public string GoogleVoice7 { get; set; }

        [JsonProperty(PropertyName = "GoogleVoice8")]
        public string GoogleVoice8 { get; set; }

        [JsonProperty(PropertyName = "GoogleVoice9")]
        public string GoogleVoice9 { get; set; }

        /// <summary>
        /// Each getter returns exactly what the setter stored, so a value read back from
        /// GoogleVoice10 matches the last assignment or the JSON text unchanged.
        /// </summary>
        [JsonProperty(PropertyName = "GoogleVoice10")]
        public string GoogleVoice10 { get; set; }

        [JsonProperty(PropertyName = "GoogleVoice11")]
        public string GoogleVoice11 { get; set; }

        [JsonProperty(PropertyName = "GoogleVoice12")]
        public string GoogleVoice12 { get; set; }

        [JsonProperty(PropertyName = "GoogleVoice13")]
        public string GoogleVoice13 { get; set; }

        [JsonProperty(PropertyName = "GoogleVoice14")]
        public string GoogleVoice14 { get; set; }

        [JsonProperty(PropertyName = "GoogleVoice15")]
        public string GoogleVoice15 { get; set; }

        [JsonProperty(PropertyName = "GoogleVoice16")]
        public string GoogleVoice16 { get; set; }

        #endregion
        #region IPhone1〜

        /// <summary>
        /// The key is spelled out in the attribute, so renaming the C# property keeps the JSON key
        /// "IPhone1"; on reading, Json.NET by default also accepts a key that differs only in case,
        /// such as "iphone1".
        /// </summary>
        [JsonProperty(PropertyName = "IPhone1")]
        public string IPhone1 { get; set; }

        [JsonProperty(PropertyName = "IPhone2")]
        public string IPhone2 { get; set; }

        [JsonProperty(PropertyName = "IPhone3")]
        public string IPhone3 { get; set; }

        [JsonProperty(PropertyName = "IPhone4")]
        public string IPhone4 { get; set; }

        [JsonProperty(PropertyName = "IPhone5")]
        public string IPhone5 { get; set; }

        [JsonProperty(PropertyName = "IPhone6")]
        public string IPhone6 { get; set; }

        [JsonProperty(PropertyName = "IPhone7")]
        public string IPhone7 { get; set; }

        [JsonProperty(PropertyName = "IPhone8")]
        public string IPhone8 { get; set; }

        [JsonProperty(PropertyName = "IPhone9")]
        public string IPhone9 { get; set; }

        /// <summary>
        /// The digits are part of the key, so "IPhone10" and "IPhone1" are distinct keys and never
        /// collide.
        /// </summary>
        [JsonProperty(PropertyName = "IPhone10")]
        public string IPhone10 { get; set; }

        [JsonProperty(PropertyName = "IPhone11")]
        public string IPhone11 { get; set; }

        [JsonProperty(PropertyName = "IPhone12")]
        public string IPhone12 { get; set; }

        [JsonProperty(PropertyName = "IPhone13")]
        public string IPhone13 { get; set; }

        [JsonProperty(PropertyName = "IPhone14")]
        public string IPhone14 { get; set; }

        [JsonProperty(PropertyName = "IPhone15")]
        public string IPhone15 { get; set; }

        [JsonProperty(PropertyName = "IPhone16")]
        public string IPhone16 { get; set; }

        #endregion
        #region Other_TEL1〜

        /// <summary>
        /// Sixteen slots from 1 to 16; this Other group is separate from the Other addresses and
        /// emails in the sibling classes, and nothing in these classes links slot numbers across
        /// them.
        /// </summary>
        [JsonProperty(PropertyName = "Other_TEL1")]
        public string Other_TEL1 { get; set; }

        [JsonProperty(PropertyName = "Other_TEL2")]
        public string Other_TEL2 { get; set; }

        [JsonProperty(PropertyName = "Other_TEL3")]
        public string Other_TEL3 { get; set; }

        [JsonProperty(PropertyName = "Other_TEL4")]
        public string Other_TEL4 { get; set; }

        [JsonProperty(PropertyName = "Other_TEL5")]
        public string Other_TEL5 { get; set; }

        [JsonProperty(PropertyName = "Other_TEL6")]
        public string Other_TEL6 { get; set; }

        [JsonProperty(PropertyName = "Other_TEL7")]
        public string Other_TEL7 { get; set; }

        [JsonProperty(PropertyName = "Other_TEL8")]
        public string Other_TEL8 { get; set; }

        [JsonProperty(PropertyName = "Other_TEL9")]
        public string Other_TEL9 { get; set; }

        /// <summary>
        /// Other_TEL10 follows the same rule as every slot: a missing key on reading leaves it
        /// null, and a key present with a JSON null also leaves it null.
        /// </summary>
        [JsonProperty(PropertyName = "Other_TEL10")]
        public string Other_TEL10 { get; set; }

        [JsonProperty(PropertyName = "Other_TEL11")]
        public string Other_TEL11 { get; set; }

        [JsonProperty(PropertyName = "Other_TEL12")]
        public string Other_TEL12 { get; set; }

        [JsonProperty(PropertyName = "Other_TEL13")]
        public string Other_TEL13 { get; set; }

        [JsonProperty(PropertyName = "Other_TEL14")]
        public string Other_TEL14 { get; set; }

        [JsonProperty(PropertyName = "Other_TEL15")]
        public string Other_TEL15 { get; set; }

        [JsonProperty(PropertyName = "Other_TEL16")]
        public string Other_TEL16 { get; set; }

        #endregion
        #region Company_Main_TEL1〜

        /// <summary>
        /// Another sixteen-slot group from 1 to 16; each property is read and written
        /// independently, so a JSON object carrying only "Company_Main_TEL5" leaves the other
        /// fifteen in this group null after deserialization.
        /// </summary>
        [JsonProperty(PropertyName = "Company_Main_TEL1")]
        public string Company_Main_TEL1 { get; set; }

        [JsonProperty(PropertyName = "Company_Main_TEL2")]
        public string Company_Main_TEL2 { get; set; }

        [JsonProperty(PropertyName = "Company_Main_TEL3")]
        public string Company_Main_TEL3 { get; set; }

        [JsonProperty(PropertyName = "Company_Main_TEL4")]
        public string Company_Main_TEL4 { get; set; }

        [JsonProperty(PropertyName = "Company_Main_TEL5")]
        public string Company_Main_TEL5 { get; set; }

        [JsonProperty(PropertyName = "Company_Main_TEL6")]
        public string Company_Main_TEL6 { get; set; }

        [JsonProperty(PropertyName = "Company_Main_TEL7")]
        public string Company_Main_TEL7 { get; set; }

        [JsonProperty(PropertyName = "Company_Main_TEL8")]
        public string Company_Main_TEL8 { get; set; }

        [JsonProperty(PropertyName = "Company_Main_TEL9")]
        public string Company_Main_TEL9 { get; set; }

        /// <summary>
        /// The key text "Company_Main_TEL12" matters on the writing side too, because under default
        /// settings serialization writes the attribute's exact spelling.
        /// </summary>
        [JsonProperty(PropertyName = "Company_Main_TEL10")]
        public string Company_Main_TEL10 { get; set; }

        [JsonProperty(PropertyName = "Company_Main_TEL11")]
        public string Company_Main_TEL11 { get; set; }

        [JsonProperty(PropertyName = "Company_Main_TEL12")]
        public string Company_Main_TEL12 { get; set; }

        [JsonProperty(PropertyName = "Company_Main_TEL13")]
        public string Company_Main_TEL13 { get; set; }

        [JsonProperty(PropertyName = "Company_Main_TEL14")]
        public string Company_Main_TEL14 { get; set; }

        [JsonProperty(PropertyName = "Company_Main_TEL15")]
        public string Company_Main_TEL15 { get; set; }

        /// <summary>
        /// Company_Main_TEL16 closes the group; keeping the attribute's key equal to the property
        /// name lets the JSON field and the C# member be found by the same text.
        /// </summary>
        [JsonProperty(PropertyName = "Company_Main_TEL16")]
        public string Company_Main_TEL16 { get; set; }

        #endregion
        #region Office_FAX1〜

        /// <summary>
        /// Fax numbers get their own sixteen slots, 1 to 16, held as strings like the telephone
        /// groups, so the class accepts any text here and only stores what it is given.
        /// </summary>
        [JsonProperty(PropertyName = "Office_FAX1")]
        public string Office_FAX1 { get; set; }

        [JsonProperty(PropertyName = "Office_FAX2")]
        public string Office_FAX2 { get; set; }

        [JsonProperty(PropertyName = "Office_FAX3")]
        public string Office_FAX3 { get; set; }

        [JsonProperty(PropertyName = "Office_FAX4")]
        public string Office_FAX4 { get; set; }

        [JsonProperty(PropertyName = "Office_FAX5")]
        public string Office_FAX5 { get; set; }

        [JsonProperty(PropertyName = "Office_FAX6")]
        public string Office_FAX6 { get; set; }

        [JsonProperty(PropertyName = "Office_FAX7")]
        public string Office_FAX7 { get; set; }

        [JsonProperty(PropertyName = "Office_FAX8")]
        public string Office_FAX8 { get; set; }

        [JsonProperty(PropertyName = "Office_FAX9")]
        public string Office_FAX9 { get; set; }

        /// <summary>
        /// Office_FAX10, like every slot, is public and settable, so any code holding the object
        /// can overwrite it between reading and writing.
        /// </summary>
        [JsonProperty(PropertyName = "Office_FAX10")]
        public string Office_FAX10 { get; set; }

        [JsonProperty(PropertyName = "Office_FAX11")]
        public string Office_FAX11 { get; set; }

        [JsonProperty(PropertyName = "Office_FAX12")]
        public string Office_FAX12 { get; set; }

        [JsonProperty(PropertyName = "Office_FAX13")]
        public string Office_FAX13 { get; set; }

        [JsonProperty(PropertyName = "Office_FAX14")]
        public string Office_FAX14 { get; set; }

        [JsonProperty(PropertyName = "Office_FAX15")]
        public string Office_FAX15 { get; set; }

        [JsonProperty(PropertyName = "Office_FAX16")]
        public string Office_FAX16 { get; set; }

        #endregion
        #region Home_FAX1〜

        /// <summary>
        /// The Home fax group mirrors the Office fax group slot for slot, 1 to 16, and shares no
        /// storage with it or with the Home telephone slots.
        /// </summary>
        [JsonProperty(PropertyName = "Home_FAX1")]
        public string Home_FAX1 { get; set; }

        [JsonProperty(PropertyName = "Home_FAX2")]
        public string Home_FAX2 { get; set; }

        [JsonProperty(PropertyName = "Home_FAX3")]
        public string Home_FAX3 { get; set; }

        [JsonProperty(PropertyName = "Home_FAX4")]
        public string Home_FAX4 { get; set; }

        [JsonProperty(PropertyName = "Home_FAX5")]
        public string Home_FAX5 { get; set; }

        [JsonProperty(PropertyName = "Home_FAX6")]
        public string Home_FAX6 { get; set; }

        [JsonProperty(PropertyName = "Home_FAX7")]
        public string Home_FAX7 { get; set; }

        [JsonProperty(PropertyName = "Home_FAX8")]
        public string Home_FAX8 { get; set; }

        [JsonProperty(PropertyName = "Home_FAX9")]
        public string Home_FAX9 { get; set; }

        /// <summary>
        /// Slot 10 here and slot 10 in the Office fax group are separate keys, "Home_FAX10" and
        /// "Office_FAX10", and hold separate values.
        /// </summary>
        [JsonProperty(PropertyName = "Home_FAX10")]
        public string Home_FAX10 { get; set; }

        [JsonProperty(PropertyName = "Home_FAX11")]
        public string Home_FAX11 { get; set; }

        [JsonProperty(PropertyName = "Home_FAX12")]
        public string Home_FAX12 { get; set; }

        [JsonProperty(PropertyName = "Home_FAX13")]
        public string Home_FAX13 { get; set; }

        [JsonProperty(PropertyName = "Home_FAX14")]
        public string Home_FAX14 { get; set; }

        [JsonProperty(PropertyName = "Home_FAX15")]
        public string Home_FAX15 { get; set; }

        [JsonProperty(PropertyName = "Home_FAX16")]
        public string Home_FAX16 { get; set; }

        #endregion
        #region Mobile2〜

        /// <summary>
        /// This group starts at 2, giving fifteen slots up to 16; a key "Mobile1" has no property
        /// here and is ignored on reading under default settings.
        /// </summary>
        [JsonProperty(PropertyName = "Mobile2")]
        public string Mobile2 { get; set; }

        [JsonProperty(PropertyName = "Mobile3")]
        public string Mobile3 { get; set; }

        [JsonProperty(PropertyName = "Mobile4")]
        public string Mobile4 { get; set; }

        [JsonProperty(PropertyName = "Mobile5")]
        public string Mobile5 { get; set; }

        [JsonProperty(PropertyName = "Mobile6")]
        public string Mobile6 { get; set; }

        [JsonProperty(PropertyName = "Mobile7")]
        public string Mobile7 { get; set; }

        [JsonProperty(PropertyName = "Mobile8")]
        public string Mobile8 { get; set; }

        [JsonProperty(PropertyName = "Mobile9")]
        public string Mobile9 { get; set; }

        [JsonProperty(PropertyName = "Mobile10")]
        public string Mobile10 { get; set; }

        /// <summary>
        /// Because the group starts at 2, Mobile10 is the ninth of the fifteen properties in this
        /// region.
        /// </summary>
        [JsonProperty(PropertyName = "Mobile11")]
        public string Mobile11 { get; set; }

        [JsonProperty(PropertyName = "Mobile12")]
        public string Mobile12 { get; set; }

        [JsonProperty(PropertyName = "Mobile13")]
        public string Mobile13 { get; set; }

        [JsonProperty(PropertyName = "Mobile14")]
        public string Mobile14 { get; set; }

        [JsonProperty(PropertyName = "Mobile15")]
        public string Mobile15 { get; set; }

        [JsonProperty(PropertyName = "Mobile16")]
        public string Mobile16 { get; set; }

        #endregion
        #region Pager1〜

        /// <summary>
        /// Pager is the last group, sixteen slots from 1 to 16, completing the 155 properties; with
        /// default settings each unset pager slot is still written to the output as a JSON null.
        /// </summary>
        [JsonProperty(PropertyName = "Pager1")]
        public string Pager1 { get; set; }

        [JsonProperty(PropertyName = "Pager2")]
        public string Pager2 { get; set; }

        [JsonProperty(PropertyName = "Pager3")]
        public string Pager3 { get; set; }

        [JsonProperty(PropertyName = "Pager4")]
        public string Pager4 { get; set; }

        [JsonProperty(PropertyName = "Pager5")]
        public string Pager5 { get; set; }

        [JsonProperty(PropertyName = "Pager6")]
        public string Pager6 { get; set; }

        [JsonProperty(PropertyName = "Pager7")]
        public string Pager7 { get; set; }

        [JsonProperty(PropertyName = "Pager8")]
        public string Pager8 { get; set; }

        /// <summary>
        /// Pager9 is independent of the other pager slots; deserializing an object that sets only
        /// Pager9 leaves Pager1 to Pager8 and Pager10 to Pager16 null.
        /// </summary>
        [JsonProperty(PropertyName = "Pager9")]
        public string Pager9 { get; set; }

        [JsonProperty(PropertyName = "Pager10")]
        public string Pager10 { get; set; }

        [JsonProperty(PropertyName = "Pager11")]
        public string Pager11 { get; set; }

        [JsonProperty(PropertyName = "Pager12")]
        public string Pager12 { get; set; }

        [JsonProperty(PropertyName = "Pager13")]
        public string Pager13 { get; set; }

        [JsonProperty(PropertyName = "Pager14")]
        public string Pager14 { get; set; }

        [JsonProperty(PropertyName = "Pager15")]
        public string Pager15 { get; set; }

        /// <summary>
        /// Pager16 is the final member; a new group added after it needs only attributed
        /// properties, since with opt-in serialization and explicit keys each property's key comes
        /// from its own attribute, not its position.
        /// </summary>
        [JsonProperty(PropertyName = "Pager16")]
        public string Pager16 { get; set; }

        #endregion
    }
}
