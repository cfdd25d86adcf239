using System.Windows;

namespace Fieldbus.Configuration.View.CommonControls
{
    /// <summary>
    /// Modal busy window shown during an IODD upload or delete; the view model closes it.
    /// </summary>
    public partial class LoadingUserControl : Window
    {
        public LoadingUserControl()
        {
            InitializeComponent();
        }
    }
}
