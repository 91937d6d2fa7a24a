/*
 * Converts objects to their string form and strings back to objects.
 */
namespace RalvaZo.Models.Interface;

public interface ITypeConverter
{
	object ConvertFromString(string text);
	string ConvertToString(object obj);
}
