/*
 * Runs the force-mode page. A one-second timer starts a background worker that asks the status
 * manager for a periodic poll, and replies are handed to Execute. Execute routes on the reply
 * topic to refresh the valve, DO and I/O child view models, apply a forced DO or valve toggle,
 * finish a force exit or check a password save. Requests and replies are paired by the localized
 * action names written to SerialComManager.Instance.ActionName before each send and compared with
 * args.Topic in Execute. IsPollInProgress, the master's poll flag and its commandGate are set when
 * a poll starts and cleared when its reply is handled, so ticks skip while a poll is outstanding
 * and a force exit can wait for it. Leaving the page goes through Clean, which may ask whether to
 * clear forced outputs and then sends the clear write on a task.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Collections.ObjectModel;
using System.Windows.Input;
using System.Windows.Threading;
using System.Windows;
using Fieldbus.Common.Common;
using Fieldbus.ConfigurationManager;
using Fieldbus.Configuration.View.CommonControls;
using Fieldbus.Configuration.ViewModel.CommonControlsViewModel;
using Fieldbus.CommunicationManager;
using Fieldbus.DAL;
using Fieldbus.DAL.DTO;
using Fieldbus.DAL.Constants;
using static Fieldbus.DAL.Constants.Enums;
using NLog;
using Constants = Fieldbus.Common.Common.Constants;
using Fieldbus.LogUtility;
using Fieldbus.Configuration.LanguageResource;

namespace Fieldbus.Configuration.ViewModel
{
	public class ForceModeViewModel : ViewModelBase, IViewModel
	{
		#region declaration

		/// <summary>
		/// Builds and sends the poll and force-clear requests; its LstData and LstModifiedData are
		/// emptied by ClearForcedConfig before the restore calls.
		/// </summary>
		private readonly StatusViewManager _statusViewManager = new StatusViewManager();
		/// <summary>
		/// Public so callers can stop and start polling. ForceOn_Call, Toggle and Clean stop it.
		/// ForceOn_Completed, VerifyACKData, the login event and the initial-load branch of Execute
		/// start it.
		/// </summary>
		public readonly DispatcherTimer PeriodicUpDateTimer = new DispatcherTimer();
		/// <summary>
		/// Raised by CallBack with null event data from the DO and valve force reply handlers and
		/// from AssignPeriodicData.
		/// </summary>
		public event EventHandler StatusForceStatus;

		private bool _forceModeEnabled = true;
		/// <summary>
		/// True by default; while true, Clean allows leaving without calling ClearForcedConfig, and
		/// ReleaseDeviceControl does nothing.
		/// </summary>
		private bool _isDeviceInUse = true;
		private bool _isLoggedIn;
		private bool _isLoggedInEnable;
		ICommand _toggleCommand;

		private LoginViewModel _messageBoxControlViewModel;
        private ValveConfigViewModel _valveStatusControlViewModel;
        private PortConfigViewModel _deviceStatusControlViewModel;
        private LoadControllerModuleViewModel _loadControllerModuleControlViewModel;

        private ObservableCollection<LEDStatus> _lstSystemLEDs;

        private ObservableCollection<LEDStatus> _lstCommLEDs;
		private bool _isPageActive = true;
		/// <summary>
		/// When true, the initial-load branch of Execute skips caching DO data and cloning valve
		/// data.
		/// </summary>
		public bool IsStatusScreen = false;
		/// <summary>
		/// Runs _worker_DoWork off the UI thread; the timer tick starts it only when it is not
		/// already busy.
		/// </summary>
		private readonly BackgroundWorker _worker;

		/// <summary>
		/// Set by _worker_DoWork and cleared by Execute after its branches and by
		/// ForceOn_Completed; while true, worker runs start no new poll.
		/// </summary>
		public bool IsPollInProgress = false;
		/// <summary>
		/// True from the moment the user confirms the force-clear prompt until the exit reply is
		/// handled; false when the prompt is declined.
		/// </summary>
		public bool blnIsWait = false;
		/// <summary>
		/// Result of CheckForceValues; decides whether ClearForcedConfig shows the clear prompt.
		/// </summary>
		public bool IsForced = false;
		/// <summary>
		/// Task that sends the clear-force write, replaced each time the user confirms the prompt
		/// in ClearForcedConfig.
		/// </summary>
		public Task task;

		/// <summary>
		/// Set by Clean when the page may be left, and cleared again when the initial load
		/// completes in Execute.
		/// </summary>
		public bool isForcePageClosed = false;

		#endregion
		#region constructor

		/// <summary>
		/// Event handlers are attached to the child view models created here; the property setters
		/// do not rewire them if a child is replaced later. Valve force and port save requests both
		/// stop polling, but only the valve view model reports completion back; DO completion is
		/// signalled from AssignForceValue.
		/// </summary>
		public ForceModeViewModel()
		{
			ValveStatusControlViewModel = new ValveConfigViewModel();
			DeviceStatusControlViewModel = new PortConfigViewModel();
            LoadControllerModuleControlViewModel = new LoadControllerModuleViewModel();

			_worker = new BackgroundWorker();
			_worker.DoWork += (sender, e) => _worker_DoWork();
			PeriodicUpDateTimer.Tick += PeriodicUpDateTimerTick;
			// One tick every 1000 ms, so a poll is attempted once per second.
			PeriodicUpDateTimer.Interval = new TimeSpan(0, 0, 0, 0, 1000);
			ValveStatusControlViewModel.ForceOnCall += ForceOn_Call;
			ValveStatusControlViewModel.ForceOnCompleted += ForceOn_Completed;
			DeviceStatusControlViewModel.PortSaveCall += ForceOn_Call;
		}

		#endregion
		#region Asynchronous call

		//Auto Update timer Tick
		private void PeriodicUpDateTimerTick(object sender, EventArgs e)
		{
			// RunWorkerAsync throws if the worker is still running, so a tick during a running
			// DoWork is skipped.
			if(!_worker.IsBusy)
			{
				_worker.RunWorkerAsync();
			}
		}
        /// <summary>
        /// Method to poll Force mode data
        /// </summary>
		private void _worker_DoWork()
		{
			// A worker run does nothing while the previous poll reply has not yet been handled by
			// Execute.
			if(!IsPollInProgress)
			{
               
				IsPollInProgress = true;
				MasterViewViewModel.Instance._blnIsPollInprogress = true;
				// Resetting the master's gate lets ClearForcedConfig wait for this poll; Execute
				// sets it again once the poll data is assigned.
				MasterViewViewModel.Instance.commandGate.Reset();
				// This action name is what Execute later compares with the reply topic, routing
				// the reply to the periodic-poll branch.
				SerialComManager.Instance.ActionName = LanguageHandlerService.GetValue("Action_ForceModePeriodicDIPoll");
				Log.Instance.Log(LogLevel.Info, "Force mode periodic polling Started");
				_statusViewManager.PeriodicUpdate();
			}
		}

		/// <summary>
		/// Handler for the valve ForceOnCall and port PortSaveCall events: stops polling so no
		/// periodic read is issued while the write is pending; failures are only logged.
		/// </summary>
		private void ForceOn_Call(object sender, EventArgs e)
		{
			try
			{
				if(PeriodicUpDateTimer!=null)
				PeriodicUpDateTimer.Stop();
			}
			catch(Exception exc)
			{
				Log.Instance.Log(LogLevel.Error, exc, exc.Message);
			}
		}

		/// <summary>
		/// Resumes polling after a force write and clears IsPollInProgress so the next tick can
		/// start a poll. Called by the valve event and directly after DO and valve force replies.
		/// </summary>
		private void ForceOn_Completed(object sender, EventArgs e)
		{
			try
			{
				PeriodicUpDateTimer.Start();
				IsPollInProgress = false;
			}
			catch(Exception exc)
			{
				Log.Instance.Log(LogLevel.Error, exc, exc.Message);
			}
        }

        #endregion
        #region Convenience properties

        public bool ForceModeEnabled
		{
			get { return _forceModeEnabled; }
			set
			{
				_forceModeEnabled = value;
				NotifyPropertyChanged("ForceModeEnabled");
			}
		}

		public bool IsDeviceInUse
		{
			get { return _isDeviceInUse; }
			set
			{
				_isDeviceInUse = value;
				NotifyPropertyChanged("IsDeviceInUse");
			}
		}

        public ObservableCollection<LEDStatus> LstSystemLEDs
        {
            get { return _lstSystemLEDs; }
            set
            {
                _lstSystemLEDs = value;
                NotifyPropertyChanged("LstSystemLEDs");
            }
        }

        public ObservableCollection<LEDStatus> LstCommLEDs
        {
            get
            {
                return _lstCommLEDs;
            }
            set
            {
                _lstCommLEDs = value;
                NotifyPropertyChanged("LstCommLEDs");
            }
        }

        public bool IsLoggedIn
        {
            get { return _isLoggedIn; }
            set
            {
                _isLoggedIn = value;
                NotifyPropertyChanged("IsLoggedIn");
            }
        }

        public bool IsLoggedInEnable
        {
            get { return _isLoggedInEnable; }
            set
            {
                _isLoggedInEnable = value;
                NotifyPropertyChanged("IsLoggedInEnable");
            }
        }

        public ValveConfigViewModel ValveStatusControlViewModel
        {
            get { return _valveStatusControlViewModel; }
            set
            {
                _valveStatusControlViewModel = value;
                NotifyPropertyChanged("ValveStatusControlViewModel");
            }
        }

        public LoginViewModel MessageBoxControlViewModel
        {
            get { return _messageBoxControlViewModel; }
            set
            {
                _messageBoxControlViewModel = value;
                NotifyPropertyChanged("MessageBoxControlViewModel");
            }
        }

        public PortConfigViewModel DeviceStatusControlViewModel
        {
            get { return _deviceStatusControlViewModel; }
            set
            {
                _deviceStatusControlViewModel = value;
                NotifyPropertyChanged("DeviceStatusControlViewModel");
            }
        }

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
        /// Created on first read and reused afterwards; each execution calls Toggle.
        /// </summary>
        public ICommand ToggleCommand
		{
			get { return _toggleCommand ?? (_toggleCommand = new RelayCommand(() => Toggle())); }
		}

		public bool IsPageActive
		{
			get { return _isPageActive; }
			set
			{
				_isPageActive = value;
				NotifyPropertyChanged("IsPageActive");
			}
		}		
		#endregion

	    #region Method Called In Structure View

        /// <summary>
        /// Decides whether the page may be left. Returns false only when forced values exist, the
        /// connection was re-established and the user answers No; every other path, an exception
        /// included, returns true. On Yes the clear is sent on a separate task and true is returned
        /// without waiting for it.
        /// </summary>
        internal bool ClearForcedConfig()
		{
			try
			{
				blnIsWait = false;
				// Both lists are emptied before the restore calls below, so the write sent by
				// SendClearForceCommand starts from an empty LstData.
				_statusViewManager.LstModifiedData.Clear();
				_statusViewManager.LstData.Clear();
				// Refreshes IsForced from the live and cached valve and DO lists.
				CheckForceValues();
				if(IsForced && Constants.IsReconnected)
				{
					// Yes/No warning whose instruction text has its asterisks replaced by spaces;
					// the chosen restore source is read afterwards from CustomMessageBox's
					// TurnOffButton, CurrentButton and PreviousButton.
					MessageBoxResult result = CustomMessageBox.Show(LanguageHandlerService.GetValue("msg_Warning"), String.Format("{0} {1}", LanguageHandlerService.GetValue("status_Instruction_Valve_Force").Replace('*', ' '), LanguageHandlerService.GetValue("wng_Msg_Force")), MessageBoxButton.YesNo, CustomMessageBox.MessageBoxImage.Warning, CustomMessageBox.MessageBoxAlignment.Center, 0, false);
					if(result == MessageBoxResult.Yes)
					{
						blnIsWait = true;
						// Runs on a task, so the wait below blocks a pool thread rather than the
						// UI thread.
						Action action = () =>
							{
								//wait till read channel function complete
								if(MasterViewViewModel.Instance._blnIsPollInprogress)
								{
									// Waits at most 10 seconds for Execute to signal the end of
									// the running poll; after a timeout the clear is still sent.
									MasterViewViewModel.Instance.commandGate.WaitOne(new TimeSpan(0, 0, 0, 10));
								}
								// The last argument picks the restore source for valves and DOs: 0
								// for the turn-off button, 1 for current, 2 for previous. The prompt
								// starts with turn-off checked, so one of the three is set.
								if(CustomMessageBox.TurnOffButton)
								{
									// Each branch passes ToList copies of both valve grids with
									// their caches, then the DO list with its cache, and finally
									// sends one write.
									_statusViewManager.GetForcedValveData(_valveStatusControlViewModel.FirstGridValveDataList.ToList(), _valveStatusControlViewModel.LstFirstGridValveDataCache.ToList(), (short)FORCEOPTION.TURNOFF);
									_statusViewManager.GetForcedValveData(_valveStatusControlViewModel.SecondGridValveDataList.ToList(), _valveStatusControlViewModel.LstSecondGridValveDataCache.ToList(), (short)FORCEOPTION.TURNOFF);
									_statusViewManager.GetForcedDOData(_deviceStatusControlViewModel.LstDOData, _deviceStatusControlViewModel.LstDODataCache, (short)FORCEOPTION.TURNOFF);
									SendClearForceCommand();
								}
								else if(CustomMessageBox.CurrentButton)
								{
									_statusViewManager.GetForcedValveData(_valveStatusControlViewModel.FirstGridValveDataList.ToList(), _valveStatusControlViewModel.LstFirstGridValveDataCache.ToList(), (short)FORCEOPTION.CURRENT);
									_statusViewManager.GetForcedValveData(_valveStatusControlViewModel.SecondGridValveDataList.ToList(), _valveStatusControlViewModel.LstSecondGridValveDataCache.ToList(), (short)FORCEOPTION.CURRENT);
									_statusViewManager.GetForcedDOData(_deviceStatusControlViewModel.LstDOData, _deviceStatusControlViewModel.LstDODataCache, (short)FORCEOPTION.CURRENT);
									SendClearForceCommand();
								}
								else if(CustomMessageBox.PreviousButton)
								{
									_statusViewManager.GetForcedValveData(_valveStatusControlViewModel.FirstGridValveDataList.ToList(), _valveStatusControlViewModel.LstFirstGridValveDataCache.ToList(), (short)FORCEOPTION.PREVIOUS);
									_statusViewManager.GetForcedValveData(_valveStatusControlViewModel.SecondGridValveDataList.ToList(), _valveStatusControlViewModel.LstSecondGridValveDataCache.ToList(), (short)FORCEOPTION.PREVIOUS);
									_statusViewManager.GetForcedDOData(_deviceStatusControlViewModel.LstDOData, _deviceStatusControlViewModel.LstDODataCache, (short)FORCEOPTION.PREVIOUS);
									SendClearForceCommand();
								}
							};
						// Replaces any earlier task and starts it at once; returning true lets the
						// caller leave while the write proceeds.
						task = null;
                        task = new Task(action);
						task.Start();
						return true;
					}
					else
					{
						// Declining keeps the page open and sends nothing.
						blnIsWait = false;
						return false;
					}
				}
				else if(IsLoggedIn)
				{
					// With nothing forced or no reconnection, a logged-in page only disables the
					// login toggle and hands back force device mode.
					IsLoggedInEnable = false;
                    ReleaseDeviceControl();
				}
			}
			catch(Exception exc)
			{
				// Errors are logged, and the method still returns true below.
				Log.Instance.Log(LogLevel.Error, exc);
			}
			return true;
		}

		/// <summary>
		/// Sends LstData as a parameter write; the ForceExit action name routes its reply to
		/// CheckForceModeExitStatus. The progress display is shown and the session-activity timer
		/// stopped first.
		/// </summary>
		private void SendClearForceCommand()
		{
			MasterViewViewModel.Instance.ShowProgress();
			MasterViewViewModel.Instance.StopSessionActiveTimer();
			SerialComManager.Instance.ActionName = LanguageHandlerService.GetValue("Action_ForceExit");
			SerialComManager.Instance.SendWriteCommand(ref _statusViewManager.LstData, CMDID.PARAM_WRITE_REQUEST);
		}

		/// <summary>
		/// Hands back force device mode only while IsDeviceInUse is false; the DeviceModeRelease
		/// action name labels the request.
		/// </summary>
		private void ReleaseDeviceControl()
		{
			if(!IsDeviceInUse)
			{
				SerialComManager.Instance.ActionName = LanguageHandlerService.GetValue("Action_DeviceModeRelease");
				MasterViewViewModel.Instance._masterManager.ReleaseDeviceMode(DEVICEMODE.FORCE);
			}
		}

		#endregion Method Called In Structure View

		#region Method Called In Navigation

		#region Event To Close Page
		private void CallBack()
		{
			// Copying the delegate to a local before the null check keeps a concurrent unsubscribe
			// from nulling it between check and call.
			EventHandler handler = StatusForceStatus;
			if(handler != null)
				handler(this, null);
		}
		#endregion

		/// <summary>
		/// Single entry point for replies. The topic is compared with the same localized action
		/// names set before each request, and any topic matching none of them is handled as the
		/// initial load of device configuration.
		/// </summary>
		public void Execute(ref DataEventArgs args)
		{
			try
			{
				if(args.Topic == LanguageHandlerService.GetValue("Action_ForceModePeriodicDIPoll"))
				{
					Log.Instance.Log(LogLevel.Info, "Force mode periodic polling ended");
					Constants.StatusBarStatus = "";

					//Bind ForceData
					DeviceStatusControlViewModel.AssignData();
					ValveStatusControlViewModel.AssignData();
					MasterViewViewModel.Instance.IOConfigDataContext.AssignData();
					AssignPeriodicData();
					Log.Instance.Log(LogLevel.Info, "Force mode periodic polling data populated");

					// Clearing the master's poll flag and setting the gate releases a force-exit
					// task waiting in ClearForcedConfig.
					MasterViewViewModel.Instance._blnIsPollInprogress = false;
					MasterViewViewModel.Instance.commandGate.Set();
				}
				else if(args.Topic == LanguageHandlerService.GetValue("Action_DOForceNew"))
				{
					// DO force reply: applies the toggle, then frees the serial manager's
					// in-progress flag; the valve branch below does the same for valves.
					AssignForceValue(ref args);
					SerialComManager.Instance.BlnInProgress = false;
				}
				else if(args.Topic == LanguageHandlerService.GetValue("Action_ValveForceNew"))
				{
					AssignValveForceValue(ref args);
					SerialComManager.Instance.BlnInProgress = false;
				}
				else if(args.Topic == LanguageHandlerService.GetValue("Action_ForceExit"))
				{
					// Force-exit reply; IsPollInProgress is still cleared after this branch.
					CheckForceModeExitStatus(ref args);
				}
				else if(args.Topic == LanguageHandlerService.GetValue("Action_PasswordSave"))
				{
					VerifyACKData(ref args);
				}
				else
				{
					// Initial-load branch: module, DO, valve and I/O configuration are assigned
					// before the live data.
					Constants.StatusBarStatus = "";

					//Read Device Config Data
					LoadControllerModuleControlViewModel.AssignData();

                    //Assign device config data
                    DeviceStatusControlViewModel.AssignData();
					ValveStatusControlViewModel.AssignData();
					MasterViewViewModel.Instance.IOConfigDataContext.AssignData();

					// The DO cache and valve clone taken here are the caches that CheckForceValues
					// scans and ClearForcedConfig passes to the restore calls.
					if(!IsStatusScreen)
					{
						DeviceStatusControlViewModel.CacheDOData();
						ValveStatusControlViewModel.CloneCurrentData();
					}

					//Assign Force mode Live data
					AssignPeriodicData();
					// Polling begins only after this first full load.
					PeriodicUpDateTimer.Start();
					isForcePageClosed = false;
				}
				// Cleared for each topic, so the next timer tick may start a new poll.
				IsPollInProgress = false;
			}
			catch(Exception exc)
			{
				Log.Instance.Log(LogLevel.Error, exc);
			}
		}

		/// <summary>
		/// Handles the reply to the force-clear write; only the first acknowledgement frame is
		/// checked. Then a logged-in page releases force device mode; a closing app ends the BLE
		/// session when USB is not selected, or closes at once over USB; otherwise the device mode
		/// becomes RUN and a pending task is started.
		/// </summary>
		private void CheckForceModeExitStatus(ref DataEventArgs args)
		{
			try
			{
                // The wait begun by confirming the prompt ends with this reply, whatever its
                // content.
                this.blnIsWait = false;
                 if (args.LstAckPayload != null && args.LstAckPayload.Count > 0)
				{
					WriteDataResponseFrame response = args.LstAckPayload.FirstOrDefault();
					if(response.AckOrNack == (short)ACKNACK.ACK)
					{
						MasterViewViewModel.Instance.StatusBarText = LanguageHandlerService.GetValue("msg_SavedSuccessfully");
					}
					else
					{
						SaveStatusNack(response);
					}
				}

				if(IsLoggedIn)
				{
					ReleaseDeviceControl();
				}
				else
				if(Constants.IsAppClosing)
				{
                    if (!MasterViewViewModel.Instance.CommSettingsViewModel.IsUSBChecked)
					{
                        MasterViewViewModel.Instance.CloseBLESession();
					}
					else
					{
						MasterViewViewModel.Instance.CloseApp();
						return;
					}
				}
				else
				{
					MasterViewViewModel.Instance.deviceMode = DEVICEMODE.RUN;
					// Only a task that was never started is started; the exit task that sent this
					// write may still be running, and then the master's queued task is started.
					if(task != null && task.Status == TaskStatus.Created)
					{
						task.Start();
					}
					else
					{
						if(MasterViewViewModel.Instance.task != null && MasterViewViewModel.Instance.task.Status == TaskStatus.Created)
						{
							MasterViewViewModel.Instance.task.Start();
						}
					}
				}
			}
			catch(Exception exc)
			{
				Log.Instance.Log(LogLevel.Error, exc, exc.Message);
			}
		}
		/// <summary>
		/// Handles the reply to a password save set up by the login event: the SYSTEM frame's
		/// acknowledgement selects the success or error message, then the action name returns to
		/// the poll topic and polling resumes.
		/// </summary>
		private void VerifyACKData(ref DataEventArgs args)
		{
			try
			{
				if(args.LstAckPayload != null && args.LstAckPayload.Count > 0)
				{
					// First throws when no SYSTEM frame is present. The catch below logs it, and
					// polling is then not restarted.
					WriteDataResponseFrame response = args.LstAckPayload.First(x => x.ObjCode == (short)Enums.ConfigurationObject.SYSTEM);
					if(response.AckOrNack == (short)ACKNACK.ACK)
					{
						SaveStatusAck();
					}
					else
					{
						SaveStatusNack(response);
					}
				}
				SerialComManager.Instance.ActionName = LanguageHandlerService.GetValue("Action_ForceModePeriodicDIPoll");
				PeriodicUpDateTimer.Start();
			}
			catch(Exception exc)
			{
				Log.Instance.Log(LogLevel.Error, exc, exc.Message);
			}
		}

        /// <summary>
        /// Method to display Acknowledgment Status
        /// </summary>
		public static void SaveStatusAck()
		{
			// Static, so it needs no instance: status bar text plus an information box, both from
			// language resources.
			Constants.StatusBarStatus = LanguageHandlerService.GetValue("msg_SavedSuccessfully");
			CustomMessageBox.Show(LanguageHandlerService.GetValue("msg_PwdSaveSuccess"), MessageBoxButton.OK, CustomMessageBox.MessageBoxImage.Information);
		}

        /// <summary>
        /// Method to handle Negative Acknowledgment Status
        /// </summary>
        /// <param name="response"></param>
		public static void SaveStatusNack(WriteDataResponseFrame response)
		{

			// The error code is read from element 1 of ErrorCode and parsed by its string form
			// into the ErrorCode enum.
			ErrorCode error = (ErrorCode)Enum.Parse(typeof(ErrorCode), response.ErrorCode[1].ToString());
			// The enum's description is used as a resource key, so the same localized text appears
			// in the status bar and as the message body.
			Constants.StatusBarStatus = LanguageHandlerService.GetValue(Enums.GetEnumDescription(error));
			CustomMessageBox.Show(LanguageHandlerService.GetValue("err_Msg_SaveError"), 
                LanguageHandlerService.GetValue(Enums.GetEnumDescription(error)), MessageBoxButton.OK, CustomMessageBox.MessageBoxImage.Error);
		}
		#endregion

		public void EnableControls(bool isDevAccessed)
		{
			// Port radio buttons follow IsLoggedIn in both branches; only valve forcing follows
			// isDevAccessed.
			if(isDevAccessed)
			{
                PortRadioButtonEnable();
				_valveStatusControlViewModel.ForceValveEnabled = true;
			}
			else
			{
                PortRadioButtonEnable();
				_valveStatusControlViewModel.ForceValveEnabled = false;
			}
		}

		#region private Method & Function

        /// <summary>
        /// Toggle command for login/logout authentication
        /// </summary>
        public void Toggle()
        {
            try
            {
                // A new login control each time; its view model is kept in
                // _messageBoxControlViewModel so the login event handler can read it.
                var ctrlLogin = new LoginUserControl();
                _messageBoxControlViewModel = ctrlLogin.DataContext as LoginViewModel;

                // Polling stops, the flag is cleared and the login dialog is shown;
                // MsgBoxViewModel_LoginEvent sets IsLoggedIn again from the dialog's result.
                if (IsLoggedIn == true)
                {
                    PeriodicUpDateTimer.Stop();
                    IsLoggedIn = false;
                    MasterViewViewModel.Instance.StartSessionActiveTimer();

                    if (_messageBoxControlViewModel != null)
                    {
                        // The handler is attached to this control's own view model, so each new
                        // control gets exactly one subscription.
                        _messageBoxControlViewModel.LoginEvent += MsgBoxViewModel_LoginEvent;
                    }

                    // Modal: the code below runs after the dialog closes, by which time the login
                    // event may have set IsLoggedIn.
                    ctrlLogin.ShowDialog();

                    if (IsLoggedIn == true)
                    {
                        //Close login popup with session activity time-out
                        MasterViewViewModel.Instance.StopSessionActiveTimer();

                        if (MasterViewViewModel.Instance.IsConfigEnabled)
                        {
                            //Release LLI-BP access
                            MasterViewViewModel.Instance.ReleaseAccessControl();
                        }
                        else
                        {
                            //Request Device access
                            MasterViewViewModel.Instance.RequestDeviceAccess(DEVICEMODE.FORCE);
                        }
                    }
                    else
                    {
                        // Login did not succeed: port buttons follow the false IsLoggedIn and
                        // valve forcing is turned off.
                        PortRadioButtonEnable();
                        _valveStatusControlViewModel.ForceValveEnabled = false;
                    }
                }
                else
                {
                    // When not logged in, the toggle only releases access control.
                    MasterViewViewModel.Instance.ReleaseAccessControl();
                }
            }

            catch (Exception exc)
            {
                Log.Instance.Log(LogLevel.Error, exc);
            }
        }

        public void PortRadioButtonEnable()
        {
            // Module ports are enabled exactly when logged in.
            _deviceStatusControlViewModel.ModulePortEnabled = IsLoggedIn;
        }

		/// <summary>
		/// Takes the login result from the control's view model. When LoginScreenStatus is true,
		/// the session timer stops and polling restarts; otherwise the action name is set so the
		/// next reply goes to VerifyACKData, which restarts polling itself.
		/// </summary>
		private void MsgBoxViewModel_LoginEvent(object sender, EventArgs e)
		{
			IsLoggedIn = _messageBoxControlViewModel.BlnIsLoggedIn;
			if(_messageBoxControlViewModel.LoginScreenStatus)
			{
				MasterViewViewModel.Instance.StopSessionActiveTimer();
				PeriodicUpDateTimer.Start();
			}
			else
			{
                SerialComManager.Instance.ActionName = LanguageHandlerService.GetValue("Action_PasswordSave");
			}
		}

        /// <summary>
        /// Applies an acknowledged DO force: the DO frame's Instance is matched to ChannelNum, that
        /// channel is marked FORCE and its SelectedValue flips, text "0" giving 1 and anything else
        /// 0, so 0 becomes 1 and 1 becomes 0. Constants.IsForced is true only while the change is
        /// made. Whatever the acknowledgement, StatusForceStatus is raised and polling restarts.
        /// </summary>
        private void AssignForceValue(ref DataEventArgs args)
        {
            try
            {
                if (args.LstAckPayload.Count > 0)
                {
                    // First throws when no DO frame is present; the catch logs it and the callback
                    // and restart below are skipped.
                    WriteDataResponseFrame doForceResponse = args.LstAckPayload.First(x => x.ObjCode == (short)Enums.ConfigurationObject.DO);
                    if (doForceResponse.AckOrNack == (short)ACKNACK.ACK)
                    {
                        Constants.IsForced = true;
                        int lstIndex = _deviceStatusControlViewModel.LstDOData.FindIndex(x => x.ChannelNum == doForceResponse.Instance);
                        _deviceStatusControlViewModel.LstDOData[lstIndex].UserMode = (short)USERMODE.FORCE;
                        _deviceStatusControlViewModel.LstDOData[lstIndex].SelectedValue = (_deviceStatusControlViewModel.LstDOData[lstIndex].SelectedValue.ToString() == "0") ? (short)1 : (short)0;
                        _deviceStatusControlViewModel.NotifyProperty();
                        Constants.IsForced = false;
                        Constants.StatusBarStatus = LanguageHandlerService.GetValue("msg_ForceSuccess");
                    }
                    else
                    {
                        SaveStatusNack(doForceResponse);
                    }
                }

                CallBack();
                ForceOn_Completed(null, null);
            }
            catch (Exception exc)
            {
                Log.Instance.Log(LogLevel.Error, exc);
            }
        }

        /// <summary>
        /// Same flow for valves: the VALVE frame's Instance is looked up by ChanNum in both grids,
        /// and SetForceValue updates whichever grid holds it.
        /// </summary>
        public void AssignValveForceValue(ref DataEventArgs args)
        {
            try
            {
                if (args.LstAckPayload.Count > 0)
                {
                    WriteDataResponseFrame valveForceResponse = args.LstAckPayload.First(x => x.ObjCode == (short)Enums.ConfigurationObject.VALVE);
                    if (valveForceResponse.AckOrNack == (short)ACKNACK.ACK)
                    {
                        Constants.IsForced = true;
                        var firstGridIndex = _valveStatusControlViewModel.FirstGridValveDataList.ToList().FindIndex(x => x.ChanNum == valveForceResponse.Instance);
                        var secondGridIndex = _valveStatusControlViewModel.SecondGridValveDataList.ToList().FindIndex(x => x.ChanNum == valveForceResponse.Instance);
                        this.SetForceValue(firstGridIndex, secondGridIndex);
                    }
                    else
                    {
                        SaveStatusNack(valveForceResponse);
                    }
                }
                CallBack();
                ForceOn_Completed(null, null);
            }
            catch (Exception exc)
            {
                Log.Instance.Log(LogLevel.Error, exc);
            }
        }

        /// <summary>
        /// The first grid takes priority: a channel found in both grids changes only there. With -1
        /// in both, neither grid changes and no status message is set. The flip works as for DOs,
        /// "0" giving 1 and anything else 0.
        /// </summary>
        private void SetForceValue(int firstGridIndex, int secondGridIndex)
        {
            if (firstGridIndex >= 0)
            {
                _valveStatusControlViewModel.FirstGridValveDataList[firstGridIndex].UserMode = (short)USERMODE.FORCE;
                _valveStatusControlViewModel.FirstGridValveDataList[firstGridIndex].SelectedValue = (_valveStatusControlViewModel.FirstGridValveDataList[firstGridIndex].SelectedValue.ToString() == "0") ? (short)1 : (short)0;
                // Raises a change for the whole child view model so bindings to it refresh.
                NotifyPropertyChanged("ValveStatusControlViewModel");
                Constants.IsForced = false;
                Constants.StatusBarStatus = LanguageHandlerService.GetValue("msg_ValveSuccess");
            }
            else if (secondGridIndex >= 0)
            {
                _valveStatusControlViewModel.SecondGridValveDataList[secondGridIndex].UserMode = (short)USERMODE.FORCE;
                _valveStatusControlViewModel.SecondGridValveDataList[secondGridIndex].SelectedValue = (_valveStatusControlViewModel.SecondGridValveDataList[secondGridIndex].SelectedValue.ToString() == "0") ? (short)1 : (short)0;
                NotifyPropertyChanged("ValveStatusControlViewModel");
                Constants.IsForced = false;
                Constants.StatusBarStatus = LanguageHandlerService.GetValue("msg_ValveSuccess");
            }
        }

		/// <summary>
		/// IsForced becomes true when any valve in either grid or any DO, in the live list or its
		/// cache, is in FORCE mode; on an exception it keeps its previous value.
		/// </summary>
		private void CheckForceValues()
		{
			try
			{
				if(_valveStatusControlViewModel.FirstGridValveDataList.Where(x => x.UserMode == (short)USERMODE.FORCE).Count() > 0 || _valveStatusControlViewModel.LstFirstGridValveDataCache.Where(x => x.UserMode == (short)USERMODE.FORCE).Count() > 0)
				{
					IsForced = true;
				}
				else if(_valveStatusControlViewModel.SecondGridValveDataList.Where(x => x.UserMode == (short)USERMODE.FORCE).Count() > 0 || _valveStatusControlViewModel.LstSecondGridValveDataCache.Where(x => x.UserMode == (short)USERMODE.FORCE).Count() > 0)
				{
					IsForced = true;
				}
				else if(_deviceStatusControlViewModel.LstDOData.Where(x => x.UserMode == (short)USERMODE.FORCE).Count() > 0 || _deviceStatusControlViewModel.LstDODataCache.Where(x => x.UserMode == (short)USERMODE.FORCE).Count() > 0)
				{
					IsForced = true;
				}
				else
				{
					IsForced = false;
				}
			}
			catch(Exception exc)
			{
				Log.Instance.Log(LogLevel.Error, exc, exc.Message);
			}
		}

		#endregion

		public bool Clean()
		{
			// The || short-circuits, so ClearForcedConfig runs only when IsDeviceInUse is false.
			// Access control is released below for a closing app with module config checked,
			// whatever the answer; the timers stop and the page is marked closed only when leaving
			// is allowed.
			bool blnCanLeave = IsDeviceInUse || ClearForcedConfig();
			if(MasterViewViewModel.Instance.ModuleConfigChecked && Constants.IsAppClosing)
			{
				MasterViewViewModel.Instance.ReleaseAccessControl();
			}
			if(blnCanLeave)
			{
				isForcePageClosed = true;
				MasterViewViewModel.Instance.StopSessionActiveTimer();
				PeriodicUpDateTimer.Stop();
			}
			return blnCanLeave;
		}

		public void AssignPeriodicData()
		{
            // Takes the first payload whose ConfigData type equals SystemDTO exactly, so
            // subclasses do not match; First throws when none is present, leaving the caller's
            // catch to log it.
            var systemDTO =
                    (from item in SerialComManager.Instance.LstObjPayload
                     where (item.ConfigData).GetType() == typeof(SystemDTO)
                     select item.ConfigData).First() as SystemDTO;

            if (systemDTO != null)
            {
                // PLC status, password and remaining BLE time are copied into shared constants and
                // the master view model.
                Constants.PLCConnectionStatus = Convert.ToBoolean(systemDTO.PLCConnectionStatus);
                MasterViewViewModel.Instance.PLCIsChecked = Constants.PLCConnectionStatus;
                Constants.Password = systemDTO.Password_20;
                MasterViewViewModel.Instance.BLERemainingTime = systemDTO.BluetoothRemainingTime.ToString();

                // Subscribers are notified before the LEDs are recomputed.
                CallBack();

                // The LEDs are worked out by the status page's code from the SYSTEM data of this
                // reply and the last COMM data kept: the poll reads COMM, the first force read none.
                StatusViewModel statusViewModel = MasterViewViewModel.Instance._statusControlViewModel;
                statusViewModel.AssignLEDStatus();
                LstSystemLEDs = statusViewModel.LstSystemLEDs;
                LstCommLEDs = statusViewModel.LstCommLEDs;
            }
		}
	}
}
