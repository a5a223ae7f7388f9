/*
 * Holds a file's unique name and an optional creation date.
 */
using System;

namespace Welronix.AspNetCore.FileTransfer.Contracts
{
    public class FileInfoRequest
    {
        public string UniqueName { get; set; }

        public DateTime? CreationDate { get; set; }
    }
}
