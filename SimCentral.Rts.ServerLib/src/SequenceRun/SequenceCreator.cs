using System.Composition;
using SimCentral.Rts.Shared.Logging;

namespace SimCentral.Rts.ServerLib.SequenceRun
{
  [Export(typeof(ISequenceCreator))]
  [Shared]
  [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
  [System.CodeDom.Compiler.GeneratedCode("Auto-generated code", "0.0.0.0")]
  public class SequenceCreator : ISequenceCreator
  {
    private readonly ExportFactory<ISequence> sequenceFactory;

    [ImportingConstructor]
    public SequenceCreator(ExportFactory<ISequence> sequenceFactory)
    {
      this.sequenceFactory = sequenceFactory;
    }

    public Export<ISequence> CreateSequence(ScriptHostConnectionManager.ScriptHostConnection shConn, string sequenceName,
      string histTimestamp, ISequenceProgressUpdate sequenceProgressUpdate)
    {
      Export<ISequence> exportedSequence = sequenceFactory.CreateExport();
      exportedSequence.Value.Initialize(shConn, sequenceName, histTimestamp, sequenceProgressUpdate);
      return exportedSequence;
    }
  }
}
