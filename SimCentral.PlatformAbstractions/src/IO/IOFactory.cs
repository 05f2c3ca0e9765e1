using System.IO;
using SimCentral.PlatformAbstractions.Interfaces.IO;

namespace SimCentral.PlatformAbstractions.IO
{
    public class IOFactory : IIOFactory
    {
        public Stream OpenFile(string path, FileMode mode, FileAccess access, FileShare share) => new FileStream(path, mode, access, share);
    }
}
