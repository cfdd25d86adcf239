/*
 * Drives BLEConnectionAdapter by feeding hand-built packets to its BGLib and checks the connection
 * state machine. A connection status starts the service search, and the matching service's group
 * sets the handle range. The procedure-completed events then step through attribute discovery,
 * turning notifications on and sending the session frame once.
 */
using System.Collections.Generic;
using System.Linq;
using Fieldbus.Communication;
using Fieldbus.Communication.BLE.Events.GAP;
using Xunit;

namespace Fieldbus.Tests
{
    /// <summary>
    /// No dongle exists here: Attach leaves the port closed and reports false, so each write the
    /// adapter attempts fails after SendCommand has marked the stack busy. A command sent shows
    /// as IsBusy().
    /// </summary>
    public class BLEConnectionAdapterTests
    {
        private static readonly byte[] ServiceUuid =
            { 0x9e, 0xca, 0xdc, 0x24, 0x0e, 0xe5, 0xa9, 0xe0, 0x93, 0xf3, 0xa3, 0xb5, 0x01, 0x00, 0x40, 0x6e };
        private static readonly byte[] ProcedureCompleted = { 0x80, 0x05, 0x04, 0x01, 0x02, 0x00, 0x00, 0x00, 0x00 };

        private readonly BLEConnectionAdapter _adapter = new BLEConnectionAdapter();

        public BLEConnectionAdapterTests()
        {
            Assert.False(_adapter.Attach("/dev/no-ble-dongle"));
        }

        /// <summary>
        /// Clears busy before parsing, so the result tells whether handling this one chunk sent a
        /// command.
        /// </summary>
        private bool Sent(byte[] chunk)
        {
            _adapter.bglib.SetBusy(false);
            _adapter.bglib.Parse(chunk);
            return _adapter.bglib.IsBusy();
        }

        private static byte[] Event(byte classId, byte eventId, params byte[] payload)
        {
            return new byte[] { 0x80, (byte)payload.Length, classId, eventId }.Concat(payload).ToArray();
        }

        /// <summary>
        /// A find-information-found event: a fixed first byte, the handle as its low byte with a
        /// zero high byte, the UUID length, then the UUID.
        /// </summary>
        private static byte[] FindInformationFound(byte handle, params byte[] uuid)
        {
            return Event(4, 4, new byte[] { 0x02, handle, 0x00, (byte)uuid.Length }.Concat(uuid).ToArray());
        }

        [Fact]
        public void ScanResponseIsHandedOnAndConnectionStatusStartsServiceSearch()
        {
            List<ScanResponseEventArgs> scans = new List<ScanResponseEventArgs>();
            _adapter.UpdateScanResponseEvent += (s, e) => scans.Add(e);

            // The connection status is cut after 9 bytes, so the adapter can only act when Sent
            // delivers the remaining bytes.
            _adapter.bglib.Parse(BGLibTests.ScanResponse.Concat(BGLibTests.ConnectionStatus.Take(9)).ToArray());
            Assert.True(Sent(BGLibTests.ConnectionStatus.Skip(9).ToArray()));

            Assert.Equal(new byte[] { 0x11, 0x22, 0x33, 0x44, 0x55, 0x66 }, Assert.Single(scans).sender);
            Assert.Equal(2, _adapter.connection_handle);
            Assert.Equal(2, _adapter.bglib.connection_handle);
            Assert.Equal(BLEConnectionAdapter.STATE_FINDING_SERVICES, _adapter.app_state);
        }

        [Fact]
        public void DiscoveryChainEnablesNotificationsThenSendsTheSessionFrameOnce()
        {
            Assert.True(Sent(BGLibTests.ConnectionStatus));

            // The device's service gives the handle range; a later group of another service does not.
            Assert.False(Sent(Event(4, 2, new byte[] { 0x02, 0x0C, 0x00, 0x20, 0x00, 0x10 }.Concat(ServiceUuid).ToArray())));
            Assert.False(Sent(Event(4, 2, 0x02, 0x21, 0x00, 0x25, 0x00, 0x02, 0x00, 0x18)));
            Assert.Equal(0x000C, _adapter.att_handlesearch_start);
            Assert.Equal(0x0020, _adapter.att_handlesearch_end);

            Assert.True(Sent(ProcedureCompleted));
            Assert.Equal(BLEConnectionAdapter.STATE_FINDING_ATTRIBUTES, _adapter.app_state);

            // Both characteristic UUIDs are the service UUID with byte 12 replaced, 0x02 for
            // writeUuid and 0x03 for readUuid. The two-byte UUID after them gives the CCC handle.
            byte[] writeUuid = ServiceUuid.ToArray();
            writeUuid[12] = 0x02;
            byte[] readUuid = ServiceUuid.ToArray();
            readUuid[12] = 0x03;
            // Discovery events only record handles; nothing is sent until the procedure completes.
            Assert.False(Sent(FindInformationFound(0x0E, writeUuid)
                .Concat(FindInformationFound(0x10, readUuid))
                .Concat(FindInformationFound(0x11, 0x02, 0x29)).ToArray()));
            Assert.Equal(0x0E, _adapter.att_handle_measurement);
            Assert.Equal(0x10, _adapter.att_handle_measurement_Read);
            Assert.Equal(0x11, _adapter.att_handle_measurement_ccc);

            // Notifications on, then the session frame, then nothing more.
            Assert.True(Sent(ProcedureCompleted));
            Assert.Equal(BLEConnectionAdapter.STATE_LISTENING_MEASUREMENTS, _adapter.app_state);
            Assert.True(Sent(ProcedureCompleted));
            Assert.False(Sent(ProcedureCompleted));
        }
    }
}
