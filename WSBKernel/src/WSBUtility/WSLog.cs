using System;
using System.IO;

namespace WSBUtility
{
    /// <summary>
    /// Log levels. The parts write each level under several names; the names of one level share
    /// its value.
    /// </summary>
    public enum LOG_LEVEL
    {
        VERBOSE = 0, LOG_VERBOSE = VERBOSE,
        DEBUG = 1, Debug = DEBUG, debug = DEBUG, L_DEBUG = DEBUG,
        INFO = 2, Info = INFO, LV_NOTICE = INFO, RECORD = INFO,
        WARNING = 3, WARN = WARNING, Warning = WARNING, LV_WARN = WARNING, LOG_WARNING = WARNING, LL_WARNING = WARNING, HIGH = WARNING,
        ERROR = 4, Error = ERROR, error = ERROR, _Error = ERROR, L_ERROR = ERROR, LOG_ERROR = ERROR, LL_ERROR = ERROR, EXCEPTION = ERROR,
        FATAL = 5,
    }

    /// <summary>
    /// Appends one line per entry to WSLog.txt in the program's temp folder (the system temp
    /// folder without an environment). Logging never throws.
    /// </summary>
    public static class WSLog
    {
        private static readonly object s_lock = new object();
        private static readonly string[] s_names = { "VERBOSE", "DEBUG", "INFO", "WARNING", "ERROR", "FATAL" };

        public static void WriteLog(EnviObj env, string module, LOG_LEVEL level, string text, params object[] args)
        {
            try
            {
                string dir = string.IsNullOrEmpty(env?.TempPath) ? Path.GetTempPath() : env.TempPath;
                string line = string.Format("{0:yyyy-MM-dd HH:mm:ss.fff} {1} [{2}] {3}{4}", DateTime.Now, s_names[(int)level], module,
                    args != null && args.Length > 0 ? string.Format(text, args) : text, Environment.NewLine);
                lock (s_lock)
                {
                    Directory.CreateDirectory(dir);
                    File.AppendAllText(Path.Combine(dir, "WSLog.txt"), line);
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
