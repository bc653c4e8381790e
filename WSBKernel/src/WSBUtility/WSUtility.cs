using System;
using System.Globalization;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace WSBUtility
{
    public static class WSUtility
    {
        /// <summary>
        /// Deep copy through BinaryFormatter; T must be serializable.
        /// </summary>
        public static T Clone<T>(T source)
        {
            if (source == null)
                return default(T);
            using (MemoryStream ms = new MemoryStream())
            {
                BinaryFormatter formatter = new BinaryFormatter();
                formatter.Serialize(ms, source);
                ms.Position = 0;
                return (T)formatter.Deserialize(ms);
            }
        }

        /// <summary>
        /// True for null, empty, or text made only of spaces, tabs, CR and LF.
        /// </summary>
        public static bool IsStringNullOrEmpty(string str)
        {
            return string.IsNullOrEmpty(str) || str.Trim(' ', '\t', '\r', '\n').Length == 0;
        }

        /// <summary>
        /// True when the text holds Chinese, Japanese or Korean script.
        /// </summary>
        public static bool IsBelongAsia(string str)
        {
            if (str == null)
                return false;
            foreach (char c in str)
            {
                if ((c >= 0x1100 && c <= 0x11FF) || (c >= 0x2E80 && c <= 0x9FFF) || (c >= 0xA960 && c <= 0xA97F)
                    || (c >= 0xAC00 && c <= 0xD7AF) || (c >= 0xF900 && c <= 0xFAFF) || (c >= 0xFF65 && c <= 0xFFDC))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// A new card or category ID.
        /// </summary>
        public static string GetWCID()
        {
            return Guid.NewGuid().ToString();
        }
    }

    public static class RegionHelper
    {
        /// <summary>
        /// Two-letter code of the system's region as a country key, e.g. "us"; the keys write the
        /// United Kingdom as "uk".
        /// </summary>
        public static string GetLocationCode()
        {
            string code = RegionInfo.CurrentRegion.TwoLetterISORegionName.ToLowerInvariant();
            return code == "gb" ? "uk" : code;
        }
    }
}
