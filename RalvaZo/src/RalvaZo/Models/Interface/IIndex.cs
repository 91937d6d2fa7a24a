/*
 * Exposes a read-only integer Index.
 */
namespace RalvaZo.Models.Interface;

public interface IIndex
{
    int Index { get; }
}
