/*
 * Text input formats, numbered from zero in declared order, so Default is 0.
 */
namespace RalvaZo.Models.Data;

public enum TextFormat
{ 
    Default,
    Date,
    Digits,
    Numeric,
    Email,
    Telephone,
    Url
}
