namespace Fieldbus.DAL.DTO
{
    /// <summary>
    /// EventJSONModel refers to JSON model data structure to hold event information.
    /// </summary>
    public class EventJsonModel
    {
        #region Properties
        /// <summary>
        /// Gets or sets id
        /// </summary>
        public string ID { get; set; }
        /// <summary>
        /// Gets or sets module value
        /// </summary>
        public string Module { get; set; }
        /// <summary>
        /// Gets or sets event message
        /// </summary>
        public string Description { get; set; }
        /// <summary>
        /// Gets or sets user action 
        /// </summary>
        public string UserAction { get; set; }
        #endregion
    }
}
