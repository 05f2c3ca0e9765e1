/*
 * Runs the style manager plug-in against a mocked editor and a real UserPreferences that holds the
 * ribbon's style values. Selecting one model copies its stored fill, border and font strings into
 * the preferences, while selecting two items blanks or resets them. Selecting a connector fills
 * the border options from its line and turns the fill picker off. The last test goes the other
 * way: values set on StyleToolsViewModel are queued on the selected model's server writer. xUnit
 * builds a new instance for each test, so the fields start fresh.
 */
using System.Windows.Media;
using System.Collections.ObjectModel;
using Moq;
using SimCentral.Client.DataServices.DataAccess;
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.DataModel.Instances;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.Shared.Interfaces;
using SimCentral.Client.Shell.ViewModel;
using SimCentral.Client.SimEditor.Interfaces;
using SimCentral.Client.SimEditor.ViewModel;
using SimCentral.Client.SimEditor.ViewModel.Service;
using SimCentral.Client.ViewModel.Interfaces;
using Syncfusion.UI.Xaml.Diagram;
using Xunit;
using static SimCentral.Client.DataServices.Helpers.CommonConstants;

namespace SimCentral.Client.SimEditor.Tests
{
    /// <summary>
    /// The style manager plug-in as the canvas runs it (its ItemSelected/ItemUnSelected graph commands): the
    /// ribbon's style options follow the selection.
    /// </summary>
    [Collection("ServerFactory")]
    public class StyleManagerTests
    {
        /// <summary>
        /// Holds the ribbon state that the style manager writes and the tests read back.
        /// </summary>
        private readonly UserPreferences preferences = new UserPreferences();
        private readonly Mock<ISimulationEditorDiagramViewModel> editor = new Mock<ISimulationEditorDiagramViewModel>();
        private readonly Mock<IClientDataModel> dataModel = new Mock<IClientDataModel>();
        private readonly StyleManager styleManager;

        public StyleManagerTests()
        {
            dataModel.SetupGet(m => m.Preferences).Returns(preferences);
            dataModel.SetupGet(m => m.OpenSims).Returns(new ObservableCollection<ISimulation>());
            // This registration happens before any Simulation is built in the tests; the
            // collection attribute keeps it from overlapping other tests that register.
            ServerFactory.Register(Mock.Of<IClientDataAccess>(), dataModel.Object);
            styleManager = new StyleManager(dataModel.Object);
            // Initialize receives the mocked editor, and each test sets up its GetSelectedItems
            // before running a command.
            styleManager.Initialize(null, editor.Object);
        }

        // (read by reflection: the tests compile against PresentationCore's stand-in, 039 against WPF's)
        private object RibbonFillColor => typeof(UserPreferences).GetProperty("RibbonFillColor").GetValue(preferences);

        [Fact]
        public void ASelectedModelsStyleFillsTheRibbonAndASecondSelectionResetsIt()
        {
            var pump = new Model(new Flowsheet(new Simulation("Sim1", 7, dataModel.Object), "Main"), "Pump1");
            var pumpCanvas = new GraphicalObject(pump, "ParentCanvas");
            pump.GraphicalObjects.Add(pumpCanvas);
            pumpCanvas.SetSValue("ModelFillColor", "#FF336699");
            pumpCanvas.SetSValue("ModelBorderColor", "#FF000000");
            pumpCanvas.SetSValue("ModelBorderlineStyle", "Dot");
            pumpCanvas.SetSValue("ModelBorderSize", "2");
            pumpCanvas.SetSValue("FontFamily", "Arial");
            pumpCanvas.SetSValue("FontBold", "Bold");
            // No server writer is given, as this test only selects items and reads their values.
            var node = new ModelReferenceViewModel(pumpCanvas, null, null, null, null);
            editor.Setup(e => e.GetSelectedItems()).Returns(new IBaseViewModel[] { node });

            styleManager.ItemSelectedCommand.Execute(null);

            // The fill string #FF336699 is parsed into a Color with alpha FF, red 33, green 66 and
            // blue 99.
            Assert.Equal(Color.FromArgb(0xFF, 0x33, 0x66, 0x99), RibbonFillColor);
            Assert.Equal("#FF000000", preferences.RibbonBorderColor);
            // The border-style string Dot becomes that BorderStyle value as an int, and the
            // FontBold value Bold checks the bold box.
            Assert.Equal((int)BorderStyle.Dot, preferences.RibbonBorderStyle);
            Assert.Equal("2", preferences.RibbonBorderThickness);
            Assert.Equal("Arial", preferences.RibbonFontType);
            Assert.True(preferences.IsBoldChecked);
            Assert.False(preferences.IsItalicChecked);
            Assert.True(preferences.IsFillColorPickerEnabled && preferences.IsOutlineColorPickerEnabled);

            // The same node listed twice still counts as two selected items, which clears the
            // single-item values.
            editor.Setup(e => e.GetSelectedItems()).Returns(new IBaseViewModel[] { node, node });
            styleManager.ItemSelectedCommand.Execute(null);

            Assert.Null(RibbonFillColor);
            Assert.Null(preferences.RibbonFontType);
            Assert.False(preferences.IsBoldChecked);
            // On reset the border style falls back to Solid rather than staying Dot.
            Assert.Equal((int)BorderStyle.Solid, preferences.RibbonBorderStyle);

            // After unselecting, the outline picker is off again.
            styleManager.ItemUnSelectedCommand.Execute(null);
            Assert.False(preferences.IsOutlineColorPickerEnabled);
        }

        [Fact]
        public void ASelectedConnectorsLineFillsTheRibbonsBorderOptionsWithTheFillPickerOff()
        {
            var stream = new ConnectorInstance(null, "S1") { FromPort = "<FromPath>", ToPort = "<ToPath>" };
            var line = new ConnectorGraphicalObject(stream, "ParentCanvas") { FromReference = "ParentCanvas" };
            line.SetSValue("ConnectorColor", "#FFFF0000");
            line.SetSValue("ConnectorStyle", "Dash");
            line.SetSValue("ConnectorThickness", "3");
            stream.GraphicalObjects.Add(line);
            // This connector has no nodes, so only its line's stored values feed the ribbon.
            var connector = new SimConnectorViewModel(stream, new INode[0], null, null, null, null);
            editor.Setup(e => e.GetSelectedItems()).Returns(new IBaseViewModel[] { connector });

            styleManager.ItemSelectedCommand.Execute(null);

            Assert.False(preferences.IsFillColorPickerEnabled);
            Assert.Equal("#FFFF0000", preferences.RibbonBorderColor);
            // Dash and 3 come straight from the line's ConnectorStyle and ConnectorThickness
            // values.
            Assert.Equal((int)BorderStyle.Dash, preferences.RibbonBorderStyle);
            Assert.Equal("3", preferences.RibbonBorderThickness);
        }

        /// <summary>
        /// The View tab's font and outline tools (047's StyleToolsViewModel, as the ribbon binds them): a value picked
        /// there is kept as the ribbon's and applied to the selected model through the selected flowsheet's style
        /// manager, under the keys and in the form the style manager reads back.
        /// </summary>
        [Fact]
        public void AFontAndAnOutlinePickedOnTheRibbonAreAppliedToTheSelectedModel()
        {
            var pumpCanvas = new GraphicalObject(new Model(new Flowsheet(new Simulation("Sim1", 7, dataModel.Object), "Main"), "Pump1"), "ParentCanvas");
            var writer = new Mock<IServerWriter>();
            editor.Setup(e => e.GetSelectedItems()).Returns(new IBaseViewModel[] { new ModelReferenceViewModel(pumpCanvas, writer.Object, null, null, null) });
            // The tools view model finds the style manager through the layout's selected
            // simulation and flowsheet; Moq builds that whole chain from the single expression.
            var layout = Mock.Of<IMainLayoutViewModel>(l => l.SelectedSimViewModel.SelectedFlowsheetViewModel.GetPlugin<IStyleManagement>() == styleManager);
            var tools = new StyleToolsViewModel(dataModel.Object, layout);

            // Each setter applies its value at once to the selected model.
            tools.IsBoldChecked = true;
            tools.RibbonFontType = "Arial";
            tools.RibbonBorderStyle = (int)BorderStyle.Dot;
            // The thickness is picked by index: index 2 reaches the writer as ModelBorderSize 3.
            tools.RibbonBorderThicknessIndex = 2;

            writer.Verify(w => w.QueueModelForGraphicalChange(pumpCanvas, "FontBold", "Bold"));
            writer.Verify(w => w.QueueModelForGraphicalChange(pumpCanvas, "FontFamily", "Arial"));
            writer.Verify(w => w.QueueModelForGraphicalChange(pumpCanvas, "ModelBorderlineStyle", "Dot"));
            writer.Verify(w => w.QueueModelForGraphicalChange(pumpCanvas, "ModelBorderSize", "3"));
        }
    }
}
