using Fieldbus.DAL.DTO;

namespace Fieldbus.DAL
{
    /// <summary>
    /// ReadData Response Message frame
    /// </summary>
    public class ReadDataResponseFrame
    {
        public ushort ObjCode { get; set; } //2bytes

        public ushort Instance { get; set; } //2bytes

        public ushort RowNo { get; set; } //2bytes

        public ushort ColNo { get; set; } //2bytes

        /// <summary>
        /// Wider than the 2-byte wire field, so it can carry any ushort length without a cast.
        /// </summary>
        public int DataLengthOfParam { get; set; } //2bytes

        public byte[] Data { get; set; }

        /// <summary>
        /// Filled by the BaseDTO subclass whose ParseBinaryData decodes this frame's Data.
        /// </summary>
        public BaseDTO ConfigData { get; set; }


    }
}
