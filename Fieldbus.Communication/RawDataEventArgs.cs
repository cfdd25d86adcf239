using System;

namespace Fieldbus.Communication
{
    /// <summary>
    /// Raw bytes of a frame, of a finished reply, or of a chunk read from the BLE dongle's port.
    /// </summary>
    public class RawDataEventArgs : EventArgs
    {
        public byte[] BytData { get; set; }
    }
}
