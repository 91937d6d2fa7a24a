/*
 * Keeps one value mirrored across several database paths. Reading queries the database through
 * AApp.Current.Du only when the cached value is ObjValue.Unset. Writing stores the same text at
 * every path. NotifyValueChanged marks the cache stale and reads it again on a sub thread.
 * MutableKeyValuePair adds a fixed key to a MutableValue.
 */
using RalvaZo.Models.Interface;
using RalvaZo.Models.Items;
using RalvaZo.Models.Platform;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RalvaZo.Models.Data
{
	[Obsolete("deprecated, No longer needed, used in NordazaApp, but later binding was removed")]
	public class MultiBindingDbValue : NotifyItem, IValue
	{
		public IEnumerable<string> BindingNames => Paths.Select(x => x.Key);

		private readonly OneWayKeyValue<string, string>[] Paths;
		private object value;
		private string ChangedBindingName;

		private ITypeConverter TypeConverter { get; }

		public MultiBindingDbValue(OneWayKeyValue<string, string>[] paths, ITypeConverter tc, string initValue)
		{
			Paths = paths;
			TypeConverter = tc;
			if (!string.IsNullOrEmpty(initValue))
				this.value = TypeConverter.ConvertFromString(initValue);
		}

		public object Value
		{
			get
			{
				// Only the Unset marker starts a query; a value that was never loaded stays null
				// and is returned without a query.
				if (ObjValue.Unset != this.value) return this.value;

				value = Ex.Try(() =>
				{
					// The path named by the last change is read, and the first path is used if no
					// path has that name. The name is then cleared, so the next read uses the
					// first path.
					var path = Paths.FirstOrDefault(x => object.Equals(x.Key, ChangedBindingName))
						?? Paths.First();
					ChangedBindingName = null;

					var query = "N Q S Q=$G(" + path.Value + ") " + String.Join(" ", Paths.Where(x => x != path).Select(x => "S " + x.Value + "=Q")) + " W Q";
					var strValue = AApp.Current.Du.QueryDb(query);
					return TypeConverter.ConvertFromString(strValue);
				}, onExceptionHandler: AApp.Current.MsgBox);

				NotifyPropertyChanged(nameof(Value));

				return value;
			}
			set
			{
				if (value == null) return;
				// Null and the same reference are ignored. For paths a and b and value x, the
				// query is S a="x",b="x". The cache is updated only after that query runs.
				if (value == this.value) return;
				Ex.Try(() =>
				{
					var strValue = TypeConverter.ConvertToString(value).ReplaceQuotationMarks();
					var query = "S " + String.Join(",", Paths.Select(x => x.Value + "=\"" + strValue + '"'));
					AApp.Current.Du.QueryDb(query);
					this.value = value;
					NotifyPropertyChanged(nameof(Value));
				}, AApp.Current.MsgBox);
			}
		}

		public void NotifyValueChanged(string bindingName)
		{
			AApp.Current.InvokeOnSubThread(() =>
			{
				this.value = ObjValue.Unset;
				this.ChangedBindingName = bindingName;
				var nop = Value;
				NotifyPropertyChanged(nameof(Value));
			});
		}
	}

	public class MutableKeyValuePair<TKey, TValue> : MutableValue<TValue>
	{
		public MutableKeyValuePair(TKey key) : base() => Key = key;
		public MutableKeyValuePair(TKey key, TValue value) : base(value) => Key = key;

		public TKey Key { get; }

		public static List<MutableKeyValuePair<TKey, TValue>> FromDict(Dictionary<TKey, TValue> dict)
		{
			var nl = new List<MutableKeyValuePair<TKey, TValue>>();
			// Copies each entry into a new pair whose original and current values both start as
			// the entry's value.
			foreach (var kv in dict) nl.Add(new MutableKeyValuePair<TKey, TValue>(kv.Key, kv.Value));
			return nl;
		}
	}
}
