using System;
using System.Collections.Generic;
using System.Windows;
using Fieldbus.Configuration.ViewModel;
using Fieldbus.DAL.Constants;

namespace Fieldbus.Configuration.View.UserControls
{
    /// <summary>
    /// Interaction logic for PortStatusUserControl.xaml
    /// </summary>
    public partial class PortStatusUserControl
    {
        public PortStatusUserControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Forces the output of the pin named by the button's Tag ("A1".."A12", "B1".."B12").
        /// DOForceCommand takes the DO instance and the name of the brush property to refresh.
        /// Pins that are not outputs are left alone.
        /// </summary>
        private void Force_Click(object sender, RoutedEventArgs e)
        {
            var viewModel = DataContext as PortConfigViewModel;
            var pin = (string)((FrameworkElement)sender).Tag;
            if (viewModel == null)
            {
                return;
            }

            // Ports 1-4 belong to module 1, 5-8 to module 2 and 9-12 to module 3; "A5" is pin A1 of
            // module 2.
            int port = int.Parse(pin.Substring(1));
            ModuleViewModel module = port <= 4 ? viewModel.Module1VM : port <= 8 ? viewModel.Module2VM : viewModel.Module3VM;
            string modulePin = pin.Substring(0, 1) + ((port - 1) % 4 + 1);
            var type = typeof(ModuleViewModel);
            if (Convert.ToInt32(type.GetProperty("UIPortStatus" + modulePin).GetValue(module)) == (int)Enums.CHANNELTYPE.DO)
            {
                string channel = type.GetProperty(modulePin + "ChanNum").GetValue(module).ToString();
                viewModel.DOForceCommand.Execute(new List<string> { channel, "UIBrush" + pin });
            }
        }
    }
}
