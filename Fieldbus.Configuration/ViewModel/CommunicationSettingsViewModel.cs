/*
 * Runs the communication settings page: it picks a port for either USB or a Bluetooth adapter,
 * scans for BLE devices, connects to the chosen device and sets the UI language. A scan starts in
 * ScanButton_Click, which starts a two-minute timer, asks CommunicationManager to scan and
 * attaches two handlers to the BLE adapter. Each advertising report is parsed in
 * CommunicationSettingsViewModel_UpdateScanResponseEvent, and devices that match are added to
 * DeviceLists on the UI thread. The isScanStopped flag is shared by the timer, the SelectedDevice
 * setter and the stop-response handler. Picking a device stops a running scan, whose stop response
 * then calls ConnectButton, or connects at once if no scan is running; ConnectButton ends by
 * raising CommunicationStatus.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Fieldbus.Common.Common;
using Fieldbus.Configuration.LanguageResource;
using Fieldbus.Configuration.View.CommonControls;
using Fieldbus.DAL;
using Timer = System.Timers.Timer;
using System.Threading;
using Fieldbus.Communication;
using Fieldbus.ConfigurationManager;
using Fieldbus.Communication.BLE.Events.GAP;
using Fieldbus.LogUtility;
using Fieldbus.CommunicationManager;
using System.Text;

namespace Fieldbus.Configuration.ViewModel
{
    /// <summary>
    /// Implements IViewModel; at the end of the class Execute does nothing and Clean returns true.
    /// </summary>
    public class CommunicationSettingsViewModel : ViewModelBase, IViewModel
    {
        #region Private members

        private string _selectedComPort;

        private string _selectedValue;

        /// <summary>
        /// Names DefaultCulture accepts from the system culture; AssignCultures maps each one
        /// except English to a culture, and any other value falls back to en-US.
        /// </summary>
        private List<string> _availableCultures = new List<string> { "English", "French", "German", "Italian", "Chinese", "Korean", "Japanese" };

        private ICommand _connectButtonCommand;

        private ICommand _scanButtonCommand;

        private ICommand _stopButtonCommand;

        private ObservableCollection<string> _availableComPorts;

        private ObservableCollection<BTDeviceInfo> _deviceLists;

        private bool _connectButtonEnabled;

        private bool _scanButtonEnabled;

        private bool _stopButtonEnabled;

        private bool _isUSBChecked;

        private BTDeviceInfo _selectedDevice;

        /// <summary>
        /// Backing field for isScanStopped; it is false only between ScanButton_Click and the next
        /// stop.
        /// </summary>
        private bool _isScanStopped;

        private Visibility _btWindow = Visibility.Hidden;

        /// <summary>
        /// System.Timers timer, so Elapsed runs on a thread-pool thread and not on the UI
        /// dispatcher.
        /// </summary>
        public Timer scanTimer;

        private bool _isUSBEnabled = true;

        /// <summary>
        /// When true, Reconnect waits five seconds before it reads the session ID.
        /// </summary>
        public bool IsWaitForFactoryReset = false;

        public readonly CommunicationSettingsViewManager CommunicationManager = new CommunicationSettingsViewManager();
        #endregion

        public event EventHandler CommunicationStatus;

        public CommunicationSettingsViewModel()
        {
            // Must be created before IsUSBChecked is set below, because that setter clears
            // DeviceLists in USB mode.
            DeviceLists = new ObservableCollection<BTDeviceInfo>();
            SelectedDevice = new BTDeviceInfo();
            // The setter fills AvailableComPorts for USB mode and sets the initial button states.
            IsUSBChecked = true;
            // Sets SelectedValue, whose setter runs AssignCultures, so a culture is applied during
            // construction.
            DefaultCulture();
            // Interval is in milliseconds: 120 * 1000 = 120000 ms, so a scan that is not stopped
            // ends after two minutes.
            scanTimer = new Timer() { Interval = 120 * 1000 };
            scanTimer.Elapsed += ScanTimer_Elapsed;
        }

        private void ScanTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            // Stopped first because the timer keeps firing by default; StopButton_Click also stops
            // it.
            scanTimer.Stop();
            // Stops the scan only if it still runs, so a scan that was already stopped is not
            // stopped twice.
            if (!isScanStopped)
            {
                StopButton_Click();
            }
        }

        /// <summary>
        /// Raised by the BLE adapter when a scan stop is answered. ScanButton_Click clears
        /// SelectedDevice to null, so a stop without a selection connects to nothing.
        /// </summary>
        private void CommunicationSettingsViewModel_StopScanResponseEvent(object sender, EventArgs e)
        {

            isScanStopped = true;
            if (SelectedDevice != null)
            {
                ConnectButton();
            }


        }

        /// <summary>
        /// Parses advertising data as a sequence of blocks, each a length byte followed by that
        /// many bytes, the first being the block type. Example: data 03 03 0A 18 gives one block
        /// [03 0A 18] of type 0x03, from which 0A 18 is taken and reversed to 18 0A.
        /// </summary>
        private void CommunicationSettingsViewModel_UpdateScanResponseEvent(object sender, ScanResponseEventArgs e)
        {
            List<byte[]> listAdvData = new List<byte[]>();
            byte[] advDataBlock = new byte[0];
            int lenAdvData = 0;
            int blockStart = 0;
            for (int i = 0; i < e.data.Length; i++)
            {
                // A zero count means the current byte is the length of the next block; blockStart
                // marks where that block's bytes begin.
                if (lenAdvData == 0)
                {
                    lenAdvData = e.data[i];
                    advDataBlock = new byte[e.data[i]];
                    blockStart = i + 1;
                }
                else
                {
                    // Copies the byte into its block at offset i - blockStart and counts down the
                    // bytes still missing.
                    advDataBlock[i - blockStart] = e.data[i];
                    lenAdvData--;

                    // The block is complete and its first byte is the type.
                    if (lenAdvData == 0)
                    {
                        // Types 0x02/0x03 and 0x04/0x05 keep only the first UUID of the list, as 2
                        // or 4 bytes in reversed order.
                        if (advDataBlock[0] == 0x02 || advDataBlock[0] == 0x03)
                        {
                            listAdvData.Add(advDataBlock.Skip(1).Take(2).Reverse().ToArray());
                        }
                        else if (advDataBlock[0] == 0x04 || advDataBlock[0] == 0x05)
                        {
                            listAdvData.Add(advDataBlock.Skip(1).Take(4).Reverse().ToArray());
                        }

                        //128Bit UUID = 06 - 07
                        if (advDataBlock[0] == 0x06 || advDataBlock[0] == 0x07)
                        {
                            // The 16 UUID bytes are reversed and compared with a fixed 16-byte
                            // value; only devices that advertise it are listed.
                            if (advDataBlock.Skip(1).Take(16).Reverse().ToArray().SequenceEqual(new byte[] { 0x6E, 0x40, 0x00, 0x01, 0xB5, 0xA3, 0xF3,
                                0x93, 0xE0, 0xA9, 0xE5, 0x0E, 0x24, 0xDC, 0xCA, 0x9E}))
                            {
                                // The name is found by position, not by type. Example: data[0] = 2
                                // puts the second length byte at index 3; if that byte is 17, the
                                // bytes from index 1 + 3 + 17 = 21 on form thirdBlockData.
                                int lenFirstBlock = e.data[0];
                                int secondBlockIndex = 1 + lenFirstBlock;
                                if (secondBlockIndex >= e.data.Length)
                                {
                                    // A report too short for a second block is skipped, and the
                                    // outer loop goes on with the next byte.
                                    continue;
                                }
                                int lenSecondBlock = e.data[secondBlockIndex];
                                byte[] thirdBlockData = e.data.Skip(1 + secondBlockIndex + lenSecondBlock).ToArray();
                                if (thirdBlockData.Length < 2)
                                {
                                    continue;
                                }
                                // thirdBlockData[1] is read as the name length; Take returns fewer
                                // bytes if the report ends early.
                                int lenDevName = thirdBlockData[1];
                                byte[] bytDeviceName = thirdBlockData.Skip(2).Take(lenDevName).ToArray();
                                String strDeviceName = Encoding.UTF8.GetString(bytDeviceName, 0, bytDeviceName.Length);


                                BTDeviceInfo objDeviceInfo = new BTDeviceInfo();
                                objDeviceInfo.DeviceName = strDeviceName;
                                objDeviceInfo.MACAddress = e.sender;
                                // e.sender stays as raw bytes for comparison and connecting; the
                                // colon-separated text is only for display.
                                objDeviceInfo.MACAddressDisplay = GetMACAddress(e.sender);
                                objDeviceInfo.AddressType = e.address_type;
                                // Devices advertise repeatedly, so a device whose MAC bytes are
                                // already listed is not added again.
                                if (DeviceLists.Where(x => x.MACAddress.SequenceEqual(objDeviceInfo.MACAddress)).Count() == 0)
                                {
                                    // The scan event does not run on the UI thread, and the bound
                                    // ObservableCollection must be changed through the dispatcher.
                                    Application.Current.Dispatcher.Invoke(new Action(() => { DeviceLists.Add(objDeviceInfo); }));
                                }
                            }

                        }

                    }
                }
            }

        }

        /// <summary>
        /// Reverses the bytes, then writes each as two upper-case hex digits followed by a colon.
        /// Example: {0x01, 0x0A, 0xFF} becomes FF, 0A, 01 and then "FF:0A:01". Reverse returns a
        /// new array, so the caller's array is left as it was.
        /// </summary>
        public string GetMACAddress(byte[] bytData)
        {
            bytData = bytData.Reverse().ToArray();

            StringBuilder strMACAddress = new StringBuilder();

            foreach (byte b in bytData)
            {
                // {0:X} prints one digit for values below 0x10, so a leading zero keeps every byte
                // two characters wide.
                if (b < 0x10)
                {
                    strMACAddress.Append("0");
                }
                strMACAddress.Append(String.Format("{0:X}", b));
                strMACAddress.Append(":");
            }

            // Removes the colon written after the last byte.
            strMACAddress.Remove(strMACAddress.Length - 1, 1);

            return strMACAddress.ToString();
        }
        #region C# Properties
        public ObservableCollection<BTDeviceInfo> DeviceLists
        {
            get
            {
                return _deviceLists;
            }
            set
            {
                _deviceLists = value;
                NotifyPropertyChanged("DeviceLists");
            }
        }

        public bool ConnectButtonEnabled
        {
            get
            {
                return _connectButtonEnabled;
            }
            set
            {
                _connectButtonEnabled = value;
                NotifyPropertyChanged("ConnectButtonEnabled");
            }
        }

        public bool ScanButtonEnabled
        {
            get
            {
                return _scanButtonEnabled;
            }
            set
            {
                _scanButtonEnabled = value;

                NotifyPropertyChanged("ScanButtonEnabled");
            }
        }

        public bool StopButtonEnabled
        {
            get
            {
                return _stopButtonEnabled;
            }
            set
            {
                _stopButtonEnabled = value;
                NotifyPropertyChanged("StopButtonEnabled");
            }
        }

        public Visibility BTWindow
        {
            get
            {
                return _btWindow;
            }
            set
            {
                _btWindow = value;
                NotifyPropertyChanged("BTWindow");
            }
        }

        /// <summary>
        /// Switching modes re-reads the port list for the new mode and resets the buttons and the
        /// Bluetooth panel.
        /// </summary>
        public bool IsUSBChecked
        {
            get
            {
                return _isUSBChecked;
            }
            set
            {
                _isUSBChecked = value;
                // Runs before the mode-specific code below, which then overrides some of the
                // button states it set.
                IsCOMPortAssigned();


                // Turns the connection status display off after IsCOMPortAssigned may have turned
                // it on.
                SerialConnectionAdapter.DisplayConnectionStatus = false;
                if (value)
                {
                    if (DeviceLists != null)
                    {
                        // Clears scan results from Bluetooth mode when going back to USB.
                        DeviceLists.Clear();
                    }

                    ScanButtonEnabled = false;

                    if (AvailableComPorts.Count > 0)
                    {
                        ConnectButtonEnabled = true;
                    }
                    else
                    {
                        ConnectButtonEnabled = false;
                    }
                    BTWindow = Visibility.Hidden;

                }
                else
                {
                    // In Bluetooth mode with an adapter present, Scan is enabled and the device
                    // panel is shown.
                    if (AvailableComPorts.Count > 0)
                    {
                        EnableBTControls();
                    }
                }
                NotifyPropertyChanged("ConnectButtonEnabled");
            }
        }

        /// <summary>
        /// Connect stays disabled in Bluetooth mode, because choosing a device starts the connect.
        /// </summary>
        private void EnableBTControls()
        {
            ScanButtonEnabled = true;
            ConnectButtonEnabled = false;
            BTWindow = Visibility.Visible;

        }

        private void DisableBTControls()
        {
            ScanButtonEnabled = false;
            BTWindow = Visibility.Hidden;
        }

        public bool IsUSBEnabled
        {
            get
            {
                return _isUSBEnabled;
            }
            set
            {
                _isUSBEnabled = value;
                NotifyPropertyChanged("IsUSBEnabled");
            }
        }
        public List<string> AvailableCultures
        {
            get { return _availableCultures; }
            set
            {
                _availableCultures = value;
                NotifyPropertyChanged("AvailableCultures");
            }
        }

        /// <summary>
        /// Selecting a device with a MAC address stops a running scan, whose stop response then
        /// connects, or connects at once if no scan is running. Setting null only disables Connect
        /// and raises no change notification.
        /// </summary>
        public BTDeviceInfo SelectedDevice
        {
            get
            {
                return _selectedDevice;
            }
            set
            {
                _selectedDevice = value;

                if (_selectedDevice == null)
                {
                    ConnectButtonEnabled = false;
                }
                else
                {
                    NotifyPropertyChanged("SelectedDevice");
                    if (SelectedDevice.MACAddress != null)
                    {
                        if (!isScanStopped)
                        {
                            StopButton_Click();
                        }
                        else
                        {
                            ConnectButton();
                        }
                    }
                }
            }
        }

        public ObservableCollection<string> AvailableComPorts
        {
            get
            {
                return _availableComPorts;
            }
            set
            {
                _availableComPorts = value;
                NotifyPropertyChanged("AvailableComPorts");
            }
        }
        public string SelectedComPort
        {
            get
            {
                return _selectedComPort;
            }
            set
            {
                _selectedComPort = value;
                NotifyPropertyChanged("SelectedComPort");
            }
        }
        /// <summary>
        /// Every set applies a culture immediately through AssignCultures.
        /// </summary>
        public string SelectedValue
        {
            get
            {
                return _selectedValue;
            }
            set
            {
                _selectedValue = value;
                AssignCultures();
                NotifyPropertyChanged("SelectedValue");
            }
        }

        /// <summary>
        /// Flag shared by ScanTimer_Elapsed, the SelectedDevice setter and the stop-response
        /// handler to choose between stopping a scan and connecting.
        /// </summary>
        public bool isScanStopped
        {
            get
            {
                return _isScanStopped;
            }
            set
            {
                _isScanStopped = value;
                NotifyPropertyChanged("isScanStopped");
            }
        }

        public ICommand ConnectButtonCommand
        {
            get
            {
                // Each command is created on first access and reused afterward.
                return _connectButtonCommand ?? (_connectButtonCommand = new RelayCommand(() => this.ConnectButton()));
            }
        }

        public ICommand ScanButtonCommand
        {
            get
            {
                return _scanButtonCommand ?? (_scanButtonCommand = new RelayCommand(new Action<object>(ScanButton_Click)));
            }
        }
        #endregion



        private void ScanButton_Click(object obj)
        {
            ScanButtonEnabled = false;
            IsUSBEnabled = false;
            StopButtonEnabled = true;
            isScanStopped = false;
            ConnectButtonEnabled = false;
            // Cleared so that a device from an earlier scan does not get connected when this scan
            // stops.
            SelectedDevice = null;
            if (DeviceLists != null)
            {
                DeviceLists.Clear();
            }

            // Started before the scan, so the scan ends after the timer interval if nothing stops
            // it first.
            scanTimer.Start();

            CommunicationManager.ScanBTDevices(SelectedComPort);

            // A later scan reuses an attached adapter, so each handler is removed before it is
            // added and the stop of a scan connects once.
            if (SerialComManager.Instance.ConnectionAdapter != null)
            {
                ((BLEConnectionAdapter)SerialComManager.Instance.ConnectionAdapter).StopScanResponseEvent -= CommunicationSettingsViewModel_StopScanResponseEvent;
                ((BLEConnectionAdapter)SerialComManager.Instance.ConnectionAdapter).StopScanResponseEvent += CommunicationSettingsViewModel_StopScanResponseEvent;
                ((BLEConnectionAdapter)SerialComManager.Instance.ConnectionAdapter).UpdateScanResponseEvent -= CommunicationSettingsViewModel_UpdateScanResponseEvent;
                ((BLEConnectionAdapter)SerialComManager.Instance.ConnectionAdapter).UpdateScanResponseEvent += CommunicationSettingsViewModel_UpdateScanResponseEvent;
            }
        }

        public ICommand StopButtonCommand
        {
            get
            {
                return _stopButtonCommand ?? (_stopButtonCommand = new RelayCommand(() => this.StopButton_Click()));
            }
        }

        /// <summary>
        /// Called by the Stop command, by the timer and by the SelectedDevice setter. It stops the
        /// timer, restores the buttons, marks the scan stopped, asks for the scan to stop, then
        /// detaches both scan handlers; ScanButton_Click attaches them again.
        /// </summary>
        private void StopButton_Click()
        {
            scanTimer.Stop();
            ScanButtonEnabled = true;
            IsUSBEnabled = true;
            StopButtonEnabled = false;
            isScanStopped = true;

            CommunicationManager.StopBTDeviceScan();
                ((BLEConnectionAdapter)SerialComManager.Instance.ConnectionAdapter).StopScanResponseEvent -= CommunicationSettingsViewModel_StopScanResponseEvent;
                ((BLEConnectionAdapter)SerialComManager.Instance.ConnectionAdapter).UpdateScanResponseEvent -= CommunicationSettingsViewModel_UpdateScanResponseEvent;
           
        }
        /// <summary>
        /// Re-reads the ports for the current mode and selects the first one. It returns true when
        /// there is at least one port, and otherwise disables Connect and hides the Bluetooth
        /// controls.
        /// </summary>
        private bool IsCOMPortAssigned()
        {
            AvailableComPorts = new ObservableCollection<string>(CommunicationManager.GetCommPorts(IsUSBChecked));

            if (this.AvailableComPorts.Count > 0)
            {
                this.SelectedComPort = this.AvailableComPorts[0];
                ConnectButtonEnabled = IsUSBChecked;
                if (!IsUSBChecked) EnableBTControls();
                SerialConnectionAdapter.DisplayConnectionStatus = true;
                return true;
            }
            SerialConnectionAdapter.DisplayConnectionStatus = false;
            ConnectButtonEnabled = false;

            DisableBTControls();

            return false;

        }
        /// <summary>
        /// Shows a message when no port exists; any exception is logged and not passed on.
        /// </summary>
        public void AssignCOMPort()
        {
            try
            {
                if (!IsCOMPortAssigned())
                {
                    CustomMessageBox.Show(LanguageHandlerService.GetValue("err_Msg_NoCOMPorts"));
                }
            }
            catch (Exception ex)
            {
                Log.Instance.Log(NLog.LogLevel.Error, ex, ex.Message);
            }
        }


        /// <summary>
        /// Uses the part of SelectedValue before the first ':' as the language name. Example:
        /// "German" maps to de-DE, while "English" or any unknown name maps to en-US.
        /// Constants.SelectedLanguage gets the raw name before the mapping.
        /// </summary>
        private void AssignCultures()
        {
            string[] cultures = _selectedValue.Split(':');
            Constants.SelectedLanguage = cultures[0];
            try
            {
                string selectedCulture;
                switch (cultures[0])
                {
                    case "French":
                        selectedCulture = "fr-FR";
                        break;
                    case "German":
                        selectedCulture = "de-DE";
                        break;
                    case "Italian":
                        selectedCulture = "it-IT";
                        break;
                    case "Chinese":
                        selectedCulture = "zh-CN";
                        break;
                    case "Korean":
                        selectedCulture = "ko-KR";
                        break;
                    case "Japanese":
                        selectedCulture = "ja-JP";
                        break;
                    default:
                        selectedCulture = "en-US";
                        break;
                }
                LanguageHandlerService.SetCulture(new CultureInfo(selectedCulture));
            }
            catch (Exception ex)
            {
                Log.Instance.Log(NLog.LogLevel.Error, ex);
            }


        }
        /// <summary>
        /// Takes the text of the system culture's DisplayName before its first space, for example
        /// "German" from "German (Germany)". A DisplayName without a space makes IndexOf return -1
        /// and Substring throw; the exception is logged and SelectedValue stays unset.
        /// </summary>
        private void DefaultCulture()
        {
            try
            {
                // Clears cached culture data so that CurrentCulture reflects the current system
                // settings.
                CultureInfo.CurrentCulture.ClearCachedData();
                CultureInfo culture = CultureInfo.CurrentCulture;
                string languageName = culture.DisplayName.Substring(0, culture.DisplayName.IndexOf(" ", StringComparison.CurrentCulture));
                if (AvailableCultures.Contains(languageName))
                {
                    SelectedValue = languageName;
                }
                else
                {
                    SelectedValue = "English";
                }
            }
            catch (Exception ex)
            {
                Log.Instance.Log(NLog.LogLevel.Error, ex.Message);
            }
        }

        /// <summary>
        /// Returns false without any device query if ReConnect fails; otherwise it reads the
        /// session ID and returns true.
        /// </summary>
        internal bool Reconnect(string strCOMPort)
        {
            if (SerialComManager.Instance.ReConnect(strCOMPort))
            {
                {
                   
                    if (IsWaitForFactoryReset)
                    {
                        Thread.Sleep(5000); // wait for processing factory reset command, device does not response all query command while processing.
                    }


                    //Communication with the Device. Fetching the SessionID from Device
                    SerialComManager.Instance.ActionName = LanguageHandlerService.GetValue("Action_SessionID");

                    CommunicationManager.ReadSessionID();
                    return true;

                }
            }
            else
                return false;

        }
        /// <summary>
        /// In USB mode it reads the session ID only if Connect succeeds, ports exist and the
        /// adapter was not already connected. An already connected port shows a message, and any
        /// other failure sets the status bar text.
        /// </summary>
        public void ConnectButton()
        {
            try
            {
                SerialComManager.Instance.ActionName = LanguageHandlerService.GetValue("Action_SessionID");
                if (IsUSBChecked)
                {
                    if (SerialComManager.Instance.Connect(SelectedComPort, IsUSBChecked) && this.AvailableComPorts.Count > 0 && !SerialComManager.Instance.ConnectionAdapter.IsPortConnected)
                    {

                        //Communication with the Device. Fetching the SessionID from Device
                        SerialComManager.Instance.ActionName = LanguageHandlerService.GetValue("Action_SessionID");

                        CommunicationManager.ReadSessionID();
                    }

                    else if (SerialComManager.Instance.ConnectionAdapter.IsPortConnected)
                    {
                        string message = LanguageHandlerService.GetValue("msg_USBPort");
                        CustomMessageBox.Show(message);
                    }
                    else
                    {
                        Constants.StatusBarStatus = LanguageHandlerService.GetValue("err_Msg_Communication");
                    }
                }
                else
                {

                    ((BLEConnectionAdapter)SerialComManager.Instance.ConnectionAdapter).selectedDevice = this.SelectedDevice;

                    // In Bluetooth mode the chosen device is handed to the BLE adapter before
                    // Connect.
                    SerialComManager.Instance.Connect(SelectedComPort, IsUSBChecked);

                }
                // Raised in both modes whatever the result; it is skipped only when an exception
                // was thrown first.
                CallBack();

            }
            catch (Exception ex)
            {
                Log.Instance.Log(NLog.LogLevel.Error, ex, ex.Message);
            }

        }

        private void CallBack()
        {
            // Copies the delegate so that an unsubscribe between the check and the call cannot
            // leave it null; subscribers get null event arguments.
            var handler = CommunicationStatus;
            if (handler != null)
                handler(this, null);
        }

        /// <summary>
        /// Implements method from the interface IViewModel. No reply is routed to this page.
        /// </summary>
        public void Execute(ref DataEventArgs args)
        {
        }

        /// <summary>
        /// Implements method from the interface IViewModel.
        /// </summary>
        public bool Clean()
        {
            return true;
        }

        public bool IsPageActive { get; set; }
    }


}
