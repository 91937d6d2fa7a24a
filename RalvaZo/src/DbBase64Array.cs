/*
 * Gives types for M arrays that hold Base64-encoded binary data. DbBase64Source<T> fetches the
 * bytes through FetchBase64Source and lets a subclass turn them into T. DbBase64Array passes its
 * indices through Prepend1 with "%MI" before handing them to DbArray, and DbImageArray and
 * DbSoundArray fix the global to ^IMAGE or ^SOUND.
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
	public abstract class DbBase64Source <T>
	{
		readonly DbArray DbArray ;

		public DbBase64Source ( DbArray dbArray )
		{
			this . DbArray = dbArray;
		}

		public T FetchSource ( )
		{
			return CreateSource ( DbArray . FetchBase64Source ( ) ) ;
		}

		/// <summary>
		/// Receives the decoded bytes, which are empty when the array has no content.
		/// </summary>
		protected abstract T CreateSource ( byte [ ] buf ) ;
	}

	[Obsolete("deprecated, use DbArray.FetchBase64Source() instead")]
	public sealed class DbBase64Source
	{
		readonly DbArray DbArray ;

		public DbBase64Source ( DbArray dbArray )
		{
			this . DbArray = dbArray;
		}

		public byte [ ] FetchSource ( )
		{
			return DbArray . FetchBase64Source ( ) ;
		}
	}

	public class DbBase64Array : DbArray
	{
		public DbBase64Array ( string dbArrayVariableName , string [ ] indices )
			: base ( dbArrayVariableName , indices . Prepend1 ( "%MI" ) )
		{
		}
	}

	public class DbImageArray : DbBase64Array
	{
		public const string GlobalImage = "^IMAGE" ;

		public DbImageArray ( string [ ] indices )
			: base ( GlobalImage , indices )
		{
		}
	}

	public class DbSoundArray : DbBase64Array
	{
		public const string GlobalSound = "^SOUND" ;

		public DbSoundArray ( string [ ] indices )
			: base ( GlobalSound , indices )
		{
		}
	}
}
