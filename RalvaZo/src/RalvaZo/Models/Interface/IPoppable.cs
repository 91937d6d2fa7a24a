/*
 * Pop operation paired with a CanPop flag that callers can check first.
 */
namespace RalvaZo.Models.Interface;

public interface IPoppable
{
	bool CanPop { get; }
	void Pop();
}
