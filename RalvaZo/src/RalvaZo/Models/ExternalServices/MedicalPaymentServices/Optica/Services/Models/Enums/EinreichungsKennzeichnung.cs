/*
 * Submission markers whose values are the character codes 'W' and 'D'.
 */
namespace RalvaZo.Models.ExternalServices.MedicalPaymentServices.Optica.Services.Models.Enums
{
    public enum EinreichungsKennzeichnung
    {
        Wiedereinreichung = 'W',
        Dauerverordnung = 'D',
    }
}
