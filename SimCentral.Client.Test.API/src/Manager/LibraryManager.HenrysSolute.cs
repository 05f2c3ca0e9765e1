/*
 * Sets the HenrysSolute flag on named components of a fluid type, taking the library, fluid,
 * component names, values and parameter name from a dynamic request body. The library is looked up
 * first among open simulations by name, using that simulation's custom library, and otherwise
 * among the library manager's libraries, all matched case-insensitively. Each matched component's
 * flag is pushed to the server, then the method waits on the client data access before returning
 * the per-component outcome.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using SimCentral.Client.DataServices.DataModel.Abstract;
using SimCentral.Client.DataServices.Interfaces;

namespace SimCentral.Client.Test.API.Manager
{
    public partial class LibraryManager : IHelper
    {
        public async Task<object> HenrysSolute(dynamic input)
        {
            //{
            //    body: {
            //        componentNames: [],
            //        fluidName: 'kipf',
            //        libName: 'Demo',
            //        parameterValues: [],
            //        parameterName: 'HenrysSolute'
            //    }
            //}

            string libName = input.body.libName;
            string fluidName = input.body.fluidName;
            dynamic componentNames = input.body.componentNames;
            dynamic parameterValues = input.body.parameterValues;
            string parameterName = input.body.parameterName;

            // One slot per requested component; a slot stays false when its component is not found
            // or the parameter name is not HenrysSolute.
            dynamic result = new bool[componentNames.Length];

            return await Task.Run(() =>
            {
                var sim = clientDataModel.OpenSims.FirstOrDefault(s => string.Equals(s.Name, libName, StringComparison.OrdinalIgnoreCase));
                // An open simulation with the given name takes precedence over a stored library
                // with the same name.
                var library = sim == null? clientDataModel.LibraryManager.Libraries.FirstOrDefault(l => string.Equals(l.Name, libName, StringComparison.OrdinalIgnoreCase)) : ((ISimulationLibraries)sim).CustomLib;

                if (library == null)
                {
                    throw new ArgumentException("Library " + libName + " doesn't exists", "libName");
                }

                var fluid = library.FluidTypes.FirstOrDefault(f => string.Equals(f.Name, fluidName, StringComparison.OrdinalIgnoreCase));
                if (fluid == null)
                {
                    throw new ArgumentException("Library " + libName + " doesn't contain " + fluidName, "fluidName");
                }

                for (int i = 0; i < componentNames.Length; i++)
                {
                    var componentName = componentNames[i];

                    // parameterValues is read in step with componentNames, so each name pairs with
                    // the value at the same index.
                    var parameterValue = parameterValues[i];
                    var component = fluid.FluidComponents.FirstOrDefault(d => d.Name.Equals(componentName, StringComparison.OrdinalIgnoreCase));
                    if (component != null && "HenrysSolute".Equals(parameterName, StringComparison.OrdinalIgnoreCase))
                    {
                        // Only the text "true", in any case, gives true; any other value, such as
                        // "yes" or "1", gives false.
                        var value = "true".Equals(parameterValue, StringComparison.InvariantCultureIgnoreCase) ? true : false;
                        component.UpdateValueOnServer("HenrysSolute", value);
                        result[i] = true;
                    }
                }

                // sim is null here when the library came from the library manager rather than an
                // open simulation.
                Waiter.WaitForResult(
                    clientDataModel.ClientDataAccess, 
                    sim,
                    null);

                // A single requested component yields a bare bool, while several yield the whole
                // bool array.
                return result.Length > 1 ? result : result[0];
            });
        }
    }
}
