/*
 * Checks how SimObject builds and validates keys and names, using Node, a minimal subclass that
 * lists its children and finds them by name regardless of case. Each test builds a small tree by
 * passing owners to constructors. It then reads PrimaryKey, finds children through the top
 * object's GetDescendent and GetChildByHandle, renames them, or removes subtrees from the shared
 * key dictionary. The last test calls SimObjectNameParser directly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SimCentral.Server.Shared;
using Xunit;

namespace SimCentral.Server.Shared.Tests
{
    /// <summary>
    /// How a sim object's key and name are built and checked: the server finds every model,
    /// variable and parameter by its primary key (the names from the top object down) or by its
    /// handle in the top object's key dictionary.
    /// </summary>
    public class SimObjectKeysTests
    {
        /// <summary>A sim object with named children, as models and flowsheets hold them.</summary>
        private sealed class Node : SimObject
        {
            /// <summary>
            /// Filled only by child constructors; TryGetChildByName searches it.
            /// </summary>
            private readonly List<ISimObject> children = new List<ISimObject>();

            public Node(Node owner, string name, ItemTypes type) : base(owner, name, type)
            {
                // The child joins its owner's list after the base constructor runs. A null owner
                // makes the node a top object.
                owner?.children.Add(this);
            }

            /// <summary>
            /// The parent is cast to Node, so copying works only under Node parents.
            /// </summary>
            public override ISimObject CopyItem(ISimObject parent, string newName) => new Node((Node)parent, newName, ItemType);

            public override bool TryGetChildByName(string childName, out ISimObject child)
            {
                // The ordinal, case-insensitive match is why GetDescendent("pump1") finds Pump1.
                child = children.FirstOrDefault(c => string.Equals(c.Name, childName, StringComparison.OrdinalIgnoreCase));
                return child != null;
            }
        }

        [Fact]
        public void ChildIsFoundByItsKeyAndHandleThroughTheTopObjectAndARenameChangesItsKey()
        {
            var simulation = new Node(null, "Sim1", SimObject.ItemTypes.Simulation);
            var pump = new Node(simulation, "Pump1", SimObject.ItemTypes.Model);

            Assert.Same(simulation, pump.TopObject);
            Assert.Same(simulation.PrimaryKeyDictionary, pump.PrimaryKeyDictionary);
            // The key is a type prefix followed by the names from the top object down, joined by
            // dots.
            Assert.Equal("Sim:Sim1.Pump1", pump.PrimaryKey.ToString());
            Assert.Same(pump, simulation.GetDescendent<Node>("pump1"));
            Assert.Same(pump, simulation.GetChildByHandle(pump.ObjectId));

            // Setting Name re-keys the object in the shared dictionary, so the old key stops
            // resolving and the new one finds the same instance.
            pump.Name = "Pump2";

            Assert.Equal("Sim:Sim1.Pump2", pump.PrimaryKey.ToString());
            Assert.Null(simulation.GetDescendent<Node>("Pump1"));
            Assert.Same(pump, simulation.GetDescendent<Node>("Pump2"));
        }

        [Fact]
        public void NameMustNotBeEmptyAndLosesCharactersXmlCannotHold()
        {
            // An empty name is refused with ArgumentException or a subclass of it.
            Assert.ThrowsAny<ArgumentException>(() => new Node(null, "", SimObject.ItemTypes.Simulation));

            // The U+0001 control character cannot appear in XML, so it is dropped from both the
            // name and the key.
            var simulation = new Node(null, "Sim\u0001One", SimObject.ItemTypes.Simulation);

            Assert.Equal("SimOne", simulation.Name);
            Assert.Equal("Sim:SimOne", simulation.PrimaryKey.ToString());
        }

        [Fact]
        public void RemovingAModelFromTheKeyDictionaryRemovesItsChildrenToo()
        {
            var simulation = new Node(null, "Sim1", SimObject.ItemTypes.Simulation);
            var pump = new Node(simulation, "Pump1", SimObject.ItemTypes.Model);
            var port = new Node(pump, "In", SimObject.ItemTypes.Port);

            // Removing the model also removes its port, so neither handle resolves any more.
            simulation.PrimaryKeyDictionary.RemoveTree(pump);

            Assert.Null(simulation.GetChildByHandle(pump.ObjectId));
            Assert.Null(simulation.GetChildByHandle(port.ObjectId));
        }

        [Fact]
        public void AFlowsheetMatchesItsOwnItemTypeName()
        {
            var simulation = new Node(null, "Sim1", SimObject.ItemTypes.Simulation);
            var flowsheet = new Node(simulation, "FS1", SimObject.ItemTypes.Flowsheet);

            // A flowsheet given its own type name reports no mismatch.
            Assert.False(flowsheet.HasItemTypeMismatch("Flowsheet"));
        }

        [Fact]
        public void ANameIsOfTheMainFlowsheetOnlyWhenADotFollowsTheFlowsheetsName()
        {
            // The flowsheet's name counts as a prefix only when a dot follows it, so Sim1.Main2 is
            // not inside Sim1.Main.
            Assert.True(SimObjectNameParser.IsValidSimObjectNameFormat("Sim1.Main", "Sim1.Main.Pump1.T"));
            Assert.False(SimObjectNameParser.IsValidSimObjectNameFormat("Sim1.Main", "Sim1.Main2.T"));
        }
    }
}
