namespace Fieldbus.Configuration.View.UserControls
{
    /// <summary>
    /// Interaction logic for ValveStatusUserControl.xaml
    /// </summary>
    public partial class ValveStatusUserControl
    {
        public ValveStatusUserControl()
        {
            InitializeComponent();
        }
    }
}
