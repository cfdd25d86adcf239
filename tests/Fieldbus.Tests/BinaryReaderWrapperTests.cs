using System;
using System.IO;
using Fieldbus.Common.Common;
using Xunit;

namespace Fieldbus.Tests
{
    public class BinaryReaderWrapperTests
    {
        [Fact]
        public void ReadsIntegersBigEndianAndOneCharPerByte()
        {
            byte[] data = { 0x01, 0x02, 0x01, 0x02, 0x03, 0x04, (byte)'A', 0xE9, 0x00, 0x00, 0xFF };
            using (var reader = new BinaryReaderWrapper(new MemoryStream(data)))
            {
                Assert.Equal(0x0102, reader.ReadUInt16());
                Assert.Equal(0x01020304u, reader.ReadUInt32());
                string field = new string(reader.ReadChars(4));
                Assert.Equal("A\u00E9", reader.GetNullTerminatedString(field));
                Assert.Equal(0xFF, reader.ReadByte());
            }
        }

        [Fact]
        public void ReadsEventTimeStampAsSecondsSince2000()
        {
            // 3600.0f big-endian
            byte[] data = { 0x45, 0x61, 0x00, 0x00 };
            using (var reader = new BinaryReaderWrapper(new MemoryStream(data)))
            {
                Assert.Equal(new DateTime(2000, 1, 1, 1, 0, 0).ToString(), reader.ReadEpochtoString());
            }
        }
    }
}
