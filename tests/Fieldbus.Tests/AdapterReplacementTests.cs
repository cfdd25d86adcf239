using Fieldbus.Communication;
using Fieldbus.CommunicationManager;
using Xunit;

namespace Fieldbus.Tests
{
    /// <summary>
    /// SerialComManager holds one adapter at a time; the adapter a new link replaces lets go of
    /// its port first, so the port can be opened again.
    /// </summary>
    [Collection("SerialComManager")]
    public class AdapterReplacementTests
    {
        [Fact]
        public void BleScanAfterADisconnectGetsANewAdapter()
        {
            SerialComManager.Instance.ConnectionAdapter = null;
            SerialComManager.Instance.Attach("/dev/no-ble-dongle");
            var ble = SerialComManager.Instance.ConnectionAdapter;

            ble.Disconnect();
            SerialComManager.Instance.Attach("/dev/no-ble-dongle");

            Assert.NotSame(ble, SerialComManager.Instance.ConnectionAdapter);
        }

        [Fact]
        public void UsbConnectDisconnectsTheBleAdapterItReplaces()
        {
            var ble = new BLEConnectionAdapter();
            ble.Attach("/dev/no-ble-dongle");
            SerialComManager.Instance.ConnectionAdapter = ble;

            SerialComManager.Instance.Connect("/dev/no-usb-port", true);

            // No dongle here, so the BLE link close it sent shows as IsBusy().
            Assert.True(ble.bglib.IsBusy());
        }

        [Fact]
        public void BleScanDisconnectsTheAdapterItReplaces()
        {
            var usb = RecordingAdapter.Attach();

            SerialComManager.Instance.Attach("/dev/no-ble-dongle");

            Assert.Equal(1, usb.Disconnects);
        }
    }
}
