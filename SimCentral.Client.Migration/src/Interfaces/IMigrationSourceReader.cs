/*
 * Contract for checking a migration file's type and permission, then reading it as text.
 */
namespace SimCentral.Client.Migration.Interfaces
{
    public interface IMigrationSourceReader
    {
        string ConvertToString(string migrationSourcePath);

        bool SupportFileType(string fileType);

        bool CheckFilePermission(string filePath);
    }
}
