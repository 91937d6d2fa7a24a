/*
 * Untyped read-only key of type object; IKey<TKey> is the typed form.
 */
namespace RalvaZo.Models.Interface;

public interface IKey
{
	object Key { get; }
}
