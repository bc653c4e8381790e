using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace QuasaNo
{
    /// <summary>
    /// With OptIn serialization only members marked JsonProperty are read or written; any new field
    /// needs the attribute or it is ignored.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    class OneDriveUploadSession
    {
        /// <summary>
        /// The setter is internal, so outside this assembly the value can only come from
        /// deserialization.
        /// </summary>
        [JsonProperty(PropertyName = "uploadUrl")]
        public string UploadUrl { get; internal set; }
    }

    [JsonObject(MemberSerialization.OptIn)]
    public class OneDriveFileInfo
    {
        /// <summary>
        /// The key contains '@' and dots, so it can only be matched by an explicit PropertyName,
        /// never by a C# member name.
        /// </summary>
        [JsonProperty(PropertyName = "@microsoft.graph.downloadUrl")]
        public string DownloadUrl { get; internal set; }

        [JsonProperty(PropertyName = "id")]
        public string id { get; internal set; }

        [JsonProperty(PropertyName = "createdDateTime")]
        public string createdDateTime { get; internal set; }

        [JsonProperty(PropertyName = "lastModifiedDateTime")]
        public string lastModifiedDateTime { get; internal set; }

        [JsonProperty(PropertyName = "name")]
        public string name { get; internal set; }

        /// <summary>
        /// Size is a long so files above the int range still deserialize.
        /// </summary>
        [JsonProperty(PropertyName = "size")]
        public long size { get; internal set; }

        [JsonProperty(PropertyName = "webUrl")]
        public string webUrl { get; internal set; }
    }

    /// <summary>
    /// Has no attributes, so Json.NET matches JSON keys to these property names; renaming a
    /// property breaks the mapping.
    /// </summary>
    public class OneDriverUserInfo
    {
        public string id { get; set; }
        public List<string> businessPhones { get; set; }
        public string displayName { get; set; }
        public string givenName { get; set; }
        public string jobTitle { get; set; }
        public string mail { get; set; }
        /// <summary>
        /// Typed as object so a null or a value of any JSON type deserializes without error.
        /// </summary>
        public object mobilePhone { get; set; }
        public string officeLocation { get; set; }
        public string preferredLanguage { get; set; }
        public string surname { get; set; }
        public string userPrincipalName { get; set; }
    }

    /// <summary>
    /// Nested User, Owner and Quota types are declared per outer class, so RootInfo.User and
    /// FileList.User are distinct types even with matching fields.
    /// </summary>
    public class RootInfo
    {
        public string id { get; set; }
        public string driveType { get; set; }
        public Owner owner { get; set; }
        public Quota quota { get; set; }

        public class User
        {
            public string displayName { get; set; }
            public string id { get; set; }
        }

        public class Owner
        {
            public User user { get; set; }
        }

        /// <summary>
        /// Quota figures are long because drive byte counts can exceed the int range.
        /// </summary>
        public class Quota
        {
            public long deleted { get; set; }
            public long remaining { get; set; }
            public string state { get; set; }
            public long total { get; set; }
            public long used { get; set; }
        }
    }

    public class FileList
    {
        public List<Value> value { get; set; }

        public class User
        {
            public string id { get; set; }
            public string displayName { get; set; }
        }

        public class Owner
        {
            public User user { get; set; }
        }

        public class Value
        {
            public string id { get; set; }
            public string driveType { get; set; }
            public string name { get; set; }
            public Owner owner { get; set; }
        }
    }

    /// <summary>
    /// Application2 and User2 duplicate Application and User only to keep separate nested types for
    /// created-by and last-modified-by.
    /// </summary>
    public class FileListInfo
    {
        public List<Value> value { get; set; }

        public class Application
        {
            public string displayName { get; set; }
            public string id { get; set; }
        }

        public class User
        {
            public string displayName { get; set; }
            public string id { get; set; }
        }

        public class CreatedBy
        {
            public Application application { get; set; }
            public User user { get; set; }
        }

        public class Application2
        {
            public string displayName { get; set; }
            public string id { get; set; }
        }

        public class User2
        {
            public string displayName { get; set; }
            public string id { get; set; }
        }

        public class LastModifiedBy
        {
            public Application2 application { get; set; }
            public User2 user { get; set; }
        }

        public class ParentReference
        {
            public string driveId { get; set; }
            public string id { get; set; }
            public string name { get; set; }
            public string path { get; set; }
        }

        public class Hashes
        {
            public string sha1Hash { get; set; }
        }

        public class File
        {
            public Hashes hashes { get; set; }
            public string mimeType { get; set; }
        }

        public class FileSystemInfo
        {
            /// <summary>
            /// These are DateTime, unlike the string times in OneDriveFileInfo, so Json.NET parses
            /// them on read.
            /// </summary>
            public DateTime createdDateTime { get; set; }
            public DateTime lastModifiedDateTime { get; set; }
        }

        public class Image
        {
            public int height { get; set; }
            public int width { get; set; }
        }

        public class Photo
        {
            public DateTime takenDateTime { get; set; }
            public string cameraMake { get; set; }
            public string cameraModel { get; set; }
            /// <summary>
            /// Nullable so photos lacking a camera field still deserialize instead of failing on
            /// null.
            /// </summary>
            public double? exposureDenominator { get; set; }
            public double? exposureNumerator { get; set; }
            public double? focalLength { get; set; }
            public double? fNumber { get; set; }
            public int? iso { get; set; }
        }

        public class Value
        {
            public CreatedBy createdBy { get; set; }
            public DateTime createdDateTime { get; set; }
            public string cTag { get; set; }
            public string eTag { get; set; }
            public string id { get; set; }
            public LastModifiedBy lastModifiedBy { get; set; }
            public DateTime lastModifiedDateTime { get; set; }
            public string name { get; set; }
            public ParentReference parentReference { get; set; }
            /// <summary>
            /// Size is an int here, so a file larger than int.MaxValue bytes makes deserialization
            /// fail, unlike the long in OneDriveFileInfo.
            /// </summary>
            public int size { get; set; }
            public string webUrl { get; set; }
            public File file { get; set; }
            public FileSystemInfo fileSystemInfo { get; set; }
            public Image image { get; set; }
            public Photo photo { get; set; }
        }
    }
}
