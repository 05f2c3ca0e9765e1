/*
 * Describes the holdup model once for all its equation sets. That description covers the nine
 * variable names with index constants, the three equations and their descriptions, an incidence
 * matrix and the inputs that must be specified. The constructor reads a revision from the external
 * parameters and asks the factory for the matching calculation object; for revision 0 it also
 * rewrites the incidence matrix. Every equation set created here shares this description and
 * calculation object, and each is kept in a list so Dispose can release them all.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixvoto.Utilities;
using SimSci.SimCentral.Interfaces;

namespace SimCentral.Server.Engineering.MultiPhaseFlow
{
    public sealed partial class MultiPhaseFlowEquationSetType : IExternalEquationSetType, IDisposable
    {
        /// <summary>
        /// These constants match positions in Variables. Indices 0-5 are the specified inputs, and
        /// 6-8 are the computed outputs, one per equation in the same order.
        /// </summary>
        public const int Hlns = 0;
        public const int Fr = 1;
        public const int Vsl = 2;
        public const int rhol = 3;
        public const int sigmal = 4;
        public const int theta = 5;
        public const int Hls = 6;
        public const int FRatio = 7;
        public const int FP = 8;

        private static int instance;
        private string name;

        public readonly string[] Variables = new string[] { "Hlns", "Fr", "Vsl", "rhol", "sigmal", "theta", "Hls", "FRatio", "FP" };
        public readonly string[] Equations = new string[] { "Hls_ext", "Fratio_ext", "FP_ext" };
        public readonly string[] Descriptions = new string[] { "Slip liquid holdup", "Two-phase friction factor to non-slip friction factor ratio", "Flow pattern index" };
        /// <summary>
        /// Rows are equations and columns are variables. This is an instance field, so the
        /// revision-0 edits below affect only this type and its equation sets.
        /// </summary>
        public readonly bool[,] Incidence = new bool[,] { { true, true, true, true, true, true, true, false, false }, { true, true, true, true, true, true, false, true, false }, { true, true, false, false, false, false, false, false, true } };

        /// <summary>
        /// The inputs that every equation set needs known before CanSolve or Solve succeeds.
        /// </summary>
        public readonly int[] SpecsNeeded = new int[] { 0, 1, 2, 3, 4, 5 };

        public readonly string Revision;

        private readonly IMultiPhaseFlowCalculations calculation;

        private readonly List<MultiPhaseFlowEquationSet> equationSets = new List<MultiPhaseFlowEquationSet>();

        public MultiPhaseFlowEquationSetType(IMultiPhaseFlowCalculationsFactory calculationsFactory, string externalName, string[] parameters)
        {
            // The revision must be set first, because it selects the calculation object and
            // decides whether the incidence edit runs.
            Revision = GetEquationSetTypeRevision(parameters);
            calculation = calculationsFactory.GetCalculation(Revision);

            name = string.IsNullOrWhiteSpace(externalName) ? $"MultiPhaseFlowEquationSetType_{++instance}" : externalName;
            Revision0IncidenceMatrix();
        }

        private void Revision0IncidenceMatrix()
        {
            // After these edits, revision 0 leaves equation 0 depending on Hlns and Fr, equation 1
            // on Hlns and Hls, and equation 2 on Hlns and Fr. GetVariableIncidence adds each
            // equation's own output anyway.
            if (Revision.Equals("0", StringComparison.Ordinal))
            {
                // The incidence matrix for this Version 0 of Multiphase Flow Toolkit
                Incidence[0, 2] = false;
                Incidence[0, 3] = false;
                Incidence[0, 4] = false;
                Incidence[0, 5] = false;
                Incidence[0, 6] = false;
                Incidence[1, 1] = false;
                Incidence[1, 2] = false;
                Incidence[1, 3] = false;
                Incidence[1, 4] = false;
                Incidence[1, 5] = false;
                Incidence[1, 6] = true;
                Incidence[1, 7] = false;
                Incidence[2, 8] = false;
            }
        }

        /// <summary>
        /// This method finds the equation set type revision.
        /// </summary>
        /// <param name="parameters">Array of strings containing a user input for after the executable to run {MultiPhaseFlow.exe Revision=1}</param>
        /// <returns>string representing the Equation Set Type Revision.</returns>
        private static string GetEquationSetTypeRevision(string[] parameters)
        {
            var allRevisions = new string[] { "0", "1", "2" };
            string setTypeRevision = "2";   // default if not set through executable 
            // With no parameters at all, the default revision "2" is used.
            if (parameters.Length == 0)
            {
                return setTypeRevision;
            }

            // Takes the first parameter that StringUtilities.Contains matches against "Revision",
            // ignoring case. If none matches, the default is kept.
            var parameter = parameters.FirstOrDefault(nm => StringUtilities.Contains(nm, "Revision", StringComparison.CurrentCultureIgnoreCase));
            if (parameter is null)
            {
                return setTypeRevision;
            }
            const int offsetForExecutableInput = 1; // offset of 1 for substring. 

            // The parameters should contain something like: 
            // "Library = SimCentral.Server.Engineering.MultiPhaseFlow.dll" "Path = G:\RevisionsOfToolkit" "Revision = 1"
            int offsetRevisionNumber = parameter.IndexOf('=') + offsetForExecutableInput;
            // IndexOf returns -1 when there is no '=', making the offset 0 and skipping
            // extraction. For "Revision = 1" the '=' is at 9, so the text from 10 is " 1", trimmed
            // to "1".
            if (offsetRevisionNumber > 0)
            {
                int stringLength = parameter.Length;
                setTypeRevision = parameter.Substring(offsetRevisionNumber, stringLength - offsetRevisionNumber).Trim();
            }
            // shorter copy of parameter is in var setTypeRevision
            string version = allRevisions.FirstOrDefault(vr => StringUtilities.Contains(vr, setTypeRevision, StringComparison.CurrentCultureIgnoreCase));
            // The extracted text is accepted only if it is non-empty and StringUtilities.Contains
            // matches it against one of "0", "1" or "2". Anything else falls back to "2".
            bool okRevision = !string.IsNullOrEmpty(setTypeRevision) && !string.IsNullOrEmpty(version);
            setTypeRevision = okRevision ? setTypeRevision : "2";
            return setTypeRevision;
        }

        Severity IExternalEquationSetType.CreateEquationSet(
                          string externalName,
                          out IExternalEquationSet equationSet)
        {
            // Each set receives this type and the calculation object chosen by revision. The list
            // keeps the set so Dispose can reach it.
            var fcns = new MultiPhaseFlowEquationSet(this, calculation, externalName);
            equationSets.Add(fcns);
            equationSet = fcns;
            return Severity.None;
        }

        Severity IExternalEquationSetType.GetErrorInformation(out string errorDescription)
        {
            errorDescription = string.Empty;
            return Severity.None;
        }

        public void Dispose()
        {
            foreach (var fcns in equationSets)
            {
                fcns.Dispose();
            }
            equationSets.Clear();
        }
    }
}
