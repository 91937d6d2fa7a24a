/*
 * Read-only key and value pair, also exposed untyped through IKey and IValue. Name is the key's
 * text, or null when there is no key.
 */
using RalvaZo.Models.Interface;

namespace RalvaZo.Models.Data
{
	public class OneWayKeyValue<TKey, TValue> : IKey, INameValue, IName, IValue
	{
		public TKey Key { get; }
		public TValue Value { get; }
		object IKey.Key => Key;
		object IValue.Value => Value;
		public string Name => Key?.ToString();

		public OneWayKeyValue(TKey key, TValue value)
		{
			Key = key;
			Value = value;
		}
	}
}
