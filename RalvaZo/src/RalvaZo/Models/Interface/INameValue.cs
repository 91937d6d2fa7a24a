namespace RalvaZo.Models.Interface;

/// <summary>
/// A read-only name with an untyped value.
/// </summary>
public interface INameValue : IName, IValue
{
}
