using System;
using System.Linq;
using Ixvoto.Utilities.DependencyContainer;
using Newtonsoft.Json;
using SimCentral.Server.Shared;

namespace SimCentral.Server.LibraryManagement.Interfaces
{
    /// <summary>
    /// Standard interface for SimFactory.All few object contains all methods will be cast to this interface for calling methods.
    /// </summary>
    public interface IAssayType : IFluidComponentBase, IGraphicalContainer, IDataExtension, IBaseBlendAssay
    {
        /// <summary>
        /// AssayType Signature.
        /// </summary>
        string Signature { get; }
        /// <summary>
        /// AssayType Thermo Type.
        /// </summary>
        string ThermoType { get; }
        /// <summary>
        /// Light ends Basis type.
        /// </summary>
        LightEndsBasisTypes LightEndsBasisTypes { get; set; }
        /// <summary>
        /// Light ends fraction type such as composition etc.
        /// </summary>
        string LightEndsFractionType { get; set; }
        /// <summary>
        /// Light end fraction value.
        /// </summary>
        double LightEndsPercentInAssayValue { get; set; }
        /// <summary>
        /// Distillation Pressure value.
        /// </summary>
        double DistillationPressure { get; set; }
        /// <summary>
        /// Distillation Pressure unit.
        /// </summary>
        string DistillationPressureUom { get; set; }
        /// <summary>
        /// Distillation Temperature unit.
        /// </summary>
        string DistillationTemperatureUom { get; set; }
        /// <summary>
        /// Distillation Gravity unit.
        /// </summary>
        string DistillationGravityUom { get; set; }
        /// <summary>
        /// Distillation Option such as VolumeBasis etc.
        /// </summary>
        string DistillationType { get; set; }
        /// <summary>
        /// Distillation Basis types.
        /// </summary>
        DistillationBasisTypes DistillationBasisTypes { get; set; }
        /// <summary>
        /// Gravity options.
        /// </summary>
        DistillationGravityOptions GravityOptions { get; set; }
        /// <summary>
        /// Distillation Option such as Free Water etc.
        /// </summary>
        string DistillationOption { get; set; }
        /// <summary>
        /// Average Gravity.
        /// </summary>
        double? GravityAverageValue { get; set; }
        /// <summary>
        /// Average molecular Weight. 
        /// </summary>
        double? MolecularWeightAverageValue { get; set; }
        /// <summary>
        /// Holds the maximum allowable temperature value for Assay preview charts.
        /// </summary>
        double MaximumTemperatureValue { get; }

        /// <summary>
        /// Maximum allowable gravity value for Assay preview charts. 
        /// </summary>
        double MaximumGravityValue { get; }

        /// <summary>
        /// Maximum allowable molecular weight value for Assay preview charts.
        /// </summary>
        double MaximumMolecularWeightValue { get; }

        /// <summary>
        /// Gets CutSetTypeProvider(PureComponentList)
        /// </summary>
        ICutSetTypeProvider CutSetTypeProvider { get; set; }

        /// <summary>
        /// Gets the CutSetType object
        /// </summary>
        ICutSetType CutSetType { get; set; }

        /// <summary>
        /// True when the assay has no cut set type to resolve.
        /// </summary>
        bool IsCutSetTypeMissing { get; }

        /// <summary>
        /// Cutset Type String property used by BOSS to serialize and deserialize.
        /// </summary>
        [JsonProperty]
        string CutSetTypeStr { get; set; }

        /// <summary>
        /// Contains collection of Distillation Temperatures.
        /// </summary>
        ILmReadOnlySimObjectDictionary<IDistillationTemperature> Temperatures { get; }
        /// <summary>
        /// Contains collection of Distillation Gravities.
        /// </summary>
        ILmReadOnlySimObjectDictionary<IDistillationGravity> Gravities { get; }
        /// <summary>
        /// Contains collection of Distillation MolecularWeights.
        /// </summary>
        ILmReadOnlySimObjectDictionary<IDistillationMolecularWeight> MolecularWeights { get; }

        /// <summary>
        /// Indicates if there are any errors in the Distillation tab of AssayType
        /// </summary>
        bool HasDistillationSectionError { get; }


        /// <summary>
        /// Indicates if there are any errors in the Distillation data(Includes all three data)
        /// </summary>
        bool HasDistillationError { get; }


        /// <summary>
        /// Indicates if there are any errors in the Distillation Gravity Data
        /// </summary>
        bool HasGravityError { get; }

        /// <summary>
        /// Indicates if there are any errors in the Distillation MW Data
        /// </summary>
        bool HasMolecularWeightError { get; }

        /// <summary>
        /// Preview Message. 
        /// </summary>
        string PreviewError { get; }

        /// <summary>
        /// Used to generate tip on Distillation->Mol.Weight tab
        /// </summary>
        string MolecularWeightError { get; }

        /// <summary>
        /// Used to generate tip on Distillation->Gravity tab
        /// </summary>
        string GravityError { get; }

        /// <summary>
        /// Used to generate tip on Distillation->Gravity tab
        /// </summary>
        string GravityWarning { get; }


        /// <summary>
        /// Used to generate tip on Distillation-> Temperature tab
        /// </summary>
        string DistillationError { get; }


        /// <summary>
        /// Basis Type for Inspectional Points
        /// </summary>
        DistillationBasisTypes InspectionPropertiesBasisTypes { get; set; }

        /// <summary>
        /// Unit for Inspectional Points
        /// </summary>
        string InspectionPropertiesTemperatureUom { get; set; }

        /// <summary>
        /// The Average Evaporation value for Inspectional Point
        /// </summary>
        double? InspectionPropertiesAverageValue { get; set; }


        /// <summary>
        /// Adds DistillationTemperature
        /// </summary>
        /// <returns></returns>
        IDistillationTemperature AddDistillationTemperature();
        /// <summary>
        /// Adds DistillationGravity
        /// </summary>
        /// <returns></returns>
        IDistillationGravity AddDistillationGravity();
        /// <summary>
        /// Adds DistillationMolecularWeight
        /// </summary>
        /// <returns></returns>
        IDistillationMolecularWeight AddDistillationMolecularWeight();
        /// <summary>
        /// Removes DistillationTemperature
        /// </summary>
        /// <param name="distillationTemperature"></param>
        void RemoveDistillationTemperature(IDistillationTemperature distillationTemperature);
        /// <summary>
        /// Removes DistillationGravity
        /// </summary>
        /// <param name="distillationGravity"></param>
        void RemoveDistillationGravity(IDistillationGravity distillationGravity);
        /// <summary>
        /// Removes DistillationMolecularWeight
        /// </summary>
        /// <param name="distillationMolecularWeight"></param>
        void RemoveDistillationMolecularWeight(IDistillationMolecularWeight distillationMolecularWeight);
        

        /// <summary>
        /// Gets JsonString object for AssayPreview Table.
        /// </summary>
        string AssayPreviewTableJsonString { get; set; }
    
        /// <summary>
        /// Gets JsonString object for AssayPreview Plot.
        /// </summary>
        string AssayPreviewPlotDataJsonString { get; set; }

        /// <summary>
        /// Generates Assay Preview data
        /// </summary>
        void GenerateAssayData();

        /// <summary>
        /// Returns the <see cref="AssayProcessedData"/>
        /// </summary>
        /// <param name="assayDataInterface"></param>
        /// <returns></returns>
        AssayProcessedData GetProcessedAssayData(SimCentral.Thermo.External.Interfaces.IThermoAssayData assayDataInterface);

        /// <summary>
        /// Generates Assay Data based on invalid item message obtained from db.
        /// </summary>
        void GenerateAssayDataBasedOnValidItemMessage();

        /// <summary>
        /// Returns the gravity warning text for the given value. Gravity problems are reported as
        /// warnings, see DistillationWarningType.
        /// </summary>
        string ValidateGravityWarning(double gravityValue);

        /// <summary>
        /// Log Error message encountered while processing Assay data.
        /// </summary>
        string AssayProcessingError { get; set; }
    }
}
