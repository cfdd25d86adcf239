/*
 * Computes the standard reflected CRC-32 of a byte sequence, using a 256-entry lookup table built
 * once from the polynomial 0xEDB88320.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Fieldbus.Configuration.Utils
{
    public static class Crc32
    {
        static uint s_generator = 0xEDB88320;
        static readonly uint[] MCheckSumTable = Enumerable.Range(0, 256).Select(i =>
        {
            var item = (uint)i;
            for (var j = 0; j < 8; j++)
            {
                item = ((item & 1) != 0) ? s_generator ^ (item >> 1) : (item >> 1);
            }
            return item;
        }).ToArray();
       

        public static uint Get<T>(IEnumerable<T> byteStream)
        {
            // The register starts at all ones and is complemented at the end, so empty input gives
            // 0; Convert.ToByte throws for values above 255.
            return ~byteStream.Aggregate(0xffffffff, (checksumRegister, currentByte) => (MCheckSumTable[(checksumRegister & 0xff) ^ Convert.ToByte(currentByte)] ^ (checksumRegister >> 8)));
        }
    }
}
