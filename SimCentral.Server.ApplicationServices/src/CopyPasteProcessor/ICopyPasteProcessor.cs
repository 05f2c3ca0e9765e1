using System.Collections.Generic;
using System.Threading.Tasks;
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Server.SimulationBuilding.Interfaces;

namespace SimCentral.Server.ApplicationServices.CopyPasteProcessor
{
    /// <summary>
    /// The formats pasted data comes in.
    /// </summary>
    public enum PasteFormat
    {
        CSV
    }

    /// <summary>
    /// What is copied or pasted: the selected objects, the pasted values and the copy options (CopyPasteData).
    /// </summary>
    public interface ICopyPasteData
    {
        string SelectedSimObjectNames { get; set; }

        IReadOnlyDictionary<PasteFormat, string> PastedValues { get; set; }

        bool CopyValuesOnly { get; set; }

        string[] ExtraFields { get; set; }
    }

    /// <summary>
    /// A MEF part that copies and pastes the grid of one type (CopyPasteProcessor).
    /// </summary>
    public interface ICopyPasteProcessor
    {
        string ProcessorType { get; }

        void Initialize(UnitOfWorkMsg work);

        ICopyPasteData ParseUnitOfWork(UnitOfWorkMsg work);

        KeyValuePair<string, string> ProcessCopy(ICopyPasteData copyData);

        Task<AnalyzeAndSolveResult> ProcessPaste(ICopyPasteData pasteData);
    }

    /// <summary>
    /// Hands a copy or paste unit of work to the processor of its grid type (CopyPasteManager).
    /// </summary>
    public interface ICopyPasteManager
    {
        Dictionary<string, string> GetCopiedData(UnitOfWorkMsg work);

        Task<AnalyzeAndSolveResult> PasteData(UnitOfWorkMsg work, ISimulationInternal simulation);
    }
}
