using System.ComponentModel;
using System.Windows;
using Fieldbus.Common.Common;
using Fieldbus.Configuration.ViewModel;

namespace Fieldbus.Configuration.View.CommonControls
{
    /// <summary>
    /// The channel configuration window of the port page. PortConfigViewModel creates it once
    /// and shows it again for every pin, so closing it only hides it, except when the
    /// application closes.
    /// </summary>
    public partial class IOConfigWindow : Window
    {
        public IOConfigWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Closing is cancelled and handed to IoConfigCloseCommand, which asks about unsaved
        /// changes and collapses the window.
        /// </summary>
        private void IOConfigWindow_OnClosing(object sender, CancelEventArgs e)
        {
            if (Constants.IsAppClosing)
            {
                return;
            }
            e.Cancel = true;
            var viewModel = DataContext as PortConfigViewModel;
            if (viewModel != null)
            {
                viewModel.IoConfigCloseCommand.Execute(this);
            }
        }
    }
}
