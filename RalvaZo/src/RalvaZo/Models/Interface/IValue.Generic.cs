/*
 * Typed read-only value; IValue is the object-typed counterpart.
 */
namespace RalvaZo.Models.Interface;

public interface IValue<TValue>
{
	TValue Value { get; }
}
