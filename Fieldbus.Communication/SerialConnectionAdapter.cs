using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Ports;
using System.Windows.Threading;
using Fieldbus.Common.Common;
using Fieldbus.DAL;
using Fieldbus.LogUtility;
using Constants = Fieldbus.Common.Common.Constants;
using Enums = Fieldbus.DAL.Constants.Enums;

namespace Fieldbus.Communication
{
    /// <summary>
    /// USB link to the device through its virtual COM port. Frames are written whole; received
    /// bytes are split into frames by AppFrameSM and handled as the BLE adapter handles them.
    /// </summary>
    public class SerialConnectionAdapter : IConnectionAdapter
    {
        /// <summary>
        /// Link is up; shared by both adapters and read by the senders and the view models.
        /// </summary>
        public static bool DisplayConnectionStatus;

        private SerialPort _serialPort;
        private DispatcherTimer _resendCommandTimer;
        private bool _blnIsTimeOut;
        private bool _blnIsMaxRetry;
        private int _retryCount;
        private byte[] _bytCachedDataFrame;
        private int _requestCounter;
        private AppFrameSM _AppFrameSM = new AppFrameSM();
        private readonly DataFrame _dataFrame = new DataFrame();

        #region Properties

        public bool BlnIsDataReceived { get; set; }
        public byte[] ErrorCodeBytes { get; set; }
        public bool IsPortConnected { get; set; }
        public bool IsWaitForNextResp { get; set; }

        #endregion

        #region Event Handler

        public event EventHandler<RawDataEventArgs> ProcessRawDataEvent;
        public event EventHandler<RawDataEventArgs> SendAckNackOrNextFrameEvent;
        public event EventHandler<StatusEventArgs> UpdateResponseStatusEvent;

        #endregion

        #region Connection

        /// <summary>
        /// Opens the port and prepares the resend timer. Returns false when the port cannot be
        /// opened; IsPortConnected is then true if another program holds it.
        /// </summary>
        public bool Connect(string strPortName)
        {
            bool blnConnect = false;
            try
            {
                OpenSerialPort(strPortName);
                if (_serialPort != null && _serialPort.IsOpen)
                {
                    _serialPort.DataReceived -= DataReceivedEvent;
                    _serialPort.DataReceived += DataReceivedEvent;

                    _resendCommandTimer = new DispatcherTimer();
                    _resendCommandTimer.Tick -= _resendCommandTimer_Elapsed;
                    _resendCommandTimer.Tick += _resendCommandTimer_Elapsed;
                    //for setting default timeout as 3 seconds
                    _resendCommandTimer.Interval = new TimeSpan(0, 0, 0, 3, 0);
                    BlnIsDataReceived = true;
                    // A new link is not held back by a retry limit reached on the old one.
                    _blnIsMaxRetry = false;
                    blnConnect = true;
                }
            }
            catch (Exception ex)
            {
                Log.Instance.Log(NLog.LogLevel.Error, ex, ex.Message);
            }
            return blnConnect;
        }

        /// <summary>
        /// Closes and reopens the port, e.g. after the device was plugged in again.
        /// </summary>
        public bool ReConnect(string comPortName)
        {
            Disconnect();
            return Connect(comPortName);
        }

        public void Disconnect()
        {
            try
            {
                if (_resendCommandTimer != null) _resendCommandTimer.Stop();
                if (_serialPort != null && _serialPort.IsOpen)
                {
                    _serialPort.Close();
                }
            }
            catch (Exception ex)
            {
                Log.Instance.Log(NLog.LogLevel.Error, ex, ex.Message);
            }
        }

        /// <summary>
        /// Unsubscribes the events of the serial port and the resend timer.
        /// </summary>
        public void UnSubscribeEvents()
        {
            try
            {
                if (_serialPort != null && _serialPort.IsOpen)
                {
                    _serialPort.DiscardOutBuffer();
                    _serialPort.DiscardInBuffer();
                    _serialPort.DataReceived -= DataReceivedEvent;
                    _serialPort.Close();
                    _serialPort = null;
                }
                Log.Instance.Log(NLog.LogLevel.Info,
                            "Unsubscribe events of Serial port and resend timer.");
                if (_resendCommandTimer != null)
                {
                    _resendCommandTimer.Tick -= _resendCommandTimer_Elapsed;
                    _resendCommandTimer = null;
                }
            }
            catch (Exception ex)
            {
                Log.Instance.Log(NLog.LogLevel.Error, ex, ex.Message);
            }
        }

        private void OpenSerialPort(string strPortName)
        {
            try
            {
                IsPortConnected = false;

                if (_serialPort != null && _serialPort.IsOpen)
                {
                    _serialPort.Dispose();
                    _serialPort.Close();
                }

                // Same settings as the dongle link; the virtual COM port ignores the baud rate.
                _serialPort = new SerialPort
                {
                    PortName = strPortName,
                    BaudRate = 256000,
                    Parity = Parity.None,
                    DataBits = 8,
                    StopBits = StopBits.One,
                    ReadTimeout = 5000,
                    DtrEnable = true,
                    RtsEnable = true,
                    WriteTimeout = 5000
                };
                _serialPort.Open();
            }
            catch (UnauthorizedAccessException ex)
            {
                // The port is held by another program.
                IsPortConnected = true;
                Log.Instance.Log(NLog.LogLevel.Error, ex, ex.Message);
            }
            catch (Exception ex)
            {
                Log.Instance.Log(NLog.LogLevel.Error, ex, ex.Message);
            }
        }

        #endregion

        #region Receive

        /// <summary>
        /// SerialPort raises this on a worker thread; reads returning no bytes are ignored.
        /// </summary>
        private void DataReceivedEvent(object sender, SerialDataReceivedEventArgs e)
        {
            try
            {
                SerialPort spL = (SerialPort)sender;

                var data = new byte[spL.BytesToRead];
                spL.Read(data, 0, data.Length);
                if (data.Length == 0) return;

                ProcessReceivedData(data);
            }
            catch (IOException ioException)
            {
                Log.Instance.Log(NLog.LogLevel.Error, ioException, ioException.Message);
                PortRemoved();
            }
            catch (Exception ex)
            {
                Log.Instance.Log(NLog.LogLevel.Error, ex.Message);
            }
        }

        /// <summary>
        /// Splits received bytes into frames; a chunk can complete one frame, part of a frame or
        /// more than one frame.
        /// </summary>
        internal void ProcessReceivedData(byte[] data)
        {
            //Resending has to be stopped.
            if (_resendCommandTimer != null) _resendCommandTimer.Stop();

            _AppFrameSM.EnqueueReceivedFrame(data);
            do
            {
                if (_AppFrameSM.ProcessFrame())
                {
                    BlnIsDataReceived = true;
                    // A complete reply lifts the retry-limit block that SendCommand checks.
                    _blnIsMaxRetry = false;
                    DisplayConnectionStatus = true;

                    Log.Instance.Log(NLog.LogLevel.Info,
                        "Complete Frame: " + BitConverter.ToString(_AppFrameSM.LstBufferData.ToArray()));
                    ProcessData(_AppFrameSM.LstBufferData.ToArray());

                    _AppFrameSM.ResetStateMachine();
                    _AppFrameSM.ClearBuffer();
                }
            }
            while (!_AppFrameSM.IsBufferEmpty());
        }

        /// <summary>
        /// Handles one complete frame: counts EOQ 0 frames against the expected replies, asks for
        /// the next frame in between and hands on all collected frames after the last one. A
        /// wrong start or end byte is answered with a NACK.
        /// </summary>
        public void ProcessData(byte[] rcvdData)
        {
            bool blnStartFlag = rcvdData[0].Equals(_dataFrame.SOF);
            bool blnEndFlag = rcvdData[rcvdData.Length - 1].Equals(_dataFrame.EOF);
            try
            {
                if (blnStartFlag && blnEndFlag)
                {
                    if (rcvdData[3].Equals((byte)Enums.EOQ.Single))
                    {
                        _requestCounter--;
                        if (_requestCounter > 0)
                        {
                            RaiseEvent(new RawDataEventArgs { BytData = rcvdData });
                        }
                        else
                        {
                            ResetCommandsPreSettings();
                            byte[] bytDerivedData = _AppFrameSM.LstMultiSegmentData.ToArray();
                            //Raise RawData Event with Complete byte data
                            ProcessRawData(new RawDataEventArgs { BytData = bytDerivedData });
                            _AppFrameSM.ClearMultiSegmentBuffer();
                        }
                    }
                    else
                    {
                        RaiseEvent(new RawDataEventArgs { BytData = rcvdData });
                    }
                }
                else
                {
                    // 4: the start byte matched but the end byte did not; 5: bad start byte.
                    int intErrorCode = blnStartFlag ? 4 : 5;
                    ErrorCodeBytes = ObjToArray(Convert.ToUInt16(intErrorCode));
                    SendNACKCommand();
                }
            }
            catch (Exception ex)
            {
                Log.Instance.Log(NLog.LogLevel.Error, ex, ex.Message);
            }
        }

        protected virtual void RaiseEvent(RawDataEventArgs args)
        {
            EventHandler<RawDataEventArgs> handler = SendAckNackOrNextFrameEvent;

            if (handler != null)
            {
                handler(this, args);
            }
        }

        private void ProcessRawData(RawDataEventArgs rawDataEventArgs)
        {
            EventHandler<RawDataEventArgs> handler = ProcessRawDataEvent;

            if (handler != null)
            {
                handler(this, rawDataEventArgs);
            }
        }

        /// <summary>
        /// To Update the status in main page status bar
        /// </summary>
        protected virtual void UpdateStatus(StatusEventArgs args)
        {
            EventHandler<StatusEventArgs> handler = UpdateResponseStatusEvent;

            if (handler != null)
            {
                handler(this, args);
            }
        }

        #endregion

        #region Send

        /// <summary>
        /// Writes one request frame; intCounter is the number of reply frames expected and counts
        /// down in ProcessData. The resend timer is not started for READ_IODD_PARAM,
        /// WRITE_IODD_PARAM and GETMOREIOLINKINFO.
        /// </summary>
        public void SendCommand(byte[] bytArrFrame, int intCounter)
        {
            try
            {
                if (bytArrFrame[2] == (byte)Enums.CMDID.READ_IODD_PARAM || bytArrFrame[2] == (byte)Enums.CMDID.WRITE_IODD_PARAM
                    || bytArrFrame[2] == (byte)Enums.CMDID.GETMOREIOLINKINFO)
                    _blnIsTimeOut = true;

                BlnIsDataReceived = false;
                _requestCounter = intCounter;

                // After the retry limit, requests are refused until a complete frame arrives.
                if (_serialPort != null && _serialPort.IsOpen && _blnIsMaxRetry == false)
                {
                    // Cached so the resend timer can send it again with the same counter.
                    _bytCachedDataFrame = bytArrFrame;
                    _serialPort.DiscardInBuffer();
                    WriteFrame(bytArrFrame);

                    if (_blnIsTimeOut == false)
                    {
                        Log.Instance.Log(NLog.LogLevel.Info, "Timer started");
                        if (_resendCommandTimer != null) _resendCommandTimer.Start();
                    }
                }
                // A request refused (retry limit reached or port gone) while the app closes reports
                // the lost link, so the close goes on instead of waiting for a reply that can't come.
                else if (Constants.IsAppClosing)
                {
                    UpdateStatus(new StatusEventArgs()
                    {
                        ErrorMsg = "err_Msg_CommError"
                    });
                }
            }
            catch (Exception ex)
            {
                Log.Instance.Log(NLog.LogLevel.Error, ex.Message);
            }
        }

        /// <summary>
        /// The 8-byte ACK frame: header with zero data length, its CRC8 and EOF.
        /// </summary>
        public void SendACKCommand()
        {
            List<byte> lstACK = new List<byte>();
            try
            {
                lstACK.AddRange(FrameHeader(Enums.CMDID.ACK, 0));
                lstACK.Add(_dataFrame.EOF);
                WriteFrame(lstACK.ToArray());
            }
            catch (Exception ex)
            {
                Log.Instance.Log(NLog.LogLevel.Error, ex, ex.Message);
            }
        }

        /// <summary>
        /// The NACK frame carries ErrorCodeBytes as data, so they must be set before calling.
        /// </summary>
        public void SendNACKCommand()
        {
            List<byte> lstNACK = new List<byte>();
            try
            {
                lstNACK.AddRange(FrameHeader(Enums.CMDID.NACK, ErrorCodeBytes.Length));
                lstNACK.AddRange(ErrorCodeBytes);
                lstNACK.AddRange(ObjToArray(HALCRC.Calculate(ErrorCodeBytes)));
                lstNACK.Add(_dataFrame.EOF);
                WriteFrame(lstNACK.ToArray());
            }
            catch (Exception ex)
            {
                Log.Instance.Log(NLog.LogLevel.Error, ex, ex.Message);
            }
        }

        /// <summary>
        /// Header of an ACK or NACK frame: SOF, session ID, CID, EOQ, 2-byte data length and its CRC8.
        /// </summary>
        private List<byte> FrameHeader(Enums.CMDID cmdId, int dataLength)
        {
            List<byte> lstHeader = new List<byte>();
            lstHeader.Add(_dataFrame.SOF);
            lstHeader.Add(ParseDataStructure.SessionID);
            lstHeader.Add(Convert.ToByte(cmdId));
            lstHeader.Add(_dataFrame.EOQ);
            lstHeader.AddRange(ObjToArray(Convert.ToUInt16(dataLength)));
            lstHeader.Add(HALCRC.CalculateCRC8(lstHeader.ToArray()));
            return lstHeader;
        }

        private void WriteFrame(byte[] frame)
        {
            try
            {
                Log.Instance.Log(NLog.LogLevel.Info, "Request Data:" + BitConverter.ToString(frame));
                _serialPort.Write(frame, 0, frame.Length);
            }
            catch (IOException ioException)
            {
                Log.Instance.Log(NLog.LogLevel.Error, ioException, ioException.Message);
                PortRemoved();
            }
            catch (Exception ex)
            {
                Log.Instance.Log(NLog.LogLevel.Error, ex.Message);
            }
        }

        /// <summary>
        /// The USB device was unplugged: retries stop and the UI is told the link is lost.
        /// </summary>
        private void PortRemoved()
        {
            ResetCommandsPreSettings();
            DisplayConnectionStatus = false;
            UpdateStatus(new StatusEventArgs()
            {
                ErrorMsg = "err_Msg_CommError"
            });
        }

        /// <summary>
        /// Marshals a value type to its raw bytes, big-endian. For example, (ushort)4 becomes
        /// { 0x00, 0x04 }.
        /// </summary>
        private byte[] ObjToArray(object obj)
        {
            int intSize = System.Runtime.InteropServices.Marshal.SizeOf(obj);
            byte[] bytArr = new byte[intSize];
            IntPtr intPtr = System.Runtime.InteropServices.Marshal.AllocHGlobal(intSize);
            System.Runtime.InteropServices.Marshal.StructureToPtr(obj, intPtr, false);
            System.Runtime.InteropServices.Marshal.Copy(intPtr, bytArr, 0, intSize);
            System.Runtime.InteropServices.Marshal.FreeHGlobal(intPtr);
            if (BitConverter.IsLittleEndian)
            {
                Array.Reverse(bytArr);
            }
            return bytArr;
        }

        #endregion

        #region Resend

        /// <summary>
        /// Stops the resend timer and clears the retry state.
        /// </summary>
        private void ResetCommandsPreSettings()
        {
            _blnIsTimeOut = false;
            BlnIsDataReceived = true;
            IsWaitForNextResp = false;
            if (_resendCommandTimer != null) _resendCommandTimer.Stop();
            _retryCount = 0;
        }

        /// <summary>
        /// Runs on each 3-second tick while a request is unanswered, up to Constants._retryMaxCount
        /// times.
        /// </summary>
        private void _resendCommandTimer_Elapsed(object sender, EventArgs e)
        {
            try
            {
                Log.Instance.Log(NLog.LogLevel.Error, "Resend called.retry count:" + _retryCount);
                _blnIsTimeOut = true;

                if (BlnIsDataReceived == false || IsWaitForNextResp)
                {
                    if (_retryCount < Constants._retryMaxCount)
                    {
                        _blnIsMaxRetry = false;
                        _retryCount++;
                        // While the next segment of a multi-segment reply is awaited, a NoError
                        // NACK is sent instead of the whole request.
                        if (_requestCounter > 1 && IsWaitForNextResp)
                        {
                            ErrorCodeBytes = ObjToArray(Convert.ToUInt16(Enums.ErrorCode.NoError));
                            SendNACKCommand();
                        }
                        else if (_serialPort.IsOpen)
                        {
                            SendCommand(_bytCachedDataFrame, _requestCounter);
                        }
                    }
                    else
                    {
                        _blnIsMaxRetry = true;
                        ResetCommandsPreSettings();
                        ErrorCodeBytes = ObjToArray(Convert.ToUInt16(Enums.ErrorCode.FRAME_NOT_RECEIVED));
                        if (_serialPort.IsOpen)
                        {
                            SendNACKCommand();
                        }
                        UpdateStatus(new StatusEventArgs()
                        {
                            ErrorMsg = "err_Msg_CommError"
                        });
                        Log.Instance.Log(NLog.LogLevel.Error, "No response from the connected device." +
                                                                  "Retry count is:" + _retryCount);
                        if (Constants.IsIODDDelete)
                        {
                            Constants._retryMaxCount = 3;
                            Constants.IsIODDDelete = false;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Instance.Log(NLog.LogLevel.Error, ex, ex.Message);
                ResetCommandsPreSettings();
            }
        }

        #endregion
    }
}
