/*
 * Two IModel extensions: one picks a matching pair of first In port and first Out port from the
 * model's port instances, and the other attaches an elevated-reference collection as a model
 * extension on first use so that later calls get it back through GetExtension.
 */
using System;
using Ixvoto.Utilities.DependencyContainer;

namespace SimCentral.Client.DataServices.DataModel
{
    using SimCentral.Client.DataServices.Interfaces;

    public static class ModelExtensions
    {
        public static Tuple<IPortInstance, IPortInstance> GetFifoPorts(this IModel model)
        {
            IPortInstance firstInPort = null;
            IPortInstance firstOutPort = null;
            foreach (IPortInstance pi in model.PortInstances)
            {
                if (pi.IsMultiPort)
                {
                    // A multiport anywhere in the list ends the scan with null, even if a pair was
                    // already found.
                    return null;
                }

                if (firstInPort == null && pi.Direction.Equals("In", StringComparison.Ordinal))
                {
                    firstInPort = pi;
                }

                if (firstOutPort == null && pi.Direction.Equals("Out", StringComparison.Ordinal))
                {
                    firstOutPort = pi;
                }
            }

            // Direction and type compare ordinally, so case matters. For example, ports [In of
            // type A, Out of type B, Out of type A] give null, because only the first Out port is
            // kept.
            if (firstInPort != null && firstOutPort != null && firstInPort.FullModelType.Equals(firstOutPort.FullModelType, StringComparison.Ordinal))
            {
                return new Tuple<IPortInstance, IPortInstance>(firstInPort, firstOutPort);
            }

            return null;
        }

        public static SimObjectCollection<IElevatedReference> GetElevatedReferenceContainer(this IModel _this)
        {
            var referenceContainer = _this.GetExtension<SimObjectCollection<IElevatedReference>>();
            if (referenceContainer is null)
            {
                referenceContainer = new SimObjectCollection<IElevatedReference>();
                _this.AddExtension(referenceContainer);
            }

            return referenceContainer;
        }
    }
}
