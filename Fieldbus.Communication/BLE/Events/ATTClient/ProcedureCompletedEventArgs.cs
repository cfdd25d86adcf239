using System;

namespace Fieldbus.Communication.BLE.Events.ATTClient
{
    /// <summary>
    /// Event payload for the end of an attribute client procedure.
    /// </summary>
    public class ProcedureCompletedEventArgs : EventArgs
    {
        public readonly byte connection;
        public readonly ushort result;
        public readonly ushort chrhandle;

        public ProcedureCompletedEventArgs(byte connection, ushort result, ushort chrhandle)
        {
            this.connection = connection;
            this.result = result;
            this.chrhandle = chrhandle;
        }
    }
}
