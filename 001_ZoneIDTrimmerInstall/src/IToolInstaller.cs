/*
 * Contract for a tool that installs or uninstalls one assembly path, reporting success.
 */
namespace ZoneIDTrimmer.Install
{
	interface IToolInstaller
	{
		bool Install(string path);

		bool Uninstall(string path);
	}
}
