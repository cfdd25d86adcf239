/*
 * Builds the port configuration window's state from the payloads held by SerialComManager. Payload
 * entries are sorted by the exact runtime type of their ConfigData into IO, digital input, digital
 * output and IO-Link lists. The IO entries are split by module location 1 to 3 across the three
 * module view models, and grid rows are generated for each installed module. AssignErrorData is
 * the entry point here and refreshes _lstIOdata first, because ModuleData and the grid builders
 * read it. Edits in a grid row come back through UpdateGridColumnEvent, which pushes the value
 * into the owning module and blinks the affected pin.
 */
#region Import Namespaces
using Fieldbus.Common.Common;
using Fieldbus.CommunicationManager;
using Fieldbus.Configuration.LanguageResource;
using Fieldbus.DAL;
using Fieldbus.DAL.Constants;
using Fieldbus.DAL.DTO;
using Fieldbus.LogUtility;
using NLog;
using System;
using System.Collections.ObjectModel;
using System.Linq;
#endregion

namespace Fieldbus.Configuration.ViewModel
{
    /// <summary>
    /// PortConfigViewModel holds methods to perform actions for port config window viewmodel.
    /// </summary>
    public partial class PortConfigViewModel : ViewModelBase, IViewModel
    {

        /// <summary>
        /// Assign all error information in a portconfig window
        /// </summary>
        public void AssignErrorData()
        {
            try
            {
                // The match is on the exact runtime type, so payloads whose ConfigData is a
                // subclass of IOConfigDTO are not picked up here.
                var lstobj = (from x in SerialComManager.Instance.LstObjPayload where x.ConfigData.GetType() == typeof(IOConfigDTO) select x.ConfigData).ToList();
                // Clear empties the list object currently held before the field is pointed at the
                // new list, so any other holder of the old reference sees it empty.
                _lstIOdata.Clear();
                _lstIOdata = lstobj.Cast<IOConfigDTO>().ToList();
                // This must run after _lstIOdata is refreshed, because it rebuilds the grid from
                // that list; if no IO payload is present, the grid is replaced with an empty
                // collection and nothing else in it runs.
                AssignModuleErrorData();
                AssignIOData();
                // Port names are assigned per module in location order 1, 2, 3, after the grid and
                // the IO lists have been refreshed.
                AssignErrorPortName(Module1VM);
                AssignErrorPortName(Module2VM);
                AssignErrorPortName(Module3VM);

            }
            catch (Exception ex)
            {
                // Any failure in the steps above stops the remaining steps and is only logged, so
                // the window may be left partly updated.
                Log.Instance.Log(LogLevel.Error, ex);
            }
        }

        /// <summary>
        /// Notify all property
        /// </summary>
        public void NotifyProperties()
        {
            this.NotifyPropertyChanged("UIBrushB1");
            this.NotifyPropertyChanged("UIBrushB2");
            this.NotifyPropertyChanged("UIBrushB3");
            this.NotifyPropertyChanged("UIBrushB4");
            this.NotifyPropertyChanged("UIBrushB5");
            this.NotifyPropertyChanged("UIBrushB6");
            this.NotifyPropertyChanged("UIBrushB7");
            this.NotifyPropertyChanged("UIBrushB8");
            this.NotifyPropertyChanged("UIBrushB9");
            this.NotifyPropertyChanged("UIBrushB10");
            this.NotifyPropertyChanged("UIBrushB11");
            this.NotifyPropertyChanged("UIBrushB12");
            this.NotifyPropertyChanged("UIBrushA1");
            this.NotifyPropertyChanged("UIBrushA2");
            this.NotifyPropertyChanged("UIBrushA3");
            this.NotifyPropertyChanged("UIBrushA4");
            this.NotifyPropertyChanged("UIBrushA5");
            this.NotifyPropertyChanged("UIBrushA6");
            this.NotifyPropertyChanged("UIBrushA7");
            this.NotifyPropertyChanged("UIBrushA8");
            this.NotifyPropertyChanged("UIBrushA9");
            this.NotifyPropertyChanged("UIBrushA10");
            this.NotifyPropertyChanged("UIBrushA11");
            this.NotifyPropertyChanged("UIBrushA12");

        }
        /// <summary>
        /// Assign IO data for all ports
        /// </summary>
        public void AssignIOData()
        {
            try
            {
                GetDOData();
                GetDIData();
                GetIOLinkData();

            }

            catch (Exception ex)
            {
                Log.Instance.Log(LogLevel.Error, ex);
            }

        }

        /// <summary>
        /// Get the IOLink data from the serial communication manager list payload
        /// </summary>
        public void GetIOLinkData()
        {
            try
            {
                var lstobj = (from x in SerialComManager.Instance.LstObjPayload where x.ConfigData.GetType() == typeof(IOLinkDTO) select x.ConfigData).ToList();
                // An existing IO-Link list is replaced only when at least one matching payload
                // exists; with none, the previous contents are kept as they were.
                if (lstobj.Count > 0)
                {
                    // The old list object is emptied before the property is pointed at the freshly
                    // built list.
                    LstIOLink.Clear();
                    LstIOLink = lstobj.Cast<IOLinkDTO>().ToList();
                }
            }
            catch (Exception ex)
            {
                Log.Instance.Log(NLog.LogLevel.Error, ex, ex.Message);
            }

        }

        /// <summary>
        /// Get the DigitalInput data from the serial communication manager list payload
        /// </summary>
        private void GetDIData()
        {
            var lstobj = (from x in SerialComManager.Instance.LstObjPayload where x.ConfigData.GetType() == typeof(DigitalInputDTO) select x.ConfigData).ToList();
            // With no digital input payloads, LstDIData keeps its previous contents. There is no
            // try block here, so exceptions go to the caller's handler in AssignIOData.
            if (lstobj.Count > 0)
            {
                LstDIData.Clear();
                LstDIData = lstobj.Cast<DigitalInputDTO>().ToList();
            }
        }

        /// <summary>
        /// Get the DigitalOutput data from the serial communication manager list payload
        /// </summary>
        private void GetDOData()
        {
            var lstobj = (from x in SerialComManager.Instance.LstObjPayload where x.ConfigData.GetType() == typeof(DigitalOutputDTO) select x.ConfigData).ToList();
            // With no digital output payloads, LstDOData keeps its previous contents. Exceptions
            // go to the caller's handler in AssignIOData.
            if (lstobj.Count > 0)
            {
                LstDOData.Clear();
                LstDOData = lstobj.Cast<DigitalOutputDTO>().ToList();
            }
        }


        /// <summary>
        /// Assign the module data
        /// </summary>
        private void AssignModuleData()
        {
            // The grid collection is replaced before the try block, so if _lstIOdata is empty or a
            // later step throws, the window shows an empty or partially filled grid.
            PortConfigDataGridList = new ObservableCollection<PortConfigDataGridViewModel>();
            try
            {
                if (_lstIOdata.Count > 0)
                {
                    ModuleData();
                    // Both counters start at 1 and are passed by ref through modules 1, 2 and 3 in
                    // turn, so each module continues numbering where the previous one stopped;
                    // reordering these calls changes the numbers every module receives.
                    int modulePortNo = 1, portNum = 1;
                    Module1VM.AssignModuleLevelData(ref modulePortNo, ref portNum);
                    Module2VM.AssignModuleLevelData(ref modulePortNo, ref portNum);
                    Module3VM.AssignModuleLevelData(ref modulePortNo, ref portNum);
                    AssignPortConfigurationData();
                    foreach (var item in PortConfigDataGridList)
                    {
                        // Unsubscribing before subscribing keeps exactly one handler attached per
                        // row, even if the same row object is processed again.
                        item.UpdateGridColumnEvent -= PortConfigDataGridViewModel_UpdateGridColumnEvent;
                        item.UpdateGridColumnEvent += PortConfigDataGridViewModel_UpdateGridColumnEvent;
                    }
                    CacheData();


                }
            }
            catch (Exception ex)
            {
                Log.Instance.Log(LogLevel.Error, ex);
            }
        }

        /// <summary>
        /// Catch the update grid column event and assign the value from to  datagrid
        /// </summary>
        /// <param name="sender">the object</param>
        /// <param name="e">e event args</param>
        void PortConfigDataGridViewModel_UpdateGridColumnEvent(object sender, GridDataColumnEventArgs e)
        {
            try
            {
                // Builds the enum name from the port letter and number, for example Port "B" with
                // PortNum 3 gives "B3", which parses to Port.B3. A combination with no matching
                // member makes Enum.Parse throw, and the catch below logs it.
                string strPort = e.Port + e.PortNum.ToString();

                Port port = (Port)Enum.Parse(typeof(Port), strPort);

                // The value is matched against the localized menu captions for the current
                // language. A value that matches none of the three captions leaves pinValue at 0.
                short pinValue = 0;
                if (e.PortValue == LanguageHandlerService.GetValue("mnuItem_Input"))
                {
                    pinValue = (short)Enums.CHANNELTYPE.DI;
                }
                else if (e.PortValue == LanguageHandlerService.GetValue("mnuItem_Output"))
                {
                    pinValue = (short)Enums.CHANNELTYPE.DO;
                }
                else if (e.PortValue == LanguageHandlerService.GetValue("mnuItem_IOLink"))
                {
                    pinValue = (short)Enums.CHANNELTYPE.IOLINK;
                }
                // A-ports go through ValueChange2A and B-ports through ValueChange4B; any other
                // parsed port reaches neither call.
                if (port == Port.A1 || port == Port.A2 || port == Port.A3 || port == Port.A4)
                {
                    ValueChange2A(e.ModuleLocation, e.PortNum, e.PortValue);
                }
                if (port == Port.B1 || port == Port.B2 || port == Port.B3 || port == Port.B4)
                {
                    ValueChange4B(e.ModuleLocation, e.PortNum, e.PortValue);
                }

                // Blinking is cleared on all three modules first, so only the pin for this edit is
                // blinking afterwards.
                Module1VM.UnBlinkAllPaths();
                Module2VM.UnBlinkAllPaths();
                Module3VM.UnBlinkAllPaths();
                // Only module locations 1, 2 and 3 are handled; any other location updates values
                // above but blinks nothing.
                switch (e.ModuleLocation)

                {
                    case 1:
                        Module1BlinkData(port, pinValue, strPort);
                        break;
                    case 2:
                        Module2BlinkData(port, pinValue, strPort);
                        break;
                    case 3:
                        Module3BlinkData(port, pinValue, strPort);
                        break;
                }


            }

            catch (Exception ex)
            {
                Log.Instance.Log(NLog.LogLevel.Error, ex, ex.Message);
            }

        }

        /// <summary>
        /// Blink module 1 data
        /// </summary>
        /// <param name="portNo">port number</param>
        /// <param name="portValue">port value</param>
        private void Module1BlinkData(Port portNo, short portValue, string portData)
        {
            try
            {
                switch (portNo)
                {
                    case Port.A1:
                        Module1VM.IsBlinkA1 = true;
                        Module1VM.SetPinData(1, 2, portValue, portData);
                        break;
                    case Port.A2:
                        Module1VM.IsBlinkA2 = true;
                        Module1VM.SetPinData(2, 2, portValue, portData);
                        break;
                    case Port.A3:
                        Module1VM.IsBlinkA3 = true;
                        Module1VM.SetPinData(3, 2, portValue, portData);
                        break;
                    case Port.A4:
                        Module1VM.IsBlinkA4 = true;
                        Module1VM.SetPinData(4, 2, portValue, portData);
                        break;
                    case Port.B1:
                        Module1VM.IsBlinkB1 = true;
                        Module1VM.SetPinData(1, 4, portValue, portData);
                        break;
                    case Port.B2:
                        Module1VM.IsBlinkB2 = true;
                        Module1VM.SetPinData(2, 4, portValue, portData);
                        break;
                    case Port.B3:
                        Module1VM.IsBlinkB3 = true;
                        Module1VM.SetPinData(3, 4, portValue, portData);
                        break;
                    case Port.B4:
                        Module1VM.IsBlinkB4 = true;
                        Module1VM.SetPinData(4, 4, portValue, portData);
                        break;
                    default:
                        break;

                }
            }
            catch (Exception ex)
            {
                Log.Instance.Log(NLog.LogLevel.Error, ex, ex.Message);
            }


        }

        /// <summary>
        /// Blink module 2 data
        /// </summary>
        /// <param name="portNo">the port number</param>
        /// <param name="portValue">port value</param>
        private void Module2BlinkData(Port portNo, short portValue, string portData)
        {
            try
            {
                switch (portNo)
                {
                    case Port.A1:
                        Module2VM.IsBlinkA1 = true;

                        Module2VM.SetPinData(1, 2, portValue, portData);
                        break;
                    case Port.A2:
                        Module2VM.IsBlinkA2 = true;
                        Module2VM.SetPinData(2, 2, portValue, portData);
                        break;
                    case Port.A3:
                        Module2VM.IsBlinkA3 = true;
                        Module2VM.SetPinData(3, 2, portValue, portData);
                        break;
                    case Port.A4:
                        Module2VM.IsBlinkA4 = true;
                        Module2VM.SetPinData(4, 2, portValue, portData);
                        break;
                    case Port.B1:
                        Module2VM.IsBlinkB1 = true;
                        Module2VM.SetPinData(1, 4, portValue, portData);
                        break;
                    case Port.B2:
                        Module2VM.IsBlinkB2 = true;
                        Module2VM.SetPinData(2, 4, portValue, portData);
                        break;
                    case Port.B3:
                        Module2VM.IsBlinkB3 = true;
                        Module2VM.SetPinData(3, 4, portValue, portData);
                        break;
                    case Port.B4:
                        Module2VM.IsBlinkB4 = true;
                        Module2VM.SetPinData(4, 4, portValue, portData);
                        break;
                    default:
                        break;

                }
            }
            catch (Exception ex)
            {
                Log.Instance.Log(NLog.LogLevel.Error, ex, ex.Message);
            }
        }

        /// <summary>
        /// Blink module 3 data
        /// </summary>
        /// <param name="portNo">port number</param>
        /// <param name="portValue">port value</param>
        private void Module3BlinkData(Port portNo, short portValue, string portData)
        {
            try
            {
                switch (portNo)
                {
                    case Port.A1:
                        Module3VM.IsBlinkA1 = true;

                        Module3VM.SetPinData(1, 2, portValue, portData);
                        break;
                    case Port.A2:
                        Module3VM.IsBlinkA2 = true;

                        Module3VM.SetPinData(2, 2, portValue, portData);
                        break;
                    case Port.A3:
                        Module3VM.IsBlinkA3 = true;
                        Module3VM.SetPinData(3, 2, portValue, portData);
                        break;
                    case Port.A4:
                        Module3VM.IsBlinkA4 = true;
                        Module3VM.SetPinData(4, 2, portValue, portData);
                        break;
                    case Port.B1:
                        Module3VM.IsBlinkB1 = true;
                        Module3VM.SetPinData(1, 4, portValue, portData);
                        break;
                    case Port.B2:
                        Module3VM.IsBlinkB2 = true;
                        Module3VM.SetPinData(2, 4, portValue, portData);
                        break;
                    case Port.B3:
                        Module3VM.IsBlinkB3 = true;
                        Module3VM.SetPinData(3, 4, portValue, portData);
                        break;
                    case Port.B4:
                        Module3VM.IsBlinkB4 = true;
                        Module3VM.SetPinData(4, 4, portValue, portData);
                        break;
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                Log.Instance.Log(NLog.LogLevel.Error, ex, ex.Message);
            }
        }
        /// <summary>
        /// Assign error data
        /// </summary>
        private void AssignModuleErrorData()
        {
            PortConfigDataGridList = new ObservableCollection<PortConfigDataGridViewModel>();
            try
            {
                if (_lstIOdata.Count > 0)
                {
                    ModuleData();
                    // Counters start at 1 and carry from module 1 to 2 to 3 by ref, so the call
                    // order fixes each module's numbering.
                    int modulePortNo = 1, portNum = 1;
                    Module1VM.AssignModuleErrorLevelData(ref modulePortNo, ref portNum);
                    Module2VM.AssignModuleErrorLevelData(ref modulePortNo, ref portNum);
                    Module3VM.AssignModuleErrorLevelData(ref modulePortNo, ref portNum);
                    AssignPortConfigurationData();
                    foreach (var item in PortConfigDataGridList)
                    {
                        // Unsubscribing before subscribing keeps a single handler per row across
                        // repeated rebuilds.
                        item.UpdateGridColumnEvent -= PortConfigDataGridViewModel_UpdateGridColumnEvent;
                        item.UpdateGridColumnEvent += PortConfigDataGridViewModel_UpdateGridColumnEvent;
                    }
                    CacheData();

                }
            }
            catch (Exception ex)
            {
                Log.Instance.Log(LogLevel.Error, ex);
            }
        }

        /// <summary>
        /// Get the module information from list
        /// </summary>
        private void ModuleData()
        {
            // Clears any blinking left over from an earlier edit before the modules receive new
            // data.
            Module1VM.UnBlinkAllPaths();
            Module2VM.UnBlinkAllPaths();
            Module3VM.UnBlinkAllPaths();
            // First throws InvalidOperationException when no IO entry exists for a location, so
            // all three locations must be present; callers catch and log the exception, and the
            // grid build then stops.
            _module1 = _lstIOdata.First(x => x.ModuleLocation == 1);
            _module2 = _lstIOdata.First(x => x.ModuleLocation == 2);
            _module3 = _lstIOdata.First(x => x.ModuleLocation == 3);
            Module1VM.ModuleData = _module1;
            Module2VM.ModuleData = _module2;
            Module3VM.ModuleData = _module3;
            // Module status is read from _lstModuledata at indices 1, 2 and 3, the same values as
            // the module locations.
            Module1VM.ModuleStatus = _lstModuledata[1].ModuleStatus;
            Module2VM.ModuleStatus = _lstModuledata[2].ModuleStatus;
            Module3VM.ModuleStatus = _lstModuledata[3].ModuleStatus;


        }

        /// <summary>
        /// Assign the port configuration data 
        /// </summary>
        private void AssignPortConfigurationData()
        {
            try
            {
                // Both handlers are detached and then attached on every call, so repeated rebuilds
                // do not stack duplicate subscriptions on the module view models.
                Module1UIContent = Module1VM;
                Module1VM.UpdateGridEvent -= PortConfigViewModel_UpdateGridEvent;
                Module1VM.UpdateGridEvent += PortConfigViewModel_UpdateGridEvent;
                Module1VM.UpdateGridEvent -= ModuleViewModel_update;
                Module1VM.UpdateGridEvent += ModuleViewModel_update;

                Module2UIContent = Module2VM;
                Module2VM.UpdateGridEvent -= PortConfigViewModel_UpdateGridEvent;
                Module2VM.UpdateGridEvent += PortConfigViewModel_UpdateGridEvent;
                Module2VM.UpdateGridEvent -= ModuleViewModel_update;
                Module2VM.UpdateGridEvent += ModuleViewModel_update;


                Module3UIContent = Module3VM;
                Module3VM.UpdateGridEvent -= PortConfigViewModel_UpdateGridEvent;
                Module3VM.UpdateGridEvent += PortConfigViewModel_UpdateGridEvent;
                Module3VM.UpdateGridEvent -= ModuleViewModel_update;
                Module3VM.UpdateGridEvent += ModuleViewModel_update;
                // Rows are appended in module order 1, 2, 3, so the grid lists module 1's ports
                // first.
                AssignModule1GridData();
                AssignModule2GridData();
                AssignModule3GridData();

            }

            catch (Exception ex)
            {
                Log.Instance.Log(LogLevel.Error, ex);
            }

        }

        /// <summary>
        /// Notify the property using property name
        /// </summary>
        internal void NotifyProperty()
        {
            // Raises a change notification for whatever property name _strForcedField currently
            // holds.
            this.NotifyPropertyChanged(_strForcedField);
        }

        /// <summary>
        /// Assign module3 gridData
        /// </summary>
        private void AssignModule3GridData()
        {
            // When Installed converts to false, module 3 contributes no rows. Otherwise it adds
            // four rows, with grid Port values 8 to 11 and PortNum values 1 to 4. For each PortNum
            // n, Pin2A shows the localized description of UIPortStatusAn and Pin4B shows that of
            // UIPortStatusBn.
            if (Convert.ToBoolean(_module3.Installed))
            {
                // ModuleType holds the enum description of the DTO's module type, while Modules
                // holds the localized description of the view model's ModType.
                _portConfigDataGridList.Add(new PortConfigDataGridViewModel() { ModuleType = Enums.GetEnumDescription((Enums.MODULETYPE)(_module3.ModuleType)), Modules = LanguageHandlerService.GetValue(Enums.GetEnumDescription((Enums.MODULETYPE)(Module3VM.ModType))), Port = 8, Pin2A = LanguageHandlerService.GetValue(Enums.GetEnumDescription((Enums.CHANNELTYPE)Module3VM.UIPortStatusA1)), Pin4B = LanguageHandlerService.GetValue(Enums.GetEnumDescription((Enums.CHANNELTYPE)Module3VM.UIPortStatusB1)), ModuleLocation = _module3.ModuleLocation, PortNum = 1 });
                _portConfigDataGridList.Add(new PortConfigDataGridViewModel() { ModuleType = Enums.GetEnumDescription((Enums.MODULETYPE)(_module3.ModuleType)), Modules = LanguageHandlerService.GetValue(Enums.GetEnumDescription((Enums.MODULETYPE)Module3VM.ModType)), Port = 9, Pin2A = LanguageHandlerService.GetValue(Enums.GetEnumDescription((Enums.CHANNELTYPE)Module3VM.UIPortStatusA2)), Pin4B = LanguageHandlerService.GetValue(Enums.GetEnumDescription((Enums.CHANNELTYPE)Module3VM.UIPortStatusB2)), ModuleLocation = _module3.ModuleLocation, PortNum = 2 });
                _portConfigDataGridList.Add(new PortConfigDataGridViewModel() { ModuleType = Enums.GetEnumDescription((Enums.MODULETYPE)(_module3.ModuleType)), Modules = LanguageHandlerService.GetValue(Enums.GetEnumDescription((Enums.MODULETYPE)Module3VM.ModType)), Port = 10, Pin2A = LanguageHandlerService.GetValue(Enums.GetEnumDescription((Enums.CHANNELTYPE)Module3VM.UIPortStatusA3)), Pin4B = LanguageHandlerService.GetValue(Enums.GetEnumDescription((Enums.CHANNELTYPE)Module3VM.UIPortStatusB3)), ModuleLocation = _module3.ModuleLocation, PortNum = 3 });
                _portConfigDataGridList.Add(new PortConfigDataGridViewModel() { ModuleType = Enums.GetEnumDescription((Enums.MODULETYPE)(_module3.ModuleType)), Modules = LanguageHandlerService.GetValue(Enums.GetEnumDescription((Enums.MODULETYPE)Module3VM.ModType)), Port = 11, Pin2A = LanguageHandlerService.GetValue(Enums.GetEnumDescription((Enums.CHANNELTYPE)Module3VM.UIPortStatusA4)), Pin4B = LanguageHandlerService.GetValue(Enums.GetEnumDescription((Enums.CHANNELTYPE)Module3VM.UIPortStatusB4)), ModuleLocation = _module3.ModuleLocation, PortNum = 4 });
            }
        }
        /// <summary>
        /// Assign module2 gridData
        /// </summary>
        private void AssignModule2GridData()
        {
            // When Installed converts to false, module 2 contributes no rows. Otherwise it adds
            // four rows, with grid Port values 4 to 7 and PortNum values 1 to 4. The module
            // location stored in each row is what the grid edit handler later uses to route
            // changes back to Module2VM.
            if (Convert.ToBoolean(_module2.Installed))
            {
                // The Pin2A and Pin4B captions are localized from the channel type currently held
                // by the view model for A-port n and B-port n, so they reflect the latest module
                // state.
                _portConfigDataGridList.Add(new PortConfigDataGridViewModel() { ModuleType = Enums.GetEnumDescription((Enums.MODULETYPE)(_module2.ModuleType)), Modules = LanguageHandlerService.GetValue(Enums.GetEnumDescription((Enums.MODULETYPE)Module2VM.ModType)), Port = 4, Pin2A = LanguageHandlerService.GetValue(Enums.GetEnumDescription((Enums.CHANNELTYPE)Module2VM.UIPortStatusA1)), Pin4B = LanguageHandlerService.GetValue(Enums.GetEnumDescription((Enums.CHANNELTYPE)Module2VM.UIPortStatusB1)), ModuleLocation = _module2.ModuleLocation, PortNum = 1 });
                _portConfigDataGridList.Add(new PortConfigDataGridViewModel() { ModuleType = Enums.GetEnumDescription((Enums.MODULETYPE)(_module2.ModuleType)), Modules = LanguageHandlerService.GetValue(Enums.GetEnumDescription((Enums.MODULETYPE)Module2VM.ModType)), Port = 5, Pin2A = LanguageHandlerService.GetValue(Enums.GetEnumDescription((Enums.CHANNELTYPE)Module2VM.UIPortStatusA2)), Pin4B = LanguageHandlerService.GetValue(Enums.GetEnumDescription((Enums.CHANNELTYPE)Module2VM.UIPortStatusB2)), ModuleLocation = _module2.ModuleLocation, PortNum = 2 });
                _portConfigDataGridList.Add(new PortConfigDataGridViewModel() { ModuleType = Enums.GetEnumDescription((Enums.MODULETYPE)(_module2.ModuleType)), Modules = LanguageHandlerService.GetValue(Enums.GetEnumDescription((Enums.MODULETYPE)Module2VM.ModType)), Port = 6, Pin2A = LanguageHandlerService.GetValue(Enums.GetEnumDescription((Enums.CHANNELTYPE)Module2VM.UIPortStatusA3)), Pin4B = LanguageHandlerService.GetValue(Enums.GetEnumDescription((Enums.CHANNELTYPE)Module2VM.UIPortStatusB3)), ModuleLocation = _module2.ModuleLocation, PortNum = 3 });
                _portConfigDataGridList.Add(new PortConfigDataGridViewModel() { ModuleType = Enums.GetEnumDescription((Enums.MODULETYPE)(_module2.ModuleType)), Modules = LanguageHandlerService.GetValue(Enums.GetEnumDescription((Enums.MODULETYPE)Module2VM.ModType)), Port = 7, Pin2A = LanguageHandlerService.GetValue(Enums.GetEnumDescription((Enums.CHANNELTYPE)Module2VM.UIPortStatusA4)), Pin4B = LanguageHandlerService.GetValue(Enums.GetEnumDescription((Enums.CHANNELTYPE)Module2VM.UIPortStatusB4)), ModuleLocation = _module2.ModuleLocation, PortNum = 4 });
            }
        }

        
    }
}
