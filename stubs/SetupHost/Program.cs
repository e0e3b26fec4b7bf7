// Stand-in for the Windows Installer's part: runs the custom action CustomInstaller of
// ZoneIDTrimmer.Install.dll with TARGETDIR, the install folder. "install <folder>" calls Install
// and Commit with one state dictionary, "uninstall <folder>" calls Uninstall; then it prints the state.
using System;
using System.Collections;
using System.Configuration.Install;
using System.IO;
using ZoneIDTrimmer.Install;

internal static class Program
{
    private static int Main(string[] args)
    {
        if (args.Length != 2 || (args[0] != "install" && args[0] != "uninstall"))
        {
            Console.Error.WriteLine("Usage: SetupHost install|uninstall <install folder>");
            return 1;
        }

        // Mono's InstallContext keeps a leading '/' in a key, so none is passed.
        CustomInstaller installer = new CustomInstaller();
        installer.Context = new InstallContext(null, new[] { "TARGETDIR=" + Path.GetFullPath(args[1]), "LogToConsole=true" });
        IDictionary state = new Hashtable();
        if (args[0] == "install")
        {
            installer.Install(state);
            installer.Commit(state);
        }
        else
        {
            installer.Uninstall(state);
        }

        foreach (DictionaryEntry entry in state)
        {
            Console.WriteLine("State: {0} = {1}", entry.Key, entry.Value);
        }

        return 0;
    }
}
