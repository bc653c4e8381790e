using System.Windows;

namespace WSAMain
{
    /// <summary>
    /// The program's start: sets up the parts, then opens the main window.
    /// </summary>
    public partial class App : Application
    {
    }
}
