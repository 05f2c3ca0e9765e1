namespace SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V1.Contracts
{
    using System;
    using System.CodeDom.Compiler;
    using System.Xml.Serialization;

    /// <summary>
    /// Browse operation status.
    /// </summary>
    [SerializableAttribute()]
    [GeneratedCodeAttribute("System.Xml", "4.0.30319.18053")]
    [XmlTypeAttribute(Namespace = "http://ArchestrAServices.Contract")]
    [XmlRootAttribute(Namespace = "http://ArchestrAServices.Contract", IsNullable = false)]
    public enum IBrowseStatus
    {
        /// <summary>
        /// Indicates browse operation status is OK
        /// </summary>
        OK,
        /// <summary>
        /// Indicates browse opertaion status is IncorrectClientToken
        /// </summary>
        IncorrectClientToken,
        /// <summary>
        /// Indicates the client session has already been terminated between calls
        /// </summary>
        ClientSessionNotCreated,
        /// <summary>
        /// Indicates browse operation status is InvalidUser/ReadOnlyUser
        /// </summary>
        InvalidUsernameOrPassword,
        /// <summary>
        /// Indicates browse operation status is InvalidUserCert
        /// </summary>
        InvalidUserCert,
        /// <summary>
        /// Indicates browse operation status is CannotFindGR
        /// </summary>
        CannotFindGR,
        /// <summary>
        /// Indicates browse operation status is CatchedException
        /// </summary>
        CatchedException,
        /// <summary>
        /// Indicates browse operation status is InvalidContinuationPoint
        /// </summary>
        InvalidContinuationPoint,
        /// <summary>
        /// Indicates browse operation status is CannotGetResult
        /// </summary>
        CannotGetResult,
        /// <summary>
        /// Indicates browse opertaion status is UnKnown
        /// </summary>
        UnKnown
    }
}
