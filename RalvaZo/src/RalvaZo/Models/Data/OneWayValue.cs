/*
 * Holds one object, fixed at construction and exposed read-only.
 */
namespace RalvaZo.Models.Data
{
	public class OneWayValue
	{
		public object Value { get; }

		public OneWayValue(object value)
		{
			Value = value;
		}
	}
}
