// Stand-in for the .NET Framework's regasm.exe, which Mono lacks. "<assembly> /codebase" writes
// Class and CodeBase under HKCR\CLSID\{guid}\InprocServer32 for each COM-visible class with a
// Guid and calls its [ComRegisterFunction] methods; "/unregister <assembly>" calls the
// [ComUnregisterFunction] methods and removes the CLSID key.
using System;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using Microsoft.Win32;

internal static class Program
{
    private static int Main(string[] args)
    {
        bool unregister = args.Contains("/unregister");
        // The /codebase switch is only skipped here, so CodeBase is written on every registration,
        // unlike regasm, which writes it only with /codebase.
        string path = args.FirstOrDefault(arg => arg != "/unregister" && arg != "/codebase");
        if (path == null)
        {
            Console.Error.WriteLine("Usage: regasm <assembly> /codebase | regasm /unregister <assembly>");
            return 1;
        }

        try
        {
            Assembly assembly = Assembly.LoadFrom(path);
            Type registerAttribute = unregister ? typeof(ComUnregisterFunctionAttribute) : typeof(ComRegisterFunctionAttribute);
            foreach (Type type in assembly.GetTypes().Where(type => type.IsClass && type.IsPublic && !type.IsAbstract && IsComVisible(type) && type.IsDefined(typeof(GuidAttribute), false)))
            {
                string classKey = @"CLSID\" + type.GUID.ToString("B");
                if (!unregister)
                {
                    // Only Class and CodeBase are set here, while regasm also writes the default
                    // value, Assembly, RuntimeVersion and ThreadingModel.
                    using (RegistryKey key = Registry.ClassesRoot.CreateSubKey(classKey + @"\InprocServer32"))
                    {
                        key.SetValue("Class", type.FullName);
                        key.SetValue("CodeBase", new Uri(assembly.Location).AbsoluteUri);
                    }
                }

                foreach (MethodInfo method in type.GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static).Where(method => method.IsDefined(registerAttribute, false)))
                {
                    method.Invoke(null, new object[] { type });
                }

                if (unregister)
                {
                    Registry.ClassesRoot.DeleteSubKeyTree(classKey, false);
                }

                Console.WriteLine("{0} {1} {2}", unregister ? "Unregistered" : "Registered", type.FullName, type.GUID.ToString("B"));
            }

            return 0;
        }
        catch (Exception exception)
        {
            Console.Error.WriteLine("regasm: '{0}': {1}", path, exception.GetBaseException().Message);
            return 1;
        }
    }

    // A type's [ComVisible] decides, else its assembly's; visible by default.
    private static bool IsComVisible(Type type)
    {
        return (type.GetCustomAttribute<ComVisibleAttribute>() ?? type.Assembly.GetCustomAttribute<ComVisibleAttribute>())?.Value != false;
    }
}
