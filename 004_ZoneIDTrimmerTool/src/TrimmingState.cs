/*
 * Holds the running tallies of a trimming pass: folders and files scanned, files trimmed and files
 * failed, along with the starting path and the path being visited.
 */
namespace ZoneIDTrimmer.Tool
{
    internal class TrimmingState
    {
        private readonly string initialPath;

        public TrimmingState(string initialPath, int foldersScanned, int filesScanned, int filesTrimmed, int filesFailed)
        {
            this.initialPath = initialPath;
            this.FoldersScanned = foldersScanned;
            this.FilesScanned = filesScanned;
            this.FilesTrimmed = filesTrimmed;
            this.FilesFailed = filesFailed;
        }

        /// <summary>
        /// InitialPath is fixed when the object is built, while CurrentPath stays null until it is
        /// set.
        /// </summary>
        public string InitialPath => this.initialPath;

        public string CurrentPath { get; set; }

        public int FoldersScanned { get; set; }

        public int FilesScanned { get; set; }

        public int FilesTrimmed { get; set; }

        public int FilesFailed { get; set; }
    }
}
