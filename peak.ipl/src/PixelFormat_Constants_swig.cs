/*
 * Enumerations whose numeric values cross to and from the native library as int casts, so each
 * member's value must stay exactly as given.
 */
namespace peak.ipl {
public enum ConversionMode {
  Fast = 1,
  HighQuality = 2
}

public enum Endianness {
  Unknown = 0,
  LittleEndian = 1,
  BigEndian = 2
}

public enum Orientation {
  Horizontal = 0,
  Vertical = 1
}

/// <summary>
/// Members are not in value order, and Invalid is the only zero value, which is also what
/// default(PixelFormatName) yields.
/// </summary>
public enum PixelFormatName {
  Invalid = 0,
  BayerGR8 = 17301512,
  BayerGR10 = 17825804,
  BayerGR12 = 17825808,
  BayerRG8 = 17301513,
  BayerRG10 = 17825805,
  BayerRG12 = 17825809,
  BayerGB8 = 17301514,
  BayerGB10 = 17825806,
  BayerGB12 = 17825810,
  BayerBG8 = 17301515,
  BayerBG10 = 17825807,
  BayerBG12 = 17825811,
  Mono8 = 17301505,
  Mono10 = 17825795,
  Mono12 = 17825797,
  RGB8 = 35127316,
  RGB10 = 36700184,
  RGB12 = 36700186,
  BGR8 = 35127317,
  BGR10 = 36700185,
  BGR12 = 36700187,
  RGBa8 = 35651606,
  RGBa10 = 37748831,
  RGBa12 = 37748833,
  BGRa8 = 35651607,
  BGRa10 = 37748812,
  BGRa12 = 37748814,
  BayerBG10p = 17432658,
  BayerBG12p = 17563731,
  BayerGB10p = 17432660,
  BayerGB12p = 17563733,
  BayerGR10p = 17432662,
  BayerGR12p = 17563735,
  BayerRG10p = 17432664,
  BayerRG12p = 17563737,
  Mono10p = 17432646,
  Mono12p = 17563719,
  RGB10p32 = 35651613,
  BGR10p32 = 35651614
}

}
