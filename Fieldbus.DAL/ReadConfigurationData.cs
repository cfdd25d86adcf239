namespace Fieldbus.DAL
{
    /// <summary>
    /// ReadConfigurationData  Response Message frame
    /// </summary>
    public class ReadConfigurationData
    {
        public byte[] ConfigurationData
        {
            get;
            set;
        }
    }
}
