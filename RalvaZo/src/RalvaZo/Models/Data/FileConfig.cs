using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json.Linq;

namespace RalvaZo.Models.Data
{
	/// <summary>
	/// Loads and saves, as one JSON object in CfgFilePath, the properties a subclass marks with
	/// MemberFor(its own type).
	/// </summary>
	public abstract class FileConfig
	{
		public string CfgFilePath { get; }

		protected FileConfig(string cfgFilePath)
		{
			CfgFilePath = cfgFilePath;
		}

		private PropertyInfo[] Members => GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance)
			.Where(x => x.CanRead && x.CanWrite && x.IsFor(GetType())).ToArray();

		/// <summary>
		/// A missing file changes nothing; members missing or null in the file keep their values.
		/// </summary>
		public void Load()
		{
			if (!File.Exists(CfgFilePath)) return;
			var jo = JObject.Parse(File.ReadAllText(CfgFilePath));
			foreach (var mi in Members)
			{
				if (jo.TryGetValue(mi.Name, out var token) && token.Type != JTokenType.Null) mi.SetValue(this, token.ToObject(mi.PropertyType));
			}
		}

		public void Save()
		{
			var jo = new JObject(Members.Select(x => new JProperty(x.Name, x.GetValue(this))));
			File.WriteAllText(CfgFilePath, jo.ToString());
		}
	}
}
