/*
 * Holds eight string values that Json.NET reads and writes under keys spelled exactly like the
 * public fields. With opt-in serialization only these attributed fields take part, and a key
 * absent from incoming JSON leaves its field null.
 */
using Newtonsoft.Json;

namespace QuasaNo
{
    #region Intra 擴充屬性
    [JsonObject(Newtonsoft.Json.MemberSerialization.OptIn)]
    public class OfficeExtension_Intra
    {

        [JsonProperty(PropertyName = "Create_Type")]
        public string Create_Type;
        [JsonProperty(PropertyName = "Status")]
        public string Status;
        [JsonProperty(PropertyName = "Favorite")]
        public string Favorite;
        [JsonProperty(PropertyName = "Index_FirstName")]
        public string Index_FirstName;
        [JsonProperty(PropertyName = "Index_LastName")]
        public string Index_LastName;
        [JsonProperty(PropertyName = "Index_Company")]
        public string Index_Company;
        [JsonProperty(PropertyName = "CardSideType")]
        public string CardSideType;
        [JsonProperty(PropertyName = "LabelID")]
        public string LabelID;


    }
    #endregion
}
