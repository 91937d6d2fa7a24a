using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace RalvaZo.Models.Data
{
	/// <summary>
	/// Options are flagged by a prefix token; a value is the one argument after an option.
	/// </summary>
	public sealed class OptionParser
	{
		public readonly string rToken;
		public readonly IEnumerable<Option> rOptions;

		private bool HasParsed = false;

		public OptionParser(IEnumerable<Option> options, string token)
		{
			this.rOptions = options;
			this.rToken = token;
		}

		private void Reset()
		{
			foreach (var o in rOptions)
				o.Reset();
		}

		public void Parse(IEnumerable<string> args, bool matchCase = false)
		{
			// Options keep values between runs, so a second Parse first clears the previous
			// results.
			if (HasParsed)
				Reset();

			var fOpts = new List<Option>();
			using (var e = args.GetEnumerator())
			{
				while (e.MoveNext())
				{
					var s = e.Current;
					if (s.StartsWith(rToken))
					{
						// Every option whose prefixed name matches is selected, so duplicate names
						// all get the same value.
						fOpts = rOptions.Where(x => matchCase ? (rToken + x.Name).Equals(s) : (rToken + x.Name).ToUpper().Equals(s.ToUpper())).ToList();
						// A present option gets an empty value, which marks a flag without an
						// argument.
						fOpts.ForEach(x => x.Value = string.Empty);
						continue;
					}
					// Only the first argument after an option is taken; later loose arguments find
					// an empty list and are ignored.
					fOpts.ForEach(x => x.Value = s);
					fOpts.Clear();
				}
			}
			this.HasParsed = true;
		}

		/// <summary>
		/// parse args and returns the splitted arg set
		/// </summary>
		/// <param name="args"></param>
		/// <returns></returns>
		public IEnumerable<string> Parse(string args, bool matchCase = false)
		{
			// Empty pieces from repeated separators are dropped, e.g. "-a  b" yields "-a" and "b".
			var collection =
				args.Split(new[] { ' ', '\t', '\v', '\r', '\n', '\f', '\b' })
				.Where(x => !string.IsNullOrEmpty(x));
			this.Parse(collection, matchCase);
			// The returned sequence is lazy and splits again each time it is enumerated.
			return collection;
		}

		/// <summary>
		/// export options to command line
		/// note: to export option.Ref, the ref object must be a valid value type, otherwise, export result may be unexpected
		/// </summary>
		/// <returns></returns>
		public string ToCmdLine()
		{
			var str = new StringBuilder();
			foreach (var opt in this.rOptions)
			{
				// Only options bound to a reference are written out.
				if (!opt.HasRef)
					continue;
				// A true boolean is written as a bare flag, without a value.
				if (opt.ValueType == typeof(bool) && opt.ValueAsBool)
				{
					str.Append(rToken + opt.Name + " ");
					continue;
				}
				// Options with an empty value, including false booleans, are left out.
				if (!string.IsNullOrEmpty(opt.Value))
				{
					str.Append(rToken + opt.Name + " " + opt.Value + " ");
					continue;
				}
			}
			return str.ToString().Trim();
		}
	}
}
