/*
 * Holds one event entry: Identifier and Code as unsigned integers, and its date and time kept as a
 * single string rather than a DateTime.
 */
namespace Fieldbus.DAL
{
    /// <summary>
    /// IOLinkEvents Response Message frame
    /// </summary>
    public class IOLinkEventsDataResponseFrame
    {
        public uint Identifier
        {
            get;
            set;
        }
        public uint Code
        {
            get;
            set;
        }


        public string DateTime
        {
            get;
            set;
        }

    }
}
