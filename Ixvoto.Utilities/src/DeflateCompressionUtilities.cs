using System.IO;
using System.IO.Compression;

namespace Ixvoto.Utilities
{
    /// <summary>
    /// Deflate compression of the streams client and server exchange (exported and imported
    /// simulations and libraries).
    /// </summary>
    public static class DeflateCompressionUtilities
    {
        /// <summary>
        /// Compresses the input (from its start, when it can seek: the server's exports hand in the stream they have
        /// just written) into a new stream, positioned at its start.
        /// </summary>
        public static void Compress(Stream input, out MemoryStream compressed)
        {
            if (input.CanSeek)
            {
                input.Position = 0;
            }

            compressed = new MemoryStream();
            using (var deflate = new DeflateStream(compressed, CompressionLevel.Optimal, true))
            {
                input.CopyTo(deflate);
            }

            compressed.Position = 0;
        }

        /// <summary>
        /// A stream that reads the input decompressed (from its start, when it can seek).
        /// </summary>
        public static DeflateStream Decompress(Stream input)
        {
            if (input.CanSeek)
            {
                input.Position = 0;
            }

            return new DeflateStream(input, CompressionMode.Decompress);
        }

        /// <summary>
        /// Decompresses the input (from its start, when it can seek) into a new stream, positioned
        /// at its start; the input stays open.
        /// </summary>
        public static void Decompress(Stream input, out MemoryStream decompressed)
        {
            if (input.CanSeek)
            {
                input.Position = 0;
            }

            decompressed = new MemoryStream();
            using (var deflate = new DeflateStream(input, CompressionMode.Decompress, true))
            {
                deflate.CopyTo(decompressed);
            }

            decompressed.Position = 0;
        }
    }
}
