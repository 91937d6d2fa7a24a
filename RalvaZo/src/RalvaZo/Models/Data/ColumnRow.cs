/*
 * Holds a column count and a row count on a NotifyItem; both setters pass their backing field to
 * SetProperty, and both values start at 0.
 */
using RalvaZo.Models.Items;

namespace RalvaZo.Models.Data
{
    public class ColumnRow : NotifyItem
    {
        private int column = default(int);
        /// <summary>
        /// 列数
        /// </summary>
        public int Column
        {
            get { return column; }
            set { SetProperty(ref column, value); }
        }

        private int row = default(int);
        /// <summary>
        /// 行数
        /// </summary>
        public int Row
        {
            get { return row; }
            set { SetProperty(ref row, value); }
        }
    }
}
