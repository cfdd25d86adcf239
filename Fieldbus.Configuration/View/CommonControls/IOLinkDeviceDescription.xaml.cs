using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using Fieldbus.Configuration.ViewModel;

namespace Fieldbus.Configuration.View.CommonControls
{
    /// <summary>
    /// Interaction logic for IOLinkDeviceDescription.xaml
    /// </summary>
    public partial class IOLinkDeviceDescription : Window
    {
        /// <summary>
        /// The IODD of the IO-Link device, with its parameter list. Its behaviour on close depends
        /// on the DataContext.
        /// </summary>
        public IOLinkDeviceDescription()
        {
            InitializeComponent();

        }

        private void Window_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Left)
            {
                this.DragMove();
            }
        }
        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        /// <summary>
        /// With a data context set, closing is always cancelled and handed to CancelIODD. That
        /// handler must close or hide the window some other way. Without a data context, the window
        /// closes normally.
        /// </summary>
        private void IOLinkDeviceDescription_OnClosing(object sender, CancelEventArgs e)
        {
            if (this.DataContext != null)
            {
                (this.DataContext as IOLinkViewModel).CancelIODD(sender);
                e.Cancel = true;
            }
        }
    }
}
