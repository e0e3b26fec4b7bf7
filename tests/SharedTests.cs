/*
 * Holds MakeFile, which the other test classes use to build folders of files with or without a
 * Zone.Identifier stream. It also tests ConfigManager and PathTools against the test
 * configuration, whose IgnoreFolders value is "Ignored".
 */
using System.IO;
using Xunit;
using ZoneIDTrimmer.Shared;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ZoneIDTrimmer.Tests
{
    public class SharedTests
    {
        /// <summary>
        /// Makes a file, with the stream Zone.Identifier as the kernel32 stand-in keeps it.
        /// </summary>
        internal static string MakeFile(string folder, string name, bool zoneID)
        {
            Directory.CreateDirectory(folder);
            string path = Path.Combine(folder, name);
            File.WriteAllText(path, name);
            if (zoneID)
            {
                // The stream is written as the path plus ":Zone.Identifier", the same stream name
                // ZoneIDHelper uses.
                File.WriteAllText(path + ":Zone.Identifier", "[ZoneTransfer]\nZoneId=3\n");
            }

            return path;
        }

        [Fact]
        public void ConfigManager_ReadsSettingOrDefault()
        {
            Assert.Equal("Ignored", ConfigManager.Instance.ReadValue("IgnoreFolders", string.Empty));
            Assert.Equal(5, ConfigManager.Instance.ReadValue("Missing", 5));
            // "Ignored" cannot become an int, so the FormatException path returns the default 7.
            Assert.Equal(7, ConfigManager.Instance.ReadValue("IgnoreFolders", 7));
        }

        [Fact]
        public void PathTools_Normalize()
        {
            Assert.Equal("/tmp/a", PathTools.Normalize("\"/tmp/a/\""));
            // A root keeps its separator because its length equals the length of its own root.
            Assert.Equal("/", PathTools.Normalize("/"));
            Assert.Equal(Path.Combine(Directory.GetCurrentDirectory(), "a"), PathTools.Normalize("a"));
        }

        [Fact]
        public void PathTools_IgnoresListedNamesWithoutCase()
        {
            Assert.True(PathTools.IsFolderIgnored("/tmp/IGNORED"));
            // Names must match in full, so "Ignored2" does not match "Ignored".
            Assert.False(PathTools.IsFolderIgnored("/tmp/Ignored2"));
            // The root's file name is empty, and no listed name in the test configuration matches
            // it.
            Assert.False(PathTools.IsFolderIgnored("/"));
            Assert.True(PathTools.IsPathIgnored("/tmp/a/thumbs.DB"));
            Assert.True(PathTools.IsPathIgnored("/tmp/ignored/a.txt"));
            Assert.False(PathTools.IsPathIgnored("/tmp/a/a.txt"));
        }
    }
}
