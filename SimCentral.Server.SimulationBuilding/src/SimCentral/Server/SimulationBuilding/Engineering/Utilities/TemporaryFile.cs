/*
 * Creates an empty file with a random name, by default in the system temp folder, when
 * constructed, and deletes it when disposed or, failing that, when finalized.
 */
using System;
using System.IO;

namespace SimCentral.Server.SimulationBuilding.Engineering.Utilities
{
    public sealed class TemporaryFile: IDisposable
    {
        public string FilePath { get; private set; }

        public TemporaryFile() : this(Path.GetTempPath()) { }

        TemporaryFile(string directory)
        {
            Create(Path.Combine(directory,Path.GetRandomFileName()));
        }

        ~TemporaryFile() // finalizer 
        {
            this.Delete();
        }

        public void Dispose()
        {
            this.Delete();
            GC.SuppressFinalize(this); // remove the object from the finalization queue
        }

        void Create(string path)
        {
            FilePath = path;
            // The using block closes the stream at once, so the file exists empty and is not held
            // open.
            using (File.Create(FilePath))
            {
            }
        }

        /// <summary>
        /// FilePath becomes null after the first delete, so later calls from Dispose or the
        /// finalizer do nothing.
        /// </summary>
        void Delete()
        {
            if (FilePath == null)
            {
                return;
            }
            File.Delete(FilePath);
            FilePath = null;
        }
    }
}
