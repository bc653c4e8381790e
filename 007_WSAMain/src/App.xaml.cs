using System;
using System.IO;
using System.Windows;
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
            new WSSystem(env);
            base.OnStartup(e);
        }
    }
}
