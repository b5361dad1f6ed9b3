/*
 * Defines two enumerations: the public kinds of event reported under manager naming, grouped by
 * lifecycle, feed update, download and sync, and an internal set of queue priorities.
 */
namespace UnnamedPodcastLibrary
{
    public enum ManagerEventKind
    {
        Started,
        Idle,
        Stopped,
        Warning,
        Error,
        FatalError,

        UpdateFeedsStarted,
        UpdateFeedsProgress,
        UpdateFeedsFinished,

        FileDownloadQueued,
        FileDownloading,
        FileDownloadingProgress,
        FileDownloaded,
        FileDownloadCanceled,

        SyncFileAvailable,
        JobQueued,
        SyncStarted,
        SyncFileStarted,
        SyncFileSuccess,
        SyncFileFailure,
        SyncFinishedSuccess,
        SyncFinishedFailure,

        FeedDataAvailable,
        EpisodeDataAvailable
    }

    /// <summary>
    /// Members take implicit values in declaration order (Image 0, Feed 1, Episode 2), so
    /// reordering them changes any comparison or stored value.
    /// </summary>
    internal enum QueuePriority
    {
        Image,
        Feed,
        Episode
    }

}
