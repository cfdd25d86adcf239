using System;

namespace Fieldbus.Communication.BLE.Responses.ATTClient
{
    /// <summary>
    /// Response payload for the attribute write command.
    /// </summary>
    public class AttributeWriteEventArgs : EventArgs
    {
        public readonly byte connection;
        public readonly ushort result;

        public AttributeWriteEventArgs(byte connection, ushort result)
        {
            this.connection = connection;
            this.result = result;
        }
    }
}
