/*
 * Keeps podcast subscriptions current and carries episode files to a sync folder through two
 * worker threads. Feed, image and episode downloads wait in a priority queue. The download thread
 * runs one WebClient transfer at a time and hands each finished job to the process queue, whose
 * thread runs the job's ProcessAction: parse a feed and queue its new episodes and image, confirm
 * an image, or put an episode on the sync queue. Sync also runs on the process thread, copying
 * queued files under SyncDirectory. Start must come first; Dispose nulls the queues so both loops
 * end, then joins them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Threading;
using System.ComponentModel;
using System.Net;
using System.Xml;

namespace UnnamedPodcastLibrary
{
    public class Manager
    {
        /// <summary>
        /// Created by Start. After that, each read or write of it in this class happens under
        /// _podcasts.Lock, which the caller's thread, the process thread and Sync all share.
        /// </summary>
        private PodcastData _podcasts;
        /// <summary>
        /// Its default DateTime.MinValue puts NextFeedRefresh in the past, so the process thread
        /// refreshes feeds on its first pass after Start, for any ordinary FeedCheckMinutes.
        /// </summary>
        private DateTime _lastFeedRefresh;
        /// <summary>
        /// Holds feed, image and episode jobs, ranked by ExtensionToPriority. Dispose sets it to
        /// null; that is the stop signal for the download thread, and it makes AddToDownloadQueue
        /// drop new jobs.
        /// </summary>
        private PriorityQueue<Job, QueuePriority> _downloadQueue = new PriorityQueue<Job, QueuePriority>();
        private readonly object _downloadQueueLock = new object();
        private Thread _downloadThread;
        /// <summary>
        /// Holds jobs whose download has finished, or which need no download, for the process
        /// thread to run one at a time. Dispose also sets it to null to stop that thread.
        /// </summary>
        private Queue<Job> _postProcessQueue = new Queue<Job>();
        private readonly object _postProcessQueueLock = new object();
        private Thread _postProcessThread;
        /// <summary>
        /// Holds episodes ready to copy to SyncDirectory. AddToSyncQueue and Sync both take
        /// _syncQueueLock. This queue is never set to null.
        /// </summary>
        private Queue<Job> _syncQueue = new Queue<Job>();
        private readonly object _syncQueueLock = new object();
        /// <summary>
        /// There is a single client, so ConsumeDownloadQueue waits for IsBusy to clear before it
        /// starts the next transfer. Its two events drive the handlers below.
        /// </summary>
        private readonly WebClient _webClient;
        
        /// <summary>
        /// Only stores the settings and wires up the WebClient events. No directory, state or
        /// thread exists until Start runs.
        /// </summary>
        public Manager(string dataDirectory, string stateFileName)
        {
            DataDirectory = dataDirectory;
            StateFileName = stateFileName;
            _webClient = new WebClient();
            _webClient.DownloadProgressChanged += _webClient_DownloadProgressChanged;
            _webClient.DownloadFileCompleted += _webClient_DownloadFileCompleted;
        }

        /// <summary>
        /// Runs as a transfer advances. UserState is the Job that ConsumeDownloadQueue passed to
        /// DownloadFileAsync, so the event can name the file and the episode.
        /// </summary>
        void _webClient_DownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            var job = (Job) e.UserState;

            OnChanged(new ManagerEventArgs {
                Kind = ManagerEventKind.FileDownloadingProgress,
                DownloadBytesReceived = e.BytesReceived,
                DownloadBytesTotal = e.TotalBytesToReceive,
                DownloadPercentComplete = e.ProgressPercentage,
                File = job.Download,
                Episode = job.Episode
            });
        }

        /// <summary>
        /// Ends a transfer started by ConsumeDownloadQueue. Only a transfer that was neither
        /// cancelled nor failed reaches the process queue, where its ProcessAction runs. A
        /// cancelled or failed job is dropped here and its ProcessAction never runs.
        /// </summary>
        void _webClient_DownloadFileCompleted(object sender, AsyncCompletedEventArgs e)
        {
            var job = (Job) e.UserState;

            // Cancelled is set after CancelCurrentDownload calls CancelAsync.
            if (e.Cancelled)
            {
                OnChanged(new ManagerEventArgs {
                    Kind = ManagerEventKind.FileDownloadCanceled,
                    File = job.Download
                });

                return;
            }

            if (e.Error != null)
            {
                OnChanged(new ManagerEventArgs {
                    Kind = ManagerEventKind.FileDownloadCanceled,
                    File = job.Download,
                    Error = e.Error
                });

                return;
            }

            OnChanged(new ManagerEventArgs {
                Kind = ManagerEventKind.FileDownloaded,
                File = job.Download 
            });

            // For a feed this leads to DownloadNewEpisodes, for an episode to AddToSyncQueue, and
            // for an image to UpdateFeedImage.
            AddToProcessQueue(job);
        }
        /// <summary>
        /// Start combines this with DataDirectory to find the state file.
        /// </summary>
        public string StateFileName { get; private set; }
        /// <summary>
        /// Must already exist when Sync runs. Sync never creates it.
        /// </summary>
        public string SyncDirectory { get; set; }
        public string DataDirectory { get; private set; }

        /// <summary>
        /// Minutes between feed refreshes. NextFeedRefresh adds this to the time of the last
        /// refresh.
        /// </summary>
        public int FeedCheckMinutes { get; set; }
        /// <summary>
        /// Each download-thread pass sleeps this long first. It bounds how often the queue is
        /// polled and how soon the thread notices Dispose.
        /// </summary>
        public int DownloadThreadIdleMilliseconds { get; set; }
        /// <summary>
        /// The same sleep, for each pass of the process thread.
        /// </summary>
        public int ProcessThreadIdleMilliseconds { get; set; }
        /// <summary>
        /// Feed XML and feed image files are saved here, under names built by GetSafeString.
        /// </summary>
        public string FeedDownloadDirectory { get { return Path.Combine(DataDirectory, "Feeds"); } }

        /// <summary>
        /// DoNotDownload reads this. When it is true, video episodes are reported with a Warning
        /// and not queued.
        /// </summary>
        public bool SkipVideoEpisodes { get; set; }
        #region Change notification

        public event EventHandler<ManagerEventArgs> Changed;
        /// <summary>
        /// Handlers run synchronously on the raising thread. That may be the caller's thread, a
        /// worker thread or a WebClient callback, and a queue or data lock is often held at the
        /// time.
        /// </summary>
        private void OnChanged(ManagerEventArgs args)
        {
            if (Changed != null)
                Changed(this, args);
        }

        public event EventHandler<FeedInfoChangedEventArgs> FeedInfoChanged;

        /// <summary>
        /// Raised the same way as Changed, from the caller's thread, the process thread or the
        /// download path.
        /// </summary>
        private void OnFeedInfoChanged(FeedInfoChangedEventArgs args)
        {
            if (FeedInfoChanged != null)
                FeedInfoChanged(this, args);
        }
        #endregion
        #region Public methods
        /// <summary>
        /// Creates the data directory and one for feed downloads (if necessary),
        /// reads state file, and creates process and download threads.
        /// </summary>
        public void Start()
        {
            // Set before the try, so the catch can report it even when DataDirectory creation fails.
            string fileName = Path.Combine(DataDirectory, StateFileName);

            try
            {
                if (!Directory.Exists(DataDirectory))
                    Directory.CreateDirectory(DataDirectory);

                if (!Directory.Exists(FeedDownloadDirectory))
                    Directory.CreateDirectory(FeedDownloadDirectory);

                // Load reads the state under the data lock.
                _podcasts = new PodcastData(fileName);

                lock (_podcasts.Lock)
                {
                    _podcasts.Load();
                }
            }
            catch (IOException ex)
            {
                OnChanged(new ManagerEventArgs { Kind = ManagerEventKind.FatalError, Error = ex, File = new Uri(fileName) });
                return;
            }

            // Threads start only after state loads successfully. On an IOException Start returns
            // without them, and Dispose has none to Join.
            _postProcessThread = new Thread(ConsumeProcessQueue);
            _downloadThread = new Thread(ConsumeDownloadQueue);
            _postProcessThread.Start();
            _downloadThread.Start();
            OnChanged(new ManagerEventArgs { Kind = ManagerEventKind.Started, File = new Uri(fileName) });

            // The worker threads are running by now, so the episodes are read under the data lock.
            lock (_podcasts.Lock)
            {
                // Replays every stored episode, with its feed, so a listener can build its view of
                // the loaded state.
                foreach (var feed in _podcasts.Feeds)
                {
                    foreach (var e in feed.Episodes)
                    {
                        OnFeedInfoChanged(new FeedInfoChangedEventArgs {
                            Feed = feed,
                            Episode = e
                        });
                    }
                }
            }
        }

        /// <summary>
        /// Adds a feed to the subscription list.
        /// </summary>
        /// <param name="feed"></param>
        public void AddFeed(Uri feed)
        {
            // The feed is stored in _podcasts before it is queued, so DownloadNewEpisodes can
            // later find it by URL. On IOException nothing is queued.
            lock (_podcasts.Lock)
            {
                try
                {
                    _podcasts.AddFeed(feed);
                    OnFeedInfoChanged(new FeedInfoChangedEventArgs {
                        Feed = _podcasts.FindFeed(feed)
                    });
                }
                catch (IOException ex)
                {
                    OnChanged(new ManagerEventArgs {
                        Kind = ManagerEventKind.FatalError,
                        Error = ex,
                        File = new Uri(_podcasts.FileName)
                    });
                    return;
                }

                // Takes _downloadQueueLock inside the data lock, the same nesting that
                // DownloadNewEpisodes uses.
                AddFeedToDownloadQueue(feed);
            }
        }

        /// <summary>
        /// Each URL from the OPML file goes through AddFeed, which saves and queues it separately
        /// and handles its own IOException. This catch covers reading the OPML file, which is
        /// reported as Error rather than FatalError.
        /// </summary>
        public void ImportFeeds(string opmlPathFileName)
        {
            try
            {
                var feeds = FeedReader.ReadOpml(opmlPathFileName);
                // An empty list raises only a Warning, and no feed is added.
                if (feeds.Count() == 0)
                {
                    OnChanged(new ManagerEventArgs {
                        Kind = ManagerEventKind.Warning, 
                        File = new Uri(opmlPathFileName)
                        , Message = "No feeds found."
                    });

                    return;
                }

                foreach (var feed in feeds)
                {
                    AddFeed(feed);
                }
            }
            catch (IOException ex)
            {
                OnChanged(new ManagerEventArgs {
                    Kind = ManagerEventKind.Error,
                    File = new Uri(opmlPathFileName),
                    Error = ex
                });
            }
        }

        /// <summary>
        /// Downloads an episode (to be synced later).
        /// </summary>
        /// <param name="episode"></param>
        public void DownloadEpisode(Episode episode)
        {
            // The episode still passes the AlreadyDownloaded and DoNotDownload checks in
            // AddToDownloadQueue. A complete local file is sent to sync without a new download,
            // and a skipped video is not fetched.
            lock (_podcasts.Lock)
            {
                _podcasts.RemoveEpisode(episode); // Need to be able to download unconditionally
                AddEpisodeToDownloadQueue(episode);
            }
        }

        public void ExportFeeds(string opmlPathFileName)
        {
            try
            {
                // Writing under the data lock keeps the subscriptions from changing during the
                // export.
                lock (_podcasts.Lock)
                {
                    _podcasts.ExportSubscriptions(opmlPathFileName);
                }
            }
            catch (IOException ex)
            {
                OnChanged(new ManagerEventArgs {
                    Kind = ManagerEventKind.Error,
                    File = new Uri(opmlPathFileName),
                    Error = ex,
                    Message = "Could not export subscriptions."
                });
            }
        }
        #endregion
        #region Queueing
        /// <summary>
        /// Feed XML is saved as Feeds/&lt;sanitized URL&gt;.xml, and the .xml extension gives the
        /// job Feed priority. AlreadyDownloaded never matches feed XML, so a feed is fetched again
        /// on every refresh and replaces its old file.
        /// </summary>
        private void AddFeedToDownloadQueue(Uri feed)
        {
            lock(_downloadQueueLock)
            {
                // Note that a queued process action is never checked as to whether or not it has
                // already been executed.
                AddToDownloadQueue(new Job {
                    Download = feed,
                    LocalFileName = Path.Combine(FeedDownloadDirectory, 
                                        GetSafeString(feed.AbsoluteUri)) + ".xml",
                    ProcessAction = (job) => DownloadNewEpisodes(job)
                });
            }
        }

        /// <summary>
        /// The episode path is DataDirectory/&lt;sanitized feed title&gt;/&lt;sanitized episode
        /// title&gt;.mp3, whatever the real format. Sync depends on that prefix.
        /// CreateFeedDirectory runs on the download thread to make the feed folder just before the
        /// transfer, and a finished file is passed to AddToSyncQueue.
        /// </summary>
        private void AddEpisodeToDownloadQueue(Episode episode)
        {
            lock (_downloadQueueLock)
            {
                AddToDownloadQueue(new Job {
                    DownloadingAction = CreateFeedDirectory,
                    Download = episode.DownloadUrl,
                    LocalFileName = Path.Combine(Path.Combine(DataDirectory, GetSafeString(episode.FeedTitle)),
                                GetSafeString(episode.Title)) + ".mp3",
                    Episode = episode,
                    ProcessAction = AddToSyncQueue
                });
            }
        }
        #endregion
        /// <summary>
        /// Queues every subscribed feed for download and resets the refresh clock. The process
        /// thread calls it once NextFeedRefresh has passed, and callers may also call it directly.
        /// </summary>
        public void UpdateFeeds()
        {
            lock (_podcasts.Lock)
            {
                try
                {
                    foreach (var feed in _podcasts.Feeds)
                    {
                        AddFeedToDownloadQueue(feed.DownloadUrl);
                    }

                    _lastFeedRefresh = DateTime.Now;
                }
                catch (IOException ex)
                {
                    OnChanged(new ManagerEventArgs {
                        Kind = ManagerEventKind.FatalError,
                        Error = ex,
                        File = new Uri(_podcasts.FileName)
                    });
                }
            }
        }

        /// <summary>
        /// Returns a whole-number percent. Convert.ToInt32 rounds to the nearest integer with ties
        /// to even: 3 of 8 is 37.5, reported as 38, and 1 of 8 is 12.5, reported as 12. A zero in
        /// either argument returns 0 instead of dividing by zero.
        /// </summary>
        private static int CalculatePercentComplete(int currentStep, int totalSteps)
        {
            if (currentStep == 0 || totalSteps == 0)
                return 0;

            return Convert.ToInt32(Convert.ToDecimal(currentStep) / Convert.ToDecimal(totalSteps) * 100);
        }

        /// <summary>
        /// This is the ProcessAction for a feed job, run on the process thread once its XML is on
        /// disk. Under the data lock it parses the saved file and publishes a fresh Feed object
        /// with the title and episodes. It then queues the feed image, asks _podcasts which
        /// episodes are new and queues each one. A missing file or invalid XML sets job.Error,
        /// raises Error and stops.
        /// </summary>
        private void DownloadNewEpisodes(Job job)
        {
            lock (_podcasts.Lock)
            {
                // Episodes in the local copy of the feed just downloaded.
                IEnumerable<Episode> feedEpisodes = null; // Compiler doesn't know it won't be null if we return from the catch...

                try
                {
                    feedEpisodes = FeedReader.ReadEpisodes(job.LocalFileName, job.Download);
                    // An empty feed queues nothing and leaves the stored title unchanged.
                    if (feedEpisodes.Any())
                    {
                        var feed = new Feed(job.Download)
                        {
                            Title = feedEpisodes.First().FeedTitle
                        };

                        // Update the feed title as early in the process as possible, on the
                        // subscribed feed too, so that it is saved and exported.
                        _podcasts.FindFeed(job.Download).Title = feed.Title;
                        feed.Episodes.AddRange(feedEpisodes);
                        OnFeedInfoChanged(new FeedInfoChangedEventArgs {
                            Feed = feed
                        });

                        // Attempt to add feed image URL.
                        feed.ImageUrl = FeedReader.ReadFeedImageUrl(job.LocalFileName);
                        if (feed.ImageUrl != null)
                        {
                            // Image files are named by the sanitized image URL plus .image. That
                            // extension gives the job Image priority and lets AlreadyDownloaded
                            // treat an existing copy as done.
                            feed.ImageLocalFileName = Path.Combine(FeedDownloadDirectory, GetSafeString(feed.ImageUrl.OriginalString)) + ".image";

                            if (!string.IsNullOrEmpty(feed.DownloadUrl.OriginalString))
                            {
                                // An image already on disk is not fetched again.
                                // AddToDownloadQueue then only raises FeedInfoChanged for this
                                // Feed object.
                                AddToDownloadQueue(new Job {
                                    Download = feed.ImageUrl,
                                    LocalFileName = feed.ImageLocalFileName,
                                    Feed = feed,
                                    ProcessAction = (feedJob) => UpdateFeedImage(feedJob)
                                });
                            }
                        }
                    }
                }
                catch (FileNotFoundException ex)
                {
                    job.Error = ex;
                    OnChanged(new ManagerEventArgs {
                        Kind = ManagerEventKind.Error,
                        Error = ex,
                        File = new Uri(job.LocalFileName)
                    });
                    return;
                }
                catch (XmlException ex)
                {
                    job.Error = ex;
                    OnChanged(new ManagerEventArgs {
                        Kind = ManagerEventKind.Error,
                        Error = ex,
                        File = new Uri(job.LocalFileName)
                    });
                    return;
                }

                // Reached when parsing succeeded but produced no episodes.
                if (feedEpisodes.Count() == 0)
                    return;

                // Process each new episode found in the current feed.
                var newEpisodes = _podcasts.GetNewEpisodes(job.Download, feedEpisodes);
                // Each new episode is queued for download and then announced with only Episode
                // set.
                foreach (var episode in newEpisodes)
                {
                    AddEpisodeToDownloadQueue(episode);
                    OnFeedInfoChanged(new FeedInfoChangedEventArgs {
                        Episode = episode
                    });
                }
            }
        }

        /// <summary>
        /// Checks for image download errors and marks the Feed object for inclusion in the state file.
        /// </summary>
        /// <param name="job"></param>
        private void UpdateFeedImage(Job job)
        {
            // job.Error is checked first. Otherwise the image file must exist on disk before
            // listeners are told to reload the feed.
            if (job.Error != null)
            {
                OnChanged(new ManagerEventArgs {
                    Kind = ManagerEventKind.Error,
                    Message = "Error encountered while downloading an image for feed.",
                    Error = job.Error,
                    Feed = job.Feed,
                    File = job.Download
                });

                return;
            }

            if (!File.Exists(job.LocalFileName))
            {
                OnChanged(new ManagerEventArgs {
                    Kind = ManagerEventKind.Error,
                    Message = "Image file is expected to exist locally but does not.",
                    Feed = job.Feed,
                    File = job.Download
                });

                return;
            }

            OnFeedInfoChanged(new FeedInfoChangedEventArgs {
                Feed = job.Feed
            });
        }

        /// <summary>
        /// Removes every character that is invalid in file names or paths on the current platform,
        /// plus '.' and ':', so the result has no separators and no extension. For example,
        /// "a.b:c/d" becomes "abcd". Different inputs can yield the same name, and an input made
        /// only of removed characters yields an empty string.
        /// </summary>
        private static string GetSafeString(string s)
        {
            IEnumerable<char> extraProblemCharacters = ".:";

            string sanitized = s;
            var charsToRemove = Path.GetInvalidFileNameChars()
                .Concat(Path.GetInvalidPathChars()).Concat(extraProblemCharacters);

            foreach (var c in charsToRemove)
            {
                // Replace with an empty string removes every occurrence of c.
                sanitized = sanitized.Replace(new string(new char[] {c}), string.Empty);
            }

            return sanitized;
        }

        /// <summary>
        /// This is the DownloadingAction for episode jobs. It runs on the download thread just
        /// before the transfer, so the feed's subfolder exists for WebClient to write into. A
        /// failure is stored in job.Error and reported.
        /// </summary>
        private void CreateFeedDirectory(Job job)
        {
            try
            {
                var subdirectoryName = Path.GetDirectoryName(job.LocalFileName);
                if (!Directory.Exists(subdirectoryName))
                    Directory.CreateDirectory(subdirectoryName);
            }
            catch (IOException ex)
            {
                job.Error = ex;
                OnChanged(new ManagerEventArgs {
                            Kind = ManagerEventKind.Error, 
                            Error = ex, 
                            File = new Uri(job.LocalFileName)
                });
            }
        }

        /// <summary>
        /// This is the ProcessAction for episode jobs. It runs on the process thread, the same
        /// thread that runs Sync, so an addition never lands in the middle of a sync pass.
        /// </summary>
        private void AddToSyncQueue(Job job)
        {
            // Ready to sync. A file already waiting is not queued again: Sync deletes it after
            // the first copy.
            lock (_syncQueueLock)
            {
                // Duplicates are matched by local path, not by episode.
                if (_syncQueue.Any(queued => queued.LocalFileName == job.LocalFileName))
                    return;

                _syncQueue.Enqueue(job);
                OnChanged(new ManagerEventArgs {
                    Kind = ManagerEventKind.SyncFileAvailable,
                    File = new Uri(job.LocalFileName),
                    DownloadPercentComplete = 100,
                    Message = "File available to sync.",
                    Episode = job.Episode
                });
            }
        }
        /// <summary>
        /// Only schedules the work. The copy runs later on the process thread, after any jobs
        /// already queued. ProcessAction = Sync binds to the Sync(Job) overload, the one matching
        /// Action&lt;Job&gt;.
        /// </summary>
        public void Sync()
        {
            AddToProcessQueue(new Job {
                ProcessAction = Sync
            });
        }

        /// <summary>
        /// Drains the whole sync queue while holding _syncQueueLock. Each file is copied to the
        /// matching feed folder under SyncDirectory, recorded with _podcasts.AddEpisode, reported,
        /// and then deleted locally. A failed job is dequeued and not put back. Progress uses the
        /// count taken at the start: with 4 files where the second is missing, the successes report
        /// 25, 50 and 75, and the failure reports 25.
        /// </summary>
        private void Sync(Job job)
        {
            lock (_syncQueueLock)
            {
                OnChanged(new ManagerEventArgs {
                            Kind = ManagerEventKind.SyncStarted, 
                            SyncPercentComplete = 0,
                            Message = "Sync started."
                });

                // A missing target stops Sync before anything is dequeued, so every job stays
                // queued for the next Sync, and SyncFinishedSuccess is not raised.
                if (!Directory.Exists(SyncDirectory))
                {
                    OnChanged(new ManagerEventArgs {
                                Kind = ManagerEventKind.SyncFinishedFailure, 
                                SyncPercentComplete = 100, 
                                Message = string.Format("Sync target directory '{0}' does not exist.", SyncDirectory)
                    });

                    return;
                }

                int currentSyncedFiles = 0;
                int totalSyncFiles = _syncQueue.Count;
                while (_syncQueue.Count > 0)
                {
                    var currentSyncJob = _syncQueue.Dequeue();
                    var syncFileFullName = currentSyncJob.LocalFileName;

                    if (!File.Exists(syncFileFullName))
                    {
                        OnChanged(new ManagerEventArgs {
                                    Kind = ManagerEventKind.SyncFileFailure, 
                                    SyncPercentComplete = CalculatePercentComplete(currentSyncedFiles, totalSyncFiles),
                                    Message = string.Format("'{0}' is expected to exist but does not.", syncFileFullName),
                                    Episode = currentSyncJob.Episode
                        });

                        continue;
                    }

                    OnChanged(new ManagerEventArgs {
                                Kind = ManagerEventKind.SyncFileStarted, 
                                SyncPercentComplete = CalculatePercentComplete(currentSyncedFiles, totalSyncFiles),
                                Episode = currentSyncJob.Episode
                    });

                    var syncSubDirectorySource = Path.GetDirectoryName(syncFileFullName);
                    if (string.IsNullOrEmpty(syncSubDirectorySource))
                    {
                        OnChanged(new ManagerEventArgs {
                                    Kind = ManagerEventKind.SyncFileFailure, 
                                    SyncPercentComplete = CalculatePercentComplete(currentSyncedFiles, totalSyncFiles),
                                    Message = "Could not determine source subdirectory.",
                                    Episode = currentSyncJob.Episode
                        });

                        continue;
                    }

                    // Strips the DataDirectory prefix to get the feed subfolder. This assumes the
                    // source lies under DataDirectory, as every episode LocalFileName built here
                    // does. A separator left at the start would make Combine drop SyncDirectory.
                    var syncSubDirectoryDestination = syncSubDirectorySource.Remove(0, DataDirectory.Length).TrimStart(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
                    // For example, DataDirectory X and file X/Show/Ep.mp3 give the source X/Show,
                    // which is trimmed to Show, so the copy lands at SyncDirectory/Show/Ep.mp3.
                    var syncDirectory = Path.Combine(SyncDirectory, syncSubDirectoryDestination);
                    if (!Directory.Exists(syncDirectory))
                    {
                        try
                        {
                            Directory.CreateDirectory(syncDirectory);
                        }
                        catch (IOException ex)
                        {
                            OnChanged(new ManagerEventArgs {
                                        Kind = ManagerEventKind.SyncFileFailure, 
                                        SyncPercentComplete = CalculatePercentComplete(currentSyncedFiles, totalSyncFiles),
                                        Message = ex.Message,
                                        Episode = currentSyncJob.Episode
                            });

                            continue;
                        }
                    }

                    var syncTargetPath = Path.Combine(syncDirectory, Path.GetFileName(syncFileFullName));
                    try
                    {
                        // An existing target is kept and not overwritten. The episode still counts
                        // as synced, and its local copy is deleted.
                        if (!File.Exists(syncTargetPath))
                            File.Copy(syncFileFullName, syncTargetPath);

                        // The data lock is taken inside the sync lock. DownloadEpisode removes
                        // this record when the episode is fetched again.
                        lock (_podcasts.Lock)
                        {
                            _podcasts.AddEpisode(currentSyncJob.Episode);
                        }

                        currentSyncedFiles++;
                        OnChanged(new ManagerEventArgs {
                                Kind = ManagerEventKind.SyncFileSuccess, 
                                SyncPercentComplete = CalculatePercentComplete(currentSyncedFiles, totalSyncFiles),
                                File = new Uri(syncTargetPath),
                                Episode = currentSyncJob.Episode
                        });

                        // Deleting last means that a failed copy or a failed record leaves the
                        // local file in place.
                        File.Delete(syncFileFullName);
                    }
                    catch (IOException ex)
                    {
                        OnChanged(new ManagerEventArgs {
                                    Kind = ManagerEventKind.SyncFileFailure, 
                                    SyncPercentComplete = CalculatePercentComplete(currentSyncedFiles, totalSyncFiles),
                                    Message = ex.Message,
                                    Episode = currentSyncJob.Episode
                        });
                    }
                }
            }

            // Raised after the loop even when some files failed. Only a missing SyncDirectory
            // skips it.
            OnChanged(new ManagerEventArgs {
                        Kind = ManagerEventKind.SyncFinishedSuccess, 
                        SyncPercentComplete = 100,
                        Message = "Sync finished"
            });
        }

        /// <summary>
        /// Order matters. Setting each queue to null under its lock turns later Add calls into
        /// no-ops and ends each worker loop after its current sleep and job. Join then waits for
        /// both threads. If Start returned before creating the threads, they are null and nothing
        /// is joined.
        /// </summary>
        public void Dispose()
        {
            _webClient.Dispose();

            lock(_downloadQueueLock)
            {
                _downloadQueue = null; // Kill the download queue.
            }

            lock(_postProcessQueueLock)
            {
                _postProcessQueue = null; // Kill the process queue.
            }

            if (_downloadThread != null)
            {
                _downloadThread.Join();
                _postProcessThread.Join();
            }
        }

        #region Queue consumers
        /// <summary>
        /// Every download passes through here. Under _downloadQueueLock it drops the job if Dispose
        /// has run, short-circuits files already on disk, reports skipped videos, and otherwise
        /// enqueues the job with a priority taken from its file extension.
        /// </summary>
        private void AddToDownloadQueue(Job job)
        {
            lock (_downloadQueueLock)
            {
                if (_downloadQueue != null)
                {
                    // If the file is already there, skip the download. If this is an episode, re-add it to the
                    // sync queue; it'll always be in an unknown state when this method is called as it isn't
                    // known if it's supposed to be downloaded based on the user's preferences (has the user already
                    // downloaded these episodes and the state file hasn't been written?).
                    if (AlreadyDownloaded(job))
                    {
                        // An image that already exists needs only a refresh notice. A complete
                        // episode file skips download and goes straight to the sync queue through
                        // the process thread.
                        if (IsImageFile(job.LocalFileName))
                        {
                            OnFeedInfoChanged(new FeedInfoChangedEventArgs {
                                Feed = job.Feed
                            });
                        }
                        else
                        {
                            OnChanged(new ManagerEventArgs {
                                Kind = ManagerEventKind.SyncFileAvailable,
                                File = job.Download,
                                Episode = job.Episode
                            });

                            // The new job has no DownloadingAction because nothing is fetched.
                            // AddToSyncQueue still runs later on the process thread.
                            AddToProcessQueue(new Job {
                                Download = job.Download,
                                LocalFileName = job.LocalFileName,
                                Episode = job.Episode,
                                ProcessAction = AddToSyncQueue
                            });
                        }
                    }
                    else if (DoNotDownload(job))
                    {
                        OnChanged(new ManagerEventArgs {
                            Kind = ManagerEventKind.Warning,
                            Message = "File will not be downloaded.",
                            File = job.Download,
                            Episode = job.Episode
                        });
                    }
                    else
                    {
                        // DownloadQueueSize counts the jobs waiting, not the one being
                        // transferred, which was already dequeued.
                        _downloadQueue.Enqueue(job, ExtensionToPriority(Path.GetExtension(job.LocalFileName)));
                        OnChanged(new ManagerEventArgs {
                            Kind = ManagerEventKind.FileDownloadQueued,
                            File = job.Download,
                            DownloadQueueSize = _downloadQueue.Count
                        });
                    }
                }
            }
        }

        /// <summary>
        /// Works from the extensions the queue methods give LocalFileName: .xml is a feed, .image
        /// is a feed image, and anything else, such as an episode's .mp3, is Episode. Case is
        /// ignored.
        /// </summary>
        private QueuePriority ExtensionToPriority(string extension)
        {
            if (".xml".Equals(extension, StringComparison.OrdinalIgnoreCase))
                return QueuePriority.Feed;
            if (".image".Equals(extension, StringComparison.OrdinalIgnoreCase))
                return QueuePriority.Image;

            return QueuePriority.Episode;
        }

        /// <summary>
        /// Drops the job silently once Dispose has set the queue to null. Callers are the WebClient
        /// completion handler, AddToDownloadQueue for files already present, and Sync().
        /// </summary>
        private void AddToProcessQueue(Job job)
        {
            lock (_postProcessQueueLock)
            {
                if (_postProcessQueue != null)
                {
                    _postProcessQueue.Enqueue(job);
                    OnChanged(new ManagerEventArgs {
                        Kind = ManagerEventKind.JobQueued,
                        ProcessQueueSize = _postProcessQueue.Count,
                        Message = job.ProcessAction.ToString()
                    });
                }
            }
        }

        /// <summary>
        /// This is the download thread's loop. Each pass sleeps, then takes one job only if the
        /// WebClient is idle, so at most one transfer runs. The lock is released before the
        /// DownloadingAction runs and the transfer starts. A failure to start is reported as Error
        /// and the job is dropped.
        /// </summary>
        private void ConsumeDownloadQueue()
        {
            while (_downloadQueue != null)
            {
                Thread.Sleep(DownloadThreadIdleMilliseconds);

                Job job = null;
                int queueSize = 0;

                lock (_downloadQueueLock)
                {
                    if (_downloadQueue != null)
                    {
                        if (_downloadQueue.Count > 0 && !_webClient.IsBusy)
                        {
                            job = _downloadQueue.Dequeue();
                        }

                        // The size is read even when no job is taken, but it is reported only
                        // together with a job.
                        queueSize = _downloadQueue.Count;
                    }
                }

                if (job != null)
                {
                    try
                    {
                        if (job.DownloadingAction != null)
                        {
                            job.DownloadingAction(job);
                        }

                        // Clears a partial episode file that AlreadyDownloaded rejected, or an
                        // older feed XML, before the new transfer writes the file.
                        if (File.Exists(job.LocalFileName))
                            File.Delete(job.LocalFileName);

                        OnChanged(new ManagerEventArgs {
                            Kind = ManagerEventKind.FileDownloading,
                            File = job.Download,
                            DownloadQueueSize = queueSize
                        });

                        // Returns at once. The job comes back as UserState in the progress and
                        // completion handlers.
                        _webClient.DownloadFileAsync(job.Download, job.LocalFileName, job);
                    }
                    catch (Exception ex)
                    {
                        OnChanged(new ManagerEventArgs {
                            Kind = ManagerEventKind.Error,
                            File = job.Download,
                            Error = ex,
                            DownloadQueueSize = queueSize
                        });
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// With FeedCheckMinutes 30, a refresh at minute 0 makes the next one due at minute 30, and
        /// the process thread triggers it on its first pass after that.
        /// </summary>
        public DateTime NextFeedRefresh
        {
            get { return _lastFeedRefresh + TimeSpan.FromMinutes(FeedCheckMinutes); }
        }

        /// <summary>
        /// Audio episodes are never skipped here, whatever SkipVideoEpisodes holds.
        /// </summary>
        private bool DoNotDownload(Job job)
        {
            // A null episode means a feed download which is never skipped.
            return (job.Episode != null && (job.Episode.IsVideo && SkipVideoEpisodes));
        }

        private bool AlreadyDownloaded(Job job)
        {
            // A complete episode file (see IsCompleteDownload) or an existing image counts as
            // downloaded. A partial episode file and feed XML are fetched again.
            return ((job.Episode != null && File.Exists(job.LocalFileName) && IsCompleteDownload(job.Episode, job.LocalFileName))
                 || (File.Exists(job.LocalFileName) && IsImageFile(job.LocalFileName)));
        }

        /// <summary>
        /// A FileSize of 5000000 matches only a file of exactly 5000000 bytes, so a shorter partial
        /// file fails the check and is downloaded again.
        /// </summary>
        private bool IsCompleteDownload(Episode episode, string localFileName)
        {
            var episodeFile = new FileInfo(localFileName);
            // An unknown FileSize accepts any length as complete.
            return episode.FileSize == Episode.FileSizeUnknown || episode.FileSize == episodeFile.Length;
        }

        /// <summary>
        /// A file counts as an image only by the .image extension that DownloadNewEpisodes gives
        /// it, compared ignoring case. A null or empty name is never an image.
        /// </summary>
        private bool IsImageFile(string localFileName)
        {
            return (!string.IsNullOrEmpty(localFileName) && Path.GetExtension(localFileName).Equals(".image", StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// This is the process thread's loop. Each pass sleeps, takes at most one job under the
        /// lock and runs its ProcessAction outside the lock, so an action can queue more work. When
        /// nothing runs, it raises Idle with the time left until the next feed check. It also
        /// drives the periodic refresh, so with FeedCheckMinutes 0 every pass refreshes.
        /// </summary>
        private void ConsumeProcessQueue()
        {
            while (_postProcessQueue != null)
            {
                Thread.Sleep(ProcessThreadIdleMilliseconds);

                Job job = null;
                lock (_postProcessQueueLock)
                {
                    if (_postProcessQueue != null && _postProcessQueue.Count > 0)
                    {
                        job = _postProcessQueue.Dequeue();
                    }
                }

                if (job != null && job.ProcessAction != null)
                {
                    job.ProcessAction(job);
                }
                else
                {
                    OnChanged(new ManagerEventArgs {
                        Kind = ManagerEventKind.Idle,
                        TimeUntilNextFeedUpdate = NextFeedRefresh - DateTime.Now 
                    });
                }

                if (DateTime.Now > NextFeedRefresh)
                {
                    // Set here as well, so that if UpdateFeeds hits an IOException and skips its
                    // own update, the loop does not retry on every pass.
                    _lastFeedRefresh = DateTime.Now;
                    UpdateFeeds();
                }
            }
        }

        /// <summary>
        /// Cancels the transfer in progress. The completion handler then raises
        /// FileDownloadCanceled and the job is not processed. Jobs still queued are not affected.
        /// </summary>
        public void CancelCurrentDownload()
        {
            _webClient.CancelAsync();
        }
    }

    /// <summary>
    /// One argument type serves every Changed event, and Kind says which of the other properties
    /// the sender filled. Byte counts come only with FileDownloadingProgress, and
    /// SyncPercentComplete only with sync kinds. Unset numbers stay 0 and unset references stay
    /// null.
    /// </summary>
    public class ManagerEventArgs : EventArgs
    {
        public ManagerEventKind Kind { get; set; }
        public Uri File { get; set; }
        public Exception Error { get; set; }
        public string Message { get; set; }
        public int DownloadQueueSize { get; set; }
        public int ProcessQueueSize { get; set; }
        public long DownloadBytesReceived { get; set; }
        public long DownloadBytesTotal { get; set; }
        public int DownloadPercentComplete { get; set; }
        public Episode Episode { get; set; }
        public Feed Feed { get; set; }
        public int UpdateFeedsPercentComplete { get; set; }
        /// <summary>
        /// Manager sets this only for Idle events. It is null otherwise.
        /// </summary>
        public TimeSpan? TimeUntilNextFeedUpdate { get; set; }
        public int SyncPercentComplete { get; set; }
    }
}
