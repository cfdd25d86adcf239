/*
 * Holds a module's identity, mode, type, hardware, firmware and boot details as bindable
 * properties, each tagged with a RowNumber giving a row number and a data length. ParseBinaryData
 * fills the object from a ReadDataResponseFrame in two steps: ParseDataStructure first builds a
 * property list from the frame and this type, then assigns those values onto this instance. Every
 * setter raises PropertyChanged, so bound views see changes made through the properties. Clone
 * returns a shallow copy of the whole module.
 */
using System;
using System.Collections;
using Fieldbus.DAL.Constants;
using System.ComponentModel;


namespace Fieldbus.DAL.DTO
{
    public class ModuleDTO : BaseDTO, ICloneable, INotifyPropertyChanged
    {
        #region FIELDS
        /// <summary>
        /// Object Common Properties
        /// </summary>
        
        private string _name = "Module_1";
        /// <summary>
        /// New instances start as a normal-status module named Module_1 that is not installed and
        /// of unknown type; the enum values go through Convert, which throws OverflowException if a
        /// value does not fit the field's type.
        /// </summary>
        private int _status = Convert.ToInt32(Constants.Enums.OBJSTATUS.NORMAL);
        
		private string _description;
        /// <summary>
        /// There is no initializer, so this starts at zero, independent of _moduleMode, whose
        /// default is NOTINSTALLED.
        /// </summary>
        private short _installed;
        private short _moduleMode = Convert.ToInt16(Constants.Enums.MODULEMODE.NOTINSTALLED);
        private short _moduleType = Convert.ToInt16(Constants.Enums.MODULETYPE.UNKNOWN);
        private byte _moduleId;
        private string _hwSerialNum;
        private DateTime _hwTestDate;
        private string _fwDescription;
        private string _fwSerialNum;
        private string _fwVersion;
        private DateTime _fwDate;
        private string _bootVersion;
        private DateTime _bootDate;
        private uint _randomKey;
        

        /// <summary>
        /// Kept apart from _status: Status is an int at row 3, while ModuleStatus is a short at row
        /// 18.
        /// </summary>
        private short _moduleStatus;

        #endregion

        #region PROPERTIES

        /// <summary>
        /// Row numbers run from 2 through 18 in declaration order with no gaps; the string lengths
        /// of 21 and 31 are one more than the _20 and _30 suffixes in the property names.
        /// </summary>
        [RowNumber(RowNum = 2, DataTypeLength = 21)]
        public string Name_20
        {
            get
            {
                return this._name;
            }
            set
            {
                this._name = value;
                // Setters notify under the property's full name, suffix included, so bindings must
                // use Name_20 rather than a shorter name.
                NotifyPropertyChanged("Name_20");
            }

        }

        [RowNumber(RowNum = 3, DataTypeLength = 4)]
        public int Status
        {
            get
            {
                return this._status;
            }
            set
            {
                this._status = value;
                NotifyPropertyChanged("Status");
            }

        }

        [RowNumber(RowNum = 4, DataTypeLength = 21)]
        public string Description_20
        {
            get
            {
                return this._description;
            }


            set
            {
                this._description = value;
                NotifyPropertyChanged("Description_20");
            }


        }

        [RowNumber(RowNum = 5, DataTypeLength = 2)]
        public short Installed
        {
            get
            {
                return this._installed;
            }

            set
            {

                this._installed = value;
                NotifyPropertyChanged("Installed");
            }


        }

        [RowNumber(RowNum = 6, DataTypeLength = 2)]
        public short ModuleMode
        {
            get
            {
                return this._moduleMode;
            }


            set
            {
                this._moduleMode = value;
                NotifyPropertyChanged("ModuleMode");
            }

        }

        [RowNumber(RowNum = 7, DataTypeLength = 2)]
        public short ModuleType
        {
            get
            {
                return this._moduleType;
            }

            set
            {
                this._moduleType = value;
                NotifyPropertyChanged("ModuleType");
            }


        }

        /// <summary>
        /// ModuleId is the only one-byte row, matching its byte type.
        /// </summary>
        [RowNumber(RowNum = 8, DataTypeLength = 1)]
        public byte ModuleId
        {
            get
            {
                return this._moduleId;
            }

            set
            {

                this._moduleId = value;
                NotifyPropertyChanged("ModuleId");
            }

        }

        [RowNumber(RowNum = 9, DataTypeLength = 31)]
        public string HWSerialNumber_30
        {
            get
            {
                return this._hwSerialNum;
            }

            set
            {
                this._hwSerialNum = value;
                NotifyPropertyChanged("HWSerialNumber_30");
            }


        }

        /// <summary>
        /// Each DateTime property is given a length of 4, the same as the int and uint rows,
        /// although a .NET DateTime value itself occupies 8 bytes.
        /// </summary>
        [RowNumber(RowNum = 10, DataTypeLength = 4)]
        public DateTime HWTestDate
        {
            get
            {
                return this._hwTestDate;
            }

            set
            {
                this._hwTestDate = value;
                NotifyPropertyChanged("HWTestDate");
            }


        }

        [RowNumber(RowNum = 11, DataTypeLength = 21)]
        public string FWDescription_20
        {
            get
            {
                return this._fwDescription;
            }

            set
            {
                this._fwDescription = value;
                NotifyPropertyChanged("FWDescription_20");
            }

        }

        [RowNumber(RowNum = 12, DataTypeLength = 31)]
        public string FWSerialNumber_30
        {
            get
            {
                return this._fwSerialNum;
            }

            set
            {
                this._fwSerialNum = value;
                NotifyPropertyChanged("FWSerialNumber_30");
            }


        }
        
        [RowNumber(RowNum = 13, DataTypeLength = 21)]
        public string FWVersion_20
        {
            get
            {
                return this._fwVersion;
            }

            set
            {
                this._fwVersion = value;
                NotifyPropertyChanged("FWVersion_20");
            }

        }

        [RowNumber(RowNum = 14, DataTypeLength = 4)]
        public DateTime FWCreatedDate
        {
            get
            {
                return this._fwDate;
            }

            set
            {
                this._fwDate = value;
                NotifyPropertyChanged("FWCreatedDate");
            }


        }

        [RowNumber(RowNum = 15, DataTypeLength = 21)]
        public string BootVersion_20
        {
            get
            {
                return this._bootVersion;
            }

            set
            {
                this._bootVersion = value;
                NotifyPropertyChanged("BootVersion_20");
            }


        }

        [RowNumber(RowNum = 16, DataTypeLength = 4)]
        public DateTime BootDate
        {
            get
            {
                return this._bootDate;
            }

            set
            {
                this._bootDate = value;
                NotifyPropertyChanged("BootDate");
            }


        }

        [RowNumber(RowNum = 17, DataTypeLength = 4)]
        public uint RandomKey
        {
            get
            {
                return this._randomKey;
            }

            set
            {
                this._randomKey = value;
                NotifyPropertyChanged("RandomKey");
            }

        }

        [RowNumber(RowNum = 18, DataTypeLength = 2)]
        public short ModuleStatus
        {
            get
            {
                return this._moduleStatus;
            }

            set
            {
                this._moduleStatus = value;
                NotifyPropertyChanged("ModuleStatus");
            }


        }


        #endregion

        #region METHODS


        
        

        /// <summary>
        /// MemberwiseClone copies every field; strings and DateTimes need no deeper copy, but the
        /// PropertyChanged delegate is copied too, so the clone raises events to the same
        /// subscribers as the original.
        /// </summary>
        public object Clone()
        {
            return this.MemberwiseClone();
        }

        /// <summary>
        /// Overrides the BaseDTO method; the first call turns the frame into a property list for
        /// typeof(ModuleDTO), and the second writes those values onto this instance, so the frame
        /// is passed to both calls.
        /// </summary>
        public override void ParseBinaryData(ReadDataResponseFrame receivedData)
        {
            ParseDataStructure parseObject = new ParseDataStructure();
            ArrayList propertyList = parseObject.ParseBinaryData(receivedData, typeof(ModuleDTO));
            // Because typeof(ModuleDTO) is fixed rather than GetType(), a subclass would still be
            // parsed against this class's layout.
            parseObject.AssignValue(this, propertyList, typeof(ModuleDTO), receivedData);
        }
        #endregion

        #region OBSERVER

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Shared by all setters; with no subscribers nothing is raised, and the stored value still
        /// stands.
        /// </summary>
        protected void NotifyPropertyChanged(String propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion
    }
}
