using System.Collections.Generic;

namespace Fieldbus.DAL.DTO
{
    /// <summary>
    /// Model for IODescription class.
    /// </summary>
    public class IOLinkDescriptionModel
    {
        #region Properties
        /// <summary>
        /// Gets or sets vendor ID value
        /// </summary>
        public string VendorID { get; set; }
        /// <summary>
        /// Gets or sets vendor name
        /// </summary>
        public string VendorName { get; set; }
        /// <summary>
        /// Gets or sets device ID value
        /// </summary>
        public string DeviceID { get; set; }
        /// <summary>
        /// Gets or sets file name
        /// </summary>
        public string FileName { get; set; }
        /// <summary>
        /// Gets or sets file size
        /// </summary>
        public string Size { get; set; }
        /// <summary>
        /// Gets or sets file that contains graph data in bytes
        /// </summary>
        public List<byte> GraphicData { get; set; }
        #endregion
    }
}
