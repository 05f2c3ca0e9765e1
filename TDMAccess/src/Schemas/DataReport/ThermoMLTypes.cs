/*
 * Maps ThermoML DataReport elements onto classes and enumerations for XmlSerializer, so a ThermoML
 * file can be read into objects and written back. The enumerations carry ThermoML's exact texts in
 * XmlEnum attributes. The property-group classes pair a property-name enumeration with a single
 * method choice. Equation and NumValues hold repeated elements as arrays. Schema integers are kept
 * as strings, and the optional range limits of an equation variable use XmlSerializer's Specified
 * pattern to tell an absent value from zero.
 */
namespace TDMAccess {
    using System.Xml.Serialization;

    // ThermoML (IUPAC) DataReport types that the schema classes beside this file refer to, in the
    // same form: element names as ThermoML writes them, enumerations with ThermoML's texts.

    public enum eExpPurpose {
        /// <summary>
        /// XmlSerializer writes and reads the quoted text, not the member name; text matching none
        /// of the four members makes deserialization throw.
        /// </summary>
        [XmlEnum("Principal objective of the work")] Principalobjectiveofthework,
        [XmlEnum("Secondary objective of the work")] Secondaryobjectiveofthework,
        [XmlEnum("Incidental to the work")] Incidentaltothework,
        [XmlEnum("Not stated")] Notstated,
    }

    /// <summary>
    /// With no XmlEnum attributes, each member's name is its text in the XML, so the element must
    /// read "Cubic", "Tetragonal" and so on, with that exact case.
    /// </summary>
    public enum eCrystalLatticeTypeSelection {
        Cubic, Tetragonal, Hexagonal, Rhombohedral, Orthorhombic, Monoclinic, Triclinic,
    }

    /// <summary>
    /// AnonymousType marks the type as defined in place inside its parent's element rather than as
    /// a named schema type; the same holds for every class here that carries it.
    /// </summary>
    [XmlType(AnonymousType = true)]
    public class PureOrMixtureDataPhaseID {
        /// <summary>
        /// ePhase is a value field with no Specified flag, so the serializer always writes it, even
        /// when it was never set.
        /// </summary>
        public ePhaseName ePhase;
    }

    [XmlType(AnonymousType = true)]
    public class PureOrMixtureDataPropertyPropPhaseID {
        public ePhaseName ePropPhase;
    }

    /// <summary>
    /// With no members, such an element reads into an empty object whose child elements are not
    /// kept, and it is written back empty.
    /// </summary>
    [XmlType(AnonymousType = true)]
    public class PureOrMixtureDataPropertyRefPhaseID { }

    [XmlType(AnonymousType = true)]
    public class PureOrMixtureDataConstraint { }

    /// <summary>
    /// It derives from the member-less constraint class, so it too keeps no content of its element.
    /// </summary>
    [XmlType(AnonymousType = true)]
    public class ReactionDataConstraint : PureOrMixtureDataConstraint { }

    [XmlType(AnonymousType = true)]
    public class PureOrMixtureDataVariable {
        /// <summary>
        /// DataType integer declares the text as xs:integer while the field stays a string, so "12"
        /// reads as "12" and no int conversion limits its size.
        /// </summary>
        [XmlElement(DataType = "integer")] public string nVarNumber;
        public VariableIDType VariableID;
    }

    [XmlType(AnonymousType = true)]
    public class ReactionDataVariable : PureOrMixtureDataVariable { }

    public class VariableIDType {
        public ConstraintVariableType VariableType;
    }

    public class NumValues {
        /// <summary>
        /// XmlElement on an array makes each VariableValue a direct child of NumValues, with no
        /// wrapper element; when none are present the array stays null, and a null array writes
        /// none.
        /// </summary>
        [XmlElement("VariableValue")] public NumValuesVariableValue[] VariableValue;
        [XmlElement("PropertyValue")] public NumValuesPropertyValue[] PropertyValue;
    }

    [XmlType(AnonymousType = true)]
    public class NumValuesVariableValue {
        [XmlElement(DataType = "integer")] public string nVarNumber;
    }

    [XmlType(AnonymousType = true)]
    public class NumValuesPropertyValue {
        [XmlElement(DataType = "integer")] public string nPropNumber;
        /// <summary>The value (nPropValue).</summary>
        [XmlElement("nPropValue", typeof(double))]
        public object[] Items;
    }

    public class CombinedUncertainty { }

    public class CurveDev { }

    /// <summary>
    /// Items keeps eEqName and sEqName elements in document order, each entry typed by the element
    /// it came from: an EquationEEqName for eEqName, a string for sEqName. On write, the entry's
    /// runtime type picks the element name.
    /// </summary>
    public class Equation {
        /// <summary>The equation name: eEqName for a ThermoML equation, sEqName for another.</summary>
        [XmlElement("eEqName", typeof(EquationEEqName))]
        [XmlElement("sEqName", typeof(string))]
        public object[] Items;
        /// <summary>
        /// Each array collects one repeated element; on write the serializer emits them in
        /// declaration order: properties, variables, parameters, then constants.
        /// </summary>
        [XmlElement("EqProperty")] public EquationEqProperty[] EqProperty;
        [XmlElement("EqVariable")] public EquationEqVariable[] EqVariable;
        [XmlElement("EqParameter")] public EquationEqParameter[] EqParameter;
        [XmlElement("EqConstant")] public EquationEqConstant[] EqConstant;
    }

    [XmlType(AnonymousType = true)]
    public class EquationEqProperty {
        [XmlElement(DataType = "integer")] public string nPropNumber;
        public string sOtherPropUnit;
    }

    [XmlType(AnonymousType = true)]
    public class EquationEqVariable {
        [XmlElement(DataType = "integer")] public string nVarNumber;
        public string sOtherVarUnit;
        /// <summary>
        /// nEqVarRangeMin is written only while nEqVarRangeMinSpecified is true, and reading sets
        /// that flag when the element is present; a missing minimum therefore reads as 0 with the
        /// flag false, unlike a real 0.
        /// </summary>
        public double nEqVarRangeMin;
        /// <summary>
        /// XmlIgnore keeps the flag itself out of the XML; the serializer pairs it with the member
        /// whose name it extends by "Specified". The maximum below works the same way.
        /// </summary>
        [XmlIgnore] public bool nEqVarRangeMinSpecified;
        public double nEqVarRangeMax;
        [XmlIgnore] public bool nEqVarRangeMaxSpecified;
    }

    [XmlType(AnonymousType = true)]
    public class EquationEqParameter {
        /// <summary>
        /// Symbols and indexes repeat, so one parameter can carry several of each. nEqParValue has
        /// no Specified flag, so it is always written and reads as 0 when absent.
        /// </summary>
        [XmlElement("sEqParSymbol")] public string[] sEqParSymbol;
        [XmlElement("nEqParIndex", DataType = "integer")] public string[] nEqParIndex;
        public double nEqParValue;
    }

    [XmlType(AnonymousType = true)]
    public class EquationEqConstant {
        /// <summary>
        /// One symbol but a repeated index list. The value, like a parameter's, has no Specified
        /// flag and is always written.
        /// </summary>
        public string sEqConstantSymbol;
        [XmlElement("nEqConstantIndex", DataType = "integer")] public string[] nEqConstantIndex;
        public double nEqConstantValue;
    }

    // Property groups of a pure or mixture data property. The groups whose method-name lists are
    // not among the schema enumerations keep only the free-text method name (sMethodName).

    public enum PureOrMixtureDataPropertyPropertyMethodIDPropertyGroupVolumetricPropEPropName {
        /// <summary>
        /// The identifiers drop the texts' punctuation; the XmlEnum text, such as "Mass density,
        /// kg/m3", is what reaches the XML.
        /// </summary>
        [XmlEnum("Mass density, kg/m3")] Massdensitykgm3,
        [XmlEnum("Molar density, mol/m3")] Molardensitymolm3,
        [XmlEnum("Molar volume, m3/mol")] Molarvolumem3mol,
        [XmlEnum("Specific volume, m3/kg")] Specificvolumem3kg,
    }

    public enum PureOrMixtureDataPropertyPropertyMethodIDPropertyGroupVaporPBoilingTAzeotropTandPEPropName {
        [XmlEnum("Vapor or sublimation pressure, kPa")] VapororsublimationpressurekPa,
        [XmlEnum("Normal boiling temperature, K")] NormalboilingtemperatureK,
        [XmlEnum("Boiling temperature at pressure P, K")] BoilingtemperatureatpressurePK,
    }

    public enum PureOrMixtureDataPropertyPropertyMethodIDPropertyGroupTransportPropEPropName {
        [XmlEnum("Viscosity, Pa*s")] ViscosityPas,
        [XmlEnum("Thermal conductivity, W/m*K")] ThermalconductivityWmK,
    }

    public enum PureOrMixtureDataPropertyPropertyMethodIDPropertyGroupRefractionSurfaceTensionSoundSpeedEPropName {
        [XmlEnum("Surface tension liquid-gas, N/m")] SurfacetensionliquidgasNm,
        [XmlEnum("Speed of sound, m/s")] Speedofsoundms,
    }

    [XmlType(AnonymousType = true)]
    public class PureOrMixtureDataPropertyPropertyMethodIDPropertyGroupVolumetricProp {
        public PureOrMixtureDataPropertyPropertyMethodIDPropertyGroupVolumetricPropEPropName ePropName;
        /// <summary>
        /// Item holds at most one of three choices: a CriticalEvaluation, a Prediction or an
        /// sMethodName string. On write, the serializer picks the element by the object's runtime
        /// type; on read, it picks the type by the element name. A null Item writes none.
        /// </summary>
        [XmlElement("CriticalEvaluation", typeof(CriticalEvaluation))]
        [XmlElement("Prediction", typeof(Prediction))]
        [XmlElement("sMethodName", typeof(string))]
        public object Item;
    }

    [XmlType(AnonymousType = true)]
    public class PureOrMixtureDataPropertyPropertyMethodIDPropertyGroupVaporPBoilingTAzeotropTandP {
        public PureOrMixtureDataPropertyPropertyMethodIDPropertyGroupVaporPBoilingTAzeotropTandPEPropName ePropName;
        [XmlElement("CriticalEvaluation", typeof(CriticalEvaluation))]
        [XmlElement("Prediction", typeof(Prediction))]
        [XmlElement("sMethodName", typeof(string))]
        public object Item;
    }

    [XmlType(AnonymousType = true)]
    public class PureOrMixtureDataPropertyPropertyMethodIDPropertyGroupTransportProp {
        public PureOrMixtureDataPropertyPropertyMethodIDPropertyGroupTransportPropEPropName ePropName;
        [XmlElement("CriticalEvaluation", typeof(CriticalEvaluation))]
        [XmlElement("Prediction", typeof(Prediction))]
        [XmlElement("sMethodName", typeof(string))]
        public object Item;
    }

    [XmlType(AnonymousType = true)]
    public class PureOrMixtureDataPropertyPropertyMethodIDPropertyGroupRefractionSurfaceTensionSoundSpeed {
        public PureOrMixtureDataPropertyPropertyMethodIDPropertyGroupRefractionSurfaceTensionSoundSpeedEPropName ePropName;
        /// <summary>
        /// A fourth choice here is an eMethodName enumeration value; because it is an enum and
        /// sMethodName a string, each Item value maps to exactly one element name.
        /// </summary>
        [XmlElement("CriticalEvaluation", typeof(CriticalEvaluation))]
        [XmlElement("Prediction", typeof(Prediction))]
        [XmlElement("eMethodName", typeof(PureOrMixtureDataPropertyPropertyMethodIDPropertyGroupRefractionSurfaceTensionSoundSpeedEMethodName))]
        [XmlElement("sMethodName", typeof(string))]
        public object Item;
    }

    [XmlType(AnonymousType = true)]
    public class PureOrMixtureDataPropertyPropertyMethodIDPropertyGroupPhaseTransition {
        public PureOrMixtureDataPropertyPropertyMethodIDPropertyGroupPhaseTransitionEPropName ePropName;
        [XmlElement("CriticalEvaluation", typeof(CriticalEvaluation))]
        [XmlElement("Prediction", typeof(Prediction))]
        [XmlElement("eMethodName", typeof(PureOrMixtureDataPropertyPropertyMethodIDPropertyGroupPhaseTransitionEMethodName))]
        [XmlElement("sMethodName", typeof(string))]
        public object Item;
    }

    [XmlType(AnonymousType = true)]
    public class PureOrMixtureDataPropertyPropertyMethodIDPropertyGroupHeatCapacityAndDerivedProp {
        public PureOrMixtureDataPropertyPropertyMethodIDPropertyGroupHeatCapacityAndDerivedPropEPropName ePropName;
        [XmlElement("CriticalEvaluation", typeof(CriticalEvaluation))]
        [XmlElement("Prediction", typeof(Prediction))]
        [XmlElement("eMethodName", typeof(PureOrMixtureDataPropertyPropertyMethodIDPropertyGroupHeatCapacityAndDerivedPropEMethodName))]
        [XmlElement("sMethodName", typeof(string))]
        public object Item;
    }

    [XmlType(AnonymousType = true)]
    public class PureOrMixtureDataPropertyPropertyMethodIDPropertyGroupMolecularProperties {
        public PureOrMixtureDataPropertyPropertyMethodIDPropertyGroupMolecularPropertiesEPropName ePropName;
        [XmlElement("CriticalEvaluation", typeof(CriticalEvaluation))]
        [XmlElement("Prediction", typeof(Prediction))]
        [XmlElement("eMethodName", typeof(PureOrMixtureDataPropertyPropertyMethodIDPropertyGroupMolecularPropertiesEMethodName))]
        [XmlElement("sMethodName", typeof(string))]
        public object Item;
    }

    /// <summary>
    /// ISTEX, NTCEX and NVCEX, like the volumetric, vapor-pressure and transport groups, offer no
    /// eMethodName choice.
    /// </summary>
    [XmlType(AnonymousType = true)]
    public class PureOrMixtureDataPropertyPropertyMethodIDPropertyGroupISTEX {
        public PureOrMixtureDataPropertyPropertyMethodIDPropertyGroupISTEXEPropName ePropName;
        [XmlElement("CriticalEvaluation", typeof(CriticalEvaluation))]
        [XmlElement("Prediction", typeof(Prediction))]
        [XmlElement("sMethodName", typeof(string))]
        public object Item;
    }

    [XmlType(AnonymousType = true)]
    public class PureOrMixtureDataPropertyPropertyMethodIDPropertyGroupNTCEX {
        public PureOrMixtureDataPropertyPropertyMethodIDPropertyGroupNTCEXEPropName ePropName;
        [XmlElement("CriticalEvaluation", typeof(CriticalEvaluation))]
        [XmlElement("Prediction", typeof(Prediction))]
        [XmlElement("sMethodName", typeof(string))]
        public object Item;
    }

    [XmlType(AnonymousType = true)]
    public class PureOrMixtureDataPropertyPropertyMethodIDPropertyGroupNVCEX {
        public PureOrMixtureDataPropertyPropertyMethodIDPropertyGroupNVCEXEPropName ePropName;
        [XmlElement("CriticalEvaluation", typeof(CriticalEvaluation))]
        [XmlElement("Prediction", typeof(Prediction))]
        [XmlElement("sMethodName", typeof(string))]
        public object Item;
    }

    // Reaction data.

    public enum ReactionDataEReactionType {
        /// <summary>
        /// Each long text is matched whole and exactly, so a reaction type worded any other way
        /// fails deserialization.
        /// </summary>
        [XmlEnum("Formation of a compound from elements in their stable state")] Formationofacompoundfromelementsintheirstablestate,
        [XmlEnum("Combustion with oxygen")] Combustionwithoxygen,
        [XmlEnum("Other reaction")] Otherreaction,
    }

    public enum ReactionDataParticipantECompositionRepresentation {
        [XmlEnum("Mole fraction")] Molefraction,
        [XmlEnum("Mass fraction")] Massfraction,
        [XmlEnum("Amount ratio of solute to solvent")] Amountratioofsolutetosolvent,
    }

    public enum ReactionDataPropertyEStandardState {
        [XmlEnum("Pure compound")] Purecompound,
        [XmlEnum("Infinite dilution solute")] Infinitedilutionsolute,
        /// <summary>
        /// The identifier keeps only the digit 1 from the parenthesised molality in the text.
        /// </summary>
        [XmlEnum("Standard molality (1 mol/kg) solute")] Standardmolality1molkgsolute,
    }

    public enum ReactionDataPropertyPropertyMethodIDPropertyGroupReactionEquilibriumPropEPropName {
        [XmlEnum("Equilibrium constant")] Equilibriumconstant,
        [XmlEnum("Equilibrium constant in terms of pressure, kPa^n")] EquilibriumconstantintermsofpressurekPan,
    }

    public enum ReactionDataPropertyPropertyMethodIDPropertyGroupReactionEquilibriumPropEMethodName {
        [XmlEnum("Chromatography")] Chromatography,
        [XmlEnum("Spectrophotometry")] Spectrophotometry,
        [XmlEnum("Other")] Other,
    }

    public enum ReactionDataPropertyPropertyMethodIDPropertyGroupReactionStateChangePropEPropName {
        [XmlEnum("Molar enthalpy of reaction, kJ/mol")] MolarenthalpyofreactionkJmol,
        [XmlEnum("Molar Gibbs energy of reaction, kJ/mol")] MolarGibbsenergyofreactionkJmol,
        [XmlEnum("Molar entropy of reaction, J/K/mol")] MolarentropyofreactionJKmol,
    }

    [XmlType(AnonymousType = true)]
    public class ReactionDataPropertyPropertyMethodIDPropertyGroupReactionStateChangeProp {
        /// <summary>
        /// The layout matches the mixture groups: the reaction property name, plus at most one of
        /// critical evaluation, prediction or a method-name string.
        /// </summary>
        public ReactionDataPropertyPropertyMethodIDPropertyGroupReactionStateChangePropEPropName ePropName;
        [XmlElement("CriticalEvaluation", typeof(CriticalEvaluation))]
        [XmlElement("Prediction", typeof(Prediction))]
        [XmlElement("sMethodName", typeof(string))]
        public object Item;
    }

    [XmlType(AnonymousType = true)]
    public class ReactionDataPropertySolvent {
        /// <summary>
        /// RegNum repeats as direct children, so a solvent may list several RegNum elements; the
        /// array is null when none are given. ePhase follows and, as a value field, is always
        /// written.
        /// </summary>
        [XmlElement("RegNum")] public RegNum[] RegNum;
        public ePhaseName ePhase;
    }

    [XmlType(AnonymousType = true)]
    public class ReactionDataPropertyCatalyst {
        /// <summary>
        /// A catalyst has the same members as a solvent, a RegNum list then a phase, written in
        /// that order.
        /// </summary>
        [XmlElement("RegNum")] public RegNum[] RegNum;
        public ePhaseName ePhase;
    }
}
