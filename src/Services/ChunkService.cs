/*
 * Checks whether the chunk files in a chunk directory exactly tile a file of the declared size,
 * then joins them into one output file. ChunksComplete parses each file's name as an inclusive
 * byte range, checks the file's length against it, and returns the files sorted by name length and
 * then name. MergeChunks appends those files in array order, so callers pass the array that
 * ChunksComplete produced.
 */
using Welronix.AspNetCore.FileTransfer.Contract;
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace Welronix.AspNetCore.FileTransfer.Services
{
    public static class ChunkService
    {
        private const string ChunkNamePrefix = "Chunk-";

        public static bool ChunksComplete(IFileChunkSpec file, out FileInfo[] chunkFiles)
        {
            var dir = new DirectoryInfo(file.ChunkDirPath);
            // chunkFiles is assigned before any early return, so callers always get the
            // directory's files, even when the check fails.
            chunkFiles = dir
                .GetFiles()
                .OrderBy(x => x.Name.Length)
                .ThenBy(x => x.Name)
                .ToArray();

            // When no chunk has been stored yet,
            // the file is valid only when it is also empty.
            if (chunkFiles.Length == 0)
            {
                return file.Size == 0;
            }

            // Any file whose name fails to parse or whose length differs from its range makes the
            // whole set incomplete.
            var parts = new (long start, long end)[chunkFiles.Length];
            for (int i = 0; i < chunkFiles.Length; i++)
            {
                var chunkFile = chunkFiles[i];
                // Ranges are inclusive: "Chunk-10-19" must hold exactly 19 - 10 + 1 = 10 bytes.
                if (!TryParseChunkName(chunkFile.Name, out long start, out long end) ||
                    chunkFile.Length != end - start + 1)
                {
                    return false;
                }
                parts[i] = (start, end);
            }

            // Walks ranges by start, and each one must begin right after the previous end. With
            // Size 20, ranges 0-9 and 10-19 move expectedStart 0 → 10 → 20, giving true. A gap or
            // an overlap returns false.
            long expectedStart = 0;
            foreach (var part in parts.OrderBy(r => r.start))
            {
                if (part.start != expectedStart)
                {
                    return false;
                }
                expectedStart = part.end + 1;
            }

            return expectedStart == file.Size;
        }

        private static bool TryParseChunkName(string name, out long start, out long end)
        {
            start = 0;
            end = 0;

            if (!name.StartsWith(ChunkNamePrefix, StringComparison.Ordinal))
            {
                return false;
            }

            // Splitting on '-' leaves exactly two parts for a valid name, so "Chunk-0-9" gives "0"
            // and "9".
            string[] parts = name.Substring(ChunkNamePrefix.Length).Split(new[] { '-' });
            // NumberStyles.None rejects signs and whitespace. The round-trip check rejects leading
            // zeros such as "01", so each range has a single valid name.
            return parts.Length == 2 &&
                long.TryParse(parts[0], NumberStyles.None, CultureInfo.InvariantCulture, out start) &&
                long.TryParse(parts[1], NumberStyles.None, CultureInfo.InvariantCulture, out end) &&
                start.ToString(CultureInfo.InvariantCulture) == parts[0] &&
                end.ToString(CultureInfo.InvariantCulture) == parts[1] &&
                end >= start;
        }

        public static async Task MergeChunks(FileInfo[] chunkFiles, string filePath)
        {
            // Deleting first makes Append start from an empty file, not extend an old one.
            if (File.Exists(filePath))
                File.Delete(filePath);


            using (var outFile = new FileStream(filePath, FileMode.Append))
            {
                foreach (var chunkFile in chunkFiles)
                {
                    // Each chunk's length is also its buffer size, so it is copied in one buffered
                    // pass.
                    var length = (int)chunkFile.Length;

                    // The following stream usage intends to solve a sharing problem

                    using (var chunkFileStream = new FileStream(
                        chunkFile.FullName,
                        FileMode.Open,
                        FileAccess.ReadWrite,
                        FileShare.ReadWrite,
                        bufferSize: length))
                    {
                        await chunkFileStream.CopyToAsync(outFile, length);
                    }
                }
            }
        }
    }
}
