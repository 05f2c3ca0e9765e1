/*
 * Declares slate operations: create, delete, rename, copy, and per-key updates of a unit, a string
 * or a double; rename and double updates also carry a client id.
 */
namespace SimCentral.Client.DataServices.DataAccess
{
    public interface ISlateDataAccess
    {
        void CreateSlate();

        void DeleteSlate(string name);

        void RenameSlate(string key, string slateName, string newSlateName, string clientId);

        void CopyUomSlate(string fromSlate, string toSlate);

        void UpdateSlate(string name, string variableType, string unit);

        void UpdateSlateString(string name, string key, string value);

        void UpdateSlateDoubles(string name, string key, double value, string clientId);
    }
}
