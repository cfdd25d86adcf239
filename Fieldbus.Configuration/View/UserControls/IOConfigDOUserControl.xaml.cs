namespace Fieldbus.Configuration.View.UserControls
{
    /// <summary>
    /// Interaction logic for IOConfigDOUserControl.xaml
    /// </summary>
    public partial class IOConfigDOUserControl
    {
        public IOConfigDOUserControl()
        {
            InitializeComponent();
        }
    }
}
