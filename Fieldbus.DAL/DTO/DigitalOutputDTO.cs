using Fieldbus.DAL.Constants;
using Fieldbus.LogUtility;
using System;
using System.ComponentModel;

namespace Fieldbus.DAL.DTO
{
    /// <summary>
    /// DigitalOutputDTO holds the settings and status of a digital output channel parsed from a device response.
    /// </summary>
    public class DigitalOutputDTO : BaseDTO, ICloneable, INotifyPropertyChanged
    {
        #region Properties

        /// <summary>
        /// Convert.ToInt32 turns the enum into its numeric value. The field reads as NORMAL until a
        /// response overwrites it.
        /// </summary>
        private int _objStatus = System.Convert.ToInt32(Constants.Enums.OBJSTATUS.NORMAL);
        /// <summary>
        /// Specify the name of the item
        /// </summary>
        private string _name;
        /// <summary>
        /// Rows run from 2 to 22. Rows 2 to 6 match DigitalInputDTO in row and length, but from row
        /// 7 the two layouts differ, so the same row number names a different field in each class.
        /// Mapped fields add up to 88 bytes: 48 for rows 2 to 6, eight 2-byte fields (16), three
        /// 4-byte counters (12), two 2-byte fields (4), the 4-byte float (4) and two more 2-byte
        /// fields (4).
        /// </summary>
        [RowNumber(RowNum = 2, DataTypeLength = 21)]
        public string Name_20
        { get { return _name; }
            #pragma warning disable 1591
            set
            {
                // As in every setter here, the string has to match the property name character for
                // character. Listeners are notified on each assignment, including ones that repeat
                // the current value.
                _name = value; NotifyPropertyChanged("Name_20");
            }
        }
        [RowNumber(RowNum = 3, DataTypeLength = 4)]
        public int OBJStatus
        {
            get { return _objStatus; }
            set
            {
                _objStatus = value; NotifyPropertyChanged("OBJStatus");

            }
        }
        /// <summary>
        /// Value for Module Address
        /// </summary>
        private byte _modLocation;
        [RowNumber(RowNum = 4, DataTypeLength = 1)]
        public byte ModuleLocation
        { get { return _modLocation; }
            #pragma warning disable 1591
            set
            {
                _modLocation = value; NotifyPropertyChanged("ModuleLocation");
            }
        }
        /// <summary>
        /// Value for Channel Address
        /// </summary>
        private byte _chanNum;
        [RowNumber(RowNum = 5, DataTypeLength = 1)]
        public byte ChannelNum
        { get { return _chanNum; }
            #pragma warning disable 1591
            set
            {
                _chanNum = value; NotifyPropertyChanged("ChannelNum");
            }
        }
        /// <summary>
        /// Specify the description of the Channel
        /// </summary>
        private string _chanDescription;
        [RowNumber(RowNum = 6, DataTypeLength = 21)]
        public string ChanDescription_20
        { get { return _chanDescription; }
            #pragma warning disable 1591
            set
            {
                _chanDescription = value; NotifyPropertyChanged("ChanDescription_20");
            }
        }
        /// <summary>
        /// Enum value for user mode
        /// </summary>
        private short _userMode = Convert.ToInt16(Constants.Enums.USERMODE.LIVE);
        /// <summary>
        /// The defaults here hold only until a response is parsed: user mode and actual mode LIVE,
        /// fault mode LASTGOOD, and the selected, live, force and fault values OFF. Each is kept as
        /// a short of the enum value, matching its 2-byte row.
        /// </summary>
        [RowNumber(RowNum = 7, DataTypeLength = 2)]
        public short UserMode
        { get { return _userMode; }
            #pragma warning disable 1591
            set
            {
                _userMode = value; NotifyPropertyChanged("UserMode");
            }
        }
        /// <summary>
        /// Enum value for fault mode
        /// </summary>
        private short _faultMode = Convert.ToInt16(Constants.Enums.FAULTMODE.LASTGOOD);
        [RowNumber(RowNum = 8, DataTypeLength = 2)]
        public short FaultMode
        { get { return _faultMode; }
            #pragma warning disable 1591
            set
            {
                _faultMode = value; NotifyPropertyChanged("FaultMode");
            }
        }
        /// <summary>
        /// Enum value for actual mode
        /// </summary>
        private short _actualMode = Convert.ToInt16(Constants.Enums.OUTPUTACTUALTMODE.LIVE);
        [RowNumber(RowNum = 9, DataTypeLength = 2)]
        public short ActualMode
        { get { return _actualMode; }
            #pragma warning disable 1591
            set
            {
                _actualMode = value; NotifyPropertyChanged("ActualMode");
            }
        }
        /// <summary>
        /// Enum value for selected value
        /// </summary>
        private short _selectedValue = Convert.ToInt16(Constants.Enums.DIGITALSTATUS.OFF);
        [RowNumber(RowNum = 10, DataTypeLength = 2)]
        public short SelectedValue
        { get { return _selectedValue; }
            #pragma warning disable 1591
            set
            {
                _selectedValue = value; NotifyPropertyChanged("SelectedValue");
            }
        }
        /// <summary>
        /// Enum value for output live option
        /// </summary>
        private short _liveValue = Convert.ToInt16(Constants.Enums.DIGITALSTATUS.OFF);
        [RowNumber(RowNum = 11, DataTypeLength = 2)]
        public short LiveValue
        { get { return _liveValue; }
            #pragma warning disable 1591
            set
            {
                _liveValue = value; NotifyPropertyChanged("LiveValue");
            }
        }
        /// <summary>
        /// Enum value for force live option
        /// </summary>
        private short _forceValue = Convert.ToInt16(Constants.Enums.DIGITALSTATUS.OFF);
        [RowNumber(RowNum = 12, DataTypeLength = 2)]
        public short ForceValue
        { get { return _forceValue; }
            #pragma warning disable 1591
            set
            {
                _forceValue = value; NotifyPropertyChanged("ForceValue");
            }
        }
        /// <summary>
        /// Enum value for fault value
        /// </summary>
        private short _faultValue = Convert.ToInt16(Constants.Enums.DIGITALSTATUS.OFF);
        [RowNumber(RowNum = 13, DataTypeLength = 2)]
        public short FaultValue
        { get { return _faultValue; }
            #pragma warning disable 1591
            set
            {
                _faultValue = value; NotifyPropertyChanged("FaultValue");
            }
        }
        /// <summary>
        /// Enum value for alarm mode
        /// </summary>
        private short _alarmMode = Convert.ToInt16(Constants.Enums.ENABLEDISABLEMODE.DISABLE);
        [RowNumber(RowNum = 14, DataTypeLength = 2)]
        public short AlarmMode
        { get { return _alarmMode; }
            #pragma warning disable 1591
            set
            {
                _alarmMode = value; NotifyPropertyChanged("AlarmMode");
            }
        }
        /// <summary>
        /// Value for cycle count
        /// </summary>
        private uint _cycleCount;
        /// <summary>
        /// Rows 15 to 17 are unsigned 4-byte values, each 0 to 4,294,967,295; none can hold a
        /// negative number.
        /// </summary>
        [RowNumber(RowNum = 15, DataTypeLength = 4)]
        public uint CycleCount
        { get { return _cycleCount; }
            #pragma warning disable 1591
            set
            {
                _cycleCount = value; NotifyPropertyChanged("CycleCount");
            }
        }
        /// <summary>
        /// Value for cycle count type
        /// </summary>
        private uint _cycleType;
        [RowNumber(RowNum = 16, DataTypeLength = 4)]
        public uint CycleCountType
        { get { return _cycleType; }
            #pragma warning disable 1591
            set
            {
                _cycleType = value; NotifyPropertyChanged("CycleCountType");
            }
        }
        /// <summary>
        /// Value for  cycle count limit
        /// </summary>
        private uint _cycleLimit;
        [RowNumber(RowNum = 17, DataTypeLength = 4)]
        public uint CycleLimit
        { get { return _cycleLimit; }
            #pragma warning disable 1591
            set
            {
                _cycleLimit = value; NotifyPropertyChanged("CycleLimit");
            }
        }
        /// <summary>
        /// Value for reset cycle count
        /// </summary>
        private short _resetCycleCount = Convert.ToInt16(Constants.Enums.ENABLEDISABLEMODE.DISABLE);
        [RowNumber(RowNum = 18, DataTypeLength = 2)]
        public short ResetCycleCount
        { get { return _resetCycleCount; }
            #pragma warning disable 1591
            set
            {
                _resetCycleCount = value; NotifyPropertyChanged("ResetCycleCount");
            }
        }
        /// <summary>
        /// Enum value for output status
        /// </summary>
        private short _outputStatus = Convert.ToInt16(Constants.Enums.DIGITALOUTPUTSTATUS.NORMAL);
        [RowNumber(RowNum = 19, DataTypeLength = 2)]
        public short OutputStatus
        { get { return _outputStatus; }
            #pragma warning disable 1591
            set
            {
                _outputStatus = value; NotifyPropertyChanged("OutputStatus");
            }
        }


        /// <summary>
        /// Maximum Current of Channel
        /// </summary>
        private float _maximumCurrent;
        /// <summary>
        /// A DataTypeLength of 4 is the size of a float. If the property type changes, the length
        /// has to change with it, as it does for every row here.
        /// </summary>
        [RowNumber(RowNum = 20, DataTypeLength = 4)]
        public float MaximumCurrent
        {
            get { return _maximumCurrent; }
            #pragma warning disable 1591
            set
            {
                _maximumCurrent = value; NotifyPropertyChanged("MaximumCurrent");
            }
        }
        /// <summary>
        /// Enum value of reset mode
        /// </summary>
        private short _resetMode = Convert.ToInt16(Constants.Enums.DIGITALSTATUS.OFF);
        /// <summary>
        /// The setter stores any short it is given, so a value outside DIGITALSTATUS is kept as is.
        /// The same holds for every enum-backed field in this class.
        /// </summary>
        [RowNumber(RowNum = 21, DataTypeLength = 2)]
        public short ResetMode
        { get { return _resetMode; }
            #pragma warning disable 1591
            set
            {
                _resetMode = value; NotifyPropertyChanged("ResetMode");
            }
        }
        /// <summary>
        /// Enum value of force exit mode
        /// </summary>
        private short _forceExitMode = Convert.ToInt16(Constants.Enums.FORCEOPTION.TURNOFF);
        [RowNumber(RowNum = 22, DataTypeLength = 2)]
        public short ForceExitMode
        { get { return _forceExitMode; }
            #pragma warning disable 1591
            set
            {
                _forceExitMode = value; NotifyPropertyChanged("ForceExitMode");
            }
        }

        #endregion

        #region IClonable_Interface

        /// <summary>
        /// Creates a new object that is a copy of the current instance.
        /// </summary>
        /// <returns></returns>
        public object Clone()
        {
            // MemberwiseClone copies every field, including the PropertyChanged delegate. Handlers
            // attached to the original before cloning also hear changes made on the copy. The
            // value fields are independent after the copy; the strings are shared but cannot be
            // modified in place.
            return this.MemberwiseClone();
        }
        #endregion
        #region IBaseDTO_Interface
        /// <summary>
        /// ParseBinaryData parses the received response and assigns the values to the respective properties,
        /// It uses RowNumber and DataLength attribute to fetch data.
        /// </summary>
        /// <param name="receivedData">Received response frame to parse.</param>
        public override void ParseBinaryData(ReadDataResponseFrame receivedData)
        {
            var _parseDS = new ParseDataStructure();
            // typeof(DigitalOutputDTO) fixes the layout to this class. A subclass is parsed with
            // these rows only, and properties it adds are not read.
            var result = _parseDS.ParseBinaryData(receivedData, typeof(DigitalOutputDTO));

            // This must come after the parse call, whose result it writes into this instance. It
            // is passed the same type as that call, so both steps use one set of attributed
            // properties.
            _parseDS.AssignValue(this, result, typeof(DigitalOutputDTO), receivedData);
        }

        #endregion

        #region INotifyPropertyChange
        /// <summary>
        /// Event to update field on UI if property change
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Method to notify Presentation layer of the change.
        /// </summary>
        /// <param name="propertyName"></param>
        protected void NotifyPropertyChanged(String propertyName)
        {
            // With no subscribers the event is null, and calling it without this check would
            // throw.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion
    }
}
