/*
 * Hilfsmittel markers numbered 0 to 20 in declared order. None has an explicit value, so inserting
 * or reordering a member changes the number of every member after it.
 */
namespace RalvaZo.Models.ExternalServices.MedicalPaymentServices.Optica.Services.Models.Enums
{
    public enum Hilfsmittelkennzeichen
    {
        Neulieferung,
        Reperatur,
        Wiedereinsatz,
        Miete,
        Nachlieferung,
        Zurichtung,
        Abgabe,
        Arbeitszeit,
        Vergüttungspauschale,
        Folgevergütungspauschale,
        Folgeversorgung,
        Ersatzbeschaffung,
        Zubehör,
        Reperaturpauschale,
        Wartung,
        Wartungspauschale,
        Auslieferung,
        Aussonderung,
        Rückholung,
        Abbruch,
        Erprobung,
    }
}
