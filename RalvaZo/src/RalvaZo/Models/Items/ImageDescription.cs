/*
 * Holds an image's index and the name it started with, and reports whether Name was edited away
 * from that start.
 */
using System;

namespace RalvaZo.Models.Items {
	public class ImageDescription {
		public readonly int rIndex;
		public readonly string rOrgName;

		public string Name { get; set; }
		/// <summary>
		/// Compares against the name passed to the constructor, so assigning the original name
		/// again reports no change.
		/// </summary>
		public bool HasNameChanged { get { return !rOrgName.Equals(this.Name); } }

		public ImageDescription(int index, string orgName) {
			this.rIndex = index;
			this.Name = rOrgName = orgName;
		}
	}
}
