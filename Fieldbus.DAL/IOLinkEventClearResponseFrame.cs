namespace Fieldbus.DAL
{
    /// <summary>
    /// IOLinkEventsClear Response Message frame
    /// </summary>
    public class IOLinkEventClearResponseFrame
    {
        public ushort Instance { get; set; }

        /// <summary>
        /// Held as int, so the meaning of each value rests with the caller.
        /// </summary>
        public int AckOrNack { get; set; }
    }
}
