/*
 * Answers Explorer's three icon overlay questions from the values ZoneIDIconData.Instance holds
 * and turns each answer into an HRESULT. It also adds or removes the registry key under which
 * Explorer finds the handler. IsMemberOf gives S_OK to draw the overlay and S_FALSE to leave it
 * off. GetOverlayInfo copies the icon path into the caller's buffer as UTF-16, followed by a
 * terminating zero.
 */
namespace ZoneIDTrimmer.Shell
{
    using System;
    using System.Runtime.InteropServices;
    using Microsoft.Win32;
    using ZoneIDTrimmer.Shared;

    /// <summary>
    /// The icon overlay handler that Explorer creates; it answers through ZoneIDIconData. No
    /// exception leaves a method: it is logged and returned as E_FAIL.
    /// </summary>
    [ComVisible(true)]
    [Guid("67330879-0B2C-48FB-9143-2E051B6FBFF2")]
    [ClassInterface(ClassInterfaceType.None)]
    public class ZoneIDIconOverlay : IShellIconOverlayIdentifier
    {
        private const int S_OK = 0;
        private const int S_FALSE = 1;
        private const int E_FAIL = unchecked((int)0x80004005);
        private const int E_INSUFFICIENT_BUFFER = unchecked((int)0x8007007A);
        /// <summary>
        /// The trailing backslash lets the program's name be appended as the subkey.
        /// </summary>
        private const string overlayIdentifiersKey = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Explorer\ShellIconOverlayIdentifiers\";

        public int IsMemberOf(string path, uint attributes)
        {
            try
            {
                return ZoneIDIconData.Instance.IsMemberOf(path, attributes) ? S_OK : S_FALSE;
            }
            catch (Exception exception)
            {
                LogMaster.Instance.Error(string.Format("Failed to check '{0}'.", path), exception);
                return E_FAIL;
            }
        }

        public int GetOverlayInfo(IntPtr iconFileBuffer, int iconFileBufferSize, out int iconIndex, out uint flags)
        {
            // Out parameters must be set before any return, so the failure paths hand back a zero
            // index and zero flags.
            iconIndex = 0;
            flags = 0;
            try
            {
                byte[] iconBytes = ZoneIDIconData.Instance.IconBytes;
                // The size counts characters, the terminating zero included.
                if (iconBytes.Length / sizeof(char) + 1 > iconFileBufferSize)
                {
                    // Example: a 10-character path is 20 bytes and needs 11 characters, so a
                    // buffer size of 10 ends here.
                    return E_INSUFFICIENT_BUFFER;
                }
                Marshal.Copy(iconBytes, 0, iconFileBuffer, iconBytes.Length);
                // The zero is written at byte offset iconBytes.Length, right after the copied
                // characters, as one 16-bit character.
                Marshal.WriteInt16(iconFileBuffer, iconBytes.Length, 0);
                iconIndex = ZoneIDIconData.Instance.IconIndex;
                flags = ZoneIDIconData.Instance.IconFlags;
                return S_OK;
            }
            catch (Exception exception)
            {
                LogMaster.Instance.Error("Failed to get the overlay info.", exception);
                return E_FAIL;
            }
        }

        public int GetPriority(out int priority)
        {
            priority = 0;
            try
            {
                priority = ZoneIDIconData.Instance.IconPriority;
                return S_OK;
            }
            catch (Exception exception)
            {
                LogMaster.Instance.Error("Failed to get the overlay priority.", exception);
                return E_FAIL;
            }
        }

        /// <summary>
        /// Called by regasm: lists the class for Explorer under the program's name.
        /// </summary>
        [ComRegisterFunction]
        public static void Register(Type type)
        {
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(overlayIdentifiersKey + ProgramInfo.Instance.Name))
            {
                // The default value holds the class GUID in braced form, which is what a reader of
                // this key looks up.
                key.SetValue(string.Empty, type.GUID.ToString("B"));
            }
        }

        [ComUnregisterFunction]
        public static void Unregister(Type type)
        {
            // Passing false means no exception when the key is already gone, so unregistering
            // twice is harmless.
            Registry.LocalMachine.DeleteSubKey(overlayIdentifiersKey + ProgramInfo.Instance.Name, false);
        }
    }
}
