using System;

namespace Fieldbus.Configuration.ViewModel
{
    /// <summary>
    /// Raised by PortConfigDataGridViewModel.UpdateGridColumnEvent when the user picks a new pin
    /// type in a row's combo box.
    /// </summary>
    public class GridDataColumnEventArgs : EventArgs
    {
        /// <summary>
        /// "A" for pin 2 or "B" for pin 4.
        /// </summary>
        public string Port { get; set; }

        /// <summary>
        /// Port 1 to 4 within the module.
        /// </summary>
        public int PortNum { get; set; }

        /// <summary>
        /// Module location 1 to 3.
        /// </summary>
        public int ModuleLocation { get; set; }

        /// <summary>
        /// Localized text of the chosen channel type.
        /// </summary>
        public string PortValue { get; set; }
    }
}
