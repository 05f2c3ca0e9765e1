namespace SimCentral.Server.FrontEnd.Commands.Library
{
    using System;
    using System.Linq;
    using NextGenServices.Contract.ISimSessionService.Messages;
    using LibraryManagement.Repository;
    using Shared;

    /// <summary>
    /// Load Help Command extends from Command.
    /// </summary>
    public class LoadHelpCmd : Command
    {
        private readonly string libraryName;
        private readonly string modelName;

        /// <summary>
        /// Initializes a new instance of the <see cref="LoadHelpCmd"/> class.
        /// </summary>
        /// <param name="libraryName">Name of the library.</param>
        /// <param name="modelName">Name of the model.</param>
        /// <param name="sessionDetail">The session detail.</param>
        /// <exception cref="System.ArgumentException">
        /// Name of the help file cannot be null or empty.
        /// </exception>
        public LoadHelpCmd(string libraryName, string modelName, SessionDetail sessionDetail)
            : base(sessionDetail)
        {
            try
            {
                if (string.IsNullOrEmpty(libraryName))
                {
                    // Only the library name is required; modelName may be null or empty.
                    throw new ArgumentException("Name of the help file cannot be null or empty.");
                }
            }
            catch
            {
                this.Dispose();
                throw;
            }

            this.libraryName = libraryName;
            this.modelName = modelName;
        }

        /// <summary>
        /// Gets or sets the result MSG.
        /// </summary>
        /// <value>
        /// The result MSG.
        /// </value>
        public LoadHelpMsg ResultMsg { get; set; }

        /// <summary>
        /// Executes the task.
        /// </summary>
        /// <param name="response">The response.</param>
        protected override void ExecuteTask(out IResponse response)
        {
            var lib = SimSession.FindLibrary(this.libraryName);
            var help = new HelpRepository();
            var help1 = new HelpFile(help);
            // A null result from Load would throw on the next line.
            var loadedHelpFile = help1.Load(this.libraryName, this.modelName, lib);
            var content = loadedHelpFile.ContentBytes;

            // Null content is passed through as null instead of an empty array.
            this.ResultMsg = new LoadHelpMsg { Content = content != null ? content.ToArray() : null, LibraryName = this.libraryName, ModelName = this.modelName, CommandStatus = LoadHelpMsg.CmdStatus.Success };
            response = this.ResultMsg;
        }
    }
}
