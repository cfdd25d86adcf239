using System;

namespace Fieldbus.Communication.BLE.Events.ATTClient
{
    /// <summary>
    /// Event payload for one service group found by a read-by-group-type procedure; uuid is
    /// little-endian as received.
    /// </summary>
    public class GroupFoundEventArgs : EventArgs
    {
        public readonly byte connection;
        public readonly ushort start;
        public readonly ushort end;
        public readonly byte[] uuid;

        public GroupFoundEventArgs(byte connection, ushort start, ushort end, byte[] uuid)
        {
            this.connection = connection;
            this.start = start;
            this.end = end;
            this.uuid = uuid;
        }
    }
}
