/*
 * Holds the result of a ReadManageIODDParam read: vendor name, device and vendor ids, the sizes of
 * the IODD, image and vendor logo files, their file names, and raw bytes in FileData and
 * VendorFileData. Sizes and ids are unsigned and DataLengthOfParam is an int. No member ties the
 * stored sizes to the byte arrays' lengths.
 */
namespace Fieldbus.DAL
{
    /// <summary>
    /// ReadManageIODDParam Response Message frame
    /// </summary>
    public class ReadManageIODDParamDataResponseFrame
    {
        public string VendorName
        {
            get;
            set;
        }

        public uint IODDFileSize
        {
            get;
            set;
        }

        public uint ImageFileSize
        {
            get;
            set;
        }
        public uint VendorLogoFileSize
        {
            get;
            set;
        }
        public uint DeviceID
        {
            get;
            set;
        }
        public uint VendorID
        {
            get;
            set;
        }


        public string ImageFileName
        {
            get;
            set;
        }
        public string VendorFileName
        {get;
            set;
            }

        public int DataLengthOfParam { get; set; } //2bytes

        public string IODDFileName
        {
            get;
            set;
        }

        public byte[] FileData { get; set; }

        public byte[] VendorFileData { get; set; }

    }
}
