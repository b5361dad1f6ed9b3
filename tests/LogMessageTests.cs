/*
 * Checks that LogMessage turns each listed ManagerEventKind into its fixed log text. Every case
 * passes the same Message, "Sync started.", so a kind whose text came from the message instead of
 * from its kind would fail, except SyncStarted, where the two are the same.
 */
using PodcastDownloader;
using UnnamedPodcastLibrary;
using Xunit;

namespace PodcastTests
{
    public class LogMessageTests
    {
        [Theory]
        [InlineData(ManagerEventKind.FileDownloadQueued, "File download queued.")]
        [InlineData(ManagerEventKind.SyncFileAvailable, "File available to sync.")]
        [InlineData(ManagerEventKind.Started, "Podcast manager started.")]
        [InlineData(ManagerEventKind.Stopped, "Podcast manager stopped.")]
        [InlineData(ManagerEventKind.FileDownloading, "Downloading file")]
        [InlineData(ManagerEventKind.FileDownloaded, "Downloaded file")]
        [InlineData(ManagerEventKind.SyncStarted, "Sync started.")]
        [InlineData(ManagerEventKind.SyncFinishedSuccess, "Sync job completed successfully")]
        [InlineData(ManagerEventKind.SyncFinishedFailure, "Sync job aborted.")]
        public void RenamedKindsKeepTheirText(ManagerEventKind kind, string text)
        {
            Assert.Equal(text, new LogMessage(new ManagerEventArgs { Kind = kind, Message = "Sync started." }).Text);
        }
    }
}
