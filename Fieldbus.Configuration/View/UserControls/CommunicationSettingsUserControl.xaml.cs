/*
 * Partial class whose only code loads the control's XAML-declared content when it is constructed.
 */
namespace Fieldbus.Configuration.View.UserControls
{
    /// <summary>
    /// Interaction logic for CommunicationSettingsUserControl.xaml
    /// </summary>
    public partial class CommunicationSettingsUserControl
    {
        public CommunicationSettingsUserControl()
        {
            // Named XAML elements exist only after this call.
            InitializeComponent();
        }
    }
}
