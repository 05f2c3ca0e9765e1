/*
 * Presents one named element of a variable instance as a historian point. The constructor resolves
 * the element once from the instance's variable data; after that, the object id comes from the
 * instance, and the value and history id come from that element.
 */
namespace SimCentral.Server.SimulationBuilding.Engineering.Historian
{
    using System;
    using System.Linq;
    using Ixvoto.Utilities;
    using Interfaces;
    using Variables;

    public class ArrayElementPoint : IPoint
    {
        private readonly IVariableInstance variableInstance;
        private readonly string elementName;
        private readonly IVariableData variableElement;

        public ArrayElementPoint(IVariableInstance variableInstance, string elementName)
        {
            // The cast yields null for any other IVariableInstance implementation, so the
            // assertion just below rejects it.
            this.variableInstance = variableInstance as VariableInstance;
            this.elementName = elementName;
            AssertUtilities.IsNotNull(this.variableInstance);
            // Element names match case-insensitively. With duplicate names the first match wins,
            // and no match fails the next assertion.
            this.variableElement = this.variableInstance.VariableDataList.FirstOrDefault(
                v => v.ComponentName.Equals(elementName, StringComparison.OrdinalIgnoreCase));
            AssertUtilities.IsNotNull(this.variableElement);
        }

        public long ObjectId => this.variableInstance.ObjectId;

        public long UniqueId => this.variableElement.HistoryUniqueId;

        public string ObjectName => this.variableElement.FlattenNameBasedOn(this.variableInstance);

        public string OriginalFullName =>
            string.Join(string.Empty, this.variableInstance.OriginalFullName, "[", this.elementName, "]");

        public double Value => this.variableElement.Value;

        public double GetValue(int index1, int index2)
        {
            return double.NaN;
        }
    }
}
