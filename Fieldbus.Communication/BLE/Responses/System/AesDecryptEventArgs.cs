/*
 * Carries a byte array as event data, held in a field set once by the constructor.
 */
using System;


namespace Fieldbus.Communication.BLE.Responses.System
{
    public class AesDecryptEventArgs : EventArgs
    {
        public readonly byte[] data;

        public AesDecryptEventArgs(byte[] data)
        {
            this.data = data;
        }
    }
}
