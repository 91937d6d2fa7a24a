/*
 * Reads and writes string settings under the General subkey of the program's registry path through
 * a wrapped registry helper. Get returns an empty string when a key is missing, Set throws a
 * status exception when the helper reports failure, and TrySet turns any exception into false.
 */
using Microsoft.Win32;
using System;


namespace GarneNo.Models.Config
{
  public class RegCfg : RalvaZo.Models.Interface.ICfg
  {
    public static readonly string cNordazaRegKey = @"Software\" +cCompanyName+ @"\NORDAZA";

    /// <summary>
    /// Static initializers run in textual order, so these two fields must stay below
    /// cNordazaRegKey.
    /// </summary>
    public static readonly string cLocalKey = cNordazaRegKey + @"\General";
    public static readonly string cSetupKey = cNordazaRegKey + @"\Setup";

    public const string cCompanyName = "NORDAZA-Software GmbH";

    public readonly NordazaMFC.RegCfg Cfg = null;

    public RegCfg()
    {
      Cfg = new NordazaMFC.RegCfg(cLocalKey);
    }


    public string Get(string key)
    {
      return Cfg.Get(key, string.Empty);
    }

    public void Set(string key, string value)
    {
      if (!Cfg.Set(key, value))
      {
        throw new RalvaZo.Models.Status.NordazaException(RalvaZo.Models.Status.NordazaStatus.W71DC050);
      }
    }

    public bool TrySet(string key, string value)
    {
      try
      {
        Set(key, value);
        return true;

      }
      catch (Exception)
      {
        return false;
      }
    }
  }
}
