/*
 * Tracks, per model, the fluid and curve types that parameters refer to but the library cannot
 * resolve. It pushes changes in those missing sets up the chain of owning models, so each ancestor
 * accumulates what its descendants lack. It also forwards child error notifications to the model's
 * error-state object and applies prefixed graphical property updates to named graphical objects.
 * Dotted equation names are resolved through submodels, ports and connectors. Validation recurses
 * into submodels and ports and refreshes fluid, curve and model-type parameters. The
 * suppressed-propagation lists are filled only on models whose owner is a flowsheet or simulation;
 * model-type calls from deeper models climb to that level.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Xml.Linq;
using System.Xml.Serialization;
using NPOI.SS.Formula;
using Ixvoto.RuleEngine;
using Ixvoto.Utilities.DependencyContainer;
using Ixvoto.Utilities;
using NextGenServices.Contract.ISimSessionService;
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Server.LibraryManagement;
using SimCentral.Server.LibraryManagement.Engineering.Fluids;
using SimCentral.Server.LibraryManagement.Engineering.Models;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.Shared;
using SimCentral.Server.Solver.Interfaces;
using SimCentral.Server.SimulationBuilding.Engineering.Collections;
using SimCentral.Server.SimulationBuilding.Engineering.Connections;
using SimCentral.Server.SimulationBuilding.Engineering.Graphical;
using SimCentral.Server.SimulationBuilding.Engineering.Parameters;
using SimCentral.Server.SimulationBuilding.Engineering.Variables;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.SimulationBuilding.Engineering.Errors;
using SimCentral.Server.SimulationBuilding.Interfaces;



namespace SimCentral.Server.SimulationBuilding.Engineering.Models
{
    public abstract partial class ModelBase 
    {
        #region Update Missing Types
        
        /// <summary>
        /// Resolves fluid type names used by parameters that FindFluidType cannot already find.
        /// Library hits are attached as hidden sim objects and listed as found; misses are listed
        /// as not found. Both lists then feed UpdateMissingFluidTypes, which passes the change up
        /// the owner chain.
        /// </summary>
        public void CreateFluidTypes()
        {
            var fluidNames = GetFluidTypeNamesFromParameters();
            var fluidTypeNamesNotFoundInLibrary = new List<NameKey>();
            var fluidTypeNamesFoundInLibrary = new List<NameKey>();
            foreach (var fluidName in fluidNames)
            {
                // Names already reachable through FindFluidType skip both the library lookup and
                // the LibrariesInUse record below.
                if (FindFluidType(fluidName) == null)
                {
                    // Key is the resolved type, or null when the library lacks it. Value is the
                    // name key that was searched, and both branches below use it.
                    KeyValuePair<FluidType, NameKey> fluidType = FindSimObjectTypeByNameKeyInLibrary<FluidType>(fluidName);
                    if (fluidType.Key != null)
                    {
                        AddHiddenSimObject(fluidType.Key);
                        fluidTypeNamesFoundInLibrary.Add(fluidType.Value);
                    }
                    else
                    {
                        fluidTypeNamesNotFoundInLibrary.Add(fluidType.Value);
                    }
                    // The key's first name is recorded whether or not the type was found. This
                    // casts TopObject to Simulation, so it relies on the top object being one.
                    if (fluidType.Value != null)
                    {
                        ((Simulation)this.TopObject).LibrariesInUse.Add(fluidType.Value.FirstName);
                    }
                }
            }

            // Missing types are reported when at least one name failed to resolve or a stored set
            // exists; a pass where everything resolves clears the stored set.
            if (fluidTypeNamesNotFoundInLibrary.Count != 0 || missingFluidTypes != null)
            {
                // The not-found list goes in as removedFluidTypes and the found list as
                // addedFluidTypes. Downstream, "removed" therefore means "unresolved now" and
                // "added" means "resolved now".
                this.UpdateMissingFluidTypes(fluidTypeNamesNotFoundInLibrary, fluidTypeNamesFoundInLibrary);
            }
        }

        /// <summary>
        /// Recomputes which curve type names used by parameters the library cannot resolve, and
        /// compares that with the stored missingCurveTypes. Only the difference goes to the owner.
        /// Example: stored {A,B}, now {B,C} gives remove [A] and add [C], and the stored set
        /// becomes {B,C}.
        /// </summary>
        public void UpdateMissingCurveTypes()
        {
            // Unlike fluid types, every curve name is checked against the library on each call,
            // with no local lookup first.
            var missingCurveKeysFromParameters = CurveTypeNamesUsedInParameters()
                                           .Select(curveTypeName => this.FindSimObjectTypeByNameKeyInLibrary<ICurveType>(curveTypeName))
                                           .Where(curveTemplateTypeAndNameKey => curveTemplateTypeAndNameKey.Key == null)
                                           .Select(curveTemplateTypeAndNameKey => curveTemplateTypeAndNameKey.Value)
                                           .ToList();
            // Nothing is missing now: the whole stored set is sent up as removed, and the stored
            // set itself is then cleared.
            if (missingCurveKeysFromParameters.Count == 0)
            {
                // A null stored set means nothing was ever recorded missing, so there is nothing
                // to withdraw from the owner.
                if (missingCurveTypes != null)
                {
                    (Owner as ModelBase)?.UpdateChildMissingCurve(missingCurveTypes, missingCurveKeysFromParameters);
                    // Clearing happens after the owner call. The owner builds its own lists from
                    // this one with ToList, so clearing first would send it an empty removal list.
                    missingCurveTypes.Clear();
                }
                return;
            }

            
            
            if (missingCurveTypes == null)
            {
                missingCurveTypes = new List<NameKey>();
            }

            
            // Except works as a set operation, so duplicate names in either list collapse into
            // one.
            var removeCurveNameKeys = missingCurveTypes.Except(missingCurveKeysFromParameters).ToList();
            var addCurveNameKeys = missingCurveKeysFromParameters.Except(missingCurveTypes).ToList();


            // An unchanged set leads to no write and no report, which also stops propagation at
            // this level.
            if (removeCurveNameKeys.Count == 0 && addCurveNameKeys.Count == 0)
            {
                return;
            }


            // The stored contents are replaced wholesale by the current result rather than patched
            // with the two deltas.
            missingCurveTypes.Clear();
            missingCurveTypes.AddRange(missingCurveKeysFromParameters);


           if (Owner is ModelBase ownerModel)
            {
                ownerModel.UpdateChildMissingCurve(removeCurveNameKeys, addCurveNameKeys);
            }
        }

        
        /// <summary>
        /// Replaces the stored missing-fluid set with removedFluidTypes, clears the
        /// suppressed-propagation lists, and reports to the owner. The owner receives the new set,
        /// the resolved names, and the names that were missing before but are not now. Example:
        /// stored {A,B}, removed [B,C], added [A] gives fromRemoval [A] and stored [B,C]; the owner
        /// gets ([B,C],[A],[A]).
        /// </summary>
        public void UpdateMissingFluidTypes(List<NameKey> removedFluidTypes, List<NameKey> addedFluidTypes)
        {
            // Optimization for delete performance: If nothing is missing yet, and nothing is removed, there is nothing to report.
            if (missingFluidTypes == null && removedFluidTypes.Count == 0)
            {
                return;
            }

            if (missingFluidTypes == null)
            {
                missingFluidTypes = new List<NameKey>();
            }

            // Computed before Clear, because the old contents are lost once the list is refilled
            // below.
            var missingFluidTypesFromRemoval = missingFluidTypes.Except(removedFluidTypes).ToList();
            missingFluidTypes.Clear();
            missingFluidTypes.AddRange(removedFluidTypes);

            // Any change to the missing set drops the suppressed fluid list. The model-type clear
            // may be forwarded to an owning model when this model is not owned by a flowsheet or
            // simulation.
            if (SuppressedPropagationFluidTypesCount > 0)
            {
                ClearSuppressedPropagationFluidType();
            }
            if (SuppressedPropagationModelTypesCount > 0)
            {
                ClearSuppressedPropagationModelType();
            }

            if (Owner is ModelBase ownerModel)
            {
                ownerModel.UpdateMissingFluidTypesFromChild(missingFluidTypes, addedFluidTypes, missingFluidTypesFromRemoval);
            }
        }


        /// <summary>
        /// Merges a child's report into this model's set. Names the child lacks are added if not
        /// already held, names the child now resolves are removed, and names the child stopped
        /// missing are dropped unless another child model still lists them. The set is then passed
        /// up. A call made without fluidTypesToRemove updates this model only and does not go
        /// further up, because the owner call below requires that list.
        /// </summary>
        private void UpdateMissingFluidTypesFromChild(List<NameKey> removedFluidTypes, List<NameKey> addedFluidTypes, List<NameKey> fluidTypesToRemove = null)
        {
            // Optimization for delete performance: If nothing is missing yet, and nothing is removed, there is nothing to report.
            if (missingFluidTypes == null && removedFluidTypes.Count == 0)
            {
                return;
            }


            if (missingFluidTypes == null)
            {
                missingFluidTypes = new List<NameKey>();
            }


            // Computed before RemoveAll so that the comparison uses this model's set as it stood
            // on entry. Example: stored {A}, child removed [A,B] gives [B].
            var missingFluidTypesFromRemoval = removedFluidTypes.Except(missingFluidTypes).ToList();

            // RemoveAll drops every copy of a resolved name, not just the first.
            missingFluidTypes.RemoveAll(addedFluidTypes.Contains);
            missingFluidTypes.AddRange(missingFluidTypesFromRemoval);


            if (fluidTypesToRemove != null)
            {
               foreach (var nameKey in fluidTypesToRemove)
                {     
                    // A name is kept while any child model still reports it in MissingFluidTypes.
                    // List.Remove takes out only its first occurrence.
                    if(!Children.OfType<ModelBase>().Any(a => a.MissingFluidTypes != null && a.MissingFluidTypes.Contains(nameKey)))
                         missingFluidTypes.Remove(nameKey);
                }
            }

            if (SuppressedPropagationFluidTypesCount > 0)
            {
                ClearSuppressedPropagationFluidType();
            }
            if (SuppressedPropagationModelTypesCount > 0)
            {
                ClearSuppressedPropagationModelType();
            }
    
           if (Owner is ModelBase ownerModel && fluidTypesToRemove != null)
            {
                // The removal list is forwarded only when no child model reports
                // HasFluidTypeMissing and the list is non-empty. Otherwise the owner is updated
                // without it, and the climb ends there.
                if (Children.OfType<ModelBase>().Where(a => a.HasFluidTypeMissing).ToList().Count == 0 && fluidTypesToRemove.Count > 0)
                {
                    ownerModel.UpdateMissingFluidTypesFromChild(missingFluidTypes, addedFluidTypes, fluidTypesToRemove);
                }
                else
                {
                    ownerModel.UpdateMissingFluidTypesFromChild(missingFluidTypes, addedFluidTypes);
                }

            }



        }

      

        /// <summary>
        /// Applies a child's curve delta. Removed names are taken out only if held here, added
        /// names are appended only if not already held, and only the effective delta goes up.
        /// Propagation stops at the first ancestor where nothing changed. Both lists are built
        /// before either is applied. Example: stored {A,B}, removed [B,X], added [B,C] gives remove
        /// [B] and add [C], leaving {A,C}.
        /// </summary>
        private void UpdateChildMissingCurve(IEnumerable<NameKey> removedMissingCurveTypes, IEnumerable<NameKey> addedMissingCurveTypes)
        {
            if (missingCurveTypes == null)
            {
                missingCurveTypes = new List<NameKey>(); 
            }

            var removeMissingCurveTypes = missingCurveTypes.Intersect(removedMissingCurveTypes).ToList();
            var addIntersectionMissingCurveTypes = addedMissingCurveTypes.Except(missingCurveTypes).ToList();

             if (removeMissingCurveTypes.Count != 0)
            {
                missingCurveTypes.RemoveAll(removeMissingCurveTypes.Contains);
            }

            if (addIntersectionMissingCurveTypes.Count != 0)
            {
                missingCurveTypes.AddRange(addIntersectionMissingCurveTypes);
            } 

            

            if (Owner is ModelBase ownerModel)
            {
                if(addIntersectionMissingCurveTypes.Count != 0 || removeMissingCurveTypes.Count != 0)
                ownerModel.UpdateChildMissingCurve(removeMissingCurveTypes, addIntersectionMissingCurveTypes);
            }

        }


        // These are for the suppress propagation type functionality
        public void UpdateSuppressedPropagationFluidType(NameKey newSuppressedPropagationFluidType)
        {
            // Records the name only when the owner is a flowsheet or simulation. For any other
            // owner the call does nothing, and a duplicate name is ignored.
            if (Owner is IFlowsheet || (Owner as ISimulation) != null)
            {
                if (suppressedPropagationFluidTypes == null)
                {
                    suppressedPropagationFluidTypes = new List<NameKey>();
                }
                if (!suppressedPropagationFluidTypes.Contains(newSuppressedPropagationFluidType))
                {
                    suppressedPropagationFluidTypes.Add(newSuppressedPropagationFluidType);
                } 
            };
        }

        /// <summary>
        /// Returns true only when the name is newly added. It returns false for a duplicate or when
        /// the owner is neither a flowsheet nor a simulation.
        /// </summary>
        public bool UpdateSuppressedPropagationCurveType(NameKey newSuppressedPropagationCurveType)
        {
            if (Owner is IFlowsheet || (Owner as ISimulation) != null)
            {
                if (suppressedPropagationCurveTypes == null)
                {
                    suppressedPropagationCurveTypes = new List<NameKey>();
                }
                if (!suppressedPropagationCurveTypes.Contains(newSuppressedPropagationCurveType))
                {                   
                  suppressedPropagationCurveTypes.Add(newSuppressedPropagationCurveType);
                  return true;
                }
            }
            return false;
        }


        /// <summary>
        /// Behaves like the fluid version at flowsheet or simulation level. From a nested model it
        /// forwards to an owner implementing IIntModelBase, so the name climbs until it reaches a
        /// model at that level.
        /// </summary>
        public void UpdateSuppressedPropagationModelType(NameKey newSuppressedPropagationModelType)
        {
            if (Owner is IFlowsheet || (Owner as ISimulation) != null)
            {
                if (suppressedPropagationModelTypes == null)
                {
                    suppressedPropagationModelTypes = new List<NameKey>();
                }
                if (!suppressedPropagationModelTypes.Contains(newSuppressedPropagationModelType))
                {                  
                    suppressedPropagationModelTypes.Add(newSuppressedPropagationModelType);
                }
            }
            else if (Owner is IIntModelBase modelBase)
            {
                modelBase.UpdateSuppressedPropagationModelType(newSuppressedPropagationModelType);
            }
        }

        /// <summary>
        /// The list is set back to null after clearing, so the next update recreates it lazily.
        /// </summary>
        public void ClearSuppressedPropagationFluidType()
        {
            if (suppressedPropagationFluidTypes != null)
            {
                suppressedPropagationFluidTypes.Clear();
                suppressedPropagationFluidTypes = null;
            }
        }

        public void ClearSuppressedPropagationCurveType()
        {
            if (suppressedPropagationCurveTypes != null)
            {
                suppressedPropagationCurveTypes.Clear();
                suppressedPropagationCurveTypes = null;
            }
        }


        /// <summary>
        /// Mirrors UpdateSuppressedPropagationModelType: it clears at flowsheet or simulation level
        /// and otherwise forwards the clear to an IIntModelBase owner.
        /// </summary>
        public void ClearSuppressedPropagationModelType()
        {
            if (Owner is IFlowsheet || (Owner as ISimulation) != null)
            {
                if (suppressedPropagationModelTypes != null)
                { 
                  suppressedPropagationModelTypes.Clear();
                  suppressedPropagationModelTypes = null;
                }
            }
            else if (Owner is IIntModelBase modelBase)
            {
                modelBase.ClearSuppressedPropagationModelType();
            }
        }

        /// <summary>
        /// Only curve-section parameters count. Instance values that are not strings become null
        /// through "as" and are filtered out together with empty strings, and repeats are
        /// collapsed.
        /// </summary>
        private IEnumerable<string> CurveTypeNamesUsedInParameters()
        {
            return ParameterDictionary
                    .Where(parameter => parameter.ParameterDataType == ParameterDataType.CurveSection)
                    .Select(parameter => parameter.InstanceValue as string)
                    .Where(instanceValue => !string.IsNullOrEmpty(instanceValue))
                    .Distinct();

        }

        #endregion

        #region Error State
        public string DebugName => this.Name;

       

        /// <summary>
        /// This is the error state object. This is its own object because it has
        /// data and all the implementation around it already.
        /// </summary>
        public IErrorState ErrorState => this.errorState;

        /// <summary>
        /// This is where we get the IErrorReport from our parent hopefully.
        /// </summary>
        public IErrorReport ErrorStateOwner => this.Owner as IErrorReport;

        /// <summary>
        /// This is a direct call from the child that is telling it that it has an error.
        /// </summary>
        public void ChildInputErrorChanged(Boolean hasError)
        {
            // Each Child…Changed method hands the flag straight to errorState; any aggregation of
            // child errors happens there.
            this.errorState.ChildInputErrorChanged(hasError);
        }

        /// <summary>
        /// This is a direct call from the child that is telling it that it has an error.
        /// </summary>
        public void ChildParserErrorChanged(Boolean hasError)
        {
            this.errorState.ChildParserErrorChanged(hasError);
        }

        /// <summary>
        /// This is a direct call from the child that is telling it that it has an input out of range error.
        /// </summary>
        public void ChildInputOutOfRangeErrorChanged(Boolean hasError)
        {
            this.errorState.ChildInputOutOfRangeErrorChanged(hasError);
        }

        /// <summary>
        /// This is a direct call from the child that is telling it that it has an corr out of range error.
        /// </summary>
        public void ChildCorrOutOfRangeErrorChanged(Boolean hasError)
        {
            this.errorState.ChildCorrOutOfRangeErrorChanged(hasError);
        }

        /// <summary>
        /// This is a direct call from the child that is telling it that it has a specification error.
        /// </summary>
        public void ChildSpecificationErrorChanged(Boolean hasError)
        {
            this.errorState.ChildSpecificationErrorChanged(hasError);
        }

        /// <summary>
        /// This is a direct call from the child that is telling it that it has a stale error.
        /// </summary>
        public void ChildStaleErrorChanged(Boolean hasError)
        {
            this.errorState.ChildStaleErrorChanged(hasError);
        }

        /// <summary>
        /// This is a direct call from the child that is telling it that it has an error.
        /// </summary>
        public void ChildSolverErrorChanged(Boolean hasError)
        {
            this.errorState.ChildSolverErrorChanged(hasError);
        }
        #endregion

        /// <summary>
        /// Nothing happens for null or empty input. The target graphical object's name comes from
        /// the key prefixes, and the object is created if it does not exist. Revision is raised
        /// after every applied update.
        /// </summary>
        public virtual void SetGraphicalPositionSize(Dictionary<string, double> doubleProperties)
        {
            if (doubleProperties != null && doubleProperties.Count > 0)
            {
                (string graphicObjectName, Dictionary<string, double> doublesDictionary) = RemovePrefix(doubleProperties);

                ICanvasGraphicalObject graphicalObject = GetGraphicalObject(graphicObjectName) ?? AddGraphicalObject(graphicObjectName);

                graphicalObject.UpdateDoubles(doublesDictionary);
                graphicalObject.Revision++;
            }
        }

        public void SetGraphicalStyleColorLabel(Dictionary<string, string> stringProperties)
        {
            if (stringProperties != null && stringProperties.Count > 0)
            {
                (string graphicObjectName, Dictionary<string, string> stringsDictionary) = RemovePrefix(stringProperties);

                ICanvasGraphicalObject graphicalObject = GetGraphicalObject(graphicObjectName) ?? AddGraphicalObject(graphicObjectName);

                graphicalObject.UpdateStrings(stringsDictionary);
                graphicalObject.Revision++;
            }
        }

        /// <summary>
        /// Splits keys of the form "x:Name:Prop": when at least three colon-separated parts exist,
        /// the second is the object name and the third is the property key. Example:
        /// "a:Canvas:Width" gives name "Canvas" and key "Width". Keys with no colon or only two
        /// parts are kept whole, and parts after the third are ignored. If several keys name
        /// different objects, the last one read wins.
        /// </summary>
        private static (string graphicObjectName, Dictionary<string, T> dictionary) RemovePrefix<T>(IDictionary<string, T> source)
        {
            string graphicalObjectName = string.Empty;
            var doublesDictionary = new Dictionary<string, T>();
            foreach (var doubleProperty in source)
            {
                var key = doubleProperty.Key;
                if ( key.Contains(':') )
                {
                    var splitStrings = key.Split(':');
                    if (splitStrings.Length > 2)
                    {
                        key = splitStrings[2];
                        graphicalObjectName = splitStrings[1];
                    }
                }
                // Indexer assignment: when two source keys reduce to the same property name, the
                // later value overwrites the earlier one.
                doublesDictionary[key] = doubleProperty.Value;
            }

            return (graphicalObjectName, doublesDictionary);
        }

        /// <summary>
        /// This function determines whether an variable or parameter path is within self or immediate child models.
        /// </summary>
        /// <param name="nameAsAppearsInEquation"></param>
        /// <returns></returns>
        public bool IsChildInSelfOrImmediateSubModels(string nameAsAppearsInEquation)
        {
            // Names starting with "Σ" are looked up only in the system variable equations map. The
            // cast requires this model to implement ISystemObjectsContainer, and an invalid cast
            // throws otherwise.
            if(nameAsAppearsInEquation.StartsWith("Σ", StringComparison.Ordinal))
            {
                return ((ISystemObjectsContainer)this).SystemVariableEquationsMap.ContainsKey(nameAsAppearsInEquation);
            }
            // Every segment except the last moves from the current model into a child model or
            // port of that name, or through a connector. The last segment must be a variable or
            // parameter of the model reached. Example: "Pump1.Inlet.T" steps into Pump1, then its
            // port Inlet, then looks for T there.
            var nameSegments = nameAsAppearsInEquation.Split('.');
            if (nameSegments.Length >= 1)
            {
                var currentModel = this;
                //Until last segment this will find the model containing variable/Parameter
                for(var i = 0; i < nameSegments.Length - 1; i++)
                {
                    var nextModel = currentModel;
                    if (nextModel != null)
                    {
                        //Get Direct Child Model or port isnide model for another segment
                        if (nextModel.ModelInstanceDictionary.TryGetSimObject(nameSegments[i], out currentModel) ||
                            nextModel.PortInstanceDictionary.TryGetSimObject(nameSegments[i], out currentModel))
                        {
                            //Go on with the next segment unless an empty container was found
                            if ((currentModel == null) || (!IsEmptyContainer(ref currentModel)))
                            {
                                continue;
                            }
                            return true;
                        }
                    }
                    // This is reached only when the segment matched no child model or port. The
                    // connector entry then becomes the model searched by the next segment.
                    if(nextModel?.ModelConnectorDictionary.Contains(nameSegments[i]) == true)
                    {
                        //This is to find the connector that will point to submodel/port to find match further
                        currentModel = nextModel.ModelConnectorDictionary[nameSegments[i]];
                    }
                }
                //Last segment will be variable/parmater find it in model found in above segment loop
                if (currentModel != null && IsVariableOrParameterExistsInModel(currentModel, nameSegments[nameSegments.Length-1]))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Changes its argument through ref: for a non-empty container, subModel becomes the first
        /// element, so the caller keeps walking inside it. For a model that is not a container, the
        /// argument is left unchanged.
        /// </summary>
        private static bool IsEmptyContainer(ref ModelBase subModel)
        {
            var isEmptyContainer = false;
            //If given model is not container return false
            if (!subModel.IsContainer())
            {
                return false;
            }
            //If container is empty return true
            if (subModel.Elements == null || !subModel.Elements.Any())
            {
                isEmptyContainer = true;
            }
            else
            {
                //If container is not empty then look into container element
                subModel = subModel.Elements.First();
            }
            return isEmptyContainer;
        }


        /// <summary>
        /// Checks if a variable/parameter name exists in a model
        /// </summary>
        /// <param name="model"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        private static bool IsVariableOrParameterExistsInModel(ModelBase model, string name)
        {
            // A name such as "Comp[H2O]" is split into "Comp" and the element text "H2O", taken
            // between the first '[' and the last ']'. With an element present, only a matching
            // variable that contains that element passes, because variableInstance stays null when
            // the name is only a parameter.
            string containerElement = null;
            var frontSquareIndex = name.IndexOf('[');

            if (frontSquareIndex >= 0)
            {
                var backSquareIndex = name.LastIndexOf(']');
                containerElement = name.Substring(frontSquareIndex + 1, backSquareIndex - (frontSquareIndex + 1));
                name = name.Substring(0, frontSquareIndex);
            }

            var isParameter = model.VariableDictionary.TryGetSimObject(name, out var variableInstance);
            return ((isParameter || model.ParameterDictionary.Contains(name)) && (containerElement == null || variableInstance?.ContainsElement(containerElement) == true));
        }
        
        /// <summary>
        /// Get the graphical objects dictionary.
        /// </summary>
        /// <param name="graphicObjectName"></param>
        /// <returns></returns>
        public Dictionary<String, Double> GetGraphicalDoubles(string graphicObjectName = "ParentCanvas")
        {
            // Returns null when no graphical object has that name. Without an argument it reads
            // the "ParentCanvas" object.
            return GetGraphicalObject(graphicObjectName)?.DoublesDictionary;
        }

        /// <summary>
        /// Get the graphical objects dictionary.
        /// </summary>
        /// <param name="graphicObjectName"></param>
        /// <returns></returns>
        public Dictionary<String, String> GetGraphicalStrings(string graphicObjectName = "ParentCanvas")
        {
            return GetGraphicalObject(graphicObjectName)?.StringsDictionary;
        }

        /// <summary>
        /// Dynamics mode takes precedence and gives the dynamic tooltip at any level. Otherwise a
        /// tooltip is returned only when solve sufficiency is on and the level is "Flowsheet" or
        /// "Simulation". In every other case, including a top object that is not an ISimulation,
        /// the result is null.
        /// </summary>
        public string GetStaleErrorToolTip(string errorLevel)
        {
            string tooltip = null;
            var simulation = this.TopObject as ISimulation;
            if (simulation != null)
            {
                if (simulation.CurrentSimulationMode == SimulationMode.Dynamics)
                {
                    tooltip = Resources.StringResources.TooltipDynamicStaleFlowsheet;
                }
                else if (simulation.SolveSufficiencyMode == SolveSufficiencyEnabled.On)
                {
                    switch (errorLevel)
                    {
                        case "Flowsheet":
                            tooltip = Resources.StringResources.TooltipStaleFlowsheet;
                            break;
                        case "Simulation":
                            tooltip = Resources.StringResources.TooltipStaleSimulation;
                            break;
                    }
                }
            }
            return tooltip;
        }

        public string GetModelNotSolvedToolTip(string errorLevel, ISimulationInternal simulation)
        {
            // "NotSolved" stays the result for any error level not matched below.
            var tooltip = "NotSolved";
            switch (errorLevel)
            {
                case "Flowsheet":
                case "Simulation":
                    tooltip = ErrorHelper.GetSummaryErrorMessage(this);
                    break;
                case "ModelInstance":
                case "PortInstance":
                    {
                        tooltip = FetchModelNotSolvedErrorMessage();
                        break;
                    }
            }
            return tooltip;
        }

       
        /// <summary>
        /// This method will be called from the Simulation while propagating parameters.
        /// </summary>
        /// <param name="paramConnections">Parameter connections to process.</param>
        internal void ProcessParameterPropagation(IEnumerable<Connection> paramConnections)
        {
            // A null sequence leaves the parameter graphs untouched.
            if(paramConnections != null)
            {
                UpdateParameterGraphs(paramConnections);
            }
        }
        
        /// <summary>
        /// Update parameter graph
        /// </summary>
        /// <param name="paramConnections"></param>
        private void UpdateParameterGraphs(IEnumerable<Connection> paramConnections)
        {
            // Acts only on connections that IsValidParameterConnection rejects for this model. The
            // end parameters are read from PreviousSimObject, so both ends must hold Parameter
            // objects owned by ModelBase instances, or the casts throw.
            foreach (var connection in paramConnections)
            {
                if (!connection.IsValidParameterConnection(this))
                {
                    Parameter pin = (Parameter)connection.ConnectionTo.PreviousSimObject;
                    Parameter pout = (Parameter)connection.ConnectionFrom.PreviousSimObject;
                    connection.AddSimObjectsToConnectionGraph(connection.ConnectionFrom, connection.ConnectionTo);
                    //Update Parameter graph
                    if (connection.UpdateParameterConnection(ref pout, ref pin, (ModelBase)pin.Owner, (ModelBase)pout.Owner))
                    {
                        // The source value goes under the target's owner and name. When
                        // UpdateParameterConnection returns false, the graph is not updated.
                        var key = new RelativeKey(pin.Owner, new[] { pin.Name });
                        var value = pout.InstanceValue;
                        var isDefaultValue = pout.IsValueInDefault();                    
                        // A fresh collection is made for each connection; this method does not
                        // read it afterwards.
                        SimObjectCollection changedModels = new SimObjectCollection();
                        UpdateParameterGraph(pin, key, value, isDefaultValue, changedModels);
                    }
                }
            }
        }


        /// <summary>
        /// The graph update always goes to the main flowsheet of the top object, which is cast to
        /// Simulation.
        /// </summary>
        private static void UpdateParameterGraph(Parameter toParameter, RelativeKey theKay, object value, bool isDefaultValue, SimObjectCollection changedModels)
        {
            ((Simulation) toParameter.TopObject).MainFlowsheet.RelativeKeyGraph.UpdateParameterGraph(theKay, value, isDefaultValue, changedModels);
        }

        /// <summary>
        /// Virtual so derived models can word the message differently. The default joins names with
        /// ", ", and HashSet gives no fixed order. Example: {"a","b"} gives "Missing
        /// variables/parameters: a, b" in either order.
        /// </summary>
        public virtual string GetEquationParserErrorMessage(HashSet<string> missing, ISolnEquation solnEquation)
        {
            return "Missing variables/parameters: " + string.Join(", ", missing);
        }

        internal void SetEquationParserErrorForMissingVarParams(HashSet<string> missing, ISolnEquation solnEquation)
        {
            // Any missing name marks the equation structurally wrong with an error status. An
            // empty set resets both the flag and the status.
            if (missing.Count > 0)
            {
                solnEquation.HasStructuralError = true;
                solnEquation.SetSolvedStatus(ErrorType.Error, GetEquationParserErrorMessage(missing, solnEquation));
            }
            else
            {
                solnEquation.HasStructuralError = false;
                solnEquation.SetSolvedStatus(ErrorType.NoError, string.Empty);
            }
        }
        /// <summary>
        /// Fetches the model type source only when ModelTypePrimaryKey is a NamespaceKey in the
        /// Model namespace. Submodels and ports are validated first, recursively. Then each fluid,
        /// curve or model-type parameter either has its revision raised, when the value is default,
        /// or has its path rewritten.
        /// </summary>
        internal void ValidateModel()
        {
            LmModelBase modelTypeObject = null;
            if (ModelTypePrimaryKey != null && ((NamespaceKey)ModelTypePrimaryKey).keyNamespace == NamespaceKey.KeyNamespace.Model)
            {
                modelTypeObject = (LmModelBase) ModelCompileMethods.GetModelTypeSource(this,
                    true);
            }
            ValidateSubmodelsAndPorts();

            foreach (var parameter in ParameterDictionary)
            {
                if (FluidOrCurveOrModelType(parameter))
                {
                    if (parameter.IsValueInDefault())
                    {
                        ParameterNeedsSolving(modelTypeObject, parameter);
                    }
                    else
                    {
                        InstanceNeedSolving(parameter);
                    }
                }
            }
        }

        /// <summary>
        /// Checks whether the parameter holds a fluid type, a curve or a model type.
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns></returns>
        private static bool FluidOrCurveOrModelType(IParameterInstance parameter)
        {
            return parameter.ParameterDataType == ParameterDataType.FluidType
                   || parameter.ParameterDataType == ParameterDataType.CurveSection
                   || parameter.ParameterDataType == ParameterDataType.ModelType;
        }

        /// <summary>
        /// Looks up the source of a parameter that is in default in the model type and bumps its revision.
        /// </summary>
        /// <param name="modelTypeObject"></param>
        /// <param name="parameter"></param>
        private static void ParameterNeedsSolving(LmModelBase modelTypeObject, IParameterInstance parameter)
        {
            // With no model type source, default-valued parameters are left unchanged.
            if (modelTypeObject != null)
            {
                var srcId = parameter.SourceObjectId;
                var modelParam = ((SimObject)modelTypeObject).GetChildByHandle(srcId);
                parameter.Revision++;
            }
        }

        /// <summary>
        /// Rewrites an instance value that points into "models" so that it starts with the name of the top object.
        /// </summary>
        /// <param name="parameter"></param>
        private static void InstanceNeedSolving(IParameterInstance parameter)
        {
            // Example: "Flow1.Models.Pump1" has three segments and "Models" matches ignoring case.
            // With a top object named "Sim" it becomes "Sim.Models.Pump1". Only the first segment
            // is replaced, because the substring keeps its leading dot. Paths with fewer than
            // three segments are left alone.
            var keyPath = parameter.InstanceValue?.ToString();
            if (!string.IsNullOrEmpty(keyPath))
            {
                var segments = keyPath.Split('.');
                if (segments.Length > 2)
                {
                    if (segments[1].Equals("models", StringComparison.OrdinalIgnoreCase))
                    {
                        var relativePath = ((ISimObject)parameter).TopObject.Name + keyPath.Substring(segments[0].Length);
                        parameter.SetInstanceValue(relativePath);
                        parameter.Revision++;
                    }
                }
            }
        }
        
        /// <summary>
        /// Each submodel or port runs the full ValidateModel, so the recursion follows the depth of
        /// model nesting.
        /// </summary>
        private void ValidateSubmodelsAndPorts()
        {
            foreach (var submodel in SubmodelsAndPorts)
            {
                submodel.ValidateModel();
            }
        }


    }
}
