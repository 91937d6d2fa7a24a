/*
 * Typed read-only key; the non-generic IKey exposes a key as object.
 */
namespace RalvaZo.Models.Interface;

public interface IKey<TKey>
{
	TKey Key { get; }
}
