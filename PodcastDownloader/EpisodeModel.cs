/*
 * Adapts a library Episode for display. The title is copied once at construction, while the
 * description, feed title and megabyte size text are read from the wrapped episode on each access.
 * Two models are equal when their episodes' unique ids match, ignoring case.
 */
using System;
using System.Diagnostics;
using UnnamedPodcastLibrary;

namespace PodcastDownloader
{
    [DebuggerDisplay("{Title}")]
    class EpisodeModel : IEquatable<EpisodeModel>
    {
        public EpisodeModel(Episode episode)
        {
            if (episode == null)
            {
                throw new ArgumentNullException("episode");
            }

            Episode = episode;
            // Title is a snapshot, so a later change to the episode's title does not show here,
            // unlike Description and Feed.
            this.Title = episode.Title;
        }

        public string Title { get; private set; }

        public string Description
        {
            get
            {
                return Episode.Description;
            }
        }

        public string Feed
        {
            get
            {
                return Episode.FeedTitle;
            }
        }

        public string Size
        {
            get
            {
                return MainForm.ToMegaByte(Episode.FileSize);
            }
        }

        private Episode Episode { get; set; }

        public bool Equals(EpisodeModel other)
        {
            return Episode.UniqueId.Equals(other.Episode.UniqueId, StringComparison.OrdinalIgnoreCase);
        }
    }
}
