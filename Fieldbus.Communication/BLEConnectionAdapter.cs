/*
 * Drives a BLE dongle over a serial port through the bglib stack. Attach opens the port and wires
 * up the stack's events, and ScanBTDevices and StopScanning run discovery. Connect starts a link,
 * and the event handlers then move its setup through app_state until notifications are on and a
 * session request is written. Outgoing application frames go through the public SendCommand, which
 * splits them into attribute writes of at most 20 bytes, sends them on a background task and arms
 * a repeating 3 s resend timer. Notifications on the read handle are reassembled by an AppFrameSM
 * and judged in ProcessData, which either passes each reply on for an answer or delivers the
 * assembled data through ProcessRawDataEvent. The request counter, the received flags and the
 * timer are shared by the timer ticks, the send task and the stack's event handlers.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Threading;
using Fieldbus.Common.Common;
using Fieldbus.Communication.BLE.Events.ATTClient;
using Fieldbus.Communication.BLE.Events.Connection;
using Fieldbus.Communication.BLE.Events.GAP;
using Fieldbus.Communication.BLE.Responses.ATTClient;
using Fieldbus.Communication.BLE.Responses.Connection;
using Fieldbus.Communication.BLE.Responses.GAP;
using Fieldbus.DAL;
using Fieldbus.LogUtility;
using NLog;
using Constants = Fieldbus.Common.Common.Constants;
using Enums = Fieldbus.DAL.Constants.Enums;


namespace Fieldbus.Communication
{
    /// <summary>
    /// Implements IConnectionAdapter over one dongle port: a single instance owns one serial port,
    /// one resend timer and one BLE link's handles.
    /// </summary>
    public class BLEConnectionAdapter : IConnectionAdapter
    {
        //Global Stack Instance
        public BGLib bglib = new BGLib();
        /// <summary>
        /// Replaced by each OpenSerialPort call; UnSubscribeEvents sets it to null when it was
        /// open, after which the public SendCommand sends nothing.
        /// </summary>
        public SerialPort _serialPort;
        /// <summary>
        /// Connect does nothing while this is null; it supplies the MAC address and address type
        /// for the connect-direct command.
        /// </summary>
        public BTDeviceInfo selectedDevice;
        /// <summary>
        /// Created anew by each Attach attempt; DispatcherTimer repeats every interval until
        /// stopped, so ticks keep coming until ResetCommandsPreSettings or a complete incoming
        /// frame stops it.
        /// </summary>
        private DispatcherTimer _resendCommandTimer;
        /// <summary>
        /// When true, the public SendCommand does not start the resend timer; IODD-type frames and
        /// every timer tick set it, and only ResetCommandsPreSettings clears it.
        /// </summary>
        private bool _blnIsTimeOut;
        /// <summary>
        /// Set once retries run out; while true the public SendCommand sends nothing. A complete
        /// incoming frame or a further retry under the limit clears it.
        /// </summary>
        private bool _blnIsMaxRetry;
        /// <summary>
        /// Counts resends of the current request against Constants._retryMaxCount;
        /// ResetCommandsPreSettings puts it back to 0.
        /// </summary>
        private int _retryCount;
        /// <summary>
        /// The last frame passed to the public SendCommand; the timer resends it whole, not chunk
        /// by chunk.
        /// </summary>
        private byte[] _bytCachedDataFrame;
        /// <summary>
        /// Number of single-EOQ reply frames still expected for the current request; ProcessData
        /// counts it down and delivers the collected data when it reaches 0.
        /// </summary>
        public int _requestCounter;
        public bool isAttached;
        /// <summary>
        /// Gate for the send task: a chunk is written only while this is true, and it goes false
        /// after each write. The timer sets it true before a resend.
        /// </summary>
        public bool _blnIsBLEDataReceived = true;
        /// <summary>
        /// Holds the current request's chunk commands; each request swaps in a list of its own.
        /// </summary>
        private volatile List<byte[]> lstReqPackets = new List<byte[]>();
        /// <summary>
        /// Reset before each chunk write; the send task then waits on it for up to 3 s before
        /// checking _blnIsBLEDataReceived.
        /// </summary>
        public ManualResetEvent _waitHandle = new ManualResetEvent(false);
        public event EventHandler<ScanResponseEventArgs> UpdateScanResponseEvent;

        // State Machine defines
        public const ushort STATE_STANDBY = 0;
        public const ushort STATE_SCANNING = 1;
        public const ushort STATE_CONNECTING = 2;
        public const ushort STATE_FINDING_SERVICES = 3;
        public const ushort STATE_FINDING_ATTRIBUTES = 4;
        public const ushort STATE_LISTENING_MEASUREMENTS = 5;
        /// <summary>
        /// Tracks link setup. ConnectionStatusEvent sets FINDING_SERVICES,
        /// ATTClientProcedureCompletedEvent moves it on to FINDING_ATTRIBUTES and then
        /// LISTENING_MEASUREMENTS, and Connect and ScanBTDevices set CONNECTING and SCANNING.
        /// </summary>
        public ushort app_state;  //! ushort used for app state machine
        /// <summary>
        /// Taken from the status event that reports the link; every write and the disconnect
        /// command use it.
        /// </summary>
        public byte connection_handle;
        /// <summary>
        /// Start and end of the matching service's handle range; an end of 0 makes setup stop after
        /// the group search.
        /// </summary>
        public ushort att_handlesearch_start;
        public ushort att_handlesearch_end;
        /// <summary>
        /// Write handle: every outgoing frame, ACK, NACK and session request is written here.
        /// </summary>
        public ushort att_handle_measurement;
        /// <summary>
        /// Read handle: only values arriving on it, on the current connection, are parsed as
        /// frames.
        /// </summary>
        public ushort att_handle_measurement_Read;
        /// <summary>
        /// Configuration handle; notifications are enabled by writing to it, and a value of 0 makes
        /// setup stop after the attribute search.
        /// </summary>
        public ushort att_handle_measurement_ccc;


        /// <summary>
        /// Cleared after the session request is written and set nowhere else, so one adapter
        /// instance writes that request at most once.
        /// </summary>
        private bool isSession = true;  //inital session command.
        /// <summary>
        /// Reassembles notification bytes into frames and keeps multi-segment data across frames
        /// until ProcessData delivers it.
        /// </summary>
        private AppFrameSM _AppFrameSM = new AppFrameSM();


        #region Properties

        /// <summary>
        /// False from the moment a request goes out until a complete frame arrives or settings are
        /// reset; the timer retries only while it is false or IsWaitForNextResp is true.
        /// </summary>
        public virtual bool BlnIsDataReceived { get; set; }
        /// <summary>
        /// Payload of the next NACK; SendNACKCommand reads its length and bytes, so it has to be
        /// set before every NACK.
        /// </summary>
        public byte[] ErrorCodeBytes { get; set; }
        public bool IsPortConnected { get; set; }
        /// <summary>
        /// When true, ticks keep retrying even after data arrived, and with _requestCounter above 1
        /// a tick sends a NoError NACK instead of resending; ResetCommandsPreSettings clears it.
        /// </summary>
        public bool IsWaitForNextResp { get; set; }

        #endregion


        #region Event Handler

        /// <summary>
        /// Carries the fully assembled multi-segment data once the last expected reply frame has
        /// arrived.
        /// </summary>
        public event EventHandler<RawDataEventArgs> ProcessRawDataEvent;
        /// <summary>
        /// Carries each reply that does not end the request, so subscribers can answer it with an
        /// ACK, a NACK or the next frame.
        /// </summary>
        public event EventHandler<RawDataEventArgs> SendAckNackOrNextFrameEvent;
        /// <summary>
        /// Carries error message keys, such as err_Msg_CommError and err_Msg_BT_CommError.
        /// </summary>
        public event EventHandler<StatusEventArgs> UpdateResponseStatusEvent;
        public event EventHandler<EventArgs> StopScanResponseEvent;
        /// <summary>
        /// Carries the bytes read from the serial port as they are, unparsed.
        /// </summary>
        public event EventHandler<RawDataEventArgs> ProcessBTRawDataEvent;
        public Dictionary<string, string> portDict = new Dictionary<string, string>();

        #endregion


        private readonly List<byte> _lstBufferData = new List<byte>();
        private readonly DataFrame _dataFrame = new DataFrame();


        #region Constructor

        public BLEConnectionAdapter()
        {
        }

        #endregion

        #region Global Callback Handlers


        // ***************************************************
        // Event Callback 
        // Methods dealing with responses from events
        // ***************************************************
        public void GAPScanResponseEvent(object sender, ScanResponseEventArgs args)
        {
            // The delegate is copied first so that an unsubscribe between the null check and the
            // call cannot leave a null handler.
            EventHandler<ScanResponseEventArgs> handler = UpdateScanResponseEvent;
             if(handler != null)
             {
                
                 handler(this, args);
             }
        }

        /// <summary>
        /// Acts only when both bits of mask 5 are set in the flags. It then stores the handle here
        /// and in bglib and starts a group search over the whole handle range; the results arrive
        /// in ATTClientGroupFoundEvent and its end in ATTClientProcedureCompletedEvent.
        /// </summary>
        public void ConnectionStatusEvent(object sender, BLE.Events.Connection.StatusEventArgs e)
        {
            // Connection established to a device
            if ((e.flags & 5) == 5)
            {
                // Lets store the connection handle and then find the attribute handles 
                connection_handle = e.connection;

                bglib.connection_handle = connection_handle;


                // find primary service handles
                byte[] cmd = bglib.BLECommandATTClientReadByGroupType(e.connection, 0x0001, 0xffff,
                    new byte[] { 0x00, 0x28 });
                SendCommand(cmd);
                // Set after sending, so the completion of this search runs the attribute search
                // step.
                app_state = STATE_FINDING_SERVICES;
            }

        }

        /// <summary>
        /// Records the handle range of the group whose UUID matches and ignores every other group.
        /// If none matches, the range fields keep their earlier values, which start at 0.
        /// </summary>
        public void ATTClientGroupFoundEvent(object sender, GroupFoundEventArgs e)
        {
            //Find Attribute Handles for all the relevant UUIDs 
            //Primary Service UUID: 0x9e,0xca, 0xdc, 0x24 , 0x0e ,0xe5 ,0xa9 ,0xe0 ,0x93, 0xf3 ,0xa3, 0xb5 ,0x01,0x00 ,0x40 ,0x6e
            //                        LSBYTE                     LSBYTE                       MSBYTE
            //                           RESULT:  6e400001-b5a3-f393-e0a9-e50e24dcca9e
            if (e.uuid.SequenceEqual(new byte[] { 0x9e, 0xca, 0xdc, 0x24, 0x0e, 0xe5, 0xa9, 0xe0, 0x93, 0xf3, 0xa3, 0xb5, 0x01, 0x00, 0x40, 0x6e }))
            {
                // found the measurement service! store the start and end handles
                //This is used to find the attribute handle of characteristics
                att_handlesearch_start = e.start;
                att_handlesearch_end = e.end;
            }
        }

        /// <summary>
        /// Each found attribute is checked against the write UUID, the read UUID and the 2-byte
        /// configuration UUID; a match stores its handle, and a later match overwrites an earlier
        /// one.
        /// </summary>
        public void ATTClientFindInformationFoundEvent(object sender, FindInformationFoundEventArgs e)
        {
            // Characteristic UUID:   9e,ca,dc,24,0e,e5,a9,e0,93,f3,a3,b5,02,00,40,6e     (This is for Write)
            if (e.uuid.SequenceEqual(new byte[] { 0x9e, 0xca, 0xdc, 0x24, 0x0e, 0xe5, 0xa9, 0xe0, 0x93, 0xf3, 0xa3, 0xb5, 0x02, 0x00, 0x40, 0x6e }))
            {
                att_handle_measurement = e.chrhandle;

            }

            // Characteristic UUID:  9e,ca,dc,24,0e,e5,a9,e0,93,f3,a3,b5,03,00,40,6e       (This is for Read)
            if (e.uuid.SequenceEqual(new byte[] { 0x9e, 0xca, 0xdc, 0x24, 0x0e, 0xe5, 0xa9, 0xe0, 0x93, 0xf3, 0xa3, 0xb5, 0x03, 0x00, 0x40, 0x6e }))
            {
                att_handle_measurement_Read = e.chrhandle;
            }

            // Client Characteristics configuration   2902 for notifications subscribe
            if (e.uuid.SequenceEqual(new byte[] { 0x02, 0x29 }))
            {
                att_handle_measurement_ccc = e.chrhandle;
            }
        }

        /// <summary>
        /// Runs for each finished stack procedure and takes its next step from app_state: after the
        /// group search it searches attributes in the found range, after that it enables
        /// notifications, and after that write completes it sends the session request. A missing
        /// range or configuration handle is only logged and leaves app_state as it is, so setup
        /// halts at that step.
        /// </summary>
        public void ATTClientProcedureCompletedEvent(object sender, ProcedureCompletedEventArgs e)
        {
            if (app_state == STATE_FINDING_SERVICES)
            {
                // An end handle of 0 means no matching group was recorded during the search.
                if (att_handlesearch_end > 0)
                {
                    // found the service handle range
                    // now we can search for the attributes inside this range
                    byte[] cmd = bglib.BLECommandATTClientFindInformation(e.connection, att_handlesearch_start,
                        att_handlesearch_end);
                    SendCommand(cmd);
                    app_state = STATE_FINDING_ATTRIBUTES;
                }
                else
                {
                    Log.Instance.Log(NLog.LogLevel.Error, "Could not find PCH portal bluetooth enabled devices");
                }
                // Each branch returns so that one completion advances setup by one step only.
                return;
            }

            if (app_state == STATE_FINDING_ATTRIBUTES)
            {
                if (att_handle_measurement_ccc > 0)
                {
                    // found the measurement + client characteristics configuration, so enable notifications
                    // (this is done by writing 0x01 to the client characteristics configuration attribute)
                    byte[] cmd = bglib.BLECommandATTClientAttributeWrite(e.connection, att_handle_measurement_ccc, new byte[] { 0x01, 0x00 });
                    SendCommand(cmd);
                    // Once listening, every later completion reaches the block below, but
                    // isSession lets only the first one send the session request.
                    app_state = STATE_LISTENING_MEASUREMENTS;
                }
                else
                {
                    Log.Instance.Log(NLog.LogLevel.Error, "Could not find 'PCH portal' attribute");
                }
                return;
            }

            // Write session command after enabling notifications
            if (app_state == STATE_LISTENING_MEASUREMENTS)
            {
                if (isSession)
                {
                    List<byte> lstBytes = new List<byte>();
                    // Session frame layout: SOF, SID, CID, EOQ, the length bytes, CRC-8 over those
                    // header bytes, then EOF; no payload or data CRC is added.
                    DataFrame sessionFrame = new DataFrame();
                    sessionFrame.CID = Convert.ToByte(Enums.CMDID.SESSION_ID_REQUEST);

                    lstBytes.Add(sessionFrame.SOF);
                    lstBytes.Add(sessionFrame.SID);
                    lstBytes.Add(sessionFrame.CID);
                    lstBytes.Add(sessionFrame.EOQ);
                    lstBytes.AddRange(sessionFrame.DataLength);
                    // The CRC covers every byte added so far, so it has to come after the length
                    // and before EOF.
                    lstBytes.Add(CalculateHeaderCRC(lstBytes));
                    lstBytes.Add(sessionFrame.EOF);
                    byte[] cmd = bglib.BLECommandATTClientAttributeWrite(connection_handle, att_handle_measurement, lstBytes.ToArray());
                    SendCommand(cmd);
                    isSession = false;
                }
            }
        }

        private byte CalculateHeaderCRC(List<byte> lstHeaderBytes)
        {
            return HALCRC.CalculateCRC8(lstHeaderBytes.ToArray());
        }

        /// <summary>
        /// Any incoming attribute value stops the resend timer, whichever handle it came from.
        /// Values on the read handle of the current connection are queued in _AppFrameSM and parsed
        /// in a loop. Each complete frame marks data as received, lifts the retry block, goes to
        /// ProcessData, and then resets the state machine and its frame buffer. Every other value
        /// is logged with both connection handles and dropped.
        /// </summary>
        public void ATTClientAttributeValueEvent(object sender, AttributeValueEventArgs e)
        {
            //Resending has to be stopped.
            if (_resendCommandTimer.IsEnabled)
            {
                _resendCommandTimer.Stop();
            }

            if (e.connection == connection_handle && e.atthandle == att_handle_measurement_Read)
            {
                // value received from characteristic with read handle!
                _AppFrameSM.EnqueueReceivedFrame(e.value);
                // Repeats while IsBufferEmpty reports bytes left, so parsing runs again after each
                // delivered frame.
                do
                {
                    // e.value --> data arrives here..
                    if (_AppFrameSM.ProcessFrame())
                    {
                        BlnIsDataReceived = true;
                        Log.Instance.Log(NLog.LogLevel.Info, "Timer stopped called at value event.");
                        _resendCommandTimer.Stop();

                        _blnIsMaxRetry = false;
                        // Static flag shared with SerialConnectionAdapter; it is set true on each
                        // complete frame and false on link loss.
                        SerialConnectionAdapter.DisplayConnectionStatus = true;

                        Log.Instance.Log(NLog.LogLevel.Info, 
                       "Complete Frame: " + System.BitConverter.ToString(_AppFrameSM.LstBufferData.ToArray()));
                        //Process starts here
                        ProcessData(_AppFrameSM.LstBufferData.ToArray());

                        // Done after ProcessData, which works on an array copy of LstBufferData.
                        _AppFrameSM.ResetStateMachine();
                        _AppFrameSM.ClearBuffer();
                    }
                }
                while (!_AppFrameSM.IsBufferEmpty());
            }
            else
            {
                Log.Instance.Log(NLog.LogLevel.Error,
                    "connection handle is different.Connection handle is: " + connection_handle +
                    " , response connection handle is:" + e.connection);
            }
        }

        /// <summary>
        /// To send the event of arguments passes to the request command
        /// </summary>
        protected virtual void RaiseEvent(RawDataEventArgs args)
        {
            EventHandler<RawDataEventArgs> handler = SendAckNackOrNextFrameEvent;

            if (handler != null)
            {
                handler(this, args);
            }
        }
        #endregion

        #region Default Commands
        /// <summary>Writes a command to the serial port.</summary>
        /// <param name="cmd">Array of command bytes</param>
        /// <returns>Always 0</returns>
        private ushort SendCommand(byte[] cmd)
        {
            try
            {
                bglib.SetBusy(true);
                if (bglib.bgapiPacketMode)
                    _serialPort.Write(new byte[] { (byte)cmd.Length }, 0, 1);


                _serialPort.Write(cmd, 0, cmd.Length);
            }
            catch (Exception ex)
            {
                Log.Instance.Log(NLog.LogLevel.Error, ex.Message);
            }

            return 0;
        }

        /// <summary>
        /// Processes the PCH application data.
        /// </summary>
        /// <param name="rcvdData"></param>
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
                        // With _requestCounter 2, the first Single reply brings it to 1 and is
                        // raised for an answer; the second brings it to 0 and ends the request.
                        _requestCounter--;
                        if (_requestCounter > 0)
                        {
                            RaiseEvent(new RawDataEventArgs {BytData = rcvdData});
                        }
                        else
                        {
                            // The reset runs before delivery, so a new request sent by a
                            // ProcessRawDataEvent subscriber keeps its fresh timer and flags
                            // instead of having this reset undo them.
                            ResetCommandsPreSettings();
                            byte[] bytDerivedData = _AppFrameSM.LstMultiSegmentData.ToArray();
                            //Raise RawData Event with Complete byte data
                            ProcessRawData(new RawDataEventArgs {BytData = bytDerivedData});
                            // Cleared after delivery; subscribers received an array copy of the
                            // buffer.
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
                    // A good start means the end was wrong, giving code 4; a wrong start gives 5
                    // whatever the end. ObjToArray turns 4 into the bytes 00 04.
                    int intErrorCode = blnStartFlag ? 4 : 5;
                    ErrorCodeBytes = ObjToArray(System.Convert.ToUInt16(intErrorCode));
                    SendNACKCommand();
                }
            }
            catch (Exception ex)
            {
                Log.Instance.Log(NLog.LogLevel.Error, ex, ex.Message);
            }
        }

        /// <summary>
        /// Ends the current request's retry cycle: it stops the timer, zeroes the retry count and
        /// marks data as received, so any later tick only logs. It leaves _blnIsMaxRetry as it is,
        /// so a block set at the retry limit outlasts this reset.
        /// </summary>
        private void ResetCommandsPreSettings()
        {
            _blnIsTimeOut = false;
            BlnIsDataReceived = true;
            IsWaitForNextResp = false;
            Log.Instance.Log(NLog.LogLevel.Info, "Timer stopped called at ResetCommandsettings.");
            _resendCommandTimer.Stop();
            _retryCount = 0;
        }

        private void ProcessRawData(RawDataEventArgs rawDataEventArgs)
        {
            EventHandler<RawDataEventArgs> handler = ProcessRawDataEvent;

            if (handler != null)
            {
                handler(this, rawDataEventArgs);
            }
        }

        #endregion

        #region Bluetooth Methods
        /// <summary>
        /// Converts the Byte array to hex string.
        /// </summary>
        /// <param name="ba">The ba.</param>
        /// <returns></returns>
        public string ByteArrayToHexString(byte[] ba)
        {
            StringBuilder hex = new StringBuilder(ba.Length * 2);
            foreach (byte b in ba)
                hex.AppendFormat("{0:x2} ", b);
            return hex.ToString();
        }

        /// <summary>
        /// Connect bluetooth device to PH if SPP PORT is provided
        /// </summary>
        /// <param name="strPortName">SPP Port name</param>
        /// <returns>Boolean flag to state if connection is successful or not</returns>
        public bool Connect(string strPortName)
        {
            bool blnConnect = false;
            try
            {
                
                if (selectedDevice != null)
                {


                    byte[] cmd = bglib.BLECommandGAPConnectDirect(selectedDevice.MACAddress, selectedDevice.AddressType, 60, 76, 100, 0);
                    SendCommand(cmd);
                    //do not mark this as 'Standby'
                     app_state = STATE_CONNECTING;
                }


            }
            catch (Exception ex)
            {
                Log.Instance.Log(NLog.LogLevel.Error, ex, ex.Message);
            }
            return blnConnect;
        }

        /// <summary>
        /// Attach the SPP port
        /// </summary>
        /// <param name="strPortName">SPP COM Port</param>
        /// <returns>Boolean flag to state if connection is successful or not</returns>
        public bool Attach(string strPortName)
        {
            bool blnAttach = false;
            int retry = 0;
            do
            {
                try
                {
                    OpenSerialPort(strPortName);

                    //Subscribe to the UART (COM) Port
                    _serialPort.DataReceived -= DataReceivedEvent;
                    _serialPort.DataReceived += DataReceivedEvent;

                    //Subscribe to the timer which triggers the resend
                    _resendCommandTimer = new DispatcherTimer();
                    _resendCommandTimer.Tick -= _resendCommandTimer_Elapsed;
                    _resendCommandTimer.Tick += _resendCommandTimer_Elapsed;
                    //for setting default timeout as 3 seconds
                    _resendCommandTimer.Interval = new TimeSpan(0, 0, 0, 3, 0);
                    // Attached only when the port opened; otherwise the loop tries again and
                    // Attach reports false.
                    blnAttach = _serialPort.IsOpen;

                    //unsubscribe to events if any
                    bglib.BLEEventGAPScanResponse -= GAPScanResponseEvent;
                    bglib.BLEEventConnectionStatus -= ConnectionStatusEvent;
                    bglib.BLEEventATTClientGroupFound -= ATTClientGroupFoundEvent;
                    bglib.BLEEventATTClientFindInformationFound -= ATTClientFindInformationFoundEvent;
                    bglib.BLEEventATTClientProcedureCompleted -= ATTClientProcedureCompletedEvent;
                    bglib.BLEEventATTClientAttributeValue -= ATTClientAttributeValueEvent;

                    bglib.BLEEventConnectionDisconnected -= Bglib_BLEEventConnectionDisconnected;
                    bglib.BLEResponseConnectionDisconnect -= Bglib_BLEResponseConnectionDisconnect;
                    bglib.BLEResponseGAPConnectDirect -= Bglib_BLEResponseGAPConnectDirect;
                    bglib.BLEResponseATTClientAttributeWrite -= Bglib_BLEResponseATTClientAttributeWrite;
                    bglib.BLEResponseGAPSetMode -= Bglib_BLEResponseGAPSetMode;


                    //subscribe to events
                    bglib.BLEEventGAPScanResponse += GAPScanResponseEvent;
                    bglib.BLEEventConnectionStatus += ConnectionStatusEvent;
                    bglib.BLEEventATTClientGroupFound += ATTClientGroupFoundEvent;
                    bglib.BLEEventATTClientFindInformationFound += ATTClientFindInformationFoundEvent;
                    bglib.BLEEventATTClientProcedureCompleted += ATTClientProcedureCompletedEvent;
                    bglib.BLEEventATTClientAttributeValue += ATTClientAttributeValueEvent;
                    bglib.BLEEventConnectionDisconnected += Bglib_BLEEventConnectionDisconnected;

                    bglib.BLEResponseConnectionDisconnect += Bglib_BLEResponseConnectionDisconnect;
                    bglib.BLEResponseGAPConnectDirect += Bglib_BLEResponseGAPConnectDirect;
                    bglib.BLEResponseATTClientAttributeWrite += Bglib_BLEResponseATTClientAttributeWrite;
                    bglib.BLEResponseGAPSetMode += Bglib_BLEResponseGAPSetMode;



                }
                catch (IOException ioException)
                {
                    Log.Instance.Log(NLog.LogLevel.Error, ioException, ioException.Message);
                }
                catch (Exception ex)
                {
                    if (retry == Constants._retryMaxCount - 1)
                    {
                        blnAttach = false;
                        if (_serialPort != null)
                        {
                            _serialPort.Dispose();
                            _serialPort.Close();
                        }
                        Log.Instance.Log(NLog.LogLevel.Error, ex, ex.Message);
                    }
                }
                retry++;
            } while (retry < Constants._retryMaxCount && !blnAttach);
            // ScanBTDevices and StopScanning return at once while this is false.
            isAttached = blnAttach;
            return blnAttach;
        }

        /// <summary>
        /// The stack's answer to a set-mode command, as StopScanning sends one, is reported as
        /// scanning stopped.
        /// </summary>
        private void Bglib_BLEResponseGAPSetMode(object sender, SetModeEventArgs e)
        {
            UpdateStopScanResponse(new EventArgs());
        }

        /// <summary>
        /// Result 0 means the command was accepted; any other code is only logged, and nothing
        /// retries.
        /// </summary>
        private void Bglib_BLEResponseATTClientAttributeWrite(object sender, AttributeWriteEventArgs e)
        {
            if (e.result != 0)
            {
                Log.Instance.Log(NLog.LogLevel.Error, "Error in bluetooth response packet " +
                                                          " for Attribute write command. Error code is:" + e.result);
            }
        }

        private void Bglib_BLEResponseGAPConnectDirect(object sender, ConnectDirectEventArgs e)
        {
            if (e.result != 0)
            {
                Log.Instance.Log(NLog.LogLevel.Error, "Error in bluetooth scan response command. Error code is:" + e.result);
            }
        }

        private void Bglib_BLEResponseConnectionDisconnect(object sender, DisconnectEventArgs e)
        {
            if (e.result != 0)
            {
                Log.Instance.Log(NLog.LogLevel.Error, "Error in bluetooth connect or disconnect command. Error code is:" + e.result);
            }
        }

        /// <summary>
        /// On link loss the request state is reset, the current request's queued chunks are
        /// dropped, the shared status flag goes false, and the BT error key is sent to the status
        /// bar. Only IOException is caught here.
        /// </summary>
        private void Bglib_BLEEventConnectionDisconnected(object sender, DisconnectedEventArgs e)
        {
            try
            {
                ResetCommandsPreSettings();
                SerialConnectionAdapter.DisplayConnectionStatus = false;

                lstReqPackets.Clear();

                UpdateStatus(new StatusEventArgs()
                {
                    ErrorMsg = "err_Msg_BT_CommError"
                });

            }
            catch (IOException ioException)
            {
                Log.Instance.Log(NLog.LogLevel.Error, ioException, ioException.Message);


            }
        }

        /// <summary>
        /// Runs on the dispatcher thread each time the 3 s timer fires. It acts only while a reply
        /// is still owed or a follow-up is awaited. Under the limit it either sends a NoError NACK,
        /// when more than one reply is expected and a follow-up is awaited, or resends the cached
        /// frame whole.
        /// </summary>
        private void _resendCommandTimer_Elapsed(object sender, EventArgs e)
        {
            try
            {
                Log.Instance.Log(NLog.LogLevel.Error, "Resend called.retry count:" + _retryCount);
                // Setting this keeps the resend below from starting the timer again; the timer is
                // still running and fires again on its own.
                _blnIsTimeOut = true;

                if (BlnIsDataReceived == false || IsWaitForNextResp)
                {
                    // With _retryMaxCount 3, the ticks at 3, 6 and 9 s resend (the count becomes
                    // 1, 2, 3), and the tick at 12 s reaches the limit branch.
                    if (_retryCount < Constants._retryMaxCount)
                    {
                        _blnIsMaxRetry = false;
                        _retryCount++;
                        if (_requestCounter > 1 && IsWaitForNextResp)
                        {
                            ErrorCodeBytes = ObjToArray(Convert.ToUInt16(Enums.ErrorCode.NoError));
                            SendNACKCommand();
                        }
                        else if (_serialPort.IsOpen)
                        {
                            // Opens the send task's gate so the resend's first chunk goes out.
                            _blnIsBLEDataReceived = true;
                            // Resending with the same counter keeps the number of expected replies
                            // unchanged.
                            SendCommand(_bytCachedDataFrame, _requestCounter);
                        }
                    }
                    else
                    {
                        // Once the limit is reached, new requests are blocked, the device gets a
                        // FRAME_NOT_RECEIVED NACK and the UI is told the exchange failed.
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
                        Log.Instance.Log(NLog.LogLevel.Error, "No response from the connected PCH Portal Device." +
                                                                  "Retry count is:" + _retryCount);
                        // Both values are static and shared, so this changes the retry limit for
                        // every later request.
                        if (Constants.IsIODDDelete)
                        {
                            Constants._retryMaxCount = 3;
                            Constants.IsIODDDelete = false;
                        }
                    }
                }
                else
                {
                    Log.Instance.Log(NLog.LogLevel.Error,
                        "resend else condition." + "BlnIsDataReceived:" + BlnIsDataReceived + "IsWaitForNextResp: " +IsWaitForNextResp);
                }
            }
            catch (Exception ex)
            {
                Log.Instance.Log(NLog.LogLevel.Error, ex, ex.Message);
                // Any failure inside a tick ends the retry cycle.
                ResetCommandsPreSettings();
            }
        }

        /// <summary>
        /// Stops the bluetooth scanning.
        /// </summary>
        protected virtual void UpdateStopScanResponse(EventArgs args)
        {
            EventHandler<EventArgs> handler = StopScanResponseEvent;

            if (handler != null)
            {
                handler(this, args);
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


        /// <summary>
        /// Sends end-procedure and then set-mode with 0, 0, spinning after each until bglib no
        /// longer reports busy, a flag the private SendCommand had set. The calling thread is
        /// blocked for the whole exchange, and the set-mode answer raises StopScanResponseEvent.
        /// </summary>
        public void StopScanning()
        {
            // Without an open dongle port no response could clear the busy flag below.
            if (!isAttached) return;
            byte[] cmd = bglib.BLECommandGAPEndProcedure();

            SendCommand(cmd);

            // wait for response
            while (bglib.IsBusy()) ;
            cmd = bglib.BLECommandGAPSetMode(0x00, 0x00);

            SendCommand(cmd);
            while (bglib.IsBusy()) ;

        }

        /// <summary>
        /// Scans the BT devices.
        /// </summary>
       public void ScanBTDevices()
        {
            // Without an open dongle port no response could clear the busy flag below.
            if (!isAttached) return;
          
            // After a fixed 1 s pause, sets scan parameters (200, 200, 1) and starts generic
            // discovery, spinning after each command until the stack is no longer busy. Devices
            // found come back through GAPScanResponseEvent and UpdateScanResponseEvent.
            Thread.Sleep(1000);
         
            byte[] cmd = bglib.BLECommandGAPSetScanParameters(200, 200, 1);
            SendCommand(cmd);
 
            while (bglib.IsBusy()) ;
            cmd = bglib.BLECommandGAPDiscover(0x01); // GAP_DISCOVER_GENERIC
            SendCommand(cmd);
            
            while (bglib.IsBusy()) ;
            app_state = STATE_SCANNING;
        }

        /// <summary>
        /// Runs on the serial port's event thread. It reads whatever bytes are buffered and passes
        /// them on unparsed; an empty read is dropped, and errors are only logged.
        /// </summary>
        private void DataReceivedEvent(object sender, SerialDataReceivedEventArgs e)
        {
            try
            {
                SerialPort spL = (SerialPort) sender;

                var data = new byte[spL.BytesToRead];
                spL.Read(data, 0, data.Length);
                if (data.Length == 0) return;

                ProcessBTRawData(new RawDataEventArgs {BytData = data});
            }
            catch (Exception ex)
            {
                Log.Instance.Log(NLog.LogLevel.Error, ex.Message);
            }
        }

        private void ProcessBTRawData(RawDataEventArgs args)
        {
            EventHandler<RawDataEventArgs> handler = ProcessBTRawDataEvent;

            if (handler != null)
            {
                handler(this, args);
            }
        }


        /// <summary>
        /// Ends the BLE link, then stops the resend timer and closes the dongle port, as the USB
        /// adapter does, so that an adapter created later can open the dongle. The adapter is no
        /// longer attached, so the next scan replaces it.
        /// </summary>
        public void Disconnect()
        {
            byte[] cmd = bglib.BLECommandConnectionDisconnect(connection_handle);

            SendCommand(cmd);
            // Cleared before cleanup, so scan calls return at once even if closing the port fails.
            isAttached = false;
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

        public bool ReConnect(string comPortName)
        {
            // Returns false every time without doing anything.
            return false;
        }

        #endregion

        #region OTHERS
        /// <summary>
        /// ACK frame: SOF, session ID, ACK, EOQ, a zero length of 00 00, CRC-8 over those six
        /// bytes, then EOF. It goes out through the private SendCommand, so it is not chunked,
        /// cached or retried.
        /// </summary>
        public void SendACKCommand()
        {
            List<byte> lstACK = new List<byte>();
            try
            {
                lstACK.Add(_dataFrame.SOF);
                lstACK.Add(ParseDataStructure.SessionID);
                lstACK.Add(Convert.ToByte(Enums.CMDID.ACK));
                lstACK.Add(_dataFrame.EOQ);
                lstACK.Add(0x00);
                lstACK.Add(0x00);

                lstACK.Add(HALCRC.CalculateCRC8(lstACK.ToArray()));
                lstACK.Add(_dataFrame.EOF);
                byte[] cmd = bglib.BLECommandATTClientAttributeWrite(connection_handle, att_handle_measurement, lstACK.ToArray());
                SendCommand(cmd);
            }
            catch (Exception ex)
            {
                Log.Instance.Log(NLog.LogLevel.Error, ex, ex.Message);
            }
            finally
            {
                lstACK.Clear();
            }
        }


        /// <summary>
        /// Starts one request. It marks data as owed and stores intCounter as the number of
        /// single-EOQ replies expected. When the port is open and the retry limit has not been hit,
        /// it caches the frame, splits it into attribute writes and hands them to a background
        /// task. The frame needs at least 3 bytes; a shorter one throws and is only logged.
        /// </summary>
        public void SendCommand(byte[] bytArrFrame, int intCounter)
        {
            try
            {
                // Frames whose byte at index 2 (the CID position in the SOF, SID, CID header) is
                // READ_IODD_PARAM, WRITE_IODD_PARAM or GETMOREIOLINKINFO set _blnIsTimeOut, so the
                // resend timer is not started for them further down.
                if (bytArrFrame[2] == (byte)Enums.CMDID.READ_IODD_PARAM || bytArrFrame[2] == (byte)Enums.CMDID.WRITE_IODD_PARAM
                    || bytArrFrame[2] == (byte)Enums.CMDID.GETMOREIOLINKINFO)
                    _blnIsTimeOut = true;

                BlnIsDataReceived = false;
                _requestCounter = intCounter;

                // BlnIsDataReceived was set false just above, so in effect this checks the port
                // and the retry block.
                if (BlnIsDataReceived == false && _serialPort != null && _serialPort.IsOpen && _blnIsMaxRetry == false)
                {
                    _bytCachedDataFrame = bytArrFrame;

                    var j = 0;
                    var splitlength = 20; // Max length to split..
                    _requestCounter = intCounter;
                    // remainingLength is 0 for frames longer than 20, which keeps splitlength at 20. Once
                    // the remainder drops below 20, the last chunk shrinks to fit it.
                    int remainingLength = bytArrFrame.Length > 20 ? 0 : bytArrFrame.Length;
                    _serialPort.DiscardInBuffer();
                    // Each request queues its chunks in a list of its own, so a resend or a new
                    // request neither changes the list a running task walks nor has its chunks
                    // cleared by that task; a link loss empties the current list.
                    List<byte[]> packets = new List<byte[]>();
                    lstReqPackets = packets;
                    while (j < bytArrFrame.Length)
                    {
                        // A 45-byte frame gives chunks of 20, 20 and 5 bytes; a 40-byte frame
                        // gives two chunks of 20, and a 12-byte frame gives one chunk of 12.
                        if (remainingLength != 0 && remainingLength < 20) splitlength = remainingLength;
                        byte[] dataFrame = bytArrFrame.Skip(j).Take(splitlength).ToArray();
                        j = j + splitlength;
                        remainingLength = bytArrFrame.Length - j;
                        
                        byte[] cmd = bglib.BLECommandATTClientAttributeWrite(connection_handle,
                                                               att_handle_measurement, dataFrame);
                        packets.Add(cmd);
                        
                    }
                  
                    // Sends the chunks one at a time on a pool thread. After each write the task
                    // waits up to 3 s and moves on only if _blnIsBLEDataReceived is true again;
                    // otherwise the remaining chunks are not sent, and a timer resend sends the
                    // whole frame again.
                    Task.Factory.StartNew(() =>
                        {
                            try
                            {

                                for (int packet = 0; packet < packets.Count; packet++)
                                {
                                    byte[] bytCmd = packets[packet];
                                    if(_blnIsBLEDataReceived)
                                    {
                                    _waitHandle.Reset();
                                    Log.Instance.Log(NLog.LogLevel.Info, "Request Data:" + System.BitConverter.ToString(bytCmd));
                                        // The one-argument overload writes straight to the port,
                                        // without chunking or caching.
                                        SendCommand(bytCmd);
                                        _blnIsBLEDataReceived = false;
                                    }
                                    else
                                    {
                                        Log.Instance.Log(NLog.LogLevel.Info,
                                       " Wait stopped. Bool:" + _blnIsBLEDataReceived);
                                    }

                                    Log.Instance.Log(NLog.LogLevel.Info, " Wait Started");
                                    _waitHandle.WaitOne(3000);
                                    if (!_blnIsBLEDataReceived)
                                    {
                                        Log.Instance.Log(NLog.LogLevel.Info, " Wait expired");
                                        break;
                                    }
                                    
                                }
                                
                                // Emptying this request's queue after the loop; the next request
                                // has a list of its own. A disconnect also empties it.
                                packets.Clear();

                            }
                            catch (Exception ex)
                            {
                                Log.Instance.Log(NLog.LogLevel.Error, ex.Message);
                                
                            }

                        });


                    // Started once per request; as a repeating timer it keeps firing every 3 s
                    // until something stops it.
                    if (_blnIsTimeOut == false)
                    {
                        Log.Instance.Log(NLog.LogLevel.Info, "Timer started");
                        if(_resendCommandTimer !=null) _resendCommandTimer.Start();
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
        /// Marshals the value into its native bytes and reverses them on little-endian machines,
        /// giving big-endian order. The length follows the runtime type from Marshal.SizeOf: a
        /// UInt16 of 4 becomes the two bytes 0x00, 0x04.
        /// </summary>
        public byte[] ObjToArray(object obj)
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

        /// <summary>
        /// NACK frame: SOF, session ID, NACK, EOQ, the two-byte big-endian length of
        /// ErrorCodeBytes, CRC-8 over those header bytes, the error bytes, their data CRC in
        /// big-endian bytes, then EOF. For a 2-byte error code the length field is 00 02. It
        /// overwrites _dataFrame.DataLength and goes out through the private SendCommand, so it is
        /// not chunked or retried.
        /// </summary>
        public void SendNACKCommand()
        {
            List<byte> lstNACK = new List<byte>();
            try
            {
                lstNACK.Add(_dataFrame.SOF);
                lstNACK.Add(ParseDataStructure.SessionID);
                lstNACK.Add(Convert.ToByte(Enums.CMDID.NACK));
                lstNACK.Add(_dataFrame.EOQ);
                _dataFrame.DataLength = ObjToArray(Convert.ToUInt16(ErrorCodeBytes.Length));
                lstNACK.AddRange(_dataFrame.DataLength);
                lstNACK.Add(HALCRC.CalculateCRC8(lstNACK.ToArray()));
                lstNACK.AddRange(ErrorCodeBytes);
                lstNACK.AddRange(ObjToArray(HALCRC.Calculate(ErrorCodeBytes)));
                lstNACK.Add(_dataFrame.EOF);
                byte[] cmd = bglib.BLECommandATTClientAttributeWrite(connection_handle,
                                                    att_handle_measurement, lstNACK.ToArray());
                Log.Instance.Log(NLog.LogLevel.Info, "Request Data:" + System.BitConverter.ToString(cmd));
                SendCommand(cmd);
                
            }
            catch (Exception ex)
            {
                Log.Instance.Log(NLog.LogLevel.Error, ex, ex.Message);
            }
            finally
            {
                lstNACK.Clear();
            }
        }


        /// <summary>
        /// Unsubscribes the events of the serial port, the resend timer and the bluetooth stack.
        /// </summary>
        public void UnSubscribeEvents()
        {
            try
            {
                //unSubscribe the event when set disconnected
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
                if (bglib != null)
                {
                    bglib.BLEEventGAPScanResponse -= GAPScanResponseEvent;
                    bglib.BLEEventConnectionStatus -= ConnectionStatusEvent;
                    bglib.BLEEventATTClientGroupFound -= ATTClientGroupFoundEvent;
                    bglib.BLEEventATTClientFindInformationFound -= ATTClientFindInformationFoundEvent;
                    bglib.BLEEventATTClientProcedureCompleted -= ATTClientProcedureCompletedEvent;
                    bglib.BLEEventATTClientAttributeValue -= ATTClientAttributeValueEvent;
                    bglib.BLEEventConnectionDisconnected -= Bglib_BLEEventConnectionDisconnected;
                    bglib.BLEResponseConnectionDisconnect -= Bglib_BLEResponseConnectionDisconnect;
                    bglib.BLEResponseGAPConnectDirect -= Bglib_BLEResponseGAPConnectDirect;
                }
            }
            catch (Exception ex)
            {
                Log.Instance.Log(NLog.LogLevel.Error, ex, ex.Message);
            }
        }

        /// <summary>
        /// Disposes an earlier port that is still open, then opens a new one at 256000 baud, 8 data
        /// bits, no parity, one stop bit, 5 s timeouts, with DTR and RTS on. Open failures are
        /// logged, not thrown, and Attach detects them through IsOpen. IsPortConnected ends true
        /// only when an exception other than IOException is caught; a successful open leaves it
        /// false.
        /// </summary>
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
            catch (IOException ioException)
            {
                Log.Instance.Log(NLog.LogLevel.Error, ioException, ioException.Message);
            }
            catch (Exception ex)
            {
                IsPortConnected = true;
                Log.Instance.Log(NLog.LogLevel.Error, ex, ex.Message);
            }
        }
        #endregion
    }
}
