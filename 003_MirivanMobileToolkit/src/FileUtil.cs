/*
 * Ensures a file has an extension: a file that already has one is returned as is, otherwise a
 * renamed copy goes to the temporary directory.
 */
using System;
using System.IO;

namespace Mirivan.Mobile.Toolkit
{
    public static class FileUtil
    {
        public static string CreateTemporaryFileWithExtension(string fromFile, string withExtension)
        {
            if (!File.Exists(fromFile)) {
                throw new InvalidOperationException(string.Format("The file {0} does not exists.", fromFile));
            }

            // A file with any extension is returned unchanged, even if withExtension differs.
            var destFile = fromFile;

            // If extension does not exist, force the one given by the result.
            if (string.IsNullOrWhiteSpace(System.IO.Path.GetExtension(fromFile))) {
                // For /x/photo and jpg this gives photo.jpg in the temporary directory; an
                // existing file of that name is deleted first, because File.Copy without overwrite
                // fails.
                var destFileName = System.IO.Path.ChangeExtension(System.IO.Path.GetFileName(fromFile), withExtension);
                var destFilePath = System.IO.Path.Combine(MobileDirectory.AppTemporaryDirectory, destFileName);
                if (File.Exists(destFilePath)) File.Delete(destFilePath);
                File.Copy(fromFile, destFilePath);
                destFile = destFilePath;
            }

            return destFile;
        }
    }
}
