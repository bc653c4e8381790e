/*
 * Holds fifteen extra address slots, numbered 2 to 6 for each of the office, home and other
 * groups, as a Json.NET data object whose JSON keys are spelled out explicitly. Each property is
 * an independent Address reference with no shared state or required order, and a slot absent from
 * incoming JSON stays null after deserialization.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace QuasaNo
{
    /// <summary>
    /// Opt-in serialization means only members carrying JsonProperty are read or written, so a
    /// property added without the attribute is left out of the JSON.
    /// </summary>
    [JsonObject(memberSerialization: MemberSerialization.OptIn)]
    public class OfficeExtension_Address
    {
        #region Office_Address2〜

        /// <summary>
        /// The key string is fixed in the attribute, so renaming the C# property leaves the JSON
        /// key "Office_Address2" unchanged, while editing the string changes the wire format.
        /// </summary>
        [JsonProperty(PropertyName = "Office_Address2")]
        public Address Office_Address2 { get; set; }

        [JsonProperty(PropertyName = "Office_Address3")]
        public Address Office_Address3 { get; set; }

        [JsonProperty(PropertyName = "Office_Address4")]
        public Address Office_Address4 { get; set; }

        [JsonProperty(PropertyName = "Office_Address5")]
        public Address Office_Address5 { get; set; }

        [JsonProperty(PropertyName = "Office_Address6")]
        public Address Office_Address6 { get; set; }

        #endregion
        #region Home_Address2〜

        [JsonProperty(PropertyName = "Home_Address2")]
        public Address Home_Address2 { get; set; }

        [JsonProperty(PropertyName = "Home_Address3")]
        public Address Home_Address3 { get; set; }

        [JsonProperty(PropertyName = "Home_Address4")]
        public Address Home_Address4 { get; set; }

        [JsonProperty(PropertyName = "Home_Address5")]
        public Address Home_Address5 { get; set; }

        [JsonProperty(PropertyName = "Home_Address6")]
        public Address Home_Address6 { get; set; }

        #endregion
        #region Other_Address2〜

        [JsonProperty(PropertyName = "Other_Address2")]
        public Address Other_Address2 { get; set; }

        [JsonProperty(PropertyName = "Other_Address3")]
        public Address Other_Address3 { get; set; }

        [JsonProperty(PropertyName = "Other_Address4")]
        public Address Other_Address4 { get; set; }

        [JsonProperty(PropertyName = "Other_Address5")]
        public Address Other_Address5 { get; set; }

        [JsonProperty(PropertyName = "Other_Address6")]
        public Address Other_Address6 { get; set; }

        #endregion
    }
}
