/*
 * Numbers control properties and events from 1, grouped into layout, state, grid placement,
 * appearance, text input, buttons, checkable controls, lists and dates. Values follow declaration
 * order, so inserting a member shifts every later number.
 */
namespace RalvaZo.Models.Design.Ctrl
{
    public enum CtrlPropId
    {
        Creating = 1,
        Destroying,
        Margin,
        HorizontalAlignment,
        VerticalAlignment,
        Width,
        Height,
        ToolTip,
        ToolTipPosition,

        IsEnabled,
        IsVisible,
        Focused, Unfocused,

        ColumnDefinitions,
        RowDefinitions,
        GridColumn,
        GridRow,
        GridColumnSpan,
        GridRowSpan,

        Background,
        Foreground,
        Padding,
        FontAttributes,
        FontFamily,
        FontSize,
        BorderColor,
        BorderWidth,
        CornerRadius,

        Text,
        Format,
        FormatParameter,
        IsReadOnly,
        IsRequired,
        Placeholder,
        TextChanged,
        Completed,

        Clicked,
        IconIndex,
        IconPosition,

        GroupName,
        IsChecked,
        Checked,
        Unchecked,

        ItemsSource,
        SelectedItem,
        ItemFormat,
        SelectedItemChanged,

        SelectedDate,
        SelectedDateChanged,
    }
}
