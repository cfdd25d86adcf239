/*
 * Keeps a snapshot of the three module configurations and the port grid so that edits can be
 * cancelled back to it, handles the device's reply to an IO configuration save, resolves pin names
 * and IO-Link instance numbers across three module slots, and totals the device's logic and aux
 * current. CacheData copies the live modules and grid rows into the cache fields, and
 * CloneCurrentData copies them back. PortConfigCancel restores only when the port manager reports
 * a difference and the user confirms. ModuleViewModel_update zeroes both current totals and then
 * rebuilds them from per-module defaults plus 0.25 for each output pin. PortCallBack raises
 * PortSaveStatus after a cancel and after an ACK check.
 */
using System;
using System.Linq;
using System.Windows;
using Fieldbus.CommunicationManager;
using Fieldbus.Configuration.LanguageResource;
using Fieldbus.Configuration.View.CommonControls;
using Fieldbus.Common.Common;
using Fieldbus.ConfigurationManager;
using Fieldbus.DAL;
using Fieldbus.DAL.Constants;
using Fieldbus.DAL.DTO;
using Fieldbus.LogUtility;
using static Fieldbus.DAL.Constants.Enums;
using Microsoft.Win32;

namespace Fieldbus.Configuration.ViewModel
{
    public partial class PortConfigViewModel : Fieldbus.Common.Common.ViewModelBase, IViewModel
    {
        #region Private Methods

        /// <summary>
        /// Parses chanTypeValue through its string form into CHANNELTYPE. When that is DO, the
        /// first LstDOData entry whose ChannelNum equals instance is cloned and appended to
        /// LstDODataCache. First throws when no entry matches, and this method has no catch, so the
        /// exception reaches the caller.
        /// </summary>
        private void GetDOValueForCache(int chanTypeValue, int instance)
        {
            var channelType = (Fieldbus.DAL.Constants.Enums.CHANNELTYPE)Enum.Parse(typeof(Fieldbus.DAL.Constants.Enums.CHANNELTYPE), chanTypeValue.ToString());
            if (channelType == Fieldbus.DAL.Constants.Enums.CHANNELTYPE.DO)
            {
                LstDODataCache.Add(LstDOData.First(x => x.ChannelNum == instance).Clone() as DigitalOutputDTO);
            }
        }

        /// <summary>
        /// Rebuilds the DO cache from 24 pins: A1 to A4 of modules 1 to 3, then B1 to B4 of modules
        /// 1 to 3. Pins that are not DO are skipped, so the cache order follows the call order. For
        /// example, if only module 2 A3 and module 1 B1 are DO, the cache holds the A3 entry first
        /// and the B1 entry second.
        /// </summary>
        public void CacheDOData()
        {
            // Clearing first means that repeated calls replace the cache instead of appending
            // duplicate entries.
            LstDODataCache.Clear();

            GetDOValueForCache(Module1VM.UIPortStatusA1, Module1VM.A1ChanNum);
            GetDOValueForCache(Module1VM.UIPortStatusA2, Module1VM.A2ChanNum);
            GetDOValueForCache(Module1VM.UIPortStatusA3, Module1VM.A3ChanNum);
            GetDOValueForCache(Module1VM.UIPortStatusA4, Module1VM.A4ChanNum);
            GetDOValueForCache(Module2VM.UIPortStatusA1, Module2VM.A1ChanNum);
            GetDOValueForCache(Module2VM.UIPortStatusA2, Module2VM.A2ChanNum);
            GetDOValueForCache(Module2VM.UIPortStatusA3, Module2VM.A3ChanNum);
            GetDOValueForCache(Module2VM.UIPortStatusA4, Module2VM.A4ChanNum);
            GetDOValueForCache(Module3VM.UIPortStatusA1, Module3VM.A1ChanNum);
            GetDOValueForCache(Module3VM.UIPortStatusA2, Module3VM.A2ChanNum);
            GetDOValueForCache(Module3VM.UIPortStatusA3, Module3VM.A3ChanNum);
            GetDOValueForCache(Module3VM.UIPortStatusA4, Module3VM.A4ChanNum);
            GetDOValueForCache(Module1VM.UIPortStatusB1, Module1VM.B1ChanNum);
            GetDOValueForCache(Module1VM.UIPortStatusB2, Module1VM.B2ChanNum);
            GetDOValueForCache(Module1VM.UIPortStatusB3, Module1VM.B3ChanNum);
            GetDOValueForCache(Module1VM.UIPortStatusB4, Module1VM.B4ChanNum);
            GetDOValueForCache(Module2VM.UIPortStatusB1, Module2VM.B1ChanNum);
            GetDOValueForCache(Module2VM.UIPortStatusB2, Module2VM.B2ChanNum);
            GetDOValueForCache(Module2VM.UIPortStatusB3, Module2VM.B3ChanNum);
            GetDOValueForCache(Module2VM.UIPortStatusB4, Module2VM.B4ChanNum);
            GetDOValueForCache(Module3VM.UIPortStatusB1, Module3VM.B1ChanNum);
            GetDOValueForCache(Module3VM.UIPortStatusB2, Module3VM.B2ChanNum);
            GetDOValueForCache(Module3VM.UIPortStatusB3, Module3VM.B3ChanNum);
            GetDOValueForCache(Module3VM.UIPortStatusB4, Module3VM.B4ChanNum);
        }

        /// <summary>
        /// Unedited data will be cloned from Cache data.
        /// </summary>
        private void CloneCurrentData()
        {
            // The live modules become clones of the cache rather than the cache objects
            // themselves, so later edits cannot change the snapshot that a second cancel would
            // restore.
            _module1 = _module1Cache.Clone() as IOConfigDTO;
            _module2 = _module2Cache.Clone() as IOConfigDTO;
            _module3 = _module3Cache.Clone() as IOConfigDTO;
            // A later save reloads the page from _lstIOdata, so it holds the restored clones too
            // and not the objects that carry the discarded edits.
            _lstIOdata = new[] { _module1, _module2, _module3 }.ToList();

            // The module view models must be pointed at the restored objects; otherwise they keep
            // showing the instances that carry the discarded edits.
            Module1VM.ModuleData = _module1;
            Module2VM.ModuleData = _module2;
            Module3VM.ModuleData = _module3;

            // The grid is emptied and refilled from the cached rows below, so rows that were added
            // or edited since the last CacheData disappear.
            _portConfigDataGridList.Clear();

            Module1VM.UnBlinkAllPaths();
            Module2VM.UnBlinkAllPaths();
            Module3VM.UnBlinkAllPaths();

            // Blink flags and combo selections are reset on the cached rows themselves before
            // cloning, so both the cache and the restored grid start with no blinking and no combo
            // choice.
            foreach (var portCache in _portConfigDataGridListCache)
            {
                portCache.IsBlink2A = false;
                portCache.IsBlink4B = false;
                portCache.ComboPin2A = null;
                portCache.ComboPin4B = null;
                _portConfigDataGridList.Add(portCache.Clone() as PortConfigDataGridViewModel);
            }
        }

        /// <summary>
        /// User updated data will be cached.
        /// </summary>
        private void CacheData()
        {
            // Takes the snapshot that CloneCurrentData later restores. Each module and each row is
            // stored as a clone, so edits to the live data leave the cache untouched.
            _module1Cache = _module1.Clone() as IOConfigDTO;
            _module2Cache = _module2.Clone() as IOConfigDTO;
            _module3Cache = _module3.Clone() as IOConfigDTO;

            _portConfigDataGridListCache.Clear();

            // IsValueChanged2A and IsValueChanged4B are cleared on the live rows before cloning,
            // so both the live and the cached rows read as unchanged after a cache.
            foreach (var module in PortConfigDataGridList)
            {
                module.IsValueChanged2A = false;
                module.IsValueChanged4B = false;
                _portConfigDataGridListCache.Add(module.Clone() as PortConfigDataGridViewModel);
            }
        }

        /// <summary>
        /// Cancel
        /// </summary>
        private void PortConfigCancel()
        {
            // Any exception is logged and swallowed. In that case PortCallBack is not raised for
            // this cancel.
            try
            {
                SerialComManager.Instance.ActionName = LanguageHandlerService.GetValue("Action_SystemConfigSave");
                // Both port manager lists are emptied before the comparison below runs.
                _portManager.LstModifiedData.Clear();
                _portManager.LstData.Clear();

                // The modules and their caches are passed by ref, so IsModifiedDataExist can work
                // on the fields directly.
                if (_portManager.IsModifiedDataExist(ref _module1, ref _module1Cache, ref _module2, ref _module2Cache,
                    ref _module3, ref _module3Cache))
                {
                    // Data is restored only on Yes. On No, the edits stay in place and the port
                    // manager lists are left as the comparison filled them.
                    if (CustomMessageBox.Show(LanguageHandlerService.GetValue("msg_CancelConfirmation"),
                        MessageBoxButton.YesNo, CustomMessageBox.MessageBoxImage.Warning) == MessageBoxResult.Yes)
                    {
                        CloneCurrentData();
                        _portManager.LstData.Clear();
                        _portManager.LstModifiedData.Clear();
                        CancelStatusUpdate();
                    }
                }
                else
                {
                    // No difference from the cache was found, so only the status is updated.
                    NoDataModifiedStatus();
                }
                // Raised in every path that does not throw: after a restore, after the user
                // declines, and when nothing was modified.
                PortCallBack();
            }
            catch (Exception ex)
            {
                Log.Instance.Log(NLog.LogLevel.Error, ex, ex.Message);
            }
        }

        /// <summary>
        /// Verify the ACK response from device
        /// </summary>
        /// <param name="args"></param>
        private void VerifyACKData(ref DataEventArgs args)
        {
            try
            {
                // The session timer is restarted on every reply, before the payload is examined.
                MasterViewViewModel.Instance.StartSessionActiveTimer();
                // A null or empty payload skips the status update, but the callbacks below still
                // run.
                if (args.LstAckPayload != null && args.LstAckPayload.Count > 0)
                {
                    // First throws if the payload holds no IOCONFIG frame. The catch then logs the
                    // exception, and PortCallBack and PortSaveCompletedMethod are skipped.
                    var frame = args.LstAckPayload.First(x => x.ObjCode == (int)Enums.ConfigurationObject.IOCONFIG);
                    if (frame.AckOrNack == (int)Enums.ACKNACK.ACK)
                    {
                        StatusViewModel.SaveStatusAck();
                    }
                    else
                    {
                        // On NACK, the status shows the failed frame, the session timer is
                        // stopped, and the port configuration is requested again from the device
                        // under the port config action name.
                        StatusViewModel.SaveStatusNack(frame);
                        MasterViewViewModel.Instance.StopSessionActiveTimer();
                        SerialComManager.Instance.ActionName = LanguageHandlerService.GetValue("Action_PortConfig");
                        _masterManager.ReadPortConfigData();
                    }
                }
                PortCallBack();
                PortSaveCompletedMethod();
            }
            catch (Exception ex)
            {
                Log.Instance.Log(NLog.LogLevel.Error, ex, ex.Message);
            }
        }

        /// <summary>
        /// Looks up the 20-character description for one pin. DI and DO search their lists by the
        /// given instanceNum. IOLINK ignores that argument and recomputes the instance from the
        /// module slot, the port and the three module types. Other channel types return "NA". When
        /// no channel matches, FirstOrDefault returns null. Enum.Parse is not guarded here.
        /// </summary>
        private string GetPinName(int instanceNum, int chanTypeValue, int moduleLocation, int portNum)
        {
            var channelType = (Fieldbus.DAL.Constants.Enums.CHANNELTYPE)Enum.Parse(typeof(Fieldbus.DAL.Constants.Enums.CHANNELTYPE), chanTypeValue.ToString());
            switch (channelType)
            {
                case Fieldbus.DAL.Constants.Enums.CHANNELTYPE.DI:
                    {
                        return LstDIData.Where(x => x.ChannelNum == instanceNum).Select(x => x.ChanDescription_20).FirstOrDefault();
                    }
                case Fieldbus.DAL.Constants.Enums.CHANNELTYPE.DO:
                    {
                        return LstDOData.Where(x => x.ChannelNum == instanceNum).Select(x => x.ChanDescription_20).FirstOrDefault();
                    }
                case Fieldbus.DAL.Constants.Enums.CHANNELTYPE.IOLINK:
                    {
                        instanceNum = GetIOLinkInstanceNum(moduleLocation, portNum, Module1VM.ModType, Module2VM.ModType, Module3VM.ModType);

                        return LstIOLink.Where(x => x.ChannelNum == instanceNum).Select(x => x.ChanDescription_20).FirstOrDefault();
                    }
                default:
                    return "NA";
            }
        }

        /// <summary>
        /// Offsets the port by 0, 4 or 8 for slots 1, 2 and 3, ignoring module types. For example,
        /// slot 3 port 2 gives 10. Any other slot returns 0.
        /// </summary>
        public int GetIOLinkInstanceNum(int moduleLocation, int portNum)
        {
            int instanceNum = 0;
            try
            {
                if (moduleLocation == 1)
                {
                    instanceNum = portNum;
                }
                if (moduleLocation == 2)
                {
                    instanceNum = portNum + 4;
                }
                if (moduleLocation == 3)
                {
                    instanceNum = portNum + 8;
                }
            }
            catch (Exception ex)
            {
                Log.Instance.Log(NLog.LogLevel.Error, ex, ex.Message);
            }
            return instanceNum;
        }

        /// <summary>
        /// Type-aware form of the mapping: each 4DM module in this slot or an earlier one lowers
        /// the instance by 2. A slot outside 1 to 3 returns 0.
        /// </summary>
        public int GetIOLinkInstanceNum(int moduleLocation, int portNum, MODULETYPE module1Type, MODULETYPE module2Type, MODULETYPE module3Type)
        {
            int instanceNum = 0;
            try
            {
                switch (moduleLocation)
                {
                    case 1:
                        {
                            Module1IOLinkInstanceNum(ref module1Type, out instanceNum, ref portNum);
                            break;
                        }
                    case 2:
                        {
                            Module2IOLinkInstanceNum(ref module1Type, ref module2Type, out instanceNum, ref portNum);
                            break;
                        }
                    case 3:
                        {
                            Module3IOLinkInstanceNum(ref module1Type, ref module2Type, ref module3Type, out instanceNum, ref portNum);
                            break;
                        }
                }
            }
            catch (Exception ex)
            {
                Log.Instance.Log(NLog.LogLevel.Error, ex, ex.Message);
            }
            return instanceNum;
        }

        /// <summary>
        /// With a 4DM in slot 1, port 3 maps to 1 and port 4 maps to 2. With any other type, the
        /// port number is used as it is.
        /// </summary>
        private void Module1IOLinkInstanceNum(ref MODULETYPE module1Type, out int instanceNum, ref int portNum)
        {
            if (module1Type == MODULETYPE.MODULETYPE_IOLinkMaster_1A_4DM)
                instanceNum = portNum - 2;
            else
                instanceNum = portNum;
        }

        /// <summary>
        /// Example: module 1 is 4DM, module 2 is 4DI, and port 3 is requested. Only one of the two
        /// is 4DM, so the result is 3 + 4 - 2 = 5.
        /// </summary>
        private void Module2IOLinkInstanceNum(ref MODULETYPE module1Type, ref MODULETYPE module2Type, out int instanceNum, ref int portNum)
        {
            // Module 2's instance is shifted down 2 for each of modules 1 and 2 that is a 4DM
            // type. Because && binds tighter than ||, the middle branch covers exactly one of the
            // two being 4DM, whatever the other module is.
            if (module2Type == MODULETYPE.MODULETYPE_IOLinkMaster_1A_4DM && module1Type == MODULETYPE.MODULETYPE_IOLinkMaster_1A_4DM)
                instanceNum = portNum + 4 - 4;
            else if (module1Type != MODULETYPE.MODULETYPE_IOLinkMaster_1A_4DM
                && module2Type == MODULETYPE.MODULETYPE_IOLinkMaster_1A_4DM || module1Type == MODULETYPE.MODULETYPE_IOLinkMaster_1A_4DM
                && module2Type != MODULETYPE.MODULETYPE_IOLinkMaster_1A_4DM)
                instanceNum = portNum + 4 - 2;
            else
                instanceNum = portNum + 4;
        }

        /// <summary>
        /// Subtracts 2 for each of the three modules that is 4DM: 6 when all three are, 4 when
        /// exactly two are, 2 when exactly one is, and 0 otherwise. Example: modules 1 and 3 are
        /// 4DM and port 4 is requested, so the result is 4 + 8 - 4 = 8.
        /// </summary>
        private void Module3IOLinkInstanceNum(ref MODULETYPE module1Type, ref MODULETYPE module2Type, ref MODULETYPE module3Type, out int instanceNum, ref int portNum)
        {
            if (module3Type == MODULETYPE.MODULETYPE_IOLinkMaster_1A_4DM && module2Type == MODULETYPE.MODULETYPE_IOLinkMaster_1A_4DM && module1Type == MODULETYPE.MODULETYPE_IOLinkMaster_1A_4DM)
                instanceNum = portNum + 8 - 6;
            else if ((module3Type == MODULETYPE.MODULETYPE_IOLinkMaster_1A_4DM && module2Type == MODULETYPE.MODULETYPE_IOLinkMaster_1A_4DM && module1Type != MODULETYPE.MODULETYPE_IOLinkMaster_1A_4DM)
             || (module3Type != MODULETYPE.MODULETYPE_IOLinkMaster_1A_4DM && module2Type == MODULETYPE.MODULETYPE_IOLinkMaster_1A_4DM && module1Type == MODULETYPE.MODULETYPE_IOLinkMaster_1A_4DM)
             || (module3Type == MODULETYPE.MODULETYPE_IOLinkMaster_1A_4DM && module2Type != MODULETYPE.MODULETYPE_IOLinkMaster_1A_4DM && module1Type == MODULETYPE.MODULETYPE_IOLinkMaster_1A_4DM))
                instanceNum = portNum + 8 - 4;
            else if ((module3Type == MODULETYPE.MODULETYPE_IOLinkMaster_1A_4DM && module2Type != MODULETYPE.MODULETYPE_IOLinkMaster_1A_4DM && module1Type != MODULETYPE.MODULETYPE_IOLinkMaster_1A_4DM)
             || (module3Type != MODULETYPE.MODULETYPE_IOLinkMaster_1A_4DM && module2Type == MODULETYPE.MODULETYPE_IOLinkMaster_1A_4DM && module1Type != MODULETYPE.MODULETYPE_IOLinkMaster_1A_4DM)
             || (module3Type != MODULETYPE.MODULETYPE_IOLinkMaster_1A_4DM && module2Type != MODULETYPE.MODULETYPE_IOLinkMaster_1A_4DM && module1Type == MODULETYPE.MODULETYPE_IOLinkMaster_1A_4DM))
                instanceNum = portNum + 8 - 2;
            else
                instanceNum = portNum + 8;
        }

        /// <summary>
        /// Pin 2 names come from the A channel number and status, and pin 4 names from the B ones.
        /// The port number 1 to 4 is passed for the IO-Link lookup. ModuleData must be set before
        /// this is called, because its ModuleLocation is read for every pin.
        /// </summary>
        private void AssignPortName(ModuleViewModel moduleVM)
        {
            moduleVM.Port1Pin2Name = GetPinName(moduleVM.A1ChanNum, moduleVM.UIPortStatusA1, moduleVM.ModuleData.ModuleLocation, 1);
            moduleVM.Port1Pin4Name = GetPinName(moduleVM.B1ChanNum, moduleVM.UIPortStatusB1, moduleVM.ModuleData.ModuleLocation, 1);
            moduleVM.Port2Pin2Name = GetPinName(moduleVM.A2ChanNum, moduleVM.UIPortStatusA2, moduleVM.ModuleData.ModuleLocation, 2);
            moduleVM.Port2Pin4Name = GetPinName(moduleVM.B2ChanNum, moduleVM.UIPortStatusB2, moduleVM.ModuleData.ModuleLocation, 2);
            moduleVM.Port3Pin2Name = GetPinName(moduleVM.A3ChanNum, moduleVM.UIPortStatusA3, moduleVM.ModuleData.ModuleLocation, 3);
            moduleVM.Port3Pin4Name = GetPinName(moduleVM.B3ChanNum, moduleVM.UIPortStatusB3, moduleVM.ModuleData.ModuleLocation, 3);
            moduleVM.Port4Pin2Name = GetPinName(moduleVM.A4ChanNum, moduleVM.UIPortStatusA4, moduleVM.ModuleData.ModuleLocation, 4);
            moduleVM.Port4Pin4Name = GetPinName(moduleVM.B4ChanNum, moduleVM.UIPortStatusB4, moduleVM.ModuleData.ModuleLocation, 4);
        }

        /// <summary>
        /// Puts the same "xx" placeholder in all eight pin names of the module.
        /// </summary>
        private void AssignErrorPortName(ModuleViewModel moduleVM)
        {
            moduleVM.Port1Pin2Name = "xx";
            moduleVM.Port1Pin4Name = "xx";
            moduleVM.Port2Pin2Name = "xx";
            moduleVM.Port2Pin4Name = "xx";
            moduleVM.Port3Pin2Name = "xx";
            moduleVM.Port3Pin4Name = "xx";
            moduleVM.Port4Pin2Name = "xx";
            moduleVM.Port4Pin4Name = "xx";
        }

        /// <summary>
        /// Adds to TotalLogicCurrent without resetting it, so the caller must zero the total first.
        /// 4DI and 4DM add 0.5 × 4 = 2.0, 4DO adds 0.5, and any other type adds nothing.
        /// </summary>
        public void DefaultLogicCurrent(MODULETYPE moduleType)
        {
            try
            {
                switch (moduleType)
                {
                    case Fieldbus.DAL.Constants.Enums.MODULETYPE.MODULETYPE_IOLinkMaster_1A_4DI:
                    case Fieldbus.DAL.Constants.Enums.MODULETYPE.MODULETYPE_IOLinkMaster_1A_4DM:
                        {
                            const float logicPortCurrent = 0.25f * 2;
                            TotalLogicCurrent = TotalLogicCurrent + logicPortCurrent * 4;
                            break;
                        }
                    case Fieldbus.DAL.Constants.Enums.MODULETYPE.MODULETYPE_IOLinkMaster_1A_4DO:
                        {
                            const float logicPortCurrent = 0.25f * 2;
                            TotalLogicCurrent = TotalLogicCurrent + logicPortCurrent;
                            break;
                        }
                }

            }
            catch (Exception ex)
            {
                Log.Instance.Log(NLog.LogLevel.Error, ex, ex.Message);
            }

        }

        /// <summary>
        /// Also accumulates without resetting. 4DO adds 1.2 × 4 = 4.8, and 4DM adds (1.2 + 0.5 × 2)
        /// × 2 = 4.4. 4DI and all other types add nothing to aux current.
        /// </summary>
        public void DefaultAuxCurrent(MODULETYPE moduleType)
        {
            try
            {
                switch (moduleType)
                {
                    case Fieldbus.DAL.Constants.Enums.MODULETYPE.MODULETYPE_IOLinkMaster_1A_4DO:
                        {
                            const float auxPinCurrent = 1.2f * 4;
                            TotalAuxCurrent = TotalAuxCurrent + auxPinCurrent;
                            break;
                        }

                    case Fieldbus.DAL.Constants.Enums.MODULETYPE.MODULETYPE_IOLinkMaster_1A_4DM:
                        {
                            const float auxPinCurrent = 1.2f;
                            const float logicPortCurrent = 0.25f * 2;
                            TotalAuxCurrent = TotalAuxCurrent + (auxPinCurrent + logicPortCurrent * 2) * 2;
                            break;
                        }
                }

            }
            catch (Exception ex)
            {
                Log.Instance.Log(NLog.LogLevel.Error, ex, ex.Message);
            }

        }

        /// <summary>
        /// Adds the default current of the installed modules
        /// </summary>
        private void GetTotalDefaultCurrent()
        {
            try
            {
                // A slot counts only when Convert.ToBoolean reads its Installed value as true. Its
                // ModuleType is then parsed through its string form. Example: slot 1 holds a 4DM
                // and slot 2 a 4DO, both installed. Aux becomes 4.4 + 4.8 = 9.2, and logic becomes
                // 2.0 + 0.5 = 2.5.
                if (Convert.ToBoolean(_module1.Installed))
                {
                    var moduleType = (MODULETYPE)Enum.Parse(typeof(MODULETYPE), _module1.ModuleType.ToString());
                    DefaultAuxCurrent(moduleType);
                    DefaultLogicCurrent(moduleType);
                }
                if (Convert.ToBoolean(_module2.Installed))
                {
                    var moduleType = (MODULETYPE)Enum.Parse(typeof(MODULETYPE), _module2.ModuleType.ToString());
                    DefaultAuxCurrent(moduleType);
                    DefaultLogicCurrent(moduleType);

                }
                if (Convert.ToBoolean(_module3.Installed))
                {
                    var moduleType = (MODULETYPE)Enum.Parse(typeof(MODULETYPE), _module3.ModuleType.ToString());
                    DefaultAuxCurrent(moduleType);
                    DefaultLogicCurrent(moduleType);
                }
            }
            catch (Exception ex)
            {
                Log.Instance.Log(NLog.LogLevel.Error, ex, ex.Message);
            }
        }

        /// <summary>
        /// Get the IOLink Master port mode and add it to the logic Current.
        /// This method is specific to IOLink master port not applicable for other ports
        /// </summary>
        public void CalculateTotalCurrentInDevice()
        {
            try
            {
                // Totals are not reset here. Calling this method on its own adds the defaults and
                // pin currents on top of whatever the totals already hold, whereas
                // ModuleViewModel_update zeroes them first.
                GetTotalDefaultCurrent();

                foreach (var port in _portConfigDataGridList)
                {
                    switch (port.ModuleType)
                    {
                        // Pins set to the localized Output text add by module key. An IOL_A
                        // port can add 0.25 for each pin, while IOL_B ports add it only for pin 4.
                        case "enum_MODULETYPE_IOL_A":
                            {
                                // The pin's displayed text is compared with the current language's
                                // Output string, so a pin counts only if its text matches that
                                // resource exactly. For example, an IOL_A port with both pins set
                                // to Output adds 0.5.
                                if (port.Pin2A == LanguageHandlerService.GetValue("mnuItem_Output"))
                                {
                                    AddLogic();
                                }
                                if (port.Pin4B == LanguageHandlerService.GetValue("mnuItem_Output"))
                                {
                                    AddLogic();
                                }
                                break;
                            }
                        case "enum_MODULETYPE_IOL_B":
                        case "enum_MODULETYPE_IOL_BAux":
                            {
                                if (port.Pin4B == LanguageHandlerService.GetValue("mnuItem_Output"))
                                {
                                    AddLogic();
                                }
                                break;
                            }
                        default:
                            {
                                break;
                            }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Instance.Log(NLog.LogLevel.Error, ex, ex.Message);
            }
        }

        /// <summary>
        /// Add 0.25 A to logic current
        /// </summary>
        private void AddLogic()
        {
            // The same 0.25 is added for every matching pin, whichever module type the pin belongs
            // to.
            const float logicPortCurrent = 0.25f;
            TotalLogicCurrent = TotalLogicCurrent + logicPortCurrent;
        }

        void ModuleViewModel_update(object sender, EventArgs e)
        {
            // Both totals are zeroed before recalculating, because every step in the calculation
            // only adds. Without the reset, each update would stack onto the previous totals.
            TotalAuxCurrent = 0;
            TotalLogicCurrent = 0;
            CalculateTotalCurrentInDevice();
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Raises PortSaveStatus with null event args. Nothing happens when there are no
        /// subscribers.
        /// </summary>
        private void PortCallBack()
        {
            if (PortSaveStatus != null)
            {
                PortSaveStatus(this, null);
            }
        }

        private enum IoConfigState
        {
            NotConnected,
            Load,
            Refresh,
            Save,
            AutoRefresh
        }

        #endregion
    }

    /// <summary>
    /// A row model for one IO-Link event. Apart from SlNo, every field is stored as a string. These
    /// auto-properties raise no property-change notification of their own, so a bound view is not
    /// told when a value changes after binding.
    /// </summary>
    public class IOLinkEventData : Fieldbus.Common.Common.ViewModelBase
    {
        public int SlNo { get; set; }

        public string EventName { get; set; }

        public string EventCode { get; set; }

        public string EventDescription { get; set; }

        public string EventType { get; set; }

        public string EventMode { get; set; }
        
        public string EventInstance { get; set; }
        
        public string EventSource { get; set; }

        public string Time { get; set; }
        
    }
}
