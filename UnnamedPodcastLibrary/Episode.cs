using System;
using System.Diagnostics;
using System.IO;
namespace UnnamedPodcastLibrary
{
	/// <summary>
	/// Represents an individual Episode item.
	/// </summary>
	[DebuggerDisplay("{Title}")]
	public class Episode:IEquatable<Episode>
	{
		/// <summary>
		/// Constant representing an unknown file size.
		/// </summary>
		public const int FileSizeUnknown = -1;
		/// <summary>
		/// Constant representing an unknown file type.
		/// </summary>
		public const string FileTypeUnknown = "";
		/// <summary>
		/// Constant representing an mp3 File-type.
		/// </summary>
		public const string FileTypeMp3 = "audio/mpeg";
		/// <summary>
		/// <para>Constant the m4v File-type.</para>
		/// <para>WARNING: M4V files are sometimes labeled as "video/mp4", but streaming mp4 files are sometimes labeled as "audio/mpeg".  Yeah, not really reliable.</para>
		/// </summary>
		public const string FileTypeVideo = "video/m4v";
		/// <summary>
		/// Initializes a new instance of the Episode class.
		/// </summary>
		/// <param name="uniqueId">A unique value used to differentiate different Episodes.</param>
		/// <param name="downloadUrl">The Uri for the Episode.</param>
		/// <param name="feed">The Uri for the Feed containing the Episode.</param>
		/// <param name="episodeTitle">A string representing the title of the Episode.</param>
		public Episode(string uniqueId, Uri downloadUrl, Uri feed, string episodeTitle)
		{
			// Every argument is required; an empty id or title throws as well as null, which is
			// why loading stored data substitutes "<no title>".
			if (string.IsNullOrEmpty(uniqueId))
				throw new ArgumentException("uniqueId");
			if (downloadUrl == null)
				throw new ArgumentException("downloadUrl");
			if (feed == null)
				throw new ArgumentException("feed");
			if (string.IsNullOrEmpty(episodeTitle))
				throw new ArgumentException("episodeTitle");
			UniqueId = uniqueId;
			DownloadUrl = downloadUrl;
			Feed = feed;
			Title = episodeTitle;
		}
		/// <summary>
		/// Gets the unique identifier that differentiates this Episode to any other Episode.
		/// </summary>
		public string UniqueId
		{
			get;
			private set;
		}
		/// <summary>
		/// Gets the Uri that can be used to download the Episode.
		/// </summary>
		public Uri DownloadUrl
		{
			get;
			private set;
		}
		/// <summary>
		/// Gets the Uri for the feed that the Episode belongs to.
		/// </summary>
		public Uri Feed
		{
			get;
			private set;
		}
		/// <summary>
		/// Gets or sets the title of the feed that the Episode belongs to.
		/// </summary>
		public string FeedTitle
		{
			get;
			set;
		}
		/// <summary>
		/// Gets the title of the Episode.
		/// </summary>
		public string Title
		{
			get;
			private set;
		}
		/// <summary>
		/// Gets or sets the description of the Episode.
		/// </summary>
		public string Description
		{
			get;
			set;
		}
		/// <summary>
		/// Gets or sets the Episode file size in bytes, as defined in the RSS Feed.
		/// Value will be -1 (FileSizeUnknown) if unknown.
		/// </summary>
		public long FileSize
		{
			get;
			set;
		}
		/// <summary>
		/// Gets or sets the Episode's File-type, as defined in the RSS Feed.
		/// Value will be String.Empty (FileTypeUnknown) if unknown.
		/// </summary>
		public string FileType
		{
			get;
			set;
		}
		/// <summary>
		/// Returns true if the Episode is a video.
		/// NOTE: This is not a flawless implementation, as Uri.Query is used for the file extension in cases where the Uri is a streaming URL.
		/// </summary>
		public bool IsVideo
		{
			get
			{
				// True when the declared type is video/m4v in any case or the URL string ends in
				// ".m4v"; a query string after the extension defeats the second test. A null
				// FileType throws here.
				return FileType.Equals(Episode.FileTypeVideo, StringComparison.OrdinalIgnoreCase) || (!string.IsNullOrEmpty(DownloadUrl.OriginalString) && Path.GetExtension(DownloadUrl.OriginalString).Equals(".m4v", StringComparison.OrdinalIgnoreCase));
			}
		}

		public override bool Equals(object obj)
		{
			var that = obj as Episode;
			if (that == null) return false;
			return Equals(that);
		}
		/// <summary>
		/// Episodes match by UniqueId alone, ignoring case, so the same id from two feeds counts as
		/// one episode. A null argument throws.
		/// </summary>
		public bool Equals(Episode other)
		{
			return UniqueId.Equals(other.UniqueId, StringComparison.OrdinalIgnoreCase);
		}
		public static bool operator ==(Episode a, Episode b)
		{
			if (ReferenceEquals(a, b)) return true;
			if ((object)a == null || (object)b == null) return false;
			return a.Equals(b);
		}
		public static bool operator !=(Episode a, Episode b)
		{
			return !object.Equals(a, b);
		}
		/// <summary>
		/// Ignores case, as Equals does, so Except and other hashed lookups match the same ids.
		/// </summary>
		public override int GetHashCode()
		{
			return StringComparer.OrdinalIgnoreCase.GetHashCode(UniqueId);
		}

	}
}
