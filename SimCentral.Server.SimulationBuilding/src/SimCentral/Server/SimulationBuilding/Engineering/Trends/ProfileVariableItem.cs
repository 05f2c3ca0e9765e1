using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using Ixvoto.Utilities;
using Ixvoto.Utilities.Logging;

using Newtonsoft.Json;
using NewCode;
using SimCentral.Server.Repository.Interfaces;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Engineering.Graphical;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.SimulationBuilding.Interfaces;

namespace SimCentral.Server.SimulationBuilding.Engineering.Trends
{
    [DebuggerDisplay("{CachedReferenceName} ProfileVariableItem")]
    public class ProfileVariableItem : PlotReferenceItemBase, IProfileVariableItem
    {

        internal const string ErrorMessageWhenAssociatedSimObjectDoesNotExist = "This variable or parameter does not exist";
        internal const string ErrorMessagePrefixWhenItemIsInCompatibleWithOthersInProfileItem = "The type of this variable or parameter does not match with that of ";
        internal const string ErrorMessagePrefixWhenRelativePathHasTwoArrayObjects = "This involves more than one array: ";

        private const string ErrorMessageWhenVariableElementDoesNotExist = "variable element \"{0}\" does not exist";
        private const string ErrorMessageWhenParameterElementDoesNotExist = "parameter element \"{0}\" does not exist";
        private string otherErrorMessage = null;

        /// <summary>Cached value of FlattenName so it does not need to be individually
        /// calculated for each item whenever data is sent to client</summary>
        public string FlattenName { get; set; }

        private bool isIncompatibleWithOtherItems = false;
        public bool IsIncompatibleWithOtherItems
        {
            get
            {
                return isIncompatibleWithOtherItems;
            }
            set
            {
                // Revision changes only on a real change, so setting the same value again does not
                // cause a needless update.
                if (isIncompatibleWithOtherItems != value)
                {
                    this.isIncompatibleWithOtherItems = value;
                    this.Revision++;
                }
            }
        }

        /// <summary>
        /// string type of the variable
        /// </summary>
        public string VarType
        {
            get
            {
                if (this.AssociatedFirstSimObject != null)
                {
                    if (this.AssociatedFirstSimObject.ItemType == ItemTypes.VariableInstance)
                    {
                        return ((IVariableInstance)this.AssociatedFirstSimObject).VarType;
                    }
                    else if (this.AssociatedFirstSimObject.ItemType == ItemTypes.ParameterInstance)
                    {
                        return ((IParameterInstance)this.AssociatedFirstSimObject).ParameterType;
                    }
                }
                return null;
            }
        }

        public string SimObjectDisplayUnits
        {
            get
            {
                // This cast assumes the first associated object is always a variable or parameter
                // instance. Only those types are ever added to the list.
                if (AssociatedFirstSimObject == null) return null;
                return ((IValueContainerInstance)AssociatedFirstSimObject).DisplayUnits;
            }
        }

        public string InternalUnit
        {
            get
            {
                if (AssociatedFirstSimObject == null) return null;
                return ((IValueContainerInstance)AssociatedFirstSimObject).InternalUnit;
            }
        }

        public override string Description
        {
            get
            {
                // For a variable or parameter instance, its description is that of the instance
                return this.AssociatedFirstSimObject?.Description;
            }
            // The value is ignored because the description always comes from the referenced
            // instance.
            set
            {
                // Do nothing since the description is that of the instance the reference refers to
            }
        }

        public string ErrorMessage
        {
            get
            {
                // otherErrorMessage takes priority because a failed element check or a two-array
                // path also clears or cuts short AssociatedSimObjects. Without this, a less
                // specific "does not exist" message would be shown instead.
                if (!String.IsNullOrEmpty(otherErrorMessage))
                {
                    return otherErrorMessage;
                }
                if (this.AssociatedFirstSimObject == null)
                {
                    return ErrorMessageWhenAssociatedSimObjectDoesNotExist;
                }
                if (IsIncompatibleWithOtherItems)
                {
                    // The message names the parent's chosen variable, for example: The type of
                    // this variable or parameter does not match with that of "reactor[0].Ca".
                    return ErrorMessagePrefixWhenItemIsInCompatibleWithOthersInProfileItem + "\"" + this.Parent.ChosenVariableItem.CachedReferenceName + "\"";
                }
                return null;
            }
        }

        public ISimObject AssociatedFirstSimObject
        {
            get
            {
                return AssociatedSimObjects?.FirstOrDefault();
            }
        }

        public IList<ISimObject> AssociatedSimObjects { get; set; }

        public bool IsValidSimObject
        {
            get
            {
                return AssociatedFirstSimObject != null && !IsIncompatibleWithOtherItems;
            }
        }

        public IProfileItem Parent { get; private set; }

        public string ArrayElementName { get; private set; }

        public ProfileVariableItem(IProfileItem owner, string variableName) :
            base(owner, variableName, ItemTypes.ProfileVariableItem)
        {
            using (LogUtilities.DiagTimeReport.Measure.Block("Profile-Plot Constructor for " + variableName))
            {
                // The referenced object id must be cached before SetArrayElementName and
                // SetAssociatedSimObjects run, because both read CachedReferenceName.
                ISimulationInternal sim = ((ISimulationInternal)this.TopObject);
                CacheReferencedObjectId(sim, variableName);
                this.Parent = owner;
                SetArrayElementName();
                SetAssociatedSimObjects();
            }
        }

        /// <summary>
        /// Reevaluate the associated simobject since the variable reference may have changed. 
        /// This is called from the IsSimObjectValid class to do the validation
        /// </summary>
        public void ReevaluateAssociatedSimObject()
        {
            ISimObject original = AssociatedFirstSimObject;
            SetAssociatedSimObjects();
            // Only the first object's name is compared, so a change further down the list does not
            // bump Revision. Going from null to non-null, or back, does count as a change because
            // the names differ.
            if (original?.Name != AssociatedFirstSimObject?.Name)
            {
                this.Revision++;
            }
        }

        public override void CacheReferencedObjectId(ISimulationInternal sim, string varParamName)
        {
            ReferenceHelper.CacheReferenceObjectId(sim, varParamName, this, true);
        }

        public void ClearCachedReferenceObjectId()
        {
            ReferencedObjectId = 0;
        }

        /// <summary>
        /// Profile Item's CachedReferenceName (varParamName) is in format "reactor[0].Ca"
        /// where "reactor[0]" is element 0 of a submodel
        /// SetArrayElementName() will split the element name out of the CachedReferenceName and cache in ArrayElementName
        /// </summary>
        private void SetArrayElementName()
        {
            string cachedReferenceName = this.CachedReferenceName;
            // Only the text after the last dot is searched for brackets. For "reactor[0].Ca[3]"
            // this gives "3", while for "reactor[0].Ca" ArrayElementName stays null. If there is
            // no closing bracket after the opening one, nothing is set.
            int i = cachedReferenceName.LastIndexOf('.');
            if (i != -1)
            {
                int j = cachedReferenceName.IndexOf('[', i);
                if (j > 0)
                {
                    int k = cachedReferenceName.IndexOf(']', j);
                    if (k > j)
                    {
                        ArrayElementName = cachedReferenceName.Substring(j + 1, k - j - 1);
                    }
                }
            }
        }

        /// <summary>
        /// Give the reference name "A.B.C.Var[2]", we parse it to A.B.C and Var[2]
        /// Now at the relative path has reached the final node, if the final node is a vi/pi, the
        /// associated simobject will be the final vi/pi.Otherwise, when we reached the 
        /// final node of reference name, if the final node is a modelinstance and it has
        /// allarrayelement, we put all children of the all arrayelement into the associated
        /// simobject list. The reason for this is that we only showed end users allarrayelement
        /// instead of the real parent array object for usability reason.
        /// </summary>
        /// <returns></returns>
        private void SetAssociatedSimObjects()
        {
            // Both fields are reset first so that an error or objects left from an earlier
            // evaluation do not remain when the reference is evaluated again.
            otherErrorMessage = null;
            AssociatedSimObjects = null;

            ISimulation sim = (ISimulation)this.TopObject;
            string[] tokens = this.CachedReferenceName.Split('.');
            IModelBase target = sim.MainFlowsheet;
            int relativePathStartTokenIndex = tokens.Length - 1;
            // The loop stops before the last token because that token names the variable or
            // parameter itself, not a model or port. It also stops at the first model that has
            // array elements, so relativePathStartTokenIndex marks where the remaining tokens are
            // resolved once for every element.
            for (int i = 0; i < tokens.Length - 1; i++)                         // -1 since the last token is a vi or pi and we don't want to process it
            {
                if (!NextModelOrPort(target, tokens[i], out target))
                {
                    target = null;
                    break;
                }
                if (HasElements(target))                                        // check to see if there is a container somewhere in the path, e.g. submodel/port array  
                {
                    relativePathStartTokenIndex = i + 1;
                    break;
                }
            }
            // A true result means resolution ended early (a second array, a nested dimensioned
            // submodel or an unmatched name), so the element-existence check is skipped. It runs
            // only after a normal resolution.
            if (DetermineAssociatedSimObjects(target, relativePathStartTokenIndex, tokens)) return;
            ValidateForVariableOrParameterElementExistence();
        }

        private bool HasElements(IModelBase model)
        {
            // A submodel counts as an array only when it has a dimension. Other models count as
            // arrays when they have AllArrayElements, and a null model counts as having none.
            return model is Submodel submodel ?
                !string.IsNullOrEmpty(submodel.GetDimension()) :
                model?.AllArrayElements != null;
        }

        /// <summary>
        /// GetNextModel
        /// </summary>
        /// <param name="target">target model to search child model</param>
        /// <param name="name">given name</param>
        /// <returns></returns>
        private static bool NextModelOrPort(IModelBase target, string name, out IModelBase nextModel)
        {
            string target_name = name;
            string nameWithIndex = SimObjectNameParser.GetElementName(name, ref target_name);
            if (target is ModelKernel mk)
            {
                // On a model kernel, child models are searched first and then ports. All names are
                // compared without regard to case.
                nextModel = mk.Models.FirstOrDefault(a => a.Name.Equals(target_name, StringComparison.OrdinalIgnoreCase));
                if (nextModel == null)          // Try searching for a port with the corresponding name (First Qualifier var for the submodel - this will either be "in" or "out")
                {
                    nextModel = mk.Ports.FirstOrDefault(a => a.Name.Equals(target_name, StringComparison.OrdinalIgnoreCase));
                }
            }
            else
            {
                nextModel = target.GetAllSubmodels().FirstOrDefault(a => a.Name.Equals(target_name, StringComparison.OrdinalIgnoreCase));
            }
            if (nextModel != null)
            {
                // An indexed name such as "Reactor[0]" is swapped for the matching array element,
                // compared by its full name with the index. If no element has that name, nextModel
                // becomes null and false is returned, so the caller stops resolving the path.
                if (!String.IsNullOrEmpty(nameWithIndex) && nextModel.AllArrayElements != null)      // e.g. "Reactor[0]"
                {
                    nextModel = nextModel.AllArrayElements.FirstOrDefault(a => a.Name.Equals(name, StringComparison.OrdinalIgnoreCase));
                }
                return nextModel != null;
            }

            // From here are the searching against paths, i.e. CachedReferenceName, which are not matching any of the following:
            // "AllArrayElement"
            //  a model instance in a net
            //  real model (not instance) within the model it contains, i.e. "modelA.modelA.modelB"
            // Examples of such cases:
            //  1. "NEOCM_Demo_168_Steady_BColumn[0].CondenserVaporSpec.SpecParameter[0].Percentage.LowerMeasURD"
            //  2. "NEOCM_Demo_168_Steady_BColumn.BColumn.SectionStagesPriv[0].DepressionExp"  (real model within the model)
            //  3. "NEOCM_Demo_182_Feedwater_Heater_BConnect.PumpFactory[0].Pump[0].OutVapFrac"  (PumpFactory contains Pump array but they net instance not real model instance)
            nextModel = target.GetPorts().FirstOrDefault(a => a.Name.Equals(target_name, StringComparison.OrdinalIgnoreCase));
            return nextModel != null;
        }

        /// <summary>
        /// Give the reference name "A.B.C.Var[2]", we parse it to A.B.C and Var[2]
        /// Now at the relative path has reached the final node, if the final node is an indexed vi/pi, the
        /// associated simbojet will be the variable instance in that array. Otherwise, when we reached the 
        /// final node of reference name, if the final node is a modelinstane and it has
        /// allarrayelement, we put all children of the all arrayelement into the associated
        /// simobject list
        /// </summary>
        /// <returns></returns>
        private bool DetermineAssociatedSimObjects(IModelBase target, int relativePathStartTokenIndex, string[] tokens)
        {
            if (target != null)
            {
                if (HasElements(target))
                {
                    if (AddAssociatedSimObjectsFromModelInstanceContainerElements(target, relativePathStartTokenIndex, tokens)) return true;
                }
                else
                {
                    AddAssociatedSimObjectFromModelInstance(target, relativePathStartTokenIndex, tokens);
                }
            }
            return false;
        }

        void AddAssociatedSimObjectFromModelInstance(IModelBase target, int relativePathStartTokenIndex, string[] tokens)
        {
            ISimObject foundObject = target;
            // Each token is looked up on the object found for the one before it, and any variable
            // or parameter met along the path is added. If a lookup fails, foundObject becomes
            // whatever TryGetChildByName returns, and the loop still goes on to later tokens.
            for (int i = relativePathStartTokenIndex; i < tokens.Length; i++)
            {
                if (foundObject.TryGetChildByName(tokens[i], out foundObject))
                {
                    if (foundObject is IVariableInstance || foundObject is IParameterInstance)
                    {
                        AssociatedSimObjects ??= [];
                        AssociatedSimObjects.Add(foundObject);
                    }
                }
            }
        }

        bool AddAssociatedSimObjectsFromModelInstanceContainerElements(IModelBase target, int relativePathStartTokenIndex, string[] tokens)
        {
            // One object is collected from each array element, so a four-element submodel gives up
            // to four associated objects, all for the same relative path.
            foreach (IModelBase modelInArray in target.AllArrayElements)
            {
                var foundObject = (ISimObject)modelInArray;
                for (int i = relativePathStartTokenIndex; i < tokens.Length; i++)
                {
                    string name = tokens[i];
                    // The element index is stripped from each token here, so "Ca[2]" is looked up
                    // as "Ca". ArrayElementName carries the index instead.
                    SimObjectNameParser.GetElementName(tokens[i], ref name); // get rid of the element if there is any

                    if (foundObject.TryGetChildByName(name, out foundObject))
                    {
                        // Reaching a second dimensioned submodel inside an array element stops the
                        // whole search, so AssociatedSimObjects keeps whatever was gathered from
                        // earlier elements.
                        if (foundObject is Submodel submodel && !string.IsNullOrEmpty(submodel.GetDimension()))
                        {
                            return true;
                        }

                        if (foundObject is IVariableInstance || foundObject is IParameterInstance)
                        {
                            var tr = (ITrackable)foundObject;
                            // A non-scalar value inside an array element, with no element index in
                            // the reference, would make the path span two arrays. The error names
                            // the container and the offending token, for example "This involves
                            // more than one array: Reactor, Ca".
                            if (!tr.IsScalar && string.IsNullOrEmpty(ArrayElementName))
                            {
                                otherErrorMessage = ErrorMessagePrefixWhenRelativePathHasTwoArrayObjects + ((ISimObject)target).Name + ", " + tokens[i];
                                return true;
                            }
                            AssociatedSimObjects ??= [];
                            AssociatedSimObjects.Add((ISimObject)tr);
                        }
                    }
                    else
                    {
                        // Match error so quit now rather than with the inner loop complete
                        // which would simply move onto the next container element
                        // Need an outside break here to exit the outer loop too
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Checks for variable and parameter element existence 
        /// separately from SetAssociatedSimobjects() to prevent endless loop
        /// </summary>
        void ValidateForVariableOrParameterElementExistence()
        {
            // This runs only for an indexed reference. If the element does not exist, the list is
            // cleared, which makes IsValidSimObject false and ErrorMessage report the missing
            // element.
            if (AssociatedFirstSimObject != null && !String.IsNullOrEmpty(ArrayElementName))
            {
                if (AssociatedFirstSimObject is IVariableInstance vi)
                {
                    if (!vi.IsElementAvailable(ArrayElementName))
                    {
                        otherErrorMessage = String.Format(CultureInfo.InvariantCulture, ErrorMessageWhenVariableElementDoesNotExist, ArrayElementName);
                        AssociatedSimObjects = null;
                    }
                }
                // This is a separate if rather than an else-if. Once the variable branch has
                // cleared the list, AssociatedFirstSimObject is null, so this check does not run
                // again.
                if (AssociatedFirstSimObject is IParameterInstance pi)
                {
                    if (!pi.IsElementAvailable(ArrayElementName))
                    {
                        otherErrorMessage = String.Format(CultureInfo.InvariantCulture, ErrorMessageWhenParameterElementDoesNotExist, ArrayElementName);
                        AssociatedSimObjects = null;
                    }
                }
            }
        }

        /// <summary>
        /// A copy refers to the same variable under the new profile item.
        /// </summary>
        public override ISimObject CopyItem(ISimObject parent, string newName)
        {
            return new ProfileVariableItem((IProfileItem)parent, this.CachedReferenceName);
        }
    }
}
