using System;

namespace Fieldbus.Communication
{
    /// <summary>
    /// Link status for the status bar; ErrorMsg is a resource key such as "err_Msg_CommError".
    /// </summary>
    public class StatusEventArgs : EventArgs
    {
        public string ErrorMsg { get; set; }
    }
}
