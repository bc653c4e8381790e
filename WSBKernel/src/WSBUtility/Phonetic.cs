using System.Collections.Generic;
using System.Globalization;
using System.Text;
using ICU4N.Text;

namespace WSBUtility
{
    /// <summary>
    /// Readings and index letters of names. Chinese readings (Hanyu Pinyin, Zhuyin) come from the
    /// ICU transliterators; Japanese and Korean readings are given for kana and Hangul text only,
    /// since no dictionary of kanji or hanja readings is at hand, and no stroke table either.
    /// </summary>
    public static class Phonetic
    {
        public enum Phonetic_Lang
        {
            HIRAGANA,
            HANGUL
        }

        private const string JamoIndex = "ㄱㄴㄷㄹㅁㅂㅅㅇㅈㅊㅋㅌㅍㅎ";
        // The initial consonant of each Hangul syllable block, doubled ones under their plain letter.
        private const string JamoOfInitial = "ㄱㄱㄴㄷㄷㄹㅁㅂㅂㅅㅅㅇㅈㅈㅊㅋㅌㅍㅎ";
        private static readonly string[] KanaRows =
        {
            "あいうえおぁぃぅぇぉゔ", "かきくけこがぎぐげごゕゖ", "さしすせそざじずぜぞ", "たちつてとだぢづでどっ", "なにぬねの",
            "はひふへほばびぶべぼぱぴぷぺぽ", "まみむめも", "やゆよゃゅょ", "らりるれろ", "わをんゎゐゑ"
        };

        private static string Transliterate(string id, string text)
        {
            Transliterator t = Transliterator.GetInstance(id);
            lock (t)
            {
                return t.Transliterate(text);
            }
        }

        private static bool IsHan(char c)
        {
            return (c >= 0x3400 && c <= 0x9FFF) || (c >= 0xF900 && c <= 0xFAFF);
        }

        private static bool IsKana(char c)
        {
            return (c >= 0x3041 && c <= 0x3096) || (c >= 0x30A1 && c <= 0x30FC);
        }

        /// <summary>
        /// The readings of a name or company: hiragana for kana text, Hangul for Hangul text. Text
        /// with other letters has no reading, and the list is empty.
        /// </summary>
        public static List<string> ConvertToPhonetic(string str, Phonetic_Lang lang, bool bCompany)
        {
            List<string> readings = new List<string>();
            if (string.IsNullOrEmpty(str))
                return readings;
            foreach (char c in str)
            {
                bool bRead = lang == Phonetic_Lang.HIRAGANA ? IsKana(c) : (c >= 0xAC00 && c <= 0xD7A3);
                if (!bRead && !char.IsWhiteSpace(c))
                    return readings;
            }
            readings.Add(lang == Phonetic_Lang.HIRAGANA ? Transliterate("Katakana-Hiragana", str) : str);
            return readings;
        }

        /// <summary>
        /// True when the key holds kana; kana is then the key written in the other kana script.
        /// </summary>
        public static bool IsJapanWord(string key, out string kana)
        {
            kana = null;
            if (string.IsNullOrEmpty(key))
                return false;
            bool bKatakana = false, bHiragana = false;
            foreach (char c in key)
            {
                bKatakana |= c >= 0x30A1 && c <= 0x30FA;
                bHiragana |= c >= 0x3041 && c <= 0x3096;
            }
            if (bKatakana)
                kana = Transliterate("Katakana-Hiragana", key);
            else if (bHiragana)
                kana = Transliterate("Hiragana-Katakana", key);
            return bKatakana || bHiragana;
        }

        /// <summary>
        /// The first Zhuyin symbol of the first character's reading, e.g. ㄓ for 張; "" when the
        /// name does not start with a Chinese character. nCount is 1 when a symbol was found.
        /// </summary>
        public static string GetZhuyin(string str, out int nCount)
        {
            nCount = 0;
            if (string.IsNullOrEmpty(str))
                return "";
            string zhuyin = IsBelongZuhyin(str[0]) ? str : IsHan(str[0]) ? Transliterate("Han-Latin/Names; Latin-Bopomofo", str.Substring(0, 1)) : "";
            if (zhuyin.Length == 0 || !IsBelongZuhyin(zhuyin[0]))
                return "";
            nCount = 1;
            return zhuyin.Substring(0, 1);
        }

        /// <summary>
        /// The first letter of the first character's Hanyu Pinyin, e.g. "z" for 張; "" when the
        /// name does not start with a Chinese character. nCount is 1 when a letter was found.
        /// </summary>
        public static string GetHanpin(string str, out int nCount)
        {
            nCount = 0;
            if (string.IsNullOrEmpty(str) || !IsHan(str[0]))
                return "";
            string pinyin = Transliterate("Han-Latin/Names", str.Substring(0, 1)).Normalize(NormalizationForm.FormD);
            if (pinyin.Length == 0 || pinyin[0] > 'z' || !char.IsLetter(pinyin[0]))
                return "";
            nCount = 1;
            return pinyin.Substring(0, 1);
        }

        /// <summary>
        /// The initial consonants of the leading Hangul syllables, e.g. ㄱㅁ for 김민; nCount is
        /// their number.
        /// </summary>
        public static string GetHangulJamo(string str, out int nCount)
        {
            StringBuilder jamo = new StringBuilder();
            foreach (char c in str ?? "")
            {
                if (c >= 0xAC00 && c <= 0xD7A3)
                    jamo.Append(JamoOfInitial[(c - 0xAC00) / 588]);
                else if (IsBelongJamo(c))
                    jamo.Append(c);
                else
                    break;
            }
            nCount = jamo.Length;
            return jamo.ToString();
        }

        /// <summary>
        /// The index letter in the Swedish alphabet (A-Z, Å, Ä, Ö); other accented letters go under
        /// their base letter, Æ under Ä, Ø under Ö and Ü under Y. nCount is the letter's place in
        /// the alphabet, -1 when the name starts with no such letter.
        /// </summary>
        public static string GetSwedishIndex(string str, out int nCount)
        {
            nCount = -1;
            if (string.IsNullOrEmpty(str))
                return "";
            char c = char.ToUpperInvariant(str[0]);
            c = c == 'Æ' ? 'Ä' : c == 'Ø' ? 'Ö' : c == 'Ü' ? 'Y' : c;
            int nPlace = "ÅÄÖ".IndexOf(c);
            if (nPlace < 0)
            {
                c = c.ToString().Normalize(NormalizationForm.FormD)[0];
                if (c < 'A' || c > 'Z')
                    return "";
            }
            nCount = nPlace >= 0 ? 26 + nPlace : c - 'A';
            return c.ToString();
        }

        /// <summary>
        /// The first Thai consonant, after any leading vowel sign (เ แ โ ใ ไ). nCount is its place
        /// among the consonants, -1 when there is none.
        /// </summary>
        public static string GetThaiIndex(string str, out int nCount)
        {
            nCount = -1;
            foreach (char c in str ?? "")
            {
                if (c >= 0x0E40 && c <= 0x0E44)
                    continue;
                if (c < 0x0E01 || c > 0x0E2E)
                    return "";
                nCount = c - 0x0E01;
                return c.ToString();
            }
            return "";
        }

        /// <summary>
        /// Stroke count of the first character; -1, unknown, as there is no stroke table.
        /// </summary>
        public static int GetStrokes(string str)
        {
            return -1;
        }

        public static bool IsBelongZuhyin(char c)
        {
            return c >= 0x3105 && c <= 0x312F;
        }

        public static bool IsBelongStoke(string strStroke)
        {
            int nStroke;
            return int.TryParse(strStroke, NumberStyles.None, CultureInfo.InvariantCulture, out nStroke) && nStroke > 0 && nStroke < 100;
        }

        public static bool IsBelongJamo(char c)
        {
            return JamoIndex.IndexOf(c) >= 0;
        }

        /// <summary>
        /// True for a hiragana or katakana letter; cIndex is the head of its row in the kana table
        /// (あ か さ た な は ま や ら わ), e.g. が and ガ give か.
        /// </summary>
        public static bool IsBelongJAPAN_HIRAGANA(char c, out char cIndex)
        {
            cIndex = '#';
            if (c >= 0x30A1 && c <= 0x30F6)
                c = (char)(c - 0x60);
            foreach (string row in KanaRows)
            {
                if (row.IndexOf(c) >= 0)
                {
                    cIndex = row[0];
                    return true;
                }
            }
            return false;
        }
    }
}
