/*
 * Holds one channel's configuration, live values and connected-device identity as plain properties
 * that raise PropertyChanged, so bindings can follow changes. Each setter stores the value first
 * and then calls NotifyPropertyChanged with the property's own name, so a handler that reads the
 * property back sees the new value. Every property except GetInfoStatus carries a RowNumber tag
 * with a row and a width. ParseBinaryData hands the received frame and typeof(IOLinkDTO) to a new
 * ParseDataStructure, then has it assign the resulting list into this instance. No setter
 * validates or converts its input, and no property is computed from another.
 */
using System;
using System.Collections;
using Fieldbus.DAL.Constants;
using System.ComponentModel;




namespace Fieldbus.DAL.DTO
{
    /// <summary>
    /// Holds one channel's settings together with identity and capability data from the connected
    /// smart sensor. Each tagged property carries a RowNum and a DataTypeLength. For numbers the
    /// width equals the size of the property type: byte is 1, short and ushort are 2, int, uint and
    /// float are 4. For example, DeviceID is a UInt32 tagged 4, and ModuleLocation is a byte tagged
    /// 1.
    /// </summary>
    public class IOLinkDTO : BaseDTO, ICloneable, INotifyPropertyChanged
    {
        #region FIELDS
        /// <summary>
        /// Object Common Properties
        /// </summary>


        private int _objStatus = Convert.ToInt32(Constants.Enums.OBJSTATUS.NORMAL);

        /// <summary>
        /// Object specific parameters
        /// </summary>
        private string _name_20;
        /// <summary>
        /// Strings initialised to string.Empty read back as empty until set. _name_20,
        /// _chanDescription_20, _inputData and _outputData have no initialiser, so their properties
        /// return null until assigned.
        /// </summary>
        private byte _modLocation;
        /// <summary>
        /// _modLocation and _chanNum have no initialiser, so a new object reports location 0 and
        /// channel 0 until parsing or a caller assigns real values.
        /// </summary>
        private byte _chanNum;
        private string _chanDescription_20;
        private string _cycleTime_8 = string.Empty; 
        private byte _valType;
        private short _portType;
        private short _paramServer;
        private short _resetParameterServer;
        private short _parameterServerMode;
        private short _DIType;
        private short _invert;
        /// <summary>
        /// _deBounceTime and _maxCurrent are the only float fields. Both start at 0.0f and are
        /// tagged 4 wide, the size of a float.
        /// </summary>
        private float _deBounceTime;
        private short _liveInput;
        private short _userMode;
        private short _faultMode;
        private short _actualMode;
        private short _selectedValue;
        private short _liveOutput;
        private short _forceValue;
        private short _faultValue;
        private string _inputData;
        private string _outputData;
        private ushort _vendorID;
        private uint _deviceID;
        private string _serialNumber_20 = string.Empty;
        private short _dataValidationMode;
        private byte _inputLength;
        private byte _outputLength;
        private short _ioLinkStatus;
        /// <summary>
        /// Because this field is a uint, the full 32 bits are read as 0 to 4294967295. A raw value
        /// of 0xFFFFFFFF appears as 4294967295, not -1.
        /// </summary>
        private uint _IOLinkDeviceData;
        private uint _maxParameter;
        private float _maxCurrent;

        private string _devName_80 = string.Empty;
        private string _vendorName_80 = string.Empty;
        private string _hardwareVer_80 = string.Empty;
        private string _fwVer_80 = string.Empty;


        /// <summary>
        /// These four fields are ushort, so each ranges from 0 to 65535 and none can hold a
        /// negative reading.
        /// </summary>
        private ushort _minCycle;
        private ushort _masterCycle;
        private ushort _auxVoltage;
        private ushort _auxVoltageLimit;
        /// <summary>
        /// Like the other uint fields, these four are tagged 4 wide. Copying one into an int needs
        /// a cast, and values above 2147483647 turn negative in an unchecked conversion.
        /// </summary>
        private uint _clearSwitchCycle;
        private uint _channelError;
        private uint _readParamData;
        private uint _writeParamData;
        private byte _sioSupported;
        private byte _blockParameter;
        private byte _dataStorage;
        private byte _paramAccessLock;
        private byte _dataSTRLOCK;
        private byte _localParamLOCK;
        private byte _localUsInLOCK;
        private byte _sequenceCapability;
        /// <summary>
        /// _minCycleTimeIODD is a uint while _minCycle is a ushort. Copying the first into the
        /// second needs an explicit cast, and a value such as 70000 would not fit; unchecked, it
        /// wraps to 4464.
        /// </summary>
        private uint _minCycleTimeIODD;
        private string _productID_80 = string.Empty;
        private string _productText_80 = string.Empty;
        private string _vendorText_80 = string.Empty;
        private string _deviceFamily_80 = string.Empty;
        private string _productName_80 = string.Empty;
        private string _vendorURL_80 = string.Empty;
        private string _vendorLogo_80 = string.Empty;
        private string _profileRevision_80 = string.Empty;
        private string _bitRate_80 = string.Empty;
        /// <summary>
        /// Unlike its neighbours, this field's name carries no length suffix, so its width of 32
        /// comes only from the tag on PrfCharacteristics.
        /// </summary>
        private string _prfCharacteristics = string.Empty;
        private string _applicationTag_40 = string.Empty;
        private ushort _errorTag;
        private byte _insLvl;
        private byte _revisionID;
        private byte _deviceConnectionStatus;

        /// <summary>
        /// This backs GetInfoStatus, the one property in this class without a RowNumber tag.
        /// </summary>
        private bool _getInfoStatus;

        private string _outputData_Force_32 = string.Empty;


        /// <summary>
        /// The _dev fields and the _DS pair back properties with their own RowNum tags, from 74 to
        /// 103. These are separate from the similarly named ones above: VendorID_2 at 26, DeviceID
        /// at 27, SerialNumber_20 at 28, and InputLength and OutputLength at 30 and 31. Each copy
        /// is set on its own, and nothing here keeps them in step.
        /// </summary>
        private uint _devdeviceID;
        private string _devproductName_80 = string.Empty;
        private string _devproductID_80 = string.Empty;
        private string _devvendorName_80 = string.Empty;
        private ushort _devvendorID;
        /// <summary>
        /// This has no initialiser, unlike the other _dev strings, so DevSerialNumber_20 reads null
        /// until it is assigned.
        /// </summary>
        private string _devserialNumber_20;
        private byte _devinputLength;
        private byte _devoutputLength;
        private string _devcycleTime_8 = string.Empty;
        /// <summary>
        /// These two IDs start at 0, as every numeric ID field here does. A zero here therefore
        /// looks the same as an ID that was never read.
        /// </summary>
        private ushort _vendorID_DS;
        private uint _deviceID_DS;

        #endregion

        #region PROPERTIES


        /// <summary>
        /// The width is one more than the 20 in the name. The same holds for every _20 string in
        /// this class: ChanDescription_20, SerialNumber_20 and DevSerialNumber_20 are all 21.
        /// </summary>
        [RowNumber(RowNum = 2, DataTypeLength = 21)]
        public string Name_20
        {
            // The getter returns whatever was last assigned, including null or text longer than
            // the tagged width. Nothing in this class trims or pads a string to 21 characters.
            get
            {
                return this._name_20;
            }
            // Setters here assign and notify without comparing old and new values, so assigning
            // the same value again still raises PropertyChanged.
            set
            {
                this._name_20 = value;
                NotifyPropertyChanged("Name_20");
            }

        }

        /// <summary>
        /// The width is 4, matching int. The starting value is OBJSTATUS.NORMAL converted with
        /// Convert.ToInt32, which would throw OverflowException only if that enum value lay outside
        /// the int range.
        /// </summary>
        [RowNumber(RowNum = 3, DataTypeLength = 4)]
        public int OBJStatus
        {
            get
            {
                return this._objStatus;
            }
            // Any int is accepted. Nothing here checks that the value matches a defined OBJSTATUS
            // member, so code that maps it back to the enum must allow for unknown values.
            set
            {
                this._objStatus = value;
                NotifyPropertyChanged("OBJStatus");
            }

        }

        /// <summary>
        /// ModuleLocation is a byte, so its values run from 0 to 255. An int source needs a cast,
        /// and in an unchecked context (byte)256 becomes 0 and (byte)300 becomes 44.
        /// </summary>
        [RowNumber(RowNum = 4, DataTypeLength = 1)]
        public byte ModuleLocation
        {
            get
            {
                return this._modLocation;
            }

            set
            {
                this._modLocation = value;
                NotifyPropertyChanged("ModuleLocation");
            }

        }

        /// <summary>
        /// ChannelNum is limited only by its byte type, 0 to 255. Nothing here checks it against
        /// any channel count.
        /// </summary>
        [RowNumber(RowNum = 5, DataTypeLength = 1)]
        public byte ChannelNum
        {
            get
            {
                return this._chanNum;
            }


            set
            {
                this._chanNum = value;
                NotifyPropertyChanged("ChannelNum");
            }


        }

        /// <summary>
        /// This property reads null until it is assigned, unlike CycleTime_8. Code that calls
        /// string methods on the value before then must allow for null.
        /// </summary>
        [RowNumber(RowNum = 6, DataTypeLength = 21)]
        public string ChanDescription_20
        {
            get
            {
                return this._chanDescription_20;
            }

            set
            {
                this._chanDescription_20 = value;
                NotifyPropertyChanged("ChanDescription_20");
            }

        }


        /// <summary>
        /// The width is 8, the same as the number in the name rather than one more as for the _20
        /// strings. DevCycleTime_8 at RowNum 98 has the same width.
        /// </summary>
        [RowNumber(RowNum = 7, DataTypeLength = 8)]
        public string CycleTime_8
        {
            // The cycle time is held as text, not as a number. Any comparison or arithmetic on it
            // needs the caller to parse it first, and parsing may fail on empty or malformed text.
            get
            {
                return this._cycleTime_8;
            }

            set
            {
                this._cycleTime_8 = value;
                NotifyPropertyChanged("CycleTime_8");
            }

        }

        /// <summary>
        /// ValType is a byte tagged 1 wide, although the mode and value settings that follow are
        /// shorts tagged 2.
        /// </summary>
        [RowNumber(RowNum = 8, DataTypeLength = 1)]
        public byte ValType
        {
            get
            {
                return this._valType;
            }

            set
            {
                this._valType = value;
                NotifyPropertyChanged("ValType");
            }


        }

        /// <summary>
        /// The short properties from here to FaultValue are each tagged 2 wide, so they hold values
        /// from -32768 to 32767.
        /// </summary>
        [RowNumber(RowNum = 9, DataTypeLength = 2)]
        public short PortType
        {
            get
            {
                return this._portType;
            }

            set
            {
                this._portType = value;
                NotifyPropertyChanged("PortType");
            }

        }

        [RowNumber(RowNum = 10, DataTypeLength = 2)]
        public short ParamServer
        {
            get
            {
                return this._paramServer;
            }

            set
            {
                this._paramServer = value;
                NotifyPropertyChanged("ParamServer");
            }


        }

        /// <summary>
        /// Like the other short settings, this setter accepts any value from -32768 to 32767 and
        /// does not restrict it to a set of codes.
        /// </summary>
        [RowNumber(RowNum = 11, DataTypeLength = 2)]
        public short ResetParameterServer
        {
            get
            {
                return this._resetParameterServer;
            }

            set
            {
                this._resetParameterServer = value;
                NotifyPropertyChanged("ResetParameterServer");
            }


        }

        [RowNumber(RowNum = 12, DataTypeLength = 2)]
        public short ParameterServerMode
        {
            get
            {
                return this._parameterServerMode;
            }

            set
            {
                this._parameterServerMode = value;
                NotifyPropertyChanged("ParameterServerMode");
            }


        }

        [RowNumber(RowNum = 13, DataTypeLength = 2)]
        public short DIType
        {
            get
            {
                return this._DIType;
            }

            set
            {
                this._DIType = value;
                NotifyPropertyChanged("DIType");
            }


        }

        [RowNumber(RowNum = 14, DataTypeLength = 2)]
        public short Invert
        {
            get
            {
                return this._invert;
            }

            set
            {
                this._invert = value;
                NotifyPropertyChanged("Invert");
            }

        }

        /// <summary>
        /// A float keeps about seven significant digits. Assigning 0.1 stores the nearest float,
        /// about 0.100000001, so comparing with == against a double 0.1 is false.
        /// </summary>
        [RowNumber(RowNum = 15, DataTypeLength = 4)]
        public float DeBounceTime
        {
            get
            {
                return this._deBounceTime;
            }

            set
            {
                this._deBounceTime = value;
                NotifyPropertyChanged("DeBounceTime");
            }


        }

        [RowNumber(RowNum = 16, DataTypeLength = 2)]
        public short LiveInput
        {
            get
            {
                return this._liveInput;
            }

            set
            {
                this._liveInput = value;
                NotifyPropertyChanged("LiveInput");
            }


        }

        [RowNumber(RowNum = 17, DataTypeLength = 2)]
        public short UserMode
        {
            get
            {
                return this._userMode;
            }

            set
            {
                this._userMode = value;
                NotifyPropertyChanged("UserMode");
            }


        }

        [RowNumber(RowNum = 18, DataTypeLength = 2)]
        public short FaultMode
        {
            get
            {
                return this._faultMode;
            }

            set
            {
                this._faultMode = value;
                NotifyPropertyChanged("FaultMode");
            }


        }

        [RowNumber(RowNum = 19, DataTypeLength = 2)]
        public short ActualMode
        {
            get
            {
                return this._actualMode;
            }

            set
            {
                this._actualMode = value;
                NotifyPropertyChanged("ActualMode");
            }


        }

        [RowNumber(RowNum = 20, DataTypeLength = 2)]
        public short SelectedValue
        {
            get
            {
                return this._selectedValue;
            }

            set
            {
                this._selectedValue = value;
                NotifyPropertyChanged("SelectedValue");
            }


        }

        [RowNumber(RowNum = 21, DataTypeLength = 2)]
        public short LiveOutput
        {
            get
            {
                return this._liveOutput;
            }

            set
            {
                this._liveOutput = value;
                NotifyPropertyChanged("LiveOutput");
            }


        }

        /// <summary>
        /// ForceValue, LiveOutput and FaultValue are independent fields. Setting one does not
        /// change or notify the others.
        /// </summary>
        [RowNumber(RowNum = 22, DataTypeLength = 2)]
        public short ForceValue
        {
            get
            {
                return this._forceValue;
            }

            set
            {
                this._forceValue = value;
                NotifyPropertyChanged("ForceValue");
            }


        }

        [RowNumber(RowNum = 23, DataTypeLength = 2)]
        public short FaultValue
        {
            get
            {
                return this._faultValue;
            }

            set
            {
                this._faultValue = value;
                NotifyPropertyChanged("FaultValue");
            }


        }

        /// <summary>
        /// InputData_32 and OutputData_32 are process data bytes held as text with width 32, one
        /// character a byte (ISO-8859-1). Unlike OutputData_Force_32, their fields start null.
        /// </summary>
        [RowNumber(RowNum = 24, DataTypeLength = 32)]
        public string InputData_32
        {

            get
            {
                return this._inputData;
            }

            set
            {
                this._inputData = value;
                NotifyPropertyChanged("InputData_32");
            }

        }

        [RowNumber(RowNum = 25, DataTypeLength = 32)]
        public string OutputData_32
        {
            get
            {
                return this._outputData;
            }

            set
            {
                this._outputData = value;
                NotifyPropertyChanged("OutputData_32");
            }


        }
        /// <summary>
        /// VendorID_2 is a ushort tagged 2 wide, covering 0 to 65535. DevVendorID_2 and VendorID_DS
        /// use the same type and width.
        /// </summary>
        [RowNumber(RowNum = 26, DataTypeLength = 2)]
        public ushort VendorID_2
        {

            get
            {
                return this._vendorID;
            }

            set
            {
                this._vendorID = value;
                NotifyPropertyChanged("VendorID_2");
            }

        }

        /// <summary>
        /// DeviceID covers 0 to 4294967295. DevDeviceID and DevieceID_DS have the same type and
        /// width but their own fields, so a change here shows up in neither.
        /// </summary>
        [RowNumber(RowNum = 27, DataTypeLength = 4)]
        public UInt32 DeviceID
        {

            get
            {
                return this._deviceID;
            }

            set
            {
                this._deviceID = value;
                NotifyPropertyChanged("DeviceID");
            }

        }

        /// <summary>
        /// SerialNumber_20 starts as string.Empty, while DevSerialNumber_20 starts as null. The two
        /// serial numbers therefore differ in how they read before any data arrives.
        /// </summary>
        [RowNumber(RowNum = 28, DataTypeLength = 21)]
        public string SerialNumber_20
        {
            get
            {
                return this._serialNumber_20;
            }

            set
            {
                this._serialNumber_20 = value;
                NotifyPropertyChanged("SerialNumber_20");
            }


        }

        [RowNumber(RowNum = 29, DataTypeLength = 2)]
        public short DataValidationMode
        {
            get
            {
                return this._dataValidationMode;
            }

            set
            {
                this._dataValidationMode = value;
                NotifyPropertyChanged("DataValidationMode");
            }


        }

        /// <summary>
        /// InputLength and OutputLength are bytes, so each can state at most 255. Nothing here ties
        /// them to the text in InputData_32 or OutputData_32, which are tagged 32 wide.
        /// </summary>
        [RowNumber(RowNum = 30, DataTypeLength = 1)]
        public byte InputLength
        {
            get
            {
                return this._inputLength;
            }

            set
            {
                this._inputLength = value;
                NotifyPropertyChanged("InputLength");
            }

        }

        [RowNumber(RowNum = 31, DataTypeLength = 1)]
        public byte OutputLength
        {
            get
            {
                return this._outputLength;
            }


            set
            {
                this._outputLength = value;
                NotifyPropertyChanged("OutputLength");
            }

        }

        [RowNumber(RowNum = 32, DataTypeLength = 2)]
        public short IOLinkStatus
        {
            get
            {
                return this._ioLinkStatus;
            }


            set
            {
                this._ioLinkStatus = value;
                NotifyPropertyChanged("IOLinkStatus");
            }

        }

        [RowNumber(RowNum = 33, DataTypeLength = 4)]
        public UInt32 IOLinkDeviceData
        {
            get
            {
                return this._IOLinkDeviceData;
            }


            set
            {
                this._IOLinkDeviceData = value;
                NotifyPropertyChanged("IOLinkDeviceData");
            }

        }

        [RowNumber(RowNum = 34, DataTypeLength = 4)]
        public UInt32 MaxParameter
        {
            get
            {
                return this._maxParameter;
            }

            set
            {
                this._maxParameter = value;
                NotifyPropertyChanged("MaxParameter");
            }


        }

        /// <summary>
        /// MaxCurrent is stored exactly as given. No unit conversion or range check takes place, so
        /// a negative or NaN value is kept as it is.
        /// </summary>
        [RowNumber(RowNum = 35, DataTypeLength = 4)]
        public float MaxCurrent
        {
            get
            {
                return this._maxCurrent;
            }

            set
            {
                this._maxCurrent = value;
                NotifyPropertyChanged("MaxCurrent");
            }


        }
        /// <summary>
        /// Every _80 string from here through ProductID_80 to VendorLogo_80 is tagged 41 wide.
        /// ProfileRevision_80 and BitRate_80 are 11, and ApplicationTag_40 is 41.
        /// </summary>
        [RowNumber(RowNum = 36, DataTypeLength = 41)]
        public string DeviceName_80
        {
            get
            {
                return this._devName_80;
            }

            set
            {
                this._devName_80 = value;
                NotifyPropertyChanged("DeviceName_80");
            }


        }
        [RowNumber(RowNum = 37, DataTypeLength = 41)]
        public string VendorName_80
        {
            get
            {
                return this._vendorName_80;
            }
            set
            {
                this._vendorName_80 = value;
                NotifyPropertyChanged("VendorName_80");
            }

        }
        [RowNumber(RowNum = 38, DataTypeLength = 41)]
        public string HardwareVersion_80
        {
            get
            {
                return this._hardwareVer_80;
            }
            set
            {
                this._hardwareVer_80 = value;
                NotifyPropertyChanged("HardwareVersion_80");
            }

        }
        [RowNumber(RowNum = 39, DataTypeLength = 41)]
        public string FirmwareVersion_80
        {
            get
            {
                return this._fwVer_80;
            }
            set
            {
                this._fwVer_80 = value;
                NotifyPropertyChanged("FirmwareVersion_80");
            }
        }

        /// <summary>
        /// MinCycle is a ushort, 2 wide. MinCycleTimeIODD at RowNum 56 is a separate uint, 4 wide,
        /// and neither value is derived from the other here.
        /// </summary>
        [RowNumber(RowNum = 40, DataTypeLength = 2)]
        public ushort MinCycle
        {
            get
            {
                return this._minCycle;
            }
            set
            {
                this._minCycle = value;
                NotifyPropertyChanged("MinCycle");
            }

        }
        /// <summary>
        /// MasterCycle is not compared with MinCycle here. A master cycle below the minimum is
        /// stored as given.
        /// </summary>
        [RowNumber(RowNum = 41, DataTypeLength = 2)]
        public ushort MasterCycle
        {

            get
            {
                return this._masterCycle;
            }
            set
            {
                this._masterCycle = value;
                NotifyPropertyChanged("MasterCycle");
            }
        }
        [RowNumber(RowNum = 42, DataTypeLength = 2)]
        public ushort AuxVoltage
        {

            get
            {
                return this._auxVoltage;
            }
            set
            {
                this._auxVoltage = value;
                NotifyPropertyChanged("AuxVoltage");
            }
        }
        /// <summary>
        /// AuxVoltageLimit is not checked against AuxVoltage. A reading above the limit raises no
        /// event other than the normal PropertyChanged for the property that was set.
        /// </summary>
        [RowNumber(RowNum = 43, DataTypeLength = 2)]
        public ushort AuxVoltageLimit
        {

            get
            {
                return this._auxVoltageLimit;
            }
            set
            {
                this._auxVoltageLimit = value;
                NotifyPropertyChanged("AuxVoltageLimit");
            }
        }

        /// <summary>
        /// ClearSwitchCycle is a uint tagged 4 wide. Setting it to 0 is an ordinary assignment with
        /// a notification, and it resets no other field.
        /// </summary>
        [RowNumber(RowNum = 44, DataTypeLength = 4)]
        public uint ClearSwitchCycle
        {
            get
            {
                return this._clearSwitchCycle;
            }
            set
            {
                this._clearSwitchCycle = value;
                NotifyPropertyChanged("ClearSwitchCycle");
            }

        }

        [RowNumber(RowNum = 45, DataTypeLength = 4)]
        public uint ChannelError
        {
            get
            {
                return this._channelError;
            }

            set
            {
                this._channelError = value;
                NotifyPropertyChanged("ChannelError");
            }

        }

        /// <summary>
        /// ReadParamData and WriteParamData are separate uint fields. Neither setter reads or
        /// updates the other.
        /// </summary>
        [RowNumber(RowNum = 46, DataTypeLength = 4)]
        public uint ReadParamData
        {
            get
            {
                return this._readParamData;
            }

            set
            {
                this._readParamData = value;
                NotifyPropertyChanged("ReadParamData");
            }

        }

        [RowNumber(RowNum = 47, DataTypeLength = 4)]
        public uint WriteParamData
        {
            get
            {
                return this._writeParamData;
            }
            set
            {
                this._writeParamData = value;
                NotifyPropertyChanged("WriteParamData");
            }

        }

        /// <summary>
        /// The byte properties from SIOSupported to SequenceCapability are each 1 wide, so they
        /// hold values from 0 to 255.
        /// </summary>
        [RowNumber(RowNum = 48, DataTypeLength = 1)]
        public byte SIOSupported
        {
            get
            {
                return this._sioSupported;
            }
            set
            {
                this._sioSupported = value;
                NotifyPropertyChanged("SIOSupported");
            }

        }

        [RowNumber(RowNum = 49, DataTypeLength = 1)]
        public byte BlockParameter
        {
            get
            {
                return this._blockParameter;
            }


            set
            {
                this._blockParameter = value;
                NotifyPropertyChanged("BlockParameter");
            }

        }

        [RowNumber(RowNum = 50, DataTypeLength = 1)]
        public byte DataStorage
        {
            get
            {
                return this._dataStorage;
            }

            set
            {
                this._dataStorage = value;
                NotifyPropertyChanged("DataStorage");
            }

        }

        [RowNumber(RowNum = 51, DataTypeLength = 1)]
        public byte ParamAccessLock
        {
            get
            {
                return this._paramAccessLock;
            }

            set
            {
                this._paramAccessLock = value;
                NotifyPropertyChanged("ParamAccessLock");
            }

        }

        /// <summary>
        /// DataSTRLOCK, LocalParamLOCK and LocalUsInLOCK are independent bytes. Setting one leaves
        /// the others and ParamAccessLock unchanged.
        /// </summary>
        [RowNumber(RowNum = 52, DataTypeLength = 1)]
        public byte DataSTRLOCK
        {
            get
            {
                return this._dataSTRLOCK;
            }
            set
            {
                this._dataSTRLOCK = value;
                NotifyPropertyChanged("DataSTRLOCK");
            }


        }

        [RowNumber(RowNum = 53, DataTypeLength = 1)]
        public byte LocalParamLOCK
        {
            get
            {
                return this._localParamLOCK;
            }
            set
            {
                this._localParamLOCK = value;
                NotifyPropertyChanged("LocalParamLOCK");
            }


        }


        [RowNumber(RowNum = 54, DataTypeLength = 1)]
        public byte LocalUsInLOCK
        {
            get
            {
                return this._localUsInLOCK;
            }


            set
            {
                this._localUsInLOCK = value;
                NotifyPropertyChanged("LocalUsInLOCK");
            }

        }

        [RowNumber(RowNum = 55, DataTypeLength = 1)]
        public byte SequenceCapability
        {
            get
            {
                return this._sequenceCapability;
            }

            set
            {
                this._sequenceCapability = value;
                NotifyPropertyChanged("SequenceCapability");
            }

        }

        /// <summary>
        /// This getter returns the raw uint, with no scaling, so any unit conversion for display
        /// happens outside this class.
        /// </summary>
        [RowNumber(RowNum = 56, DataTypeLength = 4)]
        public uint MinCycleTimeIODD
        {
            get
            {
                return this._minCycleTimeIODD;
            }

            set
            {
                this._minCycleTimeIODD = value;
                NotifyPropertyChanged("MinCycleTimeIODD");
            }


        }

        [RowNumber(RowNum = 57, DataTypeLength = 41)]
        public string ProductID_80
        {
            get
            {
                return this._productID_80;
            }

            set
            {
                this._productID_80 = value;
                NotifyPropertyChanged("ProductID_80");
            }

        }
        [RowNumber(RowNum = 58, DataTypeLength = 41)]
        public string ProductText_80
        {
            get
            {
                return this._productText_80;
            }
            set
            {
                this._productText_80 = value;
                NotifyPropertyChanged("ProductText_80");
            }


        }
        [RowNumber(RowNum = 59, DataTypeLength = 41)]
        public string VendorText_80
        {
            get
            {
                return this._vendorText_80;
            }
            set
            {
                this._vendorText_80 = value;
                NotifyPropertyChanged("VendorText_80");
            }

        }
        [RowNumber(RowNum = 60, DataTypeLength = 41)]
        public string DeviceFamily_80
        {
            get
            {
                return this._deviceFamily_80;
            }
            set
            {
                this._deviceFamily_80 = value;
                NotifyPropertyChanged("DeviceFamily_80");
            }

        }
        [RowNumber(RowNum = 61, DataTypeLength = 41)]
        public string ProductName_80
        {
            get
            {
                return this._productName_80;
            }
            set
            {
                this._productName_80 = value;
                NotifyPropertyChanged("ProductName_80");
            }
        }
        [RowNumber(RowNum = 62, DataTypeLength = 41)]
        public string VendorURL_80
        {
            get
            {
                return this._vendorURL_80;
            }
            set
            {
                this._vendorURL_80 = value;
                NotifyPropertyChanged("VendorURL_80");
            }
        }
        [RowNumber(RowNum = 63, DataTypeLength = 41)]
        public string VendorLogo_80
        {
            get
            {
                return this._vendorLogo_80;
            }
            set
            {
                this._vendorLogo_80 = value;
                NotifyPropertyChanged("VendorLogo_80");
            }
        }
        [RowNumber(RowNum = 64, DataTypeLength = 11)]
        public string ProfileRevision_80
        {
            get
            {
                return this._profileRevision_80;
            }
            set
            {
                this._profileRevision_80 = value;
                NotifyPropertyChanged("ProfileRevision_80");
            }
        }
        [RowNumber(RowNum = 65, DataTypeLength = 11)]
        public string BitRate_80
        {
            get
            {
                return this._bitRate_80;
            }
            set
            {
                this._bitRate_80 = value;
                NotifyPropertyChanged("BitRate_80");
            }

        }
        /// <summary>
        /// PrfCharacteristics is tagged 32 wide and starts as an empty string.
        /// </summary>
        [RowNumber(RowNum = 66, DataTypeLength = 32)]
        public string PrfCharacteristics
        {
            get
            {
                return this._prfCharacteristics;
            }
            set
            {
                this._prfCharacteristics = value;
                NotifyPropertyChanged("PrfCharacteristics");
            }

        }
        [RowNumber(RowNum = 67, DataTypeLength = 41)]
        public string ApplicationTag_40
        {
            get
            {
                return this._applicationTag_40;
            }
            set
            {
                this._applicationTag_40 = value;
                NotifyPropertyChanged("ApplicationTag_40");
            }

        }

        /// <summary>
        /// ErrorTag is a ushort, 0 to 65535. It has no link to ChannelError, which is a separate
        /// uint at RowNum 45.
        /// </summary>
        [RowNumber(RowNum = 68, DataTypeLength = 2)]
        public ushort ErrorTag
        {
            get
            {
                return this._errorTag;
            }


            set
            {
                this._errorTag = value;
                NotifyPropertyChanged("ErrorTag");
            }

        }

        [RowNumber(RowNum = 69, DataTypeLength = 1)]
        public byte InsLevel
        {
            get
            {
                return this._insLvl;
            }


            set
            {
                this._insLvl = value;
                NotifyPropertyChanged("InsLevel");
            }
        }

        /// <summary>
        /// RevisionID is a single byte, so a revision number above 255 cannot be held without
        /// truncation by the code that assigns it.
        /// </summary>
        [RowNumber(RowNum = 70, DataTypeLength = 1)]
        public byte RevisionID
        {
            get
            {
                return this._revisionID;
            }


            set
            {
                this._revisionID = value;
                NotifyPropertyChanged("RevisionID");
            }
        }
        /// <summary>
        /// RowNum 71 is the last number before a gap. No property in this class uses 72.
        /// </summary>
        [RowNumber(RowNum = 71, DataTypeLength = 1)]
        public byte DeviceConnectionStatus
        {
            get
            {
                return this._deviceConnectionStatus;
            }

            set
            {
                this._deviceConnectionStatus = value;
                NotifyPropertyChanged("DeviceConnectionStatus");

            }

        }

        /// <summary>
        /// This is RowNum 73, following 71 directly, so RowNum values in this class are not
        /// consecutive.
        /// </summary>
        [RowNumber(RowNum = 73, DataTypeLength = 32)]
        public string OutputData_Force_32
        {
            get
            {
                return this._outputData_Force_32;
            }

            set
            {
                this._outputData_Force_32 = value;
                NotifyPropertyChanged("OutputData_Force_32");
            }

        }

        /// <summary>
        /// From here the tags run 74, 76, 78, 80 and 82, then 92, 94, 96 and 98, then 102 and 103.
        /// The skipped numbers are not used by any property of this class.
        /// </summary>
        [RowNumber(RowNum = 74, DataTypeLength = 4)]
        public uint DevDeviceID
        {
            get
            {
                return this._devdeviceID;
            }

            set
            {
                this._devdeviceID = value;
                NotifyPropertyChanged("DevDeviceID");
            }

        }
        [RowNumber(RowNum = 76, DataTypeLength = 41)]
        public string DevProductName_80
        {

            get
            {
                return this._devproductName_80;
            }

            set
            {
                this._devproductName_80 = value;
                NotifyPropertyChanged("DevProductName_80");
            }

        }
        [RowNumber(RowNum = 78, DataTypeLength = 41)]
        public string DevProductID_80
        {

            get
            {
                return this._devproductID_80;
            }
            set
            {
                this._devproductID_80 = value;
                NotifyPropertyChanged("DevProductID_80");
            }

        }
        [RowNumber(RowNum = 80, DataTypeLength = 41)]
        public string DevVendorName_80
        {

            get
            {
                return this._devvendorName_80;
            }
            set
            {
                this._devvendorName_80 = value;
                NotifyPropertyChanged("DevVendorName_80");
            }

        }
        [RowNumber(RowNum = 82, DataTypeLength = 2)]
        public ushort DevVendorID_2
        {

            get
            {
                return this._devvendorID;
            }
            set
            {
                this._devvendorID = value;
                NotifyPropertyChanged("DevVendorID_2");
            }

        }

        /// <summary>
        /// Because this field starts null, code that compares DevSerialNumber_20 with
        /// SerialNumber_20 before both are read compares null with an empty string and finds them
        /// unequal.
        /// </summary>
        [RowNumber(RowNum = 92, DataTypeLength = 21)]
        public string DevSerialNumber_20
        {
            get
            {
                return this._devserialNumber_20;
            }

            set
            {
                this._devserialNumber_20 = value;
                NotifyPropertyChanged("DevSerialNumber_20");
            }


        }


        [RowNumber(RowNum = 94, DataTypeLength = 1)]
        public byte DevInputLength
        {
            get
            {
                return this._devinputLength;
            }


            set
            {
                this._devinputLength = value;
                NotifyPropertyChanged("DevInputLength");
            }

        }
        [RowNumber(RowNum = 96, DataTypeLength = 1)]
        public byte DevOutputLength
        {
            get
            {
                return this._devoutputLength;
            }


            set
            {
                this._devoutputLength = value;
                NotifyPropertyChanged("DevOutputLength");
            }

        }
        /// <summary>
        /// DevCycleTime_8 is text like CycleTime_8, and the two are set separately. Equal cycle
        /// times must be compared as strings, so "10" and "10.0" count as different.
        /// </summary>
        [RowNumber(RowNum = 98, DataTypeLength = 8)]
        public string DevCycleTime_8
        {

            get
            {
                return this._devcycleTime_8;
            }

            set
            {
                this._devcycleTime_8 = value;
                NotifyPropertyChanged("DevCycleTime_8");
            }

        }

        /// <summary>
        /// VendorID_DS and DevieceID_DS form a third vendor and device ID pair, at RowNum 102 and
        /// 103.
        /// </summary>
        [RowNumber(RowNum = 102, DataTypeLength = 2)]
        public ushort VendorID_DS
        {

            get
            {
                return this._vendorID_DS;
            }
            // Setting VendorID_DS does not touch VendorID_2 or DevVendorID_2, even when the values
            // are meant to match.
            set
            {
                this._vendorID_DS = value;
                NotifyPropertyChanged("VendorID_DS");
            }

        }

        [RowNumber(RowNum = 103, DataTypeLength = 4)]
        public uint DevieceID_DS
        {

            get
            {
                return this._deviceID_DS;
            }

            set
            {
                this._deviceID_DS = value;
                // The notification string keeps the DevieceID_DS spelling so it matches the
                // property name. Bindings to this property refresh only while the two agree.
                NotifyPropertyChanged("DevieceID_DS");
            }

        }


        /// <summary>
        /// There is no RowNumber tag on this property, so it is not among the tagged members named
        /// for parsing. Clone copies it like any other field.
        /// </summary>
        public bool GetInfoStatus
        {

            // This property is false on a new object until something sets it, and parsing through
            // the tagged members does not give it a value.
            get
            {
                return this._getInfoStatus;
            }
            set
            {
                this._getInfoStatus = value;
                NotifyPropertyChanged("GetInfoStatus");
            }

        }
        #endregion



        #region OBSERVER

        /// <summary>
        /// The handlers are held in the event's backing delegate. Clone copies that delegate
        /// reference, so the clone starts with the same handlers attached.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// PropertyChanged is null while no handler is attached, and invoking it then would throw
        /// NullReferenceException, hence the check. The name passed must equal the property name
        /// exactly, because WPF bindings match on that string.
        /// </summary>
        protected void NotifyPropertyChanged(String propertyName)
        {
            // Each raise creates a new PropertyChangedEventArgs and passes this instance as
            // sender, so a handler can read the fresh value back through the named property.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion


        /// <summary>
        /// MemberwiseClone makes a shallow copy. Value fields are copied, strings are shared
        /// references, and fields inherited from BaseDTO are copied the same way. The
        /// PropertyChanged backing field is copied too, so handlers attached to the original also
        /// receive notifications raised by the clone.
        /// </summary>
        public object Clone()
        {
            // Because the copy is shallow, assigning a property on the clone changes only the
            // clone's field. It still raises PropertyChanged to the original's handlers, with the
            // clone as sender.
            return this.MemberwiseClone();
        }

        /// <summary>
        /// Both calls name typeof(IOLinkDTO) rather than GetType(). A derived instance reaching
        /// this override is therefore still described to the parser as IOLinkDTO. The list from the
        /// first call is passed straight into AssignValue, so the two calls must stay paired on the
        /// same type.
        /// </summary>
        public override void ParseBinaryData(ReadDataResponseFrame receivedData)
        {
            // A new parser object is created on every call, so no state from an earlier parse is
            // carried into this one through the parser.
            ParseDataStructure parseObject = new ParseDataStructure();
            // The returned ArrayList is untyped. This method never reads it and only passes it on
            // to AssignValue.
            ArrayList propertyList = parseObject.ParseBinaryData(receivedData, typeof(IOLinkDTO));
            // The target is this, so no new object is made. Values that AssignValue sets overwrite
            // the current ones, and properties it leaves alone keep their previous values.
            parseObject.AssignValue(this, propertyList, typeof(IOLinkDTO), receivedData);
        }
    }
}
