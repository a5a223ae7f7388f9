/*
 * Sends each chunk's bytes to its own file inside a per-upload chunk directory, named with the
 * same "Chunk-start-end" pattern that ChunkService parses to check completeness and merge.
 */
using Welronix.AspNetCore.FileTransfer.Contract;
using System.IO;

namespace Welronix.AspNetCore.FileTransfer.Defaults
{
    public class FileChunkSpec : FileSpec, IFileChunkSpec
    {
        public long Start { get; set; }

        public long End { get; set; }


        public string ChunkDirName { get; set; }

        public string ChunkDirPath
        {
            get
            {
                // This is the directory ChunksComplete scans, so it must hold only this upload's
                // chunk files.
                return Path.Combine(TargetFileDir, ChunkDirName);
            }
        }

        public override string StreamOutputPath()
        {
            // For example, Start 0 and End 9 give "Chunk-0-9" under TargetFileDir/ChunkDirName.
            return Path.Combine(TargetFileDir, ChunkDirName,
                               string.Concat("Chunk-", Start, "-", End));
        }
    }
}
