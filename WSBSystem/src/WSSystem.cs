using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using DORVAVIA;
using WebApiLib;
using WSBUtility;

namespace WSBSystem
{
    /// <summary>
    /// The program's core, one per process: the folders, the open card database and its project,
    /// the shared state, the event bus, the cloud client and the UI strings.
    /// </summary>
    public partial class WSSystem
    {
        private static WSSystem s_System;

        /// <summary>
        /// Cards per page of the web card list; the page bar offers 50 first.
        /// </summary>
        public static int PerPageNumber = 50;

        public bool IsOfflineMode;

        private readonly EnviObj m_Env;
        private readonly GlobalObj m_GlobalObj = new GlobalObj();
        private readonly WSEvent m_Event = new WSEvent();
        private readonly WebService m_WebService;
        private readonly Product m_Product = new Product();
        private readonly MatomoAnalytics m_MatomoAnalytics = new MatomoAnalytics();
        private readonly Dictionary<string, Dictionary<int, string>> m_UIStrings = new Dictionary<string, Dictionary<int, string>>(StringComparer.OrdinalIgnoreCase);
        private DBLayer m_DB;
        private Project m_Project;

        /// <summary>
        /// Becomes the process's core; the cloud client signs in to the service kept in the project folder.
        /// </summary>
        public WSSystem(EnviObj env)
        {
            m_Env = env;
            m_WebService = new WebService(new CloudService(env.ProjectPath + "CloudStore.xml"));
            s_System = this;
        }

        public static WSSystem GetSystem()
        {
            return s_System;
        }

        /// <summary>
        /// Takes over the open card database: it becomes GetDB's, with its project and the saved category order.
        /// </summary>
        public void OpenProject(DBLayer db, Guid dbid)
        {
            m_DB = db;
            m_Project = new Project(dbid, m_Env.ProjectPath);
            m_GlobalObj.SetCategorySeqInfo(m_Project.CategorySeqInfo);
            // The secretary records the project keeps (the tree panel reads and saves them there).
            List<SecretaryInfo> secretaries = new List<SecretaryInfo>();
            if (m_Project.GetSettingValue("SecretaryList.SettingX", ref secretaries))
                m_GlobalObj.GetSecretaryInfo.AddRange(secretaries);
        }

        public DBLayer GetDB()
        {
            return m_DB;
        }

        public Project GetCurrProject()
        {
            return m_Project;
        }

        public GlobalObj GetGlobalObj()
        {
            return m_GlobalObj;
        }

        public WSEvent GetEvent()
        {
            return m_Event;
        }

        public WebService GetWebService()
        {
            return m_WebService;
        }

        public Product GetProduct()
        {
            return m_Product;
        }

        public MatomoAnalytics GetMatomoAnalytics()
        {
            return m_MatomoAnalytics;
        }

        /// <summary>
        /// String id of a string table (a .mlg file beside the program, found whatever the case of its
        /// name; one "id TAB text" a line); "" for an id it lacks.
        /// </summary>
        public string GetUIString(string file, int id)
        {
            lock (m_UIStrings)
            {
                Dictionary<int, string> table;
                if (!m_UIStrings.TryGetValue(file, out table))
                {
                    table = new Dictionary<int, string>();
                    string path = Directory.GetFiles(m_Env.ProgramPath).FirstOrDefault(f => string.Equals(Path.GetFileName(f), file, StringComparison.OrdinalIgnoreCase));
                    foreach (string line in path == null ? new string[0] : File.ReadAllLines(path))
                    {
                        string[] idAndText = line.Split(new[] { '\t' }, 2);
                        int n;
                        if (idAndText.Length == 2 && int.TryParse(idAndText[0], out n))
                            table[n] = idAndText[1];
                    }
                    m_UIStrings[file] = table;
                }
                string text;
                return table.TryGetValue(id, out text) ? text : "";
            }
        }

        public void WriteLog(string module, LOG_LEVEL level, string text)
        {
            WSLog.WriteLog(m_Env, module, level, text);
        }

        public MessageBoxResult ShowMessageBox(string text, MessageBoxButton button, Window owner = null, MessageBoxImage image = MessageBoxImage.None)
        {
            return owner == null ? MessageBox.Show(text, "", button, image) : MessageBox.Show(owner, text, "", button, image);
        }

        /// <summary>
        /// Records when the recycle bin was last emptied, in the project's settings.
        /// </summary>
        public void SetLastCleanRecycleBinTime(DateTime time)
        {
            if (m_Project != null)
                m_Project.LastCleanRecycleBinTime = time;
        }

        public string GetDateNow2Formte(DateTime time)
        {
            return time.ToString("yyyy-MM-dd");
        }

        public string GetDateTimeNow2Formte(DateTime time)
        {
            return new CardModifyAction(null, m_Env).GetDateTimeNow2Formte(time);
        }
    }
}
