namespace SimCentral.Server.SimulationBuilding.Engineering.Trends
{
    using Shared;
    using Ixvoto.Utilities.Utilities;
    using Interfaces;
    using System.Collections.Generic;
    using System.Linq;
    using NextGenServices.Contract.ISimSessionService.Messages;
    using Engineering.Visitors;
    using NewCode;
    using SimCentral.Server.SimulationBuilding.Resources;

    /// <summary>
    /// Profile item -- one Y-value and 0 or 1 X-value lists to be graphed
    /// </summary>
    /// <remarks>
    /// This class represents a line in the Profile trend image
    /// </remarks>
    [System.Diagnostics.DebuggerDisplay("{Name} ProfileItem")]
    public class ProfileItem : SimObject, IProfileItem
    {
        #region Constants
        /// <summary>
        /// These defaults are shared with the XML writer, which omits values equal to them;
        /// changing one changes how older files load.
        /// </summary>
        public const string DefaultLabel = "Change Me";
        public const string DefaultAxis = "L";
        public const string DefaultSeriesColor = "#BE1441";
        public const string DefaultGridLineStyle = "1, 0";
        public const string DefaultMarkerStyle = "None";
        public const string DefaultLinePattern = "Line";
        #endregion

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="ProfileItem" /> class.
        /// </summary>
        /// <param name="owner">The owner.</param>
        /// <param name="name">The name.</param>
        public ProfileItem(ISimObject owner, string name)
               : base(owner, name, ItemTypes.ProfileItem)
        {
            this.Label = DefaultLabel;
            this.Axis = DefaultAxis;
            this.SeriesColor = DefaultSeriesColor;
            this.GridLineStyle = DefaultGridLineStyle;
            this.MarkerStyle = DefaultMarkerStyle;
            this.LinePattern = DefaultLinePattern;
        }
        #endregion

        #region Properties

        public IReadOnlyList<ProfileVariableItem> VariableItems
        {
            get { return this.variableItems; }
        }

        public ProfileVariableItem XAxisVariableItem { get; private set; }

        /// <summary>
        /// Implements ISimObject CopyItem method.
        /// Not supported for Profile Y ProfileItems.
        /// </summary>
        /// <param name="parent">The parent.</param>
        /// <param name="newName">New name.</param>
        /// <returns>Returns the profile item object copy.</returns>
        /// <exception cref="System.NotSupportedException"></exception>
        public override ISimObject CopyItem(ISimObject parent, string newName)
        {
            // Copying single items is not supported, so callers must copy through the owning
            // profile.
            throw new System.NotSupportedException();
        }
        /// <summary>
        /// Gets or sets the label.
        /// </summary>
        /// <value>
        /// The label.
        /// </value>
        public string Label { get; set; }

        /// <summary>
        /// Gets or sets the display units.
        /// </summary>
        /// <value>
        /// The display units.
        /// </value>
        public string DisplayUnits { get; set; }

        /// <summary>
        /// Gets or sets the X axis label display units.
        /// </summary>
        /// <value>
        /// The x axis label display units.
        /// </value>
        public string XAxisLabelDisplayUnits { get; set; }

        /// <summary>
        /// Gets the simobject display units.
        /// </summary>
        /// <value>
        /// The simobject display units.
        /// </value>
        public string SimObjectDisplayUnits => this.ChosenVariableItem?.SimObjectDisplayUnits;

        /// <summary>
        /// Gets the X axis label simobject display units.
        /// </summary>
        /// <value>
        /// The x axis label simobject display units.
        /// </value>
        public string XAxisLabelSimObjectDisplayUnits => this.XAxisVariableItem?.SimObjectDisplayUnits;

        /// <summary>
        /// Gets the internal unit.
        /// </summary>
        /// <value>
        /// The internal unit.
        /// </value>
        public string InternalUnit => this.ChosenVariableItem?.InternalUnit;

        /// <summary>
        /// Gets or sets the flag for whether the values are converted to the
        /// user's chosen unit system.
        /// </summary>
        /// <value>
        /// true if the current value is to be displayed in the user's chosen unit system.
        /// </value>
        public bool IsUnitsSetByUser { get; set; }

        /// <summary>
        /// Gets the var type.
        /// </summary>
        /// <value>
        /// The variable type.
        /// </value>
        public string VarType => this.ChosenVariableItem?.VarType;

        /// <summary>
        /// Gets or sets the axis.
        /// </summary>
        /// <value>
        /// The axis.
        /// </value>
        public string Axis { get; set; }

        /// <summary>
        /// Gets or sets the line pattern.
        /// </summary>
        /// <value>
        /// The line pattern.
        /// </value>
        public string LinePattern { get; set; }

        /// <summary>
        /// Gets or sets the series color.
        /// </summary>
        /// <value>
        /// The color of the series.
        /// </value>
        public string SeriesColor { get; set; }

        /// <summary>
        /// Gets or sets the grid line style.
        /// </summary>
        /// <value>
        /// The grid line style.
        /// </value>
        public string GridLineStyle { get; set; }

        /// <summary>
        /// Gets or sets the marker style.
        /// </summary>
        /// <value>
        /// The marker style.
        /// </value>
        public string MarkerStyle { get; set; }

        /// <summary>
        /// Gets the chosen variable item.
        /// </summary>
        /// <value>
        /// The first variable item associated with a parameter or variable.
        /// </value>
        public IProfileVariableItem ChosenVariableItem { get; private set; }

        /// <summary>
        /// X-Axis variable name property
        /// </summary>
        /// <value>
        /// The name of the variable.
        /// </value>
        public string XAxisVariableName => this.XAxisVariableItem?.CachedReferenceName;

        /// <summary>
        /// X-Axis Var type property
        /// </summary>
        /// <value>
        /// The type of the variable.
        /// </value>
        public string XAxisVarType => this.XAxisVariableItem?.VarType;

        /// <summary>
        /// X-Axis internal unit property
        /// </summary>
        /// <value>
        /// The variable internal unit.
        /// </value>
        public string XAxisVarInternalUnit => this.XAxisVariableItem?.InternalUnit;

        /// <summary>
        /// Gets or sets the flag for whether the values are converted to the
        /// user's chosen unit system.
        /// </summary>
        /// <value>
        /// true if the current value is to be displayed in the user's chosen unit system.
        /// </value>
        public bool IsXAxisLabelUnitsSetByUser { get; set; }

        /// <summary>
        /// Gets or sets the X-Axis variable status.
        /// </summary>
        /// <value>
        /// The X-Axis variable status.
        /// </value>
        public string XAxisVariableStatus { get; private set; }
        #endregion

        #region Public Methods

        /// <summary>
        /// Accepts the specified visitor.
        /// </summary>
        /// <param name="visitor">The visitor.</param>
        public override void Accept(ISimObjectBaseVisitor visitor)
        {
            base.Accept(visitor);
            // The visitor is cast with 'as', so a visitor that does not implement
            // ISimObjectVisitor leads to a NullReferenceException in VisitProfileItem.
            this.VisitProfileItem(visitor as ISimObjectVisitor);
        }

        public void VisitProfileItem(ISimObjectVisitor visitor)
        {
            visitor.VisitProfileItem(this);
        }
        /// <summary>
        /// Updates the profile item from unit of work new items.
        /// </summary>
        /// <param name="work">The work.</param>
        /// <exception cref="System.ArgumentException">Thrown if the Variable primary key is null or invalid</exception>
        public void UpdateFromUnitOfWorkNewItems(UnitOfWorkMsg work)
        {
            foreach (var item in work.NewItems)
            {
                switch (item.ItemType)
                {
                    case "VariableItem":
                        var var = Profile.GetVariableShortName(item.Strings["VariablePrimaryKey"]);
                        this.AddVariableItem(var);
                        break;

                    case "XVariableItem":
                        var varPrimaryKey = item.Strings["VariablePrimaryKey"];
                        // Only the X path rejects an empty key here; the Y path passes the key
                        // straight to GetVariableShortName.
                        varPrimaryKey.ThrowIfStringNullOrEmptyArgument(varPrimaryKey, "Variable primary key cannot be empty for creation");
                        var xVar = Profile.GetVariableShortName(varPrimaryKey);
                        this.AddXVariableItem(xVar);
                        break;
                }
            }
        }

        /// <summary>
        /// Adds a variable item unless one with the same name is already present.
        /// </summary>
        /// <param name="flattenName">Name of the flatten.</param>
        public void AddVariableItem(string flattenName)
        {
            var varItem = new ProfileVariableItem(this, flattenName);

            // The item is built first only to get its Name; a duplicate is dropped without any
            // error and leaves the revision unchanged.
            if (this.IsVariableAlreadyAdded(varItem.Name))
            {
                return;
            }

            this.variableItems.Add(varItem);

            this.SetPropertiesWhichAreAffectedByVariableItems();
        }

        /// <summary>
        /// Adds XVariableItem
        /// </summary>
        /// <param name="flattenName">Name of the flatten.</param>
        public void AddXVariableItem(string flattenName)
        {
            // Replacing the X variable does not bump Revision or reset the X-axis units; those
            // resets happen only on removal.
            this.XAxisVariableItem = new ProfileVariableItem(this, flattenName);
        }

        /// <summary>
        /// Updates from unit of work removed items.
        /// </summary>
        /// <param name="work">The work.</param>
        public void UpdateFromUnitOfWorkRemovedItems(UnitOfWorkMsg work)
        {
            foreach (var item in work.RemovedItems)
            {
                switch (item.ItemType)
                {
                    case "VariableItem":
                        var varPrimaryKey = item.Strings["VariablePrimaryKey"];
                        this.RemoveVariableItem(varPrimaryKey);
                        break;

                    case "XVariableItem":
                        if (this.XAxisVariableItem != null)
                        {
                            this.XAxisVariableItem = null;
                            this.SetPropertiesWhichAreAffectedByXVariableItem();
                            // Removing an X variable clears the user's X units, since they applied
                            // to that variable.
                            this.Revision++;
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Updates the dirty items.
        /// </summary>
        /// <param name="work">The work.</param>
        public void UpdateFromUnitOfWorkDirtyItems(UnitOfWorkMsg work)
        {
            bool newRevision = false;
            foreach (var dirtyItem in work.DirtyItems)
            {
                if (dirtyItem.Strings != null)
                {
                    if (dirtyItem.Strings.TryGetValue("DisplayUnits", out string displayUnits))
                    {
                        this.DisplayUnits = displayUnits;
                        newRevision = true;
                    }

                    if (dirtyItem.Strings.TryGetValue("XAxisLabelDisplayUnits", out string xAxisLabelDisplayUnits))
                    {
                        this.XAxisLabelDisplayUnits = xAxisLabelDisplayUnits;
                        newRevision = true;
                    }

                    if (dirtyItem.Strings.TryGetValue("Axis", out displayUnits))
                    {
                        this.Axis = displayUnits;
                        newRevision = true;
                    }

                    if (dirtyItem.Strings.TryGetValue("SeriesColor", out displayUnits))
                    {
                        this.SeriesColor = displayUnits;
                        newRevision = true;
                    }

                    if (dirtyItem.Strings.TryGetValue("Label", out displayUnits))
                    {
                        this.Label = displayUnits;
                        newRevision = true;
                    }

                    if (dirtyItem.Strings.TryGetValue("LinePattern", out displayUnits))
                    {
                        this.LinePattern = displayUnits;
                        // Changing the pattern can overwrite MarkerStyle and GridLineStyle, so a
                        // MarkerStyle or GridLineStyle sent in the same message is applied
                        // afterwards and takes precedence.
                        this.RefreshLinePattern();
                        newRevision = true;
                    }

                    if (dirtyItem.Strings.TryGetValue("GridLineStyle", out displayUnits))
                    {
                        this.GridLineStyle = displayUnits;
                        // The remembered style is restored when the pattern switches back;
                        // RefreshLinePattern itself never writes these fields, so a forced "0" or
                        // "None" is never remembered.
                        this._previousGridLineStyle = displayUnits;
                        this.RefreshLinePattern();
                        newRevision = true;
                    }

                    if (dirtyItem.Strings.TryGetValue("MarkerStyle", out displayUnits))
                    {
                        this.MarkerStyle = displayUnits;
                        this._previousMarkerStyle = displayUnits;
                        this.RefreshLinePattern();
                        newRevision = true;
                    }
                }

                if (dirtyItem.Bools != null)
                {
                    if (dirtyItem.Bools.TryGetValue("IsUnitsSetByUser", out bool isUnitsSetByUser))
                    {
                        this.IsUnitsSetByUser = isUnitsSetByUser;
                        newRevision = true;
                    }

                    if (dirtyItem.Bools.TryGetValue("IsXAxisLabelUnitsSetByUser", out bool isXAxisLabelUnitsSetByUser))
                    {
                        this.IsXAxisLabelUnitsSetByUser = isXAxisLabelUnitsSetByUser;
                        newRevision = true;
                    }
                }

                // newRevision is never reset inside the loop, so once one dirty item sets it,
                // every later dirty item in the message also bumps Revision.
                if (newRevision)
                {
                    this.Revision++;
                }
            }
        }

        /// <summary>
        /// Reevaluates the variable items errors.
        /// </summary>
        public void ReevaluateVariableItemsErrors()
        {
            // The revision check runs first so that changes in the referenced objects mark this
            // item as changed before the errors are re-evaluated.
            this.CompareAndUpdateRevision();
            foreach (var item in this.VariableItems)
            {
                item.ReevaluateAssociatedSimObject();
            }

            // The chosen item is picked again after re-evaluation, because the associations may
            // have changed.
            this.SetPropertiesWhichAreAffectedByVariableItems();
            this.XAxisVariableItem?.ReevaluateAssociatedSimObject();
            this.ReevaluateXAxisVariableErrors();
        }

        /// <summary>
        /// Processes the model rename.
        /// </summary>
        /// <param name="existingModelName">Name of the existing model.</param>
        /// <param name="newModelName">New name of the model.</param>
        public void ProcessModelRename(string existingModelName, string newModelName, bool isConnector = false)
        {
            foreach (var item in this.VariableItems)
            {
                item.Rename(existingModelName, newModelName, isConnector);
            }

            this.XAxisVariableItem?.Rename(existingModelName, newModelName, isConnector);
        }

        /// <summary>
        /// This method processes the flow sheet variable name.
        /// </summary>
        /// <param name="existingVariableName">Existing name of the variable.</param>
        /// <param name="newVariableName">New name of the variable.</param>
        public void ProcessFlowSheetVariableName(string existingVariableName, string newVariableName)
        {
            // As with a model rename, the X variable is renamed too.
            foreach (var item in this.VariableItems)
            {
                item.Rename(existingVariableName, newVariableName, false);
            }

            this.XAxisVariableItem?.Rename(existingVariableName, newVariableName, false);
        }
        #endregion

        #region Private and Internal Methods

        /// <summary>
        /// Removes the variable item.
        /// </summary>
        /// <param name="varPrimaryKey">The name.</param>
        internal void RemoveVariableItem(string varPrimaryKey)
        {
            var shortName = Profile.GetVariableShortName(varPrimaryKey);
            // When no item matches, Remove(null) does nothing, but Revision is still bumped.
            var varReference = this.VariableItems.FirstOrDefault(t => t.CachedReferenceName.Equals(shortName, System.StringComparison.OrdinalIgnoreCase));
            this.variableItems.Remove(varReference);
            //// NOTE: We are not calling ReevaluateVariableItemsErrors because we don't want to change the undo affect of calling this overall sequence. 
            this.SetPropertiesWhichAreAffectedByVariableItems();
            this.Revision++;
        }

        private bool IsVariableAlreadyAdded(string flattenName)
        {
            return this.VariableItems.Any(a => a.CachedReferenceName.Equals(flattenName, System.StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Sets the properties which are affected by variable items.
        /// </summary>
        private void SetPropertiesWhichAreAffectedByVariableItems()
        {
            // The first Y item bound to a Parameter or Variable sets the units and VarType for the
            // whole line; if there is none, user units are cleared.
            ProfileVariableItem tempVariableItem =
                                this.VariableItems.FirstOrDefault(a =>
                                                                      a.AssociatedFirstSimObject != null &&
                                                                      (a.AssociatedFirstSimObject.ItemType == ItemTypes.Parameter || a.AssociatedFirstSimObject.ItemType == ItemTypes.Variable));
            if (tempVariableItem != null)
            {
                this.ChosenVariableItem = tempVariableItem;
            }
            else
            {
                this.ChosenVariableItem = null;
                this.IsUnitsSetByUser = false;
                this.DisplayUnits = null;
            }

            foreach (var item in this.VariableItems)
            {
                // Items of a different type from the chosen one are flagged; unresolved items are
                // never flagged.
                item.IsIncompatibleWithOtherItems = item.AssociatedFirstSimObject != null && this.VarType != item.VarType;
            }
        }

        /// <summary>
        /// Sets the properties which are affected by Xvariable item.
        /// </summary>
        private void SetPropertiesWhichAreAffectedByXVariableItem()
        {
            this.IsXAxisLabelUnitsSetByUser = false;
            this.XAxisLabelDisplayUnits = null;
        }

        /// <summary>
        /// Compare the prior revision number to updates
        /// </summary>
        private void CompareAndUpdateRevision()
        {
            // The "<" check bumps Revision once per change in the referenced object and ignores
            // repeated calls that see the same revision.
            if (this.ChosenVariableItem != null && this.lastReferenceObjectRevision < this.ChosenVariableItem.AssociatedFirstSimObject.Revision)
            {
                this.lastReferenceObjectRevision = this.ChosenVariableItem.AssociatedFirstSimObject.Revision;
                this.Revision++;
            }

            // The lifted comparison is false when the X object is unresolved, so the non-null
            // access on the next line is reached only when it exists.
            if (this.XAxisVariableItem != null && this.lastXaxisReferenceObjectRevision < this.XAxisVariableItem?.AssociatedFirstSimObject?.Revision)
            {
                this.lastXaxisReferenceObjectRevision = this.XAxisVariableItem.AssociatedFirstSimObject.Revision;
                this.Revision++;
            }
        }

        /// <summary>
        /// To refresh the gridline color and marker style based on line pattern.
        /// </summary>
        private void RefreshLinePattern()
        {
            if (this.LinePattern == DefaultLinePattern)
            {
                this.MarkerStyle = DefaultMarkerStyle;
                // The "Line" pattern shows no markers, and it restores the last grid style the
                // user chose.
                this.GridLineStyle = this._previousGridLineStyle ?? DefaultGridLineStyle;
                return;
            }

            if (this.LinePattern == "Marker")
            {
                // "Marker" hides the line with grid style "0" and falls back to Circle when the
                // user never chose a marker.
                this.GridLineStyle = "0";
                this.MarkerStyle = this._previousMarkerStyle ?? "Circle";
                return;
            }

            // Any other line pattern uses both markers and grid lines
            this.MarkerStyle = this._previousMarkerStyle ?? "Circle";
            this.GridLineStyle = this._previousGridLineStyle ?? DefaultGridLineStyle;
        }

        public void ReevaluateXAxisVariableErrors()
        {
            // Revision is bumped on every call, even when the status does not change.
            this.Revision++;
            this.XAxisVariableStatus = string.Empty;

            if (this.XAxisVariableItem == null)
            {
                return;
            }

            bool xVarIsInvalidSimObject = !this.XAxisVariableItem.IsValidSimObject;

            if (this.VariableItems.Count == 0)
            {
                this.XAxisVariableStatus = !xVarIsInvalidSimObject ? string.Empty : StringResources.ProfileItemXVariableParameterDataInvalidWarning;
                return;
            }

            // A checked X variable is valid only with exactly one valid Y variable, and only the
            // first Y item is inspected.
            if (xVarIsInvalidSimObject || !this.VariableItems[0].IsValidSimObject)
            {
                this.XAxisVariableStatus = StringResources.ProfileItemXYVariableNotExists;
                return;
            }

            if (!xVarIsInvalidSimObject && this.VariableItems.Count > 1)
            {
                this.XAxisVariableStatus = StringResources.ProfileItemSingleXYVariables;
                return;
            }

            bool xVariableIsScalar = IsScalarVariable(this.XAxisVariableItem.AssociatedFirstSimObject);

            bool yVariableIsScalar = IsScalarVariable(this.VariableItems[0].AssociatedFirstSimObject);

            int varX = GetVariableElementsCount(this.XAxisVariableItem.AssociatedFirstSimObject);

            int varY = GetVariableElementsCount(this.VariableItems[0].AssociatedFirstSimObject);

            // X and Y must agree on scalar versus array, element count, and whether an array
            // element is picked; for example a 10-element X against a 12-element Y is a mismatch.
            if (xVariableIsScalar != yVariableIsScalar || varX != varY || !IsXYVectorCompatibility())
            {
                this.XAxisVariableStatus = StringResources.ProfileItemVariableCountMismatch;
            }
        }

        private static bool IsScalarVariable(ISimObject simobject)
        {
            var param = simobject as IParameterInstance;
            if (param != null)
            {
                return ((ITrackable)param).IsScalar;
            }

            var varW = simobject as IVariableInstance;
            return varW != null && ((ITrackable)varW).IsScalar;
        }

        private static int GetVariableElementsCount(ISimObject simobject)
        {
            if (simobject is IVariableInstance)
            {
                // This assumes every IVariableInstance is a VariableWrapper; any other
                // implementation causes a NullReferenceException.
                var varW = simobject as VariableWrapper;
                return varW.VariableRef.GetVariableDataArray().Length;
            }

            var param = simobject as IParameterInstance;
            // Anything that is neither a variable nor a parameter counts as 0 elements.
            return param?.ArraySize ?? 0;
        }

        private bool IsXYVectorCompatibility()
        {
            var xArrayelementName = this.XAxisVariableItem.ArrayElementName;
            var yArrayelementName = this.VariableItems[0].ArrayElementName;
            // Both must name an element, or neither may; the names themselves are not compared.
            return string.IsNullOrEmpty(xArrayelementName) == string.IsNullOrEmpty(yArrayelementName);
        }
        #endregion

        #region Private Fields

        /// <summary>
        /// Y-Axis variable item list
        /// </summary>
        private readonly List<ProfileVariableItem> variableItems = new List<ProfileVariableItem>();

        /// <summary>
        /// Null means the user has never chosen a style, so RefreshLinePattern falls back to the
        /// defaults.
        /// </summary>
        private string _previousGridLineStyle;
        private string _previousMarkerStyle;
        private int lastReferenceObjectRevision;
        private int lastXaxisReferenceObjectRevision;
        #endregion
    }
}
