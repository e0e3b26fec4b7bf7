using System;
using System.Collections;
using System.ComponentModel;
using System.Configuration.Install;
using System.IO;
using System.Windows.Forms;

namespace ZoneIDTrimmer.Install
{
	/// <summary>
	/// Makes the installer infrastructure run this class during setup.
	/// </summary>
	[RunInstaller(true)]
	public class CustomInstaller : Installer
	{
		/// <summary>
		/// Parameter name under which the setup passes the install folder to this installer.
		/// </summary>
		private const string targetDirKey = "TARGETDIR";

		/// <summary>
		/// The <see cref="NgenInstaller"/> instance.
		/// </summary>
		private IToolInstaller ngenInstaller;

		/// <summary>
		/// The <see cref="RegasmInstaller"/> instance.
		/// </summary>
		private IToolInstaller regasmInstaller;

		/// <summary>
		/// The array of root assemblies that need to be installed.
		/// </summary>
		readonly string[] rootAssemblies = new string[] { "ZoneIDTrimmer.Shell.dll", "ZoneIDTrimmer.Tool.exe" };

		public CustomInstaller()
			: base()
		{
			// Construct the NGEN and RegAsm installers.
			ngenInstaller = new NgenInstaller();
			regasmInstaller = new RegasmInstaller();
		}

		/// <summary>
		/// Run for each installer in the assembly, begin to end, when the installing
		/// choice confirmed by user on the user interface.
		/// </summary>
		/// <param name="stateSaver"></param>
		public override void Install(IDictionary stateSaver)
		{
			// Base work runs first. Exceptions from the tool step are then shown to the user and
			// not rethrown, so setup continues and is never rolled back because of them.
			base.Install(stateSaver);

			try
			{
				InternalInstall(stateSaver);
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message);
			}
		}

		public override void Commit(IDictionary savedState)
		{
			base.Commit(savedState);

			try
			{
				InternalCommit(savedState);
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message);
			}
		}

		public override void Uninstall(IDictionary savedState)
		{
			base.Uninstall(savedState);

			try
			{
				InternalUninstall(savedState);
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message);
			}
		}

		public override void Rollback(IDictionary savedState)
		{
			base.Rollback(savedState);

			try
			{
				InternalRollback(savedState);
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message);
			}
		}

		private void InternalInstall(IDictionary stateSaver)
		{
			Context.LogMessage("InternalInstall called.");

			string targetDir = GetTargetDir();

			for (int i = 0; i < rootAssemblies.Length; i++)
			{
				string path = Path.Combine(targetDir, rootAssemblies[i]);

				// Install NGEN for all root assemblies.
				InstallAssembly(ngenInstaller, path, true);

				// Only install one file with the RegAsm utility because it registers directly or
				// indirectly all assemblies that rootAssemblies[0] references.
				if (i == 0)
				{
					bool success = InstallAssembly(regasmInstaller, path, true);
					// The key is the installer's ToString(), which is its type name unless
					// overridden, and Commit must look it up with the same key. Adding a key that
					// already exists throws.
					stateSaver.Add(regasmInstaller.ToString(), success.ToString());
				}
			}
		}

		private void InternalCommit(IDictionary savedState)
		{
			Context.LogMessage("InternalCommit called.");

			bool success;
			// A retry happens only when Install stored "False". A missing or unparsable entry
			// skips the retry.
			if (bool.TryParse(LoadState(savedState, regasmInstaller), out success) && !success)
			{
				string targetDir = GetTargetDir();
				// This must match the assembly that Install registered, which is index 0.
				string path = Path.Combine(targetDir, rootAssemblies[0]);
				// Re-install RegAsm in case the first try was not successful.
				InstallAssembly(regasmInstaller, path, true);
			}
		}

		private void InternalUninstall(IDictionary savedState)
		{
			Context.LogMessage("InternalUninstall called.");

			// Undo InternalInstall: unregister rootAssemblies[0], then remove all native images.
			string targetDir = GetTargetDir();
			InstallAssembly(regasmInstaller, Path.Combine(targetDir, rootAssemblies[0]), false);
			foreach (string assembly in rootAssemblies)
			{
				InstallAssembly(ngenInstaller, Path.Combine(targetDir, assembly), false);
			}
		}

		private void InternalRollback(IDictionary savedState)
		{
			Context.LogMessage("InternalRollback called.");
			InternalUninstall(savedState);
		}

		/// <summary>
		/// Gets directory of the installation.
		/// </summary>
		/// <returns>Returns directory of the installation.</returns>
		private string GetTargetDir()
		{
			// Returns null when setup did not pass TARGETDIR. Path.Combine then throws, and the
			// caller's catch shows that error.
			return Context.Parameters[targetDirKey];
		}

		/// <summary>
		/// Installs an assembly with the specified <see cref="IToolInstaller"/> instance.
		/// </summary>
		/// <param name="installer">The installer instance to be used.</param>
		/// <param name="path">Path to the assembly filename to be installed.</param>
		/// <param name="install">Indicates whether to install (true) or uninstall (false) the assembly.</param>
		/// <returns></returns>
		private bool InstallAssembly(IToolInstaller installer, string path, bool install)
		{
			bool success;
			string action = install ? "Installing '{0}'." : "Uninstalling '{0}'.";
			Context.LogMessage(string.Format(action, path));

			string result;
			try
			{
				// Tool failures are logged and returned as false, never thrown, so one failed
				// assembly does not stop the loop.
				success = install ? installer.Install(path) : installer.Uninstall(path);
				result = success ? "Succeeded." : "Failed.";
			}
			catch (Exception ex)
			{
				result = ex.Message;
				success = false;
			}

			Context.LogMessage(result);
			return success;
		}

		private void SaveState(IDictionary state, object key, object value)
		{
			state.Add(key.ToString(), value.ToString());
		}

		private string LoadState(IDictionary state, object key)
		{
			// Returns null when the key is absent. A value that is present but not a string makes
			// the cast throw.
			return (string)state[key.ToString()];
		}
	}
}
