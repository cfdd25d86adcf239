/*
 * Carries one parsed reply from ParseDataStructure.ParseData to its readers. Each payload object
 * is added to the list matching its runtime type, and objects of any other type are dropped. A
 * reader checks the list for the reply kind it expects, and the other lists are simply empty.
 * ParseData fills only the lists, so the string and byte-array members stay null unless they are
 * set elsewhere.
 */
using System;
using System.Collections.Generic;

namespace Fieldbus.DAL
{
    /// <summary>
    /// One parsed reply, handed to the view models. Every list starts empty, so a reply that sets
    /// one member only can still be read through the others.
    /// </summary>
    public class DataEventArgs : EventArgs
    {
        public string Topic { get; set; }

        /// <summary>
        /// Filled through AddReadData with at most one frame per ObjCode and Instance. Each frame's
        /// ConfigData is the DTO that ParseDataStructure keeps across replies, so a later reply
        /// updates that same object.
        /// </summary>
        public List<ReadDataResponseFrame> LstObjPayload { get; set; } = new List<ReadDataResponseFrame>();

        /// <summary>
        /// Every write reply is added as it arrives, with no merging by row, so a row answered
        /// twice appears twice.
        /// </summary>
        public List<WriteDataResponseFrame> LstAckPayload { get; set; } = new List<WriteDataResponseFrame>();

        public List<ACKNACKResponseFrame> LstAckNACKPayload { get; set; } = new List<ACKNACKResponseFrame>();

        public List<DeviceModeResponseFrame> LstDeviceModePayload { get; set; } = new List<DeviceModeResponseFrame>();

        public List<FileHeaderInfo> LstIODDFileHeaderInfo { get; set; } = new List<FileHeaderInfo>();

        public List<LogsDataResponseFrame> LstLogsPayload { get; set; } = new List<LogsDataResponseFrame>();

        public List<LogsUserActionDataResponse> LstLogsUserActionData { get; set; } = new List<LogsUserActionDataResponse>();

        public List<ReadTimeDate> LstTimeDate { get; set; } = new List<ReadTimeDate>();

        public List<ReadConfigurationData> LstConfigurationData { get; set; } = new List<ReadConfigurationData>();

        public List<IODDFileData> LstIODDFileData { get; set; } = new List<IODDFileData>();

        public List<IOLinkMoreInfoParamResponse> LstIOLinkMoreInfo { get; set; } = new List<IOLinkMoreInfoParamResponse>();

        public List<IOLinkEventsDataResponseFrame> LstIOLinkEvents { get; set; } = new List<IOLinkEventsDataResponseFrame>();

        public List<IOLinkEventClearResponseFrame> LstIOLinkEventClear { get; set; } = new List<IOLinkEventClearResponseFrame>();

        public List<ReadIODDParamDataResponseFrame> LstIODDParamPayload { get; set; } = new List<ReadIODDParamDataResponseFrame>();

        public List<ReadManageIODDParamDataResponseFrame> LstManageIODDPayload { get; set; } = new List<ReadManageIODDParamDataResponseFrame>();

        public string ModSpecData { get; set; }

        public string SerialNum { get; set; }

        public byte[] SerialNumBytes { get; set; }

        public string StationName { get; set; }

        /// <summary>
        /// Raw web or database version bytes.
        /// </summary>
        public byte[] Version { get; set; }

        /// <summary>
        /// Associated IODD file name, NULs trimmed.
        /// </summary>
        public string FileName { get; set; }
    }
}
