using System;
using SimSci.SimCentral.Interfaces;

using Severity = SimSci.SimCentral.Interfaces.Severity;

namespace SimCentral.Server.Engineering.PipeTable.Rev1
{
    /// <summary>
    /// An EquationSetType for PipeTableExternalEquationSet
    /// </summary>
    public sealed class PipeTableEquationSetType : IExternalEquationSetType
    {
        #region Private Fields

        private readonly PipeData pipeData;

        private string errorMsg;

        #endregion

        #region Constructor, Destructor

        /// <summary>
        /// Constructs a new instance of PipeTableEquationSetType.
        /// </summary>
        /// <param name="standard">Pipe standard: NPS, DN, DIN, GOST, JIS A or JIS B.</param>
        public PipeTableEquationSetType(string standard)
        {
            pipeData = GetPipeDataForStandard(standard);
            // A load error is kept rather than thrown; Main reports it through
            // GetErrorInformation.
            errorMsg = pipeData.errorMsg;
        }

        /// <summary>
        /// Override of Dispose for clean up.
        /// </summary>
        public void Dispose()
        {
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Creates Pipe ESV
        /// </summary>
        /// <param name="externalName"></param>
        /// <param name="equationSet"></param>
        /// <returns></returns>
        public Severity CreateEquationSet(string externalName, out IExternalEquationSet equationSet)
        {
            // Every equation set shares this one PipeData instance.
            equationSet = new PipeTableExternalEquationSet(pipeData);

            return Severity.Ok;
        }

        /// <summary>
        /// Returns any error messages coming from the Equation Set type.
        /// </summary>
        /// <param name="errorDescription">Error description text.</param>
        public Severity GetErrorInformation(out string errorDescription)
        {
            errorDescription = !string.IsNullOrEmpty(errorMsg) ? errorMsg : string.Empty;

            return string.IsNullOrEmpty(errorDescription) ? Severity.Ok : Severity.Error;
        }

        public Severity GetPropertyValues(string name, double[] values)
        {
            throw new NotImplementedException();
        }

        #endregion

        #region Private Methods

        private static PipeData GetPipeDataForStandard(string standard)
        {
            PipeData pipeData;

            // Matching is exact and case-sensitive; null or any unknown text loads the NPS table.
            switch (standard)
            {
                case "DIN":
                    pipeData = new PipeData(Resources.PipeData_DIN, "DIN");
                    break;
                case "GOST":
                    pipeData = new PipeData(Resources.PipeData_GOST, "GOST");
                    break;
                case "JIS A":
                    pipeData = new PipeData(Resources.PipeData_JISA, "JIS A");
                    break;
                case "JIS B":
                    pipeData = new PipeData(Resources.PipeData_JISB, "JIS B");
                    break;
                case "DN":
                    pipeData = new PipeData(Resources.PipeData_DN, "DN");
                    break;
                default:
                    // NPS
                    pipeData = new PipeData(Resources.PipeData_NPS, "NPS");
                    break;
            }

            return pipeData;
        }

        #endregion
    }
}
