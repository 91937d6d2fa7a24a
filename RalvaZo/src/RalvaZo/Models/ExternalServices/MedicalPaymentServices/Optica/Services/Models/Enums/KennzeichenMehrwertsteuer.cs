/*
 * Value-added tax markers with Description texts. Values 0 to 2 run in sequence and
 * keine_Angabe_möglich jumps to 9, so 3 to 8 match no member.
 */
using System.ComponentModel;

namespace RalvaZo.Models.ExternalServices.MedicalPaymentServices.Optica.Services.Models.Enums
{

    public enum KennzeichenMehrwertsteuer
    {
        [Description("Keine Mehrwertsteuer")]
        Keine_Mehrwertsteuer = 0,

        [Description("voller Steuersatz")]
        voller_Steuersatz = 1,

        [Description("ermäßigter Steuersatz")]
        ermäßigter_Steuersatz = 2,

        [Description("keine Angabe möglich")]
        keine_Angabe_möglich = 9,
    }

}
