/*
 * Accident cause markers with Description texts that start at 1, so the default 0 matches no
 * member.
 */
using System.ComponentModel;

namespace RalvaZo.Models.ExternalServices.MedicalPaymentServices.Optica.Services.Models.Enums
{

    public enum UnfallAnlassKennzeichnung
    {
        [Description("Arbeitsunfall / Wegeunfall / Berufskrankheit")]
        Arbeit= 1,

        [Description("sonstige Unfallfolgen")]
        Sonstige= 2,
    }

}
