namespace RalvaZo.Models.Interface;

public interface IActivatable
{
	/// <summary>
	/// Counterpart to IDeactivatable.
	/// </summary>
	void Activate();
}
