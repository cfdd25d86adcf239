/*
 * A plain record for one log row, with date and time kept as strings; unlike the other DTOs it
 * raises no change notifications.
 */
using System;
using System.Windows;


namespace Fieldbus.DAL.DTO
{
    public class LogsDataModel
    {
        public int Index { get; set; }
        public string Date { get; set; }
        public string Time { get; set; }
        public string Module { get; set; }
        public string ModulePosition { get; set; }
        public string Description { get; set; }
        public string Remarks { get; set; }
    }
}
