namespace SolutionEngine.SolutionEngine {
	/// <summary>Class encapsulating statistics about a simulation's solution.</summary>
	public class SolnStats {
		/// <summary>The number of solves, including the simulation itself and the initialization (if the homotopy solver is not used).</summary>
		public int SolveCount { get; set; }

		/// <summary>The number of homotopy solves that are required when the homotopy solver is used.</summary>
		public int HomotopySolveCount { get; set; }

		/// <summary>The number of iterations performed in the last simulation solve (with the homotopy solution). </summary>
		public int? HomotopyIterationCount { get; set; }
	}
}
