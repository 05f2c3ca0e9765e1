namespace SimCentral.Client.DataServices.DataModel.SimulationExtensions
{
    using System.Runtime.CompilerServices;
    using SimCentral.Client.DataServices.Interfaces;

    /// <summary>Whether the next undo/redo balloon of a simulation may be left unshown.</summary>
    public class UndoRedoBalloonInfo
    {
        public bool CanSuppressShowingUndoBalloonMessage { get; set; }
    }

    /// <summary>Keeps one <see cref="UndoRedoBalloonInfo"/> per simulation.</summary>
    public static class UndoRedoBalloonMessageHelper
    {
        private static readonly ConditionalWeakTable<ISimulation, UndoRedoBalloonInfo> Infos = new ConditionalWeakTable<ISimulation, UndoRedoBalloonInfo>();

        public static UndoRedoBalloonInfo GetUndoRedoBalloonInfo(this ISimulation simulation) => Infos.GetValue(simulation, s => new UndoRedoBalloonInfo());
    }
}
