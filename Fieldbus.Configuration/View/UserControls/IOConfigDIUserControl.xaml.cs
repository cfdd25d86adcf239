namespace Fieldbus.Configuration.View.UserControls
{
    /// <summary>
    /// Interaction logic for IOConfigDIUserControl.xaml
    /// </summary>
    public partial class IOConfigDIUserControl
    {
        public IOConfigDIUserControl()
        {
            InitializeComponent();
        }
    }
}
