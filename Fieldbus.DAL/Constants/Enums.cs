/*
 * Collects the program's shared enumerations as types nested in one static class, beside an
 * extension method that turns any enum value into the text of its DescriptionAttribute or, failing
 * that, its member name. Each enum is a plain integer-backed list with no Flags attribute. The
 * same member name often carries different numbers in different enums (FORCED, INALARM, UNKNOWN,
 * LASTGOOD), so an integer cast from one enum to another does not keep the name. Several
 * description keys are shared across enums, so the returned text alone does not identify the enum
 * it came from.
 */
using System;
using System.ComponentModel;

namespace Fieldbus.DAL.Constants
{
    /// <summary>
    /// Must stay static and top-level for GetEnumDescription to work as an extension method; the
    /// enums are nested types, referenced from outside as Enums.MODULETYPE and so on.
    /// </summary>
    public static class Enums
    {
        /// <summary>
        /// Returns the first DescriptionAttribute text on the enum member, or the member name when
        /// it has none; most descriptions here are resource keys for lookup, not display text.
        /// </summary>
        public static string GetEnumDescription(this Enum value)
        {
            // For a value with no named member (a cast integer) or a combination, ToString yields
            // a number or a list, GetField returns null, and the next call throws a
            // NullReferenceException.
            var fieldInfo = value.GetType().GetField(value.ToString());

            // Only the first attribute is used, and inherit is false, so an attribute must sit
            // directly on the member.
            var attributes = (DescriptionAttribute[])fieldInfo.GetCustomAttributes(
                typeof(DescriptionAttribute), false);

            // An empty array here means the member has no DescriptionAttribute; for example
            // CMDID.ACK has none and returns "ACK", while MODULETYPE.VALVE returns
            // "enum_MODULETYPE_Valve".
            if (attributes != null && attributes.Length > 0)
                return attributes[0].Description;
            // The fallback keeps the exact spelling and casing of the member, e.g. PORTTYPE.USB
            // returns "USB".
            return value.ToString();
        }
        public enum DEVICE_TYPE
        {
            NONSAFE = 0,
            SAFE = 1
        }

        /// <summary>
        /// DISABLE is 0 and ENABLE is 1 here, the reverse of DataStorage, where ENABLE is 0 and
        /// DISABLE is 1, so an integer taken from one does not map onto the other.
        /// </summary>
        public enum ENABLEDISABLEMODE
        {
            DISABLE = 0,
            ENABLE = 1
        }

        /// <summary>
        /// Values are list positions 0 to 4; member casing is mixed (EvenPARITY_7_1 beside
        /// EVENPARITY_8_1), so a case-sensitive Enum.Parse needs the exact spelling.
        /// </summary>
        public enum SERIALSETTINGS
        {
            ODDPARITY_7_1 = 0,
            EvenPARITY_7_1 = 1,
            NOPARITY_8_1 = 2,
            ODDPARITY_8_1 = 3,
            EVENPARITY_8_1 = 4
        }

        /// <summary>
        /// Each value is an index, not the rate: K_9600 is 3 and K_115200 is 7, so
        /// (int)BAUDRATE.K_9600 yields 3, and the numeric rate appears only in the member name.
        /// </summary>
        public enum BAUDRATE
        {
            K_1200 = 0,
            K_2400 = 1,
            K_4800 = 2,
            K_9600 = 3,
            K_19200 = 4,
            K_38400 = 5,
            K_57600 = 6,
            K_115200 = 7
        }

        /// <summary>
        /// Zero-based: PORT1 is 0 and PORT8 is 7, so a one-based port number n corresponds to
        /// (PORTS)(n - 1).
        /// </summary>
        public enum PORTS
        {
            PORT1 = 0,
            PORT2 = 1,
            PORT3 = 2,
            PORT4 = 3,
            PORT5 = 4,
            PORT6 = 5,
            PORT7 = 6,
            PORT8 = 7
        }

        public enum PORTTYPE
        {
            SERIAL = 0,
            ETHERNET = 1,
            USB = 2
        }

        public enum INSPECTIONLEVEL
        {
            NOVALIDATION = 0,
            COMPATIBILITY = 1,
            IDENTICAL = 2
        }

        /// <summary>
        /// UNKNOWN, at 0, is the default value of any MODULETYPE field; values 0 to 11 are
        /// contiguous, and UNKNOWN's description key differs from its name.
        /// </summary>
        public enum MODULETYPE
        {
            [Description("enum_MODULETYPE_IOL_NA")]
            UNKNOWN = 0,
            [Description("enum_MODULETYPE_CoProcessor")]
            COPROCESSOR = 1,
            [Description("enum_MODULETYPE_Valve")]
            VALVE = 2,
            [Description("enum_MODULETYPE_IOL_A")]
            IOLINK_A = 3,
            [Description("enum_MODULETYPE_IOL_B")]
            IOLINK_B = 4,
            [Description("enum_MODULETYPE_IOL_BAux")]
            IOLINK_B_AUX = 5,
            [Description("enum_MODULETYPE_Safety")]
            SAFETY = 6,
            [Description("enum_MODULETYPE_RO8")]
            RO8_ModuleType = 7,
            [Description("enum_MODULETYPE_DO4")]
            DO4_ModuleType = 8,
            [Description("enum_MODULETYPE_IOLMaster_4DM")]
            MODULETYPE_IOLinkMaster_1A_4DM = 9,
            [Description("enum_MODULETYPE_IOLMaster_4DI")]
            MODULETYPE_IOLinkMaster_1A_4DI = 10,
            [Description("enum_MODULETYPE_IOLMaster_4DO")]
            MODULETYPE_IOLinkMaster_1A_4DO = 11
        }


        /// <summary>
        /// FORCED is 4 here but 3 in OBJSTATUS; DI, DO and IOLINK use keys with a different prefix
        /// from NONE, and FORCED's key is the bare word "Forced".
        /// </summary>
        public enum CHANNELTYPE
        {
            [Description("mnuItem_Input")]
            DI = 0,
            [Description("mnuItem_Output")]
            DO = 1,
            [Description("mnuItem_IOLink")]
            IOLINK = 2,
            [Description("enum_CHANNELTYPE_None")]
            NONE = 3,
            [Description("Forced")]
            FORCED = 4
        }

        /// <summary>
        /// INALARM is 1 here but 3 in DIGITALINPUTSTATUS and 4 in DIGITALOUTPUTSTATUS, so statuses
        /// carry across these enums by name, not by integer cast.
        /// </summary>
        public enum OBJSTATUS
        {
            [Description("enum_ObjStatus_Normal")]
            NORMAL = 0,
            [Description("enum_ObjStatus_Alarm")]
            INALARM = 1,
            [Description("enum_ObjStatus_Failure")]
            FAILURE = 2,
            [Description("enum_ObjStatus_Forced")]
            FORCED = 3,
            [Description("enum_ObjStatus_Inactive")]
            INACTIVE = 4
        }

        /// <summary>
        /// Same numbers as DIGITALSTATUS, but only this enum has descriptions: ON_OFF.ON gives
        /// "enum_ON" while DIGITALSTATUS.ON gives "ON".
        /// </summary>
        public enum ON_OFF
        {
            [Description("enum_OFF")]
            OFF = 0,
            [Description("enum_ON")]            
            ON = 1
        }



        public enum FORCEOPTION
        {
            TURNOFF = 0,
            CURRENT = 1,
            PREVIOUS = 2
        }        

        public enum MODULEMODE
        {
            NOTINSTALLED = 0,
            BOOT = 1,
            PREOPERATIONAL = 2,
            OPERATIONAL = 3,
            STOPPED = 4,
            COMMFAILURE = 5,
            MODULEFAILURE = 6
        }

        public enum DIGITALINPUTSTATUS
        {
            NORMAL = 0,
            INACTIVE = 1,
            COMMFAILURE = 2,
            INALARM = 3,
            POINTFAIL = 4
        }

        /// <summary>
        /// From FORCEACTIVE on, values sit one above DIGITALINPUTSTATUS because FORCEACTIVE takes
        /// 3: POINTFAIL is 4 for inputs and 5 here.
        /// </summary>
        public enum DIGITALOUTPUTSTATUS
        {
            NORMAL = 0,
            INACTIVE = 1,
            COMMFAILURE = 2,
            FORCEACTIVE = 3,
            INALARM = 4,
            POINTFAIL = 5,
        }

        public enum DIGITALSTATUS
        {
            OFF = 0,
            ON = 1
        }

        /// <summary>
        /// OFF shares the key "enum_NetworkStatus_Off" with NETSTATUSLED.OFF and
        /// MODULESTATUSLED.OFF, so all three return the same text.
        /// </summary>
        public enum NETLINKLED
        {
            [Description("enum_NetworkStatus_Off")]
            OFF = 0,
            [Description("enum_NetworkLink__NoLink")]
            NO_ACTIVITY = 1,
            [Description("enum_NetworkLink_100_Establised")]
            LINK100 = 2,
            [Description("enum_NetworkLink_100_Activity")]
            ACTIVITY100 = 3,
            [Description("enum_NetworkLink_10_Established")]
            LINK10 = 4,
            [Description("enum_NetworkLink_10_Activity")]
            ACTIVITY10 = 5                       
        }

        public enum NETSTATUSLED
        {
            [Description("enum_NetworkStatus_Off")]
            OFF = 0,
            [Description("enum_NetworkStatus_NoPower")]
            NO_POWER = 1,
            [Description("enum_NetworkStatus_OnlineConnected")]
            ONLINE = 2,
            [Description("enum_NetworkStatus_OnlineNotConnected")]
            ONLINE_NOCONNECTION = 3,
            [Description("enum_NetworkStatus_FatalError")]
            ERROR = 4,
            [Description("enum_NetworkStatus_TimeOut")]
            TIMEOUT = 5
        }


        public enum MODULESTATUSLED
        {
            [Description("enum_NetworkStatus_Off")]
            OFF = 0,
            [Description("enum_ModuleStatusLED_NoPower")]
            NO_POWER = 1,
            [Description("enum_ModuleStatusLED_RunState")]
            RUN_STATE = 2,
            [Description("enum_ModuleStatusLED_NotConfigure")]
            NOT_CONFIGURE = 3,
            [Description("enum_ModuleStatusLED_FatalError")]
            ERROR = 4,
            [Description("enum_ModuleStatusLED_RecovarableFault")]
            RECOVERABLE_FAULT = 5
        }

        public enum PORTMODE
        {
            RS232 = 0,
            RS485_NOTERMINATION = 1,
            RS485_TERMINATED = 2,
            RS422_NOTERMINATION = 3,
            RS422_TERMINATED = 4,
            TENORTHOUSNAD_MBPS_ETHERNET = 5,
            ONE_GBPS_ETHERENT = 6          
        }

        public enum PORTOWNER
        {
            [Description("enum_PORTOWNER_Debug")]
            DEBUG = 0,
            [Description("enum_PORTOWNER_Config")]
            CONFIG = 1,
            [Description("enum_PORTOWNER_Display")]
            DISPLAY = 2,
            [Description("enum_PORTOWNER_Modbus")]
            MODBUS = 3,
            [Description("enum_PORTOWNER_Profinet")]
            PROFINET = 4,
            [Description("enum_PORTOWNER_EthernetIP")]
            ETHERNETIP = 5,
            [Description("enum_PORTOWNER_EtherCat")]
            ETHERCAT = 6
        }
        /// <summary>
        /// Values run contiguously from 0 to 50 with no descriptions, so GetEnumDescription returns
        /// the member name in its mixed casing, such as "ReadIODDFileInfo"; NACK and ACK carry the
        /// same numbers as in ACKNACK.
        /// </summary>
        public enum CMDID
        {
            NACK = 0,
            ACK = 1,
            ALL_PARAM_READ_REQUEST = 2,
            PARAM_WRITE_REQUEST = 3,
            PARAM_READ_REQUEST = 4,
            LOG_READ_REQUEST = 5,
            SESSION_ID_REQUEST = 6,
            FW_UPGRADE = 7,
            ADD_IODD_FILE = 8,
            ADD_GRAPHIC_FILE = 9,
            DELETE_IODD_FILE = 10,
            DELETE_GRAPHIC_FILE = 11,
            READ_IODD_PARAM = 12,
            WRITE_IODD_PARAM = 13,
            RESTORE_FACTORY_SETTINGS = 14,
            ABORT = 15,
            FW_UPGRADE_APPLY = 16,
            FW_UPGRADE_REBOOT = 17,
            DATABASE_VERSION=18,
            APP_MSG_LOG_PRINT_EN_CMD = 19,
            ReadIODDFileInfo = 20,
            READ_IODD_FILENAME_ASSOCIATED = 21,
            READ_SYSTEMTIME = 22,
            WRITE_SYSTEMTIME = 23,
            GETMOREIOLINKINFO = 24,
            ABORTGETMOREIOLINKINFO = 25,
            GET_IOLINK_EVENTS = 26,
            ADD_VENDOR_LOGO = 27,
            SAVE_CONFIGURATION = 28,
            LOAD_CONFIGURATION = 29,
            CLEAR_IOLINK_EVENTS = 30,
            MODSPEC_REQUEST = 31,
            SERIALNUM_REQUEST = 32,
            READ_STATIONNAME_PARAM = 33,
            WRITE_STATIONNAME_PARAM = 34,
            DEVICEMODE_REQUEST = 35,
            DEVICEMODE_RELEASE = 36,
            WEB_VERSION = 37,
            SESSION_ACTIVE = 38,
            READEVENTFILE = 39,
            BT_APPCLOSE = 40,
            Read_IODD = 41,
            Read_VendorImage = 42,
            Read_DeviceImage = 43,
            Read_AllFileNames = 44,
            StartStopHeartBeatTimer = 45,
            SessionStart = 46,
            SessionEnd = 47,
            WrIOLinkMorInformationParam = 48,
            SendFirmWareFile = 49,
            TransferFirmWareFile = 50
        }

        /// <summary>
        /// NOFAILURE shares its description key with ErrorCode.NoError, though their numbers
        /// differ: 0 here, 21 there.
        /// </summary>
        public enum ERRORTAG
        {
            [Description("enum_ERRORTAG_Failure")]
            NOFAILURE = 0,
            [Description("enum_ERRORTAG_Device")]
            DEVICEVALIDATIONFAILED = 1,
            [Description("enum_ERRORTAG_Fault")]
            FAULT = 2,
            [Description("enum_ERRORTAG_Datastorage")]
            DATASTORAGEVALIDATIONFAILED = 3,
            [Description("enum_ERRORTAG_Processdata")]
            PROCESSDATAINVALID = 4,
        }

        public enum BTConnectionState
        {
            OFF = 0,
            PAIRING = 1,
            ON = 2,
        }
        /// <summary>
        /// Only Invalid (10) lacks a description and returns "Invalid"; each of the five web server
        /// members has its own key.
        /// </summary>
        public enum SOURCETYPE
        {
            [Description("enum_DevSource_USB")]
            USB_SOURCE = 0,
            [Description("enum_DevSource_Bluetooth")]
            BLUETOOTH_SOURCE = 1,
            [Description("enum_DevSource_TCPIP")]
            TCP_IP_SOURCE = 2,
            [Description("enum_DevSource_WebServer")]
            WEB_SERVER = 3,
            [Description("enum_DevSource_WebServer2")]
            WEB_SERVER2 = 4,
            [Description("enum_DevSource_WebServer3")]
            WEB_SERVER3 = 5,
            [Description("enum_DevSource_WebServer4")]
            WEB_SERVER4 = 6,
            [Description("enum_DevSource_WebServer5")]
            WEB_SERVER5 = 7,
            [Description("enum_DevSource_PLC")]
            PLC = 8,
            [Description("enum_DevSource_NoInterface")]
            NO_INTERFACE = 9,
            Invalid = 10,
        }

        /// <summary>
        /// These descriptions are readable phrases rather than keys. Only the first value is
        /// explicit, so members number 0 to 8 in declaration order, and inserting or reordering a
        /// member renumbers every later state.
        /// </summary>
        public enum AppFrameState
        {
            [Description("Start Of Frame")]
            APP_FRAME_STATE_SOF = 0,
            [Description("Session ID")]
            APP_FRAME_STATE_SID,
            [Description("Command ID")]
            APP_FRAME_STATE_CMDID,
            [Description("End of Query")]
            APP_FRAME_STATE_EQB,
            [Description("Data Length")]
            APP_FRAME_STATE_LENGTH,
            [Description("Header CRC")]
            APP_FRAME_STATE_HEADER_CRC,
            [Description("Data")]
            APP_FRAME_STATE_DATA,
            [Description("Data CRC")]
            APP_FRAME_STATE_DATA_CRC,
            [Description("End Of Frame")]
            APP_FRAME_STATE_EOF,
        }
        /// <summary>
        /// Only FRAME_NOT_RECEIVED and NoError have explicit values; the members between them count
        /// up implicitly from 1 to 20, e.g. BUSY is 8 and CRC_MISMATCH is 12.
        /// </summary>
        public enum ErrorCode
        {
            [Description("enum_ErrorCode_Frame_not_recieved")]
            FRAME_NOT_RECEIVED = 0,
            [Description("enum_ErrorCode_Invalid_command_ID")]
            INVALID_CMD_ID,
            [Description("enum_ErrorCode_Session_assigned")]
            SESSION_ID_ALREADY_ASSIGNED,
            [Description("enum_ErrorCode_Session_not_assigned")]
            SESSION_ID_NOT_ASSIGNED,
            [Description("enum_ErrorCode_Invalid_start_byte")]
            INVALID_START_BYTE,
            [Description("enum_ErrorCode_Invalid_end_byte")]
            INVALID_END_BYTE,
            [Description("enum_ErrorCode_Frame_delay")]
            INTERMEDIATE_FRAME_DELAY_TIMEOUT,
            [Description("enum_ErrorCode_Terminate")]
            TERMINATER_RESPONSE,
            [Description("enum_ErrorCode_Busy")]
            BUSY,
            [Description("enum_ErrorCode_PLC_Connected")]
            APP_PLC_CONNECTED,
            /// <summary>
            /// These two members have no Description, so GetEnumDescription returns their member
            /// names.
            /// </summary>
            FILE_TRANSFER_FAILED,
            FRAME_DATA_EXCEED,
            [Description("err_Msg_Invalid_CRC")]
            CRC_MISMATCH,
            [Description("App_Configuration_Mismath")]
            MODSPEC_MISMATCH,
            [Description("App_Incorrect_Parameter_Error")]
            PARAMETER_MISMATCH,
            [Description("enum_ErrorCode_StationName_Failed")]
            STATIONNAME_FAILED,
            [Description("enum_ErrorCode_Invalid_Rotary")]
            APP_INVALID_ROTARY,
            [Description("enum_ErrorCode_QSPI_Memory_Error")]
            APP_QSPI_MEMORY_RW_ERROR,
            [Description("enum_ErrorCode_INVALID_COMMAND_MSG")]
            APP_INVALID_COMMAND_MSG,
            [Description("enum_ErrorCode_COMMAND_NOT_SUPPORTED")]
            APP_COMMAND_NOT_SUPPORTED_IN_THIS_MODE,
            [Description("enum_ErrorCode_INVALID_TRC")]
            APP_INVALID_TRC,
            /// <summary>
            /// NoError is pinned to 21, directly after APP_INVALID_TRC at 20; a member added above
            /// it would also take 21, and with two names on one value ToString, and so
            /// GetEnumDescription, may return either name.
            /// </summary>
            [Description("enum_ERRORTAG_Failure")]
            NoError = 21
        }
        public enum ACKNACK
        {
            NACK = 0,
            ACK = 1
        }
        /// <summary>
        /// Starts at 1, so default(PackageFileType), which is 0, has no member and
        /// GetEnumDescription on it fails as described above; COPROCESSOR_FW and VALVE_FW reuse
        /// MODULETYPE keys.
        /// </summary>
        public enum PackageFileType
        {
            [Description("enum_MODULETYPE_CoProcessor")]
            COPROCESSOR_FW = 1,
            [Description("enum_FileType_Database")]
            DATABASE_BINARY = 2,
            [Description("enum_FileType_WebPages")]
            WEBPAGES = 3,
            [Description("enum_FileType_IODDImage")]
            IODD_IMAGE = 4,
            [Description("enum_FileType_IO")]
            IO_FW = 5,
            [Description("enum_MODULETYPE_Valve")]
            VALVE_FW = 6,
            [Description("enum_FileType_B40")]
            B40_FW = 7,
            [Description("enum_FileType_BluetoothApplication")]
            Bluetooth_App = 8,
            [Description("enum_FileType_BluetoothBootloader")]
            Bluetooth_Boot = 9
        }

        public enum DITYPE
        {
            PNP = 0,
            NPN = 1
        }

        /// <summary>
        /// MODULE_ERROR, ROTERY_OK and NOTPLUGGED have no description and return their names;
        /// NORMAL reuses the OBJSTATUS.NORMAL key.
        /// </summary>
        public enum MODELSPECSTATUS
        {
            [Description("enum_ObjStatus_Normal")]
            NORMAL = 0,
            [Description("enum_ModelSpecStatus_ModSpec")]
            MODESPEC_ERROR = 1,
            [Description("enum_ModelSpecStatus_Rotory")]
            ROTORY_ERROR = 2,
            [Description("enum_ModelSpecStatus_Modspec_Rotory")]
            ROTORY_MODESPEC_ERROR = 3,
            MODULE_ERROR = 4,
            ROTERY_OK = 5,
            NOTPLUGGED = 6
        }

        /// <summary>
        /// none (9) is the one member without a description, so it returns the lowercase name
        /// "none".
        /// </summary>
        public enum DEVICEMODE
        {
            [Description("enum_DevMode_Init")]
            INIT = 0,
            [Description("enum_DevMode_ValveTest")]
            VALVE_TEST = 1,
            [Description("enum_DevMode_B40")]
            B40_FW = 2,
            [Description("enum_DevMode_Wait")]
            WAIT = 3,
            [Description("enum_DevMode_Config")]
            CONFIGURATION = 4,
            [Description("enum_DevMode_Force")]
            FORCE = 5,
            [Description("enum_DevMode_FWUpgrade")]
            DEVICE_FW = 6,
            [Description("enum_DevMode_Run")]
            RUN = 7,
            [Description("enum_DevMode_Error")]
            ERROR = 8,
            none = 9
        }
        /// <summary>
        /// No explicit values: Errors is 0, Events 1, Warnings 2, Debug 3.
        /// </summary>
        public enum LogsType
        {
            Errors,
            Events,
            Warnings,
            Debug
            

        }
        /// <summary>
        /// LASTGOOD is 1 here but 3 in OUTPUTACTUALTMODE, so the two enums do not share numbers.
        /// </summary>
        public enum FAULTMODE
        {
            [Description("enum_FaultMode_OFF")]
            OFF = 0,
            [Description("enum_FaultMode_LastGood")]
            LASTGOOD = 1,
        }

        /// <summary>
        /// LIVE and FORCE have the same numbers as in OUTPUTACTUALTMODE, which adds FAULT and
        /// LASTGOOD after them.
        /// </summary>
        public enum USERMODE
        {
            LIVE = 0,
            FORCE = 1
        }

        public enum OUTPUTACTUALTMODE
        {
            LIVE = 0,
            FORCE = 1,
            FAULT = 2,
            LASTGOOD = 3
        }
  

        public enum ParameterType
        {
            HEX = 0,
            DEC = 1,
            CHAR = 2,
            Integer = 3,
            Boolean = 4
        }

        /// <summary>
        /// UNKNOWN is 2 here, 4 in IOLINKEVENTTYPE and IOLINKEVENTMODE and 0 in
        /// IOLINKEVENTINSTANCE, yet all four share one description key, as do the RESERVED members.
        /// </summary>
        public enum IOLINKEVENTSOURCE
        {
            [Description("enum_IOLINKEVENTSOURCE_Device")]
            DEVICE = 0,
            [Description("enum_IOLINKEVENTSOURCE_Master")]
            MASTER = 1,
            [Description("enum_IOLINKEVENT_Unknown")]
            UNKNOWN = 2
        }
        public enum IOLINKEVENTTYPE
        {
            [Description("enum_IOLINKEVENT_Reserved")]
            RESERVED = 0,
            [Description("enum_IOLINKEVENTTYPE_Notification")]
            NOTIFICATION = 1,
            [Description("enum_IOLINKEVENTTYPE_Warning")]
            WARNING = 2,
            [Description("enum_IOLINKEVENTTYPE_Error")]
            ERROR = 3,
            [Description("enum_IOLINKEVENT_Unknown")]
            UNKNOWN = 4
        }
        public enum IOLINKEVENTMODE
        {
            [Description("enum_IOLINKEVENT_Reserved")]
            RESERVED = 0,
            [Description("enum_IOLINKEVENTMODE_SingleShot")]
            SINGLESHOT = 1,
            [Description("enum_IOLINKEVENTMODE_Disappears")]
            DISAPPEARS = 2,
            [Description("enum_IOLINKEVENTMODE_Appears")]
            APPEARS = 3,
            [Description("enum_IOLINKEVENT_Unknown")]
            UNKNOWN = 4
        }
        /// <summary>
        /// UNKNOWN comes first here, so it is the default value, and RESERVED is 1 rather than 0.
        /// </summary>
        public enum IOLINKEVENTINSTANCE
        {
            [Description("enum_IOLINKEVENT_Unknown")]
            UNKNOWN = 0,
            [Description("enum_IOLINKEVENT_Reserved")]
            RESERVED = 1,
            [Description("enum_IOLINKEVENTINSTANCE_Application")]
            APPLICATION = 2
        }
        public enum CYCLECOUNTTYPE
        {
            UPCOUNTER = 0,
            DOWNCOUNTER = 1
        }

        /// <summary>
        /// Starts at 1; 0 has no member, so an unset ConfigurationObject prints as "0" and
        /// GetEnumDescription cannot describe it.
        /// </summary>
        public enum ConfigurationObject
        {
            SYSTEM = 1,
            MODULE = 2,
            COMM = 3,
            DI = 4,
            DO= 5,
            VALVE = 6,
            IOLINK = 7,
            IOCONFIG = 8,
            SAFEINPUT = 9,
            SAFEOUTPUT = 10,
            SAFETYCONFIG = 11
        }

        /// <summary>
        /// Implicit values ENABLE 0, DISABLE 1, CLEAR 2; ParameterServer puts Clear at 3 and
        /// Disable at 4, so the two do not convert by cast.
        /// </summary>
        public enum DataStorage
        {
            ENABLE,
            DISABLE,
            CLEAR
        }
        /// <summary>
        /// Values are exponents, not sizes: OneByte is 0 and EightBytes is 3, so the byte count is
        /// 1 &lt;&lt; value, e.g. 1 &lt;&lt; 2 = 4 for FourBytes.
        /// </summary>
        public enum DATASIZEBYTES
        {
            OneByte,
            TwoBytes,
            FourBytes,
            EightBytes
        }

        /// <summary>
        /// Implicit 0 to 2, the same numbers as Upload, Download and UploadAndDownload in
        /// ParameterServer.
        /// </summary>
        public enum DATASTORAGEENABLE
        {
            UPLOAD,
            DOWNLOAD,
            UPLOADDOWNLOAD
        }

        /// <summary>
        /// Only OFF is explicit; QUICKFASTBOOT follows as 1 and QUICKCONNECT250 as 2.
        /// </summary>
        public enum QUICKCONNECTMODE
        {
            [Description("QuickConnectOff")]
            OFF = 0,            
            [Description("QuickConnectFastBoot")]
            QUICKFASTBOOT,
            [Description("QuickConnectQuickConnect250")]
            QUICKCONNECT250
        }

        public enum EOQ
        {
            Single = 0,
            Multiple = 1
        }

        /// <summary>
        /// No_Device is the only member, so any other value has no name and GetEnumDescription
        /// cannot describe it.
        /// </summary>
        public enum Connection
        {
            No_Device = 0
        }

        public enum ParameterServer
        {
            Upload = 0,
            Download = 1,
            UploadAndDownload = 2,
            Clear = 3,
            Disable = 4
        }


    }
}
