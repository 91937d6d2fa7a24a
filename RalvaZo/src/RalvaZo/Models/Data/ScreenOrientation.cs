/*
 * Screen orientations as single-bit flags: Portrait is 1 and Landscape is 2.
 */
namespace RalvaZo.Models.Data;

public enum ScreenOrientation
{
    Portrait = 1 << 0,
    Landscape = 1 << 1
}
