/*
 * Converts a flowsheet's model tree into a Chrome heap snapshot. Each model becomes an object node
 * with one shortcut edge per submodel, parameter and variable. Each parameter or variable becomes
 * a string node labelled with its value. GenerateObject starts a fresh HeapDumpGenerator, fills it
 * by recursing through the tree, then finalises it. GenerateJson reads that generator, so it needs
 * a prior GenerateObject call.
 */
using SimCentral.Client.DataServices.DataModel.Abstract;
using SimCentral.Client.DataServices.Interfaces;
namespace SimCentral.Client.Shell.Debug
{
    using Ixvoto.Utilities.ChromePlatform;
    using Ixvoto.Utilities.ChromePlatform.HeapSnapshot;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;

    /// <summary>
    /// Generates a Chrome Heap Dump
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class GenerateChromeHeapDump
    {
        private HeapDumpGenerator generator;

        public int id;
        public void GenerateObject(IFlowsheet flowsheet)
        {
            this.generator = new HeapDumpGenerator();
            this.PopulateObject(flowsheet);
            this.generator.GenerateObject();
        }

        /// <summary>
        /// Returns the index of the node created for this model, so the caller can point its own
        /// edge at it.
        /// </summary>
        private int PopulateObject(IModel model)
        {
            // Must equal the number of edges the three loops below create. For example, 1
            // submodel, 3 parameters and 2 variables give 6.
            int edgecount = model.Variables.Count + model.Submodels.Count + model.Parameters.Count;
            // A model with a null ModelType is labelled "Flowsheet".
            int modelNodeIndex = this.CreateModelNode(model.ModelType ?? "Flowsheet", edgecount);
            // The node id is the hash of the model's primary key rather than the node index.
            this.generator.Nodes[modelNodeIndex].id = model.PrimaryKey.GetHashCode();
            // Holds this model's edge indices in creation order, so dequeuing in the same order
            // pairs each edge with its target.
            Queue<int> edgeQueue = new Queue<int>();

            foreach (var subModel in model.Submodels)
            {
                // Every edge of this model is created before any child is populated, so no
                // submodel edge falls among them. Each edge starts with target 0 and is patched
                // once its target exists.
                edgeQueue.Enqueue(this.generator.CreateEdge(HeapDumpGenerator.EdgeTypes.shortcut, subModel.Name, 0));
            }

            foreach (var parameter in model.Parameters)
            {
                edgeQueue.Enqueue(this.generator.CreateEdge(HeapDumpGenerator.EdgeTypes.shortcut, parameter.Name, 0));
            }

            foreach (var variables in model.Variables)
            {
                edgeQueue.Enqueue(this.generator.CreateEdge(HeapDumpGenerator.EdgeTypes.shortcut, variables.Name, 0));
            }

            foreach (var subModel in model.Submodels)
            {
                // Depth-first recursion: the whole submodel subtree is built before its edge is
                // patched.
                var submodelIndex = this.PopulateObject(subModel);
                this.generator.Edges[edgeQueue.Dequeue()].toNodeIndex = submodelIndex;
            }

            foreach (var parameter in model.Parameters)
            {
                // The node is labelled with the parameter's value text; the parameter's name is on
                // the edge. A null Value gives a null label.
                var parameterIndex = this.CreateParameterNode(parameter.Value?.ToString());
                this.generator.Nodes[parameterIndex].id = parameter.PrimaryKey.GetHashCode();
                this.generator.Edges[edgeQueue.Dequeue()].toNodeIndex = parameterIndex;
            }

            foreach (var variable in model.Variables)
            {
                // The value is formatted with the invariant culture, so labels don't depend on the
                // user's locale.
                var variableIndex = this.CreateVariableNode(variable.ServerValue.ToString(System.Globalization.CultureInfo.InvariantCulture));
                this.generator.Nodes[variableIndex].id = variable.PrimaryKey.GetHashCode();
                this.generator.Edges[edgeQueue.Dequeue()].toNodeIndex = variableIndex;
            }

            return modelNodeIndex;
        }

        /// <summary>
        /// Gets The HeapSnapshot generator as a json
        /// </summary>
        /// <returns>Json value of HeapSnapshot</returns>
        internal string GenerateJson() => this.generator.GenerateJson();

        /// <summary>
        /// Creates a variable node
        /// </summary>
        /// <param name="variableName">Name of the variable</param>
        /// <returns>node index</returns>
        private int CreateVariableNode(string variableName) => this.generator.CreateNode(variableName, HeapDumpGenerator.NodeTypes.@string, 0);

        /// <summary>
        /// Creates a parameter node
        /// </summary>
        /// <param name="parameterName">Name of the parameter</param>
        /// <returns>Node index</returns>
        private int CreateParameterNode(string parameterName) => this.generator.CreateNode(parameterName, HeapDumpGenerator.NodeTypes.@string, 0);

        /// <summary>
        /// Creates a node model
        /// </summary>
        /// <param name="modelType">type of model created</param>
        /// <returns>node id</returns>
        private int CreateModelNode(string modelType, int edgeCount) => this.generator.CreateNode(modelType, HeapDumpGenerator.NodeTypes.@object, edgeCount);
    }
}
