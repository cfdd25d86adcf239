using Fieldbus.DAL.Constants;
using Fieldbus.LogUtility;
using System;
using System.ComponentModel;

namespace Fieldbus.DAL.DTO
{
    /// <summary>
    /// DigitalInputDTO holds the settings and status of a digital input channel parsed from a device response.
    /// </summary>
    public class DigitalInputDTO : BaseDTO, ICloneable, INotifyPropertyChanged
    {
        #region Properties

        /// <summary>
        /// The field holds the int value of the enum, which is the type row 3 is read into. It
        /// reads as NORMAL until a response is parsed.
        /// </summary>
        private int _objStatus = Convert.ToInt32(Constants.Enums.OBJSTATUS.NORMAL);

        /// <summary>
        /// Specify the name of the item
        /// </summary>
        private string _name;
        /// <summary>
        /// Rows in this class start at 2 and run to 17 with no gaps. Each DataTypeLength matches
        /// the size of its property type (byte 1, short 2, int, uint and float 4). The two strings
        /// are the exception: they take 21 bytes, one more than the 20 in their names. Mapped
        /// fields add up to 77 bytes: 21+4+1+1+21+2+2+1+2+2+4+4+4+2+2+4.
        /// </summary>
        [RowNumber(RowNum = 2, DataTypeLength = 21)]
        public string Name_20
        { get { return _name; }
            #pragma warning disable 1591
            set
            {
                // The name passed must equal the property name exactly. Listeners match on that
                // string, so renaming the property alone leaves them waiting for a name that is
                // never raised. The event fires on every assignment, even when the value does not
                // change.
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
        /// Value for Digital Input Type
        /// </summary>
        private short _DIType = Convert.ToInt16(Constants.Enums.DITYPE.PNP);
        /// <summary>
        /// The setters accept any short without checking it against the enum. Defaults such as PNP
        /// here and DISABLE for the modes only hold until a parse.
        /// </summary>
        [RowNumber(RowNum = 7, DataTypeLength = 2)]
        public short DIType
        { get { return _DIType; }
            #pragma warning disable 1591
            set
            {
                _DIType = value; NotifyPropertyChanged("DIType");
            }
        }
        /// <summary>
        /// Value for Input Invert Mode
        /// </summary>
        private short _invertMode = Convert.ToInt16(Constants.Enums.ENABLEDISABLEMODE.DISABLE);
        [RowNumber(RowNum = 8, DataTypeLength = 2)]
        public short InvertMode
        { get { return _invertMode; }
            #pragma warning disable 1591
            set
            {
                _invertMode = value; NotifyPropertyChanged("InvertMode");
            }
        }
        /// <summary>
        /// Value for Input De-Bounce Time
        /// </summary>
        private byte _deBounceTime;
        [RowNumber(RowNum = 9, DataTypeLength = 1)]
        public byte DeBounceTime
        { get { return _deBounceTime; }
            #pragma warning disable 1591
            set
            {
                _deBounceTime = value; NotifyPropertyChanged("DeBounceTime");
            }
        }
        /// <summary>
        /// Value for Input Live
        /// </summary>
        private short _liveMode = Convert.ToInt16(Constants.Enums.DIGITALSTATUS.OFF);
        [RowNumber(RowNum = 10, DataTypeLength = 2)]
        public short Live
        { get { return _liveMode; }
            #pragma warning disable 1591
            set
            {
                _liveMode = value; NotifyPropertyChanged("Live");
            }
        }

        /// <summary>
        /// Value for Input Alarm Mode
        /// </summary>
        private short _alarmMode = Convert.ToInt16(Constants.Enums.ENABLEDISABLEMODE.DISABLE);
        [RowNumber(RowNum = 11, DataTypeLength = 2)]
        public short AlarmMode
        { get { return _alarmMode; }
            #pragma warning disable 1591
            set
            {
                _alarmMode = value; NotifyPropertyChanged("AlarmMode");
            }
        }
        /// <summary>
        /// Value for Input Cycle Count
        /// </summary>
        private uint _cycleCount;
        /// <summary>
        /// This is an unsigned 4-byte value, 0 to 4,294,967,295. CycleCountType and CycleLimit use
        /// the same width.
        /// </summary>
        [RowNumber(RowNum = 12, DataTypeLength = 4)]
        public uint CycleCount
        { get { return _cycleCount; }
            #pragma warning disable 1591
            set
            {
                _cycleCount = value; NotifyPropertyChanged("CycleCount");
            }
        }
        /// <summary>
        /// Value for Input Cycle Count Type
        /// </summary>
        private uint _cycleType;
        [RowNumber(RowNum = 13, DataTypeLength = 4)]
        public uint CycleCountType
        { get { return _cycleType; }
            #pragma warning disable 1591
            set
            {
                _cycleType = value; NotifyPropertyChanged("CycleCountType");
            }
        }
        /// <summary>
        /// Value for Input Cycle Count Limit
        /// </summary>
        private uint _cycleLimit;
        [RowNumber(RowNum = 14, DataTypeLength = 4)]
        public uint CycleLimit
        { get { return _cycleLimit; }
            #pragma warning disable 1591
            set
            {
                _cycleLimit = value; NotifyPropertyChanged("CycleLimit");
            }
        }
        /// <summary>
        /// Value for Cycle Count Reset
        /// </summary>
        private short _resetCycleCount = Convert.ToInt16(Constants.Enums.ENABLEDISABLEMODE.DISABLE);
        [RowNumber(RowNum = 15, DataTypeLength = 2)]
        public short ResetCycleCount
        { get { return _resetCycleCount; }
            #pragma warning disable 1591
            set
            {
                _resetCycleCount = value; NotifyPropertyChanged("ResetCycleCount");
            }
        }
        /// <summary>
        /// Value for Input Status
        /// </summary>
        private short _inputStatus = Convert.ToInt16(Constants.Enums.DIGITALINPUTSTATUS.NORMAL);
        [RowNumber(RowNum = 16, DataTypeLength = 2)]
        public short InputStatus
        { get { return _inputStatus; }
            #pragma warning disable 1591
            set
            {
                _inputStatus = value; NotifyPropertyChanged("InputStatus");
            }
        }
        /// <summary>
        /// Maximum Current of Channel
        /// </summary>
        private float _maximumCurrent;
        [RowNumber(RowNum = 17, DataTypeLength = 4)]
        public float MaximumCurrent
        {
            get { return _maximumCurrent; }
            #pragma warning disable 1591
            set
            {
                _maximumCurrent = value; NotifyPropertyChanged("MaximumCurrent");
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
            // This is a shallow copy. The event's backing delegate is copied with the other
            // fields, so handlers subscribed to this object before cloning also receive the
            // clone's notifications, with the clone as sender. Strings are shared but immutable,
            // so setting a property on one object leaves the other unchanged.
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
            // The type is given as typeof(DigitalInputDTO), not GetType(). A subclass is therefore
            // still read with the rows declared here, and any properties it adds are not read.
            var result = _parseDS.ParseBinaryData(receivedData, typeof(DigitalInputDTO));

            // This runs after the parse step because it consumes that step's result. It receives
            // the same type so both steps work from the same set of attributed properties.
            _parseDS.AssignValue(this, result, typeof(DigitalInputDTO), receivedData);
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
            // PropertyChanged is null while nothing is subscribed, and invoking it then would
            // throw a NullReferenceException.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion
    }
}
