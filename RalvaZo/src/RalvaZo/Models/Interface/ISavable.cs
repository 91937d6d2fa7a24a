/*
 * A single Save operation with no arguments and no return value.
 */
namespace RalvaZo.Models.Interface;

public interface ISavable
{
	void Save();
}
