/*
 * Drives the MainForm window end to end. Each test builds a fresh form over a cleared folder and
 * waits until the first feed check has passed. It then acts through the form's private controls
 * and its Manager, and waits for the window to reflect the result. Controls are reached by
 * reflection on field names, so renaming a field in MainForm breaks these tests only at run time.
 * Waiting pumps the message loop on the test thread, which lets timers and window updates run,
 * including the timer that answers dialogs.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using PodcastDownloader;
using UnnamedPodcastLibrary;
using Xunit;

namespace PodcastTests
{
    public class FormTests : IDisposable
    {
        /// <summary>
        /// The download test finds its file under Folder/Data, so this is where the form's data
        /// lands; the constructor deletes it so no feeds from an earlier test remain.
        /// </summary>
        const string Folder = "/tmp/PodcastTests/Form";
        /// <summary>
        /// xUnit builds a new instance of the class for each test, so every test gets its own form,
        /// disposed in Dispose.
        /// </summary>
        readonly MainForm _form;

        public FormTests()
        {
            // Cleared before the form is built, so the form starts without saved data.
            if (Directory.Exists(Folder))
                Directory.Delete(Folder, true);
            _form = new MainForm();
            // Shown rather than run with Application.Run, so the test thread keeps control and
            // pumps messages itself through WaitFor.
            _form.Show();
            // Idle ticks count down from the first check of every feed, done on the first pass.
            WaitFor(() => Field<ToolStripStatusLabel>("_nextFeedUpdateStatusLabel").Text.StartsWith("Update 59m"));
        }

        public void Dispose()
        {
            _form.Dispose();
        }

        T Field<T>(string name)
        {
            // Reads a private instance field of MainForm by name and casts it to T. An unknown
            // name makes GetField return null and the GetValue call throw, and a wrong T throws
            // InvalidCastException.
            return (T)typeof(MainForm).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(_form);
        }

        void WaitFor(Func<bool> condition)
        {
            // Each poll first handles pending window messages and then tests the condition.
            // Served.WaitFor polls every 20 ms and throws TimeoutException after 20 seconds.
            Served.WaitFor(() => { Application.DoEvents(); return condition(); });
        }

        /// <summary>
        /// Answers the next modal dialog over the main window once it shows.
        /// </summary>
        void Answer(Action<Form> answer)
        {
            // A Windows Forms timer ticks on the UI thread and only while messages are pumped, as
            // in WaitFor or in the dialog's own message loop; it checks every 50 ms.
            var timer = new System.Windows.Forms.Timer { Interval = 50 };
            timer.Tick += (sender, e) =>
            {
                // The dialog is taken to be the first visible open form that is not the main
                // window.
                var dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(form => form != _form && form.Visible);
                // No dialog is open yet, so the timer keeps ticking.
                if (dialog == null)
                    return;
                // Stopped before answering, so a later tick cannot answer the same dialog a second
                // time.
                timer.Dispose();
                answer(dialog);
            };
            timer.Start();
        }

        void AddPodcast(string answer)
        {
            Answer(dialog =>
            {
                // Single throws unless the dialog has exactly one text box and exactly one OK
                // button.
                dialog.Controls.OfType<TextBox>().Single().Text = answer;
                dialog.Controls.OfType<Button>().Single(button => button.Text == "OK").PerformClick();
            });
            // The answer is armed before the click, because the click does not return while the
            // dialog is open.
            Field<ToolStripMenuItem>("_addPodcastMenuItem").PerformClick();
        }

        [Fact]
        public void StartShowsTheTabsAndLogsTheStartButNoIdleTicks()
        {
            // The tabs are compared in order, so reordering them fails the test.
            Assert.Equal(new[] { "Sync", "Download", "Podcasts", "Log" }, Field<TabControl>("_tabControl").TabPages.Cast<TabPage>().Select(page => page.Text));
            // The constructor already waited for idle ticks to reach the status bar, so a log
            // holding only the start message shows those ticks were not logged.
            Assert.Equal(new object[] { "Podcast manager started." }, Field<DataGridView>("_logGrid").Rows.Cast<DataGridViewRow>().Select(row => row.Cells["Text"].Value));
        }

        [Fact]
        public void SelectedFeedShowsItsEpisodesAndDownloadsOne()
        {
            using (var served = new Served())
            {
                var manager = Field<Manager>("_manager");
                manager.AddFeed(served.Feed("a.xml", "Alpha", served.Item("Alpha 2", "audio/mpeg", "a2.mp3"), served.Item("Alpha 1", "audio/mpeg", "a1.mp3")));
                manager.AddFeed(served.Feed("b.xml", "Beta", served.Item("Beta 3", "audio/mpeg", "b3.mp3"), served.Item("Beta 2", "audio/mpeg", "b2.mp3"), served.Item("Beta 1", "audio/mpeg", "b1.mp3")));
                var feeds = Field<DataGridView>("_feedGrid");
                var episodes = Field<DataGridView>("_episodeGrid");
                // Waits until every row also holds a cover Image, not just for the two rows.
                // Served.Feed writes a 30 by 20 picture for each feed.
                WaitFor(() => feeds.Rows.Count == 2 && feeds.Rows.Cast<DataGridViewRow>().All(row => row.Cells["Image"].Value is Image));
                Assert.IsType<DataGridViewImageColumn>(feeds.Columns["Image"]);

                // The row is found by title because the order of the feed rows is not checked.
                var beta = feeds.Rows.Cast<DataGridViewRow>().Single(row => "Beta".Equals(row.Cells["Title"].Value));
                feeds.CurrentCell = beta.Cells["Title"];
                WaitFor(() => episodes.Rows.Count == 3);
                Assert.Equal(new[] { "Title" }, episodes.Columns.Cast<DataGridViewColumn>().Where(column => column.Visible).Select(column => column.Name));
                Assert.Equal(new[] { "Beta 3", "Beta 2", "Beta 1" }, episodes.Rows.Cast<DataGridViewRow>().Select(row => row.Cells["Title"].Value));

                // Cleared first so that Beta 1, the third and oldest row, is the only selected
                // episode when Download is clicked.
                episodes.ClearSelection();
                episodes.Rows[2].Cells["Title"].Selected = true;
                Field<ToolStripMenuItem>("_downloadEpisodeMenuItem").PerformClick();

                var sync = Field<DataGridView>("_syncGrid");
                // Beta 1 shows up in the sync grid once it has been downloaded; the file check
                // that follows shows the layout Data, then feed title, then episode title with
                // .mp3.
                WaitFor(() => sync.Rows.Cast<DataGridViewRow>().Any(row => "Beta 1".Equals(row.Cells["Title"].Value)));
                Assert.True(File.Exists(Path.Combine(Folder, "Data", "Beta", "Beta 1.mp3")));
            }
        }

        [Fact]
        public void AddAndAddFromClipboardSubscribeToWellFormedUrlsOnly()
        {
            using (var served = new Served())
            {
                var feeds = Field<DataGridView>("_feedGrid");
                // Neither this empty answer nor the next malformed one adds a row, as the count of
                // 2 at the end shows.
                AddPodcast("");
                AddPodcast("not a feed");
                AddPodcast(served.Feed("a.xml", "Alpha", served.Item("Alpha 1", "audio/mpeg", "a1.mp3")).AbsoluteUri);
                WaitFor(() => feeds.Rows.Cast<DataGridViewRow>().Any(row => "Alpha".Equals(row.Cells["Title"].Value)));

                var fromClipboard = Field<ToolStripMenuItem>("_addPodcastFromClipboardMenuItem");
                var feed = served.Feed("b.xml", "Beta", served.Item("Beta 1", "audio/mpeg", "b1.mp3")).AbsoluteUri;
                Clipboard.SetText(feed);
                // The item is checked with its menu open; its text quotes the URL that was placed
                // on the clipboard.
                Field<ToolStripMenuItem>("podcastsToolStripMenuItem").ShowDropDown();
                Assert.True(fromClipboard.Visible);
                Assert.Equal(string.Format("Add from Clipboard: '{0}'", feed), fromClipboard.Text);
                fromClipboard.PerformClick();
                WaitFor(() => feeds.Rows.Cast<DataGridViewRow>().Any(row => "Beta".Equals(row.Cells["Title"].Value)));
                // Exactly 2 rows, Alpha and Beta, so the two bad answers added nothing.
                Assert.Equal(2, feeds.Rows.Count);
            }
        }

        [Fact]
        public void OptionsChangeTheRunningManagerAndClose()
        {
            var manager = Field<Manager>("_manager");
            var label = Field<ToolStripStatusLabel>("_nextFeedUpdateStatusLabel");
            Form options = null;
            object shown = null;
            Answer(dialog =>
            {
                options = dialog;
                // Both controls are looked up by name through all nested containers, so they may
                // sit inside panels.
                var grid = dialog.Controls.Find("_optionsGrid", true).OfType<PropertyGrid>().Single();
                // Kept so the test can show that the grid edits the running Manager itself, not a
                // copy of it.
                shown = grid.SelectedObject;
                // FeedCheckMinutes is found by its label among the items under the parent of the
                // selected item.
                var feedCheckMinutes = grid.SelectedGridItem.Parent.GridItems["FeedCheckMinutes"];
                // Set through the property descriptor, the way an edit in the grid goes, instead
                // of on the manager directly.
                feedCheckMinutes.PropertyDescriptor.SetValue(grid.SelectedObject, 5);
                dialog.Controls.Find("_closeButton", true).OfType<Button>().Single().PerformClick();
            });

            // Returns only after the dialog closes, so options and shown are set when the asserts
            // run.
            Field<ToolStripMenuItem>("optionsToolStripMenuItem1").PerformClick();

            Assert.Same(manager, shown);
            Assert.False(options.Visible);
            Assert.Equal(5, manager.FeedCheckMinutes);
            // The label shows whole minutes left, so a countdown just under 5 minutes reads as 4m.
            WaitFor(() => label.Text.StartsWith("Update 4m"));
        }

        [Fact]
        public void CancelStopsTheCurrentDownload()
        {
            using (var served = new Served())
            using (var listener = new HttpListener())
            {
                // Next excludes its upper bound, so the port falls between 20000 and 59999. If the
                // port is already in use, Start throws.
                var port = new Random().Next(20000, 60000);
                var url = string.Format("http://127.0.0.1:{0}/slow.mp3", port);
                listener.Prefixes.Add(string.Format("http://127.0.0.1:{0}/", port));
                listener.Start();
                ThreadPool.QueueUserWorkItem(state =>
                {
                    try
                    {
                        // GetContext blocks until the manager requests the file, and only that one
                        // request is answered.
                        var response = listener.GetContext().Response;
                        // The response declares 1 << 20 = 1,048,576 bytes but sends only 1024, so
                        // the download stays unfinished until the sleep ends.
                        response.ContentLength64 = 1 << 20;
                        response.OutputStream.Write(new byte[1024], 0, 1024);
                        response.OutputStream.Flush();
                        Thread.Sleep(5000);
                        // After 5 seconds the connection is aborted, giving the test time to
                        // cancel while the download is still running.
                        response.Abort();
                    }
                    catch (Exception) { }
                });
                // The item is written by hand because its enclosure must point at the HTTP
                // listener, not at a file written by Served.
                Field<Manager>("_manager").AddFeed(served.Feed("slow.xml", "Slow",
                    string.Format("<item><title>Slow One</title><guid>slow</guid><enclosure url='{0}' type='audio/mpeg'/></item>", url)));

                var downloads = Field<DataGridView>("_downloadGrid");
                var cancel = Field<ToolStripSplitButton>("_cancelDownloadButton");
                WaitFor(() => Field<ToolStripStatusLabel>("_currentDownloadStatusLabel").Text == "Downloading 'Slow One'");
                // While the download runs, its row shows the enclosure URL in the FileName column.
                Assert.Equal(url, downloads.Rows.Cast<DataGridViewRow>().Single().Cells["FileName"].Value);
                Assert.True(cancel.Visible);

                // Clicks the main part of the split button, not its drop-down.
                cancel.PerformButtonClick();

                // Cancelling hides the button and the download status strip and empties the queue.
                // The next assert shows that nothing reached the sync grid.
                WaitFor(() => !cancel.Visible && downloads.Rows.Count == 0 && !Field<StatusStrip>("_downloadStatusStrip").Visible);
                Assert.Equal(0, Field<DataGridView>("_syncGrid").Rows.Count);
            }
        }
    }
}
