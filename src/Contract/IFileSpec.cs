/*
 * Describes an uploaded file's names, size and target directory, and separates where incoming
 * bytes are streamed from the final output path.
 */
namespace Welronix.AspNetCore.FileTransfer.Contract
{
    public interface IFileSpec
    {
        string Name { get; }

        long Size { get; }

        string TrustedFileNameForDisplay { get; }

        string TrustedFileNameForFileStorage { get; }

        string TargetFileDir { get; set; }

        string StreamOutputPath();

        string OutputFilePath { get; }

        bool IsReady { get; set; }
    }
}
