using System;

namespace Fieldbus.Communication.BLE.Responses.GAP
{
    /// <summary>
    /// Response payload for the GAP connect direct command.
    /// </summary>
    public class ConnectDirectEventArgs : EventArgs
    {
        public readonly ushort result;
        public readonly byte connection_handle;

        public ConnectDirectEventArgs(ushort result, byte connection_handle)
        {
            this.result = result;
            this.connection_handle = connection_handle;
        }
    }
}
