/*
 * Tracks a value against a committed original: Apply copies Value into OrgValue, and
 * IsValueChanged compares the two with the type's default equality. The parameterless constructor
 * leaves both at their default.
 */
using System.Collections.Generic;

namespace RalvaZo.Models.Data
{
	public class MutableValue<TValue> : PropertyValue<TValue>
	{
		public MutableValue()
		{
		}

		public MutableValue(TValue value) : base(value)
		{
			this.Apply();
		}

		private TValue orgValue;
		public TValue OrgValue
		{
			get => this.orgValue;
			private set => SetProperty(ref this.orgValue, value);
		}

		public void Apply() => OrgValue = Value;
		public void Apply(TValue value)
		{
			Value = value;
			Apply();
		}

		public bool IsValueChanged => !EqualityComparer<TValue>.Default.Equals(OrgValue, Value);
	}
}
