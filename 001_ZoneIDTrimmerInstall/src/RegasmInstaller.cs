namespace ZoneIDTrimmer.Install
{
	/// <summary>
	/// Registers an assembly for COM with regasm, or unregisters it.
	/// </summary>
	class RegasmInstaller : ToolInstaller
	{
		private const string regasmFilename = "regasm.exe";
		/// <summary>
		/// /codebase records the file location in the registry, which lets COM load the assembly
		/// from the install folder.
		/// </summary>
		private const string installSwitches = "\"{0}\" /codebase";
		private const string uninstallSwitches = "/unregister \"{0}\"";

		public RegasmInstaller()
			: base(regasmFilename, installSwitches, uninstallSwitches)
		{
			// The code above statically calls its base constructor and passes the 
			// regasm filename and its install and uninstall arguments.
		}
	}
}
