using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnnamedPodcastLibrary;
using Xunit;

namespace PodcastTests
{
    public class ManagerTests
    {
        /// <summary>
        /// Runs with the data directory given both with and without a trailing slash, and expects
        /// the same layout on disk either way.
        /// </summary>
        [Theory]
        [InlineData("/")]
        [InlineData("")]
        public void AddedFeedHasItsNewestEpisodeDownloadedThenSynced(string dataDirectoryEnd)
        {
            using (var served = new Served())
            {
                var feed = served.Feed("feed.xml", "Cooking Show",
                    served.Item("Episode Two", "audio/mpeg", "two.mp3"),
                    served.Item("Episode One", "audio/mpeg", "one.mp3"));
                var manager = served.Start(dataDirectory: Path.Combine(served.Folder, "Data") + dataDirectoryEnd);

                manager.AddFeed(feed);

                // served.DataDirectory always ends in a slash, yet this path must match however
                // the manager's own directory was written.
                var local = Path.Combine(served.DataDirectory, "Cooking Show", "Episode Two.mp3");
                // Adding a feed fetches only its newest item, Episode Two, so the first file
                // offered for sync is that one.
                Assert.Equal("Episode Two", served.WaitFor(ManagerEventKind.SyncFileAvailable).Episode.Title);
                Assert.True(File.Exists(local));
                Assert.False(File.Exists(Path.Combine(served.DataDirectory, "Cooking Show", "Episode One.mp3")));

                manager.Sync();

                served.WaitFor(ManagerEventKind.SyncFinishedSuccess);
                Assert.Equal("sound of Episode Two", File.ReadAllText(Path.Combine(served.SyncDirectory, "Cooking Show", "Episode Two.mp3")));
                // A successful sync removes the local copy after writing it to SyncDirectory under
                // the feed title.
                Assert.False(File.Exists(local));
                // two.mp3 is the guid that Served.Item gave the item, stored here as the episode's
                // UniqueId.
                Assert.Contains("UniqueId=\"two.mp3\"", File.ReadAllText(Path.Combine(served.DataDirectory, "State.xml")));
            }
        }

        [Fact]
        public void VideoDeclaredByItsEnclosureIsSkippedWhileAudioIsDownloaded()
        {
            using (var served = new Served())
            {
                // Skipping video is on. The newest item is the video, so the automatic download of
                // the newest item gives a Warning instead of a file.
                var manager = served.Start(skipVideoEpisodes: true);

                var feed = served.Feed("feed.xml", "Clips",
                    served.Item("Clip Two", "video/m4v", "two.mp4"),
                    served.Item("Talk One", "audio/mpeg", "one.mp3"));
                manager.AddFeed(feed);

                var warning = served.WaitFor(ManagerEventKind.Warning);
                Assert.Equal("File will not be downloaded.", warning.Message);
                Assert.Equal("Clip Two", warning.Episode.Title);

                // ReadEpisodes reads the feed file directly and keeps the feed's order, so Last()
                // is Talk One, the older audio item, which is fetched by hand.
                manager.DownloadEpisode(FeedReader.ReadEpisodes(feed.LocalPath, feed).Last());

                Assert.Equal("Talk One", served.WaitFor(ManagerEventKind.SyncFileAvailable).Episode.Title);
                Assert.True(File.Exists(Path.Combine(served.DataDirectory, "Clips", "Talk One.mp3")));
                Assert.False(File.Exists(Path.Combine(served.DataDirectory, "Clips", "Clip Two.mp3")));
            }
        }

        [Fact]
        public void UpdatedFeedHasItsNewEpisodeDownloaded()
        {
            using (var served = new Served())
            {
                var one = served.Item("Episode One", "audio/mpeg", "one.mp3");
                var manager = served.Start();
                manager.AddFeed(served.Feed("feed.xml", "Show", one));
                served.WaitFor(ManagerEventKind.SyncFileAvailable);

                // The same item string is reused, so Episode One keeps its guid and only Episode
                // Two is new.
                served.Feed("feed.xml", "Show", served.Item("Episode Two", "audio/mpeg", "two.mp3"), one);
                manager.UpdateFeeds();

                // Matched by title because the SyncFileAvailable event for Episode One is still
                // the first one in the queue.
                served.WaitFor(ManagerEventKind.SyncFileAvailable, e => e.Episode.Title == "Episode Two");
                Assert.True(File.Exists(Path.Combine(served.DataDirectory, "Show", "Episode Two.mp3")));
            }
        }

        [Fact]
        public void EpisodeDownloadedBeforeAnUpdateIsSyncedOnce()
        {
            using (var served = new Served())
            {
                var manager = served.Start();
                manager.AddFeed(served.Feed("feed.xml", "Show", served.Item("Episode One", "audio/mpeg", "one.mp3")));
                served.WaitFor(ManagerEventKind.SyncFileAvailable);

                manager.UpdateFeeds();
                // The file on disk is handed to the sync queue on the process thread, before its next Idle.
                Served.WaitFor(() => served.Events.SkipWhile(e => e.Kind != ManagerEventKind.SyncFileAvailable || e.File != e.Episode.DownloadUrl)
                    .Any(e => e.Kind == ManagerEventKind.Idle));
                // The sync starts only after that Idle, so any second hand-over of the same file
                // is already queued. Exactly one SyncFileSuccess and no failure shows the file was
                // copied once.
                manager.Sync();

                served.WaitFor(ManagerEventKind.SyncFinishedSuccess);
                Assert.Single(served.Events, e => e.Kind == ManagerEventKind.SyncFileSuccess);
                Assert.DoesNotContain(served.Events, e => e.Kind == ManagerEventKind.SyncFileFailure);
            }
        }

        [Fact]
        public void PartialFileOfAnEpisodeWithALengthIsDownloadedAgainWhole()
        {
            using (var served = new Served())
            {
                var manager = served.Start();
                var local = Path.Combine(served.DataDirectory, "Show", "Episode One.mp3");
                Directory.CreateDirectory(Path.GetDirectoryName(local));
                // Leaves a partial file of 8 characters where Episode One will be saved.
                File.WriteAllText(local, "sound of");

                // The declared length of 20 is the length of the whole file, "sound of " (9) plus
                // "Episode One" (11). The 8-character file on disk is shorter, so it is fetched
                // again whole instead of being taken as finished.
                manager.AddFeed(served.Feed("feed.xml", "Show", served.Item("Episode One", "audio/mpeg", "one.mp3").Replace("type=", "length='20' type=")));

                served.WaitFor(ManagerEventKind.SyncFileAvailable);
                Assert.Equal("sound of Episode One", File.ReadAllText(local));
            }
        }

        [Fact]
        public void ImportedRssOutlinesAreSubscribedAndExportedAgain()
        {
            using (var served = new Served())
            {
                var manager = served.Start();
                var feed = served.Feed("feed.xml", "News", served.Item("News 1", "audio/mpeg", "news1.mp3"), served.Item("News 0", "audio/mpeg", "news0.mp3"));
                var opml = Path.Combine(served.Folder, "in.opml");
                // The RSS outline in capitals is subscribed. The link outline and the rss outline
                // with a malformed URL add nothing, as the export below holding only this feed
                // shows.
                File.WriteAllText(opml, string.Format("<opml version='2.0'><body><outline type='RSS' xmlUrl='{0}'/>" +
                    "<outline type='link' xmlUrl='http://localhost/page'/><outline type='rss' xmlUrl='not a url'/></body></opml>", feed));

                manager.ImportFeeds(opml);

                Assert.Equal("News 1", served.WaitFor(ManagerEventKind.SyncFileAvailable).Episode.Title);
                // The out folder does not exist yet, so ExportFeeds must create it.
                var export = Path.Combine(served.Folder, "out", "subscriptions.opml");
                manager.ExportFeeds(export);
                Assert.Equal(new[] { feed }, FeedReader.ReadOpml(export));
                // The export writes the feed's title into both the text and the title attributes.
                Assert.Contains("text=\"News\" title=\"News\"", File.ReadAllText(export));
                // The first check stored News 0 as known, saving the title with it.
                var state = new PodcastData(Path.Combine(served.DataDirectory, "State.xml"));
                state.Load();
                Assert.Equal("News", state.FindFeed(feed).Title);
                Assert.Equal("about News 0", state.FindFeed(feed).Episodes.Single().Description);

                File.WriteAllText(opml, "<opml version='2.0'><body/></opml>");
                manager.ImportFeeds(opml);
                // An OPML file with no outlines gives this Warning. It is the first Warning of
                // this test, so WaitFor finds it.
                Assert.Equal("No feeds found.", served.WaitFor(ManagerEventKind.Warning).Message);
            }
        }

        [Fact]
        public void StateThatCannotBeWrittenIsReportedAsAFatalError()
        {
            using (var served = new Served())
            {
                var manager = served.Start();
                // Replaces the data folder with a plain file at the same path, so saving the state
                // must fail.
                Directory.Delete(served.DataDirectory, true);
                File.WriteAllText(Path.Combine(served.Folder, "Data"), "not a folder");

                manager.AddFeed(new Uri("http://localhost/feed.xml"));

                // The failed save comes back as a FatalError event that carries the IOException.
                Assert.IsAssignableFrom<IOException>(served.WaitFor(ManagerEventKind.FatalError).Error);
                var blocked = new Manager(served.DataDirectory, "State.xml");
                var events = new List<ManagerEventArgs>();
                blocked.Changed += (sender, e) => events.Add(e);
                // A second manager on the blocked folder reports exactly one event, FatalError,
                // between Start and Dispose.
                blocked.Start();
                blocked.Dispose();
                Assert.Equal(ManagerEventKind.FatalError, events.Single().Kind);
            }
        }

        [Fact]
        public void StateFileOfAPlainNameIsSavedAndAnEmptyFirstUpdateHasNothingNew()
        {
            // A random bare file name lands in the working directory, outside the test folders,
            // which is why the finally block deletes it.
            var fileName = Guid.NewGuid().ToString("N") + ".xml";
            var feed = new Uri("http://localhost/feed.xml");
            try
            {
                var data = new PodcastData(fileName);
                data.AddFeed(feed);

                // AddFeed saves the state at once, even with no directory part in the name.
                Assert.True(File.Exists(fileName));
                // A first update with no episodes reports nothing new.
                Assert.Empty(data.GetNewEpisodes(feed, new Episode[0]));
            }
            finally
            {
                File.Delete(fileName);
            }
        }

        [Fact]
        public void SyncWithoutItsDirectoryFailsAndKeepsTheDownload()
        {
            using (var served = new Served())
            {
                var manager = served.Start();
                manager.AddFeed(served.Feed("feed.xml", "Show", served.Item("Episode One", "audio/mpeg", "one.mp3")));
                served.WaitFor(ManagerEventKind.SyncFileAvailable);
                // The sync target is removed after the download is ready, so the sync fails with a
                // message that names the missing directory while the local file stays.
                Directory.Delete(served.SyncDirectory);

                manager.Sync();

                Assert.Contains("does not exist", served.WaitFor(ManagerEventKind.SyncFinishedFailure).Message);
                Assert.True(File.Exists(Path.Combine(served.DataDirectory, "Show", "Episode One.mp3")));
            }
        }

        [Fact]
        public void EpisodesTakeTheTypeOfTheirEnclosureAndItemsWithoutOneAreSkipped()
        {
            using (var served = new Served())
            {
                var feed = served.Feed("feed.xml", "Mixed",
                    served.Item("Clip", "video/m4v", "clip.mp4"),
                    "<item><title>Talk</title><guid>talk</guid><enclosure url='http://localhost/talk.mp3'/></item>",
                    "<item><title>Note</title><guid>note</guid></item>",
                    "<item><guid>untitled</guid><enclosure url='http://localhost/untitled.mp3'/></item>",
                    "<item><title>No Url</title><guid>nourl</guid><enclosure type='audio/mpeg'/></item>");

                // Only Clip and Talk have both a title and an enclosure URL; Note has no
                // enclosure, the untitled item no title, and No Url no url. Talk's enclosure has
                // no type, which reads as an empty string.
                Assert.Equal(new[] { "video/m4v", "" }, FeedReader.ReadEpisodes(feed.LocalPath, feed).Select(episode => episode.FileType));
            }
        }
    }
}
