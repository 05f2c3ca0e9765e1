namespace SimCentral.Thermo.External.Interfaces
{
    /// <summary>
    /// The thermo engine's system, from which blends of assays are made.
    /// </summary>
    public interface IThermoSystem
    {
        (ReturnStatus status, IThermoBlend blend) CreateThermoBlend(string name);
    }

    /// <summary>
    /// A blend of assays in the thermo engine.
    /// </summary>
    public interface IThermoBlend
    {
        IThermoBlendData GetThermoBlendDataInterface();
    }

    /// <summary>
    /// The data of a thermo blend: its cut ranges, each assay's distillation, gravity, molecular
    /// weight and light ends, and the blend's processing into cuts.
    /// </summary>
    public interface IThermoBlendData
    {
        void SetBlendData(string basis, int rangeCount, double[] temperatures, int[] numberOfCuts);

        void CreateBlendAssay(string gravityOption, double blendRatio);

        void SetBlendAssayDistData(int assayIndex, string distillationType, string basis, int count, double[] percents, double[] temperatures, double pressure);

        void SetBlendAssayPropData(int assayIndex, string property, int count, double[] percents, double[] values, double average);

        void SetBlendAssayLightEndData(int assayIndex, int componentCount, string[] componentNames, double[] molecularWeights, double[] specificGravities, double[] boilingPoints, double[] percents, double lightEndsPercent, string fractionType, string basis);

        (bool processed, double[] molecularWeights, double[] specificGravities, double[] boilingPoints, double[] molarComposition, double[] weightComposition, double[] volumeComposition) ProcessBlend(int lightEndsCount, int cutsCount);
    }

    /// <summary>
    /// The outcome of a call to the thermo engine.
    /// </summary>
    public enum ReturnStatus
    {
        Success,
        Failure,
    }

    /// <summary>
    /// The basis of a blend's assay fractions.
    /// </summary>
    public enum BlendBasisTypes
    {
        Volume,
        Weight,
    }
}
