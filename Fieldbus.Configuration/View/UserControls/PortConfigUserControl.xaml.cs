namespace Fieldbus.Configuration.View.UserControls
{
    /// <summary>
    /// Interaction logic for PortConfigUserControl.xaml
    /// </summary>
    public partial class PortConfigUserControl
    {
        public PortConfigUserControl()
        {
            InitializeComponent();
        }
    }
}
