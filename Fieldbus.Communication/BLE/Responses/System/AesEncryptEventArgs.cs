/*
 * Carries a byte array as event data; readonly stops reassigning the field but not changing its
 * elements.
 */
using System;

namespace Fieldbus.Communication.BLE.Responses.System
{
    public class AesEncryptEventArgs : EventArgs
    {
        public readonly byte[] data;

        public AesEncryptEventArgs(byte[] data)
        {
            this.data = data;
        }
    }

}
