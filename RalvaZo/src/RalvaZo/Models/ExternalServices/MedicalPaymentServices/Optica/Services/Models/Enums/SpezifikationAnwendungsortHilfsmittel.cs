/*
 * Application side of a Hilfsmittel: Links 0, Rechts 1, Beide 2.
 */
namespace RalvaZo.Models.ExternalServices.MedicalPaymentServices.Optica.Services.Models.Enums
{
    public enum SpezifikationAnwendungsortHilfsmittel
    {
        Links,
        Rechts,
        Beide,
    }
}
