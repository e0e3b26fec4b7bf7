using System.IO;
using log4net;
using log4net.Config;

namespace ZoneIDTrimmer.Shared
{
	/// <summary>
	/// Stellt das Protokoll bereit, eingerichtet aus der Konfigurationsdatei ("singleton")
	/// </summary>
	public static class LogMaster
	{
		/// <summary>
		/// Instanz selbst
		/// </summary>
		public static ILog Instance
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get { return LogMaster.instance; }
		}

		/// <summary>
		/// Richtet log4net aus dem Abschnitt log4net der Konfigurationsdatei ein
		/// </summary>
		private static ILog CreateLog()
		{
			XmlConfigurator.Configure(new FileInfo(ProgramInfo.Instance.ConfigFile));
			return LogManager.GetLogger(typeof(LogMaster));
		}


		/// <summary>
		/// Unsere Instanz
		/// </summary>
		private static readonly ILog instance = CreateLog();
	}
}
