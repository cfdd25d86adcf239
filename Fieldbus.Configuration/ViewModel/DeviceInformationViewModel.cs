/*
 * Presents a fieldbus device's system and communication data to bound views. AssignData takes the
 * first SystemDTO and the last CommDTO from SerialComManager's payload list. It resets the
 * protocol index to 0, which copies the first numbered set of config, input and output values, and
 * then picks the device name from the port owner. The periodic methods refresh the same data on
 * each poll and raise change notifications for the computed display strings. A one-second timer
 * counts down the Bluetooth on-time, which polls report in whole minutes, and switches the
 * Bluetooth status off when it reaches zero.
 */
using Fieldbus.Common.Common;
using Fieldbus.CommunicationManager;
using Fieldbus.DAL;
using Fieldbus.DAL.DTO;
using Fieldbus.LogUtility;
using NLog;
using static Fieldbus.DAL.Constants.Enums;
using System;
using System.Globalization;
using System.Linq;
using System.Timers;

namespace Fieldbus.Configuration.ViewModel
{
    public class DeviceInformationViewModel : ViewModelBase
    {
        /// <summary>
        /// Only sets up the countdown timer; it does not start until AssignBlueToothCountDown sees
        /// Bluetooth on with time remaining. System.Timers.Timer raises Elapsed on a thread-pool
        /// thread unless a SynchronizingObject is set.
        /// </summary>
        public DeviceInformationViewModel()
        {
            _blueToothOnTimer.Interval = 1000;
            _blueToothOnTimer.Elapsed += new ElapsedEventHandler(BlueToothOnTimerElapsed);
        }

        private SystemDTO _systemData = new SystemDTO();
        /// <summary>
        /// Holds a duration as an offset from DateTime.MinValue; only its minute and second fields
        /// are read. For example, 5 reported minutes become MinValue plus 5 minutes, shown as
        /// "04:59" after the first tick.
        /// </summary>
        private DateTime _remainingTime;
        /// <summary>
        /// Minutes value that last restarted the countdown; each poll is compared with it so that a
        /// repeated report does not reset the running count.
        /// </summary>
        private ushort _reportedRemainingTime;
        private string _blueToothCountDownTime;
        private bool _isBlueToothOn;
        private int _protocalSelectedIndex;
        private CommDTO _commData = new CommDTO();
        private readonly Timer _blueToothOnTimer = new Timer();
        private uint _configData;
        private uint _inputData;
        private uint _outputData;
        private string _serialNum;
        private string _stationName;
        private string _deviceName;

        public SystemDTO SystemData
        {
            get { return _systemData; }
            set
            {
                _systemData = value;
                NotifyPropertyChanged("SystemData");
            }
        }

        public int ProtocalSelectedIndex
        {
            get { return this._protocalSelectedIndex; }
            set
            {
                _protocalSelectedIndex = value;
                // Runs before the notification, so ConfigData, InputData and OutputData already
                // hold the new set when listeners react to the index change.
                AssignBytesData();
                NotifyPropertyChanged("ProtocalSelectedIndex");
            }
        }

        public uint ConfigData
        {
            get { return this._configData; }
            set
            {
                _configData = value;
                NotifyPropertyChanged("ConfigData");
            }
        }

        public uint InputData
        {
            get { return this._inputData; }
            set
            {
                _inputData = value;
                NotifyPropertyChanged("InputData");
            }
        }

        public uint OutputData
        {
            get { return this._outputData; }
            set
            {
                _outputData = value;
                NotifyPropertyChanged("OutputData");
            }
        }

        public CommDTO CommData
        {
            get { return _commData; }
            set
            {
                _commData = value;
                NotifyPropertyChanged("CommData");
            }
        }

        /// <summary>
        /// Shares SystemData.BlueToothStatus with BlueToothOnOffStatus, but each setter raises only
        /// its own name, so code that changes one raises the other by hand.
        /// </summary>
        public ushort BlueToothStatus
        {
            get { return this.SystemData.BlueToothStatus; }
            set
            {
                this.SystemData.BlueToothStatus = value;
                NotifyPropertyChanged("BlueToothStatus");
            }
        }

        public string AvailableAuxCurrent
        {
            get
            {
                // Only a value at or above 0.9 shows ">=12 A": 0.95 gives ">=12 A" and 0.5 gives
                // "<12 A".
                if (this.SystemData.AuxCurrent >= 0.9)
                {
                    return ">=12 A";
                }

                return "<12 A";
            }
        }

        public string MaxLogicCurrent
        {
            get
            {
                // Rounds to two places with the invariant culture and drops trailing zeros: 1.456
                // gives "1.46 A" and 2.5 gives "2.5 A".
                return Math.Round(this.SystemData.LogicMax, 2).ToString(CultureInfo.InvariantCulture) + " A";
            }

        }

        public string MaxAuxCurrent
        {

            get
            {
                return Math.Round(this.SystemData.AuxMax, 2).ToString(CultureInfo.InvariantCulture) + " A";
            }
        }

        public string AvailableLogicCurrent
        {
            get
            {
                // The "0.00" format always shows two decimals in the current culture, so 2.5 gives
                // "2.50 A", or "2,50 A" where the decimal separator is a comma.
                return Math.Round(this.SystemData.LogicCurrent, 2).ToString("0.00") + " A";
            }

        }

        public string BlueToothCountDownTime
        {
            get
            { return this._blueToothCountDownTime; }
            set
            {
                _blueToothCountDownTime = value;
                NotifyPropertyChanged("BlueToothCountDownTime");
            }
        }

        public bool IsBlueToothOn
        {
            get
            { return this._isBlueToothOn; }
            set
            {
                _isBlueToothOn = value;
                NotifyPropertyChanged("IsBlueToothOn");
            }
        }

        public ushort BlueToothOnOffStatus
        {
            get { return this.SystemData.BlueToothStatus; }
            set
            {
                this.SystemData.BlueToothStatus = value;
                NotifyPropertyChanged("BlueToothOnOffStatus");
            }
        }

        public string DeviceName
        {
            get
            {
                return _deviceName;
            }
            set
            {
                _deviceName = value;
                NotifyPropertyChanged("DeviceName");
            }
        }

        public bool IsEthernetConnectionVisible
        {
            get
            {
                // This is computed and has no setter, so bindings see a change only when
                // AssignCommDataPeriodic raises this name.
                return ConnectionVisibility();
            }
        }

        public string SerialNumber
        {
            get
            {
                return _serialNum;
            }
            set
            {
                _serialNum = value;
                NotifyPropertyChanged("SerialNumber");
            }
        }

        public string StationName
        {
            get
            {
                return _stationName;
            }
            set
            {
                _stationName = value;
                NotifyPropertyChanged("StationName");
            }
        }
        
        private bool ConnectionVisibility()
        {
            // A null CommData makes the comparison false, which hides the Ethernet connection.
            if (this.CommData?.PortOwner == (ushort)PORTOWNER.ETHERNETIP)
            {
                return true;
            }

            return false;
        }

        private void BlueToothOnTimerElapsed(Object sender, ElapsedEventArgs e)
        {
            try
            {
                // Each one-second tick subtracts one second. A 2-minute start therefore reaches
                // 00:00 after 120 ticks.
                _remainingTime = _remainingTime.Subtract(new TimeSpan(0, 0, 1));
                BlueToothCountDownTime = _remainingTime.ToString("mm:ss");

                // Checks only the minute and second fields, so an hour component is not
                // considered.
                if (_remainingTime.Minute == 0 && _remainingTime.Second == 0)
                {
                    this._blueToothOnTimer.Stop();
                    this.BlueToothOnOffStatus = (ushort)ON_OFF.OFF;
                    this.IsBlueToothOn = false;
                    // Needed because BlueToothOnOffStatus raises only its own name, and views
                    // bound to BlueToothStatus would otherwise keep the old value.
                    this.NotifyPropertyChanged("BlueToothStatus");
                }
                else
                {
                    IsBlueToothOn = true;
                }
            }
            catch (Exception ex)
            {
                Log.Instance.Log(LogLevel.Error, ex, ex.Message);
            }
        }

        /// <summary>
        /// SystemData must come first because AssignDeviceName and the byte values read it, and
        /// CommData must come before the name, which depends on the port owner. If a step throws,
        /// for example when there is no SystemDTO, the later steps are skipped and the exception is
        /// logged.
        /// </summary>
        public void AssignData()
        {
            try
            {
                AssignSystemData();
                AssignCommData();
                AssignDeviceName();
            }
            catch (Exception e)
            {
                Log.Instance.Log(LogLevel.Error, e, e.Message);
            }

        }

        /// <summary>
        /// StationName must be assigned before this is called when the port owner is
        /// PROFINET. Otherwise the Description_40 text from SystemData is used.
        /// </summary>
        public void AssignDeviceName()
        {
            // A null CommData also takes the else branch and uses Description_40.
            if (this.CommData?.PortOwner == (ushort)PORTOWNER.PROFINET)
            {
                DeviceName = StationName;
            }
            else
            {
                DeviceName = SystemData.Description_40;
            }
        }

        public void AssignBytesData()
        {
            try
            {
                // Indexes 0 to 3 select the numbered sets _1 to _4. Any other index, such as -1,
                // uses the unnumbered fields.
                switch (this.ProtocalSelectedIndex)
                {
                    case 0:
                        this.ConfigData = SystemData.ConfigData_1;
                        this.OutputData = SystemData.OutputData_1;
                        this.InputData = SystemData.InputData_1;
                        break;
                    case 1:
                        this.ConfigData = SystemData.ConfigData_2;
                        this.OutputData = SystemData.OutputData_2;
                        this.InputData = SystemData.InputData_2;
                        break;
                    case 2:
                        this.ConfigData = SystemData.ConfigData_3;
                        this.OutputData = SystemData.OutputData_3;
                        this.InputData = SystemData.InputData_3;
                        break;
                    case 3:
                        this.ConfigData = SystemData.ConfigData_4;
                        this.OutputData = SystemData.OutputData_4;
                        this.InputData = SystemData.InputData_4;
                        break;
                    default:
                        this.ConfigData = SystemData.ConfigData;
                        this.OutputData = SystemData.OutputData;
                        this.InputData = SystemData.InputData;
                        break;
                }
            }
            catch (Exception e)
            {
                Log.Instance.Log(LogLevel.Error, e, e.Message);
            }

        }

        public void AssignCommData()
        {
            // GetType() == typeof matches the exact type only, so subclasses are left out. A
            // payload whose ConfigData is null throws a NullReferenceException here, because this
            // method has no catch of its own.
            var commData =
                SerialComManager.Instance.LstObjPayload.Where(x => (x.ConfigData).GetType() == typeof(CommDTO))
                    .Select(x => x.ConfigData).ToList();

            // The last CommDTO in the list wins. With none, CommData becomes null, and the ?.
            // checks in ConnectionVisibility and AssignDeviceName allow for that.
            CommData = commData.Cast<CommDTO>().LastOrDefault();
        }

        public void AssignSystemData()
        {
            var systemData = SerialComManager.Instance.LstObjPayload.Where(x => (x.ConfigData).GetType() == typeof(SystemDTO))
              .Select(x => x.ConfigData).ToList();

            // First throws InvalidOperationException when the list holds no SystemDTO. Only
            // callers such as AssignData catch it.
            this.SystemData = systemData.Cast<SystemDTO>().First();
            // Always runs the setter, even when the index is already 0, so the byte values are
            // recopied from the new SystemData set 1.
            this.ProtocalSelectedIndex = 0;
        }

        public void AssignSystemDataPeriodic()
        {
            // Unlike AssignSystemData, this keeps the selected protocol index. ConfigData,
            // InputData and OutputData keep the values they were last assigned, and SystemData
            // too when the poll reply has no system entry.
            var systemData = SerialComManager.Instance.LstObjPayload.Where(x => (x.ConfigData).GetType() == typeof(SystemDTO)).Select(x => x.ConfigData).ToList();
            // Also notifies SystemData, but the computed current strings below read through it and
            // need their own notifications.
            this.SystemData = systemData.Cast<SystemDTO>().FirstOrDefault() ?? this.SystemData;
            NotifyPropertyChanged("AvailableLogicCurrent");
            NotifyPropertyChanged("MaxAuxCurrent");
            NotifyPropertyChanged("MaxLogicCurrent");
            NotifyPropertyChanged("AvailableAuxCurrent");
            NotifyPropertyChanged("BlueToothStatus");
            NotifyPropertyChanged("BlueToothOnOffStatus");
        }

        public void AssignCommDataPeriodic()
        {
            var commData =
                SerialComManager.Instance.LstObjPayload.Where(x => (x.ConfigData).GetType() == typeof(CommDTO)).Select(x => x.ConfigData).ToList();
            // Unlike the system refresh, a poll with no CommDTO sets CommData to null, which hides
            // the Ethernet connection and sends device naming down the Description_40 branch.
            CommData = commData.Cast<CommDTO>().LastOrDefault();
            NotifyPropertyChanged("IPAddress_4");
            NotifyPropertyChanged("IsEthernetConnectionVisible");
        }

        /// <summary>
        /// Runs the countdown from the remaining Bluetooth time (whole minutes) of a status poll
        /// while Bluetooth is on. Every poll reports the same minutes until the device's count
        /// drops, so only a changed report, or a stopped countdown, restarts it; 0 leaves it
        /// stopped. Bluetooth off stops it.
        /// </summary>
        public void AssignBlueToothCountDown(SystemDTO systemDTO)
        {
            // Reads the status from the passed DTO, not from SystemData. Off clears the displayed
            // text and stops the timer even if it was not running.
            if (systemDTO.BlueToothStatus == (ushort)ON_OFF.OFF)
            {
                StopBlueToothCountDownTimer();
            }
            else if (systemDTO.BluetoothRemainingTime > 0 && (systemDTO.BluetoothRemainingTime != _reportedRemainingTime || !_blueToothOnTimer.Enabled))
            {
                _reportedRemainingTime = systemDTO.BluetoothRemainingTime;
                // The text is not set here, so a 3-minute start first shows "02:59" after one
                // second. Calling Start on a running timer leaves it running with the new
                // remaining time.
                _remainingTime = DateTime.MinValue.AddMinutes(systemDTO.BluetoothRemainingTime);
                _blueToothOnTimer.Start();
            }
        }

        /// <summary>
        /// Clears only the text and the timer. IsBlueToothOn and the Bluetooth status keep their
        /// current values.
        /// </summary>
        public void StopBlueToothCountDownTimer()
        {
            try
            {
                BlueToothCountDownTime = string.Empty;
                _blueToothOnTimer.Stop();
            }
            catch (Exception ex)
            {
                Log.Instance.Log(LogLevel.Error, ex, ex.Message);
            }
        }
    }

}
