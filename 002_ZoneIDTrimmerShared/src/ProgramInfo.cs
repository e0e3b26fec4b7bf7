using System;
using System.IO;
using System.Reflection;
using Microsoft.Win32;

namespace ZoneIDTrimmer.Shared
{
	/// <summary>
	/// Enthält Angaben zum Programm ("singleton")
	/// </summary>
	public class ProgramInfo
	{
		//--------------------------------------------------
		// Members
		//--------------------------------------------------
		
		// Konstanten
		private const string configFileFormat = "{0}.config";
		private const string programKeyFormat = @"SOFTWARE\{0}\{1}";
		private const string installDirName = "InstallDir";

		// Angaben zum Assembly
		private Assembly assembly;

		// Programmangaben
		private readonly string name;
		private readonly string company;
		private readonly string copyright;
		private readonly string version;
		private readonly string location;

		// Angaben zu den Konfigurationsdateien
		private readonly string configFile;


		//--------------------------------------------------
		// Konstruktor
		//--------------------------------------------------

		/// <summary>
		/// Konstruktor
		/// </summary>
		private ProgramInfo()
		{
			// Assembly
			assembly = GetType().Assembly;

			// Programmangaben
			name = ((AssemblyProductAttribute)assembly.GetCustomAttributes(
				typeof(AssemblyProductAttribute), true)[0]).Product;
			// Each attribute lookup takes element [0], so a missing attribute throws here. This
			// constructor runs from the static initializer, so such an error surfaces as a
			// TypeInitializationException on first use of the class.
			company = ((AssemblyCompanyAttribute)assembly.GetCustomAttributes(
				typeof(AssemblyCompanyAttribute), true)[0]).Company;
			copyright = ((AssemblyCopyrightAttribute)assembly.GetCustomAttributes(
				typeof(AssemblyCopyrightAttribute), true)[0]).Copyright;
			version = assembly.GetName().Version.ToString();
			// This is the folder of the loaded assembly file, not the registry entry that
			// GetInstallDir reads.
			location = Path.GetDirectoryName(assembly.Location);

			// Konfigurationsdatei
			configFile = Path.Combine(location, string.Format(configFileFormat, name));
		}


		//--------------------------------------------------
		// Properties
		//--------------------------------------------------

		/// <summary>
		/// Instanz selbst
		/// </summary>
		public static ProgramInfo Instance
		{
			// Debugger steps over these getters.
			[System.Diagnostics.DebuggerNonUserCode()]
			get { return ProgramInfo.instance; }
		}
		/// <summary>
		/// Name des Programms
		/// </summary>
		public string Name
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get { return name; }
		}
		/// <summary>
		/// Firma des Programms
		/// </summary>
		public string Company
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get { return company; }
		}
		/// <summary>
		/// Copyright
		/// </summary>
		public string Copyright
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get { return copyright; }
		}
		/// <summary>
		/// Version des Programms (z. B. 'x.y.z.b')
		/// </summary>
		public string Version
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get { return version; }
		}
		/// <summary>
		/// Angaben, wo das Programm installiert ist
		/// </summary>
		public string Location
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get { return location; }
		}
		/// <summary>
		/// Konfigurationsdatei des Programms
		/// </summary>
		public string ConfigFile
		{
			[System.Diagnostics.DebuggerNonUserCode()]
			get { return configFile; }
		}


		//--------------------------------------------------
		// Methods
		//--------------------------------------------------

		/// <summary>
		/// Liefert das Installationsverzeichnis aus der Registry
		/// </summary>
		private string GetInstallDir()
		{
			string installDir = null;
			// For company "A" and product "B" this yields SOFTWARE\A\B under HKEY_LOCAL_MACHINE.
			string programKey = string.Format(programKeyFormat, company, name);
			RegistryKey key = Registry.LocalMachine.OpenSubKey(programKey);
			// OpenSubKey returns null when the key does not exist; the method then returns null.
			if(key != null)
			{
				// The result is null when the value is absent or is not a string, such as a DWORD.
				installDir = key.GetValue(installDirName) as string; 
				// The handle is released once the single value has been read.
				key.Close();
			}
			return installDir;
		}


		/// <summary>
		/// Unsere Instanz
		/// </summary>
		private static readonly ProgramInfo instance = new ProgramInfo();
	}
}
