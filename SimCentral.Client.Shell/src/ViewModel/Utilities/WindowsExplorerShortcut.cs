namespace SimCentral.Client.Shell.ViewModel.Utilities
{
    using System;
    using System.ComponentModel.Composition;
    using System.IO;

    /// <summary>
    /// The Windows Explorer shortcuts the shell creates at start-up (<c>ShortcutCreator</c>).
    /// </summary>
    public interface IWindowsExplorerShortcut
    {
        /// <summary>A shortcut to the folder among the user's Explorer favourites (Links).</summary>
        void CreateFavoritesShortcut(string targetFolder);

        /// <summary>A shortcut named <paramref name="name"/> in <paramref name="folder"/> to the target folder.</summary>
        void CreateFolderShortcut(string folder, string name, string targetFolder);
    }

    /// <summary>
    /// Creates the shortcuts as Windows shell links (.lnk) through the Windows Script Host's shell
    /// object; where it is missing, creating a shortcut throws.
    /// </summary>
    [Export(typeof(IWindowsExplorerShortcut))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class WindowsExplorerShortcut : IWindowsExplorerShortcut
    {
        public void CreateFavoritesShortcut(string targetFolder)
        {
            var links = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "Links");
            this.CreateFolderShortcut(links, "ZaldeLin", targetFolder);
        }

        public void CreateFolderShortcut(string folder, string name, string targetFolder)
        {
            dynamic shell = Activator.CreateInstance(Type.GetTypeFromProgID("WScript.Shell"));
            dynamic link = shell.CreateShortcut(Path.Combine(folder, name + ".lnk"));
            link.TargetPath = targetFolder;
            link.Save();
        }
    }
}
