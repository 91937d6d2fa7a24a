/*
 * Result made of an integer HResult code and a message text.
 */
namespace RalvaZo.Models.Interface;

public interface IResult
{
	int HResult { get; }
	string Message { get; }
}
