namespace Fieldbus.Configuration.View.UserControls
{
    /// <summary>
    /// Interaction logic for LoadControllerModuleUserControl.xaml
    /// </summary>
    public partial class LoadControllerModuleUserControl
    {
        public LoadControllerModuleUserControl()
        {
            InitializeComponent();
        }
    }
}
