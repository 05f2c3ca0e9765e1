/*
 * Represents a graphical reference to a simulation variable or parameter. Its settings live in the
 * string and double dictionaries inherited from the base class, and the referenced name is kept
 * under the "Name" string key. AddDirtyChild registers that name with a WorkInProgress, and Rename
 * rewrites it. ReferencedObjectId is set through ReferenceHelper or reset to 0, and
 * UpdateReferenceWidth then uses it to look up the variable or parameter, pick its units and store
 * a measured "Width". Revision tracking of the referenced object is delegated to a ReferenceOwner.
 */
namespace SimCentral.Server.SimulationBuilding.Engineering.Graphical
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Globalization;

    using global::Ixvoto.Utilities;
    using global::Ixvoto.Utilities.Logging;
    using global::NewCode;
    using global::SimCentral.Server.LibraryManagement.Interfaces;
    using global::SimCentral.Server.Shared;
    using global::SimCentral.Server.SimulationBuilding.Engineering.Utilities;
    using global::SimCentral.Server.SimulationBuilding.Engineering.Visitors;
    using global::SimCentral.Server.SimulationBuilding.Interfaces;
    using SimCentral.Server.SimulationBuilding.Engineering.Simulations;

    public class VariableReference : GraphicalObject, IVariableReference, IReference
    {
        private readonly ReferenceOwner referenceOwner;
        public VariableReference(ISimObject owner, string name) : base(owner, name, ItemTypes.VariableReference)
        {
            // When the owner is null, the owner id passed to ReferenceOwner falls back to 0.
            referenceOwner = new ReferenceOwner(this, owner?.ObjectId ?? 0, 0x_0000_0000);
        }

        public VariableReference(ISimObject owner, string name, VariableReference source) : base(owner, name, source, ItemTypes.VariableReference)
        {
            referenceOwner = new ReferenceOwner(this, owner?.ObjectId ?? 0, 0x_0000_0000);
            // Only the display unit and VariableExists are copied from the source, so
            // UsingDisplayUnitValue starts as false on the copy.
            VarRefDisplayUnit = source.VarRefDisplayUnit;
            VariableExists = source.VariableExists;
        }

        public string VarRefDisplayUnit { get; set; }

        public bool UsingDisplayUnitValue { get; set; }

        public string VariableExists { get; set; }

        public bool IsUserOverrides
        {
            // The flag is stored as a string, and setting it to false writes an empty string. Any
            // stored value other than "Yes" (compared case-insensitively) therefore reads as
            // false.
            get => GetSValue("IsUserOverrides") != null && GetSValue("IsUserOverrides").Equals("Yes", StringComparison.OrdinalIgnoreCase);
            set => this.SetSValue("IsUserOverrides", value ? "Yes" : string.Empty);
        }

        public void Rename(string oldName, string newName, bool isConnector)
        {
            // Name and Revision change only when the helper reports a new name, so a rename that
            // doesn't touch this reference leaves its revision alone.
            if (ReferenceHelper.GetNewNameAfterRename(GetSValue("Name"), oldName, newName, isConnector, out var newValue))
            {
                SetSValue("Name", newValue);
                ++Revision;
            }
        }

        /// <summary>
        /// Calls the <paramref name="work"/>'s AddDirtyChild.
        /// </summary>
        public override void AddDirtyChild(WorkInProgress work)
        {
            // A reference with no "Name" string is not registered with the work in progress at
            // all.
            if (this.StringsDictionary.TryGetValue("Name", out var variableParameterName))
            {
                work.CreateEntryIfNotExistForVariableReference(variableParameterName);
                work.AddReference(this, variableParameterName);
            }
        }

        public override string ToString()
        {
            // "X4" writes the id as hex padded to at least four digits, so 255 becomes "00FF". The
            // name is right-aligned in eight characters.
            var objectId = ObjectId.ToString("X4", CultureInfo.InvariantCulture);
            return StringUtilities.FormatWith("{0,8} {1} {2} {3} {4}", Name, "0x", objectId, ItemType, VarRefDisplayUnit);
        }

        public override void Accept(ISimObjectBaseVisitor visitor)
        {
            base.Accept(visitor);
            // After the base visit, the visitor is cast to ISimObjectVisitor to dispatch the
            // variable-reference visit.
            this.VisitVariableReference(visitor as ISimObjectVisitor);
        }

        public void VisitVariableReference(ISimObjectVisitor visitor) => visitor.VisitVariableReference(this);

        public override void SetGraphicalPositionSize(Dictionary<string, double> doubles, Dictionary<string, string> strings)
        {
            // A null doubles dictionary skips the whole update, including the strings.
            if (doubles == null)
            {
                return;
            }

            foreach (var item in doubles)
            {
                this.SetDValue(item.Key, item.Value);
            }

            foreach (var item in strings)
            {
                this.SetSValue(item.Key, item.Value);
            }

            // The display unit is derived after all strings are written, from the same
            // dictionary's "VarRefUnit" entry.
            this.SetVarRefDisplayUnit(strings);
        }

        public void SetGraphicalStyleColorLabel(Dictionary<string, double> doubleProperties, Dictionary<string, string> stringProperties)
        {
            // A null strings dictionary skips everything. A null doubles dictionary only skips the
            // doubles. Unlike the other setters, this one does not touch the display unit.
            if (stringProperties == null)
            {
                return;
            }

            if (doubleProperties != null)
            {
                foreach (var item in doubleProperties)
                {
                    SetDValue(item.Key, item.Value);
                }
            }

            foreach (var item in stringProperties)
            {
                this.SetSValue(item.Key, item.Value);
            }
        }

        public void SetVarRefUom(Dictionary<string, double> doubleProperties, Dictionary<string, string> stringProperties)
        {
            // An empty strings dictionary is treated like null and nothing is written, not even
            // the doubles.
            if (stringProperties == null || stringProperties.Count == 0)
            {
                return;
            }

            if (doubleProperties != null)
            {
                foreach (var item in doubleProperties)
                {
                    SetDValue(item.Key, item.Value);
                }
            }

            foreach (var item in stringProperties)
            {
                var key = item.Key;
                var value = item.Value;
                this.SetSValue(key, value);
            }

            this.SetVarRefDisplayUnit(stringProperties);
        }

        private void SetVarRefDisplayUnit(Dictionary<string, string> stringProperties)
        {
            if (stringProperties.TryGetValue("VarRefUnit", out var varRefUnit))
            {
                // The flag turns on only when a unit was already recorded and a different one
                // arrives. For example, null to "m" leaves it false, while "m" to "ft" sets it
                // true. Nothing here ever sets it back to false.
                if (!UsingDisplayUnitValue && VarRefDisplayUnit != null && !varRefUnit.Equals(VarRefDisplayUnit, StringComparison.Ordinal))
                {
                    UsingDisplayUnitValue = true;
                }

                VarRefDisplayUnit = varRefUnit;
            }
        }

        public Dictionary<string, double> GetGraphicalDoubles()
        {
            return DoublesDictionary;
        }

        public Dictionary<string, string> GetGraphicalStrings()
        {
            return StringsDictionary;
        }

        public int LastReferenceObjectRevision => referenceOwner.LastReferenceObjectRevision;

        public void CompareAndUpdateRevision(ISimObject simObject) => referenceOwner.CompareAndUpdateRevision(simObject);

        public long ReferencedObjectId { get; set; }

        public string CachedReferenceName { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }

        private static double MeasureVariableReference(string referencedVarParamName, string unit, bool showUnit, bool isDescriptionShown)
        {
            const double systemSizeFactor = 0.7;
            // The block name is the text before the first dot. With no dot its width is 0.
            var dotIndex = referencedVarParamName.IndexOf('.');
            var blockNameWidth = MeasureString(dotIndex < 0 ? string.Empty : referencedVarParamName.Substring(0, dotIndex), systemSizeFactor);
            // The width beyond the block name is rounded up to the next multiple of 30. The block
            // width is added back, that total is rounded up to the next multiple of 50, and 79 is
            // added. For example, a full width of 70 and a block width of 35 give 2*30+35=95, then
            // 95/50=1, then (1+1)*50+79=179.
            var textMinWidth = ((int)(((int)((MeasureString(referencedVarParamName, systemSizeFactor) - blockNameWidth) / 30) + 1) * 30 + blockNameWidth) / 50 + 1) * 50 + 79;
            if (showUnit)
            {
                // The unit text is measured with a 0.75 factor instead of 0.7, and the description
                // adds a fixed 215.
                textMinWidth += (int)MeasureString(unit, 0.75);
            }

            if (isDescriptionShown)
            {
                textMinWidth += 215;
            }

            return textMinWidth;
        }

        private static double MeasureString(string name, double factor)
        {
            // Text is measured in 13-point Segoe UI on a throwaway 1x1 bitmap. The width is scaled
            // by the factor and rounded up.
            var invariantFloat = float.Parse("13", CultureInfo.InvariantCulture);
            using (Font font = new Font("Segoe UI", invariantFloat))
            using (Bitmap bitmap = new Bitmap(1, 1))
            using (Graphics g = Graphics.FromImage(bitmap))
            {
                return Math.Ceiling(g.MeasureString(name, font).Width * factor);
            }
        }

        public void UpdateShowHideAttributes(GraphicalProperties graphicalProperties)
        {
            // Any non-empty value sets the flag to "Yes". Empty values never clear a flag that is
            // already set.
            if (!string.IsNullOrEmpty(graphicalProperties.IsNameHidden))
            {
                SetSValue("IsNameHidden", "Yes");
            }

            if (!string.IsNullOrEmpty(graphicalProperties.IsUnitsHidden))
            {
                SetSValue("IsUnitsHidden", "Yes");
            }

            if (!string.IsNullOrEmpty(graphicalProperties.ShowSpecification))
            {
                SetSValue("ShowSpecification", "Yes");
            }
        }

        public void UpdateReferenceWidth(ISimulationInternal sim, string referencedVarParamName)
        {
            this.GetGraphicalStrings().TryGetValue("ShowDescription", out var showDescription);
            // The match is ordinal and case-sensitive, unlike IsUserOverrides.
            var isDescriptionDispayed = "Yes".Equals(showDescription, StringComparison.Ordinal);
            var isShowUnit = false;
            var units = string.Empty;
            // Variables are checked before parameters. A variable shows its unit when it has a
            // non-empty internal unit, and it uses display units falling back to default units. If
            // the id matches neither dictionary, no unit is shown, but the width is still computed
            // and stored.
            if (sim.PrimaryKeyVariableDictionary.TryGetValue(this.ReferencedObjectId, out var variableKeyValue))
            {
                var var = (ModelKernel)variableKeyValue.Item1;
                isShowUnit = !string.IsNullOrEmpty(var.Variables[variableKeyValue.Item2].InternalUnit);
                units = var.Variables[variableKeyValue.Item2].DisplayUnits ?? var.Variables[variableKeyValue.Item2].DefaultUnit;
            }
            else if (sim.PrimaryKeyParameterDictionary.TryGetValue(this.ReferencedObjectId, out var parameterInstance))
            {
                var dataType = parameterInstance.LmParameterDataType;
                // A parameter shows its unit only for setpoint and double data types.
                isShowUnit = dataType == LmParameterDataType.SetpointValueDataType || dataType == LmParameterDataType.DoubleParameterValueDataType;
                units = parameterInstance.DisplayUnits ?? parameterInstance.DefaultUnit;
            }

            var textMinWidth = MeasureVariableReference(referencedVarParamName, units, isShowUnit, isDescriptionDispayed);
            SetDValue("Width", textMinWidth);
        }

        public void CacheReferencedObjectId(ISimulationInternal sim, string varParamName) => ReferenceHelper.CacheReferenceObjectId(sim, varParamName, this, false);

        public void ClearCachedReferenceObjectId() => ReferencedObjectId = 0L;
    }
}
