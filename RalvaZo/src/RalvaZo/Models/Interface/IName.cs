/*
 * Exposes a read-only Name string.
 */
namespace RalvaZo.Models.Interface;

public interface IName
{
	string Name { get; }
}
