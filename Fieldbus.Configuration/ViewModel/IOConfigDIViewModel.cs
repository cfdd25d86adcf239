/*
 * Backs the configuration screen for one digital input channel. It exposes the current
 * DigitalInputDTO through bindable _UI properties and validates three of them through the
 * IDataErrorInfo indexer. It also switches the cycle-limit controls and a warning icon on or off
 * from the alarm mode, counter type, count and limit. Assigning DigitalInputData recomputes that
 * state and raises change notices; the bindings then re-query the indexer, which stores one
 * message per field and calls Count to set Validator.IsValid. Before descriptions are edited, the
 * caller fills AllDigitalInputDescription and DigitalInputDataCache, because ValidateDescription
 * compares against them to flag a description that is already in use.
 */
namespace Fieldbus.Configuration.ViewModel
{
    #region NameSpaces

    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics.CodeAnalysis;
    using System.Windows;
    using System.Windows.Input;
    using Fieldbus.Common.Common;
    using Fieldbus.Configuration.LanguageResource;
    using Fieldbus.Configuration.View.CommonControls;
    using Fieldbus.DAL.Constants;
    using Fieldbus.DAL.DTO;
    using Fieldbus.LogUtility;

    #endregion NameSpaces

    /// <summary>
    /// IO Digital Input Business logic
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class IOConfigDIViewModel : ViewModelBase, IDataErrorInfo
    {
        #region MemberVariables

        private bool _isConfigEnabled;
        /// <summary>
        /// Starts as an empty DTO so the _UI getters have an object to read before DigitalInputData
        /// is first assigned.
        /// </summary>
        private DigitalInputDTO _digitalInputData = new DigitalInputDTO();
        private bool _enableCycleLimitControls;
        private bool _warningImageVisibility;
        private ICommand _enableOrDisableControls;
        /// <summary>
        /// Kept apart from the DTO so a value outside 0..120 stays visible and can be reported,
        /// while the DTO keeps its last in-range byte.
        /// </summary>
        private ushort _deBounceTime_UI;
        private int _chanNum;
        /// <summary>
        /// Holds the channel's saved values; ValidateDescription uses its description so that the
        /// channel's own saved name is not treated as a duplicate.
        /// </summary>
        public DigitalInputDTO DigitalInputDataCache = new DigitalInputDTO();

        //To check user defined desciption in HSDigital
        public List<string> AllDigitalInputDescription = new List<string>();
        /// <summary>
        /// Set by ValidateDescription (false when the current description matches another
        /// channel's) and passed to Validator.IsCheckNull in the indexer.
        /// </summary>
        public bool DIChannelDescriptionStatus = true;
        #endregion MemberVariables

        /// <summary>
        /// Initializes Constructor
        /// </summary>
        public IOConfigDIViewModel()
        {
            // IsValid stays false until a binding queries the indexer and Count runs.
            Validator.IsValid = false;
        }

        //To check the configModel Popup Control is Opened or not
        public bool IsConfigEnabled
        {
            get { return _isConfigEnabled; }
            set
            {
                _isConfigEnabled = value;
                NotifyPropertyChanged("IsConfigEnabled");
            }
        }

        #region ViewModel Properties

        /// <summary>
        /// Gets or Sets DigitalInputData
        /// </summary>
        public DigitalInputDTO DigitalInputData
        {
            get { return _digitalInputData; }
            set
            {
                _digitalInputData = value;
                // New data starts with the duplicate flag cleared; it is only re-evaluated when
                // the description is edited or ValidateDescription is called.
                DIChannelDescriptionStatus = true;
                // Both helpers read the new DTO, so they must run after the field is replaced and
                // before the notices below.
                CycleEnabledInput();
                DisplayWarning();
                // Each notice makes the bindings re-read the value and re-query the indexer, which
                // refreshes the stored error messages and IsValid.
                NotifyPropertyChanged("DigitalInputData");
                NotifyPropertyChanged("ChanDescription_20_UI");
                // The debounce getter reads _deBounceTime_UI rather than the DTO, so whoever
                // replaces the data also sets DeBounceTime_UI from it.
                NotifyPropertyChanged("DeBounceTime_UI");
                NotifyPropertyChanged("CycleLimit_UI");
                NotifyPropertyChanged("CycleCount_UI");
                NotifyPropertyChanged("CycleCountReset_UI");
                NotifyPropertyChanged("CycleCountType_UI");
            }
        }

        /// <summary>
        /// Defaults to true, so the input-type control is enabled until something sets it
        /// otherwise.
        /// </summary>
        private bool _digitalInputTypeEnabled = true;

        public bool DIInputTypeEnabled
        {
            get { return _digitalInputTypeEnabled; }
            set
            {
                _digitalInputTypeEnabled = value;
                NotifyPropertyChanged("DIInputTypeEnabled");
            }
        }

        public bool EnableCycleLimitControls
        {
            get { return _enableCycleLimitControls; }
            set
            {
                _enableCycleLimitControls = value;
                NotifyPropertyChanged("EnableCycleLimitControls");
            }
        }

        public string ChanDescription_20_UI
        {
            get { return DigitalInputData.ChanDescription_20; }
            set
            {
                DigitalInputData.ChanDescription_20 = value;
                // The duplicate check runs before the notice, so the indexer query triggered by
                // the notice sees the updated status.
                ValidateDescription();
                NotifyPropertyChanged("ChanDescription_20_UI");
            }
        }

        public ushort DeBounceTime_UI
        {
            get { return _deBounceTime_UI; }
            set
            {
                _deBounceTime_UI = value;
                NotifyPropertyChanged("DeBounceTime_UI");
                // Only values up to 120 are copied, which also keeps Convert.ToByte in range; for
                // example 150 stays in the UI field while the DTO keeps its previous debounce
                // value.
                if ((_deBounceTime_UI >= 0) && (_deBounceTime_UI <= 120))
                {
                    DigitalInputData.DeBounceTime = Convert.ToByte(_deBounceTime_UI);
                }
            }
        }

        public uint CycleLimit_UI
        {
            get { return DigitalInputData.CycleLimit; }
            set
            {
                DigitalInputData.CycleLimit = value;
                NotifyPropertyChanged("CycleLimit_UI");
                // The warning depends on the limit, so it is recomputed after the new limit is
                // stored.
                DisplayWarning();
            }
        }

        public bool WarningImageVisibility
        {
            get { return _warningImageVisibility; }
            set
            {
                _warningImageVisibility = value;
                NotifyPropertyChanged("WarningImageVisibility");
            }
        }

        public uint CycleCount_UI
        {
            get { return DigitalInputData.CycleCount; }
            set
            {
                // Setting the count does not recompute the warning; that happens when the limit,
                // counter type or whole DTO changes.
                DigitalInputData.CycleCount = value;
                NotifyPropertyChanged("CycleCount_UI");
            }
        }


        public uint CycleCountType_UI
        {
            get { return DigitalInputData.CycleCountType; }
            set
            {
                DigitalInputData.CycleCountType = value;
                NotifyPropertyChanged("CycleCountType_UI");
                // The limit is re-validated and the warning recomputed when the counter type
                // changes, because IsCycleLimitValid and DisplayWarning take the type into account.
                NotifyPropertyChanged("CycleLimit_UI");
                DisplayWarning();
            }
        }

        public short CycleCountReset_UI
        {
            get { return DigitalInputData.ResetCycleCount; }
            set
            {
                DigitalInputData.ResetCycleCount = value;
                // Reset reads the value just written through CycleCountReset_UI, so the DTO must
                // be updated first; the notice afterwards lets the view show any DISABLE that
                // Reset wrote back.
                Reset();
                NotifyPropertyChanged("CycleCountReset_UI");
            }
        }

        public int ChannelNum
        {
            get { return _chanNum; }
            set
            {
                _chanNum = value;
                NotifyPropertyChanged("ChannelNum");
            }
        }

        #endregion ViewModel Properties

        #region ICommand

        public ICommand EnableOrDisableControls
        {
            // Created once on first access; executing it re-evaluates whether the cycle-limit
            // controls are enabled from the current alarm mode.
            get { return _enableOrDisableControls ?? (_enableOrDisableControls = new RelayCommand(CycleEnabledInput)); }
        }

        #endregion ICommand

        #region ViewModel Exceptions

        /// <summary>
        /// Start empty so that Count treats fields not yet queried as valid.
        /// </summary>
        private string _descriptionError = string.Empty, _cycleLimitError = string.Empty, _debounceTimeError = string.Empty;

        /// <summary>
        /// Exceptions
        /// </summary>
        /// <param name="propertyName"></param>
        /// <returns></returns>
        public string Error
        {
            // Passing an empty name falls to the default case, so the object-level error is always
            // empty.
            get { return this[string.Empty]; }
        }

        /// <summary>
        /// Gets or Sets the Error handling based on the properties
        /// </summary>
        /// <param name="propertyName"></param>
        /// <returns></returns>
        public string this[string propertyName]
        {
            get
            {
                // Case labels must match the bound property names exactly, or that field is never
                // validated.
                switch (propertyName)
                {
                    case "ChanDescription_20_UI":
                        
                        // Status 1 and 2 each select a localized message; any other value means
                        // the description is accepted.
                        int descriptionStatus = Validator.IsCheckNull(DigitalInputData.ChanDescription_20, DIChannelDescriptionStatus);
                        {
                            if (descriptionStatus == 1)
                            {
                                _descriptionError = LanguageHandlerService.GetValue("wng_Msg_Validation_Empty");
                            }
                            else if (descriptionStatus == 2)
                            {
                                _descriptionError = LanguageHandlerService.GetValue("wng_Msg_AvailableDesc");
                            }
                            else
                                _descriptionError = string.Empty;
                        }
                        // Count runs after this message is updated, so IsValid reflects it
                        // together with the other two stored messages.
                        Count();
                        return _descriptionError;

                    case "CycleLimit_UI":
                        
                        // The counter value and type are passed along with the limit, so the
                        // result can change when any of the three changes.
                        int cycleLimitStatus = Validator.IsCycleLimitValid(DigitalInputData.CycleLimit, CycleCount_UI,
                            CycleCountType_UI);
                        {
                            if (cycleLimitStatus == 1)
                            {
                                _cycleLimitError = LanguageHandlerService.GetValue("wng_Msg_Validation_CycleLimit_1");
                            }
                            else if (cycleLimitStatus == 2)
                            {
                                _cycleLimitError = LanguageHandlerService.GetValue("wng_Msg_Validation_CycleLimit_2");
                            }
                            else if (cycleLimitStatus == 3)
                            {
                                _cycleLimitError = LanguageHandlerService.GetValue("wng_Err_Msg_Validation_CycleLimit");
                            }
                            else
                                _cycleLimitError = string.Empty;
                        }
                        Count();
                        return _cycleLimitError;

                    case "DeBounceTime_UI":
                        
                        // Checks the raw UI value rather than the DTO byte, so a rejected entry
                        // such as 150 is reported even though the DTO was not changed.
                        bool isDebounceTimeValid = Validator.IsDebounceTimeValid(_deBounceTime_UI);
                        {
                            if (isDebounceTimeValid == false)
                            {
                                _debounceTimeError = LanguageHandlerService.GetValue("wng_Msg_DebounceTimeAboveLimit");
                            }
                            else
                                _debounceTimeError = string.Empty;
                        }
                        Count();
                        return _debounceTimeError;
                }
                // Properties without a case report no error and leave IsValid untouched.
                return string.Empty;
            }
        }

        /// <summary>
        /// IsValid is true only when all three messages are empty. Each message keeps the result
        /// from the last time its property was queried, so a field that has not been re-queried
        /// still counts with its old message.
        /// </summary>
        private void Count()
        {
            if (_descriptionError == "" && _cycleLimitError == "" && _debounceTimeError == "")
            {
                Validator.IsValid = true;
            }
            else
            {
                Validator.IsValid = false;
            }
        }

        #endregion ViewModel Exceptions


        #region Helpers

        /// <summary>
        /// Checks Cycle Limit visibility based on The Different input condition present in the Drop Down Value of Alarm Disabled and Alarm Enabled's
        /// </summary>

        private void CycleEnabledInput()
        {
            // Only an AlarmMode equal to ENABLE enables the controls; any other value disables
            // them.
            EnableCycleLimitControls = _digitalInputData.AlarmMode == (short)Enums.ENABLEDISABLEMODE.ENABLE;
        }

        /// <summary>
        /// Cycle Alarm show warning Image based on the condition given 
        /// </summary>
        private void DisplayWarning()
        {
            try
            {
                if (DigitalInputData.AlarmMode == (short)Enums.ENABLEDISABLEMODE.ENABLE)
                {
                    // The warning starts hidden, and only the down-counter-at-zero case or the
                    // up-counter-at-multiple case shows it.
                    WarningImageVisibility = false;
                    if ((CycleCountType_UI == (uint)Enums.CYCLECOUNTTYPE.UPCOUNTER) || (CycleCountType_UI == (uint)Enums.CYCLECOUNTTYPE.DOWNCOUNTER))
                    {
                        //CycleLimit value is greater than the configured limt
                        if (DigitalInputData.CycleLimit > 10000000)
                        {
                            // A limit above 10,000,000 hides the warning and returns before either
                            // counter check runs.
                            WarningImageVisibility = false;
                            return;
                        }
                        // A down counter whose count has reached 0 shows the warning.
                        if (CycleCountType_UI == (uint)Enums.CYCLECOUNTTYPE.DOWNCOUNTER && DigitalInputData.CycleCount == 0)
                        {
                            WarningImageVisibility = true;
                            return;
                        }
                    }
                    // An up counter shows the warning at a nonzero multiple of the limit: with
                    // limit 500, a count of 1000 gives 1000 % 500 = 0 and shows it, while 750
                    // leaves 250 and does not. With limit 0 and a nonzero count the modulo throws,
                    // the catch logs the exception, and the warning stays hidden from the earlier
                    // assignment.
                    if (CycleCountType_UI == (uint)Enums.CYCLECOUNTTYPE.UPCOUNTER && DigitalInputData.CycleCount != 0 &&
                        DigitalInputData.CycleCount % DigitalInputData.CycleLimit == 0)
                    {
                        WarningImageVisibility = true;
                    }
                }
                else
                {
                    WarningImageVisibility = false;
                }
            }
            catch (Exception exception)
            {
                // Errors are logged and not rethrown, so the calling setter still raises its
                // notices.
                Log.Instance.Log(NLog.LogLevel.Error, exception, exception.Message);
            }
        }

        /// <summary>
        /// Reset Cycle count to base value
        /// </summary>
        private void Reset()
        {
            try
            {
                // The confirmation is only asked for when reset is set to ENABLE. A Yes answer
                // keeps ENABLE and any other answer writes DISABLE; both are written to the DTO
                // directly, so Reset is not re-entered.
                if (CycleCountReset_UI == (short)Enums.ENABLEDISABLEMODE.ENABLE)
                {
                    if (
                        CustomMessageBox.Show("",
                            LanguageHandlerService.GetValue("wng_Msg_Valve_CycleCountType"),
                            MessageBoxButton.YesNo, CustomMessageBox.MessageBoxImage.Question, CustomMessageBox.MessageBoxAlignment.Center,
                            LanguageHandlerService.GetValue("wng_Msg_Force")) == MessageBoxResult.Yes)
                        DigitalInputData.ResetCycleCount = (short)Enums.ENABLEDISABLEMODE.ENABLE;
                    else
                        DigitalInputData.ResetCycleCount = (short)Enums.ENABLEDISABLEMODE.DISABLE;
                }
            }
            catch (Exception exception)
            {
                Log.Instance.Log(NLog.LogLevel.Error, exception, exception.Message);
            }
        }
        /// <summary>
        /// Sets the duplicate flag to false when any listed description equals the current one and
        /// differs from the cached saved one. For example, with list {"Pump","Valve"} and cache
        /// "Pump", entering "Valve" gives false, while entering "Pump" stays true. The loop does
        /// not stop at the first match, which does not change the result.
        /// </summary>
        public void ValidateDescription()
        {
            try
            {
             // Cleared first so that a description that no longer clashes becomes valid again.
             DIChannelDescriptionStatus = true;

                foreach(var description in AllDigitalInputDescription)
                {
                    if(description == ChanDescription_20_UI && description != DigitalInputDataCache.ChanDescription_20)
                    {
                        DIChannelDescriptionStatus = false;
                    }
                }
            }
            catch (Exception exception)
            {
                Log.Instance.Log(NLog.LogLevel.Error, exception, exception.Message);
            }
        }

        
        #endregion Helpers

        /// <summary>
        /// Stops the session timer on the master view model and always reports success.
        /// </summary>
        public bool Clean()
        {
            MasterViewViewModel.Instance.StopSessionActiveTimer();
            return true;
        }
    }
}
