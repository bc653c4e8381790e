/*
 * Converts Chinese text between Traditional and Simplified script with the library converter, then
 * pads any output shorter than its source with the rest of the source. SwapChineseChars picks the
 * direction by testing every character against GB2312 byte ranges. containsChinese looks for any
 * character in the basic CJK ideograph range.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace WSBKernel
{
    public class Chinese
    {
        [DllImport("kernel32", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern int LCMapString(int locale, int dwMapFlags, string lpSrcStr, int cchSrc, [Out] string lpDestStr, int cchDest);

        private const int LocaleSystemDefault = 0x0800;
        private const int LcmapSimplifiedChinese = 0x02000000;
        private const int LcmapTraditionalChinese = 0x04000000;


        /// <summary>
        /// Both public converters run the library in one direction and then pass the result through
        /// RepairWhiteSpace with the untouched source, so the result is never shorter than the
        /// input.
        /// </summary>
        public static string ToSimplified(string argSource)
        {
            string converted = Microsoft.International.Converters.TraditionalChineseToSimplifiedConverter.ChineseConverter.Convert(
                argSource,
                Microsoft.International.Converters.TraditionalChineseToSimplifiedConverter.ChineseConversionDirection.TraditionalToSimplified);

            converted = RepairWhiteSpace(argSource, converted);

            return converted;
        }

        public static string ToTraditional(string argSource)
        {
            string converted = Microsoft.International.Converters.TraditionalChineseToSimplifiedConverter.ChineseConverter.Convert(
                argSource,
                Microsoft.International.Converters.TraditionalChineseToSimplifiedConverter.ChineseConversionDirection.SimplifiedToTraditional);

            converted = RepairWhiteSpace(argSource, converted);

            return converted;
        }


        /// <summary>
        /// Keeps the converter output unless it is shorter; then the source tail past that length is
        /// appended: 10 source chars and 8 converted give converted plus source chars 8 and 9.
        /// </summary>
        private static string RepairWhiteSpace(string strOrig, string strConvert)
        {
            string strReturn = strConvert;
            if (strOrig.Length == strConvert.Length)
                strReturn = strConvert;
            else
            {
                if (strOrig.Length > strConvert.Length)
                {
                    int nLen = strOrig.Length - strConvert.Length;
                    strReturn = strConvert + strOrig.Substring(strConvert.Length, nLen);
                }
            }
            return strReturn;
        }


        /// <summary>
        /// Encodes the single character as GB2312 and returns true only for a two-byte result with
        /// lead byte 176–247 and trail byte 161–254. Single-byte results such as ASCII letters,
        /// digits and spaces give false, and so do two-byte results outside those ranges.
        /// </summary>
        private static bool isSimplified(char c)
        {
            Encoding e = Encoding.GetEncoding("gb2312");
            string cStr = c.ToString();
            byte[] bytes = e.GetBytes(cStr);
            if (bytes.Length == 2)
            {
                if (bytes[0] < 176 || bytes[0] > 247 || bytes[1] < 161 || bytes[1] > 254)
                {
                    //not chinese text
                }
                else
                {
                    return true;//simplified
                }
            }

            return false;//traditional
        }

        public static bool containsChinese(string str)
        {
            string testTxt = str;
            // Tests one character at a time against U+4E00–U+9FA5 and stops at the first match. An
            // empty string gives false, and a null one throws on Length.
            for (int i = 0; i < testTxt.Length; i++)
                if (System.Text.RegularExpressions.Regex.IsMatch(testTxt[i].ToString(), "^[\u4e00-\u9fa5]$"))
                {
                    return true;
                }

            return false;
        }


        public static String SwapChineseChars(String str)
        {
            bool isSimp = false;
            string testTxt = str;

            // One character that fails isSimplified is enough to pick ToSimplified, so any ASCII
            // letter, digit or space does it: "abc" goes to Simplified. An empty string leaves the
            // flag false and goes to Traditional.
            for (int i = 0; i < testTxt.Length; i++)
            {
                char c = testTxt[i];
                if (!isSimplified(c))
                    isSimp = true;
            }

            if (isSimp)
            {
                return ToSimplified(str);
            }
            else
            {
                return ToTraditional(str);
            }
        }
    }
}
