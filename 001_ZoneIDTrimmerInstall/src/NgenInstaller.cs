namespace ZoneIDTrimmer.Install
{
	/// <summary>
	/// Precompiles an assembly to native code with ngen, quoting the path so that spaces survive.
	/// </summary>
	class NgenInstaller : ToolInstaller
	{
		private const string ngenFilename = "ngen.exe";
		private const string installSwitches = "install \"{0}\"";
		private const string uninstallSwitches = "uninstall \"{0}\"";

		public NgenInstaller()
			: base(ngenFilename, installSwitches, uninstallSwitches)
		{
			// The code above statically calls its base constructor and passes the 
			// ngen filename and its install and uninstall arguments.
		}
	}
}
