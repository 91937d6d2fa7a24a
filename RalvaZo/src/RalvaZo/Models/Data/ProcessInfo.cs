/*
 * Caches the main module's directory and the entry assembly's name. Each is computed on its first
 * read and reused afterwards while it is non-null.
 */
using System.Diagnostics;
using System.IO;
using System.Reflection;

namespace RalvaZo.Models.Data
{
	public class ProcessInfo
	{
		private static string _mainModuleDirectory;
		private static string _entryAssemblyName;

		public static string MainModuleDirectory => _mainModuleDirectory
			?? (_mainModuleDirectory = Path.GetDirectoryName(Process.GetCurrentProcess().MainModule.FileName));

		public static string EntryAssemblyName => _entryAssemblyName
			?? (_entryAssemblyName = Assembly.GetEntryAssembly().GetName().Name);
	}
}
