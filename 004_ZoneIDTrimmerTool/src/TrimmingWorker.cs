using System;
using System.ComponentModel;
using System.IO;
using System.Threading;
using ZoneIDTrimmer.Shared;

namespace ZoneIDTrimmer.Tool
{
    /// <summary>
    /// Removes the stream Zone.Identifier from a file, or from every file of a folder and all its
    /// subfolders, off the UI thread. Each path it takes is reported as progress; a file or folder
    /// that fails is logged and counted, and the run goes on until it ends or is cancelled.
    /// </summary>
    internal class TrimmingWorker : BackgroundWorker
    {
        private readonly TrimmingState state;
        private int progressPending;

        public TrimmingWorker(string path)
        {
            this.state = new TrimmingState(path, 0, 0, 0, 0);
            this.WorkerReportsProgress = true;
            this.WorkerSupportsCancellation = true;
        }

        public TrimmingState State => this.state;

        protected override void OnDoWork(DoWorkEventArgs e)
        {
            if (Directory.Exists(this.state.InitialPath))
            {
                this.TrimFolder(this.state.InitialPath);
            }
            else if (File.Exists(this.state.InitialPath))
            {
                this.TrimFile(this.state.InitialPath);
            }

            e.Cancel = this.CancellationPending;
        }

        protected override void OnProgressChanged(ProgressChangedEventArgs e)
        {
            Interlocked.Exchange(ref this.progressPending, 0);
            base.OnProgressChanged(e);
        }

        private void SetCurrentPath(string path)
        {
            this.state.CurrentPath = path;
            // One report at a time: a report per file floods the UI thread, and Mono's Windows
            // Forms can lock up under that flood.
            if (Interlocked.Exchange(ref this.progressPending, 1) == 0)
            {
                this.ReportProgress(0, path);
            }
        }

        private void TrimFolder(string path)
        {
            this.SetCurrentPath(path);
            this.state.FoldersScanned++;
            try
            {
                foreach (string file in Directory.GetFiles(path))
                {
                    if (this.CancellationPending)
                    {
                        return;
                    }

                    this.TrimFile(file);
                }

                foreach (string folder in Directory.GetDirectories(path))
                {
                    if (this.CancellationPending)
                    {
                        return;
                    }

                    this.TrimFolder(folder);
                }
            }
            catch (Exception exception)
            {
                LogMaster.Instance.Error(string.Format("Failed to scan folder '{0}'.", path), exception);
                this.state.FilesFailed++;
            }
        }

        private void TrimFile(string path)
        {
            this.SetCurrentPath(path);
            this.state.FilesScanned++;
            try
            {
                if (ZoneIDHelper.ZoneIDExists(path))
                {
                    ZoneIDHelper.RemoveZoneID(path);
                    this.state.FilesTrimmed++;
                }
            }
            catch (Exception exception)
            {
                LogMaster.Instance.Error(string.Format("Failed to trim file '{0}'.", path), exception);
                this.state.FilesFailed++;
            }
        }
    }
}
