/*
 * Reads a whole file and writes it back out as fixed-size chunk files, the way a chunked upload
 * endpoint would receive them. It reuses one FileChunkSpec, resetting its Start and End for each
 * chunk so that StreamOutputPath names that chunk's file. ChunkService then checks that the chunk
 * files cover the declared size and merges them into the spec's final output path only if they do.
 */
using Welronix.AspNetCore.FileTransfer.Defaults;
using Welronix.AspNetCore.FileTransfer.Services;
using System;
using System.IO;
using System.Threading.Tasks;

namespace Welronix.AspNetCore.FileTransfer.Example
{
    public static class Program
    {
        /// <summary>
        /// Uploads a source file in chunks as an endpoint would: usage is
        /// &lt;source file&gt; &lt;target dir&gt; [chunk size, default 1024].
        /// </summary>
        public static async Task<int> Main(string[] args)
        {
            if (args.Length < 2)
            {
                Console.Error.WriteLine("usage: <source file> <target dir> [chunk size, default 1024]");
                return 2;
            }

            byte[] source = File.ReadAllBytes(args[0]);
            int chunkSize = args.Length > 2 ? int.Parse(args[2]) : 1024;
            string name = Path.GetFileName(args[0]);

            var spec = new FileChunkSpec
            {
                Name = name,
                TrustedFileNameForFileStorage = name,
                Size = source.Length,
                TargetFileDir = args[1],
                ChunkDirName = name + ".chunks"
            };
            // The chunk directory has to exist before the loop, since File.WriteAllBytes does not
            // create missing directories.
            Directory.CreateDirectory(spec.ChunkDirPath);

            for (long start = 0; start < spec.Size; start += chunkSize)
            {
                spec.Start = start;
                // End is inclusive, so a 2500-byte file with chunk size 1024 gives the ranges
                // 0-1023, 1024-2047 and 2048-2499.
                spec.End = Math.Min(start + chunkSize, spec.Size) - 1;
                // The range operator's upper bound is exclusive, hence End + 1.
                File.WriteAllBytes(spec.StreamOutputPath(), source[(int)spec.Start..(int)(spec.End + 1)]);
            }

            if (!ChunkService.ChunksComplete(spec, out FileInfo[] chunkFiles))
            {
                Console.Error.WriteLine($"The chunks in {spec.ChunkDirPath} do not cover {spec.Size} bytes; nothing merged.");
                return 1;
            }

            await ChunkService.MergeChunks(chunkFiles, spec.OutputFilePath);
            Console.WriteLine($"Merged {chunkFiles.Length} chunks into {spec.OutputFilePath}");
            return 0;
        }
    }
}
