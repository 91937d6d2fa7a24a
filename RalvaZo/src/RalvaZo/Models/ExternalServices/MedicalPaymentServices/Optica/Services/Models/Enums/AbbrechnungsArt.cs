/*
 * Abrechnung kinds numbered 0 to 7 in declared order. Each carries a Description attribute with
 * its readable German name, for example T3 for Teilabbrechnung 3.
 */
using System.ComponentModel;

namespace RalvaZo.Models.ExternalServices.MedicalPaymentServices.Optica.Services.Models.Enums;

public enum AbbrechnungsArt
{
	[Description("Hauptabrechnung")]
	H,
	[Description("Zwischaneabrechnung")]
	Z,
	[Description("Endabrechnung")]
	E,
	[Description("Teilabbrechnung 1")]
	T1,
	[Description("Teilabbrechnung 2")]
	T2,
	[Description("Teilabbrechnung 3")]
	T3,
	[Description("Teilabbrechnung 4")]
	T4,
	[Description("Teilabbrechnung 5")]
	T5,
}
