/*
 * Builds request frames for a device link, sends them through one shared instance, and parses the
 * reply frames that come back. Each frame has a start byte, a session byte, a command byte, an EOQ
 * byte, a two-byte length and a CRC8 header CRC. A non-empty payload and its four-byte data CRC
 * come next, and the end byte closes the frame. Senders either send one frame at once or queue
 * frames in _lstMultipleFrames and _lstMultipleFramesCache; SendMultipleDataFrames sends the head,
 * and the adapter's ack event sends the next frame once a single-EOQ reply arrives. Replies are
 * parsed on the WPF dispatcher thread, dispatched by command id to parsers that fill _lstPayload,
 * and handed out through UpdateData and AssignDataEvent. Apart from a few directly handled
 * commands, a reply is parsed only when its session byte matches ParseDataStructure.SessionID,
 * which the session-id reply sets.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Threading;
using System.IO;
using System.Threading;
using Fieldbus.DAL;
using Fieldbus.Communication;
using Fieldbus.LogUtility;
using Fieldbus.Common.Common;
using Fieldbus.DAL.DTO;
using CMDID = Fieldbus.DAL.Constants.Enums.CMDID;
using EOQ = Fieldbus.DAL.Constants.Enums.EOQ;
using ACKNACK = Fieldbus.DAL.Constants.Enums.ACKNACK;
using SOURCETYPE = Fieldbus.DAL.Constants.Enums.SOURCETYPE;
using DEVICEMODE = Fieldbus.DAL.Constants.Enums.DEVICEMODE;
using LogsType = Fieldbus.DAL.Constants.Enums.LogsType;

namespace Fieldbus.CommunicationManager
{
    /// <summary>
    /// Class SerialComManager - To manage and process the data between the host/machine and serial device.
    /// Serial comm connection done using .Net comm port.
    /// </summary>
    public class SerialComManager
    {
        #region Variables

        /// <summary>
        /// Holds the single instance returned by Instance; the private constructor means no other
        /// instance is made from outside.
        /// </summary>
        private static SerialComManager _instance;
        private static readonly object _padlock = new object();

        /// <summary>
        /// Template frame read for the SOF, EOF and EOQ bytes when replies are validated and frames
        /// are built; the default branch of SendCommand also writes its DataLength, so that field
        /// keeps the length of the last single frame sent that way.
        /// </summary>
        private readonly DataFrame _dataFrame = new DataFrame();
        /// <summary>
        /// Reply objects gathered from every frame of one received buffer; ProcessBufferData passes
        /// the list to _dataStructure.ParseData once the buffer is consumed, then clears it.
        /// ParseDeviceModeData replaces it, and ParseVendorLogoData and ParseManageIODDResponseData
        /// clear it, so for those commands objects parsed earlier in the same buffer are dropped.
        /// </summary>
        private List<object> _lstPayload = new List<object>();

        /// <summary>
        /// Size of one entry header in a read or write reply and of one TRC in a read request.
        /// Connect sets it to 8; before that it is 0, and the parsers' index arithmetic and
        /// SendCommand's frame limit would use 0.
        /// </summary>
        private int _intTRCLength;
        /// <summary>
        /// Width of the data CRC that follows a non-empty payload; ProcessBufferData uses it to
        /// step back over payload and CRC after checking them.
        /// </summary>
        private int _intDataCRCBytes = 4;

        /// <summary>
        /// Most TRCs allowed in one read frame, set by GetMaxTRCForFrame to 1 or 10 and multiplied
        /// by _intTRCLength to get the payload limit per frame.
        /// </summary>
        public int _intMaxTRC;

        /// <summary>
        /// The active link, a SerialConnectionAdapter for USB or a BLEConnectionAdapter for
        /// Bluetooth; Attach and Connect replace it, and every sender writes through it.
        /// </summary>
        public IConnectionAdapter ConnectionAdapter;
        /// <summary>
        /// Turns the gathered payload objects into DataEventArgs; Connect and ReConnect create a
        /// new one each time.
        /// </summary>
        public ParseDataStructure _dataStructure;

        /// <summary>
        /// UpdateData copies this into DataEventArgs.Topic, so every update carries whatever action
        /// is set when it is raised.
        /// </summary>
        public string ActionName;
        public bool IsConnected;
        public string ConnectedCOMPort;

        /// <summary>
        /// Frames of the current multi-frame request still to be sent; SendMultipleDataFrames
        /// removes the head each time it sends, and every builder clears the list before filling
        /// it.
        /// </summary>
        public volatile List<byte[]> _lstMultipleFrames = new List<byte[]>();
        /// <summary>
        /// The same frames, kept until each one is answered. When a single-EOQ reply arrives, the
        /// ack handler removes the head of this list and calls SendMultipleDataFrames, so this list
        /// drives the chain forward. ClearRequestFrames empties both lists, so a reply to a
        /// one-frame command does not resume an older chain.
        /// </summary>
        public List<byte[]> _lstMultipleFramesCache = new List<byte[]>();
        /// <summary>
        /// When set, SendMultipleDataFrames empties the send queue instead of sending, which ends a
        /// running multi-frame transfer at its next step.
        /// </summary>
        public bool IsAborted;
        /// <summary>
        /// True while AddMultipleWriteDataFrame builds write frames. AddMultipleDataFrame and
        /// AddMultipleDataFrameForReadIODD check it for each frame; when it is set, they empty both
        /// frame lists and return without queueing anything.
        /// </summary>
        public bool BlnInProgress;
        /// <summary>
        /// Latest read results, merged by GetPayloadData so that an entry with the same ConfigData
        /// type, ObjCode, Instance and ColNo is replaced rather than added a second time.
        /// </summary>
        public List<ReadDataResponseFrame> LstObjPayload = new List<ReadDataResponseFrame>();
        /// <summary>
        /// Event descriptions that AssignWithEventId looks up by id; while the list is empty, log
        /// records keep only the fields parsed from the reply.
        /// </summary>
        public List<EventJsonModel> languageObject = new List<EventJsonModel>();
        /// <summary>
        /// Signature that ProcessBufferData is wrapped in, so ConnectionAdapter_ProcessRawDataEvent
        /// can run it through Dispatcher.Invoke.
        /// </summary>
        private delegate object ParseDataDelegate(BinaryReaderWrapper binaryData);

        #endregion Variables

        #region Singleton Instance

        private SerialComManager()
        {
        }

        /// <summary>
        /// Serial Com Manager as Public Static instance.
        /// </summary>
        public static SerialComManager Instance
        {
            // Creates the instance on first access, taking _padlock for the construction, and
            // returns that same object on every later access.
            get
            {
                if (_instance == null)
                {
                    lock (_padlock)
                    {
                        _instance = new SerialComManager();
                    }
                }

                return _instance;
            }
        }
        #endregion Singleton Instance

        #region Attach
        /// <summary>
        /// Creates the BLE adapter only when no attached BLE adapter exists, so repeated scans reuse
        /// it and its event subscription; a USB adapter left from an earlier link is disconnected,
        /// so its port is free again, and replaced, as is a BLE adapter whose dongle port a
        /// disconnect closed (isAttached cleared).
        /// </summary>
        public void Attach(string strComPort)
        {
            if (!(ConnectionAdapter is BLEConnectionAdapter) || !((BLEConnectionAdapter)ConnectionAdapter).isAttached)
            {
                if (ConnectionAdapter != null) ConnectionAdapter.Disconnect();
                ConnectionAdapter = new BLEConnectionAdapter();
                ((BLEConnectionAdapter)ConnectionAdapter).Attach(strComPort);
                ((BLEConnectionAdapter)ConnectionAdapter).ProcessBTRawDataEvent += SerialComManager_ProcessBTRawDataEvent;
            }
        }
        #endregion

        #region Stop Scan
        /// <summary>
        /// Requires the current adapter to be a BLEConnectionAdapter, as Attach or ScanBTDevices
        /// leave it; with a serial adapter the cast throws, and with no adapter the call throws.
        /// </summary>
        public void StopScan()
        {
            ((BLEConnectionAdapter)ConnectionAdapter).StopScanning();
        }
        #endregion

        #region
        /// <summary>
        /// Attach runs first, so a subscribed BLE adapter exists before the scan starts; an already
        /// attached BLE adapter is reused rather than replaced.
        /// </summary>
        public void ScanBTDevices(string comPort)
        {
            Attach(comPort);
            ((BLEConnectionAdapter)ConnectionAdapter).ScanBTDevices();
        }
        #endregion
        #region Connect

        /// <summary>
        /// To connect with Serial device Bluetooth.
        /// </summary>
        /// <param name="strPortName">Bluetooth port.</param>
        /// <param name="isUSBConnected">flag to indicate the connection type.</param>
        /// <returns></returns>

        public bool Connect(String strPortName, bool isUSBConnected)
        {
            bool isConnected = false;

            try
            {
                // Every read and write parser advances its index by this entry-header size, so it
                // must be set before any reply is parsed; each connect fixes it at 8.
                _intTRCLength = 8;

                // For a BLE connection, the adapter must already have been created by Attach or
                // ScanBTDevices, because only the USB path creates one here. The adapter it
                // replaces is disconnected first, so its port (or the dongle's) is released.
                if (isUSBConnected)
                {
                    if (ConnectionAdapter != null) ConnectionAdapter.Disconnect();
                    ConnectionAdapter = new SerialConnectionAdapter();
                }
                // Handlers are removed before they are added, so connecting again on the same
                // adapter keeps one subscription each.
                ConnectionAdapter.ProcessRawDataEvent -= ConnectionAdapter_ProcessRawDataEvent;
                ConnectionAdapter.ProcessRawDataEvent += ConnectionAdapter_ProcessRawDataEvent;
                ConnectionAdapter.SendAckNackOrNextFrameEvent -= ConnectionAdapter_SendAckNackOrNextFrameEvent;
                ConnectionAdapter.SendAckNackOrNextFrameEvent += ConnectionAdapter_SendAckNackOrNextFrameEvent;

                // The port name is stored before the attempt, so ConnectedCOMPort holds it even
                // when connecting fails. IsConnected mirrors the adapter's result, and an
                // exception before that assignment leaves IsConnected unchanged and returns false.
                ConnectedCOMPort = strPortName;
                isConnected = ConnectionAdapter.Connect(strPortName);
                IsConnected = isConnected;
                _dataStructure = new ParseDataStructure();

            }
            catch (Exception ex)
            {
                Log.Instance.Log(NLog.LogLevel.Error, ex, ex.Message);
            }
            return isConnected;
        }

        /// <summary>
        /// Raw bytes from the BLE dongle go first to the adapter's bglib parser; that call sits
        /// outside the try, so an exception there propagates to the code that raised the event
        /// instead of being logged.
        /// </summary>
        private void SerialComManager_ProcessBTRawDataEvent(object sender, RawDataEventArgs e)
        {
            ((BLEConnectionAdapter)ConnectionAdapter).bglib.Parse(e.BytData);

            try
            {
                // A first byte of 0x80, or a 0x00 first byte with 0x80 at index 7 in a packet
                // longer than 7 bytes, marks data as received and sets the adapter's wait handle.
                // The length test keeps index 7 in range; an empty packet throws at index 0, and
                // that exception is logged.
                if (e.BytData[0] == 0x80 || (e.BytData.Length > 7 && e.BytData[7] == 0x80 && e.BytData[0] == 0x00)) //above 08 length check purpose
                {
                    ((BLEConnectionAdapter)ConnectionAdapter)._blnIsBLEDataReceived = true;
                    ((BLEConnectionAdapter)ConnectionAdapter)._waitHandle.Set(); //ManualResetEvent true
                }

                // Attribute data collected by bglib is copied out with ToArray and passed to
                // ATTClientAttributeValueEvent, together with the connection handle, attribute
                // handle and event flag. The buffer is cleared afterwards so the same bytes are
                // not delivered twice.
                if (((BLEConnectionAdapter)ConnectionAdapter).bglib.rcvdData.Any())
                {
                    ((BLEConnectionAdapter)ConnectionAdapter).ATTClientAttributeValueEvent(((BLEConnectionAdapter)ConnectionAdapter).connection_handle,
                    new Fieldbus.Communication.BLE.Events.ATTClient.AttributeValueEventArgs(((BLEConnectionAdapter)ConnectionAdapter).connection_handle, ((BLEConnectionAdapter)ConnectionAdapter).bglib.att_Handle,  ((BLEConnectionAdapter)ConnectionAdapter).bglib.eventFlag, ((BLEConnectionAdapter)ConnectionAdapter).bglib.rcvdData.ToArray()));

                    ((BLEConnectionAdapter)ConnectionAdapter).bglib.rcvdData.Clear();
                }
            }
            catch(Exception ex)
            {
                Log.Instance.Log(NLog.LogLevel.Error, ex, ex.Message);
            }
        }

        /// <summary>
        /// To reconnect with Serial device Bluetooth.
        /// </summary>
        /// <param name="strPortName">Bluetooth port.</param>
        /// <returns></returns>

        public bool ReConnect(String strPortName)
        {
            bool isConnected = false;

            try
            {
                ConnectedCOMPort = strPortName;

                // Reuses the adapter already held in ConnectionAdapter; without one the call
                // throws, the exception is logged and false is returned. No event handlers are
                // subscribed here, so reply handling depends on an earlier Connect on the same
                // adapter.
                isConnected = ConnectionAdapter.ReConnect(ConnectedCOMPort);
                IsConnected = isConnected;
                _dataStructure = new ParseDataStructure();

            }
            catch (Exception ex)
            {
                Log.Instance.Log(NLog.LogLevel.Error, ex, ex.Message);
            }
            return isConnected;
        }
        #endregion

        #region Methods

        /// <summary>
        /// To send ACK or NACK for received response frame.
        /// </summary>
        /// <param name="sender">sender object.</param>
        /// <param name="args">event args.</param>
        private void ConnectionAdapter_SendAckNackOrNextFrameEvent(object sender, RawDataEventArgs args)
        {
            try
            {
                var data = args.BytData;
                // By default the adapter is told to keep waiting; only a single-EOQ reply or a
                // malformed frame clears the flag below.
                ConnectionAdapter.IsWaitForNextResp = true;
                var blnStartFlag = data[0].Equals(_dataFrame.SOF);

                // A frame counts as well formed here only by its first and last bytes matching SOF
                // and EOF; the CRCs are checked in ProcessBufferData, not here.
                if (data[0].Equals(_dataFrame.SOF) && data[data.Length - 1].Equals(_dataFrame.EOF))
                {
                    // Byte 3 is the EOQ field, after the start, session and command bytes. A
                    // Multiple value means more frames follow for this reply, so the host sends
                    // ACK and keeps waiting.
                    if (data[3].Equals(Convert.ToByte(EOQ.Multiple)))
                    {
                        ConnectionAdapter.SendACKCommand();
                    }
                    else
                    {
                        //// Common check for single and multiple responses
                        ConnectionAdapter.IsWaitForNextResp = false;
                        // A single-EOQ reply ends the exchange for the current frame: the answered
                        // frame is dropped from the head of the cache and the next queued frame,
                        // if any, is sent. With an empty cache nothing more is sent, which is how
                        // a one-frame command ends.
                        if(_lstMultipleFramesCache.Count > 0)
                        {
                            _lstMultipleFramesCache.RemoveAt(0);
                            SendMultipleDataFrames();
                        }
                    }
                }
                else
                {
                    ConnectionAdapter.IsWaitForNextResp = false;

                    // The NACK carries 4 when the start byte matched, so only the end byte was
                    // wrong, and 5 when the start byte itself was wrong. ObjToArray turns the code
                    // into two bytes, big-endian on little-endian machines, so 4 becomes 0x00
                    // 0x04.
                    var intErrorCode = blnStartFlag ? 4 : 5;
                    ConnectionAdapter.ErrorCodeBytes = ObjToArray(Convert.ToUInt16(intErrorCode));
                    ConnectionAdapter.SendNACKCommand();
                }
            }
            catch (Exception ex)
            {
                Log.Instance.Log(NLog.LogLevel.Error, ex, ex.Message);
            }
        }

        /// <summary>
        /// To parse received response.
        /// </summary>
        /// <param name="sender">sender object.</param>
        /// <param name="args">event args.</param>
        private void ConnectionAdapter_ProcessRawDataEvent(object sender, RawDataEventArgs args)
        {
            // The stream is held in its own variable so the finally block can dispose it if
            // creating the reader fails. Once the reader wraps it, the variable is cleared so
            // finally does not dispose the stream the reader is using.
            MemoryStream responseStream = null;

            try
            {
                responseStream = new MemoryStream(args.BytData);
                //// To dispose Stream object.
                using (BinaryReaderWrapper binaryData = new BinaryReaderWrapper(responseStream))
                {
                    responseStream = null;
                    // Dispatcher.Invoke at Send priority runs ProcessBufferData synchronously on
                    // the UI thread. This handler therefore blocks until parsing and any
                    // UpdateData events finish, and the reader stays open for the whole parse.
                    Application.Current.Dispatcher.Invoke(new ParseDataDelegate(ProcessBufferData), DispatcherPriority.Send, binaryData);
                }
            }
            catch (Exception ex)
            {
                Log.Instance.Log(NLog.LogLevel.Error, ex, ex.Message);
            }
            finally
            {
                if (responseStream != null)
                {
                    responseStream.Dispose();
                }
            }
        }

        /// <summary>
        /// Length field from the last ReadIODDFileInfo header; ParseManageIODDResponseData takes no
        /// length parameter and reads it from here after the header has been consumed.
        /// </summary>
        private int ReadIODDFileDataLength = 0;
        /// <summary>
        /// To process buffered data.
        /// </summary>
        /// <param name="binaryData">reader over the received bytes.</param>
        private object ProcessBufferData(BinaryReaderWrapper binaryData)
        {
            // A null reader or a null stream returns null without parsing anything.
            if (binaryData == null || binaryData.BaseStream == null)
            {
                return null;
            }

            // One buffer may hold several frames back to back; each pass reads one frame. The loop
            // ends when the stream is fully consumed or when a directly handled command returns.
            while (binaryData.BaseStream.Length != binaryData.BaseStream.Position)
            {
                try
                {
                    var startPosition = binaryData.BaseStream.Position;
                    byte SOF = binaryData.ReadByte();

                    int responseDataLength;

                    // Header order read here: start byte, session byte, command byte, EOQ byte,
                    // then a two-byte length.
                    byte sessionID = binaryData.ReadByte();
                    var cmdID = (CMDID)binaryData.ReadByte();
                    byte EOQ = binaryData.ReadByte();
                    if (cmdID != CMDID.ReadIODDFileInfo)
                    {
                        responseDataLength = binaryData.ReadUInt16();
                    }
                    else
                    {
                        // Both branches read the length the same way; for ReadIODDFileInfo it is
                        // also kept in ReadIODDFileDataLength for ParseManageIODDResponseData.
                        ReadIODDFileDataLength = 0;
                        responseDataLength = binaryData.ReadUInt16();
                        ReadIODDFileDataLength = responseDataLength;
                    }

                    var endPosition = binaryData.BaseStream.Position;

                    //// To capture complete content.
                    binaryData.BaseStream.Position = startPosition;
                    // The reader goes back to the frame start and reads the six header bytes
                    // again, so the CRC8 covers exactly what was received; the position then sits
                    // on the received header CRC.
                    byte[] headerBytes = binaryData.ReadBytes(Convert.ToInt32(endPosition - startPosition));
                    //// To Calculate header CRC.
                    byte headerCRC = CalculateHeaderCRC(headerBytes.ToList());
                    //// To read the received Header CRC.
                    byte receivedHeaderCRC = binaryData.ReadByte();

                    // On a mismatch nothing else of the frame is consumed, so the next pass treats
                    // the byte after the header CRC as the start of a new frame.
                    if (headerCRC == receivedHeaderCRC)
                    {
                        // These commands are handled before the session check and return at once:
                        // they are accepted under any session id, and any bytes after them in the
                        // same buffer are not read. Each of these parsers raises its own
                        // UpdateData.
                        if (cmdID.Equals(CMDID.SESSION_ID_REQUEST))
                        {
                            //// Fetch Session ID when COM is connected. 
                            //// Session ID will be as 0. Only when COM is connected and data are fetched.
                            return ParseSessionID(binaryData);
                        }
                        else if (cmdID.Equals(CMDID.MODSPEC_REQUEST))
                        {
                            return ParseModSpecData(binaryData, ref responseDataLength);
                        }
                        else if (cmdID.Equals(CMDID.SERIALNUM_REQUEST))
                        {
                            return ParseSerialNumData(binaryData, ref responseDataLength);
                        }
                        else if (cmdID.Equals(CMDID.READ_STATIONNAME_PARAM))
                        {
                            return ParseStationName(binaryData, ref responseDataLength);
                        }
                        else if (cmdID.Equals(CMDID.DATABASE_VERSION))
                        {
                            return ParseDatabaseVersion(binaryData, ref responseDataLength);
                        }
                        else if (cmdID.Equals(CMDID.WEB_VERSION))
                        {
                            return ParseWebVersion(binaryData, ref responseDataLength);
                        }
                        else if (cmdID.Equals(CMDID.READ_IODD_FILENAME_ASSOCIATED))
                        {
                            return ParseIODDFileName(binaryData, ref responseDataLength);
                        }
                        else if (sessionID.Equals(ParseDataStructure.SessionID))
                        {
                            ////// Payload CRC.
                            uint dataCRC = HALCRC.Calculate(binaryData.ReadBytes(responseDataLength));

                            //// Fetch the received Data CRC bytes.
                            uint receivedDataCRC = responseDataLength > 0 ? binaryData.ReadUInt32() : dataCRC;

                            // Frames whose session byte differs from ParseDataStructure.SessionID
                            // never reach this test, and their payload is then read as the next
                            // header. For a zero length no CRC is on the wire, so the received
                            // value was set equal to the computed one and the test passes.
                            if (dataCRC == receivedDataCRC)
                            {
                                // After the check, the reader steps back over payload and CRC to
                                // the payload start; a 10-byte payload rewinds 10 + 4 = 14 bytes.
                                // With length 0 nothing was read, so the position stays where it
                                // is.
                                binaryData.BaseStream.Position = responseDataLength > 0 ?
                                    (binaryData.BaseStream.Position - (responseDataLength + _intDataCRCBytes)) : binaryData.BaseStream.Position;

                                ////// Payload Bytes
                                if (cmdID == CMDID.GET_IOLINK_EVENTS)
                                {
                                    // Event-log replies start with a 2-byte instance and a 1-byte
                                    // record count. That count of 7-byte records, not the byte
                                    // length, bounds the parse loop, and a count of 0 skips parsing.
                                    Common.Common.Constants.IOLinkInstanceNumber = binaryData.ReadUInt16();
                                    // A count byte of 3 gives readCount 21, so records are parsed
                                    // until 21 bytes are accounted for; the three prefix bytes
                                    // read above are not part of readCount.
                                    int readCount = binaryData.ReadByte() * 7;
                                    if (readCount > 0)
                                    {
                                        ParseDataReceived(ref binaryData, ref cmdID, ref readCount);
                                    }
                                }
                                else
                                {
                                    ParseDataReceived(ref binaryData, ref cmdID, ref responseDataLength);
                                }

                                // Steps over the data CRC checked above. A zero-length frame has
                                // none, matching the senders, which append a data CRC only for a
                                // non-empty payload.
                                if(responseDataLength > 0)
                                binaryData.ReadUInt32();

                                // The end byte is read to step past the frame, so the next pass
                                // starts on the following frame's start byte.
                                byte EOF = binaryData.ReadByte();



                                // Objects from all frames in this buffer are converted and raised
                                // together, only after the last byte is consumed; a buffer holding
                                // two parsed frames yields one update that carries the objects of
                                // both.
                                if (binaryData.BaseStream.Length == binaryData.BaseStream.Position)
                                {
                                    ////// If EOF (End of Frame) bytes is proper and after parsing all responses, then only raise event to update UI.

                                    DataEventArgs args = _dataStructure.ParseData(_lstPayload);

                                    _lstPayload.Clear();

                                    UpdateData(args);
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // An exception in one frame is logged, and the loop continues from wherever
                    // the reader stopped.
                    Log.Instance.Log(NLog.LogLevel.Error, ex, ex.Message);
                }
            }

            return _lstPayload;
        }
        /// <summary>
        /// Parses one file-header record: a four-byte flag where nonzero means available, the
        /// device id, the vendor id and a 256-character name. The index jumps by the whole
        /// datalength, so ParseDataReceived calls this once per payload; if a read throws, the
        /// index is returned unchanged.
        /// </summary>
        private int ParseIODDFileHeaders(BinaryReaderWrapper binaryData, ref int datalength, ref int index)
        {
            try
            {
                string expectedExtension = ".xml";
                FileHeaderInfo fileHeaderInfo = new FileHeaderInfo();
                uint response = binaryData.ReadUInt32();
                fileHeaderInfo.FileAvailable = response != 0;
                fileHeaderInfo.DeviceID = binaryData.ReadUInt32();
                fileHeaderInfo.VendorID = binaryData.ReadUInt32();
                var fileName = new string(binaryData.ReadChars(256));

                if (!string.IsNullOrEmpty(fileName))
                {
                    // The name is cut right after its first ".xml", NULs become spaces and the
                    // outer spaces are trimmed, so "dev.xml\0\0ab" gives "dev.xml". A name without
                    // ".xml" keeps all its text. The string is empty only when no characters could
                    // be read, and then FileName stays unset.
                    int extensionPosition = fileName.IndexOf(expectedExtension);
                    string clipped = extensionPosition < 0 ? fileName : fileName.Substring(0, extensionPosition) + (expectedExtension);
                    fileHeaderInfo.FileName = clipped.Replace('\0', ' ').Trim();
                }

                index = index + datalength;
                _lstPayload.Add(fileHeaderInfo);

            }
            catch (Exception ex)
            {

                Log.Instance.Log(NLog.LogLevel.Error, ex);
            }
            return index;
        }
        /// <summary>
        /// The whole payload is read at once: byte 0 is ACK or NACK, and on ACK byte 1 is the
        /// device mode and byte 2 the source type. Enum.TryParse on a byte's decimal text maps its
        /// numeric value to the enum. The index grows by 3 on ACK and by 1 otherwise, whatever
        /// length was read, so a 3-byte ACK payload ends the dispatch loop after one call.
        /// </summary>
        private int ParseDeviceModeData(ref BinaryReaderWrapper binaryData, ref int index, ref int dataLength)
        {
            try
            {
                // A new list replaces _lstPayload, so objects parsed from earlier frames in the
                // same buffer are dropped and only this response reaches ParseData.
                _lstPayload = new List<object>();
                DeviceModeResponseFrame deviceModeResponse = new DeviceModeResponseFrame();
                byte[] statusBytes = binaryData.ReadBytes(dataLength);
                SOURCETYPE deviceSourceType = SOURCETYPE.Invalid;
                DEVICEMODE deviceMode = DEVICEMODE.none;
                // An empty payload still adds a response, with default fields, and leaves the
                // index unchanged.
                if (statusBytes.Count() > 0)
                {
                    ACKNACK ackNack;
                    Enum.TryParse<ACKNACK>(statusBytes[0].ToString(), out ackNack);
                    deviceModeResponse.AckOrNack = ackNack;
                    if (ackNack == ACKNACK.ACK)
                    {
                        Enum.TryParse<SOURCETYPE>(statusBytes[2].ToString(), out deviceSourceType);
                        Enum.TryParse<DEVICEMODE>(statusBytes[1].ToString(), out deviceMode);
                        index = index + 3;
                        deviceModeResponse.DeviceSourceType = deviceSourceType;
                        deviceModeResponse.DeviceMode = deviceMode;
                    }
                    else
                    {
                        index = index + 1;
                    }
                }
                _lstPayload.Add(deviceModeResponse);
            }
            catch (Exception ex)
            {

                Log.Instance.Log(NLog.LogLevel.Error, ex, ex.Message);
            }
            return index;
        }
        /// <summary>
        /// Keeps the payload as raw bytes; the index grows by the bytes actually read, which is
        /// fewer than dataLength only when the stream ends first.
        /// </summary>
        private void ParseLogsUserActionData(ref BinaryReaderWrapper binaryData, ref int dataLength, ref int index)
        {
            try
            {
                int originalIndex = Convert.ToInt32(binaryData.BaseStream.Position);
                LogsUserActionDataResponse logsUserActionData = new LogsUserActionDataResponse();
                logsUserActionData.BytUserActionData = binaryData.ReadBytes(dataLength);
                index = index + ((int)binaryData.BaseStream.Position - originalIndex);
                _lstPayload.Add(logsUserActionData);
            }
            catch (Exception ex)
            {

                Log.Instance.Log(NLog.LogLevel.Error, ex, ex.Message);
            }
        }
        /// <summary>
        /// The serial number goes out only through UpdateData, as ASCII text and as the raw bytes;
        /// ASCII decoding turns any byte above 0x7F into '?', so only the raw bytes keep such
        /// values.
        /// </summary>
        private object ParseSerialNumData(BinaryReaderWrapper binaryData, ref int dataLength)
        {
            try
            {
                var serialNumBytes = binaryData.ReadBytes(dataLength);

                string strSerialNum = Encoding.ASCII.GetString(serialNumBytes, 0, serialNumBytes.Length);

                UpdateData(new DataEventArgs() { SerialNum = strSerialNum, SerialNumBytes = serialNumBytes });
            }
            catch (Exception ex)
            {

                Log.Instance.Log(NLog.LogLevel.Error, ex, ex.Message);
            }

            return null;
        }

        /// <summary>
        /// The payload is decoded as ASCII and raised as StationName; nothing is added to
        /// _lstPayload.
        /// </summary>
        private object ParseStationName(BinaryReaderWrapper binaryData, ref int dataLength)
        {
            try
            {
                var stationNameBytes = binaryData.ReadBytes(dataLength);

                string strStationName = Encoding.ASCII.GetString(stationNameBytes, 0, stationNameBytes.Length);

                UpdateData (new DataEventArgs() { StationName = strStationName});

            }
            catch (Exception ex)
            {

                Log.Instance.Log(NLog.LogLevel.Error, ex, ex.Message);
            }
            return null;
        }

        /// <summary>
        /// To parse NACK response.
        /// </summary>
        /// <param name="index">offset to read from current index.</param>
        private void ParseNACKResponseData(ref BinaryReaderWrapper binaryData, ref CMDID cmdID, ref int dataLength)
        {
            // Builds one ACK/NACK result per call; ParseDataReceived then adds the whole
            // dataLength to its index, so one call covers the whole payload.
            try
            {
                ACKNACKResponseFrame ackOrNack = new ACKNACKResponseFrame();
                ackOrNack.CmdId = cmdID;

                if (ackOrNack.CmdId == CMDID.NACK)
                {
                    // A NACK payload is a big-endian error code: the bytes are reversed on
                    // little-endian machines before ToInt16, so 0x00 0x05 gives 5. With fewer than
                    // two bytes ToInt16 throws, the exception is logged and nothing is added.
                    var bytsErrorCode = binaryData.ReadBytes(dataLength);
                    if (BitConverter.IsLittleEndian)
                    {
                        Array.Reverse(bytsErrorCode);
                    }
                    ackOrNack.ErrorCode = BitConverter.ToInt16(bytsErrorCode, 0);
                }
                else if (ackOrNack.CmdId == CMDID.SessionStart)
                {
                    // SessionStart carries a progress count, plus a module location when the
                    // payload has more than one byte; SessionEnd carries only the count. ACK,
                    // ABORT and the log-print command read no payload and record only the command
                    // id.
                    ackOrNack.ProgressCount = binaryData.ReadByte();
                    if (dataLength > 1)
                    {
                        ackOrNack.ModuleLocation = binaryData.ReadByte();
                    }
                }
                else if (ackOrNack.CmdId == CMDID.SessionEnd)
                {
                    ackOrNack.ProgressCount = binaryData.ReadByte();
                }

                _lstPayload.Add(ackOrNack);
            }
            catch (Exception ex)
            {
                Log.Instance.Log(NLog.LogLevel.Error, ex, ex.Message);
            }
        }
        /// <summary>
        /// Dispatches by command id and repeats while index &lt; dataLength, so each parser must
        /// report the bytes it consumed through index. A call that leaves index unchanged makes the
        /// loop call it again at the current stream position. The body always runs once, even for a
        /// zero length.
        /// </summary>
        private void ParseDataReceived(ref BinaryReaderWrapper binaryData, ref CMDID cmdID, ref int dataLength)
        {
            int index = 0;
            try
            {
                do
                {
                    switch (cmdID)
                    {
                        case CMDID.DEVICEMODE_REQUEST:
                        case CMDID.DEVICEMODE_RELEASE:
                            index = ParseDeviceModeData(ref binaryData, ref index, ref dataLength);
                            break;
                        case CMDID.PARAM_WRITE_REQUEST:
                            index = ParseWriteResponse(ref binaryData, ref index);
                            break;
                        case CMDID.PARAM_READ_REQUEST:
                        case CMDID.ALL_PARAM_READ_REQUEST:
                            index = ParseParamReadResponse(ref binaryData, ref index);
                            break;
                        case CMDID.NACK: case CMDID.ACK:
                        case CMDID.APP_MSG_LOG_PRINT_EN_CMD:
                        case CMDID.SessionStart:
                        case CMDID.SessionEnd:
                        case CMDID.ABORT:
                            ParseNACKResponseData(ref binaryData, ref cmdID, ref dataLength);
                            // The whole payload counts as consumed, whatever the parser read, so
                            // these commands end the loop after one call.
                            index = index + dataLength;
                            break;
                        case CMDID.LOG_READ_REQUEST:
                            ParseLogsResponseData(ref binaryData, ref index,ref dataLength);
                            break;
                        case CMDID.READ_IODD_PARAM:
                            index = ParseIODDParamReadResponse(ref binaryData, ref index);
                            break;
                        case CMDID.Read_AllFileNames:
                            index = ParseIODDFileHeaders(binaryData, ref dataLength, ref index);
                            break;
                        case CMDID.ReadIODDFileInfo:
                            ParseManageIODDResponseData(ref binaryData, ref index);
                            break;
                        case CMDID.Read_IODD:
                        case CMDID.Read_DeviceImage:
                        case CMDID.Read_VendorImage:
                            ParseIODDResponseData(ref binaryData, ref index, ref dataLength);
                            break;

                        case CMDID.WRITE_IODD_PARAM:
                            // The return value is not assigned here; the ref parameter has already
                            // updated index.
                            ParseWriteIODDResponse(ref binaryData, ref index);
                            break;
                        case CMDID.READ_SYSTEMTIME:
                            ParseSystemTime(ref binaryData, ref index);
                            break;
                        case CMDID.GETMOREIOLINKINFO:
                        case CMDID.WrIOLinkMorInformationParam:
                            ParseIOLinkMoreParameters(ref binaryData, ref index);
                            break;
                        case CMDID.GET_IOLINK_EVENTS:
                            ParseIOLinkEventResponseData(ref binaryData, ref index);
                            break;
                        case CMDID.CLEAR_IOLINK_EVENTS:
                            ParseIOLinkEventClearResponseData(ref binaryData, ref index);
                            break;
                        case CMDID.RESTORE_FACTORY_SETTINGS:
                            ParseRestore(ref binaryData, ref index);
                            break;
                        case CMDID.ADD_VENDOR_LOGO:
                            ParseVendorLogoData(ref binaryData, ref index);
                            break;
                        case CMDID.SAVE_CONFIGURATION:
                            index = ParseSaveConfigurationData(ref binaryData, ref index, ref dataLength);
                            break;
                        case CMDID.READEVENTFILE:
                            ParseLogsUserActionData(ref binaryData, ref dataLength, ref index);
                            break;
                    }
                } while (index < dataLength);
            }
            catch (Exception ex)
            {
                Log.Instance.Log(NLog.LogLevel.Error, ex, ex.Message);
            }
        }
        /// <summary>
        /// Reads the whole configuration blob as one object and advances the index by the bytes
        /// read; a zero length adds nothing and leaves the index unchanged.
        /// </summary>
        private int ParseSaveConfigurationData(ref BinaryReaderWrapper binaryData, ref int index, ref int datalength)
        {

            int beforeData = Convert.ToInt32(binaryData.BaseStream.Position);
            ReadConfigurationData readConfigData = new ReadConfigurationData();

            if (datalength > 0)
            {
                readConfigData.ConfigurationData = binaryData.ReadBytes(datalength);
                _lstPayload.Add(readConfigData);
                index = index + ((int)binaryData.BaseStream.Position - beforeData);

            }
            return index;
        }
        private int ParseIODDData(ref BinaryReaderWrapper binaryData, ref int index, ref int datalength)
        {

            int beforeData = Convert.ToInt32(binaryData.BaseStream.Position);
            IODDFileData readIODDFileData = new IODDFileData();

            if (datalength > 0)
            {
                //Read the IODD data 
                readIODDFileData.IODDData = binaryData.ReadBytes(datalength);
                _lstPayload.Add(readIODDFileData);
                index = index + ((int)binaryData.BaseStream.Position - beforeData);

            }
            return index;
        }
        /// <summary>
        /// Clears the payload gathered from earlier frames in this buffer, reads only a one-byte
        /// length and adds no object. The index grows by 1 when that byte is nonzero; a zero byte
        /// leaves it unchanged.
        /// </summary>
        private void ParseVendorLogoData(ref BinaryReaderWrapper binaryData, ref int index)
        {
            int originalIndex = Convert.ToInt32(binaryData.BaseStream.Position);
            ReadManageIODDParamDataResponseFrame readVenderlogoFileData = new ReadManageIODDParamDataResponseFrame();
            _lstPayload.Clear();

            readVenderlogoFileData.DataLengthOfParam = binaryData.ReadByte();
            if (readVenderlogoFileData.DataLengthOfParam != 0)
            {
                index = index + ((int)binaryData.BaseStream.Position - originalIndex);
            }
        }
        /// <summary>
        /// Reads five fixed 80-character text fields in order: vendor, product, hardware revision,
        /// firmware revision and application tag. The index grows by the bytes the reader consumed
        /// for all 400 characters.
        /// </summary>
        private void ParseIOLinkMoreParameters(ref BinaryReaderWrapper binaryData, ref int index)
        {
            // This wrapper sits over Stream.Null and is used only to call GetNullTerminatedString
            // on each field.
            BinaryReaderWrapper wrapper = new BinaryReaderWrapper(Stream.Null);
            int originalIndex = Convert.ToInt32(binaryData.BaseStream.Position);
            IOLinkMoreInfoParamResponse ioLinkResponse = new IOLinkMoreInfoParamResponse();
            ioLinkResponse.VendorText = wrapper.GetNullTerminatedString(new string(binaryData.ReadChars(80), 0, 80));
            ioLinkResponse.ProductText = wrapper.GetNullTerminatedString(new string(binaryData.ReadChars(80), 0, 80));
            ioLinkResponse.HardwareRevision = wrapper.GetNullTerminatedString(new string(binaryData.ReadChars(80), 0, 80));
            ioLinkResponse.FirmwareRevision = wrapper.GetNullTerminatedString(new string(binaryData.ReadChars(80), 0, 80));
            ioLinkResponse.ApplicationTag = wrapper.GetNullTerminatedString(new string(binaryData.ReadChars(80), 0, 80));
            _lstPayload.Add(ioLinkResponse);
            index = index + ((int)binaryData.BaseStream.Position - originalIndex);
        }
        /// <summary>
        /// Reads one fixed-width log record per call and splits it on '|'. In debug log mode the
        /// record is 100 characters: date, time, module, port and description. Otherwise it is 40
        /// characters: event id, date, time, port and parameter value. A 120-byte payload in normal
        /// mode takes three calls if each character is one byte.
        /// </summary>
        private void ParseLogsResponseData(ref BinaryReaderWrapper binaryData, ref int index, ref int dataLength)
        {
            int originalIndex = Convert.ToInt32(binaryData.BaseStream.Position);
            try
            {
                LogsDataResponseFrame readLogsData = new LogsDataResponseFrame();
                if (dataLength > 0)
                {
                    if (Common.Common.Constants.LogMode == (int)LogsType.Debug)
                    {
                        string str = new string(binaryData.ReadChars(100));
                        string[] strsplit = str.Split('|');
                        readLogsData.Date = strsplit[0];
                        readLogsData.Time = strsplit[1];
                        readLogsData.ModuleType = strsplit[2];
                        readLogsData.PortNum = strsplit[3];
                        string desc = strsplit[4];
                        readLogsData.Description = TerminatedString(desc);
                        _lstPayload.Add(readLogsData);
                    }
                    else
                    {
                        string str = new string(binaryData.ReadChars(40));
                        string[] strsplit = str.Split('|');
                        readLogsData.EventID = strsplit[0];
                        // Records whose event id is empty or "0000" are consumed but not added to
                        // the payload.
                        if (!string.IsNullOrEmpty(readLogsData.EventID) && readLogsData.EventID != "0000")
                        {
                            readLogsData.Date = strsplit[1];
                            readLogsData.Time = strsplit[2];
                            readLogsData.PortNum = strsplit[3];
                            string paramvalue = strsplit[4];
                            readLogsData.ParameterValue = TerminatedString(paramvalue);
                            AssignWithEventId(ref readLogsData);
                            _lstPayload.Add(readLogsData);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Instance.Log(NLog.LogLevel.Error, ex);
            }
            finally
            {
                // The index always advances by the characters read, also for a record with too
                // few separators, so the dispatch loop moves on to the next record.
                index = index + ((int)binaryData.BaseStream.Position - originalIndex);
            }
        }
        /// <summary>
        /// Reads one event record: a date-time string from ReadEpochtoString, an identifier byte
        /// and a two-byte code. The caller bounds the loop at 7 bytes per record. When the whole
        /// received buffer is exactly 7 bytes, nothing is read and the index stays unchanged.
        /// </summary>
        private void ParseIOLinkEventResponseData(ref BinaryReaderWrapper binaryData, ref int index)
        {
            int originalIndex = Convert.ToInt32(binaryData.BaseStream.Position);
            IOLinkEventsDataResponseFrame readIOLinkEventsData = new IOLinkEventsDataResponseFrame();
            if (binaryData.BaseStream.Length != 7)
            {
                readIOLinkEventsData.DateTime = binaryData.ReadEpochtoString();
                readIOLinkEventsData.Identifier = binaryData.ReadByte();
                readIOLinkEventsData.Code = binaryData.ReadUInt16();
                _lstPayload.Add(readIOLinkEventsData);
                index = index + ((int)binaryData.BaseStream.Position - originalIndex);
            }
            else
            {
                index = index + ((int)binaryData.BaseStream.Position - originalIndex);
            }
        }

        /// <summary>
        /// Reads the two-byte instance and the ACK/NACK byte; like the event parser, it reads
        /// nothing when the whole received buffer is exactly 7 bytes.
        /// </summary>
        private void ParseIOLinkEventClearResponseData(ref BinaryReaderWrapper binaryData, ref int index)
        {
            int originalIndex = Convert.ToInt32(binaryData.BaseStream.Position);
            IOLinkEventClearResponseFrame readIOLinkEventClearData = new IOLinkEventClearResponseFrame();
            if (binaryData.BaseStream.Length != 7)
            {
                readIOLinkEventClearData.Instance = binaryData.ReadUInt16();
                readIOLinkEventClearData.AckOrNack = binaryData.ReadByte();
                _lstPayload.Add(readIOLinkEventClearData);
                index = index + ((int)binaryData.BaseStream.Position - originalIndex);
            }
            else
            {
                index = index + ((int)binaryData.BaseStream.Position - originalIndex);
            }
        }

        /// <summary>
        /// Reads nothing and sets index to 75 whatever it was before, so the dispatch loop ends
        /// after this call whenever the payload length is 75 or less.
        /// </summary>
        private void ParseRestore(ref BinaryReaderWrapper binaryData, ref int index)
        {
            int offset = Convert.ToInt32(binaryData.BaseStream.Position);
            index = 75;
            ReadManageIODDParamDataResponseFrame restoreData = new ReadManageIODDParamDataResponseFrame();
            if (restoreData.DataLengthOfParam != 0)
            {
                index = index + ((int)binaryData.BaseStream.Position - offset);
            }
        }
        /// <summary>
        /// Reads the whole payload as one file chunk while the reader still has bytes; the index
        /// grows by the bytes read. A zero length or an exhausted stream adds nothing and leaves
        /// the index unchanged.
        /// </summary>
        private void ParseIODDResponseData(ref BinaryReaderWrapper binaryData, ref int index, ref int dataLength)
        {
            int originalIndex = Convert.ToInt32(binaryData.BaseStream.Position);
            IODDFileData IODDData = new IODDFileData();

            try
            {
                if (dataLength > 0 && originalIndex < binaryData.BaseStream.Length)
                {
                    IODDData.IODDData = binaryData.ReadBytes(dataLength);
                    index = index + ((int)binaryData.BaseStream.Position - originalIndex);
                    _lstPayload.Add(IODDData);
                }
            }
            catch (Exception ex)
            {
                Log.Instance.Log(NLog.LogLevel.Error, ex.Message);
            }
        }

        /// <summary>
        /// Parses an IODD file description followed by optional image and vendor-logo blocks, all
        /// at fixed offsets; the name length comes from ReadIODDFileDataLength, not from a
        /// parameter. Earlier payload in the buffer is cleared. One frame is added only if every
        /// read and every Base64 decode succeeds; an exception is logged and nothing is added.
        /// </summary>
        private void ParseManageIODDResponseData(ref BinaryReaderWrapper binaryData, ref int index)
        {
            int originalIndex = Convert.ToInt32(binaryData.BaseStream.Position);
            ReadManageIODDParamDataResponseFrame readmanageIODDFileData = new ReadManageIODDParamDataResponseFrame();
            readmanageIODDFileData.DataLengthOfParam = ReadIODDFileDataLength;
            //Read IODD Details and vender logo
            _lstPayload.Clear();

            try
            {

                if (readmanageIODDFileData.DataLengthOfParam > 0 && originalIndex < binaryData.BaseStream.Length)
                {
                    // The name is read with the header length as its character count; NULs become
                    // spaces and are not trimmed.
                    readmanageIODDFileData.IODDFileName = (new string(binaryData.ReadChars(readmanageIODDFileData.DataLengthOfParam), 0, readmanageIODDFileData.DataLengthOfParam));
                    readmanageIODDFileData.IODDFileName = readmanageIODDFileData.IODDFileName.Replace('\0', ' ');
                    // After the name come 10 skipped bytes, a length byte, 2 skipped bytes, the
                    // file size, a 64-character vendor name, then the device id and the vendor id.
                    binaryData.ReadBytes(10);
                    readmanageIODDFileData.DataLengthOfParam = binaryData.ReadByte();
                    binaryData.ReadBytes(2);
                    readmanageIODDFileData.IODDFileSize = binaryData.ReadUInt32();
                    readmanageIODDFileData.VendorName = new string(binaryData.ReadChars(64));
                    readmanageIODDFileData.VendorName = readmanageIODDFileData.VendorName.Replace('\0', ' ');
                    readmanageIODDFileData.DeviceID = binaryData.ReadUInt32();
                    readmanageIODDFileData.VendorID = binaryData.ReadUInt32();
                    // Exactly 5 bytes left means only the 4-byte data CRC and the end byte remain,
                    // so no further block follows; any other count means another block is present.
                    if (binaryData.BaseStream.Length - binaryData.BaseStream.Position != 05)
                    {
                        binaryData.ReadBytes(10);
                        readmanageIODDFileData.DataLengthOfParam = binaryData.ReadByte();
                        // A zero length byte here leads, after 7 skipped bytes, to parsing the
                        // block as a vendor logo; a nonzero byte starts the image block.
                        if (readmanageIODDFileData.DataLengthOfParam == 0)
                        {
                            binaryData.ReadBytes(7);
                            ParseVendorLogoData(binaryData, readmanageIODDFileData);
                        }
                        else
                        {
                            binaryData.ReadUInt32();
                            binaryData.ReadByte();
                            readmanageIODDFileData.ImageFileName = new string(binaryData.ReadChars(250));
                            readmanageIODDFileData.ImageFileName = readmanageIODDFileData.ImageFileName.Replace('\0', ' ');
                            binaryData.ReadBytes(11);
                            readmanageIODDFileData.DataLengthOfParam = binaryData.ReadByte();
                            binaryData.ReadBytes(6);
                            readmanageIODDFileData.ImageFileSize = binaryData.ReadUInt32();
                            binaryData.ReadUInt32();
                            // The image data arrives as Base64 text: 242 bytes come with the block
                            // header, then each chunk has 10 skipped bytes, a length byte, 1
                            // skipped byte and that many data bytes. Chunks are appended until the
                            // text reaches ImageFileSize or the stream ends, so the size counts
                            // encoded bytes; a size of 600 needs the first 242 plus chunks
                            // totalling at least 358.
                            byte[] firstFileData = binaryData.ReadBytes(242);
                            do
                            {
                                binaryData.ReadBytes(10);
                                readmanageIODDFileData.DataLengthOfParam = binaryData.ReadByte();
                                binaryData.ReadByte();
                                byte[] secondFileData = binaryData.ReadBytes(readmanageIODDFileData.DataLengthOfParam);
                                readmanageIODDFileData.FileData = Combine(firstFileData, secondFileData);
                                firstFileData = readmanageIODDFileData.FileData;
                            } while (firstFileData.Length < readmanageIODDFileData.ImageFileSize
                                && binaryData.BaseStream.Position < binaryData.BaseStream.Length);
                            // The gathered bytes are read as UTF-8 text and Base64-decoded, so
                            // FileData ends up holding the decoded image; invalid Base64 throws
                            // FormatException, which is logged, and the whole object is dropped.
                            var fileDataString = new UTF8Encoding().GetString(readmanageIODDFileData.FileData);
                            readmanageIODDFileData.FileData = Convert.FromBase64String(fileDataString);
                            // Anything beyond the final 5 CRC and end bytes is a vendor-logo
                            // block, which starts after 10 skipped bytes.
                            if (binaryData.BaseStream.Length - binaryData.BaseStream.Position != 05)
                            {
                                binaryData.ReadBytes(10);
                                ParseVendorLogoData(binaryData, readmanageIODDFileData);
                            }
                        }
                    }
                    // The index grows by everything read across all blocks.
                    index = index + ((int)binaryData.BaseStream.Position - originalIndex);
                    _lstPayload.Add(readmanageIODDFileData);
                }
            }
            catch (Exception ex)
            {
                Log.Instance.Log(NLog.LogLevel.Error, ex.Message);
            }

        }
        /// <summary>
        /// Reads a vendor-logo block into the given frame, laid out like the image block: a length
        /// byte, 5 skipped bytes, a 250-character name, 11 skipped bytes, a length byte, 6 skipped
        /// bytes, the logo size, 4 skipped bytes and 242 data bytes. Chunks then follow until the
        /// text reaches VendorLogoFileSize or the stream ends. It has no catch, so failures land in
        /// ParseManageIODDResponseData's catch.
        /// </summary>
        private void ParseVendorLogoData(BinaryReaderWrapper binaryData, ReadManageIODDParamDataResponseFrame ManageIODDData)
        {
            ManageIODDData.DataLengthOfParam = binaryData.ReadByte();
            binaryData.ReadUInt32();
            binaryData.ReadByte();
            ManageIODDData.VendorFileName = new string(binaryData.ReadChars(250));
            ManageIODDData.VendorFileName = ManageIODDData.VendorFileName.Replace('\0', ' ');
            binaryData.ReadBytes(11);
            ManageIODDData.DataLengthOfParam = binaryData.ReadByte();
            binaryData.ReadBytes(6);
            ManageIODDData.VendorLogoFileSize = binaryData.ReadUInt32();
            binaryData.ReadUInt32();
            byte[] firstFileData = binaryData.ReadBytes(242);
            do
            {
                binaryData.ReadBytes(10);
                ManageIODDData.DataLengthOfParam = binaryData.ReadByte();

                binaryData.ReadByte();
                byte[] secondFileData = binaryData.ReadBytes(ManageIODDData.DataLengthOfParam);
                ManageIODDData.VendorFileData = Combine(firstFileData, secondFileData);
                firstFileData = ManageIODDData.VendorFileData;
            } while (firstFileData.Length < ManageIODDData.VendorLogoFileSize
                && binaryData.BaseStream.Position < binaryData.BaseStream.Length);

            // Decoded like the image: UTF-8 text, then Base64, then bytes, which replace
            // VendorFileData with the decoded logo.
            var fileDataString = new UTF8Encoding().GetString(ManageIODDData.VendorFileData);
            ManageIODDData.VendorFileData = Convert.FromBase64String(fileDataString);

        }
        /// <summary>
        /// Returns a new array holding first, then second; each chunk copies everything gathered so
        /// far, so 242 + 100 bytes give a 342-byte array.
        /// </summary>
        byte[] Combine(byte[] first, byte[] second)
        {
            byte[] combined = new byte[first.Length + second.Length];
            System.Array.Copy(first, 0, combined, 0, first.Length);
            System.Array.Copy(second, 0, combined, first.Length, second.Length);
            return combined;
        }
        /// <summary>
        /// Reads one IODD parameter entry: ObjCode, Instance and RowNo at two bytes each, then
        /// ColNo and a length at one byte each, the 8 bytes of _intTRCLength. A zero length means
        /// two data bytes follow. The finally block advances by 8 plus the data bytes (12 for
        /// length 4, 10 for length 0), even when a read throws.
        /// </summary>
        private int ParseIODDParamReadResponse(ref BinaryReaderWrapper binaryData, ref int index)
        {
            int count = 0;
            try
            {
                ReadIODDParamDataResponseFrame rcvReadDataResponseFrame = new ReadIODDParamDataResponseFrame();
                rcvReadDataResponseFrame.ObjCode = binaryData.ReadUInt16();
                rcvReadDataResponseFrame.Instance = binaryData.ReadUInt16();
                rcvReadDataResponseFrame.RowNo = binaryData.ReadUInt16();
                rcvReadDataResponseFrame.ColNo = binaryData.ReadByte();
                count = binaryData.ReadByte();
                rcvReadDataResponseFrame.DataLengthOfParam = count;
                if (rcvReadDataResponseFrame.DataLengthOfParam == 0)
                {
                    byte[] resultBytes = binaryData.ReadBytes(2);
                    rcvReadDataResponseFrame.Data = resultBytes;
                    count = resultBytes.Length;
                }
                else
                {
                    rcvReadDataResponseFrame.Data = binaryData.ReadBytes(rcvReadDataResponseFrame.DataLengthOfParam);
                }
                _lstPayload.Add(rcvReadDataResponseFrame);
            }
            catch(Exception ex)
            {
                Log.Instance.Log(NLog.LogLevel.Error, ex);
            }
            finally
            {
                // The 8 entry bytes before the data, then the data bytes read.
                index = index + (_intTRCLength + count);
            }
            return index;
        }
        /// <summary>
        /// Returns the text before the first newline, or the whole string when there is none;
        /// "abc\ndef" gives "abc".
        /// </summary>
        private string TerminatedString(string data)
        {
            string TerminatedString = data;
            string[] arrString = TerminatedString.Split(new char[1] { '\n' });

            if (arrString.Length > 1)
            {
                TerminatedString = arrString[0];
            }
            return TerminatedString;
        }
        /// <summary>
        /// Looks up the record's event id in languageObject and, on a match, takes description,
        /// module and remarks from that entry. The "{P1}" placeholder is filled with the parsed
        /// parameter value unless that value is "---", so "Port {P1} on" with "2" becomes "Port 2
        /// on". Without a match, the record keeps its parsed fields.
        /// </summary>
        private void AssignWithEventId(ref LogsDataResponseFrame Logsdata)
        {
            try
            {
                var EventId = Logsdata.EventID;
                if (languageObject.Any())
                {

                    var data = languageObject.Find(x => x.ID == EventId);
                    if (data != null)
                    {
                        Logsdata.Description = data.Description;
                        Logsdata.ModuleType = data.Module;
                        Logsdata.Remarks = data.UserAction;
                        if (Logsdata.ParameterValue != "---")
                        {
                            Logsdata.Description = Logsdata.Description.Replace("{P1}", Logsdata.ParameterValue);
                        }
                    }
                }
            }
            catch (Exception ex)
            {

                Log.Instance.Log(NLog.LogLevel.Error, ex);
            }
        }
        /// <summary>
        /// To parse Param read response.
        /// </summary>
        /// <param name="index">offset to read from current index.</param>
        private int ParseParamReadResponse(ref BinaryReaderWrapper binaryData, ref int index)
        {
            try
            {
                // Each entry is ObjCode, Instance, RowNo and ColNo at two bytes each (the 8 bytes
                // of _intTRCLength), then a two-byte data length. A zero length is still followed
                // by two bytes, so the index grows by 8 + 2 + 2 = 12; otherwise it grows by 8 + 2
                // + length, 14 for a 4-byte value. A failed read leaves the index unchanged.
                ReadDataResponseFrame rcvReadDataResponseFrame = new ReadDataResponseFrame();
                rcvReadDataResponseFrame.ObjCode = binaryData.ReadUInt16();
                rcvReadDataResponseFrame.Instance = binaryData.ReadUInt16();
                rcvReadDataResponseFrame.RowNo = binaryData.ReadUInt16();
                rcvReadDataResponseFrame.ColNo = binaryData.ReadUInt16();
                rcvReadDataResponseFrame.DataLengthOfParam = binaryData.ReadUInt16();
                if (rcvReadDataResponseFrame.DataLengthOfParam == 0)
                {
                    rcvReadDataResponseFrame.Data = binaryData.ReadBytes(2);
                    index = index + (_intTRCLength + 2 + 2);
                }
                else
                {
                    rcvReadDataResponseFrame.Data = binaryData.ReadBytes(rcvReadDataResponseFrame.DataLengthOfParam);
                    index = index + (_intTRCLength + 2 + rcvReadDataResponseFrame.DataLengthOfParam);
                }
                _lstPayload.Add(rcvReadDataResponseFrame);
            }
            catch (Exception ex)
            {
                Log.Instance.Log(NLog.LogLevel.Error, ex);
            }

            return index;
        }

        /// <summary>
        /// To parse Write response.
        /// </summary>
        /// <param name="index">offset to read from current index.</param>
        private int ParseWriteResponse(ref BinaryReaderWrapper binaryData, ref int index)
        {
            try
            {
                // Each entry is ObjCode, Instance, RowNo and ColNo at two bytes each, then an
                // ACK/NACK byte; on ACK two more bytes are read into ErrorCode. The index grows by
                // 11 on ACK (8 + 1 + 2) and by 9 otherwise.
                WriteDataResponseFrame rcvWriteDataResponseFrame = new WriteDataResponseFrame()
                {
                    ObjCode = binaryData.ReadUInt16(),
                    Instance = binaryData.ReadUInt16(),
                    RowNo = binaryData.ReadUInt16(),
                    ColNo = binaryData.ReadUInt16(),
                    AckOrNack = binaryData.ReadByte()
                };

                if (rcvWriteDataResponseFrame.AckOrNack == (int)ACKNACK.ACK)
                {
                    rcvWriteDataResponseFrame.ErrorCode = binaryData.ReadBytes(2);
                    index = index + (_intTRCLength + 1 + 2);
                }
                else
                {
                    index = index + (_intTRCLength + 1);
                }
                _lstPayload.Add(rcvWriteDataResponseFrame);
            }
            catch (Exception ex)
            {
                Log.Instance.Log(NLog.LogLevel.Error, ex, ex.Message);
            }
            return index;
        }

        private int ParseWriteIODDResponse(ref BinaryReaderWrapper binaryData, ref int index)
        {
            try
            {
                // ColNo is one byte here. The index grows by _intTRCLength + 2 on ACK and by
                // _intTRCLength + 1 otherwise, which is 10 and 9 with the length set to 8.
                WriteDataResponseFrame rcvWriteDataResponseFrame = new WriteDataResponseFrame()
                {
                    ObjCode = binaryData.ReadUInt16(),
                    Instance = binaryData.ReadUInt16(),
                    RowNo = binaryData.ReadUInt16(),
                    ColNo = binaryData.ReadByte(),
                    AckOrNack = binaryData.ReadByte()
                };

                if (rcvWriteDataResponseFrame.AckOrNack == (int)ACKNACK.ACK)
                {
                    rcvWriteDataResponseFrame.ErrorCode = binaryData.ReadBytes(2);
                    index = index + (_intTRCLength + 2);
                }
                else
                {
                    index = index + (_intTRCLength + 1);
                }
                _lstPayload.Add(rcvWriteDataResponseFrame);
            }
            catch (Exception ex)
            {
                Log.Instance.Log(NLog.LogLevel.Error, ex, ex.Message);
            }
            return index;
        }

        /// <summary>
        /// To parse Session ID.
        /// </summary>

        private object ParseSessionID(BinaryReaderWrapper binaryData)
        {
            try
            {
                // The session byte is stored in ParseDataStructure.SessionID; the later requests
                // carry it, and ProcessBufferData compares incoming frames against it. The update
                // sent has an empty list, so it only signals that the session is set.
                ParseDataStructure.SessionID =binaryData.ReadByte();

                UpdateData(new DataEventArgs() { LstObjPayload = new List<ReadDataResponseFrame>() });
            }
            catch (Exception ex)
            {
                Log.Instance.Log(NLog.LogLevel.Error, ex, ex.Message);
            }
            return null;
        }
        private object ParseModSpecData(BinaryReaderWrapper binaryData, ref int dataLength)
        {
            try
            {
                // Decoded as ASCII and raised as ModSpecData; nothing is added to _lstPayload.
                var modSpecBytes = binaryData.ReadBytes(dataLength);

                string strModSpec = Encoding.ASCII.GetString(modSpecBytes, 0, modSpecBytes.Length);

                UpdateData(new DataEventArgs() { ModSpecData = strModSpec });
            }
            catch (Exception ex)
            {

                Log.Instance.Log(NLog.LogLevel.Error, ex, ex.Message);
            }

            return null;
        }
        private object ParseWebVersion(BinaryReaderWrapper binaryData, ref int dataLength)
        {
            try
            {
                // The raw version bytes are kept in ParseDataStructure.WebVersion as well as
                // raised, so they stay available after the event.
                ParseDataStructure.WebVersion = binaryData.ReadBytes(dataLength);
                UpdateData(new DataEventArgs() { Version=ParseDataStructure.WebVersion});
            }
            catch (Exception ex)
            {

                Log.Instance.Log(NLog.LogLevel.Error, ex, ex.Message);
            }

            return null;
        }
        private object ParseDatabaseVersion(BinaryReaderWrapper binaryData, ref int dataLength)
        {
            try
            {
                // Kept in ParseDataStructure.DatabaseVersion and raised through the same Version
                // property that the web-version reply uses.
                ParseDataStructure.DatabaseVersion = binaryData.ReadBytes(dataLength);
                
                UpdateData(new DataEventArgs() { Version = ParseDataStructure.DatabaseVersion });
            }
            catch (Exception ex)
            {

                Log.Instance.Log(NLog.LogLevel.Error, ex, ex.Message);
            }

            return null;
        }
        /// <summary>
        /// Reads the time as fixed-width text: one character for the hours field and one for the
        /// meridian, then two each for hour, minute, second, day and month, and four for the year,
        /// 16 characters in all. The index grows by the bytes consumed.
        /// </summary>
        private object ParseSystemTime(ref BinaryReaderWrapper binaryData, ref int index)
        {
            int originalIndex = Convert.ToInt32(binaryData.BaseStream.Position);
            try
            {
                ReadTimeDate rcvDateTime = new ReadTimeDate();
                rcvDateTime.hours = new string(binaryData.ReadChars(1));
                rcvDateTime.Meridian = new string(binaryData.ReadChars(1));
                rcvDateTime.hh = new string(binaryData.ReadChars(2));
                rcvDateTime.mm = new string(binaryData.ReadChars(2));
                rcvDateTime.ss = new string(binaryData.ReadChars(2));
                rcvDateTime.dd = new string(binaryData.ReadChars(2));
                rcvDateTime.MM = new string(binaryData.ReadChars(2));
                rcvDateTime.yyyy = new string(binaryData.ReadChars(4));
                _lstPayload.Add(rcvDateTime);
                index = index + ((int)binaryData.BaseStream.Position - originalIndex);
            }
            catch (Exception ex)
            {
                Log.Instance.Log(NLog.LogLevel.Error, ex, ex.Message);
            }
            return index;
        }
        private object ParseIODDFileName(BinaryReaderWrapper binaryData, ref int dataLength)
        {
            try
            {
                ParseDataStructure.AssociatedIODDFileName = string.Empty;
                // The raw name, NULs included, is stored in
                // ParseDataStructure.AssociatedIODDFileName; only the copy that is logged and
                // raised has NULs trimmed from both ends.
                ParseDataStructure.AssociatedIODDFileName = new string(binaryData.ReadChars(dataLength));

                string strAssociatedIODDFileName = ParseDataStructure.AssociatedIODDFileName.Trim('\0');
                
                Log.Instance.Log(NLog.LogLevel.Info, "IODD filename is:"+ strAssociatedIODDFileName);

                UpdateData(new DataEventArgs() { FileName = strAssociatedIODDFileName });
            }
            catch (Exception ex)
            {
                Log.Instance.Log(NLog.LogLevel.Error, ex, ex.Message);
            }

            return null;
        }
        #endregion Methods

        #region Method "UpdateData"
        /// <summary>
        /// To update Data to GUI.
        /// </summary>
        /// <param name="args"></param>
        public void UpdateData(DataEventArgs args)
        {
            // Items in args.LstObjPayload are merged into LstObjPayload before the event is
            // raised, so handlers already see the merged list. Topic is overwritten with
            // ActionName whatever the caller set.
            try
            {
                //// Update values in list
                if (args.LstObjPayload != null)
                {
                    foreach (var item in args.LstObjPayload)
                    {
                        GetPayloadData(item);
                    }
                }

                //// Update request handler
                args.Topic = ActionName;

                UpdateConfigData(args);

            }
            catch (Exception ex)
            {

                Log.Instance.Log(NLog.LogLevel.Error, ex, ex.Message);
            }
        }

        /// <summary>
        /// To fetch received data.
        /// </summary>
        /// <param name="objPayload">response</param>
        private void GetPayloadData(ReadDataResponseFrame objPayload)
        {
            try
            {
                if (LstObjPayload != null)
                {
                    if (LstObjPayload.Count > 0)
                    {
                        // Entries match on ConfigData type, ObjCode, Instance and ColNo; RowNo is
                        // not compared, so two results that differ only in row replace each other.
                        // Stored entries whose ConfigData is null never match.
                        int index = LstObjPayload.FindIndex(x => x.ConfigData != null && x.ConfigData.GetType() == objPayload.ConfigData.GetType()
                            && x.ObjCode == objPayload.ObjCode && x.Instance == objPayload.Instance && x.ColNo == objPayload.ColNo);

                        if (index != -1)
                        {
                            LstObjPayload[index] = objPayload;
                        }
                        else
                        {
                            LstObjPayload.Add(objPayload);
                        }
                    }
                    else
                    {
                        LstObjPayload.Add(objPayload);
                    }
                }

            }
            catch (Exception ex)
            {

                Log.Instance.Log(NLog.LogLevel.Error, ex, ex.Message);
            }
        }
        #endregion Method "UpdateData"

        #region Method "Send Command"

        #region Session ID
        /// <summary>
        /// To send session id command.
        /// </summary>
        /// <param name="cmdId">command id.</param>
        public void SendSessionIDCommand(CMDID cmdId)
        {
            try
            {
                var lstHeaderBytes = new List<byte>();
                const ushort RESPONSE_COUNT = 1;
                var _dataFrame = new DataFrame();

                _dataFrame.CID = Convert.ToByte(cmdId);
                lstHeaderBytes.Add(_dataFrame.SOF);
                // The session byte is the template's SID, not ParseDataStructure.SessionID, which
                // the reply to this request sets. The frame is header only: no payload and no data
                // CRC before the end byte.
                lstHeaderBytes.Add(_dataFrame.SID);
                lstHeaderBytes.Add(_dataFrame.CID);

                lstHeaderBytes.Add(_dataFrame.EOQ);

                lstHeaderBytes.AddRange(_dataFrame.DataLength);
                lstHeaderBytes.Add(CalculateHeaderCRC(lstHeaderBytes));

                lstHeaderBytes.Add(_dataFrame.EOF);

                // Pending multi-frame queues are emptied so that the reply to this frame does not
                // make the ack handler send a leftover frame.
                ClearRequestFrames();

                ConnectionAdapter.SendCommand(lstHeaderBytes.ToArray(), RESPONSE_COUNT);
            }
            catch (Exception ex)
            {

                Log.Instance.Log(NLog.LogLevel.Error, ex, ex.Message);
            }
        }

        /// <summary>
        /// Empties both the send queue and the unanswered cache; every single-frame sender calls it
        /// before sending.
        /// </summary>
        private void ClearRequestFrames()
        {
            _lstMultipleFrames.Clear();
            _lstMultipleFramesCache.Clear();
        }
        #endregion Session ID
        /// <summary>
        /// To send device and model specific.
        /// </summary>
        /// <param name="cmdId">command id.</param>
        public void SendModelSpecCommand(CMDID cmdId)
        {
            // Header-only request stamped with the current session id.
            try
            {
                var lstHeaderBytes = new List<byte>();
                DateTime dt = DateTime.Now;
                const ushort RESPONSE_COUNT = 1;
                var _dataFrame = new DataFrame();

                _dataFrame.CID = Convert.ToByte(cmdId);

                lstHeaderBytes.Add(_dataFrame.SOF);

                lstHeaderBytes.Add(ParseDataStructure.SessionID);
                lstHeaderBytes.Add(_dataFrame.CID);

                lstHeaderBytes.Add(_dataFrame.EOQ);

                lstHeaderBytes.AddRange(_dataFrame.DataLength);
                lstHeaderBytes.Add(CalculateHeaderCRC(lstHeaderBytes));

                lstHeaderBytes.Add(_dataFrame.EOF);

                Log.Instance.Log(NLog.LogLevel.Info, "BlnIsDataReceived: " + ConnectionAdapter.BlnIsDataReceived);
                // Polls without sleeping until the adapter reports BlnIsDataReceived; it gives up
                // without sending when DisplayConnectionStatus is false or after 3000 ms. A flag
                // that turns true after 500 ms lets the frame go out at that point.
                while (ConnectionAdapter.BlnIsDataReceived == false)
                {
                    Log.Instance.Log(NLog.LogLevel.Info, "BlnIsDataReceived In Loop: " + ConnectionAdapter.BlnIsDataReceived);
                    if (!SerialConnectionAdapter.DisplayConnectionStatus)
                    {
                        return;
                    }

                    var timelapsded = DateTime.Now - dt;
                    if (timelapsded.TotalMilliseconds > 3000)
                    {
                        Log.Instance.Log(NLog.LogLevel.Info, "Bluetooth Timeout in Loop Expired");
                        return;
                    }
                }

                ClearRequestFrames();

                ConnectionAdapter.SendCommand(lstHeaderBytes.ToArray(), RESPONSE_COUNT);
            }
            catch (Exception ex)
            {

                Log.Instance.Log(NLog.LogLevel.Error, ex, ex.Message);
            }
        }
        /// <summary>
        /// Same framing and same wait as SendModelSpecCommand; only the log text differs.
        /// </summary>
        public void SendBluetoothCloseCmd(CMDID cmdId)
        {
            try
            {
                var lstHeaderBytes = new List<byte>();
                DateTime dt = DateTime.Now;
                const ushort RESPONSE_COUNT = 1;
                var _dataFrame = new DataFrame();

                _dataFrame.CID = Convert.ToByte(cmdId);

                lstHeaderBytes.Add(_dataFrame.SOF);

                lstHeaderBytes.Add(ParseDataStructure.SessionID);
                lstHeaderBytes.Add(_dataFrame.CID);

                lstHeaderBytes.Add(_dataFrame.EOQ);

                lstHeaderBytes.AddRange(_dataFrame.DataLength);
                lstHeaderBytes.Add(CalculateHeaderCRC(lstHeaderBytes));

                lstHeaderBytes.Add(_dataFrame.EOF);

                Log.Instance.Log(NLog.LogLevel.Info, "Bluetooth BlnIsDataReceived: " + ConnectionAdapter.BlnIsDataReceived);
                while (ConnectionAdapter.BlnIsDataReceived == false)
                {
                    Log.Instance.Log(NLog.LogLevel.Info, " Bluetooth BlnIsDataReceived In Loop: " + ConnectionAdapter.BlnIsDataReceived);
                    if (!SerialConnectionAdapter.DisplayConnectionStatus)
                    {
                        return;
                    }

                    var timelapsded = DateTime.Now - dt;
                    if (timelapsded.TotalMilliseconds > 3000)
                    {
                        Log.Instance.Log(NLog.LogLevel.Info, "Bluetooth Timeout in Loop Expired");
                        return;
                    }
                }

                ClearRequestFrames();
                ConnectionAdapter.SendCommand(lstHeaderBytes.ToArray(), RESPONSE_COUNT);
            }
            catch (Exception ex)
            {

                Log.Instance.Log(NLog.LogLevel.Error, ex, ex.Message);
            }

        }
        /// <summary>
        /// To send session start/stop command.
        /// </summary>
        /// <param name="cmdId">command id.</param>
        public void SendSessionStartStopTimerCommand(CMDID cmdId)
        {
            try
            {
                var lstHeaderBytes = new List<byte>();
                byte[] bytSessionOrTimer = new byte[1];
                const ushort RESPONSE_COUNT = 1;
                var _dataFrame = new DataFrame();

                _dataFrame.CID = Convert.ToByte(cmdId);

                lstHeaderBytes.Add(_dataFrame.SOF);

                lstHeaderBytes.Add(ParseDataStructure.SessionID);
                lstHeaderBytes.Add(_dataFrame.CID);

                lstHeaderBytes.Add(_dataFrame.EOQ);

                // The length field is 1, which ObjToArray writes as 0x00 0x01; the header CRC
                // follows, then the one-byte payload and its four-byte data CRC.
                lstHeaderBytes.AddRange(ObjToArray(Convert.ToUInt16(1)));
                lstHeaderBytes.Add(CalculateHeaderCRC(lstHeaderBytes));

                lstHeaderBytes.AddRange(bytSessionOrTimer);
                lstHeaderBytes.AddRange(CalculateDataCRC(bytSessionOrTimer.ToList()));

                lstHeaderBytes.Add(_dataFrame.EOF);

                ClearRequestFrames();

                ConnectionAdapter.SendCommand(lstHeaderBytes.ToArray(), RESPONSE_COUNT);
            }
            catch (Exception ex)
            {
                Log.Instance.Log(NLog.LogLevel.Error, ex, ex.Message);
            }
        }

        /// <summary>
        /// A header-only frame like SendModelSpecCommand's, but sent at once without waiting for
        /// the adapter's received flag.
        /// </summary>
        public void SendSessionActiveCommand(CMDID cmdId)
        {
            try
            {
                var lstHeaderBytes = new List<byte>();
                const ushort RESPONSE_COUNT = 1;
                var _dataFrame = new DataFrame();

                _dataFrame.CID = Convert.ToByte(cmdId);
                lstHeaderBytes.Add(_dataFrame.SOF);

                lstHeaderBytes.Add(ParseDataStructure.SessionID);
                lstHeaderBytes.Add(_dataFrame.CID);

                lstHeaderBytes.Add(_dataFrame.EOQ);

                lstHeaderBytes.AddRange(_dataFrame.DataLength);
                lstHeaderBytes.Add(CalculateHeaderCRC(lstHeaderBytes));

                lstHeaderBytes.Add(_dataFrame.EOF);

                ClearRequestFrames();


                ConnectionAdapter.SendCommand(lstHeaderBytes.ToArray(), RESPONSE_COUNT);

            }
            catch (Exception ex)
            {
                Log.Instance.Log(NLog.LogLevel.Error, ex, ex.Message);
            }
        }

        /// <summary>
        /// To calculate header CRC.
        /// </summary>
        /// <param name="lstHeaderBytes">list of bytes.</param>
        /// <returns>CRC in bytes.</returns>

        private byte CalculateHeaderCRC(List<byte> lstHeaderBytes)
        {
            // CRC8 over the header bytes gathered so far. Senders call it right after adding the
            // length, and ProcessBufferData calls it on the six received header bytes, so both
            // sides cover the same bytes.
            return HALCRC.CalculateCRC8(lstHeaderBytes.ToArray());
        }

        private byte[] CalculateDataCRC(List<byte> lstDataBytes)
        {
            // HALCRC.Calculate yields a 32-bit value, which ObjToArray turns into four bytes,
            // big-endian on little-endian machines; ProcessBufferData reads it back with
            // ReadUInt32 after the payload.
            return ObjToArray(HALCRC.Calculate(lstDataBytes.ToArray()));
        }
        /// <summary>
        /// To send IODD information
        /// </summary>
        /// <param name="cmdId">command id.</param>
        /// <param name="instance">instance no.</param>
        public void SendIODDInformationCommand(short instance, CMDID cmdId)
        {
            try
            {
                int payloadLength = 2;
                const ushort RESPONSE_COUNT = 1;
                // The length field is the element count of this two-byte array from BitConverter,
                // which matches the two-byte instance payload.
                byte[] bytesDataLength = BitConverter.GetBytes((short)payloadLength);
                byte[] bytInstance = BitConverter.GetBytes(instance);
                var lstHeaderBytes = new List<byte>();
                DataFrame _dataFrame = new DataFrame();
                lstHeaderBytes.Add(_dataFrame.SOF);
                lstHeaderBytes.Add(ParseDataStructure.SessionID);
                lstHeaderBytes.Add(Convert.ToByte(cmdId));
                lstHeaderBytes.Add(this._dataFrame.EOQ);

                lstHeaderBytes.AddRange(ObjToArray(Convert.ToUInt16(bytesDataLength.Length)));
                lstHeaderBytes.Add(CalculateHeaderCRC(lstHeaderBytes));
                // BitConverter gives the instance in machine order; reversing makes it big-endian
                // on little-endian machines, so 0x0102 goes out as 0x01 0x02, and the data CRC is
                // computed over the same reversed bytes.
                lstHeaderBytes.AddRange(bytInstance.Reverse());
                lstHeaderBytes.AddRange(CalculateDataCRC((bytInstance.Reverse()).ToList()));
                lstHeaderBytes.Add(this._dataFrame.EOF);


                ClearRequestFrames();
                ConnectionAdapter.SendCommand(lstHeaderBytes.ToArray(), RESPONSE_COUNT);
            }
            catch (Exception ex)
            {
                Log.Instance.Log(NLog.LogLevel.Error, ex, ex.Message);
            }
        }
        /// <summary>
        /// Packs TRCs in order into frames of at most 255 payload bytes and 10 TRCs; a TRC that
        /// would cross either limit starts the next frame. TRCs of 100, 100 and 100 bytes give
        /// frames of 200 and 100, and 12 TRCs of 8 bytes give frames of 10 and 2 TRCs. Every frame
        /// but the last has EOQ Multiple.
        /// </summary>
        private void AddMultipleWriteDataFrame(CMDID cmdId, List<byte[]> lstTRCs)
        {
            try
            {
                // While this flag is set, the read-frame builders give up their work; it is set
                // false again once all frames are queued.
                BlnInProgress = true;
                _lstMultipleFrames.Clear();
                _lstMultipleFramesCache.Clear();
                var lstHeaderBytes = new List<byte>();
                var lstDataBytes = new List<byte>();
                var lstBytes = new List<byte[]>();

                #region
                //// Size of the response is 255 Bytes. 
                //// constructing multiple data frames of at most 255 bytes and 10 TRCs.

                int maxRespSize = 255;
                int dataBytesCnt = 0;
                int trcCount = 0;
                foreach (var trc in lstTRCs)
                {
                    trcCount++;
                    dataBytesCnt += trc.Length;
                    if (dataBytesCnt <= maxRespSize && trcCount <= 10)
                    {
                        lstDataBytes.AddRange(trc);
                    }
                    else
                    {
                        lstBytes.Add(lstDataBytes.ToArray());
                        lstDataBytes.Clear();
                        lstDataBytes.AddRange(trc);
                        dataBytesCnt = trc.Length;
                        trcCount = 1;
                    }
                }

                if (lstDataBytes.Any())
                {
                    lstBytes.Add(lstDataBytes.ToArray());
                    lstDataBytes.Clear();
                }


                for (int j = 0; j < lstBytes.Count; j++)
                {
                    var eoq = j == (lstBytes.Count - 1) ? Convert.ToByte(EOQ.Single) : Convert.ToByte(EOQ.Multiple);

                    DataFrame _dataFrame = new DataFrame();
                    
                    ////// Header bytes
                    lstHeaderBytes.Add(_dataFrame.SOF);

                    lstHeaderBytes.Add(ParseDataStructure.SessionID);
                    lstHeaderBytes.Add(Convert.ToByte(cmdId));

                    lstHeaderBytes.Add(eoq);

                    _dataFrame.DataLength = ObjToArray(Convert.ToInt16(lstBytes[j].Count()));
                    lstHeaderBytes.AddRange(_dataFrame.DataLength);
                    lstHeaderBytes.Add(CalculateHeaderCRC(lstHeaderBytes));

                    lstHeaderBytes.AddRange(lstBytes[j]);

                    lstHeaderBytes.AddRange(CalculateDataCRC(lstBytes[j].ToList()));

                    ////// Since there can be more than one response, clear the bytes after appending upto EOF to lstHeaderBytes.
                    lstHeaderBytes.Add(_dataFrame.EOF);

                    // Each frame goes into both lists: the send queue, and the cache the ack
                    // handler uses to advance the chain.
                    _lstMultipleFrames.Add(lstHeaderBytes.ToArray());
                    _lstMultipleFramesCache.Add(lstHeaderBytes.ToArray());
                    lstHeaderBytes.Clear();
                }
                #endregion
                BlnInProgress = false;
            }
            catch (Exception ex)
            {

                Log.Instance.Log(NLog.LogLevel.Error, ex, ex.Message);
            }
        }
        /// <summary>
        /// Only PARAM_WRITE_REQUEST is handled; any other command id returns without sending. After
        /// the usual wait of up to 3000 ms for the received flag, all frames are built and the
        /// first is sent, and the ack handler sends the rest. The list passed by ref is not
        /// changed.
        /// </summary>
        public void SendWriteCommand(ref List<byte[]> lstTRCs, CMDID cmdId)
        {
            try
            {
                var dt = DateTime.Now;
                if (cmdId == CMDID.PARAM_WRITE_REQUEST)
                {
                    while (ConnectionAdapter.BlnIsDataReceived == false)
                    {
                        if (!SerialConnectionAdapter.DisplayConnectionStatus)
                        {
                            return;
                        }

                        var timespan = DateTime.Now - dt;
                        if (timespan.TotalMilliseconds > 3000)
                        {
                            Log.Instance.Log(NLog.LogLevel.Info, "Bluetooth Timeout in Loop Expired");
                            return;
                        }
                    }

                    if (SerialConnectionAdapter.DisplayConnectionStatus)
                    {
                        AddMultipleWriteDataFrame(cmdId, lstTRCs);

                        SendMultipleDataFrames();
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Instance.Log(NLog.LogLevel.Error, ex, ex.Message);
            }
        }
        /// <summary>
        /// Splits the request into frames of lstBytes.Count / paramCount bytes each and starts
        /// sending; 40 bytes and 5 parameters give five 8-byte frames. paramCount must not be zero:
        /// the division throws and, with no catch in this method, the exception reaches the caller.
        /// </summary>
        public void SendReadAllCommand(ref List<byte> lstBytes, CMDID cmdId,int paramCount)
        {
            var lstCommunicationBytes = lstBytes.ToArray();
            List<byte> lstResponseBytes = new List<byte>();
            DateTime starttime = DateTime.Now;
            while (ConnectionAdapter.BlnIsDataReceived == false)
            {
                if (!SerialConnectionAdapter.DisplayConnectionStatus)
                {
                    return;
                }

                var timelaspsed = DateTime.Now - starttime;
                if (timelaspsed.TotalMilliseconds > 3000)
                {
                    Log.Instance.Log(NLog.LogLevel.Info, "Bluetooth Timeout in Loop Expired");
                    return;
                }

                // GETMOREIOLINKINFO leaves the wait after the first checks, so it is sent without
                // waiting for the received flag.
                if (cmdId == CMDID.GETMOREIOLINKINFO)
                    break;
            }

            var dataSize = lstBytes.Count / paramCount;
            lstResponseBytes = new List<byte>();
            //send multiple frames
            AddMultipleDataFrameForReadIODD(cmdId, lstCommunicationBytes, ref lstResponseBytes, dataSize);

            SendMultipleDataFrames();
        }
        /// <summary>
        /// Every frame is a single-EOQ frame whose length field is xferCount. When BlnInProgress is
        /// set, both lists are emptied and nothing from this call is queued.
        /// </summary>
        private void AddMultipleDataFrameForReadIODD(CMDID cmdId, byte[] lstTRCs, ref List<byte> temp, int dataSize)
        {
            try
            {
                _lstMultipleFrames.Clear();
                _lstMultipleFramesCache.Clear();

                ushort xferCount = (ushort)dataSize;
                int index = 0;
                while (index < lstTRCs.Length)
                {
                    var _dataFrame = new DataFrame();
                    temp.Add(_dataFrame.SOF);
                    temp.Add(ParseDataStructure.SessionID);
                    temp.Add(Convert.ToByte(cmdId));

                    temp.Add(Convert.ToByte(EOQ.Single));

                    _dataFrame.DataLength = ObjToArray(Convert.ToInt16(xferCount));
                    temp.AddRange(_dataFrame.DataLength);
                    temp.Add(CalculateHeaderCRC(temp));

                    var TRCs = lstTRCs.Skip(index).Take(xferCount).ToList();
                    temp.AddRange(TRCs);

                    temp.AddRange(CalculateDataCRC(TRCs));
                    temp.Add(_dataFrame.EOF);

                    if (!BlnInProgress)
                    {
                        _lstMultipleFrames.Add(temp.ToArray());
                        _lstMultipleFramesCache.Add(temp.ToArray());
                    }
                    else
                    {
                        _lstMultipleFrames.Clear();
                        _lstMultipleFramesCache.Clear();
                        return;
                    }
                    temp.Clear();
                    index = index + xferCount;
                }
            }
            catch (Exception ex)
            {

                Log.Instance.Log(NLog.LogLevel.Error, ex, ex.Message);
            }
            
        }
        /// <summary>
        /// Waits up to 3000 ms for the received flag, except for GETMOREIOLINKINFO, then chooses by
        /// command. Read requests above the per-frame limit and the firmware-style commands are
        /// split into queued frames; everything else goes out as one frame.
        /// </summary>
        public void SendCommand(ref List<byte> lstTRCs, CMDID cmdId)
        {
            byte[] lstCommunicationBytes = lstTRCs.ToArray();
            List<byte> lstResponseBytes = new List<byte>();

            var starttime = DateTime.Now;
            while (ConnectionAdapter.BlnIsDataReceived == false)
            {
                if (!SerialConnectionAdapter.DisplayConnectionStatus)
                {
                    return;
                }
                if (cmdId == CMDID.GETMOREIOLINKINFO)
                    break;

                var timelaspsed = DateTime.Now - starttime;
                if (timelaspsed.TotalMilliseconds > 3000)
                {
                    Log.Instance.Log(NLog.LogLevel.Info, "Bluetooth Timeout in Loop Expired");
                    return;
                }
            }
            #region mul-depend on cmdId

            try
            {
                switch (cmdId)
                {
                    case CMDID.PARAM_READ_REQUEST:
                    case CMDID.ALL_PARAM_READ_REQUEST:
                    case CMDID.READ_IODD_PARAM:
                        GetMaxTRCForFrame(ref cmdId);

                        // ALL_PARAM_READ_REQUEST allows 10 × 8 = 80 bytes per frame, so 96 bytes
                        // of TRCs give frames of 80 and 16; PARAM_READ_REQUEST allows 8, so 24
                        // bytes give three frames. When DisplayConnectionStatus is false, this
                        // falls through to the single-frame path.
                        if ((lstCommunicationBytes.Length > _intMaxTRC * _intTRCLength)
                            && SerialConnectionAdapter.DisplayConnectionStatus)
                        {
                            lstResponseBytes = new List<byte>();

                            //send multiple frames
                            AddMultipleDataFrame(cmdId, lstCommunicationBytes, ref lstResponseBytes);

                            SendMultipleDataFrames();
                            return;
                        }
                        // cmdId may already have been changed by GetMaxTRCForFrame, so a
                        // single-frame PARAM_READ_REQUEST goes out as ALL_PARAM_READ_REQUEST.
                        goto default;
                    case CMDID.FW_UPGRADE:
                    case CMDID.SendFirmWareFile:
                    case CMDID.TransferFirmWareFile:
                    case CMDID.ADD_VENDOR_LOGO:
                    case CMDID.ABORT:
                        // ABORT passed to this method is chunked like firmware data, whereas
                        // SendAbortCommand builds a header-only abort frame.
                        lstResponseBytes = new List<byte>();
                        AddMultipleDataFrameForFWUpgrade(cmdId, lstCommunicationBytes, ref lstResponseBytes);

                        SendMultipleDataFrames();
                        return;

                    default:
                        ClearRequestFrames();
                        lstResponseBytes.Add(_dataFrame.SOF);
                        lstResponseBytes.Add(ParseDataStructure.SessionID);
                        lstResponseBytes.Add(Convert.ToByte(cmdId));
                        lstResponseBytes.Add(_dataFrame.EOQ);
                        // The length is written into the shared _dataFrame, so its DataLength
                        // keeps this value afterwards.
                        _dataFrame.DataLength = ObjToArray(Convert.ToUInt16(lstCommunicationBytes.Length));
                        lstResponseBytes.AddRange(_dataFrame.DataLength);
                        lstResponseBytes.Add(CalculateHeaderCRC(lstResponseBytes));

                        // Payload and data CRC are appended only for a non-empty payload, matching
                        // ProcessBufferData, which expects no CRC for a zero length.
                        if (lstCommunicationBytes.Length > 0)
                        {
                            lstResponseBytes.AddRange(lstCommunicationBytes);
                            lstResponseBytes.AddRange(CalculateDataCRC(lstTRCs));
                        }
                        lstResponseBytes.Add(_dataFrame.EOF);
                        const ushort RESPONSE_COUNT = 1;
                        ConnectionAdapter.SendCommand(lstResponseBytes.ToArray(), RESPONSE_COUNT);
                        break;
                }
            }
            catch (Exception ex)
            {

                Log.Instance.Log(NLog.LogLevel.Error, ex, ex.Message);
            }
            #endregion
        }
        /// <summary>
        /// To add framebytes for commands with multiframe support.
        /// </summary>
        /// <param name="cmdId">command id.</param>
        /// <param name="lstTRCs">list of TRCs.</param>
        /// <param name="temp">temporary list of bytes.</param>

        private void AddMultipleDataFrameForFWUpgrade(CMDID cmdId, byte[] lstTRCs, ref List<byte> temp)
        {
            // Splits the bytes into frames of at most 255, and every frame but the last gets EOQ
            // Multiple. 600 bytes give frames of 255, 255 and 90; exactly 510 bytes give two
            // frames, the second marked Single. An empty array queues nothing.
            try
            {
                _lstMultipleFrames.Clear();
                _lstMultipleFramesCache.Clear();
                const ushort MAXIMUM_BYTES_COUNT = 255;
                int remainingBytes = lstTRCs.Length;
                ushort transferCount;
                int index = 0;
                while (index < lstTRCs.Length)
                {
                    var _dataFrame = new DataFrame();
                    temp.Add(_dataFrame.SOF);
                    temp.Add(ParseDataStructure.SessionID);
                    temp.Add(Convert.ToByte(cmdId));

                    byte eoq;

                    if (remainingBytes <= MAXIMUM_BYTES_COUNT)
                    {
                        _dataFrame.DataLength = ObjToArray(Convert.ToInt16(remainingBytes));
                        transferCount = (ushort)remainingBytes;
                        eoq = Convert.ToByte(EOQ.Single);
                    }
                    else
                    {
                        _dataFrame.DataLength = ObjToArray(Convert.ToInt16(MAXIMUM_BYTES_COUNT));
                        transferCount = (ushort)MAXIMUM_BYTES_COUNT;
                        eoq = Convert.ToByte(EOQ.Multiple);
                    }
                    temp.Add(eoq);
                    temp.AddRange(_dataFrame.DataLength);
                    
                    temp.Add(CalculateHeaderCRC(temp));

                    var TRCs = lstTRCs.Skip(index).Take(transferCount);
                    temp.AddRange(TRCs);

                    temp.AddRange(CalculateDataCRC(TRCs.ToList()));
                    temp.Add(_dataFrame.EOF);

                    _lstMultipleFrames.Add(temp.ToArray());
                    _lstMultipleFramesCache.Add(temp.ToArray());
                    temp.Clear();
                    remainingBytes -= transferCount;
                    index = index + transferCount;
                }
            }
            catch (Exception ex)
            {

                Log.Instance.Log(NLog.LogLevel.Error, ex, ex.Message);
            }
            
        }

        /// <summary>
        /// To send multiple frames.
        /// </summary>
        public void SendMultipleDataFrames()
        {
            try
            {
                var dt = DateTime.Now;
                if (_lstMultipleFrames.Count > 0)
                {
                    // The number of frames still queued, this one included, goes to the adapter as
                    // the response count; with three frames queued, the sends pass 3, then 2, then
                    // 1.
                    var storedRecordCount = _lstMultipleFrames.Count;
                    
                    // Abort empties only the send queue; the cache keeps its frames, but with
                    // nothing left to send, later replies trigger no further sends.
                    if (IsAborted)
                    {
                        _lstMultipleFrames.Clear();
                        return;
                    }

                    // Same wait as the single-frame senders; on a timeout the head frame stays
                    // queued and this call sends nothing.
                    while (ConnectionAdapter.BlnIsDataReceived == false)
                    {
                        if (!SerialConnectionAdapter.DisplayConnectionStatus)
                        {
                            return;
                        }

                        var timelapsed = DateTime.Now - dt;
                        if (timelapsed.TotalMilliseconds > 3000)
                        {
                            Log.Instance.Log(NLog.LogLevel.Info, "Bluetooth Timeout in Loop Expired");
                            return;
                        }

                    }

                    // The head frame is copied, removed from the queue and then sent, so the next
                    // call sends the following frame.
                    if (_lstMultipleFrames[0] != null)
                    {
                        var bytes = _lstMultipleFrames[0].ToArray();
                        _lstMultipleFrames.RemoveAt(0);
                        ConnectionAdapter.SendCommand(bytes, storedRecordCount);
                    }
                    else
                    {
                        Log.Instance.Log(NLog.LogLevel.Error, "Null array while SendMultipleDataFrames method");
                    }
                }
            }
            catch (Exception ex)
            {

                Log.Instance.Log(NLog.LogLevel.Error, ex, ex.Message);
            }
            
        }

        /// <summary>
        /// To fetch the maximum TRC count.
        /// </summary>
        /// <param name="cmdId">command id.</param>

        private void GetMaxTRCForFrame(ref CMDID cmdId)
        {
            // A plain parameter read allows one TRC per frame and is sent as
            // ALL_PARAM_READ_REQUEST; every other command here allows ten. The caller sees the
            // cmdId change through ref.
            _intMaxTRC = cmdId == CMDID.PARAM_READ_REQUEST ? 1 : 10;
            cmdId = cmdId == CMDID.PARAM_READ_REQUEST ? CMDID.ALL_PARAM_READ_REQUEST : cmdId;
        }

        /// <summary>
        /// To add framebytes for commands with multiframe support.
        /// </summary>
        /// <param name="cmdId">command id.</param>
        /// <param name="lstTRCs">list of TRCs.</param>
        /// <param name="temp">temporary list of bytes.</param>

        public void AddMultipleDataFrame(CMDID cmdId, byte[] lstTRCs, ref List<byte> temp)
        {
            try
            {
                _lstMultipleFrames.Clear();
                _lstMultipleFramesCache.Clear();
                // The payload limit per frame is _intMaxTRC × _intTRCLength, 8 or 80 bytes with
                // the values set by GetMaxTRCForFrame and Connect; 100 bytes at a limit of 80 give
                // frames of 80 and 20. Every frame is single-EOQ.
                var maximumBytesCount = _intMaxTRC * _intTRCLength;

                ushort remainingBytes = (ushort)lstTRCs.Length;

                ushort transferCount;
                int index = 0;
                while (index < lstTRCs.Length)
                {
                    var _dataFrame = new DataFrame();
                    temp.Add(_dataFrame.SOF);
                    temp.Add(ParseDataStructure.SessionID);
                    temp.Add(Convert.ToByte(cmdId));
                    temp.Add(Convert.ToByte(EOQ.Single));

                    if (remainingBytes <= maximumBytesCount)
                    {
                        _dataFrame.DataLength = ObjToArray(Convert.ToInt16(remainingBytes));
                        transferCount = remainingBytes;
                    }
                    else
                    {
                        _dataFrame.DataLength = ObjToArray(Convert.ToInt16(maximumBytesCount));
                        transferCount = (ushort)maximumBytesCount;
                    }
                    temp.AddRange(_dataFrame.DataLength);
                    temp.Add(CalculateHeaderCRC(temp));

                    var TRCs = lstTRCs.Skip(index).Take(transferCount).ToList();
                    temp.AddRange(TRCs);

                    temp.AddRange(CalculateDataCRC(TRCs));
                    temp.Add(_dataFrame.EOF);

                    // While a write build is in progress, both lists are emptied and this call
                    // queues nothing.
                    if (!BlnInProgress)
                    {
                        _lstMultipleFrames.Add(temp.ToArray());
                        _lstMultipleFramesCache.Add(temp.ToArray());
                    }
                    else
                    {
                        _lstMultipleFrames.Clear();
                        _lstMultipleFramesCache.Clear();
                        return;
                    }
                    temp.Clear();
                    remainingBytes -= transferCount;
                    index = index + transferCount;
                }
            }
            catch (Exception ex)
            {

                Log.Instance.Log(NLog.LogLevel.Error, ex, ex.Message);
            }
        }

        #endregion Method "Send Command"


        #region TO UPDATE UI
        protected virtual void UpdateConfigData(DataEventArgs args)
        {
            // The handler is copied first, so the null check and the call use the same delegate
            // even if subscribers change in between.
            EventHandler<DataEventArgs> handler = AssignDataEvent;
            if (handler != null)
            {
                handler(this, args);
            }
        }
        #endregion

        #region EVENTS

        /// <summary>
        /// To update GUI for all parse updates.
        /// </summary>
        public event EventHandler<DataEventArgs> AssignDataEvent;

        #endregion EVENTS

        /// <summary>
        /// To convert from any type to byte array.
        /// </summary>
        /// <param name="obj">object(struct).</param>
        /// <returns></returns>
        public byte[] ObjToArray(object obj)
        {
            // Marshals the boxed value into unmanaged memory, copies out its bytes and reverses
            // them on little-endian machines, so the result is big-endian: a ushort 300 gives 0x01
            // 0x2C, and a uint gives four bytes. The size comes from Marshal.SizeOf, so only
            // values with a fixed layout work.
            var intSize = System.Runtime.InteropServices.Marshal.SizeOf(obj);

            var bytArr = new byte[intSize];
            var intPtr = System.Runtime.InteropServices.Marshal.AllocHGlobal(intSize);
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
        /// Sends a header-only ABORT frame with an explicit zero length and no payload, after
        /// emptying both queues so no pending multi-frame step resumes. It neither waits for the
        /// received flag nor catches exceptions, so adapter failures reach the caller.
        /// </summary>
        public void SendAbortCommand()
        {
            const ushort RESPONSE_COUNT = 1;

            var lstHeaderBytes = new List<byte>();
            lstHeaderBytes.Add(_dataFrame.SOF);
            lstHeaderBytes.Add(ParseDataStructure.SessionID);
            lstHeaderBytes.Add(Convert.ToByte(CMDID.ABORT));
            lstHeaderBytes.Add(_dataFrame.EOQ);
            lstHeaderBytes.Add(0x00);
            lstHeaderBytes.Add(0x00);
            lstHeaderBytes.Add(CalculateHeaderCRC(lstHeaderBytes));
            lstHeaderBytes.Add(_dataFrame.EOF);
            ClearRequestFrames();
            ConnectionAdapter.SendCommand(lstHeaderBytes.ToArray(),RESPONSE_COUNT);
        }
    }
}
