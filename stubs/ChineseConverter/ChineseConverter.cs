// Replaces Microsoft's ChineseConverter.dll (Microsoft Visual Studio International Pack), of which
// Chinese.cs calls ChineseConverter.Convert and ChineseConversionDirection. The conversion is done by
// the ICU transliterators Hant-Hans and Hans-Hant, character by character.
using ICU4N.Text;

namespace Microsoft.International.Converters.TraditionalChineseToSimplifiedConverter
{
    public enum ChineseConversionDirection
    {
        SimplifiedToTraditional,
        TraditionalToSimplified
    }

    public static class ChineseConverter
    {
        public static string Convert(string text, ChineseConversionDirection direction)
        {
            Transliterator t = Transliterator.GetInstance(direction == ChineseConversionDirection.TraditionalToSimplified ? "Hant-Hans" : "Hans-Hant");
            lock (t)
            {
                return t.Transliterate(text);
            }
        }
    }
}
