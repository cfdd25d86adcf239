namespace Fieldbus.DAL
{
    /// <summary>
    /// WriteData Response Message frame
    /// </summary>
    public class WriteDataResponseFrame
    {
        public ushort ObjCode { get; set; } //2bytes

        public ushort Instance { get; set; } //2bytes

        public ushort RowNo { get; set; } //2bytes

        public ushort ColNo { get; set; } //2bytes, 1byte in the IODD form

        /// <summary>
        /// 1 = ACK (written), 0 = NACK.
        /// </summary>
        public int AckOrNack { get; set; } //1byte

        /// <summary>
        /// Read from the wire only after an ACK byte; starts as two zero bytes so a NACK entry
        /// still has an ErrorCode[1].
        /// </summary>
        public byte[] ErrorCode { get; set; } = new byte[2]; //2bytes
    }
}
