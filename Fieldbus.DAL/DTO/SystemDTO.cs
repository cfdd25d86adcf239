/*
 * SystemDTO holds one system-level record of a fieldbus device as a flat set of typed properties,
 * each tagged with a RowNumber attribute that gives its row and byte length. Every property setter
 * stores the value and then raises PropertyChanged with the property's name, so bound listeners
 * see each assignment. ParseBinaryData fills the instance from a ReadDataResponseFrame in two
 * steps. First it hands the frame and the SystemDTO type to a new ParseDataStructure to get a
 * property list, then it calls AssignValue to write those values onto this object. Clone gives a
 * shallow copy that shares its references with the original.
 */
using System;
using System.Collections;
using System.ComponentModel;
using Fieldbus.DAL.Constants;

namespace Fieldbus.DAL.DTO
{
    /// <summary>
    /// Derives from BaseDTO, whose ParseBinaryData it overrides. It adds ICloneable for shallow
    /// copies and INotifyPropertyChanged so UI or other listeners can track field updates.
    /// </summary>
    public class SystemDTO : BaseDTO,ICloneable, INotifyPropertyChanged
    {
        private string _name = "System";
        /// <summary>
        /// Convert.ToInt32 stores the enum member as its underlying number, so ObjStatus reads and
        /// writes a plain int rather than the enum type.
        /// </summary>
        private int _objStatus = Convert.ToInt32(Enums.OBJSTATUS.NORMAL);
        /// <summary>
        /// Convert.ToInt16 throws OverflowException if the enum's underlying value does not fit in
        /// a short.
        /// </summary>
        private short _deviceType = Convert.ToInt16(Enums.DEVICE_TYPE.NONSAFE);
        /// <summary>
        /// Left null, unlike _serialNum, so readers of Description_40 must handle null before
        /// anything assigns it.
        /// </summary>
        private string _description;
        private DateTime _testDate;
        private string _serialNum = String.Empty;
        private string _packageVer = "1.0.0.0";
        /// <summary>
        /// Both the warning count and the event count start at 40 rather than 0.
        /// </summary>
        private uint _numOfWarnings = 40;
        private uint _numOfEvents = 40;
        private float _cpuLoad;
        private int _sysIntegrity;
        private DateTime _restartTime;
        /// <summary>
        /// Starts with a fixed manufacturer string, which the parse can replace.
        /// </summary>
        private string _manufactureID = "Seldelio";
        private string _partNum;
        private float _auxVoltage;
        private float _logicVoltage;
        private float _auxCurrent;
        private float _logicCurrent;
        private float _sysTemp;
        private ushort _protocols;
        private ushort _blueToothStatus;
        private uint _configData;
        private uint _inputData;
        private uint _outputData;
        private ushort _blueToothTime;
        private DateTime _systemTime;
        private uint _systemUpTime;
        /// <summary>
        /// Initialized from the MODELSPECSTATUS enum, not OBJSTATUS, and stored as its underlying
        /// int value.
        /// </summary>
        private int _moduleStatus = Convert.ToInt32(Enums.MODELSPECSTATUS.NORMAL);
        private float _auxMax;
        private float _logicMax;
        /// <summary>
        /// The _1 to _4 sets repeat the ConfigData/InputData/OutputData triple; each set holds
        /// three 4-byte rows, covering rows 32 to 43.
        /// </summary>
        private uint _configData_1;
        private uint _inputData_1;
        private uint _outputData_1;
        private uint _configData_2;
        private uint _inputData_2;
        private uint _outputData_2;
        private uint _configData_3;
        private uint _inputData_3;
        private uint _outputData_3;
        private uint _configData_4;
        private uint _inputData_4;
        private uint _outputData_4;
        private ushort _bluetoothRemainingTime;
        private ushort _qcMode;
        /// <summary>
        /// Starts with a fixed default string; Password_20 exposes it at row 46 with a length of
        /// 21.
        /// </summary>
        private string _password = "PASSWORD_PLACEHOLDER";
        /// <summary>
        /// This is the only public backing field. Writing it directly, rather than through
        /// PLCConnectionStatus, changes the value without raising PropertyChanged.
        /// </summary>
        public byte _PLCConnectionStatus;
        private int _eventAuxPower;
        private int _eventLogicPower;
        private int _eventCoProc;
        private int _eventAuxCurrent;
        private int _eventLogicCurrent;
        private int _eventTemperature;
        private int _eventValve;
        private int _eventIOLink;
        private int _eventNetwork;
        private ushort _deviceState;
        private byte _VBATAvailable;
        private int _configDataCRC;
        private ushort _BTConnectionStatus;

        /// <summary>
        /// RowNum places the property in the record and DataTypeLength gives its size in bytes. For
        /// string properties the number after the underscore is one less than DataTypeLength, for
        /// example 20 in Name_20 against 21.
        /// </summary>
        [RowNumber(RowNum = 2, DataTypeLength = 21)]
        public string Name_20
        {
            get { return _name; }
            set
            {
                _name = value;
                // The string must match the property name exactly, because listeners match on it.
                // Renaming the property without changing this literal silently stops updates. The
                // event fires on every assignment, even when the new value equals the old one.
                NotifyPropertyChanged("Name_20");
            }
        }

        [RowNumber(RowNum = 3, DataTypeLength = 4)]
        public int ObjStatus
        {
            get { return _objStatus; }
            set
            {
                _objStatus = value;
                NotifyPropertyChanged("ObjStatus");
            }
        }

        [RowNumber(RowNum = 4, DataTypeLength = 2)]
        public short DeviceType
        {
            get { return _deviceType; }
            set
            {
                _deviceType = value;
                NotifyPropertyChanged("DeviceType");
            }
        }

        /// <summary>
        /// Length 41 follows the same string rule: 40 from the name suffix plus one.
        /// </summary>
        [RowNumber(RowNum = 5, DataTypeLength = 41)]
        public string Description_40
        {
            get { return _description; }
            set
            {
                _description = value;
                NotifyPropertyChanged("Description_40");
            }
        }
        

        /// <summary>
        /// A DateTime gets only 4 bytes here, so whatever assigns it during parsing has to turn
        /// those 4 bytes into a DateTime. This class does no such conversion itself.
        /// </summary>
        [RowNumber(RowNum = 6, DataTypeLength = 4)]
        public DateTime TestDate
        {
            get { return _testDate; }
            set
            {
                _testDate = value;
                NotifyPropertyChanged("TestDate");
            }
        }

        /// <summary>
        /// SerialNumber_30 is given 31 bytes, one more than its suffix.
        /// </summary>
        [RowNumber(RowNum = 7, DataTypeLength = 31)]
        public string SerialNumber_30
        {
            get { return _serialNum; }
            set
            {
                _serialNum = value;
                NotifyPropertyChanged("SerialNumber_30");
            }
        }

        [RowNumber(RowNum = 8, DataTypeLength = 21)]
        public string PackageVersion_20
        {
            get { return _packageVer; }
            set
            {
                _packageVer = value;
                NotifyPropertyChanged("PackageVersion_20");
            }
        }

        /// <summary>
        /// The uint counters take 4 bytes each, matching the size of the C# type.
        /// </summary>
        [RowNumber(RowNum = 9, DataTypeLength = 4)]
        public uint NumOfWarnings
        {
            get { return _numOfWarnings; }
            set
            {
                _numOfWarnings = value; NotifyPropertyChanged("NumOfWarnings");
            }
        }

        [RowNumber(RowNum = 10, DataTypeLength = 4)]
        public uint NumOfEvents
        {
            get { return _numOfEvents; }
            set
            {
                _numOfEvents = value; NotifyPropertyChanged("NumOfEvents");
            }
        }
        /// <summary>
        /// The float measurements in rows 11 and 16 to 20 each take 4 bytes, the size of a
        /// single-precision float.
        /// </summary>
        [RowNumber(RowNum = 11, DataTypeLength = 4)]
        public float CPULoad
        {
            get { return _cpuLoad; }
            set
            {
                _cpuLoad = value;
                NotifyPropertyChanged("CPULoad");
            }
        }

        /// <summary>
        /// SystemIntegrity is a signed int, unlike the neighbouring uint counters.
        /// </summary>
        [RowNumber(RowNum = 12, DataTypeLength = 4)]
        public int SystemIntegrity
        {
            get { return _sysIntegrity; }
            set
            {
                _sysIntegrity = value;
                NotifyPropertyChanged("SystemIntegrity");
            }
        }

        [RowNumber(RowNum = 13, DataTypeLength = 4)]
        public DateTime RestartTime
        {
            get { return _restartTime; }
            set
            {
                _restartTime = value;
                NotifyPropertyChanged("RestartTime");
            }
        }

        [RowNumber(RowNum = 14, DataTypeLength = 21)]
        public string ManufactureID_20
        {
            get { return _manufactureID; }
            set
            {
                _manufactureID = value;
                NotifyPropertyChanged("ManufactureID_20");
            }
        }

        /// <summary>
        /// PartNumber_40 has no initializer, so it reads as null until assigned.
        /// </summary>
        [RowNumber(RowNum = 15, DataTypeLength = 41)]
        public string PartNumber_40
        {
            get { return _partNum; }
            set
            {
                _partNum = value;
                NotifyPropertyChanged("PartNumber_40");
            }
        }
        [RowNumber(RowNum = 16, DataTypeLength = 4)]
        public float AuxVoltage
        {
            get { return _auxVoltage; }
            set
            {
                _auxVoltage = value;
                NotifyPropertyChanged("AuxVoltage");
            }
        }

        [RowNumber(RowNum = 17, DataTypeLength = 4)]
        public float LogicVoltage
        {
            get { return _logicVoltage; }
            set
            {
                _logicVoltage = value;
                NotifyPropertyChanged("LogicVoltage");
            }
        }

        [RowNumber(RowNum = 18, DataTypeLength = 4)]
        public float AuxCurrent
        {
            get { return _auxCurrent; }
            set
            {
                _auxCurrent = value;
                NotifyPropertyChanged("AuxCurrent");
            }
        }

        [RowNumber(RowNum = 19, DataTypeLength = 4)]
        public float LogicCurrent
        {
            get { return _logicCurrent; }
            set
            {
                _logicCurrent = value;
                NotifyPropertyChanged("LogicCurrent");
            }
        }

        [RowNumber(RowNum = 20, DataTypeLength = 4)]
        public float SysTemperature
        {
            get { return _sysTemp; }
            set
            {
                _sysTemp = value;
                NotifyPropertyChanged("SysTemperature");
            }
        }

        /// <summary>
        /// The ushort properties, such as Protocols and the Bluetooth fields, take 2 bytes each.
        /// </summary>
        [RowNumber(RowNum = 21, DataTypeLength = 2)]
        public ushort Protocols
        {
            get { return _protocols; }
            set
            {
                _protocols = value;
                NotifyPropertyChanged("Protocols");
            }
        }

        [RowNumber(RowNum = 22, DataTypeLength = 2)]
        public ushort BlueToothStatus
        {
            get { return _blueToothStatus; }
            set
            {
                _blueToothStatus = value;
                NotifyPropertyChanged("BlueToothStatus");
            }
        }

        /// <summary>
        /// Rows 23 to 25 hold the base ConfigData/InputData/OutputData triple. The numbered copies
        /// continue from row 32 after AuxMax and LogicMax.
        /// </summary>
        [RowNumber(RowNum = 23, DataTypeLength = 4)]
        public uint ConfigData
        {
            get { return _configData; }
            set
            {
                _configData = value;
                NotifyPropertyChanged("ConfigData");
            }
        }

        [RowNumber(RowNum = 24, DataTypeLength = 4)]
        public uint InputData
        {
            get { return _inputData; }
            set
            {
                _inputData = value;
                NotifyPropertyChanged("InputData");
            }
        }

        [RowNumber(RowNum = 25, DataTypeLength = 4)]
        public uint OutputData
        {
            get { return _outputData; }
            set
            {
                _outputData = value;
                NotifyPropertyChanged("OutputData");
            }
        }

        [RowNumber(RowNum = 26, DataTypeLength = 2)]
        public ushort BlueToothTime
        {
            get { return _blueToothTime; }
            set
            {
                _blueToothTime = value;
                NotifyPropertyChanged("BlueToothTime");
            }
        }

        /// <summary>
        /// SystemTime, like TestDate and RestartTime, packs a DateTime into 4 bytes.
        /// </summary>
        [RowNumber(RowNum = 27, DataTypeLength = 4)]
        public DateTime SystemTime
        {
            get { return _systemTime; }
            set
            {
                _systemTime = value;
                NotifyPropertyChanged("SystemTime");
            }
        }

        [RowNumber(RowNum = 28, DataTypeLength = 4)]
        public uint SystemUpTime
        {
            get { return _systemUpTime; }
            set
            {
                _systemUpTime = value;
                NotifyPropertyChanged("SystemUpTime");
            }
        }

        /// <summary>
        /// ModuleStatus starts at the MODELSPECSTATUS.NORMAL value, not at zero.
        /// </summary>
        [RowNumber(RowNum = 29, DataTypeLength = 4)]
        public int ModuleStatus
        {
            get { return _moduleStatus; }
            set
            {
                _moduleStatus = value;
                NotifyPropertyChanged("ModuleStatus");
            }
        }
        /// <summary>
        /// AuxMax and LogicMax at rows 30 and 31 are 4-byte floats, placed between ModuleStatus and
        /// the numbered data sets.
        /// </summary>
        [RowNumber(RowNum = 30, DataTypeLength = 4)]
        public float AuxMax
        {
            get { return _auxMax; }
            set { _auxMax = value; NotifyPropertyChanged("AuxMax"); }
        }
        [RowNumber(RowNum = 31, DataTypeLength = 4)]
        public float LogicMax
        {
            get { return _logicMax; }
            set { _logicMax = value; NotifyPropertyChanged("LogicMax"); }
        }
        [RowNumber(RowNum = 32, DataTypeLength = 4)]
        public uint ConfigData_1
        {
            get { return _configData_1; }
            set { _configData_1 = value; NotifyPropertyChanged("ConfigData_1"); }
        }
        [RowNumber(RowNum = 33, DataTypeLength = 4)]
        public uint InputData_1
        {
            get { return _inputData_1; }
            set { _inputData_1 = value; NotifyPropertyChanged("InputData_1"); }
        }
        [RowNumber(RowNum = 34, DataTypeLength = 4)]
        public uint OutputData_1
        {
            get { return _outputData_1; }
            set { _outputData_1 = value; NotifyPropertyChanged("OutputData_1"); }
        }
        [RowNumber(RowNum = 35, DataTypeLength = 4)]
        public uint ConfigData_2
        {
            get { return _configData_2; }
            set { _configData_2 = value; NotifyPropertyChanged("ConfigData_2"); }
        }
        [RowNumber(RowNum = 36, DataTypeLength = 4)]
        public uint InputData_2
        {
            get { return _inputData_2; }
            set { _inputData_2 = value; NotifyPropertyChanged("InputData_2"); }
        }
        [RowNumber(RowNum = 37, DataTypeLength = 4)]
        public uint OutputData_2
        {
            get { return _outputData_2; }
            set { _outputData_2 = value; NotifyPropertyChanged("OutputData_2"); }
        }
        [RowNumber(RowNum = 38, DataTypeLength = 4)]
        public uint ConfigData_3
        {
            get { return _configData_3; }
            set { _configData_3 = value; NotifyPropertyChanged("ConfigData_3"); }
        }
        [RowNumber(RowNum = 39, DataTypeLength = 4)]
        public uint InputData_3
        {
            get { return _inputData_3; }
            set { _inputData_3 = value; NotifyPropertyChanged("InputData_3"); }
        }
        [RowNumber(RowNum = 40, DataTypeLength = 4)]
        public uint OutputData_3
        {
            get { return _outputData_3; }
            set { _outputData_3 = value; NotifyPropertyChanged("OutputData_3"); }
        }
        [RowNumber(RowNum = 41, DataTypeLength = 4)]
        public uint ConfigData_4
        {
            get { return _configData_4; }
            set { _configData_4 = value; NotifyPropertyChanged("ConfigData_4"); }
        }
        [RowNumber(RowNum = 42, DataTypeLength = 4)]
        public uint InputData_4
        {
            get { return _inputData_4; }
            set { _inputData_4 = value; NotifyPropertyChanged("InputData_4"); }
        }
        [RowNumber(RowNum = 43, DataTypeLength = 4)]
        public uint OutputData_4
        {
            get { return _outputData_4; }
            set { _outputData_4 = value; NotifyPropertyChanged("OutputData_4"); }
        }
        /// <summary>
        /// BluetoothRemainingTime at row 44 is the last row of the contiguous run that starts at
        /// row 2.
        /// </summary>
        [RowNumber(RowNum = 44, DataTypeLength = 2)]
        public ushort BluetoothRemainingTime
        {
            get { return _bluetoothRemainingTime; }
            set { _bluetoothRemainingTime = value; NotifyPropertyChanged("BluetoothRemainingTime"); }
        }

        /// <summary>
        /// Rows 45 to 47 are written as single-line properties but behave exactly like the expanded
        /// ones above: store, then notify.
        /// </summary>
        [RowNumber(RowNum = 45, DataTypeLength = 2)]
        public ushort QCMode { get { return _qcMode; } set { _qcMode = value; NotifyPropertyChanged("QCMode"); } }
        [RowNumber(RowNum = 46, DataTypeLength = 21)]
        public string Password_20 { get { return _password; } set { _password = value; NotifyPropertyChanged("Password_20"); } }
        
        /// <summary>
        /// This is a single byte with DataTypeLength 1, backed by the public _PLCConnectionStatus
        /// field.
        /// </summary>
        [RowNumber(RowNum = 47, DataTypeLength = 1)]
        public byte PLCConnectionStatus { get { return _PLCConnectionStatus; } set { _PLCConnectionStatus = value; NotifyPropertyChanged("PLCConnectionStatus"); } }

        /// <summary>
        /// The numbering jumps from 47 to 49; no property in this class carries row 48.
        /// </summary>
        [RowNumber(RowNum = 49, DataTypeLength = 4)]
        public int EventAuxPower { get { return _eventAuxPower; } set { _eventAuxPower = value; NotifyPropertyChanged("EventAuxPower"); } }
        /// <summary>
        /// Each Event property is a 4-byte int, at rows 49 to 57.
        /// </summary>
        [RowNumber(RowNum = 50, DataTypeLength = 4)]
        public int EventLogicPower { get { return _eventLogicPower; } set { _eventLogicPower = value; NotifyPropertyChanged("EventLogicPower"); } }
        [RowNumber(RowNum = 51, DataTypeLength = 4)]
        public int EventCoProc { get { return _eventCoProc; } set { _eventCoProc = value; NotifyPropertyChanged("EventCoProc"); } }
        [RowNumber(RowNum = 52, DataTypeLength = 4)]
        public int EventAuxCurrent { get { return _eventAuxCurrent; } set { _eventAuxCurrent = value; NotifyPropertyChanged("EventAuxCurrent"); } }
        [RowNumber(RowNum = 53, DataTypeLength = 4)]
        public int EventLogicCurrent { get { return _eventLogicCurrent; } set { _eventLogicCurrent = value; NotifyPropertyChanged("EventLogicCurrent"); } }
        [RowNumber(RowNum = 54, DataTypeLength = 4)]
        public int EventTemperature { get { return _eventTemperature; } set { _eventTemperature = value; NotifyPropertyChanged("EventTemperature"); } }
        [RowNumber(RowNum = 55, DataTypeLength = 4)]
        public int EventValve { get { return _eventValve; } set { _eventValve = value; NotifyPropertyChanged("EventValve"); } }
        [RowNumber(RowNum = 56, DataTypeLength = 4)]
        public int EventIOLink { get { return _eventIOLink; } set { _eventIOLink = value; NotifyPropertyChanged("EventIOLink"); } }
        [RowNumber(RowNum = 57, DataTypeLength = 4)]
        public int EventNetwork { get { return _eventNetwork; } set { _eventNetwork = value; NotifyPropertyChanged("EventNetwork"); } }
        
        /// <summary>
        /// DeviceState is a 2-byte ushort at row 58.
        /// </summary>
        [RowNumber(RowNum = 58, DataTypeLength = 2)]
        public ushort DeviceState { get { return _deviceState; } set { _deviceState = value; NotifyPropertyChanged("DeviceState"); } }

        /// <summary>
        /// VBATAvailable is a single byte at row 59, like PLCConnectionStatus.
        /// </summary>
        [RowNumber(RowNum = 59, DataTypeLength = 1)]
        public byte VBATAvailable { get { return _VBATAvailable; } set { _VBATAvailable = value; NotifyPropertyChanged("VBATAvailable"); } }
        /// <summary>
        /// ConfigDataCRC is held as a signed 4-byte int rather than a uint.
        /// </summary>
        [RowNumber(RowNum = 60, DataTypeLength = 4)]
        public int ConfigDataCRC { get { return _configDataCRC; } set { _configDataCRC = value; NotifyPropertyChanged("ConfigDataCRC"); } }
        /// <summary>
        /// Row 61 is the highest row number in this class.
        /// </summary>
        [RowNumber(RowNum = 61, DataTypeLength = 2)]
        public ushort BTConnectionStatus { get { return _BTConnectionStatus; } set { _BTConnectionStatus = value; NotifyPropertyChanged("BTConnectionStatus"); } }

        // Return a non-deep copy of this object.  Use this only if you are going to throw away this
        // object after calling Clone.  Otherwise, there may be problems with orphaned cloned objects.
        public object Clone()
        {
            // MemberwiseClone copies every field, including the delegate behind PropertyChanged.
            // The clone therefore notifies the same subscribers as the original, and both objects
            // share the same string instances.
            return MemberwiseClone();
        }

        #region Methods to parse Binary Data
        /// <summary>
        /// Parses a frame into this instance. The frame goes to ParseDataStructure together with
        /// the SystemDTO type, and the resulting property list is then applied back onto this
        /// object.
        /// </summary>
        public override void ParseBinaryData(ReadDataResponseFrame receivedData)
        {
            // A new parser is created on every call, so this class keeps no parser state between
            // parses.
            ParseDataStructure parseObject = new ParseDataStructure();
            // The type is fixed as typeof(SystemDTO) rather than GetType(), so a derived instance
            // would still be parsed with SystemDTO's property set and attributes.
            ArrayList propertyList = parseObject.ParseBinaryData(receivedData, typeof(SystemDTO));
            // AssignValue receives the list, the target and the frame again, and it is the step
            // that actually writes values through the property setters or fields. Any change
            // notifications come from here.
            parseObject.AssignValue(this, propertyList, typeof(SystemDTO), receivedData);
        }
        #endregion
        // Property changed notification
        public event PropertyChangedEventHandler PropertyChanged;

        // This method is called by the Set accessor of each property.
        protected void NotifyPropertyChanged(String propertyName)
        {
            // PropertyChanged is null when nothing has subscribed, and invoking it in that state
            // would throw a NullReferenceException.
            if (PropertyChanged != null)
            {
                // The sender is this instance, and the event arguments carry the name passed in by
                // the setter.
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

    }
}
