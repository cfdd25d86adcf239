/*
 * Drives the IO configuration window for one port channel, whether digital input (DI), digital
 * output (DO) or IO-Link. GetPinConfigData stores the chosen channel in _channelType, _channelNum
 * and _phy_channelNum and requests its configuration through _ioConfigManager. DisplayPort reads
 * those fields, finds the channel's DTO in SerialComManager.Instance.LstObjPayload, hands it to
 * the matching sub-view-model with a Clone kept as a cache, and then shows the window. Cancel
 * restores the data from that cache, and Close tears down timers and IO-Link state. _IoLinkState
 * records whether a request is a Load or a Refresh, and StartIOLinkMonitoring and
 * StopIOLinkMonitoring pause and resume the periodic IO-Link poll around dialogs and reads.
 */
using Fieldbus.Communication;
using Fieldbus.CommunicationManager;
using Fieldbus.Configuration.LanguageResource;
using Fieldbus.Configuration.View;
using Fieldbus.Configuration.View.CommonControls;
using Fieldbus.DAL;
using Fieldbus.DAL.DTO;
using Fieldbus.LogUtility;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Fieldbus.Common.Common;
using Fieldbus.DAL.Constants;
using System.Timers;
using System.Collections.ObjectModel;

namespace Fieldbus.Configuration.ViewModel
{
    public partial class PortConfigViewModel : ViewModelBase, IViewModel
    {
        /// <summary>
        /// Discards edits to the channel shown in IOViewContent. IsDataModified runs first, and the
        /// count of _ioConfigManager.LstModifiedData after it decides whether to ask the user at
        /// all. IOCallBack runs on every path that does not throw, including when the user answers
        /// No.
        /// </summary>
        private void IOConfigCancel()
        {
            try
            {
                IsDataModified();
                if (_ioConfigManager.LstModifiedData.Count > 0)
                {
                    MessageBoxResult result = CustomMessageBox.Show(
                    LanguageHandlerService.GetValue("msg_CancelConfirmation"), MessageBoxButton.YesNo,
                    CustomMessageBox.MessageBoxImage.Warning);

                    if (result == MessageBoxResult.Yes)
                    {
                        // IOViewContent holds exactly one of the three sub-view-models, so its
                        // runtime type picks which cache to restore.
                        if (IOViewContent is IOConfigDOViewModel)
                        {
                            // The view-model gets the result of Clone and not the cache object
                            // itself, so that later edits do not reach DigitalOutputDataCache
                            // before the next cancel.
                            DOViewModel.DigitalOutputData = (DigitalOutputDTO)DOViewModel.DigitalOutputDataCache.Clone();
                        }
                        else if (IOViewContent is IOConfigDIViewModel)
                        {
                            DIViewModel.DigitalInputData = (DigitalInputDTO)DIViewModel.DigitalInputDataCache.Clone();
                            // DeBounceTime_UI is kept apart from DigitalInputData, so it has to be
                            // copied back by hand here, the same way AssignDigitalInputData sets
                            // it.
                            DIViewModel.DeBounceTime_UI = DIViewModel.DigitalInputData.DeBounceTime;
                        }
                        else
                        {
                            // Any content that is neither DO nor DI is treated as IO-Link.
                            IOLinkConfigViewModel.IOLinkData = (IOLinkDTO)IOLinkConfigViewModel.IOLinkDataCache.Clone();
                            // The inspection-level and data-storage flags come from IOLinkData, so
                            // they must be rebuilt from the restored values. Otherwise the
                            // controls would keep showing the discarded choices.
                            AssignRadioButtonData();
                        }
                        CancelStatusUpdate();
                    }
                }
                else
                {
                    NoDataModifiedStatus();
                }
                IOCallBack();
            }
            catch (Exception ex) { Log.Instance.Log(NLog.LogLevel.Error, ex, ex.Message); }

        }

        /// <summary>
        /// Asks about unsaved changes only while the serial connection is shown and the window is
        /// not being closed by the app. Yes, or having no changes, re-enables port configuration
        /// and then clears. No keeps the window open with its edits. When disconnected or closing,
        /// it clears without asking and leaves PortConfigEnabled unchanged.
        /// </summary>
        public void IOConfigClose(object param)
        {
            try
            {
                if (SerialConnectionAdapter.DisplayConnectionStatus && !Constants.IsWinClose)
                {
                    IsDataModified();

                    if (_ioConfigManager.LstModifiedData.Count > 0)
                    {
                        MessageBoxResult Result = CustomMessageBox.Show(string.Empty, LanguageHandlerService.GetValue("err_Msg_ChangesNotSaved"),
                                MessageBoxButton.YesNo, CustomMessageBox.MessageBoxImage.Question,
                                CustomMessageBox.MessageBoxAlignment.Center,
                                LanguageHandlerService.GetValue("wng_Msg_Force"));

                        if (Result == MessageBoxResult.Yes)
                        {
                            PortConfigEnabled = true;
                            ClearIOLinkData();
                        }
                    }
                    else
                    {
                        PortConfigEnabled = true;
                        ClearIOLinkData();
                    }
                }
                else
                {
                    ClearIOLinkData();
                }
            }
            catch (Exception ex)
            {
                Log.Instance.Log(NLog.LogLevel.Error, ex);
            }
        }

        /// <summary>
        /// Shared teardown for closing the window. It stops the IO-Link poll, resets IO-Link
        /// parameter fields and timers, gives control back to the master view, and hides the
        /// window.
        /// </summary>
        private void ClearIOLinkData()
        {
            // The poll is stopped on every close, even for DI and DO channels.
            StopIOLinkMonitoring();
            if (IOViewContent is IOLinkViewModel)
            {
                IOLinkConfigViewModel.ClearParameterText();
                IOLinkConfigViewModel.IndexParameter = 0;
                IOLinkConfigViewModel.SubIndexParameter = 0;

                // Each timer is stopped if running, then disposed and set to null. The null checks
                // here then skip timers that are already gone on a repeated close.
                if (IOLinkConfigViewModel._timer != null)
                {
                    if (IOLinkConfigViewModel._timer.Enabled)
                    {
                        IOLinkConfigViewModel._timer.Stop();
                    }
                    IOLinkConfigViewModel._timer.Dispose();
                    IOLinkConfigViewModel._timer = null;
                }

            }
            // DisplayPort disabled the master view while the window was open, and this gives it
            // back.
            MasterViewViewModel.Instance.MasterViewEnabled = true;

            ResetSelectionSettings();
            if (_timer != null)
            {
                if (_timer.Enabled)
                {
                    _timer.Stop();
                }
                _timer.Dispose();
                _timer = null;
            }
            // GetPinConfigData and the IO-Link branch of DisplayPort stop the session-active
            // timer. It is restarted only while still connected and not closing.
            if (SerialConnectionAdapter.DisplayConnectionStatus && !Constants.IsWinClose)
            {
                MasterViewViewModel.Instance.StartSessionActiveTimer();
            }
            if (_objIOConfigWindow != null)
            {
                // The window is collapsed, not closed, so the same _objIOConfigWindow object can
                // be shown again by DisplayPort.
                _objIOConfigWindow.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Turns the numeric InsLevel and ParamServer values of IOLinkData into the boolean
        /// radio-button properties of IOLinkConfigViewModel. For example, InsLevel COMPATIBILITY
        /// sets NoValidation and Identical to false and then Compatibility to true. Exceptions are
        /// logged and the remaining flags stay unchanged.
        /// </summary>
        private void AssignRadioButtonData()
        {
            try
            {
                switch (IOLinkConfigViewModel.IOLinkData.InsLevel)
                {
                    // In each case the two other inspection flags are cleared before the chosen
                    // one is set, so all three are never true together.
                    case (int)Enums.INSPECTIONLEVEL.NOVALIDATION:
                        IOLinkConfigViewModel.InspectionLevelSelectionCompatibility = false;
                        IOLinkConfigViewModel.InspectionLevelSelectionIdentical = false;
                        IOLinkConfigViewModel.InspectionLevelSelectionNoValidation = true;
                        break;
                    case (int)Enums.INSPECTIONLEVEL.COMPATIBILITY:
                        IOLinkConfigViewModel.InspectionLevelSelectionNoValidation = false;
                        IOLinkConfigViewModel.InspectionLevelSelectionIdentical = false;
                        IOLinkConfigViewModel.InspectionLevelSelectionCompatibility = true;
                        break;
                    case (int)Enums.INSPECTIONLEVEL.IDENTICAL:
                        IOLinkConfigViewModel.InspectionLevelSelectionCompatibility = false;
                        IOLinkConfigViewModel.InspectionLevelSelectionNoValidation = false;
                        IOLinkConfigViewModel.InspectionLevelSelectionIdentical = true;
                        break;
                }

                // Each storage flag selects one state of a single field in IOLinkViewModel, so
                // setting one clears the others. An InsLevel or ParamServer value that matches no
                // case leaves the current selection as it was.
                if (IOLinkConfigViewModel.IOLinkData.ParamServer == (int)Enums.ParameterServer.Upload)
                {
                    // The three transfer modes also switch DataStorageSelectionEnable on along
                    // with their own direction flag. Clear and Disable set only their own flag.
                    IOLinkConfigViewModel.DataStorageSelectionEnable = true;
                    IOLinkConfigViewModel.DataEnableSelectionUpload = true;
                }
                else if (IOLinkConfigViewModel.IOLinkData.ParamServer == (int)Enums.ParameterServer.Download)
                {
                    IOLinkConfigViewModel.DataStorageSelectionEnable = true;
                    IOLinkConfigViewModel.DataEnableSelectionDownload = true;
                }
                else if (IOLinkConfigViewModel.IOLinkData.ParamServer == (int)Enums.ParameterServer.UploadAndDownload)
                {
                    IOLinkConfigViewModel.DataStorageSelectionEnable = true;
                    IOLinkConfigViewModel.DataEnableSelectionUploadDownLoad = true;
                }
                else if (IOLinkConfigViewModel.IOLinkData.ParamServer == (int)Enums.ParameterServer.Clear)
                {
                    IOLinkConfigViewModel.DataStorageSelectionClear = true;
                }
                else if (IOLinkConfigViewModel.IOLinkData.ParamServer == (int)Enums.ParameterServer.Disable)
                {
                    IOLinkConfigViewModel.DataStorageSelectionDisable = true;
                }
            }
            catch (Exception ex) { Log.Instance.Log(NLog.LogLevel.Error, ex); }
        }

        /// <summary>
        /// Puts the no-change message in the status bar and shows the same text in an information
        /// box.
        /// </summary>
        public static void NoDataModifiedStatus()
        {
            Constants.StatusBarStatus = LanguageHandlerService.GetValue("msg_Nodataismodified");
            CustomMessageBox.Show(LanguageHandlerService.GetValue("msg_Nodataismodified"), MessageBoxButton.OK, CustomMessageBox.MessageBoxImage.Information);
        }

        /// <summary>
        /// Puts the cancel-success message in the status bar and shows it in an information box.
        /// IOConfigCancel calls it only after the data has been restored.
        /// </summary>
        public static void CancelStatusUpdate()
        {
            Constants.StatusBarStatus = LanguageHandlerService.GetValue("msg_CancelSuccessfully");
            CustomMessageBox.Show(LanguageHandlerService.GetValue("msg_CancelSuccessfully"), MessageBoxButton.OK, CustomMessageBox.MessageBoxImage.Information);
        }

        /// <summary>
        /// Re-reads the current channel's configuration from the device. The IO-Link poll is paused
        /// first so it does not overlap the read.
        /// </summary>
        private void IOConfigRefresh()
        {
            try
            {
                StopIOLinkMonitoring();
                // This is a reference comparison with the IO-Link view-model. When it is showing,
                // its buttons are disabled while the read is in flight. Any other view gets the
                // IO-Link buttons enabled and IsPageActive cleared.
                if (IOViewContent == IOLinkConfigViewModel)
                {
                    IOLinkButtonEnabled = false;
                    IOLinkRefreshButtonEnabled = false;
                    IOLinkConfigViewModel.IOLinkButtonTimeOutEnabled = false;
                    IOLinkConfigViewModel.ApplyButtonEnabled = false;
                    IOLinkCloseButtonEnabled = false;
                    IOLinkConfigViewModel.ReadAllEnabled = false;

                }
                else
                {
                    IOLinkConfigViewModel.ReadAllEnabled = true;
                    IOLinkButtonEnabled = true;
                    IOLinkRefreshButtonEnabled = true;
                    IOLinkConfigViewModel.IOLinkButtonTimeOutEnabled = true;
                    IOLinkConfigViewModel.ApplyButtonEnabled = true;
                    IOLinkCloseButtonEnabled = true;
                    IsPageActive = false;
                }


                // Marks the pending request as a Refresh, not the Load used by GetPinConfigData,
                // so code that reads _IoLinkState can tell them apart.
                _IoLinkState = IoConfigState.Refresh;
                SerialComManager.Instance.ActionName = LanguageHandlerService.GetValue("Action_Chan_IOConfig");
                // Uses the stored channel from GetPinConfigData together with the current
                // IOLinkInstance.
                _ioConfigManager.GetIOConfigData(_channelType, _channelNum, IOLinkInstance);
            }
            catch (Exception ex) { Log.Instance.Log(NLog.LogLevel.Error, ex); }
        }

        /// <summary>
        /// Opens the IO-Link device description window as a modal dialog, with monitoring paused
        /// while it is open. The window object is kept in _ioddWindow, so later calls reuse it and
        /// only set a fresh DataContext.
        /// </summary>
        private void ViewIODD()
        {
            try
            {
                StopIOLinkMonitoring();
                if (!IsWindowOpen<Window>("IOLinkDeviceDescription") && _ioddWindow == null)
                {
                    _ioddWindow = new IOLinkDeviceDescription();

                }
                _ioddWindow.DataContext = IOLinkConfigViewModel;
                // ShowDialog blocks until the dialog closes. The close event handler below takes
                // care of refreshing and re-enabling afterwards.
                _ioddWindow.ShowDialog();
            }
            catch (Exception ex) { Log.Instance.Log(NLog.LogLevel.Error, ex); }
        }


        /// <summary>
        /// Reports whether the application has an open window of type T. With an empty name any
        /// such window counts; otherwise its Name must match exactly. For example,
        /// IsWindowOpen&lt;Window&gt;("IOLinkDeviceDescription") is true only for a window named
        /// that, because Equals compares case-sensitively.
        /// </summary>
        public static bool IsWindowOpen<T>(string name = "") where T : Window
        {
            return string.IsNullOrEmpty(name)
               ? Application.Current.Windows.OfType<T>().Any()
               : Application.Current.Windows.OfType<T>().Any(w => w.Name.Equals(name));

        }

        /// <summary>
        /// First step of opening the window for a pin. If unsaved port changes exist, it warns and
        /// resets the selection without opening anything. Otherwise it records the channel,
        /// prepares buttons and timers, and sends the read request.
        /// </summary>
        private void GetPinConfigData(short chanType, int chanNum, int moduleLocation, int portNum, int ioLinkInstance, int phy_chanNum)
        {
            // Both lists are emptied before the check, so each call starts from empty lists.
            _portManager.LstModifiedData.Clear();
            _portManager.LstData.Clear();
            // The three module and cache pairs are passed by ref. The result only decides whether
            // a new channel may be opened.
            if (_portManager.IsModifiedDataExist(ref _module1, ref _module1Cache, ref _module2, ref _module2Cache, ref _module3, ref _module3Cache) == false)
            {
                // The displayed port number is one less than the channel number, so channel 3
                // shows as "2".
                IOLinkConfigViewModel.IOLinkPortNum = (chanNum - 1).ToString();
                _channelNum = chanNum;
                _phy_channelNum = phy_chanNum;
                // chanType is cast without a range check. A value that matches no member reaches
                // the default branch of DisplayPort, which logs an error.
                _channelType = (Enums.CHANNELTYPE)chanType;
                IOLinkButtonEnabled = true;
                IOLinkRefreshButtonEnabled = true;
                ResetIOLinkConnectionStatus();
                IOLinkConfigViewModel.IOLinkButtonTimeOutEnabled = true;
                IOLinkConfigViewModel.ApplyButtonEnabled = true;
                // The session-active timer stays stopped while the request runs. DisplayPort or
                // ClearIOLinkData starts it again.
                MasterViewViewModel.Instance.StopSessionActiveTimer();
                MasterViewViewModel.Instance.ShowProgress();
                // Load marks this as the initial read, as opposed to the Refresh set by
                // IOConfigRefresh.
                _IoLinkState = IoConfigState.Load;
                SerialComManager.Instance.ActionName = LanguageHandlerService.GetValue("Action_Chan_IOConfig");
                _ioConfigManager.GetIOConfigData(_channelType, _channelNum, ioLinkInstance);
                DIViewModel.WarningImageVisibility = false;
            }
            else
            {
                // Unsaved port changes block the switch. No request is sent and the selection is
                // reset to what it was.
                CustomMessageBox.Show(LanguageHandlerService.GetValue("wng_Msg_ChangesNotSaved"), MessageBoxButton.OK, CustomMessageBox.MessageBoxImage.Information);
                ResetSelectionSettings();
            }
        }

        /// <summary>
        /// Fills the window for the channel stored by GetPinConfigData and shows it. DI and DO load
        /// their data at once and restart the session timer. IO-Link keeps the session timer
        /// stopped and either requests the IODD file or continues without one. Exceptions are
        /// logged, and then the window is not shown.
        /// </summary>
        private void DisplayPort()
        {
            try
            {
                switch (_channelType)
                {
                    case Enums.CHANNELTYPE.DI:
                        StopIOLinkMonitoring();
                        IsPageActive = true;
                        AssignDigitalInputData(_channelNum.ToString());
                        NotifyPropertyChanged("DIViewModel");
                        // ManualChecked is set whenever either the PNP or the NPN flag is set.
                        // When neither is set, it is left as it was.
                        if (_PNPIsChecked || _NPNIsChecked)
                        {
                            ManualChecked = true;
                        }
                        MasterViewViewModel.Instance.StartSessionActiveTimer();
                        break;
                    case Enums.CHANNELTYPE.DO:
                        IsPageActive = true;
                        StopIOLinkMonitoring();
                        AssignDigitalOutputData(_channelNum.ToString());
                        NotifyPropertyChanged("DOViewModel");
                        MasterViewViewModel.Instance.StartSessionActiveTimer();
                        break;
                    case Enums.CHANNELTYPE.IOLINK:
                        IOLinkConfigViewModel.ReadAllEnabled = false;
                        // IO-Link data is looked up by IOLinkInstance, not by _channelNum as DI
                        // and DO are.
                        AssignIOLinkData(IOLinkInstance.ToString());

                        NotifyPropertyChanged("IOLinkConfigViewModel");
                        MasterViewViewModel.Instance.StopSessionActiveTimer();
                        IOLinkConfigViewModel.EnableDisableDataStorageInspectionLevel();

                        // Only a DeviceConnectionStatus of 1 starts the IODD file read, with
                        // progress shown and the port and master views disabled. Any other value
                        // clears the IODD name, parameters and images, then calls
                        // ContinueIOLinkProcess directly.
                        if (IOLinkConfigViewModel.IOLinkData.DeviceConnectionStatus == 1)
                        {
                            MasterViewViewModel.Instance.ShowProgress();
                            SerialComManager.Instance.ActionName = LanguageHandlerService.GetValue("Action_IODDRead");
                            _ioConfigManager.SendIODDFile(IOLinkInstance);                         
                            PortConfigEnabled = false;
                            MasterViewViewModel.Instance.MasterViewEnabled = false;
                            PortConfigIsEnabled = false;                            
                        }
                        else
                        {
                            IOLinkConfigViewModel.IODDFileName = string.Empty;
                            IOLinkConfigViewModel.IODDFileAssociated = string.Empty;
                            IOLinkConfigViewModel.ParameterContentLst.Clear();
                            IOLinkConfigViewModel.ImageSourceIOLink = string.Empty;
                            IOLinkConfigViewModel.VendorImageSourceIOLink = string.Empty;
                            ContinueIOLinkProcess();
                        }
                        break;
                    default:
                        Log.Instance.Log(NLog.LogLevel.Error, string.Format(LanguageHandlerService.GetValue("err_Msg_UnknownChanType"), _channelType));
                        break;
                }
                // These lines run after every case, including the default one, so the window is
                // shown even for an unknown channel type.
                PortConfigEnabled = false;
                MasterViewViewModel.Instance.MasterViewEnabled = false;
                _objIOConfigWindow.Show();
            }
            catch (Exception ex) { Log.Instance.Log(NLog.LogLevel.Error, ex); }
        }

        /// <summary>
        /// Clears the descriptive device strings and GetInfoStatus, so text read from an earlier
        /// device is not shown for the current one.
        /// </summary>
        private void ClearOptionalDeviceInfo()
        {

            IOLinkConfigViewModel.IOLinkData.GetInfoStatus = false;
            IOLinkConfigViewModel.IOLinkData.VendorText_80 = string.Empty;
            IOLinkConfigViewModel.IOLinkData.ProductText_80 = string.Empty;
            IOLinkConfigViewModel.IOLinkData.HardwareVersion_80 = string.Empty;
            IOLinkConfigViewModel.IOLinkData.FirmwareVersion_80 = string.Empty;
            IOLinkConfigViewModel.IOLinkData.ApplicationTag_40 = string.Empty;

        }

        private void ShowIOControl()
        {
            if (_IoLinkState == IoConfigState.AutoRefresh)
            {
                _objIOConfigWindow.Show();
            }
            else
            {
                _objIOConfigWindow.Show();
            }
        }

        /// <summary>
        /// Collects every payload whose ConfigData is exactly of type DigitalOutputDTO; derived
        /// types do not match. From these it takes all channel descriptions for the view and the
        /// DTO whose ChannelNum, as a string, equals chanNum.
        /// </summary>
        private void AssignDigitalOutputData(string chanNum)
        {
            try
            {
                var list = SerialComManager.Instance.LstObjPayload.Where(x => x.ConfigData.GetType() == typeof(DigitalOutputDTO)).Select(x => x.ConfigData).ToList();
                var lstDO = list.Cast<DigitalOutputDTO>().ToList();
                DOViewModel.AllDigitalOutputDescription = lstDO.Select(s => s.ChanDescription_20.ToString()).ToList();
                // First throws when no channel matches. The catch logs it, and the cache, content
                // and header below are not set.
                DigitalOutputDTO outDO = lstDO.First(x => x.ChannelNum.ToString().Equals(chanNum));
                if (outDO != null)
                {
                    DOViewModel = DOViewModel ?? new IOConfigDOViewModel();
                    DOViewModel.DigitalOutputData = outDO;
                    // The physical channel number is stored zero-based, so _phy_channelNum 5 gives
                    // ChannelNum 4.
                    DOViewModel.ChannelNum = _phy_channelNum - 1;
                }
                // This clone becomes the baseline that IOConfigCancel restores from.
                DOViewModel.DigitalOutputDataCache = (DigitalOutputDTO)DOViewModel.DigitalOutputData.Clone();
                IOViewContent = DOViewModel;
                IoConfigHeader = Fieldbus.Configuration.Properties.Resources.lbl_DigitalOutput;
                IODDControlVisibility = false;
                InstructionVisibility = true;
                // DO hides the input section and shows the instruction text. DI shows both, and
                // IO-Link shows the IODD control instead.
                IoConfigInputVisibility = false;
            }
            catch (Exception ex)
            {
                Log.Instance.Log(NLog.LogLevel.Error, ex, ex.Message);
            }
        }

        /// <summary>
        /// Same lookup as AssignDigitalOutputData, but for DigitalInputDTO payloads. It also copies
        /// DeBounceTime into DeBounceTime_UI, which IOConfigCancel resets the same way.
        /// </summary>
        private void AssignDigitalInputData(string chanNum)
        {
            try
            {
                var list = SerialComManager.Instance.LstObjPayload.Where(x => x.ConfigData.GetType() == typeof(DigitalInputDTO)).Select(x => x.ConfigData).ToList();
                var lstDI = list.Cast<DigitalInputDTO>().ToList();
                DIViewModel.AllDigitalInputDescription = lstDI.Select(s => s.ChanDescription_20.ToString()).ToList();
                // First throws when chanNum matches no DI channel. The exception is logged and the
                // view is not switched.
                DigitalInputDTO outDI = lstDI.First(x => x.ChannelNum.ToString().Equals(chanNum));
                if (outDI != null)
                {
                    DIViewModel = DIViewModel ?? new IOConfigDIViewModel();
                    DIViewModel.DigitalInputData = outDI;
                    DIViewModel.DeBounceTime_UI = outDI.DeBounceTime;
                    DIViewModel.ChannelNum = _phy_channelNum - 1;
                }
                DIViewModel.DigitalInputDataCache = (DigitalInputDTO)DIViewModel.DigitalInputData.Clone();
                IOViewContent = DIViewModel;
                IoConfigHeader = Fieldbus.Configuration.Properties.Resources.lbl_DigitalInput;
                IODDControlVisibility = false;
                IoConfigInputVisibility = true;
                InstructionVisibility = true;
            }
            catch (Exception ex)
            {
                Log.Instance.Log(NLog.LogLevel.Error, ex, ex.Message);
            }
        }

        /// <summary>
        /// Loads the IO-Link DTO for the given instance and sets the view-model's combo items,
        /// cache, radio buttons and process-data controls. The data-size list is rebuilt on every
        /// call, with the four-byte entry selected.
        /// </summary>
        private void AssignIOLinkData(string chanNum)
        {
            try
            {
                var list = SerialComManager.Instance.LstObjPayload.Where(x => x.ConfigData.GetType() == typeof(IOLinkDTO)).Select(x => x.ConfigData).ToList();
                var lstIOLink = list.Cast<IOLinkDTO>().ToList();

                IOLinkDTO outIOLink = lstIOLink.First(x => x.ChannelNum.ToString().Equals(chanNum));
                if (outIOLink != null)
                {
                    IOLinkConfigViewModel = IOLinkConfigViewModel ?? new IOLinkViewModel();
                    IOLinkConfigViewModel.IOLinkData = outIOLink;
                }                
                IOLinkConfigViewModel.DataSizeValues = new ObservableCollection<string>()
                {LanguageHandlerService.GetValue("cmbItemOneByte"),
                LanguageHandlerService.GetValue("cmbItemTwoBytes"), LanguageHandlerService.GetValue("cmbItemFourBytes"),
                        LanguageHandlerService.GetValue("cmbItemEightBytes")};
                IOLinkConfigViewModel.DataSizeSelectedValue = LanguageHandlerService.GetValue("cmbItemFourBytes");
                // This check uses the cache from the previous load, before the next step replaces
                // it. For example, a cached DevDeviceID of 10 and a new one of 12 clear the
                // optional device info. With no cache, as on first load, only the No_Device status
                // clears it.
                if (IOLinkConfigViewModel.IOLinkData.DeviceConnectionStatus == (int)Enums.Connection.No_Device ||
                    ((IOLinkConfigViewModel.IOLinkDataCache != null) && IOLinkConfigViewModel.IOLinkDataCache.DevDeviceID != IOLinkConfigViewModel.IOLinkData.DevDeviceID ))
                {
                    ClearOptionalDeviceInfo();
                }
                // The new cache is taken after the optional info may have been cleared, so a
                // cancel restores the cleared values.
                IOLinkConfigViewModel.IOLinkDataCache = (IOLinkDTO)IOLinkConfigViewModel.IOLinkData.Clone();
                AssignRadioButtonData();
                IOViewContent = IOLinkConfigViewModel;
                IoConfigHeader = Fieldbus.Configuration.Properties.Resources.lbl_Iolink;
                IOLinkConfigViewModel.GetErrorTag();
                // Process-data output needs a non-zero output length, status 1 and an ErrorTag
                // other than "1". For example, DevOutputLength 2, status 1 and ErrorTag "0" give
                // PDOutEnable = IsConfigEnabled. Any failed condition disables it and empties the
                // tooltip.
                if (IOLinkConfigViewModel.IOLinkData.DevOutputLength > 0 && IOLinkConfigViewModel.IOLinkData.DeviceConnectionStatus == 1)
                {
                    if (IOLinkConfigViewModel.ErrorTag == "1")
                    {
                        IOLinkConfigViewModel.PDOutEnable = false;
                        IOLinkConfigViewModel.PDOutTooltip = "";
                    }
                    else
                    {
                        IOLinkConfigViewModel.PDOutEnable = IsConfigEnabled;
                        IOLinkConfigViewModel.PDOutTooltip = LanguageHandlerService.GetValue("tooltip_IO_PDOut");
                    }
                }
                else
                {
                    IOLinkConfigViewModel.PDOutEnable = false;
                    IOLinkConfigViewModel.PDOutTooltip = "";
                }


                // Process-data input has the same rule as output, except that it is enabled
                // unconditionally instead of following IsConfigEnabled.
                if (IOLinkConfigViewModel.IOLinkData.DevInputLength > 0 && IOLinkConfigViewModel.IOLinkData.DeviceConnectionStatus == 1)
                {
                    if (IOLinkConfigViewModel.ErrorTag == "1")
                    {
                        IOLinkConfigViewModel.PDInEnable = false;
                        IOLinkConfigViewModel.PDInTooltip = "";
                    }
                    else
                    {
                        IOLinkConfigViewModel.PDInEnable = true;
                        IOLinkConfigViewModel.PDInTooltip = LanguageHandlerService.GetValue("tooltip_IO_PDIn");
                    }
                }
                else
                {
                    IOLinkConfigViewModel.PDInEnable = false;
                    IOLinkConfigViewModel.PDInTooltip = "";
                }
                IODDControlVisibility = true;
                IoConfigInputVisibility = false;
                InstructionVisibility = false;
                IOLinkConfigViewModel.ImageSourceIOLink = string.Empty;
                IOLinkConfigViewModel.VendorImageSourceIOLink = string.Empty;
                // During AutoRefresh the displayed connection status is kept. Every other state
                // copies it from IOLinkStatus.
                if (_IoLinkState != IoConfigState.AutoRefresh)
                {
                    IOLinkConfigViewModel.DeviceConnectionStatus = IOLinkConfigViewModel.IOLinkData.IOLinkStatus;
                }
            }
            catch (Exception ex)
            {
                Log.Instance.Log(NLog.LogLevel.Error, ex);
            }
        }

        /// <summary>
        /// The chained assignment gives the raw and UI process-data properties the same values from
        /// IOLinkData.
        /// </summary>
        private void AssignPDOutputInputData()
        {
            IOLinkConfigViewModel.ProcessInputDataUI = IOLinkConfigViewModel.ProcessInputData = IOLinkConfigViewModel.IOLinkData.InputData_32;
            IOLinkConfigViewModel.ProcessOutputDataUI = IOLinkConfigViewModel.ProcessOutputData = IOLinkConfigViewModel.IOLinkData.OutputData_32;
        }
        /// <summary>
        /// Runs when the device description window closes. The window is collapsed so the
        /// _ioddWindow object stays reusable by ViewIODD. Unless the app or window is closing, the
        /// channel is read again. ManageIODDEnable is set back to true in all cases.
        /// </summary>
        void IOLinkDeviceDescription_CloseEvent(object sender, EventArgs e)
        {
            MasterViewViewModel.Instance.StopSessionActiveTimer();
            if (_ioddWindow != null)
            {
                _ioddWindow.Visibility = Visibility.Collapsed;
            }
            if (!Fieldbus.Common.Common.Constants.IsAppClosing && !Fieldbus.Common.Common.Constants.IsWinClose)
            {
                _IoLinkState = IoConfigState.Refresh;
                IOConfigRefresh();
            }
            IOLinkConfigViewModel.ManageIODDEnable = true;

        }

        void IOLinkDeviceDescription_StopMonitoring(object sender, EventArgs e)
        {
            StopIOLinkMonitoring();
        }
        void IOLinkDeviceDescription_StartMonitoring(object sender, EventArgs e)
        {
            StartIOLinkMonitoring();
        }
        /// <summary>
        /// Resumes the periodic IO-Link poll, but only while the serial link is connected.
        /// IsPollInProgressIOLink is cleared before the timer starts; StopIOLinkMonitoring sets it
        /// true.
        /// </summary>
        private void StartIOLinkMonitoring()
        {
            if (SerialComManager.Instance.IsConnected)
            {
                IsPollInProgressIOLink = false;
                _periodicUPdateTimerIOLink.Start();
            }
        }

        /// <summary>
        /// Resets the poll counter and marks a poll as in progress before stopping the timer. Many
        /// other methods here call this before reading or opening dialogs.
        /// </summary>
        private void StopIOLinkMonitoring()
        {
            IOLinkPeriodicPollCounter = 0;
            IsPollInProgressIOLink = true;
            _periodicUPdateTimerIOLink.Stop();
        }
        /// <summary>
        /// To handle If write data fails dropdown needs to display old value
        /// </summary>
        /// <param name="args"></param>
        private void CheckDISaveStatus(ref DataEventArgs args)
        {
            try
            {
                // A null or empty acknowledge list leaves everything as it was, with no refresh
                // and no callback.
                if (args.LstAckPayload != null && args.LstAckPayload.Count > 0)
                {
                    // First throws when the acknowledge list has no DI frame. The catch
                    // logs it, and then neither refresh nor callback runs.
                    WriteDataResponseFrame saveToFlashFrame = args.LstAckPayload.First(x => x.ObjCode == (int)Enums.ConfigurationObject.DI);
                    // On ACK, the current PNP, NPN and manual choices become the new cached
                    // baseline. On NACK, the same three values are restored from that baseline:
                    // the PNP and NPN backing fields are set directly, and ManualChecked through
                    // its property.
                    if (saveToFlashFrame.AckOrNack == (int)Enums.ACKNACK.ACK)
                    {
                        StatusViewModel.SaveStatusAck();
                        _PNPIsCheckedCache = _PNPIsChecked;
                        _NPNIsCheckedCache = _NPNIsChecked;
                        _manualCheckedCache = ManualChecked;
                    }
                    else
                    {
                        StatusViewModel.SaveStatusNack(saveToFlashFrame);

                        _PNPIsChecked = _PNPIsCheckedCache;
                        _NPNIsChecked = _NPNIsCheckedCache;
                        ManualChecked = _manualCheckedCache;
                    }
                    // After either result, the channel is read again as a Refresh and IOCallBack
                    // runs.
                    _IoLinkState = IoConfigState.Refresh;
                    IOConfigRefresh();
                    IOCallBack();
                }
            }
            catch (Exception ex) { Log.Instance.Log(NLog.LogLevel.Error, ex, ex.Message); }
        }
    }
}
