/*
 * Holds the text fields of a more-info parameter response: vendor and product text, hardware and
 * firmware revision and application tag, all as strings, plus DataLength as an int. Nothing here
 * parses or checks them.
 */
namespace Fieldbus.DAL
{
    /// <summary>
    /// IOLinkMoreInfoParam Response Message frame
    /// </summary>
    public class IOLinkMoreInfoParamResponse
    {
        public int DataLength
        {
            get;
            set;
        }
        public string VendorText
        {
            get;
            set;
        }
        public string ProductText
        {
            get;
            set;
        }
        public string HardwareRevision
        {
            get;
            set;
        }
        public string FirmwareRevision
        {
            get;
            set;
        }
        public string ApplicationTag { get; set; }
    }
}
