/*
 * Carries IODDData, a settable byte array, and nothing else.
 */
namespace Fieldbus.DAL
{
    public class IODDFileData
    {
        public byte[] IODDData
        {
            get;
            set;
        }

    }
}
