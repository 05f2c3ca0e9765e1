/*
 * Converts between byte arrays and a text form: WriteContent gzip-compresses then Base64-encodes,
 * and ReadContent undoes both steps in reverse order. The compression helpers work on in-memory
 * streams, and two comparison overloads check byte sequences for equality, treating null as never
 * equal.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace Ixvoto.Utilities
{
    public static class RtfZipFormatUtilities
    {
        public static byte[] ReadContent(string content)
        {
            // Base64 is undone first because the gzip output is what was encoded; malformed text
            // throws FormatException.
            var deserialized = Base64Decode(content);
            var deflated = Decompress(deserialized);
            return deflated;
        }

        public static string WriteContent(byte[] data)
        {
            var deflated = Compress(data);
            var serialized = Base64Encode(deflated);
            return serialized;
        }

        public static byte[] Compress(byte[] data)
        {
            MemoryStream? ms = null;
            try
            {
                ms = new MemoryStream();
                using GZipStream zipStream = new GZipStream(ms, CompressionMode.Compress);
                zipStream.Write(data, 0, data.Length);
                // Closing the gzip stream writes its final block and footer into ms, so it must
                // happen before ToArray or the result would be truncated; ToArray still works on
                // the closed MemoryStream.
                zipStream.Close();

                var deflated = ms.ToArray();
                return deflated;
            }
            finally
            {
                ms?.Dispose();
            }
        }

        public static byte[] Decompress(byte[] data)
        {
            MemoryStream? ms = null;
            try
            {
                 ms = new MemoryStream(data);
                // Input that is not gzip data makes the decompressing stream throw
                // InvalidDataException.
                ReadBytesFromStream(ms, out var bytes);
                return bytes;
            }
            finally
            {
                ms?.Dispose();
            }
        }

        private static byte[] Base64Decode(string encodedData)
        {
            var result = Convert.FromBase64String(encodedData);
            return result;
        }

        private static string Base64Encode(byte[] data)
        {
            var result = Convert.ToBase64String(data);
            return result;
        }

        private static void ReadBytesFromStream(Stream compressedStream, out byte[] bytes)
        {
            GZipStream? archiveStream = null;
            try
            {
                archiveStream = new GZipStream(compressedStream, CompressionMode.Decompress);
                using (var uncompressedStream = new MemoryStream())
                {
                    // Decompressed bytes are copied in 4096-byte chunks until Read returns 0,
                    // which marks the end of the data.
                    var bufferSize = 4096;
                    var buffer = new byte[bufferSize];
                    int bytesRead;
                    while ((bytesRead = archiveStream.Read(buffer, 0, buffer.Length)) > 0)

                    {
                        uncompressedStream.Write(buffer, 0, bytesRead);
                    }
                    bytes = uncompressedStream.ToArray();
                }
            }
            finally
            {
                // Closing the GZipStream also closes compressedStream, so the caller's later
                // Dispose of it has nothing left to do.
                archiveStream?.Close();
            }
        }

        /// <summary>
        /// Null on either side gives false, even when both are null.
        /// </summary>
        public static bool CompareByteArrays(IEnumerable<byte>? first, IEnumerable<byte>? second)
        {
            return first != null && second != null && first.SequenceEqual(second);
        }

        public static bool CompareByteArrays(byte[]? first, byte[]? second)
        {
            if (first is null || second is null)
            {
                return false;
            }

            // The same array instance is equal without a scan; otherwise differing lengths return
            // false before any element is compared.
            if (first == second)
            {
                return true;
            }

            return first.Length == second.Length && ((IEnumerable<byte>)first).SequenceEqual(second);
        }
    }
}
