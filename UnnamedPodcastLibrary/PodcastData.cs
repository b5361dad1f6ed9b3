using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Xml.Linq;
namespace UnnamedPodcastLibrary
{
	/// <summary>
	/// Represents a collection of subscribed Podcasts.
	/// </summary>
	public class PodcastData
	{
		/// <summary>
		/// Public so callers can share it; nothing in this class takes it, so callers must hold it
		/// around calls that change or save the collection.
		/// </summary>
		public readonly object Lock;
		private readonly List<Feed> _podcasts;
		/// <summary>
		/// Initialize a new instance of the PodcastData class, setting a logical path for the PodcastData file.
		/// </summary>
		public PodcastData(string fileName)
		{
			FileName = fileName;
			Lock = new object();
			_podcasts = new List<Feed>();
		}
		public string FileName
		{
			get;
			private set;
		}
		/// <summary>
		/// Gets the subscribed Feeds.
		/// </summary>
		public IEnumerable<Feed> Feeds
		{
			get
			{
				// Returns a copy, so callers can enumerate while the list changes; the Feed
				// objects themselves are shared.
				return (from feed in _podcasts select feed).ToArray();
			}
		}
		/// <summary>
		/// Subscribe to a Podcast RSS feed.
		/// </summary>
		/// <param name="rssFeed">URL for the RSS feed.</param>
		public void AddFeed(Uri rssFeed)
		{
			var feed = new Feed(rssFeed);
			// Adding a URL already subscribed, compared ignoring case, is a no-op apart from the
			// save.
			if (!_podcasts.Contains(feed))
				_podcasts.Add(new Feed(rssFeed));
			Save();
		}
		/// <summary>
		/// Remove a Podcast RSS feed from the user's subscriptions.
		/// </summary>
		/// <param name="rssFeed">URL for the RSS feed.</param>
		public void RemoveFeed(Uri rssFeed)
		{
			_podcasts.Remove(new Feed(rssFeed));
			Save();
		}
		/// <summary>
		/// Add an Episode to the Podcast manager's collection.
		/// </summary>
		/// <param name="episode">the Episode to add.</param>
		public void AddEpisode(Episode episode)
		{
			// Throws when the episode's feed is not subscribed. A duplicate episode is appended
			// again, not rejected.
			FindFeed(episode.Feed).Episodes.Add(episode);
			Save();
		}
		/// <summary>
		/// Remove an Episode from the Podcast manager's collection.
		/// </summary>
		/// <param name="episode">the Episode to remove.</param>
		internal void RemoveEpisode(Episode episode)
		{
			var feed = FindFeed(episode.Feed);
			if (feed != null && feed.Episodes.Contains(episode))
			{
				feed.Episodes.Remove(episode);
				Save();
			}
		}
		/// <summary>
		/// Locates and returns the Feed that corresponds to the provided Uri.
		/// </summary>
		/// <param name="rssFeed">the Uri corresponding to the Feed the locate and return.</param>
		/// <returns>the Feed that corresponds to the provided Uri.</returns>
		public Feed FindFeed(Uri rssFeed)
		{
			// Uri equality here differs from Feed.Equals, so a URL that differs only in case may
			// not be found. Zero or several matches throw.
			var rtn = from feed in _podcasts where feed.DownloadUrl.Equals(rssFeed) select feed;
			if (rtn.Count() != 1)
				throw new ArgumentOutOfRangeException("rssFeed");
			return rtn.First();
		}
		private Episode FindEpisode(string episodeUid)
		{
			var rtn = from item in _podcasts.SelectMany(feed => feed.Episodes, (feed, episode) => new
				{
					feed,
					episode
				}).Where(a => a.episode.UniqueId == episodeUid) select item.episode;
			// The message also fires when no episode has the id.
			if (rtn.Count() != 1)
				throw new InvalidOperationException("Duplicate episodes found in collection.");
			return rtn.First();
		}
		public IEnumerable<Episode> GetNewEpisodes(Uri updatedFeed, IEnumerable<Episode> updatedFeedEpisodes)
		{
			var feed = FindFeed(updatedFeed);
			var existingFeedEpisodes = from knownEpisode in feed.Episodes select knownEpisode;
			// On the first check of an empty feed every episode except the first in the update is
			// stored as known, so only that first one, the newest in a typical feed, is reported
			// as new. An empty update reports nothing.
			if ((from knownEpisode in feed.Episodes
				 select knownEpisode).Count() == 0)
			{
				foreach (var unknownEpisode in updatedFeedEpisodes.Except(updatedFeedEpisodes.Take(1)))
					AddEpisode(unknownEpisode);
				existingFeedEpisodes = from knownEpisode in feed.Episodes
									   select knownEpisode;
			}
			var updatedEpisodes = from updatedEpisode in updatedFeedEpisodes
								  select updatedEpisode;
			// Nothing found here is added to the stored feed; callers must call AddEpisode to stop
			// it being reported again.
			return from newEpisode in updatedEpisodes.Except(existingFeedEpisodes)
				   select newEpisode;
		}
		/// <summary>
		/// Save the PodcastData to disk.
		/// </summary>
		public void Save()
		{
			// Rewrites the whole file each time.
			var file = new XDocument(new XDeclaration("1.0", "utf-8", "yes"),
								new XElement("Feeds",
									from feed in _podcasts
									select new XElement("Feed",
										new XAttribute("DownloadUrl", feed.DownloadUrl),
										new XAttribute("title", feed.Title ?? string.Empty),
										new XAttribute("ImageUrl", feed.ImageUrl == null ? string.Empty : feed.ImageUrl.OriginalString),
										new XElement("Episodes",
											from episode in feed.Episodes
											select new XElement("Episode",
												new XAttribute("DownloadUrl", episode.DownloadUrl.ToString() ?? string.Empty),
												new XAttribute("Feed", episode.Feed.ToString() ?? string.Empty),
												new XAttribute("Title", episode.Title ?? string.Empty),
												new XAttribute("Description", episode.Description ?? string.Empty),
												new XAttribute("UniqueId", episode.UniqueId ?? string.Empty),
												new XAttribute("FileSize", episode.FileSize))))));
			// The full path gives a bare file name the current directory.
			if (!Directory.Exists(Path.GetDirectoryName(Path.GetFullPath(FileName))))
				Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(FileName)));
			file.Save(FileName);
		}
		public void ExportSubscriptions(string opmlPathFileName)
		{
			var opml = new XDocument(new XDeclaration("1.0", "utf-8", "yes"),
								new XElement("opml",
									new XAttribute("version", "2.0"),
									new XElement("head",
										new XElement("title", new XText("Unnamed Podcast Library subscriptions")),
										new XElement("dateCreated", new XText(DateTime.Now.ToString()))),
									new XElement("body",
										from feed in _podcasts
										select new XElement("outline",
											new XAttribute("text", feed.Title ?? string.Empty),
											new XAttribute("title", feed.Title ?? string.Empty),
											new XAttribute("type", "rss"),
											new XAttribute("xmlUrl", feed.DownloadUrl)))));
			if (!Directory.Exists(Path.GetDirectoryName(Path.GetFullPath(opmlPathFileName))))
				Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(opmlPathFileName)));
			opml.Save(opmlPathFileName);
		}
		/// <summary>
		/// Load the PodcastData from disk.
		/// </summary>
		public void Load()
		{
			// Clears first, so a parse failure below leaves the collection empty rather than half
			// replaced.
			_podcasts.Clear();
			if (!File.Exists(FileName))
			{
				// A missing file is created empty so later loads find it.
				Save();
				return;
			}
			var xdoc = XDocument.Load(FileName);
			_podcasts.AddRange(from feed in xdoc.Descendants("Feed")
							   select new Feed(new Uri(feed.Attribute("DownloadUrl").Value))
										  {
											  // Empty until the feed has been read once.
											  Title = feed.Attribute("title") == null ? string.Empty : feed.Attribute("title").Value ?? string.Empty,
											  ImageUrl = feed.Attribute("ImageUrl") != null && Uri.IsWellFormedUriString(feed.Attribute("ImageUrl").Value ?? string.Empty, UriKind.Absolute) ? new Uri(feed.Attribute("ImageUrl").Value) : null
										  });
			// Episodes are matched to feeds by their Feed attribute, ignoring case, not by
			// nesting, so an episode under one Feed element can be assigned to another. An
			// unparsable FileSize throws.
			foreach (var feed in _podcasts)
				feed.Episodes.AddRange(from episode in xdoc.Descendants("Episode").Where(episode => episode.Attribute("Feed").Value.Equals(feed.DownloadUrl.OriginalString, StringComparison.OrdinalIgnoreCase))
									   select new Episode(episode.Attribute("UniqueId").Value, new Uri(episode.Attribute("DownloadUrl").Value), new Uri(episode.Attribute("Feed").Value), string.IsNullOrEmpty(episode.Attribute("Title").Value) ? "<no title>" : episode.Attribute("Title").Value)
												  {
													  Description = episode.Attribute("Description") != null && episode.Attribute("Description").Value != null ? episode.Attribute("Description").Value : string.Empty,
													  FileSize = episode.Attribute("FileSize") != null ? long.Parse(episode.Attribute("FileSize").Value) : Episode.FileSizeUnknown
												  });
		}
	}
}
