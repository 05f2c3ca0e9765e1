namespace SimCentral.Client.Shared.ExtensibilityPoints
{
    using System;
    using System.ComponentModel.Composition;

    /// <summary>
    /// Exports a part whose commands (marked with <see cref="Helpers.CommandInformationAttribute"/>,
    /// group "Library") are added to the library view's context menu, under the contract
    /// <see cref="ContractName"/>.
    /// </summary>
    [MetadataAttribute]
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public sealed class LibraryViewExtensionAttribute : ExportAttribute
    {
        public const string ContractName = "LibraryViewExtension";

        public LibraryViewExtensionAttribute()
            : base(ContractName, typeof(object))
        {
        }
    }
}
