/*
 * Holds one queued unit of work: what to fetch, where to save it, hooks run before download and
 * after, and any error.
 */
using System;

namespace UnnamedPodcastLibrary
{
    class Job
    {
        public Action<Job> DownloadingAction { get; set; }
        public Action<Job> ProcessAction { get; set; }
        public Uri Download { get; set; }
        public string LocalFileName { get; set; }
        public Exception Error { get; set; }
        public string EpisodeUri { get; set; }
        public Episode Episode { get; set; }
        public Feed Feed { get; set; }
    }
}
