namespace Fieldbus.DAL
{
    /// <summary>
    /// ReadIODDParam Response Message frame
    /// </summary>
    public class ReadIODDParamDataResponseFrame
    {
        public ushort ObjCode { get; set; } //2bytes

        public ushort Instance { get; set; } //2bytes

        public ushort RowNo { get; set; } //2bytes

        /// <summary>
        /// Only one byte wide here, unlike the 2-byte ColNo in ReadDataResponseFrame.
        /// </summary>
        public byte ColNo { get; set; } //1bytes

        /// <summary>
        /// Held as int although it is 2 bytes on the wire.
        /// </summary>
        public int DataLengthOfParam { get; set; } //2bytes

        public byte[] Data { get; set; }


    }
}
