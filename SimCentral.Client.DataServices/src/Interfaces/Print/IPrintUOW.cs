/*
 * Writes page settings, one method per setting, each taking a sub-flowsheet name and the new
 * value; the five settings match those IPrintInfo exposes.
 */
namespace SimCentral.Client.DataServices.Interfaces.Print
{
    public interface IPrintUOW
    {
        void UpdatePageBreak(string subFlowsheetName, bool value);

        void UpdatePageSize(string subFlowsheetName, string value);

        void UpdatePageOrientation(string subFlowsheetName, bool value);

        void UpdatePageScale(string subFlowsheetName, double value);

        void UpdateSingleOrMultiplePage(string subFlowsheetName, bool value);
    }
}
