using System;
using System.Windows;

namespace Fieldbus.Configuration
{
    /// <summary>
    /// The application; App.xaml opens View/MasterView.xaml.
    /// </summary>
    public partial class App : Application
    {
        protected override void OnStartup(StartupEventArgs e)
        {
            // MasterViewViewModel reads Properties\Resources.resx from the current directory.
            Environment.CurrentDirectory = AppDomain.CurrentDomain.BaseDirectory;
            base.OnStartup(e);
        }
    }
}
