/*
 * Loads Library elements of a simulation file into the simulation's existing "Models" library,
 * then validates and compiles its models and sends the collected findings to the session service.
 * LoadLibrary calls CreateSimulationLibraryFromXml once for each Library child inside a timing
 * block named after the simulation. Each pass loads into the same library object instead of
 * creating a new one.
 */
using System.Collections.Generic;
using System.Xml.Linq;
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Server.LibraryManagement.Engineering;
using SimCentral.Server.LibraryManagement.Engineering.Models;
using SimCentral.Server.LibraryManagement.Engineering.Visitors;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Interfaces;
using SimCentral.Server.SimulationBuilding.Managers;
using Ixvoto.Utilities;
using static Ixvoto.Utilities.Logging.LogUtilities;

namespace SimCentral.Server.SimulationBuilding.Engineering.Simulations.SimulationBuilder
{
    public class SimulationLibraryLoader : ISimulationLibraryLoader
    {
        private static readonly XNamespace Namespace = NxgFileConstants.NamespaceV2;

        public void LoadLibrary(ISimulation simulation, XElement element)
        {
            using (DiagParsing.Measure.Block(simulation.Name, "SimulationLibraryLoader"))
            {
                foreach (var libraryElem in element.Elements(Namespace + "Library"))
                {
                    CreateSimulationLibraryFromXml(simulation, libraryElem);
                }
            }
        }


        public static Library CreateSimulationLibraryFromXml(ISimulation owner, XElement element)
        {
            // Only the local name is compared, so a Library element in any namespace passes this
            // check.
            AssertUtilities.AreEqual("Library", element.Name.LocalName);

            var library = owner.GetLibrary("Models");

            // When the simulation has no "Models" library, nothing is loaded, validated or sent,
            // and null is returned.
            if (library == null)
                return null;

            LoadFromXmlVisitor.LoadFrom(library, element);

            //we need to compile the library pass 1, otherwise we can get inheritance issue later
            var wip = new WorkInProgress();
            // The set is passed first to the fluid type check and then to
            // ModelManager.ValidateModels. Both use the same wip, so their findings travel in one
            // update.
            var localModelsMap = new HashSet<LmModelBase>();
            library.ValidateModelTypesUsedInFluids(null, wip, localModelsMap, true);
            ModelManager.ValidateModels(localModelsMap, wip);

            if (library.Children != null)
            {
                var lams = new List<ItemMsg>();
  
                foreach (var item in library.Children)
                {
                    // Equation checks and child-type validation both report to the shared wip
                    // that is sent below.
                    LmModelBase model = item as LmModelBase;
                    if (model != null)
                    {
                        ModelEquationMethods.CheckEquations(model.EquationDictionary, wip);
                        ModelParameterMethods.ValidateModelChildTypes(model, wip);
                        SimManager.CompileAndAnalyzeSimObject(lams, model);
                    }
                }
            }
            // The update is sent even when the library has no children, so the findings from the
            // fluid and model validation still reach the session.
            SimObject.SessionService.SendUpdate(wip);
            return library;
        }
    }
}
