using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace UnnamedPodcastLibrary
{
	/// <summary>
	/// Represents an RSS feed.
	/// </summary>
	[DebuggerDisplay("{DownloadUrl}")]
	public class Feed : IEquatable<Feed>
	{
		public Feed(Uri downloadUrl)
		{
			DownloadUrl = downloadUrl;
			Episodes = new List<Episode>();
		}
		/// <summary>
		/// Gets the URL for the RSS content.
		/// </summary>
		public Uri DownloadUrl
		{
			get;
			private set;
		}
		/// <summary>
		/// Gets or sets a string that represents the title of the feed.
		/// </summary>
		public string Title
		{
			get;
			set;
		}
		/// <summary>
		/// Gets the Episodes included in the feed.
		/// </summary>
		public List<Episode> Episodes
		{
			get;
			private set;
		}
		/// <summary>
		/// Gets or sets the Uri for the feed image, if any.
		/// </summary>
		public Uri ImageUrl
		{
			get;
			set;
		}
		/// <summary>
		/// Gets or sets the local path and filename of the downloaded feed image.
		/// </summary>
		public string ImageLocalFileName
		{
			get;
			set;
		}

		public override bool Equals(object obj)
		{
			var that = obj as Feed;
			if (that == null) return false;
			return Equals(that);
		}
		/// <summary>
		/// Feeds are equal when their URL strings match ignoring case, so the same address in a
		/// different case counts as one subscription.
		/// </summary>
		public bool Equals(Feed other)
		{
			if (other == null) return false;
			if (ReferenceEquals(this, other)) return true;
			return DownloadUrl.OriginalString.Equals(other.DownloadUrl.OriginalString, StringComparison.OrdinalIgnoreCase);
		}
		/// <summary>
		/// Ignores case, as Equals does, so equal feeds get equal hashes in hashed collections.
		/// </summary>
		public override int GetHashCode()
		{
			return StringComparer.OrdinalIgnoreCase.GetHashCode(DownloadUrl.OriginalString);
		}
		public static bool operator ==(Feed a, Feed b)
		{
			if (ReferenceEquals(a, b)) return true;
			if ((object)a == null || (object)b == null) return false;
			return a.Equals(b);
		}

		public static bool operator !=(Feed a, Feed b)
		{
			return !(a == b);
		}
	}
}
