namespace Fieldbus.Configuration.View.UserControls
{
    /// <summary>
    /// Interaction logic for DeviceInformationUserControl.xaml
    /// </summary>
    public partial class DeviceInformationUserControl
    {
        public DeviceInformationUserControl()
        {
            InitializeComponent();
        }
    }
}
