using System.ComponentModel;
using System.IO;
using System.Threading;
using Xunit;
using ZoneIDTrimmer.Tool;

namespace ZoneIDTrimmer.Tests
{
    public class TrimmingTests
    {
        private readonly string root = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

        private static void RunToEnd(BackgroundWorker worker)
        {
            worker.RunWorkerAsync();
            Assert.True(SpinWait.SpinUntil(() => !worker.IsBusy, 10000));
        }

        [Fact]
        public void Trim_RemovesStreamsFromTreeAndCounts()
        {
            string a = SharedTests.MakeFile(this.root, "a.txt", true);
            SharedTests.MakeFile(this.root, "b.txt", false);
            string c = SharedTests.MakeFile(Path.Combine(this.root, "sub"), "c.txt", true);
            // A stream that cannot be deleted: the stand-in's stream is a folder here.
            string d = SharedTests.MakeFile(Path.Combine(this.root, "sub"), "d.txt", false);
            Directory.CreateDirectory(d + ":Zone.Identifier");
            TrimmingWorker worker = new TrimmingWorker(this.root);

            RunToEnd(worker);

            Assert.False(File.Exists(a + ":Zone.Identifier"));
            Assert.False(File.Exists(c + ":Zone.Identifier"));
            // Folder listings show the stand-in's streams too: the two stream files taken before
            // they were removed count as scanned files, and d's stream as a scanned folder.
            Assert.Equal(3, worker.State.FoldersScanned);
            Assert.Equal(6, worker.State.FilesScanned);
            Assert.Equal(2, worker.State.FilesTrimmed);
            Assert.Equal(1, worker.State.FilesFailed);
            Directory.Delete(this.root, true);
        }

        [Fact]
        public void Trim_StopsWhenCancelled()
        {
            string a = SharedTests.MakeFile(this.root, "a.txt", true);
            TrimmingWorker worker = new TrimmingWorker(this.root);
            // Progress is handed on at once, so the run is cancelled at its first path.
            SynchronizationContext context = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(new InlineContext());
            worker.ProgressChanged += (sender, e) => worker.CancelAsync();

            RunToEnd(worker);
            SynchronizationContext.SetSynchronizationContext(context);

            Assert.True(File.Exists(a + ":Zone.Identifier"));
            Assert.Equal(0, worker.State.FilesScanned);
            Directory.Delete(this.root, true);
        }

        private class InlineContext : SynchronizationContext
        {
            public override void Post(SendOrPostCallback d, object state) => d(state);
        }
    }
}
