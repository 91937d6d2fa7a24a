/*
 * Prescription particulars with explicit values 1 to 4 and 7, so 5 and 6 match no member.
 */
using System.ComponentModel;

namespace RalvaZo.Models.ExternalServices.MedicalPaymentServices.Optica.Services.Models.Enums;

public enum VerordnungsBesonderheit
{
    ZahnArzt = 1,
    KieferOrthopaede = 2,
    [Description("Schwangerschaft oder Entbindung")]
    Entbindung = 3,
    NichtBelegt = 4,
    EntalassungsManagement = 7,
}
