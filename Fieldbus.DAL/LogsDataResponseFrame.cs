namespace Fieldbus.DAL
{
    /// <summary>
    /// Logs Response Message frame
    /// </summary>
    public class LogsDataResponseFrame
    {
        /// <summary>
        /// Kept as raw bytes rather than a number, so callers must decode the 1-byte type
        /// themselves.
        /// </summary>
        public byte[] LogType { get; set; }//1 byte

        public byte[] LogSubType { get; set; }//1 bytes

        /// <summary>
        /// Already rendered as text; the 4 wire bytes are not kept.
        /// </summary>
        public string Date { get; set; }//4bytes

        public string Time { get; set; }//4bytes

        public string ModuleType { get; set; }//16byte

        public string PortNum { get; set; }//16byte

        public string Description { get; set; }//40byte

        /// <summary>
        /// Held as int although it is 2 bytes on the wire.
        /// </summary>
        public int DataLengthOfParam { get; set; }//2bytes
        
        public string Remarks { get; set; }

        public string EventID { get; set; }

        public string ParameterValue { get; set; }
       
    }
}
