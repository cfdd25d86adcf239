/*
 * Backs the configuration screen for one digital output channel. It exposes the current
 * DigitalOutputDTO through bindable _UI properties and validates the description and cycle limit
 * through the IDataErrorInfo indexer. It also enables the cycle-limit controls and shows a warning
 * icon based on alarm mode, counter type, count and limit. Assigning DigitalOutputData recomputes
 * that state and raises change notices; the bindings then re-query the indexer, which stores each
 * message and calls Count to set Validator.IsValid. Before descriptions are edited, the caller
 * fills AllDigitalOutputDescription and DigitalOutputDataCache, which ValidateDescription uses to
 * detect a description already taken by another channel.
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

    [ExcludeFromCodeCoverage]
    public class IOConfigDOViewModel : ViewModelBase, IDataErrorInfo
    {
        #region MemberVariables

        private bool _isConfigEnabled;
        private bool _enableCycleLimitControls;
        private bool _warningImageVisibility;
        private ICommand _enableOrDisableControls;
        /// <summary>
        /// Starts as an empty DTO so the _UI getters have an object to read before
        /// DigitalOutputData is assigned.
        /// </summary>
        private DigitalOutputDTO _digitalOutputData = new DigitalOutputDTO();
        /// <summary>
        /// Becomes false when the current description equals another channel's; it is passed to
        /// Validator.IsCheckNull in the indexer.
        /// </summary>
        private bool _DOChannelDescriptionStatus = true;
        private int _chanNum;
        public List<string> AllDigitalOutputDescription = new List<string>();
        /// <summary>
        /// Holds the channel's saved values, so that its own saved description is not reported as a
        /// duplicate.
        /// </summary>
        public DigitalOutputDTO DigitalOutputDataCache = new DigitalOutputDTO();
        #endregion MemberVariables

        /// <summary>
        /// Initializes Constructor
        /// </summary>
        public IOConfigDOViewModel()
        {
            // IsValid stays false until the indexer is queried and Count runs.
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
        /// Gets or Sets DigitalOutputData
        /// </summary>
        public DigitalOutputDTO DigitalOutputData
        {
            get { return _digitalOutputData; }
            set
            {
                _digitalOutputData = value;
                // New data starts with the duplicate flag cleared until the description is edited
                // or ValidateDescription is called.
                _DOChannelDescriptionStatus = true;
                // Both helpers read the newly assigned DTO, so they run after the field is
                // replaced and before the notices.
                CycleEnabledOutput();
                DisplayWarning();
                // These notices make the bindings re-read their values and re-query the indexer;
                // WarningImageVisibility is included as well, so the icon is refreshed.
                NotifyPropertyChanged("DigitalOutputData");
                NotifyPropertyChanged("ChanDescription_20_UI");
                NotifyPropertyChanged("CycleLimit_UI");
                NotifyPropertyChanged("CycleCountReset_UI");
                NotifyPropertyChanged("CycleCount_UI");
                NotifyPropertyChanged("CycleCountType_UI");
                NotifyPropertyChanged("WarningImageVisibility");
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
            get { return DigitalOutputData.ChanDescription_20; }
            set
            {
                DigitalOutputData.ChanDescription_20 = value;
                // The duplicate check runs before the notice, so the indexer query it triggers
                // sees the updated status.
                ValidateDescription();
                NotifyPropertyChanged("ChanDescription_20_UI");
            }
        }

        public uint CycleLimit_UI
        {
            get { return DigitalOutputData.CycleLimit; }
            set
            {
                DigitalOutputData.CycleLimit = value;
                NotifyPropertyChanged("CycleLimit_UI");
                // The warning depends on the limit, so it is recomputed after storing it.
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
            get { return DigitalOutputData.CycleCount; }
            set
            {
                // Changing the count alone does not recompute the warning.
                DigitalOutputData.CycleCount = value;
                NotifyPropertyChanged("CycleCount_UI");
            }
        }

        /// <summary>
        /// Reads and writes the same CycleCountType as CycleCountType_UI, but its setter neither
        /// re-validates the limit nor recomputes the warning, and it only raises its own name.
        /// </summary>
        public uint CycleType_UI
        {
            get { return DigitalOutputData.CycleCountType; }
            set
            {
                DigitalOutputData.CycleCountType = value;
                NotifyPropertyChanged("CycleType_UI");
            }
        }

        public uint CycleCountType_UI
        {
            get { return DigitalOutputData.CycleCountType; }
            set
            {
                DigitalOutputData.CycleCountType = value;
                NotifyPropertyChanged("CycleCountType_UI");
                // The limit is re-validated and the warning recomputed on a type change, because
                // IsCycleLimitValid and DisplayWarning take the type into account.
                NotifyPropertyChanged("CycleLimit_UI");
                DisplayWarning();
            }
        }

        public short CycleCountReset_UI
        {
            get { return DigitalOutputData.ResetCycleCount; }
            set
            {
                DigitalOutputData.ResetCycleCount = value;
                // Reset reads the value just stored, so the DTO is written first; the notice
                // afterwards shows any DISABLE that Reset wrote back.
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

        /// <summary>
        /// Gets or Sets EnableorDisableControls command
        /// </summary>
        public ICommand EnableOrDisableControls
        {
            // Created once on first access; running it re-evaluates whether the cycle-limit
            // controls are enabled from the current alarm mode.
            get { return _enableOrDisableControls ?? (_enableOrDisableControls = new RelayCommand(CycleEnabledOutput)); }
        }

        #endregion ICommand

        #region ViewModel Exceptions

        /// <summary>
        /// Both messages start as null, not empty, so IsValid stays false until each one has been
        /// queried at least once.
        /// </summary>
        private string _descriptionError, _cycleLimitError;

        public string Error
        {
            // An empty name hits the default case, so the object-level error is always empty.
            get { return this[string.Empty]; }
        }

        public string this[string propertyName]
        {
            get
            {
                // Case labels must match the bound property names exactly, or that field is never
                // validated.
                switch (propertyName)
                {
                    case "ChanDescription_20_UI":
                        
                        // Status 1 and 2 each select a localized message; any other value clears
                        // the error.
                        int descriptionStatus = Validator.IsCheckNull(DigitalOutputData.ChanDescription_20, _DOChannelDescriptionStatus);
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
                        // Count runs after the message is stored, so IsValid reflects it together
                        // with the other field's stored message.
                        Count();
                        return _descriptionError;

                    case "CycleLimit_UI":
                       
                        // The count and type are passed with the limit, so a change to any of the
                        // three can change the result.
                        int cycleLimitStatus = Validator.IsCycleLimitValid(DigitalOutputData.CycleLimit, CycleCount_UI,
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
                }
                // Other property names report no error and do not touch IsValid.
                return string.Empty;
            }
        }

        private void Count()
        {
            try
            {
                // IsValid is true only when both messages are empty. A message that has never
                // been set is still null and counts as an error.
                if (_descriptionError == "" && _cycleLimitError == "")

                {
                    Validator.IsValid = true;
                }
                else
                {
                    Validator.IsValid = false;
                }
            }
            catch (Exception exception)
            {
                Log.Instance.Log(NLog.LogLevel.Error, exception, exception.Message);
            }
        }

        #endregion ViewModel Exceptions
        #region Helpers

        /// <summary>
        /// DO cycle output enabled with reference to alarm mode.
        /// </summary>
        private void CycleEnabledOutput()
        {
            try
            {
                // Only an AlarmMode equal to ENABLE enables the cycle-limit controls.
                EnableCycleLimitControls = (_digitalOutputData.AlarmMode == (short)Enums.ENABLEDISABLEMODE.ENABLE);
            }
            catch (Exception exception)
            {
                Log.Instance.Log(NLog.LogLevel.Error, exception, exception.Message);
            }
        }

        /// <summary>
        /// Show warning message depends on configuration.
        /// </summary>
        private void DisplayWarning()
        {
            try
            {
                if (DigitalOutputData.AlarmMode == (short)Enums.ENABLEDISABLEMODE.ENABLE)
                {
                    // The warning starts hidden and is only shown by the two counter cases below.
                    WarningImageVisibility = false;
                    if ((CycleCountType_UI == (uint)Enums.CYCLECOUNTTYPE.UPCOUNTER) || (CycleCountType_UI == (uint)Enums.CYCLECOUNTTYPE.DOWNCOUNTER))
                    {
                        //CycleLimit value is greater than the configured limt
                        if (DigitalOutputData.CycleLimit > 10000000)
                        {
                            // A limit above 10,000,000 keeps the warning hidden and skips both
                            // counter checks.
                            WarningImageVisibility = false;
                            return;
                        }
                        // A down counter that has reached 0 shows the warning.
                        if (CycleCountType_UI == (uint)Enums.CYCLECOUNTTYPE.DOWNCOUNTER && DigitalOutputData.CycleCount == 0)
                        {
                            WarningImageVisibility = true;
                            return;
                        }
                    }
                    // An up counter shows the warning at a nonzero multiple of the limit: with
                    // limit 200, a count of 600 gives 600 % 200 = 0 and shows it, while 650 does
                    // not. With limit 0 and a nonzero count the modulo throws, the exception is
                    // logged, and the warning stays hidden.
                    if (CycleCountType_UI == (uint)Enums.CYCLECOUNTTYPE.UPCOUNTER && DigitalOutputData.CycleCount != 0 &&
                        DigitalOutputData.CycleCount % DigitalOutputData.CycleLimit == 0)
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
                // Errors are logged and not rethrown, so the calling setter continues with its
                // notices.
                Log.Instance.Log(NLog.LogLevel.Error, exception, exception.Message);
            }
        }

        /// <summary>
        /// Method to reset the cycle count
        /// </summary>
        private void Reset()
        {
            try
            {
                // The confirmation is only asked for when reset is set to ENABLE. Yes keeps ENABLE
                // and any other answer writes DISABLE; both go to the DTO directly, so the
                // property setter does not call Reset again.
                if (CycleCountReset_UI == (short)Enums.ENABLEDISABLEMODE.ENABLE)
                {
                    if (
                        CustomMessageBox.Show("",
                            LanguageHandlerService.GetValue("wng_Msg_Valve_CycleCountType"),
                            MessageBoxButton.YesNo, CustomMessageBox.MessageBoxImage.Question, CustomMessageBox.MessageBoxAlignment.Center,
                            LanguageHandlerService.GetValue("wng_Msg_Force")) == MessageBoxResult.Yes)
                        DigitalOutputData.ResetCycleCount = (short)Enums.ENABLEDISABLEMODE.ENABLE;
                    else
                        DigitalOutputData.ResetCycleCount = (short)Enums.ENABLEDISABLEMODE.DISABLE;
                }
            }
            catch (Exception exception)
            {
                Log.Instance.Log(NLog.LogLevel.Error, exception, exception.Message);
            }
        }
        /// <summary>
        /// Sets the duplicate flag to false when any listed description equals the current one and
        /// differs from the cached saved one. For example, with list {"Out1","Out2"} and cache
        /// "Out1", entering "Out2" gives false while "Out1" stays true.
        /// </summary>
        public void ValidateDescription()
        {
            try
            {
                // Cleared first so that removing a clash makes the description valid again.
                _DOChannelDescriptionStatus = true;

                foreach (var description in AllDigitalOutputDescription)
                {
                    if (description == ChanDescription_20_UI && description != DigitalOutputDataCache.ChanDescription_20)
                    {
                        _DOChannelDescriptionStatus = false;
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
