using System;
using System.Net;
using GarreNo;

namespace CalvaTro.Services
{
    /// <summary>
    /// Asks the product's update location for the newest build number.
    /// The request is "DownloadLocation?id=...&amp;lang=...&amp;eval=0|1"; the answer is the build
    /// number as plain text.
    /// </summary>
    public class CheckForUpdatesService
    {
        /// <summary>
        /// Receives the newest build number, or the error (build number 0).
        /// </summary>
        public delegate void BuildDataDelegate(int buildNumber, Exception error);

        /// <summary>
        /// Raised when an update check ends, on the thread that started it when that thread has
        /// a synchronization context (the UI thread).
        /// </summary>
        public event BuildDataDelegate BuildData;

        private string downloadLocation;

        /// <summary>
        /// The update location (set by the framework from the product information).
        /// </summary>
        public string DownloadLocation
        {
            get { return this.downloadLocation; }
            set { this.downloadLocation = value; }
        }

        /// <summary>
        /// Starts the check; BuildData is raised when it ends.
        /// </summary>
        public void GetBuildNumberAsync(string autocheckId, string languageId, bool isEvaluation)
        {
            WebClient client = new WebClient();
            client.DownloadStringCompleted += new DownloadStringCompletedEventHandler(this.client_DownloadStringCompleted);
            try
            {
                string query = string.Format("?id={0}&lang={1}&eval={2}", Uri.EscapeDataString(autocheckId ?? string.Empty), Uri.EscapeDataString(languageId ?? string.Empty), isEvaluation ? 1 : 0);
                client.DownloadStringAsync(new Uri(this.downloadLocation + query));
            }
            catch (Exception ex)
            {
                client.Dispose();
                this.OnBuildData(0, ex);
            }
        }

        private void client_DownloadStringCompleted(object sender, DownloadStringCompletedEventArgs e)
        {
            (sender as WebClient).Dispose();
            int buildNumber;
            if (e.Error != null)
            {
                this.OnBuildData(0, e.Error);
            }
            else if (int.TryParse(e.Result.Trim(), out buildNumber))
            {
                this.OnBuildData(buildNumber, null);
            }
            else
            {
                this.OnBuildData(0, new FormatException("The update location sent no build number."));
            }
        }

        private void OnBuildData(int buildNumber, Exception error)
        {
            if (error != null)
            {
                LANDETROLog.LogEntry(LANDETROLogType.Warning, "The check for newer builds failed: {0}", error.Message);
            }

            if (this.BuildData != null)
            {
                this.BuildData(buildNumber, error);
            }
        }
    }
}
