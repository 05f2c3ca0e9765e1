using System.IO;

namespace SimCentral.PlatformAbstractions.Interfaces.IO
{
    /// <summary>
    /// Opens files, so that file access can be replaced as a whole.
    /// </summary>
    public interface IIOFactory
    {
        Stream OpenFile(string path, FileMode mode, FileAccess access, FileShare share);
    }
}
