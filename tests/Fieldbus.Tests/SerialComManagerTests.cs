/*
 * Drives the SerialComManager singleton through RecordingAdapter, which records outgoing frames
 * and, through Reply, raises SendAckNackOrNextFrameEvent as if the device answered. The write
 * tests check how TRC lists are split into frames and cached, then sent one at a time as the
 * device's reply segments end. The reply tests push framed bytes through the private
 * ProcessBufferData and read the DataEventArgs raised on AssignDataEvent. Frames come from
 * RecordingAdapter.Frame, so session ID and both CRCs match unless a test alters them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Fieldbus.Common.Common;
using Fieldbus.Communication;
using Fieldbus.CommunicationManager;
using Fieldbus.ConfigurationManager;
using Fieldbus.DAL;
using Fieldbus.DAL.DTO;
using Xunit;
using CMDID = Fieldbus.DAL.Constants.Enums.CMDID;
using ConfigurationObject = Fieldbus.DAL.Constants.Enums.ConfigurationObject;

namespace Fieldbus.Tests
{
    /// <summary>
    /// Test double for the link: records every frame SerialComManager hands to SendCommand.
    /// </summary>
    internal class RecordingAdapter : IConnectionAdapter
    {
        /// <summary>
        /// Attach sets this on ParseDataStructure and Frame uses it by default, so built replies
        /// belong to the current session.
        /// </summary>
        public const byte Sid = 5;
        /// <summary>
        /// Frames passed to SendCommand, in order, each with the counter that came with it.
        /// </summary>
        public readonly List<Tuple<byte[], int>> Sent = new List<Tuple<byte[], int>>();
        /// <summary>
        /// Holds the ErrorCodeBytes array found at each NACK call, which is where SerialComManager
        /// puts the error code it answers with.
        /// </summary>
        public readonly List<byte[]> Nacks = new List<byte[]>();
        public int Acks;

        public bool BlnIsDataReceived { get; set; } = true;
        public byte[] ErrorCodeBytes { get; set; }
        public bool IsPortConnected { get; set; }
        public bool IsWaitForNextResp { get; set; }
        public event EventHandler<RawDataEventArgs> ProcessRawDataEvent;
        public event EventHandler<RawDataEventArgs> SendAckNackOrNextFrameEvent;
        public event EventHandler<StatusEventArgs> UpdateResponseStatusEvent;
        public bool Connect(string strPortName) => true;
        public bool ReConnect(string comPortName) => true;
        public int Disconnects;
        public void Disconnect() => Disconnects++;
        public void UnSubscribeEvents() { }
        public void SendCommand(byte[] bytArrFrame, int intCounter) => Sent.Add(Tuple.Create(bytArrFrame, intCounter));
        public void SendACKCommand() => Acks++;
        public void SendNACKCommand() => Nacks.Add(ErrorCodeBytes);
        /// <summary>
        /// This is the event SerialComManager handles to ACK, NACK or send the next cached frame.
        /// </summary>
        public void Reply(params byte[] frame) => SendAckNackOrNextFrameEvent?.Invoke(this, new RawDataEventArgs { BytData = frame });

        /// <summary>Connects SerialComManager through a new recorder, as the BLE path does.</summary>
        public static RecordingAdapter Attach()
        {
            var adapter = new RecordingAdapter();
            SerialComManager.Instance.ConnectionAdapter = adapter;
            // Connect hooks SerialComManager to this adapter's events, which Reply depends on. A
            // second Connect must not hook them twice.
            SerialComManager.Instance.Connect("COM1", false);
            // Attach runs once for each test through the field initialiser, so these lines put the
            // shared singleton, the status flag and the session ID into the same state before
            // every test.
            SerialComManager.Instance.BlnInProgress = false;
            SerialConnectionAdapter.DisplayConnectionStatus = true;
            ParseDataStructure.SessionID = Sid;
            return adapter;
        }

        /// <summary>
        /// Builds 0x02, the session ID, the command ID, the EOQ flag and a 2-byte big-endian
        /// length, then CalculateCRC8 over those six bytes. Only when there is data come the data
        /// and its 4-byte CRC, high byte first, and 0x03 always ends the frame. For the 12 bytes of
        /// SystemRow4 this gives 7 + 12 + 4 + 1 = 24 bytes, with the header CRC at index 6.
        /// </summary>
        public static byte[] Frame(CMDID cid, byte eoq, IEnumerable<byte> payload, byte sid = Sid)
        {
            byte[] data = payload.ToArray();
            var frame = new List<byte> { 0x02, sid, (byte)cid, eoq, (byte)(data.Length >> 8), (byte)data.Length };
            frame.Add(HALCRC.CalculateCRC8(frame.ToArray()));
            if (data.Length > 0)
            {
                uint crc = HALCRC.Calculate(data);
                frame.AddRange(data);
                frame.AddRange(new[] { (byte)(crc >> 24), (byte)(crc >> 16), (byte)(crc >> 8), (byte)crc });
            }
            frame.Add(0x03);
            return frame.ToArray();
        }
    }

    /// <summary>
    /// Runs serially with the other SerialComManager tests, because all of them change the same
    /// singleton.
    /// </summary>
    [Collection("SerialComManager")]
    public class SerialComManagerTests
    {
        /// <summary>
        /// xUnit creates a new class instance for each test, so every test gets a fresh recorder
        /// attached.
        /// </summary>
        private readonly RecordingAdapter _adapter = RecordingAdapter.Attach();

        /// <summary>
        /// Builds one write TRC for each number from 1 to count, all for the DO object with the
        /// same value and field length.
        /// </summary>
        private static List<byte[]> WriteTrcs(int count, object value, int length) =>
            Enumerable.Range(1, count).Select(i => CommandsManager.CreateTRCForWriteParams(i, 1, value, ConfigurationObject.DO, length).ToArray()).ToList();

        [Fact]
        public void DoForceGoesOutAsOneWriteFrame()
        {
            // A DO force must go out as a single write frame with EOQ 0 and counter 1, holding
            // exactly these TRC bytes.
            new PortConfigViewManager().WriteForceValue(3, 1);

            byte[] trcs = { 0, 5, 0, 3, 0, 7, 0, 3, 0, 2, 0, 1, 0, 5, 0, 3, 0, 12, 0, 3, 0, 2, 0, 1 };
            var sent = Assert.Single(_adapter.Sent);
            Assert.Equal(RecordingAdapter.Frame(CMDID.PARAM_WRITE_REQUEST, 0, trcs), sent.Item1);
            Assert.Equal(1, sent.Item2);
        }

        [Theory]
        [InlineData(12, (short)1, 2, new[] { 10, 2 })]     // 12-byte TRCs: cut by the 10-TRC limit
        [InlineData(9, "valve", 21, new[] { 8, 1 })]       // 31-byte TRCs: a ninth would pass 255 bytes
        public void MultiFrameWriteSplitsWholeTrcsAndSendsTheHead(int count, object value, int length, int[] perFrame)
        {
            var trcs = WriteTrcs(count, value, length);
            SerialComManager.Instance.SendWriteCommand(ref trcs, CMDID.PARAM_WRITE_REQUEST);

            var expected = new List<byte[]>();
            // Rebuilds the expected frames by taking perFrame[f] whole TRCs after those already
            // taken, with EOQ 1 on all but the last. For the 31-byte TRCs, 8 × 31 = 248 fits,
            // while 9 × 31 = 279 would pass 255.
            for (int f = 0, taken = 0; f < perFrame.Length; taken += perFrame[f++])
            {
                byte eoq = (byte)(f == perFrame.Length - 1 ? 0 : 1);
                expected.Add(RecordingAdapter.Frame(CMDID.PARAM_WRITE_REQUEST, eoq, trcs.Skip(taken).Take(perFrame[f]).SelectMany(t => t)));
            }
            Assert.Equal(expected, SerialComManager.Instance._lstMultipleFramesCache);
            // Only the first frame is sent at once, and its counter is the total number of frames.
            var sent = Assert.Single(_adapter.Sent);
            Assert.Equal(expected[0], sent.Item1);
            Assert.Equal(perFrame.Length, sent.Item2);
        }

        [Fact]
        public void ReplySegmentsAreAckedAndEachLastSegmentSendsTheNextFrame()
        {
            var trcs = WriteTrcs(12, (short)1, 2);
            SerialComManager.Instance.SendWriteCommand(ref trcs, CMDID.PARAM_WRITE_REQUEST);
            byte[] second = SerialComManager.Instance._lstMultipleFramesCache[1];

            // Byte 3 is the EOQ flag. A value of 1 means more segments follow, so SerialComManager
            // only ACKs and sends nothing.
            _adapter.Reply(0x02, 0x05, 0x03, 0x01, 0x00, 0x00, 0x00, 0x03);
            Assert.Equal(1, _adapter.Acks);
            Assert.Single(_adapter.Sent);

            // EOQ 0 ends the reply, so the cached second frame goes out with counter 1 and no
            // frames remain queued.
            _adapter.Reply(0x02, 0x05, 0x03, 0x00, 0x00, 0x00, 0x00, 0x03);
            Assert.Equal(second, _adapter.Sent[1].Item1);
            Assert.Equal(1, _adapter.Sent[1].Item2);
            Assert.Empty(SerialComManager.Instance._lstMultipleFrames);
        }

        [Fact]
        public void ConnectingAgainOnTheSameAdapterAcksEachSegmentOnce()
        {
            // Connects again on the adapter Attach already connected. One segment must still yield
            // exactly one ACK.
            SerialComManager.Instance.Connect("COM1", false);

            _adapter.Reply(0x02, 0x05, 0x03, 0x01, 0x00, 0x00, 0x00, 0x03);

            Assert.Equal(1, _adapter.Acks);
        }

        [Theory]
        [InlineData(0x02, 0x00, 4)]
        [InlineData(0x7F, 0x03, 5)]
        public void BrokenReplyFrameIsAnsweredWithNack(byte first, byte last, int code)
        {
            // Start byte 0x02 with end byte 0x00 gives NACK code 4, and start byte 0x7F with end
            // byte 0x03 gives code 5. Neither case is ACKed.
            _adapter.Reply(first, 0x05, 0x02, 0x00, 0x00, 0x00, 0x00, last);

            Assert.Equal(new[] { new byte[] { 0, (byte)code } }, _adapter.Nacks);
            Assert.Equal(0, _adapter.Acks);
        }

        // The reply path below ConnectionAdapter_ProcessRawDataEvent, whose WPF dispatcher is absent here.
        private static List<DataEventArgs> Process(byte[] buffer, out object left)
        {
            var raised = new List<DataEventArgs>();
            EventHandler<DataEventArgs> handler = (s, e) => raised.Add(e);
            SerialComManager.Instance.ActionName = "Action_SystemRead";
            SerialComManager.Instance.AssignDataEvent += handler;
            try
            {
                // ProcessBufferData is private, so it is called by reflection and fed the bytes
                // through a BinaryReaderWrapper over a memory stream. Its return value comes back
                // through left.
                left = typeof(SerialComManager).GetMethod("ProcessBufferData", BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(SerialComManager.Instance, new object[] { new BinaryReaderWrapper(new MemoryStream(buffer)) });
            }
            finally
            {
                // Removing the handler in finally keeps handlers from piling up on the singleton
                // across tests.
                SerialComManager.Instance.AssignDataEvent -= handler;
            }
            return raised;
        }

        private static DataEventArgs Reply(byte[] frame) => Assert.Single(Process(frame, out _));

        // SYSTEM instance 1 row 4 (DeviceType, 2 bytes) = 300.
        private static readonly byte[] SystemRow4 = { 0, 1, 0, 1, 0, 4, 0, 0, 0, 2, 0x01, 0x2C };

        [Fact]
        public void SessionIdReplySetsTheSessionId()
        {
            // Built with session ID 0, not Sid. Its one data byte becomes the new session ID, and
            // the event's topic is the current ActionName.
            var args = Reply(RecordingAdapter.Frame(CMDID.SESSION_ID_REQUEST, 0, new byte[] { 9 }, 0));

            Assert.Equal(9, ParseDataStructure.SessionID);
            Assert.Equal("Action_SystemRead", args.Topic);
        }

        [Fact]
        public void ReadReplyIsDecodedIntoTheDtoAndMerged()
        {
            // The decoded frame is raised with the event and also added to the singleton's
            // LstObjPayload.
            var args = Reply(RecordingAdapter.Frame(CMDID.ALL_PARAM_READ_REQUEST, 0, SystemRow4));

            Assert.Equal("Action_SystemRead", args.Topic);
            var frame = Assert.Single(args.LstObjPayload);
            Assert.Equal(300, ((SystemDTO)frame.ConfigData).DeviceType);
            Assert.Contains(frame, SerialComManager.Instance.LstObjPayload);
        }

        [Theory]
        [InlineData(6, 0, 0)]       // another session
        [InlineData(5, 0, 0xFF)]    // data CRC
        [InlineData(5, 0xFF, 0)]    // header CRC
        public void FrameFailingSessionOrCrcIsNotParsed(byte sid, byte headerXor, byte dataXor)
        {
            byte[] frame = RecordingAdapter.Frame(CMDID.ALL_PARAM_READ_REQUEST, 0, SystemRow4, sid);
            // Index 6 is the header CRC and Length - 2 is the data CRC's last byte, so each case
            // breaks a single check; a zero mask leaves that byte as built.
            frame[6] ^= headerXor;
            frame[frame.Length - 2] ^= dataXor;

            // A rejected frame raises no event and leaves the returned list empty.
            Assert.Empty(Process(frame, out object left));
            Assert.Empty((List<object>)left);
        }

        [Fact]
        public void WriteReplyKeepsEveryEntry()
        {
            byte[] nack = { 0, 1, 0, 1, 0, 2, 0, 3, 0 };              // NACK: 9-byte entry
            byte[] ack = { 0, 3, 0, 3, 0, 11, 0, 3, 1, 0, 7 };        // ACK: 2 more bytes

            // The 9-byte and 11-byte entries sit back to back, and both must come out: the first
            // as a NACK (AckOrNack 0) and the second as an ACK (AckOrNack 1) with error byte 7.
            var writes = Reply(RecordingAdapter.Frame(CMDID.PARAM_WRITE_REQUEST, 0, nack.Concat(ack))).LstAckPayload;

            Assert.Equal(2, writes.Count);
            Assert.Equal(new object[] { (ushort)1, (ushort)1, (ushort)2, 0, (byte)0 },
                new object[] { writes[0].ObjCode, writes[0].Instance, writes[0].RowNo, writes[0].AckOrNack, writes[0].ErrorCode[1] });
            Assert.Equal(new object[] { (ushort)3, (ushort)3, (ushort)11, 1, (byte)7 },
                new object[] { writes[1].ObjCode, writes[1].Instance, writes[1].RowNo, writes[1].AckOrNack, writes[1].ErrorCode[1] });
        }

        [Fact]
        public void EventLogReplyGivesOneEventPerRecord()
        {
            // Instance 3, 2 records of 7 bytes: time 3600.0f s since 2000, identifier, code.
            byte[] records = { 0, 3, 2, 0x45, 0x61, 0, 0, 1, 0x12, 0x34, 0x45, 0x61, 0, 0, 2, 0x56, 0x78 };

            // The time is compared through DateTime.ToString, so the check holds under the
            // machine's current culture.
            var events = Reply(RecordingAdapter.Frame(CMDID.GET_IOLINK_EVENTS, 0, records)).LstIOLinkEvents;

            Assert.Equal(2, events.Count);
            Assert.Equal(new DateTime(2000, 1, 1, 1, 0, 0).ToString(), events[0].DateTime);
            Assert.Equal(new object[] { 2u, 0x5678u }, new object[] { events[1].Identifier, events[1].Code });
        }

        [Fact]
        public void LogReplySkipsAnUnreadableRecordAndParsesTheNext()
        {
            // Two 40-character records: an empty slot with no separators, then event 0101.
            Constants.LogMode = 0;
            // LogMode is static, so it is set before parsing. Each record is zero-padded to 40
            // bytes, and the all-zero first record has no separators; it must be skipped without
            // stopping the second.
            byte[] records = new byte[40].Concat(System.Text.Encoding.ASCII.GetBytes("0101|01/02/2024|10:20:30|2|5\n".PadRight(40, '\0'))).ToArray();

            // The assertion takes the first, third and fifth '|'-separated fields of the second
            // record.
            var log = Assert.Single(Reply(RecordingAdapter.Frame(CMDID.LOG_READ_REQUEST, 0, records)).LstLogsPayload);

            Assert.Equal(new[] { "0101", "10:20:30", "5" }, new[] { log.EventID, log.Time, log.ParameterValue });
        }

        [Fact]
        public void IoddParameterReplyGivesEveryEntry()
        {
            byte[] first = { 0, 7, 0, 3, 0, 0x10, 0, 2, 0x12, 0x34 };     // index 0x10 subindex 0, 2 bytes
            byte[] second = { 0, 7, 0, 3, 0, 0x11, 1, 1, 0x56 };          // index 0x11 subindex 1, 1 byte

            // Entries of 10 and 9 bytes sit back to back. The second must keep index 0x11 as
            // RowNo, subindex 1 as ColNo and its single data byte.
            var entries = Reply(RecordingAdapter.Frame(CMDID.READ_IODD_PARAM, 0, first.Concat(second))).LstIODDParamPayload;

            Assert.Equal(2, entries.Count);
            Assert.Equal(new object[] { (ushort)0x11, (byte)1, new byte[] { 0x56 } }, new object[] { entries[1].RowNo, entries[1].ColNo, entries[1].Data });
        }

        [Theory]
        [InlineData(CMDID.NACK, new byte[] { 0, 4 }, 4)]
        [InlineData(CMDID.ACK, new byte[0], 0)]       // LEN 0: no data CRC
        public void DeviceAckOrNackFillsAckNackPayload(CMDID cid, byte[] data, int errorCode)
        {
            // NACK data 0, 4 gives error code 4, and an ACK with no data gives 0.
            var ackNack = Assert.Single(Reply(RecordingAdapter.Frame(cid, 0, data)).LstAckNACKPayload);

            Assert.Equal(cid, ackNack.CmdId);
            Assert.Equal(errorCode, ackNack.ErrorCode);
        }

        [Fact]
        public void ProcessDataReplyKeepsItsZeroBytes()
        {
            // IOLINK instance 1 row 24 (InputData_32, 32 bytes) = 1A 00 C8, zero-padded.
            byte[] entry = new byte[] { 0, 7, 0, 1, 0, 24, 0, 3, 0, 32, 0x1A, 0x00, 0xC8 }.Concat(new byte[29]).ToArray();

            var frame = Assert.Single(Reply(RecordingAdapter.Frame(CMDID.ALL_PARAM_READ_REQUEST, 0, entry)).LstObjPayload);

            // Only 0x1A, 0x00, 0xC8 remain: the zero inside the value is kept while the zero
            // padding after it is dropped.
            Assert.Equal("\u001A\0\u00C8", ((IOLinkDTO)frame.ConfigData).InputData_32);
        }

        [Fact]
        public void RefusedIoddParamReadReachesThePage()
        {
            // Read All asks one parameter a request; a refused read has Length 0 and 2 bytes.
            byte[] refused = { 0, 7, 0, 1, 0, 16, 0, 0, 0x80, 0x11 };

            // Although the entry's length field is 0, its two trailing bytes must still arrive as
            // Data.
            var entry = Assert.Single(Reply(RecordingAdapter.Frame(CMDID.READ_IODD_PARAM, 0, refused)).LstIODDParamPayload);

            Assert.Equal(new byte[] { 0x80, 0x11 }, entry.Data);
        }
    }
}
