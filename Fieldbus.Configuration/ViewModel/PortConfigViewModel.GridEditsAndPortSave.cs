/*
 * Builds Module 1's port-configuration grid rows and handles edits to their pin types. An edit
 * updates the matching row's 2A or 4B pin, moves the blink highlight to that cell, and marks
 * whether the cell now differs from its copy in _portConfigDataGridListCache. Saving asks
 * _portManager whether module data changed and may first show the cycle-count reset warning. It
 * then sends _portManager.LstData over the serial manager and clears both pending lists. The part
 * also forces a DO channel after two confirmations, switches all DI inputs to PNP or NPN after a
 * prompt, and reads the current value of a channel by its type.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Fieldbus.CommunicationManager;
using Fieldbus.Configuration.LanguageResource;
using Fieldbus.Configuration.View.CommonControls;
using Fieldbus.DAL;
using Fieldbus.DAL.Constants;
using Fieldbus.DAL.DTO;
using Fieldbus.LogUtility;
using Fieldbus.Common.Common;
using NLog;

namespace Fieldbus.Configuration.ViewModel
{
    #region DataStructure

    /// <summary>
    /// Port Config Data Binding Fields   
    /// </summary>
    public partial class PortConfigViewModel : ViewModelBase, IViewModel
    {
        #region private Methods

        /// <summary>
        /// Assigns the module1 grid data.
        /// </summary>
        private void AssignModule1GridData()
        {
            // Rows are added only when module 1 is installed; otherwise the grid gets nothing from
            // this module.
            if (Convert.ToBoolean(_module1.Installed))
            {
                // Four rows are added, one per port. Port is zero-based (0 to 3) while PortNum is
                // one-based (1 to 4), and the update methods look rows up by ModuleLocation plus
                // PortNum. The pin texts are translated, so later comparisons must use translated
                // strings too.
                _portConfigDataGridList.Add(new PortConfigDataGridViewModel
                {
                    ModuleType = Enums.GetEnumDescription((Enums.MODULETYPE)_module1.ModuleType),
                    Modules = LanguageHandlerService.GetValue(Enums.GetEnumDescription(Module1VM.ModType)),
                    Port = 0,

                    Pin2A = LanguageHandlerService.GetValue(Enums.GetEnumDescription((Enums.CHANNELTYPE)Module1VM.UIPortStatusA1)),
                    Pin4B = LanguageHandlerService.GetValue(Enums.GetEnumDescription((Enums.CHANNELTYPE)Module1VM.UIPortStatusB1)),

                    ModuleLocation = _module1.ModuleLocation,
                    PortNum = 1
                });
                _portConfigDataGridList.Add(new PortConfigDataGridViewModel
                {
                    ModuleType = Enums.GetEnumDescription((Enums.MODULETYPE)_module1.ModuleType),
                    Modules = LanguageHandlerService.GetValue(Enums.GetEnumDescription(Module1VM.ModType)),
                    Port = 1,

                    Pin2A = LanguageHandlerService.GetValue(Enums.GetEnumDescription((Enums.CHANNELTYPE)Module1VM.UIPortStatusA2)),
                    Pin4B = LanguageHandlerService.GetValue(Enums.GetEnumDescription((Enums.CHANNELTYPE)Module1VM.UIPortStatusB2)),

                    ModuleLocation = _module1.ModuleLocation,
                    PortNum = 2
                });
                _portConfigDataGridList.Add(new PortConfigDataGridViewModel
                {
                    ModuleType = Enums.GetEnumDescription((Enums.MODULETYPE)_module1.ModuleType),
                    Modules = LanguageHandlerService.GetValue(Enums.GetEnumDescription(Module1VM.ModType)),
                    Port = 2,

                    Pin2A = LanguageHandlerService.GetValue(Enums.GetEnumDescription((Enums.CHANNELTYPE)Module1VM.UIPortStatusA3)),
                    Pin4B = LanguageHandlerService.GetValue(Enums.GetEnumDescription((Enums.CHANNELTYPE)Module1VM.UIPortStatusB3)),

                    ModuleLocation = _module1.ModuleLocation,
                    PortNum = 3
                });
                _portConfigDataGridList.Add(new PortConfigDataGridViewModel
                {
                    ModuleType = Enums.GetEnumDescription((Enums.MODULETYPE)_module1.ModuleType),
                    Modules = LanguageHandlerService.GetValue(Enums.GetEnumDescription(Module1VM.ModType)),
                    Port = 3,

                    Pin2A = LanguageHandlerService.GetValue(Enums.GetEnumDescription((Enums.CHANNELTYPE)Module1VM.UIPortStatusA4)),
                    Pin4B = LanguageHandlerService.GetValue(Enums.GetEnumDescription((Enums.CHANNELTYPE)Module1VM.UIPortStatusB4)),

                    ModuleLocation = _module1.ModuleLocation,
                    PortNum = 4
                });
            }
        }

        /// <summary>
        /// Event Raised For Updation of grid which depends on the UI Type Selection
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="gridArgs"></param>
        private void PortConfigViewModel_UpdateGridEvent(object sender, GridDataEventArgs gridArgs)
        {
            // Both updates run on every event, but their case sets (Port1–4 and Port5–8) do not
            // overlap, so at most one of them changes the grid.
            UpdatePortAStatus(gridArgs);
            UpdatePortBStatus(gridArgs);

            // Edits raised from the "M" screen are saved straight away instead of waiting for an
            // explicit save.
            if (gridArgs.Screen == "M")
            {
                PortConfigSave();
            }
        }

        /// <summary>
        /// Updates the Port A Status for the module.
        /// </summary>
        /// <param name="e"></param>
        private void UpdatePortAStatus(GridDataEventArgs e)
        {
            // Enum.Parse matches PortNum by name, and an unknown name throws an ArgumentException.
            var port = (Port)Enum.Parse(typeof(Port), e.PortNum);
            switch (port)
            {
                case Port.Port1:
                case Port.Port2:
                case Port.Port3:
                case Port.Port4:
                    {
                        // The row is found by module location and grid port number. First throws
                        // if no row matches, so the event must name a row that is in the grid.
                        var data = PortConfigDataGridList.ToList().First(x => x.ModuleLocation == e.ModuleLocation && x.PortNum == e.GridPortNum);
                        if (data.Pin2A != e.SelectedType)
                        {
                            data.Pin2A = e.SelectedType;
                            // The old highlight is cleared before the new flag is set.
                            // UnBlinkExisting clears the first flagged row, so doing it afterwards
                            // could clear the cell just marked.
                            UnBlinkExisting();
                            data.IsBlink2A = true;
                            // Compares against the cached original, so returning a cell to its
                            // starting type clears its changed flag again.
                            ValueChange2A(e.ModuleLocation, e.GridPortNum, e.SelectedType);
                        }
                        else
                        {
                            // On the "M" screen the info box is skipped, since PortConfigSave runs
                            // next and shows its own no-change message.
                            if (e.Screen != "M")
                            {
                                CustomMessageBox.Show(LanguageHandlerService.GetValue("msg_Nodataismodified"), System.Windows.MessageBoxButton.OK, CustomMessageBox.MessageBoxImage.Information);
                            }
                        }
                        break;
                    }
                default:
                    break;
            }
        }

        /// <summary>
        /// Updates the Port B Status for the module.
        /// </summary>
        /// <param name="e"></param>
        private void UpdatePortBStatus(GridDataEventArgs e)
        {
            // Same flow as UpdatePortAStatus, but for Port5–8 and the 4B pin.
            var port = (Port)Enum.Parse(typeof(Port), e.PortNum);

            switch (port)
            {
                case Port.Port5:
                case Port.Port6:
                case Port.Port7:
                case Port.Port8:
                    {
                        var data = PortConfigDataGridList.ToList().First(x => x.ModuleLocation == e.ModuleLocation && x.PortNum == e.GridPortNum);
                        if (data.Pin4B != e.SelectedType)
                        {
                            data.Pin4B = e.SelectedType;
                            // Clearing comes before setting for the same reason as on the 2A path.
                            UnBlinkExisting();
                            data.IsBlink4B = true;
                            ValueChange4B(e.ModuleLocation, e.GridPortNum, e.SelectedType);
                        }
                        else
                        {
                            if (e.Screen != "M")
                            {
                                CustomMessageBox.Show(LanguageHandlerService.GetValue("msg_Nodataismodified"), System.Windows.MessageBoxButton.OK, CustomMessageBox.MessageBoxImage.Information);
                            }
                        }
                        break;
                    }
                default:
                    break;
            }
        }

        /// <summary>
        /// Unblink existing
        /// </summary>
        private void UnBlinkExisting()
        {
            // Only the first flagged row is cleared. The update methods always clear before they
            // set one flag, so through them at most one row blinks at a time.
            var item = PortConfigDataGridList.ToList().FirstOrDefault(x => x.IsBlink2A || x.IsBlink4B);

            if (item != null)
            {
                item.IsBlink2A = false;
                item.IsBlink4B = false;
            }
        }

        /// <summary>
        /// Value change validation for 2A.
        /// </summary>
        /// <param name="moduleLocation">The module location.</param>
        /// <param name="portNum">The port num.</param>
        /// <param name="selectedType">Type of the selected.</param>
        private void ValueChange2A(int moduleLocation, int portNum, string selectedType)
        {
            var data = PortConfigDataGridList.ToList().First(x => x.ModuleLocation == moduleLocation && x.PortNum == portNum);

            // The cache holds the values loaded from the device. First throws if the cache has no
            // row for this location and port.
            var orgData = _portConfigDataGridListCache.ToList().First(x => x.ModuleLocation == moduleLocation && x.PortNum == portNum);

            // Example: the cache has DI and the user picks DO, so the flag is true. Picking DI
            // again sets it back to false.
            if (orgData.Pin2A != selectedType)
            {
                data.IsValueChanged2A = true;
            }
            else
            {
                data.IsValueChanged2A = false;
            }
        }

        /// <summary>
        /// Value change validation for 4B
        /// </summary>
        /// <param name="moduleLocation">The module location.</param>
        /// <param name="portNum">The port num.</param>
        /// <param name="selectedType">Type of the selected.</param>
        private void ValueChange4B(int moduleLocation, int portNum, string selectedType)
        {
            // Mirrors ValueChange2A, comparing the 4B pin against the cached row.
            var data = PortConfigDataGridList.ToList().First(x => x.ModuleLocation == moduleLocation && x.PortNum == portNum);

            var orgData = _portConfigDataGridListCache.ToList().First(x => x.ModuleLocation == moduleLocation && x.PortNum == portNum);

            if (orgData.Pin4B != selectedType)
            {
                data.IsValueChanged4B = true;
            }
            else
            {
                data.IsValueChanged4B = false;
            }
        }



        /// <summary>
        /// Invoked When the Force Button is Clicked for a Instance in DO
        /// </summary>
        /// <param name="param"></param>
        private void DoForceClick(object param)
        {
            try
            {
                if (param != null)
                {
                    // The parameter is a string list. Item 0 is the DO channel number and item 1
                    // is the field name kept in _strForcedField.
                    var strParam = (List<string>)param;
                    var instance = Convert.ToUInt16(strParam[0]);

                    int forceValue;
                    // Convert.ToByte throws OverflowException above 255, and First throws when no
                    // DO channel matches. Both are caught and logged below.
                    var dataActual = LstDOData.First(x => x.ChannelNum == Convert.ToByte(instance)).SelectedValue;

                    // The force toggles the current selection. Example: a SelectedValue of 1 (or
                    // any non-zero) writes 0, and 0 writes 1.
                    if (dataActual != 0)
                    {
                        forceValue = 0;
                    }
                    else
                    {
                        forceValue = 1;
                    }

                    #region Actuation Warning Message

                    // Two prompts must both be accepted, OK on the actuation warning and then Yes
                    // on the force question. Cancelling either one writes nothing.
                    if (CustomMessageBox.Show(LanguageHandlerService.GetValue("msg_Warning"),
                                              LanguageHandlerService.GetValue("wng_Msg_Actuation"), System.Windows.MessageBoxButton.OKCancel,
                                              CustomMessageBox.MessageBoxImage.Warning, CustomMessageBox.MessageBoxAlignment.Center) ==
                        System.Windows.MessageBoxResult.OK)
                    {
                        #endregion

                        #region Warning Message

                        if (CustomMessageBox.Show(LanguageHandlerService.GetValue("msg_Warning"),
                                                  LanguageHandlerService.GetValue("wng_Msg_Force"), System.Windows.MessageBoxButton.YesNo,
                                                  CustomMessageBox.MessageBoxImage.Question, CustomMessageBox.MessageBoxAlignment.Manual) ==
                            System.Windows.MessageBoxResult.Yes)
                        {
                            // Pending port changes are processed before the force write is issued.
                            PortSaveCallMethod();
                            _strForcedField = strParam[1];
                            SerialComManager.Instance.ActionName = LanguageHandlerService.GetValue("Action_DOForceNew");
                            _portManager.WriteForceValue(instance, Convert.ToUInt16(forceValue));
                        }

                        #endregion
                    }
                }

            }
            catch (Exception ex)
            {
                // Parsing, lookup and write failures are all logged and not rethrown, so the
                // command simply does nothing visible.
                Log.Instance.Log(LogLevel.Error, ex);
            }
        }

        /// <summary>
        /// Checks whether PNP is selected.
        /// </summary>
        /// <param name="obj"></param>
        private void PNPChecked(object obj)
        {
            try
            {
                // Runs only when PNP is now checked. Unchecking PNP leads to no prompt and no
                // change here.
                if (_PNPIsChecked)
                {
                    if (CustomMessageBox.Show(LanguageHandlerService.GetValue("msg_Warning"),
                                              LanguageHandlerService.GetValue("wng_Msg_ApplyConfigToAll"), System.Windows.MessageBoxButton.YesNo,
                                              CustomMessageBox.MessageBoxImage.Warning, CustomMessageBox.MessageBoxAlignment.Center) ==
                    System.Windows.MessageBoxResult.Yes)
                    {
                        // The backing fields are set directly, which raises no change events. That
                        // is why the NotifyPropertyChanged calls below are needed to refresh the
                        // view.
                        _NPNIsChecked = false;
                        _manualChecked = false;
                        // Applies PNP (true, false) to all DI inputs, then locks per-input type
                        // selection.
                        DITypeConfiguration(_PNPIsChecked, _NPNIsChecked);
                        DIViewModel.DIInputTypeEnabled = false;
                    }
                    else
                    {
                        // On No, NPN and Manual go back to their cached states, and PNP's binding
                        // is refreshed so the view shows its current value.
                        _NPNIsChecked = _NPNIsCheckedCache;
                        ManualChecked = _manualCheckedCache;
                        NotifyPropertyChanged("PNPIsChecked");
                    }

                    // Both branches notify Manual and NPN, since each branch may have changed
                    // their backing values.
                    NotifyPropertyChanged("ManualChecked");
                    NotifyPropertyChanged("NPNIsChecked");
                }
            }
            catch (Exception ex)
            {
                Log.Instance.Log(LogLevel.Error, ex);
            }
        }

        /// <summary>
        /// Checks whether NPN is selected.
        /// </summary>
        /// <param name="obj"></param>
        private void NPNChecked(object obj)
        {
            try
            {
                // Mirror of PNPChecked for NPN, with the roles of PNP and NPN swapped.
                if (_NPNIsChecked)
                {
                    if (CustomMessageBox.Show(LanguageHandlerService.GetValue("msg_Warning"),
                                              LanguageHandlerService.GetValue("wng_Msg_ApplyConfigToAll"), System.Windows.MessageBoxButton.YesNo,
                                              CustomMessageBox.MessageBoxImage.Warning, CustomMessageBox.MessageBoxAlignment.Center) ==
                        System.Windows.MessageBoxResult.Yes)
                    {
                        _manualChecked = false;
                        _PNPIsChecked = false;
                        // Applies NPN (false, true) to all DI inputs and locks per-input type
                        // selection.
                        DITypeConfiguration(_PNPIsChecked, _NPNIsChecked);
                        DIViewModel.DIInputTypeEnabled = false;
                    }
                    else
                    {
                        // On No, PNP and Manual are restored from their caches and NPN's binding
                        // is refreshed.
                        _PNPIsChecked = _PNPIsCheckedCache;
                        ManualChecked = _manualCheckedCache;
                        NotifyPropertyChanged("NPNIsChecked");
                    }

                    NotifyPropertyChanged("PNPIsChecked");
                    NotifyPropertyChanged("ManualChecked");
                }
            }
            catch (Exception ex)
            {
                Log.Instance.Log(LogLevel.Error, ex);
            }
        }


        #endregion

        #region Public Method

        /// <summary>
        /// To show Port reset popup
        /// </summary>
        /// <returns></returns>
        public bool DisplayResetPopup()
        {
            // The result starts as true, so the cycle-count reset warning is shown unless a pin
            // moved from DI or DO to IO-Link. A DI/DO swap, or IO-Link to DI or DO, on either pin
            // gives true at once. DI or DO to IO-Link sets false and keeps scanning.
            bool showPopup = true;
            // Current and cached rows are matched by index, so both lists must hold the same rows
            // in the same order. A shorter cache makes ElementAt throw, which the catch below
            // turns into the value found so far.
            IEnumerable<string> updatedData = PortConfigDataGridList.Select(n => n.Pin4B.ToString());
            IEnumerable<string> cacheData = _portConfigDataGridListCache.Select(n => n.Pin4B.ToString());

            IEnumerable<string> updated2A = PortConfigDataGridList.Select(n => n.Pin2A.ToString());
            IEnumerable<string> cache2A = _portConfigDataGridListCache.Select(n => n.Pin2A.ToString());
            try
            {
                // The grid holds translated pin texts, so the DI, DO and IO-Link names are
                // translated the same way before comparing.
                var digitalInput = LanguageHandlerService.GetValue(Enums.GetEnumDescription(Enums.CHANNELTYPE.DI));
                var digitalOutput = LanguageHandlerService.GetValue(Enums.GetEnumDescription(Enums.CHANNELTYPE.DO));
                var ioLink = LanguageHandlerService.GetValue(Enums.GetEnumDescription(Enums.CHANNELTYPE.IOLINK));

                // Example: if 4B goes DI→IO-Link in row 0 and NONE→NONE in row 1, the result
                // becomes false. If every 2A pin is unchanged, the method returns false and the
                // warning is skipped.
                for (int i = 0; i < updatedData.Count(); i++)
                {
                    var cached = cacheData.ElementAt(i);
                    var updated = updatedData.ElementAt(i);

                    // Unchanged pins and other type pairs, such as NONE, leave the value as
                    // it is.
                    if ((cached.Equals(digitalInput) && updated.Equals(digitalOutput))
                        || (cached.Equals(digitalOutput) && updated.Equals(digitalInput))
                        || (cached.Equals(ioLink) && updated.Equals(digitalInput))
                        || (cached.Equals(ioLink) && updated.Equals(digitalOutput)))
                    {
                        showPopup = true;
                        return showPopup;
                    }

                    // Once set to false, this stays false unless a later row in either loop has a
                    // swap to or from IO-Link that resets counters.
                    if ((cached.Equals(digitalInput) || cached.Equals(digitalOutput)) && updated.Equals(ioLink))
                    {
                        showPopup = false;
                    }
                }

                // Pin 2A is checked only when no 4B pin resets counters, and starts from the value
                // the 4B loop left.
                for (int i = 0; i < updated2A.Count(); i++)
                {
                    var cached = cache2A.ElementAt(i);
                    var updated = updated2A.ElementAt(i);

                    if ((cached.Equals(digitalInput) && updated.Equals(digitalOutput))
                        || (cached.Equals(digitalOutput) && updated.Equals(digitalInput))
                        || (cached.Equals(ioLink) && updated.Equals(digitalInput))
                        || (cached.Equals(ioLink) && updated.Equals(digitalOutput)))
                    {
                        showPopup = true;
                        break;
                    }

                    if ((cached.Equals(digitalInput) || cached.Equals(digitalOutput)) && updated.Equals(ioLink))
                    {
                        showPopup = false;
                    }
                }
            }
            catch (Exception ex)
            {
                // On an exception the method logs it and returns whatever value the scan had
                // reached.
                Log.Instance.Log(LogLevel.Error, ex, ex.Message);
            }
            return showPopup;
        }
        /// <summary>
        /// To write Port data
        /// </summary>
        public void PortConfigSave()
        {
            try
            {
                SerialComManager.Instance.ActionName = LanguageHandlerService.GetValue("Action_PortConfigSave");
                // The manager compares each module with its cache copy, and the refs let it update
                // those fields.
                if (_portManager.IsModifiedDataExist(ref _module1, ref _module1Cache, ref _module2, ref _module2Cache, ref _module3, ref _module3Cache))
                {
                    // When a reset-causing change exists, the user must confirm the cycle-count
                    // reset before anything is written.
                    if (DisplayResetPopup())
                    {
                        if (CustomMessageBox.Show("Save",
                                                 LanguageHandlerService.GetValue("wng_Msg_CycleCountReset"), System.Windows.MessageBoxButton.YesNo,
                                                 CustomMessageBox.MessageBoxImage.Question, CustomMessageBox.MessageBoxAlignment.Center) ==
                           System.Windows.MessageBoxResult.Yes)
                        {
                            // The progress display starts before PortSaveCallMethod and the serial
                            // write, so it covers the whole save.
                            MasterViewViewModel.Instance.ShowProgress();

                            PortSaveCallMethod();
                            MasterViewViewModel.Instance.StopSessionActiveTimer();
                            // The action name is set again right before the write, after the
                            // earlier steps in this branch have run.
                            SerialComManager.Instance.ActionName = LanguageHandlerService.GetValue("Action_PortConfigSave");
                            // LstData is passed by reference and is cleared below once the write
                            // command has been sent.
                            SerialComManager.Instance.SendWriteCommand(ref _portManager.LstData, Enums.CMDID.PARAM_WRITE_REQUEST);

                            // After sending, the module data is reassigned, and both pending lists
                            // are emptied so the next save starts clean.
                            AssignModuleData();
                            _portManager.LstModifiedData.Clear();
                            _portManager.LstData.Clear();
                        }
                        else
                        {
                            // Declining the reset discards the pending edits: the current data is
                            // cloned and both lists are cleared without any write.
                            CloneCurrentData();
                            _portManager.LstModifiedData.Clear();
                            _portManager.LstData.Clear();
                        }

                    }
                    else
                    {
                        // This is the same write as the confirmed path, but with no prompt, and
                        // PortSaveCallMethod runs before the progress display starts.
                        PortSaveCallMethod();
                        MasterViewViewModel.Instance.ShowProgress();
                        MasterViewViewModel.Instance.StopSessionActiveTimer();
                        SerialComManager.Instance.ActionName = LanguageHandlerService.GetValue("Action_PortConfigSave");
                        SerialComManager.Instance.SendWriteCommand(ref _portManager.LstData, Enums.CMDID.PARAM_WRITE_REQUEST);
                        AssignModuleData();
                        _portManager.LstModifiedData.Clear();
                        _portManager.LstData.Clear();
                    }

                }
                else
                {
                    // With nothing modified, the status bar and a message box both report it, and
                    // PortCallBack runs instead of a write.
                    Constants.StatusBarStatus = LanguageHandlerService.GetValue("msg_Nodataismodified");
                    CustomMessageBox.Show(LanguageHandlerService.GetValue("msg_Nodataismodified"), System.Windows.MessageBoxButton.OK, CustomMessageBox.MessageBoxImage.Information);
                    PortCallBack();
                }
            }
            catch (Exception ex)
            {
                Log.Instance.Log(LogLevel.Error, ex, ex.Message);
            }
        }



        /// <summary>
        /// Gets the live or selected value.
        /// </summary>
        /// <param name="chanTypeValue">The chan type value.</param>
        /// <param name="instance">The instance.</param>
        /// <returns></returns>
        private int GetLiveOrSelectedValue(int chanTypeValue, int instance, int ioLinkInstance)
        {
            // The integer is parsed as a numeric string, so a value with no named member still
            // parses and falls to the default case, returning 0.
            var chanType = (Enums.CHANNELTYPE)Enum.Parse(typeof(Enums.CHANNELTYPE), chanTypeValue.ToString(CultureInfo.InvariantCulture));

            switch (chanType)
            {
                case Enums.CHANNELTYPE.DI:
                    var data = LstDIData.Where(x => x.ChannelNum == instance).FirstOrDefault();
                    // The DI value is Live XOR InvertMode. Example: Live 1 with InvertMode 1 gives
                    // 0, and Live 1 with InvertMode 0 gives 1.
                    return data.Live ^ data.InvertMode;

                case Enums.CHANNELTYPE.DO:
                    // When no DO channel matches, FirstOrDefault returns 0.
                    return LstDOData.Where(x => x.ChannelNum == instance).Select(x => x.SelectedValue).FirstOrDefault();

                case Enums.CHANNELTYPE.IOLINK:
                    // IO-Link channels use their own numbering, given by ioLinkInstance instead of
                    // instance.
                    return LstIOLink.Where(x => x.ChannelNum == ioLinkInstance).Select(x => x.IOLinkStatus).FirstOrDefault();

                case Enums.CHANNELTYPE.NONE:
                    // NONE returns -1 so it can be told apart from a real 0 value.
                    return -1;

                // Any channel type not listed above reads as 0.
                default: return 0;
            }
        }

        #endregion
    }

    #endregion

}
