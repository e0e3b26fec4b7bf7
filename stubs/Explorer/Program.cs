// Stand-in for Explorer's part: finds each icon overlay handler registered under
// ShellIconOverlayIdentifiers, creates it (Mono has no COM, so by the Class and CodeBase that
// regasm wrote), asks it for its overlay info and priority, then asks it about each path given.
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using ZoneIDTrimmer.Shell;

internal static class Program
{
    private static void Main(string[] args)
    {
        using (RegistryKey identifiers = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Explorer\ShellIconOverlayIdentifiers"))
        {
            string[] names = identifiers == null ? new string[0] : identifiers.GetSubKeyNames();
            if (names.Length == 0)
            {
                Console.WriteLine("No icon overlay handler is registered.");
            }

            foreach (string name in names)
            {
                string classId = (string)identifiers.OpenSubKey(name).GetValue(string.Empty);
                RegistryKey server = Registry.ClassesRoot.OpenSubKey(@"CLSID\" + classId + @"\InprocServer32");
                Assembly assembly = Assembly.LoadFrom(new Uri((string)server.GetValue("CodeBase")).LocalPath);
                IShellIconOverlayIdentifier handler = (IShellIconOverlayIdentifier)Activator.CreateInstance(assembly.GetType((string)server.GetValue("Class"), true));
                Console.WriteLine("Handler {0}: {1}", name, classId);

                IntPtr buffer = Marshal.AllocHGlobal(260 * sizeof(char));
                int result = handler.GetOverlayInfo(buffer, 260, out int iconIndex, out uint flags);
                Console.WriteLine("GetOverlayInfo: 0x{0:X8} '{1}' index {2} flags {3}", result, result == 0 ? Marshal.PtrToStringUni(buffer) : null, iconIndex, flags);
                Marshal.FreeHGlobal(buffer);
                result = handler.GetPriority(out int priority);
                Console.WriteLine("GetPriority: 0x{0:X8} {1}", result, priority);

                foreach (string path in args)
                {
                    Console.WriteLine("{0}: {1}", path, handler.IsMemberOf(path, 0) == 0 ? "overlay" : "no overlay");
                }
            }
        }
    }
}
