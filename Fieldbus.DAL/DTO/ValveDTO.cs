/*
 * Holds one valve channel's settings and live values as a bindable object, filled from a binary
 * response frame and checked field by field for the UI. Each property setter stores its value and
 * raises PropertyChanged, and the RowNumber attributes give each field's row and byte length in
 * the frame layout that ParseBinaryData passes to ParseDataStructure as typeof(ValveDTO).
 * Validation runs through the IDataErrorInfo indexer, which builds a list naming the field and the
 * failure and asks the static StringReturnEvent handler for the message text. Some setters raise a
 * change notice for a second property, so a binding re-queries that property's validation.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using Fieldbus.DAL.Constants;

namespace Fieldbus.DAL.DTO
{

    public class ValveDTO : BaseDTO, ICloneable, INotifyPropertyChanged, IDataErrorInfo
    {
        #region "Variables" 
       /// <summary>
       /// Private Variables
       /// </summary>
        private string _name;
        private byte _modLocation;
        private byte _chanNum;
        private string _chanDescription;
        private short _valveType;
        /// <summary>
        /// Defaults come from enum members converted to each field's own numeric width, so a fresh
        /// object starts in normal status, live user mode, last-good fault mode, all digital values
        /// off, alarm and cycle reset disabled, and force exit set to turn off.
        /// </summary>
        private int _objStatus = Convert.ToInt32(Enums.OBJSTATUS.NORMAL);
        private short _userMode = Convert.ToInt16(Enums.USERMODE.LIVE);
        private short _faultMode = Convert.ToInt16(Enums.FAULTMODE.LASTGOOD);
        private short _actualMode = Convert.ToInt16(Enums.OUTPUTACTUALTMODE.LIVE);
        private short _selectedValue = Convert.ToInt16(Enums.DIGITALSTATUS.OFF);
        private short _liveValue = Convert.ToInt16(Enums.DIGITALSTATUS.OFF);
        private short _forceValue = Convert.ToInt16(Enums.DIGITALSTATUS.OFF);
        private short _faultValue = Convert.ToInt16(Enums.DIGITALSTATUS.OFF);
        private uint _cycleCount;
        private uint _cycleType;
        private uint _cycleLimit;
        private short _alarmMode = Convert.ToInt16(Enums.ENABLEDISABLEMODE.DISABLE);
        private short _resetCycleCount = Convert.ToInt16(Enums.ENABLEDISABLEMODE.DISABLE);
        private short _outputStatus;
        private short _forceExitMode = Convert.ToInt16(Enums.FORCEOPTION.TURNOFF);
        private short _address;
        private bool _warning;
        /// <summary>
        /// Starts true, so the IsDescriptionExist branch of the indexer reports nothing until
        /// something sets it false.
        /// </summary>
        public bool _isDescriptionExist = true;
        #endregion
        
        #region "constructors"
        public ValveDTO()
        {
            
        }
        #endregion

        #region "Properties"

        /// <summary>
        /// Properties
        /// </summary>
       
        [RowNumber(RowNum = 0, DataTypeLength = 2)]
        public short Address
        {
            // The getter ignores _address and derives the value from ChanNum: channel 1 gives 0,
            // channel 8 gives 7, and channel 0 gives -1, because the byte is promoted to int
            // before the subtraction and then cast to short.
            get => (short)((this._chanNum) - 1);
            set
            {
                _address = value;
                this.NotifyPropertyChanged("Address");
            }
        }
 
       
        /// <summary>
        /// RowNum fixes this property's place in the frame layout and DataTypeLength its size in
        /// bytes, and both are read by ParseDataStructure. No property in this class claims row 1.
        /// </summary>
        [RowNumber(RowNum = 2, DataTypeLength = 21)]
        public string Name_20
        {
            get => _name;
            set
            {
                _name = value;
                this.NotifyPropertyChanged("Name_20");
            }
        }

        [RowNumber(RowNum = 3, DataTypeLength = 4)]
        public int ObjStatus
        {
            get => _objStatus;
            set
            {
                _objStatus = value;
                this.NotifyPropertyChanged("ObjStatus");
            }
        }

        [RowNumber(RowNum = 4, DataTypeLength = 1)]
        public byte ModLocation
        {
            get => _modLocation;
            set
            {
                _modLocation = value;
                this.NotifyPropertyChanged("ModLocation");
            }
        }

        [RowNumber(RowNum = 5, DataTypeLength = 1)]
        public byte ChanNum
        {
            get => _chanNum;
            set
            {
                _chanNum = value;
                this.NotifyPropertyChanged("ChanNum");
            }
        }

        [RowNumber(RowNum = 6, DataTypeLength = 21)]
        public string ChanDescription_20
        {
            get => _chanDescription;
            set
            {
                _chanDescription = value;
                this.NotifyPropertyChanged("ChanDescription_20");
            }
        }

        [RowNumber(RowNum = 7, DataTypeLength = 2)]
        public short ValveType
        {
            get => _valveType;
            set
            {
                _valveType = value;
                this.NotifyPropertyChanged("ValveType");
            }
        }

        [RowNumber(RowNum = 8, DataTypeLength = 2)]
        public short UserMode
        {
            get => _userMode;
            set
            {
                _userMode = value;
                this.NotifyPropertyChanged("UserMode");
            }
        }

        [RowNumber(RowNum = 9, DataTypeLength = 2)]
        public short FaultMode
        {
            get => _faultMode;
            set
            {
                _faultMode = value;
                this.NotifyPropertyChanged("FaultMode");
            }
        }

        [RowNumber(RowNum = 10, DataTypeLength = 2)]
        public short ActualMode
        {
            get => _actualMode;
            set
            {
                _actualMode = value;
                this.NotifyPropertyChanged("ActualMode");
            }
        }

        [RowNumber(RowNum = 11, DataTypeLength = 2)]
        public short SelectedValue
        {
            get => _selectedValue;
            set
            {
                _selectedValue = value;
                this.NotifyPropertyChanged("SelectedValue");
            }
        }

        [RowNumber(RowNum = 12, DataTypeLength = 2)]
        public short LiveValue
        {
            get => _liveValue;
            set
            {
                _liveValue = value;
                this.NotifyPropertyChanged("LiveValue");
            }
        }

        [RowNumber(RowNum = 13, DataTypeLength = 2)]
        public short ForceValue
        {
            get => _forceValue;
            set
            {
                _forceValue = value;
                this.NotifyPropertyChanged("ForceValue");
            }
        }

        [RowNumber(RowNum = 14, DataTypeLength = 2)]
        public short FaultValue
        {
            get => _faultValue;
            set
            {
                _faultValue = value;
                this.NotifyPropertyChanged("FaultValue");
            }
        }

        [RowNumber(RowNum = 15, DataTypeLength = 2)]
        public short AlarmMode
        {
            get => _alarmMode;
            set
            {
                _alarmMode = value;
                this.NotifyPropertyChanged("AlarmMode");
            }
        }

        [RowNumber(RowNum = 16, DataTypeLength = 4)]
        public uint CycleCount
        {
            get => _cycleCount;
            set
            {
                _cycleCount = value;
                this.NotifyPropertyChanged("CycleCount");
            }
        }

        /// <summary>
        /// The cycle limit is validated against the count type, so changing the type also raises a
        /// notice for CycleLimit so that a bound control runs that check again.
        /// </summary>
        [RowNumber(RowNum = 17, DataTypeLength = 4)]
        public uint CycleCountType
        {
            get => _cycleType;
            set
            {
                _cycleType = value;
                this.NotifyPropertyChanged("CycleCountType");
                this.NotifyPropertyChanged("CycleLimit");
            }
        }

        [RowNumber(RowNum = 18, DataTypeLength = 4)]
        public uint CycleLimit
        {
            get => _cycleLimit;
            set
            {
                _cycleLimit = value;
                this.NotifyPropertyChanged("CycleLimit");
            }
        }

        [RowNumber(RowNum = 19, DataTypeLength = 2)]
        public short ResetCycleCount
        {
            get => _resetCycleCount;
            set
            {
                _resetCycleCount = value;
                this.NotifyPropertyChanged("ResetCycleCount");
            }
        }

        [RowNumber(RowNum = 20, DataTypeLength = 2)]
        public short OutputStatus
        {
            get => _outputStatus;
            set
            {
                _outputStatus = value;
                this.NotifyPropertyChanged("OutputStatus");
            }
        }

        [RowNumber(RowNum = 21, DataTypeLength = 2)]
        public short ForceExitMode
        {
            get => _forceExitMode;
            set
            {
                _forceExitMode = value;
                this.NotifyPropertyChanged("ForceExitMode");
            }
        }

        /// <summary>
        /// Warning and IsDescriptionExist carry no RowNumber attribute, unlike the frame fields
        /// above.
        /// </summary>
        public bool Warning
        {
            get => _warning;
            set
            {
                _warning = value;
                this.NotifyPropertyChanged("Warning");
            }
        }

        public bool IsDescriptionExist
        {
            get => _isDescriptionExist;
            set
            {
                _isDescriptionExist = value;
                this.NotifyPropertyChanged("IsDescriptionExist");
                // Raising ChanDescription_20 as well makes the binding re-run the description
                // check, whose second branch reads this flag.
                this.NotifyPropertyChanged("ChanDescription_20");
            }
        }
        #endregion

        #region Error Handling & INotifyPropertyChanged Implementation
        /// <summary>
        /// Error Handling & INotifyPropertyChanged Implementation
        /// </summary>
        public string Error => this[string.Empty];

        /// <summary>
        /// Returns an empty string when the field passes, when no StringReturnEvent handler is
        /// attached, or for any property name other than ChanDescription_20 and CycleLimit. Error
        /// passes an empty name, so it always yields an empty string.
        /// </summary>
        public string this[string propertyName]
        {
            get
            {
                // The static event is copied into a local so the null check and the call below
                // both use the same handler list.
                ReturnStringEventHandler handler = ValveDTO.StringReturnEvent;

                if (propertyName == "ChanDescription_20")
                {
                    // A false result from IsCheckNull is treated as a failed description and
                    // yields the list ["ChanDescription_20", "isDescriptionValid"]. The existence
                    // check below is reached only when this one passes.
                    bool hasDescription = Validator.IsCheckNull(ChanDescription_20);
                    List<string> stringList = new List<string>();
                    stringList.Add("ChanDescription_20");
                    if (!hasDescription)
                    {
                        stringList.Add("isDescriptionValid");
                        if (handler != null)
                        {
                            return handler(this, new ValveEventArgs(stringList));
                        }
                    }
                    else if (!IsDescriptionExist)
                    {
                        // With a valid description but IsDescriptionExist set false, the handler
                        // gets ["ChanDescription_20", "IsDescriptionExist"].
                        stringList.Add("IsDescriptionExist");
                        if (handler != null)
                        {
                            return handler(this, new ValveEventArgs(stringList));
                        }
                    }
                }
                else if (propertyName == "CycleLimit")
                {
                    List<string> stringList = new List<string>();
                    stringList.Add("CycleLimit");
                    // IsCycleLimitValid returns a numeric code from the limit, count and count
                    // type. Codes 1, 2 and 3 are passed on as text after the field name; for
                    // example, code 2 sends ["CycleLimit", "2"]. Any other code falls through to
                    // the empty string, meaning no error.
                    int value = Validator.IsCycleLimitValid(CycleLimit, CycleCount, CycleCountType);
                    if (value == 1)
                    {
                        stringList.Add("1");
                        if (handler != null)
                        {
                            return handler(this, new ValveEventArgs(stringList));
                        }
                    }
                    else if (value == 2)
                    {
                        stringList.Add("2");
                        if (handler != null)
                        {
                            return handler(this, new ValveEventArgs(stringList));
                        }
                    }
                    else if (value == 3)
                    {
                        stringList.Add("3");
                        if (handler != null)
                        {
                            return handler(this, new ValveEventArgs(stringList));
                        }
                    }
                }

                return string.Empty;
            }
        }

        #region "public events"
        /// <summary>
        /// The handler receives the failing object and the field-and-reason list, and its return
        /// value becomes the error text shown for that field.
        /// </summary>
        public delegate string ReturnStringEventHandler(object sender, ValveEventArgs args);
        /// <summary>
        /// Being static, one set of subscribers serves every ValveDTO instance. With several
        /// subscribers, the indexer gets the return value of the last one invoked.
        /// </summary>
        public static event ReturnStringEventHandler StringReturnEvent;

        #endregion


        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        protected void NotifyPropertyChanged(string propertyName)
        {
            // Copying the event into a local keeps a subscriber that unsubscribes between the null
            // check and the call from causing a null reference.
            var handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion Error Handling & INotifyPropertyChanged Implementation




        /// <summary>
        /// clone method implementation
        /// </summary>


        public object Clone()
        {
            // MemberwiseClone makes a shallow copy: the value fields are duplicated and the
            // strings are shared. The PropertyChanged delegate field is copied too, so the clone
            // notifies the same listeners as the original.
            return this.MemberwiseClone();
        }

        /// <summary>
        /// parsing the receivedData
        /// </summary>
        public override void ParseBinaryData(ReadDataResponseFrame receivedData)
        {
            ParseDataStructure ds = new ParseDataStructure();
            // Decodes the frame against ValveDTO's RowNumber layout and returns the decoded values
            // as a list.
            ArrayList properties = ds.ParseBinaryData(receivedData, typeof(ValveDTO));
            // AssignValue writes the decoded values into this instance, so the object is updated
            // in place rather than replaced.
            ds.AssignValue(this, properties, typeof(ValveDTO), receivedData);
        }
    }
}
