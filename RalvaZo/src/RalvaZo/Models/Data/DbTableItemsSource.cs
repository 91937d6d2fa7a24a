/*
 * Feeds one named table to the base function source, checking the name with ThrowIfNullOrEmpty and
 * passing it wrapped in double quotes, so Orders becomes "Orders".
 */
using System;
namespace RalvaZo.Models.Data
{
    public class DbTableItemsSource : DbFunctionItemsSource
    {
        public DbTableItemsSource(string tableName,
                       int sourceItemPieceCount
                       )
            : base("$$GETTABROW^QMCC", new Func<string>(() => { tableName.ThrowIfNullOrEmpty("Table name can not be empty"); return $"\"{tableName}\""; })(), sourceItemPieceCount)
        {
        }


    }
}
