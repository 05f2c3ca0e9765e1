/*
 * Models a blend of several assays over one cut set type. It holds the blend's assays, their
 * computed pseudo-component properties and compositions, and the signatures that show whether a
 * stored result is still current. ProcessBlend runs the calculation in order: it builds a thermo
 * blend from the cut set temperatures, processes each blend assay into AssayProcessedData, and
 * merges the assays' light ends. It then either copies a single assay's results or passes
 * light-end and assay data to the thermo blend to compute the blended arrays. Signature hashes the
 * cut set signature, blend basis and each assay's type signature and ratio. HasSignatureMismatch
 * compares that hash with CutSetSignature, and the result masks HasProcessingError.
 */
using DependencyContainer = Ixvoto.Utilities.DependencyContainer;
namespace SimCentral.Server.LibraryManagement.Engineering.Fluids
{
  // The library's own Engineering.Utilities namespace hides Ixvoto.Utilities.Utilities here.
  using Utilities = Ixvoto.Utilities.Utilities;

  #region Using Directives

  using Ixvoto.Utilities;
  using Ixvoto.Utilities.Utilities;
  using SimCentral.Server.LibraryManagement.Engineering.Assays;
  using SimCentral.Server.LibraryManagement.Engineering.CutSets;
  using SimCentral.Server.LibraryManagement.Engineering.Visitors;
  using SimCentral.Server.LibraryManagement.Interfaces;
  using SimCentral.Server.LibraryManagement.Resources;
  using SimCentral.Server.Shared;
  using SimCentral.Shared.Cryptography;
  using SimCentral.Thermo.External.Interfaces;
  using System;
  using System.Collections.Generic;
  using System.Globalization;
  using System.Linq;
  using System.Xml.Linq;

  #endregion Using Directives

  /// <summary>
  /// Blend Class.
  /// </summary>
  /// <seealso cref="SimCentral.Server.Shared.SimObject" />
  /// <seealso cref="SimCentral.Server.LibraryManagement.Interfaces.IBlend" />
  public class Blend : SimObject, IBlend
  {
    #region Fields

    /// <summary>
    /// The thermo system
    /// </summary>
    private readonly IThermoSystem thermoSystem;

    /// <summary>
    /// The has processing error.
    /// </summary>
    private bool hasProcessingError;

    /// <summary>
    /// The blend assays
    /// </summary>
    private readonly LmSimObjectDictionary<IBlendAssay> blendAssays = new LmSimObjectDictionary<IBlendAssay>();

    #endregion Fields

    #region Constructors and Destructors

    /// <summary>
    /// Defaults to the volume basis name. CreateThermoBlend passes this text lower-cased, so
    /// "Volume" becomes "volume". It is also appended to the Signature input, so changing it marks
    /// a processed blend as mismatched.
    /// </summary>
    public string BlendBasis { get; set; } = BlendBasisTypes.Volume.ToString();
    /// <summary>
    /// Initializes a new instance of the <see cref="Blend"/> class.
    /// </summary>
    /// <param name="owner">The owner.</param>
    /// <param name="name">The name.</param>
    public Blend(ISimObject owner, string name)
      : base(owner, name, ItemTypes.Blend)
    {
      // CutSetTypeStr, CutSetType, Prefix, Status and StatusTooltip all read through this
      // provider. It must exist before any of them is used, which is why both constructors create
      // it first.
      this.CutSetTypeProvider = new CutSetTypeProvider(this);
      // Resolved once per instance from the dependency container. CreateThermoBlend uses it to
      // create the native thermo blend object.
      this.thermoSystem = DependencyContainer.ServiceProvider.GetService<IThermoSystem>(DependencyContainer.ServiceProvider.Instance);
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="Blend"/> class.
    /// </summary>
    /// <param name="owner">The owner.</param>
    /// <param name="name">The name.</param>
    /// <param name="source">The source.</param>
    public Blend(ISimObject owner, string name, IBlend source)
      : base(owner, name, source, ItemTypes.Blend)
    {
      // The null check comes before any member of the source is read, so a missing source fails
      // here with the given message rather than later.
      Utilities.Extensions.ThrowIfNullArgument(source, "The source blend can't be empty");

      this.CutSetTypeProvider = new CutSetTypeProvider(this);
      this.thermoSystem = DependencyContainer.ServiceProvider.GetService<IThermoSystem>(DependencyContainer.ServiceProvider.Instance);

      // The cut set type string is set through CutSetTypeStr, which writes it into the new
      // provider created just above. That is why the provider must exist before this block.
      this.BlendBasis = source.BlendBasis;
      this.CutSetTypeStr = source.CutSetTypeStr;
      this.LightEnds = source.LightEnds;
      this.CutSetSignature = source.CutSetSignature;
      this.Pseudos = source.Pseudos;
      this.MWs = source.MWs;
      this.SPGRs = source.SPGRs;
      this.NBPs = source.NBPs;
      this.MolarComposition = source.MolarComposition;
      this.WeightCompositions = source.WeightCompositions;
      this.VolumeCompositions = source.VolumeCompositions;
      this.LightEnds = source.LightEnds;
      this.AssayData = source.AssayData;
      // This copies the source's computed HasProcessingError, which is already false when the
      // source is mismatched, into the stored flag.
      this.HasProcessingError = source.HasProcessingError;
      // Each source blend assay is copied with this blend as its parent and keeps its name. The
      // copies are owned by the new blend instead of being shared with the source.
      foreach (var item in source.BlendAssays)
      {
        var child = item.CopyItem(this, item.Name);

        this.blendAssays.Add(child.Name, child);
      }
    }

    #endregion Constructors and Destructors

    #region Public Properties

    /// <summary>
    /// Gets or sets the cut set signature.
    /// </summary>
    /// <value>The cut set signature.</value>
    public string CutSetSignature { get; set; }

    /// <summary>
    /// Gets or sets the cut set type provider.
    /// </summary>
    /// <value>The cut set type provider.</value>
    public ICutSetTypeProvider CutSetTypeProvider { get; set; }

    ///<inheritdoc />
    public string CutSetTypeStr
    {
      get
      {
        // Reads and writes the provider's instance value. An empty value is what StatusTooltip
        // reports as no cut set selected.
        return this.CutSetTypeProvider.InstanceValue;
      }

      set
      {
        this.CutSetTypeProvider.InstanceValue = value;
      }
    }

    /// <summary>
    /// Falls back to an empty string when no cut set type is resolved.
    /// </summary>
    public string Prefix => CutSetType?.NamePrefix ?? string.Empty;

    ///<inheritdoc />
    public ICutSetType CutSetType
    {
      get { return this.CutSetTypeProvider.CutSetType; }
    }

    ///<inheritdoc />
    public bool Status
    {
      get
      {
        // Status is true only when a cut set type is resolved, at least one blend assay exists,
        // every assay is valid, and at least one assay has a ratio above zero. For example, two
        // valid assays with ratios 0 and 0 give false.
        if (this.CutSetType != null && this.BlendAssays.Any())
        {
          if (this.BlendAssays.All(b => b.Status))
          {
            return this.BlendAssays.Any(b => b.BlendRatio > 0) ? true : false;
          }
        }

        return false;
      }
    }

    ///<inheritdoc />
    public string[] Pseudos { get; private set; }

    ///<inheritdoc />
    public double[] MWs { get; private set; }

    ///<inheritdoc />
    public double[] SPGRs { get; private set; }

    ///<inheritdoc />
    public double[] NBPs { get; private set; }

    ///<inheritdoc />
    public double[] MolarComposition { get; private set; }

    ///<inheritdoc />
    public double[] WeightCompositions { get; private set; }

    ///<inheritdoc />
    public double[] VolumeCompositions { get; private set; }

    ///<inheritdoc />
    public List<IFluidComponent> LightEnds { get; set; }

    ///<inheritdoc />
    public List<AssayProcessedData> AssayData { get; set; }

    ///<inheritdoc />
    public string BlendProcessingError { get; private set; }

    public bool HasProcessingError
    {
      get
      {
        // A signature mismatch forces false, so an error from an earlier run is hidden once the
        // inputs have changed. Otherwise either the stored flag or a non-empty
        // BlendProcessingError makes it true.
        return this.IsMismatchWithLastBlendProcess ? false : this.hasProcessingError || !string.IsNullOrEmpty(this.BlendProcessingError);
      }

      set
      {
        this.hasProcessingError = value;
      }
    }

    ///<inheritdoc />
    public string StatusTooltip
    {
      get
      {
        // The checks follow the same order as Status, plus a first check for an empty cut set
        // selection. The first failing condition picks the message, and null means the blend is
        // ready.
        if (!this.CutSetTypeProvider.IsEmptyInstanceValue())
        {
          if (this.CutSetType != null)
          {
            if (this.BlendAssays.Any())
            {
              if (this.BlendAssays.All(b => b.Status))
              {
                if (this.BlendAssays.Any(b => b.BlendRatio > 0))
                {
                  return null;
                }

                return StringResources.ValidBlendRatioForAtleastOneAssay;
              }

              return StringResources.CheckAssayErrors;
            }

            return StringResources.AddAtleastOneAssay;
          }

          return StringResources.BlendMissingCutSetType;
        }

        return StringResources.SelectCutset;
      }
    }

    ///<inheritdoc />
    public bool IsMismatchWithLastBlendProcess
    {
      get
      {
        return this.HasSignatureMismatch();
      }
    }

    ///<inheritdoc />
    public string Signature
    {
      get
      {
        // The hash is computed fresh on each read from the cut set signature, blend basis and
        // ordered assay data. It reads CutSetType.Signature, so it needs a resolved cut set type.
        return Hashing.GenerateHashCode(this.CollectConfiguredPropertyValues());
      }
    }

    ///<inheritdoc />
    public ILmReadOnlySimObjectDictionary<IBlendAssay> BlendAssays
    {
      get
      {
        return this.blendAssays;
      }
    }

    /// <summary>
    /// Copies an item.
    /// </summary>
    /// <param name="parent">The parent.</param>
    /// <param name="newName">The new name.</param>
    /// <returns>A copy of the item.</returns>
    public override ISimObject CopyItem(ISimObject parent, string newName)
    {
      // Delegates to the copying constructor, which duplicates the computed arrays, signature and
      // child assays.
      var result = new Blend(parent, newName, this);
      return result;
    }

    /// <summary>
    /// Accepts the specified visitor.
    /// </summary>
    /// <param name="visitor">The visitor.</param>
    public override void Accept(ISimObjectBaseVisitor visitor)
    {
      // The base visit runs first, then the blend-specific callback on the visitor seen as an
      // ILmSimObjectVisitor.
      base.Accept(visitor);
      this.VisitBlend(visitor as ILmSimObjectVisitor);
    }

    /// <summary>
    /// Visits the blend.
    /// </summary>
    /// <param name="visitor">The visitor.</param>
    public void VisitBlend(ILmSimObjectVisitor visitor)
    {
      visitor.VisitBlendType(this);
    }

    /// <summary>
    /// Creates the blend from the XML element.
    /// </summary>
    /// <param name="fluidType">Type of the fluid owner.</param>
    /// <param name="element">The element.</param>
    /// <returns>The concrete IBlend from XML</returns>
    public static IBlend CreateFromXml(IFluidType fluidType, XElement element)
    {
      // Only the Name element is read here, in this schema namespace. Everything else is filled in
      // by LoadFromXmlVisitor after AddBlend has created the blend under the fluid type.
      var ns = (XNamespace)"http://ZaldeLin.Com/NextGenSim/Schema2.0.0";
      string name = (string)element.Element(ns + "Name");
      IBlend blend = fluidType.AddBlend(name);

      LoadFromXmlVisitor.LoadFrom(blend, element);
      return blend;
    }

    ///<inheritdoc />
    public IBlendAssay AddBlendAssay()
    {
      // The name comes from UniqueName, so it is "BlendAssay" plus the first number not already in
      // use. The sequence id is assigned before the assay is added, so the max taken over existing
      // assays leaves out the new one.
      var blend = new BlendAssay(this, this.UniqueName("BlendAssay"));
      this.UpdateBlendAssaySequenceId(blend);
      this.blendAssays.Add(blend.Name, blend);
      return blend;
    }

    ///<inheritdoc />
    public void RemoveBlendAssay(IBlendAssay blendAssay)
    {
      // Removal is by name only. Sequence ids of the remaining assays are not renumbered, so the
      // Signature order stays stable.
      this.blendAssays.Remove(blendAssay.Name);
    }

    /// <summary>
    /// Gets the child by name.
    /// </summary>
    /// <param name="childName">Name of the child.</param>
    /// <returns>The child simulation object with the specified name.</returns>
    public override ISimObject GetChildByName(string childName)
    {
      // Blend assays are searched before the base class children, so an assay name takes
      // precedence.
      if (this.BlendAssays.TryGetSimObject(childName, out IBlendAssay simObject))
      {
        return simObject;
      }

      return base.GetChildByName(childName);
    }

    /// <summary>
    /// Process rename notifications.
    /// </summary>
    /// <param name="originator">The originator.</param>
    public override void ProcessRename(ISimObject originator)
    {
      // After the base handles the rename, each blend assay also receives the notification so it
      // can update references to the renamed object.
      base.ProcessRename(originator);

      foreach (var item in this.BlendAssays)
      {
        item.ProcessRename(originator);
      }
    }

    /// <summary>
    /// Uniques the name.
    /// </summary>
    /// <param name="root">The root.</param>
    /// <returns>The unique name.</returns>
    private string UniqueName(string root)
    {
      // Counts upward from 1 and takes the first root+n that is neither this blend's own name
      // (compared case-insensitively) nor an existing blend assay name. For example, with
      // BlendAssay1 and BlendAssay2 present, the result is BlendAssay3. The loop ends because the
      // assay set is finite.
      int n = 0;
      string result = null;
      do
      {
        ++n;
        string candidate = StringUtilities.FormatWith("{0}{1}", root, n);
        if (!string.Equals(this.Name, candidate, StringComparison.OrdinalIgnoreCase)
          && !this.IsNameInUse(candidate))
        {
          result = candidate;
        }
      }
      while (result == null);

      return result;
    }

    /// <summary>
    /// Determines whether name in use.
    /// </summary>
    /// <param name="name">The name.</param>
    /// <returns>
    /// <c>true</c> if [is name in use] [the specified name]; otherwise, <c>false</c>.
    /// </returns>
    private bool IsNameInUse(string name)
    {
      return this.blendAssays.Contains(name);
    }

    /// <summary>
    /// Updates the blend assay sequence id.
    /// </summary>
    /// <param name="blendAssay">The assay.</param>
    private void UpdateBlendAssaySequenceId(IBlendAssay blendAssay)
    {
      // A non-zero id is kept as is. Otherwise the id becomes one more than the largest existing
      // id, or 1 when there are none. For example, existing ids 1 and 3 give 4.
      if (blendAssay.SequenceId == 0)
      {
        int maxSequenceId = this.blendAssays.Count > 0 ? this.blendAssays.Max(b => b.SequenceId) : 0;
        blendAssay.SequenceId = maxSequenceId + 1;
      }
    }

    /// <inheritdoc />
    public bool ProcessBlend()
    {
      bool processBlendInThermo;

      // Create the blend
      if (!this.CreateThermoBlend(out IThermoBlendData thermoBlend))
      {
        return false;
      }

      this.AssayData = new List<AssayProcessedData>();

      // Create Assays within blends
      if (!this.CreateBlendAssays(thermoBlend, out var processedAssayTypes))
      {
        return false;
      }

      // Create a union of all the light ends in all the blends
      this.MergeLightEnds(processedAssayTypes);

      // Requires at least one processed assay. The first assay fixes the cut count and the pseudo
      // names, since every assay is processed against this blend's cut set type.
      AssayProcessedData assayData = this.AssayData[0];

      int cutsCount = assayData.SpecificGravityOfCutSet.Count;
      int lightEndsCount = this.LightEnds.Count;

      this.MWs = new double[cutsCount];
      this.SPGRs = new double[cutsCount];
      this.NBPs = new double[cutsCount];
      // The composition arrays hold the merged light ends first, followed by the cuts. For
      // example, 3 light ends and 10 cuts give 13 entries.
      this.MolarComposition = new double[lightEndsCount + cutsCount];
      this.WeightCompositions = new double[lightEndsCount + cutsCount];
      this.VolumeCompositions = new double[lightEndsCount + cutsCount];
      this.Pseudos = new string[cutsCount];

      // Pseudo names are read after the first assay's own light ends in its component list. The
      // merged light-end count is not used here, because it can differ from that assay's own
      // count.
      int lightEndsStart = assayData.MolecularWeightsOfLightEnds.Count;
      for (int i = 0; i < cutsCount; i++)
      {
        this.Pseudos[i] = assayData.AssayComponentNames[lightEndsStart + i];
      }

      // With one assay there is nothing to blend, so its processed results are copied directly.
      // CreateBlendAssays also returns before registering that assay with the thermo blend.
      if (this.BlendAssays.Count == 1)
      {
        for (int i = 0; i < lightEndsCount + cutsCount; i++)
        {
          this.MolarComposition[i] = assayData.MolarComposition[i];
          this.WeightCompositions[i] = assayData.WeightComposition[i];
          this.VolumeCompositions[i] = assayData.VolumeComposition[i];
        }

        for (int i = 0; i < cutsCount; i++)
        {
          this.MWs[i] = assayData.MolecularWeightsOfCutSet[i];
          this.SPGRs[i] = assayData.SpecificGravityOfCutSet[i];
          this.NBPs[i] = assayData.NormalBoilingPointOfCutSet[i];
        }

        return true;
      }

      // Light-end data must be sent after CreateBlendAssays has registered every assay by index
      // and before ProcessBlend runs. The thermo result then replaces all six arrays and gives the
      // return value.
      this.SetLightEndData(thermoBlend, processedAssayTypes);

      //Process the blend
      (processBlendInThermo, this.MWs, this.SPGRs, this.NBPs, this.MolarComposition, this.WeightCompositions, this.VolumeCompositions)
        = thermoBlend.ProcessBlend(lightEndsCount, cutsCount);

      return processBlendInThermo;
    }

    /// <inheritdoc />
    public void SetSimObjectTypeString(string simObjectTypeStr)
    {
      // Sets the cut set type through the same provider that backs CutSetTypeStr.
      this.CutSetTypeStr = simObjectTypeStr;
    }

    /// <summary>
    /// Creates the thermo blend.
    /// </summary>
    /// <param name="blend">The blend.</param>
    private bool CreateThermoBlend(out IThermoBlendData blend)
    {
      (ReturnStatus status, IThermoBlend thermoblend) = this.thermoSystem.CreateThermoBlend(this.UniqueName(this.Name));
      // The thermo blend is named with UniqueName on this blend's name, for example "Crude1" for a
      // blend named Crude. On failure, an error message is recorded and the out parameter is null.
      if (status != ReturnStatus.Success || thermoblend == null)
      {
        this.AddErrorMessage("Failed to create Thermo Blend object.");
        blend = null;
        return false;
      }

      blend = thermoblend.GetThermoBlendDataInterface();

      // The temperature list starts with the initial temperature and adds one end temperature per
      // range. It therefore holds one more entry than the range count. For example, initial 30
      // with ranges (100, 5 cuts) and (200, 4 cuts) gives temperatures [30, 100, 200] and cuts [5,
      // 4].
      var temperatures = new List<double>(1)
      {
        this.CutSetType.InitialTemperature
      };
      var numberOfCuts = new List<int>();
      foreach (var item in this.CutSetType.CutSetTypeTemperaturesDictionary)
      {
        temperatures.Add(item.EndTemperature);
        numberOfCuts.Add(item.NumberOfCuts);
      }

      blend.SetBlendData(this.BlendBasis.ToLower(CultureInfo.InvariantCulture), this.CutSetType.CutSetTypeTemperaturesDictionary.Count(), temperatures.ToArray(), numberOfCuts.ToArray());
      return true;
    }

    /// <summary>
    /// Creates the blend assays.
    /// </summary>
    /// <param name="blend">The blend.</param>
    /// <param name="assayTypes">The list of processed assays</param>
    private bool CreateBlendAssays(IThermoBlendData blend, out List<AssayType> assayTypes)
    {
      assayTypes = new List<AssayType>();
      var currentIndex = 0;

      // Errors from earlier runs are cleared before any assay is processed, so only this run's
      // failure can set them.
      this.BlendProcessingError = string.Empty;
      this.HasProcessingError = false;

      foreach (var blendAssay in this.BlendAssays)
      {
        var cutSetType = this.CutSetType;
        // A temporary AssayType is built from each blend assay's assay under the same owner, with
        // this blend's cut set type forced onto it. That way all assays are cut on the same
        // temperature grid.
        var assayType = new AssayType(blendAssay.Owner, "Copy of " + blendAssay.OriginalFullName, blendAssay.AssayType);
        assayType.CutSetTypeStr = cutSetType.OriginalFullName;

        using (var assayDataHelper = new AssayDataHelper())
        {
          using (var thermoAssayData = assayDataHelper.GetThermoAssayData(assayType))
          {
            // Processing stops at the first failing assay. BlendProcessingError names that assay
            // and its processing error, which makes HasProcessingError true.
            if (thermoAssayData == null)
            {
              this.AddErrorMessage("Assay has internal error, please see Assay object to fix.");
              this.BlendProcessingError = StringUtilities.FormatWith(StringResources.BlendProcessingError, blendAssay.AssayType.Name, assayType.AssayProcessingError);
              return false;
            }

            var assayData = assayType.GetProcessedAssayData(thermoAssayData);
            if (assayData == null)
            {
              this.AddErrorMessage("Assay has processing error, please see Assay object to fix.");
              this.BlendProcessingError = $"{blendAssay.AssayType.Name}: {assayType.AssayProcessingError}.";
              return false;
            }

            this.AssayData.Add(assayData);

            assayTypes.Add(assayType);

            // With a single assay, the thermo blend gets no assay data. ProcessBlend copies the
            // results itself.
            if (this.BlendAssays.Count == 1)
            {
              return true;
            }

            // The thermo assay must be created before its distillation, gravity and molecular
            // weight data are set at the same index. currentIndex counts only the assays
            // registered so far, and the ratio is read from the blend assay at that position.
            blend.CreateBlendAssay(assayType.GravityOptions.ToString(), this.blendAssays[currentIndex].BlendRatio);

            this.SetDistillationData(assayType, blend, currentIndex);
            this.SetGravityData(assayType, blend, currentIndex);
            this.SetMolecularWeightData(assayType, blend, currentIndex);

            ++currentIndex;
          }
        }
      }

      return true;
    }

    /// <summary>
    /// Sets the distillation data.
    /// </summary>
    /// <param name="assayType">Type of the assay.</param>
    /// <param name="blend">The blend.</param>
    /// <param name="index">The index.</param>
    internal void SetDistillationData(AssayType assayType, IThermoBlendData blend, int index)
    {
      // Only rows with both a percent and a temperature are sent, so partially filled rows are
      // skipped. The count passed matches the array lengths.
      var dataPoints = assayType.Temperatures.Where(b => b.PercentDistilled != null && b.Temperature != null).ToList();

      var percent = new List<double>(dataPoints.Count);
      var values = new List<double>(dataPoints.Count);
      foreach (var item in dataPoints)
      {
        double percentValue = (double)item.PercentDistilled;
        double tempValue = (double)item.Temperature;

        percent.Add(percentValue);
        values.Add(tempValue);
      }

      blend.SetBlendAssayDistData(index, assayType.DistillationType, assayType.DistillationBasisTypes.ToString(), percent.Count, percent.ToArray(), values.ToArray(), assayType.DistillationPressure);
    }

    /// <summary>
    /// Sets the gravity data.
    /// </summary>
    /// <param name="assayType">Type of the assay.</param>
    /// <param name="blend">The blend.</param>
    /// <param name="index">The index.</param>
    internal void SetGravityData(AssayType assayType, IThermoBlendData blend, int index)
    {
      var dataPoints = assayType.Gravities.Where(b => b.PercentDistilled != null && b.Gravity != null).ToList();

      var percent = new List<double>(dataPoints.Count);
      var values = new List<double>(dataPoints.Count);
      foreach (var item in dataPoints)
      {
        double percentValue = (double)item.PercentDistilled;
        double tempValue = (double)item.Gravity;

        percent.Add(percentValue);
        values.Add(tempValue);
      }

      // Gravity data always goes to the thermo blend. When no gravity average value is set,
      // -1.5e+35 is passed in its place.
      blend.SetBlendAssayPropData(index, "Gravity", percent.Count, percent.ToArray(), values.ToArray(), assayType.GravityAverageValue.GetValueOrDefault(-1.5e+35));
    }

    /// <summary>
    /// Sets the molecular weight data.
    /// </summary>
    /// <param name="assayType">Type of the assay.</param>
    /// <param name="blend">The blend.</param>
    /// <param name="index">The index.</param>
    internal void SetMolecularWeightData(AssayType assayType, IThermoBlendData blend, int index)
    {
      // An assay with no molecular weight rows sends no MW data at all. If rows exist but none is
      // complete, the data is still sent with a count of zero.
      if (!assayType.MolecularWeights.Any())
      {
        return;
      }

      var dataPoints = assayType.MolecularWeights.Where(b => b.PercentDistilled != null && b.MolecularWeight != null).ToList();

      var percent = new List<double>(dataPoints.Count);
      var values = new List<double>(dataPoints.Count);
      foreach (var item in dataPoints)
      {
        double percentValue = (double)item.PercentDistilled;
        double tempValue = (double)item.MolecularWeight;

        percent.Add(percentValue);
        values.Add(tempValue);
      }

      blend.SetBlendAssayPropData(index, "MW", percent.Count, percent.ToArray(), values.ToArray(), assayType.MolecularWeightAverageValue.GetValueOrDefault(-1.5e+35));
    }

    /// <summary>
    /// Merges the light ends of the assays.
    /// </summary>
    /// <param name="assayTypes">The assay types.</param>
    private void MergeLightEnds(List<AssayType> assayTypes)
    {
      // The first assay's light ends seed the merged list. Later assays only add to it or rename
      // their entries to match it.
      this.LightEnds = assayTypes[0].FluidComponentDictionary.ToList();

      if (assayTypes.Count == 1)
      {
        return;
      }

      for (int i = 1; i < assayTypes.Count; i++)
      {
        var fluids = new HashSet<string>(StringComparer.Ordinal);
        var assayType = assayTypes[i];

        for (int j = 0; j < assayType.FluidComponentDictionary.Count; j++)
        {
          var lightEnd = assayType.FluidComponentDictionary[j];

          // The seen-name set is rebuilt for each assay, so this branch adds a light end only when
          // its full name repeats within that same assay.
          if (!string.IsNullOrEmpty(lightEnd.FullName) && !fluids.Add(lightEnd.FullName))
          {
            this.LightEnds.Add(lightEnd);
          }
          else if (this.LightEnds.Find(b => !string.IsNullOrEmpty(b.Name) && !string.IsNullOrEmpty(lightEnd.Name) && b.Name.Equals(lightEnd.Name, StringComparison.Ordinal)) == null)
          {
            var fluid = this.LightEnds.Find(b => !string.IsNullOrEmpty(b.FullName) && !string.IsNullOrEmpty(lightEnd.FullName) && b.FullName.Equals(lightEnd.FullName, StringComparison.Ordinal));

            if (fluid != null)
            {
              lightEnd.Name = fluid.Name;
            }
            else
            {
              fluid = this.LightEnds.Find(b => !string.IsNullOrEmpty(b.CasNum) && !string.IsNullOrEmpty(lightEnd.CasNum) && b.CasNum.Equals(lightEnd.CasNum, StringComparison.Ordinal));

              if (fluid != null)
              {
                lightEnd.Name = fluid.Name;
              }
              else
              {
                fluid = this.LightEnds.Find(b => !string.IsNullOrEmpty(b.LibraryName) && !string.IsNullOrEmpty(lightEnd.LibraryName) && b.LibraryName.Equals(lightEnd.LibraryName, StringComparison.Ordinal));

                if (fluid != null)
                {
                  lightEnd.Name = fluid.Name;
                }
                else
                {
                  this.LightEnds.Add(lightEnd);
                }
              }
            }
          }
        }
      }
    }

    /// <summary>
    /// Sets the light end data for the blend.
    /// </summary>
    /// <param name="blend">The blend.</param>
    /// <param name="assayTypes">The list of processed assays.</param>
    private void SetLightEndData(IThermoBlendData blend, List<AssayType> assayTypes)
    {
      // index counts every assay, including those without light ends, so it matches both the
      // thermo assay index and the position in AssayData.
      var index = 0;

      var percentages = new List<double>();
      var mwValues = new List<double>();
      var sgValues = new List<double>();
      var tbpValues = new List<double>();
      var componentNames = new List<string>();
      foreach (var assayType in assayTypes)
      {
        if (assayType.FluidComponentDictionary.Any())
        {
          var assayData = this.AssayData[index];

          percentages.Clear();
          mwValues.Clear();
          sgValues.Clear();
          tbpValues.Clear();
          componentNames.Clear();

          var index1 = 0;
          foreach (var item in assayType.FluidComponentDictionary)
          {
            var name = item.Name;

            // The light ends are the first entries of the assay's composition arrays, so index1
            // reads them directly.
            var mw = assayData.MolecularWeightsOfLightEnds[index1];
            var sg = assayData.SpecificGravityOfLightEnds[index1];
            var nbp = assayData.NormalBoilingPointOfLightEnds[index1];

            // The percentage follows the assay's light-ends basis: weight composition for the
            // weight basis, and volume composition otherwise.
            var percent = assayType.LightEndsBasisTypes == LightEndsBasisTypes.Weight ? assayData.WeightComposition[index1] : assayData.VolumeComposition[index1];

            componentNames.Add(name);
            mwValues.Add(mw);
            sgValues.Add(sg);
            tbpValues.Add(nbp);
            percentages.Add(percent);

            ++index1;
          }

          blend.SetBlendAssayLightEndData(index, assayType.FluidComponentDictionary.Count(), componentNames.ToArray(), mwValues.ToArray(), sgValues.ToArray(), tbpValues.ToArray(), percentages.ToArray(), assayType.LightEndsPercentInAssayValue, assayType.LightEndsFractionType, assayType.LightEndsBasisTypes.ToString());
        }
        ++index;
      }
    }

    /// <summary>
    /// Determines whether blend has signature mismatch.
    /// </summary>
    /// <returns><c>true</c> if the blend has signature mismatch; otherwise, <c>false</c>.</returns>
    private bool HasSignatureMismatch()
    {
      // The order of this check matters, because Signature reads CutSetType.Signature. A null cut
      // set type short-circuits before the hash is built. A matching blend signature falls through
      // to the per-assay check: a mismatch is reported only for a valid assay whose stored
      // signature differs from its assay type's current one. A differing blend signature is a
      // mismatch on its own.
      if (this.CutSetType == null ||
          string.Equals(this.CutSetSignature, this.Signature, StringComparison.OrdinalIgnoreCase))
      {
        return this.blendAssays.Any(b => (b.Status && !string.Equals(b.AssaySignature, b.AssayType.Signature, StringComparison.OrdinalIgnoreCase)));
      }

      return true;
    }

    /// <summary>
    /// Collects the configured property values.
    /// </summary>
    private string CollectConfiguredPropertyValues()
    {
      // The pooled builder is returned to the pool by ToStringAndFree, so it must not be used
      // after that call.
      var stringBuilder = new PooledStringBuilder();

      stringBuilder.Builder.Append(this.CutSetType.Signature);
      stringBuilder.Builder.Append(this.BlendBasis);
      this.CollectBlendAssays(ref stringBuilder);

      return stringBuilder.ToStringAndFree();
    }

    /// <summary>
    /// Collects the blend assays.
    /// </summary>
    /// <param name="stringBuilder">The string builder.</param>
    private void CollectBlendAssays(ref PooledStringBuilder stringBuilder)
    {
      // Sorting by SequenceId keeps the hash input independent of dictionary order. A missing
      // assay type adds nothing for its signature, but its ratio is still appended.
      foreach (var blendAssay in this.BlendAssays.OrderBy(item => item.SequenceId))
      {
        stringBuilder.Builder.Append(blendAssay.AssayType?.Signature);
        stringBuilder.Builder.Append(blendAssay.BlendRatio);
      }
    }
    #endregion Methods
  }
}
