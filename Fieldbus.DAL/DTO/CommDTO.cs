/*
 * Holds the settings and live status of one communication port, serial or Ethernet, as bindable
 * properties. Each property carries a RowNumber attribute with a row and a byte length.
 * ParseBinaryData passes a received frame and this type to ParseDataStructure, which first
 * collects the attributed properties and then assigns the decoded values into this instance. Every
 * setter stores its value and raises PropertyChanged with the property's own name. Clone produces
 * a shallow copy.
 */
using System;
using System.Collections;
using System.ComponentModel;
using Fieldbus.DAL.Constants;

namespace Fieldbus.DAL.DTO
{
    public class CommDTO : BaseDTO, ICloneable, INotifyPropertyChanged
    {
        /// <summary>
        /// Until a frame is parsed or a setter runs, these defaults describe an enabled RS232 port
        /// named COM_1 at 115200 baud with 7 data bits, even parity and 1 stop bit. Each enum
        /// member is converted to its number because the properties expose plain numeric types.
        /// </summary>
        private string _name = "COM_1";
        private int _objStatus = Convert.ToInt32(Enums.OBJSTATUS.NORMAL);
        private string _portDescription = "Serial port";
        private short _portEnable = Convert.ToInt16(Enums.ENABLEDISABLEMODE.ENABLE);
        /// <summary>
        /// With no initializer, owner and type start at 0, and 0 is not one of the PortType values
        /// listed below (0x0001, 0x0002, 0x0004).
        /// </summary>
        private short _portOwner;
        private short _portType;
        private short _serialMode = Convert.ToInt16(Enums.PORTMODE.RS232);
        private short _baudRate = Convert.ToInt16(Enums.BAUDRATE.K_115200);
        private short _serialSetting = Convert.ToInt16(Enums.SERIALSETTINGS.EvenPARITY_7_1);
        /// <summary>
        /// The IP, gateway and subnet fields have no initializer, so they start as null and their
        /// getters return null until they are set.
        /// </summary>
        private string _ipAddress;
        private string _macAddress = "xx";
        /// <summary>
        /// Maximum and current connection counts start at 1 and 0.
        /// </summary>
        private byte _maxConnection = 1;
        private byte _curConnection = 0;
        private string _gatewayAddress;
        private string _subnetMask;
        private short _enableDHCP = Convert.ToInt16(Enums.ENABLEDISABLEMODE.ENABLE);
        private short _network1Link = Convert.ToInt16(Enums.NETSTATUSLED.NO_POWER);
        private short _network2Link = Convert.ToInt16(Enums.MODULESTATUSLED.NO_POWER);
        private short _network1Activity = Convert.ToInt16(Enums.NETLINKLED.NO_ACTIVITY); 
        private short _network2Activity = Convert.ToInt16(Enums.NETLINKLED.NO_ACTIVITY);
        private short _rotarySwitchValue = 0;

        /// <summary>
        /// Name of the communication port. 
        /// </summary>
        [RowNumber(RowNum = 2, DataTypeLength = 21)]
        public string Name_20
        {
            // The RowNumber attribute above gives row 2 and a length of 21. ParseDataStructure
            // receives this type when a frame is decoded.
            get { return _name; }
            set
            {
                _name = value;
                // The string passed here must match the property name exactly, or bound views will
                // not refresh. Renaming a property means updating its string too, and the same
                // holds for every setter below.
                NotifyPropertyChanged("Name_20");
            }
        }

        /// <summary>
        /// Status of the object.
        /// </summary>
        [RowNumber(RowNum = 3, DataTypeLength = 2)]
        public int ObjStatus
        {
            get { return _objStatus; }
            set
            {
                _objStatus = value;
                NotifyPropertyChanged("ObjStatus");
            }
        }

        /// <summary>
        /// Description of the port.
        /// </summary>
        [RowNumber(RowNum = 4, DataTypeLength = 21)]
        public string PortDescription_20
        {
            get { return _portDescription; }
            set
            {
                _portDescription = value;
                NotifyPropertyChanged("PortDescription_20");
            }
        }

        /// <summary>
        /// 0 : Disable
        /// 1 : Enable
        /// </summary>
        [RowNumber(RowNum = 5, DataTypeLength = 2)]
        public short PortEnable
        {
            // Stored as a raw short with no range check. Per the summary, 0 is disable and 1 is
            // enable.
            get { return _portEnable; }
            set
            {
                _portEnable = value;
                NotifyPropertyChanged("PortEnable");
            }
        }

        /// <summary>
        /// : NONE
        /// : COM1
        /// : COM2
        /// : ETN1
        /// : ETN2
        /// : TTY (Teletype)
        /// </summary>
        [RowNumber(RowNum = 6, DataTypeLength = 2)]
        public short PortOwner
        {
            get { return _portOwner; }
            set
            {
                _portOwner = value;
                NotifyPropertyChanged("PortOwner");
            }
        }

        /// <summary>
        /// 0x0001: Serial port
        /// 0x0002: Ethernet port
        /// 0x0004: Others
        /// </summary>
        [RowNumber(RowNum = 7, DataTypeLength = 2)]
        public short PortType
        {
            // PortType is documented as bit values (0x0001 serial, 0x0002 Ethernet, 0x0004
            // others), but the setter stores whatever short it is given.
            get { return _portType; }
            set
            {
                _portType = value;
                NotifyPropertyChanged("PortType");
            }
        }

        /// <summary>
        /// 0: RS232
        /// 1: RS422
        /// 2: RS485
        /// </summary>
        [RowNumber(RowNum = 8, DataTypeLength = 2)]
        public short SerialMode
        {
            get { return _serialMode; }
            set
            {
                _serialMode = value;
                NotifyPropertyChanged("SerialMode");
            }
        }

        /// <summary>
        /// 0:K_300 , 1:K_600 , 2:K_1200 , 3:K_2400 ,
        /// 4: K_4800 , 5: K_9600 , 6: K_19200 , 7:K_38400 ,
        /// 8: K_57600 , 9: K_115200, default: K_115200
        /// </summary>
        [RowNumber(RowNum = 9, DataTypeLength = 2)]
        public short BaudRate
        {
            // Holds an index into the rate list above, not the rate itself. For example, 9 stands
            // for 115200 and 5 for 9600.
            get { return _baudRate; }
            set
            {
                _baudRate = value;
                NotifyPropertyChanged("BaudRate");
            }
        }

        /// <summary>
        /// 0:UART_8DATA,1:UART_8DATA_1STOP_NO_PARITY,2:UART_8DATA_2STOP_NO_PARITY,
        /// 3:UART_7DATA_1STOP_EVEN,4:UART_7DATA_2STOP_EVEN,5:UART_7DATA_1STOP_ODD,
        /// 6:UART_7DATA_2STOP_ODD,default: UART_7DATA_1STOP_EVEN
        /// </summary>
        [RowNumber(RowNum = 10, DataTypeLength = 2)]
        public short SerialSetting
        {
            // Like BaudRate, this holds an index. The default 3 stands for 7 data bits, 1 stop bit
            // and even parity.
            get { return _serialSetting; }
            set
            {
                _serialSetting = value;
                NotifyPropertyChanged("SerialSetting");
            }
        }

        /// <summary>
        /// Row 11 has a length of 4, yet the value is kept as a string. This class does no
        /// conversion or format check, and the setter accepts any string, including null.
        /// </summary>
        [RowNumber(RowNum = 11, DataTypeLength = 4)]
        public string IPAddress_4
        {
            get { return _ipAddress; }
            set
            {
                _ipAddress = value;
                NotifyPropertyChanged("IPAddress_4");
            }
        }

        /// <summary>
        /// Row 12 has a length of 6 for the MAC address. As with the IP address, the setter stores
        /// the string unchecked.
        /// </summary>
        [RowNumber (RowNum = 12, DataTypeLength =6)]
        public string MACAddress_6
        {
            get { return _macAddress; }
            set
            {
                _macAddress = value;
                NotifyPropertyChanged("MACAddress_6");
            }
        }

        /// <summary>
        /// Each connection count occupies a single byte, so it ranges from 0 to 255.
        /// </summary>
        [RowNumber (RowNum = 13, DataTypeLength =1)]                                                                                                 
        public byte Max_NumOfConnections
        {
            get { return _maxConnection; }
            set
            {
                _maxConnection = value;
                NotifyPropertyChanged("Max_NumOfConnections");
            }
        }

        /// <summary>
        /// The setters never compare the current count with the maximum; each stores its byte as
        /// given.
        /// </summary>
        [RowNumber(RowNum = 14, DataTypeLength = 1)]            
        public byte Cur_NumOfConnections
        {
            get { return _curConnection; }
            set
            {
                _curConnection = value;
                NotifyPropertyChanged("Cur_NumOfConnections");
            }
        }

        /// <summary>
        /// Gateway and subnet follow the same 4-length, string-typed pattern as IPAddress_4.
        /// </summary>
        [RowNumber (RowNum = 15, DataTypeLength = 4)]
        public string GatewayAddress_4
        {
            get { return _gatewayAddress; }
            set
            {
                _gatewayAddress = value;
                NotifyPropertyChanged("GatewayAddress_4");
            }
        }

        [RowNumber (RowNum = 16, DataTypeLength = 4)] 
        public string SubNetMask_4
        {
            get { return _subnetMask; }
            set
            {
                _subnetMask = value;
                NotifyPropertyChanged("SubNetMask_4");
            }
        }

        /// <summary>
        /// Uses the same enable and disable enumeration as PortEnable and defaults to enabled.
        /// </summary>
        [RowNumber(RowNum = 17, DataTypeLength = 2)]
        public short EnableDHCP
        {
            get { return _enableDHCP; }
            set
            {
                _enableDHCP = value;
                NotifyPropertyChanged("EnableDHCP");
            }
        }

        /// <summary>
        /// The link and activity rows default to no power and no activity. A freshly built object
        /// therefore shows an idle port until status arrives.
        /// </summary>
        [RowNumber (RowNum = 18, DataTypeLength = 2)]
        public short Network1Link
        {
            get { return _network1Link; }
            set
            {
                _network1Link = value;
                NotifyPropertyChanged("Network1Link");
            }
        }

        [RowNumber (RowNum = 19, DataTypeLength = 2)]
        public short Network2Link
        {
            get { return _network2Link; }
            set
            {
                _network2Link = value;
                NotifyPropertyChanged("Network2Link");
            }
        }

        [RowNumber (RowNum = 20, DataTypeLength = 2)]
        public short Network1Activity
        {
            get { return _network1Activity; }
            set
            {
                _network1Activity = value;
                NotifyPropertyChanged("Network1Activity");
            }
        }

        [RowNumber (RowNum = 21, DataTypeLength = 2)]    
        public short Network2Activity
        {
            get { return _network2Activity; }
            set
            {
                _network2Activity = value;
                NotifyPropertyChanged("Network2Activity");
            }
        }

        /// <summary>
        /// Row 22 is the last attributed property and starts at 0.
        /// </summary>
        [RowNumber (RowNum = 22, DataTypeLength = 2)]        
        public short RotarySwitch
        {
            get { return _rotarySwitchValue; }
            set
            {
                _rotarySwitchValue = value;
                NotifyPropertyChanged("RotarySwitch");
            }
        }

        /// <summary>
        /// MemberwiseClone copies every field, including the backing delegate of PropertyChanged.
        /// The copy therefore notifies the same subscribers as the original. The result is an
        /// Object, and callers must cast it back to CommDTO.
        /// </summary>
        public Object Clone()
        {
            return this.MemberwiseClone();
        }

        /// <summary>
        /// Overrides the BaseDTO hook so this instance is filled in place from the frame, and it
        /// returns nothing.
        /// </summary>
        public override void ParseBinaryData(ReadDataResponseFrame receivedData)
        {
            // A new parser is created on each call, so no parser state carries over between
            // frames.
            ParseDataStructure parseData = new ParseDataStructure();
            // created an array list of properties containing CustomAttributes (RowNumber)
            ArrayList properties = parseData.ParseBinaryData(receivedData, typeof(CommDTO));
            // This call must follow the list built above, because it writes values into this
            // instance using that list together with the same type and frame.
            parseData.AssignValue(this, properties, typeof (CommDTO),receivedData);
        }

        #region INotifyPropertyChanged Interface

        /// <summary>
        /// Raised by every property setter with that property's name.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        protected void NotifyPropertyChanged(string propertyName)
        {
            // With no subscribers the event is null, and the check skips raising it.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion;
    }
}
