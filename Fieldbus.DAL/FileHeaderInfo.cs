/*
 * Holds whether a file is available, plus its device id, vendor id and name.
 */
namespace Fieldbus.DAL
{
    public class FileHeaderInfo
    {
        public bool FileAvailable { get; set; }
        public uint DeviceID { get; set; }
        public uint VendorID { get; set; }
        public string FileName { get; set; }
    }
}
