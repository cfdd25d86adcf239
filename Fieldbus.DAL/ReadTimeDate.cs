/*
 * Holds a time and date as separate strings: hh, mm, ss, hours and Meridian for the time, and dd,
 * MM and yyyy for the date. DataLengthOfParam is a string here, unlike the int it is in the other
 * frames that carry it.
 */
namespace Fieldbus.DAL
{
    /// <summary>
    /// ReadTimeDate Response Message frame
    /// </summary>
    public class ReadTimeDate
    {
        public string hh
        {
            get;
            set;
        }

        public string mm
        {
            get;
            set;
        }
        public string ss
        {
            get;
            set;
        }
        public string hours
        {
            get;
            set;
        }
        public string Meridian
        {
            get;
            set;
        }
        public string dd
        {
            get;
            set;
        }
        public string MM
        {
            get;
            set;
        }
        public string yyyy
        {
            get;
            set;
        }
        public string DataLengthOfParam { get; set; } //2bytes

    }
}
