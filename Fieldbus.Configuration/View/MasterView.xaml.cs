using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Interop;
using Fieldbus.Common.Common;
using Fieldbus.CommunicationManager;
using Fieldbus.Configuration.ViewModel;

namespace Fieldbus.Configuration.View
{
    /// <summary>
    /// The main window; its DataContext is MasterViewViewModel.Instance.
    /// </summary>
    public partial class MasterView : Window
    {
        private const int WM_DEVICECHANGE = 0x0219;
        private const int DBT_DEVICEARRIVAL = 0x8000;
        private const int DBT_DEVICEREMOVECOMPLETE = 0x8004;

        private bool _isExiting;

        public MasterView()
        {
            InitializeComponent();
        }

        private MasterViewViewModel ViewModel
        {
            get { return MasterViewViewModel.Instance; }
        }

        private void MasterView_OnLoaded(object sender, RoutedEventArgs e)
        {
            ViewModel.CommSettingsViewModel.AssignCOMPort();
        }

        protected override void OnSourceInitialized(EventArgs e)
        {
            base.OnSourceInitialized(e);
            HwndSource.FromHwnd(new WindowInteropHelper(this).Handle).AddHook(WndProc);
        }

        /// <summary>
        /// A USB device or the dongle was plugged in or removed: the link is closed when its port
        /// is gone and reopened when it is back. The port scan (WMI) runs after the message
        /// returns, as COM calls cannot be made while a sent message is being handled.
        /// </summary>
        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            if (msg == WM_DEVICECHANGE)
            {
                int eventType = wParam.ToInt32();
                if (eventType == DBT_DEVICEARRIVAL || eventType == DBT_DEVICEREMOVECOMPLETE)
                {
                    Dispatcher.BeginInvoke(new Action(() =>
                    {
                        List<string> ports = ViewModel.ScanPorts();
                        ViewModel.Disconnect(ref ports);
                        ViewModel.Reconnect(ref ports);
                        // A device plugged in while not connected is offered in the port list.
                        if (eventType == DBT_DEVICEARRIVAL && !SerialComManager.Instance.IsConnected)
                        {
                            ViewModel.CommSettingsViewModel.AssignCOMPort();
                        }
                    }));
                }
            }
            return IntPtr.Zero;
        }

        /// <summary>
        /// Click runs before the button's ExitCommand, whose own Close must then pass.
        /// </summary>
        private void ExitButton_OnClick(object sender, RoutedEventArgs e)
        {
            _isExiting = true;
            Dispatcher.BeginInvoke(new Action(() => _isExiting = false));
        }

        /// <summary>
        /// Closing the window goes through ExitCommand, which asks the shown page first.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            if (!_isExiting && !Constants.IsAppClosing)
            {
                e.Cancel = true;
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    _isExiting = true;
                    ViewModel.ExitCommand.Execute(this);
                    _isExiting = false;
                }));
            }
            base.OnClosing(e);
        }
    }
}
