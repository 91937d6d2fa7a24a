// Stand-in for the Office Excel interop assembly (not served here): only the interfaces GarneNo names; Excel itself is reached through COM.
namespace Microsoft.Office.Interop.Excel
{
    public interface _Application
    {
        bool Visible { get; set; }
        Workbooks Workbooks { get; }
        _Worksheet ActiveSheet { get; }
    }

    public interface Workbooks
    {
        Workbook Add(object Template = null);
    }

    public interface Workbook
    {
    }

    public interface _Worksheet
    {
        Range Cells { get; }
    }

    public interface Range
    {
        object this[object RowIndex, object ColumnIndex] { get; set; }
    }
}
