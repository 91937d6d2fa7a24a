/*
 * Transmission status where OK is 0, the default value, and FEHLER is 1.
 */
namespace RalvaZo.Models.ExternalServices.MedicalPaymentServices.Optica.Services.Models.Enums
{

    public enum Uebermittlungsstatus
    {
        OK,
        FEHLER,
    }

}
