namespace SimCentral.Server.FrontEnd.Commands.Library
{
    using System;
    using System.IO;
    using Ixvoto.Utilities;
    using Ixvoto.Utilities.Logging;
    using LibraryManagement.Managers;
    using NextGenServices.Contract.ISimSessionService.Messages;
    using Shared;

    /// <summary>
    /// Export Library Command extends from Command.
    /// </summary>
    public class ExportLibraryCmd : Command
    {
        private readonly string exportFormat;
        private readonly string libName;

        /// <summary>
        /// Initializes a new instance of the <see cref="ExportLibraryCmd"/> class.
        /// </summary>
        /// <param name="libName">Name of the library.</param>
        /// <param name="exportFormat">The export format.</param>
        /// <param name="sessionDetail">The session detail.</param>
        /// <exception cref="System.ArgumentException">
        /// Name of the library to be exported must not be null or empty
        /// or
        /// Export format type must not be null or empty
        /// </exception>
        public ExportLibraryCmd(string libName, string exportFormat, SessionDetail sessionDetail)
            : base(sessionDetail)
        {
            try
            {
                if (string.IsNullOrEmpty(libName))
                {
                    throw new ArgumentException("Name of the library to be exported must not be null or empty");
                }

                if (string.IsNullOrEmpty(exportFormat))
                {
                    throw new ArgumentException("Export format type must not be null or empty");
                }
            }
            catch
            {
                this.Dispose();
                throw;
            }

            this.libName = libName;
            this.exportFormat = exportFormat;
        }

        /// <summary>
        /// Gets or sets the result MSG.
        /// </summary>
        /// <value>
        /// The result MSG.
        /// </value>
        public ExportLibraryMsg ResultMsg { get; set; }

        /// <summary>
        /// Executes the task.
        /// </summary>
        /// <param name="response">The response.</param>
        protected override void ExecuteTask(out IResponse response)
        {
            using (var stream = new MemoryStream())
            {
                // The library is written into the memory stream and compressed while that stream
                // is still open, because the using block disposes it afterwards.
                LibManager.ExportLibrary(this.SessionDetail.SessionId, this.libName, this.exportFormat, stream);

                this.CompressStreamAndExtractResultMsg(stream);
            }

            response = this.ResultMsg;
        }

        private void CompressStreamAndExtractResultMsg(Stream stream)
        {
            MemoryStream compressedStream = null;

            DiagnosticUtilities.LogCompressionDetailsStart("Export", "Library", "Compression", "Started");
            // The compressed stream is not disposed here, since it becomes the message payload and
            // ownership passes with it.
            DeflateCompressionUtilities.Compress(stream, out compressedStream);

            this.ResultMsg = new ExportLibraryMsg { ExportStream = compressedStream, LibName = this.libName, CommandStatus = ExportLibraryMsg.CmdStatus.Success };
        }
    }
}
