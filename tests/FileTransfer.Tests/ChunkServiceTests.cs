/*
 * Checks where FileChunkSpec sends streamed bytes, and that ChunkService accepts chunk files only
 * when their names and lengths cover the declared size exactly, then merges them in range order.
 * xUnit builds a new instance for each test, so every test gets its own random temporary directory
 * with the chunk subdirectory already created, and Dispose removes it recursively.
 */
using Welronix.AspNetCore.FileTransfer.Defaults;
using Welronix.AspNetCore.FileTransfer.Services;
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Xunit;

namespace Welronix.AspNetCore.FileTransfer.Tests
{
    public class ChunkServiceTests : IDisposable
    {
        private readonly FileChunkSpec spec;

        public ChunkServiceTests()
        {
            spec = new FileChunkSpec
            {
                TrustedFileNameForFileStorage = "file.bin",
                TargetFileDir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()),
                ChunkDirName = "file.bin.chunks"
            };
            Directory.CreateDirectory(spec.ChunkDirPath);
        }

        public void Dispose()
        {
            Directory.Delete(spec.TargetFileDir, true);
        }

        [Fact]
        public void WholeFileStreamsStraightToOutput()
        {
            // For a plain FileSpec, the stream path is the final file itself.
            var file = new FileSpec { TargetFileDir = "uploads", TrustedFileNameForFileStorage = "file.bin" };

            Assert.Equal(Path.Combine("uploads", "file.bin"), file.StreamOutputPath());
            Assert.Equal(file.OutputFilePath, file.StreamOutputPath());
        }

        [Fact]
        public void ChunkStreamsToChunkFileButOutputStaysFinalFile()
        {
            spec.Start = 4;
            spec.End = 7;

            Assert.Equal(Path.Combine(spec.TargetFileDir, "file.bin.chunks", "Chunk-4-7"), spec.StreamOutputPath());
            Assert.Equal(Path.Combine(spec.TargetFileDir, "file.bin"), spec.OutputFilePath);
        }

        [Fact]
        public async Task ChunksWrittenBySpecAreCompleteAndMergeInOrder()
        {
            // 25 bytes in 4-byte chunks give six full chunks and a one-byte last chunk, 24-24.
            byte[] source = Enumerable.Range(0, 25).Select(i => (byte)i).ToArray();
            spec.Size = source.Length;
            for (spec.Start = 0; spec.Start < spec.Size; spec.Start += 4)
            {
                spec.End = Math.Min(spec.Start + 4, spec.Size) - 1;
                File.WriteAllBytes(spec.StreamOutputPath(), source[(int)spec.Start..(int)(spec.End + 1)]);
            }
            // A longer stale output file makes the final comparison show that merging replaces the
            // old content rather than overwriting only a 25-byte prefix.
            File.WriteAllBytes(spec.OutputFilePath, new byte[100]);

            Assert.True(ChunkService.ChunksComplete(spec, out FileInfo[] chunkFiles));
            // Order is numeric by start, because sorting the names as text would put Chunk-12-15
            // before Chunk-4-7.
            Assert.Equal(new[] { "Chunk-0-3", "Chunk-4-7", "Chunk-8-11", "Chunk-12-15", "Chunk-16-19", "Chunk-20-23", "Chunk-24-24" },
                         chunkFiles.Select(f => f.Name));

            await ChunkService.MergeChunks(chunkFiles, spec.OutputFilePath);

            Assert.Equal(source, File.ReadAllBytes(spec.OutputFilePath));
        }

        /// <summary>
        /// Each chunk argument is written as name=length. The false cases cover a gap, an overlap,
        /// a length that disagrees with the named range, a leading zero or plus sign, a wrong
        /// prefix, a reversed range, and ranges that end short of or past the size. Having no
        /// chunks at all counts as complete only for size 0.
        /// </summary>
        [Theory]
        [InlineData(true, 0)]
        [InlineData(false, 5)]
        [InlineData(false, 10, "Chunk-0-3=4", "Chunk-5-9=5")]
        [InlineData(false, 10, "Chunk-0-5=6", "Chunk-4-9=6")]
        [InlineData(false, 10, "Chunk-0-9=9")]
        [InlineData(false, 10, "Chunk-00-9=10")]
        [InlineData(false, 10, "Chunk-+0-9=10")]
        [InlineData(false, 10, "Piece-0-9=10")]
        [InlineData(false, 5, "Chunk-0-4=5", "Chunk-5-4=0")]
        [InlineData(false, 10, "Chunk-0-8=9")]
        [InlineData(false, 10, "Chunk-0-10=11")]
        public void ChunksCompleteOnlyWhenRangesCoverSizeExactly(bool expected, long size, params string[] chunks)
        {
            spec.Size = size;
            foreach (string[] chunk in chunks.Select(c => c.Split('=')))
            {
                File.WriteAllBytes(Path.Combine(spec.ChunkDirPath, chunk[0]), new byte[int.Parse(chunk[1])]);
            }

            Assert.Equal(expected, ChunkService.ChunksComplete(spec, out _));
        }
    }
}
