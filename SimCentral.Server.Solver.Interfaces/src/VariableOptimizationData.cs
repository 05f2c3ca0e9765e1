/*
 * Mutable per-variable optimization record: id, nullable lower and upper bounds, and fixed and
 * active flags.
 */
namespace SimCentral.Server.Solver.Interfaces
{
    public struct VariableOptimizationData
    {
        public int Id;
        public double? LowerBound;
        public double? UpperBound;
        public bool IsActive;
        public bool Fixed;

        /// <summary>
        /// The constructor takes isFixed before isActive, the reverse of the field order, so
        /// positional arguments follow the constructor.
        /// </summary>
        public VariableOptimizationData(int id, double? lowerBound, double? upperBound, bool isFixed, bool isActive)
        {
            this.Id = id;
            this.LowerBound = lowerBound;
            this.UpperBound = upperBound;
            this.IsActive = isActive;
            this.Fixed = isFixed;
        }
    }
}
