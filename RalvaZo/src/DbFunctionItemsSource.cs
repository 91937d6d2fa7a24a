/*
 * Builds the M command fragments that DbItemsSource places inside its fetch loop, one pair of
 * overrides per kind of source. Function sources call a $$ function with the previous key, and the
 * function's result is the next row. Global sources walk subscripts with $O and prefix each row
 * with its subscript. The generic classes pass an item factory on to the base. The non-generic
 * ones build NordazaItem objects through DbItemsSource. Each constructor rejects a negative piece
 * count after the base constructor has already run.
 */
using System . Collections . Generic ;
using RalvaZo . Models . Items ;

namespace RalvaZo . Models . Data
{
	public class DbFunctionItemsSource<TItem> : DbItemsSource<TItem>
	{
		/// <summary>
		/// Treats the source as a $$ function that returns the next row when given the previous
		/// key.
		/// </summary>
		public DbFunctionItemsSource ( System . Func < int , string , string , int , TItem > itemCreater
			, string source
			, string sourceItemSubscript
			, int sourceItemPieceCount
			, IEnumerable < string > additinalWritingSourceItemSubscript
			, IEnumerable < string > additinalWriting
			)
			: base ( itemCreater , source , sourceItemSubscript , sourceItemPieceCount , additinalWritingSourceItemSubscript , additinalWriting )
		{
			( sourceItemPieceCount < 0 )
				. ThrowIfTrue ( "sourceItemPieceCount must be a integer which is greater than 0 in " + GetType ( ) . Name ) ;
		}

		/// <summary>
		/// Returns the bare call expression, which the setter evaluates once per loop pass.
		/// </summary>
		protected override string GetSourceItemGetter ( string sourceItemSubscript )
		{
			return GetSourceItem ( sourceItemSubscript ) ;
		}

		protected override string GetIteratorAndSourceItemSetter ( string iterator , string sourceItem )
		{
			// Calls the function with the last key and stops on an empty result. The key for the
			// next call is the first %DL piece of the row, so function rows must begin with their
			// key.
			return $"S {sourceItem}=" + GetSourceItemGetter ( iterator ) + " Q:" + sourceItem + "=\"\"  S " + iterator + "=$P(" + sourceItem + ",%DL,1)" ;
		}
	}

	public class DbFunctionItemsSource:DbItemsSource
	{
		/// <summary>
		/// Unlike DbGlobalItemsSource, the piece count has no default here and must be supplied.
		/// </summary>
		public DbFunctionItemsSource ( string source
			, string sourceItemSubscript
			, int sourceItemPieceCount
			, IEnumerable < string > additinalWritingSourceItemSubscript = null
			, IEnumerable < string > additinalWriting = null
			)
			: base ( source , sourceItemSubscript , sourceItemPieceCount , additinalWritingSourceItemSubscript , additinalWriting )
		{
			( sourceItemPieceCount < 0 )
				. ThrowIfTrue ( "sourceItemPieceCount must be a integer which is greater than 0 in " + GetType ( ) . Name ) ;
		}

		protected override string GetSourceItemGetter ( string sourceItemSubscript )
		{
			// Unlike the global sources, the call is not wrapped in $G.
			return GetSourceItem ( sourceItemSubscript ) ;
		}

		protected override string GetIteratorAndSourceItemSetter ( string iterator , string sourceItem )
		{
			// Example: Source "$$F^R", subscript "1", iterator Q and row R give S R=$$F^R(1,Q)
			// Q:R=""  S Q=$P(R,%DL,1).
			return $"S {sourceItem}=" + GetSourceItemGetter ( iterator ) + " Q:" + sourceItem + "=\"\"  S " + iterator + "=$P(" + sourceItem + ",%DL,1)" ;
		}
	}

	public class DbGlobalItemsSource<TItem> : DbItemsSource<TItem>
	{
		public DbGlobalItemsSource ( System . Func < int , string , string , int , TItem > itemCreater
			, string source
			, string sourceItemSubscript
			, int sourceItemPieceCount
			, IEnumerable < string > additinalWritingSourceItemSubscript
			, IEnumerable < string > additinalWriting
			)
			: base ( itemCreater , source , sourceItemSubscript , sourceItemPieceCount , additinalWritingSourceItemSubscript , additinalWriting )
		{
			( sourceItemPieceCount < 0 )
				. ThrowIfTrue ( "sourceItemPieceCount must be a integer which is greater than -1 in " + GetType ( ) . Name ) ;
			// One piece is added because the setter prefixes every row with its subscript, as
			// iterator_%DL_value.
			SourceItemPieceCount += 1 ;
			// The base constructor copied SourceItemPieceCount into ItemPieceCount before this
			// adjustment, so both are bumped to keep the extra subscript piece counted in each.
			ItemPieceCount += 1 ;
		}

		protected override string GetSourceItemGetter ( string sourceItemSubscript )
		{
			// $G makes a missing node read as an empty string instead of raising an error.
			return "$G(" + GetSourceItem ( sourceItemSubscript ) + ")" ;
		}

		/// <summary>
		/// Example: Source "^X", subscript "1" gives S Q=$O(^X(1,Q)) Q:Q=""  S R=Q_%DL_$G(^X(1,Q)),
		/// so the loop ends when $O runs past the last subscript.
		/// </summary>
		protected override string GetIteratorAndSourceItemSetter ( string iterator , string sourceItem )
		{
			// The quit test uses Q literally, so this only works while cIterator stays "Q".
			return $"S {iterator}=$O({GetSourceItem(iterator)}) Q:Q=\"\"  S {sourceItem}={iterator}_%DL_{GetSourceItemGetter(iterator)}" ;
		}
	}

	public class DbGlobalItemsSource : DbItemsSource
	{
		public DbGlobalItemsSource ( string source
			, string sourceItemSubscript
			, int sourceItemPieceCount = 0
			, IEnumerable < string > additinalWritingSourceItemSubscript = null
			, IEnumerable < string > additinalWriting = null
			)
			: base ( source , sourceItemSubscript , sourceItemPieceCount , additinalWritingSourceItemSubscript , additinalWriting )
		{
			( sourceItemPieceCount < 0 )
				. ThrowIfTrue ( "sourceItemPieceCount must be a integer which is greater than -1 in " + GetType ( ) . Name ) ;
			// Same extra subscript piece as in the generic global source, for the same reason.
			SourceItemPieceCount += 1 ;
			ItemPieceCount += 1 ;
		}

		protected override string GetSourceItemGetter ( string sourceItemSubscript )
		{
			// Same $G wrapping as the generic global source, so absent nodes yield empty pieces.
			return "$G(" + GetSourceItem ( sourceItemSubscript ) + ")" ;
		}

		protected override string GetIteratorAndSourceItemSetter ( string iterator , string sourceItem )
		{
			return $"S {iterator}=$O({GetSourceItem(iterator)}) Q:Q=\"\"  S {sourceItem}={iterator}_%DL_{GetSourceItemGetter(iterator)}" ;
		}
	}
}
