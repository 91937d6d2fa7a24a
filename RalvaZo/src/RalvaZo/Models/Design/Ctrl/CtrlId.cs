/*
 * Numbers the kinds of UI controls; Grid is 1 and the general controls count up from 10.
 */
namespace RalvaZo.Models.Design.Ctrl
{
    public enum CtrlId
    {
        Grid = 1,
        //General
        Label = 10, Button, RadioButton, TextBox, CheckBox, ToggleSwitch, ComboBox, DatePicker,
        ListView,
    }
}
