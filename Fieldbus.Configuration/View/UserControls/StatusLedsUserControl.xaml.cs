namespace Fieldbus.Configuration.View.UserControls
{
    /// <summary>
    /// Interaction logic for StatusLedsUserControl.xaml
    /// </summary>
    public partial class StatusLedsUserControl
    {
        public StatusLedsUserControl()
        {
            InitializeComponent();
        }
    }
}
