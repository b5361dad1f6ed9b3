using System;

namespace UnnamedPodcastLibrary
{
    /// <summary>
    /// Raised whenever feed or episode information changes. Either property may be null, depending
    /// on the cause.
    /// </summary>
    public class FeedInfoChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Optional parameter that will always be set unless the
        /// event is raised as a result of the discovery of an
        /// episode.  This can also be set as part of the discovery
        /// of an episode.
        /// </summary>
        public Feed Feed { get; set; }

        /// <summary>
        /// Optional parameter that will be set if this event
        /// is raised as a result of the parsing of an episode.
        /// </summary>
        public Episode Episode { get; set; }
    }
}
