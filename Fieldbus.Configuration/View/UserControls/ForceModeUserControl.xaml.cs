namespace Fieldbus.Configuration.View.UserControls
{
    /// <summary>
    /// Interaction logic for ForceModeUserControl.xaml
    /// </summary>
    public partial class ForceModeUserControl
    {
        public ForceModeUserControl()
        {
            InitializeComponent();
        }
    }
}
