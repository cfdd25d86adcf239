/*
 * Wraps a byte array as event data; the array reference is stored as given, not copied.
 */
using System;

namespace Fieldbus.Communication.BLE.Responses.Flash
{
    public class ReadDataEventArgs : EventArgs
    {
        public readonly byte[] data;

        public ReadDataEventArgs(byte[] data)
        {
            this.data = data;
        }
    }
}
