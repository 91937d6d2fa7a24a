/*
 * Edit state of a database image record; None is the default value.
 */
namespace GarneNo.Models.Data
{
  public enum DbImageStatus
  {
    None,
    Insert,
    Edit,
    Browse,
    Delete,
  }
}
