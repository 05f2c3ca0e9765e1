using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using SimCentral.Server.Repository.Interfaces;

namespace SimCentral.Server.Repository
{
    /// <summary>
    /// A store of named files in one folder (a rooted name is taken as it is). The folder is made on
    /// the first save.
    /// </summary>
    public class FolderFileIo : ISimCentralFileIO
    {
        private readonly string folder;

        public FolderFileIo(string folder)
        {
            this.folder = folder;
        }

        private string PathOf(string name)
        {
            return Path.Combine(this.folder, name);
        }

        public Task<Stream> LoadAsStreamAsync(string name)
        {
            string path = this.PathOf(name);
            return Task.FromResult<Stream>(File.Exists(path) ? new MemoryStream(File.ReadAllBytes(path)) : null);
        }

        public Task<byte[]> LoadAsBytesAsync(string name)
        {
            return Task.FromResult(File.ReadAllBytes(this.PathOf(name)));
        }

        public Task SaveAsync(string name, Stream stream, string data)
        {
            string path = this.PathOf(name);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            if (stream == null)
            {
                File.WriteAllText(path, data);
            }
            else
            {
                using (var file = File.Create(path))
                {
                    stream.CopyTo(file);
                }
            }

            return Task.CompletedTask;
        }

        public Task<bool> ExistsAsync(string name)
        {
            return Task.FromResult(File.Exists(this.PathOf(name)));
        }

        public Task DeleteAsync(string name)
        {
            File.Delete(this.PathOf(name));
            return Task.CompletedTask;
        }

        public Task<IList<string>> ListAsync(string searchPattern)
        {
            IList<string> names = Directory.Exists(this.folder)
                ? Directory.GetFiles(this.folder, searchPattern).Select(Path.GetFileName).ToList()
                : new List<string>();
            return Task.FromResult(names);
        }
    }

    /// <summary>
    /// The stores the library and resource repositories import: libraries in the repository's
    /// library folder, the user's own resources (CustomUOMSlates, CustomRoles, CustomFilters) in its
    /// custom folder, and the default resources (UOMSlates, VariableTypes, UserRoles, Filters) in the
    /// Resources folder beside this assembly.
    /// </summary>
    public class RepositoryFileIoExports
    {
        private readonly IRepositoryEnvironment environment;

        [ImportingConstructor]
        public RepositoryFileIoExports(IRepositoryEnvironment environment)
        {
            this.environment = environment;
        }

        [Export("LibRepositoryIo", typeof(ISimCentralFileIO))]
        public ISimCentralFileIO LibraryIo => new FolderFileIo(this.environment.LibraryDirectory);

        [Export("CusResourceIo", typeof(ISimCentralFileIO))]
        public ISimCentralFileIO CustomResourceIo => new FolderFileIo(this.environment.CustomTypeDirectory);

        [Export("DefResourceIo", typeof(ISimCentralFileIO))]
        public ISimCentralFileIO DefaultResourceIo =>
            new FolderFileIo(Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "Resources"));
    }
}
