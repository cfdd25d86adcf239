using Fieldbus.DAL.Constants;
using Fieldbus.LogUtility;
using System;
using System.ComponentModel;

namespace Fieldbus.DAL.DTO
{
    /// <summary>
    /// IOConfigDTO holds the configuration and status of a module parsed from a device response.
    /// </summary>
    public class IOConfigDTO : BaseDTO, System.ICloneable, INotifyPropertyChanged
    {
        #region Properties
        
        /// <summary>
        /// Name and description start as empty strings rather than null, unlike the name and
        /// description in the channel DTOs.
        /// </summary>
        private string _name = "";
        /// <summary>
        /// This holds the int value of OBJSTATUS.NORMAL, matching the 4-byte row 3, until a
        /// response is parsed.
        /// </summary>
        private int _objStatus = Convert.ToInt32(Constants.Enums.OBJSTATUS.NORMAL);
        /// <summary>
        /// Name for module
        /// </summary>
        [RowNumber(RowNum = 2, DataTypeLength = 21)]
        public string Name_20
        { get { return _name; }
            #pragma warning disable 1591
             set
            {
                _name = value; NotifyPropertyChanged("Name_20");
            }
        }
        
        /// <summary>
        /// This has the same row and length as OBJStatus in the channel DTOs, but it is announced
        /// as "Status". Listeners bound to this class must use that name.
        /// </summary>
        [RowNumber(RowNum = 3, DataTypeLength = 4)]
        public int Status
        {
            get { return _objStatus; }
            set
            {
                // The string must stay equal to the property name. Renaming one without the other
                // leaves listeners watching a name that is never raised.
                _objStatus = value; NotifyPropertyChanged("Status");
                 
            }
        }
        /// <summary>
        /// Value for Module Address
        /// </summary>
        private byte _modLocation;
        /// <summary>
        /// This is one byte, so module locations range from 0 to 255.
        /// </summary>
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
        /// Description of Module
        /// </summary>
        private string _description = "";
        /// <summary>
        /// This takes 21 bytes in the response, one more than the 20 in the property name, the same
        /// as Name_20.
        /// </summary>
        [RowNumber(RowNum = 5, DataTypeLength = 21)]
        public string Description_20
        { get { return _description; }
            #pragma warning disable 1591
            set
            {
                _description = value; NotifyPropertyChanged("Description_20");
            }
        }
        /// <summary>
        /// Value for indicate module is installed or removed
        /// </summary>
        private short _installed;
        /// <summary>
        /// Installed has no explicit default and starts at 0. ModuleMode and ModuleType start at
        /// NOTINSTALLED and UNKNOWN until a response is parsed.
        /// </summary>
        [RowNumber(RowNum = 6, DataTypeLength = 2)]
        public short Installed
        { get { return _installed; }
            #pragma warning disable 1591
            set
            {
                _installed = value; NotifyPropertyChanged("Installed");
            }
        }
        /// <summary>
        /// Value for Module Mode
        /// </summary>
        private short _moduleMode = Convert.ToInt16(Constants.Enums.MODULEMODE.NOTINSTALLED);
        [RowNumber(RowNum = 7, DataTypeLength = 2)]
        public short ModuleMode
        { get { return _moduleMode; }
            #pragma warning disable 1591
            set
            {
                _moduleMode = value; NotifyPropertyChanged("ModuleMode");
            }
        }
        /// <summary>
        /// Value for Module Type
        /// </summary>
        private short _moduleType = Convert.ToInt16(Constants.Enums.MODULETYPE.UNKNOWN);
        [RowNumber(RowNum = 8, DataTypeLength = 2)]
        public short ModuleType
        { get { return _moduleType; }
            #pragma warning disable 1591
            set
            {
                _moduleType = value; NotifyPropertyChanged("ModuleType");
            }
        }
        /// <summary>
        /// Value for Number of Channel
        /// </summary>
        private byte _numOfChannels;
        /// <summary>
        /// A byte can report up to 255 channels, while this class maps type, port and pin for 16
        /// channel slots only. This value does not limit which slots are read.
        /// </summary>
        [RowNumber(RowNum = 9, DataTypeLength = 1)]
        public byte NumOfChannels
        { get { return _numOfChannels; }
            #pragma warning disable 1591
            set
            {
                _numOfChannels = value; NotifyPropertyChanged("NumOfChannels");
            }
        }
        /// <summary>
        /// Number of total good messages received
        /// </summary>
        private uint _numOfGoodMsgs;
        /// <summary>
        /// The good and bad message counts are unsigned 4-byte values, 0 to 4,294,967,295. They are
        /// taken as reported and are not checked against each other.
        /// </summary>
        [RowNumber(RowNum = 10, DataTypeLength = 4)]
        public uint NumOfGoodMsgs
        { get { return _numOfGoodMsgs; }
            #pragma warning disable 1591
            set
            {
                _numOfGoodMsgs = value; NotifyPropertyChanged("NumOfGoodMsgs");
            }
        }
        /// <summary>
        /// Number of total bad messages received
        /// </summary>
        private uint _numOfBadMsgs;
        [RowNumber(RowNum = 11, DataTypeLength = 4)]
        public uint NumOfBadMsgs
        { get { return _numOfBadMsgs; }
            #pragma warning disable 1591
            set
            {
                _numOfBadMsgs = value; NotifyPropertyChanged("NumOfBadMsgs");
            }
        }
        private short _resetMsgCount = Convert.ToInt16(Constants.Enums.ENABLEDISABLEMODE.DISABLE);
        /// <summary>
        /// This is stored as the short value of ENABLEDISABLEMODE.DISABLE by default. Like every
        /// setter here, it accepts any short without checking it against the enum.
        /// </summary>
        [RowNumber(RowNum = 12, DataTypeLength = 2)]
        public short ResetMsgCounters
        { get { return _resetMsgCount; }
            #pragma warning disable 1591
            set
            {
                _resetMsgCount = value; NotifyPropertyChanged("ResetMsgCounters");
            }
        }
        /// <summary>
        /// Value for Power Control
        /// </summary>
        private short _powerControl = Convert.ToInt16(Constants.Enums.ENABLEDISABLEMODE.DISABLE);
        [RowNumber(RowNum = 13, DataTypeLength = 2)]
        public short PowerControl
        { get { return _powerControl; }
            #pragma warning disable 1591
            set
            {
                _powerControl = value; NotifyPropertyChanged("PowerControl");
            }
        }
        /// <summary>
        /// Type value of 1st channel
        /// </summary>
        private short _chan1Type;
        /// <summary>
        /// The channel slots start here and follow one fixed pattern. Channel n uses row 11+3n for
        /// type, 12+3n for port and 13+3n for pin, each 2 bytes. Channel 1 gives 14, 15, 16 and
        /// channel 16 gives 59, 60, 61. Moving or adding a slot shifts every row after it by 3.
        /// </summary>
        [RowNumber(RowNum = 14, DataTypeLength = 2)]
        public short Chan1_Type
        { get { return _chan1Type; }
            #pragma warning disable 1591
            set
            {
                _chan1Type = value; NotifyPropertyChanged("Chan1_Type");
            }
        }
        /// <summary>
        /// Port value of 1st channel
        /// </summary>
        private short _chan1Port;
        [RowNumber(RowNum = 15, DataTypeLength = 2)]
        public short Chan1_Port
        { get { return _chan1Port; }
            #pragma warning disable 1591
            set
            {
                _chan1Port = value;NotifyPropertyChanged("Chan1_Port");
            }
        }
        /// <summary>
        /// Pin value of 1st channel
        /// </summary>
        private short _chan1Pin;
        [RowNumber(RowNum = 16, DataTypeLength = 2)]
        public short Chan1_Pin
        { get { return _chan1Pin; }
            #pragma warning disable 1591
            set
            {
                _chan1Pin = value;NotifyPropertyChanged("Chan1_Pin");
            }
        }
        /// <summary>
        /// Type value of 2nd channel
        /// </summary>
        private short _chan2Type;
        /// <summary>
        /// Channel 2 takes rows 17 to 19 (11+3×2 = 17).
        /// </summary>
        [RowNumber(RowNum = 17, DataTypeLength = 2)]
        public short Chan2_Type
        { get { return _chan2Type; }
            #pragma warning disable 1591
            set
            {
                _chan2Type = value; NotifyPropertyChanged("Chan2_Type");
            }
        }
        /// <summary>
        /// Port value of 2nd channel
        /// </summary>
        private short _chan2Port;
        [RowNumber(RowNum = 18, DataTypeLength = 2)]
        public short Chan2_Port
        { get { return _chan2Port; }
            #pragma warning disable 1591
            set
            {
                _chan2Port = value; NotifyPropertyChanged("Chan2_Port");
            }
        }
        /// <summary>
        /// Pin value of 2nd channel
        /// </summary>
        private short _chan2Pin;
        [RowNumber(RowNum = 19, DataTypeLength = 2)]
        public short Chan2_Pin
        { get { return _chan2Pin; }
            #pragma warning disable 1591
            set
            {
                _chan2Pin = value; NotifyPropertyChanged("Chan2_Pin");
            }
        }
        /// <summary>
        /// Type value of 3rd channel
        /// </summary>
        private short _chan3Type;
        /// <summary>
        /// Channel 3 takes rows 20 to 22.
        /// </summary>
        [RowNumber(RowNum = 20, DataTypeLength = 2)]
        public short Chan3_Type
        { get { return _chan3Type; }
            #pragma warning disable 1591
            set
            {
                _chan3Type = value; NotifyPropertyChanged("Chan3_Type");
            }
        }
        /// <summary>
        /// Port value of 3rd channel
        /// </summary>
        private short _chan3Port;
        [RowNumber(RowNum = 21, DataTypeLength = 2)]
        public short Chan3_Port
        { get { return _chan3Port; }
            #pragma warning disable 1591
            set
            {
                _chan3Port = value; NotifyPropertyChanged("Chan3_Port");
            }
        }
        /// <summary>
        /// Pin value of 3rd channel
        /// </summary>
        private short _chan3Pin;
        [RowNumber(RowNum = 22, DataTypeLength = 2)]
        public short Chan3_Pin
        { get { return _chan3Pin; }
            #pragma warning disable 1591
            set
            {
                _chan3Pin = value; NotifyPropertyChanged("Chan3_Pin");
            }
        }
        /// <summary>
        /// Type value of 4th channel
        /// </summary>
        private short _chan4Type;
        /// <summary>
        /// Channel 4 takes rows 23 to 25.
        /// </summary>
        [RowNumber(RowNum = 23, DataTypeLength = 2)]
        public short Chan4_Type
        { get { return _chan4Type; }
            #pragma warning disable 1591
            set
            {
                _chan4Type = value; NotifyPropertyChanged("Chan4_Type");
            }
        }
        /// <summary>
        /// Port value of 4th channel
        /// </summary>
        private short _chan4Port;
        [RowNumber(RowNum = 24, DataTypeLength = 2)]
        public short Chan4_Port
        { get { return _chan4Port; }
            #pragma warning disable 1591
            set
            {
                _chan4Port = value; NotifyPropertyChanged("Chan4_Port");
            }
        }
        /// <summary>
        /// Pin value of 4th channel
        /// </summary>
        private short _chan4Pin;
        [RowNumber(RowNum = 25, DataTypeLength = 2)]
        public short Chan4_Pin
        { get { return _chan4Pin; }
            #pragma warning disable 1591
            set
            {
                _chan4Pin = value; NotifyPropertyChanged("Chan4_Pin");
            }
        }
        /// <summary>
        /// Type value of 5th channel
        /// </summary>
        private short _chan5Type;
        /// <summary>
        /// Channel 5 takes rows 26 to 28.
        /// </summary>
        [RowNumber(RowNum = 26, DataTypeLength = 2)]
        public short Chan5_Type
        { get { return _chan5Type; }
            #pragma warning disable 1591
            set
            {
                _chan5Type = value; NotifyPropertyChanged("Chan5_Type");
            }
        }
        /// <summary>
        /// Port value of 5th channel
        /// </summary>
        private short _chan5Port;
        [RowNumber(RowNum = 27, DataTypeLength = 2)]
        public short Chan5_Port
        { get { return _chan5Port; }
            #pragma warning disable 1591
            set
            {
                _chan5Port = value; NotifyPropertyChanged("Chan5_Port");
            }
        }
        /// <summary>
        /// Pin value of 5th channel
        /// </summary>
        private short _chan5Pin;
        [RowNumber(RowNum = 28, DataTypeLength = 2)]
        public short Chan5_Pin
        { get { return _chan5Pin; }
            #pragma warning disable 1591
            set
            {
                _chan5Pin = value; NotifyPropertyChanged("Chan5_Pin");
            }
        }
        /// <summary>
        /// Type value of 6th channel
        /// </summary>
        private short _chan6Type;
        /// <summary>
        /// Channel 6 takes rows 29 to 31.
        /// </summary>
        [RowNumber(RowNum = 29, DataTypeLength = 2)]
        public short Chan6_Type
        { get { return _chan6Type; }
            #pragma warning disable 1591
            set
            {
                _chan6Type = value; NotifyPropertyChanged("Chan6_Type");
            }
        }
        /// <summary>
        /// Port value of 6th channel
        /// </summary>
        private short _chan6Port;
        [RowNumber(RowNum = 30, DataTypeLength = 2)]
        public short Chan6_Port
        { get { return _chan6Port; }
            #pragma warning disable 1591
            set
            {
                _chan6Port = value; NotifyPropertyChanged("Chan6_Port");
            }
        }
        /// <summary>
        /// Pin value of 6th channel
        /// </summary>
        private short _chan6Pin;
        [RowNumber(RowNum = 31, DataTypeLength = 2)]
        public short Chan6_Pin
        { get { return _chan6Pin; }
            #pragma warning disable 1591
            set
            {
                _chan6Pin = value; NotifyPropertyChanged("Chan6_Pin");
            }
        }
        /// <summary>
        /// Type value of 7th channel
        /// </summary>
        private short _chan7Type;
        /// <summary>
        /// Channel 7 takes rows 32 to 34.
        /// </summary>
        [RowNumber(RowNum = 32, DataTypeLength = 2)]
        public short Chan7_Type
        { get { return _chan7Type; }
            #pragma warning disable 1591
            set
            {
                _chan7Type = value; NotifyPropertyChanged("Chan7_Type");
            }
        }
        /// <summary>
        /// Port value of 7th channel
        /// </summary>
        private short _chan7Port;
        [RowNumber(RowNum = 33, DataTypeLength = 2)]
        public short Chan7_Port
        { get { return _chan7Port; }
            #pragma warning disable 1591
            set
            {
                _chan7Port = value; NotifyPropertyChanged("Chan7_Port");
            }
        }
        /// <summary>
        /// Pin value of 7th channel
        /// </summary>
        private short _chan7Pin;
        [RowNumber(RowNum = 34, DataTypeLength = 2)]
        public short Chan7_Pin
        { get { return _chan7Pin; }
            #pragma warning disable 1591
            set
            {
                _chan7Pin = value; NotifyPropertyChanged("Chan7_Pin");
            }
        }
        /// <summary>
        /// Type value of 8th channel
        /// </summary>
        private short _chan8Type;
        /// <summary>
        /// Channel 8 takes rows 35 to 37.
        /// </summary>
        [RowNumber(RowNum = 35, DataTypeLength = 2)]
        public short Chan8_Type
        { get { return _chan8Type; }
            #pragma warning disable 1591
            set
            {
                _chan8Type = value; NotifyPropertyChanged("Chan8_Type");
            }
        }
        /// <summary>
        /// Port value of 8th channel
        /// </summary>
        private short _chan8Port;
        [RowNumber(RowNum = 36, DataTypeLength = 2)]
        public short Chan8_Port
        { get { return _chan8Port; }
            #pragma warning disable 1591
            set
            {
                _chan8Port = value; NotifyPropertyChanged("Chan8_Port");
            }
        }
        /// <summary>
        /// Pin value of 8th channel
        /// </summary>
        private short _chan8Pin;
        [RowNumber(RowNum = 37, DataTypeLength = 2)]
        public short Chan8_Pin
        { get { return _chan8Pin; }
            #pragma warning disable 1591
            set
            {
                _chan8Pin = value; NotifyPropertyChanged("Chan8_Pin");
            }
        }
        /// <summary>
        /// Type value of 9th channel
        /// </summary>
        private short _chan9Type;
        /// <summary>
        /// Channel 9 takes rows 38 to 40.
        /// </summary>
        [RowNumber(RowNum = 38, DataTypeLength = 2)]
        public short Chan9_Type
        { get { return _chan9Type; }
            #pragma warning disable 1591
            set
            {
                _chan9Type = value; NotifyPropertyChanged("Chan9_Type");
            }
        }
        /// <summary>
        /// Port value of 9th channel
        /// </summary>
        private short _chan9Port;
        [RowNumber(RowNum = 39, DataTypeLength = 2)]
        public short Chan9_Port
        { get { return _chan9Port; }
            #pragma warning disable 1591
            set
            {
                _chan9Port = value; NotifyPropertyChanged("Chan9_Port");
            }
        }
        /// <summary>
        /// Pin value of 9th channel
        /// </summary>
        private short _chan9Pin;
        [RowNumber(RowNum = 40, DataTypeLength = 2)]
        public short Chan9_Pin
        { get { return _chan9Pin; }
            #pragma warning disable 1591
            set
            {
                _chan9Pin = value; NotifyPropertyChanged("Chan9_Pin");
            }
        }
        /// <summary>
        /// Type value of 10th channel
        /// </summary>
        private short _chan10Type;
        /// <summary>
        /// Channel 10 takes rows 41 to 43 (11+3×10 = 41).
        /// </summary>
        [RowNumber(RowNum = 41, DataTypeLength = 2)]
        public short Chan10_Type
        { get { return _chan10Type; }
            #pragma warning disable 1591
            set
            {
                _chan10Type = value; NotifyPropertyChanged("Chan10_Type");
            }
        }
        /// <summary>
        /// Port value of 10th channel
        /// </summary>
        private short _chan10Port;
        [RowNumber(RowNum = 42, DataTypeLength = 2)]
        public short Chan10_Port
        { get { return _chan10Port; }
            #pragma warning disable 1591
            set
            {
                _chan10Port = value; NotifyPropertyChanged("Chan10_Port");
            }
        }
        /// <summary>
        /// Pin value of 10th channel
        /// </summary>
        private short _chan10Pin;
        [RowNumber(RowNum = 43, DataTypeLength = 2)]
        public short Chan10_Pin
        { get { return _chan10Pin; }
            #pragma warning disable 1591
            set
            {
                _chan10Pin = value; NotifyPropertyChanged("Chan10_Pin");
            }
        }
        /// <summary>
        /// Type value of 11th channel
        /// </summary>
        private short _chan11Type;
        /// <summary>
        /// Channel 11 takes rows 44 to 46.
        /// </summary>
        [RowNumber(RowNum = 44, DataTypeLength = 2)]
        public short Chan11_Type
        { get { return _chan11Type; }
            #pragma warning disable 1591
            set
            {
                _chan11Type = value; NotifyPropertyChanged("Chan11_Type");
            }
        }
        /// <summary>
        /// Port value of 11th channel
        /// </summary>
        private short _chan11Port;
        [RowNumber(RowNum = 45, DataTypeLength = 2)]
        public short Chan11_Port
        { get { return _chan11Port; }
            #pragma warning disable 1591
            set
            {
                _chan11Port = value; NotifyPropertyChanged("Chan11_Port");
            }
        }
        /// <summary>
        /// Pin value of 11th channel
        /// </summary>
        private short _chan11Pin;
        [RowNumber(RowNum = 46, DataTypeLength = 2)]
        public short Chan11_Pin
        { get { return _chan11Pin; }
            #pragma warning disable 1591
            set
            {
                _chan11Pin = value; NotifyPropertyChanged("Chan11_Pin");
            }
        }
        /// <summary>
        /// Type value of 12th channel
        /// </summary>
        private short _chan12Type;
        /// <summary>
        /// Channel 12 takes rows 47 to 49.
        /// </summary>
        [RowNumber(RowNum = 47, DataTypeLength = 2)]
        public short Chan12_Type
        { get { return _chan12Type; }
            #pragma warning disable 1591
            set
            {
                _chan12Type = value; NotifyPropertyChanged("Chan12_Type");
            }
        }
        /// <summary>
        /// Port value of 12th channel
        /// </summary>
        private short _chan12Port;
        [RowNumber(RowNum = 48, DataTypeLength = 2)]
        public short Chan12_Port
        { get { return _chan12Port; }
            #pragma warning disable 1591
            set
            {
                _chan12Port = value; NotifyPropertyChanged("Chan12_Port");
            }
        }
        /// <summary>
        /// Pin value of 12th channel
        /// </summary>
        private short _chan12Pin;
        [RowNumber(RowNum = 49, DataTypeLength = 2)]
        public short Chan12_Pin
        { get { return _chan12Pin; }
            #pragma warning disable 1591
            set
            {
                _chan12Pin = value; NotifyPropertyChanged("Chan12_Pin");
            }
        }
        /// <summary>
        /// Type value of 13th channel
        /// </summary>
        private short _chan13Type;
        /// <summary>
        /// Channel 13 takes rows 50 to 52.
        /// </summary>
        [RowNumber(RowNum = 50, DataTypeLength = 2)]
        public short Chan13_Type
        { get { return _chan13Type; }
            #pragma warning disable 1591
            set
            {
                _chan13Type = value; NotifyPropertyChanged("Chan13_Type");
            }
        }
        /// <summary>
        /// Port value of 13th channel
        /// </summary>
        private short _chan13Port;
        [RowNumber(RowNum = 51, DataTypeLength = 2)]
        public short Chan13_Port
        { get { return _chan13Port; }
            #pragma warning disable 1591
            set
            {
                _chan13Port = value; NotifyPropertyChanged("Chan13_Port");
            }
        }
        /// <summary>
        /// Pin value of 13th channel
        /// </summary>
        private short _chan13Pin;
        [RowNumber(RowNum = 52, DataTypeLength = 2)]
        public short Chan13_Pin
        { get { return _chan13Pin; }
            #pragma warning disable 1591
            set
            {
                _chan13Pin = value; NotifyPropertyChanged("Chan13_Pin");
            }
        }
        /// <summary>
        /// Type value of 14th channel
        /// </summary>
        private short _chan14Type;
        /// <summary>
        /// Channel 14 takes rows 53 to 55.
        /// </summary>
        [RowNumber(RowNum = 53, DataTypeLength = 2)]
        public short Chan14_Type
        { get { return _chan14Type; }
            #pragma warning disable 1591
            set
            {
                _chan14Type = value; NotifyPropertyChanged("Chan14_Type");
            }
        }
        /// <summary>
        /// Port value of 14th channel
        /// </summary>
        private short _chan14Port;
        [RowNumber(RowNum = 54, DataTypeLength = 2)]
        public short Chan14_Port
        { get { return _chan14Port; }
            #pragma warning disable 1591
            set
            {
                _chan14Port = value; NotifyPropertyChanged("Chan14_Port");
            }
        }
        /// <summary>
        /// Pin value of 14th channel
        /// </summary>
        private short _chan14Pin;
        [RowNumber(RowNum = 55, DataTypeLength = 2)]
        public short Chan14_Pin
        { get { return _chan14Pin; }
            #pragma warning disable 1591
            set
            {
                _chan14Pin = value; NotifyPropertyChanged("Chan14_Pin");
            }
        }
        /// <summary>
        /// Type value of 15th channel
        /// </summary>
        private short _chan15Type;
        /// <summary>
        /// Channel 15 takes rows 56 to 58.
        /// </summary>
        [RowNumber(RowNum = 56, DataTypeLength = 2)]
        public short Chan15_Type
        { get { return _chan15Type; }
            #pragma warning disable 1591
            set
            {
                _chan15Type = value; NotifyPropertyChanged("Chan15_Type");
            }
        }
        /// <summary>
        /// Port value of 15th channel
        /// </summary>
        private short _chan15Port;
        [RowNumber(RowNum = 57, DataTypeLength = 2)]
        public short Chan15_Port
        { get { return _chan15Port; }
            #pragma warning disable 1591
            set
            {
                _chan15Port = value; NotifyPropertyChanged("Chan15_Port");
            }
        }
        /// <summary>
        /// Pin value of 15th channel
        /// </summary>
        private short _chan15Pin;
        [RowNumber(RowNum = 58, DataTypeLength = 2)]
        public short Chan15_Pin
        { get { return _chan15Pin; }
            #pragma warning disable 1591
            set
            {
                _chan15Pin = value; NotifyPropertyChanged("Chan15_Pin");
            }
        }
        /// <summary>
        /// Type value of 16th channel
        /// </summary>
        private short _chan16Type;
        /// <summary>
        /// Channel 16 takes rows 59 to 61, the last slot (11+3×16 = 59).
        /// </summary>
        [RowNumber(RowNum = 59, DataTypeLength = 2)]
        public short Chan16_Type
        { get { return _chan16Type; }
            #pragma warning disable 1591
            set
            {
                _chan16Type = value; NotifyPropertyChanged("Chan16_Type");
            }
        }
        /// <summary>
        /// Port value of 16th channel
        /// </summary>
        private short _chan16Port;
        [RowNumber(RowNum = 60, DataTypeLength = 2)]
        public short Chan16_Port
        { get { return _chan16Port; }
            #pragma warning disable 1591
            set
            {
                _chan16Port = value; NotifyPropertyChanged("Chan16_Port");
            }
        }
        /// <summary>
        /// Pin value of 16th channel
        /// </summary>
        private short _chan16Pin;
        /// <summary>
        /// Row 61 is the last mapped row. Mapped fields add up to 162 bytes. Rows 2 to 13 take 66
        /// (21+4+1+21+2+2+2+1+4+4+2+2), and the 16 channel slots take 16 × 3 fields × 2 bytes = 96.
        /// </summary>
        [RowNumber(RowNum = 61, DataTypeLength = 2)]
        public short Chan16_Pin
        { get { return _chan16Pin; }
            #pragma warning disable 1591
            set
            {
                _chan16Pin = value; NotifyPropertyChanged("Chan16_Pin");
            }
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
            // PropertyChanged stays null until a handler is attached. Invoking it while null would
            // throw a NullReferenceException.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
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
            // This is a shallow copy. All 48 channel fields and the counters are value types and
            // are copied outright. The PropertyChanged delegate is copied too, so handlers
            // attached before cloning also get the clone's notifications.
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
            // The layout is taken from typeof(IOConfigDTO), not from the runtime type. Properties
            // added by a subclass are not parsed.
            var result = _parseDS.ParseBinaryData(receivedData, typeof(IOConfigDTO));

            // This runs after the parse step, since it consumes that step's result. It passes the
            // same type so both calls see the same attributed properties.
            _parseDS.AssignValue(this, result, typeof(IOConfigDTO), receivedData);
        }

        #endregion
    }
}
