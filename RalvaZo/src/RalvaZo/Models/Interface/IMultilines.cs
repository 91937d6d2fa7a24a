/*
 * Exposes a Text string that can be both read and written.
 */
namespace RalvaZo.Models.Interface;

public interface IMultilines
{
	string Text { get; set; }
}
