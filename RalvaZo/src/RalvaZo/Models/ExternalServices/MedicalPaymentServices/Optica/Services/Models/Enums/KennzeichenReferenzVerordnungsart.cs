/*
 * Reference prescription kinds with Description texts, D as 0 and W as 1, not the character codes
 * EinreichungsKennzeichnung uses.
 */
using System.ComponentModel;

namespace RalvaZo.Models.ExternalServices.MedicalPaymentServices.Optica.Services.Models.Enums
{
    public enum KennzeichenReferenzVerordnungsart
    {
        [Description("Dauerverordnung")]
        D = 0,

        [Description("Wiedereinrichtung")]
        W = 1,
    }
    
}
