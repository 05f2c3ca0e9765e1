/*
 * Publishes this web host's process id, web URL and gRPC URL as an indented JSON port file, and
 * holds the file open until it is deleted. WritePortFile refuses to overwrite a file that
 * IsPortDataActive reports as held by a live owner; otherwise it fills in its own properties and
 * writes them. DeletePortFile releases the held stream and removes the file. Failures come back as
 * a Result with the exception rather than being thrown.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text.Json;

namespace SimCentral.Rts.Shared.Port
{
    public class RtsWebHostConnectionInfoPortFile : RtsWebHostConnectionInfo
    {
        private readonly string portFilePath;
        private StreamWriter portStreamWriter = null;

        public enum Result
        {
            Unknown = 0,
            Success = 1,
            FileInUse = 2,
            WriteError = 3,
            DeleteError = 4
        }

        public RtsWebHostConnectionInfoPortFile(string portFilePath)
        {
            this.portFilePath = portFilePath;
        }

        public (Result, Exception) WritePortFile(string webUrl, string grpcUrl)
        {
            try
            {
                // On Windows this is also true when this same instance already holds the file,
                // since its writer allows only reading.
                if (this.IsPortDataActive())
                {
                    return (Result.FileInUse, null);
                }

                ProcessId = Process.GetCurrentProcess().Id;
                WebUrl = webUrl;
                GrpcUrl = grpcUrl;

                var directoryPath = Path.GetDirectoryName(this.portFilePath);
                if (!Directory.Exists(directoryPath))
                {
                    Directory.CreateDirectory(directoryPath);
                }

                // The stream is kept open with only read sharing, so on Windows other processes
                // cannot open the file for writing while this host runs.
                this.portStreamWriter = new StreamWriter(new FileStream(portFilePath, FileMode.Create, FileAccess.Write, FileShare.Read));
                // Serializes this object's public properties, including the inherited port,
                // process and shutdown fields, but not the private path or writer.
                var jsonString = JsonSerializer.Serialize(this, new JsonSerializerOptions() { WriteIndented = true });
                this.portStreamWriter.Write(jsonString);
                this.portStreamWriter.Flush();
                return (Result.Success, null);
            }
            catch (Exception ex)
            {
                this.portStreamWriter?.Dispose();
                this.portStreamWriter = null;
                return (Result.WriteError, ex);
            }
        }

        public (Result, Exception) DeletePortFile()
        {
            try
            {
                // A missing file counts as success, so deleting twice does not report an error.
                if (!File.Exists(this.portFilePath))
                {
                    return (Result.Success, null);
                }

                // This instance's own handle is released first, because its sharing mode does not
                // allow the file to be deleted while it is open.
                this.portStreamWriter?.Dispose();
                this.portStreamWriter = null;
                File.Delete(this.portFilePath);
                return (Result.Success, null);
            }
            catch (Exception ex)
            {
                return (Result.DeleteError, ex);
            }
        }

        /// <summary>
        /// True only when the file exists and cannot be opened for writing, which is taken to mean
        /// another process is holding it. Elsewhere than on Windows file sharing does not lock out
        /// other processes, so there it is true while the process the file names is running.
        /// </summary>
        public bool IsPortDataActive()
        {
            if (!File.Exists(this.portFilePath))
            {
                return false;
            }
            if (Environment.OSVersion.Platform != PlatformID.Win32NT)
            {
                try
                {
                    using var reader = new StreamReader(new FileStream(this.portFilePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite));
                    // A file with no valid process id gives a null process and false; an id with
                    // no running process makes GetProcessById throw ArgumentException, which also
                    // gives false.
                    Process recorded = JsonSerializer.Deserialize<RtsWebHostConnectionInfo>(reader.ReadToEnd())?.GetProcess();
                    return recorded != null && !recorded.HasExited;
                }
                catch (Exception e) when (e is IOException || e is ArgumentException || e is InvalidOperationException || e is JsonException)
                {
                    return false;
                }
            }
            try
            {
                // Opening for writing fails while another handle without write sharing is open.
                // Any IOException here, not only a sharing one, counts as active.
                using var fs = new FileStream(this.portFilePath, FileMode.Open, FileAccess.Write, FileShare.Read);
                return false;
            }
            catch (IOException)
            {
                return true;
            }
        }
    }
}
