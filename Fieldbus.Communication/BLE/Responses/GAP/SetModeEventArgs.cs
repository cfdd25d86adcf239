using System;

namespace Fieldbus.Communication.BLE.Responses.GAP
{
    /// <summary>
    /// Response payload for the GAP set mode command.
    /// </summary>
    public class SetModeEventArgs : EventArgs
    {
        public readonly ushort result;

        public SetModeEventArgs(ushort result)
        {
            this.result = result;
        }
    }
}
