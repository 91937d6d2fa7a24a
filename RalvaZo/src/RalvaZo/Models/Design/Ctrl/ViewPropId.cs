/*
 * Identifiers for view properties and events, numbered 1 to 104 with no gaps. Some members are
 * tagged with GroupFor and a group name. Every value is explicit, so new members should take
 * numbers above 104 instead of renumbering.
 */
using RalvaZo.Models.Data;

namespace RalvaZo.Models.Design.Ctrl;

public enum ViewPropId
{
    Creating = 1,
    Destroying = 2,

    Margin = 3,
    HorizontalAlignment = 4,
    VerticalAlignment = 5,
    Width = 6,
    Height = 7,

    ToolTip = 8,
    ToolTipPosition = 9,

    IsEnabled = 10,
    IsVisible = 11,

    Scale = 12,

    Focused = 13,
    Unfocused = 14,

    Tag = 15,

    SelectedBGColor = 16,
    SelectedFGColor = 17,

    Master = 18,
    Detail = 19,

    Appearing = 20,
    Disappearing = 21,

    IsSearchable = 22,
    Searching = 23,
    SearchResultSelected = 24,

    IsLandscape = 25,
    Title = 26,
    IsHorizontalScrollBarVisible = 27,
    IsVerticalScrollBarVisible = 28,

    ColumnDefinitions = 29,
    RowDefinitions = 30,
    GridColumn = 31,
    GridRow = 32,
    GridColumnSpan = 33,
    GridRowSpan = 34,

    Background = 35,
    Padding = 36,

    Foreground = 37,
    FontAttributes = 38,
    FontFamily = 39,
    FontSize = 40,

    BorderColor = 41,
    BorderWidth = 42,
    CornerRadius = 43,

    Interval = 44,
    IsElapsing = 45,
    Elapsed = 46,

    Text = 47,
    Url = 48,

    MaxLength = 49,
    Format = 50,
    FormatParameter = 51,

    IsReadOnly = 52,
    IsRequired = 53,

    Placeholder = 54,

    TextChanged = 55,
    Completed = 56,

    Clicked = 57,

    IconIndex = 58,

    IconPosition = 59,

    GroupName = 60,
    IsChecked = 61,
    Checked = 62,
    Unchecked = 63,

    /// <summary>
    /// Global shares the DataBinding tag with SortValue, ItemsFieldFormula and ItemsGlobal further
    /// down.
    /// </summary>
    [GroupFor("DataBinding")]
    Global = 64,

    Index = 65,

    Aspect = 66,

    ItemTemplate = 67,
    ItemsSource = 68,

    SelectedIndex = 69,
    SelectedIndexChanged = 70,


    SelectionMode = 71,

    SelectedDate = 72,
    SelectedDateChanged = 73,

    Time = 74,

    TimeChanged = 75,


    AlignItems = 76,
    AlignContent = 77,
    JustifyContent = 78,
    Direction = 79,
    Wrap = 80,
    Position = 81,

    PageIndex = 82,

    Pages = 83,

    /// <summary>
    /// The back button's text, enabled and visible entries carry the ButtonBack tag, while
    /// BBClicked has no tag.
    /// </summary>
    [GroupFor("ButtonBack")]
    BBText = 84,
    
    [GroupFor("ButtonBack")]
    BBIsEnabled = 85,

    [GroupFor("ButtonBack")]
    BBIsVisible = 86,

    BBClicked = 87,


    /// <summary>
    /// The next button follows the same pattern: three entries are tagged ButtonNext and BNClicked
    /// is untagged.
    /// </summary>
    [GroupFor("ButtonNext")]
    BNText = 88,

    [GroupFor("ButtonNext")]
    BNIsEnabled = 89,
    
    [GroupFor("ButtonNext")]
    BNIsVisible = 90,

    BNClicked = 91,


    /// <summary>
    /// The finish button's three entries are tagged ButtonFinish, and BFClicked is untagged.
    /// </summary>
    [GroupFor("ButtonFinish")]
    BFText = 92,

    [GroupFor("ButtonFinish")]
    BFIsEnabled = 93,

    [GroupFor("ButtonFinish")]
    BFIsVisible = 94,

    BFClicked = 95,

    LastPageIndex = 96,


    ImageRows = 97,

    GallaryTitle = 98,

    IsPassword = 99,

    /// <summary>
    /// This member rejoins the DataBinding group first used by Global at 64.
    /// </summary>
    [GroupFor("DataBinding")]
    SortValue = 100,

    [GroupFor("DataBinding")]
    ItemsFieldFormula = 101,
    
    [GroupFor("DataBinding")]
    ItemsGlobal = 102,

    SelectedValue = 103,

    SelectedText = 104
}
