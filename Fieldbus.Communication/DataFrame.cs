namespace Fieldbus.Communication
{
    /// <summary>
    /// Header and end byte of a request frame. A new instance holds the constant start and end
    /// bytes and a zero header; callers set CID and DataLength (big-endian).
    /// </summary>
    public class DataFrame
    {
        public byte SOF { get; set; } = 0x02;
        public byte SID { get; set; } = 0x00;
        public byte CID { get; set; } = 0x00;
        public byte EOQ { get; set; } = 0x00;
        public byte[] DataLength { get; set; } = new byte[2];
        public byte EOF { get; set; } = 0x03;
    }
}
