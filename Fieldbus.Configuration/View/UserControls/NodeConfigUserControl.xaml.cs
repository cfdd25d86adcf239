namespace Fieldbus.Configuration.View.UserControls
{
    /// <summary>
    /// Interaction logic for NodeConfigUserControl.xaml
    /// </summary>
    public partial class NodeConfigUserControl
    {
        public NodeConfigUserControl()
        {
            InitializeComponent();
        }
    }
}
