/*
 * Runs a .NET runtime tool on one assembly. The constructor locates the tool in the directory of
 * the running common language runtime and keeps two argument templates. Install or Uninstall fills
 * the matching template with the assembly path, starts the tool hidden and waits for it. The
 * result is true only when the tool exits with code zero.
 */
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;

namespace ZoneIDTrimmer.Install
{
	abstract class ToolInstaller : IToolInstaller
	{
		private readonly string toolPath;
		private readonly string installArguments;
		private readonly string uninstallArguments;

		protected ToolInstaller(string toolFilename, string installArguments, string uninstallArguments)
		{
			toolPath = Path.Combine(RuntimeEnvironment.GetRuntimeDirectory(), toolFilename);
			this.installArguments = installArguments;
			this.uninstallArguments = uninstallArguments;
		}

		private string GetToolArguments(string path, bool install)
		{
			// The path replaces {0}, so "{0}" /codebase with C:\App\A.dll becomes "C:\App\A.dll"
			// /codebase, and the quotes keep a path with spaces as one argument.
			return string.Format(install ? installArguments : uninstallArguments, path);
		}

		private bool RunTool(string path, string arguments)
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

		public bool Install(string path)
		{
			string arguments = GetToolArguments(path, true);
			return RunTool(toolPath, arguments);
		}

		public bool Uninstall(string path)
		{
			string arguments = GetToolArguments(path, false);
			return RunTool(toolPath, arguments);
		}
	}
}
