using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml.Linq;

namespace ZoneIDTrimmer.Shared
{
	/// <summary>
	/// Liest die Einstellungen aus der Konfigurationsdatei ("singleton")
	/// </summary>
	public class ConfigManager
	{
		//--------------------------------------------------
		// Members
		//--------------------------------------------------

		// Einstellungen (Name, Wert) aus dem Abschnitt appSettings
		private readonly Dictionary<string, string> settings = new Dictionary<string, string>();


		//--------------------------------------------------
		// Konstruktor
		//--------------------------------------------------

		/// <summary>
		/// Konstruktor
		/// </summary>
		private ConfigManager()
		{
			// Without the file every setting takes its default.
			if(File.Exists(ProgramInfo.Instance.ConfigFile))
			{
				foreach(XElement setting in XDocument.Load(ProgramInfo.Instance.ConfigFile).Root.Elements("appSettings").Elements("add"))
				{
					settings[(string)setting.Attribute("key")] = (string)setting.Attribute("value");
				}
			}
		}


		//--------------------------------------------------
		// Properties
		//--------------------------------------------------

		/// <summary>
		/// Instanz selbst
		/// </summary>
		public static ConfigManager Instance
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get { return ConfigManager.instance; }
		}


		//--------------------------------------------------
		// Methods
		//--------------------------------------------------

		/// <summary>
		/// Liefert den Wert einer Einstellung, oder defaultValue, wenn sie fehlt oder sich nicht umwandeln lässt
		/// </summary>
		public T ReadValue<T>(string name, T defaultValue)
		{
			string value;
			if(!settings.TryGetValue(name, out value))
			{
				return defaultValue;
			}
			try
			{
				return (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);
			}
			catch(Exception exception) when(exception is FormatException || exception is InvalidCastException || exception is OverflowException)
			{
				return defaultValue;
			}
		}


		/// <summary>
		/// Unsere Instanz
		/// </summary>
		private static readonly ConfigManager instance = new ConfigManager();
	}
}
