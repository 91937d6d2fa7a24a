namespace RalvaZo.Models.SmartCard
{
    /// <summary>
    /// ISO 7816-4 instruction byte (INS) of a command APDU.
    /// </summary>
    public enum ScApduInstruction : byte
    {
        SelectFile = 0xA4,
        ReadBinary = 0xB0,
    }
}
