/*
 * Edits valve configuration in two grids bound to the UI and checks each edit against a snapshot.
 * Grid data comes from SerialComManager's shared payload list. A refresh or force sets
 * SerialComManager.ActionName to a localized action name and asks the manager to read or write.
 * Execute later compares the response topic with the same names: it reloads both grids, copies
 * them into the cache lists and recomputes warnings. Save, Cancel and Clean compare the live grids
 * with those caches through the manager. A confirmed save sends the manager's LstData, and its
 * acknowledgement starts a background refresh that closes and later reopens MasterViewViewModel's
 * commandGate.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Fieldbus.Common.Common;
using Fieldbus.CommunicationManager;
using Fieldbus.ConfigurationManager;
using Fieldbus.DAL;
using Fieldbus.LogUtility;
using Fieldbus.Configuration.View.CommonControls;
using Fieldbus.Configuration.ViewModel;
using Fieldbus.DAL.DTO;
using Fieldbus.DAL.Constants;
using Fieldbus.Configuration.LanguageResource;

namespace Fieldbus.Configuration.ViewModel
{
    public class ValveConfigViewModel : ViewModelBase, IViewModel
    {
        /// <summary>
        /// Raised with null event data after a save attempt, a no-change save and a cancel, so the
        /// owning view can react to the outcome.
        /// </summary>
        public event EventHandler ValveSaveStatus;
        /// <summary>
        /// Raised when a force attempt starts, before any confirmation dialog is shown.
        /// </summary>
        public event EventHandler ForceOnCall;
        /// <summary>
        /// In this class, raised only when the user declines one of the two force confirmation
        /// dialogs.
        /// </summary>
        public event EventHandler ForceOnCompleted;

        #region Public Members

        /// <summary>
        /// Plain notifying property. Nothing in this class reads or writes it.
        /// </summary>
        public bool IsConfigEnabled
        {
            get { return _isConfigEnabled; }
            set
            {
                _isConfigEnabled = value;
                NotifyPropertyChanged("IsConfigEnabled");
            }

        }

        /// <summary>
        /// Live rows of the first grid. AssignValuesInList replaces this instance through a ref
        /// parameter, so the UI only sees a new instance after FirstGridValveDataList is notified.
        /// </summary>
        private ObservableCollection<ValveDTO> _lstFirstGridValveData = new ObservableCollection<ValveDTO>();
        private ObservableCollection<ValveDTO> _lstSecondGridValveData = new ObservableCollection<ValveDTO>();
        /// <summary>
        /// Snapshot of the first grid from the last load or accepted save. Modification checks,
        /// Cancel and Clean restores, the cycle-count-type comparison and warning evaluation all
        /// use it. Rows must line up index for index with the live grid.
        /// </summary>
        public ObservableCollection<ValveDTO> LstFirstGridValveDataCache = new ObservableCollection<ValveDTO>();
        public ObservableCollection<ValveDTO> LstSecondGridValveDataCache = new ObservableCollection<ValveDTO>();

        #endregion Public Members

        #region Private Members

        private ICommand _valveConfigCancelCommand;
        private ICommand _valveConfigSaveCommand;
        private ICommand _valveConfigRefreshCommand;
        private ICommand _forceOnEnabled;
        private ICommand _resetCommand;
        private ICommand _cycleWarningCommand;

        private bool _forceValveEnabled;
        private bool _valveConfigEnabled = true;
        private bool _isPageActive = true;
        private bool _isConfigEnabled;
        /// <summary>
        /// Set to true when a force write is confirmed.
        /// </summary>
        public bool IsForced = false;
        /// <summary>
        /// Blocks a second refresh request. ValveConfigRefresh sets it, and Execute clears it once
        /// a response has been processed.
        /// </summary>
        public bool RestrictRefreshButton = false;
        private readonly ValveConfigManager _valveConfigManager;

        /// <summary>
        /// Holds the most recent background refresh task started after a save acknowledgement.
        /// </summary>
        public Task task = null;
        private ICommand _onDescriptionChangeCommand;
        /// <summary>
        /// Cleared by OnDescriptionChangeValidation when any description clashes.
        /// IsValveDataInvalid then blocks every save until a later change clears the clash.
        /// </summary>
        private bool _isValidDescription = true;

        #endregion Private Members

        #region Constructor


        public ValveConfigViewModel()
        {
            _valveConfigManager = new ValveConfigManager();
            Validator.IsValid = false;
            // The handler is subscribed to a static event on ValveDTO, so it serves every ValveDTO
            // instance.
            ValveDTO.StringReturnEvent += ValveDTO_StringReturnEvent;
        }

        /// <summary>
        /// Turns a pair of validation codes from a ValveDTO into a localized message. The first
        /// item names the field, for example CycleLimit, and the second names the failed rule, for
        /// example 2. Returns an empty string when Data is empty or the pair is not recognised.
        /// </summary>
        private string ValveDTO_StringReturnEvent(object sender, ValveEventArgs args)
        {
            var retString = string.Empty;
            if (args.Data.Count > 0)
            {
                if (args.Data[0] == "ChanDescription_20" && args.Data[1] == "isDescriptionValid")
                {
                    retString = LanguageHandlerService.GetValue("wng_Msg_Validation_Empty");
                }
                else if (args.Data[0] == "ChanDescription_20" && args.Data[1] == "IsDescriptionExist")
                {
                    retString = LanguageHandlerService.GetValue("wng_Msg_DescAvailable");
                }
                else if (args.Data[0] == "CycleLimit" && args.Data[1] == "1")
                {
                    retString = LanguageHandlerService.GetValue("wng_Msg_Validation_CycleLimit_1");
                }
                else if (args.Data[0] == "CycleLimit" && args.Data[1] == "2")
                {
                    retString = LanguageHandlerService.GetValue("wng_Msg_Validation_CycleLimit_2");
                }
                else if (args.Data[0] == "CycleLimit" && args.Data[1] == "3")
                {
                    retString = LanguageHandlerService.GetValue("wng_Msg_Validation_CycleLimit_3");
                }
                else
                {
                    retString = string.Empty;
                }
            }
            return retString;
        }

        #endregion Constructor

        #region Properties

        public ObservableCollection<ValveDTO> FirstGridValveDataList
        {
            get
            {
                return _lstFirstGridValveData;
            }
            set
            {
                _lstFirstGridValveData = value;
                NotifyPropertyChanged("FirstGridValveDataList");
            }
        }

        public ObservableCollection<ValveDTO> SecondGridValveDataList
        {
            get
            {
                return _lstSecondGridValveData;
            }
            set
            {
                _lstSecondGridValveData = value;
                NotifyPropertyChanged("SecondGridValveDataList");
            }
        }

        public bool ForceValveEnabled
        {
            get
            {
                return _forceValveEnabled;
            }
            set
            {
                _forceValveEnabled = value;
                NotifyPropertyChanged("ForceValveEnabled");
            }
        }

        public bool ValveConfigEnabled
        {
            get
            {
                return _valveConfigEnabled;
            }
            set
            {
                _valveConfigEnabled = value;
                NotifyPropertyChanged("ValveConfigEnabled");
            }
        }

        public ICommand ValveConfigSaveCommand
        {
            get
            {
                // Each command is created on its first get and the same instance is returned
                // afterwards.
                return _valveConfigSaveCommand ?? (_valveConfigSaveCommand = new RelayCommand(
                                                    obj =>
                                                    {
                                                        ValveConfigSave();
                                                    }));
            }
        }

        public ICommand ValveConfigCancelCommand
        {
            get
            {
                return _valveConfigCancelCommand ?? (_valveConfigCancelCommand = new RelayCommand(
                                 obj =>
                                 {
                                     ValveConfigCancel();
                                 }));
            }
        }

        public ICommand ValveConfigRefreshCommand
        {
            get
            {
                // ValveConfigRefresh is also called directly from the task started in
                // CheckValveSaveStatus, not only through this command.
                return _valveConfigRefreshCommand ?? (_valveConfigRefreshCommand = new RelayCommand(ValveConfigRefresh));
            }
        }

        public ICommand ForceONEnabled
        {
            get
            {
                return _forceOnEnabled ?? (_forceOnEnabled = new RelayCommand(
                                                          param =>
                                                          {
                                                              // The command parameter is expected to be the
                                                              // ValveDTO row whose force button was pressed. The
                                                              // cast in ForceValve throws for any other type, and
                                                              // that exception is logged.
                                                              ForceValve(param);
                                                          }));
            }
        }

        public ICommand ResetCommand
        {
            get
            {
                return _resetCommand ?? (_resetCommand = new RelayCommand(Reset));
            }
        }

        public ICommand CycleWarningCommand
        {
            get
            {
                return _cycleWarningCommand ?? (_cycleWarningCommand = new RelayCommand(DisplayWarning));
            }
        }


        public ICommand OnDescriptionChangeCommand
        {
            get
            {
                return _onDescriptionChangeCommand ?? (_onDescriptionChangeCommand = new RelayCommand(
                                                          param =>
                                                          {
                                                              // Re-runs the uniqueness check over both grids
                                                              // whenever a description changes, so the result is
                                                              // ready before the user saves.
                                                              OnDescriptionChangeValidation();
                                                          }));
            }
        }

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

        #endregion Properties

        #region Private Methods

        /// <summary>
        /// Filters the shared payload list down to its ValveDTO entries, keeping their order, and
        /// splits them across the two grids. Any exception is logged and the grids keep their
        /// previous contents.
        /// </summary>
        public void AssignData()
        {
            try
            {
                List<ValveDTO> lstValveData = SerialComManager.Instance.LstObjPayload.Where(x => x.ConfigData.GetType() == typeof(ValveDTO)).Select(x => x.ConfigData).Cast<ValveDTO>().ToList();
                AssignValues(ref lstValveData);
            }
            catch (Exception ex)
            {
                Log.Instance.Log(NLog.LogLevel.Error, ex);
            }
        }

        private void AssignValues(ref List<ValveDTO> lstValveData)
        {
            // Integer division halves the list. For 33 entries valveCount is 16, so the first grid
            // gets items 0 to 15, the second gets 16 to 31, and the last item is not shown.
            var valveCount = lstValveData.Count / 2;
            List<ValveDTO> lstFirstGrid = lstValveData.Take(valveCount).ToList();
            List<ValveDTO> lstSecondGrid = lstValveData.Skip(valveCount).Take(valveCount).ToList();

            AssignValuesInList(ref lstFirstGrid, ref _lstFirstGridValveData);
            AssignValuesInList(ref lstSecondGrid, ref _lstSecondGridValveData);
        }

        /// <summary>
        /// Both branches replace the grid field that was passed by ref. Only the second branch
        /// raises change notifications, and it raises them for both grid properties because it
        /// cannot tell which grid it was given.
        /// </summary>
        private void AssignValuesInList(ref List<ValveDTO> lstPayloadData, ref ObservableCollection<ValveDTO> lstValveGridData)
        {
            if (lstValveGridData.Count == 0)
            {
                lstValveGridData = new ObservableCollection<ValveDTO>(lstPayloadData);
            }
            else
            {
                lstValveGridData = new ObservableCollection<ValveDTO>(lstPayloadData);
                NotifyPropertyChanged("FirstGridValveDataList");
                NotifyPropertyChanged("SecondGridValveDataList");
            }
        }

        private void ForceValve(object param)
        {
            var forceValveItem = (ValveDTO)param;
            try
            {
                // While the valve reboot flag is set, only a warning is shown and nothing is
                // written.
                if (!Constants.ValveRebootStatus)
                {
                    ForceOnCallMethod();
                    // Keeps the session alive while the two confirmation dialogs are open. Every
                    // answer stops the timer again.
                    MasterViewViewModel.Instance.StartSessionActiveTimer();
                    if (CustomMessageBox.Show(LanguageHandlerService.GetValue("msg_Warning"), LanguageHandlerService.GetValue("wng_Msg_Actuation"), MessageBoxButton.OKCancel, CustomMessageBox.MessageBoxImage.Warning, CustomMessageBox.MessageBoxAlignment.Center) == MessageBoxResult.OK)
                    {
                        if (CustomMessageBox.Show(LanguageHandlerService.GetValue("msg_Warning"), LanguageHandlerService.GetValue("wng_Msg_Force"), MessageBoxButton.YesNo, CustomMessageBox.MessageBoxImage.Question, CustomMessageBox.MessageBoxAlignment.Manual) == MessageBoxResult.Yes)
                        {
                            MasterViewViewModel.Instance.StopSessionActiveTimer();
                            IsForced = true;
                            MasterViewViewModel.Instance.ShowProgress();
                            // Action_ValveForceNew matches neither topic that Execute tests, so
                            // the response to this write takes Execute's default path, which
                            // reloads and re-snapshots both grids.
                            SerialComManager.Instance.ActionName = LanguageHandlerService.GetValue("Action_ValveForceNew");
                            _valveConfigManager.WriteForceValue(ref forceValveItem);
                        }
                        else
                        {
                            MasterViewViewModel.Instance.StopSessionActiveTimer();
                            ForceOnCompletedMethod();
                        }
                    }
                    else
                    {
                        MasterViewViewModel.Instance.StopSessionActiveTimer();
                        ForceOnCompletedMethod();
                    }
                }
                else
                {
                    CustomMessageBox.Show(LanguageHandlerService.GetValue("wng_Msg_ValveBoot"), MessageBoxButton.OK, CustomMessageBox.MessageBoxImage.Warning);
                }
            }
            catch (Exception ex)
            {
                Log.Instance.Log(NLog.LogLevel.Error, ex);
            }
        }

        /// <summary>
        /// Rebuilds both caches from clones of the live rows, making the current grid contents the
        /// new baseline. Clearing first keeps the cache indexes aligned with the grids.
        /// </summary>
        public void CloneCurrentData()
        {
            LstFirstGridValveDataCache.Clear();
            LstSecondGridValveDataCache.Clear();
            foreach (ValveDTO item in FirstGridValveDataList)
            {
                LstFirstGridValveDataCache.Add((ValveDTO)item.Clone());
            }

            foreach (ValveDTO item in SecondGridValveDataList)
            {
                LstSecondGridValveDataCache.Add((ValveDTO)item.Clone());
            }
        }

        /// <summary>
        /// The reverse of CloneCurrentData. The live collections are cleared and refilled in place,
        /// so bound views see the change without a property notification. Cloning again keeps later
        /// edits from changing the cache.
        /// </summary>
        private void CloneCachedData()
        {
            _lstFirstGridValveData.Clear();
            _lstSecondGridValveData.Clear();
            foreach (ValveDTO item in LstFirstGridValveDataCache)
            {
                FirstGridValveDataList.Add((ValveDTO)item.Clone());
            }

            foreach (ValveDTO item in LstSecondGridValveDataCache)
            {
                SecondGridValveDataList.Add((ValveDTO)item.Clone());
            }
        }

        private void ValveConfigSave()
        {
            try
            {
                // IsValveDataInvalid returns true when a row fails, so the negation here means "no
                // row failed".
                if (!IsValveDataInvalid())
                {
                    // Compares live rows with the cached baseline. When nothing differs, the user
                    // is told, the status bar is updated and listeners get the callback without
                    // any write.
                    if (_valveConfigManager.IsModifiedDataExist(ref _lstFirstGridValveData, ref LstFirstGridValveDataCache, ref _lstSecondGridValveData, ref LstSecondGridValveDataCache))
                    {
                        SaveValveConfiguration();
                    }
                    else
                    {
                        Constants.StatusBarStatus = LanguageHandlerService.GetValue("msg_Nodataismodified");
                        CustomMessageBox.Show(LanguageHandlerService.GetValue("msg_Nodataismodified"), MessageBoxButton.OK, CustomMessageBox.MessageBoxImage.Information);
                        CallBack();
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Instance.Log(NLog.LogLevel.Error, ex, ex.Message);
            }
        }

        /// <summary>
        /// Stops at the first row with an empty description, a cycle limit of 0 or above 20000000,
        /// or while any description clash is recorded. Only one error dialog is shown. If an
        /// exception is thrown, it is logged and the method returns false.
        /// </summary>
        private bool IsValveDataInvalid()
        {
            try
            {
                foreach (ValveDTO item in FirstGridValveDataList)
                {
                    if (item.ChanDescription_20 == "" ||item.CycleLimit > 20000000 ||
                        item.CycleLimit == 0 ||
                        !_isValidDescription)
                    {
                        CustomMessageBox.Show(LanguageHandlerService.GetValue("err_Msg_ValidationError"), MessageBoxButton.OK, CustomMessageBox.MessageBoxImage.Error);
                        return true;
                    }
                }

                foreach (ValveDTO item in SecondGridValveDataList)
                {
                    if (item.ChanDescription_20 == "" || item.CycleLimit > 20000000 ||
                        item.CycleLimit == 0 ||
                        !_isValidDescription)
                    {
                        CustomMessageBox.Show(LanguageHandlerService.GetValue("err_Msg_ValidationError"), MessageBoxButton.OK, CustomMessageBox.MessageBoxImage.Error);
                        return true;
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Instance.Log(NLog.LogLevel.Error, ex, ex.Message);
            }

            return false;
        }

        private void SaveValveConfiguration()
        {
            try
            {
                bool isCycleCountTypeChanged = false;
                // Walks the first grid's count but also indexes the second grid and both caches at
                // the same index, so all four lists must have at least that many rows.
                for (int i = 0; i < FirstGridValveDataList.Count; i++)
                {
                    if (_lstFirstGridValveData[i].CycleCountType !=
                        LstFirstGridValveDataCache[i].CycleCountType ||
                        _lstSecondGridValveData[i].CycleCountType !=
                        LstSecondGridValveDataCache[i].CycleCountType)
                    {
                        isCycleCountTypeChanged = true;
                        break;
                    }
                }

                if (isCycleCountTypeChanged)
                {
                    // Changing a cycle count type needs an extra confirmation. The dialog text
                    // says the cycle count will be reset.
                    if (CustomMessageBox.Show("Save", LanguageHandlerService.GetValue("wng_Msg__CycleCount_Reset"), MessageBoxButton.YesNo, CustomMessageBox.MessageBoxImage.Question, CustomMessageBox.MessageBoxAlignment.Center, LanguageHandlerService.GetValue("wng_Msg_Force")) == MessageBoxResult.Yes)
                    {
                        MasterViewViewModel.Instance.StopSessionActiveTimer();
                        MasterViewViewModel.Instance.ShowProgress();
                        SerialComManager.Instance.ActionName = LanguageHandlerService.GetValue("Action_ValveConfigSave");
                        // Sends everything in the manager's LstData as one parameter write
                        // request. Both manager lists are then cleared and the current grids
                        // become the baseline before any acknowledgement arrives.
                        SerialComManager.Instance.SendWriteCommand(ref _valveConfigManager.LstData, Enums.CMDID.PARAM_WRITE_REQUEST);
                        _valveConfigManager.LstData.Clear();
                        _valveConfigManager.LstModifiedData.Clear();
                        CloneCurrentData();
                    }
                    else
                    {
                        _valveConfigManager.LstData.Clear();
                        _valveConfigManager.LstModifiedData.Clear();
                        // Declining restores both grids from the cache, which discards every
                        // pending edit and not just the cycle count type change.
                        CloneCachedData();
                    }
                }
                else
                {
                    MasterViewViewModel.Instance.StopSessionActiveTimer();
                    MasterViewViewModel.Instance.ShowProgress();
                    SerialComManager.Instance.ActionName = LanguageHandlerService.GetValue("Action_ValveConfigSave");
                    SerialComManager.Instance.SendWriteCommand(ref _valveConfigManager.LstData, Enums.CMDID.PARAM_WRITE_REQUEST);
                    _valveConfigManager.LstData.Clear();
                    _valveConfigManager.LstModifiedData.Clear();
                    CloneCurrentData();
                }
            }
            catch (Exception ex)
            {
                Log.Instance.Log(NLog.LogLevel.Error, ex, ex.Message);
            }
        }

        private void ValveConfigCancel()
        {
            try
            {
                SerialComManager.Instance.ActionName = LanguageHandlerService.GetValue("Action_ValveConfigSave");
                // The manager lists are cleared before comparing, so a confirmed cancel leaves
                // nothing pending. CallBack is raised whether or not the user confirms.
                _valveConfigManager.LstData.Clear();
                _valveConfigManager.LstModifiedData.Clear();
                if (_valveConfigManager.IsModifiedDataExist(ref _lstFirstGridValveData, ref LstFirstGridValveDataCache, ref _lstSecondGridValveData, ref LstSecondGridValveDataCache))
                {
                    if (CustomMessageBox.Show(LanguageHandlerService.GetValue("msg_CancelConfirmation"), MessageBoxButton.YesNo, CustomMessageBox.MessageBoxImage.Warning) == MessageBoxResult.Yes)
                    {
                        CloneCachedData();
                        _valveConfigManager.LstData.Clear();
                        _valveConfigManager.LstModifiedData.Clear();
                        PortConfigViewModel.CancelStatusUpdate();
                    }
                }
                else
                { PortConfigViewModel.NoDataModifiedStatus(); }
                CallBack();
            }
            catch (Exception ex)
            {
                Log.Instance.Log(NLog.LogLevel.Error, ex, ex.Message);
            }
        }

        private void ValveConfigRefresh()
        {
            try
            {
                // The guard stays set until Execute handles a response, so repeated clicks send
                // only one read.
                if (!RestrictRefreshButton)
                {
                    RestrictRefreshButton = true;
                    SerialComManager.Instance.ActionName = LanguageHandlerService.GetValue("Action_ValveConfigRefresh");
                    _valveConfigManager.ReadValveData();
                }
            }
            catch (Exception ex)
            {
                Log.Instance.Log(NLog.LogLevel.Error, ex);
            }
        }

        public void Reset()
        {
        }

        /// <summary>
        /// Handles a response whose topic is compared with localized action names. A save topic
        /// only checks the acknowledgement. A refresh topic releases the poll gate and falls
        /// through. Every other topic reloads as well. AssignData must run before CloneCurrentData
        /// so the caches match the new rows. DisplayWarning must run after it, because warnings
        /// compare each row with its cache entry.
        /// </summary>
        public void Execute(ref DataEventArgs args)
        {
            if (args.Topic == LanguageHandlerService.GetValue("Action_ValveConfigSave"))
            {
                CheckValveSaveStatus(ref args);
                return;
            }
            if (args.Topic == LanguageHandlerService.GetValue("Action_ValveConfigRefresh"))
            {
                MasterViewViewModel.Instance._blnIsPollInprogress = false;
                // Opens the gate that was reset in CheckValveSaveStatus before the follow-up
                // refresh, and clears the poll-in-progress flag together with it.
                MasterViewViewModel.Instance.commandGate.Set();
            }
            AssignData();
            CloneCurrentData();
            DisplayWarning();
            RestrictRefreshButton = false;
            MasterViewViewModel.Instance.StartSessionActiveTimer();
        }

        private void CheckValveSaveStatus(ref DataEventArgs args)
        {
            try
            {
                if (args.LstAckPayload != null && args.LstAckPayload.Count > 0)
                {
                    // First throws when no frame carries the valve object code. That exception is
                    // caught and logged, so no status, refresh or callback follows.
                    var ackOrNackFrame = args.LstAckPayload.First(x => x.ObjCode == (int)Enums.ConfigurationObject.VALVE);
                    if (ackOrNackFrame != null && ackOrNackFrame.AckOrNack == (byte)Enums.ACKNACK.ACK)
                    {
                        StatusViewModel.SaveStatusAck();
                    }
                    else
                    {
                        StatusViewModel.SaveStatusNack(ackOrNackFrame);
                    }

                    // Runs on a background task: it marks a poll in progress and closes
                    // commandGate before requesting a refresh. The refresh response reopens the
                    // gate in Execute.
                    Action action = () =>
                    {
                        MasterViewViewModel.Instance._blnIsPollInprogress = true;
                        MasterViewViewModel.Instance.commandGate.Reset();
                        ValveConfigRefresh();
                    };
                    task = new Task(action);
                    task.Start();
                }
                else
                {
                    // With no acknowledgement frames, only the session timer is restarted, and the
                    // grids keep their saved values as the baseline.
                    MasterViewViewModel.Instance.StartSessionActiveTimer();
                }
                CallBack();
            }
            catch (Exception ex)
            {
                Log.Instance.Log(NLog.LogLevel.Error, ex, ex.Message);
            }
        }

        /// <summary>
        /// Indexes the cache lists in step with the grids, so each cache must hold at least as many
        /// rows as its grid.
        /// </summary>
        public void DisplayWarning()
        {
            for (int i = 0; i < FirstGridValveDataList.Count; i++)
            {
                WarningDisplayValidation(FirstGridValveDataList[i], LstFirstGridValveDataCache[i]);
            }
            for (int i = 0; i < SecondGridValveDataList.Count; i++)
            {
                WarningDisplayValidation(SecondGridValveDataList[i], LstSecondGridValveDataCache[i]);
            }
        }

        /// <summary>
        /// Shows a warning only when alarms are enabled. Because &amp;&amp; binds tighter than ||,
        /// the two cache-equality checks apply only to the up-counter case. For example, a down
        /// counter at count 0 always warns. An up counter with limit 1000 warns at count 3000,
        /// since 3000 % 1000 is 0, but only if its type and limit still match the cache.
        /// </summary>
        private void WarningDisplayValidation(ValveDTO item, ValveDTO itemCache)
        {
            try
            {
                if (item.AlarmMode == (short)Enums.ENABLEDISABLEMODE.ENABLE)
                {
                    item.Warning = false;
                    if (item.CycleCountType == (uint)Enums.CYCLECOUNTTYPE.UPCOUNTER || item.CycleCountType == (uint)Enums.CYCLECOUNTTYPE.DOWNCOUNTER)
                    {
                        if (item.CycleLimit > 10000000)
                        {
                            item.Warning = false;
                        }
                    }
                    if (((item.CycleCountType == (uint)Enums.CYCLECOUNTTYPE.DOWNCOUNTER) && (item.CycleCount == 0))
                        || ((item.CycleCountType == (uint)Enums.CYCLECOUNTTYPE.UPCOUNTER) && (item.CycleCount != 0) && ((item.CycleCount % item.CycleLimit) == 0))
                        && (item.CycleCountType == itemCache.CycleCountType) && (item.CycleLimit == itemCache.CycleLimit))
                    {
                        item.Warning = true;
                    }
                }
                else
                {
                    item.Warning = false;
                }
            }
            catch (Exception ex)
            {
                Log.Instance.Log(NLog.LogLevel.Error, ex, ex.Message);
            }
        }

        /// <summary>
        /// Marks a description as not unique if it matches another row in its own grid or any row
        /// in the other grid. Comparison is exact and case-sensitive. The result is kept in
        /// _isValidDescription, which IsValveDataInvalid reads at save time. Each grid is assumed to
        /// hold at least 16 valves, and only the first 16 are checked.
        /// </summary>
        private void OnDescriptionChangeValidation()
        {
            try
            {
                // Every row starts marked as unique. Only clashes found in the loops below clear
                // the flag.
                _isValidDescription = true;
                for (int i = 0; i < 16; i++)
                {
                    FirstGridValveDataList[i].IsDescriptionExist = true;
                    SecondGridValveDataList[i].IsDescriptionExist = true;
                }

                for (int i = 0; i < 16; i++)
                {
                    for (int j = 0; j < 16; j++)
                    {
                        // Same-grid matches skip the row itself through i != j. Cross-grid matches
                        // need no such check, so a first[2] of Pump and a second[5] of Pump are
                        // both flagged.
                        if ((FirstGridValveDataList[i].ChanDescription_20 == FirstGridValveDataList[j].ChanDescription_20 && i != j)
                            || FirstGridValveDataList[i].ChanDescription_20 == SecondGridValveDataList[j].ChanDescription_20)
                        {
                            FirstGridValveDataList[i].IsDescriptionExist = false;
                        }
                    }
                }

                for (int i = 0; i < 16; i++)
                {
                    for (int j = 0; j < 16; j++)
                    {
                        if ((SecondGridValveDataList[i].ChanDescription_20 == SecondGridValveDataList[j].ChanDescription_20 && i != j)
                            || SecondGridValveDataList[i].ChanDescription_20 == FirstGridValveDataList[j].ChanDescription_20)
                        {
                            SecondGridValveDataList[i].IsDescriptionExist = false;
                        }
                    }
                }

                // These scans cover every row, while the pairwise loops cover only the first 16.
                // Any row beyond the sixteenth contributes whatever flag it last held.
                foreach (ValveDTO item in FirstGridValveDataList)
                {
                    if (!item.IsDescriptionExist)
                    {
                        _isValidDescription = false;
                      break;
                    }
                }

                foreach (ValveDTO item in SecondGridValveDataList)
                {
                    if (!item.IsDescriptionExist)
                    {
                        _isValidDescription = false;
                      break;
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Instance.Log(NLog.LogLevel.Error, ex);
            }

        }

        /// <summary>
        /// Lets other classes raise a change notification for a property of this view model by
        /// name.
        /// </summary>
        internal void NotifyProperty(string strListName)
        {
            NotifyPropertyChanged(strListName);
        }

        private void CallBack()
        {
            // Copying the delegate to a local means an unsubscribe between the null check and the
            // call cannot leave the handler null.
            var handler = ValveSaveStatus;
            if (handler != null)
            {
                handler(this, null);
            }
        }

        private void ForceOnCallMethod()
        {
            var handler = ForceOnCall;
            if (handler != null)
            {
                handler(this, null);
            }
        }

        private void ForceOnCompletedMethod()
        {
            var handler = ForceOnCompleted;
            if (handler != null)
            {
                handler(this, null);
            }
        }

        #endregion Private Methods


        /// <summary>
        /// Returns false only when unsaved changes exist, the reconnect flag is set and the user
        /// declines to discard them. Otherwise it stops the session timer and returns true. The
        /// manager lists are cleared before the comparison and again after a confirmed discard.
        /// </summary>
        public bool Clean()
        {
            _valveConfigManager.LstModifiedData.Clear();
            _valveConfigManager.LstData.Clear();
            // The prompt appears only when both conditions hold. With the reconnect flag unset,
            // modified data is dropped without asking.
            if ((_valveConfigManager.IsModifiedDataExist(ref _lstFirstGridValveData, ref LstFirstGridValveDataCache, ref _lstSecondGridValveData, ref LstSecondGridValveDataCache)) && Fieldbus.Common.Common.Constants.IsReconnected)
            {
                if (CustomMessageBox.Show("", LanguageHandlerService.GetValue("err_Msg_ChangesNotSaved"), MessageBoxButton.YesNo, CustomMessageBox.MessageBoxImage.Question, CustomMessageBox.MessageBoxAlignment.Center, LanguageHandlerService.GetValue("wng_Msg_Force")) == MessageBoxResult.Yes)
                {
                    _valveConfigManager.LstData.Clear();
                    _valveConfigManager.LstModifiedData.Clear();
                    MasterViewViewModel.Instance.StopSessionActiveTimer();
                    return true;
                }
                else
                {
                    return false;
                }
            }
            MasterViewViewModel.Instance.StopSessionActiveTimer();
            return true;
        }
    }
}
