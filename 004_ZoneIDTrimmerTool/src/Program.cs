using System;
using System.ComponentModel;
using System.Windows.Forms;
using ZoneIDTrimmer.Shared;

namespace ZoneIDTrimmer.Tool
{
    /// <summary>
    /// Started with the path of a file or folder: trims it behind the progress dialog, then shows
    /// the counts. Without a path it ends at once.
    /// </summary>
    internal static class Program
    {
        [STAThread]
        private static void Main(string[] args)
        {
            if (args.Length == 0)
            {
                return;
            }

            Application.EnableVisualStyles();
            TrimmingWorker worker = new TrimmingWorker(PathTools.Normalize(args[0]));
            using (ProgressDialog dialog = new ProgressDialog())
            {
                worker.ProgressChanged += (sender, e) => dialog.Status = (string)e.UserState;
                worker.RunWorkerCompleted += (sender, e) => dialog.Close();
                dialog.OnClose += (sender, e) =>
                {
                    // Keeps the dialog open until the cancelled run has stopped.
                    if (worker.IsBusy)
                    {
                        worker.CancelAsync();
                        ((CancelEventArgs)e).Cancel = true;
                    }
                };
                dialog.Shown += (sender, e) => worker.RunWorkerAsync();
                Application.Run(dialog);
            }

            TrimmingState state = worker.State;
            MessageBox.Show(
                string.Format("Folders scanned: {0}\nFiles scanned: {1}\nFiles trimmed: {2}\nFiles failed: {3}", state.FoldersScanned, state.FilesScanned, state.FilesTrimmed, state.FilesFailed),
                ProgramInfo.Instance.Name);
        }
    }
}
