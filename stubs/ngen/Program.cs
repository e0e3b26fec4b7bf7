// Stand-in for the .NET Framework's ngen.exe, which Mono lacks: "install <path>" and
// "uninstall <path>" check that the file is a .NET assembly and compile nothing.
using System;
using System.Reflection;

internal static class Program
{
    private static int Main(string[] args)
    {
        if (args.Length != 2 || (args[0] != "install" && args[0] != "uninstall"))
        {
            Console.Error.WriteLine("Usage: ngen install|uninstall <assembly>");
            return 1;
        }

        try
        {
            AssemblyName name = AssemblyName.GetAssemblyName(args[1]);
            Console.WriteLine("ngen {0}: {1}", args[0], name.FullName);
            return 0;
        }
        catch (Exception exception)
        {
            Console.Error.WriteLine("ngen {0}: '{1}' is not a .NET assembly. {2}", args[0], args[1], exception.Message);
            return 1;
        }
    }
}
