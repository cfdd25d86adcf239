namespace Fieldbus.Configuration.View.UserControls
{
    /// <summary>
    /// Interaction logic for IOLinkParametersUserControl.xaml
    /// </summary>
    public partial class IOLinkParametersUserControl
    {
        public IOLinkParametersUserControl()
        {
            InitializeComponent();
        }
    }
}
