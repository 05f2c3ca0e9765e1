namespace SimCentral.Server.SimulationBuilding.Engineering.Simulations
{
    using System;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.Linq;
    using NextGenServices.Contract.ISimSessionService.Messages;
    using SimCentral.Server.LibraryManagement.Shared.Uom;
    using SimCentral.Server.Shared;
    using SimCentral.Server.SimulationBuilding.Interfaces;

    /// <summary>
    /// The simulation's unit slates: the current one (a slate of the units repository, owned by
    /// "Uom", or one of the simulation's own), and the simulation's own slates.
    /// </summary>
    public partial class Simulation
    {
        /// <summary>The owner name of the slates the units repository keeps (not the simulation's own).</summary>
        private static readonly string DefaultUomSlate = NamespaceKey.NamespacePrefix.Uom;

        private const string DefaultSlate = "Default";

        private string currentSlateName;

        public event EventHandler<NotifyCollectionChangedEventArgs> UomSlateChanged;

        /// <summary>The name of the current slate (the units repository's default slate until one is chosen).</summary>
        public string CurrentSlateName
        {
            get => this.currentSlateName ??= this.UomManager?.GetDefaultSlate(SimulationSlateCategory)?.Name;
            set
            {
                if (this.currentSlateName != value)
                {
                    this.currentSlateName = value;
                    this.UomSlateChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
                }
            }
        }

        public string CurrentSlateOwnerName { get; set; } = DefaultUomSlate;

        /// <summary>The current slate when it is one of the simulation's own, else null.</summary>
        public Slate CurrentSlate => this.CurrentSlateOwnerName == DefaultUomSlate ? null : this.FindSlate(this.CurrentSlateName);

        /// <summary>The current slate when it is one of the units repository's, else its default slate.</summary>
        public UomSlate GetUomSlate => this.UomManager?.FetchSlate(this.CurrentSlateName) ?? this.UomManager?.GetDefaultSlate(SimulationSlateCategory);

        private const string SimulationSlateCategory = "Simulation";

        public SlateMsg[] SlateMessages => this.slates.Select(s => ToSlateMsg(s, null)).ToArray();

        public IReadOnlyList<SlateMsg> SlateWithOwnerMessages => this.slates.Select(s => ToSlateMsg(s, this.Name)).ToList();

        public Slate FindSlate(string slateName)
        {
            return this.slates.FirstOrDefault(s => string.Equals(s.Name, slateName, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Adds a slate of the simulation's own, starting from the units of the given repository slate
        /// (under a name not taken yet); returns its name.
        /// </summary>
        public string CreateSlate(UomSlate defaultSlate)
        {
            string root = defaultSlate?.Name ?? "Slate";
            string name = root;
            for (int i = 1; this.FindSlate(name) != null; i++)
            {
                name = root + i;
            }

            var slate = new Slate(this, name)
            {
                CreatedDate = DateTime.Now,
                Category = defaultSlate?.Category,
                SlateType = defaultSlate?.SlateType,
                PBasisValue = defaultSlate?.PBasisValue ?? 0,
                PBasisDisplayUnit = defaultSlate?.PBasisDisplayUnit ?? SystemVariableTypes.GetVariableTypeObject("Pressure").InternalUnit,
                AnnualBasisValue = defaultSlate?.AnnualBasisValue ?? 0,
            };
            if (defaultSlate != null)
            {
                slate.VariableTypes = defaultSlate.VariableTypes;
            }

            this.slates.Add(slate);
            this.OnSlatesChanged(NotifyCollectionChangedAction.Add, slate);
            return name;
        }

        public void DeleteSlate(string name)
        {
            Slate slate = this.FindSlate(name);
            if (slate == null)
            {
                return;
            }

            this.slates.Remove(slate);
            this.PrimaryKeyDictionary?.RemoveItem(slate);
            if (string.Equals(this.CurrentSlateName, name, StringComparison.OrdinalIgnoreCase) && this.CurrentSlateOwnerName != DefaultUomSlate)
            {
                this.CurrentSlateOwnerName = DefaultUomSlate;
                this.currentSlateName = null;
            }

            this.OnSlatesChanged(NotifyCollectionChangedAction.Remove, slate);
        }

        public void RenameSlate(string oldName, string newName)
        {
            Slate slate = this.FindSlate(oldName);
            if (slate == null)
            {
                return;
            }

            slate.Name = newName;
            if (string.Equals(this.currentSlateName, oldName, StringComparison.OrdinalIgnoreCase) && this.CurrentSlateOwnerName != DefaultUomSlate)
            {
                this.currentSlateName = newName;
            }

            this.OnSlatesChanged(NotifyCollectionChangedAction.Replace, slate);
        }

        /// <summary>
        /// Copies the units of a slate (the simulation's own, or the repository's named by its full name)
        /// into one of the simulation's own slates, made when it does not exist yet.
        /// </summary>
        public void CopySlate(string fromSlateFullName, string toSlate)
        {
            string fromName = fromSlateFullName?.Split(':').Last();
            IReadOnlyDictionary<string, string> variableTypes = (IReadOnlyDictionary<string, string>)this.FindSlate(fromName)?.VariableTypes
                ?? this.UomManager?.FetchSlate(fromName)?.VariableTypes;
            Slate target = this.FindSlate(toSlate) ?? this.FindSlate(this.CreateSlate(null));
            if (target.Name != toSlate)
            {
                target.Name = toSlate;
            }

            if (variableTypes != null)
            {
                target.VariableTypes = variableTypes.ToDictionary(v => v.Key, v => v.Value);
            }

            this.OnSlatesChanged(NotifyCollectionChangedAction.Replace, target);
        }

        /// <summary>Copies the units of one of the simulation's slates into a slate of the units repository.</summary>
        public void CopyToUomSlate(string fromSlateName, string toSlateName)
        {
            Slate from = this.FindSlate(fromSlateName);
            if (from != null)
            {
                this.UomManager?.CopySlateVariableTypes(toSlateName, from.VariableTypes, from);
            }
        }

        /// <summary>Sets the unit of one variable type in a slate; the current slate's variables and parameters follow.</summary>
        public void UpdateSlate(string slateName, string variableType, string unit)
        {
            Slate slate = this.FindSlate(slateName);
            if (slate == null)
            {
                return;
            }

            slate.SetVariable(variableType, unit);
            if (string.Equals(slateName, this.CurrentSlateName, StringComparison.OrdinalIgnoreCase))
            {
                this.UpdateVariablesDisplayUnit(variableType, unit);
                this.UpdateParameterDisplayUnit(variableType, unit, null);
            }

            this.OnSlatesChanged(NotifyCollectionChangedAction.Replace, slate);
        }

        public void UpdateSlateInformation(string slateName, string category, string description, string slateType)
        {
            Slate slate = this.FindSlate(slateName);
            if (slate != null)
            {
                slate.Category = category;
                slate.Description = description;
                slate.SlateType = slateType;
            }
        }

        public void UpdateSlatePBasisUnit(string slateName, string unit)
        {
            Slate slate = this.FindSlate(slateName);
            if (slate != null)
            {
                slate.PBasisDisplayUnit = unit;
            }
        }

        public void UpdateSlatePBasisValue(string slateName, double value)
        {
            Slate slate = this.FindSlate(slateName);
            if (slate != null)
            {
                slate.PBasisValue = value;
            }
        }

        public void UpdateSlateAnnualBasisValue(string slateName, double value)
        {
            Slate slate = this.FindSlate(slateName);
            if (slate != null)
            {
                slate.AnnualBasisValue = value;
            }
        }

        /// <summary>Shows the parameters of the given variable type in the given unit, unless the user chose their unit.</summary>
        public void UpdateParameterDisplayUnit(string variableType, string unit, WorkInProgress updates = null)
        {
            foreach (IParameterInstance parameter in this.MainFlowsheet.ParametersRecursive.Where(p => string.Equals(p.ParameterType, variableType, StringComparison.OrdinalIgnoreCase) && !p.IsUomSetByUser))
            {
                parameter.UpdateDisplayUnits(unit, false);
                updates?.AddDirtySimObject(parameter);
            }
        }

        private void OnSlatesChanged(NotifyCollectionChangedAction action, Slate slate)
        {
            NotifyCollectionChangedEventArgs args;
            switch (action)
            {
                case NotifyCollectionChangedAction.Replace:
                    // A changed slate takes a new revision, by which the browse sends it again.
                    slate.Revision++;
                    args = new NotifyCollectionChangedEventArgs(action, slate, slate);
                    break;
                case NotifyCollectionChangedAction.Add:
                case NotifyCollectionChangedAction.Remove:
                    args = new NotifyCollectionChangedEventArgs(action, slate);
                    break;
                default:
                    args = new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset);
                    break;
            }

            this.UomSlateChanged?.Invoke(this, args);
        }

        /// <summary>
        /// The simulation's variables of the given variable type whose units follow the slate (no
        /// unit of their own is set).
        /// </summary>
        private IEnumerable<IVariableInstance> GetUomTrackingVariablesOfType(string variableType)
        {
            return this.MainFlowsheet.VariablesRecursive.Where(v => v.VarType == variableType && !v.IsUomSetByUser);
        }

        private static SlateMsg ToSlateMsg(Slate slate, string owner)
        {
            var msg = new SlateMsg
            {
                Name = slate.Name,
                Description = slate.Description,
                CreatedDate = slate.CreatedDate,
                SlateType = slate.SlateType,
                Category = slate.Category,
                Owner = owner,
            };
            foreach (var variableType in slate.VariableTypes)
            {
                msg.VariableTypes[variableType.Key] = variableType.Value;
            }

            return msg;
        }
    }
}
