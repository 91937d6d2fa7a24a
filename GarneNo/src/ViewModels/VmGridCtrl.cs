/*
 * Plain holder of grid defaults: cell width and height, character height, fixed row and column
 * counts and total counts, all starting at zero.
 */
namespace GarneNo.ViewModels
{

    public sealed class VmGridCtrl
    {
        public int DefaultCellWidth = 0;
        public int DefaultCellHeight = 0;
        public int DefaultCharHeight = 0;
        public int FixedRowCount=0;
        public int FixedColumnCount=0;
        public int RowCount =0;
        public int ColumnCount = 0;
    }
   
}
