/*
 * Two hooks, Changing and Changed, each receiving an argument of type TArgs.
 */
namespace RalvaZo.Models.Interface;

public interface IChange<TArgs>
{
	void Changing(TArgs arg);
	void Changed(TArgs arg);
}
