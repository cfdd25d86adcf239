using System;

namespace Fieldbus.Communication.BLE.Events.GAP
{
    /// <summary>
    /// Event payload for one advertisement or scan response seen while discovering; sender is the
    /// 6-byte device address as received.
    /// </summary>
    public class ScanResponseEventArgs : EventArgs
    {
        public readonly sbyte rssi;
        public readonly byte packet_type;
        public readonly byte[] sender;
        public readonly byte address_type;
        public readonly byte bond;
        public readonly byte[] data;

        public ScanResponseEventArgs(sbyte rssi, byte packet_type, byte[] sender, byte address_type, byte bond, byte[] data)
        {
            this.rssi = rssi;
            this.packet_type = packet_type;
            this.sender = sender;
            this.address_type = address_type;
            this.bond = bond;
            this.data = data;
        }
    }
}
