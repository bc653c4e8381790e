using System;
using System.IO;
using System.Windows;
using DORVAVIA;
using WSBSystem;
using WSBUtility;

namespace WSAMain
{
    /// <summary>
    /// The program's start: sets up the parts, then opens the main window.
    /// </summary>
    public partial class App : Application
    {
        protected override void OnStartup(StartupEventArgs e)
        {
            EnviObj env = KernelStart.Init(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Cards"));
            WSSystem system = new WSSystem(env);
            DBLayer cardDB = new DBLayer(env);
            Guid id;
            WSResult opened = CardDatabaseStart.Open(cardDB, env.ProjectPath, out id);
            if (!opened.Success)
                WSLog.WriteLog(env, "App", LOG_LEVEL.ERROR, "The card database did not open: " + opened.RetMsg);
            // WSSystem takes the open card database over; the parts reach it through GetDB().
            system.OpenProject(cardDB, id);
            base.OnStartup(e);
        }
    }
}
