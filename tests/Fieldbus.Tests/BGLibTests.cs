/*
 * Exercises BGLib in both directions. The command builders must produce a header followed by a
 * little-endian payload. Parse must decode packets split across calls, raise their handlers, clear
 * the busy flag on a response, and gather attribute values into rcvdData instead of raising their
 * event. ScanResponse and ConnectionStatus are internal so that BLEConnectionAdapterTests can feed
 * the same packets.
 */
using System.Collections.Generic;
using System.Linq;
using Fieldbus.Communication;
using Fieldbus.Communication.BLE.Events.GAP;
using Fieldbus.Communication.BLE.Responses.ATTClient;
using Xunit;
using ConnectionStatusEventArgs = Fieldbus.Communication.BLE.Events.Connection.StatusEventArgs;

namespace Fieldbus.Tests
{
    public class BGLibTests
    {
        private static readonly byte[] Address = { 0x11, 0x22, 0x33, 0x44, 0x55, 0x66 };

        // rssi -60, packet type 0, sender, address type 1, bond 0xFF, data { 02 01 06 }
        internal static readonly byte[] ScanResponse =
        {
            0x80, 0x0E, 0x06, 0x00, 0xC4, 0x00, 0x11, 0x22, 0x33, 0x44, 0x55, 0x66, 0x01, 0xFF, 0x03, 0x02, 0x01, 0x06
        };

        // connection 2, flags 5, address, address type 1, interval 60, timeout 100, latency 0, bonding 0xFF
        internal static readonly byte[] ConnectionStatus =
        {
            0x80, 0x10, 0x03, 0x00, 0x02, 0x05, 0x11, 0x22, 0x33, 0x44, 0x55, 0x66, 0x01, 0x3C, 0x00, 0x64, 0x00,
            0x00, 0x00, 0xFF
        };

        /// <summary>
        /// xUnit builds a new class instance for each test, so handlers added in one test never
        /// reach another test's parser.
        /// </summary>
        private readonly BGLib _bglib = new BGLib();

        public static IEnumerable<object[]> Commands()
        {
            BGLib bglib = new BGLib();
            byte[] chunk = Enumerable.Range(0, 20).Select(i => (byte)i).ToArray();
            // The payload is connection 2, handle 0x0012 low byte first, length 20, then the 20
            // data bytes. That is 1 + 2 + 1 + 20 = 24 bytes, the 0x18 in the header's second byte.
            yield return new object[]
            {
                bglib.BLECommandATTClientAttributeWrite(2, 0x0012, chunk),
                new byte[] { 0x00, 0x18, 0x04, 0x05, 0x02, 0x12, 0x00, 0x14 }.Concat(chunk).ToArray()
            };
            // The six address bytes keep their given order. The address type follows, then 60, 76,
            // 100 and 0 as two little-endian bytes each, for 15 payload bytes (0x0F).
            yield return new object[]
            {
                bglib.BLECommandGAPConnectDirect(Address, 1, 60, 76, 100, 0),
                new byte[] { 0x00, 0x0F, 0x06, 0x03, 0x11, 0x22, 0x33, 0x44, 0x55, 0x66, 0x01, 0x3C, 0x00, 0x4C, 0x00, 0x64, 0x00, 0x00, 0x00 }
            };
        }

        [Theory]
        [MemberData(nameof(Commands))]
        public void CommandBuildersWriteHeaderAndLittleEndianPayload(byte[] actual, byte[] expected)
        {
            Assert.Equal(expected, actual);
        }

        /// <summary>
        /// Split 38 hands both packets over in one chunk; 2 cuts the first header; 25 cuts the
        /// second packet's payload.
        /// </summary>
        [Theory]
        [InlineData(38)]
        [InlineData(2)]
        [InlineData(25)]
        public void ParseDecodesEveryPacketOfAChunkAndKeepsAnUnfinishedOne(int split)
        {
            List<ScanResponseEventArgs> scans = new List<ScanResponseEventArgs>();
            List<ConnectionStatusEventArgs> statuses = new List<ConnectionStatusEventArgs>();
            _bglib.BLEEventGAPScanResponse += (s, e) => scans.Add(e);
            _bglib.BLEEventConnectionStatus += (s, e) => statuses.Add(e);
            byte[] data = ScanResponse.Concat(ConnectionStatus).ToArray();

            _bglib.Parse(data.Take(split).ToArray());
            // ScanResponse is 18 bytes, a 4-byte header plus 14 bytes of payload, so any split of
            // at least 18 has already raised it. Only the full 38 bytes also complete the 20-byte
            // status.
            Assert.Equal(split >= 18 ? 1 : 0, scans.Count);
            Assert.Equal(split == 38 ? 1 : 0, statuses.Count);
            // The second call must join the bytes kept from the first call, so across both calls
            // each packet is raised exactly once.
            _bglib.Parse(data.Skip(split).ToArray());

            ScanResponseEventArgs scan = Assert.Single(scans);
            Assert.Equal(-60, scan.rssi);
            Assert.Equal(Address, scan.sender);
            Assert.Equal(1, scan.address_type);
            Assert.Equal(0xFF, scan.bond);
            Assert.Equal(new byte[] { 0x02, 0x01, 0x06 }, scan.data);
            ConnectionStatusEventArgs status = Assert.Single(statuses);
            Assert.Equal(2, status.connection);
            Assert.Equal(5, status.flags);
            Assert.Equal(Address, status.address);
            Assert.Equal(60, status.conn_interval);
            Assert.Equal(100, status.timeout);
            Assert.Equal(0xFF, status.bonding);
        }

        [Fact]
        public void ResponseClearsBusyAndRaisesItsEvent()
        {
            List<AttributeWriteEventArgs> writes = new List<AttributeWriteEventArgs>();
            _bglib.BLEResponseATTClientAttributeWrite += (s, e) => writes.Add(e);
            _bglib.SetBusy(true);

            // A response with 3 payload bytes; the result 0x0181 comes from its last two bytes,
            // low byte first.
            _bglib.Parse(new byte[] { 0x00, 0x03, 0x04, 0x05, 0x02, 0x81, 0x01 });

            Assert.False(_bglib.IsBusy());
            Assert.Equal(0x0181, Assert.Single(writes).result);
        }

        [Fact]
        public void AttributeValuesAreCollectedInRcvdDataInsteadOfRaised()
        {
            bool raised = false;
            _bglib.BLEEventATTClientAttributeValue += (s, e) => raised = true;

            // Two attribute-value events on handle 0x0015, each carrying two value bytes. Their
            // values are appended to rcvdData in arrival order.
            _bglib.Parse(new byte[]
            {
                0x80, 0x07, 0x04, 0x05, 0x02, 0x15, 0x00, 0x01, 0x02, 0x02, 0x05,
                0x80, 0x07, 0x04, 0x05, 0x02, 0x15, 0x00, 0x02, 0x02, 0x00, 0x03
            });

            Assert.Equal(new byte[] { 0x02, 0x05, 0x00, 0x03 }, _bglib.rcvdData);
            Assert.Equal(0x0015, _bglib.att_Handle);
            Assert.Equal(2, _bglib.eventFlag);
            Assert.False(raised);
        }
    }
}
