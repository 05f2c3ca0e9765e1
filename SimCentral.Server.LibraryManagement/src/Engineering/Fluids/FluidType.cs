using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Ixvoto.Utilities;
using Ixvoto.Utilities.DependencyContainer;
using Ixvoto.Utilities.Logging;
using Ixvoto.Utilities.ThermoData;
using Ixvoto.Utilities.Utilities;
using JetBrains.Annotations;
using Newtonsoft.Json;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.LibraryManagement.Managers;
using SimCentral.Server.Repository.Interfaces;
using SimCentral.Server.Shared;
using SimCentral.Thermo.External.Interfaces;
using PropertyColumnData = Ixvoto.Utilities.ThermoData.PropertyColumnData;

namespace SimCentral.Server.LibraryManagement.Engineering.Fluids
{
    /// <summary>
    /// Class for the SimCentral Fluid Types.
    /// </summary>
    [System.Diagnostics.DebuggerDisplay("{Name} FluidType")]
    public partial class FluidType : FluidComponentBase, IFluidType
    {
        #region Constants

        private const string CompositionalThermoType = "Compositional";

        private const double DoubleVarLock = 1.5e+35;

        private const int IntVarLock = 2111111111;

        #endregion

        #region Private Fields

        /// <summary>
        ///     The simulation reference support.
        /// </summary>
        private readonly SimulationReferenceSupport simulationReferenceSupport = new SimulationReferenceSupport();
        private bool creating;
        private bool validating;
        private bool NoUserAddedComponentList;
        private bool thermoTypeHasComponents;
        private ILmReadOnlySimObjectDictionary<IFluidComponent> solidsFluidComponentDictionaryCache;
        private ILmReadOnlySimObjectDictionary<IFluidComponent> henryFluidComponentDictionaryCache;
        private ILmReadOnlySimObjectDictionary<IFluidComponent> ionsFluidComponentDictionaryCache;
        private ILmReadOnlySimObjectDictionary<IFluidComponent> solventsFluidComponentDictionaryCache;
        private IReadOnlyList<TemperatureDependentProperty> tempDependentPropertyCache;
        private IReadOnlyList<FixedProperty> fixedPropertyCache;

        private readonly LmSimObjectDictionary<IFluidDisplayItem> parameterDisplayItemDictionary =
            new LmSimObjectDictionary<IFluidDisplayItem>();
        private readonly LmSimObjectDictionary<IFluidDisplayItem> startingValueDisplayItemDictionary =
            new LmSimObjectDictionary<IFluidDisplayItem>();
        private readonly LmSimObjectDictionary<IFluidDisplayItem> modelDisplayItemDictionary =
            new LmSimObjectDictionary<IFluidDisplayItem>();
        private readonly LmSimObjectDictionary<IFluidDisplayItem> methodDisplayItemDictionary =
            new LmSimObjectDictionary<IFluidDisplayItem>();
        private readonly LmSimObjectDictionary<IFluidDisplayItem> equilibriumMethodDisplayItemDictionary =
            new LmSimObjectDictionary<IFluidDisplayItem>();
        private readonly LmSimObjectDictionary<IFluidDisplayItem> propertyMethodDisplayItemDictionary =
            new LmSimObjectDictionary<IFluidDisplayItem>();
        private readonly LmSimObjectDictionary<IFluidDisplayItem> transportDisplayItemDictionary =
            new LmSimObjectDictionary<IFluidDisplayItem>();

        private readonly Dictionary<string, Tuple<FluidDisplayItemTemplateControlType, double?, string>> publishedValueDictionary =
            new Dictionary<string, Tuple<FluidDisplayItemTemplateControlType, double?, string>>(CiComparer);

        /// <summary>
        /// Used to track the type of Thermo currently cached.  This will be initialized to an empty string to signify that no Thermo has been cached.
        /// </summary>
        private string cachedThermoType = string.Empty;

        /// <summary>
        /// Default value to use for the cached Thermo data if no Thermo is cached.  This must be a non-null, empty IReadOnlyDictionary because this value will be used by
        /// code that, in some instances, will expect a non-null IReadOnlyDictionary.
        /// </summary>
        private IReadOnlyDictionary<string, Tuple<double?, string>> cachedItemData = EmptyCache;

        /// <summary>
        /// data dictionary used in transporting data between tagfactory, filter to server and server to external interface objects.
        /// </summary>
        private readonly DataExtension dataExtension = new DataExtension();

        private readonly LmSimObjectDictionary<IBlend> blends = new LmSimObjectDictionary<IBlend>();

        #endregion

        #region Published Condition Dictionary
        /// <summary>
        /// The published condition dictionary, used by solver to get values that are published from various conditions.
        /// Currently Pits search set point.
        /// </summary>
        public Dictionary<string, object> PublishedConditionDictionary { get; } = new Dictionary<string, object>(CiComparer);

        #endregion

        private readonly IList<string> summaryEditableAttributes = new List<string> { "FullName", "CASNo", "Formula" };

        private readonly IDictionary<string, string> fluidTypeMethodDataJsons = new Dictionary<string, string>();
        private readonly IDictionary<string, string> fluidTypeBipDataJsons = new Dictionary<string, string>();
        private readonly ThermoDataColumnHeaderTranslator thermoDataColumnHeaderTranslator =
            new ThermoDataColumnHeaderTranslator(new InternalUnitsHelper());

        /// <summary>
        /// Cache of column data used to display the fluid type's Thermo data.  This is a nested dictionary.  The key is the Thermo type name.  The value is the
        /// column data for each sheet in the Thermo type.
        /// </summary>
        private readonly IDictionary<string, IDictionary<Enum, PropertyColumnData[]>> columnDataCache =
            new Dictionary<string, IDictionary<Enum, PropertyColumnData[]>>();

        #region Adjusted Component Data Fields

        public FluidTypeOverriddenBipData OverriddenBipData { get; } = new FluidTypeOverriddenBipData();
        public TemperatureDependentOverriddenDataCollection OverriddenTempDepData { get; } = new TemperatureDependentOverriddenDataCollection();
        public ConstantOverriddenDataCollection OverriddenConstantData { get; } = new ConstantOverriddenDataCollection();
        public TemperatureDependentOverriddenDataCollection UserComponentDefaultTempDepData { get; } = new TemperatureDependentOverriddenDataCollection();
        public ConstantOverriddenDataCollection UserComponentDefaultConstantData { get; } = new ConstantOverriddenDataCollection();

        #endregion

        #region Color Options

        private readonly string[] colorPaletteList =
        {
            "#BE1441", // crimson
            "#1A76D9", // blue
            "#DC7300", // dark orange
            "#D28CD2", // pink
            "#008A00", // green
            "#9B8778", // brown
            "#B90091", // magenta
            "#D2AA00", // gold
            "#32B4CD", // steel
            "#7DB42D", // lime
        };

        #endregion

        #region ToInternal Converters

        /// <summary>
        /// Dictionary used to find internal UOMs.
        /// </summary>
        private readonly Dictionary<CorrProperty, string> propertyToInternalUOM = new Dictionary<CorrProperty, string>
        {
            { CorrProperty.ThermalConductivity, "W/m-K" },
            { CorrProperty.ThermalConductivity2, "W/m-K" },
            { CorrProperty.EntropyIg, "kJ/kmol-K" },
            { CorrProperty.EntropyMix, "kJ/kmol-K" },
            { CorrProperty.EntropyGen, "kJ/kmol-K" },
            { CorrProperty.HeatOfFormation, "kJ/kmol" },
            { CorrProperty.Pressure, "kPa" },
            { CorrProperty.MolarDensity, "kmol/m3" },
            { CorrProperty.MolarDensity2, "kmol/m3" },
            { CorrProperty.SurfaceTension, "N/m" },
            { CorrProperty.Viscosity, "Pa-s" },
            { CorrProperty.Viscosity2, "Pa-s" },
            { CorrProperty.Zfactor, "unit-less" },
            { CorrProperty.AqVolume, "m3/kg-mol" },
        };

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="FluidType"/> class.
        /// </summary>
        /// <param name="owner">
        /// The owner simulation object.
        /// </param>
        /// <param name="name">
        /// Name of the new fluid type
        /// </param>
        /// <param name="thermoType">
        /// Type of the thermo that will be associated with this fluid
        /// </param>
        public FluidType(ISimObject owner, string name, string thermoType) : base(owner, name, ItemTypes.FluidType)
        {
            ThermoType = thermoType;
            ComponentSum = 0.0;
        }

        #endregion

        #region Section Errors & Warnings

        public bool HasSystemSectionError => HasSystemError;
        public bool HasSystemSectionWarning => HasSystemWarning;
        public bool HasEquilibriumSectionError => HasEquilibriumError;
        public bool HasEquilibriumSectionWarning => HasEquilibriumWarning;
        public bool HasPropertySectionError => HasPropertyError;
        public bool HasPropertySectionWarning => HasPropertyWarning;
        public bool HasModelsSectionError => HasModelsError;
        public bool HasModelsSectionWarning => HasModelsWarning;
        public bool HasParametersSectionError => HasParametersError;
        public bool HasParametersSectionWarning => HasParametersWarning;

        #endregion Section Errors & Warnings

        #region Copy Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="FluidType"/> class.
        /// Copy constructor
        /// </summary>
        /// <param name="owner">
        /// The owner simulation object.
        /// </param>
        /// <param name="newName">
        /// Name of the new fluid type
        /// </param>
        /// <param name="source">
        /// FluidType object to copy
        /// </param>
        public FluidType(ISimObject owner, string newName, FluidType source)
            : base(owner, newName, source, ItemTypes.FluidType)
        {
            if (source == null)
            {
                throw new ArgumentNullException(nameof(source), @"The source fluid type can't be empty");
            }

            CopyComponents(source);
            ValidateDisplayItemsForCopyOperation();
            thermoType = source.thermoType;

            UpdateUserAddedThermo(thermoType);
            ComponentSum = source.ComponentSum;
            AllComponentsIncluded = source.AllComponentsIncluded;

            if (source.reducedFluidComponentDictionary.Any())
            {
                staleFluidComponents = true;
                BuildReducedComponentsCollections();
            }

            if (!String.Equals(thermoType, CompositionalThermoType, StringComparison.OrdinalIgnoreCase))
            {
                UpdateMethodDataVisibility();
                UpdateDisplayItemsForNonCompositional();
            }

            OverriddenBipData = new FluidTypeOverriddenBipData(source.OverriddenBipData);
            OverriddenTempDepData = new TemperatureDependentOverriddenDataCollection(source.OverriddenTempDepData);
            OverriddenConstantData = new ConstantOverriddenDataCollection(source.OverriddenConstantData);
            UserComponentDefaultTempDepData = new TemperatureDependentOverriddenDataCollection(source.UserComponentDefaultTempDepData);
            UserComponentDefaultConstantData = new ConstantOverriddenDataCollection(source.UserComponentDefaultConstantData);
            this.thermoTypeHasComponents = source.thermoTypeHasComponents;
        }

        #endregion

        #region Thermo Types & Methods

        public static string ThermoTypeChoices => ThermoTypeManager.ThermoTypeChoices;

        public string ThermoType
        {
            get => thermoType;

            set
            {
                if (thermoType != value)
                {
                    UpdateUserAddedThermo(value);
                    UpdateDisplayItemDefinition(thermoType, value);
                    simulationReferenceSupport.UpdateReference(
                        SimulationReferenceSupport.PropagationReason.FluidTypeThermoType,
                        SimulationReferenceSupport.PropagationTarget.Simulation);
                }

                if (!String.Equals(thermoType, CompositionalThermoType, StringComparison.OrdinalIgnoreCase))
                {
                    UpdateMethodDataVisibility();
                    UpdateDisplayItemsForNonCompositional();
                }

                this.thermoTypeHasComponents = ComponentVisibility;
            }
        }

        /// <summary>
        /// Notify all simulations that the fluid type meaning of "keep connections" on a reload.
        /// </summary>
        public void UpdateNameReferencesForSimSpecificFluidType()
        {
            simulationReferenceSupport.UpdateReference(
                        SimulationReferenceSupport.PropagationReason.MeaningOfFluidTypeKeepConnectionsChanged,
                        SimulationReferenceSupport.PropagationTarget.Simulation);
        }
        #endregion

        /// <summary>
        /// Updates the user added elements and field visibility for the given thermo type.
        /// </summary>
        /// <param name="thermoType">
        /// The thermo type whose user added options apply.
        /// </param>
        private void UpdateUserAddedThermo(string thermoType)
        {
            var panelManager = ThermoTypeManager.PanelManager(thermoType);

            UserAddedElements = panelManager.UserAddedElements;
            UserAddedThermoFieldVisibility = true;

            NoUserAddedComponentList = false;

            if (UserAddedElements != null)
            {
                // If the user is changing to a Thermo type for which the user may not add components or ion options, then the user's previous selections of any associated values must be
                // removed here.  The UserAddedElements property will be non-null for any Thermo type that does allow the user to add components or ion options.
                if (UserAddedElements.Any(t => t.Item1 == "ComponentList"))
                {
                    if ((UserAddedElements.FirstOrDefault(t => t.Item1 == "ComponentList")).Item2=="Default")
                    {
                        NoUserAddedComponentList = true;
                    }

                    UserAddedThermoFieldVisibility = false;
                    HenrySoluteVisibility = false;
                    HenryActivityVisibility = false;
                    KeyComponentVisibility = false;
                    EnthalpyRouteVisibility = false;
                    RefTVisibility = false;
                    RefHVisibility = false;
                    PhaseChangeTVisibility = false;
                    SolidVisibility = false;
                }
            }

            foreach (var comp in fluidComponentDictionary.CloneValues())
            {
                comp.SetErrorMessage();
                comp.Revision++;
            }
        }

        /// <summary>
        /// Update all component and sys panel items while user select the non compositional thermo type.
        /// </summary>
        private void UpdateDisplayItemsForNonCompositional()
        {
            if (NoUserAddedComponentList)
            {
                UserAddedThermoFieldVisibility = true;
            }

            else
            {
                UserAddedThermoFieldVisibility = false;
            }

            HenrySoluteVisibility = false;
            HenryActivityVisibility = false;
            KeyComponentVisibility = false;
            EnthalpyRouteVisibility = false;
            RefTVisibility = false;
            RefHVisibility = false;
            PhaseChangeTVisibility = false;
            SolidVisibility = false;
        }

        public bool ParameterVisibility => parameterDisplayItemDictionary.Count > 0;

        public bool StartingValueVisibility => startingValueDisplayItemDictionary.Count > 0;

        public bool MethodVisibility => methodDisplayItemDictionary.Count > 0;

        public bool EquilibriumMethodVisibility => equilibriumMethodDisplayItemDictionary.Count > 0;

        public bool PropertyMethodVisibility => propertyMethodDisplayItemDictionary.Count > 0;

        public bool TransportVisibility => transportDisplayItemDictionary.Count > 0;

        public bool HenrySoluteVisibility { get; private set; }

        public bool HenryActivityVisibility { get; private set; }

        public bool UserAddedThermoFieldVisibility { get; private set; }

        public bool KeyComponentVisibility { get; private set; }

        public bool EnthalpyRouteVisibility { get; private set; }

        public bool RefTVisibility { get; private set; }

        public bool RefHVisibility { get; private set; }

        public bool PhaseChangeTVisibility { get; private set; }

        public bool SolidVisibility { get; private set; }

        #region Error Properties

        public string ToolTip { get; set; }

        public bool Error { get; set; }

        #endregion

        #region Find Top In Use Revision For Object

        /// <summary>
        /// Is the fluid type being used in simulation.
        /// </summary>
        public bool IsFluidUsedInSimulation => simulationReferenceSupport.IsFluidUsedInSimulation();

        #endregion

        #region AddPseudoComponentFromBlend

        /// <summary>
        /// Add pseudo components from blend
        /// </summary>
        /// <param name="blend"> The blend contains pseudo components</param>
        /// <param name="compsModified">Tracks changes to the fluid components owned by the fluid type.</param>
        /// <param name="blendAlreadyProcessed">Indicates the blend has already been processed.</param>
        /// <returns>bool true if sucessfully inserted pseudo component</returns>
        public bool AddPseudoComponentsFromBlend(IBlend blend, WorkInProgress compsModified, bool blendAlreadyProcessed = false)
        {
            if (!blendAlreadyProcessed && !blend.ProcessBlend())
            {
                base.AddErrorMessage("Assay has internal error, please see Assay object to fix.");
                return false;
            }

            if (blend.LightEnds != null)
            {
                MergeLightEndComponents(blend, compsModified);
                AddPseudoComponentsToCompSlate(blend, compsModified);
            }

            this.Revision++;

            return true;
        }

        private void AddPseudoComponentsToCompSlate(IBlend blend, WorkInProgress compsModified)
        {
            var count = blend.LightEnds.Count;

            for (int i = 0; blend.MWs.Skip(i).Any(); i++)
            {
                var fc = AddFluidComponent(blend.Pseudos[i], "Comp");

                fc.CompType = FluidComponentCompTypes.PetroFraction;
                fc.Composition = blend.MolarComposition[count + i];
                fc.PetroMW = blend.MWs[i];
                fc.PetroNBP = blend.NBPs[i];
                fc.PetroSG = blend.SPGRs[i];
                compsModified.AddNewItem(fc);
            }
        }

        private void MergeLightEndComponents(IBlend blend, WorkInProgress compsModified)
        {
            var petroFractionCompToDelete = new List<IFluidComponent>();

            foreach (var comp in FluidComponentDictionary)
            {
                if (comp.CompType == FluidComponentCompTypes.PetroFraction)
                {
                    petroFractionCompToDelete.Add(comp);
                }
            }

            foreach (var comp in petroFractionCompToDelete)
            {
                RemoveSimObject(comp);
                compsModified.AddRemovedItem(comp);
            }

            foreach (var comp in FluidComponentDictionary)
            {
                var fc = blend.LightEnds.FirstOrDefault(b =>
                    !string.IsNullOrEmpty(b.Name) && b.Name.Equals(comp.Name, StringComparison.Ordinal));

                if (fc == null)
                {
                    comp.Composition = 0;
                    compsModified.AddDirtyItem(comp);
                }
            }

            var i = 0;
            foreach (var lightEnd in blend.LightEnds)
            {
                var comp = FluidComponentDictionary.FirstOrDefault(b =>
                    !string.IsNullOrEmpty(b.Name) && b.Name.Equals(lightEnd.Name, StringComparison.Ordinal));

                if (comp != null && comp.Bank.Equals(lightEnd.Bank, StringComparison.Ordinal))
                {
                    comp.Composition = blend.MolarComposition[i++];
                    compsModified.AddDirtyItem(comp);
                }
                else
                {
                    var fc = AddFluidComponent(lightEnd.Name, "Comp");

                    fc.LibraryName = lightEnd.LibraryName;
                    fc.FullName = lightEnd.FullName;
                    fc.CasNum = lightEnd.CasNum;
                    fc.Formula = lightEnd.Formula;
                    fc.Bank = lightEnd.Bank;
                    fc.Composition = blend.MolarComposition[i++];
                    compsModified.AddNewItem(fc);
                }
            }
        }

        #endregion

        #region BuildAvailableBankList

        /// <summary>
        /// Build available bank list available for the given bank type.
        /// </summary>
        /// <param name="bankType">
        /// The supported bank type
        /// </param>
        /// <returns>
        /// bank list available for selection.
        /// </returns>
        public static string BuildAvailableBankList(string bankType)
        {
            var banks = new SortedSet<string>();
            var validBankTypes = GetValidBankTypes(bankType);

            var env = ServiceProvider.GetService<IRepositoryEnvironment>(ServiceProvider.Instance);
            ProcessBnkFiles(env.ThermoSystemLibsDirectory, validBankTypes, banks, true);
            ProcessBnkFiles(env.ThermoUserLibsDirectory, validBankTypes, banks, false);

            return string.Join(",", banks);
        }

        /// <summary>
        /// return a list of possible banks for the given summary bank type.
        /// </summary>
        /// <param name="bankType">
        /// summary bank type which must be valid names
        /// </param>
        /// <returns>
        /// a hashset of string containing possible bank selections
        /// </returns>
        [System.CodeDom.Compiler.GeneratedCode("Exclude from Code Metrics Calculation.  Justification: Method contains only a switch statement, resulting in a complexity greater than 10.", "0.0.0.0")]
        private static HashSet<string> GetValidBankTypes(string bankType)
        {
            switch (bankType)
            {
                case "ALPHA":
                    return new HashSet<string> { "ALPHA" };
                case "Azeotrope":
                    return new HashSet<string> { "AZEOTROP" };
                case "COSTALD":
                    return new HashSet<string> { "COSTALD" };
                case "Dortmund":
                    return new HashSet<string> { "UNFDORT" };
                case "ENRTL":
                    return new HashSet<string> { "ENRTL" };
                case "Henrys":
                    return new HashSet<string> { "HENRY" };
                case "HOCV":
                    return new HashSet<string> { "HOCV" };
                case "NRTL":
                    return new HashSet<string> { "NRTL", "NRTLLL" };
                case "Pitzer":
                    return new HashSet<string> { "PITZER" };
                case "PSRK":
                    return new HashSet<string> { "PSRK" };
                case "PR":
                    return new HashSet<string> { "PRO" };
                case "PRM":
                    return new HashSet<string> {"PRM"};
                case "Rackett":
                    return new HashSet<string> { "RACKETT" };
                case "SRK":
                    return new HashSet<string> { "SRKO" };
                case "SRKH":
                    return new HashSet<string> {"SRKH"};
                case "SRKM":
                    return new HashSet<string> {"SRKM"};
                case "UNIQUAC":
                    return new HashSet<string> { "UNIQUAC", "UNIQLL" };
                case "VLQMR":
                    return new HashSet<string> { "VLQMR" };
                case "VISCQMR":
                    return new HashSet<string> { "VISCQMR" };
                case "Wilson":
                    return new HashSet<string> { "WILSON" };
            }

            return new HashSet<string>();
        }

        /// <summary>
        /// Collects the available banks from the bank files in the given folder, retrying on IO errors.
        /// </summary>
        /// <param name="searchFolder">The folder holding the bank files.</param>
        /// <param name="validBankTypes">The bank types to collect.</param>
        /// <param name="banks">Receives the available banks.</param>
        /// <param name="isSystemFilesfolderPath">True if the folder is the system library folder, which is not searched recursively.</param>
        private static void ProcessBnkFiles(string searchFolder, HashSet<string> validBankTypes, SortedSet<string> banks, bool isSystemFilesfolderPath)
        {
            if (!Directory.Exists(searchFolder))
            {
                return;
            }

            int retryCount = 3;
            for (var retries = 1; retries <= retryCount; retries++)
            {
                try
                {
                    ProcessBnkFilesActual(searchFolder, validBankTypes, banks, isSystemFilesfolderPath);
                }
                catch (IOException) when (retries < retryCount)
                {
                    LogUtilities.WriteDebug("FolderChangeDetect: IOException.  {0} out of {1} tries", retries, retryCount);
                    System.Threading.Tasks.Task.Delay(1000).Wait();
                    continue;
                }
                break;
            }
        }

        /// <summary>
		/// Collects the available banks from the bank files in the given folder.
		/// </summary>
		/// <param name="searchFolder">The folder holding the bank files.</param>
		/// <param name="validBankTypes">The bank types to collect.</param>
		/// <param name="banks">Receives the available banks.</param>
		/// <param name="isSystemFilesfolderPath">True if the folder is the system library folder, which is not searched recursively.</param>
		private static void ProcessBnkFilesActual(string searchFolder, HashSet<string> validBankTypes, SortedSet<string> banks, bool isSystemFilesfolderPath)
        {
            var bnkFiles = isSystemFilesfolderPath ? Directory.EnumerateFiles(searchFolder, "*.bnk") : Directory.EnumerateFiles(searchFolder, "*.bnk", SearchOption.AllDirectories);
            foreach (var file in bnkFiles)
            {
                using (FileStream stream = new FileStream(file, FileMode.Open, FileAccess.Read))
                {
                    using (StreamReader streamReader = new StreamReader(stream))
                    {
                        ProcessBnkFile(streamReader, validBankTypes, banks, searchFolder, file);
                    }
                }
            }
        }

        private static void ProcessBnkFile(StreamReader sr, HashSet<string> validBankTypes, SortedSet<string> banks, string searchFolder, string path)
        {
            var seps = new[] { '\t' };

            string line = sr.ReadLine();
            if (line != "1")
            {
                return;
            }

            string lib = sr.ReadLine();
            if (string.IsNullOrWhiteSpace(lib)) // defensive coding for earlier released file formats.
            {
                return;
            }

            // The bank prefix is the file's path relative to the search folder, or the library name when that is not available.
            string relativePath;
            FileManagement.GetFileNameWithRelativePathAndWithoutExtension(searchFolder, path, out relativePath);
            if (string.IsNullOrEmpty(relativePath))
            {
                relativePath = lib.Split(seps, StringSplitOptions.RemoveEmptyEntries)[0];
            }

            while ((line = sr.ReadLine()) != null)
            {
                string[] parts = line.Split(seps, StringSplitOptions.RemoveEmptyEntries);
                if (parts.Length != 2 || !validBankTypes.Contains(parts[0]))
                {
                    continue;
                }

                banks.Add(relativePath + ":" + parts[1]);
            }
        }

        #endregion


        #region Change Event Handling

        /// <summary>
        ///  Clear all Async dirty flag after save context.
        /// </summary>
        public void ClearAllDirtyFlag()
        {
            IsChildRename = false;
            OldChildName = null;
            NewChildName = null;
        }
        #endregion

        #region Properties

        [NotNull]
        public ILmReadOnlySimObjectDictionary<IFluidDisplayItem> ParameterDisplayItemDictionary => parameterDisplayItemDictionary;

        [NotNull]
        public ILmReadOnlySimObjectDictionary<IFluidDisplayItem> StartingValueDisplayItemDictionary => startingValueDisplayItemDictionary;

        [NotNull]
        public ILmReadOnlySimObjectDictionary<IFluidDisplayItem> ModelDisplayItemDictionary => modelDisplayItemDictionary;

        [NotNull]
        public ILmReadOnlySimObjectDictionary<IFluidDisplayItem> MethodDisplayItemDictionary => methodDisplayItemDictionary;

        [NotNull]
        public ILmReadOnlySimObjectDictionary<IFluidDisplayItem> EquilibriumMethodDisplayItemDictionary => equilibriumMethodDisplayItemDictionary;

        #endregion

    }
}
