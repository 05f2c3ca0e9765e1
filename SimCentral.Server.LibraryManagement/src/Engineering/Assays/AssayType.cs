/*
 * Defines a fluid component from a distillation assay: light-ends settings, a cut set type, and
 * three row tables for distillation temperature, gravity and molecular weight. The class checks
 * these inputs through a set of error and warning properties. When they pass, it has the thermo
 * layer process the assay and keeps the results as two JSON previews: a plot and a component
 * table. The constructors either build default tables or copy a source, and both paths end with
 * the preview step. GenerateAssayDataBasedOnValidItemMessage decides whether GenerateAssayData
 * runs; GetProcessedAssayData then feeds the plot and table builders, which write PreviewError and
 * the preview strings. Signature hashes the configured values, read from the tables in SequenceId
 * order.
 */
using Ixvoto.Math;
using Ixvoto.RuleEngine;
using Ixvoto.Utilities;
using Ixvoto.Utilities.DependencyContainer;
using Ixvoto.Utilities.Logging;
using Ixvoto.Utilities.Utilities;
using Newtonsoft.Json;
using SimCentral.Server.LibraryManagement.Engineering.CutSets;
using SimCentral.Server.LibraryManagement.Engineering.Visitors;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.LibraryManagement.Resources;
using SimCentral.Server.Shared;
using SimCentral.Server.Shared.Plot2D;
using SimCentral.Shared.Cryptography;
using SimCentral.Thermo.External.Interfaces;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Units = Ixvoto.Utilities.ThermoData.Units;

namespace SimCentral.Server.LibraryManagement.Engineering.Assays
{
    /// <summary>
    /// This class contains all the properties and methods necessary to define a fluid
    /// component using a percent distilled assay with a distillation temperature.
    /// </summary>
    public partial class AssayType : FluidComponentBase, IAssayType, IDataExtension
    {
        /// <summary>
        /// Base names passed to UniqueName when new table rows are created, so each row gets a
        /// distinct child name within this assay.
        /// </summary>
        private const string DistillationTemperatureName = "DistillationTemperature";
        private const string DistillationGravityName = "DistillationGravity";
        private const string DistillationMolecularWeightName = "DistillationMolecularWeight";

        /// <summary>
        /// Compared case-insensitively with DistillationGravityUom in ValidateGravityWarning to
        /// choose the API-specific warning text.
        /// </summary>
        private const string apiGravity = "API Gravity";

        /// <summary>
        /// Backing store for AddExtension, GetExtension and the two extension dictionaries; every
        /// extension call on this class goes through it.
        /// </summary>
        private readonly DataExtension dataExtension = new DataExtension();
        /// <summary>
        /// Serializes the plot and table preview objects into AssayPreviewPlotDataJsonString and
        /// AssayPreviewTableJsonString.
        /// </summary>
        private readonly JsonUtil jsonUtil = new JsonUtil();

        /// <summary>
        /// Rows are keyed by name: removal uses the row's Name and GetChildByName looks rows up by
        /// name. Outside code reads them through the read-only Temperatures, Gravities and
        /// MolecularWeights properties.
        /// </summary>
        private readonly LmSimObjectDictionary<IDistillationTemperature> distillationTemperatures = new LmSimObjectDictionary<IDistillationTemperature>();
        private readonly LmSimObjectDictionary<IDistillationGravity> distillationGravities = new LmSimObjectDictionary<IDistillationGravity>();
        private readonly LmSimObjectDictionary<IDistillationMolecularWeight> distillationMolecularWeights = new LmSimObjectDictionary<IDistillationMolecularWeight>();

        /// <summary>Initializes the <see cref="AssayType"/> class.</summary>
        /// <param name="owner">Parent for this part.</param>
        /// <param name="name">Name of the part (must be unique within it's owner).</param>
        /// <param name="fromXml">Indicates the object is being added from an xml document.</param>
        public AssayType(ISimObject owner, string name, bool fromXml = false)
            : base(owner, name, ItemTypes.AssayType)
        {
            // Defaults for a new assay: compositional thermo type, light ends on a volume basis,
            // TBP distillation at 101.325 kPa, temperatures in C and gravity as specific gravity.
            thermoType = "Compositional";
            LightEndsFractionType = "match";
            CutSetTypeProvider = new CutSetTypeProvider(this);

            LightEndsBasisTypes = LightEndsBasisTypes.Volume;

            DistillationPressure = 101.325;
            DistillationPressureUom = "kPa";

            DistillationType = "TBP";

            DistillationTemperatureUom = "C";

            DistillationGravityUom = "Specific Gravity";

            // When the object is being read from XML, no default rows are added, so the table rows
            // come only from the document.
            if (!fromXml)
            {
                AddDefaultCollection();
            }
        }

        private void AddDefaultCollection()
        {
            // Each pass adds one temperature, one gravity and one molecular-weight row, so a new
            // assay starts with ten rows in each table.
            for (int i = 0; i < 10; i++)
            {
                AddDistillationTemperature();
                AddDistillationGravity();
                AddDistillationMolecularWeight();
            }
        }

        /// <summary>Initializes a new instance of the <see cref="AssayType"/> class.</summary>
        /// <param name="owner">Parent for this part.</param>
        /// <param name="name">Name of the part (must be unique within it's owner).</param>
        /// <param name="source">The source to copy values from.</param>
        public AssayType(ISimObject owner, string name, IAssayType source)
            : base(owner, name, source, ItemTypes.AssayType)
        {
            // Runs before any member of source is read, so a null source fails here and not
            // partway through the copy.
            source.ThrowIfNullArgument("The source assayType can't be empty");

            thermoType = source.ThermoType;

            // Components are copied before the tables and before the preview step at the end,
            // because the preview and Signature read the components.
            CopyComponents(source);

            ComponentSum = source.ComponentSum;

            LightEndsBasisTypes = source.LightEndsBasisTypes;
            LightEndsFractionType = source.LightEndsFractionType;
            LightEndsPercentInAssayValue = source.LightEndsPercentInAssayValue;

            // Each copy gets its own provider bound to this instance. It has to exist before
            // CutSetTypeStr is assigned below, because that setter writes through
            // CutSetTypeProvider.
            CutSetTypeProvider = new CutSetTypeProvider(this);

            DistillationType = source.DistillationType;
            DistillationPressure = source.DistillationPressure;
            DistillationPressureUom = source.DistillationPressureUom;

            DistillationBasisTypes = source.DistillationBasisTypes;
            DistillationTemperatureUom = source.DistillationTemperatureUom;

            GravityAverageValue = source.GravityAverageValue;
            DistillationGravityUom = source.DistillationGravityUom;
            GravityOptions = source.GravityOptions;

            MolecularWeightAverageValue = source.MolecularWeightAverageValue;

            CutSetTypeStr = source.CutSetTypeStr;
            // Copies every source row under this assay with the same name; the copies belong to
            // this object, not to the source.
            CopyDistillationTables(source);

            // Runs last, after all settings and tables are copied, because its validity checks and
            // the thermo call read them.
            GenerateAssayDataBasedOnValidItemMessage();
        }

        /// <summary>
        /// Hashes one string built from the light-ends settings, component names and compositions,
        /// distillation type, pressure and basis, and the three tables in SequenceId order. The
        /// unit-of-measure strings are not appended, so changing only a unit leaves the signature
        /// unchanged.
        /// </summary>
        public string Signature => Hashing.GenerateHashCode(CollectConfiguredPropertyValues());

        /// <summary>Gets the type of component.</summary>
        /// <returns>
        /// The type of component.
        /// </returns>
        public string ThermoType => thermoType;

        /// <summary>Gets or sets the light ends basis types.</summary>
        /// <returns>
        /// The light ends basis types.
        /// </returns>
        public LightEndsBasisTypes LightEndsBasisTypes { get; set; }

        /// <summary>Gets or sets the type of the light ends fraction.</summary>
        /// <returns>
        /// The type of the light ends fraction.
        /// </returns>
        public string LightEndsFractionType { get; set; }

        /// <summary>Gets or sets the light ends percent in assay value.</summary>
        /// <returns>
        /// The light ends percent in assay value.
        /// </returns>
        public double LightEndsPercentInAssayValue { get; set; }

        /// <summary>Gets or sets the type of the cut set.</summary>
        /// <returns>
        /// The type of the cut set.
        /// </returns>
        public ICutSetTypeProvider CutSetTypeProvider { get; set; }

        /// <summary>Gets or sets the cut set type as a string.</summary>
        /// <returns>
        /// The cut set type string.
        /// </returns>
        public string CutSetTypeStr
        {
            // Both the string and the resolved CutSetType are kept by the provider, so setting the
            // string is how a cut set type is chosen by name.
            get => CutSetTypeProvider.InstanceValue;
            set => CutSetTypeProvider.InstanceValue = value;
        }

        /// <summary>Gets or sets the type of the cut set.</summary>
        /// <returns>
        /// The type of the cut set.
        /// </returns>
        public ICutSetType CutSetType
        {
            get => CutSetTypeProvider.CutSetType;
            set => CutSetTypeProvider.CutSetType = value;
        }

        /// <summary>
        /// True only when a name is set but the provider resolves no type for it. An empty name
        /// counts as "not chosen", not as missing.
        /// </summary>
        public bool IsCutSetTypeMissing => !string.IsNullOrEmpty(CutSetTypeStr) && CutSetType == null;

        /// <summary>
        /// Set by GenerateAssayDataBasedOnValidItemMessage and overwritten with a failure message
        /// when GenerateAssayData gets no processed data.
        /// </summary>
        public string PreviewError { get; private set; }

        public DistillationBasisTypes InspectionPropertiesBasisTypes { get; set; }

        public string InspectionPropertiesTemperatureUom { get; set; }

        public double? InspectionPropertiesAverageValue { get; set; }

        /// <summary>
        /// Cleared at the start of every GetProcessedAssayData call and set to a resource string
        /// when ProcessAssay reports failure.
        /// </summary>
        public string AssayProcessingError { get; set; }

        public void GenerateAssayDataBasedOnValidItemMessage()
        {
            // Set before processing, so a later processing failure in GenerateAssayData replaces
            // this value rather than being replaced by it.
            PreviewError = IsCutSetTypeMissing ? $"Missing CutSet type {CutSetTypeStr}" : string.Empty;

            // Processing needs a non-blank cut set name that resolves to a type, and no error in
            // any of the three tables. Otherwise both previews are emptied so that a preview from
            // older inputs is not left showing.
            if (!string.IsNullOrWhiteSpace(CutSetTypeStr) && CutSetType != null && !HasDistillationError && !HasGravityError && !HasMolecularWeightError)
            {
                GenerateAssayData();
            }
            else
            {
                AssayPreviewTableJsonString = string.Empty;
                AssayPreviewPlotDataJsonString = string.Empty;
            }
        }

        public void GenerateAssayData()
        {
            // The helper and the thermo interface are both disposed when the block ends, whatever
            // the outcome. If GetThermoAssayData returns null, nothing is changed and the previews
            // keep whatever they held before.
            using (var assayDataHelper = new AssayDataHelper())
            using (var assayDataInterface = assayDataHelper.GetThermoAssayData(this))
            {
                if (assayDataInterface != null)
                {
                    // Errors from the thermo layer are logged and then rethrown with `throw;`,
                    // which keeps the original stack trace; the caller still has to handle them.
                    try
                    {
                        var assayProcessedData = GetProcessedAssayData(assayDataInterface);

                        // Assay cut properties calculation failed
                        if (assayProcessedData != null)
                        {
                            // The plot is built before the table. Both read the same processed
                            // data and set different preview strings, so neither depends on the
                            // other.
                            GenerateProcessedAssayPlotData(assayProcessedData);
                            GenerateProcessedAssayTableData(assayProcessedData);
                        }
                        else
                        {
                            // Both previews are emptied and a named failure message replaces any
                            // earlier PreviewError, so the user sees why no preview appears.
                            AssayPreviewTableJsonString = string.Empty;
                            AssayPreviewPlotDataJsonString = string.Empty;
                            PreviewError = Name + " Assay processing failed";
                            LogUtilities.LogError($"{Name} Assay processing failed");
                        }
                    }
                    catch (Exception ex)
                    {
                        LogUtilities.LogError(ex, "error querying IAssayData");
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Returns null when ProcessAssay returns false, and records the failure in
        /// AssayProcessingError. On success, fills one AssayProcessedData from a series of thermo
        /// queries.
        /// </summary>
        public AssayProcessedData GetProcessedAssayData(IThermoAssayData assayDataInterface)
        {
            AssayProcessedData assayProcessedData = null;
            AssayProcessingError = string.Empty;

            if (assayDataInterface.ProcessAssay())
            {
                assayProcessedData = new AssayProcessedData();

                (assayProcessedData.MolecularWeightsOfLightEnds,
                 assayProcessedData.SpecificGravityOfLightEnds,
                 assayProcessedData.NormalBoilingPointOfLightEnds) = assayDataInterface.GetLightEndComponentData();

                (assayProcessedData.MolecularWeightsOfCutSet,
                 assayProcessedData.SpecificGravityOfCutSet,
                 assayProcessedData.NormalBoilingPointOfCutSet,
                 assayProcessedData.MolarComposition,
                 assayProcessedData.WeightComposition,
                 assayProcessedData.VolumeComposition) = assayDataInterface.GetProcessedAssayData();

                // The table code indexes these names with the same index it uses for the
                // light-ends list followed by the cut-set list, so the names are expected in that
                // combined order.
                assayProcessedData.AssayComponentNames = assayDataInterface.GetAssayComponents();

                // The fitted curve is optional. If ProcessSimulatedAssayCurve returns false, the
                // two simulated arrays are not assigned, but the rest of the processed data is
                // still returned.
                if (assayDataInterface.ProcessSimulatedAssayCurve())
                {
                    (assayProcessedData.SimulatedNormalBoilingPoints,
                     assayProcessedData.SimulatedFractions) = assayDataInterface.GetSimulatedAssayCurve();
                }
            }
            else
            {
                AssayProcessingError = StringResources.AssayProcessingError;
            }

            return assayProcessedData;
        }

        #region Plot display

        /// <summary>
        /// Selects which data source, scale and styling GenerateSingleAssaySeries uses for one plot
        /// series.
        /// </summary>
        private enum PlotType
        {
            inputData,
            weightDistilled,
            weightWithLightEndsDistilled,
            volumeDistilled,
            volumeWithLightEndsDistilled,
            simulatedAssayData
        }

        /// <summary>
        /// JSON of the PlotData built in GenerateProcessedAssayPlotData; empty when the inputs are
        /// invalid or processing failed.
        /// </summary>
        public string AssayPreviewPlotDataJsonString { get; set; }

        private void GenerateProcessedAssayPlotData(AssayProcessedData assayProcessedData)
        {
            // The basis picks weight or volume compositions. Order matters: the "cuts only" series
            // directly follows the "with light ends" series because AddExtraPoints reads the last
            // series already added.
            var plotTypes = DistillationBasisTypes == DistillationBasisTypes.Weight
                ? new[] { PlotType.inputData, PlotType.weightWithLightEndsDistilled, PlotType.weightDistilled, PlotType.simulatedAssayData }
                : new[] { PlotType.inputData, PlotType.volumeWithLightEndsDistilled, PlotType.volumeDistilled, PlotType.simulatedAssayData };
            // Series and legend entries are added in pairs, one of each per plot type, so the two
            // lists stay index-aligned.
            var series = new List<PlotSeries>(plotTypes.Length);
            var singlePointsCollection = new List<SinglePointDefinition>(plotTypes.Length);

            foreach (var plotType in plotTypes)
            {
                GenerateSingleAssaySeries(assayProcessedData, plotType, series, singlePointsCollection);
            }

            var plotData = GeneratePlotConfiguration(series, singlePointsCollection);

            // Serializes the full plot definition and replaces any earlier plot preview.
            AssayPreviewPlotDataJsonString = jsonUtil.GetJsonString(plotData);
        }

        private void GenerateSingleAssaySeries(AssayProcessedData assayProcessedData, PlotType plotType, List<PlotSeries> series, List<SinglePointDefinition> singlePointsCollection)
        {
            // Input points come from the current temperature table rows, not from the processed
            // data; rows without a value are dropped from each sequence.
            var distilledTemperature = Temperatures.Where(b => b.Temperature.HasValue).Select(b => b.Temperature.Value);
            var distilledPercentage = Temperatures.Where(b => b.PercentDistilled.HasValue).Select(b => b.PercentDistilled.Value);
            // The number of light-end components. Cut-only series use it as startIndex so their X
            // index skips the light-end compositions while their Y index starts at the first
            // cut-set boiling point.
            var lightEndsLength = assayProcessedData.NormalBoilingPointOfLightEnds.Count;

            IEnumerable<double> xData;
            IEnumerable<double> yData;
            int startIndex;
            string seriesName;
            double factor;
            string color;

            switch (plotType)
            {
                case PlotType.inputData:
                    (yData, xData, startIndex, seriesName, factor, color) = (distilledTemperature, distilledPercentage, 0, "Input Data", 1, "#BE1441");
                    break;
                case PlotType.simulatedAssayData:
                    (yData, xData, startIndex, seriesName, factor, color) = (assayProcessedData.SimulatedNormalBoilingPoints, assayProcessedData.SimulatedFractions, 0, "Fitted TBP Curve", 100, "#008A00");
                    break;
                case PlotType.weightDistilled:
                    (xData, yData, startIndex, seriesName, factor, color) = (assayProcessedData.WeightComposition, assayProcessedData.NormalBoilingPointOfCutSet, lightEndsLength, "Component Cuts", 100, "#1A76D9");
                    break;
                case PlotType.volumeDistilled:
                    (xData, yData, startIndex, seriesName, factor, color) = (assayProcessedData.VolumeComposition, assayProcessedData.NormalBoilingPointOfCutSet, lightEndsLength, "Component Cuts", 100, "#1A76D9");
                    break;
                case PlotType.weightWithLightEndsDistilled:
                    xData = assayProcessedData.WeightComposition;
                    // Light-end boiling points come first, then cut-set ones, so that Y index j
                    // lines up with composition index i when both start at 0.
                    yData = assayProcessedData.NormalBoilingPointOfLightEnds.Concat(assayProcessedData.NormalBoilingPointOfCutSet);
                    startIndex = 0;
                    seriesName = "Component Cuts including\nLight ends";
                    factor = 100;
                    color = "#1A76D9";
                    break;
                case PlotType.volumeWithLightEndsDistilled:
                    xData = assayProcessedData.VolumeComposition;
                    yData = assayProcessedData.NormalBoilingPointOfLightEnds.Concat(assayProcessedData.NormalBoilingPointOfCutSet);
                    startIndex = 0;
                    seriesName = "Component Cuts including\nLight ends";
                    factor = 100;
                    color = "#1A76D9";
                    break;
                default:
                    throw new ArgumentException("Invalid plot type", nameof(plotType));
            }

            var points = new List<PlotPoint>();

            // Only the input data is drawn as triangle points with series type "Point"; the other
            // series leave SeriesType unset.
            var marker = plotType == PlotType.inputData ? "Triangle" : "Unset";
            var seriesType = plotType == PlotType.inputData ? "Point" : null;

            switch (plotType)
            {
                case PlotType.weightDistilled:
                case PlotType.volumeDistilled:
                    // Cut-only series are both stepped and normalized, then padded from the
                    // light-ends series before it. Series that include light ends are stepped
                    // only; input and simulated series stay plain point lists.
                    points = CreatePlotsForPropertyData(xData, yData, startIndex, factor, plotType, isConversionRequired: true, isNormalizationForXAxisRequired: true);
                    AddExtraPoints(series, points);
                    break;
                case PlotType.weightWithLightEndsDistilled:
                case PlotType.volumeWithLightEndsDistilled:
                    points = CreatePlotsForPropertyData(xData, yData, startIndex, factor, plotType, isConversionRequired: true);
                    break;
                default:
                    points = CreatePlotsForPropertyData(xData, yData, startIndex, factor, plotType);
                    break;
            }

            var plotSeries = new PlotSeries
            {
                SeriesName = seriesName,
                Points = points
            };

            // SeriesType is assigned only when a type was chosen, so other series keep PlotSeries'
            // default.
            if (seriesType != null)
            {
                plotSeries.SeriesType = seriesType;
            }

            series.Add(plotSeries);

            singlePointsCollection.Add(new SinglePointDefinition
            {
                Color = color,
                Marker = marker,
                Name = seriesName
            });
        }

        /// <summary>
        /// Pads a cut-only series using the last series in the list, which is the light-ends series
        /// for the same basis. When that series has more points, three points are inserted at the
        /// front: X comes from the earlier series starting at its count difference, and Y from the
        /// first three original points. For example, 20 against 14 points gives skipValue 6, so the
        /// X values come from earlier points 6, 7 and 8.
        /// </summary>
        private void AddExtraPoints(List<PlotSeries> series, List<PlotPoint> points)
        {
            var lastAssayProcessedData = series[series.Count - 1];
            if (lastAssayProcessedData.Points.Count > points.Count)
            {
                var skipValue = lastAssayProcessedData.Points.Count - points.Count;
                int listIndex = 0, extraPoints = 0;
                // Repeat those point three more times
                while (listIndex < 3)
                {
                    // Each insert shifts the original points right by one, so index listIndex +
                    // extraPoints reaches original points 0, 1 and 2 in turn; for example the
                    // third pass reads index 4, which now holds original point 2.
                    points.Insert(listIndex, new PlotPoint { X = lastAssayProcessedData.Points[skipValue + listIndex].X, Y = points[listIndex + extraPoints].Y });
                    listIndex++;
                    extraPoints++;
                }
            }
        }

        /// <summary>
        /// The X axis title follows the distillation basis, and the Y unit label is the display
        /// name of the distillation temperature unit.
        /// </summary>
        private PlotData GeneratePlotConfiguration(List<PlotSeries> series, List<SinglePointDefinition> singlePointsCollection)
        {
            var plotConfiguration = new PlotConfiguration
            {
                ChartTitle = "Assay Plot Data",
                XAxisTitle = DistillationBasisTypes == DistillationBasisTypes.Weight ? "Percent Distilled (Weight)" : "Percent Distilled (Volume)",
                YAxisTitle = "Temperature",
                YAxisUOM = Units.GetDisplayNameByInternalValue(DistillationTemperatureUom)
            };

            return new PlotData
            {
                Configuration = plotConfiguration,
                Series = series,
                SinglePointsCollection = singlePointsCollection
            };
        }

        /// <summary>
        /// Builds plot points from paired X and Y data. Index i walks xData from startIndex while j
        /// walks yData from 0. Input and simulated series use each X value directly; composition
        /// series add compositions into a running cumulative percent. Entries whose Y is zero are
        /// skipped and do not advance the running sum.
        /// </summary>
        private List<PlotPoint> CreatePlotsForPropertyData(
            IEnumerable<double> xData, IEnumerable<double> yData, int startIndex,
            double factor, PlotType plotType, bool isConversionRequired = false, bool isNormalizationForXAxisRequired = false)
        {
            int length = xData.Count();
            var points = new List<PlotPoint>(length);
            double cumulativeSum = 0;

            // For cut-only series the sum starts at the total light-ends composition. For example,
            // with light ends 0.02 and 0.03 and cuts 0.10 and 0.20, the start is 0.05 and the cut
            // X values are 15 and 35 after the factor of 100.
            if (plotType == PlotType.weightDistilled || plotType == PlotType.volumeDistilled)
            {
                cumulativeSum = xData.Take(startIndex).Sum();
            }

            for (int i = startIndex, j = 0; i < length; i++, j++)
            {
                if (yData.ElementAt(j) != 0)
                {
                    cumulativeSum = (plotType == PlotType.inputData || plotType == PlotType.simulatedAssayData)
                        ? xData.ElementAt(i)
                        : cumulativeSum + xData.ElementAt(i);

                    // Without normalization, a point whose scaled X already exists is dropped, so
                    // only the first Y at each X is kept.
                    if (!isNormalizationForXAxisRequired && points.Exists(b => b.X.Equals(cumulativeSum * factor)))
                    {
                        continue;
                    }

                    // Each Y goes through UomConverter.TemperatureConversion for
                    // DistillationTemperatureUom, so the plot uses the same unit as the Y axis
                    // label.
                    points.Add(new PlotPoint { X = cumulativeSum * factor, Y = UomConverter.TemperatureConversion(DistillationTemperatureUom, yData.ElementAt(j)) });
                }
            }

            // Step conversion runs only when requested, and never on an empty list because the
            // split needs a minimum Y.
            return isConversionRequired && points.Count > 0
                ? SplitSinglePointToMultiplePoints(points, isNormalizationForXAxisRequired)
                : points;
        }

        /// <summary>
        /// Turns a list of points into a stepped outline that runs down to a baseline below the
        /// lowest Y, and is closed at X = 100. For example, (15,100),(35,200) with baseline 90
        /// gives (0,90),(0,100),(15,100),(15,90),(15,200),(35,200),(100,200),(100,90).
        /// </summary>
        private List<PlotPoint> SplitSinglePointToMultiplePoints(List<PlotPoint> points, bool isNormalizationForXAxisRequired)
        {
            var newPoints = new List<PlotPoint>(points.Count + 3 + 2);
            var yMinValue = points.Min(b => b.Y);
            double minimumPoint = 0;
            // The outline normally starts at X = 0. It starts at the smallest X only when
            // normalizing and the component dictionary is not empty, which lines a cut-only series
            // up with where its first cut sits.
            if (isNormalizationForXAxisRequired && fluidComponentDictionary.Any())
            {
                minimumPoint = points.Min(b => b.X);
            }

            // The baseline sits below the lowest Y by 10% of its magnitude, but by at least 10. A
            // minimum of 50 gives 40, and a minimum of 300 gives 270.
            double GetMinimumValue(double minY)
            {
                double offset = Math.Max(0.1 * Math.Abs(minY), 10);
                return minY - offset;
            }

            for (int i = 0; i < points.Count; i++)
            {
                var curX = points[i].X;
                var curY = points[i].Y;

                // The first point opens the outline with a rise from the baseline at the start X,
                // followed by a horizontal run to the first point.
                if (i == 0)
                {
                    newPoints.Add(new PlotPoint { X = minimumPoint, Y = GetMinimumValue(yMinValue) });
                    newPoints.Add(new PlotPoint { X = minimumPoint, Y = curY });
                    newPoints.Add(new PlotPoint { X = curX, Y = curY });
                }

                var nextIdx = i + 1;
                if (nextIdx < points.Count)
                {
                    newPoints.Add(new PlotPoint { X = curX, Y = GetMinimumValue(yMinValue) }); // <-- Point on base line
                    newPoints.Add(new PlotPoint { X = curX, Y = points[nextIdx].Y });          // <-- On same X, but with the Y of the upcoming point. To plot a vertical line
                    newPoints.Add(new PlotPoint { X = points[nextIdx].X, Y = points[nextIdx].Y });
                }
            }

            // The last Y is carried to X = 100 and dropped to the baseline, which closes the shape
            // at the end of the percent axis.
            newPoints.Add(new PlotPoint { X = 100, Y = newPoints[newPoints.Count - 1].Y });
            newPoints.Add(new PlotPoint { X = 100, Y = GetMinimumValue(yMinValue) });

            return newPoints;
        }

        #endregion Plot display

        /// <summary>
        /// JSON of the component table built in GenerateProcessedAssayTableData; emptied together
        /// with the plot preview.
        /// </summary>
        public string AssayPreviewTableJsonString { get; set; }

        private void GenerateProcessedAssayTableData(AssayProcessedData assayProcessedData)
        {
            // Row 0 is the header row. PopulateTableData then adds one row per light-end or
            // cut-set component, giving each the next RowIndex.
            var tableAggregateData = new TableAggregateData()
            {
                Rows = { AddCells(new Row { RowIndex = 0 }) }
            };

            PopulateTableData(tableAggregateData, assayProcessedData);

            AssayPreviewTableJsonString = jsonUtil.GetJsonString(tableAggregateData);
        }

        /// <summary>
        /// Appends five read-only header cells starting after any existing cells. The boiling-point
        /// header includes the temperature unit display name, and the composition header follows
        /// the distillation basis.
        /// </summary>
        private Row AddCells(Row row)
        {
            const string componentName = "Component";
            const string normalBoilingPoint = "NBP ";
            const string molecularWeight = "MW";
            const string specificGravity = "SG60F";
            const string weightCompositionPercent = "Composition(Wt) %";
            const string volumeCompositionPercent = "Composition(Vol) %";

            var columnIndex = row.Cells.Count;

            row.Cells.Add(new Cell { ColumnIndex = columnIndex++, Value = componentName, IsReadOnly = true });
            row.Cells.Add(new Cell { ColumnIndex = columnIndex++, Value = normalBoilingPoint + Units.GetDisplayNameByInternalValue(DistillationTemperatureUom), IsReadOnly = true });
            row.Cells.Add(new Cell { ColumnIndex = columnIndex++, Value = specificGravity, IsReadOnly = true });
            row.Cells.Add(new Cell { ColumnIndex = columnIndex++, Value = molecularWeight, IsReadOnly = true });

            var composition = DistillationBasisTypes == DistillationBasisTypes.Weight ? weightCompositionPercent : volumeCompositionPercent;
            row.Cells.Add(new Cell { ColumnIndex = columnIndex++, Value = composition, IsReadOnly = true });

            return row;
        }

        /// <summary>
        /// Merges the light-end and cut-set arrays into single lists, light ends first, then writes
        /// one read-only row per component. Names and the chosen composition array are read with
        /// the same index, so they must follow the same combined order and hold at least as many
        /// entries.
        /// </summary>
        private void PopulateTableData(TableAggregateData tableAggregateData, AssayProcessedData assayProcessedData)
        {
            var lightEndsLen = assayProcessedData.NormalBoilingPointOfLightEnds.Count;
            var cutSetLen = assayProcessedData.NormalBoilingPointOfCutSet.Count;

            var molecularWeights = new List<double>(assayProcessedData.MolecularWeightsOfLightEnds.Count + assayProcessedData.MolecularWeightsOfCutSet.Count);
            molecularWeights.AddRange(assayProcessedData.MolecularWeightsOfLightEnds);
            molecularWeights.AddRange(assayProcessedData.MolecularWeightsOfCutSet);

            var normalBoilingPoints = new List<double>(assayProcessedData.NormalBoilingPointOfLightEnds.Count + assayProcessedData.NormalBoilingPointOfCutSet.Count);
            normalBoilingPoints.AddRange(assayProcessedData.NormalBoilingPointOfLightEnds);
            normalBoilingPoints.AddRange(assayProcessedData.NormalBoilingPointOfCutSet);

            var specificGravity = new List<double>(assayProcessedData.SpecificGravityOfLightEnds.Count + assayProcessedData.SpecificGravityOfCutSet.Count);
            specificGravity.AddRange(assayProcessedData.SpecificGravityOfLightEnds);
            specificGravity.AddRange(assayProcessedData.SpecificGravityOfCutSet);

            for (int i = 0; i < lightEndsLen + cutSetLen; i++)
            {
                var row = new Row
                {
                    RowIndex = tableAggregateData.Rows.Count,
                    Cells = new List<Cell>(tableAggregateData.Rows[0].Cells.Count)
                };

                var columnIndex = 0;
                row.Cells.Add(new Cell { ColumnIndex = columnIndex++, Value = assayProcessedData.AssayComponentNames[i], IsReadOnly = true });
                // A zero boiling point is shown as 0.00 without being passed through the unit
                // conversion.
                var convertedValue = normalBoilingPoints[i] == 0 ? 0 : UomConverter.TemperatureConversion(DistillationTemperatureUom, normalBoilingPoints[i]);
                // Invariant culture keeps the decimal point the same whatever the server culture;
                // boiling points and molecular weights get two decimals, gravity and composition
                // five.
                row.Cells.Add(new Cell { ColumnIndex = columnIndex++, Value = convertedValue.ToString("F2", CultureInfo.InvariantCulture), IsReadOnly = true });
                row.Cells.Add(new Cell { ColumnIndex = columnIndex++, Value = specificGravity[i].ToString("F5", CultureInfo.InvariantCulture), IsReadOnly = true });
                row.Cells.Add(new Cell { ColumnIndex = columnIndex++, Value = molecularWeights[i].ToString("F2", CultureInfo.InvariantCulture), IsReadOnly = true });

                // Compositions are stored as fractions and shown as percent; for example 0.0125
                // becomes "1.25000".
                var composition = (DistillationBasisTypes == DistillationBasisTypes.Weight ? assayProcessedData.WeightComposition[i] : assayProcessedData.VolumeComposition[i]) * 100;
                row.Cells.Add(new Cell { ColumnIndex = columnIndex++, Value = composition.ToString("F5", CultureInfo.InvariantCulture), IsReadOnly = true });

                tableAggregateData.Rows.Add(row);
            }
        }

        /// <summary>Copy the item.</summary>
        /// <param name="parent">Parent for this part.</param>
        /// <param name="newName">Name of the new part (must be unique within it's owner).</param>
        /// <returns>The newly copied part.</returns>
        public override ISimObject CopyItem(ISimObject parent, string newName)
        {
            // Uses the copy constructor, so the copy gets its own tables and provider and
            // regenerates its preview.
            return new AssayType(parent, newName, this);
        }

        public override void Accept(ISimObjectBaseVisitor visitor)
        {
            // The base visit runs first; the visitor is then given this assay through its
            // ILmSimObjectVisitor view.
            base.Accept(visitor);
            VisitAssayType(visitor as ILmSimObjectVisitor);
        }

        private void VisitAssayType(ILmSimObjectVisitor visitor)
        {
            visitor.VisitAssayType(this);
        }

        public void AddExtension<T>(T dataExtension) where T : class
        {
            // `this.` is required because the parameter has the same name as the field.
            this.dataExtension.AddExtension(dataExtension);
        }

        public T GetExtension<T>() where T : class
        {
            return dataExtension.GetExtension<T>();
        }

        public IReadOnlyDictionary<Type, object> DataExtensions => dataExtension.DataExtensions;

        public IReadOnlyDictionary<string, object> NamedDataExtensions => dataExtension.NamedDataExtensions;

        protected override IEnumerable<ISimObject> GetSimObjectOrderable(IFluidComponentBase source)
        {
            // Yields the source's fluid component children ordered by SequenceId, so the order
            // does not depend on how the children collection is stored.
            return source.Children.OfType<IFluidComponent>().AsQueryable().OrderBy(item => item.SequenceId);
        }

        public void SetSimObjectTypeString(string simObjectTypeStr)
        {
            // Routes the type name through CutSetTypeStr, which stores it in the provider that
            // resolves CutSetType.
            CutSetTypeStr = simObjectTypeStr;
        }

        /// <summary>
        /// Appends the configured values in a fixed order: light ends, components, distillation
        /// settings, then the temperature, gravity and molecular-weight tables. Reordering these
        /// calls changes every Signature.
        /// </summary>
        private string CollectConfiguredPropertyValues()
        {
            var stringBuilder = default(PooledStringBuilder);
            CollectLightEnds(ref stringBuilder);
            CollectComponents(ref stringBuilder);

            CollectDistillationCommonProperties(ref stringBuilder);
            CollectTemperatures(ref stringBuilder);
            CollectGravities(ref stringBuilder);
            CollectMolecularWeights(ref stringBuilder);

            return stringBuilder.ToStringAndFree();
        }

        private void CollectLightEnds(ref PooledStringBuilder stringBuilder)
        {
            // Values are appended with no separators, so the hash input is the concatenated text
            // of these values.
            stringBuilder.Builder.Append(LightEndsFractionType);
            stringBuilder.Builder.Append(LightEndsBasisTypes);
            stringBuilder.Builder.Append(LightEndsPercentInAssayValue);
        }

        private void CollectDistillationCommonProperties(ref PooledStringBuilder stringBuilder)
        {
            stringBuilder.Builder.Append(DistillationType);
            stringBuilder.Builder.Append(DistillationPressure);
            stringBuilder.Builder.Append(DistillationBasisTypes);
        }

        private void CollectTemperatures(ref PooledStringBuilder stringBuilder)
        {
            // Rows are ordered by SequenceId so the text and the hash depend on row order, not on
            // the order the dictionary stores them.
            foreach (var distillationTemperature in Temperatures.OrderBy(b => b.SequenceId))
            {
                stringBuilder.Builder.Append(distillationTemperature.PercentDistilled);
                stringBuilder.Builder.Append(distillationTemperature.Temperature);
            }
        }

        private void CollectMolecularWeights(ref PooledStringBuilder stringBuilder)
        {
            // The average value is written before the rows; a null average appends no text.
            stringBuilder.Builder.Append(MolecularWeightAverageValue);

            foreach (var molecularWeight in MolecularWeights.OrderBy(b => b.SequenceId))
            {
                stringBuilder.Builder.Append(molecularWeight.PercentDistilled);
                stringBuilder.Builder.Append(molecularWeight.MolecularWeight);
            }
        }

        private void CollectGravities(ref PooledStringBuilder stringBuilder)
        {
            // The gravity option and average come before the rows so that a change to either one
            // changes the signature.
            stringBuilder.Builder.Append(GravityOptions);
            stringBuilder.Builder.Append(GravityAverageValue);

            foreach (var gravity in Gravities.OrderBy(b => b.SequenceId))
            {
                stringBuilder.Builder.Append(gravity.PercentDistilled);
                stringBuilder.Builder.Append(gravity.Gravity);
            }
        }

        private void CollectComponents(ref PooledStringBuilder stringBuilder)
        {
            // Component names and compositions are appended in SequenceId order.
            foreach (var component in FluidComponentDictionary.OrderBy(item => item.SequenceId))
            {
                stringBuilder.Builder.Append(component.Name);
                stringBuilder.Builder.Append(component.Composition);
            }
        }

        /// <summary>Gets or sets the distillation basis type: Volume or Weight based.</summary>
        /// <returns>
        /// The distillation basis types.
        /// </returns>
        public DistillationBasisTypes DistillationBasisTypes { get; set; }

        /// <summary>
        /// SpecificGravity or WatsonK option
        /// </summary>
        public DistillationGravityOptions GravityOptions { get; set; }

        /// <summary>Gets or sets the type of the distillation procedure.</summary>
        /// <returns>
        /// The type of the distillation procedure.
        /// </returns>
        public string DistillationType { get; set; }

        /// <summary>Gets or sets the distillation pressure unit of measure.</summary>
        /// <returns>
        /// The distillation pressure unit of measure.
        /// </returns>
        public string DistillationPressureUom { get; set; }

        /// <summary>Gets or sets the distillation temperature unit of measure.</summary>
        /// <returns>
        /// The distillation temperature unit of measure.
        /// </returns>
        public string DistillationTemperatureUom { get; set; }

        /// <summary>Gets or sets the distillation gravity unit of measure.</summary>
        /// <returns>
        /// The distillation gravity unit of measure.
        /// </returns>
        public string DistillationGravityUom { get; set; }

        /// <summary>
        /// Distillation option.
        /// </summary>
        public string DistillationOption { get; set; }

        /// <summary>Gets or sets the distillation pressure.</summary>
        /// <returns>
        /// The distillation pressure.
        /// </returns>
        public double DistillationPressure { get; set; }

        /// <summary>Gets or sets the distillation average gravity value.</summary>
        /// <returns>
        /// The distillation gravity average value.
        /// </returns>
        public double? GravityAverageValue { get; set; }

        /// <summary>Gets or sets the typical molecular weight of the fluid component.</summary>
        /// <returns>
        /// The distillation molecular weight average value.
        /// </returns>
        public double? MolecularWeightAverageValue { get; set; }

        /// <summary>
        /// Gets the maximum temperature value.
        /// </summary>
        public double MaximumTemperatureValue => GetMaxTemperatureValue();

        /// <summary>
        /// Gets the maximum gravity value.
        /// </summary>
        public double MaximumGravityValue => GetMaxGravityValue();

        /// <summary>
        /// Gets the maximum mw value.
        /// </summary>
        public double MaximumMolecularWeightValue => GetMaxMolecularWeightValue();

        /// <summary>
        /// Read-only views over the private collections; rows are added and removed only through
        /// the Add and Remove methods below.
        /// </summary>
        public ILmReadOnlySimObjectDictionary<IDistillationTemperature> Temperatures => distillationTemperatures;

        public ILmReadOnlySimObjectDictionary<IDistillationGravity> Gravities => distillationGravities;

        public ILmReadOnlySimObjectDictionary<IDistillationMolecularWeight> MolecularWeights => distillationMolecularWeights;

        public IDistillationTemperature AddDistillationTemperature()
        {
            // UniqueName derives a distinct name from the constant; the row is added to this
            // object's collection and then returned to the caller for editing.
            var distillationTemperature = new DistillationTemperature(this, UniqueName(DistillationTemperatureName));
            AddDistillationTemperatureToCollection(distillationTemperature);
            return distillationTemperature;
        }

        public IDistillationGravity AddDistillationGravity()
        {
            var distillationGravity = new DistillationGravity(this, UniqueName(DistillationGravityName));
            AddDistillationGravityToCollection(distillationGravity);
            return distillationGravity;
        }

        public IDistillationMolecularWeight AddDistillationMolecularWeight()
        {
            var distillationMolecularWeight = new DistillationMolecularWeight(this, UniqueName(DistillationMolecularWeightName));
            AddDistillationMoleculaeWeightToCollection(distillationMolecularWeight);
            return distillationMolecularWeight;
        }

        #region RemoveSimObjects

        /// <summary>
        /// Removal steps run in order: the row's own PreDelete, then the primary-key tree, then the
        /// typed collection, then children. The same sequence is used for gravity and
        /// molecular-weight rows, which keeps all three registries in step.
        /// </summary>
        public void RemoveDistillationTemperature(IDistillationTemperature distillationTemperature)
        {
            distillationTemperature.PreDelete();
            PrimaryKeyDictionary.RemoveTree(distillationTemperature);
            distillationTemperatures.Remove(distillationTemperature.Name);
            children.Remove(distillationTemperature.Name, distillationTemperature.ObjectId);
        }

        public void RemoveDistillationGravity(IDistillationGravity distillationGravity)
        {
            distillationGravity.PreDelete();
            PrimaryKeyDictionary.RemoveTree(distillationGravity);
            distillationGravities.Remove(distillationGravity.Name);
            children.Remove(distillationGravity.Name, distillationGravity.ObjectId);
        }

        public void RemoveDistillationMolecularWeight(IDistillationMolecularWeight distillationMolecularWeight)
        {
            distillationMolecularWeight.PreDelete();
            PrimaryKeyDictionary.RemoveTree(distillationMolecularWeight);
            distillationMolecularWeights.Remove(distillationMolecularWeight.Name);
            children.Remove(distillationMolecularWeight.Name, distillationMolecularWeight.ObjectId);
        }

        #endregion RemoveSimObjects

        /// <summary>
        /// Looks within children collections for an instance keyed by the child name.
        /// </summary>
        /// <param name="childName">Name of the functional child.</param>
        /// <returns>The item keyed by name.</returns>
        public override ISimObject GetChildByName(string childName)
        {
            // Table collections are searched before the base children, in the order temperature,
            // gravity, molecular weight; the first name match wins.
            if (distillationTemperatures.TryGetSimObject(childName, out var distillationTemperature))
            {
                return distillationTemperature;
            }

            if (distillationGravities.TryGetSimObject(childName, out var distillationGravity))
            {
                return distillationGravity;
            }

            if (distillationMolecularWeights.TryGetSimObject(childName, out var distillationMolecularWeight))
            {
                return distillationMolecularWeight;
            }

            return base.GetChildByName(childName);
        }

        private void UpdateDistillationTemperatureSequenceId(ISimObject simObject)
        {
            // sometimes the SequenceId is already set (example: when reading from XML)
            if (simObject.SequenceId == 0)
            {
                var lastSequenceId = distillationTemperatures.Count > 0 ? distillationTemperatures.Max(b => b.SequenceId) : 0;
                simObject.SequenceId = lastSequenceId + 1;
            }
        }

        private void UpdateDistillationGravitySequenceId(ISimObject simObject)
        {
            // sometimes the SequenceId is already set (example: when reading from XML)
            if (simObject.SequenceId == 0)
            {
                var lastSequenceId = distillationGravities.Count > 0 ? distillationGravities.Max(b => b.SequenceId) : 0;
                simObject.SequenceId = lastSequenceId + 1;
            }
        }

        private void UpdateDistillationMolecularWeightSequenceId(ISimObject simObject)
        {
            // sometimes the SequenceId is already set (example: when reading from XML)
            if (simObject.SequenceId == 0)
            {
                var lastSequenceId = distillationMolecularWeights.Count > 0 ? distillationMolecularWeights.Max(b => b.SequenceId) : 0;
                simObject.SequenceId = lastSequenceId + 1;
            }
        }

        /// <summary>
        /// Copies each source row under this assay with its original name; OfType keeps only copies
        /// of the expected row interface before they are added.
        /// </summary>
        private void CopyDistillationTables(IAssayType source)
        {
            foreach (var distillationTemperature in source.Temperatures
                .Select(sourceTemperature => sourceTemperature.CopyItem(this, sourceTemperature.Name)).OfType<IDistillationTemperature>())
            {
                AddDistillationTemperatureToCollection(distillationTemperature);
            }
            foreach (var distillationGravity in source.Gravities
                .Select(sourceGravity => sourceGravity.CopyItem(this, sourceGravity.Name)).OfType<IDistillationGravity>())
            {
                AddDistillationGravityToCollection(distillationGravity);
            }
            foreach (var distillationMolecularWeight in source.MolecularWeights
                .Select(sourceMolecularWeight => sourceMolecularWeight.CopyItem(this, sourceMolecularWeight.Name)).OfType<IDistillationMolecularWeight>())
            {
                AddDistillationMoleculaeWeightToCollection(distillationMolecularWeight);
            }
        }

        private double GetMaxTemperatureValue()
        {
            var temperatures = Temperatures.Where(b => b.Temperature.HasValue);
            // Returns 0 when no row has a temperature. Otherwise it returns the largest entered
            // value.
            return temperatures.Any() ? temperatures.Max(b => b.Temperature.Value) : 0;
        }

        private double GetMaxGravityValue()
        {
            // Uses the display gravity of each row, not the stored value, and returns 0 when no
            // row has one.
            var gravities = Gravities.Where(b => b.DisplayGravity.HasValue);
            return gravities.Any() ? gravities.Max(b => b.DisplayGravity.Value) : 0;
        }

        private double GetMaxMolecularWeightValue()
        {
            var molecularWeights = MolecularWeights.Where(b => b.MolecularWeight.HasValue);
            return molecularWeights.Any() ? molecularWeights.Max(b => b.MolecularWeight.Value) : 0;
        }

        /// <summary>
        /// A template error here means an error in any of the three distillation tables.
        /// </summary>
        public override bool HasTemplateError => HasDistillationSectionError;

        public bool HasDistillationSectionError => HasDistillationError || HasGravityError || HasMolecularWeightError;

        public bool HasDistillationError
        {
            get
            {
                // The temperature table needs at least two rows with valid data; with fewer it is
                // always in error. With two or more, it is in error only if any row, valid or not,
                // reports a template error.
                return Temperatures.Where(b => b.HasValidData).Skip(1).Any()
                    ? Temperatures.Any(x => x.HasTemplateError)
                    : true;
            }
        }

        #region GravityErrors

        public bool HasGravityError
        {
            get
            {
                // Any one check is enough to flag an error: missing average or a row error, one or
                // two valid rows, or an average out of range for the chosen gravity option.
                return IsGravityErrorWithAverageValueOrAnyRecordHasError()
                    || IsGravityErrorWithMinimumRecords()
                    || IsSpecificGravityOutOfBoundsError()
                    || IsWatsonKGravityOutOfBoundsError();
            }
        }

        private bool IsGravityErrorWithAverageValueOrAnyRecordHasError()
        {
            // With no average gravity the gravity section is always in error. With an average, it
            // is in error only if a row has a template error.
            return GravityAverageValue.HasValue ? Gravities.Any(x => x.HasTemplateError) : true;
        }

        private bool IsGravityErrorWithMinimumRecords()
        {
            // Exactly one or two valid rows count as an error, while zero or three and more do
            // not. So the gravity curve is either left out entirely or given at least three
            // points.
            return Gravities.Any(b => b.HasValidData) && !Gravities.Where(b => b.HasValidData).Skip(2).Any();
        }

        public bool HasMolecularWeightError
        {
            get
            {
                // Unlike gravity, a missing molecular-weight average is not an error by itself; it
                // becomes one only together with rows, through the checks below.
                return
                    MolecularWeights.Any(x => x.HasTemplateError) ||
                    IsMolecularWeightOutOfBoundsError() ||
                    IsMolecularWeightErrorWithMinimumRecords() ||
                    IsMolecularWeightErrorWithAverageValueAndNoRecords();
            }
        }

        private bool IsMolecularWeightOutOfBoundsError()
        {
            // An average below 16 is an error; for example 15.9 fails and 16 passes. Written as a
            // negated comparison, so NaN also fails.
            return MolecularWeightAverageValue.HasValue && !(MolecularWeightAverageValue >= 16);
        }

        private bool IsMolecularWeightErrorWithMinimumRecords()
        {
            // Same rule as for gravity: exactly one or two valid rows count as an error.
            return MolecularWeights.Any(b => b.HasValidData) && !MolecularWeights.Where(b => b.HasValidData).Skip(2).Any();
        }

        private bool IsMolecularWeightErrorWithAverageValueAndNoRecords()
        {
            // An average with no valid rows is an error; with neither an average nor rows, the
            // molecular-weight section is left optional.
            return MolecularWeightAverageValue.HasValue && !MolecularWeights.Any(b => b.HasValidData);
        }

        #endregion GravityErrors

        #region ErrorCalculations

        public string DistillationError => GetDistillationError();

        private string GetDistillationError()
        {
            // The row-count message takes priority; the order and range checks run only when at
            // least two temperature rows are valid.
            return IsDistillationErrorWithMinimumRecords()
                   ? StringResources.DistillationTableMinimumRowError
                   : GetError(Temperatures);
        }

        private bool IsDistillationErrorWithMinimumRecords()
        {
            return !Temperatures.Where(b => b.HasValidData).Skip(1).Any();
        }

        /// <summary>
        /// Returns the first matching message in priority order: ascending-order error, ascending
        /// percent distilled, out of range, missing data. It returns empty when no row has any of
        /// these.
        /// </summary>
        private string GetError(IEnumerable<IDistillation> distillationItems)
        {
            return distillationItems.Any(b => b.IsAscendingOrderError)
                ? StringResources.ListBoxAscendingOrderError
                : distillationItems.Any(b => b.IsAscendingOrderErrorWithPercentDistilled)
                    ? StringResources.ListBoxAscendingOrderForPercentDistilledError
                    : distillationItems.Any(b => b.IsOutOfRangeError)
                        ? StringResources.ListBoxOutOfRangeError
                        : distillationItems.Any(b => b.IsMissingDataError)
                            ? StringResources.ListBoxMissingDataError
                            : string.Empty;
        }

        #endregion ErrorCalculations

        #region Gravity Display Methods

        public string GravityWarning
        {
            get
            {
                // The average-value warning takes priority; when there is none, one generic
                // warning appears if any row has its own warning.
                var warning = GetGravityWarning();
                return string.IsNullOrEmpty(warning)
                    ? Gravities.Any(x => !string.IsNullOrEmpty(x.Warning))
                    ? StringResources.DistillationGravityWarning
                    : string.Empty
                    : warning;
            }
        }

        public string GravityError => GetGravityError();

        public string ValidateGravityWarning(double gravityValue)
        {
            var warning = string.Empty;

            // Values outside 0.3 to 2.0 give the specific-gravity warning; for example 2.5 is
            // flagged. The API text replaces it when the gravity unit is "API Gravity".
            if (gravityValue < 0.3 || gravityValue > 2.0)
            {
                warning = StringResources.SpecificGravityOutOfRangeWarning;

                if (DistillationGravityUom.Equals(apiGravity, StringComparison.OrdinalIgnoreCase))
                {
                    warning = StringResources.APIGravityOutOfRangeWarning;
                }
            }

            return warning;
        }

        private string GetGravityError()
        {
            var gravityError = string.Empty;

            // Without an average the only message is the average-required error. With one,
            // messages are checked in order: row count, specific-gravity bounds, Watson K bounds,
            // then row errors.
            if (GravityAverageValue.HasValue)
            {
                gravityError = IsVacuumGasOilGravityError()
                    ? StringResources.GravityMolecularWeightTablesMinimumRowError
                    : IsSpecificGravityOutOfBoundsError()
                    ? StringResources.SpecificGravityOutOfRangeError
                    : IsWatsonKGravityOutOfBoundsError()
                    ? StringResources.WatsonKGravityOutOfRangeError
                    : GetError(Gravities);
            }
            else
            {
                gravityError = StringResources.GravityAverageError;
            }

            return gravityError;
        }

        private bool IsVacuumGasOilGravityError()
        {
            return IsGravityErrorWithMinimumRecords();
        }

        private string GetGravityWarning()
        {
            // display warning for SpecificGravity UOM only
            var warning = string.Empty;
            // Warnings come from the average only when the option is SpecificGravity; under Watson
            // K no warning comes from it.
            if (GravityAverageValue.HasValue && GravityOptions == DistillationGravityOptions.SpecificGravity)
            {
                warning = ValidateGravityWarning(GravityAverageValue.Value);
            }

            return warning;
        }

        private bool IsSpecificGravityOutOfBoundsError()
        {
            // Negative averages are errors under SpecificGravity, and zero is allowed. The negated
            // comparison also flags NaN.
            return IsValidGravityAverageValue(DistillationGravityOptions.SpecificGravity) && !(GravityAverageValue >= 0);
        }

        private bool IsWatsonKGravityOutOfBoundsError()
        {
            // Under Watson K an average of zero or less is an error, so zero fails here, unlike
            // under SpecificGravity.
            return IsValidGravityAverageValue(DistillationGravityOptions.WatsonK) && GravityAverageValue <= 0;
        }

        private bool IsValidGravityAverageValue(DistillationGravityOptions selectedOption)
        {
            // True only when the selected option matches and an average is entered; both bounds
            // checks rely on this.
            return GravityOptions.Equals(selectedOption) && GravityAverageValue.HasValue;
        }

        #endregion Gravity Display Methods

        #region MolecularWeight Display Methods

        public string MolecularWeightError => GetMolecularWeightError();

        private string GetMolecularWeightError()
        {
            // The range error comes first. Then the same row-count message is used for one or two
            // valid rows and for an average without rows, and finally the per-row errors.
            return IsMolecularWeightOutOfBoundsError()
                 ? StringResources.MolecularWeightOutOfRangeError
                 : IsMolecularWeightErrorWithMinimumRecords() || IsMolecularWeightErrorWithAverageValueAndNoRecords()
                 ? StringResources.GravityMolecularWeightTablesMinimumRowError
                 : GetError(MolecularWeights);
        }

        #endregion MolecularWeight Display Methods

        #region Explicitly defined interface members
        // ReSharper disable HeapView.BoxingAllocation
        string IGraphicalContainer.ErrorHistory => base.ErrorHistory;
        /// <summary>
        /// These explicit IGraphicalContainer members forward straight to the base class
        /// implementations without changing arguments or results.
        /// </summary>
        void IGraphicalContainer.SetNeedsSolveAnalyzeForTopObject(bool solveRequired, bool analyzeRequired, bool validateFlowsheetEquationsRequired) => base.SetNeedsSolveAnalyzeForTopObject(solveRequired, analyzeRequired, validateFlowsheetEquationsRequired);
        void IGraphicalContainer.AddErrorMessage(string message) => base.AddErrorMessage(message);
        bool IGraphicalContainer.StopIntegratingTopObject() => base.StopIntegratingTopObject();
        T IGraphicalContainer.GetDescendent<T>(string path) => base.GetDescendent<T>(path);
        // ReSharper restore HeapView.BoxingAllocation
        #endregion Explicitly defined interface members
    }
}
