using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Linq;

namespace UnnamedPodcastLibrary
{
	public static class FeedReader
	{

		#region Static methods

		private static XDocument LoadDocument(string pathFileName)
		{
			// DTDs are parsed so feeds that declare entities still load, while a null resolver
			// keeps any external DTD or entity from being fetched.
			var settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Parse, XmlResolver = null };
			using (var reader = XmlReader.Create(pathFileName, settings))
				return XDocument.Load(reader);
		}

		/// <summary>
		/// Returns false for any file that cannot be read or parsed as XML, so it never throws;
		/// true means at least one channel element appears anywhere.
		/// </summary>
		public static bool IsFeed(string opmlFileName)
		{
			try
			{
				var xdoc = LoadDocument(opmlFileName);
				return xdoc.Descendants("channel").Any();
			}
			catch (Exception)
			{
				return false;
			}
		}

		/// <summary>
		/// Keeps only outlines whose type is "rss" in any case and whose xmlUrl is a well-formed
		/// absolute URI; other outlines are skipped without error.
		/// </summary>
		public static IEnumerable<Uri> ReadOpml(string opmlPathFileName)
		{
			var xdoc = LoadDocument(opmlPathFileName);
			return from outline in xdoc.Descendants("outline").Where(outline => Uri.IsWellFormedUriString((string)outline.Attribute("xmlUrl"), UriKind.Absolute)) where "rss".Equals((string)outline.Attribute("type"), StringComparison.OrdinalIgnoreCase) select new Uri(outline.Attribute("xmlUrl").Value);
		}

		/// <summary>
		/// Items without an enclosure, without any guid, link or title, without an enclosure url or
		/// without a title are skipped, since the Episode constructor rejects an empty title.
		/// </summary>
		public static IEnumerable<Episode> ReadEpisodes(string feedPathFileName, Uri feedUrl)
		{
			var xdoc = LoadDocument(feedPathFileName);
			// Takes the title of the first channel that has one; stays null when no channel has a
			// title.
			var feedTitle = (from element in xdoc.Descendants("channel").Where(element => element.Descendants("title").Count() > 0) select element.Element("title").Value).FirstOrDefault();
			return from item in xdoc.Descendants("item").Where(item => item.Descendants("enclosure").Count() > 0 && !string.IsNullOrEmpty(GetEpisodeUid(item)) && item.Element("enclosure") != null && !string.IsNullOrEmpty((string)item.Element("enclosure").Attribute("url")) && !string.IsNullOrEmpty((string)item.Element("title"))) select new Episode(GetEpisodeUid(item), new Uri(item.Element("enclosure").Attribute("url").Value), feedUrl, item.Element("title").Value ?? string.Empty)
				{
					FeedTitle = feedTitle,
					Description = item.Element("description") != null && item.Element("description").Value != null ? item.Element("description").Value : string.Empty,
					FileSize = GetEnclosureLength(item.Element("enclosure")),
					FileType = item.Element("enclosure").Attribute("type") == null ? Episode.FileTypeUnknown : item.Element("enclosure").Attribute("type").Value
				};
		}

		/// <summary>
		/// Returns Episode.FileSizeUnknown when the length attribute is missing or not a valid long.
		/// </summary>
		private static long GetEnclosureLength(XElement enclosure)
		{
			long result = Episode.FileSizeUnknown;
			if (enclosure.Attribute("length") == null)
				return result;
			return long.TryParse(enclosure.Attribute("length").Value, out result) ? result : Episode.FileSizeUnknown;
		}

		/// <summary>
		/// An element that is present but empty yields an empty string, which stops the fallback;
		/// ReadEpisodes then drops the item.
		/// </summary>
		private static string GetEpisodeUid(XElement item)
		{
			var guid = item.Element("guid") == null ? null : item.Element("guid").Value;
			var link = item.Element("link") == null ? null : item.Element("link").Value;
			var title = item.Element("title") == null ? null : item.Element("title").Value;
			// pick first that is not null
			return guid ?? link ?? title;
		}

		/// <summary>
		/// A missing length gives 0, while an unparsable one gives int.MinValue.
		/// </summary>
		private static int GetEpisodeSize(XElement item)
		{
			var length = item.Element("enclosure").Attribute("length") == null ? "0" : item.Element("enclosure").Attribute("length").Value;
			var size = 0;
			return int.TryParse(length, out size) ? size : int.MinValue;
		}

		/// <summary>
		/// Search an xml file for an RSS 2.0 image element in that first occurs after a channel element.
		/// </summary>
		/// <param name="feedPathFileName">the xml file to search for an rss channel image url</param>
		/// <returns>a System.Uri referencing an RSS channel image, or null.</returns>
		internal static Uri ReadFeedImageUrl(string feedPathFileName)
		{
			var xdoc = LoadDocument(feedPathFileName);
			var urls = from channel in xdoc.Descendants("channel")
					from image in channel.Descendants("image")
					from url in image.Descendants("url")
					where url.Value != null && Uri.IsWellFormedUriString(url.Value, UriKind.Absolute)
					select url;
			// Only the first matching url counts, in document order.
			if (urls.Any()) return new Uri(urls.First().Value);
			return null;
		}

		#endregion
	}
}
