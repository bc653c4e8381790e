/*
 * Holds the name strings of one record, which OfficeExtension serializes under its NameField key.
 * The groups use different ranges: Name, First_Name, Last_Name and Middle_Name run from 2 to 4, as
 * do the pronounced first and last names. Pronu_Name, Prefix, Suffix and Name_Asia run from 1 to
 * 4. Every member is a string auto-property with no default, so any slot missing from the JSON
 * stays null.
 */
using Newtonsoft.Json;

namespace QuasaNo
{
    /// <summary>
    /// Under OptIn, only these attributed properties are mapped.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class OfficeExtension_Name
    {
        /// <summary>
        /// There is no Name1, First_Name1, Last_Name1 or Middle_Name1 member. Such a key in the
        /// JSON is ignored by default rather than causing an error.
        /// </summary>
        [JsonProperty(PropertyName = "Name2")]
        public string Name2 { get; set; }

        [JsonProperty(PropertyName = "Name3")]
        public string Name3 { get; set; }

        [JsonProperty(PropertyName = "Name4")]
        public string Name4 { get; set; }

        [JsonProperty(PropertyName = "First_Name2")]
        public string First_Name2 { get; set; }

        [JsonProperty(PropertyName = "First_Name3")]
        public string First_Name3 { get; set; }

        [JsonProperty(PropertyName = "First_Name4")]
        public string First_Name4 { get; set; }

        [JsonProperty(PropertyName = "Last_Name2")]
        public string Last_Name2 { get; set; }

        [JsonProperty(PropertyName = "Last_Name3")]
        public string Last_Name3 { get; set; }

        [JsonProperty(PropertyName = "Last_Name4")]
        public string Last_Name4 { get; set; }

        [JsonProperty(PropertyName = "Middle_Name2")]
        public string Middle_Name2 { get; set; }

        [JsonProperty(PropertyName = "Middle_Name3")]
        public string Middle_Name3 { get; set; }

        [JsonProperty(PropertyName = "Middle_Name4")]
        public string Middle_Name4 { get; set; }

        /// <summary>
        /// Pronu_Name starts at 1, while Pronu_First_Name and Pronu_Last_Name start at 2. Code that
        /// indexes slots must use each group's own range.
        /// </summary>
        [JsonProperty(PropertyName = "Pronu_Name1")]
        public string Pronu_Name1 { get; set; }

        [JsonProperty(PropertyName = "Pronu_Name2")]
        public string Pronu_Name2 { get; set; }

        [JsonProperty(PropertyName = "Pronu_Name3")]
        public string Pronu_Name3 { get; set; }

        [JsonProperty(PropertyName = "Pronu_Name4")]
        public string Pronu_Name4 { get; set; }

        [JsonProperty(PropertyName = "Pronu_First_Name2")]
        public string Pronu_First_Name2 { get; set; }

        [JsonProperty(PropertyName = "Pronu_First_Name3")]
        public string Pronu_First_Name3 { get; set; }

        [JsonProperty(PropertyName = "Pronu_First_Name4")]
        public string Pronu_First_Name4 { get; set; }

        [JsonProperty(PropertyName = "Pronu_Last_Name2")]
        public string Pronu_Last_Name2 { get; set; }

        [JsonProperty(PropertyName = "Pronu_Last_Name3")]
        public string Pronu_Last_Name3 { get; set; }

        [JsonProperty(PropertyName = "Pronu_Last_Name4")]
        public string Pronu_Last_Name4 { get; set; }

        /// <summary>
        /// Prefix, Suffix and Name_Asia each cover slots 1 to 4, one more slot than the plain name
        /// groups.
        /// </summary>
        [JsonProperty(PropertyName = "Prefix1")]
        public string Prefix1 { get; set; }

        [JsonProperty(PropertyName = "Prefix2")]
        public string Prefix2 { get; set; }

        [JsonProperty(PropertyName = "Prefix3")]
        public string Prefix3 { get; set; }

        [JsonProperty(PropertyName = "Prefix4")]
        public string Prefix4 { get; set; }

        [JsonProperty(PropertyName = "Suffix1")]
        public string Suffix1 { get; set; }

        [JsonProperty(PropertyName = "Suffix2")]
        public string Suffix2 { get; set; }

        [JsonProperty(PropertyName = "Suffix3")]
        public string Suffix3 { get; set; }

        [JsonProperty(PropertyName = "Suffix4")]
        public string Suffix4 { get; set; }

        [JsonProperty(PropertyName = "Name_Asia1")]
        public string Name_Asia1 { get; set; }

        [JsonProperty(PropertyName = "Name_Asia2")]
        public string Name_Asia2 { get; set; }

        [JsonProperty(PropertyName = "Name_Asia3")]
        public string Name_Asia3 { get; set; }

        /// <summary>
        /// A fifth slot in any group needs its own attributed property before it can be read or
        /// written.
        /// </summary>
        [JsonProperty(PropertyName = "Name_Asia4")]
        public string Name_Asia4 { get; set; }
    }
}
