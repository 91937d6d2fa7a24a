/*
 * Untyped read-only value of type object; IValue<TValue> is the typed form.
 */
namespace RalvaZo.Models.Interface;

public interface IValue
{
	object Value { get; }
}
