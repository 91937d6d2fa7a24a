/*
 * Parses a metadata string of three '§'-separated fields: a status name, a horolog string and a
 * file size.
 */
using RalvaZo.Models.DbUsage;
using RalvaZo.Models.Items;

namespace GarneNo.Models.Data
{
  public class DbImageMetadata : NordazaItem
  {
    private DbImageStatus? status;
    public DbImageStatus Status
    {
      get
      {
        // Parsed on first access and cached.
        return status ?? (status = ParseStatus()).Value;
      }
    }
    //Index 1
    public string HorologStr { get { return base[1]; } }
    //Index 2
    public int Filesize { get { return DataAsIntAt(2, 0); } }
    public DbImageMetadata(string s) : base(s, 3, '§')
    {
    }
    private DbImageStatus ParseStatus()
    {
      // Matching is case-insensitive, and an empty or unknown name gives None.
      if ((!string.IsNullOrEmpty(base[0])) && System.Enum.TryParse(base[0], true, out DbImageStatus y))
        return y;
      return DbImageStatus.None;
    }

  }

}
