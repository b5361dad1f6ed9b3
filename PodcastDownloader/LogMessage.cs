/*
 * Turns a manager event into the fields of a log row. These are the time the entry was created, a
 * label naming the episode and its feed or else the file, a fixed text for each event kind, and
 * the event's message. The event is kept and read again on every property access, so nothing but
 * the time is fixed at construction.
 */
using System;
using System.Diagnostics;
using UnnamedPodcastLibrary;

namespace PodcastDownloader
{
    [DebuggerDisplay("{Text}")]
    class LogMessage
    {
        private ManagerEventArgs Event { get; set; }

        public LogMessage(ManagerEventArgs args)
        {
            // Records the local clock at the moment this entry is built.
            Time = DateTime.Now;
            Event = args;
        }

        public string Download
        {
            get
            {
                // An episode with a title takes precedence over a file. For example, title "Ep 1"
                // with a null feed title gives "Ep 1 feed unknown". With neither an episode nor a
                // file, the result is an empty string.
                if (Event.Episode != null && !String.IsNullOrEmpty(Event.Episode.Title))
                {
                    return String.Format("{0} {1}", Event.Episode.Title, Event.Episode.FeedTitle ?? "feed unknown");
                }
                else if (Event.File != null)
                {
                    return Event.File.ToString();
                }
                else
                {
                    return String.Empty;
                }
            }
        }

        public DateTime Time { get; set; }
        public string Text
        {
            get
            {
                switch (Event.Kind)
                {
                    case ManagerEventKind.FileDownloadQueued:
                        return "File download queued.";
                    case ManagerEventKind.SyncFileAvailable:
                        return "File available to sync.";
                    case ManagerEventKind.Started: return "Podcast manager started.";
                    case ManagerEventKind.Stopped: return "Podcast manager stopped.";
                    case ManagerEventKind.FatalError: return "!! Fatal Error !!";
                    // Error and Warning append Event.Error by string concatenation, so a null
                    // error leaves only the prefix.
                    case ManagerEventKind.Error: return "Error: " + Event.Error;
                    case ManagerEventKind.Warning: return "Warning: " + Event.Error;
                    case ManagerEventKind.FileDownloading: return "Downloading file";
                    case ManagerEventKind.FileDownloaded: return "Downloaded file";
                    // Sync start shows the event's own message instead of fixed text.
                    case ManagerEventKind.SyncStarted: return Event.Message;
                    case ManagerEventKind.SyncFileSuccess: return "Sync file success";
                    case ManagerEventKind.SyncFileFailure: return "Sync file failure";
                    case ManagerEventKind.SyncFinishedSuccess: return "Sync job completed successfully";
                    case ManagerEventKind.SyncFinishedFailure: return "Sync job aborted.";
                    // Any kind not listed gives an empty string.
                    default: return string.Empty;
                }
            }
        }

        public string Message
        {
            get
            {
                return Event.Message;
            }
        }
    }
}
