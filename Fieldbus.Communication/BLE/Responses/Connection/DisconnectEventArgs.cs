using System;

namespace Fieldbus.Communication.BLE.Responses.Connection
{
    /// <summary>
    /// Response payload for the connection disconnect command.
    /// </summary>
    public class DisconnectEventArgs : EventArgs
    {
        public readonly byte connection;
        public readonly ushort result;

        public DisconnectEventArgs(byte connection, ushort result)
        {
            this.connection = connection;
            this.result = result;
        }
    }
}
