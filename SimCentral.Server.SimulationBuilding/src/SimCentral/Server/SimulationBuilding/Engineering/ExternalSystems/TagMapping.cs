/*
 * Links one external historian tag to a variable or parameter of the simulation's main flowsheet
 * and moves values between the two. CheckMapping, CheckTag and CheckVariableParameter derive
 * Status and ErrorMessage from the tag's validity and data type and from whether the referenced
 * item exists and is a real scalar or an available indexed element. ScreenTags turns the tag's
 * value and quality into TagScreenedValue using the limit and bad-quality settings. SetTags writes
 * that value into the model after unit conversion, UpdateLastGoodTags keeps it as
 * TagLastGoodValue, and GetTags copies a model value and a derived quality back into the tag. Many
 * updates go through the owning ITagCollection and bump Revision.
 */
using System;
using System.Globalization;
using Ixvoto.Utilities.Utilities;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Engineering.ExternalSystems;
using SimCentral.Server.SimulationBuilding.Engineering.Graphical;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.SimulationBuilding.Interfaces;
using Ixvoto.Utilities;

namespace SimCentral.Server.SimulationBuilding.Engineering.ExternalSystems
{
    public partial class TagMapping : SimObject, ITagMapping
    {
        public const string NamePrefix = "TM";
        /// <summary>
        /// Default bad-quality choice, also compared ordinally in ScreenTags and SetScreenedValue
        /// to select the last-good-value path.
        /// </summary>
        public const string UseLastGoodValue = "Use Last Good Value";
        /// <summary>
        /// Created once in the constructor; it backs LastReferenceObjectRevision and
        /// CompareAndUpdateRevision.
        /// </summary>
        readonly ReferenceOwner referenceOwner;
        IReference variableReference;

        /// <summary>
        /// Type of the mapped variable or parameter at the last successful check; a different type
        /// on a later check clears VarUOM.
        /// </summary>
        string varParamType;
        string tagIfBadQuality;
        string tagMaxOutOfRange;
        string tagMinOutOfRange;
        /// <summary>
        /// Array element index of the mapped item. Each GetVariableParam call overwrites it through
        /// its out parameter, and DoesVariableParameterExistsAndValid and the value transfers then
        /// read it.
        /// </summary>
        string indexName;

        public TagMapping(ITagCollection owner, string name) : base(owner, name, ItemTypes.TagMapping)
        {
            // A new mapping starts included with an incomplete status; it has no tag or variable
            // reference yet.
            referenceOwner = new ReferenceOwner(this, 0, 0);

            Status = TagMappingStatus.OnlyConnectedToTheTagMapping;
            IsIncluded = true;
        }
        public TagMappingStatus Status { get; set; }
        public string ErrorMessage { get; set; }
        public bool IsIncluded { get; internal set; }
        public Tag Tag { get; set; }
        public string VarUOM { get; set; }
        public double? TagScreenedValue { get; set; }
        public double? TagLastGoodValue { get; set; }
        public string TagIfBadQuality
        {
            // A null backing field reads as Use Last Good Value, so the getter never returns null
            // and assigning null restores the default.
            get { return tagIfBadQuality ?? UseLastGoodValue; }
            set { tagIfBadQuality = value; }
        }
        public double? TagMaximumValue { get; set; }
        public double? TagMinimumValue { get; set; }
        public string TagMaxOutOfRange
        {
            // As with TagIfBadQuality, null reads back as "Clip" for both out-of-range settings.
            get { return tagMaxOutOfRange ?? "Clip"; }
            set { tagMaxOutOfRange = value; }
        }
        public string TagMinOutOfRange
        {
            get { return tagMinOutOfRange ?? "Clip"; }
            set { tagMinOutOfRange = value; }
        }

        public IReference VariableReference
        {
            get { return variableReference; }
            set
            {
                // Assigning an equal reference does nothing. A real change rechecks the variable,
                // then restores the excluded status if the mapping is excluded, overriding
                // whatever the check set, and bumps Revision.
                if (!Equals(value, variableReference))
                {
                    variableReference = value;
                    CheckVariableParameter();

                    if (!IsIncluded)
                    {
                        ResetTagDataForExcludedTags();
                    }
                    Revision++;
                }
            }
        }

        public int LastReferenceObjectRevision
        {
            get { return referenceOwner.LastReferenceObjectRevision; }
        }

        public void CompareAndUpdateRevision(ISimObject simObject)
        {
            referenceOwner.CompareAndUpdateRevision(simObject);
        }

        public long ReferencedObjectId { get; set; }

        public void CacheReferencedObjectId(ISimulationInternal sim, string varParamName)
        {
            // The id is cached on this mapping through ReferencedObjectId;
            // ClearCachedReferenceObjectId resets it to 0.
            ReferenceHelper.CacheReferenceObjectId(sim, varParamName, this);
        }

        public void ClearCachedReferenceObjectId()
        {
            ReferencedObjectId = 0;
        }

        public void CheckMapping(bool reQueried)
        {
            // The tag check runs before the variable check because CheckVariableParameter returns
            // early for the not-checked and not-found statuses that CheckTag may set. reQueried
            // decides which of those two an invalid tag gets.
            if (IsIncluded)
            {
                CheckTag(reQueried);
                CheckVariableParameter();
            }
            else
            {
                ResetTagDataForExcludedTags();
            }
            Revision++;
        }

        public void UpdateTag(string tagFullName)
        {
            // The owning collection replaces the tag for this ObjectId. The mapping is then
            // rechecked with reQueried false, and the collection's overall check status is
            // refreshed.
            var tagCollection = (ITagCollection)Owner;
            tagCollection.UpdateTag(ObjectId, tagFullName);
            CheckMapping(false);
            tagCollection.UpdateTagCollectionCheckStatus();
            Revision++;
        }

        public void UpdateTag(Quality quality)
        {
            Tag.VQT.Quality = quality;
            Revision++;
        }

        public void UpdateTag(double? tagValue)
        {
            // A null Tag leaves both the value and Revision untouched.
            if (Tag != null)
            {
                Tag.VQT.Value = tagValue;
                Revision++;
            }
        }

        public void UpdateIsIncluded(bool isIncluded)
        {
            IsIncluded = isIncluded;

            // Re-including runs no check; it marks the mapping as not checked until CheckMapping
            // runs. In both cases the collection's included and check summaries are refreshed
            // afterwards.
            if (!isIncluded)
            {
                ResetTagDataForExcludedTags();
            }
            else
            {
                Status = TagMappingStatus.TagStatusCheckCannotComplete;
                ErrorMessage = "Tag is not checked";
            }

            ((ITagCollection)Owner).UpdateAllTagMappingsIncluded();
            ((ITagCollection)Owner).UpdateTagCollectionCheckStatus();
            Revision++;
        }

        public void UpdateTagScreenedValue(double? tagScreenedValue)
        {
            TagScreenedValue = tagScreenedValue;
            Revision++;
        }

        public void UpdateTagLastGoodValue(double? tagLastGoodValue)
        {
            TagLastGoodValue = tagLastGoodValue;
            Revision++;
        }

        public void UpdateTagMaximumValue(double? tagMaximumValue)
        {
            TagMaximumValue = tagMaximumValue;
            Revision++;
        }

        public void UpdateTagMinimumValue(double? tagMinimumValue)
        {
            TagMinimumValue = tagMinimumValue;
            Revision++;
        }

        public void UpdateTagMinOutOfRange(string tagMinOutOfRange)
        {
            // Null stored here reads back as "Clip" through the property getter.
            TagMinOutOfRange = tagMinOutOfRange;
            Revision++;
        }

        public void UpdateTagMaxOutOfRange(string tagMaxOutOfRange)
        {
            TagMaxOutOfRange = tagMaxOutOfRange;
            Revision++;
        }

        public void UpdateTagIfBadQuality(string tagIfBadQuality)
        {
            TagIfBadQuality = tagIfBadQuality;
            Revision++;
        }

        public void UpdateVariable(IReference newVariableReference)
        {
            ((ITagCollection)Owner).UpdateVariable(ObjectId, newVariableReference);
            Revision++;
        }

        public void UpdateUOM(string varUOM)
        {
            // Ignored when no variable is mapped, so a unit cannot be set ahead of the reference.
            if (variableReference != null)
            {
                ((ITagCollection)Owner).UpdateUOM(ObjectId, varUOM);
                Revision++;
            }
        }

        public void CheckVariableParameter()
        {
            // Joins simulation name, main flowsheet name and reference name for messages;
            // simulation S, flowsheet F and reference R give "S.F.R".
            string GetVarParamFullName()
            {
                var simulation = (ISimulation)TopObject;
                return string.Join(".", simulation.Name, simulation.MainFlowsheet.Name, variableReference.CachedReferenceName);
            }
            if (variableReference == null) { return; }
            // Leaves untouched any status that CheckTag or exclusion already set, and does nothing
            // when there is no tag.
            if (TagCannotBecomeGood()) { return; }

            IValueContainerInstance instance = GetVariableParam(out indexName);
            string paramType;
            if (DoesVariableParameterExistsAndValid(instance))
            {
                paramType = instance.GetVariableParameterType();
                // A change of type between checks clears VarUOM, so SetTags falls back to the
                // instance's display units. On the first successful check varParamType is empty,
                // so VarUOM is kept.
                if (!string.IsNullOrEmpty(varParamType) && !varParamType.Equals(paramType, StringComparison.Ordinal))
                {
                    VarUOM = null;
                }
                varParamType = paramType;

                var tagCollection = (ITagCollection)Owner;
                // For this provider with an AF root set, a tag whose full name does not start with
                // the root (case-insensitive) is flagged as found but outside the root instead of
                // OK. Tag is non-null here because TagCannotBecomeGood returned false.
                if (tagCollection.Provider == ExternalHistorianProviders.OSIsoftPi && !string.IsNullOrEmpty(tagCollection.AFRoot) &&
                    !Tag.FullName.StartsWith(tagCollection.AFRoot, StringComparison.OrdinalIgnoreCase))
                {
                    Status = TagMappingStatus.VariableFoundInMapping;
                    ErrorMessage = "Attribute found but is not within the specified AF Root. Modifying the AF Root will not impact this attribute.";
                    return;
                }

                Status = TagMappingStatus.OK;
                ErrorMessage = string.Empty;
                return;
            }

            // A non-scalar instance referenced without an element index stands for the whole
            // vector, which cannot be mapped.
            if (instance is IVariableInstance variableInstance && variableInstance.IsScalar == false || instance is IParameterInstance param && param.IsScalar == false)
            {
                if (string.IsNullOrEmpty(indexName))
                {
                    Status = TagMappingStatus.OnlyConnectedToTheTagMapping;
                    ErrorMessage = string.Format(CultureInfo.CurrentCulture, "Cannot map to the whole vector Variable/Parameter: {0}", GetVarParamFullName());
                    return;
                }
            }

            // A parameter that is not real returns without reporting NotFound; when its scalar or
            // element test passed, the validity check has already set TagDataTypeNotReal.
            if (instance is IParameterInstance param2 && param2.LmParameterDataType != LmParameterDataType.Real) { return; }

            // Reached when no instance is found, or when a variable or real parameter fails the
            // scalar or element test.
            Status = TagMappingStatus.NotFound;
            ErrorMessage = string.Format(CultureInfo.CurrentCulture, "Variable/Parameter is not found: {0}", GetVarParamFullName());
        }

        public void ScreenTags()
        {
            if (IsIncluded)
            {
                // Screening needs an included mapping, a tag value record, a reference and a valid
                // real target; otherwise TagScreenedValue keeps its previous value.
                if (Tag?.VQT != null && variableReference != null)
                {
                    IValueContainerInstance instance = GetVariableParam(out indexName);
                    if (DoesVariableParameterExistsAndValid(instance))
                    {
                        double? screenedValue;

                        if (Tag.VQT.Quality == Quality.Good || Tag.VQT.Quality == Quality.Replaced)
                        {
                            if (Tag.VQT.Value != null && !double.IsNaN((double)Tag.VQT.Value))
                            {
                                // The maximum is tested first. With limits 0 and 100, a value of
                                // 120 goes to TagMaxOutOfRange and, with "Clip", screens to 100,
                                // while -5 with "Clip" screens to 0.
                                if (TagMaximumValue != null && Tag.VQT.Value > TagMaximumValue)
                                {
                                    screenedValue = SetScreenedValue(TagMaxOutOfRange, TagMaximumValue);
                                }
                                else if (TagMinimumValue != null && Tag.VQT.Value < TagMinimumValue)
                                {
                                    screenedValue = SetScreenedValue(TagMinOutOfRange, TagMinimumValue);
                                }
                                else
                                {
                                    screenedValue = Tag.VQT.Value;
                                }
                            }
                            else
                            {
                                screenedValue = null;
                            }
                        }
                        else
                        {
                            // Any quality other than Good or Replaced yields TagLastGoodValue when
                            // TagIfBadQuality is the default or empty, otherwise null; a NaN last
                            // good value also becomes null.
                            screenedValue = UseLastGoodValue.Equals(TagIfBadQuality, StringComparison.Ordinal) || string.IsNullOrEmpty(TagIfBadQuality)
                                                ? TagLastGoodValue == null || double.IsNaN((double) TagLastGoodValue)
                                                      ? (double?) null
                                                      : TagLastGoodValue
                                                : null;
                        }

                        // Always assigned, even when null, so Revision rises on every screening
                        // pass that reaches here.
                        UpdateTagScreenedValue(screenedValue);
                    }
                }
            }
        }

        void ResetTagDataForExcludedTags()
        {
            Status = TagMappingStatus.TagStatusUndefined;
            ErrorMessage = "Tag mapping excluded";
        }

        double? SetScreenedValue(string outOfRange, double? clipValue)
        {
            // "Clip" or empty returns the limit itself, Use Last Good Value returns the last good
            // value (null if it is missing or NaN), and any other text returns null.
            if ("Clip".Equals(outOfRange, StringComparison.Ordinal) || string.IsNullOrEmpty(outOfRange))
            {
                return clipValue;
            }

            return UseLastGoodValue.Equals(outOfRange, StringComparison.Ordinal)
                       ? (TagLastGoodValue == null || double.IsNaN((double) TagLastGoodValue) ? (double?) null : TagLastGoodValue)
                       : null;
        }

        public void UpdateLastGoodTags()
        {
            if (IsIncluded && variableReference != null && Tag != null)
            {
                // Only a numeric screened value for a still-valid target becomes the new last good
                // value; null or NaN keeps the previous one.
                if (TagScreenedValue != null && !double.IsNaN((double)TagScreenedValue))
                {
                    IValueContainerInstance instance = GetVariableParam(out indexName);
                    if (DoesVariableParameterExistsAndValid(instance))
                    {
                        UpdateTagLastGoodValue(TagScreenedValue);
                    }
                }
            }
        }

        public void SetTags()
        {
            if (IsIncluded && Tag != null && variableReference != null)
            {
                if (TagScreenedValue != null && !double.IsNaN((double)TagScreenedValue))
                {
                    IValueContainerInstance instance = GetVariableParam(out indexName);
                    if (DoesVariableParameterExistsAndValid(instance))
                    {
                        if (instance is IVariableInstance variableInstance)
                        {
                            // VarUOM takes precedence over the instance's display units. When both
                            // are empty, the screened number is written unconverted; otherwise it
                            // is converted between the internal unit and that unit before it is
                            // written for the current simulation mode and index.
                            string unit = string.IsNullOrEmpty(VarUOM) ? variableInstance.DisplayUnits : VarUOM;
                            double value = string.IsNullOrEmpty(unit)
                                               ? (double)TagScreenedValue
                                               : UomConverter.Convert(variableInstance.InternalUnit, unit, (double)TagScreenedValue, variableInstance.VarType);
                            var simulation = (ISimulation)TopObject;
                            variableInstance.UpdateValue(value, true, ((ISimulationInternal)simulation).CurrentSimulationMode, indexName);
                        }
                        else if (instance is IParameterInstance parameterInstance)
                        {
                            string unit = string.IsNullOrEmpty(VarUOM) ? parameterInstance.DisplayUnits : VarUOM;
                            double value = string.IsNullOrEmpty(unit)
                                               ? (double)TagScreenedValue
                                               : UomConverter.Convert(parameterInstance.InternalUnit, unit, (double)TagScreenedValue, parameterInstance.ParameterType);
                            var simulation = (ISimulation)TopObject;
                            parameterInstance.UpdateInstanceValue(value, true, true, indexName, (ISimulationInternal)simulation);
                        }
                    }
                }
            }
        }

        public void GetTags()
        {
            if (IsIncluded)
            {
                if (Tag?.VQT != null && variableReference != null)
                {
                    IValueContainerInstance instance = GetVariableParam(out indexName);
                    if (DoesVariableParameterExistsAndValid(instance))
                    {
                        // The model value is read in VarUOM into the tag. A variable is Good when
                        // it solved successfully or is specified in the current simulation mode.
                        Tag.VQT.Value = instance.GetVariableParameterValue(indexName, VarUOM, out IVariableInstance variableInstance, out IParameterInstance parameterInstance);

                        if (variableInstance != null)
                        {
                            Tag.VQT.Quality = variableInstance.SolvedStatus == SimCentral.Server.Solver.Interfaces.SolvedStatusReason.Success ||
                                              variableInstance.IsSpecifiedInMode(((ISimulationInternal) ((ISimulation) TopObject)).CurrentSimulationMode)
                                                  ? Quality.Good
                                                  : Quality.Bad;
                        }
                        else if (parameterInstance != null)
                        {
                            string badgeColor = ((IInternalParameterInstance)parameterInstance).GetBadgeColor(null);
                            // A parameter whose badge color is Yellow or Red makes the tag Bad;
                            // any other color makes it Good.
                            Tag.VQT.Quality = badgeColor.Equals("Yellow", StringComparison.Ordinal) || badgeColor.Equals("Red", StringComparison.Ordinal)
                                                  ? Quality.Bad
                                                  : Quality.Good;
                        }
                        Revision++;
                        return;
                    }
                }
            }

            if (!IsIncluded)
            {
                // An excluded mapping resets the tag's value record when both exist.
                Tag?.VQT?.Reset();
            }
        }

        private bool TagCannotBecomeGood()
        {
            // True for a missing tag, for a string or boolean tag, or for the excluded,
            // not-checked and not-found statuses, which CheckVariableParameter therefore leaves in
            // place.
            return Tag == null ||
                Status == TagMappingStatus.TagStatusUndefined ||
                Tag.TagDataType == TagDataType.Boolean ||
                Tag.TagDataType == TagDataType.StringType ||
                Status == TagMappingStatus.TagStatusCheckCannotComplete ||
                Status == TagMappingStatus.TagNotFound;
        }

        void CheckTag(bool requerried)
        {
            // An invalid tag becomes TagNotFound after a requery and TagStatusCheckCannotComplete
            // otherwise. A valid string tag is incomplete and a boolean tag is not real.
            if (Tag != null)
            {
                if (!Tag.IsTagValid)
                {
                    if (requerried)
                    {
                        if (Status == TagMappingStatus.TagNotFound) { return; }
                        if (Status != TagMappingStatus.TagNotFound)
                        {
                            Status = TagMappingStatus.TagNotFound;
                            ErrorMessage = "Tag not found";
                        }
                    }
                    else
                    {
                        Status = TagMappingStatus.TagStatusCheckCannotComplete;
                        ErrorMessage = "Tag is not checked";
                    }
                    return;
                }

                if (Tag.TagDataType == TagDataType.StringType)
                {
                    Status = TagMappingStatus.OnlyConnectedToTheTagMapping;
                    ErrorMessage = "Tag mapping incomplete";
                    return;
                }
                if (Tag.TagDataType == TagDataType.Boolean)
                {
                    Status = TagMappingStatus.TagDataTypeNotReal;
                    ErrorMessage = "Tag data type is not real";
                    return;
                }
            }

            // With no tag or a valid numeric tag, a status left over from a failed tag check drops
            // back to incomplete, ready for CheckVariableParameter to raise it.
            if (Status == TagMappingStatus.TagStatusCheckCannotComplete || Status == TagMappingStatus.TagNotFound)
            {
                Status = TagMappingStatus.OnlyConnectedToTheTagMapping;
                ErrorMessage = "Tag mapping incomplete";
                return;
            }

            if (Status == TagMappingStatus.OnlyConnectedToTheTagMapping)
            {
                ErrorMessage = "Tag mapping incomplete";
            }
        }

        public IValueContainerInstance GetVariableParam(out string index)
        {
            string FetchVarParamIndexName()
            {
                return NewCode.VariableSvc.GetArrayElementIndexNameFromFullName(variableReference.CachedReferenceName);
            }
            // variableReference must be set before this is called. The name is looked up first as
            // a variable in the main flowsheet, then as a parameter; index stays empty unless one
            // is found. The return is null when neither exists.
            index = string.Empty;
            var simulation = (ISimulation)TopObject;
            IVariableInstance instance = ((ISimulationInternal)simulation).MainIFlowsheet.FindVariable(variableReference.CachedReferenceName);
            if (instance != null)
            {
                index = FetchVarParamIndexName();
                return instance;
            }

            IParameterInstance parameterInstance = ((IFlowsheet)simulation.MainFlowsheet).FindParameter(variableReference.CachedReferenceName);

            if (parameterInstance != null)
            {
                index = FetchVarParamIndexName();
            }
            return parameterInstance;
        }

        bool DoesVariableParameterExistsAndValid(IValueContainerInstance instance)
        {
            // Returns false if the parameter data type is not a real.
            bool IsParameterReal(IParameterInstance paramInstance)
            {
                if (paramInstance == null || paramInstance.LmParameterDataType != LmParameterDataType.Real)
                {
                    Status = TagMappingStatus.TagDataTypeNotReal;
                    ErrorMessage = "Parameter data type is not real";
                    return false;
                }
                return true;
            }

            // A scalar is valid as it is. An array is valid only when the indexName field is
            // non-empty and that element is available, so GetVariableParam must have refreshed it
            // just before. A parameter must also be real, and that test sets TagDataTypeNotReal
            // when it fails.
            bool valid = false;
            if (instance is IVariableInstance variable)
            {
                valid = variable.IsScalar || (!string.IsNullOrEmpty(indexName) && variable.IsVariableAvailable(indexName));
            }
            else if (instance is IParameterInstance param)
            {
                valid = (param.IsScalar || (!string.IsNullOrEmpty(indexName) && param.IsElementAvailable(indexName))) && IsParameterReal(param);
            }

            return valid;
        }

        public void SnapshotUpdateTag(double? value, Quality quality)
        {
            // Restores tag value and quality directly without touching Revision; Tag and its VQT
            // must be non-null.
            Tag.VQT.Value = value;
            Tag.VQT.Quality = quality;
        }


        public void SnapshotUpdate(double? screenedValue, double? lastGoodValue, double? minValue, double? maxValue)
        {
            // Restores the screening values through the properties rather than the Update methods,
            // so Revision is unchanged.
            TagScreenedValue = screenedValue;
            TagLastGoodValue = lastGoodValue;
            TagMinimumValue = minValue;
            TagMaximumValue = maxValue;
        }

        /// <summary>
        /// A tag mapping is made through its tag collection; it is not copied.
        /// </summary>
        public override ISimObject CopyItem(ISimObject parent, string newName)
        {
            // When ItemTypeString is null, the message falls back to the ItemType enum text.
            throw new NotSupportedException(StringUtilities.FormatWith("{0} '{1}' cannot be copied.", ItemTypeString ?? ItemType.ToString(), Name));
        }

        /// <summary>The name of the mapped variable or parameter (its reference's).</summary>
        public string CachedReferenceName
        {
            get => variableReference?.CachedReferenceName;
            set
            {
                // Without a reference, an assigned name is discarded.
                if (variableReference != null)
                {
                    variableReference.CachedReferenceName = value;
                }
            }
        }

        /// <summary>Follows a rename of the mapped variable's model or name.</summary>
        public void Rename(string oldName, string newName, bool isConnector)
        {
            // Does nothing when no variable is mapped.
            variableReference?.Rename(oldName, newName, isConnector);
        }

        public string TagName => this.GetTagName();
        public string TagFullName => this.GetTagFullName();
        public string PIPointName => this.GetPIPointName();
        public string PIPointUOM => this.GetPIPointUOM();
        public string UOM => this.GetTagUOM();
        public Quality Quality => this.GetTagQuality();
        public double TagValue => this.GetTagValue();
        public string VariablePrimaryKey => this.GetVariablePrimaryKey();

        /// <summary>An unknown text reads as the default, Use Last Good Value.</summary>
        public TagIFQualityBadOptions TagIfBadQualitySetting =>
            Enum.TryParse(TagIfBadQuality.Replace(' ', '_'), true, out TagIFQualityBadOptions option)
                ? option : TagIFQualityBadOptions.Use_Last_Good_Value;
    }
}
