/*
 * Immutable snapshot of one file download's progress, with a derived completion fraction and a
 * finished flag.
 */
namespace Melvidex.Mobile.Contracts
{
    public class DownloadBytesProgress
    {
        public DownloadBytesProgress(string fileName, int bytesReceived, int totalBytes)
        {
            Filename = fileName;
            BytesReceived = bytesReceived;
            TotalBytes = totalBytes;
        }

        public int TotalBytes { get; private set; }
        public int BytesReceived { get; private set; }

        /// <summary>
        /// This is a fraction, not a percentage: 512 of 2048 bytes gives 0.25. Because it uses
        /// float division, a TotalBytes of 0 yields NaN or infinity instead of throwing.
        /// </summary>
        public float PercentComplete => (float)BytesReceived / TotalBytes;

        public string Filename { get; private set; }
        public bool IsFinished => BytesReceived == TotalBytes;
    }
}
