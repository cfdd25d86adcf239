namespace Fieldbus.Configuration.View.UserControls
{
    /// <summary>
    /// Interaction logic for LogsUserControl.xaml
    /// </summary>
    public partial class LogsUserControl
    {
        public LogsUserControl()
        {
            InitializeComponent();
        }
    }
}
