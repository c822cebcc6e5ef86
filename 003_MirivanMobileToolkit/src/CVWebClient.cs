/*
 * Runs file uploads and downloads on one shared System.Net.WebClient and reports them as
 * observables. The client's progress and completion events become progress records pushed into two
 * subjects, one per direction. UploadFile and DownloadFile start a transfer tagged with its Uri as
 * user state and return a sequence filtered from the matching subject by that tag. That sequence
 * ends with OnCompleted on the finishing record, or with OnError when a record carries an error.
 * Headers set through SetAdditionnalHttpHeaders apply to every later request of the client.
 */
using System;
using System.Threading;
using System.Net;
using System.Text;
using System.Collections.Generic;
using System.Reactive.Subjects;
using System.Reactive.Linq;
using System.ComponentModel;

using i18nNet;

namespace Mirivan.Mobile.Toolkit
{
    public class CVWebClient
        : ICVWebClient
    {
        /// <summary>
        /// Both subjects receive events for every transfer of this client, and per-call sequences
        /// pick out their own by Identifier. A subject keeps no history, so records pushed before a
        /// subscriber arrives are not replayed to it.
        /// </summary>
        private ISubject<CVWebClientProgressInformation> _uploadProgressSubj = new Subject<CVWebClientProgressInformation>();
        private ISubject<CVWebClientDownloadProgressInformation> _downloadProgressSubj = new Subject<CVWebClientDownloadProgressInformation>();

        /// <summary>
        /// One WebClient serves every call, so cancelling through any token calls CancelAsync on
        /// whatever transfer it is running.
        /// </summary>
        private WebClient _webClient;

        #region ICVWebClient interface
        public string DownloadProgressStatusText { get; set; }
        public string DownloadSucceededStatusText { get; set; }
        public string DownloadFailedStatusText { get; set; }
        public string UploadProgressStatusText { get; set; }
        public string UploadSucceededStatusText { get; set; }
        public string UploadFailedStatusText { get; set; }
        #endregion

        /// <summary>
        /// Event handlers are attached once here; SetupStatuses then fills the six status texts
        /// from translation keys.
        /// </summary>
        public CVWebClient() 
        {
            _webClient = new WebClient();
            _webClient.UploadProgressChanged += HandleUploadProgressChanged;
            _webClient.UploadFileCompleted += HandleUploadFileCompleted;

            _webClient.DownloadProgressChanged += HandleDownloadProgressChanged;
            _webClient.DownloadFileCompleted += HandleDownloadFileCompleted;

            SetupStatuses();
        }

        #region ICVWebClient interface
        public IObservable<CVWebClientProgressInformation> UploadProgressObs { get { return _uploadProgressSubj; } }
        public IObservable<CVWebClientDownloadProgressInformation> DownloadProgressObs { get { return _downloadProgressSubj; } }

        /// <summary>
        /// Builds a fresh header collection and hands it to the overload below. Any header that
        /// WebHeaderCollection.IsRestricted rejects, such as Host, is skipped with a warning.
        /// </summary>
        public void SetAdditionnalHttpHeaders(Dictionary<string, string> headers)
        {
            var headerCollection = new WebHeaderCollection();
            headers.ForEach(pair => {
                if (!WebHeaderCollection.IsRestricted(pair.Key)) {
                    headerCollection.Add(pair.Key, pair.Value);
                }
                else CVLog.Warning("Cannot add header \"{0}\" because it is restricted, must use a property setter instead.", pair.Key);
            });

            SetAdditionnalHttpHeaders(headerCollection);
        }

        public void SetAdditionnalHttpHeaders(WebHeaderCollection headers)
        {
            // The collection replaces the client's headers outright, so headers from an earlier
            // call are dropped.
            _webClient.Headers = headers;
        }

        /// <summary>
        /// Starts the upload at once, before any subscription, and returns progress records for
        /// this uri only. inBackground does nothing beyond a log line.
        /// </summary>
        public IObservable<CVWebClientProgressInformation> UploadFile(Uri uri, 
                string filePath, 
                CancellationToken token = default(CancellationToken),
                string method = "POST", 
                bool inBackground = false)
        {
            if (inBackground) CVLog.Info("CVWebClient does not support background upload for now.");

            // The uri is passed both as the target and as user state, which comes back as
            // Identifier in every event of this upload.
            _webClient.UploadFileAsync(uri, method, filePath, uri);
            token.Register(() => _webClient.CancelAsync());

            // The upload is already started before anyone subscribes, so early progress events may
            // be missed. Started off the main thread, its events come on pool threads, one at a time
            // here so that none passes the finish.
            var uploadProgress = UploadProgressObs.Where(p => p.Identifier == uri).Synchronize();
            // Each subscriber gets its own subscription to the filtered stream. A finishing record
            // is emitted before completion, while an error record ends the sequence without being
            // emitted.
            return Observable.Create<CVWebClientProgressInformation>(observer => {
                return uploadProgress.Subscribe(p => {
                    if (p.Error != null) observer.OnError(p.Error);
                    else if (p.IsFinish) {
                        observer.OnNext(p);
                        observer.OnCompleted();
                    }
                    else observer.OnNext(p);
                });
            });
        }
        #endregion

        private void HandleUploadProgressChanged(object sender, UploadProgressChangedEventArgs e)
        {
            // BytesSent fills both byte counts, and the stored progress text is passed through
            // Translate on each event.
            var progress = new CVWebClientUploadProgressInformation { 
                Identifier = e.UserState, 
                BytesSent = e.BytesSent, TotalBytesSent = e.BytesSent,
                TotalBytesExpectedToSend = e.TotalBytesToSend,
                StatusLocalizedDescription = UploadProgressStatusText.Translate()
            };
            _uploadProgressSubj.OnNext(progress);
        }

        private void HandleUploadFileCompleted(object sender, UploadFileCompletedEventArgs e)
        {
            // The status starts as the translated success text or the translated failure text,
            // depending on e.Error.
            var localized = e.Error == null ? UploadSucceededStatusText.Translate() : UploadFailedStatusText.Translate();

            if (e.Error == null && e.Result != null)
            {
                // A non-null response body, decoded as UTF-8, replaces the success text; a reply
                // of OK becomes the status.
                localized = Encoding.UTF8.GetString(e.Result);
            }

            // Any transfer error is wrapped in a CVHumanException, which UploadFile turns into
            // OnError.
            var progress = new CVWebClientProgressInformation { 
                Identifier = e.UserState,
                IsFinish = true,
                Error = e.Error == null ? null : new CVHumanException(e.Error), 
                StatusLocalizedDescription = localized
            };
            _uploadProgressSubj.OnNext(progress);
        }

        #region ICVWebClient implementation
        /// <summary>
        /// Downloads into a temporary file first and moves it onto toFilePath only when the
        /// finishing record arrives. The target is therefore untouched while the transfer runs or
        /// if it fails.
        /// </summary>
        public IObservable<CVWebClientDownloadProgressInformation> DownloadFile(Uri uri, string toFilePath, 
                CancellationToken token = default(CancellationToken),
                string method = "GET", 
                bool inBackground = false)
        {
            if (inBackground) CVLog.Info("CVWebClient does not support background download for now.");

            // The temporary name is a fresh GUID inside the app temporary directory, so concurrent
            // downloads do not share a file.
            var tmpFilePath = System.IO.Path.Combine(MobileDirectory.AppTemporaryDirectory, Guid.NewGuid().ToString()); 
            _webClient.DownloadFileAsync(uri, tmpFilePath, uri);
            token.Register(() => _webClient.CancelAsync());

            var downloadProgress = DownloadProgressObs.Where(p => p.Identifier == uri);
            return Observable.Create<CVWebClientDownloadProgressInformation>(observer => {
                return downloadProgress.Subscribe(p => {
                    if (p.Error != null) observer.OnError(p.Error);
                    else if (p.IsFinish) {
                        // Any existing file at the target is deleted first, because File.Move
                        // fails when the destination exists. The finishing record then carries the
                        // final path.
                        if (System.IO.File.Exists(toFilePath)) System.IO.File.Delete(toFilePath);
                        System.IO.File.Move(tmpFilePath, toFilePath);
                        p.DownloadedFilePath = toFilePath;
                        observer.OnNext(p);
                        
                        // Effective observable ends here.
                        observer.OnCompleted();
                    }
                    else observer.OnNext(p);
                });
            });
        }
        #endregion

        /// <summary>
        /// Mirrors upload progress: BytesReceived fills both byte counts, and TotalBytesToReceive
        /// gives the expected size.
        /// </summary>
        private void HandleDownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {            
            var progress = new CVWebClientDownloadProgressInformation { 
                Identifier = e.UserState, 
                BytesWritten = e.BytesReceived, TotalBytesWritten = e.BytesReceived,
                TotalBytesExpectedToWrite = e.TotalBytesToReceive,
                StatusLocalizedDescription = DownloadProgressStatusText.Translate()
            };
            _downloadProgressSubj.OnNext(progress);
        }

        /// <summary>
        /// The completion record uses the stored success or failure text as is, without Translate,
        /// and reads no response content.
        /// </summary>
        private void HandleDownloadFileCompleted(object sender, AsyncCompletedEventArgs e)
        {
            var progress = new CVWebClientDownloadProgressInformation { 
                Identifier = e.UserState, 
                IsFinish = true,
                Error = e.Error == null ? null : new CVHumanException(e.Error),
                StatusLocalizedDescription = e.Error == null ? DownloadSucceededStatusText : DownloadFailedStatusText
            };

            _downloadProgressSubj.OnNext(progress);
        }

        /// <summary>
        /// Each status text starts as the translation of a fixed key; callers may overwrite it
        /// afterwards through the public properties.
        /// </summary>
        private void SetupStatuses()
        {
            DownloadProgressStatusText = "download_progress".Translate();
            DownloadSucceededStatusText = "download_succeeded".Translate();
            DownloadFailedStatusText = "download_failed".Translate();
            UploadProgressStatusText = "upload_progress".Translate();
            UploadSucceededStatusText = "upload_succeeded".Translate();
            UploadFailedStatusText = "upload_failed".Translate();
        }
    }
}
