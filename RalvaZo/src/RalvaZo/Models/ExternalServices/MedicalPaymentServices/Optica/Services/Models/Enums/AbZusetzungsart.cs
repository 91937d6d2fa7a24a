/*
 * Distinguishes Absetzung (0) from Zusetzung (1) by declared order.
 */
namespace RalvaZo.Models.ExternalServices.MedicalPaymentServices.Optica.Services.Models.Enums
{

    public enum AbZusetzungsart
    {
        Absetzung,
        Zusetzung
    }

}
