/*
 * Describes a named option with a default of one type (Boolean, String or Double) and an optional
 * string override. Setting Value records whether an override exists, the typed getters fall back
 * to the default without one, and Reset drops the override.
 */
using System;
using RalvaZo.Models.Utils;

namespace RalvaZo.Models.Data
{
	public sealed class Option
	{
		public string Name { get; }
		public string FullName { get; }
		public string Description { get; }
		public Type ValueType { get; }
		public Object Def { get; }

		/// <summary>
		/// Fills only the text fields; each public constructor then sets ValueType and Def
		/// together.
		/// </summary>
		private Option( string name, string fname, string desc )
		{
			Name = name;
			FullName = fname;
			Description = desc;
		}

		public Option( Boolean def, string name, string fname, string desc ) : this(name, fname, desc)
		{
			ValueType = typeof( Boolean );
			Def = def;
		}

		public Option( String def, string name, string fname, string desc ) : this( name, fname, desc )
		{
			ValueType = typeof( String );
			Def = def;
		}

		public Option( Double def, string name, string fname, string desc ) : this( name, fname, desc )
		{
			ValueType = typeof( Double );
			Def = def;
		}

		public Option( String def, string name ) : this( def, name, String.Empty, String.Empty )
		{ }

		public Option( Double def, string name ) : this( def, name, String.Empty, String.Empty )
		{ }

		public Option( Boolean def, string name ) : this( def, name, String.Empty, String.Empty )
		{ }


		public void Reset()
		{
			// The stored string stays, but the getters ignore it until Value is set again.
			HasRef = false;
		}

		public Boolean HasRef { get; private set; }

		public String Value
		{
			get
			{
				if (!HasRef)
					return (String)Def;
				return value ?? (String)Def;
			}
			set
			{
				// Assigning null clears the override, so Value reads the default again.
				HasRef = value != null;
				this.value = value;
			}
		}

		public Boolean ValueAsBool
		{
			get
			{
				// Each typed getter casts Def, so it needs a default of matching type or throws
				// InvalidCastException.
				if (!HasRef)
					return (Boolean)Def;
				// Any override except the exact "False" reads as true, so "false" or "0" yield
				// true.
				return !Boolean.FalseString.Equals( value );
			}
		}

		public Double ValueAsNumber
		{
			get
			{
				if (!HasRef)
					return (Double)Def;
				return Value.ParseNumber() ?? (Double)Def;
			}
		}
		private string value;
	}
}
