/*
 * Holds eighteen strings under Zipcode keys for Json.NET: six numbered slots each for Office, Home
 * and Other. Each slot is mapped to a JSON key identical to its property name.
 */
using Newtonsoft.Json;

namespace QuasaNo
{
    #region ZipCode 擴充屬性
    /// <summary>
    /// Opt-in serialization limits the JSON to attributed properties. There are no format or length
    /// checks here, so any string passes through unchanged.
    /// </summary>
    [JsonObject(Newtonsoft.Json.MemberSerialization.OptIn)]
    public class OfficeExtension_ZipCode
    {
        /// <summary>
        /// Office slots run from 1 to 6. Under default settings unset slots are written as null,
        /// and missing keys leave them null on input.
        /// </summary>
        [JsonProperty(PropertyName = "Office_Zipcode1")]
        public string Office_Zipcode1 { get; set; }

        [JsonProperty(PropertyName = "Office_Zipcode2")]
        public string Office_Zipcode2 { get; set; }
        
        [JsonProperty(PropertyName = "Office_Zipcode3")]
        public string Office_Zipcode3 { get; set; }
        
        [JsonProperty(PropertyName = "Office_Zipcode4")]
        public string Office_Zipcode4 { get; set; }
        
        [JsonProperty(PropertyName = "Office_Zipcode5")]
        public string Office_Zipcode5 { get; set; }
        
        [JsonProperty(PropertyName = "Office_Zipcode6")]
        public string Office_Zipcode6 { get; set; }

        /// <summary>
        /// Home slots reuse the 1-to-6 numbering, but nothing here ties Home_Zipcode1 to
        /// Office_Zipcode1 or to any other field.
        /// </summary>
        [JsonProperty(PropertyName = "Home_Zipcode1")]
        public string Home_Zipcode1 { get; set; }

        [JsonProperty(PropertyName = "Home_Zipcode2")]
        public string Home_Zipcode2 { get; set; }
        
        [JsonProperty(PropertyName = "Home_Zipcode3")]
        public string Home_Zipcode3 { get; set; }
        
        [JsonProperty(PropertyName = "Home_Zipcode4")]
        public string Home_Zipcode4 { get; set; }
        
        [JsonProperty(PropertyName = "Home_Zipcode5")]
        public string Home_Zipcode5 { get; set; }
        
        [JsonProperty(PropertyName = "Home_Zipcode6")]
        public string Home_Zipcode6 { get; set; }

        /// <summary>
        /// The Other slots complete the three groups. Adding a seventh slot to a group needs a new
        /// property plus a matching JsonProperty key.
        /// </summary>
        [JsonProperty(PropertyName = "Other_Zipcode1")]
        public string Other_Zipcode1 { get; set; }

        [JsonProperty(PropertyName = "Other_Zipcode2")]
        public string Other_Zipcode2 { get; set; }
        
        [JsonProperty(PropertyName = "Other_Zipcode3")]
        public string Other_Zipcode3 { get; set; }
        
        [JsonProperty(PropertyName = "Other_Zipcode4")]
        public string Other_Zipcode4 { get; set; }
        
        [JsonProperty(PropertyName = "Other_Zipcode5")]
        public string Other_Zipcode5 { get; set; }
        
        [JsonProperty(PropertyName = "Other_Zipcode6")]
        public string Other_Zipcode6 { get; set; }
    }
    #endregion
}
