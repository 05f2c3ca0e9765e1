using System;
using System.Collections.Generic;
using System.Reflection;
using SimSci.SimCentral.Interfaces;

namespace SimCentral.Server.Engineering.MultiPhaseFlow
{
    /// <summary>
    /// Constructs implementations of MultiPhaseFlow type objects that protect SimCental from direct access to
    /// the .NET implementations
    /// </summary>
    public sealed partial class Main : IExternalClass, IDisposable
    {
        private static Main server;

        /// <summary>
        /// Top-level method that SimCentral calls to load the managed component into memory
        /// </summary>
        public static IExternalClass InitializeClass(string dumpFile)
        {
            // Lazily creates one shared instance, so repeated loads reuse the same factory and
            // registered types; the dump file argument is not used.
            return server ?? (server = new Main());
        }

        /// <summary>
        /// Override the Version property to return the current revision of our shell.
        /// </summary>
        string IExternalClass.Version => Assembly.GetExecutingAssembly().GetName().Version.ToString();

        /// <summary>
        /// Keep a list of all created MultiPhaseFlows here.
        /// </summary>
        private MultiPhaseFlowCalculationsFactory factory = new MultiPhaseFlowCalculationsFactory();
        /// <summary>
        /// Static, so types from every Main instance collect here; Dispose disposes and empties it,
        /// after which the list starts over.
        /// </summary>
        private static readonly List<MultiPhaseFlowEquationSetType> equationSetTypes = new List<MultiPhaseFlowEquationSetType>();

        /// <summary>
        /// The constructor.
        /// Nothing special to initialize.
        /// </summary>
        public Main()
        {
        }

        /// <summary>
        /// Create an equation set type for Holdup equation.
        /// </summary>
        /// <param name="externalName">The external name of this equation set type (usually "MultiPhaseFlow").</param>
        /// <param name="parameters"></param>
        /// <param name="equationSetType">The created MultiPhaseFlow equation set.</param>
        /// <returns></returns>
        Severity IExternalClass.CreateEquationSetType(
               string externalName,
               string[] parameters,
               out IExternalEquationSetType equationSetType)
        {
            // Revision parsing happens inside this constructor, and an unsupported revision from
            // the factory throws rather than returning a severity.
            var eqSetType = new MultiPhaseFlowEquationSetType(factory, externalName, parameters);
            equationSetTypes.Add(eqSetType);
            equationSetType = eqSetType;
            return Severity.None;
        }

        /// <summary>
        /// Returns any class-specific errors back to Simcentral
        /// </summary>
        Severity IExternalClass.GetErrorInformation(out string errorDescription)
        {
            // No class-level error state is ever recorded, so this always reports none.
            errorDescription = string.Empty;
            return Severity.None;
        }

        /// <summary>
        /// SimCentral calls this when the server is closing.
        /// Clean up all of the equation sets we've been keeping around.
        /// </summary>
        public void Dispose()
        {
            foreach (var eqSetType in equationSetTypes)
            {
                eqSetType.Dispose();
            }
            equationSetTypes.Clear();
        }
    }
}
