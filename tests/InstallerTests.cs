/*
 * Each test starts SetupHost.exe from the output folder under mono and checks the install state it
 * prints. It then asks Explorer.exe whether the handler is registered and whether it marks a file.
 * The first test installs into the output folder and expects success both ways. The second
 * installs into a new empty folder, where registration cannot succeed.
 */
using System.Diagnostics;
using System.IO;
using System.Text.RegularExpressions;
using Xunit;
using ZoneIDTrimmer.Shared;

namespace ZoneIDTrimmer.Tests
{
    /// <summary>
    /// Runs the setup custom action as the Windows Installer stand-in does, on the build's output
    /// folder, with the stand-in runtime folder (ngen.exe, regasm.exe) first on MONO_PATH, and asks
    /// the Explorer stand-in for the registered overlay, each in a process of its own.
    /// </summary>
    public class InstallerTests
    {
        /// <summary>
        /// The path is two folders above ProgramInfo.Instance.Location, then "out".
        /// </summary>
        private static readonly string outputFolder = Path.GetFullPath(Path.Combine(ProgramInfo.Instance.Location, "..", "..", "out"));

        private static string Run(string program, string arguments)
        {
            ProcessStartInfo info = new ProcessStartInfo("mono", string.Format("\"{0}\" {1}", Path.Combine(outputFolder, program), arguments));
            info.UseShellExecute = false;
            info.RedirectStandardOutput = true;
            info.EnvironmentVariables["MONO_PATH"] = Path.Combine(outputFolder, "runtime");
            using (Process process = Process.Start(info))
            {
                // All output is read before waiting, so a child that fills the pipe cannot block
                // both processes.
                string output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                // Any nonzero exit code fails the calling test.
                Assert.Equal(0, process.ExitCode);
                return output;
            }
        }

        [Fact]
        public void InstallThenUninstall_RegistersAndRemovesOverlay()
        {
            string file = SharedTests.MakeFile(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()), "a.txt", true);

            string output = Run("SetupHost.exe", "install \"" + outputFolder + "\"");
            // Three successful steps are expected, and the printed state must show the
            // registration flag saved as True.
            Assert.Equal(3, Regex.Matches(output, "Succeeded").Count);
            Assert.Contains("RegasmInstaller = True", output);
            Assert.Contains(file + ": overlay", Run("Explorer.exe", "\"" + file + "\""));

            output = Run("SetupHost.exe", "uninstall \"" + outputFolder + "\"");
            Assert.Equal(3, Regex.Matches(output, "Succeeded").Count);
            // With the key removed, Explorer.exe finds no subkey and prints this line instead of
            // any per-path result.
            Assert.Contains("No icon overlay handler", Run("Explorer.exe", "\"" + file + "\""));
            Directory.Delete(Path.GetDirectoryName(file), true);
        }

        [Fact]
        public void Install_WhenRegasmFails_SavesFalseAndCommitRetries()
        {
            string targetDir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;

            string output = Run("SetupHost.exe", "install \"" + targetDir + "\"");

            Assert.Equal(4, Regex.Matches(output, "Failed").Count);
            // Commit is expected to try installing ZoneIDTrimmer.Shell.dll from the target folder,
            // which was just created empty.
            Assert.Contains("InternalCommit called.\nInstalling '" + Path.Combine(targetDir, "ZoneIDTrimmer.Shell.dll"), output);
            Assert.Contains("RegasmInstaller = False", output);
            Directory.Delete(targetDir);
        }
    }
}
