/*
 * Holds a fixed set of string fields that can be built from a delimited string or a string array
 * and read back as text, numbers, ids or yes/no flags. The constructors pass the incoming pieces
 * and the requested count to MakeSureLength, and the read-only field keeps that array for the
 * item's lifetime. Update writes fields by position through the private indexer, which raises a
 * Pieces change notification for each changed field. Equality compares the fields in order, and
 * ToString joins them with Splitter.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using RalvaZo.Models.Data;
using RalvaZo.Models.Utils;

namespace RalvaZo.Models.Items
{
    public class NordazaItem : NotifyItem, IEnumerable<String>
	{
        private readonly String[] rPieces;

		public Char Splitter { get; }

        public IEnumerator<String> GetEnumerator() => ((IEnumerable<String>)this.rPieces).GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => this.GetEnumerator();

        /// <summary>
        /// Two items are equal when they hold the same number of fields with equal values in the
        /// same order; Splitter and IsEmpty are not compared.
        /// </summary>
        public override Boolean Equals(Object obj)
        {
            // same
            if(ReferenceEquals(obj, this))
            {
                return true;
            }

            // differ
            if(!(obj is NordazaItem bi) || bi.rPieces.Length != this.rPieces.Length)
            {
                return false;
            }

            return this.rPieces.SequenceEqual(bi.rPieces);
        }

		public override Int32 GetHashCode()
		{
			return base.GetHashCode();
		}

		public String this[Int32 index]
		{
			get
			{
				// Returns null when IsValidFor rejects the index for the field array, so callers
				// such as DataAsNumberAt get null instead of an exception.
				return IntIndexExt.ToIndex(index).IsValidFor(this.rPieces) ? this.rPieces[index] : null;
			}
			private set
			{
				// Null is stored as an empty string, and writing the value already stored returns
				// early, so no change notification fires for it.
				var val = value ?? String.Empty;
				if (val.Equals(this.rPieces[index]))
				{
					return; // identically
				}

				this.rPieces[index] = val;
				this.NotifyPropertyChanged(nameof(this.Pieces));
			}
		}

		public String ToString(Char splitter)
		{
			return String.Join(splitter.ToString(), this.rPieces);
		}

        public override string ToString()
        {
            return ToString(Splitter);
        }

        public Double? DataAsNumberAt(Int32 index)
		{
			return Data.Extensions.ToNumber(this[index]);
		}

		public Int32 DataAsIntAt(Int32 index, Int32 def = 0)
		{
			var number = this.DataAsNumberAt(index);
			// A missing number falls back to def, and the cast truncates a fractional value toward
			// zero, so 2.9 gives 2 and -2.9 gives -2.
			return (Int32)(number ?? def);
		}

		public Int32 DataAsIdAt(Int32 index)
		{
			return NumberUtil.ParseId(this[index], -2);
		}

		public Nullable<Boolean> DataAsYnAt(Int32 index, Char cn = 'N', Char cy = 'J')
		{
			return IsYesOrNo(this[index], cn, cy);
		}

		protected void DataAt(Int32 index, Object value)
		{
			// A non-string value is stored as its ToString text, and null becomes an empty string
			// through the indexer setter.
			this[index] = value as String ?? value?.ToString();
		}

		public void Update(String[] pieces)
		{
			// Fields past the end of the incoming array are set to empty and extra incoming pieces
			// are ignored: a three-field item updated with {"a"} ends as "a", "", "". A null array
			// empties every field.
			int i = 0, count = pieces?.Length ?? 0;
			for (; i < this.rPieces.Length; i++)
			{
				this.DataAt(i, i < count ? pieces[i] : String.Empty);
			}
		}

		public void Update(NordazaItem bi)
		{
			Update(bi?.rPieces);
		}

		public String[] Pieces
		{
			get { return this.ToArray(); }
		}

		public virtual void ClearAllData()
		{
			// Writes the array directly instead of going through the indexer, so no Pieces change
			// notification is raised.
			for (int i = 0; i < this.rPieces.Length; i++)
			{
				this.rPieces[i] = String.Empty;
			}
		}

		public Boolean IsAllDataSet
		{
			get { return this.rPieces.All(x => !String.IsNullOrEmpty(x)); }
		}

		public Boolean IsAllDataClr
		{
			get { return this.rPieces.All(x => String.IsNullOrEmpty(x)); }
		}

        public Boolean IsEmpty { get; }

        public NordazaItem(Char splitter, Int32 datasCount, params String[] sa)
        {
            // IsEmpty is taken from the raw input before MakeSureLength sees it, so a null or
            // zero-length piece array marks the item empty.
            this.IsEmpty = (sa?.Length ?? 0) < 1;

            this.rPieces = Data.Extensions.MakeSureLength(sa, datasCount, String.Empty);
            this.Splitter = splitter;
        }

        public NordazaItem(Int32 datasCount, params String[] sa) : this('§', datasCount, sa)
        {
		}
		
		/// <summary>
		/// A null or empty string becomes a null piece array, which marks the item empty; otherwise
		/// the string is split on the same character that is kept as Splitter.
		/// </summary>
		public NordazaItem(String s, Int32 datasCount, Char splitter = '§') : 
			this(splitter, datasCount, String.IsNullOrEmpty(s) ? null : s.Split(splitter))
		{
		}
		
		public NordazaItem(String[] sa, Int32 datasCount) : this(datasCount, sa)
		{
		}

		/// <summary>
		/// Copies the other item's splitter, field count and fields, then copies its IsEmpty, which
		/// the chained constructor would otherwise set from the copied fields.
		/// </summary>
		public NordazaItem(NordazaItem bi) : this(bi.Splitter, bi.rPieces.Length, bi.rPieces)
		{
			this.IsEmpty = bi.IsEmpty;
		}

		private static Nullable<Boolean> IsYesOrNo(String yn, Char cn, Char cy)
		{
			// Surrounding whitespace is removed and the text is upper-cased before the comparison,
			// so " j " with the default characters gives true. Any text other than the two
			// characters gives null.
			yn = yn.Trim().ToUpper();
			if (String.Format("{0}", cn).Equals(yn))
			{
				return false;
			}

			if (String.Format("{0}", cy).Equals(yn))
			{
				return true;
			}

			return null;
		}
	}
}
