/*
 * Reports a stored file's state (none, complete or partial) with its end range, size, creation
 * date and an MD5 string.
 */
using System;

namespace Welronix.AspNetCore.FileTransfer.Contracts
{
    public class FileInfoResponse
    {
        public enum FileState
        {
            None = 0,

            Complete = 1,

            Partial = 2
        }

        public long EndRange { get; set; }

        public FileState State { get; set; }

        public DateTime? CreationDate { get; set; }

        public long Size { get; set; }

        public string Md5 { get; set; }
    }
}
