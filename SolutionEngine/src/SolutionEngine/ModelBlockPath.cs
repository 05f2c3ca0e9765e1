namespace SolutionEngine.SolutionEngine
{
	using System.Collections.Generic;
	using Ixvoto.Math;
	using SimCentral.Server.Solver.Interfaces;
	using Ixvoto.Utilities;
	using System.Text;
	using System.Globalization;
	using System;
	using Ixvoto.Utilities.Logging;
	using System.Linq;

	/// <summary>Utilities to find and report subreports and paths through the large-scale solver</summary>
	public static class ModelBlockPath
	{
		/// <summary>Gets the block path from the live <see cref="IModelBlockCollection"/> instead of from a dump file.</summary>
		internal static List<int> GetBlockPath(IModelBlockCollection blocks, int blockPathTargetGlobal, BlockPathOption blockPathOption)
		{
			// The requested id is a global block Id, while the graph walks below work on the local
			// list index. Everything after this line uses the local index.
			int nodeIdLocal = blocks.Blocks.FindIndex(m => m.Id == blockPathTargetGlobal);
			if (nodeIdLocal < 0)
			{
				// If we don't find it then the Global Id is wrong or it's not in this model.
				LogUtilities.WriteLine(LogLevel.Diagnostic, string.Format("ERROR: GetBlockPath: Could not find a block with requested ID = {0}. Report not generated", blockPathTargetGlobal));
				return new List<int>();
			}

			// Edges are reversed so that walking the transpose from the target reaches the blocks
			// it depends on, which are its predecessors.
			IReadOnlyList<int>[] sparsityPatternTranspose = BasicGraph.Transpose(blocks.BlockSparsityPattern);

			switch (blockPathOption)
			{
				case BlockPathOption.ShowPredecessors:
					// Show predecessors
					return BasicGraph.GetBlockPathFromBlock(nodeIdLocal, sparsityPatternTranspose, blocks.AlreadyVisitedBlocks).OrderByDescending(a => a).ToList();

				case BlockPathOption.ShowSuccessors:
					// Show successors
					return blocks.GetDependentBlocksFromBlock(nodeIdLocal).OrderByDescending(a => a).ToList();

				case BlockPathOption.ShowPredecessorsAndSuccessors:
					// Show predecessors and successors
					var dependentBlocks = new List<int>(BasicGraph.GetBlockPathFromBlock(nodeIdLocal, sparsityPatternTranspose, blocks.AlreadyVisitedBlocks));
					IReadOnlyList<int> successors = blocks.GetDependentBlocksFromBlock(nodeIdLocal);
					dependentBlocks.AddRange(successors);
					// The target block can come back from both walks, so duplicates are removed.
					// The list is sorted in descending local index order, and that order is kept
					// in the report rows.
					return dependentBlocks.Distinct().OrderByDescending(a => a).ToList();

				default:
					return new List<int>();
			}
		}

		/// <summary>Calculates the node data list.</summary>
		/// <param name="NodeIds">List of NodeIds, also known as NodeIdLocals</param>
		/// <param name="modelBlocks">The model blocks.</param>
		/// <param name="GetIterationsFromNode">A function that returns the number of iterations a block solver took during its last solve.</param>
		/// <returns><see cref="List{NodeData}"/>.</returns>
		public static List<NodeData> CalculateNodeDataList(IEnumerable<int> NodeIds, IReadOnlyList<IModelBlock> modelBlocks, Func<int, int> GetIterationsFromNode)
		{
			var nodeDataList = new List<NodeData>();

			// Create the node data list
			foreach (int nodeIdLocal in NodeIds)
			{
				IModelBlock block = modelBlocks[nodeIdLocal];
				NodeData nodeData = new NodeData
				{
					NodeIdGlobal = block.Id,
					NodeIdLocal = nodeIdLocal
				};

				try
				{
					// A null callback records zero iterations. If the callback throws, the error
					// is logged, Iterations keeps its default, and the node is still reported.
					nodeData.Iterations = GetIterationsFromNode != null ? GetIterationsFromNode(nodeIdLocal) : 0;
				}
				catch (Exception)
				{
					LogUtilities.WriteLine(string.Format("**** Exception: GetIterationsFromNode() for block.Id = {0}).  nodeIdLocal = {1}", block.Id, nodeIdLocal));
				}

				// The variable and equation are only filled in for 1x1 blocks, where exactly one
				// of each exists. Larger blocks leave these fields unset.
				if (block.EquationCount == 1)
				{
					int varNum = block.AssignedVariables[0];
					nodeData.VarName1x1 = block.GetVariableName(varNum);

					int eqnNum = block.Equations[0];
					try
					{
						nodeData.Equation1x1 = block.GetEquationFormula(eqnNum);
					}
					catch (Exception)
					{
						nodeData.Equation1x1 = string.Format("Exception: Could not find eqn formula for block {0}", block.Id);
						LogUtilities.WriteLine(string.Format("     Exception caught while finding eqnFormula for block {0}.  Continuing on", block.Id));
					}
				}

				nodeData.EqnCount = block.EquationCount;
				nodeData.Url = "URL Not implemented yet";

				try
				{
					nodeData.ExternalEquationSets = block.GetParentIds();
				}

				catch (Exception)
				{
					// This adds to whatever list the NodeData already holds. The node stays in the
					// list with a placeholder entry instead of aborting the whole report.
					nodeData.ExternalEquationSets.Add("EES NotFound. FixMe");
					LogUtilities.WriteLine(string.Format("Exception trying to get Parents for block {0}", block.Id));
				}

				nodeDataList.Add(nodeData);
			}

			// Every node records the largest equation count in the list. For example, sizes 1, 4
			// and 2 give 4 on each node. An empty list skips this step, because Max would throw on
			// no elements.
			if (nodeDataList.Count > 0)
			{
				int maxNodeSize = nodeDataList.Select(n => n.EqnCount).Max();
				foreach (NodeData nodeData in nodeDataList)
				{
					nodeData.LargestBlockSize = maxNodeSize;
				}
			}

			return nodeDataList;
		}

		/// <summary>Generates a report on the path to the given block of Global Id target block</summary>
		/// <param name="blocks">The model blocks.</param>
		/// <param name="nodeDataList">The node data list.</param>
		/// <param name="targetBlock">The target block.</param>
		/// <param name="generateGraphMLReport">Output GraphML format for viewing in XML viewing utility such as yWorks</param>
		/// <param name="filter">If it's <see cref="BlockPathOption.ShowPredecessors"/>, indicates to report how we got to the target block.
		/// If it's <see cref="BlockPathOption.ShowSuccessors"/>, indicates to report on what it affects.
		/// If it's <see cref="BlockPathOption.ShowPredecessorsAndSuccessors"/>, reports both.
		/// </param>
		/// <returns>The text report of the block path.</returns>
		public static string BlockPathReport(IModelBlockCollection blocks, List<NodeData> nodeDataList, int targetBlock, bool generateGraphMLReport, BlockPathOption filter)
		{
			// Find the target BlockId.
			BlockId targetNodeId = null;
			foreach (NodeData d in nodeDataList)
			{
				IModelBlock b = blocks[d.NodeIdLocal];
				// Setting the flag on every node also clears a stale flag left from an earlier
				// report. If no node matches, targetNodeId stays null and the text report comes
				// back empty.
				d.IsTargetNode = b.BlockId.Id == targetBlock;
				if (d.IsTargetNode)
				{
					targetNodeId = b.BlockId;
				}

				d.IsSolveSkipped = b.SolvedState == SolvedStatus.NotApplicable;
				d.SolverMessage = b.SolverMessage;
				d.IsSolved = b.SolvedState == SolvedStatus.Solved;
				d.IterationHistory = b.IterationHistorySummary("Iteration history for block with Global Id " + b.Id);
			}

			string result = MakeBlockPathReport(blocks, targetNodeId, nodeDataList, filter);

			if (generateGraphMLReport)
			{
				// Generate GraphML for DirectedGraphViewer
				IReadOnlyList<int>[] sparsityPatternTranspose = BasicGraph.Transpose(blocks.BlockSparsityPattern);
				GraphMLTools.ToGraphML(nodeDataList, sparsityPatternTranspose, true);
			}

			return result;
		}

		/// <summary>Make a Block Path text report.</summary>
		/// <param name="blocks">The model blocks.</param>
		/// <param name="startingBlockId">The target block.</param>
		/// <param name="nodeDataList">The node data list.</param>
		/// <param name="filter">If it's <see cref="BlockPathOption.ShowPredecessors"/>, indicates to report how we got to the target block.
		/// If it's <see cref="BlockPathOption.ShowSuccessors"/>, indicates to report on what it affects.
		/// If it's <see cref="BlockPathOption.ShowPredecessorsAndSuccessors"/>, reports both.
		/// </param>
		/// <returns>The block path.</returns>
		public static string MakeBlockPathReport(IReadOnlyList<IModelBlock> blocks, BlockId startingBlockId, List<NodeData> nodeDataList, BlockPathOption filter)
		{
			// A missing target block yields an empty report rather than an exception.
			if (blocks == null || startingBlockId == null || nodeDataList == null)
			{
				return string.Empty;
			}

			PooledStringBuilder pooledStringBuilder = new PooledStringBuilder();
			StringBuilder sb = pooledStringBuilder.Builder;
			sb.AppendLine(CultureInfo.InvariantCulture, $"BlockPath report: {filter} of block with Global Id {startingBlockId}");
			int index = 0;
			sb.AppendLine("{0,5} {1,7} {2,7} ({3,5})".FormatWith("#", "Local", "Global", "Size"));
			foreach (NodeData d in nodeDataList)
			{
				int nodeIdLocal = d.NodeIdLocal;
				IModelBlock block = blocks[nodeIdLocal];
				string calculatedByEquation = d.EESSummary;

				if (d.EqnCount == 1)
				{
					string varName1x1 = block.GetVariableName(block.AssignedVariables[0]);
					// If the node has no external equation set summary, the row shows the variable
					// and its formula. Otherwise it shows the summary followed by the variable.
					if (calculatedByEquation.Length == 0)
					{
						string eqnFormula = d.Equation1x1;
						calculatedByEquation = varName1x1 + "  is calculated by equation " + eqnFormula;
					}
					else
					{
						calculatedByEquation += "   " + varName1x1 + " is calculated";
					}
				}

				// The row number counts rows from zero in list order. It is separate from the
				// local and global block ids.
				sb.AppendLine(CultureInfo.InvariantCulture,
					$"{index,5} {d.NodeIdLocal,7} {d.NodeIdGlobal,7} ({d.EqnCount,5})   {calculatedByEquation}");
				index++;
			}

			string report = pooledStringBuilder.ToStringAndFree();
			LogUtilities.WriteLine(LogLevel.Diagnostic, report);
			return report;
		}

		/// <summary>Makes the block path report selected by the solver diagnostic settings.</summary>
		/// <param name="blocks">The model blocks.</param>
		/// <param name="isSolved">Was the solve successful?</param>
		/// <param name="GetIterationsFromNode">A function that returns the number of iterations a block solver took during its last solve.</param>
		/// <param name="lastFailedBlockId">The block that failed last, if any.</param>
		/// <returns>The report, or an empty string if none is requested.</returns>
		public static string MakeBlockPathContextReport(IModelBlockCollection blocks, bool isSolved, Func<int, int> GetIterationsFromNode = null, BlockId lastFailedBlockId = null)
		{
			if (blocks.IsNullOrEmpty())
			{
				return string.Empty;
			}

			int option = GetDiagSetting(blocks, "BlockPathContextReportOption", 0);
			if (option == 0)
			{
				return string.Empty;
			}

			// A negative option value asks for a GraphML file as well as the text report. Zero has
			// already returned, so any nonzero value gives a text report.
			bool generateGraphMLReport = option < 0;

			// Optional Global Id of the block to be displayed
			int blockId = GetDiagSetting(blocks, "ShowBlockWithId", 0);

			// Optional Id of Parent block, if block to be displayed is internal to torn block
			int parentId = GetDiagSetting(blocks, "ShowBlockWithParentId", -1);

			IModelBlockCollection solver = blocks;
			bool blockWithParentIdSearch = false;
			// A negative value means "ShowBlockWithParentId" was not set. A non-negative value
			// points the search inside that torn block.
			if (parentId >= 0)
			{
				// Find block with ParentId
				int parentIndex = blocks.Blocks.FindIndex(m => m.Id == parentId);
				if (parentIndex == -1)
				{
					// If we don't find it then the Global Id is wrong or it's not in this model.
					LogUtilities.WriteLine(LogLevel.Diagnostic, $"MakeBlockPathContextReport:  Block {parentId}  not found in blocks");
					return string.Empty;
				}

				IModelBlock block = blocks[parentIndex];
				// Only torn blocks carry an inner solvable collection to search, so any other
				// block ends the report.
				if (!block.IsBlockTorn)
				{
					LogUtilities.WriteLine(LogLevel.Diagnostic, $"MakeBlockPathContextReport:  Block {parentId} is not torn");
					return string.Empty;
				}

				{
					blockWithParentIdSearch = true;
					// From here on, paths, node data and the report all use the torn block's inner
					// solvable collection instead of the top-level blocks.
					solver = block.AnalyzerResults.Solvable;
				}
			}

			// Set default filter.  If Success, do both successors (parents) and predecessors (children).
			// If fail, do only predecessors (children)
			BlockPathOption filter = BlockPathOption.ShowPredecessorsAndSuccessors;

			// After a failed solve the setting "ShowBlockWithId" is ignored and the failed block
			// is reported. Only its predecessors are shown, whatever filter the option asks for.
			if (!isSolved && lastFailedBlockId != null)
			{
				blockId = lastFailedBlockId.Id;
				filter = BlockPathOption.ShowPredecessors;
			}
			else
			{
				// This lookup searches the collection the report uses, which is the inner solvable
				// collection when a parent id has switched the report to a torn block.
				if (solver.Blocks.FindIndex(m => m.Id == blockId) == -1)
				{
					// If we don't find it then the Global Id is wrong or it's not in this model.
					LogUtilities.WriteLine(LogLevel.Diagnostic, $"MakeBlockPathContextReport:  Block {blockId}  not found in blocks");
					return string.Empty;
				}

				// Inside a torn block an id of zero is accepted. At top level zero also means the
				// setting is unset, so it is rejected.
				if (blockWithParentIdSearch)
				{
					if (blockId < 0)
					{
						return string.Empty;
					}
				}
				else
				{
					if (blockId <= 0)
					{
						return string.Empty;
					}
				}

				// The sign of the option only selects the GraphML output, so -2 and 2 both give
				// predecessors only. Values whose magnitude is not 1, 2 or 3 keep the default of
				// both directions.
				switch (Math.Abs(option))
				{
					case 1: filter = BlockPathOption.ShowPredecessorsAndSuccessors; break;
					case 2: filter = BlockPathOption.ShowPredecessors; break;
					case 3: filter = BlockPathOption.ShowSuccessors; break;
				}
			}

			List<NodeData> nodeDataList = CalculateNodeDataList(GetBlockPath(solver, blockId, filter), solver, GetIterationsFromNode);
			string diagnostics = BlockPathReport(solver, nodeDataList, blockId, generateGraphMLReport, filter);
			return diagnostics;
		}

		/// <summary>Gets the diag setting.</summary>
		/// <param name="blocks">The model blocks.</param>
		/// <param name="name">The name of the item.</param>
		/// <param name="returnIfNotFound">The value to return if the setting is not found.</param>
		/// <returns>The setting, or <paramref name="returnIfNotFound"/>.</returns>
		public static int GetDiagSetting(IReadOnlyList<IModelBlock> blocks, string name, int returnIfNotFound)
		{
			if (blocks.IsNullOrEmpty())
			{
				return returnIfNotFound;
			}

			// Diagnostic settings are read from the first block only.
			IModelNameTable md = blocks[0];
			if (md == null)
			{
				return returnIfNotFound;
			}

			// int.MaxValue marks a missing attribute, so that value can never be stored as a real
			// setting.
			int value = md.GetSolverDiagnosticAttributeInt(name);
			return value == int.MaxValue ? returnIfNotFound : value;
		}
	}
}
