/*
 * Checks how the device information page reads the shared SerialComManager payload list and runs
 * its Bluetooth countdown. AssignData names the device from a SystemDTO's Description_40.
 * AssignSystemDataPeriodic replaces SystemData only when a poll carries a SystemDTO.
 * AssignBlueToothCountDown starts a timer that counts down and stops it when Bluetooth is reported
 * off. The payload tests swap the singleton's LstObjPayload and put the saved list back in
 * finally, so later tests see the original list even if a call throws.
 */
using System.Collections.Generic;
using System.Threading;
using Fieldbus.CommunicationManager;
using Fieldbus.DAL;
using Fieldbus.Configuration.ViewModel;
using Fieldbus.DAL.DTO;
using Xunit;

namespace Fieldbus.Tests
{
    /// <summary>
    /// xUnit runs tests in one collection one after another, not in parallel, which these tests
    /// need because they reassign SerialComManager.Instance.LstObjPayload.
    /// </summary>
    [Collection("SerialComManager")]
    public class DeviceInformationViewModelTests
    {
        [Fact]
        public void HomeDataWithoutCommDataNamesTheDeviceFromItsSystemData()
        {
            var viewModel = new DeviceInformationViewModel();
            var kept = SerialComManager.Instance.LstObjPayload;
            SerialComManager.Instance.LstObjPayload = new List<ReadDataResponseFrame> { new ReadDataResponseFrame { ConfigData = new SystemDTO { Description_40 = "Valve bank" } } };
            try
            {
                viewModel.AssignData();
            }
            finally
            {
                SerialComManager.Instance.LstObjPayload = kept;
            }

            Assert.Equal("Valve bank", viewModel.DeviceName);
            // The payload holds no CommDTO, so the Ethernet section stays hidden.
            Assert.False(viewModel.IsEthernetConnectionVisible);
        }

        [Fact]
        public void PeriodicPollWithoutASystemEntryKeepsTheLastSystemData()
        {
            var viewModel = new DeviceInformationViewModel();
            var polled = new SystemDTO { Description_40 = "Valve bank" };
            var kept = SerialComManager.Instance.LstObjPayload;
            try
            {
                SerialComManager.Instance.LstObjPayload = new List<ReadDataResponseFrame> { new ReadDataResponseFrame { ConfigData = polled } };
                viewModel.AssignSystemDataPeriodic();
                SerialComManager.Instance.LstObjPayload = new List<ReadDataResponseFrame> { new ReadDataResponseFrame { ConfigData = new CommDTO() } };
                // The second poll carries only a CommDTO. SystemData must still be the first
                // poll's object itself, so the test uses Assert.Same rather than an equality
                // check.
                viewModel.AssignSystemDataPeriodic();
            }
            finally
            {
                SerialComManager.Instance.LstObjPayload = kept;
            }

            Assert.Same(polled, viewModel.SystemData);
        }

        [Fact]
        public void BluetoothCountdownRunsFromTheReportedMinutesUntilBluetoothIsOff()
        {
            var viewModel = new DeviceInformationViewModel();

            // A status poll with Bluetooth on and 2 minutes left; the first tick comes after a second.
            viewModel.AssignBlueToothCountDown(new SystemDTO { BlueToothStatus = 1, BluetoothRemainingTime = 2 });
            // Waits at most 50 × 100 ms = 5 s for the timer to turn Bluetooth on, and stops
            // waiting as soon as it does.
            for (int wait = 0; wait < 50 && !viewModel.IsBlueToothOn; wait++)
            {
                Thread.Sleep(100);
            }

            Assert.True(viewModel.IsBlueToothOn);
            // Counting down from 2 minutes, one or more ticks leave a text somewhere from 01:59
            // down to 01:50, hence the prefix check.
            Assert.StartsWith("01:5", viewModel.BlueToothCountDownTime);

            viewModel.AssignBlueToothCountDown(new SystemDTO { BlueToothStatus = 0, BluetoothRemainingTime = 2 });

            Assert.Equal(string.Empty, viewModel.BlueToothCountDownTime);
        }
    }
}
