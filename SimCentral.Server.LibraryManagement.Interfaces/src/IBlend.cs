using System;
using System.Collections.Generic;
using SimCentral.Server.Shared;

namespace SimCentral.Server.LibraryManagement.Interfaces
{
    /// <summary>
    /// A blend combines several assays by ratio and, once processed, exposes the arrays for the
    /// resulting pseudo components.
    /// </summary>
    public interface IBlend : IBaseBlendAssay
    {
        /// <summary>
        /// Signature of the cut set this blend uses.
        /// </summary>
        string CutSetSignature { get; set; }
        /// <summary>
        /// Status of the object. If true then it is processed else it has some invalid configuration.
        /// </summary>
        bool Status { get; }
        /// <summary>
        /// Tooltip for Status.
        /// </summary>
        string StatusTooltip { get; }
        /// <summary>
        /// True if any assay is editted after last Process Blend.
        /// </summary>
        bool IsMismatchWithLastBlendProcess { get; }

        /// <summary>
        /// Identity of the blend. It is read-only, unlike CutSetSignature.
        /// </summary>
        string Signature { get; }

        /// <summary>
        /// Basis on which the blend ratios are applied, kept as a string.
        /// </summary>
        string BlendBasis { get; set; }

        ICutSetType CutSetType { get; }

        ICutSetTypeProvider CutSetTypeProvider { get; set; }

        /// <summary>
        /// Cutset Type String property used by BOSS to serialize and deserialize.
        /// </summary>
        string CutSetTypeStr { get; set; }
        /// <summary>
        /// Name prefix for the generated pseudo components.
        /// </summary>
        string Prefix { get; }

        List<IFluidComponent> LightEnds { get; set; }

        /// <summary>
        /// Add and remove entries through AddBlendAssay and RemoveBlendAssay, not by changing this
        /// dictionary.
        /// </summary>
        ILmReadOnlySimObjectDictionary<IBlendAssay> BlendAssays { get; }

        List<AssayProcessedData> AssayData { get; set; }

        IBlendAssay AddBlendAssay();
        void RemoveBlendAssay(IBlendAssay blendAssay);
        /// <summary>
        /// Rebuilds the result arrays from the blend assays. The return value reports success;
        /// failure details are in BlendProcessingError.
        /// </summary>
        bool ProcessBlend();

        /// <summary>
        /// The pseudo component arrays from Pseudos through VolumeCompositions come from one blend
        /// process, so an index is expected to refer to the same pseudo component in every array.
        /// </summary>
        string[] Pseudos { get; }
        double[] MWs { get; }
        double[] SPGRs { get; }
        double[] NBPs { get; }
        double[] MolarComposition { get; }

        double[] WeightCompositions { get; }
        double[] VolumeCompositions { get; }

        string BlendProcessingError { get; }

        /// <summary>
        /// Settable so the processing step can raise or clear the flag.
        /// </summary>
        bool HasProcessingError { get; set; }
    }
}
