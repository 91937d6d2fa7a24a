/*
 * Approval kinds numbered from 1: Einzelfall is 1 and Langfristig is 2.
 */
namespace RalvaZo.Models.ExternalServices.MedicalPaymentServices.Optica.Services.Models.Enums
{
    public enum Genehmigungsart
    {
        Einzelfall = 1,
        Langfristig = 2,
    }
}
