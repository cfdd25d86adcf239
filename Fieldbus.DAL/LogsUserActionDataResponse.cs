namespace Fieldbus.DAL
{
    /// <summary>
    /// One chunk of the gzip events file, in arrival order.
    /// </summary>
    public class LogsUserActionDataResponse
    {
        public byte[] BytUserActionData { get; set; }
    }
}
