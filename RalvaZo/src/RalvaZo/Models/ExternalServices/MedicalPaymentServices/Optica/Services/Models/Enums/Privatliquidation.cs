/*
 * Private billing kinds by declared order: Privatliquidation 0 and Zuzahlungsinkasso 1.
 */
namespace RalvaZo.Models.ExternalServices.MedicalPaymentServices.Optica.Services.Models.Enums
{
    public enum Privatliquidation
    {
        Privatliquidation,
        Zuzahlungsinkasso,
    }

}
