using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading.Tasks;
using SimCentral.Server.SimulationBuilding.Interfaces;

namespace SimCentral.Server.FrontEnd.Commands
{
    /// <summary>   A frontend asynchronous Task items. </summary>
    ///
    /// <remarks>   holds all tasks produced by a thread session calling Solve. </remarks>
    public class FfTaskItems 
    { 
        /// <summary>   The asynchronous result tasks. </summary>
        public ConcurrentBag<Task<AnalyzeAndSolveResult>> AnalyzeAndSolveResultTask = new ConcurrentBag<Task<AnalyzeAndSolveResult>>();

        /// <summary>   The asynchronous result tasks. </summary>
        public List<Task> GenericTasks = new List<Task>();

    } 
}
