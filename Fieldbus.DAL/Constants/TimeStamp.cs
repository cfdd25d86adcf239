/*
 * Stores a time as whole seconds plus a separate millisecond count, both unsigned, with plain
 * get/set properties and no validation.
 */
using Fieldbus.DAL.Constants;
using System;

namespace Fieldbus.DAL.Constants
{
    /// <summary>
    /// Field-based serializers store the two private fields, so renaming them changes the
    /// serialized form.
    /// </summary>
    [Serializable]
    public class TimeStamp
    {
        uint uintSec;
        uint _uintMilliseconds;

        public uint Sec
        {
            set { uintSec = value; }
            get { return uintSec; }
        }

        public uint Milliseconds
        {
            set { _uintMilliseconds = value; }
            get { return _uintMilliseconds; }
        }

    }
}
