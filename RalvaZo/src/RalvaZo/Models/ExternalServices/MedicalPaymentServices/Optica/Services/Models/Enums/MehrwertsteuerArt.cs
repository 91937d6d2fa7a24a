/*
 * Tax kinds 0 to 2, the same numbers as KennzeichenMehrwertsteuer's first three members.
 */
namespace RalvaZo.Models.ExternalServices.MedicalPaymentServices.Optica.Services.Models.Enums
{

    public enum MehrwertsteuerArt
    {
        Keine = 0,
        Regulaer = 1,
        Ermaesigt = 2,
    }

}
