/*
 * Reads a table through the M function $$GETTABROW^QMCC, passing the table name in quotes as its
 * subscript.
 */
using System . Collections . Generic ;
using System . Linq ;

namespace RalvaZo . Models . Data
{
	public class DbTableItemsSource<TItem> : DbFunctionItemsSource<TItem>
	{
		public DbTableItemsSource ( System . Func < int , string , string , int , TItem > itemCreater , string tableName , int sourceItemPieceCount )
			: base ( itemCreater
				  , $"$$GETTABROW^QMCC"
				  , new System . Func < string > ( ( ) =>
				  {
					  // The lambda runs at once inside the base-call arguments, so an empty table
					  // name throws before the base constructor runs; a table named ORDERS becomes
					  // the subscript "ORDERS" in quotes.
					  tableName . ThrowIfNullOrEmpty ( "Table name can not be empty" ) ;
					  return "\"" + tableName . ReplaceQuotationMarks ( ) + "\"" ;
				  } ) ( )
				  , sourceItemPieceCount
				  , null , null )
		{
		}
	}
}
