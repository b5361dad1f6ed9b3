using System;
using System.IO;
using System.Linq;
using UnnamedPodcastLibrary;
using Xunit;

namespace PodcastTests
{
    public class ManagerTests
    {
        [Fact]
        public void AddedFeedHasItsNewestEpisodeDownloadedThenSynced()
        {
            using (var served = new Served())
            {
                var feed = served.Feed("feed.xml", "Cooking Show",
                    served.Item("Episode Two", "audio/mpeg", "two.mp3"),
                    served.Item("Episode One", "audio/mpeg", "one.mp3"));
                var manager = served.Start();

                manager.AddFeed(feed);

                var local = Path.Combine(served.DataDirectory, "Cooking Show", "Episode Two.mp3");
                Assert.Equal("Episode Two", served.WaitFor(ManagerEventKind.SyncFileAvailable).Episode.Title);
                Assert.True(File.Exists(local));
                Assert.False(File.Exists(Path.Combine(served.DataDirectory, "Cooking Show", "Episode One.mp3")));

                manager.Sync();

                served.WaitFor(ManagerEventKind.SyncFinishedSuccess);
                Assert.Equal("sound of Episode Two", File.ReadAllText(Path.Combine(served.SyncDirectory, "Cooking Show", "Episode Two.mp3")));
                Assert.False(File.Exists(local));
                Assert.Contains("UniqueId=\"two.mp3\"", File.ReadAllText(Path.Combine(served.DataDirectory, "State.xml")));
            }
        }

        [Fact]
        public void VideoDeclaredByItsEnclosureIsSkippedWhileAudioIsDownloaded()
        {
            using (var served = new Served())
            {
                var manager = served.Start(skipVideoEpisodes: true);

                var feed = served.Feed("feed.xml", "Clips",
                    served.Item("Clip Two", "video/m4v", "two.mp4"),
                    served.Item("Talk One", "audio/mpeg", "one.mp3"));
                manager.AddFeed(feed);

                var warning = served.WaitFor(ManagerEventKind.Warning);
                Assert.Equal("File will not be downloaded.", warning.Message);
                Assert.Equal("Clip Two", warning.Episode.Title);

                manager.DownloadEpisode(FeedReader.ReadEpisodes(feed.LocalPath, feed).Last());

                Assert.Equal("Talk One", served.WaitFor(ManagerEventKind.SyncFileAvailable).Episode.Title);
                Assert.True(File.Exists(Path.Combine(served.DataDirectory, "Clips", "Talk One.mp3")));
                Assert.False(File.Exists(Path.Combine(served.DataDirectory, "Clips", "Clip Two.mp3")));
            }
        }
    }
}
