/*
 * Extension methods that read and write one M array (a DbArray) by building M command strings and
 * sending them through AApp.Current.Du. FetchValues runs a $ORDER loop over the array's
 * first-level subscripts; FetchSource, FetchBase64Source and the single-value helpers are built on
 * it or on direct queries. The StoreSource overloads first kill the whole array and then set
 * numbered nodes. FetchBase64Source and StoreBase64Source move bytes through StoreSource(string)
 * and FetchSource as a Base64 string cut into numbered chunks.
 */
using System ;
using System . Collections . Generic ;
using System . IO ;
using System . Linq ;
using System . Threading ;
using System . Threading . Tasks ;
using RalvaZo . Models . DbUsage ;
using RalvaZo . Models . Platform ;

namespace RalvaZo . Models . Data
{
	public static class DbArrayExt
	{
		/// <summary>
		/// Walks the first-level subscripts of dbVariable in $ORDER order and returns one item per
		/// node, numbered from 0 in that order. skipCmdGetter receives the loop variable names "O1"
		/// and "V1" and returns M code inserted just before the write. preCmd runs ahead of the
		/// loop.
		/// </summary>
		public static IEnumerable<DbArrayItem> FetchValues ( this DbArray dbVariable , DbDataReadMode rm = DbDataReadMode . Value , string preCmd = null , Func<string , string , string> skipCmdGetter = null )
		{
			dbVariable . ThrowIfNull ( "Die Variable" ) ;

			// dm is the list of expressions each loop pass writes: the subscript, the value, or
			// both with character 127 between them.
			string dm = string . Empty ;
			switch ( rm )
			{
				case DbDataReadMode . Indice :
					dm = "O1" ;
					break ;
				case DbDataReadMode . Value :
					dm = "V1" ;
					break ;
				default :
					dm = "O1,$C(127),V1" ;
					break ;
			}

			// Each node's output ends with $C(27), so the reply can be cut back into one entry per
			// node; $G gives an empty value where a subscript has no data of its own.
			string cmd = string . Format ( "N O1,A1,V1 S O1=\"\",A1=$NA({0}) F  S O1=$O(@A1@(O1)) Q:\"\"=O1  S V1=$G(@A1@(O1)) {1}W {2}{3}" ,
										   dbVariable ,
										   skipCmdGetter != null ? skipCmdGetter ( "O1" , "V1" ) . AppendIfNotNullOrEmpty ( " " ) : null ,
										   dm . AppendIfNotNullOrEmpty ( "," ) ,
										   "$C(27)" ) ;
			cmd = preCmd . AppendIfNotNullOrEmpty ( " " ) + cmd ;
			var datas = AApp . Current . Du . QueryDb ( cmd ) . TrimSplit ( ( char ) 27 , true ) ;
			switch ( rm )
			{
				case DbDataReadMode . Indice :
					{
						return datas . Select ( ( x , i ) => new DbArrayItem ( i , x , string . Empty ) ) ;
					}
				case DbDataReadMode . Value :
					{
						return datas . Select ( ( x , i ) => new DbArrayItem ( i , string . Empty , x ) ) ;
					}
				default :
					{
						// Both-mode entries are "subscript␡value", so x[0] is the subscript and
						// x[1] the value.
						return datas . Select ( x => x . Split ( ( char ) 127 ) ) . Select ( ( x , i ) => new DbArrayItem ( i , x [ 0 ] , x [ 1 ] ) ) ;
					}
			}
		}

		/// <summary>
		/// Concatenates the values in subscript order, which reverses StoreSource(string) because
		/// its numeric subscripts collate in numeric order.
		/// </summary>
		public static string FetchSource ( this DbArray dbArray )
		{
			return string . Join ( string . Empty , dbArray . FetchValues ( ) . Select ( x => x . Value ) ) ;
		}

		/// <summary>
		/// Replaces the whole array with the given lines, numbering lines from 1; a line that
		/// Split(400) cuts into several pieces gets a second subscript, so the third line in two
		/// pieces is stored at (3,1) and (3,2).
		/// </summary>
		public static void StoreSource ( this DbArray dbArray , string [ ] lines )
		{
			int idx = 0 ;
			var cmds0 = new [ ]
			{
				string . Format ( "K {0}" , dbArray ) ,
				"S A1=$NA(" + dbArray . Name + ")" ,
			} ;
			// idx is captured and bumped inside a lazy query; the ToList below enumerates it
			// exactly once, so every line keeps one number.
			var cmds1 = lines . Select ( x => x . Split ( 400 ) ) . Select ( x =>
			{
				int index = ++ idx ;
				return x . Select ( ( y , i ) => string . Format ( "S @A1@({0}{1})=\"{2}\"" , index , 1 < x . Length ? "," + ( 1 + i ) : string . Empty , y . ReplaceQuotationMarks ( ) ) ) ;
			} ) ;
			var cmds2 = cmds1 . SelectMany ( x => x ) ;
			var cmds3 = cmds2 ;
			var cmds4 = cmds0 . Concat ( cmds3 ) . ToList ( ) ;
			// Kill, name setup and every set are passed in one call, separated by character 8.
			AApp . Current . Du . QueryDb ( cmds4 , ( char ) 8 ) ;
		}

		public static void StoreSource ( this DbArray dbArray , string source )
		{
			// Chunks from Split(800) go to subscripts 1, 2, 3… in order.
			string [ ] ss = source . Split ( 800 ) ;
			var cmds0 = new [ ]
			{
				string . Format ( "K {0}" , dbArray ) ,
				"S A1=$NA(" + dbArray . Name + ")" ,
			} ;
			var cmds1 = ss . Select ( ( x , i ) =>
			{
				return string . Format ( "S @A1@({0})=\"{1}\"" , i + 1 , x ) ;
			} ) ;
			var cmds2 = cmds1 ;
			var cmds3 = cmds0 . Concat ( cmds2 ) . ToList ( ) ;
			AApp . Current . Du . QueryDb ( cmds3 , ( char ) 8 ) ;
		}

		public static byte [ ] FetchBase64Source ( this DbArray dbArray )
		{
			string value = FetchSource ( dbArray ) ;
			if ( string . IsNullOrEmpty ( value ) )
			{
				// An empty or undefined array gives an empty array rather than a Base64 decoding
				// error.
				return new byte [ 0 ] ;
			}
			return Convert . FromBase64String ( value ) ;
		}

		public static void StoreBase64Source ( this DbArray dbArray , byte [ ] bytes )
		{
			var base64String = Convert . ToBase64String ( bytes ) ;
			dbArray . StoreSource ( base64String ) ;
		}

		public static void Kill ( this DbArray dbArray )
		{
			AApp . Current . Du . QueryDb ( "K " + dbArray . Name ) ;
		}

		public static string FetchValue ( this DbArray dbArray )
		{
			// $D of 0 or 10 means the node holds no value, so Q1 is 0 and nothing follows it;
			// otherwise the reply is "1" plus the value, e.g. "1abc" returns "abc".
			string value = AApp . Current . Du . QueryDb ( "N Q1,Q2 S Q1=1,Q2=$D(" + dbArray . Name + ") S:(0=Q2)!(10=Q2) Q1=0 W Q1 W:0'=Q1 " + dbArray . Name ) ;
			if ( '0' == value [ 0 ] )
			{
				return null ;
			}
			return value . Substring ( 1 ) ;
		}

		public static string StoreValue ( this DbArray dbArray , string value )
		{
			// Quotes in value go through ReplaceQuotationMarks before the value is placed inside
			// an M string literal.
			return AApp . Current . Du . QueryDb ( "S " + dbArray . Name + "=\"" + value . ReplaceQuotationMarks ( ) + "\"" ) ;
		}

		public static bool IsDefined ( this DbArray dbArray )
		{
			return AApp . Current . Du . IsDefined ( dbArray . Name ) ;
		}

		public static bool HasData ( this DbArray dbArray )
		{
			// $D answers 0, 1, 10 or 11, so a two-character reply (10 or 11) means the node has
			// subscripted descendants.
			return 2 == AApp . Current . Du . QueryDb ( $"W $D({dbArray})" ) . Length ;
		}
	}
}
