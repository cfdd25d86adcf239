namespace Fieldbus.Configuration.View.UserControls
{
    /// <summary>
    /// Interaction logic for StatusUserControl.xaml
    /// </summary>
    public partial class StatusUserControl
    {
        public StatusUserControl()
        {
            InitializeComponent();
        }
    }
}
