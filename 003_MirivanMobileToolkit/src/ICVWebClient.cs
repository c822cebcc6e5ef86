/*
 * Contract for HTTP file transfers that report progress through observables, with optional
 * cancellation and background execution.
 */
using System;
using System.Threading;
using System.Collections.Generic;

namespace Mirivan.Mobile.Toolkit 
{
    public interface ICVWebClient
    {   
        /// <summary>
        /// Takes extra HTTP headers as name-value pairs.
        /// </summary>
        void SetAdditionnalHttpHeaders(Dictionary<string, string> headers);
        /// <summary>
        /// Uploads default to POST. The token cancels the transfer, and inBackground requests
        /// background execution.
        /// </summary>
        IObservable<CVWebClientProgressInformation> UploadFile(Uri uri, string filePath, 
                                                                  CancellationToken token = new CancellationToken(),
                                                                  string method = "POST", bool inBackground = false);

        /// <summary>
        /// Downloads default to GET, write to toFilePath and report download-specific progress.
        /// </summary>
        IObservable<CVWebClientDownloadProgressInformation> DownloadFile(Uri uri, string toFilePath, 
                                                                    CancellationToken token = new CancellationToken(),
                                                                    string method = "GET", bool inBackground = false);
    }
}
