/*
 * Attribute carrying a row number and a data type length, both ints.
 */
using System;

namespace Fieldbus.DAL
{
    public class RowNumberAttribute : Attribute
    {
        public int RowNum { get; set; }

        public int DataTypeLength { get; set; }
    }
}
