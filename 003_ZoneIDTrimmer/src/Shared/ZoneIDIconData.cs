/*
 * Decides whether a file or folder gets an overlay, and holds the overlay icon settings returned
 * with that answer. One instance is built once. It reads each setting from ConfigManager, fills in
 * defaults and resolves a relative icon path against the program location. IsMemberOf normalizes
 * the path and then takes one of two routes. A file is checked for a zone identifier through
 * ZoneIDHelper. A folder has its top-level files scanned until one of them has a zone identifier.
 * Ignore lists, a zero limit and logged exceptions all end in false.
 */
namespace ZoneIDTrimmer.Shared
{
    using System;
    using System.IO;
    using System.Text;

    public class ZoneIDIconData
    {
        private const string defaultIconPath = "ZoneIDTrimmer.Resources.dll";
        private const int defaultIconIndex = 101;
        private const string defaultPattern = "*.*";
        private static readonly ZoneIDIconData instance = new ZoneIDIconData();
        private readonly int iconPriority;
        private readonly string iconPath;
        private readonly byte[] iconBytes;
        private readonly int iconIndex;
        private readonly uint iconFlags;
        private readonly string scanFilesPattern;
        private readonly int scanFilesLimit;

        /// <summary>
        /// Order matters here: iconPath must be set before GetIconBytes and GetOverlayIconIndex
        /// run, because both read the field instead of taking a parameter.
        /// </summary>
        private ZoneIDIconData()
        {
            this.iconPriority = 0;
            this.iconPath = this.GetOverlayIconPath();
            this.iconBytes = this.GetIconBytes();
            this.iconIndex = this.GetOverlayIconIndex();
            this.iconFlags = Convert.ToUInt32(ZoneIDIconFlags.ISIOI_ICONFILE);
            this.scanFilesPattern = this.GetScanFilesPattern();
            this.scanFilesLimit = this.GetScanFilesLimit();
        }

        public static ZoneIDIconData Instance
        {
            get { return instance; }
        }

        public int IconPriority
        {
            get { return iconPriority; }
        }

        public string IconPath
        {
            get { return iconPath; }
        }

        public byte[] IconBytes
        {
            get { return iconBytes; }
        }

        public int IconIndex
        {
            get { return iconIndex; }
        }

        public uint IconFlags
        {
            get { return iconFlags; }
        }

        public bool IsMemberOf(string path, uint attributes)
        {
            bool result = false;
            path = PathTools.Normalize(path);
            if (File.Exists(path))
            {
                result = this.IsFileMemberOf(path);
            }
            else if (Directory.Exists(path))
            {
                result = this.IsFolderMemberOf(path);
            }
            return result;
        }

        private string GetOverlayIconPath()
        {
            string result;
            result = ConfigManager.Instance.ReadValue<string>("OverlayIconPath", defaultIconPath);
            // A relative value, such as the default, is joined to the program location; a rooted
            // value is used unchanged.
            if (!Path.IsPathRooted(result))
            {
                result = Path.Combine(ProgramInfo.Instance.Location, result);
            }
            return result;
        }

        private int GetOverlayIconIndex()
        {
            int result;
            // The default icon file, resolved like iconPath, always takes its own index.
            if (iconPath.Equals(Path.Combine(ProgramInfo.Instance.Location, defaultIconPath)))
            {
                result = defaultIconIndex;
            }
            else
            {
                result = ConfigManager.Instance.ReadValue<int>("OverlayIconIndex", defaultIconIndex);
            }
            return result;
        }

        private byte[] GetIconBytes()
        {
            // The bytes are UTF-16LE, two per character, so a 40-character path gives 80 bytes.
            return Encoding.Unicode.GetBytes(iconPath);
        }

        private string GetScanFilesPattern()
        {
            string result;
            result = ConfigManager.Instance.ReadValue<string>("ScanFilesPattern", defaultPattern);
            // A null or empty configured value falls back to matching every file.
            if (string.IsNullOrEmpty(result))
            {
                result = defaultPattern;
            }
            return result;
        }

        private int GetScanFilesLimit()
        {
            int result;
            result = ConfigManager.Instance.ReadValue<int>("ScanFilesLimit", -1);
            // -1 means no limit and 0 turns folder scanning off; any other negative value lets the
            // loop in IsFolderMemberOf examine no files.
            if (result == -1)
            {
                result = int.MaxValue;
            }
            return result;
        }

        private bool IsFileMemberOf(string path)
        {
            LogMaster.Instance.DebugFormat("Scanning file '{0}'.", path);
            if (PathTools.IsPathIgnored(path))
            {
                LogMaster.Instance.DebugFormat("File '{0}' in ignore list.", path);
                return false;
            }
            bool result = false;
            // Any failure in the zone check is logged and reported as not a member, so it never
            // throws back to the caller.
            try
            {
                result = ZoneIDHelper.ZoneIDExists(path);
            }
            catch (Exception exception)
            {
                LogMaster.Instance.Error(string.Format("Failed to scan file '{0}'.", path), exception);
            }
            return result;
        }

        private bool IsFolderMemberOf(string path)
        {
            // This is checked before logging, so a disabled scan costs neither a log line nor a
            // directory listing.
            if (scanFilesLimit == 0)
            {
                return false;
            }
            LogMaster.Instance.DebugFormat("Scanning folder '{0}'.", path);
            if (PathTools.IsFolderIgnored(path))
            {
                LogMaster.Instance.DebugFormat("Folder '{0}' in ignore list.", path);
                return false;
            }
            bool result = false;
            try
            {
                string[] files = Directory.GetFiles(path, scanFilesPattern, SearchOption.TopDirectoryOnly);
                // The limit counts files examined, ignored ones included: with a limit of 3 and 10
                // matching files, only the first three returned are checked, and the first member
                // found ends the loop.
                for (int i = 0; i < files.Length && i < scanFilesLimit; i++)
                {
                    if (this.IsFileMemberOf(files[i]))
                    {
                        result = true;
                        break;
                    }
                }
            }
            catch (Exception exception)
            {
                // Listing errors, such as a denied folder, are logged, and the folder counts as
                // not a member.
                LogMaster.Instance.Error(string.Format("Failed to scan folder '{0}'.", path), exception);
            }
            return result;
        }
    }
}
