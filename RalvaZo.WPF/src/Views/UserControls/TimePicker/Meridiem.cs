/*
 * Two values, AM and PM, marking each half of a 12-hour clock.
 */
namespace RalvaZo.WPF.Views.UserControls.TimePicker
{
    public enum Meridiem
    {
        AM,
        PM,
    }
}
