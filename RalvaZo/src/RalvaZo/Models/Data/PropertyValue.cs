/*
 * Wraps one value that raises change notification through SetProperty when it is set, and converts
 * implicitly to the bare value.
 */
using RalvaZo.Models.Items;

namespace RalvaZo.Models.Data
{
	public class PropertyValue<TValue> : NotifyItem
	{
		private TValue value;
		public TValue Value { get => value; set => SetProperty(ref this.value, value); }

		public PropertyValue() { }
		public PropertyValue(TValue value) => Value = value;

		public static implicit operator TValue(PropertyValue<TValue> pv) => pv.Value;
	}
}
