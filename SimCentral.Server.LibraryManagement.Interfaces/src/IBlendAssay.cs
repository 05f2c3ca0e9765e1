using SimCentral.Server.Shared;

namespace SimCentral.Server.LibraryManagement.Interfaces
{
    /// <summary>
    /// One entry of a blend, pairing an assay with the ratio in which it is blended.
    /// </summary>
    public interface IBlendAssay : IBaseBlendAssay
    {
        /// <summary>
        /// Assay Signature.
        /// </summary>
        string AssaySignature { get; set; }

        /// <summary>
        /// Ratio of Blend to be used.
        /// </summary>
        double BlendRatio { get; set; }

        /// <summary>
        /// AssayType to which the BlendAssay is associated.
        /// </summary>
        IAssayType AssayType { get;}
        /// <summary>
        /// Settable resolver for the associated assay type.
        /// </summary>
        IAssayTypeProvider AssayTypeProvider { get; set; }
        /// <summary>
        /// String form of the assay type used for serialization, like CutSetTypeStr.
        /// </summary>
        string AssayTypeStr { get; set; }

        /// <summary>
        /// Status of the object. If true then it is processed else it has some invalid configuration.
        /// </summary>
        bool Status { get; }
        /// <summary>
        /// Tooltip for Status.
        /// </summary>
        string StatusTooltip { get; }
    }
}
