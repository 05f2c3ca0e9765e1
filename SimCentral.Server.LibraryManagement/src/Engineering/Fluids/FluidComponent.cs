using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Diagnostics;
using System.Linq;
using System.Xml.Linq;
using Ixvoto.Utilities;
using SimCentral.Server.LibraryManagement.Engineering.Fluids.Component;
using SimCentral.Server.LibraryManagement.Engineering.Visitors;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.Shared;
using System.Text;

namespace SimCentral.Server.LibraryManagement.Engineering.Fluids
{
    [DebuggerDisplay("{Name} FluidComponent")]
    public class FluidComponent : SimObject, IFluidComponent
    {
        #region private data
        private const int petroNBPLowerBound = 231;
        private const int petroNBPUpperBound = 1500;
        private const double petroSGLowerBound = 0.3;
        private const int petroSGUpperBound = 2;
        private const int petroMWLowerBound = 16;
        private const int petroMWUpperBound = 2000;

        // Default reference temperature (Kelvin) for vapor-enthalpy route
        public const double DefaultVaporRefT = 298.15;
        // Default reference temperature (Kelvin) for liquid-enthalpy route
        public const double DefaultLiquidRefT = 273.15;
        // Default reference enthalpy for both enthalpy routes
        public const double DefaultLiquidVaporRefH = 0.0;
        // Default phase change temperature (NaN) for both enthalpy routes
        public const double DefaultLiquidVaporPhaseChangeT = double.NaN;
        // Epsilon used for floating-point comparisons (e.g., composition changes)
        private const double Epsilon = 1e-15;

        private FluidComponentCompTypes compType;
        private string fullName;
        private double? petroNBP;
        private double? petroSG;
        private double? petroMW;
        private double composition;
        private bool henrysSolute;
        private bool solid;
        private int? charge;
        #endregion

        #region private repository info
        /// <summary>
        /// Lazy-loaded databank repository service to read databank metadata and validate fluid types
        /// </summary>
        private Lazy<ILibraryComponentBankRepository> repository = new Lazy<ILibraryComponentBankRepository>(() =>
            Ixvoto.Utilities.DependencyContainer.ServiceProvider.GetService<ILibraryComponentBankRepository>(Ixvoto.Utilities.DependencyContainer.ServiceProvider.Instance));
        #endregion
        #region public data

        /// <summary>
        /// Flag is set to determine whether or not the component is included in SimCentral calculations.
        /// It is currently used in regression testing to include/not include a particular component.
        /// </summary>
        public bool Included { get; set; } = true;

        #endregion

        #region construction

        internal FluidComponent(IFluidComponentBase owner, string name)
            : base(owner, name, SimObject.ItemTypes.Component)
        {

            compType = FluidComponentCompTypes.Standard;
            fullName = string.Empty;

            Bank = "System:ZALDELIN";

            Formula = string.Empty;
            CasNum = string.Empty;

            charge = null;

            petroNBP = null;
            petroSG = null;
            petroMW = null;

            // DefaultComposition reads the owner and SequenceId, so it depends on the base
            // constructor having already set them. The backing field is assigned directly, so the
            // owner's SumCompositions is not triggered.
            composition = DefaultComposition;
            henrysSolute = false;
            HenrysActivity = false;
            solid = false;

            // This must run before SetErrorMessage, because it may replace the initial Bank with
            // the owner's user databank, and the databank check then compares against that value.
            SetBankInfoForAddonComponent();

            // SetErrorMessage dereferences Owner and Bank. Since the base constructor sets Owner
            // and this constructor sets Bank just above, this call has to come after both.
            SetErrorMessage();
        }

        // Used when copying/pasting a component or adding from a filtered tree.
        internal FluidComponent(IFluidComponentBase owner, string name, FluidComponent source)
            : base(owner, name, source, SimObject.ItemTypes.Component)
        {
            compType = source.compType;
            fullName = source.fullName;
            Bank = source.Bank;

            petroNBP = source.petroNBP;
            petroSG = source.petroSG;
            petroMW = source.petroMW;

            // if the component is from the library, then it has a name and index, otherwise it is a pseudo component
            LibraryName = source.LibraryName;
            Formula = source.Formula;
            CasNum = source.CasNum;

            composition = source.composition;
            HenrysSolute = source.HenrysSolute;
            HenrysActivity = source.HenrysActivity;
            Solid = source.Solid;
            KeyComponent = source.KeyComponent;
            EnthalpyRoute = source.EnthalpyRoute;
            RefT = source.RefT;
            RefH = source.RefH;
            PhaseChangeT = source.PhaseChangeT;
            ToolTip = source.ToolTip;
            // Error and ToolTip are copied rather than recomputed, so the copy carries the
            // source's state until one of its validated setters runs.
            Error = source.Error;
            Included = source.Included;
            // Charge, HenrysSolute and Solid go through setters that mark the new owner's
            // components as stale, so owner must be non-null here.
            Charge = source.Charge;
            Phase = source.Phase;
            //// This is set so the added component uses the right UOM for local unit
            owner.SelectedNBPUnit = ((IFluidComponentBase)source.Owner).SelectedNBPUnit;
            owner.SelectedSGUnit = ((IFluidComponentBase)source.Owner).SelectedSGUnit;
        }
        #endregion

        #region public interface

        // Standard is interpreted as "Library" in the UI
        public FluidComponentCompTypes CompType
        {
            get { return compType; }

            set
            {
                compType = value;
                // Switching to Petro clears Bank. Switching back to Standard does not restore it,
                // so a later databank check compares an empty Bank.
                if (compType == FluidComponentCompTypes.Petro)
                {
                    // Petro components are not in a databank
                    Bank = string.Empty;
                }
                SetErrorMessage();
            }
        }

        // Petro components have a user-given name. Table shows FullName only for petro components.
        // Library components are identified by the private property Name.
        public string FullName
        {
            get { return fullName; }

            set
            {
                fullName = value;
                SetErrorMessage();
            }
        }

        public string LibraryName { get; set; }

        // For standard components the list of databanks from which a given component can come, otherwise this must be string.Empty.
        // This is set when the component is first chosen from the library and cannot be changed by the user afterwards.
        public string Bank { get; set; }

        public string Formula { get; set; }

        public string CasNum { get; set; }

        public int? Charge
        {
            get { return charge; }

            set
            {
                charge = value;
                ((IFluidComponentBase)Owner).SetFluidComponentsAreStale();
            }
        }

        // from the XML
        public double? PetroNBP
        {
            get { return petroNBP; }

            set
            {
                petroNBP = value;
                SetErrorMessage();
            }
        }

        // from the XML
        public double? PetroSG
        {
            get { return petroSG; }

            set
            {
                petroSG = value;
                SetErrorMessage();
            }
        }

        public double? PetroMW
        {
            get { return petroMW; }

            set
            {
                petroMW = value;
                SetErrorMessage();
            }
        }

        // Default value for the Composition, used when adding a new component.
        public double DefaultComposition
        {
            get
            {
                var type = (IFluidComponentBase)Owner;

                // With no owner the default is 0.
                if (type is null)
                {
                    return 0;
                }

                // A component not yet in the owner's dictionary gets 1 only when the dictionary is
                // empty. A component already present gets 1 only when no other entry has a lower
                // SequenceId, so only the first component defaults to 1.
                if (!type.FluidComponentDictionary.Contains(Name))
                {
                    // Default is 1 for a newly added component if it is the first in the list, otherwise 0
                    return type.FluidComponentDictionary.Count == 0 ? 1 : 0;
                }

                // Any earlier component?
                return type.FluidComponentDictionary.Any(comp => (comp).SequenceId < SequenceId) ? 0 : 1;
            }
        }

        // from the XML
        public double Composition
        {
            get { return composition; }

            set
            {
                // Negative inputs are clamped to zero. A change smaller than Epsilon is ignored,
                // so the owner does not re-sum the compositions.
                double newComposition = value < 0 ? 0 : value;

                if (Math.Abs(composition - newComposition) > Epsilon)
                {
                    composition = newComposition;

                    var fluidComponentBase = (IFluidComponentBase)Owner;

                    // The owner may be null, for example during construction, so the re-sum is
                    // skipped in that case.
                    fluidComponentBase?.SumCompositions();
                }
            }
        }

        // Standard components are interpreted as "Library" in the UI
        // CompType is separate from HenrysSolute. Petro comps can be HenrysSolute also.
        public bool HenrysSolute
        {
            get { return henrysSolute; }
            set
            {
                henrysSolute = value;
                ((IFluidComponentBase)Owner).SetFluidComponentsAreStale();
            }
        }

        public bool HenrysActivity { get; set; }

        public bool Solid
        {
            get { return solid; }
            set
            {
                solid = value;
                ((IFluidComponentBase)Owner).SetFluidComponentsAreStale();
            }
        }

        public FluidComponentKeyComponent KeyComponent { get; set; }

        /// <summary>
        /// Property to get the enthalpy route for the fluid component.
        /// </summary>
        public FluidComponentEnthalpyRoute EnthalpyRoute { get; set; }

        /// <summary>
        /// Raw reference temperature in Kelvin, as entered by the user. Null means "use the default for this component's enthalpy route."
        /// </summary>
        public double? RefT { get; set; }

        /// <summary>
        /// Gets the reference temperature in Kelvin that should be used when computing reference-state enthalpies for this component. Returns the USER-entered value when one was supplied, otherwise the route-specific simulation default (273.15 K for the liquid-enthalpy route, 298.15 K for the vapor-enthalpy route).</summary>
        public double EvaluatedRefT => RefT.HasValue ? RefT.Value : (EnthalpyRoute == FluidComponentEnthalpyRoute.VaporEnthalpyRoute ? DefaultVaporRefT : DefaultLiquidRefT);

        /// <summary>
        /// Reference enthalpy, as entered by the user. Null means "use the simulation default of zero."
        /// </summary>
        public double? RefH { get; set; }

        /// <summary>
        /// Gets the reference enthalpy that should be used when computing reference-state enthalpies for this component. Returns the USER-entered value when one was supplied, otherwise the simulation default of zero.
        /// </summary>
        public double EvaluatedRefH => RefH.HasValue ? RefH.Value : 0.0;

        /// <summary>
        /// Phase change temperature in Kelvin, as entered by the user. Null means "use Simulation default, which is NaN." When the resolved value is NaN the property-evaluation layer falls back to a route-specific phase-change detection.
        /// </summary>
        public double? PhaseChangeT { get; set; }

        /// <summary>
        /// Gets the phase change temperature in Kelvin that should be used during property evaluation. Returns the USER-entered value when one was supplied, otherwise the simulation default of NaN. When NaN the evaluation layer should fall back to route-specific phase detection.
        /// </summary>
        public double EvaluatedPhaseChangeT => PhaseChangeT.HasValue ? PhaseChangeT.Value : double.NaN;

        /// <summary>
        /// Phase of the fluid component as predicted by the solver.
        /// </summary>
        public FluidComponentPhase Phase { get; set; }

        /// <summary>
        /// Whether or not this item has an error.
        /// Determined by user inputs. When this point is changed, the owning FluidType
        /// is also determined to have an error or not.
        /// Uses the ErrorMessage string to record the error message. If this is null, then Error is false.
        /// </summary>
        public bool Error { get; private set; }

        /// <summary>
        /// Whether or not this component has a warning.
        /// Determined by user inputs. When this component is changed, the owning
        /// FluidType is also determined to have an error or not.
        /// </summary>
        public bool Warning { get; private set; }

        /// <summary>
        /// The tooltip (or error message) for the spreadsheet row
        /// </summary>
        public string ToolTip { get; private set; }

        /// <summary>
        /// id of sequence (starts at 0, increasing). Default value is -1.
        /// </summary>
        public override int SequenceId
        {
            get { return base.SequenceId; }

            // used in FluidComponentTable.OnTableComponentsChanged
            set { base.SequenceId = value; }
        }

        /// <summary>
        /// Set the error message depending upon user inputs and set the warning.
        /// This must of course be done after the Error field is initialized in the constructor.
        /// There are various reasons for an error.
        /// </summary>
        public void SetErrorMessage()
        {
            // Error and ToolTip are reset first, so each call rebuilds the state from the current
            // inputs alone and earlier messages are dropped.
            Error = false;
            ToolTip = null;

            if (compType == FluidComponentCompTypes.Standard)
            {
                if (string.IsNullOrEmpty(fullName))
                {
                    ToolTip = "Library name cannot be empty";
                    Error = true;
                }

                // Check for component from wrong databank
                var userAddedFluidType = ((IFluidComponentBase)Owner)?.UserAddedDataBank;

                // Not applicable to appearance only components
                if (Owner != null && userAddedFluidType != "Default" && !Bank.Equals(userAddedFluidType, StringComparison.OrdinalIgnoreCase) && repository.Value.Databanks != null)
                {
                    // Only fluid types saved before HysDb 64, are stored in databanks like REFS (BASIS1 databank under REFS category before SimCentral.
                    // In SimCentral all these components are already copied under System:User category, so if the Bank From which the component is present
                    // is not Default and is not equal to "" (this is for HysDb64 where fluid types have the bank As "", while saving) then
                    // We will show the appropriate error.
                    // In release 64, we have the databank name as "", so that the component will be in component list (System:User)
                    // we need to show the warning on these componets.
                    // All other behavior stay as usual.
                    if (!string.IsNullOrEmpty(userAddedFluidType))
                    {
                        ToolTip = "Component loaded from " + Bank + " databank. Consider deleting this component and adding it from the correct databank.";
                        Error = true;
                    }
                    else
                    {
                        // If Bank is not found in the repository, or has no add-on metadata, the
                        // databank check adds no error.
                        if (repository.Value.Databanks.TryGetValue(Bank, out var bankLoadInfo)
                            && (bankLoadInfo.Item1.Metadata != null) && bankLoadInfo.Item1.Metadata.ContainsKey("Add-onName"))
                        {
                            // If IFBD files are present in different folders inside the AddOns
                            ToolTip = "Component loaded from " + Bank + " databank. Consider deleting this component and adding it from the correct databank.";
                            Error = true;
                        }
                    }
                }
            }
            else if (compType == FluidComponentCompTypes.Petro)
            {
                // At least two of three must be supplied
                int valueCount = 0;
                if (petroNBP != null)
                    valueCount++;
                if (petroSG != null)
                    valueCount++;
                if (petroMW != null)
                    valueCount++;
                if (valueCount < 2)
                {
                    ToolTip = "At least two of NBP, Gravity, and MW must be supplied";
                    Error = true;
                } 
            }
            else if (compType == FluidComponentCompTypes.Pseudo)
            {
                ToolTip = null;
                Error = false;
            }
            else
            {
                ToolTip = "Component type must be selected";
                Error = true;
            }

            // After setting Error, also set Warning
            SetWarningMessage();
        }

        /// <summary>
        /// Used in SetErrorMessage to get the message, and also to determine
        /// whether the EOS table needs to have its own warning flag set.
        /// </summary>
        private void SetWarningMessage()
        {
            Warning = false;


            // Warnings are only computed when there is no error, so an error message in ToolTip is
            // never overwritten by a range warning. When Error is true, Warning stays false.
            if (!Error)
            {
                var fluidType = (IFluidComponentBase)Owner;
                // ToolTip is cleared here, even when no warning follows, so a stale range message
                // from an earlier edit does not survive a correction back into range.
                ToolTip = null;

                var warnMsg = Ixvoto.Utilities.PooledStringBuilder.GetInstance();

                if (petroNBP.HasValue)
                {
                    if ((petroNBP.Value < petroNBPLowerBound) || (petroNBP.Value > petroNBPUpperBound))
                    {
                        // The bounds are held in Kelvin and converted into the owner's selected
                        // NBP unit only for display. The comparison above is made against the raw
                        // bounds, so PetroNBP itself is compared as Kelvin.
                        double incompNbpValue = UomConverter.Convert(fluidType.SelectedNBPUnit, "K", petroNBPLowerBound, "Temperature");
                        double incompNbpUpperBoundValue = UomConverter.Convert(fluidType.SelectedNBPUnit, "K", petroNBPUpperBound, "Temperature");
                        string unitString = SystemVariableTypes.GetVariableTypeObject("Temperature")?.GetUomDisplayName(fluidType.SelectedNBPUnit);

                        warnMsg.Builder.AppendFormat("Normal range for NBP is between " + FormatDoubleValue(incompNbpValue) + " " + unitString + " to " + FormatDoubleValue(incompNbpUpperBoundValue) + " " + unitString);
                    }
                }

                if (petroSG.HasValue)
                {
                    if ((petroSG.Value < petroSGLowerBound) || (petroSG.Value > petroSGUpperBound))
                    {
                        // The SG bounds are converted into the owner's selected density unit only
                        // for the message text. The comparison above uses the raw SG bounds, 0.3
                        // to 2.
                        double incompSGValue = UomConverter.Convert(fluidType.SelectedSGUnit, "SG", petroSGLowerBound, "Std_Liq_Density");
                        double incompSGUpperBoundValue = UomConverter.Convert(fluidType.SelectedSGUnit, "SG", petroSGUpperBound, "Std_Liq_Density");

                        if (warnMsg.Builder.Length > 0)
                        {
                            warnMsg.Builder.AppendLine();
                        }
                        warnMsg.Builder.AppendFormat("Normal range for Density is between " + FormatDoubleValue(incompSGValue) + " " + fluidType.SelectedSGUnit + " to " + FormatDoubleValue(incompSGUpperBoundValue) + " " + fluidType.SelectedSGUnit);
                    }
                }
                if (petroMW.HasValue)
                {
                    if ((petroMW.Value < petroMWLowerBound) || (petroMW.Value > petroMWUpperBound))
                    {
                        // A line break is added only when an earlier range message is already
                        // present, so a single warning has no leading blank line.
                        if (warnMsg.Builder.Length > 0)
                        {
                            warnMsg.Builder.AppendLine();
                        }
                        // The MW bounds are printed as they stand, with no unit conversion.
                        warnMsg.Builder.AppendFormat(string.Format("Normal range for MW is between {0} to {1}", petroMWLowerBound, petroMWUpperBound));
                    }
                }
                // Allows workbooks with Applicability Range Warnings
                if (warnMsg.Builder.Length > 0)
                {
                    ToolTip = warnMsg.ToStringAndFree();
                    Warning = true;
                }
            }
        }

        /// <summary>
        /// BZ 6.1.7 Method to insert the decimal places based up on the value
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string FormatDoubleValue(double value)
        {
            // Whole numbers print with no decimals, and any fractional value prints with two. For
            // example, 231 K shown in degrees Celsius is -42.15, which prints as "-42.15", and
            // 1500 prints as "1500".
            if (value % 1 != 0)
            {
                return string.Format("{0:F2}", value);
            }

            return value.ToString();
        }

        /// <summary>
        /// For add-on components the fluid type will throw an exception if this is accessed before conversion is completed (for standard components, that are in databank).
        /// Because this will throw an exception (null owner reference) we need to do some sanity checking before accessing the owner.
        /// This is called at the end of the constructor.
        /// </summary>
        private void SetBankInfoForAddonComponent()
        {
            var fluidType = (IFluidComponentBase)Owner;

            if (fluidType != null)
            {
                var userAddedDataBank = fluidType.UserAddedDataBank;

                if (!string.IsNullOrEmpty(userAddedDataBank))
                {
                    if (userAddedDataBank != "Default")
                    {
                        Bank = userAddedDataBank;
                    }

                    ToolTip = null;
                    Error = false;
                }
            }
        }
        #endregion public interface

        /// <summary>
        /// Copy a component for a copy-and-paste operation.  This is a "deep copy", as required by SimObject.
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="newName"></param>
        /// <returns></returns>
        public override ISimObject CopyItem(ISimObject parent, string newName)
        {
            return new FluidComponent((IFluidComponentBase)parent, newName, this);
        }       

        /// <summary>
        /// Accept a SimObject visitor
        /// This is the standard visitor pattern that uses run-time polymorphism to determine the type of the object, so SimObjectTypes is no longer required for switch statements
        /// </summary>
        /// <param name="visitor"></param>
        public override void Accept(ISimObjectBaseVisitor visitor)
        {
            base.Accept(visitor);
            // If the visitor is not an ILmSimObjectVisitor, the cast yields null and
            // VisitFluidComponent dereferences it.
            VisitFluidComponent(visitor as ILmSimObjectVisitor);
        }

        /// <summary>
        /// Accept method just calls [new to the 7.3.2 SimObject hierarchy] visitor.VisitFluidComponent(this);
        /// </summary>
        /// <param name="visitor">an object that implements ILmSimObjectVisitor from Engineering.Visitors namespace</param>
        public void VisitFluidComponent(ILmSimObjectVisitor visitor)
        {
            visitor.VisitFluidComponent(this);
        }

        /// <summary>
        /// This is a helper function that simplifies setting the ToolTip for a fluid component
        /// </summary>
        /// <param name="message"></param>
        public void SetTooltip(string message)
        {
            // Both helpers cast Owner to IFluidType, not IFluidComponentBase, and set the flag on
            // the owner rather than on this component.
            var fluidType = (IFluidType)Owner;

            if (fluidType != null)
            {
                fluidType.ToolTip = message;
            }
        }

        /// <summary>
        /// This is a helper function that simplifies setting the Error flag for a fluid component
        /// </summary>
        /// <param name="status"></param>
        public void SetError(bool status)
        {
            var fluidType = (IFluidType)Owner;

            if (fluidType != null)
            {
                fluidType.Error = status;
            }
        }

        /// <summary>
        /// Here key component indicates THE key, so only one key component is allowed across all streams
        /// </summary>
        /// <param name="newKeyComponent"></param>
        /// <returns></returns>
        public IFluidComponent UpdateKeyComponentAndValidateFluidType(FluidComponentKeyComponent newKeyComponent)
        {
            IFluidComponent previousKeyComponent = null;
            // When the key slot does not change, nothing is reset and null is returned.
            if (KeyComponent != newKeyComponent)
            {
                if (newKeyComponent != FluidComponentKeyComponent.NotAKeyComponent)
                {
                    // Only one component per key value is allowed. Any current holder of
                    // newKeyComponent is demoted and returned so the caller can refresh it.
                    // Setting NotAKeyComponent demotes no one.
                    previousKeyComponent = ((IFluidType)Owner).FluidComponentDictionary.FirstOrDefault(b => b.KeyComponent == newKeyComponent);
                    if (previousKeyComponent != null)
                        previousKeyComponent.KeyComponent = FluidComponentKeyComponent.NotAKeyComponent;
                }

                KeyComponent = newKeyComponent;
            }

            return previousKeyComponent;
        }

        #region New directly-serialized XML support

        /// <summary>
        /// Single create path for FluidComponent from XML. Sits in Engineering/Fluids next to the class it instantiates.
        /// Does NOT touch Owner.FluidComponentDictionary; caller is responsible.
        /// </summary>
        public static IFluidComponent CreateFromXml(IFluidComponentBase fluidType, XElement element)
        {
            XNamespace schemaNS = "http://ZaldeLin.Com/NextGenSim/Schema2.0.0";
            string name = (string)element.Element(schemaNS + "Name");

            IFluidComponent component = null;
            if (fluidType != null)
            {
                if (name == null)
                {
                    // A missing Name element gets a generated unique name. A name that is present
                    // reuses the existing component of that name, so loading updates it rather
                    // than creating a duplicate.
                    name = fluidType.UniqueName("Comp");
                }
                else
                {
                    fluidType.FluidComponentDictionary.TryGetSimObject(name, out component);
                }
            }

            if (component == null)
            {
                // When fluidType is null, a new component is created with a null owner. The
                // constructor then skips the owner-dependent steps only where they check for null.
                component = new FluidComponent(fluidType, name);
            }

            LoadFromXmlVisitor.LoadFrom(component, element);
            return component;
        }
        #endregion

        /// <summary>Named values written into fluid-type compile model blocks (Setting lines).</summary>
        public static readonly IReadOnlyList<string> StringCompileOptions = new List<string>
        {
            nameof(EnthalpyRoute),
            nameof(KeyComponent),
        };

        /// <summary>Named double values for compile output (units where applicable).</summary>
        public static readonly IReadOnlyList<string> DoubleCompileOptions = new List<string>
        {
            nameof(PetroNBP),
            nameof(PetroSG),
            nameof(PetroMW),
            nameof(RefT),
            nameof(RefH),
            nameof(PhaseChangeT),
        };

        /// <summary>Named boolean values for compile output.</summary>
        public static readonly IReadOnlyList<string> BoolCompileOptions = new List<string>
        {
            "ClearNBP",
            "ClearSG",
            "ClearMW",
            nameof(HenrysSolute),
            nameof(HenrysActivity),
            nameof(Solid),
            "DefaultRefT",
            "DefaultRefH",
            "DefaultPhaseChangeT",
        };

        string IFluidComponent.ErrorHistory => base.ErrorHistory;

        void IFluidComponent.AddErrorMessage(string message) => base.AddErrorMessage(message);

        T IFluidComponent.GetDescendent<T>(string path) => base.GetDescendent<T>(path);

        /// <summary>
        /// Clear the user-supplied reference temperature so the evaluation layer uses the route-specific default (273.15 K for the liquid-enthalpy route, 298.15 K for the vapor-enthalpy route).
        /// </summary>
        public void ClearRefT()
        {
            RefT = null;
        }

        /// <summary>
        /// Clear the user-supplied reference enthalpy so the evaluation layer uses the simulation default of zero.
        /// </summary>
        public void ClearRefH()
        {
            RefH = null;
        }

        /// <summary>
        /// Clear the user-supplied phase change temperature so the evaluation layer falls back to the simulation default (NaN) and uses route-specific phase detection.
        /// </summary>
        public void ClearPhaseChangeT()
        {
            PhaseChangeT = null;
        }
    }
}
