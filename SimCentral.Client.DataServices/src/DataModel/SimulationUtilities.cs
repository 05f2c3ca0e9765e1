/*
 * Starts simulations on the server, either new from a template or imported from a file, and then
 * turns on the client's view panes and mode display. For an import, the file is read into a
 * compressed memory stream before it is sent.
 */
using System.IO;
using System.Threading.Tasks;
using Ixvoto.Utilities;
using SimCentral.Client.DataServices.Interfaces;

namespace SimCentral.Client.DataServices.DataModel
{
    public static class SimulationUtilities
    {
        public static void CreateSimulation(IClientDataModel clientDataModel, string templateId)
        {
            // The current operating system user name is sent as the login for the new simulation.
            string login = System.Environment.UserName;

            clientDataModel.ClientDataAccess.CreateSim(login, templateId);
            clientDataModel.Preferences.VisibleViewPanes(true);
            clientDataModel.ModeVisible = true;
            clientDataModel.IsTogglePanEnabled = false;
        }

        public static async Task<ISimulation> ImportSimulation(IClientDataModel clientDataModel, string simulationName, string importedFileName)
        {
            using (var importedFileStream = GetImportStream(importedFileName))
            {
                // A blank file name yields a null stream, so the method returns null without
                // calling the server or changing any view state.
                if (importedFileStream == null) return null;
                var result = await clientDataModel.ClientDataAccess.ImportSim(simulationName, System.Environment.UserName, importedFileStream);
        
                clientDataModel.Preferences.VisibleViewPanes(true);
                clientDataModel.ModeVisible = true;
        
                return result;
            }
        }

        public static MemoryStream GetImportStream(string importedFile)
        {
            if (string.IsNullOrWhiteSpace(importedFile)) return null;

            MemoryStream compressed;

            // open file
            using (var readFileStream = File.OpenRead(importedFile))
            {
                DiagnosticUtilities.LogCompressionDetailsStart("Import", "Simulation", "Compression", "Started");
                // The compressed data lands in a new memory stream owned by the caller, and the
                // file is closed before it is returned.
                DeflateCompressionUtilities.Compress(readFileStream, out compressed);
            }

            return compressed;
        }
    }
}
