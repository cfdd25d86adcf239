namespace Fieldbus.Communication
{
    /// <summary>
    /// One scanned BLE device. MACAddress holds the 6 address bytes as received (passed to the GAP
    /// connect command); MACAddressDisplay is the reversed "AA:BB:..." text.
    /// </summary>
    public class BTDeviceInfo
    {
        public string DeviceName { get; set; }
        public byte[] MACAddress { get; set; }
        public string MACAddressDisplay { get; set; }
        public byte AddressType { get; set; }
    }
}
