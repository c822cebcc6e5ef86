/*
 * Creates zip archives in the app temporary directory and extracts archives into a folder, using
 * SharpZipLib. All MakeZip overloads funnel into the MakeZipAsync that takes an entry-name
 * function, which queues every file and writes the archive in one commit on a task. Unzip extracts
 * synchronously. UnzipAsync does the same work on the task pool in two passes: it first counts
 * entries, then extracts while emitting progress records. Both extraction paths pass every entry
 * path through ResolveEntryPath, which throws when a path would land outside the target folder.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Reactive;
using System.Reactive.Linq;
using System.Collections.Generic;
using System.Reactive.Subjects;

using i18nNet;

using ICSharpCode.SharpZipLib.Zip;

using ReactiveUI;

namespace Mirivan.Mobile.Toolkit
{
    /// <summary>
    /// Base progress record: a status text, a finish flag and a settable Progress value.
    /// </summary>
    public class ZipHelperProgressInformation
    {
        public string StatusLocalizedDescription { get; set; }
        public bool IsFinish { get;set; }

        public virtual float Progress { get; set; }
    }

    public class ZipHelperUnzipProgressInformation : ZipHelperProgressInformation
    {
        public string CurrentUnzippedFile { get; set; }

        public int NumberOfFiles { get; set; }

        public int UnzippedFiles { get; set; }

        /// <summary>
        /// Only the getter is overridden, so a value assigned to Progress is stored but never
        /// returned. The ratio runs from 0 to 1: 3 of 4 files gives 0.75, and zero files gives 0
        /// rather than the NaN of 0f/0f.
        /// </summary>
        public override float Progress
        {
            get
            {
                return NumberOfFiles == 0 ? 0 : (float)UnzippedFiles / (float)NumberOfFiles;
            }
        }
    }

    public static class CVZipHelper
    {
        /// <summary>
        /// Makes the zip.
        /// </summary>
        /// <returns>The zip.</returns>
        /// <param name="files">Files.</param>
        public static string MakeZip(params string[] files)
        {
            // Blocks on the task. The array converts to IEnumerable<string>, so the overload
            // chosen names each entry by its bare file name, and failures arrive wrapped in an
            // AggregateException.
            return MakeZipAsync(files).Result;
        }

        /// <summary>
        /// Makes the zip.
        /// </summary>
        /// <returns>Path of the zipped archive.</returns>
        /// <param name="files">Files.</param>
        /// <param name="entryNameFunctor">Entry name generator. Takes a file as parameter and is expected to return a string.</param>
        public static string MakeZip(IEnumerable<string> files, Func<string, string> entryNameFunctor)
        {
            // Blocks on the task; failures arrive wrapped in an AggregateException.
            return MakeZipAsync(files, entryNameFunctor).Result;
        }

        /// <summary>
        /// Makes the zip asynchronous.
        /// </summary>
        /// <returns>A Task yielding the zip file.</returns>
        /// <param name="files">Files.</param>
        public static Task<string> MakeZipAsync(IEnumerable<string> files, CancellationToken ct = default(CancellationToken))
        {
            // Path.GetFileName makes entries flat: /a/b/report.txt is stored as report.txt.
            return MakeZipAsync(files, System.IO.Path.GetFileName, ct);
        }

        /// <summary>
        /// Makes the zip asynchronous.
        /// </summary>
        /// <returns>A Task yielding the zip file.</returns>
        /// <param name="files">Files.</param>
        /// <param name="entryNameFunctor">Entry name generator. Takes a file as parameter and is expected to return a string.</param>
        public async static Task<string> MakeZipAsync(IEnumerable<string> files, Func<string, string> entryNameFunctor, 
                CancellationToken ct = default(CancellationToken))
        {
            // A new GUID gives a name of the form <guid>.zip, so each call writes a new archive
            // rather than reusing one.
            var zipFileName = Path.ChangeExtension(Guid.NewGuid().ToString(), "zip");
            var destFilePath = Path.Combine(MobileDirectory.AppTemporaryDirectory, zipFileName);

            using (var zip = ZipFile.Create(destFilePath))
            {
                // Between BeginUpdate and CommitUpdate, Add only queues entries; the files are
                // read and compressed during the commit.
                zip.BeginUpdate();
                foreach (var file in files)
                {
                    // Each entry is deflated and named by applying entryNameFunctor to the full
                    // source path.
                    zip.Add(new StaticDiskDataSource(file), entryNameFunctor(file), CompressionMethod.Deflated, true);
                }

                // StartNew only uses the token to skip a commit that has not started yet; a commit
                // under way runs to the end.
                await Task.Factory.StartNew(zip.CommitUpdate, ct).ConfigureAwait(false);
            }
            // The archive is closed by the using block before its path is returned, and the file
            // is left for the caller.
            return destFilePath;
        }

        /// <summary>
        /// Turns an entry path into a full path under inFolder, or throws. With inFolder /data/out,
        /// a/b.txt gives /data/out/a/b.txt, while ../x resolves to /data/x and throws. An empty or
        /// dot entry resolves to /data/out itself, which the second test allows.
        /// </summary>
        private static string ResolveEntryPath(string inFolder, string entryPath)
        {
            // The trailing separator is normalised to exactly one, so /data/outside fails the
            // prefix test against /data/out.
            var basePath = Path.GetFullPath(inFolder).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
            var fullPath = Path.GetFullPath(Path.Combine(basePath, entryPath));
            if (!fullPath.StartsWith(basePath, StringComparison.Ordinal) && fullPath + Path.DirectorySeparatorChar != basePath)
            {
                throw new InvalidOperationException(string.Format("The zip entry {0} points outside of {1}.", entryPath, inFolder));
            }
            return fullPath;
        }

        /// <summary>
        /// Extracts entries in archive order under inFolder, and File.Create overwrites files of
        /// the same name. Directory entries become folders.
        /// </summary>
        public static void Unzip(string zipFile, string inFolder)
        {
            using (ZipInputStream s = new ZipInputStream(File.OpenRead(zipFile)))
            {
                ZipEntry theEntry;
                while ((theEntry = s.GetNextEntry()) != null)
                {
                    if (theEntry.IsFile)
                    {
                        // Backslashes are turned into the platform separator before the path is
                        // split.
                        string filename = theEntry.Name.Replace("\\", new string(Path.DirectorySeparatorChar, 1));
                        string directoryName = Path.GetDirectoryName(filename);
                        string fileName = Path.GetFileName(filename);
                        // Directory and file name are checked together here, and the directory is
                        // checked again on its own before it is created.
                        string fullPath = ResolveEntryPath(inFolder, Path.Combine(directoryName, fileName));

                        CVLog.Debug("Dezip file : {0}", fullPath);

                        // create directory
                        if (directoryName.Length > 0)
                        {
                            Directory.CreateDirectory(ResolveEntryPath(inFolder, directoryName));
                        }

                        // An entry name ending in a separator has an empty file name, so it only
                        // gets its folder.
                        if (fileName != String.Empty)
                        {
                            using (FileStream streamWriter = File.Create(fullPath))
                            {

                                // Read returns the current entry's decompressed bytes, at most
                                // 2048 per call, and 0 at its end; a 5000-byte entry takes reads
                                // of 2048, 2048 and 904.
                                int size = 2048;
                                byte[] data = new byte[2048];
                                while (true)
                                {
                                    size = s.Read(data, 0, data.Length);
                                    if (size > 0)
                                    { 
                                        streamWriter.Write(data, 0, size);
                                    }
                                    else
                                    {
                                        break;
                                    }
                                }
                            }
                        }
                    }
                    else if (theEntry.IsDirectory)
                    {
                        Directory.CreateDirectory(ResolveEntryPath(inFolder, theEntry.Name));
                    }
                }
            }
        }

        /// <summary>
        /// The argument checks, the optional delete and the creation of inFolder run at call time,
        /// before any subscription. Extraction runs on the task pool once per connection, shared
        /// among concurrent subscribers by Publish().RefCount().
        /// </summary>
        public static IObservable<ZipHelperUnzipProgressInformation> UnzipAsync(string zipFile, string inFolder, 
                CancellationToken ct = default(CancellationToken),
                bool deleteOldInFolder = false)
        {
            zipFile.ThrowIfNullOrWhiteSpace("zipFile");
            inFolder.ThrowIfNullOrWhiteSpace("inFolder");
            if (deleteOldInFolder && Directory.Exists(inFolder)) Directory.Delete(inFolder, true);
            Directory.CreateDirectory(inFolder);

            return Observable.Create<ZipHelperUnzipProgressInformation>(observer => {
                // We do not get any estimate for number of entries by sharp zip so run through it...
                try
                {
                    ZipHelperUnzipProgressInformation progress = null;
                    int numEntries = 0;
                    int unzippedEntries = 0;
                    // This first pass reads the whole stream only to count entries, directories
                    // included. NumberOfFiles is that count, while UnzippedFiles grows only for
                    // file entries.
                    using (var s = new ZipInputStream(File.OpenRead(zipFile)))
                    {
                        ZipEntry ze;
                        try
                        {
                            while ((ze = s.GetNextEntry()) != null)
                            {
                                numEntries++;
                            }
                        }
                        catch
                        {
                            // If counting fails partway, the error is passed on through OnError
                            // and no extraction pass is attempted.
                            throw;
                        }
                    }

                    // A second stream is opened because the first was read to its end.
                    using (var s = new ZipInputStream(File.OpenRead(zipFile)))
                    {
                        // Cancellation is checked here, before each file and again once its output
                        // file exists. The OperationCanceledException reaches the outer catch and
                        // becomes OnError, and files already written stay in place.
                        ct.ThrowIfCancellationRequested();

                        ZipEntry ze;
                        while ((ze = s.GetNextEntry()) != null)
                        {
                            if (ze.IsFile)
                            {
                                ct.ThrowIfCancellationRequested();

                                string filename = ze.Name.Replace("\\", new string(Path.DirectorySeparatorChar, 1));
                                // The record is emitted before its file is written, so it counts
                                // the files already done: with three files the records read 0, 1
                                // and 2, and the final record 3. Its status is the raw
                                // unzipping_file: prefix plus the name, not passed through
                                // Translate.
                                progress = new ZipHelperUnzipProgressInformation {
                                    StatusLocalizedDescription = string.Format("unzipping_file:{0}", filename),
                                    NumberOfFiles = numEntries,
                                    UnzippedFiles = unzippedEntries,
                                    CurrentUnzippedFile = filename
                                };

                                // Give progression.
                                observer.OnNext(progress);

                                string directoryName = Path.GetDirectoryName(filename);
                                string fileName = Path.GetFileName(filename);
                                string fullPath = ResolveEntryPath(inFolder, Path.Combine(directoryName, fileName));

                                CVLog.Debug("Dezip file : {0}", fullPath);

                                // create directory
                                if (directoryName.Length > 0)
                                {
                                    Directory.CreateDirectory(ResolveEntryPath(inFolder, directoryName));
                                }

                                if (fileName != String.Empty)
                                {
                                    using (FileStream streamWriter = File.Create(fullPath))
                                    {

                                        ct.ThrowIfCancellationRequested();

                                        int size = 2048;
                                        byte[] data = new byte[2048];
                                        while (true)
                                        {
                                            size = s.Read(data, 0, data.Length);
                                            if (size > 0)
                                            { 
                                                streamWriter.Write(data, 0, size);
                                            }
                                            else
                                            {
                                                break;
                                            }
                                        }
                                    }
                                }

                                unzippedEntries++;
                            }
                            else if (ze.IsDirectory)
                            {
                                Directory.CreateDirectory(ResolveEntryPath(inFolder, ze.Name));
                            }
                        }

                        // Only this final record has IsFinish set and a translated status.
                        progress = new ZipHelperUnzipProgressInformation {
                            StatusLocalizedDescription = "unzip_succeeded".Translate(),
                            IsFinish = true,
                            NumberOfFiles = numEntries,
                            UnzippedFiles = unzippedEntries
                        };

                        observer.OnNext(progress);
                        observer.OnCompleted();
                    }
                }
                catch (Exception e)
                {
                    observer.OnError(e);
                }

                // The disposal does nothing, so unsubscribing does not stop an extraction; only
                // the token does.
                return () => {};
            }).SubscribeOn(RxApp.TaskpoolScheduler).Publish().RefCount();
        }
    }
}
