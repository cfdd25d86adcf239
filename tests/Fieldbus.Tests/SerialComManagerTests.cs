using System;
using System.Collections.Generic;
using System.Linq;
using Fieldbus.Common.Common;
using Fieldbus.Communication;
using Fieldbus.CommunicationManager;
using Fieldbus.ConfigurationManager;
using Fieldbus.DAL;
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
        public const byte Sid = 5;
        public readonly List<Tuple<byte[], int>> Sent = new List<Tuple<byte[], int>>();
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
        public void Disconnect() { }
        public void UnSubscribeEvents() { }
        public void SendCommand(byte[] bytArrTRCs, int intCounter) => Sent.Add(Tuple.Create(bytArrTRCs, intCounter));
        public void SendACKCommand() => Acks++;
        public void SendNACKCommand() => Nacks.Add(ErrorCodeBytes);
        public void Reply(params byte[] frame) => SendAckNackOrNextFrameEvent?.Invoke(this, new RawDataEventArgs { BytData = frame });

        /// <summary>Connects SerialComManager through a new recorder, as the BLE path does.</summary>
        public static RecordingAdapter Attach()
        {
            var adapter = new RecordingAdapter();
            SerialComManager.Instance.ConnectionAdapter = adapter;
            SerialComManager.Instance.Connect("COM1", false);
            SerialComManager.Instance.BlnInProgress = false;
            SerialConnectionAdapter.DisplayConnectionStatus = true;
            ParseDataStructure.SessionID = Sid;
            return adapter;
        }

        public static byte[] Frame(CMDID cid, byte eoq, IEnumerable<byte> payload)
        {
            byte[] data = payload.ToArray();
            var frame = new List<byte> { 0x02, Sid, (byte)cid, eoq, (byte)(data.Length >> 8), (byte)data.Length };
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

    [Collection("SerialComManager")]
    public class SerialComManagerTests
    {
        private readonly RecordingAdapter _adapter = RecordingAdapter.Attach();

        private static List<byte[]> WriteTrcs(int count, object value, int length) =>
            Enumerable.Range(1, count).Select(i => CommandsManager.CreateTRCForWriteParams(i, 1, value, ConfigurationObject.DO, length).ToArray()).ToList();

        [Fact]
        public void DoForceGoesOutAsOneWriteFrame()
        {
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
            for (int f = 0, taken = 0; f < perFrame.Length; taken += perFrame[f++])
            {
                byte eoq = (byte)(f == perFrame.Length - 1 ? 0 : 1);
                expected.Add(RecordingAdapter.Frame(CMDID.PARAM_WRITE_REQUEST, eoq, trcs.Skip(taken).Take(perFrame[f]).SelectMany(t => t)));
            }
            Assert.Equal(expected, SerialComManager.Instance._lstMultipleFramesCache);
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

            _adapter.Reply(0x02, 0x05, 0x03, 0x01, 0x00, 0x00, 0x00, 0x03);
            Assert.Equal(1, _adapter.Acks);
            Assert.Single(_adapter.Sent);

            _adapter.Reply(0x02, 0x05, 0x03, 0x00, 0x00, 0x00, 0x00, 0x03);
            Assert.Equal(second, _adapter.Sent[1].Item1);
            Assert.Equal(1, _adapter.Sent[1].Item2);
            Assert.Empty(SerialComManager.Instance._lstMultipleFrames);
        }

        [Theory]
        [InlineData(0x02, 0x00, 4)]
        [InlineData(0x7F, 0x03, 5)]
        public void BrokenReplyFrameIsAnsweredWithNack(byte first, byte last, int code)
        {
            _adapter.Reply(first, 0x05, 0x02, 0x00, 0x00, 0x00, 0x00, last);

            Assert.Equal(new[] { new byte[] { 0, (byte)code } }, _adapter.Nacks);
            Assert.Equal(0, _adapter.Acks);
        }
    }
}
