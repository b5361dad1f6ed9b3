/*
 * Wraps a file name, and two messages are equal when their names match by ordinal comparison that
 * ignores case.
 */
using System;
using System.Diagnostics;

namespace PodcastDownloader
{
    [DebuggerDisplay("{FileName}")]
    class DownloadMessage : IEquatable<DownloadMessage>
    {
        public string FileName { get; set; }


        public bool Equals(DownloadMessage other)
        {
            return this.FileName.Equals(other.FileName, StringComparison.OrdinalIgnoreCase);
        }
    }
}
