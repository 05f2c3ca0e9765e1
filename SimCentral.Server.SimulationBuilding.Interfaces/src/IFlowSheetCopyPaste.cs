using System.Collections.Generic;
using SimCentral.Server.Shared;

namespace SimCentral.Server.SimulationBuilding.Interfaces
{
    /// <summary>
    /// Flowsheet copy/paste API.
    /// </summary>
    public interface IFlowSheetCopyPaste
    {
        /// <summary>
        /// Paste into <see cref="IFlowsheet"/> or <see cref="IDynamicConfigurationBuilder"/> with the given paste source and position.
        /// </summary>
        /// <param name="sessionId">session Id</param>
        /// <param name="pasteSource">The paste source to paste into the destination.</param>
        /// <param name="position">The position.</param>
        /// <param name="isPartialPaste">check if cut operation of selected partial model objects from one flowsheet to other flowsheet</param>
        /// <returns><see cref="IReadOnlyList{ISimObject}"/> that was pasted into the destination <see cref="IFlowsheet"/>.</returns>
        IReadOnlyList<ISimObject> Paste(
            int sessionId,
            string pasteSource,
            GraphicalProperties position,
            bool isPartialPaste = false);
    }
}
