using System;
using System.Collections.Generic;
using System.Linq;
using SimCentral.Server.LibraryManagement.Engineering.Models;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.Shared;

namespace SimCentral.Server.LibraryManagement.Engineering.Connections
{
    /// <summary>
    /// Connection State For Submodel
    /// </summary>
    [Serializable]
    public class ConnectionStateModel : ConnectionState
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ConnectionStateModel"/> class
        /// </summary>
        /// <param name="connParent">Connection Parent</param>
        /// <param name="from">From RelativeKey</param>
        /// <param name="to">To RelativeKey</param>
        public ConnectionStateModel(IConnection connParent, RelativeKey from, RelativeKey to)
            : base(connParent, from, to)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ConnectionStateModel"/> class.
        /// </summary>
        /// <param name="connectionParent">Connection parent object reference</param>
        /// <param name="sourceConnectionState">Source ConnectionState object</param>
        /// <param name="from">RelativeKey object instance for source</param>
        /// <param name="to">RelativeKey object for non source</param>
        public ConnectionStateModel(IConnection connectionParent, IConnectionState sourceConnectionState, RelativeKey from, RelativeKey to)
          : base(connectionParent, sourceConnectionState, from, to)
        {
        }

        /// <summary>
        /// Gets submodel names list
        /// </summary>
        public override IList<string> ConnectionFromList => GetFlattenNamesInSequenceOrder((LmModelBase)this.ConnectionParent.Owner);

        /// <summary>
        /// Lists every non-port submodel at all depths. A level's names come before the names
        /// nested inside them.
        /// </summary>
        private static List<string> GetFlattenNamesInSequenceOrder(LmModelBase model)
        {
            List<string> submodelFlattenNamesInSeqOrder = new List<string>();
            GenerateSubmodelNamesRecursive(model, submodelFlattenNamesInSeqOrder, null);
            return submodelFlattenNamesInSeqOrder;
        }

        private static void GenerateSubmodelNamesRecursive(LmModelBase model, IList<string> submodelFlattenNames, string prefix)
        {
            // The first call passes a null prefix, so the owner's own name is left out and its
            // direct submodels appear bare. Deeper levels add their name and a dot, so submodel
            // "A" holding "B" yields "A", then "A.B".
            prefix = prefix != null ? prefix + model.OriginalSubmodelLastName + "." : string.Empty;

            // PortType entries are dropped, so ports never show up as submodel endpoints.
            var submodels = model.AllSubmodelsDictionary.Where(b => !(b is PortType)).OrderBy(b => b.SequenceId);
            foreach (var submodel in submodels.Select(b => b.OriginalSubmodelLastName))
            {
                submodelFlattenNames.Add(prefix + submodel);
            }

            // Siblings are all added before any of them is expanded, so they stay together ahead
            // of their descendants. The foreach casts each entry to LmModelBase, and an entry of
            // another type throws InvalidCastException.
            foreach (LmModelBase submodel in submodels)
            {
                GenerateSubmodelNamesRecursive(submodel, submodelFlattenNames, prefix);
            }
        }

        /// <summary>
        /// Set the Error Status and Message
        /// </summary>
        public override void SetErrorMessage()
        {
            // Submodel links get only the shared generic check.
            this.SetErrorMessage<ILmModelBase>();
        }
    }
}
