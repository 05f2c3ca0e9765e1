/*
 * File access operations: read a file's whole text, and check its access permission.
 */
namespace SimCentral.Client.Migration.Interfaces
{
    public interface IFileSystem
    {
        string ReadAllText(string filePath);
        bool CheckFilePermission(string filePath);
    }
}
