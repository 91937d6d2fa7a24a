/*
 * Splits a string into pieces and exposes them through a read-only view, by index and by
 * enumeration.
 */
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using RalvaZo.Models.Utils;

namespace RalvaZo.Models.Items
{
    public class SimplePiecesItem : IEnumerable<string>
    {
        protected readonly string[] pieces;

        public ReadOnlyCollection<string> Pieces { get; }

        /// <summary>
        /// An index past the end gives null instead of throwing; a negative index still throws.
        /// </summary>
        public string this[int index] => index < pieces.Length ? pieces[index] : null;

        public SimplePiecesItem(string[] pieces)
        {
            // A null string gives s?.Split as null, which is replaced by an empty array. Pieces is
            // a read-only view over that same array.
            this.pieces = pieces ?? StringUtil.EmptyStringArray;
            this.Pieces = new ReadOnlyCollection<string>(this.pieces);
        }

        public SimplePiecesItem(string s, char splitter) : this(s?.Split(splitter))
        {
        }

        public IEnumerator<string> GetEnumerator()
        {
            return ((IEnumerable<string>)pieces).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
