using System.Xml.Serialization;


/// <remarks/>
[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
[System.SerializableAttribute()]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
public enum EquationEEqName {
    
    /// <remarks/>
    [System.Xml.Serialization.XmlEnumAttribute("ThermoML.Antoine.VaporPressure")]
    ThermoMLAntoineVaporPressure,
    
    /// <remarks/>
    [System.Xml.Serialization.XmlEnumAttribute("ThermoML.CustomExpansion")]
    ThermoMLCustomExpansion,
    
    /// <remarks/>
    [System.Xml.Serialization.XmlEnumAttribute("ThermoML.Helmholtz3General.EOS")]
    ThermoMLHelmholtz3GeneralEOS,
    
    /// <remarks/>
    [System.Xml.Serialization.XmlEnumAttribute("ThermoML.Helmholtz4General.EOS")]
    ThermoMLHelmholtz4GeneralEOS,
    
    /// <remarks/>
    [System.Xml.Serialization.XmlEnumAttribute("ThermoML.WagnerLinear.VaporPressure")]
    ThermoMLWagnerLinearVaporPressure,
    
    /// <remarks/>
    [System.Xml.Serialization.XmlEnumAttribute("ThermoML.Wagner25Linear.VaporPressure")]
    ThermoMLWagner25LinearVaporPressure,
    
    /// <remarks/>
    [System.Xml.Serialization.XmlEnumAttribute("ThermoML.Wagner36Linear.VaporPressure")]
    ThermoMLWagner36LinearVaporPressure,
    
    /// <remarks/>
    [System.Xml.Serialization.XmlEnumAttribute("ThermoML.PolynomialExpansion")]
    ThermoMLPolynomialExpansion,
    
    /// <remarks/>
    [System.Xml.Serialization.XmlEnumAttribute("ThermoML.SpanWagner12Nonpolar.EOS")]
    ThermoMLSpanWagner12NonpolarEOS,
    
    /// <remarks/>
    [System.Xml.Serialization.XmlEnumAttribute("ThermoML.SpanWagner12Polar.EOS")]
    ThermoMLSpanWagner12PolarEOS,
}

/// <remarks/>
[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
[System.SerializableAttribute()]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
public enum PredictionEPredictionType {
    
    /// <remarks/>
    [System.Xml.Serialization.XmlEnumAttribute("Ab initio")]
    Abinitio,
    
    /// <remarks/>
    [System.Xml.Serialization.XmlEnumAttribute("Molecular dynamics")]
    Moleculardynamics,
    
    /// <remarks/>
    [System.Xml.Serialization.XmlEnumAttribute("Semiempirical quantum methods")]
    Semiempiricalquantummethods,
    
    /// <remarks/>
    [System.Xml.Serialization.XmlEnumAttribute("Molecular mechanics")]
    Molecularmechanics,
    
    /// <remarks/>
    [System.Xml.Serialization.XmlEnumAttribute("Statistical mechanics")]
    Statisticalmechanics,
    
    /// <remarks/>
    [System.Xml.Serialization.XmlEnumAttribute("Corresponding states")]
    Correspondingstates,
    
    /// <remarks/>
    Correlation,
    
    /// <remarks/>
    [System.Xml.Serialization.XmlEnumAttribute("Group contribution")]
    Groupcontribution,
}

/// <remarks/>
[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
[System.SerializableAttribute()]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
public enum ConstrDeviceSpecTypeEDeviceSpecMethod {
    
    /// <remarks/>
    [System.Xml.Serialization.XmlEnumAttribute("Specified by the manufacturer")]
    Specifiedbythemanufacturer,
    
    /// <remarks/>
    [System.Xml.Serialization.XmlEnumAttribute("Certified or calibrated by a third party")]
    Certifiedorcalibratedbyathirdparty,
    
    /// <remarks/>
    [System.Xml.Serialization.XmlEnumAttribute("Calibrated by the experimentalist")]
    Calibratedbytheexperimentalist,
}

/// <remarks/>
[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
[System.SerializableAttribute()]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
public enum ConstraintVariableTypeEPressure {
    
    /// <remarks/>
    [System.Xml.Serialization.XmlEnumAttribute("Pressure, kPa")]
    PressurekPa,
    
    /// <remarks/>
    [System.Xml.Serialization.XmlEnumAttribute("Partial pressure, kPa")]
    PartialpressurekPa,
    
    /// <remarks/>
    [System.Xml.Serialization.XmlEnumAttribute("Upper pressure, kPa")]
    UpperpressurekPa,
    
    /// <remarks/>
    [System.Xml.Serialization.XmlEnumAttribute("Lower pressure, kPa")]
    LowerpressurekPa,
}

/// <remarks/>
[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
[System.SerializableAttribute()]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
public enum ConstraintVariableTypeETemperature {
    
    /// <remarks/>
    [System.Xml.Serialization.XmlEnumAttribute("Temperature, K")]
    TemperatureK,
    
    /// <remarks/>
    [System.Xml.Serialization.XmlEnumAttribute("Upper temperature, K")]
    UppertemperatureK,
    
    /// <remarks/>
    [System.Xml.Serialization.XmlEnumAttribute("Lower temperature, K")]
    LowertemperatureK,
}

/// <remarks/>
[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
[System.SerializableAttribute()]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
public enum ConstraintVariableTypeESolventComposition {
    
    /// <remarks/>
    [System.Xml.Serialization.XmlEnumAttribute("Solvent: Mole fraction")]
    SolventMolefraction,
    
    /// <remarks/>
    [System.Xml.Serialization.XmlEnumAttribute("Solvent: Mass fraction")]
    SolventMassfraction,
    
    /// <remarks/>
    [System.Xml.Serialization.XmlEnumAttribute("Solvent: Volume fraction")]
    SolventVolumefraction,
    
    /// <remarks/>
    [System.Xml.Serialization.XmlEnumAttribute("Solvent: Molality, mol/kg")]
    SolventMolalitymolkg,
    
    /// <remarks/>
    [System.Xml.Serialization.XmlEnumAttribute("Solvent: Amount concentration (molarity), mol/dm3")]
    SolventAmountconcentrationmolaritymoldm3,
    
    /// <remarks/>
    [System.Xml.Serialization.XmlEnumAttribute("Solvent: Amount ratio of component to other component of binary solvent")]
    SolventAmountratioofcomponenttoothercomponentofbinarysolvent,
    
    /// <remarks/>
    [System.Xml.Serialization.XmlEnumAttribute("Solvent: Mass ratio of component to other component of binary solvent")]
    SolventMassratioofcomponenttoothercomponentofbinarysolvent,
    
    /// <remarks/>
    [System.Xml.Serialization.XmlEnumAttribute("Solvent: Volume ratio of component to other component of binary solvent")]
    SolventVolumeratioofcomponenttoothercomponentofbinarysolvent,
    
    /// <remarks/>
    [System.Xml.Serialization.XmlEnumAttribute("Solvent: Ratio of amount of component to mass of solvent, mol/kg")]
    SolventRatioofamountofcomponenttomassofsolventmolkg,
    
    /// <remarks/>
    [System.Xml.Serialization.XmlEnumAttribute("Solvent: Ratio of component mass to volume of solvent, kg/m3")]
    SolventRatioofcomponentmasstovolumeofsolventkgm3,
}

/// <remarks/>
[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
[System.SerializableAttribute()]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
public enum ConstraintVariableTypeEComponentComposition {
    
    /// <remarks/>
    [System.Xml.Serialization.XmlEnumAttribute("Mole fraction")]
    Molefraction,
    
    /// <remarks/>
    [System.Xml.Serialization.XmlEnumAttribute("Mass fraction")]
    Massfraction,
    
    /// <remarks/>
    [System.Xml.Serialization.XmlEnumAttribute("Molality, mol/kg")]
    Molalitymolkg,
    
    /// <remarks/>
    [System.Xml.Serialization.XmlEnumAttribute("Amount concentration (molarity), mol/dm3")]
    Amountconcentrationmolaritymoldm3,
    
    /// <remarks/>
    [System.Xml.Serialization.XmlEnumAttribute("Volume fraction")]
    Volumefraction,
    
    /// <remarks/>
    [System.Xml.Serialization.XmlEnumAttribute("Ratio of amount of solute to mass of solution, mol/kg")]
    Ratioofamountofsolutetomassofsolutionmolkg,
    
    /// <remarks/>
    [System.Xml.Serialization.XmlEnumAttribute("Ratio of mass of solute to volume of solution, kg/m3")]
    Ratioofmassofsolutetovolumeofsolutionkgm3,
    
    /// <remarks/>
    [System.Xml.Serialization.XmlEnumAttribute("Amount ratio of solute to solvent")]
    Amountratioofsolutetosolvent,
    
    /// <remarks/>
    [System.Xml.Serialization.XmlEnumAttribute("Mass ratio of solute to solvent")]
    Massratioofsolutetosolvent,
    
    /// <remarks/>
    [System.Xml.Serialization.XmlEnumAttribute("Volume ratio of solute to solvent")]
    Volumeratioofsolutetosolvent,
    
    /// <remarks/>
    [System.Xml.Serialization.XmlEnumAttribute("Initial mole fraction of solute")]
    Initialmolefractionofsolute,
    
    /// <remarks/>
    [System.Xml.Serialization.XmlEnumAttribute("Final mole fraction of solute")]
    Finalmolefractionofsolute,
    
    /// <remarks/>
    [System.Xml.Serialization.XmlEnumAttribute("Initial mass fraction of solute")]
    Initialmassfractionofsolute,
    
    /// <remarks/>
    [System.Xml.Serialization.XmlEnumAttribute("Final mass fraction of solute")]
    Finalmassfractionofsolute,
    
    /// <remarks/>
    [System.Xml.Serialization.XmlEnumAttribute("Initial molality of solute, mol/kg")]
    Initialmolalityofsolutemolkg,
    
    /// <remarks/>
    [System.Xml.Serialization.XmlEnumAttribute("Final molality of solute, mol/kg")]
    Finalmolalityofsolutemolkg,
}

/// <remarks/>
[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
[System.SerializableAttribute()]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
public enum ConstraintVariableTypeEMiscellaneous {
    
    /// <remarks/>
    [System.Xml.Serialization.XmlEnumAttribute("Wavelength, nm")]
    Wavelengthnm,
    
    /// <remarks/>
    [System.Xml.Serialization.XmlEnumAttribute("Frequency, MHz")]
    FrequencyMHz,
    
    /// <remarks/>
    [System.Xml.Serialization.XmlEnumAttribute("Molar volume, m3/mol")]
    Molarvolumem3mol,
    
    /// <remarks/>
    [System.Xml.Serialization.XmlEnumAttribute("Specific volume, m3/kg")]
    Specificvolumem3kg,
    
    /// <remarks/>
    [System.Xml.Serialization.XmlEnumAttribute("Mass density, kg/m3")]
    Massdensitykgm3,
    
    /// <remarks/>
    [System.Xml.Serialization.XmlEnumAttribute("Amount density, mol/m3")]
    Amountdensitymolm3,
    
    /// <remarks/>
    [System.Xml.Serialization.XmlEnumAttribute("Molar entropy, J/K/mol")]
    MolarentropyJKmol,
    
    /// <remarks/>
    [System.Xml.Serialization.XmlEnumAttribute("(Relative) activity")]
    Relativeactivity,
    
    /// <remarks/>
    [System.Xml.Serialization.XmlEnumAttribute("Activity coefficient")]
    Activitycoefficient,
}

/// <remarks/>
[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
[System.SerializableAttribute()]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
public enum ConstrRepeatabilityTypeERepeatMethod {
    
    /// <remarks/>
    [System.Xml.Serialization.XmlEnumAttribute("Standard deviation of a single value (biased)")]
    Standarddeviationofasinglevaluebiased,
    
    /// <remarks/>
    [System.Xml.Serialization.XmlEnumAttribute("Standard deviation of a single value (unbiased)")]
    Standarddeviationofasinglevalueunbiased,
    
    /// <remarks/>
    [System.Xml.Serialization.XmlEnumAttribute("Standard deviation of the mean")]
    Standarddeviationofthemean,
    
    /// <remarks/>
    Other,
}

/// <remarks/>
[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
[System.SerializableAttribute()]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
public enum CitationTypeELanguage : int {
    /// <remarks/>
    Chinese = 0,
    
    /// <remarks/>
    English = 1,
    
    /// <remarks/>
    French = 2,
    
    /// <remarks/>
    German = 3,
    
    /// <remarks/>
    Japanese = 4,
    
    /// <remarks/>
    Polish = 5,
    
    /// <remarks/>
    Russian = 6,
    
    /// <remarks/>
    [System.Xml.Serialization.XmlEnumAttribute("Other language")]
    Otherlanguage = 7,
}

/// <remarks/>
[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
[System.SerializableAttribute()]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
public enum CitationTypeESourceType {
    
    /// <remarks/>
    Original,
    
    /// <remarks/>
    ChemicalAbstracts,
    
    /// <remarks/>
    Other,
}

/// <remarks/>
[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
[System.SerializableAttribute()]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
public enum CitationTypeEType {
    
    /// <remarks/>
    book,
    
    /// <remarks/>
    journal,
    
    /// <remarks/>
    report,
    
    /// <remarks/>
    patent,
    
    /// <remarks/>
    thesis,
    
    /// <remarks/>
    conferenceProceedings,
    
    /// <remarks/>
    archivedDocument,
    
    /// <remarks/>
    personalCorrespondence,
    
    /// <remarks/>
    publishedTranslation,
    
    /// <remarks/>
    unspecified,
}

/// <remarks/>
[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
[System.SerializableAttribute()]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
public enum CombinedUncertaintyECombUncertEvalMethod {
    
    /// <remarks/>
    [System.Xml.Serialization.XmlEnumAttribute("Propagation of evaluated standard uncertainties")]
    Propagationofevaluatedstandarduncertainties,
    
    /// <remarks/>
    [System.Xml.Serialization.XmlEnumAttribute("Comparison with reference property values")]
    Comparisonwithreferencepropertyvalues,
}

/// <remarks/>
[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
[System.SerializableAttribute()]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
public enum PureOrMixtureDataPropertyEStandardState {
    
    /// <remarks/>
    [System.Xml.Serialization.XmlEnumAttribute("Pure compound")]
    Purecompound,
    
    /// <remarks/>
    [System.Xml.Serialization.XmlEnumAttribute("Pure liquid solute")]
    Pureliquidsolute,
    
    /// <remarks/>
    [System.Xml.Serialization.XmlEnumAttribute("Standard molality (1 mol/kg) solute")]
    Standardmolality1molkgsolute,
    
    /// <remarks/>
    [System.Xml.Serialization.XmlEnumAttribute("Standard concentration (1 mol/dm3) solute")]
    Standardconcentration1moldm3solute,
    
    /// <remarks/>
    [System.Xml.Serialization.XmlEnumAttribute("Infinite dilution solute")]
    Infinitedilutionsolute,
}

/// <remarks/>
[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
[System.SerializableAttribute()]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
public enum PureOrMixtureDataPropertyPropertyMethodIDPropertyGroupActivityFugacityOsmoticPropEMethodName {
    
    /// <remarks/>
    Chromatography,
    
    /// <remarks/>
    [System.Xml.Serialization.XmlEnumAttribute("Differential ebulliometry")]
    Differentialebulliometry,
    
    /// <remarks/>
    Spectroscopy,
    
    /// <remarks/>
    [System.Xml.Serialization.XmlEnumAttribute("Mass-spectrometry")]
    Massspectrometry,
    
    /// <remarks/>
    [System.Xml.Serialization.XmlEnumAttribute("NMR spectrometry")]
    NMRspectrometry,
    
    /// <remarks/>
    [System.Xml.Serialization.XmlEnumAttribute("Static method")]
    Staticmethod,
    
    /// <remarks/>
    [System.Xml.Serialization.XmlEnumAttribute("Isopiestic method")]
    Isopiesticmethod,
    
    /// <remarks/>
    [System.Xml.Serialization.XmlEnumAttribute("(Electrochemical) cell potential")]
    Electrochemicalcellpotential,
    
    /// <remarks/>
    Other,
}

/// <remarks/>
[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
[System.SerializableAttribute()]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
public enum PureOrMixtureDataPropertyPropertyMethodIDPropertyGroupActivityFugacityOsmoticPropEPropName {
    
    /// <remarks/>
    [System.Xml.Serialization.XmlEnumAttribute("(Relative) activity")]
    Relativeactivity,
    
    /// <remarks/>
    [System.Xml.Serialization.XmlEnumAttribute("Activity coefficient")]
    Activitycoefficient,
    
    /// <remarks/>
    [System.Xml.Serialization.XmlEnumAttribute("Fugacity, kPa")]
    FugacitykPa,
    
    /// <remarks/>
    [System.Xml.Serialization.XmlEnumAttribute("Fugacity coefficient")]
    Fugacitycoefficient,
    
    /// <remarks/>
    [System.Xml.Serialization.XmlEnumAttribute("Osmotic pressure, kPa")]
    OsmoticpressurekPa,
    
    /// <remarks/>
    [System.Xml.Serialization.XmlEnumAttribute("Osmotic coefficient")]
    Osmoticcoefficient,
}

/// <remarks/>
[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
[System.SerializableAttribute()]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
public enum PureOrMixtureDataPropertyPropertyMethodIDPropertyGroupCompositionAtPhaseEquilibriumEMethodName {
    
    /// <remarks/>
    [System.Xml.Serialization.XmlEnumAttribute("By X=Y")]
    ByXY,
    
    /// <remarks/>
    [System.Xml.Serialization.XmlEnumAttribute("By T or P extreme")]
    ByTorPextreme,
    
    /// <remarks/>
    Chromatography,
    
    /// <remarks/>
    Spectrophotometry,
    
    /// <remarks/>
    [System.Xml.Serialization.XmlEnumAttribute("Density calibration data")]
    Densitycalibrationdata,
    
    /// <remarks/>
    [System.Xml.Serialization.XmlEnumAttribute("Index of refraction calibration data")]
    Indexofrefractioncalibrationdata,
    
    /// <remarks/>
    [System.Xml.Serialization.XmlEnumAttribute("Speed of sound calibration data")]
    Speedofsoundcalibrationdata,
    
    /// <remarks/>
    [System.Xml.Serialization.XmlEnumAttribute("Calculated by Gibbs-Duhem equation")]
    CalculatedbyGibbsDuhemequation,
    
    /// <remarks/>
    [System.Xml.Serialization.XmlEnumAttribute("Titration method")]
    Titrationmethod,
    
    /// <remarks/>
    [System.Xml.Serialization.XmlEnumAttribute("Phase equilibration")]
    Phaseequilibration,
    
    /// <remarks/>
    [System.Xml.Serialization.XmlEnumAttribute("Derived from phase diagram analysis")]
    Derivedfromphasediagramanalysis,
    
    /// <remarks/>
    [System.Xml.Serialization.XmlEnumAttribute("Photoacoustic method")]
    Photoacousticmethod,
    
    /// <remarks/>
    Other,
}

/// <remarks/>
[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
[System.SerializableAttribute()]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
public enum PropVarDeviceSpecTypeEDeviceSpecMethod {
    
    /// <remarks/>
    [System.Xml.Serialization.XmlEnumAttribute("Specified by the manufacturer")]
    Specifiedbythemanufacturer,
    
    /// <remarks/>
    [System.Xml.Serialization.XmlEnumAttribute("Certified or calibrated by a third party")]
    Certifiedorcalibratedbyathirdparty,
    
    /// <remarks/>
    [System.Xml.Serialization.XmlEnumAttribute("Calibrated by the experimentalist")]
    Calibratedbytheexperimentalist,
}

/// <remarks/>
[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
[System.SerializableAttribute()]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
public enum PropVarRepeatabilityTypeERepeatMethod {
    
    /// <remarks/>
    [System.Xml.Serialization.XmlEnumAttribute("Standard deviation of a single value (biased)")]
    Standarddeviationofasinglevaluebiased,
    
    /// <remarks/>
    [System.Xml.Serialization.XmlEnumAttribute("Standard deviation of a single value (unbiased)")]
    Standarddeviationofasinglevalueunbiased,
    
    /// <remarks/>
    [System.Xml.Serialization.XmlEnumAttribute("Standard deviation of the mean")]
    Standarddeviationofthemean,
    
    /// <remarks/>
    Other,
}

/// <remarks/>
[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
[System.SerializableAttribute()]
[System.Xml.Serialization.XmlTypeAttribute(IncludeInSchema=false)]
public enum ItemsChoiceType {
    
    /// <remarks/>
    AsymCombExpandUncert,
    
    /// <remarks/>
    AsymCombStdUncert,
    
    /// <remarks/>
    nCombExpandUncertValue,
    
    /// <remarks/>
    nCombStdUncertValue,
}

/// <remarks/>
[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
[System.SerializableAttribute()]
[System.Xml.Serialization.XmlTypeAttribute(IncludeInSchema=false)]
public enum ItemChoiceType {
    
    /// <remarks/>
    nPropLowerLimitValue,
    
    /// <remarks/>
    nPropUpperLimitValue,
}

/// <remarks/>
[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
[System.SerializableAttribute()]
[System.Xml.Serialization.XmlTypeAttribute(IncludeInSchema=false)]
public enum ItemsChoiceType1 {
    
    /// <remarks/>
    AsymExpandUncert,
    
    /// <remarks/>
    AsymStdUncert,
    
    /// <remarks/>
    nExpandUncertValue,
    
    /// <remarks/>
    nStdUncertValue,
}

/// <remarks/>
[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
[System.SerializableAttribute()]
[System.Xml.Serialization.XmlTypeAttribute(IncludeInSchema=false)]
public enum ItemChoiceType1 {
    
    /// <remarks/>
    nPureOrMixtureDataNumber,
    
    /// <remarks/>
    nReactionDataNumber,
}

/// <remarks/>
[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
[System.SerializableAttribute()]
[System.Xml.Serialization.XmlTypeAttribute(IncludeInSchema=false)]
public enum ItemChoiceType2 {
    
    /// <remarks/>
    nPureOrMixtureDataNumber,
    
    /// <remarks/>
    nReactionDataNumber,
}

/// <remarks/>
[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
[System.SerializableAttribute()]
[System.Xml.Serialization.XmlTypeAttribute(IncludeInSchema=false)]
public enum ItemChoiceType3 {
    
    /// <remarks/>
    nPureOrMixtureDataNumber,
    
    /// <remarks/>
    nReactionDataNumber,
}
