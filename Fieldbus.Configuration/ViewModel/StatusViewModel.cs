/*
 * Drives a device status screen: it polls the device on a one-second timer and turns each reply
 * into LED indicators and updates to the child view models. A DispatcherTimer tick starts a
 * BackgroundWorker. The worker's DoWork sets the poll flags, resets the master view's command
 * gate, tags the serial manager's ActionName and asks the status manager for a periodic update.
 * Replies come back through Execute, which branches on the reply topic. A full read fills every
 * child view model, warns about module states and then requests model spec data, followed by the
 * station name for a PROFINET owner. A periodic poll reply refreshes the data, sets the gate again
 * and restarts monitoring while the page is active. The LED lists are rebuilt from the SystemDTO
 * and the Ethernet CommDTO in the serial payload, and each event word is decoded bit by bit into a
 * ranked message and colour.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using Fieldbus.Common.Common;
using Fieldbus.CommunicationManager;
using Fieldbus.Configuration.LanguageResource;
using Fieldbus.Configuration.View;
using Fieldbus.Configuration.View.CommonControls;
using Fieldbus.ConfigurationManager;
using Fieldbus.DAL;
using Fieldbus.DAL.Constants;
using LEDStatus = Fieldbus.DAL.DTO.LEDStatus;
using Fieldbus.DAL.DTO;
using Fieldbus.LogUtility;
using Constants = Fieldbus.Common.Common.Constants;

namespace Fieldbus.Configuration.ViewModel
{
    /// <summary>
    /// Represents the status view model class
    /// </summary>
    public class StatusViewModel : ViewModelBase, IViewModel
    {
        #region Private fields

        private bool _isLoggedInEnable;
        private ICommand _displayPortConfigCommand;
        private ICommand _displayValveConfigCommand;

        /// <summary>
        /// Child view models for the valve, port and controller module panels. The constructor
        /// creates each one, and Execute calls their AssignData methods after a read without
        /// checking them for null.
        /// </summary>
        private ValveConfigViewModel _valveStatusControlViewModel;
        private PortConfigViewModel _deviceStatusControlViewModel;
        private LoadControllerModuleViewModel _loadControllerModuleControlViewModel;

        /// <summary>
        /// Force mode panel view model. The constructor creates it, and nothing else in this class
        /// touches it.
        /// </summary>
        private ForceModeViewModel _forceModeControlViewModel;

        /// <summary>
        /// Sends the periodic update request from the worker thread. ActionName is set to the
        /// periodic poll action just before the call, and Execute compares reply topics against
        /// that same localized text.
        /// </summary>
        private readonly StatusViewManager _statusViewManager = new StatusViewManager();
        /// <summary>
        /// Replaced by a new collection on every LED update instead of being edited in place. Each
        /// assignment goes through the property setter, so bound views receive PropertyChanged and
        /// pick up the new instance.
        /// </summary>
        private ObservableCollection<LEDStatus> _lstSystemLEDs;
        private ObservableCollection<LEDStatus> _lstCommLEDs;
        /// <summary>
        /// Starts true so that the first poll reply restarts monitoring. Clean sets it false, and
        /// the full-read branch of Execute sets it back to true.
        /// </summary>
        private bool _isPageActive = true;
        /// <summary>
        /// Read by the full-read branch of Execute. When it is false, that branch also caches the
        /// port DO data and clones the valve data. Nothing in this class sets it.
        /// </summary>
        public bool IsStatusScreen;
        /// <summary>
        /// A DispatcherTimer raises Tick on the dispatcher thread. Each tick only starts the
        /// worker, so the request itself is issued off that thread. The constructor sets the
        /// interval, and StartStatusMonitoring starts the timer.
        /// </summary>
        public readonly DispatcherTimer PeriodicUpDateTimer = new DispatcherTimer();
        /// <summary>
        /// One worker is reused for every poll. The IsBusy check in the tick handler keeps
        /// RunWorkerAsync from being called while a DoWork is still running, which BackgroundWorker
        /// rejects with an exception.
        /// </summary>
        private readonly BackgroundWorker _worker;
        /// <summary>
        /// Set true in DoWork and cleared only by StartStatusMonitoring and
        /// StopPeriodicUpdateTimer. Once a request has been sent, the timer keeps ticking but
        /// DoWork does nothing until the reply handling restarts monitoring.
        /// </summary>
        public bool IsPollInProgress;

        /// <summary>
        /// Field represented the manager
        /// </summary>
        private readonly MasterViewManager _masterManager = new MasterViewManager();

        /// <summary>
        /// Used through its property and also directly in GetBLESTATUS, which pushes the Bluetooth
        /// time and countdown into it on every system LED update.
        /// </summary>
        private DeviceInformationViewModel _deviceInformationControlViewModel;

        /// <summary>
        /// Holds the model spec text from the last ModSpec reply, after Execute has removed its NUL
        /// characters.
        /// </summary>
        private string _modSpecData;


        #endregion

        /// <summary>
        /// Raised through CallBack, with null event data, once a full read has been applied in
        /// Execute.
        /// </summary>
        public event EventHandler StatusForceStatus;

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="StatusViewModel"/> class.
        /// </summary>
        public StatusViewModel()
        {
            // All five child view models must exist before any reply arrives. Execute and the LED
            // builders call into them without null checks.
            ValveStatusControlViewModel = new ValveConfigViewModel();
            DeviceStatusControlViewModel = new PortConfigViewModel();
            LoadControllerModuleControlViewModel = new LoadControllerModuleViewModel();
            DeviceInformationControlViewModel = new DeviceInformationViewModel();
            ForceModeControlViewModel = new ForceModeViewModel();
            // The worker only does work in DoWork. No completion handler is attached, so the reply
            // is handled later through Execute, not when the worker finishes.
            _worker = new BackgroundWorker();
            _worker.DoWork += _worker_DoWork;
            PeriodicUpDateTimer.Tick += PeriodicUpDateTimerTick;
            // Uses TimeSpan(days, hours, minutes, seconds, milliseconds) with 1000 ms, giving one
            // tick per second. The timer is not started here. StartStatusMonitoring starts it.
            PeriodicUpDateTimer.Interval = new TimeSpan(0, 0, 0, 0, 1000);
        }

        #endregion

        /// <summary>
        /// Runs on every tick. A tick that arrives while the previous DoWork is still running is
        /// simply dropped, so ticks never queue up.
        /// </summary>
        private void PeriodicUpDateTimerTick(object sender, EventArgs e)
        {
            if (!_worker.IsBusy)
            {
                _worker.RunWorkerAsync();
            }
        }

        /// <summary>
        /// Runs on a thread pool thread. Because of the IsPollInProgress guard, only the first tick
        /// after monitoring is started or restarted sends a request. Later ticks find the flag set
        /// and return at once.
        /// </summary>
        private void _worker_DoWork(object sender, DoWorkEventArgs e)
        {
            if (!IsPollInProgress)
            {
                IsPollInProgress = true;
                // Marks the master view as polling and resets its command gate. The periodic
                // branch of Execute clears the polling flag and calls Set on the gate when the
                // reply has been applied.
                MasterViewViewModel.Instance._blnIsPollInprogress = true;
                MasterViewViewModel.Instance.commandGate.Reset();
                // Execute routes a reply by comparing its topic with this same localized action
                // text, so setting ActionName before sending determines which branch handles the
                // answer.
                SerialComManager.Instance.ActionName = LanguageHandlerService.GetValue("Action_PeriodicDIPoll");
                Log.Instance.Log(NLog.LogLevel.Info, "Status periodic polling started");
                _statusViewManager.PeriodicUpdate();
            }
        }

        #region Public properties

        public string ModSpecData
        {
            get { return _modSpecData; }
            set
            {
                _modSpecData = value;
                NotifyPropertyChanged("ModSpecData");
            }
        }

        /// <summary>
        /// Besides being bound for display, this view model is filled in Execute through
        /// AssignData, AssignSystemDataPeriodic and AssignCommDataPeriodic. The PROFINET check
        /// there reads its CommData.PortOwner.
        /// </summary>
        public DeviceInformationViewModel DeviceInformationControlViewModel
        {
            get { return _deviceInformationControlViewModel; }
            set
            {
                _deviceInformationControlViewModel = value;
                NotifyPropertyChanged("DeviceInformationControlViewModel");
            }
        }

        public ForceModeViewModel ForceModeControlViewModel
        {
            get { return _forceModeControlViewModel; }
            set
            {
                _forceModeControlViewModel = value;
                NotifyPropertyChanged("ForceModeControlViewModel");
            }
        }

        /// <summary>
        /// Holds four entries, in this order: aux voltage, logic voltage, Bluetooth, device status.
        /// It is null until the first system payload has been handled.
        /// </summary>
        public ObservableCollection<LEDStatus> LstSystemLEDs
        {
            get { return _lstSystemLEDs; }
            set
            {
                _lstSystemLEDs = value;
                NotifyPropertyChanged("LstSystemLEDs");
            }
        }

        /// <summary>
        /// Holds four entries: the two activity LEDs first, then the two network LEDs. It is null
        /// until an Ethernet comm payload has been handled.
        /// </summary>
        public ObservableCollection<LEDStatus> LstCommLEDs
        {
            get { return _lstCommLEDs; }
            set
            {
                _lstCommLEDs = value;
                NotifyPropertyChanged("LstCommLEDs");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is logged in enable.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance is logged in enable; otherwise, <c>false</c>.
        /// </value>
        public bool IsLoggedInEnable
        {
            get { return _isLoggedInEnable; }
            set
            {
                _isLoggedInEnable = value;
                NotifyPropertyChanged("IsLoggedInEnable");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is page active.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance is page active; otherwise, <c>false</c>.
        /// </value>
        public bool IsPageActive
        {
            get { return _isPageActive; }
            set
            {
                _isPageActive = value;
                NotifyPropertyChanged("IsPageActive");
            }
        }

        /// <summary>
        /// Gets or sets the valve status control view model.
        /// </summary>
        /// <value>
        /// The valve status control view model.
        /// </value>
        public ValveConfigViewModel ValveStatusControlViewModel
        {
            get
            {
                return _valveStatusControlViewModel;
            }

            set
            {
                _valveStatusControlViewModel = value;
                NotifyPropertyChanged("ValveStatusControlViewModel");
            }
        }

        /// <summary>
        /// Gets or sets the device status control view model.
        /// </summary>
        /// <value>
        /// The device status control view model.
        /// </value>
        public PortConfigViewModel DeviceStatusControlViewModel
        {
            get
            {
                return _deviceStatusControlViewModel;
            }

            set
            {
                _deviceStatusControlViewModel = value;
                NotifyPropertyChanged("DeviceStatusControlViewModel");
            }
        }

        /// <summary>
        /// Gets or sets the load controller module view model.
        /// </summary>
        /// <value>
        /// The load controller module view model.
        /// </value>
        public LoadControllerModuleViewModel LoadControllerModuleControlViewModel
        {
            get
            {
                return _loadControllerModuleControlViewModel;
            }

            set
            {
                _loadControllerModuleControlViewModel = value;
                NotifyPropertyChanged("LoadControllerModuleControlViewModel");
            }
        }

        /// <summary>
        /// Gets the display port configuration command.
        /// </summary>
        /// <value>
        /// The display port configuration command.
        /// </value>
        public ICommand DisplayPortConfigCommand
        {
            get
            {
                // Created on first access and then cached, so every binding gets the same
                // RelayCommand instance. It is gated at run time by ConfigTabEnabled inside
                // DisplayPortConfig.
                return _displayPortConfigCommand ??
                        (_displayPortConfigCommand = new RelayCommand(DisplayPortConfig));
            }
        }

        /// <summary>
        /// Gets the display valve configuration command.
        /// </summary>
        /// <value>
        /// The display valve configuration command.
        /// </value>
        public ICommand DisplayValveConfigCommand
        {
            get
            {
                // Created lazily and cached like the port command. It calls the private
                // DisplayValveConfig, which also checks ConfigTabEnabled.
                return _displayValveConfigCommand ??
                        (_displayValveConfigCommand = new RelayCommand(DisplayValveConfig));
            }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Clears the poll flag as well as stopping the timer, so that a later
        /// StartStatusMonitoring can poll again. A DoWork that is already running is not cancelled.
        /// </summary>
        public void StopPeriodicUpdateTimer()
        {
            IsPollInProgress = false;
            PeriodicUpDateTimer.Stop();
        }

        public void PortRadioButtonEnable(bool value)
        {
            // Writes straight to the port view model's field-backed view model. No change
            // notification is raised from this class.
            _deviceStatusControlViewModel.ModulePortEnabled = value;
        }

        /// <summary>
        /// Both parts read SerialComManager.Instance.LstObjPayload, so they reflect whatever
        /// payload the last reply left there. The comm LEDs are rebuilt first, then the system
        /// LEDs.
        /// </summary>
        public void AssignLEDStatus()
        {
            AssignCommLEDStatus();
            AssignSystemLEDStatus();
        }

        private void AssignSystemLEDStatus()
        {
            // FirstOrDefault gives null when the payload has no SystemDTO, and the null check
            // below skips the update, so the caller's poll goes on.
            var systemDTO =
                (SystemDTO)
                SerialComManager.Instance.LstObjPayload.Where(x => x.ConfigData.GetType() == typeof(SystemDTO)).
                    Select(x => x.ConfigData).FirstOrDefault();
            if (systemDTO != null)
            {
                // Convert.ToBoolean treats any nonzero status as connected, so a status of 2 gives
                // true. The result goes to the master view's PLC checkbox and to the shared
                // Constants.
                MasterViewViewModel.Instance.PLCIsChecked = Convert.ToBoolean(systemDTO.PLCConnectionStatus);
                Constants.PLCConnectionStatus = Convert.ToBoolean(systemDTO.PLCConnectionStatus);
                // Copies the password reported by the device into the shared Constants on every
                // system update, not only on a full read.
                Constants.Password = systemDTO.Password_20;
                AssignSystemLEDStatus(systemDTO);
            }
        }

        private void AssignCommLEDStatus()
        {
            // Only the Ethernet comm entry is used, and the port description is matched
            // case-insensitively through ToLower. As above, no matching entry gives null.
            var commDTO =
                (CommDTO)
                SerialComManager.Instance.LstObjPayload.Where(x => x.ConfigData.GetType() == typeof(CommDTO) && ((CommDTO)x.ConfigData).PortDescription_20.ToLower() == "ethernet").
                    Select(x => x.ConfigData).FirstOrDefault();
            if (commDTO != null)
            {
                AssignCommLEDStatus(commDTO);
            }
        }

        /// <summary>
        /// Builds all four entries first and adds them only at the end. If any lookup or cast
        /// throws, the exception is logged and swallowed, and the freshly assigned collection stays
        /// empty.
        /// </summary>
        private void AssignCommLEDStatus(CommDTO commDTO)
        {
            try
            {
                if (LstCommLEDs != null)
                {
                    // Clear raises a reset on the old collection for any view still bound to it.
                    // The property is then set to null and to a new collection, and each
                    // assignment raises PropertyChanged.
                    LstCommLEDs.Clear();
                    LstCommLEDs = null;
                }

                LstCommLEDs = new ObservableCollection<LEDStatus>();

                // The network LEDs carry no text, only the placeholder "---", and a colour that
                // NetworkModuleLEDIndicator derives from the link field.
                var net1 = new LEDStatus
                {
                    Description = "---",
                    LEDName = LanguageHandlerService.GetValue("lbl_Net1LED"),
                    Status = NetworkModuleLEDIndicator(commDTO.Network1Link)
                };

                var net2 = new LEDStatus
                {
                    Description = "---",
                    LEDName = LanguageHandlerService.GetValue("lbl_Net2LED"),
                    Status = NetworkModuleLEDIndicator(commDTO.Network2Link)
                };

                // The description casts the raw activity number to NETLINKLED, reads that enum
                // member's description, and looks the result up in the language resources. The
                // same number also picks the colour.
                var netLink1 = new LEDStatus
                {
                    Description = LanguageHandlerService.GetValue(Enums.GetEnumDescription((Enums.NETLINKLED)commDTO.Network1Activity)),
                    LEDName = LanguageHandlerService.GetValue("lbl_Net1Activity"),
                    Status = NetworkLinkIndicator(commDTO.Network1Activity)
                };

                var netLink2 = new LEDStatus
                {
                    Description = LanguageHandlerService.GetValue(Enums.GetEnumDescription((Enums.NETLINKLED)commDTO.Network2Activity)),
                    LEDName = LanguageHandlerService.GetValue("lbl_Net2Activity"),
                    Status = NetworkLinkIndicator(commDTO.Network2Activity)
                };

                // The activity entries are added before the network entries, so a view bound to
                // the list shows them in that order.
                LstCommLEDs.Add(netLink1);
                LstCommLEDs.Add(netLink2);
                LstCommLEDs.Add(net1);
                LstCommLEDs.Add(net2);
            }
            catch (Exception ex)
            {
                Log.Instance.Log(NLog.LogLevel.Error, ex);
            }
        }

        /// <summary>
        /// Follows the same rebuild pattern as the comm LEDs. If building any entry throws, the new
        /// list stays empty and the Bluetooth extension notification at the end is skipped.
        /// </summary>
        private void AssignSystemLEDStatus(SystemDTO systemDTO)
        {
            try
            {
                if (LstSystemLEDs != null)
                {
                    LstSystemLEDs.Clear();
                    LstSystemLEDs = null;
                }
                LstSystemLEDs = new ObservableCollection<LEDStatus>();

                // The voltage text and the description both treat readings from 0 up to just below
                // 1.5 as no supply. The colour comes from the event bits alone.
                var auxVoltage = new LEDStatus
                {
                    LEDName = LanguageHandlerService.GetValue("lbl_AuxVoltage"),
                    VoltageValue = GetAuxVoltageValue(systemDTO),
                    Status = GetAuxPowerStatus(systemDTO),
                    Description = GetAuxPowerDescription(systemDTO)
                };

                // Rounds to two decimals and pads to two integer digits, so 5.3 becomes "05.30 V"
                // and 24.456 becomes "24.46 V". Unlike the aux voltage, there is no no-supply
                // window.
                var logicVoltage = new LEDStatus
                {
                    LEDName = LanguageHandlerService.GetValue("lbl_LogicVoltage"),
                    VoltageValue = Math.Round(systemDTO.LogicVoltage, 2).ToString("00.00") + " V",
                    Status = GetLogicPowerStatus(systemDTO),
                    Description = GetLogicPowerDescription(systemDTO)
                };

                // GetBLESTATUS also updates the device information view model and the master
                // view's remaining Bluetooth time as side effects, so those values refresh
                // together with the LED.
                var bluetooth = GetBLESTATUS(systemDTO);

                // The device status LED has no voltage, so "-" is shown.
                // GetDeviceStatusDescription and GetDeviceStatus each decode the same five event
                // words.
                var deviceStatus = new LEDStatus
                {
                    Description = GetDeviceStatusDescription(systemDTO),
                    LEDName = LanguageHandlerService.GetValue("lbl_DeviceStatus"),
                    Status = GetDeviceStatus(systemDTO),
                    VoltageValue = "-"
                };

                LstSystemLEDs.Add(auxVoltage);
                LstSystemLEDs.Add(logicVoltage);
                LstSystemLEDs.Add(bluetooth);
                LstSystemLEDs.Add(deviceStatus);

                // Reached only when all four entries were built and added.
                MasterViewViewModel.Instance.NotifyBLEExtension();
            }
            catch (Exception ex)
            {
                Log.Instance.Log(NLog.LogLevel.Error, ex);
            }
        }

        /// <summary>
        /// The description and the colour depend on BTConnectionStatus, but the value text depends
        /// on BlueToothStatus. For example, BlueToothStatus 1 with 15 minutes remaining gives
        /// "15min", while 0 gives "-".
        /// </summary>
        public LEDStatus GetBLESTATUS(SystemDTO systemDTO)
        {
            var bluetooth = new LEDStatus();

            bluetooth.Description = systemDTO.BTConnectionStatus == 0
                                         ? LanguageHandlerService.GetValue("dg_Btn_Off")
                                         : LanguageHandlerService.GetValue("msg_BluetoothLEDDescription");
            bluetooth.LEDName = LanguageHandlerService.GetValue("lbl_Bluetooth");
            bluetooth.Status = GetBTConnectionStatus(systemDTO.BTConnectionStatus);
            bluetooth.VoltageValue = systemDTO.BlueToothStatus == 0 ? "-" :
                                         systemDTO.BluetoothRemainingTime.ToString() + "min";
            _deviceInformationControlViewModel.SystemData.BlueToothTime = systemDTO.BlueToothTime;
            _deviceInformationControlViewModel.AssignBlueToothCountDown(systemDTO);
            MasterViewViewModel.Instance.BLERemainingTime = systemDTO.BluetoothRemainingTime.ToString();
            return bluetooth;
        }

        /// <summary>
        /// Enum.Parse on a numeric string also accepts numbers that are not defined in the enum.
        /// Such values, like OFF, fall through to Blue.
        /// </summary>
        private Indicators GetBTConnectionStatus(ushort bTConnectionStatus)
        {
            var state = (Enums.BTConnectionState)Enum.Parse(typeof(Enums.BTConnectionState), bTConnectionStatus.ToString());
            if (state == Enums.BTConnectionState.OFF) return Indicators.Blue;
            if (state == Enums.BTConnectionState.PAIRING) return Indicators.BlueBigWink;
            if (state == Enums.BTConnectionState.ON) return Indicators.BlueSmallWink;
            return Indicators.Blue;
        }

        /// <summary>
        /// Readings from 0 up to but not including 1.5 count as no supply, so 1.49 gives "--.--"
        /// and 1.5 gives "01.50 V". Other values are rounded to two decimals.
        /// </summary>
        private string GetAuxVoltageValue(SystemDTO systemDto)
        {
            if (systemDto.AuxVoltage >= 0 && systemDto.AuxVoltage < 1.5)
                return "--.--";
            return Math.Round(systemDto.AuxVoltage, 2).ToString("00.00") + " V";
        }

        /// <summary>
        /// Picks one message by fixed priority: power bit 3, power bit 0, current bit 0, power bit
        /// 2, then power bit 1. This order must stay in step with GetAuxPowerStatus so that the
        /// text and the colour describe the same condition.
        /// </summary>
        private string GetAuxPowerDescription(SystemDTO systemDto)
        {
            string auxsupply = LanguageHandlerService.GetValue("msg_AuxLEDDescription");

            // The no-supply window is checked before any event bit, so inside it the event words
            // are ignored entirely.
            if (systemDto.AuxVoltage >= 0 && systemDto.AuxVoltage < 1.5)
            {
                auxsupply = LanguageHandlerService.GetValue("msg_AuxLEDDescNoSupVolt");
                return auxsupply;
            }
            var bitsAux_current = Convert.ToString(systemDto.EventAuxCurrent, 2);
            var bitsAux_power = Convert.ToString(systemDto.EventAuxPower, 2);
            var curindexes = PositionIndexes(bitsAux_current, '1');
            var Auxvoltages = PositionIndexes(bitsAux_power, '1');

            // Example: EventAuxPower 9 is binary 1001, which sets bits 3 and 0. Bit 3 is tested
            // first, so the high voltage text wins over low voltage.
            if (Auxvoltages.Count > 0 && Auxvoltages.Contains(3))
            {
                ///High Volts
                auxsupply = LanguageHandlerService.GetValue("msg_HighVolt");
                return auxsupply;
            }
            if (Auxvoltages.Count > 0 && Auxvoltages.Contains(0))
            {
                ///Low Volts
                auxsupply = LanguageHandlerService.GetValue("msg_LowVolt");
                return auxsupply;
            }
            if (curindexes.Count > 0 && curindexes.Contains(0))
            {
                //Current Limit
                auxsupply = LanguageHandlerService.GetValue("msg_HighAuxCurrent");
                return auxsupply;
            }

            // Bits 2 and 3 share the high voltage text, and bits 0 and 1 share the low voltage
            // text. Only the colour from GetAuxPowerStatus tells the red bits 3 and 0 apart from
            // the yellow bits 2 and 1.
            if (Auxvoltages.Count > 0 && Auxvoltages.Contains(2))
            {
                ///High Warning
                auxsupply = LanguageHandlerService.GetValue("msg_HighVolt");
                return auxsupply;
            }
            if (Auxvoltages.Count > 0 && Auxvoltages.Contains(1))
            {
                ///Low Warning
                auxsupply = LanguageHandlerService.GetValue("msg_LowVolt");
                return auxsupply;
            }

            // With none of the checked bits set, the general text loaded at the start is returned.
            // Power bit 4 has a colour but no message of its own, so it also ends here.
            return auxsupply;
        }

        /// <summary>
        /// Uses the fixed priority current bit 1, power bit 0, current bit 0, power bit 2, power
        /// bit 1, matching GetLogicPowerStatus. The default text uses the same resource key as the
        /// aux LED.
        /// </summary>
        private string GetLogicPowerDescription(SystemDTO systemDto)
        {
            string logicsupply = LanguageHandlerService.GetValue("msg_AuxLEDDescription");

            var bitsLogic_current = Convert.ToString(systemDto.EventLogicCurrent, 2);
            var bitsLogic_power = Convert.ToString(systemDto.EventLogicPower, 2);
            var curindexes = PositionIndexes(bitsLogic_current, '1');
            var Logicvoltages = PositionIndexes(bitsLogic_power, '1');

            // Example: EventLogicCurrent 3 sets current bits 0 and 1. Bit 1 is tested first, so
            // the high current text is shown rather than the current limit warning.
            if (curindexes.Count > 0 && curindexes.Contains(1))
            {
                ///High Volts Current
                logicsupply = LanguageHandlerService.GetValue("msg_HighCurrent");
                return logicsupply;
            }
            if (Logicvoltages.Count > 0 && Logicvoltages.Contains(0))
            {
                ///Low Volts power
                logicsupply = LanguageHandlerService.GetValue("msg_LowVolt");
                return logicsupply;
            }

            if (curindexes.Count > 0 && curindexes.Contains(0))
            {
                //Current Limit
                logicsupply = LanguageHandlerService.GetValue("msg_CurLimitWarning");
                return logicsupply;
            }
            ///High Warning
            if (Logicvoltages.Count > 0 && Logicvoltages.Contains(2))
            {
                logicsupply = LanguageHandlerService.GetValue("msg_HighVolt");
                return logicsupply;
            }
            ///Low Warning
            if (Logicvoltages.Count > 0 && Logicvoltages.Contains(1))
            {
                logicsupply = LanguageHandlerService.GetValue("msg_LowVolt");
                return logicsupply;
            }

            return logicsupply;
        }

        /// <summary>
        /// Tests the five event words in one fixed priority list, and the first set bit decides the
        /// message. GetDeviceStatus runs the same list in the same order for the colour, so any
        /// change here must be mirrored there.
        /// </summary>
        private string GetDeviceStatusDescription(SystemDTO systemDto)
        {
            string devicestatus = LanguageHandlerService.GetValue("enum_ObjStatus_Normal");
            var bitsCo = Convert.ToString(systemDto.EventCoProc, 2);
            var bitsTemp = Convert.ToString(systemDto.EventTemperature, 2);
            var bitsnet = Convert.ToString(systemDto.EventNetwork, 2);
            var bitsiolink = Convert.ToString(systemDto.EventIOLink, 2);
            var bitsValve = Convert.ToString(systemDto.EventValve, 2);
            var indexesco = PositionIndexes(bitsCo, '1');
            var indexestem = PositionIndexes(bitsTemp, '1');
            var indexesnet = PositionIndexes(bitsnet, '1');
            var indexesiolk = PositionIndexes(bitsiolink, '1');
            var indexesval = PositionIndexes(bitsValve, '1');

            // Example: EventCoProc 258 is binary 100000010, which sets bits 1 and 8. Bit 8 is
            // tested first, so the factory reset text is returned and the backplane check is never
            // reached.
            if (indexesco.Count > 0 && indexesco.Contains(8))
            {
                ///Factory Reset  
                devicestatus = LanguageHandlerService.GetValue("msg_FactoryResetInprogress");
                return devicestatus;
            }
            if (indexesco.Count > 0 && indexesco.Contains(1))
            {
                ///Backplane fault
                devicestatus = LanguageHandlerService.GetValue("msg_Backplane_InitFail");
                return devicestatus;
            }
            if (indexesco.Count > 0 && indexesco.Contains(2))
            {
                ///B40 fault
                devicestatus = LanguageHandlerService.GetValue("msg_B40_InitFail");
                return devicestatus;
            }
            if (indexesco.Count > 0 && indexesco.Contains(0))
            {
                ///ModSpec fault
                devicestatus = LanguageHandlerService.GetValue("msg_ModSpecMismatch");
                return devicestatus;
            }
            if (indexesco.Count > 0 && indexesco.Contains(3))
            {
                ///Database fault
                devicestatus = LanguageHandlerService.GetValue("msg_DBInitFail");
                return devicestatus;
            }
            if (indexesco.Count > 0 && indexesco.Contains(5))
            {
                ///CommBreak fault
                devicestatus = LanguageHandlerService.GetValue("msg_CommBreak_Fault");
                return devicestatus;
            }
            if (indexestem.Count > 0 && indexestem.Contains(1))
            {
                ///Temperature High
                devicestatus = LanguageHandlerService.GetValue("msg_HighTemp");
                return devicestatus;
            }
            if (indexesval.Count > 0 && indexesval.Contains(1))
            {
                ///SHort circuit
                devicestatus = LanguageHandlerService.GetValue("msg_ValveShortCkt");
                return devicestatus;
            }
            if (indexesval.Count > 0 && indexesval.Contains(3))
            {
                ///EEPROM Corrupt
                devicestatus = LanguageHandlerService.GetValue("msg_EEPROMCorrupt");
                return devicestatus;
            }
            if (indexesval.Count > 0 && indexesval.Contains(4))
            {
                ///SPI Communcation Fault
                devicestatus = LanguageHandlerService.GetValue("msg_SPIComm_ValveDriver_Fault");
                return devicestatus;
            }
            if (indexesval.Count > 0 && indexesval.Contains(5))
            {
                ///I2C Communcation Fault
                devicestatus = LanguageHandlerService.GetValue("msg_I2CComm_Fault");
                return devicestatus;
            }
            if (indexesiolk.Count > 0 && indexesiolk.Contains(7))
            {
                ///Ext flash corrupt
                devicestatus = LanguageHandlerService.GetValue("msg_ExtFlashCorrupt");
                return devicestatus;
            }
            if (indexesiolk.Count > 0 && indexesiolk.Contains(8))
            {
                ///Comm ADC Fault
                devicestatus = LanguageHandlerService.GetValue("msg_CommADC_fault");
                return devicestatus;
            }
            if (indexesiolk.Count > 0 && indexesiolk.Contains(9))
            {
                ///IOLInk(Master) SPI Fault
                devicestatus = LanguageHandlerService.GetValue("msg_SPIComm_IOLinkTrans_Fault");
                return devicestatus;
            }
            if (indexesiolk.Count > 0 && indexesiolk.Contains(10))
            {
                ///IOLInk(Slave) SPI Fault
                devicestatus = LanguageHandlerService.GetValue("msg_USRTComm_IOLinkTrans_fault");
                return devicestatus;
            }
            // From here the list continues with coprocessor bits 7 and 6, network bit 0,
            // coprocessor bit 4, temperature bit 0, valve bit 2 and IO-Link bits 4 to 6. These
            // rank below all the bits tested above.
            if (indexesco.Count > 0 && indexesco.Contains(7))
            {
                ///Invalid Comm Config
                devicestatus = LanguageHandlerService.GetValue("msg_InvalidConfig_PLC");
                return devicestatus;
            }
            if (indexesco.Count > 0 && indexesco.Contains(6))
            {
                ///SPI Comm B40 warning
                devicestatus = LanguageHandlerService.GetValue("msg_SPIComm_B40_Warning");
                return devicestatus;
            }
            if (indexesnet.Count > 0 && indexesnet.Contains(0))
            {
                ///Model Spec rotory warning
                devicestatus = LanguageHandlerService.GetValue("enum_ModelSpecStatus_Rotory");
                return devicestatus;
            }
            if (indexesco.Count > 0 && indexesco.Contains(4))
            {
                ///Comm Break
                devicestatus = LanguageHandlerService.GetValue("msg_CommBreak");
                return devicestatus;
            }
            if (indexestem.Count > 0 && indexestem.Contains(0))
            {
                ///Temperature with in range
                devicestatus = LanguageHandlerService.GetValue("msg_TempWithInRange");
                return devicestatus;
            }
            if (indexesval.Count > 0 && indexesval.Contains(2))
            {
                ///Valve communcation warning
                devicestatus = LanguageHandlerService.GetValue("msg_SPIComm_ValveDriver_Warning");
                return devicestatus;
            }
            if (indexesiolk.Count > 0 && indexesiolk.Contains(4))
            {
                ///IO Config Mismatch
                devicestatus = LanguageHandlerService.GetValue("msg_IOConfigMismatch");
                return devicestatus;
            }
            if (indexesiolk.Count > 0 && indexesiolk.Contains(5))
            {
                ///CommADC Warning
                devicestatus = LanguageHandlerService.GetValue("msg_CommADC_Warning");
                return devicestatus;
            }
            if (indexesiolk.Count > 0 && indexesiolk.Contains(6))
            {
                //IO Link Trans warning
                devicestatus = LanguageHandlerService.GetValue("msg_IOLinkTrans_Warning");
                return devicestatus;
            }
            // Tested last, so the system error text appears only when none of the earlier bits in
            // any of the five words is set.
            if (indexesco.Count > 0 && indexesco.Contains(31))
            {
                ///System Error
                devicestatus = LanguageHandlerService.GetValue("msg_SystemError");
                return devicestatus;
            }
            // With no tested bit set in any word, the normal status text from the start is
            // returned.
            return devicestatus;
        }

        /// <summary>
        /// Decodes only the event bits and, unlike the description, does not check the voltage
        /// window. A no-supply reading with no event bits therefore shows Green.
        /// </summary>
        private Indicators GetAuxPowerStatus(SystemDTO systemDto)
        {
            var bitsAux_power = Convert.ToString(systemDto.EventAuxPower, 2);
            var bitsAux_current = Convert.ToString(systemDto.EventAuxCurrent, 2);

            var Auxvoltages = PositionIndexes(bitsAux_power, '1');
            var curindexes = PositionIndexes(bitsAux_current, '1');

            if (Auxvoltages.Count > 0 && Auxvoltages.Contains(3))///High Volts
                return Indicators.Red;
            if (Auxvoltages.Count > 0 && Auxvoltages.Contains(0))///Low Volts
                return Indicators.Red;
            if (curindexes.Count > 0 && curindexes.Contains(0))//Current Limit
                return Indicators.YellowFlashing;

            if (Auxvoltages.Count > 0 && Auxvoltages.Contains(2))///High Warning
                return Indicators.Yellow;
            if (Auxvoltages.Count > 0 && Auxvoltages.Contains(1))///Low Warning
                return Indicators.Yellow;
            // Power bit 4 is tested after both warnings, so a warning bit set together with bit 4
            // shows Yellow rather than Red.
            if (Auxvoltages.Count > 0 && Auxvoltages.Contains(4))///Both Voltages during power ON
                return Indicators.Red;
            return Indicators.Green;

        }

        /// <summary>
        /// Follows the same priority as GetLogicPowerDescription. Current bit 1 flashes yellow and
        /// outranks a red low voltage on power bit 0.
        /// </summary>
        private Indicators GetLogicPowerStatus(SystemDTO systemDto)
        {
            var bitsLogic_power = Convert.ToString(systemDto.EventLogicPower, 2);
            var bitsLogic_current = Convert.ToString(systemDto.EventLogicCurrent, 2);

            var curindexes = PositionIndexes(bitsLogic_current, '1');
            var Logicvoltages = PositionIndexes(bitsLogic_power, '1');

            if (curindexes.Count > 0 && curindexes.Contains(1))///High Volts
                return Indicators.YellowFlashing;
            if (Logicvoltages.Count > 0 && Logicvoltages.Contains(0))///Low Volts
                return Indicators.Red;
            if (curindexes.Count > 0 && curindexes.Contains(0))//Current Limit
                return Indicators.YellowBigWink;
            if (Logicvoltages.Count > 0 && Logicvoltages.Contains(2))///High Warning
                return Indicators.Yellow;
            if (Logicvoltages.Count > 0 && Logicvoltages.Contains(1))///Low Warning
                return Indicators.Yellow;
            return Indicators.Green;

        }

        /// <summary>
        /// Maps the same ranked bit list as GetDeviceStatusDescription to colours. Factory reset
        /// and temperature bit 0 both give BlueFlashing, bit 31 gives Magenta, and no set bit gives
        /// Green.
        /// </summary>
        private Indicators GetDeviceStatus(SystemDTO systemDto)
        {
            var bitsCo = Convert.ToString(systemDto.EventCoProc, 2);
            var bitsTemp = Convert.ToString(systemDto.EventTemperature, 2);
            var bitsnet = Convert.ToString(systemDto.EventNetwork, 2);
            var bitsiolink = Convert.ToString(systemDto.EventIOLink, 2);
            var bitsValve = Convert.ToString(systemDto.EventValve, 2);
            var indexesco = PositionIndexes(bitsCo, '1');
            var indexestem = PositionIndexes(bitsTemp, '1');
            var indexesnet = PositionIndexes(bitsnet, '1');
            var indexesiolk = PositionIndexes(bitsiolink, '1');
            var indexesval = PositionIndexes(bitsValve, '1');

            if (indexesco.Count > 0 && indexesco.Contains(8))///Factory Reset  
                return Indicators.BlueFlashing;
            if (indexesco.Count > 0 && indexesco.Contains(1))///Backplane fault
                return Indicators.Red;
            if (indexesco.Count > 0 && indexesco.Contains(2))///B40 fault
                return Indicators.Red;
            if (indexesco.Count > 0 && indexesco.Contains(0))///ModSpec fault
                return Indicators.Yellow;
            if (indexesco.Count > 0 && indexesco.Contains(3))///Database fault
                return Indicators.Yellow;
            if (indexesco.Count > 0 && indexesco.Contains(5))///CommBreak fault
                return Indicators.Yellow;
            // Temperature bit 1 uses YellowFastWink, a colour not used by any other bit here, and
            // it ranks above every valve and IO-Link bit.
            if (indexestem.Count > 0 && indexestem.Contains(1))///Temperature High
                return Indicators.YellowFastWink;
            if (indexesval.Count > 0 && indexesval.Contains(1))///SHort circuit
                return Indicators.Yellow;
            if (indexesval.Count > 0 && indexesval.Contains(3))///EEPROM Corrupt
                return Indicators.YellowFlashing;
            if (indexesval.Count > 0 && indexesval.Contains(4))///SPI Communcation Fault
                return Indicators.YellowFlashing;
            if (indexesval.Count > 0 && indexesval.Contains(5))///I2C Communcation Fault
                return Indicators.YellowFlashing;
            if (indexesiolk.Count > 0 && indexesiolk.Contains(7))///Ext Flash Corrupt
                return Indicators.YellowFlashing;
            if (indexesiolk.Count > 0 && indexesiolk.Contains(8))///Comm ADC Fault
                return Indicators.YellowFlashing;
            if (indexesiolk.Count > 0 && indexesiolk.Contains(9))///IOLInk(Master) SPI Fault
                return Indicators.YellowFlashing;
            if (indexesiolk.Count > 0 && indexesiolk.Contains(10))///IOLInk(Slave) SPI Fault
                return Indicators.YellowFlashing;
            if (indexesco.Count > 0 && indexesco.Contains(7))///Invalid Comm Config
                return Indicators.YellowSmallWink;
            if (indexesco.Count > 0 && indexesco.Contains(6))///SPI Comm B40 warning
                return Indicators.YellowBigWink;
            if (indexesnet.Count > 0 && indexesnet.Contains(0))///Model Spec rotory warning
                return Indicators.GreenFlashing;
            if (indexesco.Count > 0 && indexesco.Contains(4))///Comm Break
                return Indicators.RedFlashing;
            if (indexestem.Count > 0 && indexestem.Contains(0))///Temperature with in range
                return Indicators.BlueFlashing;
            if (indexesval.Count > 0 && indexesval.Contains(2))///Valve communcation warning
                return Indicators.YellowBigWink;
            if (indexesiolk.Count > 0 && indexesiolk.Contains(4))///IO Config Mismatch
                return Indicators.Yellow;
            if (indexesiolk.Count > 0 && indexesiolk.Contains(5))///CommADC Warning
                return Indicators.YellowBigWink;
            if (indexesiolk.Count > 0 && indexesiolk.Contains(6))///IO Link Trans warning
                return Indicators.YellowBigWink;
            if (indexesco.Count > 0 && indexesco.Contains(31))///System Error
                return Indicators.Magenta;
            return Indicators.Green;
        }

        /// <summary>
        /// This method will return starting to ending index of 1's available in string
        /// </summary>
        /// <param name="stringvalue"></param>
        /// <param name="charvalue"></param>
        /// <returns></returns>
        private List<int> PositionIndexes(string stringvalue, Char charvalue)
        {
            var indexlist = new List<int>();
            try
            {
                var builder = new System.Text.StringBuilder();
                // Convert.ToString(value, 2) writes the most significant bit first, so reversing
                // the text puts bit n at index n. For example, 10 gives "1010", which reverses to
                // "0101".
                for (var i = stringvalue.Length - 1; i >= 0; i--)
                {
                    builder = builder.Append(stringvalue[i]);
                }
                char[] charsequence = builder.ToString().ToCharArray();
                // Scanning from the end adds the indexes in descending order, so 10 yields [3, 1].
                // Callers only use Contains, so the order has no effect. A value of 0 gives "0"
                // and an empty list.
                for (int i = charsequence.Length - 1; i >= 0; i--)
                {
                    if (charsequence[i] == charvalue)
                    {
                        indexlist.Add(i);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception, such as a null input string, is logged, and the list found so far
                // is returned. Callers then treat the bits as not set.
                Log.Instance.Log(NLog.LogLevel.Error, ex);
            }
            return indexlist;
        }

        /// <summary>
        /// assigns the module mode
        /// </summary>
        private void AssignModuleMode()
        {
            try
            {
                // Both reboot flags are cleared first, so they describe only the current payload,
                // even if the method returns early or an exception is logged.
                Constants.ValveRebootStatus = false;
                Constants.IORebootStatus = false;
                var lstModules = new List<ModuleDTO>();
                var objModuleList =
                (from x in
                     SerialComManager.Instance.LstObjPayload
                 where x.ConfigData.GetType() == typeof(ModuleDTO)
                 select x.ConfigData).ToList();

                lstModules.Clear();
                // Casts each config object back to ModuleDTO. The type filter above keeps only
                // ModuleDTO entries, so the as cast yields no nulls.
                lstModules = (from BaseDTO p in objModuleList select p as ModuleDTO).ToList();

                // A valve module in BOOT mode takes priority. The warning is shown and the method
                // returns, so the I/O check and IORebootStatus are skipped.
                if (lstModules.Where(x => x.ModuleType == (byte)Enums.MODULETYPE.VALVE && x.ModuleMode == (byte)Enums.MODULEMODE.BOOT).Any())
                {
                    CustomMessageBox.Show(LanguageHandlerService.GetValue("wng_Msg_ValveBoot"), MessageBoxButton.OK, CustomMessageBox.MessageBoxImage.Warning);
                    Constants.ValveRebootStatus = true;
                    return;
                }
                // Covers the three IO-Link module types. Only the first match of any of them
                // matters, since Any stops at one, and a single warning is shown however many
                // modules are in boot mode.
                if (lstModules.Where(x => x.ModuleType == (byte)Enums.MODULETYPE.IOLINK_A || x.ModuleType == (byte)Enums.MODULETYPE.IOLINK_B || x.ModuleType == (byte)Enums.MODULETYPE.IOLINK_B_AUX).Where(x => x.ModuleMode == (byte)Enums.MODULEMODE.BOOT).Any())
                {
                    CustomMessageBox.Show(LanguageHandlerService.GetValue("wng_Msg_IOBoot"), MessageBoxButton.OK, CustomMessageBox.MessageBoxImage.Warning);
                    Constants.IORebootStatus = true;
                }
            }
            catch (Exception ex)
            {
                Log.Instance.Log(NLog.LogLevel.Error, ex);
            }
        }

        /// <summary>
        /// Codes 1 to 3 all map to GreenFlashing. Any code other than 0 to 3 gives Blue.
        /// </summary>
        private Indicators ModuleIndicator(int modStatus)
        {
            if (modStatus == 0)
                return Indicators.Green;
            if (modStatus == 1)
                return Indicators.GreenFlashing;
            if (modStatus == 2)
                return Indicators.GreenFlashing;
            if (modStatus == 3)
                return Indicators.GreenFlashing;
            return Indicators.Blue;
        }

        private Indicators NetworkModuleLEDIndicator(int networkStatus)
        {
            // 1	Init/Fault Mode
            // 2	Configuration Mode 
            // 3	Idle Mode 
            // 4	Online Mode
            // 5	Fatal Error Mode
            if (networkStatus == 1)
                return Indicators.Blue;
            if (networkStatus == 2)
                return Indicators.Green;
            if (networkStatus == 3)
                return Indicators.GreenFlashing;
            if (networkStatus == 4)
                return Indicators.Red;
            if (networkStatus == 5)
                return Indicators.Yellow;
            // Any value outside 1 to 5, including 0, falls back to Blue, the same colour as code
            // 1.
            return Indicators.Blue;
        }

        private Indicators NetworkLinkIndicator(int networkStatus)
        {
            //NETLINKLED
            //NO_ACTIVITY
            //LINK100
            //ACTIVITY100
            //LINK10
            //ACTIVITY10
            if (networkStatus == 1)
                return Indicators.Blue;//NO_ACTIVITY
            if (networkStatus == 2)
                return Indicators.Green;//LINK100
            if (networkStatus == 3)
                return Indicators.GreenFlashing;//ACTIVITY100
            if (networkStatus == 4)
                return Indicators.RedFlashing;//LINK10
            if (networkStatus == 5)
                return Indicators.YellowSmallWink;//ACTIVITY10
            // As with the network LED, unlisted values, including 0, show Blue like the
            // no-activity code 1.
            return Indicators.Blue;
        }

        /// <summary>
        /// Passes null as the event data, so handlers of StatusForceStatus must not use their
        /// EventArgs argument.
        /// </summary>
        private void CallBack()
        {
            if (StatusForceStatus != null)
                StatusForceStatus(this, null);
        }

        #endregion

        #region IViewModel implementation

        /// <summary>
        /// Executes the action when responce comes from davice
        /// </summary>
        /// <param name="args">The DataEventArgs.</param>
        public void Execute(ref DataEventArgs args)
        {
            // The reply topic is compared with localized action texts from LanguageHandlerService,
            // the same keys used when ActionName is set before each request. Any topic that
            // matches none of them is handled as a full read. Any exception is logged, and the
            // rest of the branch is skipped.
            try
            {
                if (args.Topic == LanguageHandlerService.GetValue("Action_PeriodicDIPoll"))
                {
                    Log.Instance.Log(NLog.LogLevel.Info, "Status periodic polling Ended");
                    // The periodic branch refreshes the port, valve and IO configuration data and
                    // the LEDs, but not the controller module view model, which only the full read
                    // updates.
                    DeviceStatusControlViewModel.AssignData();
                    ValveStatusControlViewModel.AssignData();
                    MasterViewViewModel.Instance.IOConfigDataContext.AssignData();

                    AssignLEDStatus();
                    DeviceInformationControlViewModel.AssignSystemDataPeriodic();
                    DeviceInformationControlViewModel.AssignCommDataPeriodic();
                    Constants.StatusBarStatus = "";
                    Log.Instance.Log(NLog.LogLevel.Info, "Status periodic polling data populated");
                    // The poll flag is cleared before monitoring restarts. StartStatusMonitoring
                    // then clears IsPollInProgress, so the next tick sends a new request.
                    MasterViewViewModel.Instance._blnIsPollInprogress = false;
                    if (IsPageActive)
                    {
                        // Monitoring restarts only while the page is active. After Clean, a late
                        // reply is still applied, but no further poll is scheduled.
                        StartStatusMonitoring();
                    }
                    // The gate is set even when the page is inactive, which releases the Reset
                    // made in DoWork once the reply has been applied.
                    MasterViewViewModel.Instance.commandGate.Set();
                }
                else
                {
                    if (args.Topic == LanguageHandlerService.GetValue("Action_ReadModSpecData"))
                    {
                        if (!string.IsNullOrEmpty(args.ModSpecData))
                        {
                            // Removes every NUL character from the text. A null or empty reply
                            // leaves the previous ModSpecData in place.
                            ModSpecData = args.ModSpecData.Replace("\0", string.Empty);
                        }
                        // For the PROFINET port owner the progress dialog stays open until the
                        // station name reply arrives and closes it.
                        if (DeviceInformationControlViewModel.CommData.PortOwner == (int)Enums.PORTOWNER.PROFINET)
                        {
                            // Returning here skips both the progress close and the monitoring
                            // restart. The station name reply handles both.
                            ReadStationName();
                            return;
                        }
                        else
                        {
                            // Owners other than PROFINET close the progress dialog here and fall
                            // through to the monitoring restart below.
                            MasterViewViewModel.Instance.CloseProgress();
                        }

                    }
                    else if (args.Topic == LanguageHandlerService.GetValue("Action_ReadStationNameForStatus"))
                    {
                        // After the name is applied and the dialog closed, control falls through
                        // to the monitoring restart at the end of Execute.
                        DeviceInformationControlViewModel.StationName = args.StationName;
                        DeviceInformationControlViewModel.AssignDeviceName();
                        MasterViewViewModel.Instance.CloseProgress();
                    }
                    else
                    {
                        // The full read returns before the restart at the end. Polling therefore
                        // begins only after the model spec reply, or the station name reply for
                        // PROFINET, has come back.
                        IsPageActive = true;
                        Constants.StatusBarStatus = "";
                        MasterViewViewModel.Instance._blnIsPollInprogress = false;
                        // Here the gate is set before the data is assigned, unlike the periodic
                        // branch, where it is set last.
                        MasterViewViewModel.Instance.commandGate.Set();

                        DeviceInformationControlViewModel.AssignData();

                        AssignLEDStatus();

                        LoadControllerModuleControlViewModel.AssignData();
                        DeviceStatusControlViewModel.AssignData();
                        MasterViewViewModel.Instance.IOConfigDataContext.AssignData();
                        ValveStatusControlViewModel.AssignData();

                        // The module status read from the device information is checked after its
                        // AssignData. A rotary OK or not-plugged state shows a warning dialog but
                        // does not stop the rest of the branch.
                        if (DeviceInformationControlViewModel.SystemData.ModuleStatus == Convert.ToInt32(Enums.MODELSPECSTATUS.ROTERY_OK) ||
                           DeviceInformationControlViewModel.SystemData.ModuleStatus == Convert.ToInt32(Enums.MODELSPECSTATUS.NOTPLUGGED))
                        {
                            CustomMessageBox.Show(LanguageHandlerService.GetValue("wng_Msg_ModuleErrorConfiguration"), MessageBoxButton.OK, CustomMessageBox.MessageBoxImage.Warning);
                        }

                        if (!IsStatusScreen)
                        {
                            DeviceStatusControlViewModel.CacheDOData();
                            ValveStatusControlViewModel.CloneCurrentData();
                        }

                        // Enables the port and valve configuration commands, which do nothing
                        // until this flag is true.
                        MasterViewViewModel.Instance.ConfigTabEnabled = true;


                        // Order matters: boot-mode warnings first, then the StatusForceStatus
                        // event, then the model spec request, which starts the reply chain that
                        // finally restarts polling.
                        AssignModuleMode();
                        CallBack();
                        ReadModSpecData();

                        if (Constants.blnIsBTChecked)
                        {
                            // When Bluetooth is checked, the master view's extend timer
                            // notification is cleared on every full read.
                            MasterViewViewModel.Instance.isExtendTimerNotified = false;
                        }
                        return;
                    }
                    // Reached from the model spec branch for owners other than PROFINET and from
                    // the station name branch, never from the full-read branch, which returns
                    // earlier.
                    if (IsPageActive)
                    {
                        StartStatusMonitoring();
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Instance.Log(NLog.LogLevel.Error, ex);
            }
        }

        #endregion

        /// <summary>
        /// Always clears the poll flag, but starts the timer only when it is not already running
        /// and the login window is not open. While login is open, the flag is reset but no polling
        /// happens.
        /// </summary>
        public void StartStatusMonitoring()
        {
            IsPollInProgress = false;
            if (!PeriodicUpDateTimer.IsEnabled && !MasterViewViewModel.Instance._blnIsLoginWindow)
            {
                PeriodicUpDateTimer.Start();
            }
        }

        /// <summary>
        /// ActionName is set before sending, so the reply is routed to the model spec branch of
        /// Execute.
        /// </summary>
        private void ReadModSpecData()
        {
            SerialComManager.Instance.ActionName = LanguageHandlerService.GetValue("Action_ReadModSpecData");
            SerialComManager.Instance.SendModelSpecCommand(Enums.CMDID.MODSPEC_REQUEST);
        }

        /// <summary>
        /// Sends the station name request with an empty payload. Execute handles the reply under
        /// the station name topic and then restarts monitoring.
        /// </summary>
        public void ReadStationName()
        {
            SerialComManager.Instance.ActionName = LanguageHandlerService.GetValue("Action_ReadStationNameForStatus");
            List<byte> lstPayload = new List<byte>();
            SerialComManager.Instance.SendCommand(ref lstPayload, Enums.CMDID.READ_STATIONNAME_PARAM);
        }

        #region Private Methods

        /// <summary>
        /// Displays the port configuration.
        /// </summary>
        public void DisplayPortConfig()
        {
            // Does nothing until a full read has set ConfigTabEnabled. Otherwise it stops polling
            // and marks the page inactive before switching to the port configuration view, so
            // in-flight replies cannot restart the timer.
            try
            {
                if (MasterViewViewModel.Instance.ConfigTabEnabled)
                {
                    StopPeriodicUpdateTimer();
                    Clean();
                    MasterViewViewModel.Instance.PortConfigMenuItem();
                }
            }
            catch (Exception ex)
            {
                Log.Instance.Log(NLog.LogLevel.Error, ex, ex.Message);
            }
        }

        /// <summary>
        /// Only the SYSTEM entry of the ack list decides between the success and error dialogs.
        /// ActionName is restored to the periodic poll action even when the list is null or empty.
        /// </summary>
        public void VerifyACKData(ref DataEventArgs args)
        {
            try
            {
                if (args.LstAckPayload != null && args.LstAckPayload.Count > 0)
                {
                    // First throws when there is no SYSTEM entry in the ack list. The exception is
                    // logged and ActionName is not reset.
                    var response = args.LstAckPayload.First(x => x.ObjCode == (int)Enums.ConfigurationObject.SYSTEM);
                    if (response.AckOrNack == (int)Enums.ACKNACK.ACK)
                    {
                        SaveStatusAck();
                    }
                    else
                    {
                        SaveStatusNack(response);
                    }
                }

                // Restoring ActionName sends the following replies back to the periodic branch of
                // Execute instead of an earlier write action.
                SerialComManager.Instance.ActionName = LanguageHandlerService.GetValue("Action_PeriodicDIPoll");
            }
            catch (Exception ex)
            {
                Log.Instance.Log(NLog.LogLevel.Error, ex, ex.Message);
            }
        }

        /// <summary>
        /// Static, so it touches only the shared status bar and the dialog. It shows the
        /// password-saved text on success.
        /// </summary>
        public static void SaveStatusAck()
        {
            Constants.StatusBarStatus = LanguageHandlerService.GetValue("msg_SavedSuccessfully");
            CustomMessageBox.Show(LanguageHandlerService.GetValue("msg_PwdSaveSuccess"), MessageBoxButton.OK, CustomMessageBox.MessageBoxImage.Information);
        }

        public static void SaveStatusNack(WriteDataResponseFrame response)
        {
            // Only the second error code byte is mapped to the enum. The index throws on an empty
            // list.
            var err = (Enums.ErrorCode)Enum.Parse(typeof(Enums.ErrorCode), response.ErrorCode[1].ToString());
            // The parsed error code's enum description is looked up in the language resources once
            // for the status bar and again for the error dialog.
            Constants.StatusBarStatus = LanguageHandlerService.GetValue(Enums.GetEnumDescription(err));
            CustomMessageBox.Show(LanguageHandlerService.GetValue("err_Msg_SaveError"), LanguageHandlerService.GetValue(Enums.GetEnumDescription(err)), MessageBoxButton.OK, CustomMessageBox.MessageBoxImage.Error);
        }

        /// <summary>
        /// Displays the valve configuration.
        /// </summary>
        private void DisplayValveConfig()
        {
            // Mirrors DisplayPortConfig but switches to the valve configuration view. It is
            // reached only through DisplayValveConfigCommand.
            try
            {
                if (MasterViewViewModel.Instance.ConfigTabEnabled)
                {
                    StopPeriodicUpdateTimer();
                    Clean();
                    MasterViewViewModel.Instance.ValveConfigMenuItem();
                }
            }
            catch (Exception ex)
            {
                Log.Instance.Log(NLog.LogLevel.Error, ex, ex.Message);
            }
        }

        /// <summary>
        /// Cleans.
        /// </summary>
        public bool Clean()
        {
            // Marks the page inactive before stopping the timer, so a reply already in flight is
            // still applied but does not restart polling. It always returns true.
            IsPageActive = false;

            StopPeriodicUpdateTimer();
            return true;
        }

        #endregion
    }
}
