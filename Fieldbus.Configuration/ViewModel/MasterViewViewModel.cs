/*
 * Runs the main window of a fieldbus configuration tool. It owns one view model per page, sends
 * device reads through MasterViewManager and SerialComManager, and routes each device reply to the
 * view model registered for its topic in _dictActions. A menu command first asks the current
 * page's Clean whether it may be left, then shows the wait cursor. It builds a Task that names the
 * action, pauses competing polling and sends the read; StartMenuItemTask then starts that task at
 * once or holds it for the device-mode release reply. Replies arrive in
 * SerialCommAdapter_AssignDataEvent, which calls the handler's Execute and then decides whether
 * UIContent switches. A 4 s connection check, a 12 s session keep-alive and a 1 s Bluetooth
 * countdown share the link, coordinated through IsPollInProgress, deviceMode and IsConfigEnabled;
 * on connect, the session ID reply leads to the serial number read, then the events file read,
 * then the home page.
 */
using Fieldbus.Common.Common;
using Fieldbus.Configuration.LanguageResource;
using Fieldbus.Configuration.View;
using Fieldbus.Configuration.View.CommonControls;
using Fieldbus.Configuration.ViewModel.CommonControlsViewModel;
using Fieldbus.Communication;
using Fieldbus.CommunicationManager;
using Fieldbus.ConfigurationManager;
using Fieldbus.DAL;
using Fieldbus.DAL.Constants;
using Fieldbus.DAL.DTO;
using Fieldbus.LogUtility;
using NLog;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Runtime.CompilerServices;
using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using System.Web.Script.Serialization;
using System.Windows;
using System.Resources;
using System.Windows.Input;
using System.Windows.Threading;
using Microsoft.Win32;
using System.Configuration;
using System.Windows.Controls;
using System.Windows.Resources;
using static Fieldbus.DAL.Constants.Enums;

namespace Fieldbus.Configuration.ViewModel

{
    /// <summary>
    /// Master view view model
    /// </summary>
    public class MasterViewViewModel : ViewModelBase, IViewModel
    {
        #region "Private Members"    
        /// <summary>
        /// Page currently shown. Set it only through UIContent, so that the tab and device-mode
        /// flags follow each change.
        /// </summary>
        private IViewModel _uiContent;
        private ValveConfigViewModel _valveConfigControlViewModel;
        public PortConfigViewModel _portConfigControlViewModel;
        private SystemConfigViewModel _systemConfigControlViewModel;
        public StatusViewModel _statusControlViewModel;
        public ForceModeViewModel _forceControlViewModel;
        private HomeViewModel _homeControlViewModel;
        private LogsViewModel _logsControlViewModel;
        private NodeConfigViewModel _nodeConfigControlViewModel;
        private IODDConfigViewModel _ioddConfigViewModel;
        private ICommand _bleExtendTimerCommand;
        private ICommand _valveConfigMenuCommand;
        private ICommand _homeMenuCommand;
        private ICommand _helpMenuCommand;
        private ICommand _exitCommand;
        private ICommand _minimizeCommand;
        private ICommand _maximizeCommand;
        private ICommand _communicationSettingsMenuCommand;
        private ICommand _statusCommand;
        private ICommand _forceModeCommand;
        private ICommand _portConfigMenuCommand;
        private ICommand _systemConfigCommand;
        private ICommand _nodeConfigCommand;
        private ICommand _iODDConfigCommand;
        private ICommand _errorsMenuCommand;
        private ICommand _eventsMenuCommand;
        private ICommand _warningsMenuCommand;
        private ICommand _debugMenuCommand;
        private ICommand _debugMenuKeyCommand;
        private bool _homeTabVisibility;
        private bool _logTabVisibility;
        private bool _configurationTabVisibility;
        private bool _statusTabVisibility;
        private bool _forceModeTabVisibility;
        private bool _displayConnectionStatus;
        private bool _isDebug;
        /// <summary>
        /// Help window. It is created on first use and afterwards only hidden, so later opens reuse
        /// the same window and its browser.
        /// </summary>
        public View.HelpViewer view;
        private string _statusBarText;
        public CommunicationSettingsViewModel CommSettingsViewModel;
        private bool _masterViewEnabled;
        private bool _configEnabled = true;
        /// <summary>
        /// Backing field of the shared instance that Instance creates on first access.
        /// </summary>
        private static MasterViewViewModel _instance;
        /// <summary>
        /// Mode this client holds or is asking the device for. A successful login sets
        /// CONFIGURATION and RequestDeviceAccess sets FORCE. The serial number reply, refusals and
        /// completed releases set RUN. StartMenuItemTask and both device-mode branches of Execute
        /// branch on it.
        /// </summary>
        public DEVICEMODE deviceMode;

        public bool IsConfigEnabled
        {
            get
            {
                return _isConfigEnabled;
            }
            set
            {
                _isConfigEnabled = value;
                NotifyPropertyChanged("IsConfigEnabled");
            }
        }
        /// <summary>
        /// True only after a device-mode request was answered without any ACK entry.
        /// EnableDisableConfigControls copies it to every configuration page, and StartMenuItemTask
        /// and ModuleConfigChecked read it.
        /// </summary>
        private bool _isConfigEnabled;
       
        /// <summary>
        /// Sends all reads and mode requests. Every call in this class is preceded by setting
        /// SerialComManager.Instance.ActionName to the action whose _dictActions entry should
        /// handle the reply.
        /// </summary>
        public readonly MasterViewManager _masterManager = new MasterViewManager();
        /// <summary>
        /// Sends the keep-alive off the UI thread on each 12 s tick. A tick that finds it still
        /// busy sends nothing.
        /// </summary>
        public readonly BackgroundWorker _worker;
        /// <summary>
        /// Recomputes the Bluetooth time left once per clockTimer tick, off the UI thread.
        /// </summary>
        public readonly BackgroundWorker _Clockworker;
        private bool _isDeviceMode = true;
        /// <summary>
        /// Gate for the keep-alive. It is true while a keep-alive reply is awaited or while the
        /// keep-alive is stopped, and then _worker_DoWork sends nothing. The keep-alive reply and
        /// StartSessionActiveTimer clear it.
        /// </summary>
        public bool IsPollInProgress;
        public System.Timers.Timer _SessionIdletimer;
        public string strCurrDirPath = AppDomain.CurrentDomain.BaseDirectory;
        /// <summary>
        /// Set by HomeMenu. While it is true, the other menu tasks first wait up to 10 s on
        /// commandGate before sending.
        /// </summary>
        public bool _blnIsPollInprogress;
        /// <summary>
        /// True only while LoginMethod's dialog is open.
        /// </summary>
        public bool _blnIsLoginWindow;
        private LoginViewModel _messageBoxControlViewModel;
        /// <summary>
        /// Limits the expiry warning from NotifyBLEExtension to one per extension. An extend reply
        /// clears it.
        /// </summary>
        public bool isExtendTimerNotified;
        /// <summary>
        /// Local time at which the Bluetooth countdown reaches zero. It is set when
        /// BLERemainingTime receives a positive minute count.
        /// </summary>
        private DateTime bleTime;
        /// <summary>
        /// Time left until bleTime. It is negative once that moment has passed.
        /// </summary>
        private TimeSpan timeLeft;
        /// <summary>
        /// Most recent menu task. StartMenuItemTask may leave it unstarted, and the device-mode
        /// release reply in Execute starts it if it is still in the Created state.
        /// </summary>
        public Task task;
        /// <summary>
        /// Drives the Bluetooth countdown every second. It runs only while the stored minute count
        /// is positive.
        /// </summary>
        public DispatcherTimer clockTimer = new DispatcherTimer();
        #endregion

        #region "Public Declaration"
        /// <summary>
        /// Connection check, every 4 s. It is stopped on disconnect and on app close.
        /// </summary>
        public readonly DispatcherTimer _timer = new DispatcherTimer();
        /// <summary>
        /// Maps reply topics to the view model whose Execute handles them. Nearly all keys are
        /// localized action names, so any lookup must go through LanguageHandlerService.GetValue of
        /// the same resource key.
        /// </summary>
        private readonly Dictionary<string, IViewModel> _dictActions = new Dictionary<string, IViewModel>();
        /// <summary>
        /// Dialog closed by each connection-check tick while the link is shown as up.
        /// </summary>
        private readonly CustomMessageBox _messageBox = new CustomMessageBox();
        /// <summary>
        /// Scratch list for the debug CSV export. It is cleared before and after each export.
        /// </summary>
        private readonly List<LogsDataModel> _lstLogsDataKey = new List<LogsDataModel>();
        /// <summary>
        /// Keep-alive timer, 12 s. It runs only between StartSessionActiveTimer and
        /// StopSessionActiveTimer.
        /// </summary>
        public readonly DispatcherTimer _periodicSessionActiveTimer = new DispatcherTimer();
        private bool _isPageActive = true;
        /// <summary>
        /// Starts unsignalled, and HomeMenu resets it. Menu tasks wait on it for at most 10 s, so a
        /// task goes on as soon as the gate is set, or when the wait times out.
        /// </summary>
        public ManualResetEvent commandGate = new ManualResetEvent(false);
        /// <summary>
        /// Initializes a new instance of the <see cref="MasterViewViewModel"/> class.
        /// </summary>
        public MasterViewViewModel()
        {
            try
            {
                // The window title is the application name plus the version. A version whose
                // MinorRevision is 0 shows major.minor.build, and any other shows all four parts.
                var version = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;                

                if (version.MinorRevision == 0)
                { AppName = Constants.ApplicationName + string.Format(" {0}.{1}.{2}", version.Major, version.Minor, version.Build);  }
                else
                { AppName = Constants.ApplicationName + string.Format(" {0}.{1}.{2}.{3}", version.Major, version.Minor, version.Build, version.MinorRevision); }

                Log.Instance.Log(LogLevel.Info, "Application excecuted in " + AppName);

                // The pages must exist before CreateActions maps topics to them. A repeated
                // localized key makes Dictionary.Add throw; the catch below then skips everything
                // after it, including the event subscription and all timers.
                InitializeViewModels();
                CreateActions();
             

                // The window opens on the communication settings page. Because that page is not
                // this class, the UIContent setter also enables the tabs.
                CommunicationSettingsMenuItem();

                #region " Subscribe Events "
                // Every device reply enters through this handler.
                SerialComManager.Instance.AssignDataEvent += SerialCommAdapter_AssignDataEvent;
                #endregion                               

                // All page tabs stay hidden until the session ID reply in Execute shows them.
                HomeTabVisibility = false;
                ConfigurationTabVisibility = false;
                StatusTabVisibility = false;
                ForceModeTabVisibility = false;
                LogTabVisibility = false;
                MasterViewEnabled = true;

                _timer.Interval = TimeSpan.FromSeconds(4);
                _timer.Tick += new EventHandler(timer_Tick);
                // The connection check runs from construction onwards, whether or not a link
                // exists.
                _timer.Start();

                // Sets the indicator and closes stale pop-ups once, before the first tick 4 s
                // later.
                ConnectionStatus();

                _worker = new BackgroundWorker();
                _worker.DoWork += new DoWorkEventHandler(_worker_DoWork);

                _Clockworker = new BackgroundWorker();
                _Clockworker.DoWork += new DoWorkEventHandler(_Clockworker_DoWork);

                _periodicSessionActiveTimer.Tick += new EventHandler(_periodicSessionActiveTimer_Tick);
                // The keep-alive timer gets its 12 s interval but is not started here.
                // StartSessionActiveTimer starts it.
                _periodicSessionActiveTimer.Interval = new TimeSpan(0, 0, 0, 12, 0);

                clockTimer.Tick += new EventHandler(ClockTimer_Tick);
                // The countdown clock gets a 1 s interval but is not started here.
                // BLERemainingTime starts it.
                clockTimer.Interval = new TimeSpan(0, 0, 0, 1, 0);

                // CloseApp raises this event, so every path that ends the application runs the
                // shutdown in MasterViewViewModel_AppCloseEvent.
                this.AppCloseEvent += MasterViewViewModel_AppCloseEvent;

            }
            catch (Exception ex)
            {
                Log.Instance.Log(LogLevel.Error, ex);
            }
        }

        public void NotifyBLEExtension()
        {
            // The test uses the stored minute count, not the live countdown. For example, a
            // keep-alive reply reporting 1 minute left shows the warning once and sets the flag,
            // so later replies that still report 1 stay silent until an extend reply clears the
            // flag.
            if (isBLEVisible == Visibility.Visible && Convert.ToInt32(_BLERemainingTime) == 1 && !isExtendTimerNotified)
            {
                isExtendTimerNotified = true;
                CustomMessageBox.Show("Bluetooth connection timeout is about to expire. To continue, click on extend timer option to extend the connection.");
            }
        }

        private void _Clockworker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Runs on a worker thread. After expiry the result turns negative, and the
            // BLERemainingTime getter then shows "0:0".
            timeLeft = bleTime.Subtract(DateTime.Now);
            NotifyPropertyChanged("BLERemainingTime");
        }

        private void ClockTimer_Tick(object sender, EventArgs e)
        {
            // A tick that arrives while the previous computation is still running is skipped
            // rather than queued.
            if (!_Clockworker.IsBusy)
            {
                _Clockworker.RunWorkerAsync();
            }
        }

        public void _periodicSessionActiveTimer_Tick(object sender, EventArgs e)
        {
            // Ticks never overlap: a tick that finds the worker busy sends nothing.
            if (!_worker.IsBusy)
            {
                _worker.RunWorkerAsync();
            }
        }

        public void _worker_DoWork(object sender, DoWorkEventArgs e)
        {
            // At most one keep-alive is sent until its reply reaches Execute under
            // Action_PeriodicPollSessionActive, or StartSessionActiveTimer clears the flag.
            if (!IsPollInProgress)
            {
                IsPollInProgress = true;
                SerialComManager.Instance.ActionName = LanguageHandlerService.GetValue("Action_PeriodicPollSessionActive");
                // The reply carries the PLC connection status and the Bluetooth remaining time,
                // which AssignPLCConnectionStatus applies. The USB check box selects the
                // transport.
                _masterManager.ReadPLCConnectionStatus(CommSettingsViewModel.IsUSBChecked);
            }
        }

        public string BLERemainingTime
        {
            get
            {
                // Shows minutes and seconds left without zero padding. For example, 4 min 7 s left
                // gives "4:7". A stored count of 0, or negative seconds after expiry, gives "0:0".
                if (System.Convert.ToInt32(_BLERemainingTime) == 0)
                {
                    return "0:0";
                }
                else if (timeLeft.Seconds >= 0)
                {
                    return (timeLeft.Minutes).ToString() + ":" + (timeLeft.Seconds).ToString();
                }
                else
                {
                    return "0:0";
                }
            }
            set
            {
                // Accepts a minute count as text. A new value restarts the countdown from now: "5"
                // sets the expiry 5 minutes ahead and starts the clock, while "0" just stops it.
                // Assigning the same value again leaves the running countdown alone. Text that is
                // not a number makes Convert.ToInt32 throw.
                if (!_BLERemainingTime.Equals(value))
                {
                    _BLERemainingTime = value;
                    clockTimer.Stop();
                    if (System.Convert.ToInt32(value) > 0)
                    {
                        bleTime = DateTime.Now;
                        bleTime = bleTime.AddMinutes(System.Convert.ToInt32(_BLERemainingTime));
                        clockTimer.Start();
                    }
                }
                // Notifies even when the value is unchanged, so the display refreshes on every
                // keep-alive reply.
                NotifyPropertyChanged("BLERemainingTime");
            }
        }

        private string _BLERemainingTime = "0";

        public Visibility isBLEVisible
        {
            // Visible only for Bluetooth sessions, as set by the session ID reply.
            // NotifyBLEExtension warns only while it is visible.
            get { return _isBLEVisible; }
            set
            {
                _isBLEVisible = value;
                NotifyPropertyChanged("isBLEVisible");
            }
        }

        private Visibility _isBLEVisible = Visibility.Hidden;

        public string BLEONOFFPath
        {
            get { return _BLEONOFFPath; }
            set
            {
                _BLEONOFFPath = value;
                NotifyPropertyChanged("BLEONOFFPath");
            }
        }
        private string _BLEONOFFPath;

        public string BLEExtendTimerImagePath
        {
            get { return _BLEExtendTimerImagePath; }
            set
            {
                _BLEExtendTimerImagePath = value;
                NotifyPropertyChanged("BLEExtendTimerImagePath");
            }
        }
        /// <summary>
        /// Disabled image until a Bluetooth session reply switches it to the enabled one.
        /// </summary>
        public string _BLEExtendTimerImagePath = "/Images/BLE_Extend_Disable.png";

        /// <summary>
        /// Gets or sets a value indicating whether the tab is enabled
        /// </summary>
        public bool IsTabEnabled
        {
            get
            {
                return _isTabEnabled;
            }
            set
            {
                _isTabEnabled = value;
                NotifyPropertyChanged("IsTabEnabled");
            }
        }
        private bool _isTabEnabled;

        /// <summary>
        /// Gets or sets a value indicating whether the device mode selection is enabled
        /// </summary>
        public bool IsDeviceMode
        {
            get
            {
                return _isDeviceMode;
            }

            set
            {
                _isDeviceMode = value;
                NotifyPropertyChanged("IsDeviceMode");
            }
        }

        /// <summary>
        /// Hides the help viewer instead of closing it
        /// </summary>
        /// <param name="sender">Sender object</param>
        /// <param name="e">Event arguments</param>
        private void View_Closing(object sender, CancelEventArgs e)
        {
            // Cancelling the close keeps the window object alive for HelpMenu to show again.
            e.Cancel = true;
            view.Visibility = Visibility.Hidden;
        }
        #endregion

        #region " Communication Manager "
        private void ConnectionAdapter_UpdateResponseStatusEvent(object sender, StatusEventArgs args)
        {
            // Runs for link errors reported by the connection adapter. An error first stops both
            // page polls, and the further reaction depends on whether the app is closing and on
            // the transport.
            if (!string.IsNullOrEmpty(args.ErrorMsg))
            {
                _statusControlViewModel.StopPeriodicUpdateTimer();
                _forceControlViewModel.PeriodicUpDateTimer.Stop();
                // During exit, a time-out or link error closes the app, as no closing reply will
                // come.
                if (Constants.IsAppClosing)
                {
                    CloseApp();
                }
                else if (!CommSettingsViewModel.IsUSBChecked)
                {
                    // Over Bluetooth, errors are shown only while a session is connected. The
                    // Bluetooth comm error key is fatal and closes the app after the warning; any
                    // other key is shown and the session goes on.
                    if (SerialComManager.Instance.IsConnected)
                    {
                        DisplayConnectionStatus = SerialConnectionAdapter.DisplayConnectionStatus;

                        if (args.ErrorMsg == "err_Msg_BT_CommError")
                        {
                            MessageBox.Show(LanguageHandlerService.GetValue(args.ErrorMsg), "", MessageBoxButton.OK, MessageBoxImage.Warning);
                            CloseApp();
                        }
                        else
                        {
                            MessageBox.Show(LanguageHandlerService.GetValue(args.ErrorMsg));
                        }                            
                    }
                }
                else
                {
                    // Over USB, every error is shown as a localized message and the session goes
                    // on.
                    MessageBox.Show(LanguageHandlerService.GetValue(args.ErrorMsg));
                }
            }
            // Runs for every status event, with or without an error, so the port page is enabled
            // again after any exchange.
            _portConfigControlViewModel.PortConfigIsEnabled = true;
        }
        #endregion

        #region " Properties "
        public bool PLCIsChecked
        {
            get
            {
                return _PLCIsChecked;
            }

            set
            {
                _PLCIsChecked = value;
                NotifyPropertyChanged("PLCIsChecked");
            }
        }

        private bool _PLCIsChecked = false;


        public bool IsLoggedIn
        {
            get
            {
                return _isLoggedIn;
            }
            set
            {
                _isLoggedIn = value;
                NotifyPropertyChanged("IsLoggedIn");
            }
        }

        private bool _isLoggedIn = false;

        public void LoginMethod()
        {
            try
            {
                // Shows a modal login before configuration access. While the dialog is open,
                // status polling is paused and the keep-alive runs in its place, so the session
                // does not expire. MsgBoxViewModel_LoginEvent sets IsLoggedIn from the dialog.
                _blnIsLoginWindow = true;
                LoginUserControl loginUserControl = new LoginUserControl();
                _messageBoxControlViewModel = loginUserControl.DataContext as LoginViewModel;

                if (UIContent is StatusViewModel)
                {
                    _statusControlViewModel.StopPeriodicUpdateTimer();
                    Instance.StartSessionActiveTimer();
                }

                IsLoggedIn = false;
                if (_messageBoxControlViewModel != null)
                {
                    _messageBoxControlViewModel.LoginEvent += MsgBoxViewModel_LoginEvent;
                }
                // Blocks until the dialog closes. Any login event has updated IsLoggedIn by then.
                loginUserControl.ShowDialog();

                // On success the keep-alive stops and CONFIGURATION is requested. The reply's
                // device-mode branch in Execute grants or refuses access.
                if (IsLoggedIn == true)
                {
                    Instance.StopSessionActiveTimer();
                    // Written to the backing field rather than the property, because the
                    // property's setter would toggle the flag again and call this method
                    // recursively.
                    _moduleConfigChecked = true;
                    SerialComManager.Instance.ActionName = LanguageHandlerService.GetValue("Action_DeviceModeRequest");
                    deviceMode = DEVICEMODE.CONFIGURATION;
                    _masterManager.RequestDeviceMode(deviceMode);
                    _blnIsLoginWindow = false;
                    
                }
                else
                {
                    _blnIsLoginWindow = false;
                    // On a failed or cancelled login, the status page resumes its own polling in
                    // place of the keep-alive.
                    if (UIContent is StatusViewModel)
                    {
                        _statusControlViewModel.StartStatusMonitoring();
                        Instance.StopSessionActiveTimer();
                    }
                     // Cleared through the field so that no release is sent for access that was
                     // never granted.
                     _moduleConfigChecked = false;
                }
            }
            catch (Exception ex)
            {
                Log.Instance.Log(LogLevel.Error, ex);
            }
        }

        private void MsgBoxViewModel_LoginEvent(object sender, EventArgs e)
        {
            // Copies the dialog's result first, so that LoginMethod sees it after ShowDialog
            // returns.
            IsLoggedIn = _messageBoxControlViewModel.BlnIsLoggedIn;
            // When LoginScreenStatus is true, only the keep-alive stops. Otherwise the action is
            // named StatusPasswordSave, so the reply reaches Execute, which verifies it and
            // resumes polling through ContinueProcess.
            if (_messageBoxControlViewModel.LoginScreenStatus == true)
            {
                Instance.StopSessionActiveTimer();
                return;
            }
            SerialComManager.Instance.ActionName = LanguageHandlerService.GetValue("Action_StatusPasswordSave");
        }

        public bool ModuleConfigChecked
        {
            get
            {
                return _moduleConfigChecked;
            }
            set
            {
                // Every assignment inverts the stored flag, whatever value is assigned. A stored
                // false becomes true whether false or true is assigned, and a stored true becomes
                // false either way. Code that must set the flag without this logic writes
                // _moduleConfigChecked directly.
                _moduleConfigChecked = _moduleConfigChecked == value ? !value : value;
                NotifyPropertyChanged("ModuleConfigChecked");

                // A flag that is now true means access is being asked for. In FORCE without a PLC
                // the request is refused by flipping the flag back; otherwise LoginMethod runs
                // modally.
                if (_moduleConfigChecked)
                {
                    if (Instance.deviceMode == DEVICEMODE.FORCE && PLCIsChecked == false)
                    {
                        _moduleConfigChecked = !_moduleConfigChecked;
                    }
                    else
                    {
                        LoginMethod();
                    }  
                }

                // A flag that is now false, while the link is up and access is held, releases
                // CONFIGURATION. The device-mode release branch of Execute handles the reply.
                if (SerialConnectionAdapter.DisplayConnectionStatus && Instance.IsConfigEnabled == true && _moduleConfigChecked == false)
                {
                    SerialComManager.Instance.ActionName = LanguageHandlerService.GetValue("Action_DeviceModeRelease");
                    _masterManager.ReleaseDeviceMode(DEVICEMODE.CONFIGURATION);
                }
            }
        }
        private bool _moduleConfigChecked = false;

        public bool ModuleConfigEnabled
        {
            get
            {
                return _moduleConfigEnabled;
            }
            set
            {
                _moduleConfigEnabled = value;
                NotifyPropertyChanged("ModuleConfigEnabled");
            }
        }
        private bool _moduleConfigEnabled = false;



        /// <summary>
        /// Gets or sets the UIContent
        /// </summary>
        public IViewModel UIContent
        {
            get
            {
                return _uiContent;
            }

            set
            {
                // Tabs are disabled only while this master view is itself the content, which
                // happens after device-mode replies received on the status page.
                if (value is MasterViewViewModel)
                {
                    IsTabEnabled = false;
                }
                else
                {
                    IsTabEnabled = true;
                }

                _uiContent = value;
                // Device mode selection is offered only outside FORCE, off the force page and
                // while Constants.PLCConnectionStatus is false. Showing the force page, for
                // example, always disables it.
                IsDeviceMode = !(deviceMode == DEVICEMODE.FORCE || (UIContent != null && UIContent is ForceModeViewModel) || Constants.PLCConnectionStatus);
                NotifyPropertyChanged("UIContent");
            }
        }

        public string AppName { get; set; }

        /// <summary>
        /// Gets the instance of MasterViewViewModel
        /// </summary>
        public static MasterViewViewModel Instance
        {
            get
            {
                // Created on first access. Several methods in this class call Instance rather than
                // this, so those calls act on the shared object.
                if (_instance == null)
                {
                    _instance = new MasterViewViewModel();
                }

                return _instance;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating if the Master Grid is enabled
        /// </summary>
        public bool MasterViewEnabled
        {
            get
            {
                return _masterViewEnabled;
            }

            set
            {
                _masterViewEnabled = value;
                NotifyPropertyChanged("MasterViewEnabled");
            }
        }

        /// <summary>
        /// Gets or sets the status bar text
        /// </summary>
        public string StatusBarText
        {
            get
            {
                return _statusBarText;
            }

            set
            {
                _statusBarText = value;
                NotifyPropertyChanged("StatusBarText");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the home tab is visible
        /// </summary>
        public bool HomeTabVisibility
        {
            get
            {
                return _homeTabVisibility;
            }
            set
            {
                _homeTabVisibility = value;
                NotifyPropertyChanged("HomeTabVisibility");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the status tab is visible
        /// </summary>
        public bool StatusTabVisibility
        {
            get
            {
                return _statusTabVisibility;
            }
            set
            {
                _statusTabVisibility = value;
                NotifyPropertyChanged("StatusTabVisibility");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the Force Mode tab is visible
        /// </summary>
        public bool ForceModeTabVisibility
        {
            get
            {
                return _forceModeTabVisibility;
            }
            set
            {
                _forceModeTabVisibility = value;
                NotifyPropertyChanged("ForceModeTabVisibility");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the Log tab is visible
        /// </summary>
        public bool LogTabVisibility
        {
            get
            {
                return _logTabVisibility;
            }
            set
            {
                _logTabVisibility = value;
                NotifyPropertyChanged("LogTabVisibility");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the Configuration tab is visible
        /// </summary>
        public bool ConfigurationTabVisibility
        {
            get
            {
                return _configurationTabVisibility;
            }
            set
            {
                _configurationTabVisibility = value;
                NotifyPropertyChanged("ConfigurationTabVisibility");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating if the Configuration tab is enabled
        /// </summary>
        public bool ConfigTabEnabled
        {
            get
            {
                return _configEnabled;
            }
            set
            {
                _configEnabled = value;
                NotifyPropertyChanged("ConfigTabEnabled");
            }
        }
        /// <summary>
        /// Gets or sets the display connection status
        /// </summary>
        public bool DisplayConnectionStatus
        {
            get
            {
                return _displayConnectionStatus;
            }

            set
            {
                _displayConnectionStatus = value;
                NotifyPropertyChanged("DisplayConnectionStatus");
            }
        }

        /// <summary>
        /// Gets or sets the port configuration data context
        /// </summary>
        public PortConfigViewModel IOConfigDataContext
        {
            get
            {
                return _portConfigControlViewModel;
            }

            set
            {
                _portConfigControlViewModel = value;
                NotifyPropertyChanged("IOConfigDataContext");
            }
        }

        #endregion

        #region " Commands "
        public ICommand BLEExtendTimerCommand
        {
            get
            {
                // Each command is created on the first read and cached, so bindings always receive
                // the same instance. The same pattern holds for every command below.
                return _bleExtendTimerCommand ?? (_bleExtendTimerCommand = new RelayCommand(ExtendBLETimer));
            }
        }
        public ICommand MinimizeCommand
        {
            get
            {
                return _minimizeCommand ?? (_minimizeCommand = new RelayCommand(Minimize));
            }
        }

        public ICommand MaximizeCommand
        {
            get
            {
                return _maximizeCommand ?? (_maximizeCommand = new RelayCommand(Maximize));
            }
        }

        /// <summary>
        /// Gets the command to execute for Communication Settings event
        /// </summary>
        public ICommand CommunicationSettingsMenuCommand
        {
            get
            {
                return _communicationSettingsMenuCommand ?? (_communicationSettingsMenuCommand = new RelayCommand(CommunicationSettingsMenuItem));
            }
        }

        /// <summary>
        /// Gets the command to execute for Valve Configuration event
        /// </summary>
        public ICommand ValveConfigMenuCommand
        {
            get
            {
                return _valveConfigMenuCommand ?? (_valveConfigMenuCommand = new RelayCommand(ValveConfigMenuItem));
            }
        }

        /// <summary>
        /// Gets the command to execute for Home Event
        /// </summary>
        public ICommand HomeMenuCommand
        {
            get
            {
                return _homeMenuCommand ?? (_homeMenuCommand = new RelayCommand(HomeMenu));
            }
        }

        /// <summary>
        /// Gets the command to execute for Help Event
        /// </summary>
        public ICommand HelpMenuCommand
        {
            get
            {
                return _helpMenuCommand ?? (_helpMenuCommand = new RelayCommand(HelpMenu));
            }
        }
        /// <summary>
        /// Gets the command to execute for Port Configuration event
        /// </summary>
        public ICommand PortConfigMenuCommand
        {
            get
            {
                return _portConfigMenuCommand ?? (_portConfigMenuCommand = new RelayCommand(PortConfigMenuItem));
            }
        }

        /// <summary>
        /// Gets the command to execute for System Configuration event
        /// </summary>
        public ICommand SystemConfigCommand
        {
            get
            {
                return _systemConfigCommand ?? (_systemConfigCommand = new RelayCommand(SystemConfigMenuItem));
            }
        }

        /// <summary>
        /// Gets the command to execute for Node Configuration event
        /// </summary>
        public ICommand NodeConfigCommand
        {
            get
            {
                return _nodeConfigCommand ?? (_nodeConfigCommand = new RelayCommand(NodeConfigMenuItem));
            }
        }

        /// <summary>
        /// Gets the command to execute for IODD Configuration event
        /// </summary>
        public ICommand IODDConfigCommand
        {
            get
            {
                return _iODDConfigCommand ?? (_iODDConfigCommand = new RelayCommand(IODDConfigMenuItem));
            }
        }

        /// <summary>
        /// Gets the command to execute for ForceMode event
        /// </summary>
        public ICommand ForceModeCommand
        {
            get
            {
                return _forceModeCommand ?? (_forceModeCommand = new RelayCommand(ForceModeMenu));
            }
        }

        /// <summary>
        /// Gets the command to execute for Errors Menu
        /// </summary>
        public ICommand ErrorsMenuCommand
        {
            get
            {
                return _errorsMenuCommand ?? (_errorsMenuCommand = new RelayCommand(ErrorsMenu));
            }
        }

        /// <summary>
        /// Gets the command to execute for Events Menu
        /// </summary>
        public ICommand EventsMenuCommand
        {
            get
            {
                return _eventsMenuCommand ?? (_eventsMenuCommand = new RelayCommand(EventsMenu));
            }
        }

        /// <summary>
        /// Gets the command to execute for Warnings Menu
        /// </summary>
        public ICommand WarningsMenuCommand
        {
            get
            {
                return _warningsMenuCommand ?? (_warningsMenuCommand = new RelayCommand(WarningsMenu));
            }
        }

        /// <summary>
        /// Gets the command to execute for Debug Menu
        /// </summary>
        public ICommand DebugMenuCommand
        {
            get
            {
                return _debugMenuCommand ?? (_debugMenuCommand = new RelayCommand(DebugMenu));
            }
        }

        /// <summary>
        /// Gets the command to execute for Debug Menu
        /// </summary>
        public ICommand DebugMenuKeyCommand
        {
            get
            {
                return _debugMenuKeyCommand ?? (_debugMenuKeyCommand = new RelayCommand(DebugMenuKey));
            }
        }

        /// <summary>
        /// Gets the command to execute for Exit event
        /// </summary>
        public ICommand ExitCommand
        {
            get
            {
                // The command parameter must be the window to close. Any other object makes the
                // cast in Exit throw, and Exit logs the exception.
                return _exitCommand ?? (_exitCommand = new RelayCommand(new Action<object>(param => Exit(param))));
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the page is active
        /// </summary>
        public bool IsPageActive
        {
            get
            {
                return _isPageActive;
            }
            set
            {
                _isPageActive = value;
                NotifyPropertyChanged("IsPageActive");
            }
        }
        #endregion

        #region " Initialization "
        /// <summary>
        /// Creates the child view models and subscribes to their events
        /// </summary>
        private void InitializeViewModels()
        {
            // Each page is created once and kept for the life of the window. Menus, replies and
            // dispatch all refer to these instances.
            CommSettingsViewModel = new CommunicationSettingsViewModel();
            _homeControlViewModel = new HomeViewModel();
            _portConfigControlViewModel = new PortConfigViewModel();
            _systemConfigControlViewModel = new SystemConfigViewModel();
            _valveConfigControlViewModel = new ValveConfigViewModel();
            _forceControlViewModel = new ForceModeViewModel();
            _statusControlViewModel = new StatusViewModel();
            _logsControlViewModel = new LogsViewModel();
            _nodeConfigControlViewModel = new NodeConfigViewModel();
            _ioddConfigViewModel = new IODDConfigViewModel();

            // Status and force notifications first update the configuration and login enablement,
            // then the status bar, because handlers run in subscription order.
            _statusControlViewModel.StatusForceStatus += HomeControlViewModel_EnableEvent;
            _forceControlViewModel.StatusForceStatus += HomeControlViewModel_EnableEvent;

            _portConfigControlViewModel.IOSaveStatus += Status_StatusBar;
            _portConfigControlViewModel.PortSaveStatus += Status_StatusBar;
            _systemConfigControlViewModel.SystemSaveStatus += Status_StatusBar;
            _forceControlViewModel.StatusForceStatus += Status_StatusBar;
            _statusControlViewModel.StatusForceStatus += Status_StatusBar;
            _valveConfigControlViewModel.ValveSaveStatus += Status_StatusBar;
            CommSettingsViewModel.CommunicationStatus += Status_StatusBar;

            // A port save pauses the polling of the page shown and resumes it on completion, so
            // the save does not compete with the periodic reads.
            _portConfigControlViewModel.PortSaveCall += PortSave_Call;
            _portConfigControlViewModel.PortSaveCompleted += PortSave_Completed;
        }

        /// <summary>
        /// Maps each action name to the view model that handles its response
        /// </summary>
        private void CreateActions()
        {
            // Several topics share one handler. Entries that point to this instance are answered
            // by Execute below, and any other handler's Execute is its own.
            _dictActions.Add(LanguageHandlerService.GetValue("Action_PortConfig"), _portConfigControlViewModel);
            _dictActions.Add(LanguageHandlerService.GetValue("Action_PortConfigSave"), _portConfigControlViewModel);
            _dictActions.Add(LanguageHandlerService.GetValue("Action_IOConfig"), _portConfigControlViewModel);
            _dictActions.Add(LanguageHandlerService.GetValue("Action_Chan_IOConfig"), _portConfigControlViewModel);
            _dictActions.Add(LanguageHandlerService.GetValue("Action_SystemConfig"), _systemConfigControlViewModel);
            _dictActions.Add(LanguageHandlerService.GetValue("Action_SystemConfigSave"), _systemConfigControlViewModel);
            _dictActions.Add(LanguageHandlerService.GetValue("Action_ValveConfig"), _valveConfigControlViewModel);
            _dictActions.Add(LanguageHandlerService.GetValue("Action_ValveConfigSave"), _valveConfigControlViewModel);
            _dictActions.Add(LanguageHandlerService.GetValue("Action_Status"), _statusControlViewModel);
            _dictActions.Add(LanguageHandlerService.GetValue("Action_PeriodicDIPoll"), _statusControlViewModel);
            _dictActions.Add(LanguageHandlerService.GetValue("Action_ExtendBLETimer"), this);
            _dictActions.Add(LanguageHandlerService.GetValue("Action_ForceMode"), _forceControlViewModel);
            _dictActions.Add(LanguageHandlerService.GetValue("Action_ForceModePeriodicDIPoll"), _forceControlViewModel);
            _dictActions.Add(LanguageHandlerService.GetValue("Action_SessionID"), this);
            _dictActions.Add(LanguageHandlerService.GetValue("Action_ReadSerialNumber"), this);
            _dictActions.Add(LanguageHandlerService.GetValue("Action_DeviceModeRequest"), this);
            // The only literal key. The device reply must carry exactly this text as its topic.
            _dictActions.Add("ReadStartStopHeartbeatTimer", this);
            _dictActions.Add(LanguageHandlerService.GetValue("Action_DeviceModeRelease"), this);
            _dictActions.Add(LanguageHandlerService.GetValue("Action_ForceExit"), _forceControlViewModel);
            _dictActions.Add(LanguageHandlerService.GetValue("Action_DISave"), _portConfigControlViewModel);
            _dictActions.Add(LanguageHandlerService.GetValue("Action_DOSave"), _portConfigControlViewModel);
            _dictActions.Add(LanguageHandlerService.GetValue("Action_DOForce"), _statusControlViewModel);
            _dictActions.Add(LanguageHandlerService.GetValue("Action_ValveForce"), _statusControlViewModel);
            _dictActions.Add(LanguageHandlerService.GetValue("Action_DOForceNew"), _forceControlViewModel);
            _dictActions.Add(LanguageHandlerService.GetValue("Action_ValveForceNew"), _forceControlViewModel);
            _dictActions.Add(LanguageHandlerService.GetValue("Action_Home"), _homeControlViewModel);
            _dictActions.Add(LanguageHandlerService.GetValue("Action_NodeConfig"), _nodeConfigControlViewModel);
            _dictActions.Add(LanguageHandlerService.GetValue("Action_Logs"), _logsControlViewModel);
            _dictActions.Add(LanguageHandlerService.GetValue("Action_Events_Logs"), this);
            _dictActions.Add(LanguageHandlerService.GetValue("Action_IODDReadParam"), _portConfigControlViewModel);
            _dictActions.Add(LanguageHandlerService.GetValue("Action_IODDReadAllParam"), _portConfigControlViewModel);
            _dictActions.Add(LanguageHandlerService.GetValue("Action_IODDWriteParam"), _portConfigControlViewModel);
            _dictActions.Add(LanguageHandlerService.GetValue("Action_ValveConfigRefresh"), _valveConfigControlViewModel);
            _dictActions.Add(LanguageHandlerService.GetValue("Action_PortConfigRefresh"), _portConfigControlViewModel);
            _dictActions.Add(LanguageHandlerService.GetValue("Action_UploadIODD"), _ioddConfigViewModel);
            _dictActions.Add(LanguageHandlerService.GetValue("Action_ViewIODD"), _portConfigControlViewModel);
            _dictActions.Add(LanguageHandlerService.GetValue("Action_UploadGraphic"), _ioddConfigViewModel);
            _dictActions.Add(LanguageHandlerService.GetValue("Action_UploadVendorGraphic"), _ioddConfigViewModel);
            _dictActions.Add(LanguageHandlerService.GetValue("Action_DeleteIODD"), _ioddConfigViewModel);
            _dictActions.Add(LanguageHandlerService.GetValue("Action_ReadAllFileNames"), _ioddConfigViewModel);
            _dictActions.Add(LanguageHandlerService.GetValue("Action_PeriodicPollIOLink"), _portConfigControlViewModel);
            _dictActions.Add(LanguageHandlerService.GetValue("Action_IOLinkSave"), _portConfigControlViewModel);
            _dictActions.Add(LanguageHandlerService.GetValue("Action_GetAssociatedIODDFileName"), _portConfigControlViewModel);
            _dictActions.Add(LanguageHandlerService.GetValue("Action_SystemReadTime"), _systemConfigControlViewModel);
            _dictActions.Add(LanguageHandlerService.GetValue("Action_SystemWriteTime"), _systemConfigControlViewModel);
            _dictActions.Add(LanguageHandlerService.GetValue("Action_ReadStationName"), _systemConfigControlViewModel);
            _dictActions.Add(LanguageHandlerService.GetValue("Action_WriteStationName"), _systemConfigControlViewModel);
            _dictActions.Add(LanguageHandlerService.GetValue("Action_ReadWebVersion"), _systemConfigControlViewModel);
            _dictActions.Add(LanguageHandlerService.GetValue("Action_GetMoreInfo"), _portConfigControlViewModel);
            _dictActions.Add(LanguageHandlerService.GetValue("Action_SaveConfiguration"), _nodeConfigControlViewModel);
            _dictActions.Add(LanguageHandlerService.GetValue("Action_LoadConfiguration"), _nodeConfigControlViewModel);
            _dictActions.Add(LanguageHandlerService.GetValue("Action_IOLinkForceSave"), _portConfigControlViewModel);
            _dictActions.Add(LanguageHandlerService.GetValue("Action_IOLinkForceCancel"), _portConfigControlViewModel);
            _dictActions.Add(LanguageHandlerService.GetValue("Action_IOLinkEvents"), _portConfigControlViewModel);
            _dictActions.Add(LanguageHandlerService.GetValue("Action_RefreshIOLinkEvents"), _portConfigControlViewModel);
            _dictActions.Add(LanguageHandlerService.GetValue("Action_ClearIOLinkEvents"), _portConfigControlViewModel);
            _dictActions.Add(LanguageHandlerService.GetValue("Action_PasswordSave"), _forceControlViewModel);
            _dictActions.Add(LanguageHandlerService.GetValue("Action_StatusPasswordSave"), this);
            // Replies routed to this IO-Link sub view model return early in dispatch, so they
            // never switch the page.
            _dictActions.Add(LanguageHandlerService.GetValue("Action_IOPasswordSave"), _portConfigControlViewModel.IOLinkConfigViewModel);
            _dictActions.Add(LanguageHandlerService.GetValue("Action_Debug_Key"), this);
            _dictActions.Add(LanguageHandlerService.GetValue("Action_ReadStationNameForStatus"), _statusControlViewModel);
            _dictActions.Add(LanguageHandlerService.GetValue("Action_PeriodicPollSessionActive"), this);
            _dictActions.Add(LanguageHandlerService.GetValue("Action_BLEAPPClose"), this);
            _dictActions.Add(LanguageHandlerService.GetValue("Action_IODDRead"), _portConfigControlViewModel);
            _dictActions.Add(LanguageHandlerService.GetValue("Action_VendorLogoRead"), _portConfigControlViewModel);
            _dictActions.Add(LanguageHandlerService.GetValue("Action_DeviceImageRead"), _portConfigControlViewModel);
            _dictActions.Add(LanguageHandlerService.GetValue("Action_ReadModSpecData"), _statusControlViewModel);
        }
        #endregion

        #region " UI Events "
        #region " Valve Configuration "

        /// <summary>
        /// Activate Valve View
        /// </summary>
        public void ValveConfigMenuItem()
        {
            try
            {
                // If the current page's Clean returns false, the switch is cancelled and nothing
                // is sent.
                if (UIContent.Clean())
                {
                    // The wait cursor goes up before the task exists, so the page is inactive for
                    // however long the task is held back.
                    ShowProgress();
                    Action act = () =>
                    {
                        // After HomeMenu has reset the gate, this waits until the gate is set or
                        // 10 s pass, and then continues either way.
                        if (_blnIsPollInprogress)
                        {
                            commandGate.WaitOne(new TimeSpan(0, 0, 0, 10));
                        }

                        {
                            SerialComManager.Instance.ActionName = LanguageHandlerService.GetValue("Action_ValveConfig");

                            // The action name must be set first, because StopPollingTimers finds
                            // the page through the handler registered for that name.
                            StopPollingTimers(SerialComManager.Instance.ActionName);

                            _masterManager.ReadValveData();
                        }
                    };

                    // Stored in the shared field so that the device-mode release reply can start
                    // it if StartMenuItemTask holds it back.
                    task = null;
                    task = new Task(act);
                    StartMenuItemTask();
                }
            }
            catch (Exception ex)
            {
                Log.Instance.Log(LogLevel.Error, ex, ex.Message);
            }
        }
        #endregion

        #region " Port Configuration "

        /// <summary>
        /// Read Port Config Data
        /// </summary>
        public void PortConfigMenuItem()
        {
            try
            {
                if (UIContent.Clean())
                {
                    // Follows the same sequence as the valve menu: clean, progress, an optional
                    // gate wait, then the action name, pausing polling and the read.
                    ShowProgress();
                    Action act = () =>
                    {
                        if (_blnIsPollInprogress)
                        {
                            // Waits at most 10 s while a home poll is marked in progress.
                            commandGate.WaitOne(new TimeSpan(0, 0, 0, 10));
                        }

                        {
                            SerialComManager.Instance.ActionName = LanguageHandlerService.GetValue("Action_PortConfig");

                            StopPollingTimers(SerialComManager.Instance.ActionName);

                            // The reply comes back under Action_PortConfig, which dispatch maps to
                            // the port page.
                            _masterManager.ReadPortConfigData();
                        }
                    };

                    task = null;
                    task = new Task(act);
                    StartMenuItemTask();
                }
            }
            catch (Exception ex)
            {
                Log.Instance.Log(LogLevel.Error, ex, ex.Message);
            }
        }
        #endregion

        private void StopPollingTimers(string actionString)
        {
            try
            {
                // Picks the polling to pause from the handler of the coming action. For a status
                // action it stops the keep-alive and force polling, and for a force action the
                // keep-alive and status polling. For configuration or log pages it stops both page
                // polls and keeps the keep-alive running. Actions handled by this class reach the
                // log entry. A name missing from the dictionary makes First throw, and the catch
                // below logs it.
                IViewModel vm = _dictActions.First(x => x.Key == actionString).Value;

                if (vm is StatusViewModel)
                {
                    StopSessionActiveTimer();
                    _forceControlViewModel.PeriodicUpDateTimer.Stop();
                }
                else if (vm is ForceModeViewModel)
                {
                    StopSessionActiveTimer();
                    _statusControlViewModel.StopPeriodicUpdateTimer();
                }
                else if (vm is SystemConfigViewModel || vm is PortConfigViewModel || vm is ValveConfigViewModel
                    || vm is NodeConfigViewModel || vm is IODDConfigViewModel || vm is LogsViewModel)
                {
                    _statusControlViewModel.StopPeriodicUpdateTimer();
                    _forceControlViewModel.PeriodicUpDateTimer.Stop();
                }
                else
                {
                    Log.Instance.Log(LogLevel.Error, "Unknown view");
                }
            }
            catch (Exception ex)
            {
                Log.Instance.Log(LogLevel.Error, ex, ex.Message);
            }
        }

        #region " System Configuration "
        /// <summary>
        /// Read System Config Data
        /// </summary>
        private void SystemConfigMenuItem()
        {
            try
            {
                // Same sequence as the other configuration menus, with the system read under
                // Action_SystemConfig.
                if (UIContent.Clean())
                {
                    ShowProgress();
                    Action act = () =>
                    {
                        if (_blnIsPollInprogress)
                        {
                            commandGate.WaitOne(new TimeSpan(0, 0, 0, 10));
                        }

                        {
                            SerialComManager.Instance.ActionName = LanguageHandlerService.GetValue("Action_SystemConfig");

                            StopPollingTimers(SerialComManager.Instance.ActionName);

                            // The reply is routed to the system page.
                            _masterManager.ReadSystemConfigData();
                        }
                    };

                    task = null;
                    task = new Task(act);
                    StartMenuItemTask();
                }
            }
            catch (Exception ex)
            {
                Log.Instance.Log(LogLevel.Error, ex, ex.Message);
            }
        }
        #endregion

        /// <summary>
        /// Read Force Mode Data
        /// </summary>
        private void ForceModeMenu()
        {
            try
            {
                // Unlike the configuration menus, the action name and the polling changes happen
                // inside ReadForceModeData, within the task.
                if (UIContent.Clean())
                {
                    ShowProgress();
                    Action act = () =>
                    {
                        if (_blnIsPollInprogress)
                        {
                            // Waits at most 10 s while a home poll is marked in progress.
                            commandGate.WaitOne(new TimeSpan(0, 0, 0, 10));
                        }
                        ReadForceModeData();
                    };

                    task = null;
                    task = new Task(act);
                    StartMenuItemTask();
                }
            }
            catch (Exception ex)
            {
                Log.Instance.Log(LogLevel.Error, ex, ex.Message);
            }
        }

        public void ReleaseAccessControl()
        {
            // Releases whatever mode is currently held. When the release reply arrives during
            // exit, its branch in Execute continues the shutdown.
            Log.Instance.Log(LogLevel.Info, "Releasing access");
            SerialComManager.Instance.ActionName = LanguageHandlerService.GetValue("Action_DeviceModeRelease");
            _masterManager.ReleaseDeviceMode(deviceMode);

        }

        private void ReadForceModeData()
        {
            // Login on the force page is allowed by default, and only a module or model-specific
            // error disables it again, after a warning.
            _forceControlViewModel.IsLoggedInEnable = true;
            // True only when the force page is already the content, meaning the status screen is
            // being refreshed rather than entered.
            _forceControlViewModel.IsStatusScreen = UIContent.GetType() == typeof(ForceModeViewModel);

            if (_statusControlViewModel.DeviceInformationControlViewModel.SystemData.ModuleStatus == Convert.ToInt32(MODELSPECSTATUS.MODULE_ERROR) ||
                _statusControlViewModel.DeviceInformationControlViewModel.SystemData.ModuleStatus == Convert.ToInt32(MODELSPECSTATUS.MODESPEC_ERROR))
            {
                CustomMessageBox.Show(LanguageHandlerService.GetValue("wng_Msg_ModuleErrorConfiguration"), System.Windows.MessageBoxButton.OK, CustomMessageBox.MessageBoxImage.Warning);
                _forceControlViewModel.IsLoggedInEnable = false;
            }
            // Entering the force page from elsewhere logs out and disables valve forcing until a
            // new login.
            if (_forceControlViewModel.IsStatusScreen == false)
            {
                _forceControlViewModel.IsLoggedIn = false;
                _forceControlViewModel.PortRadioButtonEnable();
                _forceControlViewModel.ValveStatusControlViewModel.ForceValveEnabled = false;
            }
            SerialComManager.Instance.ActionName = LanguageHandlerService.GetValue("Action_ForceMode");
            StopPollingTimers(LanguageHandlerService.GetValue(SerialComManager.Instance.ActionName));

            // The status read goes out under Action_ForceMode, so the reply is routed to the force
            // page.
            _masterManager.ReadStatusData();
        }

        /// <summary>
        /// Read Home Data
        /// </summary>
        private void HomeMenu()
        {
            try
            {
                // Unlike the other menus, this task never waits on the gate. It marks a poll as in
                // progress and resets commandGate, so menu tasks built afterwards wait on the
                // gate.
                if (UIContent.Clean())
                {
                    ShowProgress();
                    Action act = () =>
                    {

                        _blnIsPollInprogress = true;
                        commandGate.Reset();
                        // A status action makes StopPollingTimers stop the keep-alive and force
                        // polling.
                        SerialComManager.Instance.ActionName = LanguageHandlerService.GetValue("Action_Status");

                        StopPollingTimers(SerialComManager.Instance.ActionName);
                        // The reply under Action_Status goes to the status page.
                        _masterManager.ReadHomeData();
                    };

                    task = null;
                    task = new Task(act);
                    StartMenuItemTask();
                }
            }
            catch (Exception ex)
            {
                Log.Instance.Log(LogLevel.Error, ex, ex.Message);
            }
        }

        private void StartMenuItemTask()
        {
            // Start Task only when valid
            if (!(UIContent is ForceModeViewModel) || (UIContent is ForceModeViewModel) && !_forceControlViewModel.blnIsWait)
            {
                // A menu item chosen while deviceMode is FORCE resets it to RUN. The task
                // then starts only if configuration access is already cleared; otherwise it stays
                // unstarted until the DeviceModeRelease response starts it.
                if (deviceMode == DEVICEMODE.FORCE)
                {
                    deviceMode = DEVICEMODE.RUN;
                    // For device mode request, there is a possiblity of task start due to timeout, so the following check is to ensure task is started only when configuration tab is disabled.
                    if (IsConfigEnabled == false)
                    {
                        // Started only when configuration access is no longer held. Otherwise the
                        // release reply starts it.
                        task.Start();
                    }
                }
                else
                {
                    task.Start();
                }
            }
        }
        #endregion

        #region " Help Menu "
        /// <summary>
        /// To open the help manual PDF
        /// </summary>
        private void HelpMenu()
        {
            try
            {
                // The path is relative to the application's base directory. When the file is
                // missing, the command does nothing.
                var helpFilePath = strCurrDirPath + @"HelpManual\HelpManual.pdf";

                if (File.Exists(helpFilePath))
                {
                    if (view == null)
                    {
                        view = new HelpViewer();
                        // Subscribed only once, when the window is first created, so repeated
                        // opens do not stack handlers.
                        view.Closing += View_Closing;
                    }

                    System.Uri PDFpath = new Uri(helpFilePath);
                    // The PDF is shown in the viewer's embedded browser by navigating to its file
                    // URI.
                    view.myWebBrowser.Navigate(PDFpath);                    
                    view.Visibility = Visibility.Visible;
                    view.Show();
                }


            }
            catch (Exception ex)
            {
                Log.Instance.Log(LogLevel.Error, ex, ex.Message);
            }
        }
        #endregion
        #region " Communication Menu "
        /// <summary>
        /// Displays the UI for Communication Settings
        /// </summary>
        private void CommunicationSettingsMenuItem()
        {
            try
            {
                // The communication page is shown at once, without Clean, progress or a device
                // read.
                UIContent = CommSettingsViewModel;
            }
            catch (Exception ex)
            {
                Log.Instance.Log(LogLevel.Error, ex, ex.Message);
            }
        }
        #endregion

        #region " Node Config Menu "
        /// <summary>
        /// Read Node Configuration Data
        /// </summary>
        private void NodeConfigMenuItem()
        {
            try
            {
                // Same sequence as the other configuration menus, with the module-specific data
                // read under Action_NodeConfig.
                if (UIContent.Clean())
                {
                    ShowProgress();
                    Action act = () =>
                    {                        
                        if (_blnIsPollInprogress)
                        {
                            commandGate.WaitOne(new TimeSpan(0, 0, 0, 10));
                        }

                        {                          
                            SerialComManager.Instance.ActionName = LanguageHandlerService.GetValue("Action_NodeConfig");
                        }

                                          

                        // Node configuration maps to NodeConfigViewModel, so both page polls stop
                        // and the keep-alive keeps running.
                        StopPollingTimers(SerialComManager.Instance.ActionName);
                        _masterManager.ReadModSpecData();
                    };

                    task = null;
                    task = new Task(act);
                    StartMenuItemTask();
                }
            }
            catch (Exception ex)
            {
                Log.Instance.Log(LogLevel.Error, ex, ex.Message);
            }
        }
        #endregion

        #region " IODD Config Menu "
        /// <summary>
        /// Read IODD Configuration Data
        /// </summary>
        private void IODDConfigMenuItem()
        {
            try
            {
                if (UIContent.Clean())
                {
                    ShowProgress();
                    Action act = () =>
                    {
                        if (_blnIsPollInprogress)
                        {
                            commandGate.WaitOne(new TimeSpan(0, 0, 0, 10));
                        }
                        // Emptied first, so the page lists only the file names returned by this
                        // read.
                        _ioddConfigViewModel.ClearItems();
                        SerialComManager.Instance.ActionName = LanguageHandlerService.GetValue("Action_ReadAllFileNames");
                        StopPollingTimers(SerialComManager.Instance.ActionName);
                        // Reads the headers of all stored files under Action_ReadAllFileNames,
                        // which routes the reply to the IODD page.
                        _masterManager.ReadAllFileHeaders();
                    };

                    task = null;
                    task = new Task(act);
                    StartMenuItemTask();

                    // The progress state ends here, not when the read finishes.
                    CloseProgress();
                }
            }
            catch (Exception ex)
            {
                Log.Instance.Log(LogLevel.Error, ex, ex.Message);
            }
        }
        #endregion

        #region " Logs Menu "
        /// <summary>
        /// Read Logs Information
        /// </summary>
        private void ErrorsMenu()
        {
            if (UIContent.Clean())
            {

                ShowProgress();
                // Logs page mode is set before the read. The read uses identifier 8 and the
                // localized Errors header.
                Constants.LogMode = (int)LogsType.Errors;
                Action act = () =>
                {
                    // Waits on the gate for at most 10 s, then reads the errors.
                    commandGate.WaitOne(new TimeSpan(0, 0, 0, 10));
                    ReadLogsData(LogsType.Errors, 8,
                        LanguageHandlerService.GetValue("mnuItem_Errors"));
                };

                task = null;
                task = new Task(act);
                StartMenuItemTask();
            }
        }

        /// <summary>
        /// Read Logs Information
        /// </summary>
        private void EventsMenu()
        {
            // Events use identifier 2 and the localized Events header.
            Constants.LogMode = (int)LogsType.Events;
            if (UIContent.Clean())
            {
                ShowProgress();
                Action act = () =>
                {
                    if (_blnIsPollInprogress)
                    {
                        commandGate.WaitOne(new TimeSpan(0, 0, 0, 10));
                    }

                    // The reply arrives under Action_Logs, which routes it to the logs page.
                    ReadLogsData(LogsType.Events, 2,
                        LanguageHandlerService.GetValue("mnuItem_Events"));
                };

                task = null;
                task = new Task(act);
                StartMenuItemTask();
            }
        }

        /// <summary>
        /// Read Logs Information
        /// </summary>
        private void WarningsMenu()
        {
            // Warnings use identifier 4 and the localized Warnings header.
            Constants.LogMode = (int)LogsType.Warnings;
            if (UIContent.Clean())
            {
                ShowProgress();
                Action act = () =>
                {
                    if (_blnIsPollInprogress)
                    {
                        commandGate.WaitOne(new TimeSpan(0, 0, 0, 10));
                    }

                    // The reply arrives under Action_Logs, which routes it to the logs page.
                    ReadLogsData(LogsType.Warnings, 4,
                        LanguageHandlerService.GetValue("mnuItem_Warnings"));
                };

                task = null;
                task = new Task(act);
                StartMenuItemTask();
            }
        }


        /// <summary>
        /// Read Logs Information
        /// </summary>
        private void DebugMenu()
        {
            // Debug uses identifier 1 and, unlike the other log menus, shows no wait cursor.
            Constants.LogMode = (int)LogsType.Debug;
            if (UIContent.Clean())
            {
                Action act = () =>
                {
                    if (_blnIsPollInprogress)
                    {
                        commandGate.WaitOne(new TimeSpan(0, 0, 0, 10));
                    }

                    // The reply arrives under Action_Logs, which routes it to the logs page.
                    ReadLogsData(LogsType.Debug, 1,
                        LanguageHandlerService.GetValue("mnuItem_Debug"));
                };

                task = null;
                task = new Task(act);
                StartMenuItemTask();
            }

        }

        /// <summary>
        /// Read Logs Information
        /// </summary>
        private void DebugMenuKey()
        {
            // The export flag must be set before the read so the dispatched reply is written to
            // CSV. The reply is parsed as debug records and comes back under its own topic.
            _isDebug = true;
            Constants.LogMode = (int)LogsType.Debug;
            SerialComManager.Instance.ActionName = LanguageHandlerService.GetValue("Action_Debug_Key");
            // Sent at once, without Clean, progress or a task. Dispatch leaves UIContent unchanged
            // for Action_Debug_Key replies, so the user stays on the current page.
            _masterManager.ReadLogsData(1);
        }

        private void ReadLogsData(LogsType logType, byte commandIdentifier, string logHeader)
        {
            // Type and header must be set before the read, so the logs page formats the reply
            // routed to it under Action_Logs.
            _logsControlViewModel._logType = logType;
            _logsControlViewModel.LogHeader = logHeader;
            SerialComManager.Instance.ActionName = LanguageHandlerService.GetValue("Action_Logs");

            StopPollingTimers(SerialComManager.Instance.ActionName);
            // The identifier byte selects which log the device returns.
            _masterManager.ReadLogsData(commandIdentifier);
        }
        #endregion

        #region " COM Port Handling "

        /// <summary>
        /// Event handler for the receipt of data through polling
        /// </summary>
        /// <param name="sender">Sender object</param>
        /// <param name="args">event arguments</param>
        private void SerialCommAdapter_AssignDataEvent(object sender, DataEventArgs args)
        {
            // Any reply counts as proof of a live link, so the indicator is set before dispatch.
            SerialConnectionAdapter.DisplayConnectionStatus = true;
            DisplayConnectionStatus = true;
            try
            {
                // Topics that are not in the dictionary are ignored, except for the literal
                // Action_Restore.
                if (_dictActions.ContainsKey(args.Topic))
                {
                    KeyValuePair<string, IViewModel> actionEntry = _dictActions.First(x => x.Key == args.Topic);

                    // In any request, if the error code is Session ID not active then return with making mode to Idle
                    ErrorCode sessionError = default(ErrorCode);
                    // Only the first ACK/NACK entry is examined. Its code is converted to text and
                    // parsed into ErrorCode by name or number. With no entries the default value
                    // is kept and the reply goes to its handler.
                    if (args.LstAckNACKPayload != null && args.LstAckNACKPayload.Any())
                    {
                        sessionError = (ErrorCode)Enum.Parse(typeof(ErrorCode), args.LstAckNACKPayload.First().ErrorCode.ToString());
                    }

                    // A lost session drops configuration access through the field, which avoids
                    // the setter's toggle-and-release, and notifies the binding by hand. It then
                    // closes pop-ups and asks for a new session ID; that reply re-enters Execute
                    // under Action_SessionID.
                    if (sessionError == ErrorCode.SESSION_ID_NOT_ASSIGNED)
                    {
                        CloseProgress();
                        CustomMessageBox.Show("", LanguageHandlerService.GetValue("err_Msg_SessionTimeout"), System.Windows.MessageBoxButton.OK, CustomMessageBox.MessageBoxImage.Error);
                        if (IsConfigEnabled)
                        {
                            IsConfigEnabled = false;
                            _moduleConfigChecked = false;
                            NotifyPropertyChanged("ModuleConfigChecked");
                        }
                        EnableDisableConfigControls();
                        PopWinClose();
                        Constants.IsWinClose = false;
                        SerialComManager.Instance.ActionName = LanguageHandlerService.GetValue("Action_SessionID");
                        CommSettingsViewModel.CommunicationManager.ReadSessionID();
                    }
                    else
                    {
                        CloseProgress();
                        // The handler runs before any page switch, so it sees the page the request
                        // came from as UIContent.
                        actionEntry.Value.Execute(ref args);

                        // Port saves and IO-Link password replies keep the page, skip
                        // ModuleConfigMode and never trigger the debug export.
                        if (args.Topic == LanguageHandlerService.GetValue("Action_PortConfigSave") || actionEntry.Value == _portConfigControlViewModel.IOLinkConfigViewModel)
                        {
                            return;
                        }

                        //Module Config
                        if ((args.Topic == LanguageHandlerService.GetValue("Action_DeviceModeRequest") || args.Topic == LanguageHandlerService.GetValue("Action_DeviceModeRelease")) && UIContent == _statusControlViewModel)
                        {
                            // A mode reply received on the status page makes this master view the
                            // content, which disables the tabs through the setter. A mode reply
                            // received on any other page leaves the page unchanged.
                            UIContent = actionEntry.Value;
                        }
                        else if (args.Topic != LanguageHandlerService.GetValue("Action_DeviceModeRelease") && args.Topic != LanguageHandlerService.GetValue("Action_DeviceModeRequest"))
                        {
                            // Keep-alive, BLE extension, status password and debug key replies arrive
                            // in the background and must not switch away from the page the user is on.
                            if (!((UIContent is MasterViewViewModel) && args.Topic == LanguageHandlerService.GetValue("Action_DeviceModeRelease")))
                                if (args.Topic != LanguageHandlerService.GetValue("Action_PeriodicPollSessionActive") 
                                    && args.Topic != LanguageHandlerService.GetValue("Action_ExtendBLETimer")
                                    && args.Topic != LanguageHandlerService.GetValue("Action_StatusPasswordSave")
                                    && args.Topic != LanguageHandlerService.GetValue("Action_Debug_Key"))
                                    UIContent = actionEntry.Value;
                        }

                        // Marks the link as up, so that ModuleConfigMode enables the configuration
                        // pages.
                        Constants.IsReconnected = true;

                        if (args.Topic != LanguageHandlerService.GetValue("Action_DeviceModeRequest") &&
                            args.Topic != LanguageHandlerService.GetValue("Action_PortConfig") &&
                            args.Topic != LanguageHandlerService.GetValue("Action_ForceMode") &&
                            args.Topic != LanguageHandlerService.GetValue("Action_ForceModePeriodicDIPoll"))
                        {
                            // Mode requests, port reads and force reads skip the page enabling.
                            ModuleConfigMode();
                        }

                        if (_isDebug)
                        {
                            // Runs only after DebugMenuKey. The reply's log records become a
                            // numbered CSV in ReportsPath, named Debug plus the local time in
                            // year-day-month--hour-minute-second form. The flag then clears, so
                            // later replies are not exported.
                            int sno = 1;
                            _lstLogsDataKey.Clear();
                            var lstLogs = args.LstLogsPayload;
                            foreach (var log in lstLogs)
                            {
                                // Numbering starts at 1 and follows the order of the records in
                                // the reply.
                                _lstLogsDataKey.Add(new LogsDataModel() { Index = sno++, Module = log.ModuleType, ModulePosition = log.PortNum, Description = log.Description, Date = log.Date, Time = log.Time });
                            }

                            DataTable dt = ExportToCSV.ToDataTable(_lstLogsDataKey);

                            if (!Directory.Exists(Constants.ReportsPath))
                            {
                                Directory.CreateDirectory(Constants.ReportsPath);
                            }

                            string csvName = Path.Combine(Constants.ReportsPath, "Debug" + DateTime.Now.ToString("yyyy-dd-M--HH-mm-ss") + ".csv");

                            // The file is created empty and closed before ExportToCSV writes it,
                            // so the path exists first.
                            File.Create(csvName).Close();
                            ExportToCSV.ToCSV(dt, csvName);                   
                          
                            CustomMessageBox.Show("", LanguageHandlerService.GetValue("wng_Msg_Path") + " " + csvName, System.Windows.MessageBoxButton.OK, CustomMessageBox.MessageBoxImage.Information, CustomMessageBox.MessageBoxAlignment.Center);

                            lstLogs.Clear();
                            _lstLogsDataKey.Clear();
                            _isDebug = false;
                        }
                    }
                }

                //Factory Reset
                else if (args.Topic == "Action_Restore")
                {
                    // Tells the communication page that a factory reset was reported.
                    CommSettingsViewModel.IsWaitForFactoryReset = true;
                }
            }
            catch (Exception ex)
            {
                Log.Instance.Log(LogLevel.Error, ex, ex.Message);
            }
        }

        /// <summary>
        /// Timer Tick
        /// </summary>
        /// <param name="sender">Sender object</param>
        /// <param name="e">Event arguments</param>
        private void timer_Tick(object sender, EventArgs e)
        {
            // Refreshes the indicator on every 4 s tick. When the link is down, this also closes
            // secondary windows.
            ConnectionStatus();

            if (SerialConnectionAdapter.DisplayConnectionStatus == true)
            {

                // While the link is up, the dialog is closed on every tick.
                _messageBox.Close();
            }
        }
        #endregion

        #region " Exit "
        /// <summary>
        /// Close the application
        /// </summary>
        /// <param name="param">Object to be closed</param>
        private void Exit(object param)
        {
            try
            {
                // The window comes from the command parameter. A value that is not a Window throws
                // here, before IsAppClosing is set.
                Window window = (Window)param;
                // The flag is set before Clean, so the force page releases its access, and the
                // replies to the release and to the BLE session close then close the app.
                Constants.IsAppClosing = true;
                if (!UIContent.Clean())
                {
                    // If the page refuses to be left, closing is abandoned and normal reply
                    // handling resumes.
                    Constants.IsAppClosing = false;
                }
                else if (!SerialComManager.Instance.IsConnected || !SerialConnectionAdapter.DisplayConnectionStatus)
                {
                    // With no link, no reply can arrive, so the application shuts down at once.
                    Application.Current.Shutdown();
                    window.Close();
                }
                else if (UIContent is ForceModeViewModel && (_forceControlViewModel.blnIsWait || ModuleConfigChecked || (_forceControlViewModel.IsLoggedIn && !_forceControlViewModel.IsDeviceInUse)))
                {
                    // The force page's Clean sent the force exit or a release; its reply goes on.
                }
                else if (ModuleConfigChecked)
                {
                    // Access is released first. The release reply in Execute then closes the
                    // Bluetooth session or the app.
                    ReleaseAccessControl();
                }
                else if (!CommSettingsViewModel.IsUSBChecked)
                {
                    // Over Bluetooth the session is closed first, and the Action_BLEAPPClose reply
                    // calls CloseApp.
                    CloseBLESession();
                }
                else
                {
                    // Over USB with no access held, the app closes at once.
                    CloseApp();
                }
            }
            catch (Exception ex)
            {
                Log.Instance.Log(LogLevel.Error, ex, ex.Message);
            }
        }

        #endregion

        #region " Extend BLE timer "
        private void ExtendBLETimer()
        {
            SystemDTO cSystemData = _statusControlViewModel.DeviceInformationControlViewModel.SystemData;
            // The clone keeps the old value, so the change list built below holds just the
            // Bluetooth time written as 0.
            SystemDTO OldSystemData = (SystemDTO)cSystemData.Clone();
            cSystemData.BlueToothTime = 0;
            SystemConfigManager systemConfigManager = new SystemConfigManager();
            systemConfigManager.LstModifiedData.Clear();

            SerialComManager.Instance.ActionName = LanguageHandlerService.GetValue("Action_ExtendBLETimer");
            systemConfigManager.GetSystemModifiedData(OldSystemData, cSystemData);

            // Only a non-empty change list is sent. With no change, nothing is paused and no
            // cursor is shown.
            if (systemConfigManager.LstModifiedData.Count > 0)
            {
                // Polling is paused so the write does not compete with it. The extend reply in
                // Execute resumes it through ContinueProcess.
                StopCurrentProcess();
                Instance.ShowProgress();
                SerialComManager.Instance.SendCommand(ref systemConfigManager.LstModifiedData, CMDID.PARAM_WRITE_REQUEST);
                // The shared system data gets back its old time right after sending. The reply
                // then sets the countdown from SystemData.BlueToothTime.
                cSystemData.BlueToothTime = OldSystemData.BlueToothTime;
                systemConfigManager.LstModifiedData.Clear();
            }
        }

        private void StopCurrentProcess()
        {
            // Pauses whichever polling belongs to the page shown: status, force, or the keep-alive
            // on any other page.
            if (UIContent is StatusViewModel)
            {
                _statusControlViewModel.StopPeriodicUpdateTimer();
            }
            else if (UIContent is ForceModeViewModel)
            {
                _forceControlViewModel.PeriodicUpDateTimer.Stop();
            }
            else
            {
                StopSessionActiveTimer();
            }
        }

        private void ContinueProcess()
        {
            // Counterpart of StopCurrentProcess. It resumes the same polling for the page shown at
            // the time of the call.
            if (UIContent is StatusViewModel)
            {
                _statusControlViewModel.StartStatusMonitoring();
            }
            else if (UIContent is ForceModeViewModel)
            {
                _forceControlViewModel.PeriodicUpDateTimer.Start();
            }
            else
            {
                StartSessionActiveTimer();
            }
        }


        #endregion
        #region " Window State Change "
        /// <summary>
        /// Minimize the Master Window
        /// </summary>
        private void Minimize()
        {
            try
            {
                // A null main window leaves the state unchanged.
                if (Application.Current.MainWindow != null)
                {
                    Application.Current.MainWindow.WindowState = WindowState.Minimized;
                }
            }
            catch (Exception ex)
            {
                Log.Instance.Log(LogLevel.Error, ex, ex.Message);
            }
        }

        /// <summary>
        /// Maximize or restore the master window
        /// </summary>
        private void Maximize()
        {
            try
            {
                // Toggles between maximized and normal.
                if ((Application.Current.MainWindow != null) && (Application.Current.MainWindow.WindowState == WindowState.Maximized))
                {
                    Application.Current.MainWindow.WindowState = WindowState.Normal;
                }
                else
                {
                    Application.Current.MainWindow.WindowState = WindowState.Maximized;
                }

                // Limits the window's height to the maximized-window height of the primary screen.
                Application.Current.MainWindow.MaxHeight = SystemParameters.MaximizedPrimaryScreenHeight;
            }
            catch (Exception ex)
            {
                Log.Instance.Log(LogLevel.Error, ex, ex.Message);
            }
        }
        #endregion

        #region " Configuration Tab Enable/Disable "

        private void HomeControlViewModel_EnableEvent(object sender, EventArgs e)
        {
            // Checks run in priority order. A module error, then a pending valve or IO reboot,
            // disables configuration, force login and module configuration, and returns.
            if (_statusControlViewModel.DeviceInformationControlViewModel.SystemData.ModuleStatus == Convert.ToInt32(MODELSPECSTATUS.MODULE_ERROR) ||
                _statusControlViewModel.DeviceInformationControlViewModel.SystemData.ModuleStatus == Convert.ToInt32(MODELSPECSTATUS.MODESPEC_ERROR))
            {
                ConfigTabEnabled = false;
                _forceControlViewModel.IsLoggedInEnable = false;
                ModuleConfigEnabled = false;
                return;
            }
            else if (Constants.ValveRebootStatus == true || Constants.IORebootStatus == true)
            {
                ConfigTabEnabled = false;
                _forceControlViewModel.IsLoggedInEnable = false;
                ModuleConfigEnabled = false;
                return;
            }
            else if (Constants.PLCConnectionStatus)
            {
                // A PLC connection blocks force login and logs out an active force session, but
                // keeps module configuration available. Pin configuration is disabled.
                _forceControlViewModel.IsLoggedInEnable = false;

                if (_forceControlViewModel.IsLoggedIn)
                {
                    _forceControlViewModel.IsLoggedIn = false;
                    _forceControlViewModel.Toggle();
                }

                ModuleConfigEnabled = true;
                _portConfigControlViewModel.PinConfigEnabled = false;
            }
            else
            {
                _forceControlViewModel.IsLoggedInEnable = true;
                // Pin configuration is enabled only outside FORCE and while configuration access
                // is held.
                _portConfigControlViewModel.PinConfigEnabled = (deviceMode != DEVICEMODE.FORCE) && IsConfigEnabled;

                ModuleConfigEnabled = true;
            }
        }

        private void ModuleConfigMode()
        {
            // Enables every configuration page only when a reply has marked the link as up and the
            // indicator shows it as up.
            if (Constants.IsReconnected)
            {
                if (DisplayConnectionStatus)
                {
                    _forceControlViewModel.ForceModeEnabled = true;
                    _systemConfigControlViewModel.SystemConfigEnabled = true;
                    _portConfigControlViewModel.PortConfigEnabled = true;
                    _valveConfigControlViewModel.ValveConfigEnabled = true;
                    _nodeConfigControlViewModel.NodeConfigEnabled = true;

                }
            }
            else
            {
                // After a disconnect, Constants.IsReconnected is false, so every page is disabled
                // until a reply arrives.
                _forceControlViewModel.ForceModeEnabled = false;
                _systemConfigControlViewModel.SystemConfigEnabled = false;
                _portConfigControlViewModel.PortConfigEnabled = false;
                _valveConfigControlViewModel.ValveConfigEnabled = false;
                _nodeConfigControlViewModel.NodeConfigEnabled = false;
            }
        }
        #endregion

        #region " Communication "

        /// <summary>
        /// Scan COM Ports for connection to the Module
        /// </summary>
        /// <returns>List of available com ports</returns>
        public List<string> ScanPorts()
        {
            // The USB check box selects the transport. PopWinClose uses the count to keep the
            // no-ports message open.
            return CommSettingsViewModel.CommunicationManager.GetCommPorts(CommSettingsViewModel.IsUSBChecked);
        }

        /// <summary>
        /// Reconnect to the port
        /// </summary>
        /// <param name="lstAvailableCOMPorts">List of available com ports</param>

        public void Reconnect(ref List<string> lstAvailableCOMPorts)
        {
            try
            {
                // Reconnects only when the remembered port is listed again and no link is open.
                // The status bar shows the attempt, then the result.
                if (lstAvailableCOMPorts != null && lstAvailableCOMPorts.Contains(SerialComManager.Instance.ConnectedCOMPort) && !SerialComManager.Instance.IsConnected)
                {
                    StatusBarText = LanguageHandlerService.GetValue("msg_TryReconnecting"); //"Trying to reconnect";

                    // The communication page performs the reconnect. Its boolean result selects
                    // the success or error text.
                    bool connectionStatus = CommSettingsViewModel.Reconnect(SerialComManager.Instance.ConnectedCOMPort);
                    StatusBarText = connectionStatus ? LanguageHandlerService.GetValue("msg_ConnectSuccess") : LanguageHandlerService.GetValue("err_Msg_Communication");
                }
            }
            catch (Exception ex)
            {
                Log.Instance.Log(LogLevel.Error, ex, ex.Message);
            }
        }

        /// <summary> 
        /// Disconnect the serial COM Port
        /// </summary>
        public void Disconnect(ref List<string> lstAvailableCOMPorts)
        {
            try
            {
                // Only the loss of the connected port disconnects; while it is listed, the link
                // and its polling go on.
                if (SerialComManager.Instance.IsConnected && (lstAvailableCOMPorts == null || !lstAvailableCOMPorts.Contains(SerialComManager.Instance.ConnectedCOMPort)))
                {
                    // Stops the connection check and both page polls before closing the port, so
                    // none of them runs on a closed link.
                    _timer.Stop();
                    _statusControlViewModel.StopPeriodicUpdateTimer();
                    _forceControlViewModel.PeriodicUpDateTimer.Stop();
                    if (lstAvailableCOMPorts == null)
                    {
                        // A null list closes the port without restarting the connection check.
                        ClosePort();
                        Constants.IsReconnected = false;
                       
                    }
                    else
                    {
                        if (!lstAvailableCOMPorts.Contains(SerialComManager.Instance.ConnectedCOMPort))
                        {
                            ClosePort();
                            // With a list, the connection check restarts so that Reconnect can
                            // pick the port up again when it is listed.
                            _timer.Start();
                            Constants.IsReconnected = false;

                            if (ModuleConfigChecked)
                            {
                                // Assigning false while the flag is true clears it through the
                                // toggle logic and may send a release request.
                                ModuleConfigChecked = false;
                            }
                        }
                    }

                    // IsReconnected is now false, so every configuration page is disabled.
                    ModuleConfigMode();

                }
            }
            catch (Exception  ex)
            {
                Log.Instance.Log(LogLevel.Error, ex, ex.Message);
            }
        }

        public void ClosePort()
        {
            if (SerialComManager.Instance.IsConnected)
            {
                // The flag is cleared before the adapter disconnects, so code that tests
                // IsConnected stops sending.
                SerialComManager.Instance.IsConnected = false;
                SerialComManager.Instance.ConnectionAdapter.Disconnect();
                StatusBarText = LanguageHandlerService.GetValue("msg_ConnLost");

                SerialConnectionAdapter.DisplayConnectionStatus = false;

            }
            // Runs even without an open link, so the indicator and pop-ups always reflect the
            // closed state.
            ConnectionStatus();
        }

        /// <summary>
        /// Execute an action for the given event
        /// </summary>
        /// <param name="args">Event arguments</param>
        public void Execute(ref DataEventArgs args)
        {
            // A new session begins here. It shows all tabs, clears configuration access,
            // resubscribes to link errors, and starts the serial number read. The serial number
            // reply then leads to the events file read and the home page.
            if (args.Topic == LanguageHandlerService.GetValue("Action_SessionID"))
            {
                SerialComManager.Instance.IsConnected = true;
                // Allows up to 3 retries for the new session.
                Constants._retryMaxCount = 3;
                Constants.blnIsBTChecked = !CommSettingsViewModel.IsUSBChecked;
                Constants.IsWinClose = false;
                CommSettingsViewModel.IsWaitForFactoryReset = false;
                if (Constants.blnIsBTChecked)
                {
                    // Over Bluetooth, both page polls run every 4 s, and the Bluetooth icon and
                    // extend button are enabled.
                    _statusControlViewModel.PeriodicUpDateTimer.Interval = new TimeSpan(0, 0, 0, 4, 0);
                    _forceControlViewModel.PeriodicUpDateTimer.Interval = new TimeSpan(0, 0, 0, 4, 0);
                    isBLEVisible = Visibility.Visible;
                    BLEONOFFPath = "/Images/BLE_ON.png";
                    BLEExtendTimerImagePath = "/Images/BLE_Extend.png";
                }
                HomeTabVisibility = true;
                LogTabVisibility = true;
                ConfigurationTabVisibility = true;
                StatusTabVisibility = true;
                ForceModeTabVisibility = true;
                // A new session starts with no configuration access until a mode request is
                // granted.
                IsConfigEnabled = false;
                EnableDisableConfigControls();
                if ((SerialComManager.Instance.ConnectionAdapter != null))
                {
                    // Removed first, as every new session (reconnect) on the same adapter ends here.
                    SerialComManager.Instance.ConnectionAdapter.UpdateResponseStatusEvent -=
                              new EventHandler<StatusEventArgs>(ConnectionAdapter_UpdateResponseStatusEvent);
                    SerialComManager.Instance.ConnectionAdapter.UpdateResponseStatusEvent +=
                              new EventHandler<StatusEventArgs>(ConnectionAdapter_UpdateResponseStatusEvent);
                }
                SerialComManager.Instance.ActionName = LanguageHandlerService.GetValue("Action_ReadSerialNumber");
                _masterManager.ReadSerialNumber();
                return;
            }

            // The heartbeat topic only repeats the serial number read.
            if (args.Topic == "ReadStartStopHeartbeatTimer")
            {
                SerialComManager.Instance.ActionName = LanguageHandlerService.GetValue("Action_ReadSerialNumber");
                _masterManager.ReadSerialNumber();
                return;
            }

            // The status password reply is verified by the status page, and then the paused
            // polling resumes.
            if (args.Topic == LanguageHandlerService.GetValue("Action_StatusPasswordSave"))
            {
                _statusControlViewModel.VerifyACKData(ref args);
                ContinueProcess();
                return;
            }

            if (args.Topic == LanguageHandlerService.GetValue("Action_ReadSerialNumber"))
            {
                // The serial number goes to the status page, and the events file is requested
                // next.
                _statusControlViewModel.DeviceInformationControlViewModel.SerialNumber = args.SerialNum;
                // deviceMode returns to RUN once the serial number is known.
                deviceMode = DEVICEMODE.RUN;
                ReadLogsUserActionData();
                return;
            }

            if (args.Topic == LanguageHandlerService.GetValue("Action_Events_Logs"))
            {
                // The device sends the events file in chunks. They are joined in arrival order,
                // gunzipped to disk, and parsed for the selected language. An empty reply skips
                // the file, but the home page still opens.
                if (args.LstLogsUserActionData.Any())
                {
                    try
                    {
                        List<byte> userActionData = new List<byte>();
                        foreach (LogsUserActionDataResponse streamingData in args.LstLogsUserActionData)
                        {
                            userActionData.AddRange(streamingData.BytUserActionData);
                        }
                        byte[] zipFileDataArray = userActionData.ToArray();

                        DecompressJsonFile(zipFileDataArray);
                        ReadJsonFile();
                    }
                    catch (Exception ex)
                    {
                        Log.Instance.Log(LogLevel.Error, ex, ex.Message);
                    }
                }

                // This ends the connect sequence by opening the home page through a menu task.
                HomeMenu();
            }

            if (args.Topic == LanguageHandlerService.GetValue("Action_DeviceModeRequest"))
            {
                // Every device-mode reply restarts the keep-alive. Any ACK entry is treated as the
                // device being held by another source: configuration access and force login are
                // cleared, and the holder's source and mode are shown.
                StartSessionActiveTimer();
                var lstdevice = args.LstDeviceModePayload.Where(x => x.AckOrNack == ACKNACK.ACK);
                if (lstdevice.Any())
                {
                    IsConfigEnabled = false;

                    if (ModuleConfigChecked)
                    {
                        ModuleConfigChecked = false;
                    }

                    if (_forceControlViewModel.IsLoggedIn)
                    {
                        _forceControlViewModel.IsLoggedIn = false;
                    }

                    // A Bluetooth holder gets a message of its own. Any other holder is named with
                    // its source and mode, using the force wording when deviceMode is FORCE.
                    if (lstdevice.First().DeviceSourceType == SOURCETYPE.BLUETOOTH_SOURCE)
                    {
                        CustomMessageBox.Show(LanguageHandlerService.GetValue("err_Msg_DeviceModeRequest_SelfMode"));

                    }
                    else
                    {
                        CustomMessageBox.Show(String.Format(LanguageHandlerService.GetValue(deviceMode == DEVICEMODE.FORCE ? "err_Msg_DeviceModeRequest_ForceError" : "err_Msg_DeviceModeRequestError"),
                            LanguageHandlerService.GetValue(Enums.GetEnumDescription(lstdevice.First().DeviceSourceType)),
                            LanguageHandlerService.GetValue(Enums.GetEnumDescription(lstdevice.First().DeviceMode))));
                    }

                    // PLC is checked only when the holder's source is the PLC.
                    if (lstdevice.First().DeviceSourceType == SOURCETYPE.PLC)
                    {
                        PLCIsChecked = true;
                    }
                    else
                    {
                        PLCIsChecked = false;
                    }
                }
                else
                {
                    // No ACK entry means access is granted.
                    IsConfigEnabled = true;
                    if (PLCIsChecked)
                    {
                        PLCIsChecked = false;
                    }
                }
                EnableDisableConfigControls();
                if (deviceMode == DEVICEMODE.CONFIGURATION)
                {
                    // A configuration grant enables pin configuration. On the status page it also
                    // swaps the keep-alive for status polling.
                    _portConfigControlViewModel.PinConfigEnabled = IsConfigEnabled;
                    if (UIContent is StatusViewModel)
                    {
                        _periodicSessionActiveTimer.Stop();
                        _statusControlViewModel.StartStatusMonitoring();
                    }
                }
                // On refusal, deviceMode returns to RUN. A grant while in FORCE enables the
                // force page controls and polling and stops the keep-alive.
                if (lstdevice.Any() == true)
                {
                    // Refusal always returns deviceMode to RUN. A grant while in FORCE enables the
                    // force page controls and its polling, and stops the keep-alive.
                    deviceMode = DEVICEMODE.RUN;
                }
                else if (deviceMode == DEVICEMODE.FORCE)
                {
                    StopSessionActiveTimer();
                    _forceControlViewModel.IsDeviceInUse = !IsConfigEnabled;
                    _portConfigControlViewModel.PinConfigEnabled = false;
                    _forceControlViewModel.EnableControls(true);
                    _forceControlViewModel.PeriodicUpDateTimer.Start();
                }
            }
            else if (args.Topic == LanguageHandlerService.GetValue("Action_DeviceModeRelease"))
            {
                // The release reply also restarts the keep-alive. During exit it goes on to close
                // the Bluetooth session, or over USB it closes the app and returns.
                StartSessionActiveTimer();
                Log.Instance.Log(LogLevel.Info, "Device release response received at UI");

                if (Constants.IsAppClosing)
                {
                    if (!CommSettingsViewModel.IsUSBChecked)
                    {
                        CloseBLESession();
                    }
                    else
                    {
                        CloseApp();
                        return;
                    }
                }

                // A release drops all access. With FORCE, PLCIsChecked follows the stored PLC
                // status.
                _forceControlViewModel.IsDeviceInUse = false;
                IsConfigEnabled = false;

                if (deviceMode == DEVICEMODE.FORCE)
                {
                    PLCIsChecked = Constants.PLCConnectionStatus;
                }

                EnableDisableConfigControls();

                _portConfigControlViewModel.PinConfigEnabled = IsConfigEnabled;
                var lstdevice = args.LstDeviceModePayload.Where(x => x.AckOrNack == ACKNACK.ACK);
                // An ACK entry here means the release was refused. Force login is then disabled
                // and the reason is shown.
                if (lstdevice.Any())
                {
                    _forceControlViewModel.IsLoggedInEnable = false;
                    CustomMessageBox.Show(String.Format(LanguageHandlerService.GetValue("err_Msg_DeviceModeReleaseError"),
                        LanguageHandlerService.GetValue(Enums.GetEnumDescription(lstdevice.First().DeviceMode))));
                }
                else
                {
                    // Assigning false while the flag is true clears it through the toggle logic.
                    if (ModuleConfigChecked == true)
                    {
                        ModuleConfigChecked = false;
                    }

                    if (UIContent is ForceModeViewModel)
                    {
                        StopSessionActiveTimer();
                        // After a login on the force page, releasing CONFIGURATION is followed
                        // by a request for FORCE.
                        if (_forceControlViewModel.IsLoggedIn == true && deviceMode == DEVICEMODE.CONFIGURATION)
                        {
                            deviceMode = DEVICEMODE.FORCE;
                            RequestDeviceAccess(deviceMode);
                        }
                        else if (_forceControlViewModel.isForcePageClosed == false)
                        {
                            _forceControlViewModel.EnableControls(false);
                            _forceControlViewModel.PeriodicUpDateTimer.Start();
                        }
                        else if (_forceControlViewModel.isForcePageClosed == true)
                        {
                            deviceMode = DEVICEMODE.RUN;
                        }
                    }
                    else
                    { deviceMode = DEVICEMODE.RUN; }
                }

                // Start Task only when valid
                if (!(UIContent is ForceModeViewModel) || (UIContent is ForceModeViewModel) && !_forceControlViewModel.blnIsWait)
                {
                    // A menu task built but held back in StartMenuItemTask starts here once the
                    // release reply arrives. Without one, the status page resumes its own polling
                    // in place of the keep-alive. A task already started is left to finish.
                    if (task != null && !task.IsCompleted)
                    {
                        // Only a task in the Created state, held back by StartMenuItemTask, is
                        // started. A running task is left alone.
                        if (task.Status == TaskStatus.Created)
                            task.Start();
                    }
                    else if (UIContent is StatusViewModel)
                    {
                        // With no pending task, the status page resumes its own polling in place
                        // of the keep-alive.
                        _periodicSessionActiveTimer.Stop();
                        _statusControlViewModel.StartStatusMonitoring();
                    }
                }
            }
            else if (args.Topic == LanguageHandlerService.GetValue("Action_BLEAPPClose"))
            {

                // A NACK in the app-close reply is logged. The app closes whenever the reply
                // carries any ACK/NACK entry.
                if (args.LstAckNACKPayload != null && args.LstAckNACKPayload.Count > 0)
                {
                    var response = args.LstAckNACKPayload.Where(x => x.CmdId == CMDID.NACK);
                    if (response.Any())
                    {
                        SaveErrorCode(response.FirstOrDefault());
                    }

                    CloseApp();
                }
            }
            else if (args.Topic == LanguageHandlerService.GetValue("Action_PeriodicPollSessionActive"))
            {
                // Frees the keep-alive for the next tick. A NACK is logged, and a data reply
                // updates the PLC status and the Bluetooth time.
                IsPollInProgress = false;
                if (args.LstAckNACKPayload != null && args.LstAckNACKPayload.Count > 0)
                {
                    var response = args.LstAckNACKPayload.Where(x => x.CmdId == CMDID.NACK);
                    if (response.Any())
                    {
                        SaveErrorCode(response.FirstOrDefault());
                    }
                }
                else
                {
                    AssignPLCConnectionStatus();
                }
            }
            else if (args.Topic == LanguageHandlerService.GetValue("Action_ExtendBLETimer"))
            {
                // A NACK is logged. The countdown restarts from SystemData.BlueToothTime, the
                // warning is re-armed, the page is made active, and the paused polling resumes.
                if (args.LstAckNACKPayload != null && args.LstAckNACKPayload.Count > 0)
                {
                    var response = args.LstAckNACKPayload.Where(x => x.CmdId == CMDID.NACK);
                    if (response.Any())
                    {
                        SaveErrorCode(response.FirstOrDefault());
                    }
                }

                _statusControlViewModel.AssignLEDStatus();
                isExtendTimerNotified = false;

                BLERemainingTime = _statusControlViewModel.DeviceInformationControlViewModel.SystemData.BlueToothTime.ToString();
                NotifyBLEExtension();
                UIContent.IsPageActive = true;
                ContinueProcess();
            }
        }

        private void AssignPLCConnectionStatus()
        {
            // Takes the first SystemDTO from the last payload list. When there is none, First
            // throws and the dispatcher's catch logs it.
            SystemDTO systemDTO = (SystemDTO)(from d in SerialComManager.Instance.LstObjPayload
                                              where d.ConfigData.GetType() == typeof(SystemDTO)
                                              select d.ConfigData).First();
            if (systemDTO != null)
            {

                // The PLC status is copied to the check box and to the shared constant. With a
                // PLC, device mode selection is disabled.
                Instance.PLCIsChecked = Convert.ToBoolean(systemDTO.PLCConnectionStatus);
                Constants.PLCConnectionStatus = Convert.ToBoolean(systemDTO.PLCConnectionStatus);
                // Restarts the Bluetooth countdown from the reported minutes, and
                // NotifyBLEExtension may then warn.
                BLERemainingTime = systemDTO.BluetoothRemainingTime.ToString();
                IsDeviceMode = !Constants.PLCConnectionStatus;
                NotifyBLEExtension();
            }
        }

        public void RequestDeviceAccess(DEVICEMODE deviceMode)
        {
            // The shared instance's deviceMode becomes FORCE whatever the argument; the
            // argument itself goes to the device.
            Instance.deviceMode = DEVICEMODE.FORCE;
            SerialComManager.Instance.ActionName = LanguageHandlerService.GetValue("Action_DeviceModeRequest");
            // The argument, not the shared field, is what the request sends to the device.
            _masterManager.RequestDeviceMode(deviceMode);
        }

        private void ReadJsonFile()
        {
            try
            {

                // Reads the events file written by DecompressJsonFile. Errors are logged and the
                // list keeps whatever was added before the failure.
                using (StreamReader reader = new StreamReader(Constants.EventsFileName))
                {
                    string jsondata = reader.ReadToEnd();

                    dynamic jsonObject = new JavaScriptSerializer().DeserializeObject(jsondata);

                    // Cleared first, so the list holds only the events of the current file and
                    // language.
                    SerialComManager.Instance.languageObject.Clear();

                    // The JSON is walked as a root object whose values are arrays of language
                    // maps. Only the map entry named after Constants.SelectedLanguage is read, as
                    // an array of event objects.
                    foreach (var rootEntry in jsonObject)
                    {
                        var content = (KeyValuePair<string, object>)rootEntry;
                        dynamic value = content.Value;
                        foreach (var item in value)//client array
                        {
                            foreach (var languageEntry in item)
                            {
                                var rec = (KeyValuePair<string, object>)languageEntry;
                                if (rec.Key == Constants.SelectedLanguage)
                                {
                                    foreach (var eventEntry in (object[])rec.Value)
                                    {
                                        Dictionary<string, dynamic> eventFields = (dynamic)eventEntry;


                                        EventJsonModel objLogJson = new EventJsonModel();
                                        foreach (var field in eventFields)
                                        {
                                            // Fields are matched by their exact "@" names. Any
                                            // other field is ignored and leaves that property
                                            // unset.
                                            switch (field.Key)
                                            {
                                                case "@Id":
                                                    objLogJson.ID = field.Value;
                                                    break;

                                                case "@Module":
                                                    objLogJson.Module = field.Value;
                                                    break;

                                                case "@Description":
                                                    objLogJson.Description = field.Value;
                                                    break;

                                                case "@User_Action":
                                                    objLogJson.UserAction = field.Value;
                                                    break;
                                            }
                                        }

                                        SerialComManager.Instance.languageObject.Add(objLogJson);
                                        objLogJson = null;
                                    }//eventEntry loop
                                }//if condition            
                            }//language loop
                        }//JSON Array
                    }//Main Log loop
                }//Using Block
            }
            catch (Exception ex)
            {
                Log.Instance.Log(LogLevel.Error, ex, ex.Message);
            }
        }
        public void CreateJsonZipFile(byte[] byteArray)
        {
            try
            {
                if (!Directory.Exists(Constants.UserActionPath))
                {
                    Directory.CreateDirectory(Constants.UserActionPath);
                }

                // FileMode.Create overwrites any earlier file, so each connect replaces the stored
                // archive.
                using (var fs = new FileStream(Constants.EventsZipFileName, FileMode.Create, FileAccess.Write))
                    fs.Write(byteArray, 0, byteArray.Length);
            }
            catch (Exception ex)
            {
                Log.Instance.Log(LogLevel.Error, ex, ex.Message);
            }
        }

        private void DecompressJsonFile(byte[] bytData)
        {
            // The bytes are written to disk first, then read back and gunzipped into the events
            // file.
            CreateJsonZipFile(bytData);
            try
            {

                FileInfo zipFile = new FileInfo(Constants.EventsZipFileName);

                // The archive is read as GZip data. Data that is not GZip throws, and the user is
                // told that the file is incompatible.
                using (FileStream compressedStream = zipFile.OpenRead())

                using (FileStream fs = File.Create(Constants.EventsFileName))

                using (GZipStream gs = new GZipStream(compressedStream, CompressionMode.Decompress))

                    gs.CopyTo(fs);
            }
            catch (Exception ex)
            {
                Log.Instance.Log(LogLevel.Error, ex.Message);
                CustomMessageBox.Show("Events JSON file is incompatible. Please use compatible device package.");
            }
        }




        private void ReadLogsUserActionData()
        {
            // The reply to the event file command arrives under Action_Events_Logs and is answered
            // by Execute.
            SerialComManager.Instance.ActionName = LanguageHandlerService.GetValue("Action_Events_Logs");
            SerialComManager.Instance.SendModelSpecCommand(CMDID.READEVENTFILE);
        }

        private void SaveErrorCode(ACKNACKResponseFrame aCKNACKResponseFrame)
        {
            // The NACK's numeric code is turned into its ErrorCode name for the log. Nothing else
            // reacts to it.
            ErrorCode errorCode = (ErrorCode)Enum.Parse(typeof(ErrorCode), aCKNACKResponseFrame.ErrorCode.ToString());

            Log.Instance.Log(LogLevel.Error, errorCode.ToString());
        }

        public void StartSessionActiveTimer()
        {
            // Clears the gate so the next tick sends a keep-alive. Starting an already running
            // timer is avoided.
            IsPollInProgress = false;
            if (_periodicSessionActiveTimer.IsEnabled == false)
            {
                _periodicSessionActiveTimer.Start();
            }
        }

        public void StopSessionActiveTimer()
        {
            // Setting the gate as well means a worker already queued by a tick sends nothing.
            IsPollInProgress = true;
            _periodicSessionActiveTimer.Stop();

        }

        private void EnableDisableConfigControls()
        {
            // Pushes the access flag to every configuration page and to the port page's module, DI
            // and DO sub view models, so their edit controls match.
            _portConfigControlViewModel.IsConfigEnabled = IsConfigEnabled;
            _systemConfigControlViewModel.IsConfigEnabled = IsConfigEnabled;
            _valveConfigControlViewModel.IsConfigEnabled = IsConfigEnabled;
            _nodeConfigControlViewModel.IsConfigEnabled = IsConfigEnabled;

            _portConfigControlViewModel.Module1VM.IsConfigEnabled = IsConfigEnabled;
            _portConfigControlViewModel.Module2VM.IsConfigEnabled = IsConfigEnabled;
            _portConfigControlViewModel.Module3VM.IsConfigEnabled = IsConfigEnabled;
            _portConfigControlViewModel.DIViewModel.IsConfigEnabled = IsConfigEnabled;
            _portConfigControlViewModel.DOViewModel.IsConfigEnabled = IsConfigEnabled;
        }

        private void PopWinClose()
        {
            try
            {
                // Set while windows are being closed. Callers reset it to false afterwards.
                Constants.IsWinClose = true;
                WindowCollection windows = Application.Current.Windows;
                MasterView MainView = Application.Current.Windows.OfType<MasterView>().FirstOrDefault();
                foreach (Window window in windows)
                {
                    // Closes visible or focused secondary windows, but never the main view or
                    // adorner layer windows.
                    if (window != null && !window.Equals(MainView) && !window.ToString().Contains("AdornerLayerWindow"))
                    {
                        if (window.IsActive == true || window.IsFocused == true || window.IsVisible == true)
                        {
                            if (window.Title == "CustomMessageBox")
                            {
                                // While no ports exist, the no-COM-ports message stays open and
                                // the loop stops here, so the windows after it stay open too.
                                if ((window as View.CommonControls.CustomMessageBox).TxtMsg.Text == LanguageHandlerService.GetValue("err_Msg_NoCOMPorts"))
                                {
                                    if (ScanPorts().Count == 0)
                                    {
                                        return;
                                    }
                                }
                                window.Close();
                            }
                            else if (window.Title == "Help Manual" && UIContent is CommunicationSettingsViewModel)
                            {
                                // The help manual stays open while the communication page is
                                // shown.
                                continue;
                            }
                            else
                            {
                                window.Close();
                            }
                        }
                    }
                }


            }
            catch (Exception ex)
            {
                Log.Instance.Log(LogLevel.Error, ex, ex.Message);
            }
        }
        #endregion

        #region " Status Bar "
        private void Status_StatusBar(object sender, EventArgs e)
        {
            try
            {
                // Finds the status text by comparing the localized value of each key in the
                // resource file with Constants.StatusBarStatus. The status bar changes only when
                // the text matches one of them.
                using (ResXResourceReader resourceReader = new ResXResourceReader(Path.Combine(Environment.CurrentDirectory, @"Properties\Resources.resx")))
                {
                    foreach (System.Collections.DictionaryEntry item in resourceReader)
                    {
                        var resourceKey = (string)item.Key;
                        var resourceValue = LanguageHandlerService.GetValue(resourceKey);

                        if (resourceValue == Constants.StatusBarStatus)
                            StatusBarText = resourceValue;
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Instance.Log(LogLevel.Error, ex, ex.Message);
            }
        }

        #endregion

        #region " Status Events "

        private void PortSave_Call(object sender, EventArgs e)
        {
            try
            {
                // Pauses only the polling of the page shown, so the save does not compete with it.
                if (UIContent == _statusControlViewModel)
                {
                    _statusControlViewModel.StopPeriodicUpdateTimer();
                }
                if (UIContent == _forceControlViewModel)
                {
                    _forceControlViewModel.PeriodicUpDateTimer.Stop();
                }
            }
            catch (Exception ex)
            {
                Log.Instance.Log(LogLevel.Error, ex, ex.Message);
            }
        }

        private void PortSave_Completed(object sender, EventArgs e)
        {
            try
            {
                if (UIContent == _statusControlViewModel)
                {
                    _statusControlViewModel.StartStatusMonitoring();
                }
                else if (UIContent == _forceControlViewModel)
                {
                    _forceControlViewModel.PeriodicUpDateTimer.Start();
                    // The force page's own poll gate is cleared as well, so its next tick reads
                    // again.
                    _forceControlViewModel.IsPollInProgress = false;
                }
            }
            catch (Exception ex)
            {
                Log.Instance.Log(LogLevel.Error, ex, ex.Message);
            }
        }
        #endregion

        #region " User Control "

        public void ConnectionStatus()
        {
            try
            {
                if (SerialConnectionAdapter.DisplayConnectionStatus == true)
                {
                    DisplayConnectionStatus = true;
                    // While connected, a stale no-COM-ports message is closed.
                    if (Fieldbus.Configuration.View.CommonControls.CustomMessageBox._messageBox != null && Fieldbus.Configuration.View.CommonControls.CustomMessageBox._messageBox.TxtMsg.Text == LanguageHandlerService.GetValue("err_Msg_NoCOMPorts"))
                    {
                        Fieldbus.Configuration.View.CommonControls.CustomMessageBox._messageBox.Close();
                    }
                }
                else
                {
                    // A lost link closes secondary windows and stops the status page's Bluetooth
                    // countdown.
                    DisplayConnectionStatus = false;
                    PopWinClose();
                    Constants.IsWinClose = false;
                    // The link has ended, so the Bluetooth countdown of the status page stops.
                    _statusControlViewModel.DeviceInformationControlViewModel.StopBlueToothCountDownTimer();
                }

            }
            catch (Exception ex)
            {
                Log.Instance.Log(LogLevel.Error, ex.Message);

            }

        }
        #endregion

        #region " Multi-Threading "

        public bool Clean()
        {
            // As content, the master view can always be left. It only stops the keep-alive.
            StopSessionActiveTimer();

            return true;
        }

        internal void ShowProgress()
        {
            try
            {
                // The page is inactive until CloseProgress. The cursor change is queued on the
                // dispatcher because menu tasks call these methods from worker threads.
                UIContent.IsPageActive = false;
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    Mouse.OverrideCursor = Cursors.Wait;
                }));
            }
            catch (Exception ex)
            {
                Log.Instance.Log(LogLevel.Error, ex.Message);
            }
        }

        internal void CloseProgress()
        {
            try
            {
                 // Counterpart of ShowProgress. Dispatch calls it before every handler runs.
                 UIContent.IsPageActive = true;
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    Mouse.OverrideCursor = Cursors.Arrow;
                }));
            }
            catch (Exception ex)
            {
                Log.Instance.Log(LogLevel.Error, ex.Message);
            }
        }
        #endregion

        #region " BT - Wireless Closure"

        internal void CloseBLESession()
        {
            SerialComManager.Instance.ActionName = LanguageHandlerService.GetValue("Action_BLEAPPClose");
            // The reply arrives under Action_BLEAPPClose, and Execute then calls CloseApp.
            SerialComManager.Instance.SendBluetoothCloseCmd(CMDID.BT_APPCLOSE);
        }

        public event EventHandler AppCloseEvent;

        internal void CloseApp()
        {
            // With no subscriber nothing happens. The constructor subscribes the shutdown handler.
            if (AppCloseEvent != null)
            {
                AppCloseEvent(this, null);
            }           
        }

        private void MasterViewViewModel_AppCloseEvent(object sender, EventArgs e)
        {
            try
            {
                // Marks the app as closing, so link errors and mode replies close it instead of
                // showing messages.
                Constants.IsAppClosing = true;
                commandGate.Reset();    // To close bluetooth session in race condition conditions to hold the commands against Device Release.
                _timer.Stop();
                // Stops the keep-alive and restores the normal cursor before shutting down.
                Clean();
                CloseProgress();

                if (Constants.blnIsBTChecked)
                {
                    // Only Bluetooth sessions close the port here.
                    ClosePort();
                }

                if (SerialComManager.Instance.ConnectionAdapter != null)
                {
                    // Stops the adapter from raising further reply or status events during
                    // shutdown.
                    SerialComManager.Instance.ConnectionAdapter.UnSubscribeEvents();
                }

                // The shutdown is queued on the dispatcher, so it also works when the close starts
                // from a worker thread.
                System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() => { Application.Current.Shutdown(); }));
            }
            catch (Exception ex)
            {
                Log.Instance.Log(LogLevel.Error, ex.Message);
                // If the orderly shutdown throws, the process exits with code 0.
                Environment.Exit(0);
            }
        }

        #endregion

    }
}
