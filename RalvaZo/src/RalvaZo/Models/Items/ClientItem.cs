/*
 * Wraps an item with two fields, the first read as Index and the second as Name, and joins them as
 * "Index (Name)" for display.
 */
using System;

namespace RalvaZo.Models.Items
{
    public class ClientItem : NordazaItem
    {
        public String Index
		{
			get { return this[0]; }
		}

		public String Name
		{
			get { return this[1]; }
		}

		public ClientItem(String[] sa) : base(sa, 2) {}

		public String DisplayName
		{
			get { return $"{Index} ({Name})";}
		}
	}
}
