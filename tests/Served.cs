using System;
using System.Collections.Concurrent;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using UnnamedPodcastLibrary;

namespace PodcastTests
{
    /// <summary>
    /// Feeds and episode files written to a fresh folder and served as file:// URIs, and a Manager
    /// set up as MainForm sets it up, with its events recorded.
    /// </summary>
    class Served : IDisposable
    {
        public readonly string Folder = Path.Combine(Path.GetTempPath(), "PodcastTests", Guid.NewGuid().ToString("N"));
        public readonly ConcurrentQueue<ManagerEventArgs> Events = new ConcurrentQueue<ManagerEventArgs>();
        public Manager Manager;

        public string DataDirectory { get { return Path.Combine(Folder, "Data") + "/"; } }
        public string SyncDirectory { get { return Path.Combine(Folder, "Sync"); } }

        public Served()
        {
            Directory.CreateDirectory(SyncDirectory);
        }

        public Manager Start(bool skipVideoEpisodes = false, string dataDirectory = null)
        {
            Manager = new Manager(dataDirectory ?? DataDirectory, "State.xml") {
                SyncDirectory = SyncDirectory,
                FeedCheckMinutes = 60,
                DownloadThreadIdleMilliseconds = 10,
                ProcessThreadIdleMilliseconds = 10,
                SkipVideoEpisodes = skipVideoEpisodes
            };
            Manager.Changed += (sender, e) => Events.Enqueue(e);
            Manager.Start();
            // The first pass of the process thread checks every feed; a feed added before it
            // would be fetched twice at once.
            WaitFor(ManagerEventKind.Idle, e => e.TimeUntilNextFeedUpdate > TimeSpan.Zero);
            return Manager;
        }

        /// <summary>
        /// Writes an episode file and returns its RSS item; items are given newest first.
        /// </summary>
        public string Item(string title, string type, string fileName)
        {
            File.WriteAllText(Path.Combine(Folder, fileName), "sound of " + title);
            return string.Format("<item><title>{0}</title><guid>{1}</guid><description>about {0}</description><enclosure url='{2}' type='{3}'/></item>",
                title, fileName, new Uri(Path.Combine(Folder, fileName)), type);
        }

        /// <summary>
        /// Writes a feed with a cover picture.
        /// </summary>
        public Uri Feed(string fileName, string title, params string[] items)
        {
            var path = Path.Combine(Folder, fileName);
            using (var cover = new Bitmap(30, 20))
                cover.Save(path + ".png");
            File.WriteAllText(path, string.Format("<rss version='2.0'><channel><title>{0}</title><image><url>{1}</url></image>{2}</channel></rss>",
                title, new Uri(path + ".png"), string.Concat(items)));
            return new Uri(path);
        }

        public ManagerEventArgs WaitFor(ManagerEventKind kind, Func<ManagerEventArgs, bool> match = null)
        {
            ManagerEventArgs found = null;
            WaitFor(() => (found = Events.FirstOrDefault(e => e.Kind == kind && (match == null || match(e)))) != null);
            return found;
        }

        public static void WaitFor(Func<bool> condition)
        {
            var deadline = DateTime.Now.AddSeconds(20);
            while (!condition())
            {
                if (DateTime.Now > deadline)
                    throw new TimeoutException();
                Thread.Sleep(20);
            }
        }

        public void Dispose()
        {
            if (Manager != null)
                Manager.Dispose();
            Directory.Delete(Folder, true);
        }
    }
}
