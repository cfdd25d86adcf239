/*
 * Drives SerialConnectionAdapter through request and reply exchanges. While replies are still
 * outstanding, each reply frame is echoed through SendAckNackOrNextFrameEvent. After the last
 * reply, all replies are joined in arrival order and raised once through ProcessRawDataEvent. A
 * malformed frame given to ProcessData raises neither event and leaves a two-byte code in
 * ErrorCodeBytes.
 */
using System.Collections.Generic;
using System.Linq;
using Fieldbus.Communication;
using Xunit;

namespace Fieldbus.Tests
{
    public class SerialConnectionAdapterTests
    {
        private static readonly byte[] Request = { 0x02, 0x05, 0x02, 0x00, 0x00, 0x00, 0x00, 0x03 };
        private static readonly byte[] DataReply = { 0x02, 0x05, 0x02, 0x00, 0x00, 0x01, 0x00, 0x2A, 0x00, 0x00, 0x00, 0x00, 0x03 };
        private static readonly byte[] LastReply = { 0x02, 0x05, 0x01, 0x00, 0x00, 0x00, 0xA9, 0x03 };
        private static readonly byte[] MoreReply = { 0x02, 0x05, 0x02, 0x01, 0x00, 0x00, 0x00, 0x03 };

        /// <summary>
        /// xUnit creates a new instance of this class for each test, so the adapter and both event
        /// logs start empty every time.
        /// </summary>
        private readonly SerialConnectionAdapter _adapter = new SerialConnectionAdapter();
        private readonly List<byte[]> _nextFrameEvents = new List<byte[]>();
        private readonly List<byte[]> _rawDataEvents = new List<byte[]>();

        public SerialConnectionAdapterTests()
        {
            _adapter.SendAckNackOrNextFrameEvent += (s, e) => _nextFrameEvents.Add(e.BytData);
            _adapter.ProcessRawDataEvent += (s, e) => _rawDataEvents.Add(e.BytData);
        }

        [Fact]
        public void CountsRepliesPerRequestFrameAndDeliversAllAfterTheLast()
        {
            // Two replies are expected here: the first only asks for the next frame, and the
            // second completes the exchange.
            _adapter.SendCommand(Request, 2);
            _adapter.ProcessReceivedData(DataReply);

            Assert.Equal(new[] { DataReply }, _nextFrameEvents);
            Assert.Empty(_rawDataEvents);

            _adapter.ProcessReceivedData(LastReply);

            Assert.Single(_nextFrameEvents);
            Assert.Equal(new[] { DataReply.Concat(LastReply).ToArray() }, _rawDataEvents);
        }

        [Fact]
        public void SegmentWithMoreToFollowAsksForNextFrameWithoutCountingDown()
        {
            _adapter.SendCommand(Request, 1);
            // One buffer holds both frames. MoreReply gets a next-frame request but does not use
            // up the count of 1; LastReply spends it.
            _adapter.ProcessReceivedData(MoreReply.Concat(LastReply).ToArray());

            Assert.Equal(new[] { MoreReply }, _nextFrameEvents);
            Assert.Equal(new[] { MoreReply.Concat(LastReply).ToArray() }, _rawDataEvents);
        }

        [Theory]
        [InlineData(0x02, 0x00, 4)]
        [InlineData(0x7E, 0x03, 5)]
        public void BadStartOrEndByteIsAnsweredWithNack(byte first, byte last, byte code)
        {
            // The first case keeps the start byte the other frames use but has a wrong end byte,
            // giving code 4; the second reverses that, giving code 5.
            _adapter.ProcessData(new byte[] { first, 0x05, 0x01, 0x00, 0x00, 0x00, 0xA9, last });

            Assert.Equal(new byte[] { 0x00, code }, _adapter.ErrorCodeBytes);
            Assert.Empty(_nextFrameEvents);
            Assert.Empty(_rawDataEvents);
        }
    }
}
