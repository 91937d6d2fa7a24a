/*
 * Holds a value fixed at construction; ToString forwards to it.
 */
namespace RalvaZo.Models.Data
{
	public class OneWayValue<TValue>
	{
		public TValue Value { get; }
		public OneWayValue( TValue value )
		{
			Value = value;
		}
		public override string ToString()
		{
			return Value.ToString();
		}
	}
}
