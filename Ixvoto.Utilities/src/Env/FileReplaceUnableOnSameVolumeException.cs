using System;

namespace Ixvoto.Utilities.Env
{
    /// <summary>
    /// Exception thrown when a file cannot be replaced on the same volume.
    /// </summary>
    public class FileReplaceUnableOnSameVolumeException: Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FileReplaceUnableOnSameVolumeException"/> class.
        /// </summary>
        public FileReplaceUnableOnSameVolumeException()
        {
        }
    }
}
