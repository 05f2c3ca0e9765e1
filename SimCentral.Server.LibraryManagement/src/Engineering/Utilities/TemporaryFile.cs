using System;
using System.IO;

namespace SimCentral.Server.LibraryManagement.Engineering.Utilities
{
    /// <summary>
    /// Used to create a temporary and delete temporary when it goes out of scope.
    /// </summary>
    /// <remarks>
    /// Create these objects in a using block and they will delete themselves when their
    /// scope ends. This possibly prevents left over clutter on disk from the 
    /// processing that occurs.
    /// </remarks>
    public sealed class TemporaryFile : IDisposable
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TemporaryFile"/> class.
        /// </summary>
        public TemporaryFile()
            : this(Path.GetTempPath())
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TemporaryFile"/> class.
        /// </summary>
        /// <param name="directory">
        /// The directory in which to place the temporary file.
        /// </param>
        private TemporaryFile(string directory)
        {
            // A random name in the chosen directory; the file is created empty straight away.
            this.Create(Path.Combine(directory, System.IO.Path.GetRandomFileName()));
        }

        /// <summary>
        /// Finalizes an instance of the <see cref="TemporaryFile"/> class.
        /// </summary>
        ~TemporaryFile()
        {
            // The finalizer deletes the file if Dispose was never called.
            this.Delete();
        }

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources.
        /// </summary>
        public void Dispose()
        {
            // Delete clears FilePath, so calling Dispose again does nothing.
            this.Delete();
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Gets the path to the temporary file.
        /// </summary>
        public string FilePath { get; private set; }

        /// <summary>
        /// Creates the file.
        /// </summary>
        /// <param name="path">The full path where the file will be located.</param>
        private void Create(string path)
        {
            this.FilePath = path;
            // The handle is closed at once so that other code can open the file by its path.
            using (File.Create(this.FilePath))
            {
            }
        }

        /// <summary>
        /// Deletes the file.
        /// </summary>
        private void Delete()
        {
            // A null path means the file has already been deleted.
            if (this.FilePath == null)
            {
                return;
            }

            File.Delete(this.FilePath);
            this.FilePath = null;
        }
    }
}
