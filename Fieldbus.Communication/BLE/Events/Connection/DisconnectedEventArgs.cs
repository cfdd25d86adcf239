using System;

namespace Fieldbus.Communication.BLE.Events.Connection
{
    /// <summary>
    /// Event payload for a lost or closed connection.
    /// </summary>
    public class DisconnectedEventArgs : EventArgs
    {
        public readonly byte connection;
        public readonly ushort reason;

        public DisconnectedEventArgs(byte connection, ushort reason)
        {
            this.connection = connection;
            this.reason = reason;
        }
    }
}
