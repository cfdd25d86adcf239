using System;
using Fieldbus.ConfigurationManager;
using Xunit;
using ConfigurationObject = Fieldbus.DAL.Constants.Enums.ConfigurationObject;

namespace Fieldbus.Tests
{
    public class CommandsManagerTests
    {
        [Fact]
        public void ReadEntriesAreObjectInstanceRowAndColumnThree()
        {
            Assert.Equal(new byte[] { 0, 1, 0, 1, 0, 47, 0, 3, 0, 1, 0, 2, 0, 47, 0, 3 },
                CommandsManager.CreateTRCListForReadForceParams(1, 2, 47, ConfigurationObject.SYSTEM));
            // Selective reads run every row of one instance before the next instance.
            Assert.Equal(new byte[] { 0, 6, 0, 1, 0, 4, 0, 3, 0, 6, 0, 1, 0, 5, 0, 3, 0, 6, 0, 2, 0, 4, 0, 3, 0, 6, 0, 2, 0, 5, 0, 3 },
                new CommandsManager().CreateTRCListForSelectiveParams(4, 5, 2, ConfigurationObject.VALVE));
        }

        [Fact]
        public void WriteEntryAddsLengthAndValueToTheReadEntry()
        {
            Assert.Equal(new byte[] { 0, 5, 0, 5, 0, 12, 0, 3, 0, 2, 0, 1 },
                CommandsManager.CreateTRCForWriteParams(12, 5, (short)1, ConfigurationObject.DO, 2));
        }

        [Theory]
        [InlineData(0x01020304, 4, "01-02-03-04")]       // numbers big-endian at their size
        [InlineData("AB", 5, "41-42-00-00-00")]          // text NUL-padded to the row length
        [InlineData("10.0.0.7", 4, "0A-00-00-07")]       // a 4-byte text row is an IPv4 address
        public void ValuesAreEncodedByType(object value, int length, string hex)
        {
            Assert.Equal(hex, BitConverter.ToString(CommandsManager.GetBytesForDataValue(ref value, ref length)));
        }
    }
}
