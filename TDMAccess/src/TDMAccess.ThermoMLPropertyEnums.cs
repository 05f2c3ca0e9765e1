namespace TDMAccess {
    using System.Xml.Serialization;

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public enum PureOrMixtureDataPropertyPropertyMethodIDPropertyGroupCompositionAtPhaseEquilibriumEPropName {
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Azeotropic composition: mole fraction")]
        Azeotropiccompositionmolefraction,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Azeotropic composition: mass fraction")]
        Azeotropiccompositionmassfraction,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Eutectic composition: mole fraction")]
        Eutecticcompositionmolefraction,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Eutectic composition: mass fraction")]
        Eutecticcompositionmassfraction,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Eutectic composition: volume fraction")]
        Eutecticcompositionvolumefraction,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Monotectic composition: mole fraction")]
        Monotecticcompositionmolefraction,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Monotectic composition: mass fraction")]
        Monotecticcompositionmassfraction,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Lower consolute composition: volume fraction")]
        Lowerconsolutecompositionvolumefraction,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Lower consolute composition: mole fraction")]
        Lowerconsolutecompositionmolefraction,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Lower consolute composition: mass fraction")]
        Lowerconsolutecompositionmassfraction,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Mass concentration, kg/m3")]
        Massconcentrationkgm3,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Ratio of amount of solute to mass of solution, mol/kg")]
        Ratioofamountofsolutetomassofsolutionmolkg,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Mass ratio of solute to solvent")]
        Massratioofsolutetosolvent,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Molality, mol/kg")]
        Molalitymolkg,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Amount concentration (molarity), mol/dm3")]
        Amountconcentrationmolaritymoldm3,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Mole fraction")]
        Molefraction,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Mole fraction in LLG critical state")]
        MolefractioninLLGcriticalstate,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Amount ratio of solute to solvent")]
        Amountratioofsolutetosolvent,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Upper consolute composition: volume fraction")]
        Upperconsolutecompositionvolumefraction,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Upper consolute composition: mole fraction")]
        Upperconsolutecompositionmolefraction,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Upper consolute composition: mass fraction")]
        Upperconsolutecompositionmassfraction,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Volume fraction")]
        Volumefraction,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Volume ratio of solute to solvent")]
        Volumeratioofsolutetosolvent,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Mass fraction")]
        Massfraction,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Mass fraction in LLG critical state")]
        MassfractioninLLGcriticalstate,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Henry's Law constant (mole fraction scale), kPa")]
        HenrysLawconstantmolefractionscalekPa,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Henry's Law constant (molality scale), kPa*kg/mol")]
        HenrysLawconstantmolalityscalekPakgmol,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Henry's Law constant (amount concentration scale), kPa*dm3/mol")]
        HenrysLawconstantamountconcentrationscalekPadm3mol,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Bunsen coefficient")]
        Bunsencoefficient,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Ostwald coefficient")]
        Ostwaldcoefficient,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Partial pressure, kPa")]
        PartialpressurekPa,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public enum PureOrMixtureDataPropertyPropertyMethodIDPropertyGroupCriticalsEMethodName {
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Visual observation in an unstirred cell")]
        Visualobservationinanunstirredcell,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Visual observation in a stirred cell")]
        Visualobservationinastirredcell,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("DSC/DTA")]
        DSCDTA,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Derived from PVT data")]
        DerivedfromPVTdata,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Extrapolated vapor pressure")]
        Extrapolatedvaporpressure,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Rectilinear diameter")]
        Rectilineardiameter,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Relative permittivity measurements")]
        Relativepermittivitymeasurements,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Refractive index measurements")]
        Refractiveindexmeasurements,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Direct measurement")]
        Directmeasurement,
        
        /// <remarks/>
        Other,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public enum PureOrMixtureDataPropertyPropertyMethodIDPropertyGroupCriticalsEPropName {
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Critical temperature, K")]
        CriticaltemperatureK,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Critical pressure, kPa")]
        CriticalpressurekPa,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Critical density, kg/m3")]
        Criticaldensitykgm3,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Critical molar volume, m3/mol")]
        Criticalmolarvolumem3mol,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Critical specific volume, m3/kg")]
        Criticalspecificvolumem3kg,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Critical compressibility factor")]
        Criticalcompressibilityfactor,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Lower consolute temperature, K")]
        LowerconsolutetemperatureK,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Upper consolute temperature, K")]
        UpperconsolutetemperatureK,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Lower consolute pressure, kPa")]
        LowerconsolutepressurekPa,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Upper consolute pressure, kPa")]
        UpperconsolutepressurekPa,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public enum PureOrMixtureDataPropertyPropertyMethodIDPropertyGroupExcessPartialApparentEnergyPropEMethodName {
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Vacuum adiabatic calorimetry")]
        Vacuumadiabaticcalorimetry,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Small (less than 1 g) adiabatic calorimetry")]
        Smalllessthan1gadiabaticcalorimetry,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Flow calorimetry")]
        Flowcalorimetry,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Differential flow calorimetry")]
        Differentialflowcalorimetry,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Calvet calorimetry")]
        Calvetcalorimetry,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Large sample (1 g) DSC")]
        Largesample1gDSC,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Small sample (50 mg) DSC")]
        Smallsample50mgDSC,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Extra sensitive DSC")]
        ExtrasensitiveDSC,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Twin closed calorimetry")]
        Twinclosedcalorimetry,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Isoperibol calorimetry")]
        Isoperibolcalorimetry,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Isothermal displacement")]
        Isothermaldisplacement,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Power-compensation calorimetry")]
        Powercompensationcalorimetry,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Titration calorimetry")]
        Titrationcalorimetry,
        
        /// <remarks/>
        Other,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public enum PureOrMixtureDataPropertyPropertyMethodIDPropertyGroupExcessPartialApparentEnergyPropEPropName {
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Apparent molar enthalpy, kJ/mol")]
        ApparentmolarenthalpykJmol,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Apparent molar entropy, J/K/mol")]
        ApparentmolarentropyJKmol,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Apparent molar Gibbs energy, kJ/mol")]
        ApparentmolarGibbsenergykJmol,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Apparent molar heat capacity, J/K/mol")]
        ApparentmolarheatcapacityJKmol,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Excess molar enthalpy (molar enthalpy of mixing), kJ/mol")]
        ExcessmolarenthalpymolarenthalpyofmixingkJmol,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Molar enthalpy of mixing with solvent, kJ/mol")]
        MolarenthalpyofmixingwithsolventkJmol,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Molar enthalpy of solution, kJ/mol")]
        MolarenthalpyofsolutionkJmol,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Molar enthalpy of dilution, kJ/mol")]
        MolarenthalpyofdilutionkJmol,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Excess molar entropy, J/K/mol")]
        ExcessmolarentropyJKmol,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Excess molar Gibbs energy, kJ/mol")]
        ExcessmolarGibbsenergykJmol,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Excess molar heat capacity, J/K/mol")]
        ExcessmolarheatcapacityJKmol,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Partial molar enthalpy, kJ/mol")]
        PartialmolarenthalpykJmol,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Partial molar entropy, J/K/mol")]
        PartialmolarentropyJKmol,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Partial molar Gibbs energy, kJ/mol")]
        PartialmolarGibbsenergykJmol,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Partial molar heat capacity, J/K/mol")]
        PartialmolarheatcapacityJKmol,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Relative partial molar enthalpy, kJ/mol")]
        RelativepartialmolarenthalpykJmol,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Relative partial molar entropy, J/K/mol")]
        RelativepartialmolarentropyJKmol,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Relative partial molar Gibbs energy, kJ/mol")]
        RelativepartialmolarGibbsenergykJmol,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Relative partial molar heat capacity, J/K/mol")]
        RelativepartialmolarheatcapacityJKmol,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Standard state molar enthalpy, kJ/mol")]
        StandardstatemolarenthalpykJmol,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Standard state molar entropy, J/K/mol")]
        StandardstatemolarentropyJKmol,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Standard state molar Gibbs energy, kJ/mol")]
        StandardstatemolarGibbsenergykJmol,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Standard state molar heat capacity, J/K/mol")]
        StandardstatemolarheatcapacityJKmol,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public enum PureOrMixtureDataPropertyPropertyMethodIDPropertyGroupHeatCapacityAndDerivedPropEMethodName {
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Vacuum adiabatic calorimetry")]
        Vacuumadiabaticcalorimetry,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Small (less than 1 g) adiabatic calorimetry")]
        Smalllessthan1gadiabaticcalorimetry,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Flow calorimetry")]
        Flowcalorimetry,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Large sample (1 g) DSC")]
        Largesample1gDSC,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Small sample (50 mg) DSC")]
        Smallsample50mgDSC,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Drop calorimetry")]
        Dropcalorimetry,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Drop ice or diphenyl ether calorimetry")]
        Dropiceordiphenylethercalorimetry,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Open cup calorimetry")]
        Opencupcalorimetry,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Closed cup calorimetry")]
        Closedcupcalorimetry,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Differential flow calorimetry")]
        Differentialflowcalorimetry,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Extra sensitive DSC")]
        ExtrasensitiveDSC,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Twin closed calorimetry")]
        Twinclosedcalorimetry,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Thin-film microcalorimeter")]
        Thinfilmmicrocalorimeter,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("AC calorimetry")]
        ACcalorimetry,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Resistive pulse heating")]
        Resistivepulseheating,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Laser pulse heating")]
        Laserpulseheating,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Levitation methods")]
        Levitationmethods,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Derived from speed of sound")]
        Derivedfromspeedofsound,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Derived from equation of state")]
        Derivedfromequationofstate,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Expansion technique")]
        Expansiontechnique,
        
        /// <remarks/>
        Other,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public enum PureOrMixtureDataPropertyPropertyMethodIDPropertyGroupHeatCapacityAndDerivedPropEPropName {
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Molar heat capacity at constant pressure, J/K/mol")]
        MolarheatcapacityatconstantpressureJKmol,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Specific heat capacity at constant pressure, J/K/kg")]
        SpecificheatcapacityatconstantpressureJKkg,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Heat capacity at constant pressure per volume, J/K/m3")]
        HeatcapacityatconstantpressurepervolumeJKm3,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Molar heat capacity at saturation pressure, J/K/mol")]
        MolarheatcapacityatsaturationpressureJKmol,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Specific heat capacity at saturation pressure, J/K/kg")]
        SpecificheatcapacityatsaturationpressureJKkg,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Heat capacity at saturation pressure per volume, J/K/m3")]
        HeatcapacityatsaturationpressurepervolumeJKm3,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Molar heat capacity at constant volume, J/K/mol")]
        MolarheatcapacityatconstantvolumeJKmol,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Specific heat capacity at constant volume, J/K/kg")]
        SpecificheatcapacityatconstantvolumeJKkg,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Heat capacity at constant volume per volume, J/K/m3")]
        HeatcapacityatconstantvolumepervolumeJKm3,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Heat capacity ratio cp/cv")]
        Heatcapacityratiocpcv,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Molar entropy, J/K/mol")]
        MolarentropyJKmol,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Molar enthalpy, kJ/mol")]
        MolarenthalpykJmol,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Molar enthalpy function {Hm(T)-Hm(0)}/T, J/K/mol")]
        MolarenthalpyfunctionHmTHm0TJKmol,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Molar Gibbs energy function {Gm(T)-Hm(0)}/T, J/K/mol")]
        MolarGibbsenergyfunctionGmTHm0TJKmol,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Molar Gibbs energy function {Gm(T)-Hm(298.15)}/T, J/K/mol")]
        MolarGibbsenergyfunctionGmTHm29815TJKmol,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Molar Gibbs energy, kJ/mol")]
        MolarGibbsenergykJmol,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Molar Helmholtz energy, kJ/mol")]
        MolarHelmholtzenergykJmol,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Molar internal energy, kJ/mol")]
        MolarinternalenergykJmol,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Joule-Thomson coefficient, K/kPa")]
        JouleThomsoncoefficientKkPa,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Pressure coefficient of molar enthalpy, J/kPa/mol")]
        PressurecoefficientofmolarenthalpyJkPamol,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public enum PureOrMixtureDataPropertyPropertyMethodIDPropertyGroupISTEXEPropName {
        
        /// <remarks/>
        ISTEX,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public enum PureOrMixtureDataPropertyPropertyMethodIDPropertyGroupMolecularPropertiesEMethodName {
        
        /// <remarks/>
        Other,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public enum PureOrMixtureDataPropertyPropertyMethodIDPropertyGroupMolecularPropertiesEPropName {
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Acentric factor")]
        Acentricfactor,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Dipole moment, 10^-30 C*m")]
        Dipolemoment1030Cm,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Radius of gyration, nm")]
        Radiusofgyrationnm,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Solubility parameter, (kJ/m3)^(1/2)")]
        SolubilityparameterkJm312,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Van der Waals area, m2/mol")]
        VanderWaalsaream2mol,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Van der Waals volume, m3/mol")]
        VanderWaalsvolumem3mol,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public enum PureOrMixtureDataPropertyPropertyMethodIDPropertyGroupNTCEXEPropName {
        
        /// <remarks/>
        NTCEX,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public enum PureOrMixtureDataPropertyPropertyMethodIDPropertyGroupNVCEXEPropName {
        
        /// <remarks/>
        NVCEX,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public enum PureOrMixtureDataPropertyPropertyMethodIDPropertyGroupPhaseTransitionEMethodName {
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Visual observation")]
        Visualobservation,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Heating/Cooling curves")]
        HeatingCoolingcurves,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("DSC/DTA")]
        DSCDTA,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Adiabatic calorimetry")]
        Adiabaticcalorimetry,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Large-sample thermal analysis")]
        Largesamplethermalanalysis,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Drop calorimetry")]
        Dropcalorimetry,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Drop ice or diphenyl ether calorimetry")]
        Dropiceordiphenylethercalorimetry,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Obtained from cryoscopic constant")]
        Obtainedfromcryoscopicconstant,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Derived from phase diagram analysis")]
        Derivedfromphasediagramanalysis,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Static calorimetry")]
        Staticcalorimetry,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Flow calorimetry")]
        Flowcalorimetry,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Derived by Second law")]
        DerivedbySecondlaw,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Derived by Second law from precise ebulliometry")]
        DerivedbySecondlawfrompreciseebulliometry,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Depression of a freezing temperature of a dilute solution")]
        Depressionofafreezingtemperatureofadilutesolution,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("AC calorimetry")]
        ACcalorimetry,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Resistive pulse heating")]
        Resistivepulseheating,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Laser pulse heating")]
        Laserpulseheating,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Levitation methods")]
        Levitationmethods,
        
        /// <remarks/>
        Other,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public enum PureOrMixtureDataPropertyPropertyMethodIDPropertyGroupPhaseTransitionEPropName {
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Triple point temperature, K")]
        TriplepointtemperatureK,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Triple point pressure, kPa")]
        TriplepointpressurekPa,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Normal melting temperature, K")]
        NormalmeltingtemperatureK,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Molar enthalpy of transition or fusion, kJ/mol")]
        MolarenthalpyoftransitionorfusionkJmol,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Molar entropy of transition or fusion, J/K/mol")]
        MolarentropyoftransitionorfusionJKmol,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Cryoscopic constant (mole fraction scale), 1/K")]
        Cryoscopicconstantmolefractionscale1K,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Cryoscopic constant (molality scale), kg/mol/K")]
        CryoscopicconstantmolalityscalekgmolK,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Molar enthalpy of vaporization or sublimation, kJ/mol")]
        MolarenthalpyofvaporizationorsublimationkJmol,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Molar entropy of vaporization or sublimation, J/K/mol")]
        MolarentropyofvaporizationorsublimationJKmol,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Molar Gibbs energy of vaporization or sublimation, kJ/mol")]
        MolarGibbsenergyofvaporizationorsublimationkJmol,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Quadruple (quintuple) point temperature, K")]
        QuadruplequintuplepointtemperatureK,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Quadruple (quintuple) point pressure, kPa")]
        QuadruplequintuplepointpressurekPa,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Solid-liquid equilibrium temperature, K")]
        SolidliquidequilibriumtemperatureK,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Liquid-liquid equilibrium temperature, K")]
        LiquidliquidequilibriumtemperatureK,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Phase boundary pressure, kPa")]
        PhaseboundarypressurekPa,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Eutectic temperature, K")]
        EutectictemperatureK,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Peritectic temperature, K")]
        PeritectictemperatureK,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Monotectic temperature, K")]
        MonotectictemperatureK,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Molar lattice energy at 0 K, kJ/mol")]
        Molarlatticeenergyat0KkJmol,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public enum PureOrMixtureDataPropertyPropertyMethodIDPropertyGroupRefractionSurfaceTensionSoundSpeedEMethodName {
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Standard Abbe refractometry")]
        StandardAbberefractometry,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Precision Abbe refractometry")]
        PrecisionAbberefractometry,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Dipping refractometry (monochromatic)")]
        Dippingrefractometrymonochromatic,
        
        /// <remarks/>
        Interferometer,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Capillary rise")]
        Capillaryrise,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Drop weight")]
        Dropweight,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Drop volume")]
        Dropvolume,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Maximal bubble pressure")]
        Maximalbubblepressure,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Pendant drop shape")]
        Pendantdropshape,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Ring tensiometer")]
        Ringtensiometer,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Linear variable-path acoustic interferometer")]
        Linearvariablepathacousticinterferometer,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Sing-around technique in a fixed-path interferometer")]
        Singaroundtechniqueinafixedpathinterferometer,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Annular interferometer")]
        Annularinterferometer,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Pulse-echo method")]
        Pulseechomethod,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Spherical resonator")]
        Sphericalresonator,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Light diffraction method")]
        Lightdiffractionmethod,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Parallel plate capacitor")]
        Parallelplatecapacitor,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Coaxial cylinder capacitor")]
        Coaxialcylindercapacitor,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Cross capacitor")]
        Crosscapacitor,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Reentrant cavity resonator")]
        Reentrantcavityresonator,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Coaxial line")]
        Coaxialline,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Wave guide")]
        Waveguide,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Far infrared free space")]
        Farinfraredfreespace,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Single path-length method")]
        Singlepathlengthmethod,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Dual path-length method")]
        Dualpathlengthmethod,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Multiple path-length method")]
        Multiplepathlengthmethod,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Cylindrical cavity resonance method")]
        Cylindricalcavityresonancemethod,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Spherical cavity resonance method")]
        Sphericalcavityresonancemethod,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Toroidal cavity resonance method")]
        Toroidalcavityresonancemethod,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Levitation methods")]
        Levitationmethods,
        
        /// <remarks/>
        Other,
    }
}
