using SimCentral.Server.Shared;

namespace NewCode
{
    public partial class Simulation
    {
        /// <summary>
        /// The flowsheet a flowsheet's own model kernel stands for, else the object itself
        /// (the application services look a parameter's owner up this way).
        /// </summary>
        public static ISimObject GetFlowsheetIfModelIsFlowsheetModelKernel(ISimObject model)
        {
            return model is ModelKernel modelKernel && modelKernel.Owner is Flowsheet flowsheet ? flowsheet : model;
        }
    }
}
