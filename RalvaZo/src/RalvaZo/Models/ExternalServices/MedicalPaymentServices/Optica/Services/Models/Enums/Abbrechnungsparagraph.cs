/*
 * Two enums: paragraph numbers whose values equal the paragraph itself, such as 302, and
 * Abrechnung statuses numbered from 0, where InBearbeituing carries a Description text.
 */
using System.ComponentModel;

namespace RalvaZo.Models.ExternalServices.MedicalPaymentServices.Optica.Services.Models.Enums
{

    public enum Abbrechnungsparagraph
    {
        Paragraph105 = 105,
        Paragraph300 = 300,
        Paragraph302 = 302,
    }
    public enum Abbrechnungsstatus
    {
        Abgerechnet,
        Abgewiesen,
        [Description("in Bearbeitung")]
        InBearbeituing,
    }
   


}
