/*
 * View kinds numbered in blocks: DataTemplate at 1, page views from 10, layout and container views
 * from 30, and single controls, Timer included, from 60. Every value is explicit, so adding a
 * member does not shift existing numbers.
 */
namespace RalvaZo.Models.Design.Ctrl;

public enum ViewId
{
    DataTemplate = 1,

    ContentPage = 10,
    MasterDetailPage = 11,
    TabbedPage = 12,
    CarouselPage = 13,

    ScrollViewer = 30,
    ContentView = 31,
    WizardPage = 32,
    Border = 33,
    Grid = 34,
    ListView = 35,
    CarouselView = 36,
    FlexLayout = 37,

    Timer = 60,
    Label = 61,
    Button = 62,
    RadioButton = 63,
    TextBox = 64,
    Editor = 65,
    CheckBox = 66,
    ToggleSwitch = 67,
    Image = 68,
    ComboBox = 69,
    DatePicker = 70,
    TimePicker = 71,
    NISSignaturePad = 72,
    SignaturePadView = 73,
    NISGallery = 74,
    NISDatePicker = 75,
    NISComboBox = 76,
}
