using Fieldbus.DAL.Constants;

namespace Fieldbus.DAL
{
    /// <summary>
    /// Device mode request/release Response Message frame
    /// </summary>
    public class DeviceModeResponseFrame
    {
        /// <summary>
        /// ACK means the request was refused; DeviceSourceType and DeviceMode then name who holds
        /// the device and in which mode.
        /// </summary>
        public Enums.ACKNACK AckOrNack { get; set; } //1byte

        public Enums.SOURCETYPE DeviceSourceType { get; set; } //1byte

        public Enums.DEVICEMODE DeviceMode { get; set; } //1byte
    }
}
