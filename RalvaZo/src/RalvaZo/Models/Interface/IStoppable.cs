/*
 * Stop operation paired with an IsStopped flag that reports the state.
 */
namespace RalvaZo.Models.Interface;

public interface IStoppable
{
	bool IsStopped { get; }
	void Stop();
}
