using System;
using System.IO;
using System.Windows;

namespace WSAMain
{
    /// <summary>
    /// The program's start: sets up the parts, then opens the main window.
    /// </summary>
    public partial class App : Application
    {
        protected override void OnStartup(StartupEventArgs e)
        {
            KernelStart.Init(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Cards"));
            base.OnStartup(e);
        }
    }
}
