/*
 * MasterViewManagerTests checks the request frames that MasterViewManager passes to
 * SerialComManager, recorded by a RecordingAdapter. They cover keep-alive reads, system and status
 * reads split into frames of at most ten 8-byte entries, with every frame cached and only the
 * first sent, and one-byte selector requests. ConfigManagerTests builds before/after DTO pairs and
 * checks that each config manager's LstModifiedData holds one write entry per changed row. Each
 * entry is addressed by object, instance and row and carries a length-prefixed value.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Fieldbus.CommunicationManager;
using Fieldbus.ConfigurationManager;
using Fieldbus.DAL.DTO;
using Xunit;
using CMDID = Fieldbus.DAL.Constants.Enums.CMDID;
using ConfigurationObject = Fieldbus.DAL.Constants.Enums.ConfigurationObject;
using DEVICEMODE = Fieldbus.DAL.Constants.Enums.DEVICEMODE;

namespace Fieldbus.Tests
{
    /// <summary>
    /// Tests in one xUnit collection never run in parallel, which keeps them from sharing the
    /// SerialComManager singleton at the same time.
    /// </summary>
    [Collection("SerialComManager")]
    public class MasterViewManagerTests
    {
        /// <summary>
        /// Field initializers run once per test, so each test records into its own fresh adapter.
        /// </summary>
        private readonly RecordingAdapter _adapter = RecordingAdapter.Attach();
        private readonly MasterViewManager _manager = new MasterViewManager();

        /// <summary>
        /// One 8-byte entry per instance and row, with instances in the outer loop. Each entry is
        /// the object code as two bytes with a zero high byte, then the instance and row as
        /// big-endian ushorts, then 0 and 3. For example, COMM with 3 instances and rows 11 to 17
        /// gives 21 entries, or 168 bytes.
        /// </summary>
        private static IEnumerable<byte> Trcs(ConfigurationObject obj, int instances, int firstRow, int lastRow) =>
            from inst in Enumerable.Range(1, instances)
            from row in Enumerable.Range(firstRow, lastRow - firstRow + 1)
            from b in new[] { 0, (int)obj, inst >> 8, inst, row >> 8, row, 0, 3 }
            select (byte)b;

        [Fact]
        public void KeepAliveReadsSystemRow47AndRow44OverBle()
        {
            _manager.ReadPLCConnectionStatus(true);
            _manager.ReadPLCConnectionStatus(false);

            Assert.Equal(new byte[] { 0x02, 0x05, 0x02, 0x00, 0x00, 0x08, 0xAB, 0x00, 0x01, 0x00, 0x01, 0x00, 0x2F, 0x00, 0x03, 0x52, 0xC6, 0x21, 0x51, 0x03 },
                _adapter.Sent[0].Item1);
            // The false call goes out as one ALL_PARAM_READ_REQUEST holding SYSTEM instance 1 row
            // 47 followed by row 44.
            Assert.Equal(RecordingAdapter.Frame(CMDID.ALL_PARAM_READ_REQUEST, 0, Trcs(ConfigurationObject.SYSTEM, 1, 47, 47).Concat(Trcs(ConfigurationObject.SYSTEM, 1, 44, 44))),
                _adapter.Sent[1].Item1);
        }

        [Fact]
        public void SystemConfigReadGoesOutInFramesOfTenTrcs()
        {
            _manager.ReadSystemConfigData();

            // COMM rows 22, 11 to 17 and 4 for three instances give 3 + 21 + 3 = 27 entries.
            // SYSTEM rows 8, 26 to 28, 22 and 30 to 47 give 1 + 3 + 1 + 18 = 23 entries. That is
            // 50 entries of 8 bytes, 400 bytes, cut into five frames of 80 bytes.
            byte[] trcs = Trcs(ConfigurationObject.COMM, 3, 22, 22).Concat(Trcs(ConfigurationObject.COMM, 3, 11, 17))
                .Concat(Trcs(ConfigurationObject.COMM, 3, 4, 4)).Concat(Trcs(ConfigurationObject.SYSTEM, 1, 8, 8))
                .Concat(Trcs(ConfigurationObject.SYSTEM, 1, 26, 28)).Concat(Trcs(ConfigurationObject.SYSTEM, 1, 22, 22))
                .Concat(Trcs(ConfigurationObject.SYSTEM, 1, 30, 47)).ToArray();
            var expected = Enumerable.Range(0, 5).Select(f => RecordingAdapter.Frame(CMDID.ALL_PARAM_READ_REQUEST, 0, trcs.Skip(80 * f).Take(80))).ToList();
            Assert.Equal(400, trcs.Length);
            Assert.Equal(expected, SerialComManager.Instance._lstMultipleFramesCache);
            // Only the first cached frame reaches the adapter, and Item2 equals the number of
            // cached frames.
            Assert.Equal(expected[0], _adapter.Sent.Single().Item1);
            Assert.Equal(5, _adapter.Sent.Single().Item2);
        }

        [Fact]
        public void AllInstanceReadFramesEachObjectByRowsPerInstance()
        {
            _manager.ReadStatusData();

            var frames = SerialComManager.Instance._lstMultipleFramesCache;
            // IOCONFIG 35 rows at 10, VALVE 7 rows at 7 (7/32 falls back), DO 2, SYSTEM 22 rows at 10.
            Assert.Equal(new[] { 80, 80, 80, 40, 56, 16, 80, 80, 16 }, frames.Select(f => f[4] << 8 | f[5]));
            // Entries start at byte 7 and the instance's low byte sits 3 bytes into each entry. A
            // zero there asks for every instance, which AddReadData then splits into instances
            // 1..n.
            Assert.All(frames.SelectMany(f => Enumerable.Range(0, (f[5]) / 8).Select(i => f[7 + 8 * i + 3])), inst => Assert.Equal(0, inst));
            Assert.Equal(9, _adapter.Sent.Single().Item2);
        }

        [Fact]
        public void HomeAllParameterReadIsSentEachTime()
        {
            _manager.ReadAllParamsForHome();
            _manager.ReadAllParamsForHome();

            // Two calls must give two sends; a repeated request is not suppressed.
            Assert.Equal(2, _adapter.Sent.Count);
        }

        [Fact]
        public void LogAndDeviceModeRequestsCarryOneSelectorByte()
        {
            _manager.ReadLogsData(0x08);
            _manager.RequestDeviceMode(DEVICEMODE.CONFIGURATION);
            _manager.ReleaseDeviceMode(DEVICEMODE.CONFIGURATION);

            // 0x08 goes out as the only payload byte, and DEVICEMODE.CONFIGURATION becomes byte 4
            // in both the request and the release.
            Assert.Equal(new[]
            {
                RecordingAdapter.Frame(CMDID.LOG_READ_REQUEST, 0, new byte[] { 8 }),
                RecordingAdapter.Frame(CMDID.DEVICEMODE_REQUEST, 0, new byte[] { 4 }),
                RecordingAdapter.Frame(CMDID.DEVICEMODE_RELEASE, 0, new byte[] { 4 }),
            }, _adapter.Sent.Select(s => s.Item1));
        }
    }

    public class ConfigManagerTests
    {
        /// <summary>A DTO as read from the device: text rows hold text, never null.</summary>
        private static T Read<T>() where T : new()
        {
            var dto = new T();
            // Only writable, non-indexed string properties are touched; a null becomes an empty
            // string, and any value the constructor set is kept.
            foreach (var p in typeof(T).GetProperties().Where(p => p.PropertyType == typeof(string) && p.CanWrite && p.GetIndexParameters().Length == 0))
            {
                if (p.GetValue(dto, null) == null) p.SetValue(dto, "", null);
            }
            return dto;
        }

        /// <summary>
        /// The expected write entry: object, instance and row as big-endian ushorts with zero high
        /// bytes, the same 0 and 3 as a read entry, the value length as a ushort, then the value.
        /// </summary>
        private static byte[] Write(ConfigurationObject obj, int inst, int row, params byte[] data) =>
            new byte[] { 0, (byte)obj, 0, (byte)inst, 0, (byte)row, 0, 3, 0, (byte)data.Length }.Concat(data).ToArray();

        [Fact]
        public void SystemSettingsWriteChangedRowsButNeverTheClockRows()
        {
            var system = Read<SystemDTO>();
            var newSystem = (SystemDTO)system.Clone();
            newSystem.QCMode = 2;
            newSystem.SystemTime = newSystem.SystemTime.AddHours(1);
            newSystem.BluetoothRemainingTime = 9;
            var comm = Read<CommDTO>();
            comm.IPAddress_4 = "192.168.0.10";
            var newComm = (CommDTO)comm.Clone();
            newComm.IPAddress_4 = "192.168.0.20";
            var manager = new SystemConfigManager();

            manager.GetSystemModifiedData(newSystem, system);
            manager.GetCommModifiedData(newComm, comm);

            // Only QCMode (row 45, two bytes) appears; the SystemTime and BluetoothRemainingTime
            // changes add nothing. The second call appends to the same list, and its IP text goes
            // out as four decimal bytes in COMM instance 3 row 11.
            Assert.Equal(Write(ConfigurationObject.SYSTEM, 1, 45, 0, 2).Concat(Write(ConfigurationObject.COMM, 3, 11, 192, 168, 0, 20)), manager.LstModifiedData);
        }

        [Fact]
        public void ValveGridChangesWriteToTheRowsChannel()
        {
            var unchanged = new ObservableCollection<ValveDTO> { Read<ValveDTO>() };
            var valve = Read<ValveDTO>();
            valve.ChanNum = 3;
            var cache = new ObservableCollection<ValveDTO> { valve };
            var edited = new ObservableCollection<ValveDTO> { (ValveDTO)valve.Clone() };
            edited[0].CycleLimit = 0x01020304;
            var manager = new ValveConfigManager();

            Assert.False(new ValveConfigManager().IsModifiedDataExist(ref unchanged, ref unchanged, ref unchanged, ref unchanged));
            // Only the third and fourth arguments differ, the edited grid and its cache.
            Assert.True(manager.IsModifiedDataExist(ref unchanged, ref unchanged, ref edited, ref cache));
            // The instance is the row's ChanNum, 3, and CycleLimit 0x01020304 goes out big-endian
            // as 1, 2, 3, 4 in row 18.
            Assert.Equal(Write(ConfigurationObject.VALVE, 3, 18, 1, 2, 3, 4), manager.LstModifiedData);
            Assert.Single(manager.LstData);
        }

        [Fact]
        public void ChannelChangesWriteToTheirChannelAndSkipIOLinkDeviceData()
        {
            var manager = new IOConfigManager();
            var di = Read<DigitalInputDTO>();
            di.ChannelNum = 4;
            var newDi = (DigitalInputDTO)di.Clone();
            newDi.DeBounceTime = 7;
            manager.GetModifiedData(newDi, di);
            // Each GetModifiedData call starts a new list, so after the DO call below only its
            // entry remains. DeBounceTime goes out as one byte in row 9, and the instance is
            // ChannelNum 4.
            Assert.Equal(Write(ConfigurationObject.DI, 4, 9, 7), manager.LstModifiedData);

            var dout = Read<DigitalOutputDTO>();
            dout.ChannelNum = 6;
            var newDo = (DigitalOutputDTO)dout.Clone();
            newDo.ResetMode = 1;
            manager.GetModifiedData(newDo, dout);
            Assert.Equal(Write(ConfigurationObject.DO, 6, 21, 0, 1), manager.LstModifiedData);

            var ioLink = Read<IOLinkDTO>();
            ioLink.ChannelNum = 2;
            var newIoLink = (IOLinkDTO)ioLink.Clone();
            newIoLink.ChanDescription_20 = "Sensor";
            newIoLink.InputData_32 = "0A";
            manager.GetModifiedData(newIoLink, ioLink);
            // The text is zero-padded to 21 bytes, "Sensor" plus 15 zeros, in row 6. The
            // InputData_32 change adds no entry.
            Assert.Equal(Write(ConfigurationObject.IOLINK, 2, 6, "Sensor".Select(c => (byte)c).Concat(new byte[15]).ToArray()), manager.LstModifiedData);
            Assert.Single(manager.LstData);

            // A text longer than its 21-byte row: the length field counts every byte sent.
            newIoLink.ChanDescription_20 = new string('S', 25);
            manager.GetModifiedData(newIoLink, ioLink);
            Assert.Equal(Write(ConfigurationObject.IOLINK, 2, 6, Enumerable.Repeat((byte)'S', 25).ToArray()), manager.LstModifiedData);
        }

        [Fact]
        public void UnsetTextRowsDoNotStopTheComparison()
        {
            // Built with new, so the text rows are null; the comparison must still reach the
            // changed numeric row.
            var module = new IOConfigDTO();
            var moduleCache = (IOConfigDTO)module.Clone();
            module.Chan1_Type = 2;
            var port = new PortConfigViewManager();
            port.GetModifiedData(module, moduleCache, 2);
            // The instance comes from the last argument, 2, and Chan1_Type goes out as two bytes
            // in row 14.
            Assert.Equal(Write(ConfigurationObject.IOCONFIG, 2, 14, 0, 2), port.LstModifiedData);

            var io = new IOConfigManager();
            var dout = new DigitalOutputDTO { ChannelNum = 6 };
            var newDo = (DigitalOutputDTO)dout.Clone();
            newDo.ResetMode = 1;
            io.GetModifiedData(newDo, dout);
            Assert.Equal(Write(ConfigurationObject.DO, 6, 21, 0, 1), io.LstModifiedData);

            var ioLink = new IOLinkDTO { ChannelNum = 2 };
            var newIoLink = (IOLinkDTO)ioLink.Clone();
            newIoLink.PortType = 3;
            io.GetModifiedData(newIoLink, ioLink);
            Assert.Equal(Write(ConfigurationObject.IOLINK, 2, 9, 0, 3), io.LstModifiedData);
        }

        [Fact]
        public void PortConfigWritesOnlyTheChangedModulesInstance()
        {
            var module1 = Read<IOConfigDTO>();
            var module2 = Read<IOConfigDTO>();
            var module2Cache = (IOConfigDTO)module2.Clone();
            var module3 = Read<IOConfigDTO>();
            var module3Cache = (IOConfigDTO)module3.Clone();
            module2.Chan1_Type = 2;
            var manager = new PortConfigViewManager();

            // module1 is passed as both current and cache, so only module2 differs, and its
            // position makes it instance 2.
            Assert.True(manager.IsModifiedDataExist(ref module1, ref module1, ref module2, ref module2Cache, ref module3, ref module3Cache));
            Assert.Equal(Write(ConfigurationObject.IOCONFIG, 2, 14, 0, 2), manager.LstModifiedData);
            // LstData holds a single array equal to the whole modified list.
            Assert.Equal(new[] { manager.LstModifiedData.ToArray() }, manager.LstData);
        }
    }
}
