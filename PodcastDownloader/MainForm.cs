/*
 * Builds a Manager from the application settings and binds four grids to its output through
 * BindingList and BindingSource pairs. The manager's Changed and FeedInfoChanged events are turned
 * into grid rows and status-strip text. Both handlers re-post themselves with BeginInvoke when
 * raised off the UI thread, so the lists and controls are touched only on the UI thread. Menu and
 * button handlers pass user actions (add, import, export, update, sync, download, cancel, options)
 * to the same manager. The constructor attaches the handlers before calling Start, and Dispose
 * detaches them before disposing the manager.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Collections.Specialized;
using UnnamedPodcastLibrary;
using System.Configuration;
using System.Linq;

namespace PodcastDownloader
{
    public partial class MainForm : Form
    {
        /// <summary>
        /// Log rows for the log grid, one LogMessage per logged manager event; _manager_Changed
        /// empties the list once it grows past 5000 entries.
        /// </summary>
        private readonly BindingList<LogMessage> _log = new BindingList<LogMessage>();
        private readonly BindingSource _logBinder = new BindingSource();

        /// <summary>
        /// Episodes waiting to be synced: added on SyncFileAvailable, removed on SyncFileSuccess
        /// and cleared on SyncFinishedSuccess. Its count also feeds the sync label and the sync
        /// start message.
        /// </summary>
        private readonly BindingList<EpisodeModel> _sync = new BindingList<EpisodeModel>();
        private readonly BindingSource _syncBinder = new BindingSource();
        
        /// <summary>
        /// Files queued for download, keyed by the file's original URI string; the download strip
        /// is visible only while this list is non-empty.
        /// </summary>
        private readonly BindingList<DownloadMessage> _download = new BindingList<DownloadMessage>();
        private readonly BindingSource _downloadBinder = new BindingSource();

        /// <summary>
        /// The Current row of this binder decides which feed's episodes the episode grid shows.
        /// </summary>
        private readonly BindingSource _podcastBinder=new BindingSource();
        private readonly BindingList<FeedModel> _podcasts = new BindingList<FeedModel>();

        /// <summary>
        /// Assigned once in the constructor; every menu action and both event subscriptions go
        /// through this instance.
        /// </summary>
        private readonly Manager _manager ;
        public MainForm()
        {
            InitializeComponent();

            // The sync strip stays hidden until a SyncStarted event shows it, and its Close label
            // hides it again.
            _syncStatusStrip.Visible = false;

            NameValueCollection settings = ConfigurationManager.AppSettings;

            // Missing numeric or boolean keys convert to 0 or false, because Convert returns those
            // for a null string; a non-numeric value throws FormatException here and stops the
            // form from being built.
            _manager = new Manager(settings["DataDirectory"], settings["StateFileName"]);
            _manager.SyncDirectory = settings["SyncDirectory"];
            _manager.FeedCheckMinutes = Convert.ToInt32(settings["FeedCheckMinutes"]);
            _manager.DownloadThreadIdleMilliseconds = Convert.ToInt32(settings["DownloadThreadIdleMilliseconds"]);
            _manager.ProcessThreadIdleMilliseconds = Convert.ToInt32(settings["ProcessThreadIdleMilliseconds"]);
            _manager.SkipVideoEpisodes = Convert.ToBoolean(settings["SkipVideoEpisodes"]);
            
            // Each list is wrapped in a BindingSource with list-changed events on, so the Add,
            // Remove and Clear calls in the handlers refresh the bound grid.
            _logBinder.DataSource = _log;
            _logBinder.RaiseListChangedEvents = true;

            _logGrid.DataSource = _logBinder;

            _syncBinder.DataSource = _sync;
            _syncBinder.RaiseListChangedEvents = true;

            _syncGrid.DataSource = _syncBinder;
            
            _downloadBinder.DataSource = _download;
            _downloadBinder.RaiseListChangedEvents = true;
            
            _downloadGrid.DataSource = _downloadBinder;

            _podcastBinder.DataSource = _podcasts;
            _podcastBinder.RaiseListChangedEvents = true;

            // An image column of its own shows the cover, where Mono would generate a text column.
            _feedGrid.Columns.Add(new DataGridViewImageColumn { Name = "Image", DataPropertyName = "Image" });
            _feedGrid.DataSource = _podcastBinder;
            // Gives every feed row a minimum height of 100 pixels, leaving room for the cover
            // image.
            _feedGrid.RowTemplate.MinimumHeight = 100;

            // The episode grid is bound anew to the Episodes of the feed binder's current row, so
            // selecting a feed shows that feed's episodes, in columns made for them. Mono raises
            // only PositionChanged when the first feed arrives.
            EventHandler showEpisodes = (sender, e) => _episodeGrid.DataSource = _podcastBinder.Current == null ? null : ((FeedModel)_podcastBinder.Current).Episodes;
            _podcastBinder.CurrentChanged += showEpisodes;
            _podcastBinder.PositionChanged += showEpisodes;

            // Subscribing before Start means events raised as soon as the manager starts still
            // reach the form.
            _manager.Changed += _manager_Changed;
            _manager.FeedInfoChanged += _manager_FeedInfoChanged;
            
            _manager.Start();
        }

        /// <summary>
        /// Adds the feed carried by the event to the feed list, or replaces its existing entry.
        /// Events with a null Feed are ignored.
        /// </summary>
        void _manager_FeedInfoChanged(object sender, FeedInfoChangedEventArgs e)
        {
            if (InvokeRequired)
            {
                // BeginInvoke queues the same call with the same arguments on the UI thread and
                // returns at once; on that second pass InvokeRequired is false.
                BeginInvoke(new Action<object, FeedInfoChangedEventArgs>(_manager_FeedInfoChanged), sender, e);
                return;
            }

            if (e.Feed != null)
            {
                //make sure screen shows the latest feed - 
                //trash and replace if the feed already exists
                if (!_podcasts.Contains(new FeedModel(e.Feed)))
                {
                    // Contains and Remove receive a fresh FeedModel, so an existing row is found
                    // only through FeedModel's own equality.
                    _podcasts.Add(new FeedModel(e.Feed));
                }
                else
                {
                    // The replacement is removed and re-added rather than updated in place, so an
                    // updated feed moves to the end of the list.
                    _podcasts.Remove(new FeedModel(e.Feed));
                    _podcasts.Add(new FeedModel(e.Feed));
                }
            }
        }

        /// <summary>
        /// Applies one manager event to several independent parts of the window in turn: the log,
        /// the sync list, the counters, the current-download label, the next-update label, the
        /// download queue, the download and sync progress bars, and the overall bar.
        /// </summary>
        void _manager_Changed(object sender, ManagerEventArgs e)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new Action<object, ManagerEventArgs>(_manager_Changed), sender, e);
                return;

            }

            // Download-progress and idle events are left out of the log; every other kind is
            // logged.
            if (e.Kind != ManagerEventKind.FileDownloadingProgress &&
                e.Kind != ManagerEventKind.Idle)
            {
                _log.Add(new LogMessage(e));
                // When the 5001st entry is added the whole log is emptied rather than trimmed, so
                // it never holds more than 5000 rows.
                if (_log.Count > 5000)
                {
                    _log.Clear();    
                }
            }

            // Contains keeps the same episode from being listed twice, relying on EpisodeModel
            // equality.
            if (e.Kind == ManagerEventKind.SyncFileAvailable)
            {
                EpisodeModel em = new EpisodeModel(e.Episode);
                if (!_sync.Contains(em))
                {
                    _sync.Add(em);        
                }
            }
            else if (e.Kind == ManagerEventKind.SyncFileSuccess)
            {
                _sync.Remove(new EpisodeModel(e.Episode));

            }
            else if (e.Kind == ManagerEventKind.SyncFinishedSuccess)
            {
                _sync.Clear();
            }

            // Both counters are refreshed on every event, including kinds kept out of the log.
            _syncStatusLabel.Text = string.Format("Sync {0}", _sync.Count);
            _downloadStatusLabel.Text = string.Format("Download {0}", _download.Count);

            if (e.Kind == ManagerEventKind.FileDownloadingProgress ||
                e.Kind == ManagerEventKind.FileDownloading)
            {
                // A download with no episode attached is named by its file URI instead.
                string episodeName =
                    e.Episode == null
                    ? e.File.ToString()
                    : e.Episode.Title;
                
                _currentDownloadStatusLabel.Visible = true;
                
                _cancelDownloadButton.Visible = true;
                _cancelDownloadButton.ToolTipText = 
                    string.Format("Push to stop downloading {0}.", episodeName);
                
                // Both byte counts must be positive before a remaining figure is shown. For
                // example, 52428800 total and 9961472 received give 50 and 9.5 MB, shown as "40.5
                // MB of 50 MB remaining...".
                if (e.DownloadBytesTotal > 0 && e.DownloadBytesReceived > 0)
                {
                    decimal mbTotal = (decimal)e.DownloadBytesTotal / 1048576;
                    decimal mbReceived = (decimal)e.DownloadBytesReceived / 1048576;
                
                    decimal mbRemaining = mbTotal - mbReceived;
                    _downloadProgressBar.ToolTipText =
                        string.Format("{0:##.# 'MB';;0 'MB'} of {1:##.# 'MB';;0 'MB'} remaining...", mbRemaining, mbTotal);
                }
                else
                {
                    _downloadProgressBar.ToolTipText=string.Empty;
                }


                // Names longer than 50 characters keep their first 25 characters, then "...", then
                // their last 26 characters. A 60-character title therefore shows characters 0–24
                // and 34–59.
                _currentDownloadStatusLabel.Text =
                    string.Format("Downloading '{0}'", episodeName.Length <= 50
                                                           ? episodeName
                                                           : episodeName.Substring(0, 25) + "..." +
                                                             episodeName.Substring(episodeName.Length - 1 - 25));
            }
            else if (e.Kind == ManagerEventKind.FileDownloaded ||
                     e.Kind == ManagerEventKind.FileDownloadCanceled)
            {
                _currentDownloadStatusLabel.Visible = false;
                _cancelDownloadButton.Visible = false; //no cancel

            }

            // Only the Minutes and Seconds components are shown, so a wait of 1h 2m 5s reads
            // "Update 2m 5s".
            if (e.TimeUntilNextFeedUpdate.HasValue)
            {
                _nextFeedUpdateStatusLabel.Text =
                    string.Format("Update {0}m {1}s",
                                  e.TimeUntilNextFeedUpdate.Value.Minutes,
                                  e.TimeUntilNextFeedUpdate.Value.Seconds);
            }
            
            if (e.Kind == ManagerEventKind.FileDownloadQueued)
            {
                // Queue entries are matched on the file's OriginalString, and Contains skips a
                // file that is already queued.
                DownloadMessage dm = new DownloadMessage{FileName = e.File.OriginalString};
                if (!_download.Contains(dm))
                {
                    _download.Add(dm);
                }
            } else if (e.Kind == ManagerEventKind.FileDownloadCanceled ||
                    e.Kind==ManagerEventKind.FileDownloaded ||
                    e.Kind == ManagerEventKind.SyncFileAvailable)
            {
                // A file leaves the queue when its download is canceled or finished, or when it
                // becomes available for sync.
                _download.Remove(new DownloadMessage{FileName = e.File.OriginalString});
            }
           
            _downloadStatusStrip.Visible = _download.Count > 0;

            // A range of 0 to 100 lets DownloadPercentComplete be assigned straight to Value; a
            // value outside that range makes the progress bar throw ArgumentOutOfRangeException.
            if (e.Kind == ManagerEventKind.FileDownloading)
            {
                //set up download progress bar
                _downloadProgressBar.Minimum = 0;
                _downloadProgressBar.Maximum = 100;
                _downloadProgressBar.Step = 1;
                _downloadProgressBar.Visible = true;
            } else if (e.Kind == ManagerEventKind.FileDownloadingProgress)
            {
                _downloadProgressBar.Value = e.DownloadPercentComplete;
                _downloadProgressBar.Visible = true;
            } else if (e.Kind == ManagerEventKind.FileDownloadCanceled ||
                       e.Kind == ManagerEventKind.FileDownloaded)
            {
                // The bar is filled before it is hidden.
                _downloadProgressBar.Value = 100;
                _downloadProgressBar.Visible = false;
            }


            if (e.Kind == ManagerEventKind.SyncStarted)
            {
                // The success and failure counters restart at zero on each sync run; they are only
                // read to build the label text.
                _syncFileFail =0;
                _syncFileSuccess=0;

                _syncProgressBar.Minimum = 0;
                _syncProgressBar.Maximum = 100;
                _syncProgressBar.Step = 1;
                // _sync.Count is read when SyncStarted arrives, before any SyncFileSuccess removes
                // entries, so it is the number of files queued for this run.
                _syncProgressLabel.Text = string.Format("Syncing {0} files to {1}...", _sync.Count,
                                                        _manager.SyncDirectory);
                // Shown at every sync start, even if the user closed the strip during an earlier
                // run.
                _syncStatusStrip.Visible = true;

            }
            else if (e.Kind == ManagerEventKind.SyncFileStarted)
            {
                _syncProgressLabel.Text = 
                    string.Format("Synced {0}    Failed {1}     Copying '{2}' to {3}...", _syncFileSuccess, _syncFileFail, e.Episode.Title,
                                                      _manager.SyncDirectory);
            }
            else if (e.Kind == ManagerEventKind.SyncFileSuccess)
            {
                _syncFileSuccess++;
                // The bar follows the manager's SyncPercentComplete, while the label uses the
                // counters kept in this form.
                _syncProgressBar.Value = e.SyncPercentComplete;
                _syncProgressLabel.Text = 
                    string.Format("Synced {0}    Failed {1}", _syncFileSuccess, _syncFileFail);
            }
            else if (e.Kind == ManagerEventKind.SyncFileFailure)
            {
                _syncFileFail++;
                _syncProgressBar.Value = e.SyncPercentComplete;
                _syncProgressLabel.Text = 
                    string.Format("Synced {0}    Failed {1}", _syncFileSuccess, _syncFileFail);

            }
            else if (e.Kind == ManagerEventKind.SyncFinishedSuccess || e.Kind == ManagerEventKind.SyncFinishedFailure)
            {
                _syncProgressBar.Value = 100;
                _syncProgressLabel.Text = string.Format("Synced {0}    Failed {1}", _syncFileSuccess, _syncFileFail);
            }

            // Both feed updates and syncs reset the overall bar, but only feed-update progress and
            // the feed-update finish move it.
            if (e.Kind == ManagerEventKind.UpdateFeedsStarted ||
                e.Kind == ManagerEventKind.SyncStarted)
            {
                _overallProgressBar.Minimum = 0;
                _overallProgressBar.Maximum = 100;
                _overallProgressBar.Value = 0;
            }
            else if (e.Kind == ManagerEventKind.UpdateFeedsProgress)
            {
                _overallProgressBar.Value = e.UpdateFeedsPercentComplete;
            }
            else if (e.Kind == ManagerEventKind.UpdateFeedsFinished)
            {
                _overallProgressBar.Value = 100;    
            }

        }

        private void _addPodcastMenuItem_Click(object sender, EventArgs e)
        {
            // Cancel gives an empty answer; like the clipboard item, only a well-formed absolute
            // URI is added.
            string feed = Microsoft.VisualBasic.Interaction.InputBox("Feed URL:", "Add Podcast");
            if (Uri.IsWellFormedUriString(feed, UriKind.Absolute))
            {
                _manager.AddFeed(new Uri(feed));
            }
        }

        private void _addPodcastFromClipboardMenuItem_Click(object sender, EventArgs e)
        {
            // The menu item is visible only when DropDownOpening found a well-formed absolute URI
            // on the clipboard. The clipboard is read again here, and new Uri throws if its text
            // has since changed to something it cannot parse.
            _manager.AddFeed(new Uri(Clipboard.GetText()));
        }

        /// <summary>
        /// Runs each time the menu opens, so the clipboard item's caption and visibility match the
        /// clipboard at that moment.
        /// </summary>
        private void podcastsToolStripMenuItem_DropDownOpening(object sender, EventArgs e)
        {
            if (Clipboard.ContainsText() && Uri.IsWellFormedUriString(Clipboard.GetText(),UriKind.Absolute))
            {
                _addPodcastFromClipboardMenuItem.Text = string.Format("Add from Clipboard: '{0}'", Clipboard.GetText());
                _addPodcastFromClipboardMenuItem.Visible = true;
            } else
            {
                _addPodcastFromClipboardMenuItem.Visible = false;    
            }
        }

        /// <summary>
        /// The designer components are disposed first, then the manager handlers are detached, and
        /// only then is the manager disposed.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components!=null) components.Dispose();
                
                _manager.Changed -= _manager_Changed;
                _manager.FeedInfoChanged -= _manager_FeedInfoChanged;

                if (_manager!=null) _manager.Dispose();

            }

            base.Dispose(disposing);
        }

        private void updateToolStripMenuItem_Click(object sender, EventArgs e)
        {
            _manager.UpdateFeeds();
        }

        private void podcastsToolStripMenuItem_Click(object sender, EventArgs e)
        {}


        /// <summary>
        /// Negative sizes give "Unknown" and zero gives "0 MB". The leading # digits drop a zero
        /// integer part: 1572864 gives "1.5 MB" and 524288 gives ".5 MB".
        /// </summary>
        public static string ToMegaByte(long fileSize)
        {
            if (fileSize < 0) return "Unknown";

            return string.Format("{0:##.# 'MB';;0 'MB'}", (decimal)fileSize / 1048576);
        }

        /// <summary>
        /// Only an OK result passes the chosen path to ImportFeeds; canceling the dialog does
        /// nothing.
        /// </summary>
        private void _importFromOpmlMenuItem_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog dialog = new OpenFileDialog {Multiselect = false})
            {
                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    _manager.ImportFeeds(dialog.FileName);
                }
            }
        }

        private void syncToolStripMenuItem_Click(object sender, EventArgs e)
        {
            _manager.Sync();
        }

        private void _feedGrid_DataBindingComplete(object sender, DataGridViewBindingCompleteEventArgs e)
        {
            SetupFeedGrid();
        }
        private void SetupFeedGrid()
        {
        }

        /// <summary>
        /// Hides every column except one named "Title". It runs after each binding completes,
        /// because the grid is rebound whenever the selected feed changes.
        /// </summary>
        private void SetupEpisodeGrid()
        {
            foreach (DataGridViewColumn episodeColumn in _episodeGrid.Columns)
            {
                if (episodeColumn.Name != "Title")
                {
                    episodeColumn.Visible = false;
                }

            }
        }

        private void _episodeGrid_DataBindingComplete(object sender, DataGridViewBindingCompleteEventArgs e)
        {
            SetupEpisodeGrid();
        }

        private void exportSubscriptionsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Opens in the user's Personal folder and suggests an .opml extension; ExportFeeds is
            // called only when the user confirms.
            using (SaveFileDialog feedDialog = new SaveFileDialog
                                                   {
                                                       Title = "Save feed export file as",
                                                       DefaultExt = "opml",
                                                       Filter = "Feed Export File (*.opml)|*.opml",
                                                       InitialDirectory =
                                                           Environment.GetFolderPath(
                                                           Environment.SpecialFolder.Personal)
                                                   })
            {

                if (feedDialog.ShowDialog(this)==DialogResult.OK)
                {
                    _manager.ExportFeeds(feedDialog.FileName);
                }
            }
        }

        private void downloadEpisodeToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Works through selected cells, not rows, so a row with several selected cells is
            // passed to DownloadEpisode once for each cell.
            foreach(DataGridViewCell selected in _episodeGrid.SelectedCells)
            {
                Episode ep = (Episode)selected.OwningRow.DataBoundItem;
                _manager.DownloadEpisode(ep);
            }
        }

        private void _cancelDownloadButton_ButtonClick(object sender, EventArgs e)
        {
            // The form changes no controls here; it waits for the manager's FileDownloadCanceled
            // event to hide the cancel button and progress bar.
            _manager.CancelCurrentDownload();
        }

        private void _syncStatusStripHideButton_Click(object sender, EventArgs e)
        {
            _syncStatusStrip.Visible = false;
        }
        
        private void optionsToolStripMenuItem1_Click(object sender, EventArgs e)
        {
            // The options dialog receives this form's manager, is shown modally over it and is
            // disposed when closed.
            using (OptionsForm options = new OptionsForm(_manager))
            {
                options.ShowDialog(this);
            }
        }
    }
}
