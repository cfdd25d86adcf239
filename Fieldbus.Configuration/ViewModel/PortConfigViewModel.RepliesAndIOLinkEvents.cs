/*
 * Dispatches the replies routed to the port configuration page and drives the IO-Link request
 * chains that these replies continue. Execute compares the reply topic with localized action names
 * and hands it to one handler. Most requests set SerialComManager's ActionName before sending, and
 * that name comes back as the topic of the reply. Opening an IO-Link port runs IODD read, vendor
 * logo, device image and then ContinueIOLinkProcess, which asks for the associated IODD name and
 * starts the poll. Data comes from the shared payload list and is shown through
 * IOLinkConfigViewModel, whose IOLinkData and IOLinkDataCache are held side by side. The event
 * requests stop the IO-Link poll, and CancelIOLinkEvents starts it again.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Xml;
using Fieldbus.Common.Common;
using Fieldbus.CommunicationManager;
using Fieldbus.Configuration.LanguageResource;
using Fieldbus.Configuration.View.CommonControls;
using Fieldbus.DAL;
using Fieldbus.DAL.Constants;
using Fieldbus.DAL.DTO;
using Fieldbus.LogUtility;

namespace Fieldbus.Configuration.ViewModel
{
    /// <summary>
    /// PortConfigViewModel's reply dispatch, page hand-over and IO-Link event log.
    /// </summary>
    public partial class PortConfigViewModel : ViewModelBase, IViewModel
    {
        /// <summary>
        /// Fields of the IOLINK object that the IO-Link poll reads; all are reported by the port
        /// and never written.
        /// </summary>
        private static readonly string[] PolledIOLinkFields =
        {
            "InputData_32", "OutputData_32", "IOLinkStatus", "DevDeviceID", "DevProductName_80", "DevProductID_80",
            "DevVendorName_80", "DevVendorID_2", "DevSerialNumber_20", "DevInputLength", "DevOutputLength", "VendorID_DS", "DevieceID_DS"
        };

        #region IViewModel

        /// <summary>
        /// Handles the replies of every topic MasterViewViewModel routes to this page.
        /// </summary>
        public void Execute(ref DataEventArgs args)
        {
            // All branches share one try, so an exception is logged and the rest of that branch is
            // skipped, for example the buttons that a later step would enable.
            try
            {
                string topic = args.Topic;
                // Branches are tested in order and the first match wins; a topic that matches none
                // is ignored.
                if (IsTopic(topic, "Action_PortConfig") || IsTopic(topic, "Action_PortConfigRefresh"))
                {
                    // A module error or configuration mismatch shows the modules without
                    // channel data.
                    var system = SerialComManager.Instance.LstObjPayload.Select(x => x.ConfigData).OfType<SystemDTO>().FirstOrDefault();
                    // With no SystemDTO in the payload, system is null and the normal data path is
                    // taken.
                    if (system != null && (system.ModuleStatus == (int)Enums.MODELSPECSTATUS.MODULE_ERROR ||
                        system.ModuleStatus == (int)Enums.MODELSPECSTATUS.MODESPEC_ERROR))
                    {
                        // The module list is loaded first so that AssignErrorData finds the module
                        // records ordered by instance.
                        LoadModuleList();
                        AssignErrorData();
                    }
                    else
                    {
                        AssignData();
                    }
                    // This runs on both paths, so the page is enabled whether or not the modules
                    // report an error.
                    PortConfigEnabled = true;
                }
                else if (IsTopic(topic, "Action_IOConfig"))
                {
                    // Unlike the port configuration topics, this reply skips the module status
                    // check.
                    AssignData();
                }
                else if (IsTopic(topic, "Action_PortConfigSave"))
                {
                    VerifyACKData(ref args);
                }
                else if (IsTopic(topic, "Action_Chan_IOConfig"))
                {
                    // Load is the first display of a port; Refresh is the read-back after a save,
                    // which the DO save sets before it asks again.
                    if (_IoLinkState == IoConfigState.Load)
                    {
                        DisplayPort();
                    }
                    else
                    {
                        RefreshPort();
                        ShowIOControl();
                    }
                }
                else if (IsTopic(topic, "Action_DISave"))
                {
                    CheckDISaveStatus(ref args);
                }
                else if (IsTopic(topic, "Action_DOSave"))
                {
                    // As for DI: the reply is reported and the port read back.
                    if (ReportWrite(args, Enums.ConfigurationObject.DO) != null)
                    {
                        // The state is set before IOConfigRefresh, so its Action_Chan_IOConfig
                        // reply goes to RefreshPort and not to DisplayPort.
                        _IoLinkState = IoConfigState.Refresh;
                        IOConfigRefresh();
                        IOCallBack();
                    }
                }
                else if (IsTopic(topic, "Action_IOLinkSave"))
                {
                    WriteDataResponseFrame frame = ReportWrite(args, Enums.ConfigurationObject.IOLINK);
                    // The cache only takes a clone of the shown data on ACK; after a NACK the
                    // cache still holds the last accepted values.
                    if (frame != null && frame.AckOrNack == (int)Enums.ACKNACK.ACK)
                    {
                        IOLinkConfigViewModel.IOLinkDataCache = (IOLinkDTO)IOLinkConfigViewModel.IOLinkData.Clone();
                    }
                    // These steps run whatever the reply was, even when no IOLINK entry was found.
                    IsPageActive = true;
                    IOCallBack();
                    StartIOLinkMonitoring();
                }
                else if (IsTopic(topic, "Action_PeriodicPollIOLink"))
                {
                    // The in-progress flag is cleared only after the copy; an exception in the
                    // copy skips this line, so the flag stays set.
                    AssignPolledIOLinkData();
                    IsPollInProgressIOLink = false;
                }
                else if (IsTopic(topic, "Action_IODDRead"))
                {
                    // A null document still reaches AssignDeviceEventNames, which clears the names
                    // of the previous device. Without an IODD both image requests are skipped.
                    XmlDocument iodd = IOLinkConfigViewModel.LoadIODD(args.LstIODDFileData);
                    AssignDeviceEventNames(iodd);
                    if (iodd != null)
                    {
                        RequestIODDImage("Action_VendorLogoRead", Enums.CMDID.Read_VendorImage);
                    }
                    else
                    {
                        ContinueIOLinkProcess();
                    }
                }
                else if (IsTopic(topic, "Action_VendorLogoRead"))
                {
                    // The vendor logo is stored first, and then the device image is requested; its
                    // reply continues the chain below.
                    IOLinkConfigViewModel.VendorImageSourceIOLink = IOLinkViewModel.SaveImage(args.LstIODDFileData, "Vendor");
                    RequestIODDImage("Action_DeviceImageRead", Enums.CMDID.Read_DeviceImage);
                }
                else if (IsTopic(topic, "Action_DeviceImageRead"))
                {
                    IOLinkConfigViewModel.ImageSourceIOLink = IOLinkViewModel.SaveImage(args.LstIODDFileData, "Device");
                    ContinueIOLinkProcess();
                }
                else if (IsTopic(topic, "Action_GetAssociatedIODDFileName"))
                {
                    // Only the name is stored here; the chain has already finished in
                    // ContinueIOLinkProcess.
                    IOLinkConfigViewModel.IODDFileAssociated = args.FileName;
                }
                else if (IsTopic(topic, "Action_GetMoreInfo"))
                {
                    // EndIOLinkRequest ends the parameter request and restarts the poll.
                    AssignMoreInfo(args);
                    EndIOLinkRequest();
                }
                else if (IsTopic(topic, "Action_IODDReadParam"))
                {
                    IOLinkConfigViewModel.ShowParameterValues(args.LstIODDParamPayload, true);
                    EndIOLinkRequest();
                }
                else if (IsTopic(topic, "Action_IODDReadAllParam"))
                {
                    IOLinkConfigViewModel.ShowParameterValues(args.LstIODDParamPayload, false);
                    // While ReadNextParameters returns true, the request stays open and the poll
                    // is not restarted here; only a false return ends it.
                    if (!IOLinkConfigViewModel.ReadNextParameters())
                    {
                        EndIOLinkRequest();
                    }
                }
                else if (IsTopic(topic, "Action_IODDWriteParam"))
                {
                    // The returned frame is not used here; only the status bar reports the result.
                    ReportWrite(args, Enums.ConfigurationObject.IOLINK);
                    EndIOLinkRequest();
                }
                else if (IsTopic(topic, "Action_IOLinkForceSave") || IsTopic(topic, "Action_IOLinkForceCancel"))
                {
                    // One handler serves both replies, and the bool tells it whether the force was
                    // set or released.
                    CheckForceStatus(args, IsTopic(topic, "Action_IOLinkForceSave"));
                }
                else if (IsTopic(topic, "Action_IOLinkEvents") || IsTopic(topic, "Action_RefreshIOLinkEvents"))
                {
                    AssignIOLinkEvents(args);
                }
                else if (IsTopic(topic, "Action_ClearIOLinkEvents"))
                {
                    CheckIOLinkEventsClear(args);
                }
                else if (IsTopic(topic, "Action_ViewIODD"))
                {
                    ViewIODD();
                }
            }
            catch (Exception ex)
            {
                Log.Instance.Log(NLog.LogLevel.Error, ex, ex.Message);
            }
        }

        /// <summary>
        /// Leaving the page: unsaved module changes after a reconnect need the user's consent.
        /// </summary>
        public bool Clean()
        {
            // Both lists are emptied before the comparison, which takes each module together with
            // its cache.
            _portManager.LstModifiedData.Clear();
            _portManager.LstData.Clear();
            if (_portManager.IsModifiedDataExist(ref _module1, ref _module1Cache, ref _module2, ref _module2Cache, ref _module3, ref _module3Cache)
                && Constants.IsReconnected)
            {
                // Only a Yes lets the page go; any other answer returns false before the poll or
                // the session timer is stopped.
                if (CustomMessageBox.Show("", LanguageHandlerService.GetValue("err_Msg_ChangesNotSaved"), MessageBoxButton.YesNo,
                    CustomMessageBox.MessageBoxImage.Question, CustomMessageBox.MessageBoxAlignment.Center,
                    LanguageHandlerService.GetValue("wng_Msg_Force")) != MessageBoxResult.Yes)
                {
                    return false;
                }
                // After consent the lists are emptied again, so the discarded changes are not
                // kept.
                _portManager.LstData.Clear();
                _portManager.LstModifiedData.Clear();
            }
            // The poll and the session timer are stopped only when leaving is allowed.
            StopIOLinkMonitoring();
            MasterViewViewModel.Instance.StopSessionActiveTimer();
            return true;
        }

        #endregion IViewModel

        #region Public Methods

        /// <summary>
        /// Fills the modules, the grid, the channel lists and the pin names from the payload read
        /// so far; counterpart of AssignErrorData.
        /// </summary>
        public void AssignData()
        {
            try
            {
                // The exact type test keeps only IOConfigDTO itself; a record of a derived type
                // would not match.
                var lstobj = (from x in SerialComManager.Instance.LstObjPayload where x.ConfigData.GetType() == typeof(IOConfigDTO) select x.ConfigData).ToList();
                _lstIOdata.Clear();
                _lstIOdata = lstobj.Cast<IOConfigDTO>().ToList();
                // The order matters: module records first, then module data, channel data, pin
                // names per module, and last the change notifications.
                LoadModuleList();
                AssignModuleData();
                AssignIOData();
                AssignPortName(Module1VM);
                AssignPortName(Module2VM);
                AssignPortName(Module3VM);
                NotifyProperties();
            }
            catch (Exception ex)
            {
                Log.Instance.Log(NLog.LogLevel.Error, ex);
            }
        }

        #endregion Public Methods

        #region Private Methods

        private static bool IsTopic(string topic, string action)
        {
            // Topics arrive as localized names, so each test looks up the localized text of the
            // action.
            return topic == LanguageHandlerService.GetValue(action);
        }

        /// <summary>
        /// Module records ordered by instance, so that the index is the module location (0 is
        /// the controller, 1 to 3 the IO modules).
        /// </summary>
        private void LoadModuleList()
        {
            // Only ModuleDTO records are kept; sorting by Instance makes the list index the module
            // location.
            _lstModuledata = SerialComManager.Instance.LstObjPayload.Where(x => x.ConfigData.GetType() == typeof(ModuleDTO))
                .OrderBy(x => x.Instance).Select(x => (ModuleDTO)x.ConfigData).ToList();
        }

        /// <summary>
        /// Reports the write reply for one object (its first refused entry, else its first entry)
        /// and returns that entry, or null when the reply holds none.
        /// </summary>
        private static WriteDataResponseFrame ReportWrite(DataEventArgs args, Enums.ConfigurationObject configObject)
        {
            // Only entries for this object count. Example: entries ACK, NACK, ACK give the NACK
            // entry; three ACK entries give the first one; none gives null and no status.
            var frames = args.LstAckPayload.Where(x => x.ObjCode == (int)configObject).ToList();
            WriteDataResponseFrame frame = frames.FirstOrDefault(x => x.AckOrNack != (int)Enums.ACKNACK.ACK) ?? frames.FirstOrDefault();
            if (frame != null)
            {
                if (frame.AckOrNack == (int)Enums.ACKNACK.ACK)
                {
                    StatusViewModel.SaveStatusAck();
                }
                else
                {
                    StatusViewModel.SaveStatusNack(frame);
                }
            }
            return frame;
        }

        /// <summary>
        /// The port's data read again: it is shown anew and the buttons come back.
        /// </summary>
        private void RefreshPort()
        {
            // _channelType is the type of the port that was last opened.
            if (_channelType == Enums.CHANNELTYPE.IOLINK)
            {
                // Only the port data is read on a refresh; the images stay.
                string image = IOLinkConfigViewModel.ImageSourceIOLink;
                string vendorImage = IOLinkConfigViewModel.VendorImageSourceIOLink;
                AssignIOLinkData(IOLinkInstance.ToString());
                IOLinkConfigViewModel.ImageSourceIOLink = image;
                IOLinkConfigViewModel.VendorImageSourceIOLink = vendorImage;
                IOLinkConfigViewModel.EnableDisableDataStorageInspectionLevel();
                // From here an IO-Link refresh ends like a first open: the buttons come back and
                // the poll starts again.
                ContinueIOLinkProcess();
            }
            else
            {
                if (_channelType == Enums.CHANNELTYPE.DI)
                {
                    AssignDigitalInputData(_channelNum.ToString());
                }
                else
                {
                    AssignDigitalOutputData(_channelNum.ToString());
                }
                // DI and DO ports do not go through ContinueIOLinkProcess, so the page and the
                // session timer are enabled here directly.
                IsPageActive = true;
                MasterViewViewModel.Instance.StartSessionActiveTimer();
            }
        }

        /// <summary>
        /// Copies the polled fields into the shown IO-Link data, which after a cancel is a copy
        /// and not the payload's object.
        /// </summary>
        private void AssignPolledIOLinkData()
        {
            // The polled record is the first IOLinkDTO in the payload whose ChannelNum is the open
            // port; with none, nothing changes, not even the connection status.
            IOLinkDTO polled = SerialComManager.Instance.LstObjPayload.Select(x => x.ConfigData).OfType<IOLinkDTO>().FirstOrDefault(x => x.ChannelNum == IOLinkInstance);
            IOLinkDTO shown = IOLinkConfigViewModel.IOLinkData;
            if (polled == null)
            {
                return;
            }
            // This is a reference comparison: when the shown object is the payload's own, it
            // already holds the polled values and the copy is skipped.
            if (polled != shown)
            {
                foreach (string field in PolledIOLinkFields)
                {
                    // Each name must be a public property of IOLinkDTO; GetProperty returns null
                    // otherwise, and the next line throws into Execute's catch.
                    var property = typeof(IOLinkDTO).GetProperty(field);
                    property.SetValue(shown, property.GetValue(polled, null), null);
                }
            }
            // The status is read from the shown object after the copy, so both cases give the
            // polled value.
            IOLinkConfigViewModel.DeviceConnectionStatus = shown.IOLinkStatus;
            AssignPDOutputInputData();
        }

        /// <summary>
        /// Names and descriptions of the device's own events, from the EventCollection of its IODD.
        /// </summary>
        private void AssignDeviceEventNames(XmlDocument iodd)
        {
            // Both maps are cleared first, so a device without an IODD shows no names left over
            // from a previous device.
            DeviceEventName.Clear();
            DeviceEventDescription.Clear();
            if (iodd == null)
            {
                return;
            }
            var parser = new XMLParser();
            // GetElementsByTagName finds every Event element in the document at any depth.
            foreach (XmlElement deviceEvent in iodd.GetElementsByTagName("Event"))
            {
                XmlElement name = deviceEvent["Name"];
                XmlElement description = deviceEvent["Description"];
                int code;
                // Events whose code attribute int.TryParse cannot read as a decimal integer are
                // skipped.
                if (!int.TryParse(deviceEvent.GetAttribute("code"), out code))
                {
                    continue;
                }
                if (name != null)
                {
                    // The indexer overwrites, so with a code listed twice the later Event wins.
                    DeviceEventName[code] = parser.IODDName(name.GetAttribute("textId"), iodd);
                }
                if (description != null)
                {
                    DeviceEventDescription[code] = parser.IODDName(description.GetAttribute("textId"), iodd);
                }
            }
        }

        /// <summary>
        /// ActionName is set before the command so that the reply comes back under the given topic.
        /// </summary>
        private void RequestIODDImage(string action, Enums.CMDID cmdId)
        {
            SerialComManager.Instance.ActionName = LanguageHandlerService.GetValue(action);
            SerialComManager.Instance.SendIODDInformationCommand((short)IOLinkInstance, cmdId);
        }

        /// <summary>
        /// Finishes opening (or refreshing) an IO-Link port: asks for the associated IODD name,
        /// enables the window again and starts the 1.5 s poll. The master view stays disabled
        /// while the window is open.
        /// </summary>
        private void ContinueIOLinkProcess()
        {
            // The file name reply arrives as Action_GetAssociatedIODDFileName, which only stores
            // the name.
            SerialComManager.Instance.ActionName = LanguageHandlerService.GetValue("Action_GetAssociatedIODDFileName");
            _ioConfigManager.SendIODDFileNameCommand(IOLinkInstance);
            PortConfigIsEnabled = true;
            IOLinkButtonEnabled = true;
            IOLinkRefreshButtonEnabled = true;
            IOLinkCloseButtonEnabled = true;
            IOLinkConfigViewModel.ReadAllEnabled = true;
            IOLinkConfigViewModel.IOLinkButtonTimeOutEnabled = true;
            IOLinkConfigViewModel.ApplyButtonEnabled = true;
            AssignPDOutputInputData();
            // The progress display is closed, and the poll is started as the last step.
            MasterViewViewModel.Instance.CloseProgress();
            StartIOLinkMonitoring();
        }

        /// <summary>
        /// More device information: kept in the data and its copy alike, so it is not taken for
        /// an edit.
        /// </summary>
        private void AssignMoreInfo(DataEventArgs args)
        {
            // Only the first entry of the reply is used; an empty reply changes nothing.
            IOLinkMoreInfoParamResponse info = args.LstIOLinkMoreInfo.FirstOrDefault();
            if (info == null)
            {
                return;
            }
            // Both objects get the same values, so a comparison of the data with its cache finds
            // no difference in these fields.
            foreach (IOLinkDTO data in new[] { IOLinkConfigViewModel.IOLinkData, IOLinkConfigViewModel.IOLinkDataCache })
            {
                data.VendorText_80 = info.VendorText;
                data.ProductText_80 = info.ProductText;
                data.HardwareVersion_80 = info.HardwareRevision;
                data.FirmwareVersion_80 = info.FirmwareRevision;
                data.ApplicationTag_40 = info.ApplicationTag;
                data.GetInfoStatus = true;
            }
        }

        private void EndIOLinkRequest()
        {
            // The parameter request is ended before the poll starts again.
            IOLinkConfigViewModel.EndParameterRequest();
            StartIOLinkMonitoring();
        }

        /// <summary>
        /// Reply to the process data out force or its release.
        /// </summary>
        private void CheckForceStatus(DataEventArgs args, bool forced)
        {
            var frames = args.LstAckPayload.Where(x => x.ObjCode == (int)Enums.ConfigurationObject.IOLINK).ToList();
            // This is the same choice as in ReportWrite, but the success text depends on forced.
            // With no IOLINK entries, nothing is reported.
            WriteDataResponseFrame refused = frames.FirstOrDefault(x => x.AckOrNack != (int)Enums.ACKNACK.ACK);
            if (refused != null)
            {
                StatusViewModel.SaveStatusNack(refused);
            }
            else if (frames.Any())
            {
                Constants.StatusBarStatus = LanguageHandlerService.GetValue(forced ? "msg_ForceSuccess" : "msg_CancelSuccessfully");
                if (forced)
                {
                    // Only a successful force copies the value entered in the UI into the process
                    // output data.
                    IOLinkConfigViewModel.ProcessOutputData = IOLinkConfigViewModel.ProcessOutputDataUI;
                }
            }
            // The save status event is raised whatever the result.
            IOCallBack();
        }

        /// <summary>
        /// IOSaveStatus is raised with null arguments; with no subscriber, nothing happens.
        /// </summary>
        private void IOCallBack()
        {
            if (IOSaveStatus != null)
            {
                IOSaveStatus(this, null);
            }
        }

        private void PortSaveCallMethod()
        {
            if (PortSaveCall != null)
            {
                PortSaveCall(this, null);
            }
        }

        private void PortSaveCompletedMethod()
        {
            if (PortSaveCompleted != null)
            {
                PortSaveCompleted(this, null);
            }
        }

        private void ResetSelectionSettings()
        {
            // There are twelve A and twelve B selections, one pair for each grid row, and all of
            // them are cleared together.
            IsA1Checked = IsA2Checked = IsA3Checked = IsA4Checked = IsA5Checked = IsA6Checked =
                IsA7Checked = IsA8Checked = IsA9Checked = IsA10Checked = IsA11Checked = IsA12Checked = false;
            IsB1Checked = IsB2Checked = IsB3Checked = IsB4Checked = IsB5Checked = IsB6Checked =
                IsB7Checked = IsB8Checked = IsB9Checked = IsB10Checked = IsB11Checked = IsB12Checked = false;
        }

        private void ResetIOLinkConnectionStatus()
        {
            // The shown connection status returns to No_Device until a poll reports a new one.
            IOLinkConfigViewModel.DeviceConnectionStatus = (short)Enums.Connection.No_Device;
        }

        #endregion Private Methods

        #region IO-Link Events

        /// <summary>
        /// Shows the events view (the parameter) and reads the port's event log.
        /// </summary>
        private void IOLinkEvents(object param)
        {
            // A parameter that is not a UIElement shows nothing, but the event log is still
            // requested.
            var view = param as UIElement;
            if (view != null)
            {
                view.Visibility = Visibility.Visible;
            }
            RequestIOLinkEvents("Action_IOLinkEvents", Enums.CMDID.GET_IOLINK_EVENTS);
        }

        private void RefreshIOLinkEvents(object param)
        {
            // Refresh sends the same command under its own action name; both reply topics go to
            // AssignIOLinkEvents.
            RequestIOLinkEvents("Action_RefreshIOLinkEvents", Enums.CMDID.GET_IOLINK_EVENTS);
        }

        private void ClearIOLinkEvents(object param)
        {
            if (CustomMessageBox.Show(LanguageHandlerService.GetValue("msg_ClearIOLinkEvents"), MessageBoxButton.YesNo,
                CustomMessageBox.MessageBoxImage.Question) == MessageBoxResult.Yes)
            {
                // Only a Yes sends the clear command to the port.
                RequestIOLinkEvents("Action_ClearIOLinkEvents", Enums.CMDID.CLEAR_IOLINK_EVENTS);
            }
        }

        /// <summary>
        /// Closes the events view (the parameter); clearEvents true also empties the list. The IO-Link
        /// poll, paused while the view is open, starts again.
        /// </summary>
        private void CancelIOLinkEvents(object param, bool clearEvents)
        {
            if (clearEvents)
            {
                // The list is emptied only on screen; no command is sent to the port.
                IOLinkEventDataCollection.Clear();
                ClearIsEnabled = false;
            }
            var view = param as UIElement;
            if (view != null)
            {
                view.Visibility = Visibility.Collapsed;
            }
            StartIOLinkMonitoring();
        }

        private void RequestIOLinkEvents(string action, Enums.CMDID cmdId)
        {
            // The poll is stopped before each event request. The reply handlers do not restart it;
            // CancelIOLinkEvents does.
            StopIOLinkMonitoring();
            MasterViewViewModel.Instance.ShowProgress();
            SerialComManager.Instance.ActionName = LanguageHandlerService.GetValue(action);
            SerialComManager.Instance.SendIODDInformationCommand((short)IOLinkInstance, cmdId);
        }

        /// <summary>
        /// Lists the event records of the reply, named from the device's IODD or the master's
        /// table.
        /// </summary>
        private void AssignIOLinkEvents(DataEventArgs args)
        {
            var events = new ObservableCollection<IOLinkEventData>();
            foreach (IOLinkEventsDataResponseFrame record in args.LstIOLinkEvents)
            {
                // The code is written as 0x with four upper case hex digits, for example 255
                // becomes 0x00FF; the master table is searched with this same text.
                string code = "0x" + record.Code.ToString("X4");
                string name;
                // A name from the device's IODD wins over the master table; if neither has one,
                // the name is empty.
                if (!DeviceEventName.TryGetValue((int)record.Code, out name))
                {
                    IOLinkEventData known = MasterEventsLookUp.FirstOrDefault(x => x.EventCode == code);
                    name = known != null ? known.EventName : string.Empty;
                }
                string description;
                // If the IODD gives no description, the description stays null.
                DeviceEventDescription.TryGetValue((int)record.Code, out description);
                // Qualifier: bits 0-2 instance (0 unknown, 4 application, the others reserved),
                // bit 3 source, bits 4-5 type, bits 6-7 mode.
                uint qualifier = record.Identifier;
                // Example: a qualifier of 212 gives instance 4 (application), source (212>>3)&1 =
                // 0, type (212>>4)&3 = 1 and mode (212>>6)&3 = 3.
                uint instance = qualifier & 7;
                // SlNo is read before Add, so the records are numbered 1, 2, 3 in reply order.
                events.Add(new IOLinkEventData
                {
                    SlNo = events.Count + 1,
                    EventName = name,
                    EventCode = code,
                    EventDescription = description,
                    EventType = LanguageHandlerService.GetValue(Enums.GetEnumDescription((Enums.IOLINKEVENTTYPE)((qualifier >> 4) & 3))),
                    EventMode = LanguageHandlerService.GetValue(Enums.GetEnumDescription((Enums.IOLINKEVENTMODE)((qualifier >> 6) & 3))),
                    EventInstance = LanguageHandlerService.GetValue(Enums.GetEnumDescription(instance == 0 ? Enums.IOLINKEVENTINSTANCE.UNKNOWN
                        : instance == 4 ? Enums.IOLINKEVENTINSTANCE.APPLICATION : Enums.IOLINKEVENTINSTANCE.RESERVED)),
                    EventSource = LanguageHandlerService.GetValue(Enums.GetEnumDescription((Enums.IOLINKEVENTSOURCE)((qualifier >> 3) & 1))),
                    Time = record.DateTime
                });
            }
            // The whole collection is replaced, and Clear is enabled only when the reply listed at
            // least one event.
            IOLinkEventDataCollection = events;
            ClearIsEnabled = events.Count > 0;
        }

        private void CheckIOLinkEventsClear(DataEventArgs args)
        {
            // One ACK entry is enough to count as success; an empty reply counts as failure.
            if (args.LstIOLinkEventClear.Any(x => x.AckOrNack == (int)Enums.ACKNACK.ACK))
            {
                IOLinkEventDataCollection.Clear();
                Constants.StatusBarStatus = LanguageHandlerService.GetValue("msg_ClearSuccess");
            }
            else
            {
                Constants.StatusBarStatus = LanguageHandlerService.GetValue("msg_ClearFail");
            }
            // The Clear button follows whatever the list holds after either outcome.
            ClearIsEnabled = IOLinkEventDataCollection.Count > 0;
            IOCallBack();
        }

        /// <summary>
        /// Writes the listed events to a CSV file in the reports folder, as the logs page does.
        /// </summary>
        private void ExportToCSVError(object param)
        {
            // The table is built outside the try, so an exception here is not logged by this
            // method.
            var dataTable = ExportToCSV.ToDataTable(IOLinkEventDataCollection);
            try
            {
                if (!Directory.Exists(Constants.ReportsPath))
                {
                    Directory.CreateDirectory(Constants.ReportsPath);
                }

                // The file name is the localized events label followed by the current time in the
                // pattern shown.
                var csvPath = Path.Combine(Constants.ReportsPath, LanguageHandlerService.GetValue("btn_IOLinkEvents") + DateTime.Now.ToString("yyyy-dd-M--HH-mm-ss") + ".csv");
                // File.Create makes an empty file, or empties an existing one, and closes it at
                // once so that ToCSV can open the path.
                File.Create(csvPath).Close();
                ExportToCSV.ToCSV(dataTable, csvPath);
                // The message shows the full path of the written file.
                CustomMessageBox.Show("", LanguageHandlerService.GetValue("wng_Msg_Path") + " " + csvPath, MessageBoxButton.OK, CustomMessageBox.MessageBoxImage.Information, CustomMessageBox.MessageBoxAlignment.Center);
            }
            catch (Exception ex)
            {
                Log.Instance.Log(NLog.LogLevel.Error, ex);
            }
        }

        #endregion IO-Link Events
    }
}
