using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Server.LibraryManagement.Managers;
using SimCentral.Server.SimulationBuilding.Engineering.Logs;
using SimCentral.Server.SimulationBuilding.Engineering.Scenarios;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations.SolveWorkflow;
using SimCentral.Server.SimulationBuilding.Engineering.Visitors;
using SimCentral.Server.SimulationBuilding.Interfaces;
using SimCentral.Server.SimulationBuilding.Managers;
using SimCentral.Server.Shared;
using static SimCentral.Server.Shared.SimObject;
using SimCentral.Server.Solver.Interfaces;
using SolutionEngine;
using Ixvoto.RuleEngine;
using Ixvoto.RuleEngine.RulesFramework;
using Ixvoto.Utilities;
using Ixvoto.Utilities.Messaging;
using Ixvoto.Utilities.Saving;
using NewCode;
using SimCentral.Server.SimulationBuilding.Engineering.Model;

namespace SimCentral.Server.SimulationBuilding.Engineering
{
   /// <summary>
   /// This class is used as supporting class for Simulation class providing services to initialize various services/extensions and also helper methods to support Simulation class. 
   /// </summary>
   public static class SimulationExtension
   {
      private static readonly JsonUtil JsonUtil = new JsonUtil();

      private static readonly object ExtensionAccesorLocker = new object();

      public static readonly IReadOnlyDictionary<ItemTypes, IItemTypeNamingRule> ItemTypeNamingRules =
         new Dictionary<ItemTypes, IItemTypeNamingRule>
         {
            { ItemTypes.Scenario, new ScenarioNamingRule() },
            { ItemTypes.OptimizationSet, new OptimizationSetNamingRule() },
            { ItemTypes.TagCollections, new TagCollectionNamingRule() },
            { ItemTypes.CaseStudy, new CaseStudyNamingRule() }
         };

      /// <summary>
      /// Starts probing at suffix 1 and returns the first "{prefix} {n}" not taken, compared
      /// case-insensitively. A null collection gives "{prefix} 1" without a search; an empty one
      /// gives the same after one pass.
      /// </summary>
      public static string GetUniqueNameBasedOnName(this ISimObject owner, IReadOnlyList<ISimObject> collection, string namePrefix)
      {
         var uniqueName = Ixvoto.Utilities.StringUtilities.FormatWith("{0} 1", namePrefix);
         if (collection == null)
         {
            return uniqueName;
         }

         var i = 0;
         string strOut;
         // The loop only ends once a free suffix is found. With "Mixer 1" and "mixer 2" taken,
         // prefix "Mixer" yields "Mixer 3".
         do
         {
            i++;
            uniqueName = Ixvoto.Utilities.StringUtilities.FormatWith("{0} {1}", namePrefix, i);
            var found = false;
            strOut = string.Empty;
            // ReSharper disable once LoopCanBePartlyConvertedToQuery
            // ReSharper disable once ForeachCanBePartlyConvertedToQueryUsingAnotherGetEnumerator
            foreach (var item in collection)
            {
               found = item.Name.Equals(uniqueName, StringComparison.OrdinalIgnoreCase);
               if (found)
               {
                  break;
               }
            }

            if (!found)
            {
               strOut = uniqueName;
            }

         } while (strOut == string.Empty);

         return strOut;
      }

      public static void RenameValidation(this ISimulation simulation, IEnumerable<ISimObject> collection, string oldName, string newName)
      {
         // The existing item is matched on trimmed names with a case-sensitive comparison, while
         // the duplicate check below ignores case.
         var existing = collection.FirstOrDefault(item => item.Name.Trim().Equals(oldName.Trim()));
         // An empty name is refused only for item types listed in ItemTypeNamingRules whose rule
         // forbids it. Other types, or a name that matches no item, pass this check.
         if (string.IsNullOrWhiteSpace(newName) && existing != null
             && ItemTypeNamingRules.TryGetValue(existing.ItemType, out var itemTypeNamingRule) && !itemTypeNamingRule.CanBeEmpty)
         {
            throw new RulesValidationException(Ixvoto.Utilities.StringUtilities.FormatWith("{0} name cannot be empty", itemTypeNamingRule.FriendlyName));
         }

         // An unchanged name skips the duplicate and naming-rule checks. The comparison is exact,
         // so a change in case alone is still validated.
         if (oldName.Equals(newName)) return;
         ValidateNameRule2(simulation.SimManager.NamingRuleFactory, collection, existing, newName);
      }


      /// <summary>
      /// Returns the the LogManager, the LogManager maintains all logs defined on the Simulation.
      /// Example: ModelDebug, ModelFail, StepStatusDump etc. Logs can be accessed through the UI and are also stored on  the LogManager.
      /// </summary>
      /// <returns>LogManager</returns>
      public static ILogManager GetLogManager(this ISimulation simulation)
      {
         // The shared lock makes the check-then-add atomic, so two threads cannot each create a
         // LogManager for the same simulation.
         lock (ExtensionAccesorLocker)
         {
            if (simulation.GetExtension<ILogManager>() == null)
            {
               simulation.AddExtension<ILogManager>(new LogManager(simulation));
            }

            return simulation.GetExtension<ILogManager>();
         }
      }

      #region Logging

      /// <summary>
      /// Returns the solution logger for the given simulation 
      /// </summary>
      /// <param name="simulation"></param>
      /// <returns>Solution logger extension for the given simulation</returns>
      public static ISolutionLog GetSolutionLogger(this ISimulation simulation)
      {
         // Same lazy-create pattern as GetLogManager, under the same lock.
         lock (ExtensionAccesorLocker)
         {
            if (simulation.GetExtension<ISolutionLog>() == null)
            {
               simulation.AddExtension<ISolutionLog>(new SolutionLogger(simulation));
            }

            return simulation.GetExtension<ISolutionLog>();
         }
      }
      #endregion

      /// <summary>
      /// Returns the Log object identified by the logName parameter. If the Log with given name does not exist then null is returned.
      /// </summary>
      /// <param name="logName">Name of the log to look up (case insensitive)</param>
      /// <returns>Log</returns>
      public static ILog GetLogByName(this ISimulation simulation, string logName)
      {
         return simulation.GetLogManager().Logs.FirstOrDefault(a => a.Name.Equals(logName, StringComparison.OrdinalIgnoreCase));
      }

      #region StringsManager

      /// <summary>
      /// Gets the strings manager.
      /// </summary>
      /// <value>
      /// The strings manager.
      /// </value>
      public static IStringsManager GetStringsManager(this ISimulation simulation)
      {
         // Same lazy-create pattern as GetLogManager, under the same lock.
         lock (ExtensionAccesorLocker)
         {
            if (simulation.GetExtension<IStringsManager>() == null)
            {
               simulation.AddExtension<IStringsManager>(new StringsManager());
            }

            return simulation.GetExtension<IStringsManager>();
         }
      }

      #endregion

      /// <summary>
      /// Validates a new name applied to a simulation object not yet applied to the simulation.
      /// </summary>
      /// <param name="namingRuleFactory"></param>
      /// <param name="collection"></param>
      /// <param name="simObject"></param>
      /// <param name="newName"></param>
      private static void ValidateNameRule2(INamingRuleFactory namingRuleFactory, IEnumerable<ISimObject> collection, ISimObject simObject, string newName)
      {
         // A name clash counts only against objects with a different ObjectId, so an object may
         // keep its own name. Types missing from ItemTypeNamingRules skip the duplicate check and
         // get only the generic rule below.
         if (simObject != null && DoesOtherSimObjectWithSameNameExists(collection, newName, simObject.ObjectId) && ItemTypeNamingRules.TryGetValue(simObject.ItemType, out var itemTypeNamingRule))
         {
            if (!itemTypeNamingRule.CanBeDuplicated)
            {
               throw new RulesValidationException(Ixvoto.Utilities.StringUtilities.FormatWith("There is already a {0} with the name {1}. Please select another name.", itemTypeNamingRule.FriendlyName, newName));
            }
         }
         RuleValidator.ValidateNameRule(namingRuleFactory.SimulationChildCollectionNamingRule(), newName);
      }

      private static bool DoesOtherSimObjectWithSameNameExists(IEnumerable<ISimObject> collection, string newName, long renamedObjectId)
      {
         return collection.Any(item => item.Name.Trim().Equals(newName.Trim(), StringComparison.OrdinalIgnoreCase) && item.ObjectId != renamedObjectId);
      }

      /// <summary>
      /// Returns IVariableInstance for the specified object and owner for the simulation.
      /// </summary>
      /// <param name="simulation">Simulation object</param>
      /// <param name="objectId"></param>
      /// <returns>IVariableInstance</returns>
      public static IVariableInstance GetVariableInstance(this ISimulation simulation, long objectId)
      {
         // Returns null when the id has no primary-key entry rather than throwing.
         if (!simulation.PrimaryKeyVariableDictionary.TryGetValue(objectId, out (ISimObject Variable, int Index) result))
         {
            return null;
         }
         IVariableInstance v = new VariableWrapper((ModelKernel)result.Variable, result.Index);
         return v;
      }

      public static PrimaryKey GetNewPrimaryKey(this PrimaryKey key, string newName, int index)
      {
         // The new name is written straight into the OriginalLevels array, and that array is then
         // passed to the new key. An index outside the array leaves the key unchanged.
         var lvls = (string[])key.OriginalLevels;
         if (index < 0 || index >= lvls.Length)
         {
            return key;
         }

         lvls[index] = newName;
         return new PrimaryKey(NamespaceKey.KeyNamespace.Simulation, lvls);
      }

      public static PrimaryKey CreateNewPrimaryKey(this PrimaryKey key, string oldName, string newName)
      {
         // Level 2 is the only level compared and renamed. A key with fewer than three levels
         // throws here.
         if (string.Equals(key.OriginalLevels.ToArray()[2], oldName, StringComparison.OrdinalIgnoreCase))
         {
            return GetNewPrimaryKey(key, newName, 2);
         }
         return key;
      }

      /// <summary>
      /// Posts a message to the client for missing model types
      /// </summary>
      /// <param name="missingModelTypes"></param>
      /// <param name="sessionId"></param>
      public static void NotifyClientForMissingModelTypes(this ISimulation simulation, IEnumerable<string> missingModelTypes, int sessionId = 0)
      {
         string GetCaption()
         {
            return HasUnlicensedModel() ? "Unlicensed Libraries" : "Unresolved Model Types";
         }

         bool HasUnlicensedModel()
         {
            return missingModelTypes.Any(v => v.StartsWith("Unlicensed\t", StringComparison.OrdinalIgnoreCase));
         }

         // A null or empty sequence sends no notification. Materialising the sequence once avoids
         // enumerating it again in HasUnlicensedModel and GetMissingModelTypes.
         var missingModelTypesArray = missingModelTypes as string[] ?? missingModelTypes?.ToArray();
         if (missingModelTypesArray ==null || missingModelTypesArray.Length==0)
         {
            return;
         }
         var msgStr = GetMissingModelTypes(missingModelTypesArray);
         var notificationMessage = new NotificationMessage {Caption = GetCaption(), Message = msgStr };
         var msg = new ItemMsg()
         {
            Strings = new Dictionary<string, string>() { { nameof(NotificationMessage), JsonUtil.GetJsonString(notificationMessage) } },
         };
         simulation.NotifyClientExt(msg, sessionId);
      }

      public static string GetMissingModelTypes(IEnumerable<string> missingModelTypes)
      {
         // Removes duplicates and joins the entries with ';', including a trailing one:
         // ["A","B","A"] gives "A;B;". A null input returns null.
         return missingModelTypes?.Aggregate(new HashSet<string>(), (set, s) =>
         {
            set.Add(s);
            return set;
         }, set => set.Aggregate(PooledStringBuilder.GetInstance(), (sb, s) =>
         {
            sb.Builder.Append(s).Append(';');
            return sb;
         }, sb => sb.ToStringAndFree()));

      }

      public static Task<Saved> UpdateSimulationWithAssociatedLibraries(this ISimulation simulation)
      {

         // A simulation with no associated libraries is never marked as fully referenced, even
         // when the library count is also zero.
         simulation.IsAllLibraryReferenced = simulation.AssociatedLibraryNames.Count != 0 && LibManager.LibFilesAccessor.Count == simulation.AssociatedLibraryNames.Count;

         simulation.SimManager.SimulationLoader.ConnectionModelLoader.RefreshConnectionModelsFromLibraries(simulation);

         var saveResult = simulation.Save(false);

         // Revision goes up as soon as the save starts, not when the returned task completes.
         simulation.Revision++;
         return saveResult;
      }

      /// <summary>
      /// Resets the Over Specification and Under Specification counts to Zero
      /// </summary>
      public static void ResetDegreesOfFreedomStatistics(this ISimulation simulation)
      {
         // Counts are cleared only when an analysis is pending, so results from the last analysis
         // stay in place otherwise.
         if (simulation.SolnSimulation.NeedsAnalyzing)
         {
            ((IModelBase)simulation.MainFlowsheet).NumberOfOverSpecifications = 0;
            ((IModelBase)simulation.MainFlowsheet).NumberOfUnderSpecifications = 0;
         }
      }

      /// <summary>
      /// Returns whether the simulation needs solving
      /// </summary>
      public static bool GetNeedsSolving(this ISimulation simulation)
      {
         // In dynamic mode the steady-state NeedsSolving flag is not used: a solve is needed while
         // running or when a single step is requested.
         if (simulation.CurrentSimulationMode == SimulationMode.Dynamics)
         {
            if (simulation.IsDynamicsRunning)
            {
               return true;
            }

            return simulation.SimulationDynamic.SingleStepExecute;
         }

         return simulation.SolnSimulation.NeedsSolving;
      }

      /// <summary>
      /// Makes sure that this simulation can run homotopy
      /// </summary>
      /// <returns></returns>
      public static bool CanRunHomotopyEx(this ISimulation simulation)
      {
         if (simulation.CurrentSimulationMode == SimulationMode.Dynamics)
         {
            return false;
         }

         // A missing VarsChangedSinceLastRun counts as not allowed.
         if (simulation.VarsChangedSinceLastRun?.IsHomotopyAllowed != true)
         {
            return false;
         }

         if (simulation.SolnSimulation.AnalyzerResults == null)
         {
            return false;
         }

         if ((simulation.SolnSimulation.AnalyzerResults != null) &&
             (simulation.SolnSimulation.AnalyzerResults.IncrementalRecipe != null))
         {
            // Incremental Recipe currently not supported
            return false;
         }

         return true;
      }

      /// <summary>
      ///  Saves the simulation irrespective of whether user wants to pick the scripting options or not
      ///  unlike the regular save functionality. 
      ///  Use case: RedLine - Simulation will be saved at the end of run regardless of the 
      ///  scripting option set from file/snapshot.
      /// </summary>
      public static bool ForceSaveIgnoringScriptingOptions(this ISimulationInternal sim)
      {
         var simulation = (ISimulation)sim;
         // Both the option and the flowsheet flag are captured before being forced on, so the
         // finally block can put them back even if Save throws.
         var pickDefSnapshotOption = simulation.SimulationScriptingOptions().GetOptionValue("UpdateDefaultSnapshot");
         var pickDefSnapshotOn = simulation.MainFlowsheet.IsAutoSaveModeEnabled;

         simulation.MainFlowsheet.IsAutoSaveModeEnabled = true;
         simulation.SimulationScriptingOptions().UpdateOptionValue("UpdateDefaultSnapshot", "true");

         try
         {
            // Blocks on the save task. Any result other than Saved.None counts as success.
            return sim.Save(true).Result != Saved.None;
         }
         finally
         {
            // Restore to original state
            simulation.MainFlowsheet.IsAutoSaveModeEnabled = pickDefSnapshotOn;
            simulation.SimulationScriptingOptions().UpdateOptionValue("UpdateDefaultSnapshot", pickDefSnapshotOption);
         }
      }

      /// <summary>                                                                                      
      /// Analyze and solve the givem simulation                                                         
      /// </summary>  
      public static AnalyzeAndSolveStatus? AnalyzeAndSolveSimulationCommon(this ISimulation simulation, List<IModelBase> models = null)
      {
         AnalyzeAndSolveStatus? solveStatus = null;
         var wip = new WorkInProgress();

         // Before analysis, reset the counts
         simulation.ResetDegreesOfFreedomStatistics();

         // MiDas Issue #281144 (Dynamcis.SingleStep + Alt.F) 
         // Without checking for the IsSteadyStateOrPaused variable, the scenario below caused an ACCESS VIOLATION Exception.
         if ((simulation.SolnSimulation.NeedsAnalyzing) && (simulation.IsSteadyStateOrPaused))
         {
            // The clone is asked to solve as well only when dynamics are not paused and
            // solve-on-sufficiency is not disabled.
            var cloneNeedsSvSolve = !simulation.IsDynamicsAndPaused && !simulation.IsSolveOnSufficiencyDisabled;

            if (models != null && models.Count == 1)
            {
               // The single-model path passes a null model when the system equations have changed.
               var isSuccess = SimulationSolveMethods.AnalyzeAndSolveModel(
                  simulation, wip, cloneNeedsSvSolve
                     ? AnalyzeAndSolveRequest.Yes
                     : AnalyzeAndSolveRequest.No, simulation.MainFlowsheet.IsSystemEqnuationChanged() ? null : models[0]);

               solveStatus = isSuccess ? AnalyzeAndSolveStatus.Solved : AnalyzeAndSolveStatus.Error;
            }
            else
            {
               solveStatus = SimulationSolveMethods.AnalyzeAndSolveEntireSimulationStatus(simulation,
                  cloneNeedsSvSolve
                     ? AnalyzeAndSolveRequest.Yes
                     : AnalyzeAndSolveRequest.No, false);
            }
         }

         // Null means no analysis was attempted because none was pending or the simulation was
         // neither steady nor paused.
         return solveStatus;
      }

      /// <summary>
      /// Powers the end point DurationIntegerIntervals
      /// </summary>
      /// <param name="simulation"></param>
      /// <returns></returns>
      public static Dictionary<string, int> DurationIntsCommon(this ISimulation simulation)
      {
         // Duplicate names that differ only in case throw, because the dictionary ignores case.
         return simulation.HistoryConfigurations.OrderBy(mc => mc.Name).ToDictionary(mc => mc.Name, mc => mc.Multiple, StringComparer.OrdinalIgnoreCase);
      }

      /// <summary>
      /// Check to see of any scenario is running on the given simulation
      /// </summary>
      /// <param name="simulation"></param>
      /// <returns></returns>
      public static bool IsAnyScenarioRunning(this ISimulation simulation)
      {
         return simulation.Scenarios.Any(a => a.RunState.Equals(ScenarioRunState.Running));
      }
   }
}
