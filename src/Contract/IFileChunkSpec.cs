/*
 * Describes one chunk of an upload: its inclusive byte range and chunk directory.
 */
namespace Welronix.AspNetCore.FileTransfer.Contract
{
    public interface IFileChunkSpec : IFileSpec
    {
        long Start { get; }

        long End { get; }

        string ChunkDirName { get; }

        string ChunkDirPath { get; }
    }
}
