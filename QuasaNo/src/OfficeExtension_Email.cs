/*
 * Holds fifteen extra email slots, numbered 2 to 6 under office, home and other, each an
 * independent EmailAddress reference mapped to a JSON key of the same name. Nothing here validates
 * or links the slots, so any slot can be null while a higher-numbered one is set.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace QuasaNo
{
    /// <summary>
    /// With opt-in serialization only attributed members take part, and under default serializer
    /// settings a null slot is still written out as a JSON null.
    /// </summary>
    [JsonObject(memberSerialization: MemberSerialization.OptIn)]
    public class OfficeExtension_Email
    {
        #region Office_Email2〜

        [JsonProperty(PropertyName = "Office_Email2")]
        public EmailAddress Office_Email2 { get; set; }

        [JsonProperty(PropertyName = "Office_Email3")]
        public EmailAddress Office_Email3 { get; set; }

        [JsonProperty(PropertyName = "Office_Email4")]
        public EmailAddress Office_Email4 { get; set; }

        [JsonProperty(PropertyName = "Office_Email5")]
        public EmailAddress Office_Email5 { get; set; }

        [JsonProperty(PropertyName = "Office_Email6")]
        public EmailAddress Office_Email6 { get; set; }

        #endregion
        #region Home_Email2〜

        /// <summary>
        /// The Home group repeats the Office pattern exactly; an incoming key such as "Home_Email7"
        /// has no property here and, under default settings, is ignored rather than raising an
        /// error.
        /// </summary>
        [JsonProperty(PropertyName = "Home_Email2")]
        public EmailAddress Home_Email2 { get; set; }

        [JsonProperty(PropertyName = "Home_Email3")]
        public EmailAddress Home_Email3 { get; set; }

        [JsonProperty(PropertyName = "Home_Email4")]
        public EmailAddress Home_Email4 { get; set; }

        [JsonProperty(PropertyName = "Home_Email5")]
        public EmailAddress Home_Email5 { get; set; }

        [JsonProperty(PropertyName = "Home_Email6")]
        public EmailAddress Home_Email6 { get; set; }

        #endregion
        #region Other_Email2〜

        [JsonProperty(PropertyName = "Other_Email2")]
        public EmailAddress Other_Email2 { get; set; }

        [JsonProperty(PropertyName = "Other_Email3")]
        public EmailAddress Other_Email3 { get; set; }

        [JsonProperty(PropertyName = "Other_Email4")]
        public EmailAddress Other_Email4 { get; set; }

        [JsonProperty(PropertyName = "Other_Email5")]
        public EmailAddress Other_Email5 { get; set; }

        [JsonProperty(PropertyName = "Other_Email6")]
        public EmailAddress Other_Email6 { get; set; }

        #endregion
    }
}
