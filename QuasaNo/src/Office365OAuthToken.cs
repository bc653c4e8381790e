using Newtonsoft.Json;

namespace QuasaNo
{
    /// <summary>
    /// OptIn plus internal setters means token values are filled only by deserializing the token
    /// response.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class Office365OAuthToken
    {
        [JsonProperty(PropertyName = "token_type")]
        public string TokenType { get; internal set; }

        [JsonProperty(PropertyName = "scope")]
        public string Scopes { get; internal set; }

        /// <summary>
        /// Lifetime as an integer count as sent in expires_in; the caller must add it to the
        /// receive time to know when the token runs out.
        /// </summary>
        [JsonProperty(PropertyName = "expires_in")]
        public int ExpiresIn { get; internal set; }

        [JsonProperty(PropertyName = "ext_expires_in")]
        public int ExtExpiresIn { get; internal set; }

        [JsonProperty(PropertyName = "access_token")]
        public string AccessToken { get; internal set; }

        /// <summary>
        /// The refresh_token key maps to a property named RefreshAccessToken; the JSON name, not
        /// the C# name, is what must match.
        /// </summary>
        [JsonProperty(PropertyName = "refresh_token")]
        public string RefreshAccessToken { get; internal set; }
    }
}
