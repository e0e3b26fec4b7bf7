/*
 * Calls ZoneIDIconOverlay through IShellIconOverlayIdentifier, as Explorer would. The tests check
 * which paths get the overlay, what icon info is copied out, and that registration adds and then
 * removes the Explorer key.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using Xunit;
using ZoneIDTrimmer.Shared;
using ZoneIDTrimmer.Shell;

namespace ZoneIDTrimmer.Tests
{
    public class OverlayTests
    {
        private const int S_OK = 0;
        private const int S_FALSE = 1;

        /// <summary>
        /// xUnit makes a new instance of the test class for each test, so each test gets its own
        /// handler object.
        /// </summary>
        private readonly IShellIconOverlayIdentifier overlay = new ZoneIDIconOverlay();

        [Fact]
        public void IsMemberOf_MarksFilesWithStreamAndFoldersHoldingThem()
        {
            string root = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            string marked = Path.Combine(root, "marked");
            string ignored = Path.Combine(root, "ignored");
            SharedTests.MakeFile(marked, "a.txt", true);
            SharedTests.MakeFile(root, "b.txt", false);
            SharedTests.MakeFile(ignored, "c.txt", true);

            Assert.Equal(S_OK, this.overlay.IsMemberOf(Path.Combine(marked, "a.txt"), 0));
            Assert.Equal(S_FALSE, this.overlay.IsMemberOf(Path.Combine(root, "b.txt"), 0));
            // The trailing separator is passed as given, and the folder holding a marked file is
            // expected to get the overlay.
            Assert.Equal(S_OK, this.overlay.IsMemberOf(marked + "/", 0));
            // The root directly holds only an unmarked file, and its marked file lies one
            // subfolder down, so the root is expected to get no overlay.
            Assert.Equal(S_FALSE, this.overlay.IsMemberOf(root, 0));
            // "ignored" matches the IgnoreFolders value "Ignored" without regard to case, so
            // neither the marked file nor its folder gets the overlay.
            Assert.Equal(S_FALSE, this.overlay.IsMemberOf(Path.Combine(ignored, "c.txt"), 0));
            Assert.Equal(S_FALSE, this.overlay.IsMemberOf(ignored, 0));
            Directory.Delete(root, true);
        }

        [Fact]
        public void GetOverlayInfo_CopiesDefaultIconPathOrFailsWhenTooSmall()
        {
            string iconPath = Path.Combine(ProgramInfo.Instance.Location, "ZoneIDTrimmer.Resources.dll");
            IntPtr buffer = Marshal.AllocHGlobal(260 * sizeof(char));
            try
            {
                Assert.Equal(S_OK, this.overlay.GetOverlayInfo(buffer, 260, out int iconIndex, out uint flags));
                Assert.Equal(iconPath, Marshal.PtrToStringUni(buffer));
                Assert.Equal(101, iconIndex);
                // Flags 1 is ISIOI_ICONFILE alone.
                Assert.Equal(1u, flags);
                // A size equal to the path length leaves no room for the terminating zero, so the
                // call must fail.
                Assert.NotEqual(S_OK, this.overlay.GetOverlayInfo(buffer, iconPath.Length, out iconIndex, out flags));
            }
            finally
            {
                Marshal.FreeHGlobal(buffer);
            }
        }

        [Fact]
        public void Registration_AddsAndRemovesExplorerKey()
        {
            const string key = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Explorer\ShellIconOverlayIdentifiers\ZoneIDTrimmer";
            ZoneIDIconOverlay.Register(typeof(ZoneIDIconOverlay));
            using (RegistryKey registered = Registry.LocalMachine.OpenSubKey(key))
            {
                // The key name ends in "ZoneIDTrimmer", the program name that Register appends.
                Assert.Equal(typeof(ZoneIDIconOverlay).GUID.ToString("B"), registered.GetValue(string.Empty));
            }

            ZoneIDIconOverlay.Unregister(typeof(ZoneIDIconOverlay));
            Assert.Null(Registry.LocalMachine.OpenSubKey(key));
        }
    }
}
