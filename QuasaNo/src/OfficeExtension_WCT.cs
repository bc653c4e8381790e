/*
 * Holds six string values whose JSON keys end in SHA1. Json.NET serializes them in opt-in mode, so
 * only these attributed properties appear in the JSON.
 */
using Newtonsoft.Json;

namespace QuasaNo
{
    #region WCT 擴充屬性
    /// <summary>
    /// The ForntSHA1 key spelling is fixed by its attribute. Renaming a C# property alone keeps the
    /// JSON format, but editing a PropertyName stops existing data under the old key from being
    /// read into it.
    /// </summary>
    [JsonObject(Newtonsoft.Json.MemberSerialization.OptIn)]
    public class OfficeExtension_WCT
    {
        /// <summary>
        /// 整張圖片
        /// </summary>
        [JsonProperty(PropertyName = "ContactSHA1")]
        public string ContactSHA1 { get; set; }

        /// <summary>
        /// 名片正面
        /// </summary>
        [JsonProperty(PropertyName = "ForntSHA1")]
        public string ForntSHA1 { get; set; }

        /// <summary>
        /// 名片背面
        /// </summary>
        [JsonProperty(PropertyName = "BackSHA1")]
        public string BackSHA1 { get; set; }

        /// <summary>
        /// Logo
        /// </summary>
        [JsonProperty(PropertyName = "LogoSHA1")]
        public string LogoSHA1 { get; set; }

        /// <summary>
        /// CategoryName
        /// </summary>
        [JsonProperty(PropertyName = "CategorySHA1")]
        public string CategorySHA1 { get; set; }

        /// <summary>
        /// ShareAccountString
        /// </summary>
        [JsonProperty(PropertyName = "ShareAccountSHA1")]
        public string ShareAccountSHA1 { get; set; }
    }
    #endregion
}
