/*
 * Extension helpers that navigate a sim object's ownership tree. They look up library objects by
 * key, climb owners to the outermost model, reach the simulation's main flowsheet and strings
 * manager, resolve display units through the simulation's unit slates, and build a dotted name
 * from nested model kernels.
 */
using Ixvoto.Utilities;
using NewCode;
using SimCentral.Server.LibraryManagement.Engineering;
using SimCentral.Server.LibraryManagement.Engineering.Utilities;
using SimCentral.Server.LibraryManagement.Managers;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Engineering.Models;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.SimulationBuilding.Interfaces;

namespace SimCentral.Server.SimulationBuilding.Engineering
{
    public static class SimObjectExtension
    {
        /// <summary>
        /// Returns null both when no library is registered under the key's first name and when that
        /// library has no object for the key.
        /// </summary>
        public static ISimObject GetLibraryObject(this NameKey nameKey)
        {
            var library = LibManager.FetchLibrary(nameKey.FirstName);
            if (library == null)
            {
                return null;
            }

            if (!library.PrimaryKeyDictionary.TryGetValueFromName(nameKey, out var simObject))
            {
                return null;
            }

            return simObject; 
        }


        public static HandleKey HandleKey(this ISimObject simObject)
        {
            return new HandleKey(simObject.KeyNamespace, simObject);
        }


        /// <summary>
        /// Starting from a source sim object, this finds the nearest model that contains this object
        /// and returns the outermost model among its owning models.
        /// </summary>
        /// <param name="rootModelSimObject"></param>
        /// <returns></returns>
        public static ModelBase RootModel(this ISimObject rootModelSimObject)
        {
            // The first loop climbs owners until it finds a ModelBase, which may be the object
            // itself. The second loop keeps climbing while the owner is also a ModelBase and
            // returns the last one. A model whose owner is not a model is returned as is.
            var starting = rootModelSimObject;
            while (starting != null && !(starting is ModelBase))
            { starting = starting.Owner; }

            var startingModel = (starting as ModelBase);
      
            while (startingModel != null)
            {
                if (!(startingModel.Owner is ModelBase owningModel))
                {return startingModel;}

                startingModel = owningModel;
            }


           // This line is reached only when no ModelBase exists anywhere in the owner chain; the
           // exception message carries the top object's type.
           throw new DoesNotExecuteException("topObject.GetType() = " +  rootModelSimObject.TopObject.GetType());
        }

      
        /// <summary>
        /// Tables reach the flowsheet through their Simulation property. Every other object assumes
        /// its TopObject is an ISimulationInternal and fails with a cast exception otherwise.
        /// </summary>
        internal static IInternalFlowsheet MainFlowsheet(this ISimObject simObject)
        {
            if (simObject is ITable)
            {
             
                return (IInternalFlowsheet) ((Table) simObject).Simulation.MainIFlowsheet;
            }

            return (IInternalFlowsheet) ((ISimulationInternal) simObject.TopObject).MainIFlowsheet;
        }

        internal static IStringsManager GetStringsManager(this ISimObject simObject)
        {
            return ((ISimulation) simObject.TopObject).GetStringsManager();
        }

        public static string GetDisplayUnits(this ISimObject simObject, string varType )
        {
            var simulationObject = simObject is ISimulation simulation ? simulation : (ISimulation)simObject.Owner.TopObject;
            
            // When the current slate name is "No Slate", the internal units of the variable type
            // are returned; otherwise the units come from the slates.
            return simulationObject.CurrentSlateName== "No Slate" ?  SystemVariableTypes.GetInternalUnits(varType) : GetDisplayUnitsFromSlate(simObject, varType);
        }

        public static string GetDisplayUnitsFromSlate(this ISimObject simObject, string varType)
        {
            var simulation = simObject is ISimulation simulationObject ? simulationObject : (ISimulation)simObject.Owner.TopObject;

            // A unit-of-measure slate takes precedence over the current slate. An unknown variable
            // type yields null because TryGetValue leaves unit unset, and null is also returned
            // when neither slate exists.
            var uomSlate = simulation.GetUomSlate;

            if (uomSlate != null)
            {
                uomSlate.VariableTypes.TryGetValue(varType, out string unit);
                return unit;
            }
            else 
            {
                var slate = simulation.CurrentSlate;
                if (slate != null)
                {
                    slate.VariableTypes.TryGetValue(varType, out string unit);
                    return unit;
                }
            }
            return null;
        }

        /// <summary>
        /// Prefixes the names of enclosing ModelKernel owners with dots, but stops before the
        /// outermost kernel, whose own owner is not a kernel. For example, "T" owned by kernel
        /// "Inner", owned by kernel "Outer", owned by a non-kernel, gives "Inner.T". An object
        /// whose owner is not a kernel keeps just its own name.
        /// </summary>
        public static string FlattenName(this ISimObject callerSimObject)
        {
            var simObject = callerSimObject;
            var stringBuilder = PooledStringBuilder.GetInstance();
            stringBuilder.Builder.Append(simObject.Name);

            if (simObject.Owner is ModelKernel)
            {
                simObject = simObject.Owner;
                while (simObject.Owner is ModelKernel)
                {
                    stringBuilder.Builder.Insert(0, '.');
                    stringBuilder.Builder.Insert(0, simObject.Name);
                    simObject = simObject.Owner;
                }
            }

            return stringBuilder.ToStringAndFree();
        }




    }
}
