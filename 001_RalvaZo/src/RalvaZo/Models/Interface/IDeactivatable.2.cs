namespace RalvaZo.Models.Interface;

/// <summary>
/// Counterpart to IActivatable.
/// </summary>
public interface IDeactivatable
{
	void Deactivate();
}
