using System;
using System.Collections.Generic;

namespace Fieldbus.DAL.DTO
{
    /// <summary>
    /// Valve event arguments
    /// </summary>
    public class ValveEventArgs : EventArgs
    {
        /// <summary>
        /// Gets and sets data
        /// </summary>
        public List<string> Data { get; set; }

        /// <summary>
        /// Constructor
        /// </summary>
        public ValveEventArgs(List<string> data)
        {
            // The list is stored as given, null included, so later changes by the caller are
            // visible through Data.
            Data = data;
        }
    }
}
