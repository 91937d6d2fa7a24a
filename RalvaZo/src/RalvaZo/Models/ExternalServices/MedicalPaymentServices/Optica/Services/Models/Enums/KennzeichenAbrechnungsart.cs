/*
 * Abrechnung markers 0 to 2, each with a Description text: Datensatz_Verknüpft_mit_Rezept 0,
 * Papier 1, Digitale_Anhaenge 2.
 */
using System.ComponentModel;

namespace RalvaZo.Models.ExternalServices.MedicalPaymentServices.Optica.Services.Models.Enums
{

    public enum KennzeichenAbrechnungsart
    {
        [Description("Datensatz Verknüpft mit Rezept")]
        Datensatz_Verknüpft_mit_Rezept = 0,
        [Description("Papierreszept")]
        Papier=1,
        [Description("Digitale Anhänge")]
        Digitale_Anhaenge=2,
    }
}
