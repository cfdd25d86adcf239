/*
 * Checks ParseDataStructure.ParseData on reply frames built from raw big-endian fields. A single
 * row decodes into the named DTO property, row 0 fills every field of an object in order, and
 * instance 0 spreads one value to each instance. A zero length leaves a field untouched. The
 * parser keeps the DTO it built for an instance, so a later one-row reply through the same parser
 * updates that object. A theory also checks that the bound DTO types notify through
 * INotifyPropertyChanged.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Text;
using Fieldbus.DAL;
using Fieldbus.DAL.Constants;
using Fieldbus.DAL.DTO;
using Xunit;

namespace Fieldbus.Tests
{
    public class ParseDataStructureTests
    {
        // Big-endian fields, as the device sends them.
        private static byte[] Be(long value, int length) =>
            Enumerable.Range(0, length).Select(i => (byte)(value >> (8 * (length - 1 - i)))).ToArray();

        /// <summary>
        /// Pads ASCII text with zero bytes to a fixed field size. Text longer than length makes the
        /// array size negative, which throws.
        /// </summary>
        private static byte[] Str(string text, int length) =>
            Encoding.ASCII.GetBytes(text).Concat(new byte[length - text.Length]).ToArray();

        /// <summary>
        /// Reads two hex digits per byte; an odd trailing digit is ignored.
        /// </summary>
        private static byte[] Hex(string hex) =>
            Enumerable.Range(0, hex.Length / 2).Select(i => Convert.ToByte(hex.Substring(2 * i, 2), 16)).ToArray();

        /// <summary>
        /// Joins the fields into one data block and sets DataLengthOfParam to its total size.
        /// </summary>
        private static ReadDataResponseFrame Frame(Enums.ConfigurationObject obj, ushort instance, ushort row, params byte[][] fields)
        {
            byte[] data = fields.SelectMany(f => f).ToArray();
            return new ReadDataResponseFrame { ObjCode = (ushort)obj, Instance = instance, RowNo = row, ColNo = 3, DataLengthOfParam = data.Length, Data = data };
        }

        // As SerialComManager.ProcessBufferData hands over its collected payload list.
        private static DataEventArgs Parse(ParseDataStructure parser, params object[] payload) => parser.ParseData(new List<object>(payload));

        [Theory]
        [InlineData(Enums.ConfigurationObject.SYSTEM, 2, "56616C76652062616E6B0000000000000000000000", "Name_20", "Valve bank")]
        [InlineData(Enums.ConfigurationObject.SYSTEM, 4, "FFFE", "DeviceType", "-2")]
        [InlineData(Enums.ConfigurationObject.SYSTEM, 16, "41C40000", "AuxVoltage", "24.5")]
        [InlineData(Enums.ConfigurationObject.SYSTEM, 6, "47A8C000", "TestDate", "01/02/2000 00:00:00")]
        [InlineData(Enums.ConfigurationObject.COMM, 11, "C0A8010A", "IPAddress_4", "192.168.1.10")]
        [InlineData(Enums.ConfigurationObject.COMM, 12, "0012AB0000FF", "MACAddress_6", "00:12:AB:00:00:FF")]
        public void ParseData_OneRow_DecodesField(Enums.ConfigurationObject obj, int row, string hex, string property, string expected)
        {
            var args = Parse(new ParseDataStructure(), Frame(obj, 1, (ushort)row, Hex(hex)));

            var frame = Assert.Single(args.LstObjPayload);
            // Reads the property by reflection and formats it with the invariant culture, so
            // expected texts such as 24.5 or the month-first date do not depend on the machine's
            // culture.
            object value = frame.ConfigData.GetType().GetProperty(property).GetValue(frame.ConfigData);
            Assert.Equal(expected, Convert.ToString(value, CultureInfo.InvariantCulture));
        }

        [Fact]
        public void ParseData_AllRowsOfValve_ThenOneRowPollKeepsTheRest()
        {
            var parser = new ParseDataStructure();
            // Row 0 carries every valve field in order. Be(-1, 2) gives two 0xFF bytes, because
            // the byte cast drops the shifted sign bits, and it must decode as ForceExitMode -1.
            var all = Frame(Enums.ConfigurationObject.VALVE, 5, 0,
                Str("Valve bank", 21), Be(0, 4), Be(1, 1), Be(5, 1), Str("Clamp", 21),
                Be(2, 2), Be(1, 2), Be(0, 2), Be(1, 2), Be(0, 2), Be(1, 2), Be(0, 2), Be(0, 2), Be(0, 2),
                Be(123456, 4), Be(1, 4), Be(500000, 4), Be(0, 2), Be(1, 2), Be(-1, 2));

            var valve = (ValveDTO)Assert.Single(Parse(parser, all).LstObjPayload).ConfigData;
            Assert.Equal(("Valve bank", (byte)5, "Clamp", (short)2, 123456u, 500000u, (short)-1),
                (valve.Name_20, valve.ChanNum, valve.ChanDescription_20, valve.ValveType, valve.CycleCount, valve.CycleLimit, valve.ForceExitMode));

            // Row 16 alone, with value 7. Through the same parser this must change only CycleCount
            // on the object decoded above and keep Name_20.
            var poll = Assert.Single(Parse(parser, Frame(Enums.ConfigurationObject.VALVE, 5, 16, Be(7, 4))).LstObjPayload);
            Assert.Same(valve, poll.ConfigData);
            Assert.Equal((7u, "Valve bank"), (valve.CycleCount, valve.Name_20));
        }

        [Fact]
        public void ParseData_Instance0_SplitsIntoEachIOConfigInstance()
        {
            // Instance 0, row 3, with three 4-byte values. The parser must cut this into one frame
            // each for instances 1 to 3, each frame carrying its own Status.
            var args = Parse(new ParseDataStructure(), Frame(Enums.ConfigurationObject.IOCONFIG, 0, 3, Be(1, 4), Be(2, 4), Be(3, 4)));

            Assert.Equal(new ushort[] { 1, 2, 3 }, args.LstObjPayload.Select(f => f.Instance));
            Assert.Equal(new[] { 1, 2, 3 }, args.LstObjPayload.Select(f => ((IOConfigDTO)f.ConfigData).Status));
        }

        [Theory]
        [InlineData(typeof(SystemDTO))]
        [InlineData(typeof(CommDTO))]
        [InlineData(typeof(IOConfigDTO))]
        [InlineData(typeof(ModuleDTO))]
        [InlineData(typeof(DigitalInputDTO))]
        public void BoundDtoNotifiesThroughINotifyPropertyChanged(Type type)
        {
            // WPF bindings subscribe through the interface only.
            object dto = Activator.CreateInstance(type);
            var raised = new List<string>();
            ((INotifyPropertyChanged)dto).PropertyChanged += (s, e) => raised.Add(e.PropertyName);

            // Each listed type needs a settable Name_20. One set must raise exactly one
            // notification, with that name.
            type.GetProperty("Name_20").SetValue(dto, "Bank");

            Assert.Equal(new[] { "Name_20" }, raised);
        }

        [Fact]
        public void ParseData_ZeroLengthReply_LeavesFieldAsIs()
        {
            // Data holds bytes but DataLengthOfParam is 0, so Protocols must stay at its default 0
            // rather than being read from Data.
            var frame = new ReadDataResponseFrame { ObjCode = 1, Instance = 1, RowNo = 21, ColNo = 3, DataLengthOfParam = 0, Data = new byte[] { 0, 7 } };

            var system = (SystemDTO)Assert.Single(Parse(new ParseDataStructure(), frame).LstObjPayload).ConfigData;
            Assert.Equal((ushort)0, system.Protocols);
        }
    }
}
