namespace NewCode
{
    using SimCentral.Server.LibraryManagement.Interfaces;
    using SimCentral.Server.Shared;

    /// <summary>
    /// A library type that a model of the simulation refers to was deleted: the referring parameter
    /// (or, for a model type, the submodel) takes the deletion in (SimManager's propagation).
    /// </summary>
    public partial class Simulation
    {
        public void UpdateDeleteCurveType(long modelInstanceId, short parameterIndex)
        {
            this.UpdateDeletedTypeReference(modelInstanceId, parameterIndex);
        }

        public void UpdateDeleteFluidType(long modelInstanceId, short parameterIndex)
        {
            this.UpdateDeletedTypeReference(modelInstanceId, parameterIndex);
        }

        public void UpdateDeleteModelType(long modelInstanceId, short parameterIndex)
        {
            if (this.TryGetValueFromHandle(modelInstanceId, out ISimObject instance) && instance is ModelKernel modelKernel)
            {
                modelKernel.UpdateDeleteModelType(this);
            }
        }

        /// <summary>The parameter looks its type up again, and reports it missing.</summary>
        private void UpdateDeletedTypeReference(long modelInstanceId, short parameterIndex)
        {
            if (this.TryGetValueFromHandle(modelInstanceId, out ISimObject instance) && instance is ModelKernel modelKernel)
            {
                ((AbstractParameter)modelKernel.Parameters[parameterIndex]).UpdateReference(modelKernel, this, 0, false, null, SimulationReferenceSupport.PropagationReason.ObjectDeleted);
            }
        }
    }
}
