using System.Reflection;
using Moq;
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.Shared.Interfaces;
using SimCentral.Client.SimEditor.Interfaces;
using SimCentral.Client.SimEditor.ViewModel;
using SimCentral.Client.SimEditor.ViewModel.Service.DragDrop;
using Xunit;

namespace SimCentral.Client.SimEditor.Tests
{
    /// <summary>
    /// A model dropped onto a connector goes in between its ends: the model's In port takes over the
    /// connector from the source, its Out port feeds the old target.
    /// </summary>
    public class DropFifoHandlerTests
    {
        [Fact]
        public void ModelIsInsertedWithItsInPortOnTheSourceTypeAndItsOutPortOnTheTargetType()
        {
            var source = Mock.Of<IBasePortViewModel>(p => p.Port == Mock.Of<IPortInstance>(i => i.ModelType == "Material"));
            var targetNode = Mock.Of<IModelReferenceViewModel>(n => n.GraphicalObject == Mock.Of<IGraphicalObject>(g => g.Name == "ParentCanvas"));
            var target = Mock.Of<IBasePortViewModel>(p => p.Node == targetNode &&
                p.Port == Mock.Of<IPortInstance>(i => i.ModelType == "Power" && i.PrimaryKeyInfo == new PrimaryKey("Sim:S1.Main.Motor1.Shaft")));
            var connector = Mock.Of<ISimConnectorViewModel>(c => c.SourcePort == source && c.TargetPort == target && c.ID == (object)"C1");
            var pump = Mock.Of<IModel>(m => m.PortDeclarations == new SimObjectCollection<IPortDeclaration>
            {
                Mock.Of<IPortDeclaration>(d => d.Direction == "In" && d.ModelType == "Material" && d.PrimaryKeyInfo == new PrimaryKey("Sim:S1.Pump.In")),
                Mock.Of<IPortDeclaration>(d => d.Direction == "Out" && d.ModelType == "Power" && d.PrimaryKeyInfo == new PrimaryKey("Sim:S1.Pump.Out")),
            });
            // The dragged data is WPF's IDataObject, which the editor names from WPF's PresentationCore
            // and the tests compile against its stand-in only: the utilities hand back the dragged
            // model for any data, and the check is called by name.
            var utilities = new Mock<IDiagramNodeUtilities>();
            utilities.SetReturnsDefault(pump);
            var handler = (DropFifoHandler)new DropFifoHandler().With(Mock.Of<IDragDropManager>(m => m.Utilities == utilities.Object));
            var validate = typeof(DropFifoHandler).GetMethod("ValidateDragItemForFifo", BindingFlags.Instance | BindingFlags.NonPublic);

            Assert.True((bool)validate.Invoke(handler, new object[] { connector, null }));
            Assert.Equal("Pump.In&C1", handler.FifoConnectors["Dirty"]);
            Assert.Equal("Pump.Out&Motor1.Shaft", handler.FifoConnectors["New"]);
        }
    }
}
