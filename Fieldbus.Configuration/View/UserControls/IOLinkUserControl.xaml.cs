namespace Fieldbus.Configuration.View.UserControls
{
    /// <summary>
    /// Interaction logic for IOLinkUserControl.xaml
    /// </summary>
    public partial class IOLinkUserControl
    {
        public IOLinkUserControl()
        {
            InitializeComponent();
        }
    }
}
