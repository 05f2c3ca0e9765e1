using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ServiceModel;
using SimCentral.Server.LibraryManagement.Engineering;
using SimCentral.Server.LibraryManagement.Engineering.CutSets;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.LibraryManagement.Managers;
using SimCentral.Server.LibraryManagement.Repository;
using SimCentral.Server.Shared;
using NextGenServices.Contract.ISimSessionService.Messages;
using System.Linq;
using SimCentral.Server.LibraryManagement.Engineering.Visitors;
using static SimCentral.Server.LibraryManagement.Interfaces.SimulationReferenceSupport;

namespace SimCentral.Server.LibraryManagement.Engineering
{
    public class CutSetTypeManager : ILibraryTypeManager
    {
		public string UserFriendlyName { get { return "CutSet"; } }

		/// <summary>
		/// Duplication is not supported for CutSet types, so no item is returned.
		/// </summary>
		public ISimObject Duplicate(ILibrary library, ISimObject source)
		{
			// Callers receive null for every duplicate request.
			return null;
		}

		public string DefaultName { get { return "CutSet"; } }

		public void RemoveItem(ItemMsg itemMsg, ILibrary library, ISimObject item)
		{
			// removing an item may involve pfd changes, so we check models and validate them.
			ValidateCutSetsAndAssayTypes(item.PrimaryKey);
		}

		/// <summary>
		/// CutSet types require compiling of simulation libraries so that any re-establishment of assay and blend objects will happen
		/// </summary>
		/// <param name="primaryKey"></param>
		public static void CompileAndValidateModelInSimulationLibraryForCutSetTypes(PrimaryKey primaryKey)
		{
			// Each simulation library gets its own WorkInProgress, and each is sent as a separate
			// update.
			var allBuiltWorks = from simulationLib in LibManager.SimulationLibraries
								select new { library = simulationLib, work = new WorkInProgress() };

			var allWorks = from build in allBuiltWorks
						   select build.work;

			foreach(var work in allWorks)
			{
				SimObject.SessionService.SendUpdate(work);
			}
		}

		/// <summary>
		/// CutSet types require compiling of simulation libraries so that any re-establishment of assay and blend objects will happen
		/// </summary>
		/// <param name="primaryKey"></param>
		public static void ValidateModelsInLibrariesForCutSetTypes(PrimaryKey primaryKey)
		{
			// Each library file gets its own WorkInProgress, and each is sent as a separate
			// update.
			var allBuiltWorks = from libFile in LibManager.LibFiles.Values
								select new { library = libFile, work = new WorkInProgress() };

			var allWorks = from build in allBuiltWorks
						   select build.work;

			foreach (var work in allWorks)
			{
				SimObject.SessionService.SendUpdate(work);
			}
		}

		/// <summary>
        /// This validates the cut sets and the assay types, blends and fluid types that depend on a given library item.
        /// </summary>
        public void ValidateModel(ItemMsg itemMsg, ISimObject libraryItem, bool isCopyNotInstantiate)
        {
			ValidateCutSetsAndAssayTypes(libraryItem.PrimaryKey);
		}

		/// <summary>
		/// Creates a new CutSetType.
		/// </summary>
		public ISimObject Create(ILibrary library, string newName)
		{
			var cutSetType = new CutSetType(library, newName, false);

			// The icon is XAML on a 100 by 100 canvas, drawn as a black outline and grey fill.
			cutSetType.SetIcon(@"<?xml version=""1.0"" encoding=""UTF-8""?>
<Viewbox xmlns=""http://schemas.microsoft.com/winfx/2006/xaml/presentation"">
<Canvas Width=""100"" Height=""100"">
<Path Data=""M68,13h26v74h-26V13ZM63,36V8h36v84H1v-28h31v-28h31ZM63,41h-26v46h26v-46ZM32,69v18H6v-18h26Z"" Fill=""#000000"" />
<Path Data=""M94,13h-26v74h26V13ZM37,40h26v47h-26v-47ZM6,69h26v18H6v-18Z"" Fill=""#acacac"" />
</Canvas>
</Viewbox>", true);

			return cutSetType;
		}


        /// <summary>
        /// This method updates a given library item with data provided in a message.
        /// </summary>
		public void UpdateItem(UnitOfWorkMsg work, ItemMsg itemMsg, ILibrary library, ISimObject item)
        {
			// The cast throws if the item is not an ICutSetType.
			var cutSet = (ICutSetType)item;
			// If the initialTemperature changed - then let's update everything that needs to be updated for that temperature change.
			if (itemMsg.Doubles?.ContainsKey(nameof(ICutSetType.InitialTemperature)) ?? false) //if the user has changed the initial temperature value.
			{
				// Only the lowest SequenceId row starts at the initial temperature, so only that
				// row is recalculated here. First() throws if the cut set has no temperature rows,
				// so at least one row must exist.
				var temperature = cutSet.CutSetTypeTemperaturesDictionary.OrderBy(x => x.SequenceId).First();

				CutSetTypeUpdateMethods.UpdateTemperatureIncrementAndNumberOfCuts(cutSet.TemperatureCutType, temperature,
					cutSet.InitialTemperatureDisplayValue);

				//add dirty and increment revision of this object
				var itemMessage = temperature.GenerateItemMsg();
				CutSetTypeUpdateMethods.AddDirtyItemMessage(work, itemMessage);
				// The revision is raised only on an initial temperature change. A unit-only change
				// leaves it as it is.
				item.Revision++;
			}
			else if (itemMsg.Strings?.ContainsKey(nameof(ICutSetType.TemperatureUnit)) ?? false) //some display values have changed
			{
				foreach (var temperature in cutSet.CutSetTypeTemperaturesDictionary.OrderBy(x => x.SequenceId))
				{
					// Each row starts where the previous row ends. Rows must be processed in
					// SequenceId order so the previous row's end value is already updated when the
					// next row reads it.
					double lastEndTemperature = CutSetTypeUpdateMethods.GetPreviousEndTemperatureValue(cutSet, temperature);

					// A unit change always recalculates with TemperatureIncrement, whatever
					// TemperatureCutType the cut set holds.
					CutSetTypeUpdateMethods.UpdateTemperatureIncrementAndNumberOfCuts(TemperatureCutTypes.TemperatureIncrement, temperature, lastEndTemperature);

					//add dirty for below temperature item
					var itemMessage = temperature.GenerateItemMsg();
					CutSetTypeUpdateMethods.AddDirtyItemMessage(work, itemMessage);
				}
			}

			// The JSON is rebuilt after the temperature rows change, so the item message built
			// next carries the new values.
			cutSet.GenerateJSONString();

			//add dirty for the main cCutSetType
			CutSetTypeUpdateMethods.AddDirtyItemMessage(work, cutSet.GenerateItemMsg());

			// after a UpdateItem happens - we need to identify assay types and starting with the needy assay types, validate and send updates
			ValidateBlendsAndAssayTypes(item.PrimaryKey);
		}

		private static void ValidateCutSetsAndAssayTypes(PrimaryKey primaryKey)
		{
			// CutSets validationed - validate assays types and dependent blend items (if data is not properly set)
			
			ValidateModelsInLibrariesForCutSetTypes(primaryKey);
			CompileAndValidateModelInSimulationLibraryForCutSetTypes(primaryKey);
			// This runs last, after both library passes have sent their updates.
			ValidateBlendsAndAssayTypes(primaryKey);
		}

		public static void ValidateBlendsAndAssayTypes(PrimaryKey cPrimaryKey)
		{
			// One WorkInProgress collects every dirty assay, blend and fluid type, and all of them
			// go to the client in a single update.
			var work = new WorkInProgress(); //do this so that the validate can make calls back to update

			// Sets keep an item that is reached through several references from being revised and
			// sent more than once.
			var assayTypes = new HashSet<IAssayType>();
			var blends = new HashSet<IBlend>();
			var fluidTypes = new HashSet<IFluidType>();
			LibManager.GatherAssaysAndBlendsForValidationInLibraries(cPrimaryKey, assayTypes, blends, fluidTypes); //get the assay and blend items that have references back to this cutSet

			//validate each of the assayTypes - generating assay data for each assay type in the list of assays
			foreach (var assay in assayTypes)
			{
				// The revision is raised before the assay data is regenerated, so the client sees
				// the new data under a new revision.
				assay.Revision++; // we need to tell the client that items like assay types will be updated
				assay.GenerateAssayDataBasedOnValidItemMessage(); // we need to send data that has been reset so client has new assay data
				work.AddDirtyItem(assay);
			}

			//now let's do the same thing for any dependent blends
			foreach (var blend in blends)
			{
				blend.Revision++; // we need to tell the client that items like assay types will be updated
				work.AddDirtyItem(blend);
			}

			foreach (var fluid in fluidTypes)
			{
				fluid.Revision++; // we need to tell the client that items where scaling items or assay items changed like fluid bases will be updated
				work.AddDirtyItem(fluid);
			}

			// dirty items have been set so now we need to send to the client an work in progress item so that the client applies the udpatesd work in the client
			SimObject.SessionService.SendUpdate(work);
		}

		/// <summary>
		/// This method handles a library item's reference being replaced with a new item. These libraries may be using the reference.
		/// </summary>
		public void UpdateReference(ILibrary library, ISimObject child, PropagationReason reason)
		{
			// CutSet types do not have library item relationships, so we don't propagate this.
		}
	}
}
