using System;

namespace Fieldbus.Communication
{
    /// <summary>
    /// Link to the device (USB serial or BLE dongle). SendCommand writes one request frame and
    /// records how many reply frames are expected; ProcessRawDataEvent carries the collected
    /// frames of a finished reply, SendAckNackOrNextFrameEvent each intermediate reply frame.
    /// </summary>
    public interface IConnectionAdapter
    {
        bool BlnIsDataReceived { get; set; }
        /// <summary>
        /// The 2-byte payload of the next NACK.
        /// </summary>
        byte[] ErrorCodeBytes { get; set; }
        bool IsPortConnected { get; set; }
        bool IsWaitForNextResp { get; set; }

        event EventHandler<RawDataEventArgs> ProcessRawDataEvent;
        event EventHandler<RawDataEventArgs> SendAckNackOrNextFrameEvent;
        event EventHandler<StatusEventArgs> UpdateResponseStatusEvent;

        bool Connect(string strPortName);
        bool ReConnect(string comPortName);
        void Disconnect();
        void UnSubscribeEvents();
        void SendCommand(byte[] bytArrFrame, int intCounter);
        void SendACKCommand();
        void SendNACKCommand();
    }
}
