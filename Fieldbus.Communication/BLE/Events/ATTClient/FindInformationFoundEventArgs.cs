using System;

namespace Fieldbus.Communication.BLE.Events.ATTClient
{
    /// <summary>
    /// Event payload for one attribute handle found by a find-information procedure.
    /// </summary>
    public class FindInformationFoundEventArgs : EventArgs
    {
        public readonly byte connection;
        public readonly ushort chrhandle;
        public readonly byte[] uuid;

        public FindInformationFoundEventArgs(byte connection, ushort chrhandle, byte[] uuid)
        {
            this.connection = connection;
            this.chrhandle = chrhandle;
            this.uuid = uuid;
        }
    }
}
