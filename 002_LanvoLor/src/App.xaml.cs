using System.Windows;

namespace LanvoLor
{
    /// <summary>
    /// Starts on the company screen (StartupUri), which loads the settings and the books.
    /// </summary>
    public partial class App : Application
    {
    }
}
