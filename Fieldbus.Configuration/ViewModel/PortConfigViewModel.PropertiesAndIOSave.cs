/*
 * Supplies the port configuration screen with bindable state and commands, keeps IO-Link live
 * polling running, and writes edited DI, DO or IO-Link settings to the device. The UIBrush getters
 * read the three ModuleViewModel instances on every call and turn each module's four A and four B
 * port statuses into display values through GetLiveOrSelectedValue. The B getters also store an
 * IO-Link instance number in the shared displayIOLinkInstance field. Polling goes from a timer's
 * Tick handler to a BackgroundWorker and then to the IO config manager's periodic IO-Link update,
 * with device info requested on every third poll. Saving goes IOConfigSave, then IsDataModified,
 * which has the IO config manager compare the active view's data with its cache, then
 * WriteModifiedData, which may ask for confirmation, then SendModifiedData, which sends the write
 * request and resets all three caches to the current data.
 */
using Fieldbus.Common.Common;
using Fieldbus.CommunicationManager;
using Fieldbus.Configuration.LanguageResource;
using Fieldbus.Configuration.View;
using Fieldbus.Configuration.View.CommonControls;
using Fieldbus.DAL.Constants;
using Fieldbus.DAL.DTO;
using Fieldbus.LogUtility;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;

namespace Fieldbus.Configuration.ViewModel
{
    /// <summary>
    /// Class PortConfigViewModel.
    /// </summary>
    /// <seealso cref="Fieldbus.Common.Common.ViewModelBase" />
    public partial class PortConfigViewModel : ViewModelBase, IViewModel
    {
        #region Private Variables

        #region Commands Variables

        /// <summary>
        /// Backing fields for the command properties below. Each stays null until its property is
        /// first read; that read creates one RelayCommand, which is kept from then on.
        /// </summary>
        private ICommand _ioConfigSaveCommand;
        private ICommand _ioConfigCancelCommand;
        private ICommand _cancelCommand;
        private ICommand _ioConfigCloseCommand;
        private ICommand _iOConfigRefreshCommand;
        private ICommand _viewIODDPopUpCommand;
        private ICommand _portConfigSaveCommand;
        private ICommand _portConfigCancelCommand;
        private ICommand _DOForceCommand;
        private ICommand _PNPCheckedCommand;
        private ICommand _NPNCheckedCommand;
        private ICommand _ioLinkEventCommand;
        private ICommand _iOLinkRefreshCommand;
        private ICommand _iOLinkClearCommand;
        private ICommand _exportToCSVCommand;

        #endregion Commands Variables

        #region TimerVariables

        /// <summary>
        /// A DispatcherTimer raises its Tick on its dispatcher's thread, so a handler attached to
        /// it runs on that thread.
        /// </summary>
        private DispatcherTimer _periodicUPDateTimer;
        private bool _pollDeviceInfo = false;

        #endregion TimerVariables

        #region ConfigView Header Variable

        /// <summary>
        /// Enable and visibility flags for the header and buttons. Only _portConfigEnabled starts
        /// true; the rest start false until code sets them.
        /// </summary>
        private bool _instructionVisibility = false;
        private bool _IOConfigEnabled = false;
        private bool _isConfigEnabled = false;
        private bool _modulePortEnabled = false;
        private bool _portConfigEnabled = true;
        private bool _IOLinkButtonEnabled = false;
        private bool _IOLinkRefreshButtonEnabled = false;
        private bool _IOLinkCloseButtonEnabled = false;
        /// <summary>
        /// Like every property in this group, the setter raises PropertyChanged on each assignment,
        /// even when the new value equals the old one, so bindings refresh whenever code writes it.
        /// </summary>
        public bool InstructionVisibility
        {
            get { return _instructionVisibility; }
            set { _instructionVisibility = value; NotifyPropertyChanged("InstructionVisibility"); }
        }

        public bool IOConfigEnabled
        {
            get { return _IOConfigEnabled; }
            set { _IOConfigEnabled = value; NotifyPropertyChanged("IOConfigEnabled"); }
        }

        public bool IsConfigEnabled
        {
            get { return _isConfigEnabled; }
            set { _isConfigEnabled = value; NotifyPropertyChanged("IsConfigEnabled"); }
        }

        public bool ModulePortEnabled
        {
            get { return _modulePortEnabled; }
            set { _modulePortEnabled = value; NotifyPropertyChanged("ModulePortEnabled"); }
        }

        /// <summary>
        /// Assigning a new list notifies bindings. Adding to or removing from the current List
        /// raises no notice, because List&lt;T&gt; has no collection change events.
        /// </summary>
        public List<DigitalOutputDTO> LstDOData
        {
            get { return _lstDOData; }
            set { _lstDOData = value; NotifyPropertyChanged("LstDOData"); }
        }

        public bool PortConfigEnabled
        {
            get { return _portConfigEnabled; }
            set { _portConfigEnabled = value; NotifyPropertyChanged("PortConfigEnabled"); }
        }

        public bool IOLinkButtonEnabled
        {
            get { return _IOLinkButtonEnabled; }
            set { _IOLinkButtonEnabled = value; NotifyPropertyChanged("IOLinkButtonEnabled"); }
        }

        public bool IOLinkRefreshButtonEnabled
        {
            get { return _IOLinkRefreshButtonEnabled; }
            set { _IOLinkRefreshButtonEnabled = value; NotifyPropertyChanged("IOLinkRefreshButtonEnabled"); }
        }

        public bool IOLinkCloseButtonEnabled
        {
            get { return _IOLinkCloseButtonEnabled; }
            set { _IOLinkCloseButtonEnabled = value; NotifyPropertyChanged("IOLinkCloseButtonEnabled"); }
        }

        public string IoConfigHeader
        {
            get { return _ioConfigHeader; }

            set { _ioConfigHeader = value; NotifyPropertyChanged("IoConfigHeader"); }
        }

        /// <summary>
        /// Replacing the whole collection notifies through PropertyChanged. Edits to the current
        /// collection's contents notify through that ObservableCollection's own CollectionChanged
        /// event instead.
        /// </summary>
        public ObservableCollection<PortConfigDataGridViewModel> PortConfigDataGridList
        {
            get { return _portConfigDataGridList; }
            set { _portConfigDataGridList = value; NotifyPropertyChanged("PortConfigDataGridList"); }
        }
        #endregion ConfigView Header Variables

        #region Modules User Control Variables

        /// <summary>
        /// Typed as object so each of the three module slots can hold whatever content is assigned.
        /// The setter raises PropertyChanged so the bound presenter picks up the new content.
        /// </summary>
        public object Module1UIContent
        {
            get { return _module1UIContent; }
            set { _module1UIContent = value; NotifyPropertyChanged("Module1UIContent"); }
        }

        public object Module2UIContent
        {
            get { return _module2UIContent; }
            set { _module2UIContent = value; NotifyPropertyChanged("Module2UIContent"); }
        }

        public object Module3UIContent
        {
            get { return _module3UIContent; }
            set { _module3UIContent = value; NotifyPropertyChanged("Module3UIContent"); }
        }

        /// <summary>
        /// Display value for A port 1 of module 1, recomputed from the module view models on every
        /// read. A1 to A4 read Module1VM, A5 to A8 read Module2VM and A9 to A12 read Module3VM, and
        /// each pairs A port n with B port n of the same module. An A getter reads only its own
        /// module, so it needs only that module view model to be assigned.
        /// </summary>
        public int UIBrushA1
        {

            get
            {
                // RO8 and DO4 modules get a special rule: when the paired B port is set to
                // IO-Link, the A port's value is fixed at 1 and does not come from its own status.
                // Every other module type goes straight to GetLiveOrSelectedValue.
                if (Module1VM.ModType == Enums.MODULETYPE.RO8_ModuleType ||
                    Module1VM.ModType == Enums.MODULETYPE.DO4_ModuleType)
                {
                    // The B status is turned into text and parsed back as a CHANNELTYPE.
                    // Enum.Parse accepts a member name or a numeric string and throws
                    // ArgumentException when the text is neither, and that exception leaves this
                    // getter.
                    if ((Enums.CHANNELTYPE)Enum.Parse(typeof(Enums.CHANNELTYPE), Module1VM.UIPortStatusB1.ToString()) == Enums.CHANNELTYPE.IOLINK)
                    {
                        return 1;
                    }
                }

                // A ports pass 0 as the instance argument. B ports instead pass the number that
                // GetIOLinkInstanceNum computes.
                return GetLiveOrSelectedValue(
                   Module1VM.UIPortStatusA1,
                  Module1VM.A1ChanNum,
                  0);
            }
        }

        /// <summary>
        /// Same steps as UIBrushA1 for A port 2 of module 1, checking B port 2 for the RO8 or DO4
        /// IO-Link case.
        /// </summary>
        public int UIBrushA2
        {

            get
            {
                if (Module1VM.ModType == Enums.MODULETYPE.RO8_ModuleType ||
                    Module1VM.ModType == Enums.MODULETYPE.DO4_ModuleType)
                {
                    if ((Enums.CHANNELTYPE)Enum.Parse(typeof(Enums.CHANNELTYPE), Module1VM.UIPortStatusB2.ToString()) == Enums.CHANNELTYPE.IOLINK)
                    {
                        return 1;
                    }
                }

                return GetLiveOrSelectedValue(
                    Module1VM.UIPortStatusA2,
                  Module1VM.A2ChanNum,
                 0);
            }
        }

        public int UIBrushA3
        {

            get
            {
                if (Module1VM.ModType == Enums.MODULETYPE.RO8_ModuleType ||
                    Module1VM.ModType == Enums.MODULETYPE.DO4_ModuleType)
                {
                    if ((Enums.CHANNELTYPE)Enum.Parse(typeof(Enums.CHANNELTYPE), Module1VM.UIPortStatusB3.ToString()) == Enums.CHANNELTYPE.IOLINK)
                    {
                        return 1;
                    }
                }

                return GetLiveOrSelectedValue(
                     Module1VM.UIPortStatusA3,
                  Module1VM.A3ChanNum,
                   0);
            }
        }

        public int UIBrushA4
        {

            get
            {
                if (Module1VM.ModType == Enums.MODULETYPE.RO8_ModuleType ||
                    Module1VM.ModType == Enums.MODULETYPE.DO4_ModuleType)
                {
                    if ((Enums.CHANNELTYPE)Enum.Parse(typeof(Enums.CHANNELTYPE), Module1VM.UIPortStatusB4.ToString()) == Enums.CHANNELTYPE.IOLINK)
                    {
                        return 1;
                    }
                }
                return GetLiveOrSelectedValue(
                  Module1VM.UIPortStatusA4,
                  Module1VM.A4ChanNum,
                 0);
            }

        }

        /// <summary>
        /// The same pattern moves to module 2: A ports 5 to 8 use Module2VM's A1 to A4 statuses and
        /// channel numbers. Each is paired with Module2VM's B1 to B4 status for the IO-Link rule.
        /// </summary>
        public int UIBrushA5
        {

            get
            {
                if (Module2VM.ModType == Enums.MODULETYPE.RO8_ModuleType ||
                    Module2VM.ModType == Enums.MODULETYPE.DO4_ModuleType)
                {
                    if ((Enums.CHANNELTYPE)Enum.Parse(typeof(Enums.CHANNELTYPE), Module2VM.UIPortStatusB1.ToString()) == Enums.CHANNELTYPE.IOLINK)
                    {
                        return 1;
                    }
                }

                return GetLiveOrSelectedValue(
                   Module2VM.UIPortStatusA1,
                  Module2VM.A1ChanNum,
                  0);
            }
        }

        public int UIBrushA6
        {

            get
            {
                if (Module2VM.ModType == Enums.MODULETYPE.RO8_ModuleType ||
                    Module2VM.ModType == Enums.MODULETYPE.DO4_ModuleType)
                {
                    if ((Enums.CHANNELTYPE)Enum.Parse(typeof(Enums.CHANNELTYPE), Module2VM.UIPortStatusB2.ToString()) == Enums.CHANNELTYPE.IOLINK)
                    {
                        return 1;
                    }
                }

                return GetLiveOrSelectedValue(
                    Module2VM.UIPortStatusA2,
                  Module2VM.A2ChanNum,
                 0);
            }
        }

        public int UIBrushA7
        {

            get
            {
                if (Module2VM.ModType == Enums.MODULETYPE.RO8_ModuleType ||
                    Module2VM.ModType == Enums.MODULETYPE.DO4_ModuleType)
                {
                    if ((Enums.CHANNELTYPE)Enum.Parse(typeof(Enums.CHANNELTYPE), Module2VM.UIPortStatusB3.ToString()) == Enums.CHANNELTYPE.IOLINK)
                    {
                        return 1;
                    }
                }
                return GetLiveOrSelectedValue(
                     Module2VM.UIPortStatusA3,
                     Module2VM.A3ChanNum,
                   0);
            }
        }

        public int UIBrushA8
        {

            get
            {
                if (Module2VM.ModType == Enums.MODULETYPE.RO8_ModuleType ||
                    Module2VM.ModType == Enums.MODULETYPE.DO4_ModuleType)
                {
                    if ((Enums.CHANNELTYPE)Enum.Parse(typeof(Enums.CHANNELTYPE), Module2VM.UIPortStatusB4.ToString()) == Enums.CHANNELTYPE.IOLINK)
                    {
                        return 1;
                    }
                }

                return GetLiveOrSelectedValue(
                   Module2VM.UIPortStatusA4,
                  Module2VM.A4ChanNum,
                 0);
            }

        }

        /// <summary>
        /// Module 3 block: A ports 9 to 12 use Module3VM's A1 to A4, each paired with Module3VM's
        /// B1 to B4 for the RO8 or DO4 IO-Link rule.
        /// </summary>
        public int UIBrushA9
        {

            get
            {
                if (Module3VM.ModType == Enums.MODULETYPE.RO8_ModuleType ||
                    Module3VM.ModType == Enums.MODULETYPE.DO4_ModuleType)
                {
                    if ((Enums.CHANNELTYPE)Enum.Parse(typeof(Enums.CHANNELTYPE), Module3VM.UIPortStatusB1.ToString()) == Enums.CHANNELTYPE.IOLINK)
                    {
                        return 1;
                    }
                }

                return GetLiveOrSelectedValue(
                   Module3VM.UIPortStatusA1,
                  Module3VM.A1ChanNum,
                  0);
            }
        }

        public int UIBrushA10
        {

            get
            {
                if (Module3VM.ModType == Enums.MODULETYPE.RO8_ModuleType ||
                    Module3VM.ModType == Enums.MODULETYPE.DO4_ModuleType)
                {
                    if ((Enums.CHANNELTYPE)Enum.Parse(typeof(Enums.CHANNELTYPE), Module3VM.UIPortStatusB2.ToString()) == Enums.CHANNELTYPE.IOLINK)
                    {
                        return 1;
                    }
                }

                return GetLiveOrSelectedValue(
                    Module3VM.UIPortStatusA2,
                  Module3VM.A2ChanNum,
                 0);
            }
        }

        public int UIBrushA11
        {

            get
            {
                if (Module3VM.ModType == Enums.MODULETYPE.RO8_ModuleType ||
                    Module3VM.ModType == Enums.MODULETYPE.DO4_ModuleType)
                {
                    if ((Enums.CHANNELTYPE)Enum.Parse(typeof(Enums.CHANNELTYPE), Module3VM.UIPortStatusB3.ToString()) == Enums.CHANNELTYPE.IOLINK)
                    {
                        return 1;
                    }
                }
                return GetLiveOrSelectedValue(
                     Module3VM.UIPortStatusA3,
                  Module3VM.A3ChanNum,
                   0);
            }
        }

        public int UIBrushA12
        {

            get
            {
                if (Module3VM.ModType == Enums.MODULETYPE.RO8_ModuleType ||
                    Module3VM.ModType == Enums.MODULETYPE.DO4_ModuleType)
                {
                    if ((Enums.CHANNELTYPE)Enum.Parse(typeof(Enums.CHANNELTYPE), Module3VM.UIPortStatusB4.ToString()) == Enums.CHANNELTYPE.IOLINK)
                    {
                        return 1;
                    }
                }
                return GetLiveOrSelectedValue(
                  Module3VM.UIPortStatusA4,
                  Module3VM.A4ChanNum,
                 0);
            }

        }

        /// <summary>
        /// Display value for B port 1 of module 1. B1 to B4 use Module1VM, B5 to B8 use Module2VM
        /// and B9 to B12 use Module3VM, passing the port index 1 to 4 within that module along with
        /// all three module types. Because of that, every B getter needs all three module view
        /// models assigned, or it throws NullReferenceException. Each B getter overwrites
        /// displayIOLinkInstance before using it, so after a round of reads the field holds the
        /// value from whichever getter ran last.
        /// </summary>
        public int UIBrushB1
        {

            get
            {
                //Adding Module1 ModuleLocation value to take care of instance number
                displayIOLinkInstance = GetIOLinkInstanceNum((int)Module1VM.ModuleData.ModuleLocation, 1, Module1VM.ModType, Module2VM.ModType, Module3VM.ModType);

                // The port's status, its channel number and the instance just computed go to
                // GetLiveOrSelectedValue, and its result is returned as is.
                return GetLiveOrSelectedValue(
                  Module1VM.UIPortStatusB1,
                  Module1VM.B1ChanNum,
                  displayIOLinkInstance);
            }

        }

        public int UIBrushB2
        {

            get
            {
                // Module 1, port index 2. As in every B getter, the module's ModuleLocation is
                // cast to int and passed first.
                displayIOLinkInstance = GetIOLinkInstanceNum((int)Module1VM.ModuleData.ModuleLocation, 2, Module1VM.ModType, Module2VM.ModType, Module3VM.ModType);
                return GetLiveOrSelectedValue(
                    Module1VM.UIPortStatusB2,
                  Module1VM.B2ChanNum,
                   displayIOLinkInstance);
            }
        }

        public int UIBrushB3
        {

            get
            {
                displayIOLinkInstance = GetIOLinkInstanceNum((int)Module1VM.ModuleData.ModuleLocation, 3, Module1VM.ModType, Module2VM.ModType, Module3VM.ModType);
                return GetLiveOrSelectedValue(
                     Module1VM.UIPortStatusB3,
                     Module1VM.B3ChanNum,
                     displayIOLinkInstance);
            }
        }

        public int UIBrushB4
        {

            get
            {
                displayIOLinkInstance = GetIOLinkInstanceNum((int)Module1VM.ModuleData.ModuleLocation, 4, Module1VM.ModType, Module2VM.ModType, Module3VM.ModType);
                return GetLiveOrSelectedValue(
                  Module1VM.UIPortStatusB4,
                  Module1VM.B4ChanNum,
                  displayIOLinkInstance);
            }
        }

        /// <summary>
        /// First B port of module 2: same steps as UIBrushB1 with Module2VM's location, B1 status
        /// and channel. The port index restarts at 1 for each module.
        /// </summary>
        public int UIBrushB5
        {

            get
            {
                displayIOLinkInstance = GetIOLinkInstanceNum((int)Module2VM.ModuleData.ModuleLocation, 1, Module1VM.ModType, Module2VM.ModType, Module3VM.ModType);
                return GetLiveOrSelectedValue(
                  Module2VM.UIPortStatusB1,
                  Module2VM.B1ChanNum,
                  displayIOLinkInstance);
            }

        }

        public int UIBrushB6
        {

            get
            {
                displayIOLinkInstance = GetIOLinkInstanceNum((int)Module2VM.ModuleData.ModuleLocation, 2, Module1VM.ModType, Module2VM.ModType, Module3VM.ModType);
                return GetLiveOrSelectedValue(
                    Module2VM.UIPortStatusB2,
                  Module2VM.B2ChanNum,
                   displayIOLinkInstance);
            }
        }

        public int UIBrushB7
        {

            get
            {
                displayIOLinkInstance = GetIOLinkInstanceNum((int)Module2VM.ModuleData.ModuleLocation, 3, Module1VM.ModType, Module2VM.ModType, Module3VM.ModType);
                return GetLiveOrSelectedValue(
                     Module2VM.UIPortStatusB3,
                     Module2VM.B3ChanNum,
                     displayIOLinkInstance);
            }
        }

        public int UIBrushB8
        {

            get
            {
                displayIOLinkInstance = GetIOLinkInstanceNum((int)Module2VM.ModuleData.ModuleLocation, 4, Module1VM.ModType, Module2VM.ModType, Module3VM.ModType);
                return GetLiveOrSelectedValue(
                  Module2VM.UIPortStatusB4,
                  Module2VM.B4ChanNum,
                  displayIOLinkInstance);
            }
        }

        /// <summary>
        /// First B port of module 3, using Module3VM's location with port index 1. B10 to B12
        /// follow with indexes 2 to 4.
        /// </summary>
        public int UIBrushB9
        {

            get
            {
                displayIOLinkInstance = GetIOLinkInstanceNum((int)Module3VM.ModuleData.ModuleLocation, 1, Module1VM.ModType, Module2VM.ModType, Module3VM.ModType);
                return GetLiveOrSelectedValue(
                  Module3VM.UIPortStatusB1,
                  Module3VM.B1ChanNum,
                  displayIOLinkInstance);
            }

        }

        public int UIBrushB10
        {

            get
            {
                displayIOLinkInstance = GetIOLinkInstanceNum((int)Module3VM.ModuleData.ModuleLocation, 2, Module1VM.ModType, Module2VM.ModType, Module3VM.ModType);
                return GetLiveOrSelectedValue(
                    Module3VM.UIPortStatusB2,
                  Module3VM.B2ChanNum,
                  displayIOLinkInstance);
            }
        }

        public int UIBrushB11
        {

            get
            {
                displayIOLinkInstance = GetIOLinkInstanceNum((int)Module3VM.ModuleData.ModuleLocation, 3, Module1VM.ModType, Module2VM.ModType, Module3VM.ModType);
                return GetLiveOrSelectedValue(
                     Module3VM.UIPortStatusB3,
                     Module3VM.B3ChanNum,
                     displayIOLinkInstance);
            }
        }

        public int UIBrushB12
        {

            get
            {
                displayIOLinkInstance = GetIOLinkInstanceNum((int)Module3VM.ModuleData.ModuleLocation, 4, Module1VM.ModType, Module2VM.ModType, Module3VM.ModType);
                return GetLiveOrSelectedValue(
                  Module3VM.UIPortStatusB4,
                  Module3VM.B4ChanNum,
                  displayIOLinkInstance);
            }
        }

        #endregion Modules User Control Variables

        #region IOCONFIG Screen Variable

        /// <summary>
        /// Backing fields and properties for the three module view models. The UIBrush getters
        /// dereference them directly, and assigning a new one raises PropertyChanged only for the
        /// module property itself, not for the UIBrush values derived from it.
        /// </summary>
        private ModuleViewModel _module1VM;

        public ModuleViewModel Module1VM
        {
            get { return _module1VM; }
            set { _module1VM = value; NotifyPropertyChanged("Module1VM"); }
        }

        private ModuleViewModel _module2VM;

        public ModuleViewModel Module2VM
        {
            get { return _module2VM; }
            set { _module2VM = value; NotifyPropertyChanged("Module2VM"); }
        }

        private ModuleViewModel _module3VM;

        public ModuleViewModel Module3VM
        {
            get { return _module3VM; }
            set { _module3VM = value; NotifyPropertyChanged("Module3VM"); }
        }


        /// <summary>
        /// Replacing the collection raises PropertyChanged so bound lists switch to the new
        /// instance. Items added later reach the view through the ObservableCollection's own
        /// events.
        /// </summary>
        public ObservableCollection<IOLinkEventData> IOLinkEventDataCollection
        {
            get { return _ioLinkDataCollection; }
            set
            {
                _ioLinkDataCollection = value;
                NotifyPropertyChanged("IOLinkEventDataCollection");
            }
        }

        public bool ClearIsEnabled
        {
            get { return _clearIsEnabled; }
            set { _clearIsEnabled = value; NotifyPropertyChanged("ClearIsEnabled"); }
        }

        public bool PortConfigIsEnabled
        {
            get { return _portConfigIsEnabled; }
            set { _portConfigIsEnabled = value; NotifyPropertyChanged("PortConfigIsEnabled"); }
        }

        #endregion IOCONFIG Screen Variable

        #endregion Private Variables

        #region Properties

        #region Commands

        /// <summary>
        /// Built on first read and reused after that, so bindings always get the same command
        /// object. Executing it runs the validate, compare and write sequence in IOConfigSave.
        /// </summary>
        public ICommand IOConfigSaveCommand
        {
            get
            {
                if (_ioConfigSaveCommand == null)
                    _ioConfigSaveCommand = new RelayCommand(IOConfigSave);
                return _ioConfigSaveCommand;
            }
        }
        public ICommand IOConfigCancelCommand
        {
            get
            {
                // The lambda drops the command parameter, because IOConfigCancel takes none.
                if (_ioConfigCancelCommand == null)
                    _ioConfigCancelCommand = new RelayCommand(param => IOConfigCancel());
                return _ioConfigCancelCommand;
            }
        }
        public ICommand CancelCommand
        {
            get
            {
                // This command forwards its command parameter and always passes false as the
                // second argument to CancelIOLinkEvents.
                if (_cancelCommand == null)
                    _cancelCommand = new RelayCommand(param => CancelIOLinkEvents(param, false));
                return _cancelCommand;
            }
        }

        public ICommand IoConfigCloseCommand
        {
            get
            {
                if (_ioConfigCloseCommand == null)
                    _ioConfigCloseCommand = new RelayCommand(IOConfigClose);
                return _ioConfigCloseCommand;
            }
        }
        public ICommand IOConfigRefreshCommand
        {
            get
            {
                if (_iOConfigRefreshCommand == null)
                    _iOConfigRefreshCommand = new RelayCommand(IOConfigRefresh);
                return _iOConfigRefreshCommand;
            }
        }
        public ICommand ViewIODDPopUpCommand
        {
            get
            {
                if (_viewIODDPopUpCommand == null)
                    _viewIODDPopUpCommand = new RelayCommand(ViewIODD);
                return _viewIODDPopUpCommand;
            }
        }
        public ICommand PortConfigSaveCommand
        {
            get
            {
                if (_portConfigSaveCommand == null)
                    _portConfigSaveCommand = new RelayCommand(PortConfigSave);
                return _portConfigSaveCommand;
            }
        }

        public ICommand PortConfigCancelCommand
        {
            get
            {
                if (_portConfigCancelCommand == null)
                    _portConfigCancelCommand = new RelayCommand(PortConfigCancel);
                return _portConfigCancelCommand;
            }
        }
        public ICommand DOForceCommand
        {
            get
            {
                if (_DOForceCommand == null)
                    _DOForceCommand = new RelayCommand(DoForceClick);
                return _DOForceCommand;
            }
        }
        public ICommand PNPCheckedCommand
        {
            get
            {
                if (_PNPCheckedCommand == null)
                    _PNPCheckedCommand = new RelayCommand(PNPChecked);
                return _PNPCheckedCommand;
            }
        }
        public ICommand NPNCheckedCommand
        {
            get
            {
                if (_NPNCheckedCommand == null)
                    _NPNCheckedCommand = new RelayCommand(NPNChecked);
                return _NPNCheckedCommand;
            }
        }

        public ICommand IOLinkEventCommand
        {
            get
            {
                if (_ioLinkEventCommand == null)
                    _ioLinkEventCommand = new RelayCommand(IOLinkEvents);
                return _ioLinkEventCommand;
            }
        }
        public ICommand IOLinkRefreshCommand
        {
            get
            {
                if (_iOLinkRefreshCommand == null)
                    _iOLinkRefreshCommand = new RelayCommand(RefreshIOLinkEvents);
                return _iOLinkRefreshCommand;
            }
        }
        public ICommand IOLinkClearCommand
        {
            get
            {
                if (_iOLinkClearCommand == null)
                    _iOLinkClearCommand = new RelayCommand(ClearIOLinkEvents);
                return _iOLinkClearCommand;
            }
        }

        /// <summary>
        /// Executing this command runs ExportToCSVError; like the others, it is created once on
        /// first read.
        /// </summary>
        public ICommand ExportToCSVCommand
        {
            get
            {
                if (_exportToCSVCommand == null)
                    _exportToCSVCommand = new RelayCommand(ExportToCSVError);
                return _exportToCSVCommand;
            }
        }
        #endregion

        #region Page State

        private bool _isPageActive = true;
        /// <summary>
        /// SendModifiedData sets this to false immediately before it sends the write request.
        /// </summary>
        public bool IsPageActive
        {
            get { return _isPageActive; }
            set { _isPageActive = value; NotifyPropertyChanged("IsPageActive"); }
        }

        #endregion Page State

        #endregion Properties

        #region DIConfiguration functions

        /// <summary>
        /// Configures the npn pnp DI.
        /// </summary>
        /// <param name="PNP_Checked">if set to <c>true</c> [is PNP checked].</param>
        /// <param name="NPN_Checked">if set to <c>true</c> [is NPN checked].</param>
        public void DITypeConfiguration(bool PNP_Checked, bool NPN_Checked)
        {
            // The session-active timer is stopped and the progress display shown before the
            // request goes out. ActionName is set to the DI save label before the manager call.
            MasterViewViewModel.Instance.StopSessionActiveTimer();
            MasterViewViewModel.Instance.ShowProgress();
            SerialComManager.Instance.ActionName = LanguageHandlerService.GetValue("Action_DISave");
            // LstDIData and the _PNPIsChecked and _NPNIsChecked fields are what the IO config
            // manager's ConfigureNPNPNP receives.
            _ioConfigManager.ConfigureNPNPNP(LstDIData, _PNPIsChecked, _NPNIsChecked);
        }
        #endregion DIConfiguration Function

        #region IOLink LiveDataPolling

        #region TimerControls

        /// <summary>
        /// Handles the Tick event of the _periodicUPdateTimerIOLink control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void _periodicUPdateTimerIOLink_Tick(object sender, EventArgs e)
        {
            // Ticks that arrive while the worker is still running are dropped, not queued. Calling
            // RunWorkerAsync on a busy BackgroundWorker throws InvalidOperationException, so this
            // check also prevents that.
            if (!_worker.IsBusy)
            {
                _worker.RunWorkerAsync();
            }
        }

        #endregion TimerControls

        /// <summary>
        /// Handles the DoWork event of the _worker control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="DoWorkEventArgs"/> instance containing the event data.</param>
        private void _worker_DoWork(object sender, DoWorkEventArgs e)
        {
            // DoWork runs on a thread-pool thread, not the UI thread. The in-progress flag is set
            // here and never cleared in this method, so every later DoWork run does nothing until
            // IsPollInProgressIOLink is set back to false.
            if (!IsPollInProgressIOLink)
            {
                IsPollInProgressIOLink = true;
                SerialComManager.Instance.ActionName = LanguageHandlerService.GetValue("Action_PeriodicPollIOLink");
                // Device info is requested on every third poll. The counter goes 1, then 2, then
                // 3; at 3, 3 % 3 == 0 sets PollDeviceInfo and resets the counter to 0, so polls 3,
                // 6, 9 ask for device info and the rest do not.
                IOLinkPeriodicPollCounter++;
                if ((IOLinkPeriodicPollCounter % 3) == 0)
                {
                    PollDeviceInfo = true;
                    IOLinkPeriodicPollCounter = 0;
                }
                else
                {
                    PollDeviceInfo = false;
                }
                _ioConfigManager.PeriodicUpdateIOLink(IOLinkInstance, PollDeviceInfo);
            }
        }

        #endregion IOLink LiveDataPolling

        #region IO Config Save

        /// <summary>
        /// IO Config Save
        /// </summary>
        private void IOConfigSave()
        {
            // Saving goes ahead when Validator.IsValid is true, or when the IO-Link
            // configuration view is shown. The IO-Link view skips the validation check entirely;
            // every other case shows the validation error box and nothing is written.
            try
            {
                if (Validator.IsValid || IOViewContent == IOLinkConfigViewModel)
                {
                    // Order matters here: IsDataModified has the IO config manager compare current
                    // data with its cache, and WriteModifiedData then acts on the manager's
                    // LstModifiedData.
                    IsDataModified();
                    WriteModifiedData();
                }
                else
                {
                    CustomMessageBox.Show(LanguageHandlerService.GetValue("err_Msg_ValidationError"),
                        MessageBoxButton.OK,
                        CustomMessageBox.MessageBoxImage.Error);
                }
            }
            catch (Exception ex)
            {
                // An exception that reaches this point is only logged; no error dialog is shown
                // from here.
                Log.Instance.Log(NLog.LogLevel.Error, ex);
            }
        }

        /// <summary>
        /// Assign the config values
        /// </summary>
        private void AssignConfigValues()
        {
            // Copies the Dev-prefixed values into the matching configured fields of IOLinkData:
            // device ID, product name and ID, vendor name and ID, serial number, input and output
            // lengths, and cycle time. IsDataModified calls this only after a first comparison has
            // found IO-Link changes.
            IOLinkConfigViewModel.IOLinkData.DeviceID = IOLinkConfigViewModel.IOLinkData.DevDeviceID;
            IOLinkConfigViewModel.IOLinkData.ProductName_80 = IOLinkConfigViewModel.IOLinkData.DevProductName_80;
            IOLinkConfigViewModel.IOLinkData.ProductID_80 = IOLinkConfigViewModel.IOLinkData.DevProductID_80;
            IOLinkConfigViewModel.IOLinkData.VendorName_80 = IOLinkConfigViewModel.IOLinkData.DevVendorName_80;
            IOLinkConfigViewModel.IOLinkData.VendorID_2 = IOLinkConfigViewModel.IOLinkData.DevVendorID_2;
            IOLinkConfigViewModel.IOLinkData.SerialNumber_20 = IOLinkConfigViewModel.IOLinkData.DevSerialNumber_20;
            IOLinkConfigViewModel.IOLinkData.InputLength = IOLinkConfigViewModel.IOLinkData.DevInputLength;
            IOLinkConfigViewModel.IOLinkData.OutputLength = IOLinkConfigViewModel.IOLinkData.DevOutputLength;
            IOLinkConfigViewModel.IOLinkData.CycleTime_8 = IOLinkConfigViewModel.IOLinkData.DevCycleTime_8;
        }

        /// <summary>
        /// Validates changes and compose modified bytes
        /// </summary>
        private void IsDataModified()
        {
            try
            {
                // With no view content nothing is compared, and WriteModifiedData then works with
                // whatever LstModifiedData the manager already holds.
                if (IOViewContent != null)
                {
                    // The active view decides both the action label and which data pair is
                    // compared. The current DTO always goes first and its cached copy second.
                    if (IOViewContent is IOConfigDOViewModel)
                    {
                        SerialComManager.Instance.ActionName = LanguageHandlerService.GetValue("Action_DOSave");

                        _ioConfigManager.GetModifiedData(DOViewModel.DigitalOutputData, DOViewModel.DigitalOutputDataCache);
                    }
                    else if (IOViewContent is IOConfigDIViewModel)
                    {
                        SerialComManager.Instance.ActionName = LanguageHandlerService.GetValue("Action_DISave");

                        _ioConfigManager.GetModifiedData(DIViewModel.DigitalInputData, DIViewModel.DigitalInputDataCache);
                    }
                    else
                    {
                        // Any non-null content that is neither a DO nor a DI view model takes this
                        // IO-Link branch.
                        SerialComManager.Instance.ActionName = LanguageHandlerService.GetValue("Action_IOLinkSave");

                        _ioConfigManager.GetModifiedData(IOLinkConfigViewModel.IOLinkData, IOLinkConfigViewModel.IOLinkDataCache);
                        // When the first comparison finds IO-Link changes, the Dev-prefixed values
                        // are copied into the configured fields and the comparison runs again, so
                        // its result also reflects those copied fields. With no changes the copy
                        // is skipped.
                        if (_ioConfigManager.LstModifiedData.Any())
                        {
                            AssignConfigValues();
                            _ioConfigManager.GetModifiedData(IOLinkConfigViewModel.IOLinkData, IOLinkConfigViewModel.IOLinkDataCache);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are logged with their message and swallowed, so IOConfigSave still goes
                // on to WriteModifiedData afterwards.
                Log.Instance.Log(NLog.LogLevel.Error, ex, ex.Message);
            }
        }

        /// <summary>
        /// Sends the modified data
        /// </summary>
        private void SendModifiedData()
        {
            // Progress is shown and the page marked inactive before the write call, so both are
            // already set while SendWriteCommand runs.
            MasterViewViewModel.Instance.ShowProgress();
            IsPageActive = false;
            // The manager's LstData is passed by ref, so SendWriteCommand may assign a new list to
            // that field.
            SerialComManager.Instance.SendWriteCommand(ref _ioConfigManager.LstData, Enums.CMDID.PARAM_WRITE_REQUEST);

            //updating cache
            DIViewModel.DigitalInputDataCache = (DigitalInputDTO)DIViewModel.DigitalInputData.Clone();
            // All three caches are reset from Clone of the current data, whichever view was saved,
            // as soon as SendWriteCommand returns. Later comparisons therefore count edits from
            // this point on. No result of the write is checked before the caches move.
            DOViewModel.DigitalOutputDataCache = (DigitalOutputDTO)DOViewModel.DigitalOutputData.Clone();
            IOLinkConfigViewModel.IOLinkDataCache = (IOLinkDTO)IOLinkConfigViewModel.IOLinkData.Clone();
        }

        /// <summary>
        /// Writes the modified data
        /// </summary>
        private void WriteModifiedData()
        {
            try
            {
                // Nothing is written unless the manager's last comparison left at least one
                // modified entry.
                if (_ioConfigManager.LstModifiedData.Count > 0)
                {
                    // A change to the DI cycle count type or DI type needs the user's consent
                    // first. The DI and DO checks read the DI and DO view models' data whichever
                    // view was saved, and the DI check is tested first when both have such
                    // changes.
                    if (DIViewModel.DigitalInputData.CycleCountType != DIViewModel.DigitalInputDataCache.CycleCountType
                         || DIViewModel.DigitalInputData.DIType != DIViewModel.DigitalInputDataCache.DIType)
                    {
                        // Yes stops the session-active timer and sends. No sends nothing at all,
                        // not even other modified entries, and rolls the DI data back.
                        if (CustomMessageBox.Show("Save", LanguageHandlerService.GetValue("wng_Msg_IO_Reset"), MessageBoxButton.YesNo, CustomMessageBox.MessageBoxImage.Question, CustomMessageBox.MessageBoxAlignment.Center, LanguageHandlerService.GetValue("wng_Msg_Force")) == MessageBoxResult.Yes)
                        {
                            MasterViewViewModel.Instance.StopSessionActiveTimer();
                            SendModifiedData();
                        }
                        else
                        {
                            // DeBounceTime_UI is a separate property, so it is set again from the
                            // restored data to match it.
                            DIViewModel.DigitalInputData = (DigitalInputDTO)DIViewModel.DigitalInputDataCache.Clone();
                            DIViewModel.DeBounceTime_UI = DIViewModel.DigitalInputData.DeBounceTime;
                        }
                    }
                    else if (DOViewModel.DigitalOutputData.CycleCountType != DOViewModel.DigitalOutputDataCache.CycleCountType)
                    {
                        // Only a DO cycle count type change reaches this second prompt; Yes leads
                        // to the same timer stop and send as the DI prompt.
                        if (CustomMessageBox.Show("Save", LanguageHandlerService.GetValue("wng_Msg__CycleCount_Reset"), MessageBoxButton.YesNo, CustomMessageBox.MessageBoxImage.Question, CustomMessageBox.MessageBoxAlignment.Center, LanguageHandlerService.GetValue("wng_Msg_Force")) == MessageBoxResult.Yes)
                        {
                            MasterViewViewModel.Instance.StopSessionActiveTimer();
                            SendModifiedData();
                        }
                        else
                        {
                            // No restores the DO data from a clone of its cache and sends nothing.
                            DOViewModel.DigitalOutputData = (DigitalOutputDTO)DOViewModel.DigitalOutputDataCache.Clone();
                        }
                    }
                    else
                    {
                        // Without a reset-type change no prompt appears. Of the three send paths,
                        // only this one calls StopIOLinkMonitoring before sending.
                        MasterViewViewModel.Instance.StopSessionActiveTimer();
                        StopIOLinkMonitoring();
                        SendModifiedData();
                    }
                }
                else
                {
                    // With no modified entries, the same text goes to the status bar and to an
                    // information box, and IOCallBack then runs.
                    Fieldbus.Common.Common.Constants.StatusBarStatus = LanguageHandlerService.GetValue("msg_Nodataismodified");
                    CustomMessageBox.Show(LanguageHandlerService.GetValue("msg_Nodataismodified"),
                        MessageBoxButton.OK,
                        CustomMessageBox.MessageBoxImage.Information);
                    IOCallBack();
                }
            }
            catch (Exception ex)
            {
                // Exceptions from the prompts, the rollback or SendModifiedData are logged and not
                // rethrown.
                Log.Instance.Log(NLog.LogLevel.Error, ex);
            }
        }

        #endregion IO Config Save
    }
}
