/*
 * MEF-exported metrics provider that reads the current process's handle count and private memory
 * size. It yields each reading as a named MetricDataModel from an async stream.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Diagnostics;

namespace SimCentral.Client.Shell.Debug.Metrics
{
    [Export(typeof(IMetricsProvider))]
    public class ProcessMetricsProvider : IMetricsProvider
    {
        public async IAsyncEnumerable<MetricDataModel> GetMetrics() 
        { 
            // The process object is disposed when enumeration finishes or its enumerator is
            // disposed.
            using var currentProcess = Process.GetCurrentProcess(); 
            
            yield return new MetricDataModel { Name = "Handles", Value = currentProcess.HandleCount };
          
            yield return new MetricDataModel { Name = "PrivateMemory", Value = currentProcess.PrivateMemorySize64 };
        }
    }
}
