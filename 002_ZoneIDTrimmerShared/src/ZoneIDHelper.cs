using Trinet.Core.IO.Ntfs;

namespace ZoneIDTrimmer.Shared
{
	/// <summary>
	/// Zugriff auf den NTFS-Datenstrom Zone.Identifier ("aus dem Internet geladen")
	/// </summary>
	public static class ZoneIDHelper
	{
		// Name des Datenstroms
		private const string zoneIDStreamName = "Zone.Identifier";

		/// <summary>
		/// Prüft, ob die Datei den Datenstrom Zone.Identifier hat
		/// </summary>
		public static bool ZoneIDExists(string path)
		{
			return FileSystem.AlternateDataStreamExists(path, zoneIDStreamName);
		}

		/// <summary>
		/// Entfernt den Datenstrom Zone.Identifier der Datei
		/// </summary>
		public static bool RemoveZoneID(string path)
		{
			return FileSystem.DeleteAlternateDataStream(path, zoneIDStreamName);
		}
	}
}
