namespace Fieldbus.Configuration.View.UserControls
{
    /// <summary>
    /// Interaction logic for ModuleUserControl.xaml
    /// </summary>
    public partial class ModuleUserControl
    {
        public ModuleUserControl()
        {
            InitializeComponent();
        }
    }
}
