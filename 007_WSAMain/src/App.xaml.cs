using System;
using System.IO;
using System.Windows;
using DORVAVIA;
using WSBUtility;

namespace WSAMain
{
    /// <summary>
    /// The program's start: sets up the parts, then opens the main window.
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// The open card database and its ID in CardDB.
        /// </summary>
        public DBLayer CardDB { get; private set; }
        public Guid CardDBID { get; private set; }

        protected override void OnStartup(StartupEventArgs e)
        {
            EnviObj env = KernelStart.Init(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Cards"));
            CardDB = new DBLayer(env);
            Guid id;
            WSResult opened = CardDatabaseStart.Open(CardDB, env.ProjectPath, out id);
            if (!opened.Success)
                WSLog.WriteLog(env, "App", LOG_LEVEL.ERROR, "The card database did not open: " + opened.RetMsg);
            CardDBID = id;
            new WSBSystem.WSSystem(env).OpenProject(CardDB, id);
            base.OnStartup(e);
        }
    }
}
