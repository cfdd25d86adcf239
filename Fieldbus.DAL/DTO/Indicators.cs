/*
 * Lists twenty named values numbered 0 to 19 with no gaps, so Green, at 0, is the default of any
 * unset Indicators field.
 */
namespace Fieldbus.DAL.DTO
{
    public enum Indicators
    {
        Green = 0,
        Red = 1,
        Blue = 2,
        Yellow = 3,
        Gray = 4,
        GreenFlashing = 5,
        RedFlashing = 6,
        YellowFlashing = 7,
        Orange = 8,
        Magenta = 9,
        MagentaFlashing = 10,
        Cyan = 11,
        CyanFlashing = 12,
        WhiteFlashing = 13,
        BlueFlashing = 14,
        BlueBigWink = 15,
        BlueSmallWink = 16,
        YellowBigWink = 17,
        YellowFastWink = 18,
        YellowSmallWink = 19,

    }
}
