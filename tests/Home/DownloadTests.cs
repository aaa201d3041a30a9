/*
 * Checks media downloads against the test server. FileDataHandler.RequestDownloadFile should write
 * the file, store a finish time under the given key and call back once with the outcome. A failure
 * should store nothing and leave the key free for a fresh request. Downloader.DownloadFile should
 * leave no file behind when it fails. Download runs one request, polls until its UniTask leaves
 * Pending, and returns the task's result with every ok value its callback received.
 */
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Cysharp.Threading.Tasks;
using Tests.Support;
using Xunit;

namespace Tests.Home
{
    /// <summary>A part's media goes through FileDataHandler: the file lands on disk, or the callers hear of the failure once.</summary>
    public class DownloadTests
    {
        /// <summary>
        /// part.png is served here, and missing.png is not.
        /// </summary>
        const string Media = "https://static.learnapp.example/img/";

        static (bool done, List<bool> calls) Download(World w, string url, string local, string key)
        {
            var calls = new List<bool>();
            // Each call of the callback appends its ok flag, so the list shows both how often it
            // was called and with what outcome.
            var task = FileDataHandler.Instance.RequestDownloadFile(url, local, key, new CancellationTokenSource(), (ok, path, id) => calls.Add(ok), 7);
            World.RunUntil(() => task.Status != UniTaskStatus.Pending, 3000, "the download");
            // The task has already finished, so GetResult returns without waiting.
            return (task.GetAwaiter().GetResult(), calls);
        }

        [Fact]
        public void PartMedia_DownloadsToDiskAndRecordsTheFinishTime()
        {
            using var w = new World();
            var local = Path.Combine(w.DataFolder, "parts", "1", "part.png");

            var (done, calls) = Download(w, Media + "part.png", local, "part_1_done");

            Assert.True(done);
            Assert.Equal(new[] { true }, calls);
            Assert.True(new FileInfo(local).Length > 0);
            // A success stores a non-empty value under the key.
            Assert.False(string.IsNullOrEmpty(FileBasedPrefs.GetString("part_1_done", "")));
        }

        [Fact]
        public void PartMedia_FailedDownloadReportsOnceAfterItsRetriesAndCanBeAskedAgain()
        {
            using var w = new World();
            var local = Path.Combine(w.DataFolder, "parts", "2", "missing.png");

            var (done, calls) = Download(w, Media + "missing.png", local, "part_2_done");

            Assert.False(done);
            Assert.Equal(new[] { false }, calls);
            // A failure leaves the key empty.
            Assert.Equal("", FileBasedPrefs.GetString("part_2_done", ""));
            // The failed task is dropped, so a new request starts a fresh download and hears back.
            var (again, calls2) = Download(w, Media + "missing.png", local, "part_2_done");
            Assert.False(again);
            Assert.Equal(new[] { false }, calls2);
        }

        [Fact]
        public void CachedDownload_FailedDownloadLeavesNoFileToBeTakenAsCached()
        {
            using var w = new World();
            var local = Path.Combine(w.DataFolder, "market", "missing.png");

            // The final true asks for the cached mode, and no callback is given.
            var task = Downloader.Instance.DownloadFile(Media + "missing.png", local, new CancellationTokenSource(), null, 7, true);
            World.RunUntil(() => task.Status != UniTaskStatus.Pending, 3000, "the download");

            Assert.False(task.GetAwaiter().GetResult());
            // No file exists after the failure, so a later check cannot take it as already
            // downloaded.
            Assert.False(File.Exists(local));
        }
    }
}
