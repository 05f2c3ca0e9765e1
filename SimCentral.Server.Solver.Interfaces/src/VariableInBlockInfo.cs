/*
 * Pairs a VariableInBlock result with a block number that defaults to int.MinValue when none is
 * given.
 */
namespace SimCentral.Server.Solver.Interfaces
{
    public readonly struct VariableInBlockInfo
    {
        public readonly int BlockNumber;
        public readonly VariableInBlock Result;

        public VariableInBlockInfo(VariableInBlock result, int blockNumber = int.MinValue)
        {
            this.BlockNumber = blockNumber;
            this.Result = result;
        }
    }
}
