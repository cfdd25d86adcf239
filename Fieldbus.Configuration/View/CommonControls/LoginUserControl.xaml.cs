using System.Windows;
using Fieldbus.Configuration.ViewModel.CommonControlsViewModel;

namespace Fieldbus.Configuration.View.CommonControls
{
    /// <summary>
    /// Modal password dialog; its buttons pass the window to the LoginViewModel commands, which
    /// close it.
    /// </summary>
    public partial class LoginUserControl : Window
    {
        public LoginUserControl()
        {
            InitializeComponent();
            DataContext = new LoginViewModel();
        }
    }
}
