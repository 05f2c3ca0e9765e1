/*
 * Exports a part under the "SimCentralFeature" contract with FeatureId as metadata; MefBootstrap
 * keeps that part only when this id is among the enabled features.
 */
namespace Ixvoto.Utilities.DependencyContainer
{
    #region using System, ...

    using System;
    using System.ComponentModel.Composition;

    #endregion

    /// <summary>
    /// Used to describe a part feature
    /// </summary>
    [MetadataAttribute]
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method, AllowMultiple = false)]
    public sealed class SimCentralFeature : ExportAttribute
    {
        #region Constructors

        public SimCentralFeature(string featureId)
            : base("SimCentralFeature")
        {
            this.FeatureId = featureId;
        }

        #endregion

        public string FeatureId { get; private set; }
    }
}
