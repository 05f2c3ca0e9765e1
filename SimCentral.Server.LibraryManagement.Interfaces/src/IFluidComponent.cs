using SimCentral.Server.LibraryManagement.Interfaces;

namespace SimCentral.Server.LibraryManagement.Interfaces
{
    /// <summary>
    /// Class representing the contents of a component but not containing any information
    /// about the actual data bank of the component.
    /// </summary>
    public interface IFluidComponent : SimCentral.Server.Shared.ISimObject
    {
        /// <summary>
        /// Kind of component; for each component, CompType and the petroleum NBP, SG and MW values
        /// are related by the implementer.
        /// </summary>
        FluidComponentCompTypes CompType { get; set; }

        /// <summary>
        /// The IUG user interface setting as to whether the component is 'Included' or not.
        /// </summary>
        bool Included { get; set; }

        /// <summary>
        /// the name in the IUG that is used to access the component
        /// </summary>
        string FullName { get; set; }

        /// <summary>
        /// A reference to Bank.GetComponent(...).
        /// </summary>
        string Bank { get; set; }

        /// <summary>
        /// The petroleum Normal Boiling Point.
        /// </summary>
        double? PetroNBP { get; set; }

        /// <summary>
        /// The petroleum Specific Gravity
        /// </summary>
        double? PetroSG { get; set; }

        /// <summary>
        /// The petroleum Molecular Weight
        /// </summary>
        double? PetroMW { get; set; }

        /// <summary>
        /// The numeric 'Mole Fraction' or 'Mole Flow' entered for the component.
        /// </summary>
        double Composition { get; set; }

        // Connectivity to the backend framework (model/service) communication.... //
        /// <summary>
        /// When the component has an error then 'HasError' maps to this property, which causes an error indicator to appear in the IUG.
        /// </summary>
        bool Error { get; }

        /// <summary>
        /// Warning if the Cas Number is missing of data is inconsistent.
        /// </summary>
        bool Warning { get; }

        /// <summary>
        /// In the case of a component with an error we wish to present this error in a tooltip. 'ErrorMessage' is mapped to this property.
        /// </summary>
        string ToolTip { get; }

        /// <summary>
        /// The tooltip/error.
        /// </summary>
        string ErrorHistory { get; }

        // ... lKepping track of the database and other item properties used in the IUG ... //
        string LibraryName { get; set; }

        /// <summary>
        /// The chemical formula.
        /// </summary>
        string Formula { get; set; }

        /// <summary>
        /// The chemical Abstracts Service (CAS) registry number.
        /// </summary>
        string CasNum { get; set; }

        /// <summary>
        /// The integer charge on this component (valid only for ions).
        /// </summary>
        int? Charge { get; set; }

        /// <summary>
        /// TRUE if this is a Henry's solute.
        /// </summary>
        bool HenrysSolute { get; set; }

        /// <summary>
        /// TRUE if this is a Henry's solvent (i.e. the component has an activity coefficient for Henry's law.)
        /// </summary>
        bool HenrysActivity { get; set; }

        /// <summary>
        /// TRUE if this is a Simsci solid component.
        /// </summary>
        bool Solid { get; set; }

        /// <summary>
        /// Composition a new or reset component starts from; read-only, so callers cannot change
        /// the default through this contract.
        /// </summary>
        double DefaultComposition { get; }

        /// <summary>
        /// The reference temperature for enthalpy calculations.
        /// </summary>
        double? RefT { get; set; }

        /// <summary>
        /// The evaluated RefT property, this should **always** be used instead of the RefT property.
        /// </summary>
        double EvaluatedRefT { get; }

        /// <summary>
        /// The reference enthalpy that is added to the enthalpy calculated using the user-defined dentethalpy method.
        /// </summary>
        double? RefH { get; set; }

        /// <summary>
        /// The evaluated RefH property, this should **always** be used instead of the RefH property.
        /// </summary>
        double EvaluatedRefH { get; }

        /// <summary>
        /// The temperature at which a phase change occurs in the component (0K indicates infinity).
        /// </summary>
        double? PhaseChangeT { get; set; }

        /// <summary>
        /// The evaluated PhaseChangeT property, this should **always** be used instead of the PhaseChangeT property.
        /// </summary>
        double EvaluatedPhaseChangeT { get; }

        /// <summary>
        /// Key component role of this component within its fluid type; changing it should go
        /// through UpdateKeyComponentAndValidateFluidType so the owning fluid type is revalidated.
        /// </summary>
        FluidComponentKeyComponent KeyComponent { get; set; }

        /// <summary>
        /// Route used for enthalpy of this component; read together with RefT, RefH and
        /// PhaseChangeT, which supply its reference values.
        /// </summary>
        FluidComponentEnthalpyRoute EnthalpyRoute { get; set; }

        /// <summary>
        /// Phase of the component; the evaluated phase change temperature depends on the phase
        /// being set consistently.
        /// </summary>
        FluidComponentPhase Phase { get; set; }

        /// <summary>
        /// Sets the tooltip, and as necessary the error status. Typically called prior to generating equations
        /// or calling the LmUnitOfWork::StopIntegratingTopObject method.
        /// </summary>
        void SetErrorMessage();

        /// <summary>
        /// Sets the tooltip to the string passed in.
        /// </summary>
        /// <param name="message">The message.</param>
        void SetTooltip(string message);

        /// <summary>
        /// Sets the error.
        /// </summary>
        /// <param name="status"><c>true</c> if object status has an error; <c>false</c> otherwise.</param>
        void SetError(bool status);

        /// <summary>
        /// This method adds an error message to the Errors tooltip and sets the error property to true.
        /// Error messages are limited to four lines, one for each possible reason. Normally, if the new message is the same as
        /// as an existing message, this message is not added. However, this method may be called repeatedly with the same condition
        /// to add if numbered messages where numberered is used below to indicate lines in the tooltip.
        /// if item is not dirty in the UOW, add it.
        /// If it is dirty in the uow, it could have already processed the same error twice or three times. Zero them all out.
        /// If there are already four lines in the message, don't add it.
        /// Do the same for the first three lines of the error. add the fourth if the error doesn't exist already.
        /// </summary>
        /// <param name="message">The message.</param>
        void AddErrorMessage(string message);

        /// <summary>
        /// Looks up a direct child by its submodel name rather than its display name; returns
        /// null-like absence through the ISimObject result when no child matches.
        /// </summary>
        SimCentral.Server.Shared.ISimObject GetChildBySubmodelName(string childName);

        /// <summary>
        /// Gets the descendent. Supports full paths to the desired model.
        /// </summary>
        /// <typeparam name="T">A class that is derived from LmSimObject</typeparam>
        /// <param name="path">The path to be parsed to locate the desired model.</param>
        /// <returns>T (a valid LmSimObject derived object or null</returns>
        T GetDescendent<T>(string path) where T : class, SimCentral.Server.Shared.ISimObject;

        /// <summary>
        /// Sets the key component and revalidates the owning fluid type in one step, returning the
        /// component so callers can chain; prefer it to setting KeyComponent directly.
        /// </summary>
        IFluidComponent UpdateKeyComponentAndValidateFluidType(FluidComponentKeyComponent newKeyComponent);
    }
}
