using System;
using System.IO;
using System.Text;

namespace Fieldbus.Common.Common
{
    /// <summary>
    /// Reads device replies: integers big-endian, one character per byte (ISO-8859-1), so
    /// ReadChars(n) consumes exactly n bytes whatever the system code page.
    /// </summary>
    public class BinaryReaderWrapper : BinaryReader
    {
        public BinaryReaderWrapper(Stream input) : base(input, Encoding.GetEncoding(28591))
        {
        }

        public override ushort ReadUInt16()
        {
            byte[] bytes = ReadBigEndian(2);
            return BitConverter.ToUInt16(bytes, 0);
        }

        public override uint ReadUInt32()
        {
            byte[] bytes = ReadBigEndian(4);
            return BitConverter.ToUInt32(bytes, 0);
        }

        /// <summary>
        /// Returns the text before the first NUL, or the whole string when there is none.
        /// </summary>
        public string GetNullTerminatedString(string s)
        {
            int index = s.IndexOf('\0');
            return index < 0 ? s : s.Substring(0, index);
        }

        /// <summary>
        /// Reads a 4-byte big-endian float of seconds since 2000-01-01 00:00 local time, the
        /// time base of the DateTime rows, and returns it as general date-time text.
        /// </summary>
        public string ReadEpochtoString()
        {
            float seconds = BitConverter.ToSingle(ReadBigEndian(4), 0);
            DateTime timestampStart = new DateTime(2000, 1, 1, 0, 0, 0, DateTimeKind.Local);
            return timestampStart.AddSeconds(seconds).ToString();
        }

        private byte[] ReadBigEndian(int count)
        {
            byte[] bytes = ReadBytes(count);
            if (bytes.Length < count)
            {
                throw new EndOfStreamException();
            }
            if (BitConverter.IsLittleEndian)
            {
                Array.Reverse(bytes);
            }
            return bytes;
        }
    }
}
