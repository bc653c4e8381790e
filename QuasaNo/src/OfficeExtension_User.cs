/*
 * Provides forty-eight user-defined string slots for Json.NET in three sixteen-slot groups:
 * User_Define, User_Custom_Head and User_Custom_Content. Each property maps to a JSON key
 * identical to its name. The class holds no logic, so all checking and interpretation of the
 * values happens in the code that fills or reads an instance.
 */
using Newtonsoft.Json;
using System.Web.Script.Serialization;

namespace QuasaNo
{
    #region User 擴充屬性
    /// <summary>
    /// Because member serialization is opt-in, only properties carrying JsonProperty are read or
    /// written. A property added without the attribute is left out of the JSON without any error.
    /// </summary>
    [JsonObject(Newtonsoft.Json.MemberSerialization.OptIn)]
    public class OfficeExtension_User
    {
        /// <summary>
        /// User_Define slots are plain strings with no format rule. Under default settings an unset
        /// slot is written as null, and it stays null when its key is missing on input.
        /// </summary>
        [JsonProperty(PropertyName = "User_Define1")]
        public string User_Define1 { get; set; }

        [JsonProperty(PropertyName = "User_Define2")]
        public string User_Define2 { get; set; }

        [JsonProperty(PropertyName = "User_Define3")]
        public string User_Define3 { get; set; }

        [JsonProperty(PropertyName = "User_Define4")]
        public string User_Define4 { get; set; }

        [JsonProperty(PropertyName = "User_Define5")]
        public string User_Define5 { get; set; }

        [JsonProperty(PropertyName = "User_Define6")]
        public string User_Define6 { get; set; }

        [JsonProperty(PropertyName = "User_Define7")]
        public string User_Define7 { get; set; }

        [JsonProperty(PropertyName = "User_Define8")]
        public string User_Define8 { get; set; }

        [JsonProperty(PropertyName = "User_Define9")]
        public string User_Define9 { get; set; }

        /// <summary>
        /// Keys carry the number without padding. User_Define10 follows User_Define9 in the class,
        /// but in plain string order it sorts between User_Define1 and User_Define2.
        /// </summary>
        [JsonProperty(PropertyName = "User_Define10")]
        public string User_Define10 { get; set; }

        [JsonProperty(PropertyName = "User_Define11")]
        public string User_Define11 { get; set; }

        [JsonProperty(PropertyName = "User_Define12")]
        public string User_Define12 { get; set; }

        [JsonProperty(PropertyName = "User_Define13")]
        public string User_Define13 { get; set; }

        [JsonProperty(PropertyName = "User_Define14")]
        public string User_Define14 { get; set; }

        [JsonProperty(PropertyName = "User_Define15")]
        public string User_Define15 { get; set; }

        [JsonProperty(PropertyName = "User_Define16")]
        public string User_Define16 { get; set; }

        /// <summary>
        /// Head slots are numbered 1 to 16, like the Content slots below. The class keeps no link
        /// between a Head and a Content with the same number, so any pairing is up to the calling
        /// code.
        /// </summary>
        [JsonProperty(PropertyName = "User_Custom_Head1")]
        public string User_Custom_Head1 { get; set; }

        [JsonProperty(PropertyName = "User_Custom_Head2")]
        public string User_Custom_Head2 { get; set; }

        [JsonProperty(PropertyName = "User_Custom_Head3")]
        public string User_Custom_Head3 { get; set; }

        [JsonProperty(PropertyName = "User_Custom_Head4")]
        public string User_Custom_Head4 { get; set; }

        [JsonProperty(PropertyName = "User_Custom_Head5")]
        public string User_Custom_Head5 { get; set; }

        [JsonProperty(PropertyName = "User_Custom_Head6")]
        public string User_Custom_Head6 { get; set; }

        [JsonProperty(PropertyName = "User_Custom_Head7")]
        public string User_Custom_Head7 { get; set; }

        [JsonProperty(PropertyName = "User_Custom_Head8")]
        public string User_Custom_Head8 { get; set; }

        [JsonProperty(PropertyName = "User_Custom_Head9")]
        public string User_Custom_Head9 { get; set; }

        [JsonProperty(PropertyName = "User_Custom_Head10")]
        public string User_Custom_Head10 { get; set; }

        [JsonProperty(PropertyName = "User_Custom_Head11")]
        public string User_Custom_Head11 { get; set; }

        [JsonProperty(PropertyName = "User_Custom_Head12")]
        public string User_Custom_Head12 { get; set; }

        [JsonProperty(PropertyName = "User_Custom_Head13")]
        public string User_Custom_Head13 { get; set; }

        [JsonProperty(PropertyName = "User_Custom_Head14")]
        public string User_Custom_Head14 { get; set; }

        [JsonProperty(PropertyName = "User_Custom_Head15")]
        public string User_Custom_Head15 { get; set; }

        /// <summary>
        /// The Head group ends at 16, and its JSON keys run from User_Custom_Head1 through
        /// User_Custom_Head16 with no gaps.
        /// </summary>
        [JsonProperty(PropertyName = "User_Custom_Head16")]
        public string User_Custom_Head16 { get; set; }

        /// <summary>
        /// Content slots are independent of each other and of the Head slots. Setting Content5 does
        /// not require Head5 to be set, and neither is checked here.
        /// </summary>
        [JsonProperty(PropertyName = "User_Custom_Content1")]
        public string User_Custom_Content1 { get; set; }

        [JsonProperty(PropertyName = "User_Custom_Content2")]
        public string User_Custom_Content2 { get; set; }

        [JsonProperty(PropertyName = "User_Custom_Content3")]
        public string User_Custom_Content3 { get; set; }

        [JsonProperty(PropertyName = "User_Custom_Content4")]
        public string User_Custom_Content4 { get; set; }

        [JsonProperty(PropertyName = "User_Custom_Content5")]
        public string User_Custom_Content5 { get; set; }

        [JsonProperty(PropertyName = "User_Custom_Content6")]
        public string User_Custom_Content6 { get; set; }

        [JsonProperty(PropertyName = "User_Custom_Content7")]
        public string User_Custom_Content7 { get; set; }

        [JsonProperty(PropertyName = "User_Custom_Content8")]
        public string User_Custom_Content8 { get; set; }

        [JsonProperty(PropertyName = "User_Custom_Content9")]
        public string User_Custom_Content9 { get; set; }

        [JsonProperty(PropertyName = "User_Custom_Content10")]
        public string User_Custom_Content10 { get; set; }

        [JsonProperty(PropertyName = "User_Custom_Content11")]
        public string User_Custom_Content11 { get; set; }

        [JsonProperty(PropertyName = "User_Custom_Content12")]
        public string User_Custom_Content12 { get; set; }

        [JsonProperty(PropertyName = "User_Custom_Content13")]
        public string User_Custom_Content13 { get; set; }

        [JsonProperty(PropertyName = "User_Custom_Content14")]
        public string User_Custom_Content14 { get; set; }

        [JsonProperty(PropertyName = "User_Custom_Content15")]
        public string User_Custom_Content15 { get; set; }

        /// <summary>
        /// This is the final slot. There is no constructor or default value, so all forty-eight
        /// properties start null on a new instance, and keys absent from deserialized JSON leave
        /// them null.
        /// </summary>
        [JsonProperty(PropertyName = "User_Custom_Content16")]
        public string User_Custom_Content16 { get; set; }
    }
    #endregion
}
