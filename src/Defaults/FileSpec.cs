/*
 * Holds a whole-file upload's names and size and builds its paths from TargetFileDir, which must
 * be set before either path is read. By default the upload stream is written straight to the final
 * file, so StreamOutputPath and OutputFilePath match. Subclasses override StreamOutputPath to send
 * bytes elsewhere, such as per-chunk files.
 */
using Welronix.AspNetCore.FileTransfer.Contract;
using System;
using System.IO;

namespace Welronix.AspNetCore.FileTransfer.Defaults
{
    public class FileSpec : IFileSpec
    {
        public string Name { get; set; }

        public long Size { get; set; }

        public string TrustedFileNameForDisplay { get; set; }

        public string TrustedFileNameForFileStorage { get; set; }

        /// <summary>
        /// Virtual so chunked uploads can write each part to its own file while OutputFilePath
        /// still names the merged result.
        /// </summary>
        public virtual string StreamOutputPath()
        {
            return Path.Combine(TargetFileDir,
                                TrustedFileNameForFileStorage);
        }


        public string TargetFileDir { get; set; }

        public string OutputFilePath
        {
            get
            {
                // Uses the storage name rather than the display name, so the file on disk takes
                // the name meant for storage.
                return Path.Combine(
                        TargetFileDir,
                        TrustedFileNameForFileStorage);
            }
        }

        [Obsolete("It is not necessary to use this field.")]
        public bool IsReady
        {
            get; set;
        }
    }
}
