using System;
using System.Globalization;
using System.IO;
using WSBKernel;
using WSBUtility;

namespace WSAMain
{
    /// <summary>
    /// Sets the card kernel up as the program starts: the program's folders, the process-wide
    /// settings (XGlobalStorage), and the field captions and country names the kernel shows, in
    /// English: captions named after their keys, country names from countries.txt.
    /// </summary>
    public static class KernelStart
    {
        public static EnviObj Init(string projectPath)
        {
            EnviObj env = new EnviObj(AppDomain.CurrentDomain.BaseDirectory, projectPath);
            Directory.CreateDirectory(env.PicPath);
            Directory.CreateDirectory(env.TempPath);

            XGlobalStorage global = new XGlobalStorage(env);
            XGlobalStorage.SetGlobalX(global);
            ushort lcid = (ushort)CultureInfo.CurrentUICulture.LCID;
            global.ProductUICharSet = Enum.IsDefined(typeof(WCUI_CharSet), lcid) ? (WCUI_CharSet)lcid : WCUI_CharSet.ENGLISH;
            global.IsAsia = global.ProductUICharSet == WCUI_CharSet.CHINESE_TC || global.ProductUICharSet == WCUI_CharSet.CHINESE_SC
                || global.ProductUICharSet == WCUI_CharSet.JAPANESE || global.ProductUICharSet == WCUI_CharSet.KOREAN;
            global.SortField = WCFieldID.Name1;

            foreach (MLG_WSBCARDFIELD.strID id in Enum.GetValues(typeof(MLG_WSBCARDFIELD.strID)))
            {
                if (id != MLG_WSBCARDFIELD.strID.NONE)
                    global.DisplayCard.AddField(id, id.ToString().Replace('_', ' '));
            }
            global.DisplayCard.Init();

            foreach (string line in File.ReadAllLines(env.ProgramPath + "countries.txt"))
            {
                string[] keyAndName = line.Split('\t');
                if (line.StartsWith("#") || keyAndName.Length != 2)
                    continue;
                MLG_COUNTRYCODE.strID id = XCountryCode.GetIDbyKey(keyAndName[0]);
                foreach (WCUI_CharSet ui in Enum.GetValues(typeof(WCUI_CharSet)))
                    global.CountryCode.Add(ui, id, keyAndName[0], keyAndName[1]);
            }
            return env;
        }
    }
}
