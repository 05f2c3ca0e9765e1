/*
 * Two asynchronous helper lookups, a folder path and a product version string, each with an
 * optional timeout.
 */
using System.Threading.Tasks;

namespace SimCentral.Scripting.Interface
{
  public interface IHelpersManager : IAutomationManager
  {
    Task<string> GetFolderFullPath(string folderId, string folderInfo, int timeOut = 0);

    Task<string> GetInternalProductVersion(int timeOut = 0);
  }
}
