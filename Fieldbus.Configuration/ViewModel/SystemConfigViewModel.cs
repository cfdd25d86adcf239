/*
 * Backs the system configuration page. It loads the Ethernet communication record and the system
 * record from the serial payload, shows them through bound properties, checks edits through
 * IDataErrorInfo and writes changes back to the device. Each send first sets
 * SerialComManager.Instance.ActionName to a localized action text, and Execute dispatches replies
 * by comparing args.Topic with those same texts. Loading runs as a chain: both records, then date
 * and time, then the station name when it is shown, then the web version. Saving also runs as a
 * chain of changed parameters, date and time, and station name, with cached copies as the rollback
 * point.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Input;
using Fieldbus.Common.Common;
using Fieldbus.Configuration.LanguageResource;
using Fieldbus.Configuration.View.CommonControls;
using Fieldbus.ConfigurationManager;
using Fieldbus.DAL;
using Fieldbus.DAL.Constants;
using Fieldbus.DAL.DTO;
using System.Collections.ObjectModel;
using Fieldbus.LogUtility;
using Fieldbus.Communication;
using Fieldbus.CommunicationManager;
using NLog;
using static Fieldbus.DAL.Constants.Enums;

namespace Fieldbus.Configuration.ViewModel
{
    /// <summary>
    /// Keeps two copies of each record. The live DTOs are what bindings edit, and the caches hold
    /// the last values read from or accepted by the device. Save, Cancel and Clean find changes by
    /// having SystemConfigManager compare the live records with the caches. A rejected write
    /// restores the values it covers from the caches. Date, time and station name live outside the
    /// DTOs, each with its own cache field and its own write command.
    /// </summary>
    public class SystemConfigViewModel : ViewModelBase, IViewModel, IDataErrorInfo
    {
        #region Fields

        /// <summary>
        /// Represents a fresh communication data local copy 
        /// </summary>
        private Fieldbus.DAL.DTO.CommDTO _lstNCdata = new Fieldbus.DAL.DTO.CommDTO();

        /// <summary>
        /// Represents a fresh system configuration data local copy
        /// </summary>
        private Fieldbus.DAL.DTO.SystemDTO _lstSysData = new Fieldbus.DAL.DTO.SystemDTO();

        /// <summary>
        /// Represents cloned copy of communication data which changes if any value is initialised or modified from UI
        /// </summary>
        private Fieldbus.DAL.DTO.CommDTO _lstNCDataCache = new Fieldbus.DAL.DTO.CommDTO();

        /// <summary>
        /// Represents cloned copy of system configuration data which changes if any value is initialised or modified from UI
        /// </summary>
        private Fieldbus.DAL.DTO.SystemDTO _lstSysDatacache = new Fieldbus.DAL.DTO.SystemDTO();

        /// <summary>
        /// Field to allow cancel/save for system configuration
        /// </summary>
        private bool _systemConfigEnabled = true;

        /// <summary>
        /// Represents manager class for configuration screen logic
        /// </summary>
        private readonly SystemConfigManager _systemManager = new SystemConfigManager();

        /// <summary>
        /// Field to save system configuration data
        /// </summary>
        private ICommand _systemConfigSaveCommand;

        /// <summary>
        /// Field to cancel system configuration
        /// </summary>
        private ICommand _systemConfigCancelCommand;

        /// <summary>
        /// Field for IP address field enabling & disabling
        /// </summary>
        private ICommand _ipAddressEnableDisable;

        /// <summary>
        /// Field for station name refresh button enabling & disabling
        /// </summary>
        private ICommand _stationNameRefreshCommand;

        /// <summary>
        /// Field for blue tooth on timer enable or disable 
        /// </summary>
        private bool _blueToothTimerEnable;

        /// <summary>
        /// Field for connect mode local variable
        /// </summary>
        private bool _quickForceModeEnable;

        /// <summary>
        /// Field for connect mode member
        /// </summary>
        private string _quickConnectMode;

        /// <summary>
        /// Field for connect mode collection member
        /// </summary>
        private ObservableCollection<string> _quickConnectItemSource;

        /// <summary>
        /// Field for bluee tooth 
        /// </summary>
        private ICommand _blueToothOnTimer;

        /// <summary>
        /// Field for connect mode Status
        /// </summary>        
        private ICommand _quickConnectModeCommand;

        /// <summary>
        /// Field for iP anddress
        /// </summary>
        private bool _iPAddress;

        /// <summary>
        /// Field for Is conifg enabled
        /// </summary>
        private bool _isConfigEnabled;
        /// <summary>
        /// _time and _date hold the page text after the SystemTimeUI and SystemDateUI setters have
        /// normalized it. _cacheTime and _cacheDate hold the same kind of text as last read from or
        /// accepted by the device. Save, Cancel and Clean detect a date or time change by plain
        /// string comparison, so both sides must pass through the same setters to compare like with
        /// like.
        /// </summary>
        private string _time;
        private string _date;
        private string _cacheTime;
        private string _cacheDate;
        /// <summary>
        /// Holds the station name as last read from the device or after a fully acknowledged save,
        /// while StationName holds the edited value. A write is sent only when the two differ and
        /// StationNameVisibility is true. Validator.StationNameValidation also receives this value.
        /// </summary>
        public string StationNameCache = string.Empty;

        /// <summary>
        /// Field for Station Name 
        /// </summary>
        private string _stationName;

        /// <summary>
        /// Field for station  name visibility validation
        /// </summary>
        private bool _stationNameVisibility;
        
        /// <summary>
        /// Gets or sets list sending request frame as response 
        /// </summary>        
        public ObservableCollection<ACKNACKResponseFrame> WriteResponseCollection;

        /// <summary>
        /// Indicates control's page activation state
        /// </summary>
        private bool _isPageActive = true;
        #endregion

        #region Ctor
        /// <summary>
        /// Initializes a new instance of the <see cref="SystemConfigViewModel" /> class.
        /// </summary>
        public SystemConfigViewModel()
        {
            // IsValid is true only when every validated field is free of errors (see Count).
            // Starting at false means Save shows a validation error until the bindings have run
            // validation at least once.
            Validator.IsValid = false;
        }
        #endregion Ctor
        #region Properties

        /// <summary>
        /// Gets/Sets the communication data member variable to local property
        /// </summary>
        public CommDTO LstNCdata
        {
            get => _lstNCdata;
            set
            {
                _lstNCdata = value;
                // Swapping the whole DTO does not notify the properties that read through it. The
                // setter therefore raises events for the four network fields bound on the page.
                // Cancel and the reply handlers rely on this when they put a cache clone back in
                // place.
                NotifyPropertyChanged(nameof(LstNCdata));
                NotifyPropertyChanged(nameof(IPAddressUI));
                NotifyPropertyChanged(nameof(SubnetMaskUI));
                NotifyPropertyChanged(nameof(DefaultGatewayUI));
                NotifyPropertyChanged(nameof(EnableDHCPUI));
            }
        }
        /// <summary>
        /// Gets/Sets the systemdto data member variable to local property
        /// </summary>
        public SystemDTO LstSysData
        {
            get => _lstSysData;
            set
            {
                _lstSysData = value;
                // SystemDateUI and SystemTimeUI are raised here although their values live in
                // _date and _time, not in the DTO. BlueToothOnTimer and SystemUpTimeUI also read
                // from the DTO but are not raised here, so callers raise them separately.
                NotifyPropertyChanged(nameof(LstSysData));
                NotifyPropertyChanged(nameof(SystemDateUI));
                NotifyPropertyChanged(nameof(SystemTimeUI));
            }
        }

        /// <summary>
        /// Gets the system up time in hours
        /// </summary>
        public uint SystemUpTimeUI => LstSysData.SystemUpTime / 3600;

        /// <summary>
        /// Gets/Sets the save and cancel button 
        /// </summary>
        public bool SystemConfigEnabled
        {
            get => _systemConfigEnabled;
            set
            {
                _systemConfigEnabled = value;
                NotifyPropertyChanged(nameof(SystemConfigEnabled));
            }
        }

        /// <summary>
        /// Gets/Sets the subnet mask to local property
        /// </summary>
        public string SubnetMaskUI
        {
            // Reads the mask text straight from the live DTO. The setter does no checking; the
            // indexer validates the value when the binding asks.
            get => LstNCdata.SubNetMask_4;

            set
            {
                LstNCdata.SubNetMask_4 = value;
                NotifyPropertyChanged(nameof(SubnetMaskUI));
            }
        }
        /// <summary>
        /// Gets/Sets the IP address to local property
        /// </summary>
        public string IPAddressUI
        {
            get => LstNCdata.IPAddress_4;
            set
            {
                LstNCdata.IPAddress_4 = value;
                // The IP is stored first so that IPAddressUI, read back as the argument, already
                // holds the new value. The mask is then replaced by the one
                // Validator.ReturnSubnetMask derives from it, so typing an IP address overwrites
                // any mask entered earlier.
                SubnetMaskUI = Validator.ReturnSubnetMask(IPAddressUI);
                NotifyPropertyChanged(nameof(IPAddressUI));
            }
        }
        /// <summary>
        /// Gets/Sets the Default Gateway address to local property
        /// </summary>
        public string DefaultGatewayUI
        {
            get => LstNCdata.GatewayAddress_4;

            set
            {
                LstNCdata.GatewayAddress_4 = value;
                NotifyPropertyChanged(nameof(DefaultGatewayUI));
            }
        }
        /// <summary>
        /// Gets/Sets the Enables the DHCP to local property
        /// </summary>
        public short EnableDHCPUI
        {
            get => LstNCdata.EnableDHCP;

            set
            {
                // IPAddressEnable treats only the value 1 as DHCP on. Any other value leaves the
                // address fields editable whenever the rotary switch test allows it.
                LstNCdata.EnableDHCP = value;
                NotifyPropertyChanged(nameof(EnableDHCPUI));
            }
        }

        /// <summary>
        /// Gets/Sets the Rotary Switch to local property
        /// </summary>
        public short RotarySwitch_UI
        {
            get => LstNCdata.RotarySwitch;

            set
            {
                // The rotary switch value drives both IPAddressEnable and the IP and subnet checks
                // in the indexer, but setting it here re-runs neither of them.
                LstNCdata.RotarySwitch = value;
                NotifyPropertyChanged("RotarySwitch_UI");
            }
        }

        /// <summary>
        /// Gets/Sets the System time.
        /// </summary>
        /// <value>The System time.</value>
        public string SystemTimeUI
        {
            get => _time;
            set
            {
                // Null or empty input leaves _time as it was but still raises the change event
                // below.
                if (!string.IsNullOrEmpty(value))
                {
                    string[] timeParts = value.Split(':');
                    // Only a one-character hour is padded, and the value is then rebuilt from the
                    // first three parts, so "9:05:30" becomes "09:05:30". A two-character hour
                    // keeps the text exactly as given, and minutes and seconds are never padded.
                    // SetTime later takes the first eight characters, so it depends on this
                    // hh:mm:ss width.
                    if (timeParts[0].Length == 1)
                    {
                        timeParts[0] = "0" + timeParts[0];
                        _time = timeParts[0] + ":" + timeParts[1] + ":" + timeParts[2];
                    }
                    else
                    {
                        _time = value;
                    }
                }
                NotifyPropertyChanged(nameof(SystemTimeUI));
            }
        }

        /// <summary>
        /// Gets/Sets Station Name
        /// </summary>
        public string StationName
        {
            get => _stationName;
            set
            {
                _stationName = value;
                NotifyPropertyChanged(nameof(StationName));
            }
        }

        /// <summary>
        /// Gets/Sets Station Name Visibility
        /// </summary>
        public bool StationNameVisibility
        {
            get => _stationNameVisibility;
            set
            {
                _stationNameVisibility = value;
                NotifyPropertyChanged(nameof(StationNameVisibility));
            }
        }

        /// <summary>
        /// Gets/Sets the System date.
        /// </summary>
        /// <value>The System date.</value>
        public string SystemDateUI
        {
            get => _date;
            set
            {
                if (!string.IsNullOrEmpty(value))
                {
                    // DateTime.Parse reads the text with the current culture and throws
                    // FormatException on text it cannot read. The result is cut to the date and
                    // written month first. In a custom format string, '/' becomes the culture's
                    // date separator, which is why SetTime strips '/', '.' and '-' alike. Null or
                    // empty input changes nothing and raises no event.
                    DateTime dateConvert = DateTime.Parse(value);
                    _date = dateConvert.Date.ToString("MM/dd/yyyy");
                    NotifyPropertyChanged(nameof(SystemDateUI));
                }
            }
        }

        /// <summary>
        /// Gets/Sets the bluetooth checkbox status
        /// </summary>
        public bool BlueToothTimerEnable
        {
            get => _blueToothTimerEnable;
            set
            {
                _blueToothTimerEnable = value;
                NotifyPropertyChanged("BlueToothTimerEnable");
            }
        }
        /// <summary>
        /// Gets/Sets the bluetooth Timer Value
        /// </summary>
        public ushort BlueToothOnTimer
        {
            // Reads and writes the field of whichever SystemDTO is current. After LstSysData is
            // replaced, this property needs its own change notification.
            get => _lstSysData.BlueToothTime;
            set
            {
                _lstSysData.BlueToothTime = value;
                NotifyPropertyChanged("BlueToothOnTimer");
            }
        }

        /// <summary>
        /// Gets/Sets the connect modechk box status
        /// </summary>
        public bool QuickForceModeEnable
        {
            get => _quickForceModeEnable;
            set
            {
                _quickForceModeEnable = value;
                NotifyPropertyChanged(nameof(QuickForceModeEnable));
            }
        }

        /// <summary>
        /// Gets/Sets the connect mode value
        /// </summary>
        public ObservableCollection<string> QuickConnectItemSource
        {
            get => _quickConnectItemSource;
            set
            {
                _quickConnectItemSource = value;
                NotifyPropertyChanged(nameof(QuickConnectItemSource));
            }
        }

        public string QuickConnectMode
        {
            get => _quickConnectMode;
            set
            {
                _quickConnectMode = value;
                // The displayed text is matched against localized resource strings. The FSU text
                // maps to the same QUICKFASTBOOT code as Fast Boot. Text that matches none of them
                // leaves QCMode unchanged.
                if (value == LanguageHandlerService.GetValue("QuickConnectOff"))
                    LstSysData.QCMode = (ushort)QUICKCONNECTMODE.OFF;
                else if (value == LanguageHandlerService.GetValue("QuickConnectFastBoot"))
                    LstSysData.QCMode = (ushort)QUICKCONNECTMODE.QUICKFASTBOOT;
                else if (value == LanguageHandlerService.GetValue("QuickConnectQuickConnect250"))
                    LstSysData.QCMode = (ushort)QUICKCONNECTMODE.QUICKCONNECT250;
                else if (value == LanguageHandlerService.GetValue("QuickConnectFsu"))//FSU
                    LstSysData.QCMode = (ushort)QUICKCONNECTMODE.QUICKFASTBOOT;
                // This event covers only the display text. The QCMode change that the setter makes
                // goes into LstSysData without notification and is picked up later by the
                // comparison against the system cache.
                NotifyPropertyChanged(nameof(QuickConnectMode));
            }
        }

        /// <summary>
        /// Gets/Sets the Is config enabled
        /// </summary>
        public bool IsConfigEnabled
        {
            get => _isConfigEnabled;
            set
            {
                _isConfigEnabled = value;
                NotifyPropertyChanged(nameof(IsConfigEnabled));
            }
        }

        /// <summary>
        /// Gets/Sets the I pAddress
        /// </summary>
        public bool IPAddress
        {
            get => _iPAddress;
            set
            {
                _iPAddress = value;
                NotifyPropertyChanged(nameof(IPAddress));
            }
        }



        /// <summary>
        /// This method will execute when condition for blue tooth timer enable or disable
        /// </summary>
        public void BlueToothEnabled()
        {
            // A BlueToothStatus of 1 ticks the timer checkbox, and any other value clears it. This
            // runs from its command, after loading and after Cancel restores the system record.
            BlueToothTimerEnable = _lstSysData.BlueToothStatus == 1;
        }
        /// <summary>
        /// This method will execute when condition for connect mode enable or disable
        /// </summary>
        public void QuickConnectModeEnabled()
        {
            // Uses the same test as BlueToothEnabled: a BlueToothStatus of 1 turns the quick
            // connect checkbox on, and any other value turns it off.
            QuickForceModeEnable = _lstSysData.BlueToothStatus == 1;
        }
        /// <summary>
        /// This method will execute based in  condition IP address fields Enable or Diabled
        /// </summary>
        public void IPAddressEnable()
        {
            // The address fields are locked when the rotary switch is 0, or when the port owner is
            // PROFINET and the switch is anything but 333. Otherwise they unlock only when DHCP is
            // not 1. For example, PROFINET with switch 333 and DHCP 0 gives editable fields, while
            // DHCP 1 locks them. The indexer repeats the first test to skip IP and subnet
            // validation, so both must change together.
            if ((RotarySwitch_UI == 0 || (LstNCdata.PortOwner == (int)PORTOWNER.PROFINET && RotarySwitch_UI != 333)))
                IPAddress = false;
            else
                IPAddress = EnableDHCPUI != 1;
        }
        /// <summary>
        /// Filled from the web version reply, which is the last read in the load chain.
        /// </summary>
        private string _webVersion = string.Empty;

        /// <summary>
        /// Gets/Sets the web version
        /// </summary>
        public string WebVersion
        {
            get => _webVersion;
            set
            {
                _webVersion = value;
                NotifyPropertyChanged(nameof(WebVersion));
            }
        }

        #endregion
        #region Commands

        /// <summary>
        /// Gets the save member variable for communication and system configuration.
        /// </summary>
        public ICommand SystemConfigSaveCommand => _systemConfigSaveCommand ?? (_systemConfigSaveCommand = new RelayCommand(SystemConfigSave));
        /// <summary>
        /// Gets the system configuration cancel.
        /// </summary>
        public ICommand SystemConfigCancelCommand => _systemConfigCancelCommand ?? (_systemConfigCancelCommand = new RelayCommand(SystemConfigCancel));
        /// <summary>
        /// Gets the blue too thand connect mode.
        /// </summary>
        public ICommand BlueToothOnTimerEnableDisable => _blueToothOnTimer ??
                     (_blueToothOnTimer = new RelayCommand(BlueToothEnabled));
        /// <summary>
        /// Gets the quick connect mode.
        /// </summary>
        public ICommand QuickConnectModeEnableDisable => _quickConnectModeCommand ??
                        (_quickConnectModeCommand = new RelayCommand(QuickConnectModeEnabled));
        /// <summary>
        /// Gets the Ip address enable or disable command.
        /// </summary>
        public ICommand IpAddressEnableDisable => _ipAddressEnableDisable ??
                                        (_ipAddressEnableDisable = new RelayCommand(IPAddressEnable));
        /// <summary>
        /// Gets the Station name refresh button to get refresh the latest value from device
        /// </summary>
        public ICommand StationNameRefreshCommand => _stationNameRefreshCommand ?? (_stationNameRefreshCommand = new RelayCommand(StationNameRefresh));
        /// <summary>
        /// This method will execute when save command is called
        /// </summary>
        private void SystemConfigSave()
        {
            try
            {
                // Validator.IsValid is the flag that Count recomputes from the stored error
                // strings. The constructor sets it to false, so nothing is sent until the bindings
                // have validated the fields and every stored error is empty.
                if (Validator.IsValid)
                {
                    // Both Get...ModifiedData calls fill LstModifiedData by comparing the live
                    // records with the caches. Clearing the list first keeps entries from any
                    // earlier comparison out of this send.
                    _systemManager.LstModifiedData.Clear();
                    // Set before the comparison. WriteModifiedData keeps this action name for a
                    // parameter write and replaces it when only the time or station name is sent.
                    SerialComManager.Instance.ActionName = LanguageHandlerService.GetValue("Action_SystemConfigSave");
                    _systemManager.GetCommModifiedData(LstNCdata, _lstNCDataCache);
                    _systemManager.GetSystemModifiedData(LstSysData, _lstSysDatacache);
                    WriteModifiedData();
                }
                else
                    CustomMessageBox.Show((LanguageHandlerService.GetValue("err_Msg_ValidationError")), MessageBoxButton.OK, CustomMessageBox.MessageBoxImage.Error);
            }
            catch (Exception ex)
            {
                // Exceptions raised before WriteModifiedData runs are only logged. At that point
                // the session timer has not yet been stopped.
                Log.Instance.Log(LogLevel.Error, ex);
            }
        }
        /// <summary>
        /// This method will execute to write system  configuration and communication modified data
        /// </summary>
        private void WriteModifiedData()
        {
            try
            {
                //Stops the session timer
                MasterViewViewModel.Instance.StopSessionActiveTimer();
                // A fresh collection for each save keeps frames from an earlier save out of the
                // NACK check that SystemDataSaveStatus runs at the end of this one.
                WriteResponseCollection = new ObservableCollection<ACKNACKResponseFrame>();
                // Only one write goes out here, picked in this order: changed parameters, else a
                // changed date or time, else a changed station name. When parameters changed, the
                // later items still go out, because VerifyStatus continues the chain once the
                // parameter write is accepted.
                if (_systemManager.LstModifiedData.Count > 0)
                {
                    MasterViewViewModel.Instance.ShowProgress();
                    SerialComManager.Instance.SendCommand(ref _systemManager.LstModifiedData, CMDID.PARAM_WRITE_REQUEST);
                    // The caches are updated when the acknowledgement arrives (VerifyStatus), so a
                    // rejected write rolls back to the values from before the save.
                    _systemManager.LstModifiedData.Clear();
                }
                else if (SystemDateUI != _cacheDate || SystemTimeUI != _cacheTime)
                {
                    if (_systemManager.LstModifiedData.Count == 0)
                    {
                        // With no parameter change, the date and time write is sent directly. Its
                        // reply goes through CheckSystemTimeSaveStatus, which may then send the
                        // station name.
                        List<byte> lstTimeDate = SetTime();
                        MasterViewViewModel.Instance.ShowProgress();
                        SerialComManager.Instance.ActionName = LanguageHandlerService.GetValue("Action_SystemWriteTime");
                        SerialComManager.Instance.SendCommand(ref lstTimeDate, CMDID.WRITE_SYSTEMTIME);
                    }
                }
                else if ((StationNameCache != StationName) && StationNameVisibility)
                {
                    // Reached only when date and time are unchanged. The reply is handled by
                    // CheckStationNameSaveStatus and then by SystemDataSaveStatus.
                    List<byte> stationName = SetStationName();
                    MasterViewViewModel.Instance.ShowProgress();
                    SerialComManager.Instance.ActionName = LanguageHandlerService.GetValue("Action_WriteStationName");
                    SerialComManager.Instance.SendCommand(ref stationName, CMDID.WRITE_STATIONNAME_PARAM);
                }
                else
                {
                    // With nothing to send, no reply will arrive. This branch therefore restarts
                    // the session timer and raises SystemSaveStatus itself.
                    Common.Common.Constants.StatusBarStatus = LanguageHandlerService.GetValue("msg_Nodataismodified");
                    CustomMessageBox.Show((LanguageHandlerService.GetValue("msg_Nodataismodified")), MessageBoxButton.OK, CustomMessageBox.MessageBoxImage.Information);
                    MasterViewViewModel.Instance.StartSessionActiveTimer();
                    CallBack();
                }
            }
            catch (Exception ex)
            {
                Log.Instance.Log(LogLevel.Error, ex);
                // Nothing went out, so no reply will end the progress or restart the timer.
                MasterViewViewModel.Instance.CloseProgress();
                MasterViewViewModel.Instance.StartSessionActiveTimer();
                CustomMessageBox.Show(LanguageHandlerService.GetValue("err_Msg_SaveError"), MessageBoxButton.OK, CustomMessageBox.MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Builds the date-time payload as ASCII text. The payload is "0", then the meridiem, then
        /// hh:mm:ss, then dd/MM/yyyy, with the separators removed. The meridiem is "0" before noon
        /// and "1" after, whatever the language's AM and PM texts, so "14:05:30" gives "01140530"
        /// followed by the eight date digits. The hour stays in 24-hour form.
        /// </summary>
        private List<byte> SetTime()
        {
            // Substring(0, 8) needs at least eight characters, the width of hh:mm:ss. A shorter
            // value throws ArgumentOutOfRangeException, which both callers catch and log.
            string getTime = _time.Substring(0, 8);
            string meridiem = Convert.ToInt32(getTime.Substring(0, 2)) < 12 ? "0" : "1";
            // SystemDateUI is already month first, so DateTime.Parse reads it back with the
            // current culture. The format below then reorders it to day first.
            DateTime date = DateTime.Parse(SystemDateUI);
            date = date.Date;
            string shortDate = date.ToString("dd/MM/yyyy");
            // Every separator a culture might place in the time or date is removed, leaving digits
            // only. The count is "0" plus the meridiem digit, six time digits and eight date
            // digits, which makes sixteen characters.
            string dateToWrite = ("0" + meridiem + getTime + shortDate).Replace("/", "").Replace(".", "").Replace("-", "").Replace(":", "").Replace(" ", "").Replace(LanguageHandlerService.GetValue("txtblock_AM"), "0").Replace(LanguageHandlerService.GetValue("txtblock_PM"), "1");
            // ASCII gives one byte per character, so the payload is those sixteen digit bytes with
            // nothing added.
            byte[] lstTimeDate = Encoding.ASCII.GetBytes(dateToWrite);
            List<byte> lstTime = new List<byte>();
            lstTime.AddRange(lstTimeDate);
            return lstTime;
        }

        private List<byte> SetStationName()
        {
            // ASCII encoding turns each character into one byte and replaces characters outside
            // ASCII with '?'. No terminator or length prefix is added here.
            byte[] lstStationName = Encoding.ASCII.GetBytes(StationName);
            List<byte> lstStationNameData = new List<byte>();
            lstStationNameData.AddRange(lstStationName);
            return lstStationNameData;
        }
        /// <summary>
        /// This method will execute when cancel command is triggered.
        /// </summary>
        private void SystemConfigCancel()
        {
            try
            {
                // Runs the same comparison as Save to decide whether to ask for confirmation. It
                // also checks date, time and the shown station name, which are not part of the
                // DTOs.
                _systemManager.GetCommModifiedData(LstNCdata, _lstNCDataCache);
                _systemManager.GetSystemModifiedData(LstSysData, _lstSysDatacache);
                if ((_systemManager.LstModifiedData.Count > 0) || (SystemDateUI != _cacheDate || SystemTimeUI != _cacheTime || ((StationNameCache != StationName) && StationNameVisibility)))
                {
                    // Answering No keeps every edit, and SystemSaveStatus is still raised below.
                    if (CustomMessageBox.Show(LanguageHandlerService.GetValue("msg_CancelConfirmation"), MessageBoxButton.YesNo, CustomMessageBox.MessageBoxImage.Warning) == MessageBoxResult.Yes)
                    {
                        // LstNCdata is restored first because the PortOwner of the restored record
                        // picks the quick connect text below. LstSysData is restored before
                        // QuickConnectMode because that setter writes QCMode into whatever
                        // LstSysData is current at the time.
                        LstNCdata = (CommDTO)_lstNCDataCache.Clone();
                        LstSysData = (SystemDTO)_lstSysDatacache.Clone();
                        SystemTimeUI = _cacheTime;
                        SystemDateUI = _cacheDate;
                        // PROFINET has texts only for OFF and QUICKFASTBOOT, so any other QCMode
                        // leaves the shown mode unchanged. Other owners look up the text by using
                        // the enum description as a resource key.
                        if (LstNCdata.PortOwner == (int)PORTOWNER.PROFINET)
                        {
                            if (LstSysData.QCMode == (ushort)QUICKCONNECTMODE.OFF)
                                QuickConnectMode = LanguageHandlerService.GetValue("QuickConnectOff");
                            else if (LstSysData.QCMode == (ushort)QUICKCONNECTMODE.QUICKFASTBOOT)
                                QuickConnectMode = LanguageHandlerService.GetValue("QuickConnectFsu");
                        }
                        else
                        {
                            QuickConnectMode = LanguageHandlerService.GetValue(Enums.GetEnumDescription((QUICKCONNECTMODE)LstSysData.QCMode));
                        }
                        // Cleared so that the next Save or Clean starts its comparison from an
                        // empty list.
                        _systemManager.LstModifiedData.Clear();
                        // The LstSysData setter does not notify BlueToothOnTimer, so the event is
                        // raised here to show the restored timer value.
                        NotifyPropertyChanged("BlueToothOnTimer");
                        StationName = StationNameCache;
                        // Re-derives the timer checkbox from the restored BlueToothStatus.
                        BlueToothEnabled();
                        PortConfigViewModel.CancelStatusUpdate();
                    }
                }
                else
                {
                    // No change was found, so only the status text is updated.
                    PortConfigViewModel.NoDataModifiedStatus();
                }
                // Raised whether the user confirmed, declined or nothing had changed.
                CallBack();
            }
            catch (Exception ex)
            {
                Log.Instance.Log(LogLevel.Error, ex, ex.Message);
            }
        }        

        /// <summary>
        /// This method will execute to save system configuration.
        /// </summary>
        private void CheckSystemSaveStatus(ref DataEventArgs args)
        {
            // Only frames for the COMM and SYSTEM objects are judged, and frames for other objects
            // in the same reply are ignored. A missing or empty payload ends the save here with no
            // further step.
            if (args.LstAckPayload != null && args.LstAckPayload.Count > 0)
            {
                IEnumerable<WriteDataResponseFrame> lstResponseFrame = args.LstAckPayload.Where(x => x.ObjCode == (int)ConfigurationObject.COMM || x.ObjCode == (int)ConfigurationObject.SYSTEM);
                VerifyStatus(lstResponseFrame);
            }
        }
        private void VerifyStatus(IEnumerable<WriteDataResponseFrame> responseFrames)
        {
            try
            {                
                // A single NACK among the frames rejects the whole save. Both records go back to
                // the caches, and the date, time and station-name steps never start.
                var nackFrames = responseFrames.Where(x => x.AckOrNack == (int)ACKNACK.NACK);
                if (nackFrames.Any())
                {
                    // Only the first NACK frame is reported.
                    StatusViewModel.SaveStatusNack(nackFrames.FirstOrDefault());
                    LstNCdata = (CommDTO)_lstNCDataCache.Clone();
                    LstSysData = (SystemDTO)_lstSysDatacache.Clone();
                    // The same text restore as in Cancel. It is needed because QuickConnectMode
                    // keeps its own string and would otherwise still show the rejected mode.
                    if (LstNCdata.PortOwner == (int)PORTOWNER.PROFINET)
                    {
                        if (LstSysData.QCMode == (ushort)QUICKCONNECTMODE.OFF)
                            QuickConnectMode = LanguageHandlerService.GetValue("QuickConnectOff");
                        else if (LstSysData.QCMode == (ushort)QUICKCONNECTMODE.QUICKFASTBOOT)
                            QuickConnectMode = LanguageHandlerService.GetValue("QuickConnectFsu");
                    }
                    else
                    {
                        QuickConnectMode = LanguageHandlerService.GetValue(Enums.GetEnumDescription((QUICKCONNECTMODE)LstSysData.QCMode));
                    }
                    _systemManager.LstModifiedData.Clear();
                    NotifyPropertyChanged("BlueToothOnTimer");
                    // Restarts the session timer that WriteModifiedData stopped, since no further
                    // write follows this rejection.
                    MasterViewViewModel.Instance.StartSessionActiveTimer();
                }
                else
                {
                    // The accepted values become the new rollback point. A later NACK in the date,
                    // time or station-name step therefore rolls the records back only to these
                    // values, not to those from before this save.
                    _lstNCDataCache = (CommDTO)LstNCdata.Clone();
                    _lstSysDatacache = (SystemDTO)LstSysData.Clone();
                    foreach (var responseFrame in responseFrames)
                    {
                        // Frames are converted to ACKNACKResponseFrame so they can be checked in
                        // SystemDataSaveStatus together with the time and station-name replies,
                        // which arrive in that type. The second byte of ErrorCode becomes the
                        // code, and AckOrNack is cast to CMDID for the CmdId test.
                        WriteResponseCollection.Add(new ACKNACKResponseFrame()
                        {
                            ErrorCode = responseFrame.ErrorCode[1],
                            CmdId = (CMDID)responseFrame.AckOrNack
                        });
                    }
                    // Continues the save chain with the date, time and station name.
                    WriteSystemTimeAndStationNameData();
                }
                // Raised for both outcomes. On acceptance it fires before any follow-up date, time
                // or station-name reply arrives.
                CallBack();
            }
            catch (Exception ex)
            {
                Log.Instance.Log(LogLevel.Error, ex, ex.Message);
            }
        }

        private void CheckSystemTimeSaveStatus(ref DataEventArgs args)
        {
            try
            {
                if (args.LstAckNACKPayload != null && args.LstAckNACKPayload.Count > 0)
                {
                    // Only the first frame decides between NACK and success.
                    if (args.LstAckNACKPayload.FirstOrDefault().CmdId == CMDID.NACK)
                    {
                        // Enum.Parse accepts the numeric text of the code and returns the
                        // ErrorCode with that value. Its enum description is then used as a
                        // resource key for both the status bar and the message.
                        ErrorCode errorCode = (ErrorCode)Enum.Parse(typeof(ErrorCode), args.LstAckNACKPayload[0].ErrorCode.ToString());
                        Common.Common.Constants.StatusBarStatus = LanguageHandlerService.GetValue(Enums.GetEnumDescription(errorCode));
                        CustomMessageBox.Show((LanguageHandlerService.GetValue("err_Msg_SaveError")), LanguageHandlerService.GetValue(Enums.GetEnumDescription(errorCode)), MessageBoxButton.OK, CustomMessageBox.MessageBoxImage.Error);
                        // Only date and time are rolled back, and the station-name step is not
                        // started.
                        SystemTimeUI = _cacheTime;
                        SystemDateUI = _cacheDate;
                        MasterViewViewModel.Instance.StartSessionActiveTimer();
                    }
                    else
                    {
                        foreach (var responseFrame in args.LstAckNACKPayload)
                        {
                            WriteResponseCollection.Add(responseFrame);
                        }

                        // After an accepted time write, the chain moves on to the station name
                        // when it is shown. Otherwise SystemDataSaveStatus settles the save from
                        // the frames collected so far.
                        if (StationNameVisibility)
                            WriteStationNameData();
                        else
                            SystemDataSaveStatus();
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Instance.Log(LogLevel.Error, ex, ex.Message);
            }
        }

        private void CheckStationNameSaveStatus(ref DataEventArgs args)
        {
            try
            {
                if (args.LstAckNACKPayload != null && args.LstAckNACKPayload.Count > 0)
                {
                    if (args.LstAckNACKPayload.FirstOrDefault().CmdId == CMDID.NACK)
                    {
                        // Same conversion as for the time reply: the numeric code selects the
                        // ErrorCode member, and its description selects the localized text.
                        ErrorCode errorCode = (ErrorCode)Enum.Parse(typeof(ErrorCode), args.LstAckNACKPayload[0].ErrorCode.ToString());
                        Common.Common.Constants.StatusBarStatus = LanguageHandlerService.GetValue(Enums.GetEnumDescription(errorCode));
                        CustomMessageBox.Show((LanguageHandlerService.GetValue("err_Msg_SaveError")), LanguageHandlerService.GetValue(Enums.GetEnumDescription(errorCode)), MessageBoxButton.OK, CustomMessageBox.MessageBoxImage.Error);
                        // Only the station name is rolled back here, and the frame is not added to
                        // WriteResponseCollection. The caller runs SystemDataSaveStatus next.
                        StationName = StationNameCache;
                    }
                    else
                    {
                        // Accepted frames join the collection so that SystemDataSaveStatus sees
                        // them.
                        foreach (var responseFrame in args.LstAckNACKPayload)
                        {
                            WriteResponseCollection.Add(responseFrame);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Instance.Log(LogLevel.Error, ex, ex.Message);
            }
        }

        private void SystemDataSaveStatus()
        {
            try
            {
                // With no collected frames, nothing is settled: there is no status update, no
                // timer restart and no callback.
                if (WriteResponseCollection != null && WriteResponseCollection.Count > 0)
                {
                    // A NACK anywhere among the frames from the parameter, time and station-name
                    // steps rolls back everything: both records, the quick connect text, date,
                    // time and station name.
                    var nackFrames = WriteResponseCollection.Where(x => x.CmdId == CMDID.NACK);
                    if (nackFrames.Any())
                    {
                        ErrorCode errorCode = (ErrorCode)Enum.Parse(typeof(ErrorCode), nackFrames.FirstOrDefault().ErrorCode.ToString());
                        Common.Common.Constants.StatusBarStatus = LanguageHandlerService.GetValue(Enums.GetEnumDescription(errorCode));
                        CustomMessageBox.Show((LanguageHandlerService.GetValue("err_Msg_SaveError")), LanguageHandlerService.GetValue(Enums.GetEnumDescription(errorCode)), MessageBoxButton.OK, CustomMessageBox.MessageBoxImage.Error);
                        LstNCdata = (CommDTO)_lstNCDataCache.Clone();
                        LstSysData = (SystemDTO)_lstSysDatacache.Clone();
                        if (LstNCdata.PortOwner == (int)PORTOWNER.PROFINET)
                        {
                            if (LstSysData.QCMode == (ushort)QUICKCONNECTMODE.OFF)
                                QuickConnectMode = LanguageHandlerService.GetValue("QuickConnectOff");
                            else if (LstSysData.QCMode == (ushort)QUICKCONNECTMODE.QUICKFASTBOOT)
                                QuickConnectMode = LanguageHandlerService.GetValue("QuickConnectFsu");
                        }
                        else
                        {
                            QuickConnectMode = LanguageHandlerService.GetValue(Enums.GetEnumDescription((QUICKCONNECTMODE)LstSysData.QCMode));
                        }
                        _systemManager.LstModifiedData.Clear();
                        NotifyPropertyChanged("BlueToothOnTimer");
                        SystemTimeUI = _cacheTime;
                        SystemDateUI = _cacheDate;
                        StationName = StationNameCache;
                    }
                    else
                    {
                        // Full success. The date, time and station-name caches take the written
                        // values, so the next comparison finds no change. When parameters were
                        // written, their caches were already updated in VerifyStatus.
                        StatusViewModel.SaveStatusAck();
                        _cacheTime = SystemTimeUI;
                        _cacheDate = SystemDateUI;
                        StationNameCache = StationName;
                    }
                    // The session timer that WriteModifiedData stopped restarts for either
                    // outcome.
                    MasterViewViewModel.Instance.StartSessionActiveTimer();
                    CallBack();
                }
            }
            catch (Exception ex)
            {
                Log.Instance.Log(LogLevel.Error, ex, ex.Message);
            }
        }

        #region StatusBar

        /// <summary>
        /// Asks the indexer with an empty name, which matches no case, so the object-level error is
        /// always empty.
        /// </summary>
        public string Error => this[string.Empty];

        public bool IsPageActive
        {
            get
            {
                return _isPageActive;
            }
            set
            {
                _isPageActive = value;
                NotifyPropertyChanged(nameof(IsPageActive));
            }
        }
        
        /// <summary>
        /// Each check keeps its own error string.
        /// </summary>
        private string _ipAddressError = string.Empty;
        /// <summary>
        /// All six start empty, so Count reports valid once every check that has run so far has
        /// passed. A check that has never run cannot block Save.
        /// </summary>
        private string _subnetMaskError = string.Empty;
        private string _blueToothTimerError = string.Empty;
        private string _stationNameError = string.Empty;
        private string _gatewayError = string.Empty;
        private string _dateError = string.Empty;
        /// <summary>
        /// Validates the change in user given value. This is automatically triggered when bind control's value changed
        /// </summary>
        /// <param name="columnName">name of the bind control</param>
        /// <returns>Returns validation error</returns>
        public string this[string columnName]
        {
            get
            {
                try
                {
                    switch (columnName)
                    {
                        case "IPAddressUI":
                            // Same lock test as IPAddressEnable. When the fields are locked, an
                            // empty error is returned, but _ipAddressError keeps whatever it held,
                            // so Count still sees any earlier error.
                            if ((RotarySwitch_UI == 0 || (LstNCdata.PortOwner == (int)PORTOWNER.PROFINET && RotarySwitch_UI != 333)))
                                return string.Empty;
                            else
                            {
                                bool isValidAddress = Validator.IPValidation(IPAddressUI);
                                _ipAddressError = isValidAddress == false ? LanguageHandlerService.GetValue("wng_Msg_Validation_IPValidation") : string.Empty;
                                Count();
                                return _ipAddressError;
                            }
                        case "SubnetMaskUI":
                            // Same skip as for the IP address. When not skipped, the stored subnet
                            // error is replaced and Count re-runs.
                            if ((RotarySwitch_UI == 0 || (LstNCdata.PortOwner == (int)PORTOWNER.PROFINET && RotarySwitch_UI != 333)))
                                return string.Empty;
                            else
                            {
                                bool isValidSubnetMask = Validator.SubnetMaskValidation(SubnetMaskUI);
                                _subnetMaskError = isValidSubnetMask == false ? LanguageHandlerService.GetValue("wng_Msg_Validation_SubnetValidation") : string.Empty;
                                Count();
                                return _subnetMaskError;
                            }
                        case "BlueToothOnTimer":
                            // The timer value is checked on every query, whether or not the timer
                            // checkbox is ticked.
                            bool isValidTimer = Validator.BluetoothTimerValidation((BlueToothOnTimer));
                            _blueToothTimerError = isValidTimer == false ? LanguageHandlerService.GetValue("wng_Msg_IPValidation_WithInLimit") : string.Empty;
                            Count();
                            return _blueToothTimerError;
                        case "DefaultGatewayUI":
                            // The gateway is checked whatever the rotary switch and DHCP settings,
                            // and it shares the IP message text.
                            bool isValidGateWay = Validator.GateWayValidation(DefaultGatewayUI);
                            _gatewayError = isValidGateWay == false ? LanguageHandlerService.GetValue("wng_Msg_Validation_IPValidation") : string.Empty;
                            Count();
                            return _gatewayError;
                        case "SystemDateUI":
                            // SystemDateUI holds the month-first text produced by its setter.
                            bool isValidDate = Validator.SystemDateValidation(SystemDateUI);
                            _dateError = isValidDate == false ? LanguageHandlerService.GetValue("wng_Msg_Validation_SystemDate") : string.Empty;
                            Count();
                            return _dateError;
                        case "StationName":                            
                            // When the station name is hidden, _stationNameError keeps its previous value and
                            // Count is not re-run for it.
                            if (StationNameVisibility)
                            {
                                // Codes 1 to 7 each select their own message, and any other code
                                // clears the error.
                                int stationNameCode = Validator.StationNameValidation(StationName, StationNameCache);
                                if (stationNameCode == 1)
                                    _stationNameError = LanguageHandlerService.GetValue("err_Msg_StationLabel_CharAllowed");
                                else if (stationNameCode == 2)
                                    _stationNameError = LanguageHandlerService.GetValue("err_Msg_StationLabel_StartChar_NotAllowed");
                                else if(stationNameCode == 3)
                                    _stationNameError = LanguageHandlerService.GetValue("err_Msg_StationLabel_EndChar_NotAllowed");
                                else if(stationNameCode == 4)
                                    _stationNameError = LanguageHandlerService.GetValue("err_Msg_StationLabel_CharLimit");
                                else if(stationNameCode == 5)
                                    _stationNameError = LanguageHandlerService.GetValue("err_Msg_StationLabel_DigitsLimit");
                                else if(stationNameCode == 6)
                                    _stationNameError = LanguageHandlerService.GetValue("err_Msg_StationLabel_PortCharWithNoNum");
                                else if (stationNameCode == 7)
                                    _stationNameError = LanguageHandlerService.GetValue("enum_ErrorCode_StationName_Failed");
                                else
                                    _stationNameError = string.Empty;
                                Count();
                            }
                            return _stationNameError;
                    }
                }
                catch (Exception e)
                {
                    // An exception during validation is logged and reported as no error. Stored
                    // error strings and IsValid are not reset.
                    Log.Instance.Log(LogLevel.Error, e);
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// Recomputes the page-wide flag that Save checks. It is true only when all six stored
        /// error strings are empty.
        /// </summary>
        private void Count()
        {
            if ((_ipAddressError == "" && _subnetMaskError == "" && _blueToothTimerError == "" && _stationNameError == "" && _gatewayError == "" && _dateError == ""))
                Validator.IsValid = true;
            else
                Validator.IsValid = false;
        }
        private void CallBack()
        {
            // The handler is copied to a local before the null test, so an unsubscribe between the
            // test and the call cannot cause a NullReferenceException. It is raised with null
            // EventArgs.
            var handler = SystemSaveStatus;
            if (handler != null)
            {
                handler(this, null);
            }
        }
        public event EventHandler SystemSaveStatus;
        #endregion
        #endregion
        #region Function

        /// <summary>
        /// Sends an empty READ_STATIONNAME_PARAM request while the progress display is shown.
        /// Execute handles the reply under Action_ReadStationName and then reads the web version.
        /// The refresh button is bound to this method too.
        /// </summary>
        public void StationNameRefresh()
        {
            MasterViewViewModel.Instance.ShowProgress();
            SerialComManager.Instance.ActionName = LanguageHandlerService.GetValue("Action_ReadStationName");
            List<byte> readByte = new List<byte>();
            SerialComManager.Instance.SendCommand(ref readByte, CMDID.READ_STATIONNAME_PARAM);
        }

        /// <summary>
        /// The second step of the load chain, sent from AssignData. No progress display is shown
        /// here.
        /// </summary>
        public void ReadSystemDateTime()
        {
            SerialComManager.Instance.ActionName = LanguageHandlerService.GetValue("Action_SystemReadTime");
            List<byte> readByte = new List<byte>();
            SerialComManager.Instance.SendCommand(ref readByte, CMDID.READ_SYSTEMTIME);
        }
        #region Call Back

        public void Execute(ref DataEventArgs args)
        {
            try
            {
                // A reply's topic picks its handler by matching the localized texts put into
                // ActionName before each send. Any topic not matched falls through to AssignData,
                // which reloads both records from the serial payload.
                if (args.Topic == LanguageHandlerService.GetValue("Action_ReadWebVersion"))
                {
                    // Encoding.Default decodes the raw bytes, and the text is cut at the first
                    // NUL, so "AB\0\0" becomes "AB". The web version is the last read, so the
                    // session timer restarts here.
                    string version = Encoding.Default.GetString(args.Version);

                    WebVersion = string.IsNullOrEmpty(version) ? string.Empty : version.Split('\0')[0];
                    MasterViewViewModel.Instance.StartSessionActiveTimer();
                }

                else if (args.Topic == LanguageHandlerService.GetValue("Action_SystemConfigSave"))
                {
                    CheckSystemSaveStatus(ref args);
                }
                else if (args.Topic == LanguageHandlerService.GetValue("Action_SystemReadTime"))
                {
                    // hh, mm and ss are joined as they arrive, and the SystemTimeUI setter pads a
                    // one-digit hour. The caches are filled from the properties after the setters
                    // have run, so they hold the same normalized text that later comparisons use.
                    if (args.LstTimeDate.Count > 0)
                    {
                        string meridiem = (Convert.ToInt16(args.LstTimeDate[0].Meridian) == 0) ? LanguageHandlerService.GetValue("txtblock_AM") : LanguageHandlerService.GetValue("txtblock_PM");
                        SystemTimeUI = args.LstTimeDate[0].hh + ":" + args.LstTimeDate[0].mm + ":" + args.LstTimeDate[0].ss;
                        SystemDateUI = args.LstTimeDate[0].MM + "/" + args.LstTimeDate[0].dd + "/" + args.LstTimeDate[0].yyyy;
                        _cacheDate = SystemDateUI;
                        _cacheTime = SystemTimeUI;
                    }
                    // The load chain continues with the station name and then the web version when
                    // the station name is shown, or with the web version directly.
                    if (StationNameVisibility)
                    {
                        StationNameRefresh();
                    }
                    else
                    {
                        SerialComManager.Instance.ActionName = LanguageHandlerService.GetValue("Action_ReadWebVersion");
                        SerialComManager.Instance.SendModelSpecCommand(CMDID.WEB_VERSION);
                    }
                }

                else if (args.Topic == LanguageHandlerService.GetValue("Action_ReadStationName"))
                {
                    // Cache and live name get the same device value, so the page starts with no
                    // pending station-name change.
                    StationNameCache = args.StationName;
                    StationName = args.StationName;
                    SerialComManager.Instance.ActionName = LanguageHandlerService.GetValue("Action_ReadWebVersion");
                    SerialComManager.Instance.SendModelSpecCommand(CMDID.WEB_VERSION);
                }

                else if (args.Topic == LanguageHandlerService.GetValue("Action_SystemWriteTime"))
                {
                    CheckSystemTimeSaveStatus(ref args);
                }
                else if (args.Topic == LanguageHandlerService.GetValue("Action_WriteStationName"))
                {
                    // Runs for both results. CheckStationNameSaveStatus handles this reply, then
                    // SystemDataSaveStatus settles the whole save from WriteResponseCollection.
                    CheckStationNameSaveStatus(ref args);
                    SystemDataSaveStatus();
                }
                else
                {
                    AssignData();
                }
            }
            catch (Exception ex)
            {
                Log.Instance.Log(LogLevel.Error, ex);
            }
        }

        private void AssignData()
        {
            // Picks the CommDTO whose lowercased PortDescription_20 equals "ethernet". If none
            // matches, LstNCdata becomes null and the Clone below throws. If no SystemDTO exists,
            // First throws. Execute logs either exception and loading stops.
            var lstCommDTo = SerialComManager.Instance.LstObjPayload.Where(x => x.ConfigData.GetType() == typeof(CommDTO)).Select(x => x.ConfigData).ToList();
            LstNCdata = lstCommDTo.Cast<CommDTO>().ToList().Where(x => x.PortDescription_20.ToLower() == "ethernet").FirstOrDefault();
            // The caches are taken right after loading and stay the rollback point until a save is
            // accepted.
            _lstNCDataCache = (CommDTO)LstNCdata.Clone();
            var systemdto = SerialComManager.Instance.LstObjPayload.Where(x => x.ConfigData.GetType() == typeof(SystemDTO)).Select(x => x.ConfigData).ToList();
            LstSysData = systemdto.Cast<SystemDTO>().First();
            _lstSysDatacache = (SystemDTO)LstSysData.Clone();
            // The list is rebuilt on each load from the port owner. ETHERNETIP offers Off, Fast
            // Boot and QuickConnect 250, PROFINET offers Off and FSU, and any other owner offers
            // only Off. The station name fields are shown only for PROFINET.
            QuickConnectItemSource = new ObservableCollection<string>();
            if (LstNCdata.PortOwner == (int)PORTOWNER.ETHERNETIP)
            {
                QuickConnectItemSource.Add(LanguageHandlerService.GetValue("QuickConnectOff"));
                QuickConnectItemSource.Add(LanguageHandlerService.GetValue("QuickConnectFastBoot"));
                QuickConnectItemSource.Add(LanguageHandlerService.GetValue("QuickConnectQuickConnect250"));
                // Assigning QuickConnectMode runs its setter. When the localized enum description
                // matches an entry just added, the setter maps it back to the same QCMode code.
                QuickConnectMode = LanguageHandlerService.GetValue(Enums.GetEnumDescription((QUICKCONNECTMODE)LstSysData.QCMode));
                StationNameVisibility = false;
            }
            else if (LstNCdata.PortOwner == (int)PORTOWNER.PROFINET)
            {
                QuickConnectItemSource.Add(LanguageHandlerService.GetValue("QuickConnectOff"));
                QuickConnectItemSource.Add(LanguageHandlerService.GetValue("QuickConnectFsu"));
                // For owner 4 any mode other than QUICKFASTBOOT is shown as Off.
                if (LstSysData.QCMode == (ushort)QUICKCONNECTMODE.QUICKFASTBOOT)
                    QuickConnectMode = LanguageHandlerService.GetValue("QuickConnectFsu");
                else
                    QuickConnectMode = LanguageHandlerService.GetValue(Enums.GetEnumDescription(QUICKCONNECTMODE.OFF));
                StationNameVisibility = true;
            }
            else
            {
                QuickConnectItemSource.Add(LanguageHandlerService.GetValue("QuickConnectOff"));
                QuickConnectMode = LanguageHandlerService.GetValue(Enums.GetEnumDescription((QUICKCONNECTMODE)LstSysData.QCMode));
                StationNameVisibility = false;
            }
            // Trim('\0') removes NUL padding from both ends before the spaces are trimmed, so "
            // x\0\0" becomes "x".
            LstSysData.PackageVersion_20 = LstSysData.PackageVersion_20.Trim('\0').Trim(' ');
            BlueToothEnabled();
            IPAddressEnable();
            // SystemUpTimeUI divides the uptime by 3600 with integer division, so 7199 shows 1 and
            // 7200 shows 2. LstSysData's setter does not raise it, hence this explicit event.
            NotifyPropertyChanged(nameof(SystemUpTimeUI));
            // Starts the read chain: date and time, then the station name when shown, then the web
            // version.
            ReadSystemDateTime();
        }

        private void WriteSystemTimeAndStationNameData()
        {
            try
            {
                // Called after the parameter write is accepted. Date and time go first, and the
                // station name goes next when they are unchanged. When neither changed, the save
                // is settled at once from the parameter frames.
                if (SystemDateUI != _cacheDate || SystemTimeUI != _cacheTime)
                {
                    MasterViewViewModel.Instance.ShowProgress();
                    List<byte> lstTimeDate = SetTime();
                    SerialComManager.Instance.ActionName = LanguageHandlerService.GetValue("Action_SystemWriteTime");
                    SerialComManager.Instance.SendCommand(ref lstTimeDate, CMDID.WRITE_SYSTEMTIME);
                }
                else if ((StationNameCache != StationName) && StationNameVisibility)
                {
                    List<byte> stationName = SetStationName();
                    SerialComManager.Instance.ActionName = LanguageHandlerService.GetValue("Action_WriteStationName");
                    SerialComManager.Instance.SendCommand(ref stationName, CMDID.WRITE_STATIONNAME_PARAM);
                }
                else
                    SystemDataSaveStatus();
            }
            catch (Exception ex)
            {
                Log.Instance.Log(LogLevel.Error, ex);
            }
        }

        private void WriteStationNameData()
        {
            try
            {
                // Called after an accepted time write. It writes the station name only when it
                // changed and is shown; otherwise it settles the save.
                if ((StationNameCache != StationName) && StationNameVisibility)
                {
                    MasterViewViewModel.Instance.ShowProgress();
                    List<byte> stationName = SetStationName();
                    SerialComManager.Instance.ActionName = LanguageHandlerService.GetValue("Action_WriteStationName");
                    SerialComManager.Instance.SendCommand(ref stationName, CMDID.WRITE_STATIONNAME_PARAM);
                }
                else
                    SystemDataSaveStatus();
            }
            catch (Exception ex)
            {
                Log.Instance.Log(LogLevel.Error, ex);
            }
        }        
        #endregion
        #region Clean
        /// <summary>
        /// This method will executed when Navigated away from the page
        /// </summary>
        public bool Clean()
        {
            // Cleared first so that the comparison below starts from an empty list.
            _systemManager.LstModifiedData.Clear();
            // The comparison and prompt only happen while a connection is shown. Otherwise the
            // method always stops the timer and returns true.
            if (SerialConnectionAdapter.DisplayConnectionStatus)
            {
                _systemManager.GetCommModifiedData(LstNCdata, _lstNCDataCache);
                _systemManager.GetSystemModifiedData(LstSysData, _lstSysDatacache);
                if ((_systemManager.LstModifiedData.Count > 0) || (SystemDateUI != _cacheDate || SystemTimeUI != _cacheTime || ((StationNameCache != StationName) && StationNameVisibility)))
                {
                    // The prompt appears only when Constants.IsReconnected is set. With changes
                    // pending but the flag clear, the method falls through and returns true
                    // without asking.
                    if (Constants.IsReconnected)
                    {
                        // Yes discards the pending list, stops the session timer and returns true.
                        // No is the only path that returns false, and it leaves the timer running.
                        if (CustomMessageBox.Show("", LanguageHandlerService.GetValue("err_Msg_ChangesNotSaved"), MessageBoxButton.YesNo, CustomMessageBox.MessageBoxImage.Question, CustomMessageBox.MessageBoxAlignment.Center, LanguageHandlerService.GetValue("wng_Msg_Force")) == MessageBoxResult.Yes)
                        {
                            _systemManager.LstModifiedData.Clear();
                            MasterViewViewModel.Instance.StopSessionActiveTimer();
                            return true;
                        }
                        else
                            return false;
                    }
                }
            }
            // stops the session timer
            MasterViewViewModel.Instance.StopSessionActiveTimer();
            return true;
        }
        #endregion Clean
        #endregion
    }
}
