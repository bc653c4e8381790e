/*
 * Wraps two native libraries: one detects an address format and builds full-address and map-query
 * text, and the other splits off phone extensions and reformats numbers for a country. Each
 * wrapper hands the native code StringBuilders with capacity 1024 as output buffers and returns
 * their text. A country is given as an MLG_COUNTRYCODE.strID and turned into a text key by
 * XCountryCode.GetKeyByID. For phone formatting, that key is then matched by name against
 * CALLPHONE_COUNTRYID.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;

namespace WSBKernel
{
    public class KernelAddressPhone
    {
        [DllImport("\\object\\worldcard_address.dll", CharSet = CharSet.Unicode, EntryPoint = "AddressFormatID", CallingConvention = CallingConvention.Cdecl)]
        private static extern int AddressFormatID(string wStreet, string wCity, string wProvince, string wPostalCode,
            StringBuilder wCountry, int FormatID, string szcountryCode, int BCRLang, UInt16 SysLang);

        [DllImport("\\object\\worldcard_address.dll", CharSet = CharSet.Unicode, EntryPoint = "FullAddress", CallingConvention = CallingConvention.Cdecl)]
        private static extern int FullAddress(string wStreet, string wCity, string wProvince,
            string wPostalCode, string wCountry, int FormatID, StringBuilder strAddress);

        [DllImport("\\object\\worldcard_address.dll", CharSet = CharSet.Unicode, EntryPoint = "GoogleMapAddress", CallingConvention = CallingConvention.Cdecl)]
        private static extern int GoogleMapAddress(string wStreet, string wCity, string wProvince,
            string wPostalCode, string wCountry, StringBuilder strAddress);

        #region Phone number 
        [DllImport("\\object\\cut_phone_number_dll.dll", CharSet = CharSet.Unicode, EntryPoint = "_CutExtension_Plus@12")]
        private static extern void CutExtension(string strSrc, StringBuilder strOut,
            StringBuilder strExt);
        [DllImport("\\object\\cut_phone_number_dll.dll", CharSet = CharSet.Unicode, EntryPoint = "_CutPhoneNumber_Plus@16")]
        private static extern void CutPhoneNumber_Plus(StringBuilder strInput, StringBuilder strOut,
            byte byCountry, bool bCountryCode);

        /// <summary>
        /// Returns null for null or empty input. A country with no CALLPHONE_COUNTRYID member
        /// gets the number back as it is.
        /// </summary>
        public static String GetPhoneNumOverSea(string strPhone, MLG_COUNTRYCODE.strID countryID)
        {
            if (String.IsNullOrEmpty(strPhone))
                return null;
            // Null means the country key names no CALLPHONE_COUNTRYID member, so the number is
            // returned without going through the native formatter.
            CALLPHONE_COUNTRYID? callCountryID = CountryCodeToCallPhoneCountryID(countryID);
            if (callCountryID == null)
                return strPhone;

            // The native call reads sPhoneSrc and writes the formatted number into sPhoneOut,
            // whose text becomes the result.
            StringBuilder sPhoneSrc = new StringBuilder(strPhone, 1024);
            StringBuilder sPhoneOut = new StringBuilder("", 1024);

            CutPhoneNumber_Plus(sPhoneSrc, sPhoneOut,
                        (byte)callCountryID, true);

            string strReturn = sPhoneOut.ToString();

            return strReturn;
        }

        /// <summary>
        /// Member names must equal the upper-cased country keys from
        /// CountryCodeToCallPhoneCountryID. Each value is what GetPhoneNumOverSea passes as the
        /// native byte country argument. The 55 members run from 1 to 55, so a key that upper-cases
        /// to "TW" becomes 1.
        /// </summary>
        public enum CALLPHONE_COUNTRYID : int
        {
            TW = 1, US = 2, CN = 3, HK = 4,
            CA = 5, UK = 6, IN = 7, SG = 8,
            MY = 9, ID = 10, JP = 11, KR = 12,
            AU = 13, DE = 14, FR = 15, IT = 16,
            ES = 17, PT = 18, NL = 19, BR = 20,
            AT = 21, BE = 22, CH = 23, NO = 24,
            HU = 25, PL = 26, SE = 27, DK = 28,
            FI = 29, TR = 30, RU = 31, GR = 32,
            MX = 33, CZ = 34, SK = 35, NZ = 36,
            PH = 37, TH = 38, VN = 39, BG = 40,
            CY = 41, SI = 42, RO = 43, HR = 44,
            IE = 45, LI = 46, LU = 47, BY = 48,
            UA = 49, EE = 50, KZ = 51, LV = 52,
            LT = 53, AE = 54, SA = 55
        };

        public static int GetCallPhoneCountryIDCount()
        {
            int nCount = Enum.GetValues(typeof(CALLPHONE_COUNTRYID)).Length;
            return nCount;
        }


        public static string[] GetCallPhoneCountryID()
        {
            int nCount = Enum.GetValues(typeof(CALLPHONE_COUNTRYID)).Length;
            string[] strArray = new string[nCount];
            // Enum.GetValues yields members in ascending value order, so the array runs TW, US, CN
            // … SA, and index i holds the member whose value is i + 1.
            for (int i = 0; i < nCount; i++)
            {
                CALLPHONE_COUNTRYID sOneCountryID = (CALLPHONE_COUNTRYID)Enum.GetValues(typeof(CALLPHONE_COUNTRYID)).GetValue(i);
                strArray[i] = sOneCountryID.ToString();
            }

            return strArray;
        }

        public static CALLPHONE_COUNTRYID? CountryCodeToCallPhoneCountryID(MLG_COUNTRYCODE.strID sID)
        {
            string strKey = XCountryCode.GetKeyByID(sID);
            // Enum.Parse is case-sensitive, hence the upper-casing; a null key would throw here,
            // outside the try. Numeric text also parses, so "5" gives CA. Any parse failure is
            // caught and returns null.
            strKey = strKey.ToUpper();
            try
            {
                CALLPHONE_COUNTRYID phone = (CALLPHONE_COUNTRYID)Enum.Parse(typeof(CALLPHONE_COUNTRYID), strKey);
                return phone;
            }
            catch (Exception)
            {
                return null;
            };
        }

        public static void GetPhoneNumberExt(string strPhone,
            out string strPhonePure, out string strExt)
        {
            StringBuilder sPhonePure = new StringBuilder("", 1024);
            StringBuilder sExt = new StringBuilder("", 1024);

            // strPhone is passed as given. The native splitter writes the number without its
            // extension into sPhonePure and the extension into sExt.
            CutExtension(strPhone, sPhonePure, sExt);

            strPhonePure = sPhonePure.ToString();
            strExt = sExt.ToString();
        }
        #endregion 

        #region address
        public static ADDR_FMT GetAddressFormatID(string strStreet, string strCity, string strState,
            string strZipCode, string strCountry, ADDR_FMT FmtID, MLG_COUNTRYCODE.strID strCountryCode,
            WSCard.KernelLangID BCRID, WCSystem_CharSet csSystem)
        {
            string strCountryCodeKey = XCountryCode.GetKeyByID(strCountryCode);

            StringBuilder sCountry = null;
            if (String.IsNullOrEmpty(strCountry))
                sCountry = new StringBuilder("", 1024);
            else
                sCountry = new StringBuilder(strCountry, 1024);

            // Starts at the current format, which stays if the native call throws.
            int nRet = (int)FmtID;
            try
            {
                // The native call gets -1 as its format ID, so the caller's FmtID matters only as
                // the fallback when this call throws.
                nRet = KernelAddressPhone.AddressFormatID(strStreet, strCity, strState, strZipCode,
                    sCountry, -1, strCountryCodeKey, (int)BCRID, (UInt16)csSystem);

                if (String.IsNullOrEmpty(strCountry))
                {
                    // The native side may write a country into sCountry, but strCountry is a
                    // by-value parameter, so this copy is seen only inside this method.
                    strCountry = sCountry.ToString();
                }
            }
            catch (Exception)
            {

            }


            try
            {
                // Casting an int to an enum keeps any value, so a native result with no named
                // ADDR_FMT member comes back as that raw number.
                ADDR_FMT eID = (ADDR_FMT)nRet;
                return eID;
            }
            catch (Exception)
            {
                return ADDR_FMT.AF_NONE;
            }
        }

        public static WCSystem_CharSet GetSystemLangIDByOSLangID(int nOSLang)
        {
            WCSystem_CharSet csLangID = WCSystem_CharSet.ENGLISH;
            try
            {
                // The int is cut to 16 bits first, which in an unchecked context keeps the low
                // bits: 65545 (0x10009) becomes 9 before the enum cast.
                WCSystem_CharSet id = (WCSystem_CharSet)(UInt16)nOSLang;
                return id;
            }
            catch (Exception)
            {
                return csLangID;
            }
        }

        public static string GetFullAddress(string strStreet, string strCity, string strState, string strZipCode,
    string strCountry, ADDR_FMT FmtID)
        {
            StringBuilder sb = new StringBuilder("", 1024);
            // The native return value is not read; the result is whatever text the call left in
            // the buffer, and empty if it wrote nothing.
            KernelAddressPhone.FullAddress(strStreet, strCity, strState, strZipCode, strCountry, (int)FmtID, sb);
            return sb.ToString();
        }

        public static string GetGoogleMapAddress(string strStreet, string strCity, string strState, string strZipCode,
    string strCountry, ADDR_FMT FmtID)
        {
            StringBuilder sb = new StringBuilder("", 1024);
            KernelAddressPhone.GoogleMapAddress(strStreet, strCity, strState, strZipCode, strCountry, sb);
            return sb.ToString();
        }
        #endregion
    }
}
