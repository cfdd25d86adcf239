using System;

namespace Fieldbus.Communication.BLE.Events.ATTClient
{
    /// <summary>
    /// Event payload for an attribute value (notification) received from the device.
    /// </summary>
    public class AttributeValueEventArgs : EventArgs
    {
        public readonly byte connection;
        public readonly ushort atthandle;
        public readonly byte type;
        public readonly byte[] value;

        public AttributeValueEventArgs(byte connection, ushort atthandle, byte type, byte[] value)
        {
            this.connection = connection;
            this.atthandle = atthandle;
            this.type = type;
            this.value = value;
        }
    }
}
