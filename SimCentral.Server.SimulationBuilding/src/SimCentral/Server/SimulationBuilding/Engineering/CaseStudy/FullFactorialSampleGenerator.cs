namespace SimCentral.Server.SimulationBuilding.Engineering.CaseStudy
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using SimCentral.Server.SimulationBuilding.Interfaces;

    /// <summary>
    /// Simple Case Generator Simple Factory class
    /// </summary>
    public class FullFactorialSampleGenerator : ICaseSampleGenerator
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FullFactorialSampleGenerator"/> class.
        /// </summary>
        /// <param name="caseStudy">The case study.</param>
        public FullFactorialSampleGenerator(ICaseStudy caseStudy)
        {
            this.CaseStudy = caseStudy;
        }

        /// <summary>
        /// Gets or sets CaseStudy
        /// </summary>
        public ICaseStudy CaseStudy { get; set; }

        /// <summary>
        /// Generate the cases asynchronous.
        /// </summary>
        /// <param name="stopCancellationToken">The stop cancellation token.</param>
        /// <returns>
        /// Returns a task
        /// </returns>
        public async Task<bool> GenerateCases(CancellationToken stopCancellationToken)
        {
            // Generation runs on the thread pool. ConfigureAwait(false) avoids resuming on the
            // caller's context.
            var retval = await Task.Run(() => { return this.GenerateCasesInternal(stopCancellationToken); }).ConfigureAwait(false);
            return retval;
        }

        /// <summary>
        /// Generates the cases internal from incremental steps.
        /// </summary>
        /// <param name="stopCancellationToken">The stop cancellation token.</param>
        /// <returns>true if it is sucessfully generated</returns>
        private bool GenerateCasesInternal(CancellationToken stopCancellationToken)
        {
            // Only manipulated entries take part, in SequenceId order, and the first one is the
            // outer loop.
            var varList = this.CaseStudy.VariableParameters.Where(m => m.IsManipulated).OrderBy(a => a.SequenceId).ToList();

            if (varList.Count < 1)
            {
                // With no manipulated entries there is nothing to generate, which still counts as
                // success.
                return true;
            }

            var firstVariable = new List<ICaseStudyVariableParameterData>();
            firstVariable.Add(varList[0]);

            var minimum = firstVariable[0].Minimum;

            // Only one or two manipulated entries produce cases. With three or more, nothing is
            // added, but true is still returned.
            switch (varList.Count)
            {
                case 1:
                    {
                        // The bounds are inclusive, so Steps 4 gives 5 samples. A null Steps value
                        // makes the comparison false and yields no samples.
                        for (var s1Steps = 0; s1Steps <= firstVariable[0].Steps && !stopCancellationToken.IsCancellationRequested; s1Steps++)
                        {
                            this.AddVarParamValues(new Dictionary<IReference, double?> { { firstVariable[0], minimum } });
                            // Values are accumulated by repeated addition, so floating rounding
                            // can make the last value drift slightly from Maximum.
                            minimum = minimum + firstVariable[0].Stride;
                        }

                        break;
                    }

                case 2:
                    {
                        var secVariable = varList[1];

                        for (var s1Steps = 0; s1Steps <= firstVariable[0].Steps && !stopCancellationToken.IsCancellationRequested; s1Steps++)
                        {
                            // The inner value restarts at the second entry's minimum for each
                            // outer value, giving (Steps1+1)*(Steps2+1) cases.
                            var s2Min = secVariable.Minimum;

                            for (var s2Steps = 0; s2Steps <= varList[1].Steps && !stopCancellationToken.IsCancellationRequested; s2Steps++)
                            {
                                this.AddVarParamValues(new Dictionary<IReference, double?> { { firstVariable[0], minimum }, { secVariable, s2Min } });
                                s2Min = s2Min + secVariable.Stride;
                            }

                            minimum = minimum + firstVariable[0].Stride;
                        }

                        break;
                    }
            }

            // A cancellation leaves the cases added so far in place and returns false.
            return !stopCancellationToken.IsCancellationRequested;
        }

        /// <summary>
        /// Adds the variable parameter values.
        /// </summary>
        /// <param name="dictionary">The dictionary.</param>
        private void AddVarParamValues(Dictionary<IReference, double?> dictionary)
        {
            // Each call adds a new sample row to the case study before filling in its values.
            this.CaseStudy.AddCaseStudySampleData().AddManipulatedVarParamValues(dictionary);
        }
    }
}
