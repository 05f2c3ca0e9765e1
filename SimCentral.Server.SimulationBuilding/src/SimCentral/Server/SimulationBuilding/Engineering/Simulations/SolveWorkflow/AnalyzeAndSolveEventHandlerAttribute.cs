/*
 * Marks a class as a MEF export under the IAnalyzeAndSolveEventHandler contract. Through
 * MetadataAttribute, its Order and CanAbort values are published as export metadata, so importers
 * can read them without creating the handler.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Composition;

namespace SimCentral.Server.SimulationBuilding.Engineering.Simulations.SolveWorkflow
{
    /// <summary>
    /// A metadata based attribute for exporting a <see cref="ISimulationManager.AnalyzeAndSolve"/> event handler.
    /// </summary>
    [MetadataAttribute]
    [AttributeUsage(
        validOn: AttributeTargets.Class,
        AllowMultiple = false)]
    [ImmutableObject(true)]
    public sealed class AnalyzeAndSolveEventHandlerAttribute : ExportAttribute, IAnalyzeAndSolveEventHandlerMetadata
    {
        /// <summary>
        /// The base constructor fixes the export contract, so a decorated class is registered as
        /// IAnalyzeAndSolveEventHandler whatever its own type is. When canAbort is omitted, it is
        /// false.
        /// </summary>
        public AnalyzeAndSolveEventHandlerAttribute(int order, bool canAbort = false) : base(
            typeof (IAnalyzeAndSolveEventHandler))
        {
            this.Order = order;
            this.CanAbort = canAbort;
        }

        /// <inheritdoc />
        public int Order { get; }
        /// <inheritdoc />
        public bool CanAbort { get; }
    }
}
