using System;

namespace Fieldbus.Configuration.ViewModel
{
    /// <summary>
    /// Raised by ModuleViewModel.UpdateGridEvent when the user picks a pin type on the module
    /// picture.
    /// </summary>
    public class GridDataEventArgs : EventArgs
    {
        /// <summary>
        /// "Port1".."Port4" for pin 2 and "Port5".."Port8" for pin 4 of ports 1 to 4.
        /// </summary>
        public string PortNum { get; set; }

        /// <summary>
        /// Port 1 to 4 within the module, matched with the grid row's PortNum.
        /// </summary>
        public int GridPortNum { get; set; }

        public int ModuleLocation { get; set; }

        /// <summary>
        /// Localized text of the chosen channel type, as the grid shows it.
        /// </summary>
        public string SelectedType { get; set; }

        /// <summary>
        /// "M" when the change comes from the module picture, which saves at once.
        /// </summary>
        public string Screen { get; set; }
    }
}
