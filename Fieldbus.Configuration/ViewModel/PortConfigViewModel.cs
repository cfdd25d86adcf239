/*
 * Holds the state behind the WPF port and I/O configuration view. It owns three ModuleViewModel
 * instances, the DI, DO and IO-Link child view models, and 24 port-selection flags; setting a flag
 * to true passes one module's channel data to GetPinConfigData. Flags A1–A12 and B1–B12 map in
 * blocks of four onto Module1VM, Module2VM and Module3VM. B flags also stop IO-Link monitoring and
 * recompute the static IOLinkInstance first, while A flags reuse its current value. The
 * constructor wires child events, a BackgroundWorker and a 1.5-second DispatcherTimer, and binds
 * its own IOConfigWindow to this instance.
 */
using System;
using Fieldbus.Configuration.View.CommonControls;
using Fieldbus.Configuration.View.UserControls;
using Fieldbus.ConfigurationManager;
using Fieldbus.DAL.DTO;
using System.Collections.Generic;
using Fieldbus.Common.Common;
using static Fieldbus.DAL.Constants.Enums;
using System.Collections.ObjectModel;
using System.Windows.Input;
using System.Windows;
using System.ComponentModel;
using System.Windows.Threading;
using System.Timers;

using System.Security.Authentication;







using System.Runtime.CompilerServices;


using System.Security.Permissions;




namespace Fieldbus.Configuration.ViewModel
{
    public partial class PortConfigViewModel : ViewModelBase, IViewModel
    {
        #region Events

        /// <summary>
        /// Capture the event of Port Save Button
        /// </summary>
        public event EventHandler PortSaveStatus;

        /// <summary>
        /// Capture the event of IO Save Button
        /// </summary>
        public event EventHandler IOSaveStatus;

        /// <summary>
        /// Capture the event of Port Save Button
        /// Identify the button flow not only based clickevent impl.
        /// </summary>
        public event EventHandler PortSaveCall;

        public event EventHandler PortSaveCompleted;

       


        #endregion Events

        #region Fields

        /// <summary>
        /// Each view model instance constructs its own PortConfigViewManager when its fields are
        /// initialized, and because the field is readonly it is never replaced afterwards.
        /// </summary>
        private readonly PortConfigViewManager _portManager = new PortConfigViewManager();

        /// <summary>
        /// Content slots typed as object, one per module position, so any view or data object can
        /// be placed in them; all three start null.
        /// </summary>
        private object _module1UIContent;
        private object _module2UIContent;
        private object _module3UIContent;



        private string _ioConfigHeader;

        //Display Breakers
        public static float TotalLogicCurrent = 0;
        /// <summary>
        /// Both current totals are static, so every PortConfigViewModel instance reads and writes
        /// the same two values, and the values outlive any single instance; each starts at 0.
        /// </summary>
        public static float TotalAuxCurrent = 0;

        /// <summary>
        /// Per-instance counter, unlike the static IOLinkInstance that the port setters read and
        /// write; it starts at 0.
        /// </summary>
        public int displayIOLinkInstance = 0;



        
     



        /// <summary>
        /// Created by a field initializer, so every PortConfigViewModel builds its own
        /// IOConfigWindow before the constructor body runs; the constructor then makes this view
        /// model the window's DataContext.
        /// </summary>
        private IOConfigWindow _objIOConfigWindow = new IOConfigWindow();
        private object _iOViewContent;
        private IOConfigDIViewModel _dIViewModel;
        private IOConfigDOViewModel _dOViewModel;
        /// <summary>
        /// Live grid rows. This field is not readonly, so the whole collection can be swapped,
        /// whereas the cache below is readonly and only its contents can change. Both start empty.
        /// </summary>
        private ObservableCollection<PortConfigDataGridViewModel> _portConfigDataGridList = new ObservableCollection<PortConfigDataGridViewModel>();
        private readonly ObservableCollection<PortConfigDataGridViewModel> _portConfigDataGridListCache = new ObservableCollection<PortConfigDataGridViewModel>();

        /// <summary>
        /// Per-instance lists of IO configuration and module data; both start empty rather than
        /// null, so enumerating them before anything is loaded yields no items.
        /// </summary>
        private List<IOConfigDTO> _lstIOdata = new List<IOConfigDTO>();
        private List<ModuleDTO> _lstModuledata = new List<ModuleDTO>();


        /// <summary>
        /// Live IOConfigDTO objects for the three module positions; each is a separate new
        /// instance, so changing one never affects the others.
        /// </summary>
        private IOConfigDTO _module1 = new IOConfigDTO();
        private IOConfigDTO _module2 = new IOConfigDTO();
        private IOConfigDTO _module3 = new IOConfigDTO();

        /// <summary>
        /// Cache counterparts of _module1.._module3. They are also separate objects, so edits to a
        /// live module object do not appear here unless values are copied across.
        /// </summary>
        private IOConfigDTO _module1Cache = new IOConfigDTO();
        private IOConfigDTO _module2Cache = new IOConfigDTO();
        private IOConfigDTO _module3Cache = new IOConfigDTO();

        private string _strForcedField = string.Empty;
        /// <summary>
        /// Digital-output data kept alongside the public LstDODataCache below; the two are distinct
        /// list instances from the start.
        /// </summary>
        private List<DigitalOutputDTO> _lstDOData = new List<DigitalOutputDTO>();

        private readonly MasterViewManager _masterManager = new MasterViewManager();

        /// <summary>
        /// Public mutable List fields: callers can add, remove or replace items directly and no
        /// change notification is raised for it; each starts empty.
        /// </summary>
        public List<DigitalInputDTO> LstDIData = new List<DigitalInputDTO>();

        public List<IOLinkDTO> LstIOLink = new List<IOLinkDTO>();


        public List<DigitalOutputDTO> LstDODataCache = new List<DigitalOutputDTO>();

        /// <summary>
        /// With no access modifier this field is private. As an ObservableCollection it raises
        /// collection-changed events when items are added or removed, unlike the List fields above.
        /// </summary>
        ObservableCollection<IOLinkEventData> _ioLinkDataCollection =
            new ObservableCollection<IOLinkEventData>();

        private readonly IOConfigManager _ioConfigManager = new IOConfigManager();


        /// <summary>
        /// Backing fields for the 24 port flags. All start false, so no GetPinConfigData call
        /// happens until a setter receives true.
        /// </summary>
        private bool _isA1Checked;
        private bool _isA2Checked;
        private bool _isA3Checked;
        private bool _isA4Checked;
        private bool _isA5Checked;
        private bool _isA6Checked;
        private bool _isA7Checked;
        private bool _isA8Checked;
        private bool _isA9Checked;
        private bool _isA10Checked;
        private bool _isA11Checked;
        private bool _isA12Checked;
        private bool _isB1Checked;
        private bool _isB2Checked;
        private bool _isB3Checked;
        private bool _isB4Checked;
        private bool _isB5Checked;
        private bool _isB6Checked;
        private bool _isB7Checked;
        private bool _isB8Checked;
        private bool _isB9Checked;
        private bool _isB10Checked;
        private bool _isB11Checked;
        private bool _isB12Checked;
        /// <summary>
        /// Manual starts selected and PNP/NPN unselected. The Cache fields start with the same
        /// three values, so live and cached selections agree before any change.
        /// </summary>
        private bool _manualChecked = true;
        private bool _PNPIsChecked;
        private bool _NPNIsChecked;
        private bool _manualCheckedCache = true;
        private bool _PNPIsCheckedCache;
        private bool _NPNIsCheckedCache;

        /// <summary>
        /// The enable flags start true and the two visibility flags start false.
        /// </summary>
        private bool _clearIsEnabled = true;
        private bool _portConfigIsEnabled = true;
        private bool _pinConfigEnabled = true;
        private bool _IODDControlVisibility = false;
        private bool _IOConfigInputVisibility = false;
        /// <summary>
        /// Readonly DispatcherTimer; the constructor sets its Tick handler and interval.
        /// </summary>
        private readonly DispatcherTimer _periodicUPdateTimerIOLink = new DispatcherTimer();


       

        /// <summary>
        /// Starts null; the constructor does not create it.
        /// </summary>
        private IOLinkDeviceDescription _ioddWindow;


        /// <summary>
        /// The channel type starts as default(CHANNELTYPE), the enum value 0, and both channel
        /// numbers start at 0. The port setters likewise pass a pair of numbers per port, for
        /// example A1ChanNum and A1_Phy_ChanNum.
        /// </summary>
        private CHANNELTYPE _channelType;

        private int _channelNum;
        private int _phy_channelNum;
        /// <summary>
        /// Private readonly lock object, so every lock statement that names it locks the same
        /// instance.
        /// </summary>
        private readonly object balanceLock = new object();
        #endregion Fields
        #region Constructors

        /// <summary>
        /// Order matters here. The child view models are created before handlers are attached to
        /// IOLinkConfigViewModel, which would throw NullReferenceException if it were still null.
        /// The DataContext assignment comes last, after every child a binding could read exists.
        /// </summary>
        public PortConfigViewModel()
        {
            // Module1VM, Module2VM and Module3VM back ports A1–A4/B1–B4, A5–A8/B5–B8 and
            // A9–A12/B9–B12. The port setters read their ModuleData and ModType, so these must
            // exist before any port flag is set to true.
            Module1VM = new ModuleViewModel();
            Module2VM = new ModuleViewModel();
            Module3VM = new ModuleViewModel();
            // Assigned through the property, so it also raises the DIViewModel and IsA4Checked
            // notifications. ManualChecked dereferences DIViewModel, so it must stay non-null
            // whenever Manual is selected.
            DIViewModel = new IOConfigDIViewModel();
            DOViewModel = new IOConfigDOViewModel();
            IOLinkConfigViewModel = new IOLinkViewModel();

            // These three handlers are attached here and never detached, so the
            // IOLinkViewModel keeps a reference back to this view model for as long as it lives.
            IOLinkConfigViewModel.CloseDeviceDescription += IOLinkDeviceDescription_CloseEvent;
            IOLinkConfigViewModel.StopMonitoring += IOLinkDeviceDescription_StopMonitoring;
            IOLinkConfigViewModel.StartMonitoring += IOLinkDeviceDescription_StartMonitoring;

           // Only DoWork is attached. WorkerReportsProgress and WorkerSupportsCancellation default
           // to false, and while they stay false, ReportProgress and CancelAsync on this worker
           // throw InvalidOperationException.
           _worker = new BackgroundWorker();
           _worker.DoWork += _worker_DoWork;

            // DispatcherTimer raises Tick on the dispatcher of the thread that created it. When
            // this view model is built on the UI thread, the handler can therefore update bound
            // properties directly.
            this._periodicUPdateTimerIOLink.Tick += _periodicUPdateTimerIOLink_Tick;
            // TimeSpan(days, hours, minutes, seconds, milliseconds) with 1500 ms gives 1.5 seconds
            // between ticks; the timer is only configured here, not started.
            this._periodicUPdateTimerIOLink.Interval = new TimeSpan(0, 0, 0, 0, 1500);
            // Bindings in the window resolve against this instance, including the port flags and
            // the child view models created above.
            this._objIOConfigWindow.DataContext = this;
            
        }
        private void _objIOConfigWindow_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
        }



        #endregion Constructors

        #region Properties

        /// <summary>
        /// Typed as object, so any content can be assigned. There is no equality check, so every
        /// set raises IOViewContent, even when the same value is assigned again.
        /// </summary>
        public object IOViewContent
        {
            get
            {
                return _iOViewContent;
            }
            set
            {
                _iOViewContent = value;
                NotifyPropertyChanged("IOViewContent");
            }

        }

        /// <summary>
        /// Replacing DIViewModel also raises a change for IsA4Checked, so bindings to that flag
        /// re-read it; no other port flag is notified.
        /// </summary>
        public IOConfigDIViewModel DIViewModel
        {
            get
            {
                return _dIViewModel;
            }
            set
            {
                _dIViewModel = value;
                NotifyPropertyChanged("DIViewModel");
                NotifyPropertyChanged("IsA4Checked");

            }
        }

        public bool PinConfigEnabled
        {
            get
            {
                return _pinConfigEnabled;
            }
            set
            {
                _pinConfigEnabled = value;
                NotifyPropertyChanged("PinConfigEnabled");
            }
        }

        /// <summary>
        /// Unlike the DIViewModel setter, this one raises only its own property name.
        /// </summary>
        public IOConfigDOViewModel DOViewModel
        {
            get
            {
                return _dOViewModel;
            }
            set
            {
                _dOViewModel = value;
                NotifyPropertyChanged("DOViewModel");
            }
        }

        private IOLinkViewModel _ioLinkConfigViewModel;



        /// <summary>
        /// Setting a new IOLinkViewModel here does not move the CloseDeviceDescription,
        /// StopMonitoring and StartMonitoring handlers; those remain on the instance created in the
        /// constructor.
        /// </summary>
        public IOLinkViewModel IOLinkConfigViewModel
        {
            get
            {
                return _ioLinkConfigViewModel;
            }
            set
            {
                _ioLinkConfigViewModel = value;
                NotifyPropertyChanged("IOLinkConfigViewModel");
            }
        }

        /// <summary>
        /// Module 1, port index 1, A side. Setting true passes Module1VM's UIPortStatusA1,
        /// A1ChanNum and module location, the port index 1, the current static IOLinkInstance and
        /// A1_Phy_ChanNum to GetPinConfigData. Setting false only stores the value and notifies.
        /// </summary>
        public bool IsA1Checked
        {
            get
            {
                return _isA1Checked;
            }

            set
            {

                _isA1Checked = value;

                NotifyPropertyChanged("IsA1Checked");

                // No equality check guards this branch, so assigning true when the flag is already
                // true runs GetPinConfigData again; the other 23 port flags are left unchanged.
                if (_isA1Checked)
                {
                    // IOLinkInstance is read here, not recomputed, so A ports use whatever value a
                    // B setter last stored, or 0 if no B setter has run in any instance.
                    GetPinConfigData(Module1VM.UIPortStatusA1,
                        Module1VM.A1ChanNum,
                        Module1VM.ModuleData.ModuleLocation, 1, IOLinkInstance, Module1VM.A1_Phy_ChanNum);
                }
            }
        }

        /// <summary>
        /// Module 1, port index 2; same pattern as IsA1Checked, using the A2 status and channel
        /// numbers.
        /// </summary>
        public bool IsA2Checked
        {
            get
            {
                return _isA2Checked;
            }

            set
            {
                _isA2Checked = value;
                NotifyPropertyChanged("IsA2Checked");
                if (_isA2Checked)
                {
                    GetPinConfigData(Module1VM.UIPortStatusA2,
                        Module1VM.A2ChanNum,
                        Module1VM.ModuleData.ModuleLocation, 2, IOLinkInstance, Module1VM.A2_Phy_ChanNum);
                }
            }
        }

        /// <summary>
        /// Module 1, port index 3, using the A3 status and channel numbers.
        /// </summary>
        public bool IsA3Checked
        {
            get
            {
                return _isA3Checked;
            }

            set
            {
                _isA3Checked = value;
                NotifyPropertyChanged("IsA3Checked");
                if (_isA3Checked)
                {
                    GetPinConfigData(Module1VM.UIPortStatusA3,
                        Module1VM.A3ChanNum,
                        Module1VM.ModuleData.ModuleLocation, 3, IOLinkInstance, Module1VM.A3_Phy_ChanNum);
                }
            }
        }



        /// <summary>
        /// Static, so one value is shared by all PortConfigViewModel instances: a B setter in any
        /// instance replaces the number that every A setter then passes on. It starts at 0.
        /// </summary>
        public static int IOLinkInstance;

        /// <summary>
        /// Module 1, port index 4, the last Module1VM A port; this is also the flag notified when
        /// DIViewModel is replaced.
        /// </summary>
        public bool IsA4Checked
        {
            get
            {
                return _isA4Checked;
            }

            set
            {
                _isA4Checked = value;
                NotifyPropertyChanged("IsA4Checked");
                if (_isA4Checked)
                {
                    GetPinConfigData(Module1VM.UIPortStatusA4,
                        Module1VM.A4ChanNum,
                        Module1VM.ModuleData.ModuleLocation, 4, IOLinkInstance, Module1VM.A4_Phy_ChanNum);
                }
            }
        }

        /// <summary>
        /// Port numbering restarts per module: IsA5Checked maps to Module2VM with port index 1, not
        /// 5, and uses Module2VM's A1 status and channel numbers.
        /// </summary>
        public bool IsA5Checked
        {
            get
            {
                return _isA5Checked;
            }

            set
            {
                _isA5Checked = value;
                NotifyPropertyChanged("IsA5Checked");
                if (_isA5Checked)
                {
                    GetPinConfigData(Module2VM.UIPortStatusA1,
                        Module2VM.A1ChanNum,
                        Module2VM.ModuleData.ModuleLocation, 1, IOLinkInstance, Module2VM.A1_Phy_ChanNum);
                }
            }
        }

        /// <summary>
        /// Module2VM, port index 2, using its A2 fields.
        /// </summary>
        public bool IsA6Checked
        {
            get
            {
                return _isA6Checked;
            }

            set
            {
                _isA6Checked = value;
                NotifyPropertyChanged("IsA6Checked");
                if (_isA6Checked)
                {
                    GetPinConfigData(Module2VM.UIPortStatusA2,
                        Module2VM.A2ChanNum,
                        Module2VM.ModuleData.ModuleLocation, 2, IOLinkInstance, Module2VM.A2_Phy_ChanNum);
                }
            }
        }

        /// <summary>
        /// Module2VM, port index 3, using its A3 fields.
        /// </summary>
        public bool IsA7Checked
        {
            get
            {
                return _isA7Checked;
            }

            set
            {
                _isA7Checked = value;
                NotifyPropertyChanged("IsA7Checked");
                if (_isA7Checked)
                {
                    GetPinConfigData(Module2VM.UIPortStatusA3,
                        Module2VM.A3ChanNum,
                        Module2VM.ModuleData.ModuleLocation, 3, IOLinkInstance, Module2VM.A3_Phy_ChanNum);
                }
            }
        }

        /// <summary>
        /// Module2VM, port index 4, using its A4 fields.
        /// </summary>
        public bool IsA8Checked
        {
            get
            {
                return _isA8Checked;
            }

            set
            {
                _isA8Checked = value;
                NotifyPropertyChanged("IsA8Checked");
                if (_isA8Checked)
                {
                    GetPinConfigData(Module2VM.UIPortStatusA4,
                        Module2VM.A4ChanNum,
                        Module2VM.ModuleData.ModuleLocation, 4, IOLinkInstance, Module2VM.A4_Phy_ChanNum);
                }
            }
        }

        /// <summary>
        /// Module3VM with port index 1. In general, flag n maps to module (n-1)/4+1 and port
        /// (n-1)%4+1; for example, A11 gives module 3, port 3.
        /// </summary>
        public bool IsA9Checked
        {
            get
            {
                return _isA9Checked;
            }

            set
            {
                _isA9Checked = value;
                NotifyPropertyChanged("IsA9Checked");
                if (_isA9Checked)
                {
                    GetPinConfigData(Module3VM.UIPortStatusA1,
                        Module3VM.A1ChanNum,
                        Module3VM.ModuleData.ModuleLocation, 1, IOLinkInstance, Module3VM.A1_Phy_ChanNum);
                }
            }
        }

        /// <summary>
        /// Module3VM, port index 2.
        /// </summary>
        public bool IsA10Checked
        {
            get
            {
                return _isA10Checked;
            }

            set
            {
                _isA10Checked = value;
                NotifyPropertyChanged("IsA10Checked");
                if (_isA10Checked)
                {
                    GetPinConfigData(Module3VM.UIPortStatusA2,
                        Module3VM.A2ChanNum,
                        Module3VM.ModuleData.ModuleLocation, 2, IOLinkInstance, Module3VM.A2_Phy_ChanNum);
                }
            }
        }

        /// <summary>
        /// Module3VM, port index 3.
        /// </summary>
        public bool IsA11Checked
        {
            get
            {
                return _isA11Checked;
            }

            set
            {
                _isA11Checked = value;
                NotifyPropertyChanged("IsA11Checked");
                if (_isA11Checked)
                {
                    GetPinConfigData(Module3VM.UIPortStatusA3,
                        Module3VM.A3ChanNum,
                        Module3VM.ModuleData.ModuleLocation, 3, IOLinkInstance, Module3VM.A3_Phy_ChanNum);
                }
            }
        }

        /// <summary>
        /// Module3VM, port index 4, the last A port.
        /// </summary>
        public bool IsA12Checked
        {
            get
            {
                return _isA12Checked;
            }

            set
            {
                _isA12Checked = value;
                NotifyPropertyChanged("IsA12Checked");
                if (_isA12Checked)
                {
                    GetPinConfigData(Module3VM.UIPortStatusA4,
                        Module3VM.A4ChanNum,
                        Module3VM.ModuleData.ModuleLocation, 4, IOLinkInstance, Module3VM.A4_Phy_ChanNum);
                }
            }
        }

        /// <summary>
        /// B side of module 1, port 1. On true it stops IO-Link monitoring and computes
        /// IOLinkInstance from Module1VM's location, port 1 and all three ModType values. It then
        /// passes Module1VM's B1 status and channel numbers, together with that instance, to
        /// GetPinConfigData.
        /// </summary>
        public bool IsB1Checked
        {
            get
            {
                return _isB1Checked;
            }

            set
            {
                _isB1Checked = value;
                NotifyPropertyChanged("IsB1Checked");
                if (_isB1Checked)
                {
                    StopIOLinkMonitoring();
                    // The module location is cast to int, and the three ModType values are passed
                    // in the fixed order Module1VM, Module2VM, Module3VM for every B port,
                    // whichever module is selected.
                    IOLinkInstance = GetIOLinkInstanceNum((int)Module1VM.ModuleData.ModuleLocation, 1, Module1VM.ModType, Module2VM.ModType, Module3VM.ModType);

                    // The freshly computed IOLinkInstance is passed here and stays in the static
                    // field, so later A selections reuse it.
                    GetPinConfigData(Module1VM.UIPortStatusB1,
                        Module1VM.B1ChanNum,
                        Module1VM.ModuleData.ModuleLocation, 1, IOLinkInstance, Module1VM.B1_Phy_ChanNum);
                }
            }
        }

        /// <summary>
        /// Module 1, port index 2; same stop, recompute and load sequence as IsB1Checked.
        /// </summary>
        public bool IsB2Checked
        {
            get
            {
                return _isB2Checked;
            }

            set
            {
                _isB2Checked = value;
                NotifyPropertyChanged("IsB2Checked");
                if (_isB2Checked)
                {
                    StopIOLinkMonitoring();
                    IOLinkInstance = GetIOLinkInstanceNum((int)Module1VM.ModuleData.ModuleLocation, 2, Module1VM.ModType, Module2VM.ModType, Module3VM.ModType);

                    GetPinConfigData(Module1VM.UIPortStatusB2,
                        Module1VM.B2ChanNum,
                        Module1VM.ModuleData.ModuleLocation, 2, IOLinkInstance, Module1VM.B2_Phy_ChanNum);
                }
            }
        }

        /// <summary>
        /// Module 1, port index 3.
        /// </summary>
        public bool IsB3Checked
        {
            get
            {
                return _isB3Checked;
            }

            set
            {
                _isB3Checked = value;
                NotifyPropertyChanged("IsB3Checked");
                if (_isB3Checked)
                {
                    // Monitoring is stopped before IOLinkInstance is replaced, so polling for the
                    // previously selected port ends before the instance number changes.
                    StopIOLinkMonitoring();
                    IOLinkInstance = GetIOLinkInstanceNum((int)Module1VM.ModuleData.ModuleLocation, 3, Module1VM.ModType, Module2VM.ModType, Module3VM.ModType);

                    GetPinConfigData(Module1VM.UIPortStatusB3,
                        Module1VM.B3ChanNum,
                        Module1VM.ModuleData.ModuleLocation, 3, IOLinkInstance, Module1VM.B3_Phy_ChanNum);
                }
            }
        }

        /// <summary>
        /// Module 1, port index 4.
        /// </summary>
        public bool IsB4Checked
        {
            get
            {
                return _isB4Checked;
            }

            set
            {
                _isB4Checked = value;
                NotifyPropertyChanged("IsB4Checked");

                if (_isB4Checked)
                {
                    StopIOLinkMonitoring();
                    IOLinkInstance = GetIOLinkInstanceNum((int)Module1VM.ModuleData.ModuleLocation, 4, Module1VM.ModType, Module2VM.ModType, Module3VM.ModType);

                    GetPinConfigData(Module1VM.UIPortStatusB4,
                        Module1VM.B4ChanNum,
                        Module1VM.ModuleData.ModuleLocation, 4, IOLinkInstance, Module1VM.B4_Phy_ChanNum);
                }
            }
        }

        /// <summary>
        /// Uses Module2VM's location with port index 1; as on the A side, numbering restarts at 1
        /// for each module.
        /// </summary>
        public bool IsB5Checked
        {
            get
            {
                return _isB5Checked;
            }

            set
            {
                _isB5Checked = value;
                NotifyPropertyChanged("IsB5Checked");

                if (_isB5Checked)
                {
                    StopIOLinkMonitoring();
                    IOLinkInstance = GetIOLinkInstanceNum((int)Module2VM.ModuleData.ModuleLocation, 1, Module1VM.ModType, Module2VM.ModType, Module3VM.ModType);

                    GetPinConfigData(Module2VM.UIPortStatusB1,
                        Module2VM.B1ChanNum,
                        Module2VM.ModuleData.ModuleLocation, 1, IOLinkInstance, Module2VM.B1_Phy_ChanNum);
                }
            }
        }

        /// <summary>
        /// Module2VM, port index 2.
        /// </summary>
        public bool IsB6Checked
        {
            get
            {
                return _isB6Checked;
            }

            set
            {
                _isB6Checked = value;
                NotifyPropertyChanged("IsB6Checked");
                if (_isB6Checked)
                {
                    StopIOLinkMonitoring();
                    IOLinkInstance = GetIOLinkInstanceNum((int)Module2VM.ModuleData.ModuleLocation, 2, Module1VM.ModType, Module2VM.ModType, Module3VM.ModType);

                    GetPinConfigData(Module2VM.UIPortStatusB2,
                        Module2VM.B2ChanNum,
                        Module2VM.ModuleData.ModuleLocation, 2, IOLinkInstance, Module2VM.B2_Phy_ChanNum);
                }
            }
        }

        /// <summary>
        /// Module2VM, port index 3.
        /// </summary>
        public bool IsB7Checked
        {
            get
            {
                return _isB7Checked;
            }

            set
            {
                _isB7Checked = value;
                NotifyPropertyChanged("IsB7Checked");
                if (_isB7Checked)
                {
                    StopIOLinkMonitoring();
                    IOLinkInstance = GetIOLinkInstanceNum((int)Module2VM.ModuleData.ModuleLocation, 3, Module1VM.ModType, Module2VM.ModType, Module3VM.ModType);

                    GetPinConfigData(Module2VM.UIPortStatusB3,
                        Module2VM.B3ChanNum,
                        Module2VM.ModuleData.ModuleLocation, 3, IOLinkInstance, Module2VM.B3_Phy_ChanNum);
                }
            }
        }

        /// <summary>
        /// Module2VM, port index 4.
        /// </summary>
        public bool IsB8Checked
        {
            get
            {
                return _isB8Checked;
            }

            set
            {
                _isB8Checked = value;
                NotifyPropertyChanged("IsB8Checked");
                if (_isB8Checked)
                {
                    StopIOLinkMonitoring();
                    IOLinkInstance = GetIOLinkInstanceNum((int)Module2VM.ModuleData.ModuleLocation, 4, Module1VM.ModType, Module2VM.ModType, Module3VM.ModType);

                    GetPinConfigData(Module2VM.UIPortStatusB4,
                        Module2VM.B4ChanNum,
                        Module2VM.ModuleData.ModuleLocation, 4, IOLinkInstance, Module2VM.B4_Phy_ChanNum);
                }
            }
        }

        /// <summary>
        /// Module3VM with port index 1.
        /// </summary>
        public bool IsB9Checked
        {
            get
            {
                return _isB9Checked;
            }

            set
            {
                _isB9Checked = value;
                NotifyPropertyChanged("IsB9Checked");
                if (_isB9Checked)
                {
                    StopIOLinkMonitoring();
                    IOLinkInstance = GetIOLinkInstanceNum((int)Module3VM.ModuleData.ModuleLocation, 1, Module1VM.ModType, Module2VM.ModType, Module3VM.ModType);

                    GetPinConfigData(Module3VM.UIPortStatusB1,
                        Module3VM.B1ChanNum,
                        Module3VM.ModuleData.ModuleLocation, 1, IOLinkInstance, Module3VM.B1_Phy_ChanNum);
                }
            }
        }

        /// <summary>
        /// Module3VM, port index 2.
        /// </summary>
        public bool IsB10Checked
        {
            get
            {
                return _isB10Checked;
            }

            set
            {
                _isB10Checked = value;
                NotifyPropertyChanged("IsB10Checked");
                if (_isB10Checked)
                {
                    StopIOLinkMonitoring();
                    IOLinkInstance = GetIOLinkInstanceNum((int)Module3VM.ModuleData.ModuleLocation, 2, Module1VM.ModType, Module2VM.ModType, Module3VM.ModType);

                    GetPinConfigData(Module3VM.UIPortStatusB2,
                        Module3VM.B2ChanNum,
                        Module3VM.ModuleData.ModuleLocation, 2, IOLinkInstance, Module3VM.B2_Phy_ChanNum);
                }
            }
        }

        /// <summary>
        /// Module3VM, port index 3.
        /// </summary>
        public bool IsB11Checked
        {
            get
            {
                return _isB11Checked;
            }

            set
            {
                _isB11Checked = value;
                NotifyPropertyChanged("IsB11Checked");
                if (_isB11Checked)
                {
                    StopIOLinkMonitoring();
                    IOLinkInstance = GetIOLinkInstanceNum((int)Module3VM.ModuleData.ModuleLocation, 3, Module1VM.ModType, Module2VM.ModType, Module3VM.ModType);

                    GetPinConfigData(Module3VM.UIPortStatusB3,
                        Module3VM.B3ChanNum,
                        Module3VM.ModuleData.ModuleLocation, 3, IOLinkInstance, Module3VM.B3_Phy_ChanNum);
                }
            }
        }

        /// <summary>
        /// Module3VM, port index 4, the last B port. Like every B flag, setting it to false neither
        /// stops monitoring nor changes IOLinkInstance.
        /// </summary>
        public bool IsB12Checked
        {
            get
            {
                return _isB12Checked;
            }

            set
            {
                _isB12Checked = value;
                NotifyPropertyChanged("IsB12Checked");
                if (_isB12Checked)
                {
                    StopIOLinkMonitoring();
                    IOLinkInstance = GetIOLinkInstanceNum((int)Module3VM.ModuleData.ModuleLocation, 4, Module1VM.ModType, Module2VM.ModType, Module3VM.ModType);

                    GetPinConfigData(Module3VM.UIPortStatusB4,
                        Module3VM.B4ChanNum,
                        Module3VM.ModuleData.ModuleLocation, 4, IOLinkInstance, Module3VM.B4_Phy_ChanNum);
                }
            }
        }

        /// <summary>
        /// Selecting Manual clears PNP and NPN and snapshots all three values into the cache
        /// fields, leaving manual/PNP/NPN as true/false/false both live and cached. Setting false
        /// stores the value only: PNP and NPN keep their values and the caches are untouched.
        /// </summary>
        public bool ManualChecked
        {
            get
            {
                return _manualChecked;
            }
            set
            {
                _manualChecked = value;
                if (_manualChecked)
                {
                    // The backing fields are written directly, so the PNPIsChecked and
                    // NPNIsChecked setters do not run; the notifications after the if make
                    // bindings re-read them.
                    _PNPIsChecked = false;
                    _NPNIsChecked = false;
                    // The caches are refreshed only in this branch; setting PNPIsChecked or
                    // NPNIsChecked does not update them.
                    _PNPIsCheckedCache = _PNPIsChecked;
                    _NPNIsCheckedCache = _NPNIsChecked;
                    _manualCheckedCache = _manualChecked;
                    // Dereferences DIViewModel, so this throws NullReferenceException if
                    // DIViewModel has been set to null.
                    DIViewModel.DIInputTypeEnabled = true;
                    // ManualChecked is notified only when it becomes true; assigning false raises
                    // no ManualChecked notification.
                    NotifyPropertyChanged("ManualChecked");
                }

                // Raised in both branches, so PNP and NPN bindings refresh even when Manual is
                // being cleared.
                NotifyPropertyChanged("PNPIsChecked");
                NotifyPropertyChanged("NPNIsChecked");
            }
        }

        /// <summary>
        /// Plain store and notify: selecting PNP does not clear ManualChecked or NPNIsChecked, and
        /// does not touch the caches.
        /// </summary>
        public bool PNPIsChecked
        {
            get
            {
                return _PNPIsChecked;
            }
            set
            {
                _PNPIsChecked = value;
                NotifyPropertyChanged("PNPIsChecked");
            }
        }

        /// <summary>
        /// Same as PNPIsChecked: independent of ManualChecked and PNPIsChecked.
        /// </summary>
        public bool NPNIsChecked
        {
            get
            {
                return _NPNIsChecked;
            }
            set
            {
                _NPNIsChecked = value;
                NotifyPropertyChanged("NPNIsChecked");
            }
        }

        /// <summary>
        /// Held as a bool rather than a Visibility value; it starts false.
        /// </summary>
        public bool IODDControlVisibility
        {
            get
            {
                return _IODDControlVisibility;
            }
            set
            {
                _IODDControlVisibility = value;
                NotifyPropertyChanged("IODDControlVisibility");
            }
        }

        /// <summary>
        /// The notification name matches the property name IoConfigInputVisibility, not the
        /// differently cased backing field; the value starts false.
        /// </summary>
        public bool IoConfigInputVisibility
        {
            get
            {
                return _IOConfigInputVisibility;
            }
            set
            {
                _IOConfigInputVisibility = value;
                NotifyPropertyChanged("IoConfigInputVisibility");
            }
        }


        #endregion Properties


        #region Methods

        /// <summary>
        /// Assigned once in the constructor, with only a DoWork handler.
        /// </summary>
        private readonly BackgroundWorker _worker;
        /// <summary>
        /// A public field, so assigning it raises no change notification; it starts false.
        /// </summary>
        public bool IsPollInProgressIOLink = false;
        /// <summary>
        /// This counts the periodic IO-Link polls. It is an instance field, reset to 0 on every
        /// third poll and by StopIOLinkMonitoring.
        /// </summary>
        int IOLinkPeriodicPollCounter = 0;

       bool PollDeviceInfo = false;
       
       /// <summary>
       /// Two separate maps keyed by int. Add with an existing key throws ArgumentException, while
       /// the indexer overwrites the existing entry.
       /// </summary>
       public Dictionary<int, string> DeviceEventName = new Dictionary<int, string>();
       public Dictionary<int, string> DeviceEventDescription = new Dictionary<int, string>();
       /// <summary>
       /// A System.Timers.Timer that is null until assigned; its Elapsed event runs on a
       /// thread-pool thread unless SynchronizingObject is set.
       /// </summary>
       public Timer _timer;

       /// <summary>
       /// Starts as NotConnected.
       /// </summary>
       private IoConfigState _IoLinkState = IoConfigState.NotConnected;

        /// <summary>
        /// Pairs each event text with its code as a string in 0x-prefixed hex with upper-case
        /// digits. A lookup comparing EventCode by ordinal string equality must use that form:
        /// "0xC10A" matches, but "0xc10a" or "C10A" does not. Readonly fixes the collection
        /// instance, but items can still be added or removed.
        /// </summary>
        private readonly ObservableCollection<IOLinkEventData> MasterEventsLookUp = new ObservableCollection<IOLinkEventData>
                  {
           new IOLinkEventData(){EventName = "PHY Overtemperature Shutdown Level event error code", EventCode = "0xC101"},
           new IOLinkEventData(){EventName = "PHY Overtemperature Warning Level event error code", EventCode = "0xC102"},
           new IOLinkEventData(){EventName = "PHY Vdd Supply 0V event error code", EventCode = "0xC103"},
           new IOLinkEventData(){EventName = "PHY Vdd Supply UV event error code", EventCode = "0xC104"},
           new IOLinkEventData(){EventName = "PHY Vdd Supply UVLO event error code", EventCode = "0xC105"},
           new IOLinkEventData(){EventName = "PHY VL Supply UVLO event error code", EventCode = "0xC106"},
           new IOLinkEventData(){EventName = "PHY Wake-up event error code", EventCode = "0xC107"},
           new IOLinkEventData(){EventName = "PHY L+ Overcurrent Timeout event error code", EventCode = "0xC108"},
           new IOLinkEventData(){EventName = "PHY L+ Power Changed event error code", EventCode = "0xC109"},
           new IOLinkEventData(){EventName = "PHY CQ Overcurrent Timeout event error code", EventCode = "0xC10A"},
           new IOLinkEventData(){EventName = "PHY CSense event error code", EventCode = "0xC10B"},

           new IOLinkEventData(){EventName = "Data Storage EEPROM access error code", EventCode = "0xC201"},

           new IOLinkEventData(){EventName = "Data Storage parameter access denied", EventCode = "0xFF25"},
           new IOLinkEventData(){EventName = "Data Storage buffer overflow", EventCode = "0xFF24"},
           new IOLinkEventData(){EventName = "Data Storage identification mismatch", EventCode = "0xFF23"},
           new IOLinkEventData(){EventName = "Device communication lost", EventCode = "0xFF22"},
           new IOLinkEventData(){EventName = "New slave", EventCode = "0xFF21"},

           new IOLinkEventData(){EventName = "No malfunction", EventCode = "0x0000"},
           new IOLinkEventData(){EventName = "General malfunction - unknown error", EventCode = "0x1000"},
           new IOLinkEventData(){EventName = "Temperature fault - Overload", EventCode = "0x4000"},
           new IOLinkEventData(){EventName = "Device temperature over-run - Clear source of heat", EventCode = "0x4210"},
           new IOLinkEventData(){EventName = "Device temperature under-run - Insulate Device", EventCode = "0x4220"},
           new IOLinkEventData(){EventName = "Device hardware fault - Device exchange", EventCode = "0x5000"},
           new IOLinkEventData(){EventName = "Component malfunction - Repair or exchange", EventCode = "0x5010"},
           new IOLinkEventData(){EventName = "Non volatile memory loss - Check batteries", EventCode = "0x5011"},
           new IOLinkEventData(){EventName = "Batteries low - Exchange batteries", EventCode = "0x5012"},
           new IOLinkEventData(){EventName = "General power supply fault - Check availability", EventCode = "0x5100"},
           new IOLinkEventData(){EventName = "Fuse blown/open - Exchange fuse", EventCode = "0x5101"},
           new IOLinkEventData(){EventName = "Primary supply voltage over-run - Check tolerance", EventCode = "0x5110"},
           new IOLinkEventData(){EventName = "Primary supply voltage under-run - Check tolerance", EventCode = "0x5111"},
           new IOLinkEventData(){EventName = "Secondary supply voltage fault (Port Class B) - Check tolearance", EventCode = "0x5112"},
           new IOLinkEventData(){EventName = "Device software fault - Check firmware revision", EventCode = "0x6000"},
           new IOLinkEventData(){EventName = "Parameter error - Check data sheet and values", EventCode = "0x6320"},
           new IOLinkEventData(){EventName = "Parameter missing - Check data sheet", EventCode = "0x6321"},
           new IOLinkEventData(){EventName = "Parameter changed - Check configuration", EventCode = "0x6350"},
           new IOLinkEventData(){EventName = "Wire break of a subordinate device - Check installation", EventCode = "0x7700"},
           new IOLinkEventData(){EventName = "Wire break of a subordinate device 1 - Check installation", EventCode = "0x7701"},
           new IOLinkEventData(){EventName = "Wire break of a subordinate device 2 - Check installation", EventCode = "0x7702"},
           new IOLinkEventData(){EventName = "Wire break of a subordinate device 3 - Check installation", EventCode = "0x7703"},
           new IOLinkEventData(){EventName = "Wire break of a subordinate device 4 - Check installation", EventCode = "0x7704"},
           new IOLinkEventData(){EventName = "Wire break of a subordinate device 5 - Check installation", EventCode = "0x7705"},
           new IOLinkEventData(){EventName = "Wire break of a subordinate device 6 - Check installation", EventCode = "0x7706"},
           new IOLinkEventData(){EventName = "Wire break of a subordinate device 7 - Check installation", EventCode = "0x7707"},
           new IOLinkEventData(){EventName = "Wire break of a subordinate device 8 - Check installation", EventCode = "0x7708"},
           new IOLinkEventData(){EventName = "Wire break of a subordinate device 9 - Check installation", EventCode = "0x7709"},
           new IOLinkEventData(){EventName = "Wire break of a subordinate device 10 - Check installation", EventCode = "0x770A"},
           new IOLinkEventData(){EventName = "Wire break of a subordinate device 11 - Check installation", EventCode = "0x770B"},
           new IOLinkEventData(){EventName = "Wire break of a subordinate device 12 - Check installation", EventCode = "0x770C"},
           new IOLinkEventData(){EventName = "Wire break of a subordinate device 13 - Check installation", EventCode = "0x770D"},
           new IOLinkEventData(){EventName = "Wire break of a subordinate device 14 - Check installation", EventCode = "0x770E"},
           new IOLinkEventData(){EventName = "Wire break of a subordinate device 15 - Check installation", EventCode = "0x770F"},
           new IOLinkEventData(){EventName = "Short circuit - Check installation", EventCode = "0x7710"},
           new IOLinkEventData(){EventName = "Ground fault - Check installation", EventCode = "0x7711"},
           new IOLinkEventData(){EventName = "Technology specific application fault - Reset Device", EventCode = "0x8C00"},
           new IOLinkEventData(){EventName = "Simulation active - Check operational  mode", EventCode = "0x8C01"},
           new IOLinkEventData(){EventName = "Process variable range over-run - Process Data uncertain", EventCode = "0x8C10"},
           new IOLinkEventData(){EventName = "Measurement range over-run - Check application", EventCode = "0x8C20"},
           new IOLinkEventData(){EventName = "Process variable range under-run - Process Data uncertain", EventCode = "0x8C30"},
           new IOLinkEventData(){EventName = "Maintainance required - Cleaning ", EventCode = "0x8C40"},
           new IOLinkEventData(){EventName = "Maintainance required - Refill", EventCode = "0x8C41"},
           new IOLinkEventData(){EventName = "Maintainance required - Exchange wear and tear parts", EventCode = "0x8C42"},
                  };
        #endregion Methods
    }
}
