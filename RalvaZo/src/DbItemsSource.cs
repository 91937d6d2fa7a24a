/*
 * Loads rows from an M global, function or table into an observable collection in batches. A
 * subclass supplies the M code that advances the iterator Q and loads the row R; FetchMore wraps
 * it in a loop, runs it, and resumes from the last key on the next call. Each call can add rows
 * straight away or hand them to a supplied invoker, counting them as pending until they arrive.
 * The static New methods parse a source text and choose the function, global or table subclass.
 */
using System ;
using System . Collections ;
using System . Collections . Generic ;
using System . Collections . ObjectModel ;
using System . Globalization ;
using System . Linq ;
using System . Text . RegularExpressions ;
using RalvaZo . Models . DbUsage ;
using RalvaZo . Models . Platform ;
using RalvaZo . Models . Items ;

namespace RalvaZo . Models . Data
{
	public abstract class DbItemsSource<TItem> : ObservableCollection<TItem>
	{
		private Func<int, string, string, int, TItem> ItemCreater;

		protected DbItemsSource(Func<int, string, string, int, TItem> itemCreater
			, string source
			, string sourceItemSubscript
			, int sourceItemPieceCount
			, IEnumerable<string> additinalWritingSourceItemSubscript
			, IEnumerable<string> additinalWriting
			)
		{
			this.ItemCreater = itemCreater;
			this.Source = source;
			this.SourceItemSubscript = sourceItemSubscript ?? string.Empty;
			this.SourceItemPieceCount = sourceItemPieceCount;
			// ItemPieceCount grows by one per extra subscript and extra expression; with 3 source
			// pieces, one subscript and two expressions it becomes 6.
			this.ItemPieceCount = this.SourceItemPieceCount;

			var cnt = additinalWritingSourceItemSubscript.GetCount();
			if (0 < cnt)
			{
				// Extra values are joined with ",%DL," so the write statement puts the %DL
				// delimiter between them.
				this.AdditinalWriting = string.Join(",%DL,", additinalWritingSourceItemSubscript.Select(x => this.GetSourceItemGetter(x)));
				this.ItemPieceCount += cnt;
			}

			cnt = additinalWriting.GetCount();
			if (0 < cnt)
			{
				this.AdditinalWriting = this.AdditinalWriting.AppendIfNotNullOrEmpty(",%DL,");
				this.AdditinalWriting += string.Join(",%DL,", additinalWriting);
				this.ItemPieceCount += cnt;
			}
		}

		public const string cIterator = "Q";
		public const string cSourceItem = "R";
		public const int cKeyPieceIndex = 0;

		protected abstract string GetIteratorAndSourceItemSetter(string iterator, string sourceItem);
		protected abstract string GetSourceItemGetter(string sourceItemSubscript);

		public string Source { get; }

		public string SourceItemSubscript { get; }

		public int SourceItemPieceCount { get; protected set; }

		public int ItemPieceCount { get; protected set; }

		public bool IsIndexableOrder { get; set; }

		/// <summary>
		/// LastQ is the key to resume after, empty before the first fetch so the walk starts at the
		/// beginning.
		/// </summary>
		string LastQ = string.Empty;
		/// <summary>
		/// PendingAddCount counts rows handed to the invoker but not yet added.
		/// </summary>
		int PendingAddCount;
		string AdditinalWriting { get; } = string.Empty;

		/// <summary>
		/// Fetches up to maxCount rows after LastQ, or all remaining rows when maxCount is below 1,
		/// and returns false when none come back. Holding the lock across the database call makes
		/// parallel calls run one after another, so each resumes from the key left by the last.
		/// </summary>
		public bool FetchMore(Action<Action> mainThreadInvoker, int maxCount = 8000)
		{
			lock (this)
			{
				string cmd = string.Empty;
				{
					// The reply starts with the current %DL value, then one row per loop pass,
					// each ending in $C(127); with maxCount 8000 the loop head reads "F
					// i=1:1:8000".
					cmd += "W $G(%DL),$C(127) N Q,R S Q=\"" + this.LastQ.ReplaceQuotationMarks() + "\" F " + (maxCount < 1 ? string.Empty : $"i=1:1:{maxCount}") +
						" "
						+ this.GetIteratorAndSourceItemSetter ( cIterator , cSourceItem )
						+ " "
						+ ( this . IsIndexableOrder ? "I Q?.N " : string.Empty )
						+
						(string.IsNullOrEmpty(this.AdditinalWriting)
						? string.Empty
						: $"S $P({cSourceItem},%DL,{SourceItemPieceCount + 1})=\"\" S {cSourceItem}=$P({cSourceItem},%DL,1,{SourceItemPieceCount}) ")
						+ "W " + cSourceItem + this.AdditinalWriting.PrependIfNotNullOrEmpty(",%DL,") + ",$C(127)" ;
				}

				string[] idRes = AApp.Current.Du.Execute(cmd, false).TrimSplit((char)127, true);
				// A reply with only the delimiter entry means no row was returned.
				if (idRes.Length < 2)
				{
					return false;
				}

				string splitter = idRes[0];
				// The first delimiter piece of the last row becomes the resume key.
				this.LastQ = idRes[idRes.Length - 1].Split(splitter, 2).ElementAt(0);
				var index = this.Count + this.PendingAddCount;
				// Indexes continue from the current Count plus any batches still waiting to be added. The array is built immediately so
				// index++ runs before the items are handed to another thread.
				var items = idRes.Skip(1).Select(y => this.NewItem(index ++ , y, splitter)).ToArray();
				if (mainThreadInvoker == null)
				{
					lock (this)
					{
						this.AddRange(items);
					}
				}
				else
				{
					this.PendingAddCount += items.Length;
					// The rows are queued on the invoker and counted as pending until its callback
					// adds them under the same lock.
					mainThreadInvoker(() =>
					{
						lock (this)
						{
							this.PendingAddCount -= items.Length;
							this.AddRange(items);
						}
					});
				}
			}

			return true;
		}

		public bool FetchMore(int maxCount = 8000)
		{
			return this.FetchMore(null, maxCount);
		}

		/// <summary>
		/// Passes the delimiter and ItemPieceCount along so the creator can split the row.
		/// </summary>
		protected virtual TItem NewItem(int index, string s, string splitter)
		{
			return this.ItemCreater(index, s, splitter, this.ItemPieceCount);
		}

		public bool FetchAll()
		{
			return this.FetchMore(-1);
		}

		public bool FetchAll(Action<Action> mainThreadInvoker)
		{
			return this.FetchMore(mainThreadInvoker, -1);
		}

		/// <summary>
		/// Builds a node reference: with Source "^X", subscript "1" and q "Q" it gives "^X(1,Q)";
		/// an empty q gives "^X(1)", and an empty subscript gives "^X(Q)".
		/// </summary>
		protected string GetSourceItem(string q)
		{
			return this.Source + "(" 
				+ ( string.IsNullOrEmpty(q) ? this.SourceItemSubscript : this.SourceItemSubscript.AppendIfNotNullOrEmpty(",")+ q )
				+ ")" ;
		}

		public static DbItemsSource<TItemX> New<TItemX>(Func<int, string, string, int, TItemX> itemCreater
			, string source
			, int sourceItemPieceCount
			, IEnumerable<string> additinalWritingSourceItemSubscript
			, IEnumerable<string> additinalWriting
			)
		{
			source = source?.Trim();
			source.ThrowIfNullOrEmpty("source");
			// Splits "name(args)", so "^DATA(1,2)" gives source "^DATA" and subscript "1,2"; a
			// text with spaces fails the match.
			var m0 = Regex.Match(source, @"^(\S+?)(?:\((\S*)\))?$");
			m0.ThrowIfNotMatch("The ItemsSource \"" + source + "\"");
			source = m0.Groups[1].Value;
			string sourceItemSubscript = m0.Groups[2].Value;
			// Sources starting with $$ are functions, and those with ^ or a subscript are globals;
			// anything else is taken as a table name, and that path drops the extra writings.
			if (source.StartsWith("$$"))
			{
				return new DbFunctionItemsSource<TItemX>(itemCreater, source, sourceItemSubscript, sourceItemPieceCount, additinalWritingSourceItemSubscript, additinalWriting);
			}
			else if (source.StartsWith("^") || !string.IsNullOrEmpty(sourceItemSubscript))
			{
				return new DbGlobalItemsSource<TItemX>(itemCreater, source, sourceItemSubscript, sourceItemPieceCount, additinalWritingSourceItemSubscript, additinalWriting);
			}

			return new DbTableItemsSource<TItemX>(itemCreater, source, sourceItemPieceCount);
		}
	}

	/// <summary>
	/// Fixes the item type to NordazaItem; NewItem is overridden, so the null creator given to the
	/// base is never called.
	/// </summary>
	public abstract class DbItemsSource : DbItemsSource<NordazaItem>
	{
		protected DbItemsSource(string source
			, string sourceItemSubscript
			, int sourceItemPieceCount
			, IEnumerable<string> additinalWritingSourceItemSubscript
			, IEnumerable<string> additinalWriting
			)
			: base(null, source, sourceItemSubscript, sourceItemPieceCount, additinalWritingSourceItemSubscript, additinalWriting)
		{
		}

		protected override NordazaItem NewItem(int index, string s, string splitter)
		{
			// Rows are cut into ItemPieceCount pieces on the '§' character.
			return new NordazaItem(s, this.ItemPieceCount, '§');
		}

		public static DbItemsSource New(string source
			, int sourceItemPieceCount
			, IEnumerable<string> additinalWritingSourceItemSubscript
			, IEnumerable<string> additinalWriting
			)
		{
			source = source?.Trim();
			source.ThrowIfNullOrEmpty("source");
			var m0 = Regex.Match(source, @"^(\S+?)(?:\((\S*)\))?$");
			m0.ThrowIfNotMatch("The ItemsSource \"" + source + "\"");
			source = m0.Groups[1].Value;
			string sourceItemSubscript = m0.Groups[2].Value;
			if (source.StartsWith("$$"))
			{
				return new DbFunctionItemsSource(source, sourceItemSubscript, sourceItemPieceCount, additinalWritingSourceItemSubscript, additinalWriting);
			}
			else if (source.StartsWith("^") || !string.IsNullOrEmpty(sourceItemSubscript))
			{
				return new DbGlobalItemsSource(source, sourceItemSubscript, sourceItemPieceCount, additinalWritingSourceItemSubscript, additinalWriting);
			}

			return new DbTableItemsSource(source, sourceItemPieceCount);
		}

		public static DbItemsSource TryNew(string source
			, int sourceItemPieceCount
			, IEnumerable<string> additinalWritingSourceItemSubscript
			, IEnumerable<string> additinalWriting
			)
		{
			// Runs New through Ex.Try, passing null and the application's MsgBox along with it.
			return Ex.Try(() => New(source, sourceItemPieceCount, additinalWritingSourceItemSubscript, additinalWriting), null, AApp.Current.MsgBox);
		}
	}
}
