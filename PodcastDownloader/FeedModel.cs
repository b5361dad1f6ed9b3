/*
 * Adapts a library Feed for display by copying its title and episode list. When the feed's local
 * image file exists, it loads that image and keeps a 100 by 100 copy. Two models are equal when
 * their download URL strings match, ignoring case. The resized image belongs to this object and
 * Dispose releases it, so each model should be disposed when no longer shown.
 */
using System;
using System.Diagnostics;
using UnnamedPodcastLibrary;

namespace PodcastDownloader
{
    [DebuggerDisplay("{Title}")]
    class FeedModel : IEquatable<FeedModel>, IDisposable
    {
        public FeedModel(Feed feed)
        {
            if (feed == null)
            {
                throw new ArgumentNullException("feed");
            }

            Feed = feed;
            this.Title = feed.Title;
            // Episodes shares the feed's own list object, so a change made through either one is
            // visible in both.
            Episodes = feed.Episodes;

            // If the file name is null or empty, or the file is missing, Image stays null.
            if (!String.IsNullOrEmpty(feed.ImageLocalFileName) &&
                System.IO.File.Exists(feed.ImageLocalFileName))
            {
                // The loaded original is disposed once resized, which releases the file.
                using (var original = System.Drawing.Image.FromFile(feed.ImageLocalFileName))
                    Image = ResizeImage(original, new System.Drawing.Size(100, 100));
            }
        }

        public string Title { get; private set; }

        public string Description
        {
            get
            {
                return Feed.Title;
            }
        }

        public System.Drawing.Image Image { get; private set; }

        private Feed Feed { get; set; }
        public System.Collections.Generic.List<Episode> Episodes { get; private set; }

        public bool Equals(FeedModel other)
        {
            return Feed.DownloadUrl.OriginalString.Equals(other.Feed.DownloadUrl.OriginalString, StringComparison.OrdinalIgnoreCase);
        }


        /// <summary>
        /// Stretches the original to fill newSize without keeping its aspect ratio, so a 300 by 150
        /// image becomes 100 by 100. The caller owns the returned bitmap.
        /// </summary>
        private System.Drawing.Image ResizeImage(System.Drawing.Image original, System.Drawing.Size newSize)
        {
            System.Drawing.Bitmap result = new System.Drawing.Bitmap(newSize.Width, newSize.Height);
            using (System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(result))
            {
                g.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighSpeed;
                g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighSpeed;
                g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                g.DrawImage(original, new System.Drawing.Rectangle(0, 0, newSize.Width, newSize.Height));
            }

            return result;
        }

        public void Dispose()
        {
            if (Image != null)
            {
                Image.Dispose();
            }
        }
    }
}
