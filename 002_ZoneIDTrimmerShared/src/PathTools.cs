using System;
using System.IO;

namespace ZoneIDTrimmer.Shared
{
	/// <summary>
	/// Hilfsmethoden für Pfade
	/// </summary>
	public static class PathTools
	{
		/// <summary>
		/// Liefert den vollständigen Pfad ohne Anführungszeichen und ohne abschließendes Trennzeichen
		/// </summary>
		public static string Normalize(string path)
		{
			path = Path.GetFullPath(path.Trim('"'));
			// A root such as "C:\" or "/" keeps its separator.
			if(path.Length > Path.GetPathRoot(path).Length)
			{
				path = path.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
			}
			return path;
		}

		/// <summary>
		/// Prüft, ob der Name des Ordners in der Einstellung IgnoreFolders steht
		/// </summary>
		public static bool IsFolderIgnored(string path)
		{
			return IsNameListed(Path.GetFileName(path), "IgnoreFolders");
		}

		/// <summary>
		/// Prüft, ob der Name der Datei in IgnoreFiles steht oder ihr Ordner ignoriert wird
		/// </summary>
		public static bool IsPathIgnored(string path)
		{
			return IsNameListed(Path.GetFileName(path), "IgnoreFiles") || IsFolderIgnored(Path.GetDirectoryName(path));
		}

		/// <summary>
		/// Prüft, ob der Name in der durch ';' getrennten Liste der Einstellung steht (ohne Groß-/Kleinschreibung)
		/// </summary>
		private static bool IsNameListed(string name, string settingName)
		{
			string[] names = ConfigManager.Instance.ReadValue<string>(settingName, string.Empty)
				.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
			return Array.Exists(names, listed => string.Equals(listed.Trim(), name, StringComparison.OrdinalIgnoreCase));
		}
	}
}
