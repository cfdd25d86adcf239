namespace Fieldbus.Configuration.View.UserControls
{
    /// <summary>
    /// Interaction logic for IODDConfigUserControl.xaml
    /// </summary>
    public partial class IODDConfigUserControl
    {
        public IODDConfigUserControl()
        {
            InitializeComponent();
        }
    }
}
