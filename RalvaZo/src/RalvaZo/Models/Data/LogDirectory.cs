/*
 * Appends timestamped messages to one log file per day inside a directory chosen by platform,
 * skipping a message equal to the one written just before it.
 */
using System;
using System.IO;
using System.Timers;

namespace RalvaZo.Models.Data
{
	public sealed class LogDirectory
	{
		public string Directory { get; }
		private string _lastLog;
		public LogDirectory(string directory) { Directory = directory; }
		public LogDirectory() {
		if (PlatformID.Unix == Environment.OSVersion.Platform) {
			string EntryAssemblyName = ProcessInfo.EntryAssemblyName.ToLowerInvariant();
			string cAssemblyName = "nordaza";
			string supposeModuleName = EntryAssemblyName;
			// Strips the "nordaza" prefix from the lowercased entry assembly name, so an assembly
			// named "nordazaxyz" logs to /var/log/nordaza/xyz; other names are used whole.
			if (supposeModuleName.StartsWith(cAssemblyName)) supposeModuleName = supposeModuleName.Substring(cAssemblyName.Length);
			this.Directory = $"/var/log/{cAssemblyName}/{supposeModuleName}";
			}
		else this.Directory = Path.Combine(ProcessInfo.MainModuleDirectory, "Log");
		}
		public void Write(string log)
		{
			// Only the immediately previous message is compared, so a message that repeats after a
			// different one is written again.
			if (object.Equals(log, _lastLog)) return;
			DateTime now = DateTime.Now;
			string file = Path.Combine(Directory, now.ToString("yyyyMMdd") + ".log");
			new FileInfo(file).Directory.Create();
			_lastLog = log;
			// Each entry is the time of day, the text and an empty line; the date already lives in
			// the file name.
			log = now.ToString("HH:mm:ss") + ' ' + log + Environment.NewLine + Environment.NewLine;
			lock (this) File.AppendAllText(file, log);
		}
		public void Write(Exception ex) { Write(ex.GetMessage()); }
	}
}
