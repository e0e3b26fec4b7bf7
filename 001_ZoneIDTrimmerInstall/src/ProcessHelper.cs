/*
 * Runs an executable with a hidden window from its own directory, blocks until it exits, and
 * treats only exit code zero as success.
 */
using System.Diagnostics;
using System.IO;

namespace ZoneIDTrimmer.Install
{
	class ProcessHelper
	{
		public static bool Start(string path, string arguments)
		{
			ProcessStartInfo info = new ProcessStartInfo();
			info.FileName = path;
			info.Arguments = arguments;
			info.WorkingDirectory = Path.GetDirectoryName(path);
			info.WindowStyle = ProcessWindowStyle.Hidden;

			using (Process ps = Process.Start(info))
			{
				ps.WaitForExit();
				return ps.ExitCode == 0;
			}
		}
	}
}
