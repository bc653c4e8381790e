/*
 * Carries social-network entries as flat string properties for Json.NET. There are seven groups
 * (Facebook, Twitter, Flicker, LinkedIn, Myspace, SinaWeibo, OtherSocial) of ten numbered slots
 * each, seventy in all. The class has no logic: callers fill or read single slots, and the
 * serializer maps each slot to a JSON key spelled exactly like its property name.
 */
using Newtonsoft.Json;

namespace QuasaNo
{
    #region Social 擴充屬性
    /// <summary>
    /// Opt-in mode means a property is written or read only if it carries JsonProperty. A new slot
    /// added without the attribute would silently stay out of the JSON and never be filled on
    /// deserialization.
    /// </summary>
    [JsonObject(Newtonsoft.Json.MemberSerialization.OptIn)]
    public class OfficeExtension_Social
    {
        /// <summary>
        /// Slots are independent strings, and no ordering rule is enforced here. Under default
        /// Json.NET settings an unset slot is written as null, and a key missing from incoming JSON
        /// leaves the slot null.
        /// </summary>
        [JsonProperty(PropertyName = "Facebook1")]
        public string Facebook1 { get; set; }

        [JsonProperty(PropertyName = "Facebook2")]
        public string Facebook2 { get; set; }

        [JsonProperty(PropertyName = "Facebook3")]
        public string Facebook3 { get; set; }

        [JsonProperty(PropertyName = "Facebook4")]
        public string Facebook4 { get; set; }

        [JsonProperty(PropertyName = "Facebook5")]
        public string Facebook5 { get; set; }

        [JsonProperty(PropertyName = "Facebook6")]
        public string Facebook6 { get; set; }

        [JsonProperty(PropertyName = "Facebook7")]
        public string Facebook7 { get; set; }

        [JsonProperty(PropertyName = "Facebook8")]
        public string Facebook8 { get; set; }

        [JsonProperty(PropertyName = "Facebook9")]
        public string Facebook9 { get; set; }

        [JsonProperty(PropertyName = "Facebook10")]
        public string Facebook10 { get; set; }

        /// <summary>
        /// Twitter slots use the same one-to-ten numbering. The number is part of the JSON key, so
        /// Twitter3 in the data lands in Twitter3 here and nothing shifts values between slots.
        /// </summary>
        [JsonProperty(PropertyName = "Twitter1")]
        public string Twitter1 { get; set; }

        [JsonProperty(PropertyName = "Twitter2")]
        public string Twitter2 { get; set; }

        [JsonProperty(PropertyName = "Twitter3")]
        public string Twitter3 { get; set; }

        [JsonProperty(PropertyName = "Twitter4")]
        public string Twitter4 { get; set; }

        [JsonProperty(PropertyName = "Twitter5")]
        public string Twitter5 { get; set; }

        [JsonProperty(PropertyName = "Twitter6")]
        public string Twitter6 { get; set; }

        [JsonProperty(PropertyName = "Twitter7")]
        public string Twitter7 { get; set; }

        [JsonProperty(PropertyName = "Twitter8")]
        public string Twitter8 { get; set; }

        [JsonProperty(PropertyName = "Twitter9")]
        public string Twitter9 { get; set; }

        [JsonProperty(PropertyName = "Twitter10")]
        public string Twitter10 { get; set; }

        /// <summary>
        /// The Flicker spelling is carried into the JSON keys. Changing it in PropertyName would
        /// stop existing data under the Flicker keys from mapping to these properties, while
        /// renaming only the C# property keeps the JSON format.
        /// </summary>
        [JsonProperty(PropertyName = "Flicker1")]
        public string Flicker1 { get; set; }

        [JsonProperty(PropertyName = "Flicker2")]
        public string Flicker2 { get; set; }

        [JsonProperty(PropertyName = "Flicker3")]
        public string Flicker3 { get; set; }

        [JsonProperty(PropertyName = "Flicker4")]
        public string Flicker4 { get; set; }

        [JsonProperty(PropertyName = "Flicker5")]
        public string Flicker5 { get; set; }

        [JsonProperty(PropertyName = "Flicker6")]
        public string Flicker6 { get; set; }

        [JsonProperty(PropertyName = "Flicker7")]
        public string Flicker7 { get; set; }

        [JsonProperty(PropertyName = "Flicker8")]
        public string Flicker8 { get; set; }

        [JsonProperty(PropertyName = "Flicker9")]
        public string Flicker9 { get; set; }

        [JsonProperty(PropertyName = "Flicker10")]
        public string Flicker10 { get; set; }

        /// <summary>
        /// LinkedIn keys keep their mixed capitals. When reading, Json.NET first matches keys
        /// exactly and then falls back to a case-insensitive match, but it always writes the casing
        /// given here.
        /// </summary>
        [JsonProperty(PropertyName = "LinkedIn1")]
        public string LinkedIn1 { get; set; }

        [JsonProperty(PropertyName = "LinkedIn2")]
        public string LinkedIn2 { get; set; }

        [JsonProperty(PropertyName = "LinkedIn3")]
        public string LinkedIn3 { get; set; }

        [JsonProperty(PropertyName = "LinkedIn4")]
        public string LinkedIn4 { get; set; }

        [JsonProperty(PropertyName = "LinkedIn5")]
        public string LinkedIn5 { get; set; }

        [JsonProperty(PropertyName = "LinkedIn6")]
        public string LinkedIn6 { get; set; }

        [JsonProperty(PropertyName = "LinkedIn7")]
        public string LinkedIn7 { get; set; }

        [JsonProperty(PropertyName = "LinkedIn8")]
        public string LinkedIn8 { get; set; }

        [JsonProperty(PropertyName = "LinkedIn9")]
        public string LinkedIn9 { get; set; }

        [JsonProperty(PropertyName = "LinkedIn10")]
        public string LinkedIn10 { get; set; }

        /// <summary>
        /// The Myspace group adds ten more independent string slots with no length or format
        /// checks, so any string, including an empty one, is stored and serialized as given.
        /// </summary>
        [JsonProperty(PropertyName = "Myspace1")]
        public string Myspace1 { get; set; }

        [JsonProperty(PropertyName = "Myspace2")]
        public string Myspace2 { get; set; }

        [JsonProperty(PropertyName = "Myspace3")]
        public string Myspace3 { get; set; }

        [JsonProperty(PropertyName = "Myspace4")]
        public string Myspace4 { get; set; }

        [JsonProperty(PropertyName = "Myspace5")]
        public string Myspace5 { get; set; }

        [JsonProperty(PropertyName = "Myspace6")]
        public string Myspace6 { get; set; }

        [JsonProperty(PropertyName = "Myspace7")]
        public string Myspace7 { get; set; }

        [JsonProperty(PropertyName = "Myspace8")]
        public string Myspace8 { get; set; }

        [JsonProperty(PropertyName = "Myspace9")]
        public string Myspace9 { get; set; }

        [JsonProperty(PropertyName = "Myspace10")]
        public string Myspace10 { get; set; }

        /// <summary>
        /// SinaWeibo slots follow the same pattern. Adding an eleventh slot to any group means
        /// adding both the property and its JsonProperty attribute with a matching key.
        /// </summary>
        [JsonProperty(PropertyName = "SinaWeibo1")]
        public string SinaWeibo1 { get; set; }

        [JsonProperty(PropertyName = "SinaWeibo2")]
        public string SinaWeibo2 { get; set; }

        [JsonProperty(PropertyName = "SinaWeibo3")]
        public string SinaWeibo3 { get; set; }

        [JsonProperty(PropertyName = "SinaWeibo4")]
        public string SinaWeibo4 { get; set; }

        [JsonProperty(PropertyName = "SinaWeibo5")]
        public string SinaWeibo5 { get; set; }

        [JsonProperty(PropertyName = "SinaWeibo6")]
        public string SinaWeibo6 { get; set; }

        [JsonProperty(PropertyName = "SinaWeibo7")]
        public string SinaWeibo7 { get; set; }

        [JsonProperty(PropertyName = "SinaWeibo8")]
        public string SinaWeibo8 { get; set; }

        [JsonProperty(PropertyName = "SinaWeibo9")]
        public string SinaWeibo9 { get; set; }

        [JsonProperty(PropertyName = "SinaWeibo10")]
        public string SinaWeibo10 { get; set; }

        /// <summary>
        /// The OtherSocial group stores bare strings with no companion field naming a service, so
        /// any such meaning has to be kept outside this class.
        /// </summary>
        [JsonProperty(PropertyName = "OtherSocial1")]
        public string OtherSocial1 { get; set; }

        [JsonProperty(PropertyName = "OtherSocial2")]
        public string OtherSocial2 { get; set; }

        [JsonProperty(PropertyName = "OtherSocial3")]
        public string OtherSocial3 { get; set; }

        [JsonProperty(PropertyName = "OtherSocial4")]
        public string OtherSocial4 { get; set; }

        [JsonProperty(PropertyName = "OtherSocial5")]
        public string OtherSocial5 { get; set; }

        [JsonProperty(PropertyName = "OtherSocial6")]
        public string OtherSocial6 { get; set; }

        [JsonProperty(PropertyName = "OtherSocial7")]
        public string OtherSocial7 { get; set; }

        [JsonProperty(PropertyName = "OtherSocial8")]
        public string OtherSocial8 { get; set; }

        [JsonProperty(PropertyName = "OtherSocial9")]
        public string OtherSocial9 { get; set; }

        /// <summary>
        /// This is the last slot of the last group. The class has no constructor, so on a new
        /// instance all seventy properties are null until they are set or deserialized.
        /// </summary>
        [JsonProperty(PropertyName = "OtherSocial10")]
        public string OtherSocial10 { get; set; }
    }
    #endregion
}
