/*
 * String key-value configuration with a Set and a Get operation.
 */
namespace RalvaZo.Models.Interface;

public interface ICfg
{
	void Set(string key, string value);
	string Get(string key);
}
