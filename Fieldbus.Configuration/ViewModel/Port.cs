namespace Fieldbus.Configuration.ViewModel
{
    /// <summary>
    /// Names of the pins of one IO module, parsed by name. A1..A4 and B1..B4 are pin 2 and pin 4
    /// of ports 1 to 4 as the grid columns name them; Port1..Port4 are pin 2 and Port5..Port8 are
    /// pin 4 of ports 1 to 4 as the module picture names them.
    /// </summary>
    public enum Port
    {
        A1,
        A2,
        A3,
        A4,
        B1,
        B2,
        B3,
        B4,
        Port1,
        Port2,
        Port3,
        Port4,
        Port5,
        Port6,
        Port7,
        Port8
    }
}
