/*
 * Obsolete holder that pairs an element name with a ViewPropId.
 */
using RalvaZo.Models.Design.Ctrl;
using System;

namespace RalvaZo.Models.Data
{
	[Obsolete("deprecated, No longer needed, used in NordazaApp, but later binding was removed")]
	public class PropBinding
	{
		public string ElementName { get; set; }
		public ViewPropId PropId { get; set; }
	}
}
