using System.Windows;

namespace Fieldbus.Configuration.View
{
    /// <summary>
    /// Shows HelpManual\HelpManual.pdf; MasterViewViewModel navigates myWebBrowser and hides the
    /// window on closing.
    /// </summary>
    public partial class HelpViewer : Window
    {
        public HelpViewer()
        {
            InitializeComponent();
        }
    }
}
