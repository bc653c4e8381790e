/*
 * Carries the company, pronunciation, position and department strings for one record, which
 * OfficeExtension serializes under its CompanyField key. Each of the four groups is numbered 2
 * through 6. All members are auto-properties with no default, so any slot left unset stays null.
 */
using Newtonsoft.Json;

namespace QuasaNo
{
    /// <summary>
    /// OptIn maps only the attributed properties, and each key matches its property name exactly.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class OfficeExtension_Company
    {
        [JsonProperty(PropertyName = "Company2")]
        public string Company2 { get; set; }

        [JsonProperty(PropertyName = "Company3")]
        public string Company3 { get; set; }

        [JsonProperty(PropertyName = "Company4")]
        public string Company4 { get; set; }

        [JsonProperty(PropertyName = "Company5")]
        public string Company5 { get; set; }

        [JsonProperty(PropertyName = "Company6")]
        public string Company6 { get; set; }

        /// <summary>
        /// No group in this class has a member numbered 1. By default, Json.NET ignores a JSON key
        /// with that number instead of raising an error.
        /// </summary>
        [JsonProperty(PropertyName = "Pronu_Company2")]
        public string Pronu_Company2 { get; set; }

        [JsonProperty(PropertyName = "Pronu_Company3")]
        public string Pronu_Company3 { get; set; }

        [JsonProperty(PropertyName = "Pronu_Company4")]
        public string Pronu_Company4 { get; set; }

        [JsonProperty(PropertyName = "Pronu_Company5")]
        public string Pronu_Company5 { get; set; }

        [JsonProperty(PropertyName = "Pronu_Company6")]
        public string Pronu_Company6 { get; set; }

        [JsonProperty(PropertyName = "Position2")]
        public string Position2 { get; set; }

        [JsonProperty(PropertyName = "Position3")]
        public string Position3 { get; set; }

        [JsonProperty(PropertyName = "Position4")]
        public string Position4 { get; set; }

        [JsonProperty(PropertyName = "Position5")]
        public string Position5 { get; set; }

        [JsonProperty(PropertyName = "Position6")]
        public string Position6 { get; set; }

        [JsonProperty(PropertyName = "Department2")]
        public string Department2 { get; set; }

        [JsonProperty(PropertyName = "Department3")]
        public string Department3 { get; set; }

        [JsonProperty(PropertyName = "Department4")]
        public string Department4 { get; set; }

        [JsonProperty(PropertyName = "Department5")]
        public string Department5 { get; set; }

        /// <summary>
        /// Adding a seventh slot needs a new attributed property, because keys with no matching
        /// member are dropped.
        /// </summary>
        [JsonProperty(PropertyName = "Department6")]
        public string Department6 { get; set; }
    }
}
