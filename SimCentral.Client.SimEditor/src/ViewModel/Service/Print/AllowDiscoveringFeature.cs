/*
 * Declares an empty class tagged with the "Canvas+Export" feature name, which ExportAndPrint also
 * checks to enable its export command.
 */
using Ixvoto.Utilities.DependencyContainer;

namespace SimCentral.Client.SimEditor.ViewModel.Service.Print
{
    [SimCentralFeature("Canvas+Export")]
    public class AllowDiscoveringFeature
    {
    }
}
